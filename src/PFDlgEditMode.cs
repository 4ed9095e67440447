/*
 * Edit-mode toolbar. When shown, it turns on the edit input, turns off either the play input or
 * the functionality input depending on whether the interior camera is active, and selects the tile
 * or furniture tab. When hidden, it reverses those steps and restores full alpha on the map
 * panels. Tile mode dims the furniture, wall decoration, roof and door background panels, and
 * furniture mode restores them. Every tab, inventory or shop switch cancels the current placement
 * first.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgEditMode")]
public class PFDlgEditMode : MonoBehaviour 
{ 
	public QUADELORRadioButton	uiRadioButton;
	public QUADELORLabel		uiLabelModeTitle;
	public QUADELORLabel		uiLabelInvenTitle;
	public QUADELORLabel		uiLabelShopTitle;

	/// <summary>
	/// Read by OnEnable to choose the tab, and switched by OnClickTile and OnClickFurniture.
	/// </summary>
	public bool isTiileMode = false;    //타일인지. 인테리어인지

	private QUADELORShow m_uiShow;

	public QUADELORShow uiShow
	{
		get
		{
			if (null == m_uiShow)
			{
				m_uiShow = GetComponent<QUADELORShow>();
			}
			return m_uiShow;
		}
	}

	// 800X480 화면에 맞게 위치 조정
	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera(800, 480, transform.position, PFConfig.m_fSrcCameraWidth);
		uiLabelModeTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_EDITMODE");
		uiLabelInvenTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_INVEN");
		uiLabelShopTitle.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP");
	}

	void OnEnable() 
	{ 
        if(QUADELORMgr.Inst.load)
            return;
		
		if (!PFData.IsValid())
		{
			return;
		}

		// Uses the same simple-help ids that the tab clicks use for each mode.
		PFMgr.Inst.m_Help.ShowHelpSimple(isTiileMode ? 71 : 70);
		
		PFData.Inst.inputEditMode.gameObject.SetActive(true); //건축 가능
		// OnDisable repeats this camera test to re-enable the matching input object.
		if (PFData.Inst.cameraInterior.gameObject.activeSelf)
		{
			PFData.Inst.inputPlayMode.gameObject.SetActive(false); //QUICKTOUCH 방지
		}
		else 
		{
			PFData.Inst.inputFunctionality.gameObject.SetActive(false); //QUICKTOUCH 방지
		}

		// Setting sel to -1 first makes the next assignment a change even if that tab was already
		// selected. The flag holds the opposite value while sel is assigned and is restored
		// afterwards, so a tab handler run from that assignment does not take its
		// already-in-this-mode return.
		uiRadioButton.sel = -1;
		if (isTiileMode)
		{
			isTiileMode = false; 
			uiRadioButton.sel = 0;
			isTiileMode = true;
		}
		else
		{
			isTiileMode = true;
			uiRadioButton.sel = 1;
			isTiileMode = false;
		}
	}
	
	void OnDisable() 
	{
        // Each singleton and input object is checked because OnDisable also runs when the object
        // or scene is being destroyed.
        if (!QUADELORMgr.IsValid())
            return;

        if (!PFData.IsValid())
            return;

        if (QUADELORMgr.Inst.load)
            return;

		if (null != PFData.Inst.inputEditMode)
			PFData.Inst.inputEditMode.gameObject.SetActive(false); //건축 불가능

		if (null != PFData.Inst.cameraInterior && PFData.Inst.cameraInterior.gameObject.activeSelf)
		{
			if (null != PFData.Inst.inputPlayMode)
				PFData.Inst.inputPlayMode.gameObject.SetActive(true); //QUICKTOUCH 가능
		}
		else 
		{
			if (null != PFData.Inst.inputFunctionality)
				PFData.Inst.inputFunctionality.gameObject.SetActive(true); //QUICKTOUCH 가능
		}

		// Puts the four panels that tile mode dims back to alpha 255, so leaving the dialog in
		// tile mode does not leave them faded.
		if (EVDAZOMap.IsValid())
		{
			if (null != EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture))
			{
				EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).alpha = 255;
			}
			if (null != EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.WallDeco))
			{
				EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.WallDeco).alpha = 255;
			}
			if (null != EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Roof))
			{
				EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Roof).alpha = 255;
			}
			if (null != EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.DoorBG))
			{
				EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.DoorBG).alpha = 255;
			}
		}

		PFMgr.Inst.m_Help.CloseHelpSimple();		
	}
	
	public void OnClickPrev(GameObject go)
	{
		// Ignores the click unless the dialog is showing.
		if (!PFUIDataMgr.dlgEditMode.uiShow.show)
		{
			return;
		}
		
		PFSoundMgr.Inst.Play("4");

		PFDlgMainUI.ShowWindowUI(true, true, false);
		
		PFUIDataMgr.dlgEditMode.uiShow.show = false;		
	}

	public void OnClickTile(GameObject go)
	{
		if (isTiileMode) //이미 타일모드
		{
			return;
		}
		
		PFSoundMgr.Inst.Play("4");

		// Cancels the placement in progress before switching modes.
		PFData.Inst.inputEditMode.PlacementCancel();
		
		isTiileMode = true;
		// Drops the panels from alpha 255 to 128, about half opacity, while tiles are edited.
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).alpha = 128;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.WallDeco).alpha = 128;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Roof).alpha = 128;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.DoorBG).alpha = 128;

		PFMgr.Inst.m_Help.ShowHelpSimple(71);
	}
	
	public void OnClickFurniture(GameObject go)
	{
		if (!isTiileMode)  //이미 인테리어모드
		{
			return;
		}

		PFSoundMgr.Inst.Play("4");

		PFData.Inst.inputEditMode.PlacementCancel();
		
		isTiileMode = false;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).alpha = 255;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.WallDeco).alpha = 255;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Roof).alpha = 255;
		EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.DoorBG).alpha = 255;

		PFMgr.Inst.m_Help.ShowHelpSimple(70);
	}

	public void OnClickInven(GameObject go)
	{
		// Returns if the inventory window is already open, so repeated clicks do nothing.
		if (PFUIDataMgr.dlgInteriorInventory.gameObject.activeSelf)
		{
			return;
		}
		
		PFSoundMgr.Inst.Play("4");

		PFData.Inst.inputEditMode.PlacementCancel();
		PFUIDataMgr.dlgMainUI.OnClickInven(null);
	}
	
	public void OnClickShop(GameObject go)
	{
		if (PFUIDataMgr.dlgItemShop.gameObject.activeSelf)
		{
			return;
		}
		
		PFSoundMgr.Inst.Play("4");

		PFData.Inst.inputEditMode.PlacementCancel();
		PFUIDataMgr.dlgMainUI.OnClickShop(null);
	}
}
