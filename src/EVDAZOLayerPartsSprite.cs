using UnityEngine;
using System;
using System.Collections.Generic;



/// <summary>
/// 파츠 스프라이트 위젯 클래스
/// </summary>
[ExecuteInEditMode()]
[AddComponentMenu( "SIX/2D/Layer/Parts Sprite" )]
public class EVDAZOLayerPartsSprite : EVDAZOLayerPartsImage
{
	/// <summary>
	/// The m_n dir count.
	/// </summary>
	[SerializeField]
	private int m_nDirCount = 0;

	/// <summary>
	/// The m_n motion count.
	/// </summary>
	[SerializeField]
	private int m_nMotionCount = 0;
	
	/// <summary>
	/// The m_n sel dir.
	/// </summary>
	private int m_nSelDir = 0;
	/// <summary>
	/// The m_n sel motion.
	/// </summary>
	private int m_nSelMotion = 0;
	/// <summary>
	/// The m_f animate time.
	/// </summary>
	private float m_fAniTime = 0.0f;
	/// <summary>
	/// The m_f speed.
	/// </summary>
	private float m_fSpeed = 1f;

	/// <summary>
	/// The m_is animate end.
	/// </summary>
	private bool m_IsEndAnimate = false;

	/// <summary>
	/// The m_list sprite.
	/// </summary>
	[SerializeField]
	private List<Sprite> m_listSprite = new List<Sprite>();

	/// <summary>
	/// Sprite.
	/// </summary>
	[Serializable]
	public class Sprite
	{
		/// <summary>
		/// The format name.
		/// </summary>
		public String strFormatName;
		
		/// <summary>
		/// The name of the sprite.
		/// </summary>
		public String strSpriteName;

		/// <summary>
		/// The motions.
		/// </summary>
		public EVDAZOMotion[] objMotions;
		
		/// <summary>
		/// The n sel frame.
		/// </summary>
		public int nSelFrame = 0;
		
		/// <summary>
		/// The n old frame.
		/// </summary>
		public int nOldFrame = 0;
		
		/// <summary>
		/// The n loop count.
		/// </summary>
		public int nLoopCount = 0;

		/// <summary>
		/// The Is shadow.
		/// </summary>
		public Boolean IsShadow = false;

		/// <summary>
		/// The stb.
		/// </summary>
		public System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		/// <summary>
		/// Gets the motions.
		/// </summary>
		public EVDAZOMotion[] motions
		{
			get
			{
				return objMotions;
			}
			set
			{
				objMotions = value;
			}
		}

		/// <summary>
		/// Sets the n sel frame.
		/// </summary>
		/// <returns>The n sel frame.</returns>
		/// <param name="nValue">N value.</param>
		/// <param name="nDir">N dir.</param>
		public String SetSelFrame( int nValue, int nDir )
		{
			// Shadow pieces always use the format name as it is, with no direction or frame
			// suffix.
			if (IsShadow) {
				strSpriteName =  strFormatName;
			} else {
			
			// The name is only rebuilt when the frame changes; callers set nOldFrame to -1 to
			// force a rebuild, for example after a direction change.
			if( nOldFrame != nValue )
			{
				nSelFrame = nValue;
				nOldFrame = nValue;
				sb.Length = 0;
				sb.Append( strFormatName );
				sb.Append( "_" );
				sb.Append( nDir );
				sb.Append( "_" );
				// Builds a name like "walk_1_007" for format "walk", direction 1 and frame 7; the
				// frame is padded to three digits.
				sb.Append( nSelFrame.ToString( "000.###" ) );
				strSpriteName = sb.ToString ();
			}
			}
			return  strSpriteName;
		}
	}
	
	///-------------------------

	/// <summary>
	/// Gets the List sprite.
	/// </summary>
	public List<Sprite> listSprite
	{
		get
		{
			return  m_listSprite;
		}
		set{
			m_listSprite = value;
		}

	}
	
	/// <summary>
	/// Gets or sets the direct count.
	/// </summary>
	public int directCount
	{
		get
		{
			return  m_nDirCount;
		}
		set
		{
			m_nDirCount = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the motion count.
	/// </summary>
	public  int motionCount
	{
		get
		{
			return  m_nMotionCount;
		}
		set
		{
			if( m_nMotionCount != value )
			{
				// Resizes every part's motion array, keeping the motions that still fit; a value
				// of 0 or less leaves the arrays null.
				for( int i = 0 ; i < m_listSprite.Count ; i++ )
				{
					EVDAZOMotion[] motions = m_listSprite[i].objMotions;
					m_listSprite[i].objMotions = null;
					if( 0 < value )
					{
						m_listSprite[i].objMotions = new EVDAZOMotion[value];
						if( motions != null )
						{
							for( int j = 0 ; j < value && j < motions.Length ; j++ )
							{
								m_listSprite[i].objMotions[j] = motions[j];
							}
						}
					}
				}
				m_nMotionCount = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the sel frame.
	/// </summary>
	public int selFrame
	{
		get
		{
			if( 0 < m_listSprite.Count )
			{
				return  m_listSprite[0].nSelFrame;
			}
			return  0;
		}
		set
		{
			for( int i = 0 ; i < m_listSprite.Count ; i++ )
			{
				SetImage( i, m_listSprite[i].SetSelFrame( value, m_nSelDir ) );
			}
			MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Gets the end frame.
	/// </summary>
	public int endFrame
	{
		get
		{
			// Uses only the first part's motion table; returns 0 when no motion is set there.
			if( 0 < m_listSprite.Count && 0 <= m_nSelMotion && null != m_listSprite[0].motions && m_nSelMotion < m_listSprite[0].motions.Length && null != m_listSprite[0].motions[m_nSelMotion] )
			{
				return  m_listSprite[0].motions[m_nSelMotion].endFrame;
			}
			return  0;
		}
	}
	
	/// <summary>
	/// Gets or sets the sel motion.
	/// </summary>
	public int selMotion
	{
		get
		{
			return  m_nSelMotion;
		}
		set
		{
			if( m_nSelMotion != value )
			{
				selMotionUpdate = value;
			}
		}
	}

	public int selMotionUpdate
	{
		get
		{
			return  m_nSelMotion;
		}
		set
		{
		
			m_nSelMotion = value;
			m_fAniTime = 0f;
			m_IsEndAnimate = false;
			
			for( int i = 0 ; i < m_listSprite.Count ; i++ )
			{
				if( 0 > value || null == m_listSprite[i].objMotions || m_listSprite[i].objMotions.Length <= value || null == m_listSprite[i].objMotions[value] )
				{
					continue;
				}
				m_listSprite[i].nLoopCount = 0;
				// The first call moves the frame to the motion's beginFrame. The second then
				// returns the name, which is unchanged unless the first frame was already current.
				m_listSprite[i].SetSelFrame( m_listSprite[i].objMotions[m_nSelMotion].beginFrame, m_nSelDir );
				SetImage( i, m_listSprite[i].SetSelFrame( m_listSprite[i].nSelFrame, m_nSelDir ) );
			}
		}
	}

	/// <summary>
	/// Gets or sets the sel dir.
	/// </summary>
	public int selDir
	{
		get
		{
			return  m_nSelDir;
		}
		set
		{
			// Capped at directCount - 1 but with no lower bound; with directCount 0 the cap is -1.
			value = Mathf.Min( m_nDirCount - 1, value );
			if( m_nSelDir != value )
			{
				m_nSelDir = value;
				for( int i = 0 ; i < m_listSprite.Count ; i++ )
				{
					// Forces SetSelFrame to rebuild the name even though the frame number has not
					// changed, since the direction is part of the name.
					m_listSprite[i].nOldFrame = -1;
					m_listSprite[i].SetSelFrame( m_listSprite[i].nSelFrame, value );
					SetImage( i, m_listSprite[i].SetSelFrame( m_listSprite[i].nSelFrame, m_nSelDir ) );
				}
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the animate time.
	/// </summary>
	public float aniTime
	{
		get
		{
			return  m_fAniTime;
		}
		set
		{
			m_fAniTime = value;
			for( int i = 0 ; i < m_listSprite.Count ; i++ )
			{

				if( 0 <= m_nSelMotion && m_listSprite[i].objMotions != null && m_listSprite[i].objMotions.Length > m_nSelMotion && null != m_listSprite[i].objMotions[m_nSelMotion] )
				{
					// Animate advances this part's frame and loop count by reference; setting the
					// time from outside lets an editor or tool scrub the animation.
					if( m_listSprite[i].objMotions[m_nSelMotion].Animate( ref m_IsEndAnimate, ref m_listSprite[i].nSelFrame, ref m_listSprite[i].nLoopCount, m_fAniTime, m_fSpeed ) )
					{
						SetImage( i, m_listSprite[i].SetSelFrame( m_listSprite[i].nSelFrame, m_nSelDir ) );
						MakePixelPerfect();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="EVDAZOLayerPartsSprite"/> is end animate.
	/// </summary>
	/// <value>
	/// <c>true</c> if is end animate; otherwise, <c>false</c>.
	/// </value>
	public bool endAnimate
	{
		get
		{
			return  m_IsEndAnimate;
		}
	}
	
	/// <summary>
	/// Gets or sets the speed.
	/// </summary>
	public float speed{
		get
		{
			return  m_fSpeed;
		}
		set
		{
			m_fSpeed = value;
		}
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public override void Update()
	{
		bool IsChanged = false;
		
		// A negative motion means no motion is selected, so nothing animates and base.Update is
		// skipped too.
		if( 0 > m_nSelMotion )
		{
			return ;
		}
		
		if( m_IsPlayMode )
		{
			float fT = UnityEngine.Time.deltaTime * TIME_SCALE;
			m_fAniTime += fT;

			for( int i = 0 ; i < m_listSprite.Count ; i++ )
			{ 
				if( m_listSprite[i].objMotions != null && m_listSprite[i].objMotions.Length > m_nSelMotion && null != m_listSprite[i].objMotions[m_nSelMotion] )
				{
					if( m_listSprite[i].objMotions[m_nSelMotion].Animate( ref m_IsEndAnimate, ref m_listSprite[i].nSelFrame, ref m_listSprite[i].nLoopCount, m_fAniTime, m_fSpeed ) )
					{
						if( SetImage( i, m_listSprite[i].SetSelFrame( m_listSprite[i].nSelFrame, m_nSelDir ) ) )
						{ 
							IsChanged = true;
						}
					}
				}
			}
		}
		
		if( IsChanged )
		{
			// The time is reset only when a part's image actually changed, so Animate seems to
			// measure time from the last frame switch.
			m_fAniTime = 0f;
			// Clearing the cache makes sprite look up piece 0 again before the scale is
			// recomputed.
			m_spriteCach = null;
			MakePixelPerfect();
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart()
	{
		Init();
		
		int nTempSelMotion = m_nSelMotion;
		// Sets the motion to -1 first so the selMotion setter sees a change and always starts the
		// saved motion from its begin frame.
		m_nSelMotion = -1;

		selMotion = nTempSelMotion;
	}
	
	/// <summary>
	/// Sets the sprite.
	/// </summary>
	/// <param name='nSel'>
	/// N sel.
	/// </param>
	/// <param name='strFileName'>
	/// String file name.
	/// </param>
	public void SetSprite( int nSel, string strFileName, bool IsShadow )
	{
		while( m_listSprite.Count <= nSel )
		{
			Sprite s = new Sprite();
			if( 0 < m_nMotionCount )
			{
				s.objMotions = new EVDAZOMotion[m_nMotionCount];
			}
			m_listSprite.Add( s );
		}
		
		m_listSprite[nSel].strFormatName = strFileName;
		// Forces the name to be rebuilt with the new format even if the frame has not changed.
		m_listSprite[nSel].nOldFrame	= -1;
		m_listSprite[nSel].IsShadow	= IsShadow;
		SetImage( nSel, m_listSprite[nSel].SetSelFrame( m_listSprite[nSel].nSelFrame, m_nSelDir ) );
		
		m_IsChanged = true;
	}
	
	/// <summary>
	/// Sets the motion.
	/// </summary>
	/// <param name='nSel'>
	/// N sel.
	/// </param>
	/// <param name='nSelMotion'>
	/// N sel motion.
	/// </param>
	/// <param name='motion'>
	/// Motion.
	/// </param>
	public void SetMotion( int nSel, int nSelMotion, EVDAZOMotion motion )
	{
		// The part and its motion array must already exist; SetSprite creates the array only when
		// motionCount is above 0.
		m_listSprite[nSel].objMotions[nSelMotion] = motion;
	}

}
