/*
 * Shows one skill as a pressable entry in a scrolling skill info list. Start takes its skill from
 * the parent window's active or passive array, using the current tab and the child index, and
 * finds the slot item holding the same skill. LateUpdate builds the text label when the entry is
 * shown and frees it when it is hidden. It also adds the parent's scroll, turns a release into
 * selecting that slot item and jumping the window to it, and eases a press offset and tint.
 * DrawItem reads that offset and tint, so it relies on LateUpdate having run first.
 */
using UnityEngine;

public class skill_info_slot_item : ItemBtnBase
{
	public float		_pressDepth = 4.0f;							// 눌려 들어가는 정도
	public Color		_defColor = gu._colorWhite;					// 컬러
	public Color		_pressColor = gu._colorGray;				// 컬러
	public float		_animSpeed = 1f;							// 애니 속도
	public float		_iconX = 20f;
	public float		_iconY = 10f;

	float							_px;
	float							_py;
	Color							_curColor = gu._colorWhite;
	
	public TextEffectEleRT			_msgRT;

	skill_info						_parent;
	skill_win						_sWin;
	protoItem						_protoSkill;
	skill_slot_item					_slotItem;
	bool							_isPressed;

	bool							_wasCreated;

	/// <summary>
	/// Clears the created flag so that LateUpdate rebuilds the label the next time the entry is
	/// shown.
	/// </summary>
	public void Destroy()
	{
		_wasCreated = false;
		_msgRT.Destroy();
	}

	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}

	public override void Start()
	{
        if (_initItemBtnBase)
            return;
        _initItemBtnBase = true;
        Init_ItemBtnBase(false);

		// _childID is 1-based, so child 1 maps to index 0 of the array chosen by the window's tab
		// (tab 0 is active, any other tab is passive).
		_parent = (skill_info)_Parent.GetParent();
		_sWin = _parent._sWin;
		if (_sWin._curTab == 0)
		{
			_protoSkill = _sWin._protoActiveSkill[_childID - 1];
		}
		else
		{
			_protoSkill = _sWin._protoPassiveSkill[_childID - 1];
		}
		_protoSkill.LoadImage();

		// The search includes inactive children; if no slot item holds this same protoItem
		// reference, _slotItem stays null.
		skill_slot_item[] ary = _sWin.GetComponentsInChildren<skill_slot_item>(true);
		foreach(skill_slot_item ssi in ary)
		{
			if (ssi._item == _protoSkill)
			{
				_slotItem = ssi;
				break;
			}
		}

		// Press depth, animation speed and icon margins are rescaled once, only when a UI scale is
		// set.
		if (SetCurUIScale())
		{
			_pressDepth = GetUIScale(_pressDepth);
			_animSpeed = GetUIScale(_animSpeed);
			_iconX = GetUIScale(_iconX);
			_iconY = GetUIScale(_iconY);
		}
	}

	// BtnsMove..
	void LateUpdate()
	{
		// 윈도우
		if ((!_Show && _wasCreated) || uim._resetDependentDevice)
		{
			// Hiding the entry, or a device reset, frees the label so that the branch below makes
			// it again once the entry is shown.
			_wasCreated = false;
			// 또 꺼진 녀석에 대한 메모리 처리..		
			if (_msgRT._text.Length > 0)
				_msgRT.Destroy();
		}

		if (_Show && _wasCreated == false)
		{
			_wasCreated = true;

			

			// The "<protoID>_2" text is tried first; a null result falls back to the text for the
			// plain proto ID.
			_msgRT._text = LanguageManager.getText(_protoSkill._protoID + "_2", false);
			if (_msgRT._text == null)
			{
				_msgRT._text = LanguageManager.getText(_protoSkill._protoID.ToString());
			}

			// With empty text no label texture is made.
			if (_msgRT._text.Length > 0)
			{
				if (LanguageManager._currentLanguage == languageType.English ||
					LanguageManager._currentLanguage == languageType.Chinese)
				{
					_msgRT._fontSize = 22;
				}
				else
				{
					_msgRT._fontSize = 20;
				}
				
				makeTextEffect.Make(gameObject, _msgRT);
			}
		}

		// While drawing is deferred, scrolling, input and animation are all skipped for this
		// frame.
		if (_deferredDrawCount > 0)
			return;

		_CurPS.y += _parent._y2;	// For Scroll

		WaitResponse();

		// 버튼
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			// Another button holds the lock and this one is not disabled, so it is drawn in E
			// state and no press or animation runs.
			_BtnStat = BtnStat.BtnStat_E;
			SetDrawBtnStat(BtnStat.BtnStat_E);
			return;
		}
		else
		{
			// A release (R1) acts only once, because _isPressed is never cleared here; later
			// frames keep the pressed look.
			if (_isPressed == false && _BtnStat == BtnStat.BtnStat_R1)
			{
				_isPressed = true;
				_slotItem._select = true;
				_sWin.GotoItemList(_sWin._curTab, _slotItem._item._protoID, 1);
			}
		}

		SetDrawBtnStat((_isPressed) ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_N);

		// The per-frame step scales with UI delta time; for example, a delta of 0.02 at speed 1
		// gives 0.5, so a depth of 4 is reached in 8 frames.
		float d = gu._uiDeltaTime * _animSpeed * 25f;

		if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2)
		{
			_px += d; 
			if (_px > _pressDepth)
				_px = _pressDepth;
			_py += d; 
			if (_py > _pressDepth)
				_py = _pressDepth;

			// At full depth the pressed color is used as is; otherwise the tint follows progress,
			// so an offset of 2 out of 4 gives a halfway blend.
			if (_px == _pressDepth)
			{
				_curColor = _pressColor;
			}
			else
			{
				_curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth);
			}
		}
		else
		{
			_px -= d; 
			if (_px < 0f)
				_px = 0f;
			_py -= d; 
			if (_py < 0f)
				_py = 0f;

			if (_px == 0f)
			{
				_curColor = _defColor;
			}
			else
			{
				// Lerp(press, def, 1 - px/depth) equals Lerp(def, press, px/depth), so on release
				// the tint walks back along the same path.
				_curColor = Color.Lerp(_pressColor, _defColor, 1f - _px / _pressDepth);
			}
		}
	}

	public override void DrawItem(bool Draw)
	{
		if (!Draw)
			return;
		
		// Draw Btn
		{
			// The icon shifts by the press offset; its size subtracts the top margin twice, so a
			// height of 100 with y = 10 gives an 80 square.
			float x = _px + _iconX;
			float y = _py + _iconY;

			float size = _CurPS.height - (y + y);

            // With no item data the icon uses the monotone material, lit by the tint's red
            // channel; it is reset to null afterwards so later draws use the default material.
            if (_slotItem._itemData == null)
            {
                gu._setMtrlUI = gu._mtrlUI_Monotone;
                gu._setMtrlUI.SetFloat("_Luminosity", _curColor.r);       
            }
			gu.DrawTexture(this, _protoSkill._imgEx, x, y, size, size, _curColor, true, _UsingViewport);
            gu._setMtrlUI = null;

            if (LanguageManager._currentLanguage == languageType.English ||
				LanguageManager._currentLanguage == languageType.Chinese)
			{
				// Label scale falls from 1 to 0.82 at full press; other languages shift the label
				// left by a quarter of the texture width.
				DrawTextureYC(this, _msgRT._rt, _parent._nameX, _parent._nameY, 1f - _px / _pressDepth * 0.18f, _curColor, true, _UsingViewport);		//3.13시즌 수정 
			}
			else
			{
                DrawTextureYC(this, _msgRT._rt, _parent._nameX - _msgRT._rt.width * 0.25f, _parent._nameY, 1f - _px / _pressDepth * 0.18f, _curColor, true, _UsingViewport);				//3.13시즌 수정 
			}
		}
	}

	/// <summary>
	/// Draws img at scale s; x is relative to the button, and y marks the image's vertical center.
	/// </summary>
	void DrawTextureYC(BtnBase btn, Texture img, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
	{
		// The tint is multiplied by the button's current color, and the draw is skipped if alpha
		// is below one byte step.
		color *= btn._CurColor;

		// NoDraw
		if (color.a < 0.003921569f)			// 1/255, 1의 바이트 값.
			return;

		// 좌표잡기
		if (corr)
		{
			// When corr is set, the scaled size and half height are truncated to whole pixels.
			if (s == 1.0f)
			{
				gu.ps_.width = img.width;
				gu.ps_.height = img.height;
			}
			else
			{
				gu.ps_.width = (int)(s * img.width);
				gu.ps_.height = (int)(s * img.height);
			}

			gu.ps_.x = btn._CurPS.x + x;
			gu.ps_.y = btn._CurPS.y + y - (int)(gu.ps_.height * 0.5f);
		}
		// = corr
		else
		{
			if (s == 1.0f)
			{
				gu.ps_.width = img.width;
				gu.ps_.height = img.height;
			}
			else
			{
				gu.ps_.width = s * img.width;
				gu.ps_.height = s * img.height;
			}

			gu.ps_.x = btn._CurPS.x + x;
			gu.ps_.y = btn._CurPS.y + y - gu.ps_.height * 0.5f;
		}

		gu.drawTexture(img, gu.ps_, color, alpha, viewport);
	}
}
