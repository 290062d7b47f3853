/*
 * A skill button that slides vertically and flashes the first time it is shown. On release it
 * fades the screen to black and then opens the skill window. CreateSkillWin stores the item and
 * caller and starts a fade whose callback, ExecuteItemSkill, hides the inventory and disassembly
 * windows. Update then holds the fade open for a few frames through _waitInc, closes it and calls
 * CreateWin_Skill. DrawItem draws a timed new-icon badge from the shared
 * gameInven_win._showSkillPointNewIcon.
 */
using UnityEngine;

public class gameInven_btn_skill : BtnBasePressAnimFlash
{
	public float _speed = 1;

	bool _dir = true;
	bool _pressed;
	int _waitInc;

	public float _newIconAX;
	public float _newIconAY;

	fadeWin _fadeOutWin;
	float _orgY;
	float _advTime;
	float _r;
	bool _onceFlash;
	float _orgStTime;
	float _orgSpeed;
	
	// 버튼 눌려서 스킬 보려고 할때
	itemData _item;
	/// <summary>
	/// Slot button that asked for the skill window. Its _pressed is cleared once the inventory is
	/// hidden.
	/// </summary>
	gameInven_slot_btn _call;

	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	public void CreateSkillWin(itemData item, gameInven_slot_btn btn)
	{
		_item = item;
		_call = btn;
		_fadeOutWin = UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteItemSkill, 6);
	}

	public void SetShow(bool show, bool pressed)
	{
		if(!pressed && _dir == show)
			return;

		if(!_dir && !show)
			return;
		
		_dir = show;
		// Pressed restarts the slide from 0; otherwise it jumps straight to the end state.
		_advTime = pressed ? 0 : 1;

		// _onceFlash limits the automatic flash to the first show.
		if(show && !_onceFlash)
		{
			_onceFlash = true;
			Flash(false);
		}
	}

	public void Flash(bool imm)
	{
		// An immediate flash restarts the effect at time 0 and speed 1.6. Otherwise it restores
		// the start time and speed captured in Start.
		if(imm)
		{
			_stTime = 0;
			_effMtrl._speed = 1.6f;
		}
		else
		{ 
			_stTime = _orgStTime;
			_effMtrl._speed = _orgSpeed;
		}

		_effEnable = true;
		_effMtrl.Rewind(_stTime);
	}

						// Use this for initialization
	void Start()
	{
		_msgButton.Init(this);

		Init_BtnBasePressAnim();
		// _PosSize.x is a fraction of the width left of the split. For example, 0.5 with screen
		// 1280 and split 400 gives 440.
		_PosSize.x = (UIElement._screenW - ((gameInven_win)_Parent)._splitW) * _PosSize.x;
		_orgY = _PosSize.y;
		
		if(SetCurUIScale())
		{
			_newIconAX = GetUIScale(_newIconAX);
			_newIconAY = GetUIScale(_newIconAY);
		}
		
		_effEnable = false;
		_orgStTime = _stTime;
		_orgSpeed = _effMtrl._speed;

		SetDrawFunc(DrawItem);
	}

	void ExecuteItemSkill()
	{
		//Win_Disasm와 게임준비화면의 인벤토리창을 닫고 스킬창을 띄운다.
		if (UIManagerGame._this._winGameInven != null)
		{
			UIManagerGame._this._winGameInven._sceneInven.Hide();
			UIManagerGame._this._winGameInven._Show = false;

			if (UIManagerGame._this._winGameInven._lockBtn != null)
				((gameInven_slot_btn)UIManagerGame._this._winGameInven._lockBtn).PressRelease();

			if (UIManagerGame._this._winInvenDisasm != null)
				UIManagerGame._this._winInvenDisasm.CloseWinImm();
			if (_call != null)
				_call._pressed = false;
		}

		// _waitInc 1 starts the frame counter in Update, and _setClose 0 keeps the fade from
		// closing.
		_waitInc = 1;
		_fadeOutWin._setClose = 0;
		_pressed = false;
		PressRelease();
	}
	
						// Update is called once per frame
	void Update()
	{
		if(_waitInc > 0)
		{
			_waitInc++;
			_fadeOutWin._setClose = 0;
			// The counter goes from 1 to 10, so the fade closes and the skill window opens on the
			// ninth Update after the callback, using the stored _item.
			if(_waitInc == 10)
			{
				_waitInc = 0;
				_fadeOutWin._setClose = 1;
				_fadeOutWin = null;

				UIManagerGame._this.CreateWin_Skill(_item);
			}
		}
		
		if(_dir)
		{
			_Show = true;
			_r = gu.LerpSin(_advTime);
		}
		else
		{
			if(_advTime == 1)
			{
				_Show = false;
			}
			else
			{
				_Show = true;
				_r = gu.LerpSin(1 - _advTime);
			}
		}
		
		// At _r 1 the button is pushed down by its full height below _orgY.
		_PosSize.y = _r * _CurPS.height + _orgY;

		if(_advTime < 1)
		{
			_advTime += gu._uiDeltaTime * _speed;
			if(_advTime > 1)
				_advTime = 1;
		}
	}
	
						// LateUpdate is called once per frame
	void LateUpdate()
	{
		base.LateUpdate();

		if(_msgButton.Make(this, false))
			Init_BtnBasePressAnim();

		if (!IsShow())
			return;
		
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;
		
		if(_BtnStat == BtnStat.BtnStat_P1)
		{
			//누르는 순간
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
		
		if(BtnBase._lockButton != _Parent && _BtnStat == BtnStat.BtnStat_R1)
		{
			//누르고 있다가 놓을때
			if(gameInven_win._showSkillPointNewIcon > gu._uiTime + 0.5f)
				gameInven_win._showSkillPointNewIcon = gu._uiTime + 0.5f;

			_pressed = true;
			CreateSkillWin(null, null);
			UIManagerGame._this.DestroyWin_InvenDisasm();
		}
		
		SetDrawBtnStat((BtnBase._lockButton == _Parent || _pressed) ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}

	public void DrawItem(bool Draw)
	{
		if(!Draw)
			return;

		if(gameInven_win._showSkillPointNewIcon != 0)
		{
			// float.MaxValue marks a pending badge. The first draw turns it into 12 hours (43200
			// s) from now, and at expiry it is reset to 0 and no longer drawn.
			if(gameInven_win._showSkillPointNewIcon == float.MaxValue)
				gameInven_win._showSkillPointNewIcon = gu._uiTime + 12 * 60 * 60;

			float newIconTime = gameInven_win._showSkillPointNewIcon - gu._uiTime;

			if(newIconTime > 0)
				UIManagerGame._this.DrawNewIcon(false, gu.ps_.x  + _newIconAX, gu.ps_.y + _newIconAY, newIconTime, _CurColor * _curColor, _UsingViewport);
			else
				gameInven_win._showSkillPointNewIcon = 0;
		}
	}
}
