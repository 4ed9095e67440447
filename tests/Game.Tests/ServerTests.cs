// The game server stand-in, reached through the game's own web code:
// PFWebSend* -> SIXWebPeer -> WWW -> stand-in -> PFWebRecv.
// (The alias keeps the stand-in's linked SIXCrypt apart from the game's.)
extern alias server;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using GameServer = server::GameServer;

[Collection("Player")]
public class ServerTests : IDisposable
{
	static readonly int g_nPort = _FreePort();
	static readonly GameServer g_server = GameServer.Start(g_nPort, UnityEngine.Player.ResourcesPath);
	static readonly string g_strURL = "http://127.0.0.1:" + g_nPort;

	public ServerTests() { UnityEngine.Player.Reset(); }
	public void Dispose() { UnityEngine.Player.Reset(); }

	internal static int _FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return nPort;
	}

	// A frame a millisecond: the game's request timeouts count frame time, so frames must not
	// outrun the real requests.
	static void _Frames(Func<bool> done)
	{
		DateTime dateEnd = DateTime.Now.AddSeconds(20);
		while (!done() && DateTime.Now < dateEnd)
		{
			UnityEngine.Player.Frame();
			Thread.Sleep(1);
		}
	}

	// The UC sign-in chain: ucauth -> token -> uclogin -> selectsvr.
	static void _SignIn(string strUser)
	{
		PFWebMgr.strCommDomain = PFWebMgr.strMgrDomain = g_strURL;
		PFWebMgr.strDomain = string.Empty;
		PFWebMgr.Inst.enabled = true;
		PFWebSendAuth.UCAuth(strUser);
		_Frames(() => !string.IsNullOrEmpty(PFWebMgr.strDomain));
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
		PFWebSendLogin.CharInfo();
		_Frames(() => PFMgr.Inst.m_User.loaded);
		Assert.Equal(g_server.starter.nMoney, PFMgr.Inst.m_User.money);
		Assert.Equal(g_server.starter.nCash, PFMgr.Inst.m_User.cash);
	}
}
