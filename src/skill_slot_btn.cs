/*
 * Drives one level slot of a skill or passive item in the skill window, deciding each frame
 * whether that level is shown, learned or learnable and drawing it to match. Start picks texture
 * resource types from the parent item's type and `_type`, then keeps the resulting default
 * textures and loads a second learned-state set. LateUpdate reads the parent skill_slot_item's
 * levels (`_dLevel`, `_mLevel`, `_sLevel`, `_curLevel`) and `_itemData`, computes `_able`,
 * `_learned` and `_Show`, and swaps the four button textures. DrawButton then tints by those flags
 * and overlays a level-number texture. The static `skill_slot_item._pressedBtn` is shared with the
 * item class, so pressing here also clears the item selection.
 */
using UnityEngine;
using System;

public class skill_slot_btn : BtnBasePressAnim
{
    /// <summary>
    /// Texture resource types for the learned look; Start sets them and loads them into
    /// `_TextureE1` to `_TextureE4`.
    /// </summary>
    [NonSerialized]
    public texResType _texResTypeE1;
    [NonSerialized]
    public texResType _texResTypeE2;
    [NonSerialized]
    public texResType _texResTypeE3;
    [NonSerialized]
    public texResType _texResTypeE4;
    /// <summary>
    /// Resolution entries fetched in Start for the learned-look types; any that come back null
    /// leave the matching learned texture unset.
    /// </summary>
    texResolution _texRE1;
    texResolution _texRE2;
    texResolution _texRE3;
    texResolution _texRE4;

    [NonSerialized]
    public Texture _TextureE1;
    [NonSerialized]
    public Texture _TextureE2;
    [NonSerialized]
    public Texture _TextureE3;
    [NonSerialized]
    public Texture _TextureE4;
    [NonSerialized]
    public Texture _defTexture1;
    Texture _defTexture2;
    Texture _defTexture3;
    Texture _defTexture4;

    /// <summary>
    /// Selects which parent level this slot tracks in LateUpdate: 1 uses `_dLevel`, 2 uses
    /// `_mLevel`, and 3 and 4 use `_sLevel`.
    /// </summary>
    public int _type = 1;
    public int _idx;
	[NonSerialized]
	public skill_slot_item _parent;
    [NonSerialized]
    public bool _learned;
    [NonSerialized]
    public bool _able;
    /// <summary>
    /// Direction flag for the pulsing press animation in AnimButton: false while the press depth
    /// grows, true while it shrinks.
    /// </summary>
    bool _pOnOff;
    float _pTime;

    /// <summary>
    /// Texture types are assigned before `Init_BtnBasePressAnim`, and the defaults are copied after
    /// it. For an item type not listed, or a skill item with `_type` 4, no texture type is set
    /// here.
    /// </summary>
    void Start()
    {
        _parent = (skill_slot_item)transform.parent.GetComponent<BtnBase>();
        if (_parent._item._itemType == itemType.skill)
        {
            if (_type == 1)
            {
                _texResType1 = _texResType2 = texResType.skill_attA_btn2;
                _texResType3 = texResType.skill_attA_btn;
                _texResType4 = texResType.skill_attA_btn2;
                _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_attA_btn;
            }
            else if (_type == 2)
            {
                _texResType1 = _texResType2 = texResType.skill_ct_btn2;
                _texResType3 = texResType.skill_ct_btn;
                _texResType4 = texResType.skill_ct_btn2;
                _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_ct_btn;
            }
            else if (_type == 3)
            {
                _texResType1 = _texResType2 = texResType.skill_join_btn2;
                _texResType3 = texResType.skill_join_btn;
                _texResType4 = texResType.skill_join_btn2;
                _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_join_btn;
            }
        }
        else if (_parent._item._itemType == itemType.passive1)
        {
            _texResType1 = _texResType2 = texResType.skill_attD_btn2;
            _texResType3 = texResType.skill_attD_btn;
            _texResType4 = texResType.skill_attD_btn2;
            _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_attD_btn;
        }
        else if (_parent._item._itemType == itemType.passive2)
        {
            _texResType1 = _texResType2 = texResType.skill_def_btn2;
            _texResType3 = texResType.skill_def_btn;
            _texResType4 = texResType.skill_def_btn2;
            _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_def_btn;
        }
        else if (_parent._item._itemType == itemType.passive3)
        {
            _texResType1 = _texResType2 = texResType.skill_spd_btn2;
            _texResType3 = texResType.skill_spd_btn;
            _texResType4 = texResType.skill_spd_btn2;
            _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_spd_btn;
        }
        else if (_parent._item._itemType == itemType.passive4)
        {
            _texResType1 = _texResType2 = texResType.skill_acc_btn2;
            _texResType3 = texResType.skill_acc_btn;
            _texResType4 = texResType.skill_acc_btn2;
            _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_acc_btn;
        }
        else if (_parent._item._itemType == itemType.passive5)
        {
            _texResType1 = _texResType2 = texResType.skill_ca_btn2;
            _texResType3 = texResType.skill_ca_btn;
            _texResType4 = texResType.skill_ca_btn2;
            _texResTypeE1 = _texResTypeE2 = _texResTypeE3 = _texResTypeE4 = texResType.skill_ca_btn;
        }
        // Skip-free order matters: the default-texture copies below read whatever this
        // initialization leaves in `_Texture1` to `_Texture4`.
        Init_BtnBasePressAnim(false);
        _btnType = btnType.skill_slot_btn;
        _defTexture1 = _Texture1;
        _defTexture2 = _Texture2;
        _defTexture3 = _Texture3;
        _defTexture4 = _Texture4;
        // Learned-look textures are fetched once here and reused every frame in LateUpdate.
        _texRE1 = TextureResolutionManager.GetTexRes(_texResTypeE1);
        _texRE2 = TextureResolutionManager.GetTexRes(_texResTypeE2);
        _texRE3 = TextureResolutionManager.GetTexRes(_texResTypeE3);
        _texRE4 = TextureResolutionManager.GetTexRes(_texResTypeE4);
        if (_texRE1 != null) _TextureE1 = _texRE1._texture;
        if (_texRE2 != null) _TextureE2 = _texRE2._texture;
        if (_texRE3 != null) _TextureE3 = _texRE3._texture;
        if (_texRE4 != null) _TextureE4 = _texRE4._texture;
        // Shifts the slot down by half of the parent's height, adding to the y already set in
        // `_PosSize`.
        _PosSize.y = (int)(_Parent._PosSize.height * 0.5f + _PosSize.y);
    }

    /// <summary>
    /// Rebuilds `_CurPS` from `_PosSize`, then adds the parent item's press offset so the slot
    /// moves with its item. It also copies the parent's off-screen flag. Hidden slots are left
    /// untouched.
    /// </summary>
    public void SetShowPosSize(bool change)
	{
		if(_Show)
		{
			if(change) ButtonUpdate_PosColor();
			SetCurPS(ref _CurPS, _PosSize);
            // `_px` and `_py` are animated by skill_slot_item.LateUpdate, from 0 up to its
            // `_pressDepth`.
            _CurPS.x += _parent._px;
            _CurPS.y += _parent._py;
            _isOutScreen = _parent._isOutScreen;
		}
	}

    /// <summary>
    /// Per-frame flow: position, input state, press handling, availability (`_able`), then show and
    /// learned state with texture choice, then the drawn state and the press animation.
    /// </summary>
    public void LateUpdate()
    {
        SetShowPosSize(false);
        // Uses the visibility from the previous frame; `_Show` is recomputed further down.
        if (IsShow() == false) return;
        WaitResponse();
        // While another button holds the input lock, this slot is forced to state E unless it is
        // disabled.
        if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
        { _BtnStat = BtnStat.BtnStat_E; }
        // On the frame this slot is pressed, it opens the skill info window only when it was not
        // already the pressed button. It then becomes the shared pressed button and the root's
        // current slot.
        if (_BtnStat == BtnStat.BtnStat_P1)
        {
            if (skill_slot_item._pressedBtn != this) _parent._root.CreateWin_skillInfo(20, this);
            skill_slot_item._pressedBtn = this;
            _parent._root._curSkillSlotBtn = this;
            // Walks the children of the parent's parent. It unfocuses every other skill item and
            // resets each slot button found there to state O, refreshing its position. It then
            // marks this slot's item as focused.
            foreach (BtnBase slot in _parent._parent._child)
            {
                if (_parent != slot && slot._btnType == btnType.skill_slot_item)
                    ((skill_slot_item)slot)._focus = false;
				if(slot._btnType == btnType.skill_slot_btn) {
					slot._BtnStat = BtnStat.BtnStat_O;
					((skill_slot_btn)slot).SetShowPosSize(true);
				}
                _parent._focus = true;
            }
        }
        // A slot can only be learnable when the player owns the item; without item data `_able`
        // stays false and the loop is skipped.
        _able = _parent._itemData == null ? false : true;
        if (_able)
        {
            //자신 이전 레벨들 가능여부 판단
            for (int n = 0; n <= _idx && n < _parent._item._skillLevel.Length; n++)
            {
                // Each type only evaluates levels that carry its own stat (damage, mp, or `_level`
                // above 1); other levels leave `_able` unchanged. `max1` is the first level index
                // carrying that stat.
                skillLevel sl = _parent._item._skillLevel[n];
                if (_type == 1)
                {
                    if (sl._damage_passive1 > 0f)
                    {
                        int max1 = 0;
                        for (int ix = 0; ix < _parent._item._skillLevel.Length; ix++)
                        {
                            if(_parent._item._skillLevel[ix]._damage_passive1 > 0f)
                            {
                                max1 = ix;
                                break;
                            }
                        }
                        // For slots above the first stat level, reaching this slot's own index
                        // means every earlier level passed, so the current `_able` stands.
                        if(_idx > max1 && n >= _idx)//이전 slot에서 문제 없음
                        {
                            break;
                        }
                        // Example for type 1 with `max1`=1 and `_curLevel`>=`_idx`. `_idx`=2 with
                        // `_dLevel`=2 stays able. `_idx`=3 with `_dLevel`=2 fails at n=2, since
                        // 2<=2. `_dLevel`=4 fails at once, since 4>3. So only the slot whose index
                        // equals the learned count is able.
                        if (_parent._curLevel < _idx)//이전단계 개방도
                        { _able = false; }
                        else if (_parent._dLevel > _idx)
                        { _able = false; }
                        else if (_idx > max1 && _parent._dLevel <= n)
                        { _able = false; }
                        else//가능
                        { _able = true; }
                    }
                }
                else if (_type == 2)
                {
                    if (sl._mp > 0f)
                    {
                        int max1 = 0;
                        for (int ix = 0; ix < _parent._item._skillLevel.Length; ix++)
                        {
                            if (_parent._item._skillLevel[ix]._mp > 0f)
                            {
                                max1 = ix;
                                break;
                            }
                        }
                        if (_idx > max1 && n >= _idx)//이전 slot에서 문제 없음
                        {
                            break;
                        }
                        if (_parent._curLevel < _idx)//이전단계 개방도
                        { _able = false; }
                        else if (_parent._mLevel > _idx)
                        { _able = false; }
                        else if (_idx > max1 && _parent._mLevel <= n)
                        { _able = false; }
                        else//가능
                        { _able = true; }
                    }
                }
                else if (_type == 3)
                {
                    if (sl._level > 1)
                    {
                        int max1 = 0;
                        for (int ix = 0; ix < _parent._item._skillLevel.Length; ix++)
                        {
                            if (_parent._item._skillLevel[ix]._level > 1)
                            {
                                max1 = ix;
                                break;
                            }
                        }
                        if (_idx > max1 && n >= _idx)//이전 slot에서 문제 없음
                        {
                            break;
                        }
                        if (_parent._curLevel < _idx)//이전단계 개방도
                        { _able = false; }
                        else if (_parent._sLevel > _idx)
                        { _able = false; }
                        else if (_idx > max1 && _parent._sLevel <= n)
                        { _able = false; }
                        else//가능
                        { _able = true; }
                    }
                }
                else if (_type == 4)
                {
                    // Type 4 has no per-level stat filter: it runs for every n up to `_idx`. It
                    // uses the first level with `_level` above 0 and compares against `_sLevel`.
                    int max1 = 0;
                    for (int ix = 0; ix < _parent._item._skillLevel.Length; ix++)
                    {
                        if (_parent._item._skillLevel[ix]._level > 0)
                        {
                            max1 = ix;
                            break;
                        }
                    }
                    if (_idx > max1 && n >= _idx)//이전 slot에서 문제 없음
                    {
                        break;
                    }
                    if (_parent._curLevel < _idx)//이전단계 개방도
                    { _able = false; }
                    else if (_parent._sLevel > _idx)
                    { _able = false; }
                    else if (_idx > max1 && _parent._sLevel <= n)
                    { _able = false; }
                    else//가능
                    { _able = true; }
                }
                // The first failing level ends the scan, so `_able` is false for this slot.
                if(_able == false)
                { break; }
            }
        }
        // Slots whose index is past the item's level table are hidden.
        if (_idx < _parent._item._skillLevel.Length)
        {
            skillLevel sl = _parent._item._skillLevel[_idx];
            if (_type == 1)
            {
                if (sl._damage_passive1 > 0)
                {
                    _Show = true;
                    // Not learned while the item is unowned or its learned count has not passed
                    // this index; for example, `_dLevel`=2 marks indices 0 and 1 learned.
                    if (_parent._itemData == null || _parent._dLevel <= _idx)//배우지 않음
                    {
                        _learned = false;
                        if (_able)
                        {
                            _Texture1 = _defTexture1;
                            _Texture2 = _defTexture2;
                            _Texture3 = _defTexture3;
                            _Texture4 = _defTexture4;
                        }
                        else
                        {
                            // An unavailable, unlearned slot keeps only the third texture, set to
                            // the second default texture.
                            _Texture1 = _Texture2 = _Texture4 = null;
                            _Texture3 = _defTexture2;
                        }
                    }
                    else//배움
                    {
                        _learned = true;
                        // Only index 4 gets the full learned texture set; other learned slots show
                        // just the learned third texture.
                        if (_idx == 4)
                        {
                            _Texture1 = _TextureE1;
                            _Texture2 = _TextureE2;
                            _Texture3 = _TextureE3;
                            _Texture4 = _TextureE4;
                        }
                        else
                        {
                            _Texture1 = _Texture2 = _Texture4 = null;
                            _Texture3 = _TextureE3;
                        }
                    }
                }
                else { _Show = false; }
            }
            else if (_type == 2)
            {
                if (sl._mp > 0)
                {
                    _Show = true;
                    if (_parent._itemData == null || _parent._mLevel <= _idx)//배우지 않음
                    {
                        _learned = false;
                        if (_able)
                        {
                            _Texture1 = _defTexture1;
                            _Texture2 = _defTexture2;
                            _Texture3 = _defTexture3;
                            _Texture4 = _defTexture4;
                        }
                        else
                        {
                            _Texture1 = _Texture2 = _Texture4 = null;
                            _Texture3 = _defTexture2;
                        }
                    }
                    else//배움
                    {
                        _learned = true;
                        if (_idx == 4)
                        {
                            _Texture1 = _TextureE1;
                            _Texture2 = _TextureE2;
                            _Texture3 = _TextureE3;
                            _Texture4 = _TextureE4;
                        }
                        else
                        {
                            _Texture1 = _Texture2 = _Texture4 = null;
                            _Texture3 = _TextureE3;
                        }
                    }
                }
                else { _Show = false; }
            }
            else if (_type == 3)
            {
                if (sl._level > 1)
                {
                    _Show = true;
                    if (_parent._itemData == null || _parent._sLevel <= _idx)//배우지 않음
                    {
                        _learned = false;
                        if (_able)
                        {
                            _Texture1 = _defTexture1;
                            _Texture2 = _defTexture2;
                            _Texture3 = _defTexture3;
                            _Texture4 = _defTexture4;
                        }
                        else
                        {
                            // Type 3 exception: once `_sLevel` reaches 4, slots from index 4 up
                            // that are not able show the first default texture in all four states.
                            if (_parent._sLevel >= 4 && _idx >= 4)
                            {
                                _Texture1 = _Texture2 = _Texture3 = _Texture4 = _defTexture1;
                            }
                            else
                            {
                                _Texture1 = _Texture2 = _Texture4 = null;
                                _Texture3 = _defTexture2;
                            }
                        }
                    }
                    else//배움
                    {
                        _learned = true;
                        if (_idx == 4)
                        {
                            _Texture1 = _TextureE1;
                            _Texture2 = _TextureE2;
                            _Texture3 = _TextureE3;
                            _Texture4 = _TextureE4;
                        }
                        else
                        {
                            _Texture1 = _Texture2 = _Texture4 = null;
                            _Texture3 = _TextureE3;
                        }
                    }
                }
                else { _Show = false; }
            }
            else if (_type == 4)
            {
                // Type 4 is always shown when its index is in range, and its full learned look
                // applies at index 1 rather than 4.
                _Show = true;
                if (_parent._itemData == null || _parent._sLevel <= _idx)//배우지 않음
                {
                    _learned = false;
                    if (_able)
                    {
                        _Texture1 = _defTexture1;
                        _Texture2 = _defTexture2;
                        _Texture3 = _defTexture3;
                        _Texture4 = _defTexture4;
                    }
                    else
                    {
                        // Type 4 exception: once `_sLevel` is at least 1, slots from index 1 up
                        // that are not able show the first default texture in all four states.
                        if (_parent._sLevel >= 1 && _idx >= 1)
                        {
                            _Texture1 = _Texture2 = _Texture3 = _Texture4 = _defTexture1;
                        }
                        else
                        {
                            _Texture1 = _Texture2 = _Texture4 = null;
                            _Texture3 = _defTexture2;
                        }
                    }
                }
                else//배움
                {
                    _learned = true;
                    if (_idx == 1)
                    {
                        _Texture1 = _TextureE1;
                        _Texture2 = _TextureE2;
                        _Texture3 = _TextureE3;
                        _Texture4 = _TextureE4;
                    }
                    else
                    {
                        _Texture1 = _Texture2 = _Texture4 = null;
                        _Texture3 = _TextureE3;
                    }
                }
            }
        }
        else { _Show = false; }
        // The draw state comes from the shared pressed button, not from this frame's input. A
        // disabled slot draws as D.
        _chkParentOutScreen = true;
        if (_Enable == false) SetDrawBtnStat(BtnStat.BtnStat_D);
        else SetDrawBtnStat(skill_slot_item._pressedBtn == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_R1);
        AnimButton();
    }

    /// <summary>
    /// Tinting depends on the flags from LateUpdate. Unlearned and not learnable slots use the
    /// monotone material, which is cleared again at the end. Learned slots use a fixed brightness.
    /// Only the plain learnable case draws `_Texture1` directly before the press animation.
    /// </summary>
    public override void DrawButton()
    {
        if (_PosSize.width == 0f) return;
        // Multiplies in the parent item's color, so the slot dims together with its item's press
        // animation.
        _curColor = _curColor * _parent._curColor;
        // The luminosity is taken from `_curColor.r` right after it is set to 1, so it is always 1
        // here.
        if(!_learned && !_able)
        {
            _curColor.r = _curColor.g = _curColor.b = 1f;
            gu._setMtrlUI = gu._mtrlUI_Monotone;
            gu._setMtrlUI.SetFloat("_Luminosity", _curColor.r);
        }
        else if(_learned)
        {
            // Learned index 4 is drawn at full brightness; other learned slots use
            // `_tabletUIScale` as their brightness value.
            _curColor.r = _curColor.g = _curColor.b = (_idx == 4) ? 1.0f : _tabletUIScale;
        }
        else
        {
            _curColor.r = _curColor.g = _curColor.b = 1f;
            gu.DrawTextureBtn(this, _Texture1, 0f, _pressRatioW, _curColor, _Alphablend, _UsingViewport);
        }
        DrawBtnBasePressAnim();
        // The level number is drawn when a first texture exists or while a press pulse is visible.
        // Without a texture, its alpha follows `_pressRatio`.
        if(_Texture1 != null || _pressRatio > 0f)
        {
            // Type 3 maps slot index 2 to number texture 0 and slot index 4 to number texture 1;
            // every other case uses the slot index directly.
            int n = _idx;
            if (_type == 3 && n == 2) n = 0;
            else if (_type == 3 && n == 4) n = 1;
            gu._tmpC = _curColor;
            if (_Texture1 == null) gu._tmpC.a = _pressRatio;
            float px, py;
            // Skill items and passive items use different number offsets from the root window.
            if (_parent._item._itemType == itemType.skill)
            {
                px = _parent._root._nX;
                py = _parent._root._nY;
            }
            else
            {
                px = _parent._root._ndX;
                py = _parent._root._ndY;
            }
            gu.DrawTexture(_parent._root._skill_n[n], _CurPS.x + px, _CurPS.y + py, gu._tmpC, true, _UsingViewport);
        }
        // Restores the default UI material only in the case that set the monotone one above.
        if (!_learned && !_able)
        { gu._setMtrlUI = null; }
        // Learnable slots get the highlight icon at the root's highlight scale.
        if(_able)
        { DrawTexture_Matrix(UIManagerGame._this._newIconItem1, 0f, 0f, gu._qIdentity, _parent._root._highLightScale, gu._colorWhite); }
    }

    /// <summary>
    /// While pressed (P1 or P2), `_press` pulses instead of holding. It rises until more than one
    /// second has accumulated in `_pTime`, then falls until `_pTime` drops below zero. When not
    /// pressed, it decays to 0 and `_pTime` resets.
    /// </summary>
    public override void AnimButton()
    {
        if (_unchanged)
        {
            _curColor.a = 1f;
            return;
        }
        // Example: with a delta of 0.01 and `_animSpeed` 1, each frame moves `_press` by 0.8.
        float dtime = gu._uiDeltaTime * _animSpeed * 80f;
        if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2)
        {
            // `_pOnOff` is not reset on release. If it is still true on the next press, the first
            // frame goes negative on `_pTime` and flips straight back to rising.
            if (!_pOnOff)
            {
                _press += dtime;
                if (_press > _pressDepth) _press = _pressDepth;
                _pTime += gu._uiDeltaTime;
                if(_pTime > 1f) _pOnOff = true;
            }
            else
            {
                _press -= dtime;
                if (_press < 0f) _press = 0f;
                _pTime -= gu._uiDeltaTime;
                if(_pTime < 0f) _pOnOff = false;
            }
            // The floor keeps `_pressRatio` above zero while pressed, so DrawButton keeps drawing
            // the level number even when `_Texture1` is null.
            if (_press < 0.001f) _press = 0.001f;
            _pressRatio = _press / _pressDepth;
            if (_press == _pressDepth)
            { _curColor = _pressColor; }
            else
            { _curColor = Color.Lerp(_defColor, _pressColor, _pressRatio); }
        }
        else
        {
            // Releasing resets the pulse timer, and the color eases back from the press color to
            // the default.
            _pTime = 0f;
            _press -= dtime;
            if (_press < 0f) _press = 0f;
            _pressRatio = _press / _pressDepth;
            if (_press == 0f)
            { _curColor = _defColor; }
            else
            { _curColor = Color.Lerp(_pressColor, _defColor, 1f - _pressRatio); }
        }
    }
}
