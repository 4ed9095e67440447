/*
 * Keeps a UI panel and its collider tied to a world object. Setting target stores the object's
 * EVDAZOLayerImage and gives the object to the world-to-screen component. Each frame, Update
 * switches the panel and the collider on or off together, following PFData.IsActiveUIPanel, and
 * copies the image's rect while the panel is on. OnDisable drops the cached world-to-screen
 * component, so it is looked up again later.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgFoodTableState")]
public class PFDlgFoodTableState : MonoBehaviour {

	public QUADELORPanel			uiPanel;
	public QUADELORClickScale		uiClickScale;
	public Collider				m_collider;
	#region Private Variables
	QUADELORPosWorld2Screen		m_uiPosWorld2Screen;
	EVDAZOLayerImage				m_imageTarget;
	QUADELORBase					m_uiBase;

	int							m_nMoney;
	#endregion
	public QUADELORPosWorld2Screen uiPosWorld2Screen{
		get {
			if( null == m_uiPosWorld2Screen ) m_uiPosWorld2Screen = gameObject.GetComponent<QUADELORPosWorld2Screen>();
			// The interior camera is assigned on every access where the component has none, not
			// only on the first lookup.
			if( null == m_uiPosWorld2Screen.mainCamera ) m_uiPosWorld2Screen.mainCamera = PFData.Inst.cameraInterior;
			return m_uiPosWorld2Screen;
		}
	}

	public GameObject target{
		get { return null == m_imageTarget ? null : m_imageTarget.gameObject;  }
		set {
			uiPosWorld2Screen.target = value;
			if( null != value ) m_imageTarget = value.GetComponent<EVDAZOLayerImage>();
			else m_imageTarget = null;
		}
	}

	public QUADELORBase uiBase{
		get {
			if( null == m_uiBase ) m_uiBase = GetComponent<QUADELORBase>();
			return m_uiBase;
		}
	}

	public int price{
		set { m_nMoney = value; }
	}

	// Update is called once per frame
	void Update () 
	{
		uiPanel.enabled = PFData.IsActiveUIPanel(true);
		m_collider.enabled = uiPanel.enabled;

		if( null != m_imageTarget && uiPanel.enabled ) uiPosWorld2Screen.rect = m_imageTarget.rect;
	}

	void OnEnable(){

		if (!PFData.IsValid()) 
			return;

		if( QUADELORMgr.Inst.load ) return;

		Update();
		uiPosWorld2Screen.Update();
	}

	void OnDisable(){
		if( !QUADELORMgr.IsValid() ) return;

		m_uiPosWorld2Screen = null;
	}

	public void OnClickTable(GameObject go){
		
	}
}
