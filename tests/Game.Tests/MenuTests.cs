/*
 * Tests the game menu by opening it the way the Back key does, tapping one of its entries by name
 * and checking what that entry opens or changes. Setup gives the UI-only tests a fresh stage with
 * the UI scene and the proto and manager prefabs. The coupon test skips Setup; it connects and
 * creates an account first, then reads each server answer from the message popup. The Back-key
 * test relies on the order the windows were opened in.
 */
using UnityEngine;
using Xunit;

// The game menu (gamemenu_win) and what its entries open: options, coupon, quit.
public class MenuTests
{
	static void Setup()
	{
		Stage.Reset();
		Stage.UIScene();
		Stage.Prefab<GameObject>("_gProto");
		Stage.Prefab<GameObject>("_gManagerGame");
	}

	// The game menu opened as the Back key opens it, and one of its entries tapped.
	static void TapMenuEntry(string name)
	{
		UIManagerGame._this.CreateWin_GameMenu();
		Stage.Frames(30);
		// If no entry has the given name, nothing is tapped, and the method still waits its frames
		// before returning.
		foreach (gamemenu_slot_item item in UIManagerGame._this._winGameMenu.GetComponentsInChildren<gamemenu_slot_item>())
		{
			if (item.name == name)
				Stage.Tap(item);
		}
		Stage.Frames(20);
	}

	[Fact]
	public void TheDPadSliderMovedIsInTheSavedDataOnceTheOptionsClose()
	{
		Setup();
		SaveData._isOk = false;
		SaveData._dPad = 32;
		TapMenuEntry("gamemenu_option");
		option_win win = UIManagerGame._this._winOption;
		// With _dPad at 32 the slider shows step 2, and step 4 is saved as 64, so each step is
		// worth 16.
		Assert.Equal(2, win._qSet2);
		// The slider's right end: the last of its 5 steps.
		Rect r = win._dpad._CurPS;
		// The rect's y counts from the top of the screen and the tap's y from the bottom, so the
		// tap lands at Screen.height - y - height/2, the row's middle.
		Stage.Tap(new Vector2(r.x + r.width - 2f, Screen.height - r.y - r.height / 2f));
		Stage.Frames(3);
		Assert.Equal(4, win._qSet2);

		// Back closes the options; the next start reads the device's save data afresh.
		Assert.True(UIManagerGame._this.CloseWin(true));
		SaveData._isOk = false;
		SaveData._dPad = 0;
		Assert.True(SaveData.Load());
		Assert.Equal((byte)64, SaveData._dPad);
	}

	static string CouponAnswer(string code)
	{
		TapMenuEntry("gamemenu_coupon");
		coupon_win win = UIManagerGame._this._winCoupon;
		win._coupon._text = code;
		Stage.Tap(win.GetComponentInChildren<coupon_btn_ok>());
		ServerTests.Until(delegate { return UIManagerGame._this._winCoupon == null && UIManagerGame._this._messagePopup != null; });
		string text = UIManagerGame._this._messagePopup._msgRT._text;
		UIManagerGame._this._messagePopup.CloseWinImm();
		Stage.Frames(2);
		// Cleared so that every CouponAnswer call starts with no locked button.
		BtnBase._lockButton = null;
		return text;
	}

	[Fact]
	public void TheServerAnswersACouponCodeByWhatItIsAndAValidOneGivesItsItems()
	{
		using (GameServerProcess server = new GameServerProcess())
		{
			netPeer net = ServerTests.Connect(server.Port);
			int error;
			net._accountID = "tester@example.com";
			net._accountPW = "pass1234";
			Assert.True(net.SendCreateAccount("tester@example.com", "pass1234", false, out error));
			ServerTests.Until(delegate { return netPeer._status == ClientStatus._charCreate || netPeer._status == ClientStatus._charList; });

			// The first use of a valid code gives three of proto 20001; the same code again gets a
			// different answer, and so does an unknown code.
			Assert.Equal("@coupon_msg_5", CouponAnswer("11111"));
			ServerTests.Until(delegate { return net._listItemData.Count == 1; });
			Assert.Equal(20001, net._listItemData[0]._protoID);
			Assert.Equal(3, net._listItemData[0]._count);
			Assert.Equal("@coupon_msg_2", CouponAnswer("11111"));
			Assert.Equal("@coupon_msg_1", CouponAnswer("12345"));
		}
	}

	[Fact]
	public void TheMenusQuitEndsTheApplication()
	{
		Setup();
		TapMenuEntry("gamemenu_quit");
		Stage.Frames(30);
		Assert.True(EngineLoop.quitRequested);
	}

	[Fact]
	public void TheBackKeyClosesAPopupThenAWindowAndThenOpensTheGameMenu()
	{
		Setup();
		UIManagerGame._this.CreateWin_GameHelp();
		UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_review", false);
		Stage.Frames(30);
		// Each Escape closes only the window on top: first the popup opened last, then the help
		// window.
		Stage.Key(KeyCode.Escape);
		Assert.True(UIManagerGame._this._messagePopup == null);
		Assert.True(UIManagerGame._this._winGameHelp != null);
		Stage.Key(KeyCode.Escape);
		Assert.True(UIManagerGame._this._winGameHelp == null);
		Assert.True(UIManagerGame._this._winGameMenu == null);
		Stage.Key(KeyCode.Escape);
		Assert.True(UIManagerGame._this._winGameMenu != null);
	}
}
