/*
 * Animates a result image and then asks the mini game manager to show the reward. Awake adds move
 * and rotation animations for the image. ShowWindow(true) activates the dialog and sets play,
 * which starts the move and a 1 second wait, after which Update waits 2 more seconds and calls
 * ShowReward.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameResult")]
public class PFDlgMiniGameResult : MonoBehaviour 
{
	public QUADELORImage image;
	private QUADELORAniObjectMove m_aniMove;
	private QUADELORAniObjectRotation m_aniRot;

	private float m_fTime;
	private bool m_IsWait;
	private bool m_IsPlay;

	public bool play
	{
		set
		{
			m_IsPlay = value;

			if( m_IsPlay )
			{
				m_aniMove.play = true;

				m_IsWait = true;
			}
		}

		get { return m_IsPlay; }
	}

	void Awake()
	{
		m_aniMove = gameObject.AddComponent<QUADELORAniObjectMove>();
		m_aniRot = gameObject.AddComponent<QUADELORAniObjectRotation>();
		
		m_aniMove.go = image.gameObject;
		m_aniRot.go = image.gameObject;
		
		m_aniMove.SetData(30);
		m_aniRot.SetData(30);
		
		m_aniMove.reset = true;
		m_aniRot.reset = true;
	}

	void OnEnable()
	{
		if( QUADELORMgr.Inst.load ) return;

		m_fTime = 0f;
	}

	public void ShowWindow(bool IsShow)
	{
		gameObject.SetActive( IsShow );
		if( IsShow )
		{
			m_aniMove.reset = true;
			play = true;
		}
		else
		{
			// Hiding the dialog also calls ShowReward.
			PFMgr.Inst.m_MiniGame.ShowReward();
		}
	}	

	void Update()
	{
		if( m_IsPlay )
		{
			m_fTime += Time.deltaTime;

			// Two stages: 1 second of waiting, then 2 more seconds before the reward, about 3
			// seconds in all.
			if( m_IsWait && 1f < m_fTime )
			{
				m_fTime = 0f;
				m_IsWait = false;					
			}
			else if( false == m_IsWait && 2f < m_fTime )
			{
				m_fTime = 0f;
				m_IsPlay = false;

				PFMgr.Inst.m_MiniGame.ShowReward();
			}
		}
	}
}
