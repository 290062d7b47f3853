/// <summary>
/// Skill button in the game inventory. A release, while the parent does not hold the lock, marks
/// the button pressed, shortens the skill-point new-icon timer, and starts a black fade through
/// CreateSkillWin. The fade's callback, ExecuteItemSkill, hides the inventory, releases its locked
/// slot and closes the disassembly window, then arms a frame counter. Update holds the fade open
/// until the counter reaches 10, then closes the fade and opens the skill window for _item.
/// DrawItem draws a countdown new-icon while gameInven_win._showSkillPointNewIcon lies in the
/// future.
/// </summary>
public class btn_skill : BtnLobbyBaseAnimFlash
{
	public float _speed = 1f;

	public float _newIconAX, _newIconAY;

	bool _pressed;
	int _waitInc;

	fadeWin _fadeOutWin;
	itemData _item;

	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	public void CreateSkillWin(itemData item)
	{
		_item = item;
		_fadeOutWin = UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteItemSkill, 6f);
	}

	void Start()
	{
		_msgButton.Init(this);
		Init_BtnLobbyBaseAnim();
		// Position and new-icon offsets are scaled only when SetCurUIScale returns true.
		if (SetCurUIScale())
		{
			_PosSize.x = _PosSize.x * _CurUIScale;
			_PosSize.y = _PosSize.y * _CurUIScale;
			_newIconAX = GetUIScale(_newIconAX);
			_newIconAY = GetUIScale(_newIconAY);
		}
		// The inherited flash effect is turned off for this button.
		_effEnable = false;
		SetDrawFunc(DrawItem);
	}

	void ExecuteItemSkill()
	{
		if(UIManagerGame._this._winGameInven != null)
		{
			UIManagerGame._this._winGameInven._sceneInven.Hide(true);
			UIManagerGame._this._winGameInven._Show = false;

			if (UIManagerGame._this._winGameInven._lockBtn != null)
			{
				((gameInven_slot_btn)UIManagerGame._this._winGameInven._lockBtn).PressRelease();
			}

			if(UIManagerGame._this._winInvenDisasm != null)
			{
				UIManagerGame._this._winInvenDisasm.CloseWinImm();
			}
		}

		// The counter starts at 1, and Update increments it once per frame, so the skill window
		// opens on the ninth Update. Until then, _setClose = 0 keeps the fade window open.
		_waitInc = 1;
		_fadeOutWin._setClose = 0;
		// Clearing _pressed stops the button from drawing pressed.
		_pressed = false;

		PressRelease();
	}

	void Update()
	{
		if(_waitInc > 0)
		{
			_waitInc++;
			_fadeOutWin._setClose = 0;

			if(_waitInc == 10)
			{
				_waitInc = 0;
				_fadeOutWin._setClose = 1;
				_fadeOutWin = null;
				UIManagerGame._this.CreateWin_Skill(_item);
			}
		}
	}

	void LateUpdate()
	{
		base.LateUpdate();

		if (_msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
		}

		if (IsShow() == false) return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (_BtnStat == BtnStat.BtnStat_P1)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}

		// The lock is compared against the parent, so a parent window holding it blocks this
		// release.
		if (BtnBase._lockButton != _Parent && _BtnStat == BtnStat.BtnStat_R1)
		{
			// 스킬메뉴 우측 스킬포인트 화살표 제거(스킬 UI 오픈 시/읽음 처리)
			if (gameInven_win._showSkillPointNewIcon > gu._uiTime + 0.5f)
			{
				gameInven_win._showSkillPointNewIcon = gu._uiTime + 0.5f;
			}

			_pressed = true;
			CreateSkillWin(null);

			UIManagerGame._this.DestroyWin_InvenDisasm();
		}


		SetDrawBtnStat(BtnBase._lockButton == _Parent || _pressed ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}

	public void DrawItem(bool Draw)
	{
		if (Draw == false) return;

		if (gameInven_win._showSkillPointNewIcon != 0f)
		{
			// float.MaxValue is replaced on first draw with a 43200 s (12 h) countdown from the
			// current UI time.
			if (gameInven_win._showSkillPointNewIcon == float.MaxValue)
			{
				gameInven_win._showSkillPointNewIcon = gu._uiTime + 43200f;
			}

			float adv = gameInven_win._showSkillPointNewIcon - gu._uiTime;

			if (adv > 0f)
			{
				UIManagerGame._this.DrawNewIcon(false, gu.ps_.x + _newIconAX, gu.ps_.y + _newIconAY, adv, _CurColor * _curColor, _UsingViewport);
			}
			else
			{
				// Once expired, the timer is reset to 0 so later draws skip the icon.
				gameInven_win._showSkillPointNewIcon = 0f;
			}
		}
	}
}
