/*
 * A selectable row shared by the recycle list and the plant harvest popup. It holds a plant's pot
 * id and slot index and shows the material icon and name. A click toggles its check image and asks
 * the owning popup to refresh its price.
 */
using UnityEngine;

/// <summary>
/// 재활용 리스트용 아이템 클래스
/// </summary>
public class PFDlgPopupRecycleListItem : MonoBehaviour
{
	public QUADELORImage			uiImageCheck;
	public QUADELORImage			uiImageItem;
	public QUADELORLabel			uiLabelName;
	public QUADELORLabel			uiLabelSelect;

	private int					m_nObjID;
	private int					m_nObjectIndex;
	/// <summary>
	/// Defaults to true, so the row reports to the recycle list; set to false, it reports to the
	/// harvest popup instead.
	/// </summary>
	private bool				m_IsRecycle = true;
	
	public int objID
	{
		get {return m_nObjID;}
		set {m_nObjID = value;}
	}
	
	public int objIndex
	{
		get {return m_nObjectIndex;}
		set {m_nObjectIndex = value;}
	}

	public bool isRecycle
	{
		set{m_IsRecycle = value;}
	}
	
	public int id
	{
		set
		{
			S_MATERIAL data;
			if(PFXmlMgr.Inst.m_xmlMaterial.GetData(value , out data))
			{
				uiImageItem.atlas = PFResource.FindAtlas(data.szAtlas);
				uiImageItem.spriteName = data.szImage;
				QUADELORWidget.ReSizeImage(uiImageItem , new Vector2(40,40));
				uiLabelName.text = data.szName;
			}
			// Unchecks the row whenever id is set, even if the material lookup fails.
			uiImageCheck.gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		uiLabelSelect.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHOICE");
	}

	void OnClickSelect(GameObject go)
	{
		PFSoundMgr.Inst.Play("12");
		
		uiImageCheck.gameObject.SetActive(!uiImageCheck.gameObject.activeSelf);

		if(m_IsRecycle)
			PFUIDataMgr.dlgPopupRecycleList.UpdatePrice();
		else
			PFUIDataMgr.dlgPopupPlantHarvest.UpdatePrice();
	}
}
