/*
 * Static senders for food store requests: buy, order and time reduction. Each one builds a
 * WWWForm, AES-encrypts the form body with the account key, and wraps it with the account id as
 * fields id and v in a SIXWebPeer. It then points the peer at an endpoint under PFWebMgr.strDomain
 * and hands it to the web manager with the shared success and failure callbacks. Nothing is sent
 * when the web manager is invalid or disabled.
 */
using UnityEngine;
using System.Text;

public class PFWebSendStore
{
	public static void Buy(int nObjectID, int nItemID, int nAmount, E_SHOP_STATE eState, int nMoney, int nCash, int nSocial, int nDecMoney, int nDecCash, int nDecSocial)
	{
		if (!PFWebMgr.IsValid())	return;
		if (!PFWebMgr.Inst.enabled)	return;
		SIXWebPeer	webpeer	= SIXWebPeer.Create();

        WWWForm wform = new WWWForm();
		wform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wform.AddField("objectid", nObjectID);
		wform.AddField("itemid", nItemID);
		wform.AddField("amount", nAmount);
		wform.AddField("state", (int)eState);
		wform.AddField("money", nMoney);
		wform.AddField("cash", nCash);
		wform.AddField("social", nSocial);
		// While the tutorial plays, all three decrement fields are sent as 0.
		wform.AddField("decmoney", PFMgr.Inst.m_Tutorial.play == false ? nDecMoney : 0);
		wform.AddField("deccash", PFMgr.Inst.m_Tutorial.play == false ? nDecCash : 0);
		wform.AddField("decsocial", PFMgr.Inst.m_Tutorial.play == false ? nDecSocial : 0);
		// The form body is turned into a string with Encoding.Default, encrypted, and sent only
		// inside the v field.
		string buffer = SIXCrypt.AES_encrypt(Encoding.Default.GetString(wform.data), PFMgr.Inst.m_Account.strKey);

        webpeer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webpeer.GetWForm().AddField("v", buffer);

		webpeer.url = PFWebMgr.strDomain + "/pizzaholic/foodstoreitembuy";
		webpeer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		// Results come back through m_recv's Success or Failed, not through this method.
		PFWebMgr.Inst.Add(webpeer);
		wform = null;
	}

	public static void Order(int nObjectID, int nItemID, E_SHOP_STATE eState, System.DateTime dateTime, int nAction)
	{
		if (!PFWebMgr.IsValid())	return;
		if (!PFWebMgr.Inst.enabled)	return;
		SIXWebPeer	webpeer	= SIXWebPeer.Create();

        WWWForm wform = new WWWForm();
		wform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wform.AddField("objectid", nObjectID);
		wform.AddField("itemid", nItemID);
		wform.AddField("state", (int)eState);
		// The time is converted to UTC and formatted as year-month-day hours:minutes:seconds on a
		// 24-hour clock.
		wform.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		wform.AddField("action", nAction);
		string buffer = SIXCrypt.AES_encrypt(Encoding.Default.GetString(wform.data), PFMgr.Inst.m_Account.strKey);

        webpeer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webpeer.GetWForm().AddField("v", buffer);

		webpeer.url = PFWebMgr.strDomain + "/pizzaholic/foodstoreitemorder";
		webpeer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(webpeer);
		wform = null;
	}

	public static void ReduceTime(int nObjectID, int nItemID, System.DateTime dateTime, int nInvenItemID, int nAmount, int nCash, int nDecCash)
	{
		if (!PFWebMgr.IsValid())	return;
		if (!PFWebMgr.Inst.enabled)	return;
		SIXWebPeer	webpeer	= SIXWebPeer.Create();

        WWWForm wform = new WWWForm();
		wform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wform.AddField("objectid", nObjectID);
		wform.AddField("itemid", nItemID);
		wform.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		wform.AddField("invenitemid", nInvenItemID);
		wform.AddField("amount", nAmount);
		wform.AddField("cash", nCash);
		// Only the cash decrement is zeroed during the tutorial.
		wform.AddField("deccash", PFMgr.Inst.m_Tutorial.play == false ? nDecCash : 0);
		string buffer = SIXCrypt.AES_encrypt(Encoding.Default.GetString(wform.data), PFMgr.Inst.m_Account.strKey);

        webpeer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        webpeer.GetWForm().AddField("v", buffer);

		webpeer.url = PFWebMgr.strDomain + "/pizzaholic/foodstorereducetime";
		webpeer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(webpeer);
		wform = null;
	}
}
