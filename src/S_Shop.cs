using UnityEngine;

#region S_Shop
public class S_Shop
{
	public PFObjectShop 		objShop;		// 상점 오브젝트
	public S_ShopItem[] 		stItem;			// 상점 아이템
}
#endregion

#region S_ShopItem
public class S_ShopItem
{
	public int 					nItemID;
	public System.DateTime 	 	dateTime;		// 구매 시작 시작
	public E_SHOP_STATE  		eState;
	public S_MATERIAL 			stXml;			// 상점 아이템의 설정
}
#endregion
