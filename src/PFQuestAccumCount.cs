/*
 * Tracks a quest condition whose progress is mostly read back from the current game state. When an
 * event for the quest's target arrives, _SetValue recomputes the stored value from inventories,
 * levels, workers, upgrades or placed interior items, or adds the event amount for other event
 * kinds. Update runs the check, the recalculation and the completion test in that order, and
 * reports whether the event was taken. The value is clamped at zero, and the quest list UI is
 * refreshed after each change.
 */
using UnityEngine;
using System.Collections;

public class PFQuestAccumCount : PFQuestBase
{
    /// <summary>
    /// Returns true for every accepted event, even when the value does not change. Completion is
    /// only set here, never cleared.
    /// </summary>
    public override bool Update(int nTarget, int nValue)
    {
        if (true == _IsEnableCheck(nTarget))
        {
            if (true == _SetValue(nTarget, nValue))
            {
                if (m_nCompleteCount <= m_vcValue.value)
                    m_IsComplete = true;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rejects the event when the quest's type or event no longer matches its XML entry at
    /// m_nQuestIndex, when the target differs, or when the quest is already complete. Once this
    /// passes, nTarget equals m_nTarget inside _SetValue.
    /// </summary>
    private bool _IsEnableCheck(int nTarget)
    {
        if (m_eType != m_stXml.eType[m_nQuestIndex] ||
            m_eEvent != m_stXml.eEvent[m_nQuestIndex] ||
            m_nTarget != nTarget ||
            true == m_IsComplete)
        {
            return false;
        }

        return true;
    }
    private bool _SetValue(int nTarget, int nValue)
    {
        switch (m_eEvent)
        {
            case E_Log.GetFoodItem:
                // The amount held of the target food plus the event amount: holding 3 and
                // receiving 2 gives 5. A missing inventory entry gives 0.
                S_COOKINVEN COOKINVEN;
                COOKINVEN = PFMgr.Inst.m_FoodInven.Find(m_nTarget);
                m_vcValue.value = (COOKINVEN != null) ? COOKINVEN.vcAmount.value + nValue : 0;
                break;

            case E_Log.UserLvUp:
                m_vcValue.value = PFMgr.Inst.m_User.lv;
                break;

            case E_Log.CookLvUp:
                m_vcValue.value = PFMgr.Inst.m_FoodMastery.cooklv;
                break;

            case E_Log.MasteryCount:
                m_vcValue.value = PFMgr.Inst.m_FoodMastery.totalsizeup;
                break;

            case E_Log.EmployeeLvPizza:
            case E_Log.EmployeeLvPasta:
            case E_Log.EmployeeLvServe:
                System.Collections.Generic.List<S_Worker> WOEKERINFO;
                WOEKERINFO = PFMgr.Inst.m_NPC.listWorker;
                if (WOEKERINFO != null)
                {
                    int nTemp;
                    // Subtracting 33 must give 0, 1 or 2 to pick a worker type. Each matching
                    // worker overwrites the value with its grade, so the last one in the list
                    // wins, and with no match the value is left as it was.
                    nTemp = (int)m_eEvent - 33;
                    for (int i = 0; i < WOEKERINFO.Count; ++i)
                    {
                        switch (nTemp)
                        {
                            case 0: if (WOEKERINFO[i].eType == E_NPC.PizzaChef) m_vcValue.value = (int)WOEKERINFO[i].eGrade; break;
                            case 1: if (WOEKERINFO[i].eType == E_NPC.PastaChef) m_vcValue.value = (int)WOEKERINFO[i].eGrade; break;
                            case 2: if (WOEKERINFO[i].eType == E_NPC.Serving1 || WOEKERINFO[i].eType == E_NPC.Serving2 || WOEKERINFO[i].eType == E_NPC.Serving3) m_vcValue.value = (int)WOEKERINFO[i].eGrade; break;
                        }
                    }
                }
                break;

            case E_Log.BuyInterior:
                System.Collections.ArrayList arrayPlace;
                arrayPlace = PFMgr.Inst.m_Interior.arrayPlace;
                // A missing or empty list leaves the value unchanged rather than setting it to 0.
                if (arrayPlace != null && arrayPlace.Count > 0)
                {
                    int nTotal = 0;
                    foreach (S_Place it in arrayPlace)
                    {
                        if (nTarget == it.nId)
                            ++nTotal;
                    }
                    m_vcValue.value = nTotal;
                }

                break;

            case E_Log.BuyInteriorType:
                System.Collections.ArrayList arrayPlaceType;
                arrayPlaceType = PFMgr.Inst.m_Interior.arrayPlace;
                if (arrayPlaceType != null && arrayPlaceType.Count > 0)
                {
                    int nTotal = 0;
                    foreach (S_Place it in arrayPlaceType)
                    {
                        S_ItemXML data;
                        // Placed items that are missing from the item XML are not counted.
                        if (PFXmlMgr.Inst.m_xmlItem.GetItem(it.nId, out data))
                        {
                            if (nTarget == (int)data.eType)
                                ++nTotal;
                        }
                    }
                    m_vcValue.value = nTotal;
                }
                break;

            case E_Log.MainFoodUpgrade:
                System.Collections.Generic.List<S_Upgrade> STORYPRODUCTION;
                STORYPRODUCTION = PFMgr.Inst.m_MainFood.listUpgrade;
                if (STORYPRODUCTION != null && STORYPRODUCTION.Count > 0)
                {
                    foreach (S_Upgrade it in STORYPRODUCTION)
                    {
                        // Only an upgrade of the target main food whose added mastery equals the
                        // event amount counts, and the value only rises to that amount, never
                        // falls.
                        if (nTarget == it.objectMainFood.id && nValue == it.nAddMastery)
                            m_vcValue.value = Mathf.Max(m_vcValue.value, nValue);
                    }
                }
                break;

            case E_Log.FoodMastery:
                S_FoodMastery data1;
                data1 = PFMgr.Inst.m_FoodMastery.Find(nTarget);
                // An unknown mastery entry leaves the value unchanged.
                if (data1 != null)
                    m_vcValue.value = data1.vcLv.value;
                break;

            case E_Log.LikePointTotal:
                m_vcValue.value = PFMgr.Inst.m_User.totalLp;
                break;

            case E_Log.LikePointOver:
                // The highest single like-point value, or 0 for an empty array.
                int nLikePoint = 0;
                for (int i = 0; i < PFMgr.Inst.m_User.lp.Length; ++i)
                {
                    if (nLikePoint < PFMgr.Inst.m_User.lp[i].value)
                        nLikePoint = PFMgr.Inst.m_User.lp[i].value;
                }
                m_vcValue.value = nLikePoint;
                break;

            case E_Log.PlacementItemType:
                m_vcValue.value = PFMgr.Inst.m_Interior.GetPlacementItemTypeCount((E_ITEM_TYPE)nTarget);
                break;

            case E_Log.ExpandMap:
                S_ItemXML sitemXML;
                S_ItemUseXml itemUseXml;
                if (PFXmlMgr.Inst.m_xmlItem.GetItem(nTarget, out sitemXML) &&
                    PFXmlMgr.Inst.m_xmlItemUse.GetData(nTarget, out itemUseXml))
                {
                    // The value is 1 once the map is at least nData3 wide and nData4 high from the
                    // item's use data. It is 0 otherwise, or when either lookup fails.
                    if (EVDAZOMap.Inst.size.x >= itemUseXml.nData3 &&
                        EVDAZOMap.Inst.size.y >= itemUseXml.nData4)
                    {
                        m_vcValue.value = 1;
                    }
                    else
                    {
                        m_vcValue.value = 0;
                    }
                }
                else
                {
                    m_vcValue.value = 0;
                }
                break;

            case E_Log.PlacementItemTool:
                m_vcValue.value = PFMgr.Inst.m_Interior.GetPlacementFoodTypeCount((E_FOOD_TYPE)nTarget);
                break;

            case E_Log.GetSocialPoint:
                m_vcValue.value = PFMgr.Inst.m_User.sp;
                break;

            case E_Log.EmployeeServeCount:
                int nCount = 0;
                System.Collections.Generic.List<S_Worker> WOEKERINFO1;
                WOEKERINFO1 = PFMgr.Inst.m_NPC.listWorker;
                if (WOEKERINFO1 != null)
                {
                    for (int i = 0; i < WOEKERINFO1.Count; ++i)
                    {
                        if (WOEKERINFO1[i].eType == E_NPC.Serving1 || WOEKERINFO1[i].eType == E_NPC.Serving2 || WOEKERINFO1[i].eType == E_NPC.Serving3)
                            ++nCount;
                    }
                }

                m_vcValue.value = nCount;
                break;

            default:
                // Other event kinds accumulate the amount, which may be negative.
                m_vcValue.value = m_vcValue.value + nValue;
                break;
        }

        // Clamps negatives: a running sum of 2 that receives -5 ends at 0.
        if (0 > m_vcValue.value) m_vcValue.value = 0;

        PFUIDataMgr.dlgQuestList.UpdateProgress(m_nQuestID);

        return true;
    }
}
