using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The lobby's own jobs against the stand-in game server: the reconnect, the notice window, the daily gift, deleting a
// character and the lobby chat.
public class LobbyTests
{
	[Fact]
	public void AfterTheServerDropsTheMessageLeadsToTheConnectFrameAndTheRetryConnectsAgain()
	{
		GameServerProcess server = new GameServerProcess();
		int port = server.Port;
		ServerTests.Connect(port);
		// The lobby's world map reads its layouts from UIRes2.
		Stage.Bundle(SceneBase._base, "UIRes2");
		server.Dispose();
		ServerTests.Until(delegate { return UIManagerGame._this._messagePopup != null && UIManagerGame._this._messagePopup._init; });
		Assert.Equal(ClientStatus._disconnected, netPeer._status);
		// The tap on the message reloads the lobby, which waits on its Connect frame.
		Stage.Tap(UIManagerGame._this._messagePopup);
		ServerTests.Until(delegate { return scene_lobby._this != null && scene_lobby._curFrameType == frameType.Connect; });
		// The server is back: the client's own retry connects again, with no tap.
		using (server = new GameServerProcess(port))
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._connectSuccess; });
	}

	[Fact]
	public void TheNoticeWindowListsItsBannersAndClosesOnBack()
	{
		Stage.Reset();
		Stage.UIScene();
		Stage.Prefab<GameObject>("_gProto");
		Stage.Prefab<GameObject>("_gManagerGame");
		wwwView_win win = Stage.Prefab<wwwView_win>("win/wwwView_win1");
		banner_item banner = new banner_item();
		banner._url = wwwView_slot_item._couponURL;
		wwwView_win._banner = new List<banner_item> { banner };
		Stage.Frames(3);
		Assert.Single(win._slot._listItemBtn);

		win.CloseWin();
		Stage.Frames(60);
		Assert.True(win == null);
	}

	[Fact]
	public void TheDaysGiftIsGivenOnceADay()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, false);
			Assert.Equal(0x80, net._daily_gift);
			Assert.True(net.SendReqDailyGift());
			// Day 1 of the game data: proto 20301.
			ServerTests.Until(delegate { return net._resultRewardItem.Count == 1; });
			Assert.Equal(20301, net._resultRewardItem[0]._protoID);

			int error;
			net.SendLogin(true, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList; });
			Assert.Equal(1, net._daily_gift);
			Assert.False(net.SendReqDailyGift());
		}
	}

	[Fact]
	public void ADeletedCharacterIsGoneFromTheNextList()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, false);
			net.SendDeleteChar(0);
			ServerTests.Until(delegate { return net._charNum == 0; });

			int error;
			net.SendLogin(true, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList || netPeer._status == ClientStatus._charCreate; });
			Assert.Empty(net._listCharData);
		}
	}

	[Fact]
	public void ALobbyLineComesBackFromTheServerAndLocalCommandsAndEmptyLinesSendNothing()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, false);
			net.SendChooseChar(0);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._chooseCharSuccess; });
			net.SendJoinLobby();
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._inLobby; });
			netPeer._listChat.Clear();

			net.SendChatMessage("hello");
			ServerTests.Until(delegate { return netPeer._listChat.Exists(delegate (chatData c) { return c._chat.Contains("hello"); }); });

			bool fps = constDef.showFPS;
			net.SendChatMessage("");
			Stage.Frames(40);
			net.SendChatMessage("/fps");
			Assert.Equal(!fps, constDef.showFPS);
			constDef.showFPS = fps;
			Stage.Frames(40);
			Assert.Single(netPeer._listChat);
		}
	}

	[Fact]
	public void AfterSevenLobbyLinesTheCreateButtonStillOpensTheRoomsName()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			net.SendJoinLobby();
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._inLobby; });
			Stage.Bundle(SceneBase._base, "UIRes2");
			Application.LoadLevel("scene_lobby");
			ServerTests.Until(delegate { return scene_lobby._this != null && scene_lobby._curFrameType == frameType.GameList; });
			lobby_slot chat = scene_lobby._this._chatLobby;
			// (one line a send period)
			for (int i = 0; i < 7; ++i)
			{
				net.SendChatMessage("line " + i);
				Stage.Frames(20);
			}
			ServerTests.Until(delegate { return chat._listItemBtn.Count >= 7; });
			// The rows stay in the list's viewport, above the button, with the newest line in sight.
			Stage.Frames(60);
			ItemBtnBase last = chat._listItemBtn[chat._listItemBtn.Count - 1];
			Assert.True(last._CurPS.yMax + last._CurVP.y <= chat._CurVP.yMax);
			Stage.Tap(GameObject.Find("btn_GameCreate").GetComponent<BtnBase>());
			ServerTests.Until(delegate { return scene_lobby._curFrameType == frameType.GameCreate2; });
		}
	}

	[Fact]
	public void TheTutorialsEndTellsTheServerAndLeadsBackToTheCharacterChoice()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, false);
			// The next start: the login's character list, then the lobby on the character choice.
			int error;
			net.SendLogin(true, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList; });
			foreach (string bundle in new string[] { "UIRes2", "UIRes", "sound", "effect" })
				Stage.Bundle(SceneBase._base, bundle);
			Application.LoadLevel("scene_lobby");
			btn_charChoose_choose choose = null;
			ServerTests.Until(delegate { choose = Object.FindObjectOfType<btn_charChoose_choose>(); return choose != null && scene_lobby._curFrameType == frameType.CharChoose; });
			// A new account has no tutorial done: the choice plays the tutorial zone.
			Stage.Tap(choose);
			ServerTests.Until(delegate { return Application.loadedLevelName == "zone_tutorial" && SceneGame._game != null && SceneGame._game._appManager != null && SceneGame._game._appManager._myPlayer != null; });
			// Its guides' buttons tapped and its foes beaten: its end sends op 57 with the class's bit, then the character choice.
			ServerTests.Until(delegate
			{
				if (UIManagerGame._this._winGuide != null && UIManagerGame._this._winGuide._focusBtn != null)
					Stage.Tap(UIManagerGame._this._winGuide._focusBtn);
				foreach (charBase c in SceneGame._listChar.ToArray())
					if (!c.IsPlayer() && c._isAppear && !c._isDeath)
						c.ManagedCharDeath(true);
				return Application.loadedLevelName == "scene_lobby" && scene_lobby._this != null && scene_lobby._curFrameType == frameType.CharChoose;
			});
			net._tutorialClass = 0;
			net.SendLogin(true, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList; });
			Assert.Equal(1, net._tutorialClass);
		}
	}
}
