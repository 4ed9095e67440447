/*
 * Reports each plant-pot action (planting, care, harvest, decay, recycle and time reduction) to
 * the web server. Every method follows the same path. It returns early when the web manager is
 * missing or disabled, then builds an inner form of fields and encrypts that form's URL-encoded
 * bytes with the account key. The result goes into the peer's own form as "v" beside the plain
 * account id, and the peer is pointed at an endpoint and queued on PFWebMgr with the shared
 * success and failure handlers. No method returns a result; outcomes arrive only through those
 * handlers.
 */
using UnityEngine;

public class PFWebSendPlant
{
	/// <summary>
	/// Sends the pot, slot and plant ids with the state, the money and cash values and the amounts
	/// spent. While the tutorial is playing, the spent amounts are replaced by 0: with nDecMoney 50
	/// and m_Tutorial.play true, decmoney goes out as 0 while money is sent unchanged.
	/// </summary>
	public static void Set(int nPlantPotID, int nPos, int nPlantID, E_PLANT_STATE eState, System.DateTime dateTime, int nMoney, int nDecMoney, int nCash, int nDecCash)
	{
		// Early return creates and queues nothing and fires no callback, so the caller gets no
		// sign that the report was not sent.
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("plantpotid", nPlantPotID);
		wForm.AddField("pos", nPos);
		wForm.AddField("plantid", nPlantID);
		wForm.AddField("state", (int)eState);
		// The time is converted to UTC before formatting with a 24-hour clock, so a Local and a
		// Utc DateTime for the same instant give the same string; an Unspecified value is treated
		// as local.
		wForm.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));	
		wForm.AddField("money", nMoney);
		wForm.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);
		wForm.AddField("cash", nCash);
		wForm.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);


		// WWWForm.data holds the inner fields URL-encoded; they are turned into a string with the
		// platform default encoding and encrypted with the account key, so every field except the
		// id is readable only after decrypting with that key.
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		

		// The peer's form carries only id and v; everything built above exists only inside the
		// encrypted v.
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/cropplant";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		// Queued without a key, unlike most quest sends, which pass PFWebMgr.E_KEY.Quest.
		PFWebMgr.Inst.Add( peer );
	}
	
	/// <summary>
	/// Same shape as Set but with no plant id and no currency; nActionPoint is sent as given.
	/// </summary>
	public static void Care(int nPlantPotID, int nPos, E_PLANT_STATE eState, System.DateTime dateTime, int nActionPoint)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("plantpotid", nPlantPotID);
		wForm.AddField("pos", nPos);
		wForm.AddField("state", (int)eState);
		wForm.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));	
		wForm.AddField("actionpoint", nActionPoint);

		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/cropcare";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );

		PFWebMgr.Inst.Add( peer );
	}
	
	/// <summary>
	/// Identifies the crops through the caller-built strJSON in the data field instead of a pot id
	/// and position; the string is passed through unchanged inside the encrypted form, and only
	/// decmoney is zeroed during the tutorial.
	/// </summary>
	public static void Harvest(string strJSON ,E_PLANT_STATE eState, System.DateTime dateTime, int nMoney, int nDecMoney)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("data", strJSON);
		wForm.AddField("state", (int)eState);
		wForm.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));		
		wForm.AddField("money", nMoney);
		wForm.AddField("decmoney", PFMgr.Inst.m_Tutorial.play ? 0 : nDecMoney);

		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		

		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/cropharvest";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add( peer );
	}
	
	/// <summary>
	/// Carries only the JSON, state and time, with no currency, and posts to cropdrop.
	/// </summary>
	public static void Decay(string strJSON, E_PLANT_STATE eState, System.DateTime dateTime)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();
		
		WWWForm wForm = new WWWForm();
			
		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("data", strJSON);
		wForm.AddField("state", (int)eState);
		wForm.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));		

		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		

		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/cropdrop";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add( peer );
	}
		
	/// <summary>
	/// Sends no state; deccash is zeroed during the tutorial, as in Set.
	/// </summary>
	public static void Recycle(string strJSON, System.DateTime dateTime, int nCash, int nDecCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;

		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("data", strJSON);
		wForm.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));	
		wForm.AddField("cash", nCash);
		wForm.AddField("deccash", PFMgr.Inst.m_Tutorial.play ? 0 : nDecCash);
		
		
		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/croprecycle";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add( peer );
	}
		
	/// <summary>
	/// Unlike Set and Recycle, deccash is sent as given even while the tutorial is playing; nItemID
	/// and nAmount travel alongside it.
	/// </summary>
	public static void ReduceTime(int nPlantPotID, int nPos, System.DateTime dateTime, int nItemID, int nAmount,int nCash, int nDecCash)
	{
		if( !PFWebMgr.IsValid() || !PFWebMgr.Inst.enabled ) 
			return;
		
		SIXWebPeer peer = SIXWebPeer.Create();

		WWWForm wForm = new WWWForm();

		wForm.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
		wForm.AddField("plantpotid", nPlantPotID);
		wForm.AddField("pos", nPos);
		wForm.AddField("datetime", dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));		
		wForm.AddField("itemid", nItemID);
		wForm.AddField("amount", nAmount);
		wForm.AddField("cash", nCash);
		wForm.AddField("deccash", nDecCash);

		string strData = SIXCrypt.AES_encrypt( System.Text.Encoding.Default.GetString(wForm.data), PFMgr.Inst.m_Account.strKey );		
		
		peer.GetWForm().AddField( "id", PFMgr.Inst.m_Account.strID );
		peer.GetWForm().AddField( "v", strData );
		peer.url = PFWebMgr.strDomain + "/pizzaholic/cropreducetime";
		peer.SetCallback( PFWebMgr.Inst.m_recv.Success, PFWebMgr.Inst.m_recv.Failed );
		
		PFWebMgr.Inst.Add( peer );
	}
}
