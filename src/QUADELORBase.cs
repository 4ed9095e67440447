/*
 * Base for UI items. On Awake it registers with QUADELORMgr.Inst and sets its local position from
 * EVDAZOLayer.GetLayer, using the UI layer and depth times 100. In edit mode it reapplies this
 * every frame so inspector edits take effect; in play mode it reapplies only when depth changes.
 * It also provides static helpers that set a layer on a whole hierarchy and build a
 * slash-separated name path.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Base")]
public class QUADELORBase : MonoBehaviour {
	
	public int alpha {
		get{ return m_nAlpha; }
		set{ m_nAlpha = value; }
	}
	
	public int depth {
		get{ return m_nDepth; }
		set{ if ( m_nDepth != value ) { m_nDepth = value; _UpdateDepth(); } }
	}

	public Transform cachedTransform {
		get{
			if ( null == m_tmCach )
			{
				m_tmCach = transform;
			}
			return m_tmCach;
		}
	}

	public bool show {
		get{ return m_nShow == 1 ? true: false; }
		set{ 
			int nShow = value ? 1:0;
			// m_nShow starts at -1, so the first assignment always calls SetActive, even when the
			// value matches the current active state.
			if ( -1 == m_nShow || nShow != m_nShow )
			{
				m_nShow = nShow;
				gameObject.SetActive(value);
			}
		}
	}

	void Start()
	{
	}
	
	void Update()
	{
		// m_IsPlayMode is captured in Awake, so only edit-mode instances pay for the per-frame
		// depth refresh.
		if ( !m_IsPlayMode )
		{
			_UpdateDepth();
		}
	}
	
	void Awake()
	{
		m_IsPlayMode = Application.isPlaying;
		// Depth is applied before registration, so the manager receives an item that is already
		// positioned.
		_UpdateDepth();
		QUADELORMgr.Inst.AddDlgItem( this );
	}

	void _UpdateDepth()
	{
		Vector3 vp = transform.localPosition;
		transform.localPosition = EVDAZOLayer.GetLayer( vp, EVDAZOLayer.E_LAYER.UI, m_nDepth*100 );
	}

	public static void SetLayer(GameObject go, int nLayer) 
	{
		if ( null == go ) { return; }
		go.layer = nLayer;
		for ( int i=0;i<go.transform.childCount;i++)
		{
			Transform ct = go.transform.GetChild(i);
			SetLayer(ct.gameObject, nLayer);
		}
	}

	public static string GetID( GameObject go )
	{
		string strID = string.Empty;
		
		while( null != go )
		{
			if ( !string.IsNullOrEmpty(strID) )
			{
				strID = go.name + "/" + strID;
			}
			else
			{
				strID = go.name;
			}
			// Names are prepended while walking up to the root; for example, "Btn" under "Panel"
			// under root "UI" gives "UI/Panel/Btn".
			go = (null==go.transform.parent) ? null : go.transform.parent.gameObject;
		}
		
		return strID;
	}

	[SerializeField]
	private int m_nDepth;

	private bool m_IsPlayMode;
	private Transform m_tmCach;
	private int m_nAlpha;
	private int m_nShow = -1;
}
