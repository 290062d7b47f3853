using UnityEngine;
using System;

/// <summary>
/// Mission window: the missions in progress in tab 0 and the completed ones in tab 1, each in its
/// own mission_slot. The rows (mission_slot_item) and their reward buttons (mission_slot_btn) take
/// their layout, textures, colours and completion effect from this window.
/// </summary>
public class mission_win : WinBaseGUI
{
	#region	// static variable
	/// <summary>
	/// When false, each list loads all its missions in one go and mission_slot.Update adds no more.
	/// </summary>
	public static bool _deferredLoad = false;

	/// <summary>
	/// "New" badge of the lobby mission button: float.MaxValue marks a mission that became
	/// claimable while the window was closed; Awake clears it.
	/// </summary>
	public static float _showMissionNewIcon;

	/// <summary>
	/// "New" badge of each tab (by mission_btn_tab._idx: 0 progress, 1 complete), timed by the tab.
	/// </summary>
	public static float[] _showNewIcon = new float[2];

	/// <summary>
	/// Static so the tab and both scroll offsets survive from CloseWin to the next window's
	/// FirstUpdate.
	/// </summary>
	public static int _prevTab;
	public static Vector2 _prevProgress;
	public static Vector2 _prevComplete;
	#endregion

	[NonSerialized]
	public mission_btn_tab[] _tabs;

	public mission_slot _progress;		// tab 0 : gProto._progressMission
	public mission_slot _complete;		// tab 1 : gProto._completeMission

	// row heights : a claimable mission (_isComplete -1) gets the taller row
	public float _solidH;
	public float _solidH2;

	// row layout : the first value of each pair is for a normal row, the second (…2) for a
	// claimable one; the icon scales are ratios and are multiplied by the UI scale by the rows
	public float _iconScale;
	public float _iconScale2;
	public float _iconAX;
	public float _iconAY;
	public float _iconAX2;
	public float _iconAY2;
	public float _iconTX;				// icon value text, claimable row
	public float _iconTY;
	public float _iconTX1;				// icon value text, normal row
	public float _iconTY1;
	public float _itemBGOuter;
	public float _itemBGOuter2;

	public float _x1;					// name
	public float _x2;					// description
	public float _x3;					// progress bar left
	public float _x3r;					// progress bar right margin
	public float _x5;					// progress number
	public float _x6;					// daily mission time
	public float _y1;					// claimable row
	public float _y2;
	public float _y3;
	public float _y5;
	public float _y6;
	public float _y11;					// normal row
	public float _y12;
	public float _y13;
	public float _y15;
	public float _y16;

	public int _fontSize_1;				// claimable row : name, description
	public int _fontSize_2;
	public int _fontSize_11;			// normal row : name, description
	public int _fontSize_12;

	public Color _textC1;				// name
	public Color _textC2;				// description
	public Color _textC3;				// daily mission name
	public Color _textC4;				// daily mission description

	public Texture _solidBG;
	public Texture _iconBG;
	public Texture _completeEffBG;
	public Texture _texLightMap2;		// light map of the claimable and the already claimed rows

	public bundleEleName _solidBGName;
	public bundleEleName _iconBGName;
	public bundleEleName _completeEffBGName;
	public bundleEleName _texLightMap2Name;

	public effectIconBG _effectComplete;	// glow behind the icon of a completed mission

	public TextEffectEleRT _msgComplete;	// label of the reward button of a completed mission
	public TextEffectEleRT _msgReward;		// label of the reward button of a mission in progress

	private bool	_firstUpdate;
	[NonSerialized]
	public int		_curTab;
	private bool	_changeTab;
	private Color	_saveColor;
	private bool	_wasCreated;

	/// <summary>
	/// A mission that has just become claimable sits in the progress list, so that tab gets its
	/// badge; the lobby button gets one too while the window is closed.
	/// </summary>
	public static void ShowNewIconOnTab(missionData item)
	{
		if (item._proto == null) return;

		_showNewIcon[0] = float.MaxValue;

		// Without the window, the lobby button shows it until the window is opened.
		if (UIManagerGame._this._winMission == null)
		{
			_showMissionNewIcon = float.MaxValue;
		}
	}

	private void DestroyRT()
	{
		_msgComplete.Destroy();
		_msgReward.Destroy();
	}

	public override bool Close(bool sort)
	{
		DestroyRT();
		return base.Close(sort);
	}

	void Awake()
	{
		// Textures are reloaded from the bundle when the window is bundle-loaded or the inspector
		// left them empty, and only when the bundle name is valid.
		if (_isBundleLoad || _solidBG == null) if (_solidBGName != null && _solidBGName.IsValid()) _solidBG = wwwManager.Load(_solidBGName.GetBundle(_defBundle), _solidBGName._name, wwwLoadType.Texture) as Texture;
		if (_isBundleLoad || _iconBG == null) if (_iconBGName != null && _iconBGName.IsValid()) _iconBG = wwwManager.Load(_iconBGName.GetBundle(_defBundle), _iconBGName._name, wwwLoadType.Texture) as Texture;
		if (_isBundleLoad || _completeEffBG == null) if (_completeEffBGName != null && _completeEffBGName.IsValid()) _completeEffBG = wwwManager.Load(_completeEffBGName.GetBundle(_defBundle), _completeEffBGName._name, wwwLoadType.Texture) as Texture;
		if (_isBundleLoad || _texLightMap2 == null) if (_texLightMap2Name != null && _texLightMap2Name.IsValid()) _texLightMap2 = wwwManager.Load(_texLightMap2Name.GetBundle(_defBundle), _texLightMap2Name._name, wwwLoadType.Texture) as Texture;

		_effectComplete.LoadImage(_isBundleLoad, _defBundle);

		// The window always covers the whole screen, whatever its serialized position.
		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH;

		// Layout values are authored at the reference scale and converted once here. The icon
		// scales stay ratios: the rows multiply them by the UI scale.
		if (SetCurUIScale())
		{
			_solidH = GetUIScale(_solidH);
			_solidH2 = GetUIScale(_solidH2);

			_iconAX = GetUIScale(_iconAX);
			_iconAY = GetUIScale(_iconAY);
			_iconAX2 = GetUIScale(_iconAX2);
			_iconAY2 = GetUIScale(_iconAY2);
			_iconTX = GetUIScale(_iconTX);
			_iconTY = GetUIScale(_iconTY);
			_iconTX1 = GetUIScale(_iconTX1);
			_iconTY1 = GetUIScale(_iconTY1);
			_itemBGOuter = GetUIScale(_itemBGOuter);
			_itemBGOuter2 = GetUIScale(_itemBGOuter2);

			_x1 = GetUIScale(_x1);
			_x2 = GetUIScale(_x2);
			_x3 = GetUIScale(_x3);
			_x3r = GetUIScale(_x3r);
			_x5 = GetUIScale(_x5);
			_x6 = GetUIScale(_x6);
			_y1 = GetUIScale(_y1);
			_y2 = GetUIScale(_y2);
			_y3 = GetUIScale(_y3);
			_y5 = GetUIScale(_y5);
			_y6 = GetUIScale(_y6);
			_y11 = GetUIScale(_y11);
			_y12 = GetUIScale(_y12);
			_y13 = GetUIScale(_y13);
			_y15 = GetUIScale(_y15);
			_y16 = GetUIScale(_y16);

			_fontSize_1 = GetUIScale(_fontSize_1);
			_fontSize_2 = GetUIScale(_fontSize_2);
			_fontSize_11 = GetUIScale(_fontSize_11);
			_fontSize_12 = GetUIScale(_fontSize_12);
		}

		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 2.2f);

		// The window is open now, so the lobby button has nothing new to point at.
		_showMissionNewIcon = 0f;
	}

	void Start()
	{
		Init_WinBaseGUI(false, true);

		uim._this.ControlBtnHideVolumeDown(true, true);

		if (scene_lobby._this != null) scene_lobby._this.SetShow(false);
		if (ScenePlant._plant != null) ScenePlant._plant.SetShow(false);

		_tabs = GetComponentsInChildren<mission_btn_tab>();

		_saveColor = Camera.main.backgroundColor;
		Camera.main.backgroundColor = UIManagerGame._this._bgColorMission;

		// Only the list of the current tab is visible at start.
		_progress._Show = _complete._Show = false;
		if (_curTab == 0) _progress._Show = true;
		else if (_curTab == 1) _complete._Show = true;
	}

	/// <summary>
	/// Runs once on the first update frame after deferred drawing has finished, so all child
	/// buttons already exist.
	/// </summary>
	void FirstUpdate()
	{
		// The result screen is hidden while the window is open.
		if (UIManagerGame._this._winGameResult != null) UIManagerGame._this._winGameResult.SetShow(false);

		BtnBase.AButtonSetLayerAndSort();

		_curTab = _prevTab;
		_progress._SmoothPosSize.x = _progress._SmoothScrollH = _prevProgress.x;	// back to the saved scroll
		_progress._SmoothPosSize.y = _progress._SmoothScrollV = _prevProgress.y;
		_complete._SmoothPosSize.x = _complete._SmoothScrollH = _prevComplete.x;
		_complete._SmoothPosSize.y = _complete._SmoothScrollV = _prevComplete.y;

		// Both lists are shown for the first update so that both are sorted and laid out; the tab
		// press then hides the one not chosen.
		_progress._Show = _complete._Show = true;

		BtnBase.AButtonUpdate(false);
		_tabs[_curTab].Pressed(false);

		UpdateChild(false);	// enable state, focus and widths of the children
	}

	void Update()
	{
		// The reward button labels are rendered once, and again after a device reset.
		if (!_wasCreated || uim._resetDependentDevice)
		{
			_wasCreated = true;
			DestroyRT();
			makeTextEffect.Make(gameObject, _msgComplete);
			makeTextEffect.Make(gameObject, _msgReward);
		}

		if (_deferredDrawCount > 0) return;

		// The popup of a mission's reward was closed (missionData.RewardOk): the lists are made again, so
		// the mission moves to the complete tab.
		if (missionData._rewardUICorrect)
		{
			missionData._rewardUICorrect = false;
			gProto._this.DeleteMissionListAll();
			missionData.ReloadAll(netPeer._this.GetCurCharData(), netPeer._this._listMissionData);
			for (int i = 0, iMax = netPeer._this._listMissionData.Count; i < iMax; i++)
				gProto._this.AddMissionList(netPeer._this._listMissionData[i], i == iMax - 1 ? 1 : 0);
		}

		if (_firstUpdate == false)
		{
			_firstUpdate = true;
			FirstUpdate();
		}
		else
		{
			// The window drives the slot updates itself, from the second frame on.
			_progress.Update();
			_complete.Update();
		}

		if (_IsStClose == false && _deferredDrawCount == 0 && UIManagerGame._this._winGameHelp)
		{
			UIManagerGame._this._winGameHelp._hideGameUI = true;
			UIManagerGame._this._winGameHelp.ImmCloseWin();
		}

		// The tab change takes effect on the update after Press_Tab has set the visible list.
		if (_changeTab)
		{
			_changeTab = false;

			_progress.SetActiveRecursively(_progress._Show);		// the list of the other tab is turned off
			_complete.SetActiveRecursively(_complete._Show);
			BtnBase.AButtonSetLayerAndSort();						// buttons sorted again for the new tab
			PosUpdateChild();

			foreach (BtnBase child in _child)
			{
				if (child._btnType == btnType.mission_slot_btn)
				{
					mission_slot_btn b = child as mission_slot_btn;
					b.PressRelease();
					b._BtnStat = BtnStat.BtnStat_O;
					b.SetShowPosSize(true);
				}
			}
			BtnBase.AButtonUpdate(false);
		}
	}

	/// <summary>
	/// Restores the camera colour that Start replaced.
	/// </summary>
	public override void CloseWinImm()
	{
		Camera.main.backgroundColor = _saveColor;
		base.CloseWinImm();
	}

	public override void CloseWin()
	{
		_CloseWin();

		_prevTab = _curTab;

		// The scroll position is kept for the next opening only while the list is in small-count
		// deferred mode; in every other case the next opening starts at the top.
		if (_progress.IsDeferredModeSmallcount())
		{
			_prevProgress.x = _progress._SmoothPosSize.x;
			_prevProgress.y = _progress._SmoothPosSize.y;
		}
		else _prevProgress = Vector2.zero;

		if (_complete.IsDeferredModeSmallcount())
		{
			_prevComplete.x = _complete._SmoothPosSize.x;
			_prevComplete.y = _complete._SmoothPosSize.y;
		}
		else _prevComplete = Vector2.zero;

		// Lobby views and volume controls come back only when no inventory window is open under it.
		if (UIManagerGame._this._winGameInven == null)
		{
			if (scene_lobby._this != null) scene_lobby._this.SetShow(true);
			if (ScenePlant._plant != null) ScenePlant._plant.SetShow(true);

			if (UIManagerGame._this._winGameResult != null) { UIManagerGame._this._winGameResult.SetShow(true); uim._this.VolumeUp(true); }
			else uim._this.ControlBtnShowVolumeUp(true, true);
		}

		// Releases the mission textures loaded for this window now that it is closing.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	void FadeOutEnd()
	{
		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);
	}

	/// <summary>
	/// Fades to black, closes the window under the fade and fades back in.
	/// </summary>
	public void CloseWinFadeOut()
	{
		UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, new fadeWin.FadeOutFunc(FadeOutEnd), 6f);
	}

	public void Press_Tab(mission_btn_tab press)
	{
		foreach (mission_btn_tab tab in _tabs)
		{
			if (tab != press)
			{
				tab.SetCoStat(BtnStat.BtnStat_N);
				tab.ButtonUpdate(true);
			}
		}

		// Stays -1 if the pressed tab is not one of this window's own tabs.
		int tabI = -1;
		for (int i = 0, j = _tabs.Length; i < j; ++i)
		{
			if (_tabs[i] == press)
			{
				tabI = i;
				break;
			}
		}
		_curTab = tabI;

		_progress.StopHide();
		_complete.StopHide();

		if (_curTab == 0)
		{
			_progress._Show = true;
			_progress.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 1)
		{
			_complete._Show = true;
			_complete.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		_changeTab = true;
	}

	/// <summary>
	/// Called by the first tab after it has drawn the top and bottom frames. The lists draw their
	/// rows themselves, and the mission window shows no total of its own in the frames.
	/// </summary>
	public void DrawWinItem(bool Draw)
	{
		if (Draw == false) return;
	}
}
