/*
 * Runs an alpha fade on a sprite while freezing its frame animation, with both set up from linked
 * item data.
 */
using UnityEngine;

[AddComponentMenu("QUADELOR/Animation/AlphaSprite")]
public class QUADELORAniAlphaSprite : MonoBehaviour 
{
	private	QUADELORSprite		m_spr;
	private	QUADELORAniAlpha	m_aniAlpha;

	private bool			m_IsPlay;

	public QUADELORSprite sprite
	{
		set { m_spr = value; m_spr.lockanimation = false; } get { return m_spr; }
	}

	/// <summary>
	/// Reads m_spr, so sprite must be set before this.
	/// </summary>
	public QUADELORAniAlpha anialpha
	{
		set { m_aniAlpha = value; m_aniAlpha.image = m_spr; } get { return m_aniAlpha; }
	}

	public bool	 	play
	{
		set 
		{ 
			m_IsPlay			= value; 

			// Only true starts anything; false just records the flag and leaves any running fade
			// alone.
			if( true == m_IsPlay )
			{
				m_spr.lockanimation	= true;
				m_aniAlpha.play		= true;
			}
		} 

		get { return m_IsPlay; }
	} 

	public bool	 	reset
	{
		set
		{ 
			if( true == value )
			{
				m_spr.lockanimation	= false;
				m_aniAlpha.reset	= true;
			}
		} 
	} 

	// Use this for initialization
	void Start () 
	{
	}

	public	void	SetData(int nItemID )
	{
		S_AniSpriteAlpha	stSpriteAlpha;
		S_AniSprite			stSprite;

		if( PFXmlMgr.Inst.m_xmlAniSpriteAlpha.GetData(nItemID, out stSpriteAlpha ) && PFXmlMgr.Inst.m_xmlAniSprite.GetData(stSpriteAlpha.nSpriteID, out stSprite) )
		{
			// Motions become a one-element array; its motion is looked up only if the sprite
			// already had motions, otherwise the slot stays null.
			EVDAZOMotion[]		tempMotion	= m_spr.motions;
			m_spr.motions				= new EVDAZOMotion[1];

			if( null != tempMotion )
			{
				m_spr.motions[0]	= PFResource.FindMotion(stSprite.szMotion);
			}

			m_aniAlpha.SetData(stSpriteAlpha.nAlphaID);
		}
	}
}
