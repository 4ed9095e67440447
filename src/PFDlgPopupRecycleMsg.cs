/*
 * Yes/No confirmation shared by the single recycle popup and the recycle list. Before showing it,
 * the caller sets popType to load the NPC image and text key, sets count, and sets dlg or dlgList.
 * Yes forwards to SetRecycle on whichever is set, checking dlg first. OnDisable clears both
 * references, so each opening needs them set again.
 */
using UnityEngine;

/// <summary>
/// 모든 재활용 처리에 대한 공용 메시지 처리 클래스
/// </summary>
[AddComponentMenu("PizzaHolic/Popup/DlgPopupRecycleMsg")]
public class PFDlgPopupRecycleMsg : MonoBehaviour
{
	public QUADELORLabel			m_labelText;
	public QUADELORLabel			uiLabelYes;
	public QUADELORLabel			uiLabelNo;

	public QUADELORImage			uiImageNPC;

	private int					m_nCount = 0;
	private QUADELORShow			m_uiShow;
	private PFDlgPopupRecycle	m_dlgRecycle;
	private PFDlgPopupRecycleList m_dlgRecycleList;
	private S_ImgPopupXml		stPopupXml;
	
	/// <summary>
    /// 팝업 종류를 세팅해 준다.
	/// </summary>
	public int popType
	{
		set
		{
			// If the type is not found, stPopupXml keeps its earlier value, and OnEnable formats
			// the earlier text key.
			if (PFXmlMgr.Inst.m_xmlImgPopup.GetData( value, out stPopupXml ) )
			{
				uiImageNPC.spriteName = PFUIDataMgr.FindNpcTalkImage( stPopupXml.eNpc );
				QUADELORWidget.ReSizeImageGreat( uiImageNPC, PFConfig.m_ptImageSizePopupNPC );
			}
		}
	}

	public PFDlgPopupRecycle dlg
	{
		set{m_dlgRecycle = value;}
	}

	public PFDlgPopupRecycleList dlgList
	{
		set{m_dlgRecycleList = value;}
	}

	public int count
	{
		set{m_nCount = value;}
	}

	public QUADELORShow uiShow
	{
		get
		{
			if(null == m_uiShow)
			{
				m_uiShow = gameObject.GetComponent<QUADELORShow>();
			}
			
			return m_uiShow;
		}
	}

	void OnEnable()
	{
		if(QUADELORMgr.Inst.load) return;

		PFUIDataMgr.dlgScreenEffect.Add(gameObject);

        PFSoundMgr.Inst.Play("12");

		// 표시된 개수로 Text 표시
		m_labelText.text = string.Format(
			PFXmlMgr.Inst.m_xmlText.GetText( stPopupXml.szText ),
			null != m_dlgRecycleList ? m_nCount * 1 : 1);
	}

	void OnDisable()
	{
		m_dlgRecycle = null;
		m_dlgRecycleList = null;
	}

	void Start()
    {
        //언어 설정.
        uiLabelYes.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_YES");
        uiLabelNo.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NO");
    }

    public void OnClickYes(GameObject go)
    {
        PFSoundMgr.Inst.Play("7");
		// The sound plays before the visibility check, so a click on a hidden popup still makes a
		// sound.
		if(false == uiShow.show)
			return;

		if(null != m_dlgRecycle)
		{
			m_dlgRecycle.SetRecycle();
		}
		else if(null != m_dlgRecycleList)
		{
			m_dlgRecycleList.SetRecycle();
		}

		uiShow.show = false;
    }

    public void OnClickNo(GameObject go)
    {
        PFSoundMgr.Inst.Play("6");
		if(false == uiShow.show)
		   return;

		uiShow.show = false;
    }
}
