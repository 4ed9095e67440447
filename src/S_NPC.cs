using UnityEngine;


// NPC 그룹 정보
public class S_NPC_GROUP
{
	public int nMainIndex;		// 대분류
	public int nSubIndex;		// 소분류
}

#region S_Worker
public class S_Worker
{
	public PFObjectNPC objectNPC;		// PFObjectNpc
	public E_NPC_GRADE eGrade;			// 고용된 NPC: PFXmlMgr::XML_NPC2::(E_NPC_GRADE)eGrade
	public E_NPC eType;					// NPC의 종류, w_01, b_01 등 - PFXmlMgr::XML_NPC2::eType
	public E_NPC_COLOR eColor;			// NPC의 색(Color) - PFXmlMgr::XML_NPC2::eColor(string -> enum)
	public E_NPC_GENDER eGender;		// 남여 구분 - PFXmlMgr::XML_NPC2::eGender(string -> enum)
	public int nMastery;				// NPC의 숙련도
	public E_NPC_SKILL[] eSkillType;	// NPC의 스킬 - PFXmlMgr::XML_NPC2::stNpc.eType[]
}
#endregion

#region S_WorkerOrder
public class S_WorkerOrder
{
	public int nGuestIndex;
	public int nObjIndex;		// 오브젝트 인덱스
	public int nFoodID;
	public int nAmount;
	/// <summary>
	/// Only the values 0, 1 and 2 are meaningful here.
	/// </summary>
	public int nState;			// 0 대기, 1 진행, 2 완료
	public int nTableIndex;
	public int nPrice;
}
#endregion


#region S_PlantUnit
public class S_PlantUnit
{
	public PFObjectPlantUnit 		objectPlantUnit;			// 합판 유닛 오브젝트
	public S_PlantXml 				stPlantXml;					// 합판 유닛 오브젝트의 설정
	public S_MATERIAL				stMaterialXml;
	public int 						nID;						// 활성화된 합판 유닛 오브젝트의 ID(=stPlantXml.nID)
	public System.DateTime 		 	dateTime;					// 생산 시작 시작
	public E_HELP_TYPE				eHelpType;
	public E_PLANT_STATE			eState;		
	public string					strFriendIndex = "0";
}
#endregion

#region S_Quest
public class S_Quest
{
	public int						nQuestID;
	public S_QuestXml				stXml;
	public bool						IsPreComplete;
	/// <summary>
	/// The array is expected to hold exactly two entries.
	/// </summary>
	public PFQuestBase[]			objQuest;					// 보관하는 Quest 갯수는 2개로 고정
}
#endregion

#region S_QuestDaily
public class S_QuestDaily
{
	public int						nQuestID;
	public S_QuestXml				stXml;
	public bool						IsPreComplete;
	public PFQuestBase[]			objQuest;					// 보관하는 Quest 갯수는 2개로 고정
}
#endregion

#region S_Achievement
public class S_Achievement
{
	public int 					nID;					
	public SIXValueCrypt 		vcTarget;				
	public bool 				IsReward;				
	public S_AchievementXml     stXml;
	public S_Reward				stRewardXml;	
	public PFDlgAchievementItem dlgItem;
	
	public S_Achievement()
	{
		vcTarget = new SIXValueCrypt(0);
	}
	
	/// <summary>
	/// Passing IsComplex = false makes any achievement that has prerequisites report not complete,
	/// whatever its own counter is.
	/// </summary>
	public bool IsComplete(bool IsComplex)
	{
		// 직접 완료
		if(E_Log.None != stXml.eEvent )
		{
			if(vcTarget.value < stXml.nComplete)
				return false;
		}
		
		// 선행 업적
		if(null != stXml.nCompleteIDs)
		{
            if (!IsComplex)
                return false;
				
			for(int i = 0; i < stXml.nCompleteIDs.Length; i++)
			{
				// A 0 in the prerequisite list is an empty slot and is skipped.
				if(0 == stXml.nCompleteIDs[i])
					continue;
					
				// Every non-zero id is assumed to exist in m_Achievement, since the result is used
				// without a null check.
				S_Achievement stData = PFMgr.Inst.m_Achievement.Find(stXml.nCompleteIDs[i]);
				if(stData.vcTarget.value < stData.stXml.nComplete)
					return false;
			}
		}
		
		// Reached when the record has no event and no prerequisite list, so that case counts as
		// complete.
		return true;
	}
}
#endregion
