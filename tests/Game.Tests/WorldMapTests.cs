using UnityEngine;
using Xunit;

// The lobby's world map and the zone choice, with a character of the stand-in game server.
public class WorldMapTests
{
	// A logged-in account with a chosen character, and the lobby loaded (its map reads UIRes2).
	internal static netPeer Lobby(int port)
	{
		netPeer net = ServerTests.Hero(port, true);
		Stage.Bundle(SceneBase._base, "UIRes2");
		Application.LoadLevel("scene_lobby");
		ServerTests.Until(delegate { return scene_lobby._this != null && scene_lobby._this._listZoneProtoID.Count > 0; });
		return net;
	}

	[Fact]
	public void AZoneIconTappedOnTheMapAndItsSelectButtonSendOp51AndLoadTheZone()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Lobby(server.Port);
			netPeer._soloPlay = true;
			int coin = net._coin;
			// As btn_singleZone does.
			netPeer._status = ClientStatus._mapSelect;
			scene_lobby._this.ShowFrame(frameType.ZoneSelect);
			ServerTests.Until(delegate { return ScenePlant._plant != null && ScenePlant._plant._objs != null; });

			// The map's own ray test picks the icon under the finger.
			SimplePlaneObj icon = ScenePlant._plant._objs[0];
			Vector3 s = Camera.main.WorldToScreenPoint(icon.collider.bounds.center);
			Stage.Tap(new Vector2(s.x, s.y));
			ServerTests.Until(delegate { return scene_lobby._this._zoneSelWin != null && scene_lobby._this._zoneSelWin._btn._init; });
			Assert.Equal(101, scene_lobby._this._zoneSelWin._obj._proto._zoneID);

			BtnBase select = scene_lobby._this._zoneSelWin._btn;
			Stage.Tap(select);
			ServerTests.Until(delegate { return Application.loadedLevelName == "zone_001"; });
			Assert.Equal(101, net._curZoneProtoID);
			Assert.Equal(coin - 1, net._coin);
		}
	}

	static int Potions(netPeer net)
	{
		int n = 0;
		foreach (itemData i in net._listItemData)
			n += i._proto._protoID == 20001 ? i._count : 0;
		return n;
	}

	[Fact]
	public void DSWithoutTicketsAsksForGemsTheirUseStartsTheDSZoneAndItsClearBringsTheStagesReward()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Lobby(server.Port);
			netPeer._soloPlay = true;
			foreach (string bundle in new string[] { "UIRes", "sound", "effect" })
				Stage.Bundle(SceneBase._base, bundle);
			// DS is open from level 10 (gProto._dsLimitLevel); the tickets are spent.
			net.GetCurCharData()._level = 10;
			// As btn_singleDS does.
			netPeer._status = ClientStatus._gameDS;
			scene_lobby._this.ShowFrame(frameType.GameDS);
			btn_zoneSelect_select2 start = Object.FindObjectOfType<btn_zoneSelect_select2>();
			ServerTests.Until(delegate { return start._init && scene_lobby._this._gameDS.IsShow() == 1; });
			// The frame slides in.
			Stage.Frames(60);
			net._intoDS = 0;

			Stage.Tap(start);
			ServerTests.Until(delegate { return UIManagerGame._this._winNeedGem != null && UIManagerGame._this._winNeedGem._init; });
			BtnBase use = UIManagerGame._this._winNeedGem.GetComponentInChildren<needGem_btn_use>();
			ServerTests.Until(delegate { return use._init; });
			Stage.Tap(use);
			ServerTests.Until(delegate { return Application.loadedLevelName == "zone_ds_001"; });
			Assert.Equal(1001, net._curZoneProtoID);

			// Its clear brings the stage's reward (_protoRewardDS1, _level10: two HP potions), and the next stage.
			ServerTests.Until(delegate { return SceneGame._game != null && SceneGame._game._appManager != null && SceneGame._game._appManager._myPlayer != null; });
			int potions = Potions(net);
			net.SendGameResultSolo(SceneGame._game._appManager._appAdvTime);
			ServerTests.Until(delegate { return net._resultRewardCount == 1 && net._resultRewardCur == 1; });
			Assert.Equal(1, net.GetCurCharData()._ds_cur);
			Assert.Equal(potions + 2, Potions(net));
		}
	}
}
