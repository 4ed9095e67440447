/*
 * Runs a catch-the-falling-items mini game. Init loads the level's settings from the XML manager
 * and resets the score, timer, items and character position, and the game then waits until play is
 * set to true. While playing, Update spawns an item every fRegenTime seconds through _CreateItem
 * and moves each item down. An item inside the character's rectangle goes to _Success, which adds
 * its score and destroys it, while items that fall too low are destroyed unscored. LateUpdate
 * counts the time down and, once it passes zero, stops play and reports the result to the mini
 * game manager, with success meaning the score reached nComplete; OnDrag moves the character
 * sideways and keeps the success and fail effects beside it.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PizzaHolic/MiniGame/DlgMiniGameGetItem")]
public class PFDlgMiniGameGetItem : MonoBehaviour
{
	public QUADELORLabel m_labelItem;
	public QUADELORLabel m_labelTime;
	public QUADELORSprite m_imageChar;
	public QUADELORImage m_imageBG;
	public QUADELORImage m_imageSuccess;
	public QUADELORSprite m_imageFailed;

	private QUADELORAniObjectScale m_aniEffSuccess;
	private Transform m_tmCachChar;
	private Vector3 m_vInitPos;
	
	private Vector2 m_ptMove;
	
	private int m_nLv = 0;
	private int m_nScore;

	private QUADELORShow m_uiShow;
	private List<PFDlgMiniGameGetItemItems> m_listItem = new List<PFDlgMiniGameGetItemItems>();
	private S_MGGetItem m_stXml;

	private float m_fTime;
	private float m_fRegenTime;
	private bool m_IsPlay;
	private bool m_IsGetResult;
	private bool m_IsScreenEffect;

	public QUADELORShow uiShow
	{
		get
		{
			if( null == m_uiShow )
			{
				m_uiShow = GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}
	public int lv
	{
		get { return m_nLv; }
		set { m_nLv = value; }
	}

	public bool play
	{
		set { m_IsPlay = value; }
		get { return m_IsPlay; }
	}
	public bool result
	{
		set { m_IsGetResult = value; }
		get { return m_IsGetResult; }
	}
	public bool screeneffect
	{
		set { m_IsScreenEffect = value; }
		get { return m_IsScreenEffect; }
	}

	void Awake()
	{
		// Places the dialog for the current camera width from an 800x480 layout, then sets the
		// show animation's start and end from its local y, the end being 280 units lower.
		transform.position = EVDAZOMath.GetPosition2Camera( 800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth );
		uiShow.startposz = transform.localPosition.y;
		uiShow.endposz = transform.localPosition.y - 280f;

		m_tmCachChar = m_imageChar.cachedTransform;
		// Kept so Init can return the character to its scene position at the start of each run.
		m_vInitPos = m_tmCachChar.localPosition;
	}

	void OnEnable()
	{
		// While the manager reports loading, the dialog neither joins the screen effect list nor
		// hides the main UI or pauses the option timer.
		if( QUADELORMgr.Inst.load ) return;

		if( m_IsScreenEffect )
		{
			PFUIDataMgr.dlgScreenEffect.Add(gameObject);

			PFDlgMainUI.ShowWindowUI( false, false, true );
			PFMgr.Inst.m_Option.PlayTimer( false );
		}
	}

	void OnDisable()
	{
		// Nothing is restored or destroyed if the manager is invalid or loading.
		if( false == QUADELORMgr.IsValid() ) return;
		if( QUADELORMgr.Inst.load ) return;

		if( m_IsScreenEffect )
		{
			PFDlgMainUI.ShowWindowUI( true, false, true );
			PFMgr.Inst.m_Option.PlayTimer( true );
		}

		// Destroys every spawned item so the next run starts with an empty list.
		foreach( PFDlgMiniGameGetItemItems item in m_listItem )
		{
			GameObject.Destroy( item.gameObject );
		}
		m_listItem.Clear();
	}

	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
		if( false == IsShow )
		{
			m_IsPlay = false;
		}
	}	
	
	void Update()
	{
		if( m_IsPlay )
		{			
			if( m_imageFailed.endAnimate && m_imageFailed.gameObject.activeSelf )
			{
				m_imageFailed.gameObject.SetActive( false );
			}

			m_fRegenTime += Time.deltaTime;
			// With fRegenTime 0.5, an item appears about every half second of play, at most one
			// per frame.
			if( m_fRegenTime > m_stXml.fRegenTime )
			{
				m_fRegenTime= 0f;
				_CreateItem();
			}

			if( null != m_listItem && 0 < m_listItem.Count )
			{
				for( int i = 0; i < m_listItem.Count; i++ )
				{
					// Each item falls at the level speed plus its own speed, which _CreateItem
					// also sets to the level speed, so with fSpeed 100 an item drops 200 units per
					// second.
					Vector3 vPos = m_listItem[i].transform.position;
					vPos.y = vPos.y - (m_stXml.fSpeed + m_listItem[i].speed) * Time.deltaTime;
					m_listItem[i].transform.position = vPos;

					// The catch rectangle starts half the character's scale left of and below its
					// position and is half the scale wide and high: with scale 100 at x 0, items
					// between x -50 and 0 count.
					Rect charRect = new Rect();
					Vector3 charPos = m_imageChar.transform.position;
					Vector3 charScale = m_imageChar.transform.localScale;
					charRect.x = charPos.x - (charScale.x/2f);
					charRect.y = charPos.y - (charScale.y/2f);
					charRect.width = charScale.x/2f;
					charRect.height = charScale.y/2f;
					if( charRect.xMin <= vPos.x && charRect.xMax >= vPos.x )
					{
						if( charRect.yMin <= vPos.y && charRect.yMax >= vPos.y )
						{
							// _Success removes the item at i, so i steps back to visit the item
							// that moved into this index.
							_Success( i );
							i--;
							continue;
						}
					}

					// An item whose world y drops below the dialog's local y minus 200 is
					// destroyed without changing the score.
					if( vPos.y < -200 + transform.localPosition.y )
					{
						GameObject.Destroy( m_listItem[i].gameObject );
						m_listItem.RemoveAt( i );
						i--;
					}
				}
			}
		}
	}

	void LateUpdate()
	{
		// The countdown waits while the ready dialog is active, so time only runs after the ready
		// and go sequence.
		if( PFUIDataMgr.dlgMGReady.gameObject.activeSelf ) return;

		m_fTime-= Time.deltaTime;
		if( 0f > m_fTime )
		{
			m_labelTime.text = "Time Over!";
			m_IsPlay = false;

			PFSoundMgr.Inst.Stop("44");
			// The reward is set only when the score reached nComplete; the result is reported
			// either way.
			if( m_nScore >= m_stXml.nComplete )
			{
				PFMgr.Inst.m_MiniGame.SetReward( m_stXml.vcMoney, m_stXml.vcAP, m_stXml.vcSocial, m_stXml.vcCash, m_stXml.vcRateMoney, m_stXml.vcRateAP, m_stXml.vcRateSocial, m_stXml.vcRateCash );
			}
			PFMgr.Inst.m_MiniGame.SetResult( E_MiniGame.GetItem, (m_nScore >= m_stXml.nComplete) );
			m_IsGetResult = (m_nScore >= m_stXml.nComplete);
		}
		else
		{
			m_labelTime.text = string.Format("{0:F1}", m_fTime);
		}
	}

	public void OnDrag(Vector2 delta)
	{		
		if( m_IsPlay )
		{
			// The character moves only while the new local x stays strictly between -300 and 400:
			// at x 390 a drag of 20 gives 410 and the whole drag is ignored.
			float fX = m_tmCachChar.localPosition.x + delta.x;
			if( -300f < fX && 400f > fX )
			{
				m_tmCachChar.localPosition = new Vector3( fX, m_tmCachChar.localPosition.y, m_tmCachChar.localPosition.z );

				Vector3 vPos = m_tmCachChar.localPosition;
				// The success effect sits 50 units right of and above the character, the fail
				// sprite 25 right and 50 above.
				vPos.x += 50f;
				vPos.y += 50f;
				m_imageSuccess.transform.localPosition = vPos;
				vPos = m_tmCachChar.localPosition;
				vPos.x += 25f;
				vPos.y += 50f;
				m_imageFailed.transform.localPosition = vPos;
			}
		}
	}

	public void Init( int nLv )
	{
		// State is reset only when the level's data is found; otherwise the previous run's state
		// stays.
		if( PFXmlMgr.Inst.m_xmlMGGetItem.GetData( nLv, out m_stXml ) )
		{
			for( int i = 0; i < m_listItem.Count; i++ )
			{
				GameObject.Destroy( m_listItem[i].gameObject );
			}
			m_listItem.Clear();

			m_tmCachChar.localPosition = m_vInitPos;

			m_IsPlay = false;
			m_IsGetResult = false;
			
			m_nScore = 0;
			m_fTime = m_stXml.fTime;
			m_labelItem.text = "0 / "+ m_stXml.nComplete.ToString();
			m_labelTime.text = m_fTime.ToString();

			// The scale animation is added once and reused on later runs.
			if( null == m_aniEffSuccess )
			{
				m_aniEffSuccess = gameObject.AddComponent<QUADELORAniObjectScale>();
			}
			m_aniEffSuccess.go = m_imageSuccess.gameObject;
			m_aniEffSuccess.SetData( 31 );

			m_imageFailed.gameObject.SetActive( false );
		}
	}

	void _CreateItem()
	{
		GameObject go = new GameObject();
		PFDlgMiniGameGetItemItems item = go.AddComponent<PFDlgMiniGameGetItemItems>();
		go.hideFlags = HideFlags.HideAndDontSave;
		go.transform.parent = transform;
		go.layer = LayerMask.NameToLayer("UI");
		item.speed = m_stXml.fSpeed;
		// Bomb chance out of 10000: level 1 gives 4000, that is 40 percent.
		item.bombrate = 3000+1000*m_stXml.nLv;
		item.Create();
		item.image.depth = m_imageChar.depth-1;

		
		Vector3 vPos = Vector3.zero;
		// Spawn x is random from 50 units inside the background's left edge to 100 units inside
		// its right edge; y is the negated dialog local y plus 150.
		vPos.x = Random.Range( m_imageBG.rect.x+50f, m_imageBG.rect.xMax-100f );
		vPos.y = -transform.localPosition.y+150f;

		go.transform.localPosition = vPos;
		m_listItem.Add( item );
	}

	void _Success( int nIndex )
	{
		// Positive scores play sound 61 and the scale effect; bombs play sound 62 and restart the
		// fail sprite at its first frame.
		if( 0 < m_listItem[nIndex].score )
		{
			PFSoundMgr.Inst.Play("61");
			if( false == m_aniEffSuccess.play )
			{		
				m_aniEffSuccess.play = true;
			}
		}
		else
		{
			PFSoundMgr.Inst.Play("62");
			if( false == m_imageFailed.gameObject.activeSelf )
			{		
				m_imageFailed.selMotion = 0;
				m_imageFailed.selFrame = 0;
				m_imageFailed.lockanimation = true;
				m_imageFailed.gameObject.SetActive( true );
			}
		}

		m_nScore += m_listItem[nIndex].score;
		// The score never drops below zero: at 2 points, a bomb worth -3 leaves 0.
		if( 0 > m_nScore ) m_nScore = 0;
		m_labelItem.text = m_nScore.ToString() +" / "+ m_stXml.nComplete.ToString();

		GameObject.Destroy( m_listItem[nIndex].gameObject );
		m_listItem.RemoveAt( nIndex );
	}
}
