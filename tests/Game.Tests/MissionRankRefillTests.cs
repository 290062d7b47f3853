using Xunit;

// Missions, ranks, the sales and refills through netPeer against the stand-in game server, with a chosen character.
public class MissionRankRefillTests
{
	[Fact]
	public void AFinishedMissionPaysItsRewardFromTheDataAndOneNotFinishedIsRefused()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			long gold = net._gold;
			int cash = net._cash;
			// 1001 wants level 5 (gold); 2042, the review mission, is the server's to give, ready to claim (cash).
			protoMission level5 = gProto._this.GetProtoMission(1001);
			protoMission review = gProto._this.GetProtoMission(2042);
			Assert.True(net.SendMissionComplete(level5._id));
			Assert.True(net.SendMissionComplete(review._id));
			ServerTests.Until(delegate { return net._cash == cash + review._rewardClass1; });
			Assert.Equal(gold, net._gold);
			Assert.True(net.GetCurCharData().IsMissionComplete(review._id));
			Assert.False(net.GetCurCharData().IsMissionComplete(level5._id));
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
