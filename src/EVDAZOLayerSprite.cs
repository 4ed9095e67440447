using System.Text;
using UnityEngine;

/// <summary>
/// Sprite class.
/// </summary>
[AddComponentMenu("SIX/2D/Layer/Sprite")]
[ExecuteInEditMode]
public class EVDAZOLayerSprite : EVDAZOLayerImageAni
{
    #region member variable

	// 포맷명
	[SerializeField]
	private string m_strFormatName;

	// 모션
	[SerializeField]
	private EVDAZOMotion[] m_objMotion;

	// 방향 수
	[SerializeField]
	private int m_nDirCount;


	// 이미지 번호
	private int m_nSelFrame;

	// 전 이미지 번호
	private int m_nOldFrame;

	// 재생 횟수
	private int m_nLoopCount;

	// 이미지 방향
	private int m_nSelDir;

	// 선택된 모션
	private int m_nSelMotion;

	// 애니메이션 시간
	private float m_fAniTime;

	// 애님 종료
	private bool m_IsEndAnimate;

	// 포맷명 생성에 사용하는 버퍼
	private StringBuilder m_sb = new StringBuilder();

	// 속도
	private float m_fSpeed = 1.0f;

	#endregion member variable

#region interface

	/// <summary>
	/// Gets or sets the motions.
	/// </summary>
	/// <value>The motions.</value>
	public EVDAZOMotion[] motions
	{
		get { return m_objMotion; }
		set { m_objMotion = value; } 
	}

	/// <summary>
	/// Gets the motion count.
	/// </summary>
	/// <value>The motion count.</value>
	public int motionCount
	{
		get { int nCnt = 0; if(m_objMotion != null) { nCnt = m_objMotion.Length; } return nCnt; }
	}
	
	/// <summary>
	/// Gets or sets the direction count.
	/// </summary>
	/// <value>The direction count.</value>
	public int directCount
	{
		get { return m_nDirCount; }
		set { m_nDirCount = value; }
	}

	/// <summary>
	/// Gets or sets the sel motion.
	/// </summary>
	/// <value>The sel motion.</value>
	public int selMotion
	{
		get { return m_nSelMotion;	}
		set	
		{
			// Setting the same index again does nothing, so it never restarts the current motion.
			if (m_nSelMotion != value)
			{
				m_nSelMotion = value;
				m_fAniTime = 0;

				// The index is stored and the time cleared before these checks, so an index past
				// the array still becomes the selection, but the frame and loop count stay as they
				// were.
				if(null == m_objMotion || 0 > value || m_objMotion.Length <= value) return;
				if(null == m_objMotion[value]) return;

				m_nLoopCount = 0;
				this.selFrame = m_objMotion[m_nSelMotion].beginFrame;
			}
		}
	}

	/// <summary>
	/// Gets or sets the int frame.
	/// </summary>
	/// <value>The int frame.</value>
	public int selFrame
	{
		get { return m_nSelFrame; }
		set 
		{ 
			// The guard compares against m_nOldFrame, so callers that need the name rebuilt for
			// the same frame set m_nOldFrame to -1 first.
			if (m_nOldFrame != value)
			{
				m_nSelFrame = value;
				m_nOldFrame = value;
				
				// The sprite name is format_direction_frame with the frame padded to three digits,
				// e.g. format "walk", direction 2, frame 7 gives "walk_2_007".
				m_sb.Length = 0;
				m_sb.Append(m_strFormatName);
				m_sb.Append("_");
				m_sb.Append(m_nSelDir);
				m_sb.Append("_");
				m_sb.Append(m_nSelFrame.ToString("000.###"));
				this.spriteName = m_sb.ToString();

				MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Gets or sets the sel dir.
	/// </summary>
	/// <value>The sel dir.</value>
	public int selDir
	{
		get { return m_nSelDir; }
		set
		{
			// Only the upper end is clamped to m_nDirCount - 1; a negative value passes through
			// unchanged.
			value = Mathf.Min(m_nDirCount - 1, value);

			if (m_nSelDir != value)
			{
				m_nSelDir = value;

				// Forcing the frame guard open makes the sprite name rebuild with the new
				// direction while keeping the current frame.
				m_nOldFrame = -1;
				this.selFrame = m_nSelFrame;
			}
		}
	}

	/// <summary>
	/// Gets or sets the name of the format.
	/// </summary>
	/// <value>The name of the format.</value>
	public string formatName
	{
		get { return m_strFormatName; }
		set 
		{
			// A null current name always counts as changed, so the first assignment always
			// rebuilds the sprite name.
			if(m_strFormatName == null || m_strFormatName.Equals(value) == false)
			{
				m_strFormatName = value;

				m_nOldFrame = -1;
				this.selFrame = m_nSelFrame;
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is end animate.
	/// </summary>
	/// <value><c>true</c> if this instance is end animate; otherwise, <c>false</c>.</value>
	public bool endAnimate
	{
		get { return m_IsEndAnimate; }
	}

	/// <summary>
	/// Gets or sets the ani time.
	/// </summary>
	/// <value>The ani time.</value>
	public float aniTime
	{
		get { return m_fAniTime; }
		// Assigning a time runs one Animate step straight away; on a frame change the time is
		// reset to zero, so the value read back can differ from the one set.
		set { m_fAniTime = value;	if(m_objMotion[m_nSelMotion].Animate(ref m_IsEndAnimate, ref m_nSelFrame, ref m_nLoopCount, m_fAniTime, m_fSpeed)) { this.selFrame = m_nSelFrame; m_fAniTime = 0.0f; } }
	}

	/// <summary>
	/// Gets or sets the speed.
	/// </summary>
	/// <value>The speed.</value>
	public float speed
	{
		get { return m_fSpeed; }
		set { m_fSpeed = value; }
	}

#endregion interface

	/// <summary>
	/// Raises the re start event.
	/// </summary>
	protected override void OnStart() 
	{
		base.OnStart();

		this.ResetMotion();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{
		base.Update();

		if(m_objMotion == null) return;
		if(0 > m_nSelMotion || 
			m_objMotion.Length <= m_nSelMotion) return;
		
		if(null == m_objMotion[m_nSelMotion]) return;

		if(m_IsPlayMode == true)
		{
			// Animation time is scaled by the shared TIME_SCALE, so a scale of zero pauses the
			// motion.
			float fElapsedTime = Time.deltaTime * TIME_SCALE;
			m_fAniTime += fElapsedTime;

			if(m_objMotion[m_nSelMotion].Animate(ref m_IsEndAnimate, ref m_nSelFrame, ref m_nLoopCount, m_fAniTime, m_fSpeed))
			{
				// The clock restarts only when Animate reports a frame change, so the time counts
				// from the last frame switch.
				this.selFrame = m_nSelFrame;
				m_fAniTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// Resets the motion.
	/// </summary>
	public void ResetMotion()
	{
		if(m_objMotion == null) return;
		if(0 > m_nSelMotion || 
			m_objMotion.Length <= m_nSelMotion) return;
		
		if(null == m_objMotion[m_nSelMotion]) return;

		m_fAniTime = 0.0f;
		// The time is cleared before selFrame is set, and the loop count and end flag are reset
		// together so a finished motion plays again.
		this.selFrame = m_objMotion[m_nSelMotion].beginFrame;
		m_nLoopCount = 0;
		m_IsEndAnimate = false;
	}

	/// <summary>
	/// Gets the str sprite.
	/// </summary>
	/// <returns>The str sprite.</returns>
	/// <param name="nDir">N dir.</param>
	/// <param name="nFrame">N frame.</param>
	public string GetStrSprite(int nDir, int nFrame)
	{
		// This builds the same name format as selFrame but reuses m_sb, so it must not be called
		// while selFrame is filling that buffer.
		m_sb.Length = 0;
		m_sb.Append(m_strFormatName);
		m_sb.Append("_");
		m_sb.Append(nDir);
		m_sb.Append("_");
		m_sb.Append(nFrame.ToString("000.###"));
		return m_sb.ToString();
	}	
}
