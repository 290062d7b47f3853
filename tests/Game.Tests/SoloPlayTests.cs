using UnityEngine;
using Xunit;

// A solo game of zone_001 started from the lobby (op 51), against the stand-in game server.
public class SoloPlayTests
{
	internal static netPeer Zone(GameServerProcess server, int level = 101)
	{
		netPeer net = WorldMapTests.Lobby(server.Port);
		// What the title downloads for the zones.
		foreach (string bundle in new string[] { "UIRes", "sound", "effect" })
			Stage.Bundle(SceneBase._base, bundle);
		netPeer._soloPlay = true;
		// As btn_singleZone, zoneSelect_win and its select button do.
		netPeer._status = ClientStatus._mapSelect;
		scene_lobby._this.ShowFrame(frameType.ZoneSelect);
		ServerTests.Until(delegate { return ScenePlant._plant != null && ScenePlant._plant._objs != null; });
		scene_lobby._this._protoZoneInGame = gProto._this.GetProtoZone(level);
		net.SendGameStartSolo(level, false);
		ServerTests.Until(delegate { return Application.loadedLevelName == "zone_001"; });
		ServerTests.Until(delegate { return SceneGame._game != null && SceneGame._game._appManager != null && SceneGame._game._appManager._myPlayer != null; });
		return net;
	}

	static charBase Mob()
	{
		return SceneGame._listChar.Find(delegate (charBase c) { return !c.IsPlayer() && c._isAppear && !c._isDeath; });
	}

	[Fact]
	public void AMobTakesThePlayerAsTargetAndTheAttackButtonDamagesIt()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			Zone(server);
			charBase player = SceneGame._game._appManager._myPlayer;
			ServerTests.Until(delegate { return Mob() != null && Mob()._targetObj == player && (Mob().transform.position - player.transform.position).magnitude < 2f; });
			charBase mob = Mob();
			BtnBase attack = GameObject.Find("btn_attack").GetComponent<game_btn>();
			ServerTests.Until(delegate { Stage.Tap(attack); return mob._stat1._curHP < mob._stat1._maxHP; });
		}
	}

	[Fact]
	public void TheJumpButtonLiftsThePlayer()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			Zone(server);
			charBase player = SceneGame._game._appManager._myPlayer;
			// After the zone's opening.
			Stage.Frames(200);
			Stage.Tap(GameObject.Find("btn_jump").GetComponent<game_btn>());
			ServerTests.Until(delegate { return player.transform.position.y > 0.3f; });
		}
	}

	[Fact]
	public void APotionOfTheItemQuickSlotHealsAndGoesDownByOneAsOnTheServer()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Zone(server);
			// The starter HP potion is on quick slot 1; a second one bought stacks on it (op 33).
			itemData potion = net.GetItem(net.GetCurCharData()._quick_slot[0]);
			net.SendCreateItem(potion._protoID);
			ServerTests.Until(delegate { return potion._count == 2; });
			charBase hero = SceneGame._game._appManager._myPlayer;
			hero._stat1.SetDamageValue(hero._stat1._maxHP * 0.5f, 0f, false);
			float hp = hero._stat1._curHP;
			BtnBase item1 = GameObject.Find("btn_item1").GetComponent<game_btn_item>();
			ServerTests.Until(delegate { Stage.Tap(item1); return potion._count == 1; });
			Assert.True(hero._stat1._curHP > hp);
			// The server's answer (op 36) leaves the count that the use set.
			for (int i = 0; i < 100; ++i)
			{
				EngineLoop.Step();
				System.Threading.Thread.Sleep(5);
			}
			Assert.Equal(1, potion._count);
		}
	}

	[Fact]
	public void ASkillOnItsQuickSlotTappedInTheZoneHitsAMob()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Zone(server);
			charBase player = SceneGame._game._appManager._myPlayer;
			// The class's skill of a new character, on the first skill slot (as the inventory's equip puts it).
			itemData skill = net._listItemData.Find(delegate (itemData i) { return i._proto._itemType == itemType.skill; });
			net.GetCurCharData()._quick_slot[(int)eQuickSlot.SKILL_1] = skill._itemID;
			ServerTests.Until(delegate { return Mob() != null && (Mob().transform.position - player.transform.position).magnitude < 2f; });
			charBase mob = Mob();
			BtnBase button = GameObject.Find("btn_skill1").GetComponent<game_btn_item>();
			ServerTests.Until(delegate { Stage.Tap(button); return mob._stat1._curHP < mob._stat1._maxHP; });
			// The skill's own action hit it: its cool time runs.
			Assert.True(skill._curCoolTime < float.MaxValue * 0.5f);
		}
	}

	[Fact]
	public void ADeadPlayerIsRevivedForTheCashItsWindowAsks()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Zone(server);
			int cash = net._cash;
			SceneGame._game._appManager._myPlayer.ManagedCharDeath(true);
			// The window opens once the dead hero is gone; the first continue costs _continueNeedCash[0]._1.
			ServerTests.Until(delegate { return UIManagerGame._this._winGameRebirth != null; });
			Stage.Tap(UIManagerGame._this._winGameRebirth.GetComponentInChildren<gameRebirth_btn_rebirth>());
			ServerTests.Until(delegate { return net._cash != cash; });
			Assert.Equal(cash - gProto._this._continueNeedCash[0]._1, net._cash);
			ServerTests.Until(delegate { return SceneGame._game._appManager._myPlayer != null && !SceneGame._game._appManager._myPlayer._isDeath; });
		}
	}

	[Fact]
	public void TheResultBringsTheLevelsRewardAndItsCards()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Zone(server);
			net.SendGameResultSolo(SceneGame._game._appManager._appAdvTime);
			// One draw of the level's _rewardItemAdd table, then three cards of it (op 42) in their window.
			ServerTests.Until(delegate { return net._resultRewardCount == 1 && net._resultRewardCur == 1 && UIManagerGame._this._winGameResultItem != null; });
			Assert.Equal(3, net._diceItem.Count);
			// The clear of its first level is kept: the next login's map offers the second (zone icon 2 at 1).
			int error;
			net.SendLogin(false, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList; });
			Assert.Equal(1, net._listCharData[0].GetZoneIconInfo(gProto._this.GetProtoZone(101)._iconID));
		}
	}

	[Fact]
	public void TheGameMenusLobbyEntryEndsTheGameAndLeadsBackToTheMap()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			Zone(server);
			// Once the zone has loaded, the Back key opens the game menu; its lobby entry ends the solo game (op 52)
			// and the lobby shows the map.
			ServerTests.Until(delegate { return scene_loading._this == null; });
			Stage.Key(KeyCode.Escape);
			gamemenu_slot_item lobby = System.Array.Find(UIManagerGame._this._winGameMenu.GetComponentsInChildren<gamemenu_slot_item>(), delegate (gamemenu_slot_item i) { return i.name == "gamemenu_lobby"; });
			Stage.Tap(lobby);
			ServerTests.Until(delegate { return Application.loadedLevelName == "scene_lobby" && scene_lobby._this != null && scene_lobby._curFrameType == frameType.ZoneSelect; });
		}
	}

	[Fact]
	public void AFinishedMissionTappedInTheResultsMissionWindowIsClaimed()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = Zone(server);
			charData hero = net.GetCurCharData();
			net.SendGameResultSolo(SceneGame._game._appManager._appAdvTime);
			// The zone's clear finishes mission 103; the cards given up bring the result screen.
			int clear = gProto._this.GetProtoMission(103)._id;
			missionData md = null;
			ServerTests.Until(delegate {
				md = net._listMissionData.Find(delegate (missionData m) { return m._missionID == clear; });
				return md != null && md._isComplete == -1 && UIManagerGame._this._winGameResultItem != null;
			});
			UIManagerGame._this._winGameResultItem.CloseWin();
			ServerTests.Until(delegate { return UIManagerGame._this._winGameResult != null; });
			// As gameResult_btn_mission does: the missions over the result screen, whose row takes the tap (op 46).
			UIManagerGame._this.CreateWin_Mission();
			mission_slot_btn row = null;
			ServerTests.Until(delegate {
				mission_slot_item item = System.Array.Find(Object.FindObjectsOfType<mission_slot_item>(), delegate (mission_slot_item i) { return i._item == md; });
				row = item != null ? item.GetComponentInChildren<mission_slot_btn>() : null;
				return row != null && row.IsShow();
			});
			Stage.Tap(row);
			ServerTests.Until(delegate { return hero.IsMissionComplete(md._missionID); });
		}
	}
}
