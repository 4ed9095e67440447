/// <summary>
/// Builds and queues encrypted POST requests that ask the game server for parts of the current
/// character's state. Each method returns early unless PFWebMgr is valid and enabled. It then packs
/// a small inner WWWForm, turns its bytes into a string, AES-encrypts that string with the account
/// key, and posts the result as field v next to the plaintext account id. The URL joins a domain
/// from PFWebMgr with a fixed /pizzaholic path, and the reply goes to a matching success handler on
/// PFWebMgr.Inst.m_recv or to the shared Failed handler. Most methods queue with AddASync and then
/// increment m_recvQueue.reqCount; CharInfo and EventList differ, as noted where they are declared.
/// </summary>
public class PFWebSendLogin
{
    /// <summary>
    /// Requests the character record for PFMgr.Inst.m_Account.strIndex from charinfo. Unlike most
    /// methods here, it queues through Add instead of AddASync and leaves m_recvQueue.reqCount
    /// unchanged, so this request is never counted there.
    /// </summary>
    public static void CharInfo()
    {
        // IsValid is tested first, so the short-circuit || reads Inst.enabled only when IsValid
        // passes. If either check fails, the method returns without creating a peer, setting
        // callbacks or touching any counter, so neither Success nor Failed is ever called for that
        // attempt.
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        // A fresh peer is made on every call, so the fields added below belong to this one
        // request.
        SIXWebPeer peer = SIXWebPeer.Create();

        // The inner form is only a way to produce a url-encoded body for encryption; it is never
        // posted itself.
        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        // With strIndex "42", vform.data holds the bytes of "charidx=42", with the value escaped
        // by WWWForm.
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        // Encoding.Default depends on the runtime, so the exact plaintext comes from decoding the
        // form bytes with that platform's default encoding.
        string strData = System.Text.Encoding.Default.GetString(vform.data);

        // strKey and the other account fields are read when the call is made, so changing them
        // later does not alter a request that has already been built.
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        // The id goes out unencrypted beside v, so it can be read without the key; the peer's own
        // form, not vform, is what gets posted.
        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        // strDomain is read on every call, and the path is a fixed string.
        peer.url = PFWebMgr.strDomain + "/pizzaholic/charinfo";
        // Both outcomes go to methods on the shared m_recv object, so what happens to the reply is
        // decided there, not here.
        peer.SetCallback(PFWebMgr.Inst.m_recv.CharInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.Add(peer);
    }
      /// <summary>
      /// Requests food mastery data for the current character from foodmasteryinfo. This is the
      /// first method with the common pattern: it queues the peer with AddASync and then adds
      /// exactly one to m_recvQueue.reqCount.
      /// </summary>
      public static void FoodMasteryInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);
        
        string strData = System.Text.Encoding.Default.GetString(vform.data);
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/foodmasteryinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.FoodMasteryInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        // The counter is raised only after the peer is queued, and only when the guard passed; a
        // call that returns early leaves it unchanged.
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests the event list, and differs from the other methods in three ways. The encrypted
    /// payload carries the account id instead of charidx, so the id appears both in clear and
    /// inside v. The URL is built on strCommDomain, not strDomain. The peer is queued with
    /// AddASync, but reqCount is not incremented.
    /// </summary>
    public static void EventList()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        // With an id of "abc", the plaintext sent for encryption becomes "id=abc" instead of a
        // charidx pair.
        vform.AddField("id", PFMgr.Inst.m_Account.strID);

        string strData = System.Text.Encoding.Default.GetString(vform.data);
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        // strCommDomain is a separate base from strDomain, so this endpoint can be on a different
        // host than the per-character requests.
        peer.url = PFWebMgr.strCommDomain + "/pizzaholic/eventlist";
        peer.SetCallback(PFWebMgr.Inst.m_recv.EventListSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
    }
    /// <summary>
    /// Requests interior data from interiorinfo and routes the reply to InteriorSuccess; it is
    /// counted in reqCount.
    /// </summary>
    public static void Interior()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/interiorinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.InteriorSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests the interior inventory from interiorinveninfo, with the reply going to
    /// InteriorInventorySuccess. It builds the payload the same way as Interior, and the two differ
    /// only in path and handler.
    /// </summary>
    public static void InteriorInventory()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/interiorinveninfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.InteriorInventorySuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests food store data from foodstoreinfo, with the reply going to FoodStoreSuccess; it is
    /// counted in reqCount.
    /// </summary>
    public static void FoodStore()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/foodstoreinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.FoodStoreSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests food data. The path is foodinfo even though the method and its handler say
    /// FoodTable, so search by path when matching this request to a server route.
    /// </summary>
    public static void FoodTable()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);
        
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/foodinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.FoodTableSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests the food inventory from foodinveninfo, with the reply going to
    /// FoodInventorySuccess; it is counted in reqCount.
    /// </summary>
    public static void FoodInventory()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/foodinveninfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.FoodInventorySuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests main tool data from the maintoolinfo path; the reply goes to MainFoodToolSuccess.
    /// </summary>
    public static void MainFoodTool()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/maintoolinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.MainFoodToolSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Posts to maintoolupgrade with the same payload as the info requests, so only charidx is
    /// encrypted into v. The reply goes to MainFoodToolUpgradeSuccess, and the request is counted
    /// in reqCount like the read requests.
    /// </summary>
    public static void MainFoodToolUpgrade()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/maintoolupgrade";
        peer.SetCallback(PFWebMgr.Inst.m_recv.MainFoodToolUpgradeSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests cooking tool data. The path is cooktoolinfo while the method and handler use
    /// InstantFoodTool, so the names on the two sides do not match.
    /// </summary>
    public static void InstantFoodTool()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/cooktoolinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.InstantFoodToolSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }

    /// <summary>
    /// Requests data from the automatinfo path, with the reply going to VendingMachineSuccess; the
    /// path and the method name differ.
    /// </summary>
    public static void VendingMachine()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/automatinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.VendingMachineSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests salad bar data from saladbarinfo, with the reply going to SaladBarSuccess; it is
    /// counted in reqCount.
    /// </summary>
    public static void SaladBar()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/saladbarinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.SaladBarSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests the in-app list from inapplist. Unlike EventList, it uses strDomain, sends charidx
    /// and is counted in reqCount.
    /// </summary>
    public static void InAppList()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/inapplist";
        peer.SetCallback(PFWebMgr.Inst.m_recv.InAppListSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
       /// <summary>
       /// Requests data from the cropsinfo path while the method and handler are named Plant.
       /// </summary>
       public static void Plant()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);
        
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/cropsinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.PlantSuccess, PFWebMgr.Inst.m_recv.Failed);
        // As in the other counted requests, AddASync comes before the increment, so the count
        // rises only for a peer that was actually handed to the manager.
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests NPC data from npcinfo, with the reply going to NPCSuccess; it is counted in
    /// reqCount.
    /// </summary>
    public static void NPC()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);
        
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/npcinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.NPCSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }

    /// <summary>
    /// Requests theme friend data from themefriendinfo, with the reply going to
    /// ThemeFriendInfoSuccess; the payload holds only charidx.
    /// </summary>
    public static void ThemeFriendInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);
        
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/themefriendinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.ThemeFriendInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests daily quest data from dailyquestinfo, with the reply going to
    /// DailyQuestInfoSuccess; it is counted in reqCount.
    /// </summary>
    public static void DailyQuestInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);
        
        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/dailyquestinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.DailyQuestInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Posts to completequestinfo with only charidx in the encrypted payload, so no quest
    /// identifier is part of the request. The reply goes to CompleteQuestSuccess.
    /// </summary>
    public static void CompleteQuest()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/completequestinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.CompleteQuestSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }

    /// <summary>
    /// Posts to the progressquestinfo path while the method and handler are named AcceptQuest. The
    /// payload holds only charidx.
    /// </summary>
    public static void AcceptQuest()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/progressquestinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.AcceptQuestSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests social market data from socialmarketinfo, with the reply going to
    /// SocialMarketInfoSuccess; it is counted in reqCount.
    /// </summary>
    public static void SocialMarketInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/socialmarketinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.SocialMarketInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests achievement data from achievementinfo, with the reply going to
    /// AchievementInfoSuccess; it is counted in reqCount.
    /// </summary>
    public static void AchievementInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/achievementinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.AchievementInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
    /// <summary>
    /// Requests time-limited item data from perioditeminfo. The handler is named ItemPeriodSuccess,
    /// without the Info suffix that the method has.
    /// </summary>
    public static void ItemPeriodInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/perioditeminfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.ItemPeriodSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }

    /// <summary>
    /// Requests the mailbox from mailinfo, with the reply going to MailInfoSuccess; it is counted
    /// in reqCount.
    /// </summary>
    public static void MailInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/mailinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.MailInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }

    /// <summary>
    /// Requests time-limited interior data from periodinteriorinfo, with the reply going to
    /// PeriodInteriorInfoSuccess. Like most methods here, it adds one to reqCount after queuing
    /// with AddASync.
    /// </summary>
    public static void PeriodInteriorInfo()
    {
        if (true != PFWebMgr.IsValid() || false == PFWebMgr.Inst.enabled) return;

        SIXWebPeer peer = SIXWebPeer.Create();

        UnityEngine.WWWForm vform = new UnityEngine.WWWForm();
        vform.AddField("charidx", PFMgr.Inst.m_Account.strIndex);

        string strData = System.Text.Encoding.Default.GetString(vform.data);

        string strEncData = SIXCrypt.AES_encrypt(strData, PFMgr.Inst.m_Account.strKey);

        peer.GetWForm().AddField("id", PFMgr.Inst.m_Account.strID);
        peer.GetWForm().AddField("v", strEncData);

        peer.url = PFWebMgr.strDomain + "/pizzaholic/periodinteriorinfo";
        peer.SetCallback(PFWebMgr.Inst.m_recv.PeriodInteriorInfoSuccess, PFWebMgr.Inst.m_recv.Failed);
        PFWebMgr.Inst.AddASync(peer);
        // This increment is the last one in the file, so each counted request adds exactly one,
        // and the total depends on which of these methods a caller runs.
        ++PFWebMgr.Inst.m_recvQueue.reqCount;
    }
}
