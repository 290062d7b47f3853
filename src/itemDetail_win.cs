/*
 * Shows a popup describing one item: its name, an optional second name, level and upgrade lines,
 * stat lines, a description, price or usage hints, and the item icon. Start scales the layout
 * fields to the UI scale and places the window according to _type, which records what opened it.
 * LateUpdate builds every text render element once, and again after a device reset or when
 * _refresh is set, keeping them in _msgRTitem, _msgRTitemEx and _textRT. DrawItem, registered
 * through SetDrawFunc, blits those elements each frame. Nothing is built or drawn until _item is
 * set, and Destroy frees the text elements before a rebuild and on Close.
 */
using System.Collections.Generic;
using UnityEngine;

// 아이템 세부사항 윈도우
public class itemDetail_win :WinBaseGUI
{
	public int				_titleFontSize; // 기본 폰트 사이즈
	public int				_titleFontSize1; // 규정되지 않은 이름의 경우의 폰트 사이즈
	public int				_exFontSize;
	/// <summary>
	/// Layout fields are entered unscaled and converted once in Start when SetCurUIScale returns
	/// true; after that the name, extra name and icon coordinates are used as they stand in
	/// DrawItem.
	/// </summary>
	public float			_titleX;
	public float			_titleY;
	public float			_titleX2; // 정의된 이름의 경우의 좌표.
	public float			_titleY2; // 정의된 이름의 경우의 좌표.
	public float			_aY; // 다중 라인 보정률
	public float			_exX;
	public float			_exY;
	public float			_itemX;
	public float			_itemY;
	/// <summary>
	/// Multiplied by _CurUIScale rather than passed through GetUIScale, so it stays a scale factor
	/// and not a pixel length.
	/// </summary>
	public float			_itemScale;
	/// <summary>
	/// Already scaled in Start, so price rows use it directly, while the running y values go
	/// through GetUIScale at each SetText call.
	/// </summary>
	public float			_priceY;
	/// <summary>
	/// _x is the left column for level and upgrade lines; _y is the unscaled start y of the type 11
	/// upgrade preview and is scaled only where it is used.
	/// </summary>
	public float			_x; // 좌표1
	public float			_y;
	/// <summary>
	/// Right-aligned x for the satellite count lines, set in Start to the scaled value of _x2 plus
	/// 2 unscaled units.
	/// </summary>
	float					_x3; // 좌표3
	public float			_x2; // 좌표2
	/// <summary>
	/// _xc is the x for centered rows; _yb is the scaled y of the bottom comparison hint row.
	/// </summary>
	public float			_xc;
	public float			_yb;
	/// <summary>
	/// Scratch scale vector for the fade transform in LateUpdate.
	/// </summary>
	Vector3					_v = Vector3.zero;

	/// <summary>
	/// Shown only when _type is 1; every other type hides and deactivates it in Start.
	/// </summary>
	public btn_itemDetail_goto _btn; // 이동 버튼

	// 공개 데이터
	[System.NonSerialized]
	public BtnBase			_call; // 콜백 버튼
	[System.NonSerialized]
	public int				_type; // 창의 유형. 0 - 없음, 1 - 인벤 장착, 2 - 인벤 정보
	[System.NonSerialized]
	public itemData			_item; // 아이템 인스턴스 레퍼런스 포인터. delete 금지
	[System.NonSerialized]
	public bool				_refresh;

	// 개인 데이터
	bool					_wasCreated;
	/// <summary>
	/// These make the multi-line adjustment by _aY apply only once, because rebuilds run the same
	/// code again; the title moves up and the extra name moves down.
	/// </summary>
	bool					_titleShifted;
	bool					_exShifted;
	TextEffectEleRT 		_msgRTitem;
	TextEffectEleRT 		_msgRTitemEx;
	/// <summary>
	/// Every body text line with its position and alignment; created fresh on each build and drawn
	/// in insertion order.
	/// </summary>
	List<textRT>			_textRT;

	// 파괴자..
	public void Destroy()
	{
		// References are nulled after each Destroy, so a second call from Close or from a rebuild
		// finds nothing left to free.
		if (_textRT != null)
		{
			foreach(textRT rt in _textRT)
				rt._msgRT.Destroy();
		}
		_textRT = null;

		if (_msgRTitem != null)
			_msgRTitem.Destroy();
		_msgRTitem = null;

		if (_msgRTitemEx != null)
			_msgRTitemEx.Destroy();
		_msgRTitemEx = null;
	}

	public override bool Close(bool sort)
	{
		// Frees the text textures before the base class closes the window.
		Destroy();
		return base.Close(sort);
	}

	// 초기화 함수
	void Start ()
	{
		// When SetCurUIScale returns false, the raw inspector values are used unscaled.
		if (SetCurUIScale())
		{
			// 전체 크기
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);

			// 이름
			_titleX = GetUIScale(_titleX);
			_titleY = GetUIScale(_titleY);

			// 이름(정의된 이름)
			_titleX2 = GetUIScale(_titleX2);
			_titleY2 = GetUIScale(_titleY2);

			_aY = GetUIScale(_aY);

			// 설명글
			_exX = GetUIScale(_exX);
			_exY = GetUIScale(_exY);

			// 아이템 아이콘
			_itemX = GetUIScale(_itemX);
			_itemY = GetUIScale(_itemY);
			_itemScale = _CurUIScale * _itemScale;

			// 하단의 설명 좌표
			_x = GetUIScale(_x);
			// Must run before the next line, which overwrites _x2 with its scaled value.
			_x3 = GetUIScale(_x2 + 2);
			_x2 = GetUIScale(_x2);
			_xc = GetUIScale(_xc);

			// 가격 정보 Y 좌표
			_priceY = GetUIScale(_priceY);
			// 구입할 수 없을 때의 개체와 개체간 간격
			_yb = GetUIScale(_yb);
		}

		// DrawItem is registered here, so it runs only after base initialization.
		Init_WinBaseGUI();
		SetDrawFunc(DrawItem);
		UnlockButton();

		// 인벤 장착 버튼에서의 세부 데이터 열기
		if (_type == 1)
		{
			if (_btn != null)
				_btn._Show = true;

			// Types 1 and 2 offset x by (screenW - splitW) * 0.5 and by screenW minus that, which
			// places them symmetrically about the screen center; for example, with 1280 and 480
			// the offsets are 400 and 880.
			_PosSize.x += (UIElement._screenW - UIManagerGame._this._winGameInven._splitW) * 0.5f;
			_PosSize.y += UIElement._screenCY;

		}
		// 인벤화면에서의 세부 데이터 열기
		else if (_type == 2)
		{
			if (_btn != null)
			{
				_btn._Show = false;
				_btn.gameObject.SetActive(false);
			}

			_PosSize.x += UIElement._screenW - (UIElement._screenW - UIManagerGame._this._winGameInven._splitW) * 0.5f;
			_PosSize.y += UIElement._screenCY;
		}
		// 강화 정보창에서의 세부 정보 열기 타입 11은 기본 심화, 12는 정제, 13은 억셉서리 강화이다
		else if (_type == 11 || _type == 12 || _type == 13)
		{
			if (_btn != null)
			{
				_btn._Show = false;
				_btn.gameObject.SetActive(false);
			}

			// Centers the window on the calling button's current rect, so _call must be set for
			// these types.
			_PosSize.x +=  _call._CurPS.x + _call._CurPS.width * 0.5f;
			_PosSize.y +=  _call._CurPS.y + _call._CurPS.height * 0.5f;
		}
		else
		{
			if (_btn != null)
			{
				_btn._Show = false;
				_btn.gameObject.SetActive(false);
			}

			_PosSize.x +=  UIElement._screenCX;
			_PosSize.y +=  UIElement._screenCY;
		}

		// 가챠와 분해창에서의 세부 데이터 열기
		if (_type == 20 || _type == 30)
		{
			// Types 20 and 30 already took the screen-centered branch above; this only adds
			// transparency and the background flag.
			_Transp = true;
			if (_BG != null)
				((BGBaseGUI)_BG)._type2 = true;
		}
	}

	// 윈도우를 닫을 때 재활성화시켜줍니다
	public override void CloseWin()
	{
		// The cast follows _type, so _call must be the matching button class; any other type
		// leaves the caller untouched before _CloseWin runs.
		if (_call != null)
		{
			// 인벤 장착 버튼이라면
			if (_type == 1)
				((gameInven_btn_equip)_call)._isPressed = false;
			// 인벤화면의 버튼이라면
			else if (_type == 2)
				((gameInven_slot_item)_call)._isPressed = false;
			// 강화 버튼이라면
			else if (_type == 11 || _type == 12 || _type == 13)
				((upgrade_btn_item)_call)._isPressed = false;
			// 가챠 버튼이라면
			else if (_type == 20)
				((gacha_btn_item)_call)._isPressed = false;
			// 분해창에서의 버튼이라면
			else if (_type == 30)
				((disasm_btn_item)_call)._isPressed = false;
		}

		_CloseWin();
	}

	// 폰트 렌더러
	void SetText(string str, int fontSize, float x, float y, Color color, int center=-1)
	{
		// Center -1, 0 and 1 map to UpperLeft, MiddleCenter and UpperRight, and DrawItem positions
		// each case to match; _textRT must already exist, so this is callable only during the
		// build in LateUpdate.
		textRT rt = new textRT();

		rt._msgRT = new TextEffectEleRT();
		rt._msgRT._fontType = fontType.Default;
		rt._msgRT._fontShadow = fontShadow.Shadow;
		rt._msgRT._fontSize = fontSize;
		if (center == 0)
			rt._msgRT._textAlign = TextAnchor.MiddleCenter;
		if (center == -1)
			rt._msgRT._textAlign = TextAnchor.UpperLeft;
		if (center == 1)
			rt._msgRT._textAlign = TextAnchor.UpperRight;
		rt._msgRT._text = str;
		rt._msgRT._fgColor = color;

		rt._x = x;
		rt._y = y;
		rt._center = center;

		// Renders the text into a texture under this game object; DrawItem later reads it through
		// _rt.
		makeTextEffect.Make(gameObject, rt._msgRT);

		_textRT.Add(rt);
	}

	// 기본 폰트 좌표값을 구해옴
	float SetText(statType stat, Color c, float y, float ny, int fontSize)
	{
		// Stat 0 means an empty slot and adds nothing; y is in unscaled units, advances by ny only
		// when a line is added, and is returned so the calls can chain.
		if (stat != 0)
		{
			float m = 0;
			float M = 0;
			itemData.GetItemAbility(_item, stat, ref m, ref M);
			string clone = gu.ItemNumToStr(stat, UIManagerGame._this._s_stat[(int)stat], m, M, false, "+");
			if (clone != null) {
				SetText(clone, fontSize, _x2, GetUIScale(y), c, 1); y += ny;
			}
		}

		return y;
	}

	/// <summary>
	/// Physical, mental, attPoint, dex and stat 0 print as plain numbers, and other stats as
	/// percentages; for example, physical with m 3, M 5 and sign "++" fills the localized format
	/// with "++(3~5)".
	/// </summary>
	string ItemNumToStr(statType stat, string s, float m, float M, string sign=null)
	{
		if (stat == statType.physical || stat == statType.mental || stat == statType.attPoint || stat == statType.dex || stat == 0)
		{
			if (m != M)
				return string.Format(LanguageManager.getText(s), sign==null ? "("+m.ToString()+"~"+M.ToString()+")" : sign+"("+m.ToString()+"~"+M.ToString()+")");
			return string.Format(LanguageManager.getText(s), sign==null ? m.ToString() : sign+m.ToString());
		}
		else
		{
			if (m != M)
				return string.Format(LanguageManager.getText(s), sign==null ? "("+gu.NumToPercent(m)+"~"+gu.NumToPercent(M)+")" : sign+"("+gu.NumToPercent(m)+"~"+gu.NumToPercent(M)+")");
			return string.Format(LanguageManager.getText(s), sign==null ? gu.NumToPercent(m) : sign+gu.NumToPercent(m));
		}
	}

	/// <summary>
	/// Takes the row of _upgrade at the given strengthen level and reads the value pair of the
	/// first proto stat slot equal to stat; when no slot matches, both bounds stay 0 and no line is
	/// added.
	/// </summary>
	float SetText(statType stat, int strengthen, Color c, float y, float ny, int fontSize)
	{
		if (stat != 0)
		{
			float m = 0;
			float M = 0;

			if (stat == _item._proto._stat1) {
				m = _item._proto._upgrade[strengthen]._upgradeValue1m;
				M = _item._proto._upgrade[strengthen]._upgradeValue1M;
			}
			else if (stat == _item._proto._stat2) {
				m = _item._proto._upgrade[strengthen]._upgradeValue2m;
				M = _item._proto._upgrade[strengthen]._upgradeValue2M;
			}
			else if (stat == _item._proto._stat3) {
				m = _item._proto._upgrade[strengthen]._upgradeValue3m;
				M = _item._proto._upgrade[strengthen]._upgradeValue3M;
			}
			else if (stat == _item._proto._stat4) {
				m = _item._proto._upgrade[strengthen]._upgradeValue4m;
				M = _item._proto._upgrade[strengthen]._upgradeValue4M;
			}

			// 강화가능한 옵션에만...
			if (m != 0 && M != 0) {
				string clone = ItemNumToStr(stat, UIManagerGame._this._s_stat[(int)stat], m, M, "++");
				if (clone != null) {
					SetText(UIManagerGame._this._s_item_detail_add+" "+clone, fontSize, _x2, GetUIScale(y), c, 1); y += ny;
				}
			}
		}

		return y;
	}

	// Rendering Function
	public void LateUpdate()
	{
		// Nothing is built or checked for input until an item is assigned.
		if (_item == null)
			return;

		if (uim._resetDependentDevice || _refresh)
		{
			// Clearing _wasCreated makes the block below rebuild every text element.
			_refresh = false;
			_wasCreated = false;

			// DynamicRenderingTexture는 해상도가 변경되어도 물리 메모리에서 자동으로 재생성되지 않으므로 반드시 파괴해줘야한다
			Destroy();
		}

		if (_wasCreated == false)
		{
			// 아이템의 이름 출력
			_wasCreated = true;
			_msgRTitem = new TextEffectEleRT();
			_msgRTitem._fontShadow = fontShadow.Shadow;
			_msgRTitem._textAlign = TextAnchor.MiddleLeft;
			_msgRTitem._fontSize = _titleFontSize;

			// Equipment gets the grade-prefixed name and switches the title to the second
			// coordinates; this overwrites _titleX and _titleY for the rest of the window's life.
			if ((_item._proto._itemType & itemType.equip) != 0)
			{
				// 등급 접두어가 붙는 경우
				_msgRTitem._text = string.Format(UIManagerGame._this._s_item_prefix[(int)_item._proto._itemGrade], _item._itemName);
				// 좌표변경 override
				_titleX = _titleX2;
				_titleY = _titleY2;
			}
			else
			{
				_msgRTitem._text = _item._itemName;
				// Names under 20 characters are folded onto one line; longer ones keep their
				// breaks and move the title up by _aY.
				if (_item._mItemName)
				{
					if (_msgRTitem._text.Length < 20)
						_msgRTitem._text = _msgRTitem._text.Replace('\n', ' ');
					else if (!_titleShifted)
					{
						_titleY -= _aY;
						_titleShifted = true;
					}

					_msgRTitem._fontSize = _titleFontSize1;
				}
			}

			makeTextEffect.Make(gameObject, _msgRTitem);

			// 추가 아이템 명칭이 정의 된 경우
			if (_item._itemNameEx != null)
			{
				_msgRTitemEx = new TextEffectEleRT();
				_msgRTitemEx._fontShadow = fontShadow.Shadow;
				_msgRTitemEx._textAlign = TextAnchor.MiddleLeft;
				_msgRTitemEx._fontSize = _exFontSize;
				_msgRTitemEx._fgColor = gu._colorAzure;

				_msgRTitemEx._text = _item._itemNameEx;
				if (_item._mItemNameEx)
				{
					if (_msgRTitemEx._text.Length < 20)
						_msgRTitemEx._text = _msgRTitemEx._text.Replace('\n', ' ');
					else if (!_exShifted)
					{
						_exY += _aY;
						_exShifted = true;
					}
				}

				makeTextEffect.Make(gameObject, _msgRTitemEx);
			}

			_textRT = new List<textRT>();

			UIManagerGame uim = UIManagerGame._this;
			// Rows start at y 80 in unscaled units and step by f, which is 22 in the type 11
			// upgrade window and 25 otherwise; c at int.MaxValue means no comparison was made.
			float y = 80;
			float f = (_type == 11) ? 22 : 25;
			int c = int.MaxValue;
			// Only a type 2 caller is cast to read its store flag.
			bool isStore = (_type == 2 && ((gameInven_slot_item)_call)._store) ? true : false;
			Color sColor = gu._colorGreen;
			Color fColor = gu._colorBGray;

			// Comparison runs only when both detail windows are open, and compares this item with
			// the other one; a result of -1 turns stat and description text red.
			itemData s0 = (uim._winItemDetail1 != null) ? uim._winItemDetail1._item : null;
			itemData s1 = (uim._winItemDetail2 != null) ? uim._winItemDetail2._item : null;

			if (s0 != null && s1 != null)
			{
				c = _item.Compare(_item == s0 ? s1 : s0);
				if (c == -1)
					sColor = fColor = gu._colorRed;
			}

			if (_item._strLevel != null)
			{
				SetText(string.Format(LanguageManager.getText("item_detail_l1"), _item._strLevel), 15, _x, GetUIScale(y), gu._colorGem ); y += f;
			}

			if (_item._proto._upgrade != null)
			{
				// The shown maximum skips a final elevate row: with 10 rows and the last one
				// elevating, 9 is shown.
				int maxStrengthen = _item._proto._upgrade.Length;
				if ((_item._proto._itemType & itemType.item) == 0)
				{
					if (isStore)
					{
						if (maxStrengthen > 0)
						{
							SetText(string.Format(LanguageManager.getText("item_detail_l2_1"), _item._proto._upgrade[maxStrengthen-1]._elevate? maxStrengthen-1 : maxStrengthen), 15, _x, GetUIScale(y), gu._colorAzure ); y += f;
						}
					}
					else
					{
						if (maxStrengthen > 0)
						{
							SetText(string.Format(LanguageManager.getText("item_detail_l2_2"), _item._strengthen, _item._proto._upgrade[maxStrengthen-1]._elevate? maxStrengthen-1 : maxStrengthen), 15, _x, GetUIScale(y), gu._colorAzure ); y += f;
						}
					}
				}
			}

			if ((_item._proto._itemType & itemType.equip) != 0)
			{
				// 아이템 능력치
				float cF = f;
				// The stat font shrinks with the stat count: up to 2 stats use 18 and a full step,
				// 3 use 15 and 0.9, and 4 use 12 and 0.7, so f 25 becomes a step of 17.5.
				int fs0 = 18;
				int ao = 0;
				if (_item._proto._stat1 != 0) ao++;
				if (_item._proto._stat2 != 0) ao++;
				if (_item._proto._stat3 != 0) ao++;
				if (_item._proto._stat4 != 0) ao++;
				if (ao == 3) {fs0 = 15; cF *= 0.9f;}
				if (ao == 4) {fs0 = 12; cF *= 0.7f;}

				y = SetText(_item._proto._stat1, sColor, y, cF, fs0);
				y = SetText(_item._proto._stat2, sColor, y, cF, fs0);
				y = SetText(_item._proto._stat3, sColor, y, cF, fs0);
				y = SetText(_item._proto._stat4, sColor, y, cF, fs0);
			}

			// 아이템 설명서
			if (_type != 11)
			{
				Color dColor = fColor;
				// Unscaled y values for the description and level rows; with at most one header
				// line in _textRT, the description moves up to 150 and turns azure.
				int northUI = 186;
				int southUI = 212;

				// 헤더 데이터가 없다면
				if (_textRT.Count <= 1)
				{
					northUI = 150;
					dColor = gu._colorAzure;
				}

				if (isStore)
				{
					// 상점 설명
					string sD = LanguageManager.getText(_item._protoID + "_shop", false);
					if (sD == null) sD = LanguageManager.getText(_item._protoID + "_desc", false);
					if (sD == null) sD = LanguageManager.getText(_item._protoID/10*10 + "_shop", false);
					if (sD == null) sD = LanguageManager.getText(_item._protoID/10*10 + "_desc", false); // 10렙단위 하나로...
					if (sD != null)
					{
						SetText(sD, 14, _xc, (float)GetUIScale(northUI), dColor, 0);
					}

					int charLevel = netPeer._this.GetCurCharData()._level;

					// UIVS 화폐 출력
					if (_item._proto.GetBuyPayment() > 0)
					{
						string mname = _item._proto.GetBuyPaymentEvent();
						if (mname.Length == 0)
							SetText(_item._proto.GetBuyPaymentText(), 18, _xc, _priceY, gu._colorAzure, 0);
						else
							SetText(mname + " - " + _item._proto.GetBuyPaymentText(), 18, _xc, _priceY, gu._colorAzure, 0);
					}
					// 구입하는데 필요한 비용
					else
					if (_item._proto.GetBuyPrice(charLevel) > 0 && _item._proto.GetCashBuyPrice(charLevel) > 0)
					{
						SetText(string.Format(uim._s_item_07, gu.NumToStr(_item._proto.GetBuyPrice(charLevel))), 18, _xc*0.5f, _priceY, gu._colorGold, 0);
						SetText(string.Format(uim._s_item_07, gu.NumToStr(_item._proto.GetCashBuyPrice(charLevel))), 18, _xc+_xc*0.5f, _priceY, gu._colorPurple, 0);
					}
					else
					if (_item._proto.GetBuyPrice(charLevel) > 0)
					{
						SetText(string.Format(uim._s_item_07, gu.NumToStr(_item._proto.GetBuyPrice(charLevel))), 18, _xc, _priceY, gu._colorGold, 0);
					}
					else
					if (_item._proto.GetCashBuyPrice(charLevel) > 0)
					{
						SetText(string.Format(uim._s_item_08, gu.NumToStr(_item._proto.GetCashBuyPrice(charLevel))), 18, _xc, _priceY, gu._colorPurple, 0);
					}
				}
				// 위성정보 출력
				else if ((_item._proto._itemType & itemType.satellite) != 0)
				{
					if (_item._proto._value3 + _item._exValue3 != 0) {
						// The value3 total is multiplied by 100 before formatting.
						SetText(string.Format(LanguageManager.getText("item_detail_m9"), (_item._proto._value3+_item._exValue3)*100), 15, _x2, GetUIScale(y), sColor, 1); y += 19f;
					}
					if (_item._proto._value2 + _item._exValue2 != 0) {
						SetText(string.Format(LanguageManager.getText("item_detail_m10"), (_item._proto._value2+_item._exValue2)), 15, _x2, GetUIScale(y), sColor, 1); y += 19f;
					}
					SetText(string.Format(LanguageManager.getText("item_detail_m11"), _item._exValue1+1), 20, _x3, GetUIScale(y), sColor, 1);
				}
				else
				{
					// 상점 외부에서 설명
					string sD = LanguageManager.getText(_item._protoID + "_desc", false);
					if (sD == null) sD = LanguageManager.getText(_item._protoID/10*10 + "_desc", false); // 10렙단위 하나로...
					if (sD != null)
					{
						SetText(sD, 14, _xc, (float)GetUIScale(northUI), dColor, 0);
					}
				}

				// 사용가능한 레벨
				int lv = _item._proto._suggestLV;
				if (lv == 0)
					lv = _item._proto._limitLV;
				if (lv > 0)
				{
					if ((_item._proto._itemType & itemType.equip) != 0)
						SetText( string.Format(LanguageManager.getText("item_detail_m7", false), lv, (lv/10+1)*10-1), 10, _xc, (float)GetUIScale(southUI), gu._colorWhite, 0);
					else
						SetText( string.Format(LanguageManager.getText("item_detail_m8", false), lv), 10, _xc, (float)GetUIScale(southUI), gu._colorWhite, 0);
				}
			}

			// 강화 및 정련 정보창에서는 강화 결과를 생략하고 나옴
			if (_type == 11)
			{
				if ((_item._proto._itemType & itemType.equip) != 0)
				{
					// Below the last upgrade row the next level's bonuses are previewed; at the
					// last row, the name of the next grade is shown instead.
					if ((int)_item._strengthen < _item._proto._upgrade.Length - 1)
					{
						 // The upgrade preview has its own column, starting again at _y instead of
						 // continuing below the stats.
						 y = _y;
						SetText((_item._proto._itemType == itemType.material) ? LanguageManager.getText("item_detail_m1_3") : (_item._proto._itemType & itemType.item) != 0 ? LanguageManager.getText("item_detail_m1_2") : LanguageManager.getText("item_detail_m1"), 15, _x2, GetUIScale(y), gu._colorAzure, 1); y += f;

						// 옵션값만 출력됨.
						float cF = f;
						int fs0 = 18;
						int ao = 0;
						if (_item._proto._stat1 != 0) ao++;
						if (_item._proto._stat2 != 0) ao++;
						if (_item._proto._stat3 != 0) ao++;
						if (_item._proto._stat4 != 0) ao++;
						if (ao == 3) {fs0 = 15; cF *= 0.9f;}
						if (ao == 4) {fs0 = 12; cF *= 0.7f;}

						y = SetText(_item._proto._stat1, (int)_item._strengthen, sColor, y, cF, fs0);
						y = SetText(_item._proto._stat2, (int)_item._strengthen, sColor, y, cF, fs0);
						y = SetText(_item._proto._stat3, (int)_item._strengthen, sColor, y, cF, fs0);
						y = SetText(_item._proto._stat4, (int)_item._strengthen, sColor, y, cF, fs0);
					}
					else
					{
						y = _y;
						SetText(LanguageManager.getText("item_detail_m1_4"), 15, _x2, GetUIScale(y), gu._colorAzure, 1); y += f;
						y += 4;
						SetText(uim._s_item_grade[(int)_item._proto._itemGrade+1], 24, _x2, GetUIScale(y), gu._colorWhite, 1);
					}
				}
				else if ((_item._proto._itemType & itemType.item) != 0)
				{
					// 상점 외부에서 설명
					string sD = LanguageManager.getText(_item._protoID + "_desc", false);
					if (sD == null) sD = LanguageManager.getText(_item._protoID/10*10 + "_desc", false); // 10렙단위 하나로...

					if (sD != null)
					{
						SetText(sD, 14, _xc, (float)GetUIScale(140), gu._colorAzure, 0);
					}

					// The upgrade result row sits 24 units below _y.
					y = _y+24;
					SetText( (_item._proto._itemType == itemType.material) ? LanguageManager.getText("item_detail_m1_3") : LanguageManager.getText("item_detail_m1_2"), 15, _x2, GetUIScale(y), gu._colorAzure, 1); y += f;

					// The current strengthen level selects the upgrade row, and its type decides
					// whether a new item name, a gold amount or a cash amount is shown.
					if (_item._proto._upgrade[_item._strengthen]._upgradeType == upgradeType.newItem)
						SetText(LanguageManager.getText(_item._proto._upgrade[_item._strengthen]._upgradeValue1m.ToString()), 24, _x2, GetUIScale(y), gu._colorGreen, 1);
					else if (_item._proto._upgrade[_item._strengthen]._upgradeType == upgradeType.gold)
						SetText(""+_item._proto._upgrade[_item._strengthen]._upgradeValue1m+uim._s_gold, 24, _x2, GetUIScale(y), gu._colorGold, 1);
					else if (_item._proto._upgrade[_item._strengthen]._upgradeType == upgradeType.cash)
						SetText(""+_item._proto._upgrade[_item._strengthen]._upgradeValue1m+uim._s_cash, 24, _x2, GetUIScale(y), gu._colorGem, 1);
				}
				else if ((_item._proto._itemType & itemType.satellite) != 0)
				{
					// 상점 외부에서 설명
					if (_item._proto._value3 + _item._exValue3 != 0) {
						SetText(string.Format(LanguageManager.getText("item_detail_m9"), (_item._proto._value3+_item._exValue3)*100), 15, _x2, GetUIScale(y), sColor, 1); y += 19f;
					}
					if (_item._proto._value2 + _item._exValue2 != 0) {
						SetText(string.Format(LanguageManager.getText("item_detail_m10"), (_item._proto._value2+_item._exValue2)), 15, _x2, GetUIScale(y), sColor, 1); y += 19f;
					}
					SetText(string.Format(LanguageManager.getText("item_detail_m11"), _item._exValue1+1), 20, _x3, GetUIScale(y), sColor, 1);

					// The preview header restarts at _y plus 5, separate from the current values
					// above.
					y = _y + 5;
					SetText(LanguageManager.getText("item_detail_m1"), 15, _x2, GetUIScale(y), gu._colorAzure, 1); y += f;

					if (_item._proto._upgrade[_item._strengthen]._upgradeValue3m != 0)
					{
						SetText(uim._s_item_detail_add+" "+string.Format(LanguageManager.getText("item_detail_m9"), "++"+(_item._proto._upgrade[_item._strengthen]._upgradeValue3m*100)), 13, _x2, GetUIScale(y), sColor, 1); y += 16f;
					}
					if (_item._proto._upgrade[_item._strengthen]._upgradeValue2m != 0)
					{
						SetText(uim._s_item_detail_add+" "+string.Format(LanguageManager.getText("item_detail_m10"), "++"+_item._proto._upgrade[_item._strengthen]._upgradeValue2m), 13, _x2, GetUIScale(y), sColor, 1); y += 16f;
					}
					// The count line appears only when value1 differs from the previous row, which
					// requires a strengthen level above 0.
					if (_item._strengthen > 0 && _item._proto._upgrade[_item._strengthen-1]._upgradeValue1m != _item._proto._upgrade[_item._strengthen]._upgradeValue1m)
					{
						SetText(string.Format(LanguageManager.getText("item_detail_m11"), _item._proto._upgrade[_item._strengthen]._upgradeValue1m+1), 17, _x3, GetUIScale(y), sColor, 1);
					}
				}
			}

			// 인벤/캐릭터정보
			if (_type == 2 && !isStore)
			{
				// The message depends on c: 1 names the first detail item, int.MinValue names the
				// second, and int.MaxValue (no comparison) falls through to type-based hints.
				if (c == 1)
				{
					SetText( string.Format(LanguageManager.getText("item_detail_m3"), s0._itemName), 11, _xc, _yb, gu._colorAzure, 0);
				}
				else if (c == int.MinValue)
				{
					SetText( string.Format(LanguageManager.getText("item_detail_m4"), s1._itemName), 11, _xc, _yb, gu._colorAzure, 0);
				}
				else if (c == int.MaxValue)
				{
					if (_item._proto._itemType == itemType.material)
					{
						// 재료 무시
					}
					else if (_item._proto._itemType == itemType.gold ||
							_item._proto._itemType == itemType.cash ||
							_item._proto._itemType == itemType.skillPoint ||
							_item._proto._itemType == itemType.supplyBox)
					{
						// 재화 및 보급 상자 설명
						SetText( LanguageManager.getText("item_detail_m6"), 11, _xc, _yb, gu._colorAzure, 0);
					}
					else if ((_item._proto._class != 0) && (_item._proto._class != netPeer._this.GetCurCharData()._class))
					{
						// Items restricted to a different class than the current character get a
						// red class warning.
						SetText( string.Format(LanguageManager.getText("item_detail_m12"), LanguageManager.getText("class_name_" + _item._proto._class)), 11, _xc, _yb, gu._colorRed, 0);
					}
					else
					{
						SetText( LanguageManager.getText("item_detail_m2"), 11, _xc, _yb, gu._colorAzure, 0);
					}
				}
			}
			// 강화/정제
			else if (_type == 12)
			{
				// Reads the required item count from the open upgrade window, which must exist for
				// type 12.
				SetText( string.Format(LanguageManager.getText("item_detail_m5"), uim._winInvenUpgrade._protoU._needItemNum), 18, _xc, _priceY, gu._colorRed, 0);
			}
		}

		// Input and fade handling wait while deferred draws are pending.
		if (_deferredDrawCount > 0)
			return;

		// The store and upgrade windows close both detail windows, other windows close only
		// themselves, and the icon window is destroyed in every case.
		if (_BtnStat == BtnStat.BtnStat_P1)
		{
			// 지정된 윈도우라면?
			if (_type == 11 ||
				_type == 12 ||
				(_type == 2 && ((gameInven_slot_item)_call)._store))
			{
				UIManagerGame._this.DestroyWin_ItemDetail1();
				UIManagerGame._this.DestroyWin_ItemDetail2();
			}
			else
				CloseWin();

			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}

		// 화면 중앙에 크게 페이드 인/아웃 되는 효과
		if (_FadeCross == FadeType.Alpha)
		{
			// Scales the window from 0.5 to 1 around its center with a sine ease; _CurPS is moved
			// so its center sits at the origin, and children are shifted by the same center so
			// they land in place under the transform.
			gu._tmpV3.x = _CurPS.x+_CurPS.width*0.5f;
			gu._tmpV3.y = _CurPS.y+_CurPS.height*0.5f;
			gu._tmpV3.z = 1.0f;
			_v = gu._v3one*Mathf.Lerp(0.5f,1.0f,gu.LerpSin(_FadeAdv));
			_v.z = 1.0f;

			_IsTransform = true;
			_Transform.SetTRS(gu._tmpV3, gu._qIdentity, _v);

			// 드로잉 직전에 위치를 원점으로 변경해준다
			_CurPS.x = -_CurPS.width*0.5f;
			_CurPS.y = -_CurPS.height*0.5f;

			// 자식들이 있는가
			if (_child != null && _child.Length > 1)
			{
				foreach(BtnBase ch in _child)
				{
					if (ch == this) continue;
					ch._CurPS.x -= gu._tmpV3.x;
					ch._CurPS.y -= gu._tmpV3.y;
				}
			}
		}

		// 화면 중앙에 크게 페이드 인/아웃 되는 효과
		if (_FadeCross == FadeType.IAlpha)
		{
			// Mirrors the fade-in above, scaling from 1 back to 0.5 with the inverse ease.
			gu._tmpV3.x = _CurPS.x+_CurPS.width*0.5f;
			gu._tmpV3.y = _CurPS.y+_CurPS.height*0.5f;
			gu._tmpV3.z = 1.0f;
			_v = gu._v3one*Mathf.Lerp(1.0f,0.5f,gu.LerpSinI(_FadeAdv));
			_v.z = 1.0f;

			_IsTransform = true;
			_Transform.SetTRS(gu._tmpV3, gu._qIdentity, _v);

			// 드로잉 직전에 위치를 원점으로 변경해준다
			_CurPS.x = -_CurPS.width*0.5f;
			_CurPS.y = -_CurPS.height*0.5f;

			// 자식들이 있는가
			if (_child != null && _child.Length > 1)
			{
				foreach(BtnBase ch in _child)
				{
					if (ch == this) continue;
					ch._CurPS.x -= gu._tmpV3.x;
					ch._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
	}

	// 드로잉 함수
	public void DrawItem(bool Draw)
	{
		// Skips drawing when not asked to draw or when no item is set.
		if (Draw == false)
			return;

		// 아이템 이름
		if (_item == null)
			return;

		// 이름
		gu.DrawTexture(this, _msgRTitem._rt, _titleX, _titleY, 1.0f, _CurColor, true, _UsingViewport);

		// 추가 이름
		if (_msgRTitemEx != null)
			gu.DrawTexture(this, _msgRTitemEx._rt, _exX, _exY, 1.0f, _CurColor, true, _UsingViewport);

		// Right-aligned text is drawn at its x minus the texture width, so x marks the right edge.
		foreach(textRT rt in _textRT)
		{
			if (rt._center == 0)
				gu.DrawTextureC(this, rt._msgRT._rt, rt._x, rt._y, 1.0f, _CurColor, true, _UsingViewport);
			else if (rt._center == -1)
				gu.DrawTexture(this, rt._msgRT._rt, rt._x, rt._y, 1.0f, _CurColor, true, _UsingViewport);
			else if (rt._center == 1)
				gu.DrawTexture(this, rt._msgRT._rt, rt._x-(float)rt._msgRT._rt.width, rt._y, 1.0f, _CurColor, true, _UsingViewport);
		}

		if (_item != null && _item._proto._img != null)
		{
			// Icon x is measured in from the window's right edge.
			gu.DrawGameItem(itemDrawType.Icon, statType.none, this, _item, _CurPS.width-_itemX, _itemY, _itemScale, _CurColor, true, _UsingViewport);
		}
	}
}
