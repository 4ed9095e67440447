/*
 * Floating marker over a vending machine in the interior scene, kept at the machine's screen
 * position through QUADELORPosWorld2Screen. Each frame, Update picks between the plain icon and a
 * friend's picture and nickname, based on friendIndex and the friend manager's index, both
 * compared with "0". It hides the marker while a progress dialog or progress bar is active, and it
 * enables the click collider to match. Clicks are passed to the machine only when no progress
 * dialog belongs to this target.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/State/DlgVMState")]
public class PFDlgVMState : MonoBehaviour
{
	//
	// Interface
	//
	public string friendIndex
	{
		get { return m_strFriendIndex; }
		set { m_strFriendIndex = value; }
	}
	
	public QUADELORBase			uiBase
	{
		get
		{
			if( null == m_uiBase )
				m_uiBase	= GetComponent<QUADELORBase>();
			
			return m_uiBase;
		}
	}
	
	public QUADELORPosWorld2Screen	uiPosWorld2Screen
	{
		get
		{
			// Lazily cached and given the interior camera if none is set. OnDisable clears the
			// cache, so both steps run again after re-enabling.
			if( null == m_uiPosWorld2Screen )
				m_uiPosWorld2Screen	= gameObject.GetComponent<QUADELORPosWorld2Screen>();
			
			if( null == m_uiPosWorld2Screen.mainCamera )
			{
				m_uiPosWorld2Screen.mainCamera	= PFData.Inst.cameraInterior;
			}
			
			return m_uiPosWorld2Screen;
		}
	}
	
	public PFObjectVendingMachine objectVM
	{
		get
		{
			if( null == m_objectVM )
				m_objectVM	= m_imageTarget.gameObject.GetComponent<PFObjectVendingMachine>();
			
			return m_objectVM;
		}
	}
	
	public GameObject target
	{
		get { return ( null == m_imageTarget ) ? null : m_imageTarget.gameObject; }
		set
		{
			// Passes the object to the position tracker before caching its layer image, and a null
			// value clears both.
			uiPosWorld2Screen.target	= value;
			
			if( null != value )
				m_imageTarget	= value.GetComponent<EVDAZOLayerImage>();
			else
				m_imageTarget	= null;
		}
	}
	
	//
	// Overrides: MonoBehaviour
	//
	private void Update()
	{
		// A friend index other than "0" shows that friend's texture and nickname in place of the
		// icon. The texture loads only when the texture object is switched on, which OnEnable
		// forces by deactivating it.
		if( "0" != m_strFriendIndex )
		{
			if( uiImageIcon.gameObject.activeSelf )
				uiImageIcon.gameObject.SetActive( false );
			
			if( !uiTexture.gameObject.activeSelf )
			{
				uiTexture.gameObject.SetActive( true );
				uiLabelFriendNick.gameObject.SetActive( true );
				
				uiTexture.material			= PFWebSendChar.GetImage( m_strFriendIndex );
				uiLabelFriendNick.text		= PFMgr.Inst.m_Friend.FindHelpFriend( m_strFriendIndex );
			}
			
			// Retries the nickname lookup each frame while the label is empty.
			if( string.IsNullOrEmpty( uiLabelFriendNick.text ) )
				uiLabelFriendNick.text		= PFMgr.Inst.m_Friend.FindHelpFriend( m_strFriendIndex );
		}
		else if( "0" != PFMgr.Inst.m_Friend.index )
		{
			if( !uiImageIcon.gameObject.activeSelf )
				uiImageIcon.gameObject.SetActive( true );
			
			if( uiTexture.gameObject.activeSelf )
			{
				uiTexture.gameObject.SetActive( false );
				uiLabelFriendNick.gameObject.SetActive( false );
			}
		}
		else
		{
			// When both indexes are "0" the marker is hidden and the rest of the update is
			// skipped.
			uiShow.show	= false;
			return;
		}
		
		// The panel is hidden while the target shows a progress bar, while a progress dialog is
		// tracked, or while IsActiveUIPanel(true) returns false.
		uiPanel.enabled	= ( PFData.Inst.sceneInterior.IsProgressBar( target ) || null != m_dlgCommonProgress || !PFData.IsActiveUIPanel( true ) ) ? false : true;
		
		// Because && binds tighter than ||, the collider follows the panel when the manager index
		// is "0", or when it is not "0" and this marker's friendIndex is "0". In every other case
		// it is disabled.
		if( "0" != PFMgr.Inst.m_Friend.index && "0" == m_strFriendIndex || "0" == PFMgr.Inst.m_Friend.index )
			m_collider.enabled	= uiPanel.enabled;
		else
			m_collider.enabled	= false;
		
		if( null != m_imageTarget && uiPanel.enabled )
			uiPosWorld2Screen.rect	= m_imageTarget.rect;
		
		// Drops the tracked progress dialog once it is deactivated, which lets the panel reappear
		// on the next frame.
		if( null != m_dlgCommonProgress && !m_dlgCommonProgress.gameObject.activeSelf )
			m_dlgCommonProgress	= null;
	}
	
	private void OnEnable()
	{
		if( !PFData.IsValid() )
			return;
		
		if( QUADELORMgr.Inst.load )
			return;
		
		// Hiding these first makes Update take its reload branch, so the friend texture and
		// nickname are fetched again.
		uiTexture.gameObject.SetActive( false );
		uiLabelFriendNick.gameObject.SetActive( false );
		
		Update();
		
		// Runs the tracker at once so the marker is positioned before the first frame is drawn.
		uiPosWorld2Screen.Update();
	}
	
	private void OnDisable()
	{
		if( !QUADELORMgr.IsValid() )
			return;
		
		m_uiPosWorld2Screen	= null;
	}
	//
	// Event
	//
	public void OnClickVM( GameObject go )
	{
		if( null != m_dlgCommonProgress )
		{
			// Drops a progress reference that belongs to another target or has been deactivated
			// before deciding whether to block the click.
			if( m_imageTarget != m_dlgCommonProgress.target || !m_dlgCommonProgress.gameObject.activeSelf )
				m_dlgCommonProgress	= null;
		}
		
		if( null != m_dlgCommonProgress || null == objectVM )
			return;
		
		objectVM.OnClick();
	}
	//
	// member
	//
	public void ShowProgress( PFDlgCommonProgress.func func, int nValue1, int nValue2, bool IsWater )
	{
		// Stores the dialog so that Update hides this marker and OnClickVM ignores clicks until it
		// closes.
		m_dlgCommonProgress	= PFUIDataMgr.GetDlgCommonProgress( m_imageTarget, func, true, false, IsWater );
		
		m_dlgCommonProgress.value1	= nValue1;
		m_dlgCommonProgress.value2	= nValue2;
	}
	
	#region - serialize -
	public QUADELORPanel			uiPanel;
	public QUADELORShow			uiShow;
	public QUADELORClickScale		uiClickScale;
	public QUADELORImage			uiImageIcon;
	public QUADELORImage			uiImageBG;
	public QUADELORTexture			uiTexture;
	public QUADELORLabel			uiLabelFriendNick;
	
	public Collider				m_collider;
	
	private QUADELORBase			m_uiBase;
	private QUADELORPosWorld2Screen	m_uiPosWorld2Screen;
	
	private EVDAZOLayerImage		m_imageTarget;
	
	private PFObjectVendingMachine	m_objectVM;
	
	private PFDlgCommonProgress	m_dlgCommonProgress;
	
	private string				m_strFriendIndex	= "0";
	#endregion
}
