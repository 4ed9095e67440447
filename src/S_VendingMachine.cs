using UnityEngine;

#region S_VendingMachine
public class S_VendingMachine
{
	public PFObjectVendingMachine			objectVM;		// PFObject 클래스를 사용하는 Interior 오브젝트
	public S_OBJ_VendingMachine				stVMXml;		// Xml 설정값
	public S_ItemXML						stItemXml;		// PFObjectVendingMachine에 지정한 인덱스의 Xml 데이터
	public S_FOODLIST						stFoodXml;		// PFObjectVendingMachine에 지정한 인덱스의 Xml 데이터
	public E_PATH_STATE						ePathState;		// VM 생산에 소비될 재료가 모두 확보되었는가?
	public int								nObjectID;		// Xml ID
	public int								nItemIndex;		// 동일 종류 인덱스
	public SIXValueCrypt[]					vcMaterials;
	public E_HELP_TYPE						eHelpType;
	public string							strFriendIndex = "0";
}
#endregion
