/*
 * Builds and animates a skill detail panel that slides open inside a skill window. Init takes a
 * panel type (1, 2, 10 or 20), shows or hides the learn button and the slot child, scales the
 * layout offsets and installs DrawWinItem as the draw callback. Update builds the localized
 * description strings once, then turns the progress value _advTime (0 to 1) into the slide offsets
 * _xl, _xr, _y1 and _y2, and clears _sWin._skillInfoAnim when the slide ends. DrawWinItem paints
 * the background, the sliding foreground strips, the icon and the text from those offsets.
 * skill_info_btn_learn reads _btn, _skillLevel, _xr and _statX/_statY from this panel every frame.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
public class skill_info : WinBaseGUI
{
	/// <summary>
	/// Animation rate: _advTime grows by the UI delta time times this value, so at 1 the slide
	/// lasts about one second of UI time.
	/// </summary>
	public float		_speed			= 1;
	/// <summary>
	/// Width of the left icon column; types 10 and 20 draw the foreground as a left strip this wide
	/// and a right strip with the rest of the width.
	/// </summary>
	public float		_splitX			= 120;
	public float		_iconX			= 20;
	public float		_iconY			= 10;
	public float		_textX			= 140;
	public float		_textY			= 30;
	/// <summary>
	/// Two placements for the required-level text: the first is used when the learn button is
	/// enabled or the item is not a passive type, the second otherwise.
	/// </summary>
	public float		_textLevelX;
	public float		_textLevelY;
	public float		_textLevelX2;
	public float		_textLevelY2;
	/// <summary>
	/// Offset that skill_info_btn_learn adds to its status texture position.
	/// </summary>
	public float		_statX;
	public float		_statY;
	public float		_nameX;
	public float		_nameY;
	[System.NonSerialized]
	public BtnBase		_btn;
	[System.NonSerialized]
	public float		_advTime;
	[System.NonSerialized]
	public float		_xl;
	[System.NonSerialized]
	public float		_xr;
	[System.NonSerialized]
	public float		_y1;
	[System.NonSerialized]
	public float		_y2;
	public Texture		_texBG;
	public Texture		_texFG;
	public bundleEleName	_texBGName;
	public bundleEleName	_texFGName;
	/// <summary>
	/// Eased progress from gu.LerpSin(_advTime), recomputed in every Update.
	/// </summary>
	private float		_r;
	/// <summary>
	/// Panel type: below 10 is a plain panel, 10 an item summary, 20 a per-level detail with a
	/// learn button.
	/// </summary>
	private int			_type;
	[System.NonSerialized]
	public skill_win	_sWin;
	public int			_ScrollIntervalH1;
	public int			_ScrollIntervalH2;
	public skill_info_btn_learn _btnLearn;
	public skill_info_slot _slot;
	[System.NonSerialized]
	public skillLevel	_skillLevel;
	private texResolution _trShadow;
	/// <summary>
	/// Random value from 0 to 100 added to the detail tile Y, so each panel starts its detail
	/// pattern at a different vertical offset.
	/// </summary>
	private float		_day;
	/// <summary>
	/// Set once the strings are built; uim._resetDependentDevice forces a rebuild.
	/// </summary>
	private bool		_loadString;
	private string		_s_item_need;
	private string		_s_item_desc;
	private string		_s_skillLevel_desc;

	public static int	_lastType;

	void Start()
	{
		// With bundle loading on, the named bundle texture replaces any inspector texture;
		// otherwise it is loaded only when no texture is assigned.
		if (_isBundleLoad || _texBG == null)
		{
			if (_texBGName != null && _texBGName.IsValid())
				_texBG = (Texture)wwwManager.Load(_texBGName.GetBundle(_defBundle), _texBGName._name, wwwLoadType.Texture);
		}

		if (_isBundleLoad || _texFG == null)
		{
			if (_texFGName != null && _texFGName.IsValid())
				_texFG = (Texture)wwwManager.Load(_texFGName.GetBundle(_defBundle), _texFGName._name, wwwLoadType.Texture);
		}

		Init_WinBaseGUI(true, false);
	}

	public void Init(int type, float x, float y, float w, float h, BtnBase btn, skill_win sWin)
	{
		_trShadow = TextureResolutionManager.GetTexRes(texResType.skillLearnShadow);
		_lastType = _type = type;
		_btn = btn;
		_sWin = sWin;

		// Types 1 and 2 hide only the learn button and leave the slot's visibility as it was.
		if (_type == 1)
		{
			_btnLearn._Show = false;
			_btnLearn.gameObject.SetActive(false);
		}
		else if (_type == 2)
		{
			_btnLearn._Show = false;
			_btnLearn.gameObject.SetActive(false);
		}
		else if (_type == 10)
		{
			_btnLearn._Show = false;
			_btnLearn.gameObject.SetActive(false);
			_slot._Show = false;
			_slot.gameObject.SetActive(false);
		}
		else if (_type == 20)
		{
			_btnLearn._Show = true;
			_btnLearn.gameObject.SetActive(true);
			_slot._Show = false;
			_slot.gameObject.SetActive(false);
		}

		_PosSize.x = x;
		_PosSize.y = y;
		_PosSize.width = w;
		_PosSize.height = h;
		// The slot gets the panel's width and height, but keeps its own position.
		_slot._PosSize.width = w;
		_slot._PosSize.height = h;

		// The fields are overwritten with their scaled values, so a second scaled Init on the same
		// instance would scale numbers that are already scaled.
		if (SetCurUIScale())
		{
			_splitX = GetUIScale(_splitX);
			_iconX = GetUIScale(_iconX);
			_iconY = GetUIScale(_iconY);
			_textX = GetUIScale(_textX);
			_textY = GetUIScale(_textY);
			_textLevelX = GetUIScale(_textLevelX);
			_textLevelY = GetUIScale(_textLevelY);
			_textLevelX2 = GetUIScale(_textLevelX2);
			_textLevelY2 = GetUIScale(_textLevelY2);
			_statX = GetUIScale(_statX);
			_statY = GetUIScale(_statY);
			_nameX = GetUIScale(_nameX);
			_nameY = GetUIScale(_nameY);
		}

		_day = Random.value * 100;
		SetDrawFunc(DrawWinItem);
	}

	/// <summary>
	/// Skill items show the raw value; other item types pass it to gu.NumToPercent, so 0.15 is
	/// formatted as a percentage rather than printed as 0.15.
	/// </summary>
	private string ToString(protoItem item, float v)
	{
		if (item._itemType == itemType.skill)
			return v.ToString();
		return gu.NumToPercent(v, true);
	}

	void Update()
	{
		// Strings are rebuilt on the first Update and again whenever the device-reset flag is
		// raised.
		if (!_loadString || uim._resetDependentDevice)
		{
			_loadString = true;
			_s_item_desc = null;
			_s_skillLevel_desc = null;
			_s_item_need = LanguageManager.getText("skill_info_need", true);
			if (_type == 10)
			{
				// For type 10 the bound button is the skill_slot_item itself, and its description
				// key is the proto ID plus "_desc".
				skill_slot_item ssi = (skill_slot_item) _btn;
				_s_item_desc = LanguageManager.getText(ssi._item._protoID + "_desc", true);
			}
			else if (_type == 20)
			{
				// For type 20 the bound button is a skill_slot_btn whose parent holds the item;
				// the button's _idx selects the level entry, which can be null.
				skill_slot_item ssi = (skill_slot_item) _btn.GetParent();
				skill_slot_btn ssb = (skill_slot_btn) _btn;
				_skillLevel = ssi._item._skillLevel[ssb._idx];
				if (_skillLevel != null)
					if (ssb._type == 1)
					{
						// A per-level text is tried first, for example index 0 with type 1 looks
						// up the proto ID plus "_desc_l_1_1"; if none exists, the "_desc_l_def_1"
						// text is used.
						languageData ldata = LanguageManager.getData(ssi._item._protoID + "_desc_l_" + (ssb._idx + 1) + "_1", false);
						if (ldata != null)
							_s_skillLevel_desc = string.Format(ldata._data, _skillLevel._damage_passive1, _skillLevel._dPoint);
						else if (ssi._item._itemType == itemType.skill)
							_s_skillLevel_desc = string.Format(LanguageManager.getText(ssi._item._protoID + "_desc_l_def_1", true), ToString(ssi._item, _skillLevel._damage_passive1), _skillLevel._dPoint);
						else
							_s_skillLevel_desc = string.Format(LanguageManager.getText(ssi._item._protoID + "_desc_l_def_1", true), ToString(ssi._item, _skillLevel._damage_passive1), ToString(ssi._item, _skillLevel._coolTime_passive2), _skillLevel._dPoint);
					}
					else if (ssb._type == 2)
					{
						languageData ldata = LanguageManager.getData(ssi._item._protoID + "_desc_l_" + (ssb._idx + 1) + "_2", false);
						if (ldata != null)
							_s_skillLevel_desc = string.Format(ldata._data, _skillLevel._coolTime_passive2, _skillLevel._mp, _skillLevel._dPoint);
						else
							_s_skillLevel_desc = string.Format(LanguageManager.getText(ssi._item._protoID + "_desc_l_def_2", true), gu.NumToPercent(1f - _skillLevel._coolTime_passive2, true), gu.NumToPercent(1f - _skillLevel._mp, true), _skillLevel._mPoint);
					}
					else if (ssb._type == 3 || ssb._type == 4)
					{
						languageData ldata = LanguageManager.getData(ssi._item._protoID + "_desc_l_" + (ssb._idx + 1) + "_3", false);
						if (ldata != null)
							_s_skillLevel_desc = string.Format(ldata._data, _skillLevel._level, _skillLevel._lPoint > 0 ? _skillLevel._lPoint : _skillLevel._dPoint);
						else
							_s_skillLevel_desc = string.Format(LanguageManager.getText(ssi._item._protoID + "_desc_l_def_3", true), _skillLevel._level, _skillLevel._lPoint);
					}
			}
		}

		// At _r 0, _y2 equals the full height, _xl is -_splitX and _xr is width minus _splitX, so
		// both strips sit off the panel; at _r 1 all four offsets reach 0 except _y1, which
		// reaches minus the height.
		_r = gu.LerpSin(_advTime);
		_y1 = _r * -_CurPS.height;
		_y2 = _CurPS.height + _y1;
		_xl = _r * _splitX - _splitX;
		_xr = _CurPS.width - _splitX - _r * (_CurPS.width - _splitX);

		if (_advTime < 1f)
		{
			// _advTime is clamped at 1 and tells the window the slide is done, so it stops
			// advancing on later frames.
			_advTime += gu._uiDeltaTime * _speed;
			if (_advTime > 1f)
			{
				_advTime = 1f;
				_sWin._skillInfoAnim = false;
			}
		}
	}

	public void DrawWinItem(bool Draw)
	{
		// Only the first panel in the window's list draws the shadow above itself and the fixed
		// foreground behind the sliding parts.
		if (_sWin._listSkillInfo[0] == this)
			gu.DrawTexture(_trShadow._texture, _CurPS.x, _CurPS.y + 1 - _trShadow._th, _CurPS.width, _trShadow._th, gu._colorWhite, true, _UsingViewport);
		GUILayout.BeginArea(_CurVP);
		if (Draw && _blendType != uiBlendType.Normal)
		{
			if (_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail)
			{
				// The detail tiling X is anchored to the first slot button, so the pattern moves
				// with the scrolled list; the Y follows the slide plus _day.
				if (_slot._listItemBtn.Count > 0)
					_detailTileX = -_slot._listItemBtn[0]._CurPS.x;
				_detailTileY = _y2 + _day;
			}
			gu.SetUIBlendType(_blendType, _texBlend, _texLightMap, _texDetailMap, _CurPS.x, _CurPS.y, _detailTileS, _detailTileX, _detailTileY);
		}

		// Textures are drawn from y 1, so the height drops by 1 to stay inside the area.
		float		h = _CurPS.height - 1;
		if (_sWin._listSkillInfo[0] == this)
			gu.DrawTexture(_texFG, 0, 1, _CurPS.width, h, gu._colorWhite, false, _UsingViewport);
		if (Draw)
		{
			// The background is dimmed to half of _r as alpha only when several panels are open,
			// for example 0.5 when the slide is finished.
			if (_sWin._listSkillInfo.Count > 1)
			{
				gu._tmpC = gu._colorWhite;
				gu._tmpC.a = _r * 0.5f;
				gu.DrawTexture(_texBG, 0, 1, _CurPS.width, h, gu._tmpC, true, _UsingViewport);
			}

			// Plain panels slide the whole foreground up from below and clear _skillLevel, so the
			// learn button sees no level entry.
			if (_type < 10)
			{
				gu.DrawTexture(_texFG, 0, 1 + _y2, _CurPS.width, h, _CurColor, false, _UsingViewport);
				_skillLevel = null;
			}
			else if (_type == 10)
			{
				gu.DrawTexture(_texFG, _xl, 1, _splitX, h, _CurColor, false, _UsingViewport);
				gu.DrawTexture(_texFG, _splitX, 1 + _y2, _CurPS.width - _splitX, h, _CurColor, false, _UsingViewport);

				skill_slot_item ssi = (skill_slot_item) _btn;

				// The icon is square and fills the height minus both margins, for example h 100
				// with _iconY 10 gives 80.
				float iw = h - _iconY - _iconY;
				// Without _itemData the icon uses the monotone material, with the current colour's
				// red as luminosity; the shared material is reset afterwards, so later draws use
				// the default material.
				if (ssi._itemData == null)
				{
					gu._setMtrlUI = gu._mtrlUI_Monotone;
					gu._setMtrlUI.SetFloat("_Luminosity", _CurColor.r);
				}
				else gu._setMtrlUI = null;
				gu.DrawTexture(ssi._item._imgEx, _iconX + _xl, _iconY, iw, iw, _CurColor, true, _UsingViewport);
				if (ssi._itemData == null)
					gu._setMtrlUI = null;

				if (_s_item_desc != null)
					gu.DrawTextShadow(_s_item_desc, gu._rectZero, _textX, _textY + _y2, _sWin._fontSize1, TextAnchor.MiddleLeft, _CurColor);
				_skillLevel = null;
			}

			else if (_type == 20)
			{
				gu.DrawTexture(_texFG, _xl, 1, _splitX, h, _CurColor, false, _UsingViewport);
				// The right strip starts at _xr plus _splitX, so it slides in from the right as
				// _xr falls to 0.
				gu.DrawTexture(_texFG, _xr + _splitX, 1, _CurPS.width - _splitX, h, _CurColor, false, _UsingViewport);

				skill_slot_item ssi = (skill_slot_item) _btn.GetParent();

				float iw = h - _iconY - _iconY;
				if (ssi._itemData == null)
				{
					gu._setMtrlUI = gu._mtrlUI_Monotone;
					gu._setMtrlUI.SetFloat("_Luminosity", _CurColor.r);
				}
				else gu._setMtrlUI = null;
				gu.DrawTexture(ssi._item._imgEx, _iconX + _xl, _iconY, iw, iw, _CurColor, true, _UsingViewport);
				if (ssi._itemData == null)
					gu._setMtrlUI = null;

				if (_s_skillLevel_desc != null)
					gu.DrawTextShadow(_s_skillLevel_desc, gu._rectZero, _xr + _textX, _textY, _sWin._fontSize1, TextAnchor.MiddleLeft, _CurColor);

				// The required level is shown only when it is above 1, and it is tinted red while
				// it exceeds the player's level.
				if (_skillLevel != null && _skillLevel._needLevel > 1)
				{
					int playerLv = netPeer._this.GetCurCharData()._level;
					// The font size is 5/8 of _fontSize1 here (32 becomes 16 + 4 = 20) and 9/16 in
					// the other branch (32 becomes 18).
					if (_btnLearn._Enable || (ssi._item._itemType != itemType.passive1
					                          && ssi._item._itemType != itemType.passive2
					                          && ssi._item._itemType != itemType.passive3
					                          && ssi._item._itemType != itemType.passive4
					                          && ssi._item._itemType != itemType.passive5))
						gu.DrawTextShadow(string.Format(_s_item_need, _skillLevel._needLevel), gu._rectZero, _xr + _CurPS.width - _textLevelX, _textLevelY, (_sWin._fontSize1>>1) + (_sWin._fontSize1>>3), TextAnchor.MiddleCenter, _skillLevel._needLevel > playerLv ? _CurColor * gu._colorRed : _CurColor);
					else
						gu.DrawTextShadow(string.Format(_s_item_need, _skillLevel._needLevel), gu._rectZero, _xr + _CurPS.width - _textLevelX2, _textLevelY2, (_sWin._fontSize1>>1) + (_sWin._fontSize1>>4), TextAnchor.MiddleCenter, _skillLevel._needLevel > playerLv ? _CurColor * gu._colorRed : _CurColor);
				}
			}
		}
		GUILayout.EndArea();
	}
}
