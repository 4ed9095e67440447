/*
 * Fades an image's alpha from a source value to a target value over a set time, then back, either
 * endlessly or for a number of passes, with the values loaded from item data.
 */
using UnityEngine;

[AddComponentMenu("QUADELOR/Animation/Alpha")]
public class QUADELORAniAlpha : MonoBehaviour 
{
	private	QUADELORImage	m_image;
	private	int			m_nSrcAlpha;
	private	int			m_nDstAlpha;

	private	float		m_fProcessTime;
	private float		m_fTime;

	private bool		m_IsPlay;
	private	bool		m_IsRepeat;
	
	private	bool		m_IsReverse;
	private	int			m_nCount;	


	public QUADELORImage image
	{
		set { m_image = value; } get { return m_image; }
	}

	public int 		srccolor
	{
		set { m_nSrcAlpha = value; } get { return m_nSrcAlpha; }
	}

	public int 		dstcolor
	{
		set { m_nDstAlpha = value; } get { return m_nDstAlpha; }
	}

	public float 		time
	{
		set { m_fProcessTime = value; } get { return m_fProcessTime; }
	}

	public bool	 	play
	{
		set { m_IsPlay = value; } get { return m_IsPlay; }
	} 

	public bool	 	repeat
	{
		set { m_IsRepeat = value; } get { return m_IsRepeat; }
	} 

	public int		count
	{
		set { m_nCount = value; } get { return m_nCount; }
	} 

	/// <summary>
	/// True rewinds the pass and sets alpha to the source value; false makes the image opaque
	/// white. Either way the count becomes 1, which is a single pass.
	/// </summary>
	public bool	 	reset
	{
		set
		{ 
			if( value == true )
			{
				m_fTime = 0.0f;

				Color32 color = m_image.color;
				color.a			= (byte)m_nSrcAlpha;
				m_image.color	= color;
			}
			else
			{
				m_image.color	= Color.white;
			}

			m_nCount		= 1;
		}
	} 

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable()
	{
		m_fTime			= 0.0f;
		m_IsReverse		= false;
	}

	// Update is called once per frame
	void Update () 
	{
		if( true == m_IsPlay )
		{
			m_fTime += Time.deltaTime;

			// The frame that ends a pass writes no alpha, so the value last shown is just short of
			// the target. With repeat off, each finished pass uses one count, and the next pass
			// runs backwards.
			if ( m_fTime > m_fProcessTime )
			{
				m_fTime = 0.0f;

				if( false == m_IsRepeat )	
				{
					m_nCount--;

					if( 0 >= m_nCount )
					{
						m_IsPlay		= false;
						m_IsReverse		= false;
					}
					else
					{
						m_IsReverse		= !m_IsReverse;
					}
				}
				else
				{
					m_IsReverse	= !m_IsReverse;
				}
			}
			else
			{
				int nSrc = !m_IsReverse ? m_nSrcAlpha : m_nDstAlpha;
				int nDst = !m_IsReverse ? m_nDstAlpha : m_nSrcAlpha;

				Color32 color = m_image.color;
				if( nSrc < nDst )
				{
					// Linear in the elapsed fraction: fading from 0 to 255 over 1 s gives 127.5 at
					// 0.5 s, which the byte cast truncates to 127.
					color.a			= (byte)(nSrc + (nDst - nSrc) *(m_fTime / m_fProcessTime ));
				}
				else
				{
					color.a			= (byte)(nSrc - (nSrc - nDst) *(m_fTime / m_fProcessTime ));
				}

				m_image.color	= color;
			}
		}
	}

	/// <summary>
	/// Only the time and both alpha values are loaded; repeat and count keep their values, and
	/// nothing changes if the lookup fails.
	/// </summary>
	public	void	SetData(int nItemID)
	{
		S_AniAlpha	stAniAlpha; 

		if( PFXmlMgr.Inst.m_xmlAniAlpha.GetData(nItemID, out stAniAlpha ) )
		{
			m_fProcessTime		= stAniAlpha.fTime;
			m_nSrcAlpha			= stAniAlpha.nSrcAlpha;
			m_nDstAlpha			= stAniAlpha.nDstAlpha;
		}
	}
}
