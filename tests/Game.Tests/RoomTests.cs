using System.Collections.Generic;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;
using UnityEngine;
using Xunit;

// Multiplayer rooms: netPeer (joined as the title joins it) and a second player on the same stand-in server.
public class RoomTests
{
	// The second player: netPeer is one per process, so this one speaks the Photon stand-in directly.
	sealed class OtherPlayer : IPhotonPeerListener
	{
		public readonly LitePeer Peer;
		public readonly List<EventData> Events = new List<EventData>();
		public OperationResponse Joined;

		public OtherPlayer(int port)
		{
			Peer = new LitePeer(this, ConnectionProtocol.Tcp);
			Peer.Connect("127.0.0.1:" + port, "Lite");
			for (int i = 0; i < 400 && Peer.PeerState != PeerStateValue.Connected; ++i)
			{
				Peer.Service();
				Thread.Sleep(5);
			}
			Peer.OpCustom(21, new Dictionary<byte, object> { { 2, "other@example.com" }, { 3, "pass" } }, true);
			// the login on the game server (key 33), as after the first server's op 4
			Peer.OpCustom(22, new Dictionary<byte, object> { { 2, "other@example.com" }, { 3, "pass" }, { 33, 0L } }, true);
		}

		public void Join(string room, bool create, string password)
		{
			Hashtable props = new Hashtable();
			props[(byte)1] = "Other";
			props[(byte)2] = (byte)2;
			props[(byte)3] = (byte)1;
			Peer.OpCustom(LiteCodes.OpJoin, new Dictionary<byte, object>
			{
				{ 242, "lobby" }, { LiteCodes.KeyGameId, room }, { 2, create }, { 3, password }, { 5, (short)101 }, { LiteCodes.KeyActorProperties, props }
			}, true);
		}

		// An event to every member of the room, as the host sends start (11) and kick (34).
		public void Raise(byte code, Hashtable data)
		{
			Peer.OpCustom(LiteCodes.OpRaiseEvent, new Dictionary<byte, object> { { LiteCodes.KeyCode, code }, { LiteCodes.KeyData, data }, { LiteCodes.KeyReceivers, (byte)ReceiverGroup.All } }, true);
		}

		public EventData Last(byte code)
		{
			return Events.FindLast(delegate (EventData e) { return e.Code == code; });
		}

		public void DebugReturn(DebugLevel level, string message) { }
		public void OnStatusChanged(StatusCode statusCode) { }
		public void OnEvent(EventData eventData) { Events.Add(eventData); }
		public void OnOperationResponse(OperationResponse r)
		{
			if (r.OperationCode == LiteCodes.OpJoin && r.Parameters.ContainsKey(LiteCodes.KeyActorNr))
				Joined = r;
		}
	}

	static OtherPlayer s_other;

	// Frames until the condition holds; the other player is served each frame too.
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 1200 && !done(); ++i)
		{
			EngineLoop.Step();
			if (s_other != null)
				s_other.Peer.Service();
			Thread.Sleep(5);
		}
		Assert.True(done(), "status " + netPeer._status);
	}

	// netPeer logged in with a chosen character, in the lobby; and the other player logged in.
	static netPeer InLobby(GameServerProcess server)
	{
		s_other = null;
		netPeer net = ServerTests.Hero(server.Port, true);
		Until(delegate { return netPeer._status == ClientStatus._chooseCharSuccess; });
		net.SendJoinLobby();
		Until(delegate { return netPeer._status == ClientStatus._inLobby; });
		s_other = new OtherPlayer(server.Port);
		return net;
	}

	// The same, with the lobby scene loaded on its GameList frame.
	static netPeer InLobbyScene(GameServerProcess server)
	{
		netPeer net = InLobby(server);
		Stage.Bundle(SceneBase._base, "UIRes2");
		Application.LoadLevel("scene_lobby");
		Until(delegate { return scene_lobby._this != null && scene_lobby._curFrameType == frameType.GameList; });
		return net;
	}

	// netPeer in a room the other player created (and joined from its room list); the other player is the host.
	static netPeer InOthersRoom(GameServerProcess server, string password)
	{
		netPeer net = InLobby(server);
		s_other.Join("Hunt", true, password);
		Until(delegate { return s_other.Joined != null && net._gameRoomList.Count == 1; });
		Assert.Equal(password.Length > 0, net._gameRoomList[0]._reqPassword);
		net.SendJoinFromLobby(false, net._gameRoomList[0]._nameId, password, 0, net._gameRoomList[0]._zoneId, 0, 0, 0);
		Until(delegate { return netPeer._status == ClientStatus._inGame1 && net._players.Count == 2; });
		return net;
	}

	[Fact]
	public void ACreatedRoomIsListedAndJoinedAndTheMembersSeeEachOther()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InLobby(server);
			net.SendJoinFromLobby(true, "Hunt", "", 4, 101, 0, 0, 0);
			Until(delegate { return netPeer._status == ClientStatus._inGame1 && netPeer._localPlayer != null; });
			Assert.Equal(netPeer._localPlayer._id, netPeer._roomMasterID);

			// The other player sees the room in the lobby's list (event 6) and joins it by its "name^id".
			s_other.Peer.OpJoin("lobby");
			Until(delegate { return s_other.Last(6) != null; });
			Hashtable rooms = (Hashtable)s_other.Last(6)[LiteCodes.KeyData];
			Assert.Single(rooms.Keys);
			foreach (string nameId in rooms.Keys)
				s_other.Join(nameId, false, "");
			Until(delegate { return net._players.Count == 2 && s_other.Joined != null; });
			Assert.True(net.IsMasterClientPlayer());
		}
	}

	[Fact]
	public void AWrongPasswordIsRefusedAndTheRightOneJoins()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InLobby(server);
			s_other.Join("Locked", true, "1234");
			Until(delegate { return net._gameRoomList.Count == 1; });
			Assert.True(net._gameRoomList[0]._reqPassword);

			net.SendJoinFromLobby(false, net._gameRoomList[0]._nameId, "9999", 0, net._gameRoomList[0]._zoneId, 0, 0, 0);
			Until(delegate { return netPeer._status == ClientStatus._inLobby; });
			Assert.Empty(net._players);

			net.SendJoinFromLobby(false, net._gameRoomList[0]._nameId, "1234", 0, net._gameRoomList[0]._zoneId, 0, 0, 0);
			Until(delegate { return netPeer._status == ClientStatus._inGame1 && net._players.Count == 2; });
		}
	}

	[Fact]
	public void TheHostStartsOnceTheOthersAreReadyAndEveryoneGetsTheSeed()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InOthersRoom(server, "");
			Assert.False(net.IsMasterClientPlayer());

			// (the ready state sent on joining, false, may come first)
			net.SendGameReady(true, 0);
			Until(delegate { return s_other.Last(9) != null && (bool)((Hashtable)s_other.Last(9)[LiteCodes.KeyData])[(byte)1]; });

			// The host's start (event 11) carries no seed; the server gives every member the same one.
			s_other.Raise(11, new Hashtable());
			Until(delegate { return netPeer._status == ClientStatus._tryloadGameData && s_other.Last(11) != null; });
			Assert.Equal((byte)((Hashtable)s_other.Last(11)[LiteCodes.KeyData])[(byte)1], (byte)net._rndSeed);
		}
	}

	[Fact]
	public void AKillInAGameByTwoGivesEachMemberTheMobsExp()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InOthersRoom(server, "");
			s_other.Raise(11, new Hashtable());
			Until(delegate { return netPeer._status == ClientStatus._tryloadGameData; });

			// The death of a mob (proto 1001) that the other player manages: the server adds each member's exp
			// (key 32 + the member's index), which netPeer counts for its own player.
			Hashtable death = new Hashtable();
			death[(byte)3] = (short)1001;
			death[(byte)4] = (short)10000;
			death[(byte)26] = (short)1;
			death[(byte)13] = death[(byte)14] = death[(byte)15] = (short)0;
			s_other.Raise(37, death);
			Until(delegate { return s_other.Last(37) != null && net._getExp > 0; });
			Hashtable got = (Hashtable)s_other.Last(37)[LiteCodes.KeyData];
			Assert.Equal(got[(byte)32], got[(byte)33]);
			Assert.Equal((short)got[(byte)33], net._getExp);
		}
	}

	[Fact]
	public void TheRowOfAMemberWhoLeavesClosesOnTheHostsList()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InLobbyScene(server);
			net.SendJoinFromLobby(true, "Hunt", "", 4, 101, 0, 0, 0);
			Until(delegate { return netPeer._status == ClientStatus._inGame1 && netPeer._localPlayer != null; });
			scene_lobby._this.ShowFrame(frameType.InGameRoom);
			lobby_slot rows = scene_lobby._this._gameRoom;
			Until(delegate { return rows._listItemBtn.Count == 1; });

			s_other.Peer.OpJoin("lobby");
			Until(delegate { return s_other.Last(6) != null; });
			foreach (string nameId in ((Hashtable)s_other.Last(6)[LiteCodes.KeyData]).Keys)
				s_other.Join(nameId, false, "");
			Until(delegate { return rows._listItemBtn.Count == 2; });
			// The leaving member's row slides out and closes (the list slides it along its scroll axis).
			s_other.Peer.OpLeave();
			Until(delegate { return net._players.Count == 1 && rows._listItemBtn.Count == 1; });
		}
	}

	[Fact]
	public void TheJoinerTapsTheHostsRowAndAfterItsInfoTheRoomChatTakesALine()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InLobbyScene(server);
			s_other.Join("Hunt", true, "");
			Until(delegate { return net._gameRoomList.Count == 1; });
			net.SendJoinFromLobby(false, net._gameRoomList[0]._nameId, "", 0, net._gameRoomList[0]._zoneId, 0, 0, 0);
			Until(delegate { return netPeer._status == ClientStatus._inGame1 && net._players.Count == 2; });
			scene_lobby._this.ShowFrame(frameType.InGameRoom);
			lobby_slot rows = scene_lobby._this._gameRoom;
			Until(delegate { return rows._listItemBtn.Count == 2 && rows._listItemBtn.TrueForAll(delegate (ItemBtnBase r) { return r._init; }); });
			Stage.Frames(30);
			// The joiner's rows lie below the info bar: the host's opens its info and leaves the bar folded.
			slotItem_userList host = (slotItem_userList)rows._listItemBtn.Find(delegate (ItemBtnBase r) { return ((slotItem_userList)r)._player._id != netPeer._localPlayer._id; });
			Stage.Tap(host);
			Until(delegate { return scene_lobby._this._winUserInfo != null && scene_lobby._this._winUserInfo._FadeCross == fadeWin.FADE_MODE.None; });
			Assert.Equal(-1, info_win._isShow);
			Stage.Key(KeyCode.Escape);
			Until(delegate { return scene_lobby._this._winUserInfo == null; });

			// The room chat's field takes a line, which its send button sends to the room (event 1).
			btn_lobbyText field = GameObject.Find("roomChatText").GetComponent<btn_lobbyText>();
			Rect r = field._CurPS;
			Stage.Tap(new Vector2(r.x + 40f, Screen.height - r.center.y));
			Input.TypeText("hello");
			Stage.Frames(3);
			Stage.Tap(GameObject.Find("btn_roomChatSend").GetComponent<btn_lobbyChatSend>());
			Until(delegate { return s_other.Last(1) != null; });
		}
	}

	[Fact]
	public void AKickedPlayerLeavesTheRoomAndIsBackInTheLobby()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = InOthersRoom(server, "");
			Hashtable ban = new Hashtable();
			ban[(byte)4] = (short)netPeer._localPlayer._id;
			s_other.Raise(34, ban);

			// The host sees the kicked player leave (event 254); the kicked one gets the room list again.
			Until(delegate { return s_other.Last(LiteCodes.EventLeave) != null && netPeer._status == ClientStatus._tryLeaveGame && net._gameRoomList.Count == 1; });
			Assert.Equal(new int[] { 1 }, (int[])s_other.Last(LiteCodes.EventLeave)[LiteCodes.KeyTargetActors]);
		}
	}
}
