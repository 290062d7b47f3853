using UnityEngine;
using Xunit;

// The item jobs through netPeer against the stand-in game server, whose prices, sales and rewards come from the
// game's data (_gProto): a new character of class 1 gets the data's 11 starter items (_provide) and is chosen.
public class ItemTests
{
	static itemData Find(netPeer net, int protoId)
	{
		return net._listItemData.Find(delegate (itemData i) { return i._protoID == protoId; });
	}

	[Fact]
	public void AnEquipmentSentByOp43IsRestoredAtTheNextLogin()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			// The new character wears its starter weapon; the weapon slot is emptied, the ring slot takes it.
			long weapon = Find(net, 10101)._itemID;
			net.SendAvatarEquip(7, 0);
			net.SendAvatarEquip(6, weapon);
			int error;
			net.SendLogin(false, "tester@example.com", "pass1234", 0, false, out error);
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charList; });
			Assert.Equal(0L, net._listCharData[0]._avatar_equip[7]);
			Assert.Equal(weapon, net._listCharData[0]._avatar_equip[6]);
		}
	}

	[Fact]
	public void BuyingTakesTheDataPriceAndUsingGivesTheItemsValue()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			// 20401: a coin item of 5 cash that gives 3 coins.
			net.SendCreateItem(20401);
			ServerTests.Until(delegate { return Find(net, 20401) != null; });
			Assert.Equal(95, net._cash);
			short coins = net._coin;
			net.SendUseItem(Find(net, 20401)._itemID);
			ServerTests.Until(delegate { return Find(net, 20401) == null; });
			Assert.Equal(coins + 3, net._coin);
		}
	}

	[Fact]
	public void SellingPaysTheSalePriceAndAnEquippedItemIsRefused()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			// The starter weapon is worn; 11102 is bought (300 gold) and sells for 30 times the sell table's 0.1.
			net.SendDeleteItem(Find(net, 10101)._itemID);
			net.SendCreateItem(11102);
			ServerTests.Until(delegate { return Find(net, 11102) != null; });
			net.SendDeleteItem(Find(net, 11102)._itemID);
			ServerTests.Until(delegate { return Find(net, 11102) == null; });
			Assert.Equal(9703L, net._gold);
			Assert.NotNull(Find(net, 10101));
		}
	}

	[Fact]
	public void DisassemblingGivesTheMaterialsOfItsTable()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			itemData material = Find(net, 20101);
			net.SendCreateItem(11102);
			ServerTests.Until(delegate { return Find(net, 11102) != null; });
			net.SendDisasmItem(Find(net, 11102)._itemID, 0, 0, 0, 0);
			ServerTests.Until(delegate { return material._count == 2; });
		}
	}

	[Fact]
	public void AnItemDraggedOntoTheDisassembleButtonOpensItsWindowASecondDraggedOntoTheWindowJoinsItAndTheListScrolls()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = WorldMapTests.Lobby(server.Port);
			// The icons (UIRes), which the title loads before the login: the one read without them is read again.
			Stage.Bundle(SceneBase._base, "UIRes");
			// A second item to disassemble, bought in the store (an exp book).
			net.SendCreateItem(20403);
			ServerTests.Until(delegate { return UIManagerGame._this._messagePopup != null; });
			UIManagerGame._this._messagePopup.CloseWinImm();
			Find(net, 20101)._proto.FreeImage();
			Find(net, 20403)._proto.FreeImage();
			// The items tab: the starter material (20101) is a row whose icon is at its top left.
			UIManagerGame._this.CreateWin_GameInven(1);
			gameInven_slot_item row = null;
			ServerTests.Until(delegate
			{
				foreach (gameInven_slot_item r in Object.FindObjectsOfType<gameInven_slot_item>())
					if (r._item != null && r._item._protoID == 20101 && r._init && r.IsShow())
						row = r;
				return row != null;
			});
			// The disassemble button slides in with the tab.
			Stage.Frames(60);
			gameInven_win win = UIManagerGame._this._winGameInven;
			Vector2 target = new Vector2(win._disasmBtn._CurPS.center.x, Screen.height - win._disasmBtn._CurPS.center.y);
			// Each header of the list stands ahead of its section: the weapon header after the parts, before the weapons.
			System.Collections.Generic.List<itemData> avatars = gProto._this._avatarItem;
			int weapons = avatars.FindIndex(delegate (itemData i) { return i._protoID == 12101; });
			for (int k = 0; k < avatars.Count; ++k)
				if (avatars[k]._proto._itemType != itemType.titlebar)
					Assert.Equal(avatars[k]._proto._itemType == itemType.avatarWep, k > weapons);

			// An equipped item dragged from its equip slot onto the button is refused with a message.
			gameInven_btn_equip slot = System.Array.Find(Object.FindObjectsOfType<gameInven_btn_equip>(),
				delegate (gameInven_btn_equip e) { return e._equipItem != null && e.IsShow(); });
			// Its icon, which the title loads before the login, read again now that UIRes is here.
			slot._equipItem.FreeImage();
			slot._equipItem.LoadImage();
			Vector2 worn = new Vector2(slot._CurPS.center.x, Screen.height - slot._CurPS.center.y);
			Stage.Drag(worn, new Vector2(-60f, 0f), target - worn - new Vector2(-60f, 0f));
			ServerTests.Until(delegate { return UIManagerGame._this._messagePopup != null; });
			Assert.Null(UIManagerGame._this._winInvenDisasm);
			UIManagerGame._this._messagePopup.CloseWinImm();

			Vector2 icon = new Vector2(row._CurPS.x + 20f, Screen.height - row._CurPS.y - 20f);
			// Sideways first, so the list does not take it for a scroll; then onto the button.
			Stage.Drag(icon, new Vector2(-60f, 0f), target - icon - new Vector2(-60f, 0f));
			ServerTests.Until(delegate { return UIManagerGame._this._winInvenDisasm != null; });
			Stage.Frames(30);

			// A second row dragged onto the open window joins the first.
			gameInven_slot_item book = null;
			foreach (gameInven_slot_item r in Object.FindObjectsOfType<gameInven_slot_item>())
				if (r._item != null && r._item._protoID == 20403 && r.IsShow())
					book = r;
			gameInvenDisasm_win disasm = UIManagerGame._this._winInvenDisasm;
			icon = new Vector2(book._CurPS.x + 20f, Screen.height - book._CurPS.y - 20f);
			target = new Vector2(disasm._CurPS.center.x, Screen.height - disasm._CurPS.center.y);
			Stage.Drag(icon, new Vector2(-60f, 0f), target - icon - new Vector2(-60f, 0f));
			Assert.Equal(2, disasm._disasmItems.Count);

			// The list follows a finger moved up on it.
			Assert.Equal(0f, row._parent._SmoothPosSize.y);
			Rect list = row._parent._CurPS;
			Stage.Drag(new Vector2(list.center.x, Screen.height - list.center.y), new Vector2(0f, 60f), Vector2.zero, true);
			Assert.True(row._parent._SmoothPosSize.y < 0f);
			Input.SetTouches();
		}
	}

	[Fact]
	public void AnUpgradeChargesItsStepAndGivesItsStats()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			itemData weapon = Find(net, 10101);
			net.SendUpgradeItem(weapon._itemID, 2);
			ServerTests.Until(delegate { return net._gold == 9900; });
			net.SendUpgradeItem(weapon._itemID, 100);
			ServerTests.Until(delegate { return weapon._strengthen == 1; });
			Assert.Equal(5, weapon._exValue1);
		}
	}

	[Fact]
	public void ASkillLevelSpendsItsCostAndTooFewPointsAreRefused()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			itemData skill = Find(net, 30101);
			net.SendSkillLevel(skill._itemID, 1);
			ServerTests.Until(delegate { return skill._exValue1 == 1; });
			Assert.Equal(9900L, net._gold);
			// The second step asks a skill point, which a new character lacks.
			net.SendSkillLevel(skill._itemID, 1);
			// A purchase after it (1000 gold) shows its reply came.
			net.SendCreateItem(10102);
			ServerTests.Until(delegate { return Find(net, 10102) != null; });
			Assert.Equal(1, skill._exValue1);
			Assert.Equal(8900L, net._gold);
		}
	}

	[Fact]
	public void AnUnpaidInAppPurchaseGrantsNothing()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			int items = net._listItemData.Count;
			googleBilling.Init();
			// As gameStoreBuy_buy buys a paid item: step 1, and the screen locked until billing answers.
			net.SendItemStep(1, "gem001");
			googleBilling.InAppPayBtnStartRelease(0);
			Assert.True(BtnBase._lockWin);
			ServerTests.Until(delegate { return !BtnBase._lockWin; });
			Assert.Equal(100, net._cash);
			Assert.Equal(items, net._listItemData.Count);
		}
	}

	[Fact]
	public void AGachaBoxGivesADrawOfItsTableThatTheWindowShowsAndKeeps()
	{
		Stage.Reset();
		Stage.UIScene();
		Stage.Prefab<GameObject>("_gProto");
		Stage.Prefab<GameObject>("_gManagerGame");
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Hero(server.Port, true);
			net.SendCreateItem(20201);
			ServerTests.Until(delegate { return Find(net, 20201) != null; });
			net.SendUseItem(Find(net, 20201)._itemID);
			ServerTests.Until(delegate { return net._gachaRewardItem.Count == 1; });
			itemData drawn = net._gachaRewardItem[0];
			Assert.Contains(drawn._protoID, new[] { 10102, 11701, 20001 });
			// The window's 3D draw (sceneGacha) ends by showing the item; closing keeps it and resets the gacha.
			UIManagerGame._this.CreateWin_InvenGacha(Find(net, 20201), null);
			gacha_win win = UIManagerGame._this._winInvenGacha;
			for (int i = 0; i < 900 && (win._curItem._item == null || !win._curItem._Show); ++i)
				EngineLoop.Step();
			Assert.True(win._curItem._Show);
			Assert.Same(drawn, win._curItem._item);
			win.CloseWinFadeOut();
			Stage.Frames(120);
			Assert.Empty(net._gachaRewardItem);
			Assert.Contains(drawn, net._listItemData);
		}
	}
}
