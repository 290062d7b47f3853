/*
 * Represents one skill or passive item row in the skill window: finds the player's owned copy,
 * tracks its three levels, handles selection and press animation, and draws level indicators and
 * the icon. Update scans the skill inventory each frame for a matching proto id, then reads
 * `_dLevel`, `_mLevel` and `_sLevel` and derives `_curLevel`. LateUpdate selects the item on
 * release or when `_select` is set, and animates `_px`/`_py`. The child skill_slot_btn objects
 * read these offsets and levels. The static `_pressedBtn` is shared with skill_slot_btn, so only
 * one item or slot counts as pressed at a time.
 */
using UnityEngine;
using System;

public class skill_slot_item : ItemBtnBase
{
    /// <summary>
    /// Whichever item or slot was selected last; both classes write it and compare against it to
    /// avoid reopening the info window.
    /// </summary>
    public static BtnBase _pressedBtn;
    [NonSerialized]
    public protoItem _item;
    [NonSerialized]
    public itemData _itemData;
    /// <summary>
    /// Learned counts read from the owned item data, copied into these fields; they keep their last
    /// values when no owned copy is found.
    /// </summary>
    [NonSerialized]
    public int _dLevel;
    [NonSerialized]
    public int _mLevel;
    [NonSerialized]
    public int _sLevel;
    /// <summary>
    /// Highest of the three levels, capped at the level table length; the slot buttons use it to
    /// decide which later slots can open.
    /// </summary>
    [NonSerialized]
    public int _curLevel;
    /// <summary>
    /// Press offsets animated between 0 and `_pressDepth`; the item and its slot buttons are drawn
    /// shifted by them.
    /// </summary>
    [NonSerialized]
    public float _px;
    [NonSerialized]
    public float _py;
    [NonSerialized]
    public skill_win _root;
    [NonSerialized]
    public skill_slot _parent;
    [NonSerialized]
    public bool _focus;
    [NonSerialized]
    public bool _select;
    /// <summary>
    /// Level from the previous Update, used only to detect a change and refresh the item's level
    /// string.
    /// </summary>
    int _prevLevel;

    public float _pressDepth = 2f;
    public Color _defColor = gu._colorWhite;
    public Color _pressColor = gu._colorGray;
    public float _animSpeed = 1f;
    [NonSerialized]
    public Color _curColor = gu._colorWhite;

    float _itemScale = 0.85f;
    float _itemBGOuter = 4f; //원 배경의 검게 확대 수치
    /// <summary>
    /// Maps a level count to indicator fill: level 0 to 0, 2 to 0.5, and both 4 and 5 to full. Only
    /// levels 0 to 5 have entries.
    /// </summary>
    float[] _r1 = { 0f, 0.25f, 0.5f, 0.75f, 1f, 1f };

    /// <summary>
    /// Runs once, guarded by `_initItemBtnBase`. UI scaling is applied only when SetCurUIScale
    /// reports a scale.
    /// </summary>
    public override void Start()
    {
        if (_initItemBtnBase) return;
        _initItemBtnBase = true;
        Init_ItemBtnBase(false);
        _btnType = btnType.skill_slot_item;
        _root = (skill_win)GetRoot();
        _parent = (skill_slot)_Parent;
		if(SetCurUIScale()) {
			_pressDepth = GetUIScale(_pressDepth);
			_animSpeed = GetUIScale(_animSpeed);
			// Order matters here. The outer ring size is scaled using `_itemScale` before
			// `_itemScale` itself is scaled. For example, 4 × 0.85 = 3.4 is passed to GetUIScale.
			_itemBGOuter = GetUIScale(_itemBGOuter * _itemScale);
			_itemScale = _itemScale * _CurUIScale;
		}
    }

    public override void SetItem(System.Object obj)
    {
        _item = (protoItem)obj;
    }

    /// <summary>
    /// Clears `_itemData` every frame, so an item that leaves the inventory draws as unowned at
    /// once. The first matching entry wins.
    /// </summary>
    void Update()
    {
        _itemData = null;
        if (gProto._this._invenSkillItem != null &&
            gProto._this._invenSkillItem.Count > 0)
        {
            foreach(itemData _lst in gProto._this._invenSkillItem)
            {
                if (_lst._protoID == _item._protoID)
                {
                    // A matched entry that has a parent is replaced by that parent for level
                    // reading and display.
                    _itemData = (_lst._parent == null) ? _lst : _lst._parent;
                    // Example: levels 2, 3 and 1 give `_curLevel` 3. With a table of length 3, a
                    // maximum of 4 is capped to 3.
                    _itemData.GetSkillExValue(ref _dLevel, ref _mLevel, ref _sLevel);
                    _prevLevel = _curLevel;
                    _curLevel = _dLevel;
                    if (_curLevel < _mLevel) _curLevel = _mLevel;
                    if (_curLevel < _sLevel) _curLevel = _sLevel;
                    if (_curLevel >= _lst._proto._skillLevel.Length) _curLevel = _lst._proto._skillLevel.Length;
                    // The level string is rewritten only on change; a level of 0 clears it.
                    if (_prevLevel != _curLevel)
                    {
                        if (_curLevel == 0) _itemData._strLevel = null;
                        else _itemData._strLevel = _curLevel.ToString();
                    }
                    break;
                }
            }
        }
    }

    public void LateUpdate()
    {
        if (_deferredDrawCount > 0) return;
        WaitResponse();
        if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
        { _BtnStat = BtnStat.BtnStat_E; }
        // Selection happens on release (R1) when this item does not hold the lock, or when
        // `_select` was set externally. That flag is consumed here. Every other sibling item loses
        // focus.
        if ((BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1) || _select)
        {
            _select = false;
            if(_pressedBtn != this)  _root.CreateWin_skillInfo(10, this);
            _pressedBtn = this;
            foreach (BtnBase slot in _parent._child)
            {
                if (this != slot && slot._btnType == btnType.skill_slot_item)
                    ((skill_slot_item)slot)._focus = false;
            }
            _focus = true;
        }
        // Example: with a delta of 0.01 and `_animSpeed` 1, each frame moves the offsets by 0.25
        // toward `_pressDepth` (2 before UI scaling).
        float dtime = gu._uiDeltaTime * _animSpeed * 25f;
        if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2)
        {
            _px += dtime;
            if (_px > _pressDepth) _px = _pressDepth;
            _py += dtime;
            if (_py > _pressDepth) _py = _pressDepth;
            // The color reaches `_pressColor` exactly at full depth and blends linearly before
            // that; releasing blends back the same way.
            if (_px == _pressDepth)
            { _curColor = _pressColor; }
            else
            { _curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth); }
        }
        else
        {
            _px -= dtime;
            if (_px < 0f) _px = 0f;
            _py -= dtime;
            if (_py < 0f) _py = 0f;
            if (_px == 0f)
            { _curColor = _defColor; }
            else
            { _curColor = Color.Lerp(_pressColor, _defColor, 1f - (_px / _pressDepth)); }
        }
        _chkParentOutScreen = true;
    }

    public override void DrawItem(bool Draw)
    {
        if (!Draw) return;
        if (_item == null) return;
        float iconX = _px + _root._iconAX;
        float iconY = _py + _root._iconAY;
        if (Draw && _blendType != uiBlendType.None)
        {
            if (_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail)
            {
                if (_detailSpdX != 0f) _detailTileX -= gu._uiDeltaTime * _detailSpdX;
                if (_detailSpdY != 0f) _detailTileY += gu._uiDeltaTime * _detailSpdY;
            }
            gu.SetUIBlendType(_blendType, _texBlend, _texLightMap, _texDetailMap, _CurPS.x - _px, _CurPS.y + _py, _detailTileS, _detailTileX, _detailTileY);
        }
        // The focused item gets a different background. Indicators below sit at the root's skill x
        // plus the press offset.
        gu.DrawTexture(this, _focus ? _root._solidBGFocus : _root._solidBG, _px, _py, _CurPS.width, _CurPS.height, _curColor, false, _UsingViewport);
        float xx = _CurPS.x + _root._skill_x + _px;
        float yy;
        if (_item._itemType == itemType.skill)
        {
            yy = _CurPS.y + _root._skill_y1 + _py;
            gu.DrawTexture(_root._skill_attA_bg, xx, yy, _curColor, false, _UsingViewport);
            // Indicator fill comes from the `_r1` table by level count, so a level above 5 would
            // index past its end.
            UIManagerGame._this.DrawIndicator(_root._skill_attA_cur, xx, yy, _r1[_dLevel], _curColor);
            yy = _CurPS.y + _root._skill_y2 + _py;
            gu.DrawTexture(_root._skill_ct_bg, xx, yy, _curColor, false, _UsingViewport);
            UIManagerGame._this.DrawIndicator(_root._skill_ct_cur, xx, yy, _r1[_mLevel], _curColor);
            yy = _CurPS.y + _root._skill_y3 + _py;
            gu.DrawTexture(_root._skill_join_bg, xx, yy, _curColor, false, _UsingViewport);
            // The join indicator shows at least half fill (index 2) once either damage or mp level
            // reaches 2, even while `_sLevel` is below 2.
            UIManagerGame._this.DrawIndicator(_root._skill_join_cur, xx, yy, _r1[(_sLevel < 2 && (_dLevel >= 2 || _mLevel >= 2)) ? 2 : _sLevel], _curColor);
        }
        else if (_item._itemType == itemType.passive1)
        {
            yy = _CurPS.y + _root._skill_y2 + _py;
            gu.DrawTexture(_root._skill_attD_bg, xx, yy, _curColor, false, _UsingViewport);
            UIManagerGame._this.DrawIndicator(_root._skill_attD_cur, xx, yy, _r1[_dLevel], _curColor);
        }
        else if (_item._itemType == itemType.passive2)
        {
            yy = _CurPS.y + _root._skill_y2 + _py;
            gu.DrawTexture(_root._skill_def_bg, xx, yy, _curColor, false, _UsingViewport);
            UIManagerGame._this.DrawIndicator(_root._skill_def_cur, xx, yy, _r1[_dLevel], _curColor);
        }
        else if (_item._itemType == itemType.passive3)
        {
            yy = _CurPS.y + _root._skill_y2 + _py;
            gu.DrawTexture(_root._skill_spd_bg, xx, yy, _curColor, false, _UsingViewport);
            UIManagerGame._this.DrawIndicator(_root._skill_spd_cur, xx, yy, _r1[_dLevel], _curColor);
        }
        else if (_item._itemType == itemType.passive4)
        {
            yy = _CurPS.y + _root._skill_y2 + _py;
            gu.DrawTexture(_root._skill_acc_bg, xx, yy, _curColor, false, _UsingViewport);
            UIManagerGame._this.DrawIndicator(_root._skill_acc_cur, xx, yy, _r1[_dLevel], _curColor);
        }
        else if (_item._itemType == itemType.passive5)
        {
            yy = _CurPS.y + _root._skill_y2 + _py;
            gu.DrawTexture(_root._skill_ca_bg, xx, yy, _curColor, false, _UsingViewport);
            // The fifth passive has its own fill: none when unowned, half at `_sLevel` 0, full
            // otherwise.
            UIManagerGame._this.DrawIndicator(_root._skill_ca_cur, xx, yy, (_itemData != null ? (_sLevel == 0 ? 0.5f : 1f) : 0f), _curColor);
        }
        gu._setMtrlUI = null;
        if (_item._img != null)
        {
            gu.DrawTexture(this, _root._iconBG, (iconX - _itemBGOuter), (iconY - _itemBGOuter), _itemScale, gu._colorWhite, true, _UsingViewport, true);

            // Owned items are drawn through the game item renderer. Unowned ones are drawn from
            // the proto image with the monotone material, with luminosity taken from the press
            // color's red channel.
            if (_itemData != null)
            {
                gu.DrawGameItem(itemDrawType.Reward, statType.none, this, _itemData, iconX, iconY, _itemScale, _curColor, true, _UsingViewport, false, false);
            }
            else
            {
                gu._tmpR.x = _CurPS.x + iconX;
                gu._tmpR.y = _CurPS.y + iconY;
                gu._tmpR.width = _itemScale * _item._img.width;
                gu._tmpR.height = _itemScale * _item._img.height;
                gu._mtrlUI_Monotone.color = gu._colorWhite;
                gu._mtrlUI_Monotone.SetFloat("_Monotone", 1f);
                gu._mtrlUI_Monotone.SetFloat("_Luminosity", _curColor.r);
                gu.drawTexture(_item._img, gu._tmpR, gu._mtrlUI_Monotone);
            }
        }
        // Sets the state drawn on the next frame: pressed while this item holds the input lock,
        // released otherwise.
        SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_R1);
    }
}
