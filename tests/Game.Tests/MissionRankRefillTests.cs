using Xunit;

// Missions, ranks, the sales and refills through netPeer against the stand-in game server, with a chosen character.
public class MissionRankRefillTests
{
	[Fact]
	public void AZonesClearFinishesItsMissionWhoseClaimPaysOnceASkillPointThatLearnsAStep()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = SoloPlayTests.Zone(server);
			charData hero = net.GetCurCharData();
			// 103 asks for a clear of zone 10x (the code counts 100) and pays a skill point; claimed before it, it is refused.
			protoMission clear = gProto._this.GetProtoMission(103);
			net.SendMissionComplete(clear._id);
			net.SendGameResultSolo(SceneGame._game._appManager._appAdvTime);
			// The result's progress (op 45) finishes it.
			missionData md = net._listMissionData.Find(delegate (missionData m) { return m._missionID == clear._id; });
			ServerTests.Until(delegate { return md._isComplete == -1; });
			Assert.True(net.SendMissionComplete(clear._id));
			ServerTests.Until(delegate { return hero.IsMissionComplete(clear._id); });
			Assert.Equal(1, hero._skillPoint);
			Assert.False(net.SendMissionComplete(clear._id));
			// The point learns the skill's mp step (op 34, track 2: 1 point).
			itemData skill = net._listItemData.Find(delegate (itemData i) { return i._protoID == 30101; });
			net.SendSkillLevel(skill._itemID, 2);
			ServerTests.Until(delegate { return skill._exValue1 == 1 << 4; });
			Assert.Equal(0, hero._skillPoint);
		}
	}

	[Fact]
	public void ALevelMissionIsClaimableAsSoonAsTheHeroReachesItsLevelInAZone()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			// The zone's second level (base level 5): each kill (op 53) brings the hero a level, with no reload of the list.
			netPeer net = SoloPlayTests.Zone(server, 102);
			charData hero = net.GetCurCharData();
			// 101 asks for level 5.
			protoMission level = gProto._this.GetProtoMission(101);
			missionData md = net._listMissionData.Find(delegate (missionData m) { return m._missionID == level._id; });
			ServerTests.Until(delegate
			{
				foreach (charBase c in SceneGame._listChar.ToArray())
					if (!c.IsPlayer() && c._isAppear && !c._isDeath)
						c.ManagedCharDeath(true);
				return hero._level >= level._requireValue1;
			});
			Assert.Equal(-1, md._isComplete);
			Assert.True(net.SendMissionComplete(level._id));
			ServerTests.Until(delegate { return hero.IsMissionComplete(level._id); });
		}
	}

	[Fact]
	public void ADailyMissionFinishedByTheDaysPlayIsPaidOnceInItsPeriod()
	{
		// A minute of 3 ms: the daily mission's day is 4.32 s.
		using (GameServerProcess server = new GameServerProcess(0, "--refill-minute-ms 3"))
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			protoMission daily = gProto._this.GetProtoMission(1010);
			int coin = net._coin;
			// Three starts of zones that cost coins, as op 51's reply counts them (op 45).
			for (int i = 0; i < 3; ++i)
				missionData.MissionUpdate(missionType.dailyPlay, null, 0, 0, 0, 0);
			net.SendMissionComplete(daily._id);
			ServerTests.Until(delegate { return net._coin == coin + daily._rewardClass1; });
			// The next login tells the client that its day runs (key 28), so the window offers no claim.
			int error;
			net.SendLogin(false, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList; });
			Assert.NotEqual(0, netPeer._daily2Time);
			net.SendChooseChar(0);
			ServerTests.Until(delegate { return netPeer._status != ClientStatus._tryChooseChar; });
			// Finished again in its day: refused, with no reply (the rank request after it shows it was read).
			net.SendMissionValue(daily._id, 3);
			net.SendMissionComplete(daily._id);
			net.SendReqMyRank();
			ServerTests.Until(delegate { return net._myRank1 == 1; });
			Assert.Equal(coin + daily._rewardClass1, net._coin);
			System.Threading.Thread.Sleep(4500);
			net.SendMissionComplete(daily._id);
			ServerTests.Until(delegate { return net._coin == coin + 2 * daily._rewardClass1; });
		}
	}

	[Fact]
	public void TheRankListBringsARowForEachCharacter()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			net.SendReqMyRank();
			net.SendReqRankList(1);
			ServerTests.Until(delegate { return net._reqRank1List == 2; });
			Assert.Equal(1, net._myRank1);
			Assert.Single(net._listRank1Data);
			Assert.Equal("Hero", net._listRank1Data[0]._charName);
		}
	}

	[Fact]
	public void ARunningSaleOpensItsEventWindow()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			// The login's key 21: the sales of the stand-in run; a level 1 character has the first.
			Assert.True(net.IsShopEvent(1));
			UIManagerGame._this.CreateWin_Event(null);
			Stage.Frames(3);
			Assert.True(UIManagerGame._this._winEvent1);
			Assert.NotNull(UIManagerGame._this._winEvent1.GetComponentInChildren<btn_event_buy>());
		}
	}

	[Fact]
	public void ACoinSpentAtAGameStartComesBackAfterItsPeriod()
	{
		// A minute of 200 ms: the coin's 10 minutes are 2 s.
		using (GameServerProcess server = new GameServerProcess(0, "--refill-minute-ms 200"))
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			Assert.Equal(6, net._coin);
			net.SendGameStartSolo(101, false);
			ServerTests.Until(delegate { return net._gameKey != 0; });
			Assert.Equal(5, net._coin);
			Assert.NotEqual(0, netPeer._curCoinTime);
			// The client's own timer, brought forward to now, asks for the refill (op 48): none before the period.
			int now = netPeer._curCoinTime = netPeer._sysTickCount;
			// (the answer unchanged, it asks again 2 s later)
			ServerTests.Until(delegate { return netPeer._curCoinTime > now + 1000; });
			Assert.Equal(5, net._coin);
			System.Threading.Thread.Sleep(2100);
			netPeer._curCoinTime = netPeer._sysTickCount;
			ServerTests.Until(delegate { return net._coin == 6; });
		}
	}
}
