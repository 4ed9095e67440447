/*
 * Animates one part of a EVDAZOLayerPartsSprite on three independent channels: a vertical bob of
 * its position, a back-and-forth rotation and a periodic flip. Each channel keeps its own timer,
 * direction and enable flag in arrays indexed by ANI. Update advances only the enabled channels
 * and sends each new value to the sprite through SetPos, SetRotate or SetFlip. The enable
 * properties turn the component on when a channel starts, and turn it off once every channel has
 * stopped.
 */
using UnityEngine;

[AddComponentMenu("SIX/2D/PartsAniTransform")]
public class EVDAZOLayerPartsAniTrasform : MonoBehaviour 
{
	// One timer, direction and enable flag per channel; Total is the channel count.
	public enum ANI { Pos, Rotate, Flip, Total }

	/// <summary>
	/// Nothing animates while partsSpr is null; nSelParts is the part index passed to every Set
	/// call.
	/// </summary>
	public EVDAZOLayerPartsSprite partsSpr = null;
	public int nSelParts = 0;
	public float fStepPos = 0.0f;
	public float fStepRotate = 0.0f;
	public float fStepFlip = 0.0f;
	
	public float fPosAmount = 1.0f;
	public float fRotateAmount = 1.0f;
	/// <summary>
	/// In both ranges x is the lower limit and y the upper limit; values are clamped to them at
	/// each turn.
	/// </summary>
	public Vector2 ptPosRange = Vector2.zero;
	public Vector2 ptRotateRange = Vector2.zero;
	float m_fAngle = 0.0f;
	float[] m_fTimes = new float[(int)ANI.Total];
	/// <summary>
	/// False means the value is rising toward the range's y and true means it is falling toward x;
	/// for Flip it is the flip state last sent to the sprite.
	/// </summary>
	bool[] m_IsDirs = new bool[(int)ANI.Total];
	bool[] m_IsEnable = new bool[(int)ANI.Total];
	
	Vector3 m_vPos = Vector3.zero;
	
	public bool posEnable
	{
		get { return m_IsEnable[(int)ANI.Pos]; }
		set 
		{ 
			m_IsEnable[(int)ANI.Pos] = value;
			// Turning a channel on enables the component so Update runs again; the channel's timer
			// is not reset.
			if(true == value)
			{ 
				enabled = true;
				return;
			}
			// The part snaps back to zero whichever way it was swinging; the component disables
			// itself once no channel is enabled.
			m_IsDirs[(int)ANI.Pos] = value;
			m_vPos = Vector3.zero;
			if(null != partsSpr)
				partsSpr.SetPos(nSelParts, m_vPos);
			// Stopping the last running channel disables the component, so Unity stops calling
			// Update.
			for(int i=0; i<m_IsEnable.Length; ++i) 
				if(m_IsEnable[i]) return;
			enabled = false;
		}
	}

	public bool rotateEnable
	{
		get { return m_IsEnable[(int)ANI.Rotate]; }
		set
		{ 
			m_IsEnable[(int)ANI.Rotate] = value;
			if(true == value)
			{
				enabled = true;
				return;
			}
			m_IsDirs[(int)ANI.Rotate] = value;
			m_fAngle = 0.0f;
			if(null != partsSpr)
				partsSpr.SetRotate(nSelParts, m_fAngle);

			for(int i=0; i<m_IsEnable.Length; ++i) 
				if(m_IsEnable[i]) return;
			enabled = false;
		}
	}

	public bool flipEnable
	{
		get { return m_IsEnable[(int)ANI.Flip]; }
		set 
		{
			m_IsEnable[(int)ANI.Flip] = value;
			if(true == value)
			{
				enabled = true;
				return;
			}
			
			// Flip's state is forced to false and sent, which leaves the part unflipped.
			m_IsDirs[(int)ANI.Flip] = value;
			if(null != partsSpr)
				partsSpr.SetFlip(nSelParts, m_IsDirs[(int)ANI.Flip]);
			for(int i=0; i<m_IsEnable.Length; ++i) 
				if(m_IsEnable[i]) return;
			enabled = false;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}

	void Update () 
	{
		// Scaled by EVDAZOLayerWidget.TIME_SCALE, so changing that shared value speeds up or slows
		// every channel here.
		float deltaTime = Time.deltaTime * EVDAZOLayerWidget.TIME_SCALE;

		if(null == partsSpr) return;
		if(m_IsEnable[(int)ANI.Pos]) 
		{
			m_fTimes[(int)ANI.Pos] += deltaTime;
			// A channel moves once per step interval of scaled time; a step of zero moves it every
			// frame.
			if(fStepPos <= m_fTimes[(int)ANI.Pos]) 
			{
				if(m_IsDirs[(int)ANI.Pos]) 
				{
					m_vPos.y -= fPosAmount;
					// Example with fPosAmount 1 and range (-2, 2): y goes 0, 1, 2 (clamped,
					// turns), 1, 0, -1, -2 (turns), -1 and so on.
					if(m_vPos.y <= ptPosRange.x)
					{
						m_vPos.y = ptPosRange.x;
						m_IsDirs[(int)ANI.Pos] = !m_IsDirs[(int)ANI.Pos];
					}
				}
				else 
				{
					m_vPos.y += fPosAmount;
					if(m_vPos.y >= ptPosRange.y)
					{
						m_vPos.y = ptPosRange.y;
						m_IsDirs[(int)ANI.Pos] = !m_IsDirs[(int)ANI.Pos];
					}
				}
				partsSpr.SetPos(nSelParts, m_vPos);
				// Resetting the timer to zero instead of subtracting the step drops leftover time,
				// so a channel moves at most once per frame.
				m_fTimes[(int)ANI.Pos] = 0.0f;
			}
		}

		if(m_IsEnable[(int)ANI.Rotate])
		{
			m_fTimes[(int)ANI.Rotate] += deltaTime;
			if(fStepRotate <= m_fTimes[(int)ANI.Rotate]) 
			{
				if(m_IsDirs[(int)ANI.Rotate]) 
				{
					m_fAngle -= fRotateAmount;
					if(m_fAngle <= ptRotateRange.x)
					{
						m_fAngle = ptRotateRange.x;
						m_IsDirs[(int)ANI.Rotate] = !m_IsDirs[(int)ANI.Rotate];
					}
				}
				else 
				{
					m_fAngle += fRotateAmount;
					if(m_fAngle >= ptRotateRange.y)
					{
						m_fAngle = ptRotateRange.y;
						m_IsDirs[(int)ANI.Rotate] = !m_IsDirs[(int)ANI.Rotate];
					}
				}
				partsSpr.SetRotate(nSelParts, m_fAngle);
				m_fTimes[(int)ANI.Rotate] = 0.0f;
			}
		}

		if(m_IsEnable[(int)ANI.Flip])
		{
			m_fTimes[(int)ANI.Flip] += deltaTime;
			if(fStepFlip <= m_fTimes[(int)ANI.Flip]) 
			{
				// Each step toggles the flip, so one full flipped-and-back cycle takes two steps.
				m_IsDirs[(int)ANI.Flip] = !m_IsDirs[(int)ANI.Flip];
				partsSpr.SetFlip(nSelParts, m_IsDirs[(int)ANI.Flip]);
				m_fTimes[(int)ANI.Flip] = 0.0f;
			}
		}
	}
}
