/*
 * Shows a food's dish and part images in a popup that offers either the item shop or, after a
 * second confirmation, decaying the food at a stored index. Callers set foodid, text and index,
 * then call ShowWindow, which puts the Shop/Remove pair back each time. Remove swaps in the Yes/No
 * pair, No swaps back, and Yes calls DecayFood on the stored index and hides the window.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupNoTableMsg")]
public class PFDlgPopupNoTableMsg : MonoBehaviour
{
	public QUADELORImage[] m_imageItem;
	public QUADELORImage m_imageDish;
	
	public QUADELORLabel m_labelName;
	public QUADELORLabel m_labelShop;
	public QUADELORLabel m_labelYes;
	public QUADELORLabel m_labelNo;
	
	public QUADELORButton m_btnYes;
	public QUADELORButton m_btnNo;
	public QUADELORButton m_btnShop;
	public QUADELORButton m_btnRemove;
	
	private int m_nFoodID;
	private int m_nIndex;
	
	private QUADELORShow m_uiShow;
	
	public QUADELORShow uiShow
	{
		get
		{
			if(null == m_uiShow)
			{
				m_uiShow = GetComponent<QUADELORShow>();	
			}
			return m_uiShow;
		}
	}
	
	public int foodid
	{
		set
		{
			m_nFoodID = value;
			
			S_PartsFoodXml xml;
			// When the food record is not found, only the ID is stored and every image keeps its
			// previous sprite.
			if(PFXmlMgr.Inst.m_xmlPartsFood.GetData(m_nFoodID, out xml))
			{
				m_imageDish.atlas = PFResource.FindAtlas(xml.strAtlas);
				_SetImage(m_imageDish, xml.strDish);
				
				for(int i = 0; i < m_imageItem.Length; i++)
				{
					// Slots below the record's image count get sprites and are activated; later
					// slots have their atlas and sprite cleared, but their active state is not
					// changed here.
					if(i < xml.nImageCnt)
					{
						m_imageItem[i].atlas = PFResource.FindAtlas(xml.strAtlas);
						_SetImage(m_imageItem[i], xml.strImage[i]);
						m_imageItem[i].gameObject.SetActive(true);
					}
					else
					{
						m_imageItem[i].atlas = null;
						m_imageItem[i].spriteName = string.Empty;
					}
				}
			}
		}
	}
	
	public string text
	{
		set { m_labelName.text = value; }
	}
	
	public int index
	{
		set { m_nIndex = value; }
	}
	
	void Start()
	{
		m_labelShop.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHOP");
		m_labelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
		m_labelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
	}
	
	void OnEnable()
	{
		// While the UI manager is loading, the screen effect and open sound are skipped.
		if(QUADELORMgr.Inst.load)
			return;
		PFUIDataMgr.dlgScreenEffect.Add(this.gameObject);
		PFSoundMgr.Inst.Play("12");
	}
	
	public void ShowWindow(bool IsShow)
	{
		uiShow.show = IsShow;
		
		_EnableMainButton(true);
	}
	
	public void OnClickClose(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		ShowWindow(false);
	}
	
	public void OnClickYes(GameObject go)
	{
		PFSoundMgr.Inst.Play("26");
		
		// m_nIndex must have been set through index before this click; the true argument is passed
		// to DecayFood as is.
		PFMgr.Inst.m_MainFood.DecayFood(m_nIndex, true);
		
		ShowWindow(false);
	}
	
	public void OnClickNo(GameObject go)
	{
		PFSoundMgr.Inst.Play("6");
		
		_EnableMainButton(true);
	}
	
	public void OnClickRemove(GameObject go)
	{
		PFSoundMgr.Inst.Play("7");
		
		_EnableMainButton(false);
	}
	
	public void OnClickShop(GameObject go)
	{
		PFUIDataMgr.dlgItemShop.selTabLink = 8;
		PFUIDataMgr.dlgItemShop.ShowWindow(true);
				
		ShowWindow(false);
	}
	
	void _EnableMainButton(bool IsEnable)
	{
		m_btnShop.gameObject.SetActive(IsEnable);
		m_btnRemove.gameObject.SetActive(IsEnable);
		m_btnYes.gameObject.SetActive(!IsEnable);
		m_btnNo.gameObject.SetActive(!IsEnable);
	}
	
	void _SetImage(QUADELORImage image, string strSpriteName)
	{
		image.spriteName = strSpriteName;
		image.MakePixelPerfect();
		
		Vector3 scale = image.cachedTransform.localScale;
		// Whatever scale MakePixelPerfect leaves is multiplied by 0.4, so a scale of 100 by 80
		// becomes 40 by 32.
		scale *= 0.4f;
		
		image.cachedTransform.localScale = scale;
	}
}
