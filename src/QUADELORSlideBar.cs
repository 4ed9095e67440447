/*
 * Couples a draggable handle image to a progress bar whose localScale.x serves as the track
 * length. pos sets the bar and puts the handle's x at track length times value; onlySBpos moves
 * only the handle. OnDrag clamps the handle to the track and converts its x to an integer
 * progressBar.min. Update keeps the bar's object active.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/SlideBar")]
[ExecuteInEditMode]
public class QUADELORSlideBar : MonoBehaviour
{
	/// <summary>
	/// 슬라이드 바 이미저
	/// </summary>
	[SerializeField]
	private QUADELORImage imageBar = null;

	/// <summary>
	/// 프로그래스바
	/// </summary>
	[SerializeField]
	private QUADELORProgressBar progressBar = null;

	public QUADELORImage image
	{
		get { return imageBar; }
		set { imageBar = value; }
	}

	public QUADELORProgressBar progress
	{
		get { return progressBar; }
		set { progressBar = value; }
	}
	public float pos
	{
		set
		{
			progressBar.pos = value;
			Vector3 	vPos = imageBar.transform.localPosition;
			// value is a fraction of the track: a track of 200 with value 0.25 puts the handle at
			// x 50.
			vPos.x = progressBar.transform.localScale.x * value;
			imageBar.transform.localPosition = vPos;
		}
	}
	public float onlySBpos
	{
		set
		{
			Vector3 	vPos = imageBar.transform.localPosition;
			vPos.x = progressBar.transform.localScale.x * value;
			imageBar.transform.localPosition = vPos;

		}
	}

	// Use this for initialization
	void Start()
	{

	}

	void Update()
	{
		if( false == progressBar.gameObject.activeSelf )
		{
			progressBar.gameObject.SetActive(true);
		}

	}
	public void OnDrag(Vector2 delta)
	{
		if (null == imageBar)
		{
			return;
		}
		Vector3 vPos = imageBar.transform.localPosition;
		vPos.x += delta.x;
		if (vPos.x < 0)
		{
			vPos.x = 0;
		}
		if (vPos.x > progressBar.transform.localScale.x)
		{
			vPos.x = progressBar.transform.localScale.x;
		}
		imageBar.transform.localPosition = vPos;
		
		// A track of 200, a max of 50 and a handle at 120 give min (int)(120*50/200) = 30.
		progressBar.min = (int)(vPos.x * progressBar.max / progressBar.transform.localScale.x);
	}
}
