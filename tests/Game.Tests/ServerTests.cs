// The game server stand-in, reached through the game's own web code:
// PFWebSend* -> SIXWebPeer -> WWW -> stand-in -> PFWebRecv.
// (The alias keeps the stand-in's linked SIXCrypt apart from the game's.)
extern alias server;
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;
using GameServer = server::GameServer;

[Collection("Player")]
public class ServerTests
{
	static readonly int g_nPort = _FreePort();
	static readonly GameServer g_server = GameServer.Start(g_nPort, "Resources");
	static readonly string g_strURL = "http://127.0.0.1:" + g_nPort;

	static int _FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return nPort;
	}

	static void _Frames(Func<bool> done)
	{
		DateTime dateEnd = DateTime.Now.AddSeconds(20);
		while (!done() && DateTime.Now < dateEnd)
			UnityEngine.Player.Frame();
	}

	// The UC sign-in chain: ucauth -> token -> uclogin -> selectsvr.
	static void _SignIn(string strUser)
	{
		PFWebMgr.strCommDomain = PFWebMgr.strMgrDomain = g_strURL;
		PFWebMgr.strDomain = string.Empty;
		PFWebMgr.Inst.enabled = true;
		PFWebSendAuth.UCAuth(strUser);
		_Frames(() => !string.IsNullOrEmpty(PFWebMgr.strDomain));
		foreach (Exception e in UnityEngine.Player.Errors) Console.WriteLine("ERR " + e);
	}

	[Fact]
	public void SignInEndsWithTheGameHostFromSelectServer()
	{
		_SignIn("server-signin");
		Assert.Equal(g_strURL, PFWebMgr.strDomain);
	}

	[Fact]
	public void CharInfoOfANewAccountCreatesTheCharacterAndFillsTheUser()
	{
		_SignIn("server-charinfo");
		PFMgr.Inst.m_User.Destroy();
		PFWebSendLogin.CharInfo();
		_Frames(() => PFMgr.Inst.m_User.loaded);
		Assert.Equal(g_server.starter.nMoney, PFMgr.Inst.m_User.money);
		Assert.Equal(g_server.starter.nCash, PFMgr.Inst.m_User.cash);
	}
}
