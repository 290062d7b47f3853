/*
 * A side panel with four slot lists switched by tab buttons. It slides in from the right edge
 * while shrinking the main camera's viewport, and slides back out on close. Static fields remember
 * the last tab and each list's scroll offset between openings: CloseWin or ImmCloseWin stores
 * them, and FirstUpdate restores them. Press_Tab marks the chosen list shown, and the next Update
 * applies the activation changes. LateUpdate turns a drag that leaves the panel into an object
 * placement in the plant scene.
 */
using UnityEngine;

public class shopInven_win : WinBaseGUI
{
	public const float _loadingInterval = 0f;
	public const int _loadingCount = 5;
	public const int _hideTabLoadCount = 10;
	public static bool _deferredLoad;

	shopInven_btn_tab[] _tabs;

    public static int _prevTab;
    public static Vector2 _prevCStatScroll;
    public static Vector2 _prevInvenScroll;
    public static Vector2 _prevSkillScroll;
    public static Vector2 _prevStoreScroll;
    public shopInven_slot _slotCStat;
	public shopInven_slot _slotInven;
	public shopInven_slot _slotSkill;
	public shopInven_slot _slotStore;

	bool _firstUpdate;
	
	int _curTab;
	bool _changeTab;

    [System.NonSerialized]
    public Vector2 _dragPos;
    [System.NonSerialized]
    public Vector2 _dragCursorPos;
    [System.NonSerialized]
    public protoObjSNG _dragObj;
    [System.NonSerialized]
    public BtnBase _dragBtn;
    [System.NonSerialized]
    public int _dragDir = 0;
    [System.NonSerialized]
    public bool _hideGameUI = false;

    public float _speed = 2.0f;
    /// <summary>
    /// _slide is the panel's left edge as a fraction of screen width and also the camera viewport
    /// width. _prevSlide starts at -1, so the first moving frame always applies the position.
    /// </summary>
    float _slide = 1;
    float _prevSlide = -1;
    /// <summary>
    /// -1 while sliding in, 0 when open and idle, 1 while sliding out after CloseWin.
    /// </summary>
    int _setClose = -1;

	public static int _width = 400;

	void Awake()
	{
		// The initial rectangle is the open position at the right edge; Update overrides x from
		// _slide once the slide starts.
		_PosSize = new Rect( UIElement._screenW - _width, 0, _width, UIElement._screenH );

		SetWinDrawFunc(DrawWinItem);
	}

	void Start()
	{
		Init_WinBaseGUI(false, true);

        uim._this.ControlBtnHideVolumeDown(true, true);

        _tabs = GetComponentsInChildren<shopInven_btn_tab>();

		// Only the list for _curTab is shown; _curTab is still 0 here because FirstUpdate has not
		// run yet.
		_slotCStat._Show = _slotInven._Show = _slotSkill._Show = _slotStore._Show = false;
		if (_curTab == 0)
			_slotCStat._Show = true;
		else if (_curTab == 1)
			_slotInven._Show = true;
		else if (_curTab == 2)
			_slotSkill._Show = true;
		else if (_curTab == 3)
			_slotStore._Show = true;

		ScenePlant.SetCloseObjBtn();
    }

	void FirstUpdate()
	{
		BtnBase.AButtonSetLayerAndSort();

		_curTab = _prevTab;

		// Each list's smooth position and scroll are restored from the static values saved at the
		// last close.
		_slotCStat._SmoothPosSize.x = _slotCStat._SmoothScrollH = _prevCStatScroll.x;
		_slotCStat._SmoothPosSize.y = _slotCStat._SmoothScrollV = _prevCStatScroll.y;

		_slotInven._SmoothPosSize.x = _slotInven._SmoothScrollH = _prevInvenScroll.x;
		_slotInven._SmoothPosSize.y = _slotInven._SmoothScrollV = _prevInvenScroll.y;

		_slotSkill._SmoothPosSize.x = _slotSkill._SmoothScrollH = _prevSkillScroll.x;
		_slotSkill._SmoothPosSize.y = _slotSkill._SmoothScrollV = _prevSkillScroll.y;

		_slotStore._SmoothPosSize.x = _slotStore._SmoothScrollH = _prevStoreScroll.x;
		_slotStore._SmoothPosSize.y = _slotStore._SmoothScrollV = _prevStoreScroll.y;

		_slotCStat._Show = _slotInven._Show = _slotSkill._Show = _slotStore._Show = true;

		BtnBase.AButtonUpdate(false);
		_tabs[_curTab].Pressed();
		UpdateChild(false);
	}

	void Update()
	{
		// Nothing runs, the slide included, while deferred drawing is pending; FirstUpdate waits
		// for the first frame where the count is 0.
		if (_deferredDrawCount > 0)
			return;

		if (!_firstUpdate)
		{
			_firstUpdate = true;
			FirstUpdate();
		}
		else
		{
			_slotCStat.Update();
			_slotInven.Update();
			_slotSkill.Update();
			_slotStore.Update();
		}

		if (_setClose == -1)
		{
			// Slide-in lowers _slide by _speed per second of UI time until it reaches minR, then
			// marks the panel open.
			_slide -= gu._uiDeltaTime * _speed;
			float minR = (1.0f - (_width / UIElement._screenW));
			if (_slide < minR)
			{
				_slide = minR;
                _setClose = 0;
            }

			if (_slide != _prevSlide)
			{
				_prevSlide = _slide;
				_PosSize.x = UIElement._screenW * _slide;
				// The viewport width follows _slide, so the scene is drawn only in the area left
				// of the panel.
				Camera.main.rect = new Rect(0, 0, _slide, 1);
				PosUpdateChild();
			}
		}
		else if (_setClose == 1)
		{
			_slide += gu._uiDeltaTime * _speed;
			if (_slide > 1)
				_slide = 1;

			if (_slide != _prevSlide)
			{
				_prevSlide = _slide;
				_PosSize.x = UIElement._screenW * _slide;
				Camera.main.rect = new Rect(0, 0, _slide, 1);
				PosUpdateChild();

				// The clamp to 1 makes this exact comparison reachable, so _CloseWin runs when the
				// slide-out ends.
				if (_slide == 1)
					_CloseWin();
			}
		}

		// After the activation changes, every slot button in _child is reset to state O and its
		// show rectangle is refreshed.
		if (_changeTab)
		{
			_changeTab = false;
			_slotCStat.SetActiveRecursively(_slotCStat._Show);
			_slotInven.SetActiveRecursively(_slotInven._Show);
			_slotSkill.SetActiveRecursively(_slotSkill._Show);
			_slotStore.SetActiveRecursively(_slotStore._Show);
			BtnBase.AButtonSetLayerAndSort();
			PosUpdateChild();

			foreach (BtnBase c in _child)
			{
				if (c._btnType == btnType.gameInven_slot_btn)
				{
					c._BtnStat = BtnStat.BtnStat_O;
					((shopInven_slot_btn)c).SetShowPosSize(true);
				}
			}

			BtnBase.AButtonUpdate(false);
		}
	}

	void LateUpdate()
	{
		// A drag still held (state P2) whose cursor leaves the panel asks the plant scene to add
		// the dragged object. On success the panel closes, and in either case the drag is dropped.
		if (_dragBtn != null && _dragBtn._BtnStat == BtnStat.BtnStat_P2)
		{
			bool inside = IsInside(HitType.HitType_YInv, _dragCursorPos.x, _dragCursorPos.y, false);
			if (!inside)
			{
				if (ScenePlant._plant.AddObj_Drag(_dragObj._protoID))
                {
                    CloseWin();
                }

				_dragObj = null;
				_dragBtn = null;
				_dragDir = 0;
            }
		}
	}

	/// <summary>
	/// Starts the slide-out and saves the tab. A list's scroll is kept only when
	/// IsDeferredModeSmallcount is true for it; otherwise it resets to zero for the next opening.
	/// </summary>
	public override void CloseWin()
	{
		_setClose = 1;
		_prevTab = _curTab;
		if (!_slotCStat.IsDeferredModeSmallcount())
		{
			_prevCStatScroll = Vector2.zero;
		}
		else
		{
			_prevCStatScroll.x = _slotCStat._SmoothPosSize.x;
			_prevCStatScroll.y = _slotCStat._SmoothPosSize.y;
		}
		if (!_slotInven.IsDeferredModeSmallcount())
		{
			_prevInvenScroll = Vector2.zero;
		}
		else
		{
			_prevInvenScroll.x = _slotInven._SmoothPosSize.x;
			_prevInvenScroll.y = _slotInven._SmoothPosSize.y;
		}
		if (!_slotSkill.IsDeferredModeSmallcount())
		{
			_prevSkillScroll = Vector2.zero;
		}
		else
		{
			_prevSkillScroll.x = _slotSkill._SmoothPosSize.x;
			_prevSkillScroll.y = _slotSkill._SmoothPosSize.y;
		}
		if (!_slotStore.IsDeferredModeSmallcount())
		{
			_prevStoreScroll = Vector2.zero;
		}
		else
		{
			_prevStoreScroll.x = _slotStore._SmoothPosSize.x;
			_prevStoreScroll.y = _slotStore._SmoothPosSize.y;
        }

        uim._this.ControlBtnShowVolumeUp(false, true);
    }

	/// <summary>
	/// Closes without animation: saves every scroll unconditionally, restores the full-screen
	/// viewport and moves the panel to the right edge before _CloseWin.
	/// </summary>
	public void ImmCloseWin()
	{
		_prevTab = _curTab;

		_prevCStatScroll.x = _slotCStat._SmoothPosSize.x;
		_prevCStatScroll.y = _slotCStat._SmoothPosSize.y;

		_prevInvenScroll.x = _slotInven._SmoothPosSize.x;
		_prevInvenScroll.y = _slotInven._SmoothPosSize.y;

		_prevSkillScroll.x = _slotSkill._SmoothPosSize.x;
		_prevSkillScroll.y = _slotSkill._SmoothPosSize.y;

		_prevStoreScroll.x = _slotStore._SmoothPosSize.x;
		_prevStoreScroll.y = _slotStore._SmoothPosSize.y;

		_PosSize.x = UIElement._screenW;
		Camera.main.rect = new Rect(0, 0, 1, 1);
		PosUpdateChild();
		
		_CloseWin();
	}

	public void Press_Tab(shopInven_btn_tab press)
	{
		foreach (shopInven_btn_tab b in _tabs)
		{
			if (b != press)
			{
				b.SetCoStat(BtnStat.BtnStat_N);
				b.ButtonUpdate(true);
			}
		}

		// tabIndex stays -1 if press is not one of _tabs, and then none of the four lists is
		// marked shown.
		int tabIndex = -1;
		for (int i = 0, count = _tabs.Length; i < count; i++)
		{
			if (_tabs[i] == press)
			{
				tabIndex = i;
				break;
			}
		}

		_curTab = tabIndex;
		_slotCStat.StopHide();
		_slotInven.StopHide();
		_slotSkill.StopHide();
		_slotStore.StopHide();

		if (_curTab == 0)
		{
			_slotCStat._Show = true;
			_slotCStat.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 1)
		{
			_slotInven._Show = true;
			_slotInven.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 2)
		{
			_slotSkill._Show = true;
			_slotSkill.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 3)
		{
			_slotStore._Show = true;
            _slotStore.GetComponent<ScrollBarBase>().ShowScrollBar();
        }

		_changeTab = true;
	}
	
	void DrawWinItem(bool Draw)
	{
		if (!Draw)
			return;

		if (_dragObj != null)
		{
			gu.ps_ = _dragObj._dragRect;// 원본 크기 그대로..
			gu.ps_.x = _dragPos.x;
			gu.ps_.y = _dragPos.y;
			// _imgRect picks the sprite area within _defTex, and the image is drawn with alpha
			// blending.
			GUI.DrawTextureWithTexCoords(gu.ps_, _dragObj._defTex, _dragObj._imgRect, true);
		}
	}
}
