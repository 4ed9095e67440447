/*
 * Builds and queues one encrypted web request for each cooking, food-table, mastery, daily-food,
 * delivery or material-purchase action. Every method follows the same path: it returns early
 * unless PFWebMgr is valid and enabled, and otherwise fills a local WWWForm with the account's
 * charidx and the action's own fields. It then turns form.data into a string with Encoding.Default
 * and passes that to SIXCrypt.AES_encrypt together with the account's strKey. The result goes on a
 * new SIXWebPeer as "v", next to the account's strID as "id". Each peer gets its own path under
 * PFWebMgr.strDomain and the shared m_recv callbacks, and is then handed to PFWebMgr.Inst.Add.
 */
using System;
using System.Text;

/// <summary>
/// Has no fields of its own. Every value it needs comes from the PFMgr and PFWebMgr instances at
/// the moment of the call, so the methods can be called in any order and each one builds a request
/// that does not depend on the others.
/// </summary>
public class PFWebSendCook
{
	/// <summary>
	/// Sends the start of main cooking: the item slot, the food, the amount and the start time,
	/// plus five fixed ingredient id/count pairs. All ten stuff fields are always written, so a
	/// caller with fewer ingredients must still pass values for the unused pairs.
	/// </summary>
	public static void MainFood(int nItemIndex, int nFoodID, int nAmount, DateTime dateTime, int nStuffID1, int nStuffCnt1, int nStuffID2, int nStuffCnt2, int nStuffID3, int nStuffCnt3, int nStuffID4, int nStuffCnt4, int nStuffID5, int nStuffCnt5)
	{
		// If the manager is missing or disabled, the method returns before anything is built, so
		// the action is neither sent nor kept for later, and the caller gets no sign of this.
		// Every method in this class opens with the same check.
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		// A new peer is made for each call. Its own form, from GetWForm, receives only the outer
		// id and v fields; all other fields go into the separate local form, which is encrypted.
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		// charidx travels inside the encrypted payload in every method, while the value sent in
		// clear is strID, a different account field.
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		
		form.AddField("itemidx", nItemIndex);
		form.AddField("foodid", nFoodID);
		form.AddField("amount", nAmount);
		// The time is converted to UTC before formatting, using a 24-hour clock. For example, a
		// local 18:30:05 in a zone nine hours ahead of UTC is sent as 09:30:05 with that UTC day's
		// date. A DateTime whose Kind is already Utc is sent unchanged.
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		
		form.AddField("stuffid1", nStuffID1);
		form.AddField("stuffcnt1", nStuffCnt1);
		form.AddField("stuffid2", nStuffID2);
		form.AddField("stuffcnt2", nStuffCnt2);
		form.AddField("stuffid3", nStuffID3);
		form.AddField("stuffcnt3", nStuffCnt3);
		form.AddField("stuffid4", nStuffID4);
		form.AddField("stuffcnt4", nStuffCnt4);
		form.AddField("stuffid5", nStuffID5);
		form.AddField("stuffcnt5", nStuffCnt5);

		
		// form.data is the URL-encoded body of the inner form, and it is read only at this point.
		// A field added to form after this line would never be sent, so every field must be set
		// before encryption.
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		// Only these two fields go into the peer's form: the account id in plain text and the
		// encrypted inner form.
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);

		
		// Apart from the payload fields, the path is what tells one action from another. Each
		// method here uses its own path.
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincooking";
		// The callbacks are attached before Add, so the peer already has its handlers once the
		// manager holds it. Every method in this class passes the same m_recv Success and Failed
		// pair.
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Reports the harvest of a finished main-cooking item. It sends the source slot and food, the
	/// finished item's index, id and amount, and the food exp, char exp, action point and
	/// inccharexp values, all passed through as given.
	/// </summary>
	public static void MainFoodHarvest(int nItemIndex, int nFoodID, int nCompleteItemIndex, int nCompleteItemID, int nCompleteAmount, int nFoodExp, int nCharExp, int nActionPoint, int nIncCharExp)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("foodid", nFoodID);
		form.AddField("completeitemidx", nCompleteItemIndex);
		form.AddField("completeid", nCompleteItemID);
		form.AddField("completeamount", nCompleteAmount);
		form.AddField("foodexp", nFoodExp);
		form.AddField("charexp", nCharExp);
		// The parameter nActionPoint is sent under the field name "action". MainFoodDrop,
		// InstantFoodHarvest, InstantFoodDrop and Delivery use the same name.
		form.AddField("action", nActionPoint);
		form.AddField("inccharexp", nIncCharExp);

	
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincookcomplete";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Discards a main-cooking slot, sending only the item index and the action point value.
	/// </summary>
	public static void MainFoodDrop(int nItemIndex, int nActionPoint)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("action", nActionPoint);


		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincookdrop";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends a new amount for a main-cooking item slot. The payload holds only itemidx and amount
	/// besides charidx.
	/// </summary>
	public static void MainFoodAmount(int nItemIndex, int nAmount)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("amount", nAmount);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincookamount";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends a cash-paid time reduction for main cooking. It carries the new time, the item id
	/// used, the amount, the cash value and the cash deduction.
	/// </summary>
	public static void MainFoodReduceTime(int nItemIndex, DateTime dateTime, int nItemID, int nAmount, int nCash, int nDecCash)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));

		form.AddField("itemid", nItemID);
		form.AddField("amount", nAmount);
		form.AddField("cash", nCash);
		// While the tutorial is playing, the deduction is replaced by 0 whatever the caller
		// passed. For example, nDecCash of 5 is sent as "deccash=0" during the tutorial and as
		// "deccash=5" outside it. The cash field itself is sent unchanged in both cases.
		form.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincookreducetime";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends a tool upgrade request with the isupgrade flag, a time, the money value, an item id
	/// and the money deduction.
	/// </summary>
	public static void MainToolUpgrade(int nItemIndex, bool IsUpgrade, DateTime dateTime, int nMoney, int nItemID, int nDecMoney)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		// The bool is sent as an integer: true becomes 1 and false becomes 0. MainToolUpgradeDone
		// uses the same encoding.
		form.AddField("isupgrade", IsUpgrade ? 1 : 0);
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		form.AddField("money", nMoney);
		form.AddField("itemid", nItemID);
		// The same tutorial rule as deccash applies here: decmoney is forced to 0 while
		// m_Tutorial.play is true, but money is still sent as passed.
		form.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
		
		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincooktoolupgrade";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends itemidx, isupgrade and mastery. No state links this call to an earlier
	/// MainToolUpgrade, so the caller must pass the matching itemidx and flag itself.
	/// </summary>
	public static void MainToolUpgradeDone(int nItemIndex, bool IsUpgrade, int nMastery)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("isupgrade", IsUpgrade ? 1 : 0);
		form.AddField("mastery", nMastery);


		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincooktoolupgradedone";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Has the same fields and the same tutorial rule as MainFoodReduceTime; only the endpoint path
	/// differs. Calling the wrong one of the two would produce a payload identical in shape, so
	/// nothing here would catch the mistake.
	/// </summary>
	public static void MainFoodUpgradeReduceTime(int nItemIndex, DateTime dateTime, int nItemID, int nAmount, int nCash, int nDecCash)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));

		form.AddField("itemid", nItemID);
		form.AddField("amount", nAmount);
		form.AddField("cash", nCash);
		form.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/maincooktoolupgradereducetime";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Drops a food table entry, sending only the item index.
	/// </summary>
	public static void FoodTableDrop(int nItemIndex)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/fooddrop";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sells from a food table entry, sending the item index and the amount.
	/// </summary>
	public static void FoodTableSale(int nItemIndex, int nAmount)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("amount", nAmount);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/foodsale";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends the sale of a whole food table entry, with the cash, money, incmoney and deccash
	/// values.
	/// </summary>
	public static void FoodTableAllSale(int nItemIndex, int nCash, int nMoney, int nIncMoney, int nDecCash)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("itemidx", nItemIndex);
		form.AddField("cash", nCash);
		form.AddField("money", nMoney);
		form.AddField("incmoney", nIncMoney);
		// Only deccash is zeroed during the tutorial; incmoney and money are sent exactly as
		// passed.
		form.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/foodwholesale";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Keys the request by objectid instead of an item index. Otherwise it carries the same five
	/// stuff pairs as MainFood, plus money and decmoney, but no amount field.
	/// </summary>
	public static void InstantFood(int nObjectID, int nFoodID, DateTime dateTime, int nStuffID1, int nStuffCnt1, int nStuffID2, int nStuffCnt2, int nStuffID3, int nStuffCnt3, int nStuffID4, int nStuffCnt4, int nStuffID5, int nStuffCnt5, int nMoney, int nDecMoney)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		
		form.AddField("objectid", nObjectID);
		form.AddField("foodid", nFoodID);
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));

		form.AddField("stuffid1", nStuffID1);
		form.AddField("stuffcnt1", nStuffCnt1);
		form.AddField("stuffid2", nStuffID2);
		form.AddField("stuffcnt2", nStuffCnt2);
		form.AddField("stuffid3", nStuffID3);
		form.AddField("stuffcnt3", nStuffCnt3);
		form.AddField("stuffid4", nStuffID4);
		form.AddField("stuffcnt4", nStuffCnt4);
		form.AddField("stuffid5", nStuffID5);
		form.AddField("stuffcnt5", nStuffCnt5);

		form.AddField("money", nMoney);
		// decmoney is 0 while the tutorial plays, as in the other methods that send a money
		// deduction.
		form.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/subcooking";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Reports the harvest of instant cooking on an object, sending the food, the amount and the
	/// action value.
	/// </summary>
	public static void InstantFoodHarvest(int nObjectID, int nFoodID, int nAmount, int nActionPoint)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("objectid", nObjectID);
		form.AddField("foodid", nFoodID);
		form.AddField("amount", nAmount);
		form.AddField("action", nActionPoint);

	
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/subcookcomplete";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Mirrors MainFoodReduceTime field for field, but uses objectid in place of itemidx and its
	/// own path.
	/// </summary>
	public static void InstantFoodReduceTime(int nObjectID, DateTime dateTime, int nItemID, int nAmount, int nCash, int nDecCash)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("objectid", nObjectID);
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));

		form.AddField("itemid", nItemID);
		form.AddField("amount", nAmount);
		form.AddField("cash", nCash);
		// The tutorial rule applies here as well, so the cash deduction is sent as 0 while
		// m_Tutorial.play is true.
		form.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);

		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/subcookreducetime";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Discards instant cooking on an object, sending the object id and the action value.
	/// </summary>
	public static void InstantFoodDrop(int nObjectID, int nActionPoint)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("objectid", nObjectID);
		form.AddField("action", nActionPoint);


		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/subcookdrop";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends a bonus value for one food id. No item or object index is involved.
	/// </summary>
	public static void FoodMasteryBonus(int nFoodID, int nBonus)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("foodid", nFoodID);
		form.AddField("bonus", nBonus);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/foodmasterybonus";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends an exp value for one food id under the field name "exp".
	/// </summary>
	public static void UpdateFoodMastery(int nFoodID, int nExp)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("foodid", nFoodID);
		form.AddField("exp", nExp);


		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/foodmasteryupdate";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends the daily food choice: a people value, a food id, a time, three daily quest ids, a
	/// help point value and a recommend point value.
	/// </summary>
	public static void TodayFood(E_People ePeople, int nFoodID, DateTime dateTime, int[] nDailyQuestID, int nHelpPoint, int nRecommendPoint)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		// The cast sends the enum's numeric value, so renumbering or reordering the members of
		// E_People changes what is sent for the same choice.
		form.AddField("people", (int)ePeople);
		form.AddField("foodid", nFoodID);
		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		
		// nDailyQuestID must hold at least three elements. A null array throws
		// NullReferenceException and a shorter one throws IndexOutOfRangeException here, after the
		// peer has been created but before it is queued. Elements past index 2 are ignored.
		form.AddField("firstdailyquestid", nDailyQuestID[0]);
		form.AddField("seconddailyquestid", nDailyQuestID[1]);
		form.AddField("thirddailyquestid", nDailyQuestID[2]);

        form.AddField("helppoint", nHelpPoint);
        form.AddField("recommendpoint", nRecommendPoint);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/todayfood";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends only a time, formatted and converted to UTC in the same way as every other datetime
	/// field in this class.
	/// </summary>
	public static void UpdateTodayDateTime(DateTime dateTime)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));

		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/updatetodaydatetime";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends a delivery result: exp, action, money, the item index and amount used, and the
	/// incmoney, incexp and decaction values.
	/// </summary>
	public static void Delivery(int nExp, int nActionPoint, int nMoney, int nItemIndex, int nAmount, int nIncMoney, int nIncExp, int nDecAction)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

		form.AddField("exp", nExp);
		form.AddField("action", nActionPoint);
		form.AddField("money", nMoney);
		form.AddField("itemidx", nItemIndex);
		form.AddField("amount", nAmount);
		form.AddField("incmoney", nIncMoney);
		form.AddField("incexp", nIncExp);
		// Unlike the money and cash deductions in the other methods, decaction is sent as passed
		// even while the tutorial is playing.
		form.AddField("decaction", nDecAction);


		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/delivery";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}

	/// <summary>
	/// Sends a material purchase for a food, giving the amount along with the money and cash values
	/// and their deductions.
	/// </summary>
	public static void LinkBuyMaterial(int nFoodID, int nAmount, int nMoney, int nCash, int nDecMoney, int nDecCash)
	{
		if (!PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled)
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		
		form.AddField("foodid", nFoodID);
		form.AddField("amount", nAmount);

		form.AddField("money", nMoney);
		form.AddField("cash", nCash);
		// Both deductions are zeroed together during the tutorial. For example, decmoney 100 and
		// deccash 2 are both sent as 0, while money and cash keep the values passed in.
		form.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
		form.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);

		
		string enc = SIXCrypt.AES_encrypt(Encoding.Default.GetString(form.data), PFMgr.Inst.m_Account.strKey);
		
		peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
		peer.GetWForm().AddField("v", enc);
		
		peer.url = PFWebMgr.strDomain + "/pizzaholic/linkbuymaterial";
		peer.SetCallback(PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed);
		PFWebMgr.Inst.Add(peer);
		form = null;
	}


}
