using UnityEngine;


#region S_Upgrade
public class S_Upgrade
{
	public PFObjectMainFood 	objectMainFood;			// 업그레이드를 표시하기위한 오브젝트
	public S_UpdgradeXML 		stXml;
	
	// Data 
	public int					nLv;					// 업그레이드 레벨, StructXML::S_UpdgradeXML::nLevel
	public int					nItemID;				// 대상 ID, StructXML::S_UpdgradeXML::nUpgradeID
	public int					nItemIndex;				// 레이아웃 상의 인덱스
	public int 					nAddMastery;
	public System.DateTime		dateTime;				// 양식 시작 시각
	public bool					IsUpgrade;				// IsUpgrade == True, 업그레이드 시작
	/// <summary>
	/// Marks this upgrade as free.
	/// </summary>
	public bool					IsFree;
}
#endregion
