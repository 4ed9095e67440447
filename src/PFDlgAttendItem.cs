/*
 * One day cell of the attendance book: assigning day looks up that day's attendance entry and its
 * reward, draws the first reward's icon and amount and sets the day label. SetData compares the
 * day with the player's attendance count to show the overlay solid for earlier days, hidden for
 * later days and blinking for the day equal to the count. The parent dialog assigns day and then
 * calls SetData, and OnEnable calls SetData too.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgAttendItem")]
public class PFDlgAttendItem : MonoBehaviour 
{
    public QUADELORImage uiImageOverlay;
    public QUADELORImage uiImageReward;
    public QUADELORLabel uiLabelDay;
    public QUADELORLabel uiLabelAmount;
    public QUADELORAniAlpha aniAlpha;

    /// <summary>
    /// Day this cell shows; 0 until the parent assigns a 1-based day.
    /// </summary>
    private int m_nDay;

    void OnEnable()
    {
        SetData();
    }

    public int day 
    {
        set 
        {
            m_nDay = value;
            S_Attend stAttend;
            S_Reward stReward;
            // If either lookup fails, the previous icon and amount stay and only the day label is
            // rewritten.
            if( PFXmlMgr.Inst.m_xmlAttend.GetData(m_nDay, out stAttend)
             && PFXmlMgr.Inst.m_xmlReward.GetData(stAttend.nRewardID, out stReward))
            {
                _SetImage(stReward);
            }

            // The label key is built from the day number, e.g. day 8 reads TEXT_DAY_8.
            uiLabelDay.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DAY_" + m_nDay.ToString());
        } 

    }

    private void _SetImage(S_Reward stData)
    {
        Vector3 vPos = uiImageReward.cachedTransform.localPosition;
        
        // Only the first reward type, id and value are shown, even when the reward holds several.
        switch (stData.eType[0])
        {
            case E_Reward.Cash:
                uiImageReward.atlas = PFResource.FindAtlas("A_UI");
                uiImageReward.spriteName = "Ui_Achievement_List_RewardIcon_Cash";                
                vPos.z = 0.0f;
                uiImageReward.MakePixelPerfect();
                break;
            case E_Reward.Money:
                uiImageReward.atlas = PFResource.FindAtlas("A_UI");
                uiImageReward.spriteName = "Ui_Achievement_List_RewardIcon_Money"; 
                vPos.z = 0.0f;
                uiImageReward.MakePixelPerfect();
                break;
            case E_Reward.Social:
                uiImageReward.atlas = PFResource.FindAtlas("A_UI");
                uiImageReward.spriteName = "Ui_Achievement_List_RewardIcon_Social"; 
                vPos.z = 0.0f;
                uiImageReward.MakePixelPerfect();
                break;
            case E_Reward.ItemInterior:
                S_ItemXML stXml;
                if (PFXmlMgr.Inst.m_xmlItem.GetItem(stData.nReward[0], out stXml))
                {
                    uiImageReward.atlas = PFResource.FindAtlas(stXml.szAtlas);
                    uiImageReward.spriteName = stXml.szImage;
                    // Item icons are placed at z -0.1, while the currency icons above use z 0.
                    vPos.z = -0.1f;

                    // 아이템 아이콘은 지정된 크기로 나온다.
                    QUADELORWidget.ReSizeImage(uiImageReward, new Vector2(45.0f, 45.0f));
                }
                break;
            // Other reward types, and items missing from the item table, keep the old sprite but
            // still get the position and amount written below.
            default:
                break;
        }

        uiImageReward.cachedTransform.localPosition = vPos;
        // The amount gets a plus prefix, e.g. a value of 500 shows +500.
        uiLabelAmount.text = "+" + stData.vcValue[0].value.ToString();
    }

    public void SetData()
    {
        // Days before the count get a still, opaque overlay; e.g. with attendCount 3, days 1 and 2
        // do, day 3 blinks and day 4 onward shows none.
        if (m_nDay < PFMgr.Inst.m_Attend.attendCount)
        {
            uiImageOverlay.gameObject.SetActive(true);

            if (aniAlpha != null)
            {
                // Stops any blink left over from when this cell was the current day.
                aniAlpha.enabled = false;
                aniAlpha.play = false;
            }

            Color32 color = uiImageOverlay.color;
            // Alpha is forced back to 255 because the stopped blink may have left it partly
            // transparent.
            color.a = 255;
            uiImageOverlay.color = color;
        }
        else if (m_nDay > PFMgr.Inst.m_Attend.attendCount)
        {
            uiImageOverlay.gameObject.SetActive(false);
        }
        else
        {
            uiImageOverlay.gameObject.SetActive(true);

            // The blink component is added the first time this cell is the current day, set to
            // animate the overlay from 255 to 0 with time 0.3 and repeating.
            if (aniAlpha == null)
            {
                aniAlpha = this.gameObject.AddComponent<QUADELORAniAlpha>();
                aniAlpha.image = uiImageOverlay;
                aniAlpha.dstcolor = 0;
                aniAlpha.srccolor = 255;
                aniAlpha.time = 0.3f;
                aniAlpha.repeat = true;
            }
            else
            {
                aniAlpha.enabled = true;
            }

            if (null != aniAlpha)
            {
                aniAlpha.play = true;
            }
        }
    }
}
