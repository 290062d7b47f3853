using UnityEngine;
using Xunit;

public class UITests
{
	[Fact]
	public void FadeWinRunsItsFadeOutFuncOnceWhenTheFadeTimeHasPassedThenCloses()
	{
		Stage.Reset();
		Stage.UIScene();
		int calls = 0;
		// As scene_firstLoading.CreateWin_FadeOut: a fadeWin from its prefab, faded out at speed 6.
		fadeWin win = Stage.Prefab<fadeWin>("win/fadeWin");
		win.FadeOut(gu._colorBlack, 6f, UILayer.keepLayer, delegate { calls++; });
		// Two frames are too few for the fade to end, so the callback has not run yet and the
		// window is still there.
		Stage.Frames(2);
		Assert.Equal(0, calls);
		Assert.True(win != null);
		Stage.Frames(30);
		Assert.Equal(1, calls);
		Assert.True(win == null);
	}

	[Fact]
	public void AnElementMadeAgainWithOtherArgumentsGetsItsOwnTexture()
	{
		Stage.Reset();
		Stage.UIScene();
		// As zoneSelect_win and the room's header make "#zoneSelect_name" for their zones.
		TextEffectEleRT first = new TextEffectEleRT();
		first._text = "#zoneSelect_name";
		TextEffectEleRT second = new TextEffectEleRT();
		second._text = "#zoneSelect_name";
		RenderTexture forest = makeTextEffect.Make(SceneBase._base.gameObject, first, 1, "Forest");
		RenderTexture cave = makeTextEffect.Make(SceneBase._base.gameObject, second, 5, "Cave");
		Assert.NotNull(forest);
		Assert.NotSame(forest, cave);
	}

	static int PressContinue(bool releaseInside)
	{
		Stage.Reset();
		Stage.UIScene();
		reTry_win win = Stage.Prefab<reTry_win>("win/reTry_win");
		win._type = 1;
		reTry_btn_continue button = win.GetComponentInChildren<reTry_btn_continue>();
		Stage.Frames(10);
		Rect r = button._CurPS;
		// The rect's y runs down from the top, so Screen.height minus its centre gives the y-up
		// pixels that taps take.
		Vector2 inside = new Vector2(r.x + r.width / 2f, Screen.height - (r.y + r.height / 2f));
		Vector2 release = releaseInside ? inside : new Vector2(inside.x, Screen.height - 1f);
		int r1 = 0;
		// Runs after every frame; a release inside gives R1 on exactly one frame.
		System.Action count = delegate
		{
			if (button != null && button.GetBtnStat() == BtnStat.BtnStat_R1)
				r1++;
		};
		Stage.Drag(inside, release - inside, Vector2.zero, false, count);
		// More frames after the lift, so an R1 that comes late is still counted.
		for (int i = 0; i < 15; ++i)
		{
			EngineLoop.Step();
			count();
		}
		return r1;
	}

	[Fact]
	public void AButtonReleasedInsideItsRectReachesR1OnceAndOutsideNever()
	{
		Assert.Equal(1, PressContinue(true));
		Assert.Equal(0, PressContinue(false));
	}
}
