/*
 * Runtime record for one main food object: its food data, path state, amount, time and help info.
 */
using UnityEngine;

public class S_MainFood
{
	public PFObjectMainFood objectMainFood;
	public S_FOODLIST stFoodXml;
	
	public E_PATH_STATE ePathState;
	
	public int nItemIndex;
	public int nFoodID;
	public int nAmount;
	public System.DateTime dateTime;
	
	public E_HELP_TYPE eHelpType;
	public string strFriendIndex = "0";
}
