/*
 * Holds the widgets and achievement data of one target row; Create makes the row through
 * QUADELORMgr, sets it under the given parent, activates it and returns its component.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgAchievementItemTarget")]
public class PFDlgAchievementItemTarget : MonoBehaviour	
{
	public QUADELORImage uiImageCheck;
	public QUADELORLabel uiLabelTitle;
	public QUADELORLabel uiLabelAmount;

	public S_Achievement stData;
	
	public static PFDlgAchievementItemTarget Create(Object objUI, Transform tmParent)
	{
		GameObject objItem = QUADELORMgr.Inst.AddDlgItem(objUI as GameObject);
        objItem.hideFlags = HideFlags.DontSave;
		
		objItem.transform.parent = tmParent;

        objItem.SetActive(true);

		return objItem.GetComponent<PFDlgAchievementItemTarget>();
	}	
}
