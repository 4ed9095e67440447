/*
 * Moves an image's colour from a source colour to a target colour and back at a fixed speed,
 * pausing for a wait time after each leg. It runs for a set number of legs, or endlessly when the
 * loaded count is zero.
 */
using UnityEngine;

[AddComponentMenu("QUADELOR/Animation/Color")]
public class QUADELORAniColor : MonoBehaviour 
{
	private	QUADELORImage	m_image;

	private	Vector4		m_vSrcColor;
	private	Vector4		m_vDstColor;

	private	float		m_fWaitTime;
	private	float		m_fSpeed;
	private	float		m_fMove;

	private	float		m_fTime;
	private	int			m_nCount;	
	private	bool		m_IsReverse;
	private	bool		m_IsWait;

	private bool		m_IsPlay;
	private	bool		m_IsLoop;

	public QUADELORImage image
	{
		// The image's current colour becomes the source colour.
		set { m_image = value; m_vSrcColor = (Color)m_image.color; } get { return m_image; }
	}

	public Vector4			srcColor
	{
		set { m_vSrcColor = value; } get { return m_vSrcColor; }
	}

	public Vector4			dstColor
	{
		set { m_vDstColor = value; } get { return m_vDstColor; }
	}

	public float			waittime
	{
		set { m_fWaitTime = value; } get { return m_fWaitTime; }
	}

	public float			speed
	{
		set { m_fSpeed = value; } get { return m_fSpeed; }
	}

	public int				count
	{
		set { m_nCount = value; } get { return m_nCount; }
	}

	/// <summary>
	/// Runs reset first, which zeroes the count and shows the source colour, so a count only takes
	/// effect if it is set after play.
	/// </summary>
	public bool	 			play
	{
		set 
		{
			reset				= true;
			m_IsPlay			= value; 
		} 
		get { return m_IsPlay; }
	} 

	public bool				reset
	{
		set
		{ 
			if( value == true )
			{
				m_nCount		= 0;
				m_IsPlay		= false;
				m_IsWait		= false;
				m_IsReverse		= false;
				m_fTime			= 0.0f;
				m_fMove			= 0.0f;

				m_image.color   = (Color)m_vSrcColor;
			}
		} 
	} 

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		if( m_IsWait )
		{
			m_fTime += Time.deltaTime;
			if( m_fWaitTime < m_fTime )
			{
				m_fTime = 0.0f;
				m_IsWait = false;
			}
		}
		else if( m_IsPlay )
		{
			Vector4 src = !m_IsReverse ? m_vSrcColor : m_vDstColor;
			Vector4	dst = !m_IsReverse ? m_vDstColor : m_vSrcColor;

			// m_fMove is the fraction of the leg done; Lerp clamps it, so the frame that
			// overshoots shows the end colour. At speed 2 a leg takes about half a second.
			m_fMove += m_fSpeed * Time.deltaTime;

			Vector4 color = Vector4.Lerp(src, dst, m_fMove);
			m_image.color = (Color)color;
			
			if( 1.0f < m_fMove )
			{
				m_fMove				= 0.0f;
				m_IsReverse			= !m_IsReverse;

				m_IsWait			= true;

				// With looping off, each leg uses one count; reaching zero stops with no wait, and
				// a count already at zero stops after one leg.
				if( false == m_IsLoop )
				{
					m_nCount--;

					if( 0 >= m_nCount )
					{
						m_nCount		= 0;
						m_IsPlay		= false;
						m_IsWait		= false;
					}
				}
			}	
		}
	}

	public	void	SetData(int nItemID)
	{
		S_AniColor	stAniColor; 

		if( PFXmlMgr.Inst.m_xmlAniColor.GetData(nItemID, out stAniColor ) )
		{
			m_nCount			= stAniColor.nCount;
			m_fSpeed			= stAniColor.fSpeed;
			m_fWaitTime			= stAniColor.fWaitTime;
			m_vSrcColor			= stAniColor.cSrcColor;
			m_vDstColor			= stAniColor.cDstColor;

			// A count of zero in the data means loop forever.
			m_IsLoop			= m_nCount == 0 ? true : false;
		}
	}
}
