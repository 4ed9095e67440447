/*
 * Shows one ranking row: setting data picks a medal sprite for ranks up to 3 or a number label
 * otherwise, and fills name, score and photo. When the photo material is not cached, a flag makes
 * the next Update request it through PFWebSendChar once. _UpdateInfo fills name, level and mastery
 * from the player's own account for their own entry, or from the friend record otherwise.
 * OnClickVisit needs that stored friend record to start a visit. Update keeps retrying _UpdateInfo
 * while the name label is empty.
 */
using UnityEngine;

public class PFDlgRankingItem : MonoBehaviour 
{   
    public QUADELORImage   uiImageRank;
    public QUADELORLabel   uiLabelRank;
	public QUADELORLabel   uiLabelName;
	public QUADELORLabel   uiLabelScore;
	public QUADELORLabel   uiLabelMastery;
	public QUADELORLabel   uiLabelLevel;
	public QUADELORLabel   uiLabelVisit;
	public QUADELORTexture uiTexturePhoto;
	public QUADELORDragableItem uiDragableItem;
		
	private PFMgrFriend.S_Data m_stFriend;
	private PFMgrRank.S_Data m_stData = null;
	
	private bool m_IsReqImage = false;
	
	public PFMgrRank.S_Data data
	{
		set
		{
			m_stData = value;
			if (null != m_stData) 
			{
				// Ranks of 3 or less use the icon; a rank of 0 or below also lands here but
				// matches no case, so the sprite stays as it was.
				if (3 >= m_stData.nRank)
				{
					uiLabelRank.gameObject.SetActive(false);
					uiImageRank.gameObject.SetActive(true);
					switch (m_stData.nRank)
					{
					case 1:
						uiImageRank.spriteName = "Ranking_GoldIcon";
						break;
					case 2:
						uiImageRank.spriteName = "Ranking_SilverIcon";
						break;
					case 3:
						uiImageRank.spriteName = "Ranking_CopperIcon";
						break;
					}
				}
				else
				{
					uiLabelRank.text = m_stData.nRank.ToString();
					uiLabelRank.gameObject.SetActive(true);
					uiImageRank.gameObject.SetActive(false);
				}

				// This name is a first guess; _UpdateInfo overwrites it when it finds account or
				// friend data.
				uiLabelName.text = PFMgr.Inst.m_Friend.FindHelpFriend(m_stData.strIndex);
				_UpdateInfo();
				
				PFDlgRanking.UpdateScore(uiLabelScore, m_stData.nScore);
				
				// A cached material is used at once; otherwise the photo is cleared and fetched
				// later in Update.
				Material mat = PFMgr.Inst.m_Texture.Find(m_stData.strIndex);
				
				if (null != mat)
				{
					uiTexturePhoto.material = mat;
					m_IsReqImage = false;
					uiTexturePhoto.MakePixelPerfect();
				}
				else
				{
					uiTexturePhoto.material = null;
					m_IsReqImage = true;
				}
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		uiLabelVisit.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_VISIT");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (null == m_stData) return;
		
		
		if (m_IsReqImage)
		{
			uiTexturePhoto.material = PFWebSendChar.GetImage(m_stData.strIndex);
			uiTexturePhoto.MakePixelPerfect();
			// The flag is cleared whatever GetImage returns, so the photo is requested only once
			// per data assignment.
			m_IsReqImage = false;
		}

		// An empty name means the lookup failed, so it is retried every frame until data appears.
		if (string.IsNullOrEmpty(uiLabelName.text))
		{
			_UpdateInfo();
		}

	}
	
	void OnEnable()
	{
	    // OnEnable only refreshes the labels once loading is finished.
	    if (QUADELORMgr.Inst.load) return;
        _UpdateInfo();
	}
	
    void OnClickVisit(GameObject go) 
    {
		PFSoundMgr.Inst.Play("6");
        if (null == m_stData) return;
        // Clicking the player's own entry shows a popup instead of visiting.
        if (m_stData.strIndex == PFMgr.Inst.m_Account.strIndex)
        {
            PFUIDataMgr.dlgPopupOK.uiLabelText.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RANKING_VISIT_MY");
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
            return;
        }
        // A visit needs the friend record filled by _UpdateInfo; without it the click does
        // nothing.
        if (null == m_stFriend) return;
        
        PFUIDataMgr.dlgRanking.gameObject.SetActive(false);
        // Raw mastery and experience totals are turned into levels through the XML tables before
        // the visit.
        int nMasteryLevel = PFXmlMgr.Inst.m_xmlCookLvExp.GetCookLevel(m_stFriend.nMastery);
        PFMgr.Inst.m_Friend.Visit(m_stData.strIndex, uiLabelName.text, nMasteryLevel, 
                                  PFXmlMgr.Inst.m_xmlLvExp.GetLevel(m_stFriend.nExp), m_stFriend.nExp, m_stFriend.nMastery);
    }
    
    private void _UpdateInfo()
    {
        if (null == m_stData) return;
        // The player's own entry reads live values from the account, user and mastery managers.
        if (PFMgr.Inst.m_Account.strIndex == m_stData.strIndex)
        {
            uiLabelName.text = PFMgr.Inst.m_Account.strNickName;
            uiLabelLevel.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RANKING_LEVEL"), PFXmlMgr.Inst.m_xmlLvExp.GetLevel(PFMgr.Inst.m_User.expTotal));
            uiLabelMastery.text = PFMgr.Inst.m_FoodMastery.totalsizeup.ToString();
        }
        else 
        {
            // The result is kept in m_stFriend for OnClickVisit.
            m_stFriend = PFMgr.Inst.m_Friend.FindHelpFriendData(m_stData.strIndex);
            if (null != m_stFriend)
            {
                if (m_stData.strIndex == PFMgr.Inst.m_Account.strIndex)
                {
                    m_stFriend.nExp = PFMgr.Inst.m_User.expTotal;
                    m_stFriend.nMastery = PFMgr.Inst.m_FoodMastery.totalsizeup;
                }
                // update.
                uiLabelName.text = m_stFriend.strNickName;
                // The level number is inserted into the localized format string.
                uiLabelLevel.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_RANKING_LEVEL"), PFXmlMgr.Inst.m_xmlLvExp.GetLevel(m_stFriend.nExp));
                uiLabelMastery.text = m_stFriend.nMastery.ToString();
            }
        }
    }
}
