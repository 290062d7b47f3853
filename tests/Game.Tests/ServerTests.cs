using System.Threading;
using UnityEngine;
using Xunit;

// netPeer against the stand-in game server, joined as the title joins it (the _gNet prefab, its own Update connects).
public class ServerTests
{
	internal static netPeer Connect(int port)
	{
		Stage.Reset();
		Stage.UIScene();
		Stage.Prefab<GameObject>("_gProto");
		Stage.Prefab<GameObject>("_gManagerGame");
		GameObject go = Stage.Prefab<GameObject>("_gNet");
		netPeer net = go.GetComponent<netPeer>();
		net._serverAddress = "127.0.0.1:" + port;
		Until(delegate { return netPeer._status == ClientStatus._connectSuccess; });
		return net;
	}

	// A new account (tester@example.com) with one character, Hero of class 1, chosen if asked.
	internal static netPeer Hero(int port, bool choose)
	{
		netPeer net = Connect(port);
		int error;
		net._accountID = "tester@example.com";
		net._accountPW = "pass1234";
		net.SendCreateAccount("tester@example.com", "pass1234", false, out error);
		Until(delegate { return netPeer._status == ClientStatus._charCreate || netPeer._status == ClientStatus._charList; });
		net.SendCreateChar("Hero", 1);
		Until(delegate { return net._listCharData.Count == 1 && netPeer._status != ClientStatus._tryCreateChar; });
		if (choose)
		{
			net.SendChooseChar(0);
			Until(delegate { return netPeer._status != ClientStatus._tryChooseChar; });
		}
		return net;
	}

	// Frames until the condition holds, for up to 30 s (the peer's replies arrive on the network's time).
	internal static void Until(System.Func<bool> done)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 30000)
		{
			EngineLoop.Step();
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	[Fact]
	public void ACharacterAfterTheFirstCostsItsClassesGoldAndIsRefusedWhenItIsShort()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Hero(server.Port, false);
			// A name of spaces only is cut to an empty one, which the server refuses.
			net.SendCreateChar("  ", 2);
			Until(delegate { return netPeer._status == ClientStatus._createCharFailed; });
			// Class 2 costs _class2Gold (5000) of the account's 10000: twice, then the gold is short.
			long gold = net._gold;
			net.SendCreateChar("Second", 2);
			Until(delegate { return net._gold == gold - gProto._this._class2Gold; });
			net.SendCreateChar("Third", 2);
			Until(delegate { return net._gold == gold - 2 * gProto._this._class2Gold; });
			net.SendCreateChar("Fourth", 2);
			Until(delegate { return netPeer._status == ClientStatus._createCharFailed; });
			int error;
			net.SendLogin(false, "tester@example.com", "pass1234", 0, false, out error);
			Until(delegate { return netPeer._status == ClientStatus._charList; });
			Assert.Equal(3, net._listCharData.Count);
			Assert.Equal(gold - 2 * gProto._this._class2Gold, net._gold);
		}
	}

	[Fact]
	public void AWrongPasswordGivesTheLoginFailedPath()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Connect(server.Port);
			int error;
			net._accountID = "tester@example.com";
			net._accountPW = "pass1234";
			net.SendCreateAccount("tester@example.com", "pass1234", false, out error);
			Until(delegate { return netPeer._status == ClientStatus._charCreate || netPeer._status == ClientStatus._charList; });

			net.SendLogin(false, "tester@example.com", "wrong", 0, false, out error);
			Until(delegate { return netPeer._status == ClientStatus._loginFailed; });
		}
	}
}
