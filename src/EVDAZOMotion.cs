/*
 * Steps a caller-owned frame index through the range between the begin and end frames, holding
 * each frame for its delay divided by a speed factor. Animate takes the elapsed time, advances as
 * many frames as that time covers, wraps or ping-pongs at the end, and counts loops against
 * loopCount, where -1 never ends.
 */
using UnityEngine;

[AddComponentMenu("SIX/2D/Motion")]
public class EVDAZOMotion : MonoBehaviour
{
	[SerializeField] int m_nBeginFrame = 0;
	[SerializeField] int m_nEndFrame = 0;
	[SerializeField] bool m_IsLoop = false;
	[SerializeField] float[] m_fDelays = null;
	/// <summary>
	/// Ping-pong direction; it is not serialized, it persists between calls and it swaps which end
	/// counts as the start.
	/// </summary>
	bool m_IsDir;
	[SerializeField] int m_nLoop = -1;

	public int beginFrame { get { return m_nBeginFrame; } set { m_nBeginFrame = value; } }
	public int endFrame { get { return m_nEndFrame; } set { m_nEndFrame = value; } }
	public bool loop { get { return m_IsLoop; } set { m_IsLoop = value; } }
	public int loopCount { get { return m_nLoop; } set { m_nLoop = value; } }
	public float[] delays { get { return m_fDelays; } set { m_fDelays = value; } }

	//! 애니메이션을 처리한다. True면 애니메이션 변경 사항이 생긴것. 
	public bool Animate(ref bool IsEndAnimate, ref int nSelNow, ref int nLoopCount, float fAniTime, float fSpeed) 
	{
		//! Frame 보정
		if(m_nBeginFrame < m_nEndFrame)
		{
			nSelNow = Mathf.Max(m_nBeginFrame, Mathf.Min(nSelNow, m_nEndFrame));
		}
		else
		{
			nSelNow = Mathf.Max(m_nEndFrame, Mathf.Min(nSelNow, m_nBeginFrame));
		}

		int nStart = !m_IsDir ? m_nBeginFrame : m_nEndFrame;
		int nEnd = !m_IsDir ? m_nEndFrame : m_nBeginFrame;
		int nSelFrame = nEnd >= nStart ? nSelNow - nStart : nStart - nSelNow;
		bool ImmobilizeActive = false; //! ability return. 

		// Computed once per call from the frame the call starts on. Null or empty delays give 0,
		// and a step only happens when nSelFrame lies inside the array.
		float fDelay = (null == m_fDelays || 0 == m_fDelays.Length) ? 0f : (m_fDelays.Length <= nSelFrame ? m_fDelays[0] / fSpeed : m_fDelays[nSelFrame] / fSpeed);
		IsEndAnimate = false;
		while (null != m_fDelays && 0 <= nSelFrame && m_fDelays.Length > nSelFrame && fAniTime >= fDelay)
		{
			if (nEnd >= nStart)
			{
				nSelNow = nSelNow + 1;
				if (nEnd < nSelNow)
				{
					if (m_IsLoop)
					{
						m_IsDir = !m_IsDir;
						if (!m_IsDir) ++nLoopCount;
						nSelNow = nEnd + (nStart < nEnd ? -1 : 1);
					}
					else
					{
						nSelNow = nStart; ++nLoopCount;
					}
					// Example: frames 0..3 with no loop, loopCount 1 and frame 3 with enough time.
					// The frame wraps to 0, the count becomes 1, the animation ends and the frame
					// is held at 3.
					if (m_nLoop == -1 || ( m_nLoop != -1 && m_nLoop <= nLoopCount ) ) IsEndAnimate = true;
				}
			}
			else
			{
				nSelNow = nSelNow - 1;
				if (nEnd > nSelNow)
				{
					if (m_IsLoop)
					{
						m_IsDir = !m_IsDir;
						if (!m_IsDir) ++nLoopCount;
						nSelNow = nEnd + (nStart < nEnd ? -1 : 1);
					}
					else
					{
						nSelNow = nStart; ++nLoopCount;
					}
					if (m_nLoop == -1 || (m_nLoop != -1 && m_nLoop <= nLoopCount)) IsEndAnimate = true;
				}
			}

			fAniTime -= m_fDelays[nSelFrame];
			ImmobilizeActive = true;
			
			if(IsEndAnimate) 
			{
				if(m_nLoop == -1) IsEndAnimate = false;
				else
				{
					nSelNow = nEnd;
					break;
				}
			}
			// A non-positive delay steps at most one frame per call.
			if (0f >= m_fDelays[nSelFrame]) break;
		}
		
		return ImmobilizeActive;
	}
}
