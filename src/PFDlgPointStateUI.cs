/*
 * Floating point-change label. The point setter writes the number, using the in colour for
 * positive values and the out colour for zero or negative ones. The target setter starts the label
 * 10 units above the target's position, pulled 0.1 toward the camera on z, and sets the
 * destination movement higher. Update then interpolates toward it and hides the label after
 * 1/speed seconds.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgPointStateUI")]
public class PFDlgPointStateUI : MonoBehaviour
{
	public QUADELORLabel	uiLabelText;
	
	public GameObject	goMoveTarget;

	public float		movement;
	public float		speed;

	float				m_fMove;
	Vector3				m_vPos		= Vector3.zero;
	Vector3				m_vInitPos	= Vector3.zero;
	Vector3				m_vDstPos	= Vector3.zero;

	public int point
	{
		set
		{
			uiLabelText.text	= value.ToString();
			uiLabelText.color	= 0 < value ? PFConfig.m_colorIn : PFConfig.m_colorOut;
		}
	}
	public GameObject target
	{
		set
		{
			goMoveTarget	= value;
			m_vInitPos		= goMoveTarget.transform.position;
			m_vPos			= m_vInitPos;
			m_vPos.y		+= 10f;
			m_vPos.z		-= 0.1f;
			m_vDstPos		= m_vPos;
			m_vDstPos.y		+= movement;

			transform.localPosition	= m_vPos;
		}
	}

	#region MonoBehaviour functions
	// Use this for initialization
	void Start()
    {
	
	}

	// Update is called once per frame
	void Update()
	{
		if(null == goMoveTarget)
		{
			return;
		}

		// m_fMove is the interpolation fraction; with speed 2 the rise takes 0.5 seconds. It is
		// reset to 0 on hide so the label can be reused.
		m_fMove	+= speed * Time.deltaTime;

		Vector3	vPos	= Vector3.Lerp(m_vPos, m_vDstPos, m_fMove);
		transform.localPosition	= vPos;

		if(1f <= m_fMove)
		{
			m_fMove	= 0f;
			gameObject.SetActive(false);
		}
	}
	#endregion
}
