/*
 * Drives three kinds of rows in a pooled inventory list: item slots, a toggle bar for a second
 * stat section, and group title rows. Each row runs a per-frame update with the same steps. It
 * forces the idle state while another button holds BtnBase._lockButton, acts on press (P1/P2) or
 * release (R1), and then eases the press offsets _px/_py and the tint between _defColor and
 * _pressColor. The draw methods read those offsets, so the sprites sink and darken while pressed.
 * Drag state lives on the root gameInven_win (_dragItem, _dragBtn, _dragPos, _dragCursorPos).
 * Shared flags live in the static gameInven_slot._showStat2 and in
 * SaveData._cosAllShow/_weaAllShow.
 */
using GameData;
using System;
using UnityEngine;

/// <summary>
/// One item cell. A tap shows item detail windows and, where an equipped counterpart exists, a
/// comparison window. A horizontal swipe that starts on the icon begins a drag held on the root
/// window.
/// </summary>
public class gameInven_slot_item : gameInven_slot_item_base {
    /// <summary>
    /// Makes DrawItem use the shop draw type. On tap, it also closes comparison windows when no
    /// equipped counterpart was found.
    /// </summary>
    public bool                     _store;

    /// <summary>
    /// Y positions for the side buttons in _btns, chosen by AlignBtn from how many are shown (one,
    /// two or three). Start converts them to UI scale.
    /// </summary>
    public float                    _1Y;
    public float                    _2Y1;
    public float                    _2Y2;
    public float                    _3Y1;
    public float                    _3Y2;
    public float                    _3Y3;
    public gameInven_slot_btn[]     _btns;

    /// <summary>
    /// Tints at rest and at full press depth; the animation lerps between them.
    /// </summary>
    public Color                    _defColor = gu._colorWhite;
    public Color                    _pressColor = gu._colorGray;
    public float                    _animSpeed = 1;

    /// <summary>
    /// Grab point subtracted from the touch position to place the dragged image; it is set when a
    /// drag starts.
    /// </summary>
    [NonSerialized] public Vector2  _stDragPos;
    /// <summary>
    /// Set when this slot opens detail window 2. It keeps the drawn state at P3 until PressRelease
    /// clears it.
    /// </summary>
    [NonSerialized] public bool     _isPressed;
    /// <summary>
    /// Cleared at the end of every LateUpdate, so a true value only suppresses the tap-on-release
    /// handling in the frame it was set.
    /// </summary>
    [NonSerialized] public bool     _cBtnPressed;

    /// <summary>
    /// Lets the slot fall back to the O drawn state on the next LateUpdate, so the press animation
    /// eases out.
    /// </summary>
    public void PressRelease() {
        _isPressed = false;
    }

   
    /// <summary>
    /// The _initItemBtnBase guard makes this run once. The scale conversions below overwrite the
    /// fields in place, so a second run would scale them twice.
    /// </summary>
    public override void Start() {
        if (_initItemBtnBase)
            return;
        _initItemBtnBase = true;

        Init_ItemBtnBase();
        _btnType = btnType.gameInven_slot_item;
        _root = (gameInven_win)GetRoot();
        _parent = (gameInven_slot)_Parent;

        // The inspector values are converted to the current UI scale only when SetCurUIScale
        // reports a scale is in effect.
        if (SetCurUIScale()) {
            _pressDepth = GetUIScale(_pressDepth);
            _animSpeed = GetUIScale(_animSpeed);

            _1Y = GetUIScale(_1Y);
            _2Y1 = GetUIScale(_2Y1);
            _2Y2 = GetUIScale(_2Y2);
            _3Y1 = GetUIScale(_3Y1);
            _3Y2 = GetUIScale(_3Y2);
            _3Y3 = GetUIScale(_3Y3);
        }
    }

    /// <summary>
    /// The cast throws for an object that is not itemData. A null item is accepted and leaves the
    /// tile offsets untouched.
    /// </summary>
    public override void SetItem(System.Object obj) {
        _item = (itemData)obj;

        if (_item != null) {
            _item.LoadImage();
            // The mask keeps n in 0..255. For example, protoID 3 gives 4, and protoID 255 wraps to
            // 0, which makes both products below zero.
            int n = (_item._protoID + 1) & 0xff;
            // SetItem can be called before Start has filled _root, so the root is fetched here on
            // demand.
            if (_root == null)
                _root = (gameInven_win)GetRoot();
            // The inspector value of _detailTileX is the modulus here; after this line it holds
            // the remainder, which becomes the modulus on any later SetItem, and a zero modulus
            // leaves the offset as it is. Example: tileRnd 0.5, n 4 gives (int)(0.5*10*16) = 80,
            // then 80 % tileX.
            if ((int)_detailTileX != 0)
                _detailTileX = (int)(_root._tileRnd * 10f * n * n) % (int)_detailTileX;
            // Same remainder scheme as the X offset; for example, tileRnd 0.5 and n 4 give
            // (int)(0.5*10*3.1426*4) = 62, then 62 % tileY.
            if ((int)_detailTileY != 0)
                _detailTileY = (int)(_root._tileRnd * 10f * 3.1426f * n) % (int)_detailTileY;
        }
    }

    /// <summary>
    /// Counts the shown buttons, then assigns their Y from the matching layout. An empty array
    /// returns at once.
    /// </summary>
    public void AlignBtn() {
        if (_btns.Length == 0)
            return;

        // Hidden buttons are skipped both when counting and when positioning, so they keep their
        // old Y.
        int i = 0;
        foreach (gameInven_slot_btn n in _btns)
            if (n._Show)
                i = i + 1;

        // A count of 0 also reaches the final branch, where no button is shown and nothing moves.
        // With four or more shown, only the first three are placed.
        if (i == 1) {
            foreach (gameInven_slot_btn btn in _btns) {
                if (btn._Show) {
                    btn._PosSize.y = _1Y;
                    break;
                }
            }
        } else if (i == 2) {
            // The counter is reused as the index of the shown button, so the first shown gets _2Y1
            // and the second _2Y2.
            i = 0;
            foreach (gameInven_slot_btn btn in _btns) {
                if (btn._Show) {
                    btn._PosSize.y = (i == 0 ? _2Y1 : _2Y2);
                    if (++i == 2)
                        break;
                }
            }
        } else {
            // The first three shown buttons get _3Y1, _3Y2 and _3Y3 in array order; for example,
            // shown flags {false,true,true,true} put buttons 1, 2 and 3 at those heights.
            i = 0;
            foreach (gameInven_slot_btn btn in _btns) {
                if (btn._Show) {
                    if (i == 0)
                        btn._PosSize.y = _3Y1;
                    else if (i == 1)
                        btn._PosSize.y = _3Y2;
                    else
                        btn._PosSize.y = _3Y3;
                    if (++i == 3)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Nothing is updated while a deferred draw is pending.
    /// </summary>
    public void LateUpdate() {
        if (_deferredDrawCount > 0)
            return;

		// While another button holds the lock, this slot is forced to BtnStat_E, unless its state
		// is BtnStat_D, so it ignores input.
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;
		
        // A fresh press closes the hover detail window and the comparison icon before any tap or
        // drag is decided.
        if (_BtnStat == BtnStat.BtnStat_P1) {
            UIManagerGame._this.DestroyWin_ItemDetail2();
            UIManagerGame._this.DestroyWin_ItemDetailIcon();
        } else if (_BtnStat == BtnStat.BtnStat_P2) {
            // Gold, cash, mission, supply box and the five passive types are never draggable.
            if (_item != null &&
                _item._proto._itemType != itemType.gold && _item._proto._itemType != itemType.cash && _item._proto._itemType != itemType.mission 
                && _item._proto._itemType != itemType.supplyBox && _item._proto._itemType != itemType.passive1 && _item._proto._itemType != itemType.passive2 
                && _item._proto._itemType != itemType.passive3 && _item._proto._itemType != itemType.passive4 && _item._proto._itemType != itemType.passive5
              ) {
                {
                    charData ch = netPeer._this.GetCurCharData();
                    // Drag needs a current character and at least one of the item.
                    if (_item != null && ch != null && _item._count > 0) {
                        // Only inventory and skill lists allow dragging items out.
                        if (_parent._type == gameInvenType.inven || _parent._type == gameInvenType.skill) {
							// The drag is refused when the scroll button has taken the touch, when
							// the list has already locked scrolling, or when there is no icon
							// image to measure.
							if (!_ScrollBtnUnpress && !_parent._noUsingScroll && _item._proto._img != null) {
                                // Hit test in screen space: the touch Y is flipped by YInv. The
                                // icon rectangle adds the root position, the viewport, this slot's
                                // position and the root icon anchor.
                                float inX = _TouchStPos.x;
                                float inY = YInv(_TouchStPos.y);
                                float rX = (GetRoot()._CurPS.x + _Viewport.x + _CurPS.x + _root._iconAX);
                                float rY = (GetRoot()._CurPS.y + _Viewport.y + _CurPS.y + _root._iconAY);
                                float rWidth = _item._proto._img.width * UIElement._UIscale;
                                float rHeight = _item._proto._img.height * UIElement._UIscale;
                                // The bounds are strict, so a touch exactly on the icon edge does
                                // not start a drag.
                                if (inX > rX && inX < rX + rWidth && inY > rY && inY < rY + rHeight) {
                                    Vector2 delta = _TouchPos - _TouchStPos;
                                    // The horizontal move threshold is 20 scaled units; at
                                    // _CurUIScale 1.5 the swipe must exceed 30 pixels.
                                    if (Mathf.Abs(delta.x) > _CurUIScale * 20) {
                                        // Locks the list's scrolling so the swipe moves the item
                                        // rather than the list, and it makes the check above
                                        // refuse a second drag.
                                        _parent._noUsingScroll = true;
                                        _root._dragItem = _item;
                                        _root._dragBtn = this;

                                        _root._dragDir = 1;
                                        // Grabs the image at half its width and three quarters of
                                        // its height, so the icon sits to the upper left of the
                                        // finger.
                                        _stDragPos.x = _item._proto._img.width * 0.5f;
                                        _stDragPos.y = _item._proto._img.height * -0.75f;

                                        // Every detail window is closed once the drag begins.
                                        UIManagerGame._this.DestroyWin_ItemDetail1();
                                        UIManagerGame._this.DestroyWin_ItemDetail2();
                                        UIManagerGame._this.DestroyWin_ItemDetailIcon();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // While this slot is the drag source, the dragged image follows the touch each frame; only
        // the image position is Y-flipped, and the cursor keeps the raw touch.
        if (_root._dragBtn == this && _root._dragItem == _item) {
            _root._dragPos = _TouchPos - _stDragPos;
            _root._dragPos.y = YInv(_root._dragPos.y);
            _root._dragCursorPos = _TouchPos;
        } else if (!_root._endDrag && _BtnStat == BtnStat.BtnStat_R1 && _item != null && _item._proto != null && !_cBtnPressed) {
            Vector2 delta = _TouchPos - _TouchStPos;
            if (Mathf.Abs(delta.y) < _CurUIScale * 12.0f) {
                // Detail window 2 is only recreated when it is missing or shows another item, so
                // repeated taps on the same slot keep the open window.
                if (UIManagerGame._this._winItemDetail2 == null || UIManagerGame._this._winItemDetail2._item != _item) {
                    _isPressed = true;
                    UIManagerGame._this.CreateWin_ItemDetail2(this, _item, 2);

                    bool wearING = false;
                    // The comparison window is looked up only for types whose value shares no bits
                    // with gameInvenWearSlot.Clipping and that are not material or passive.
                    if (((int)_item._proto._itemType & (int)gameInvenWearSlot.Clipping) == 0 && _item._proto._itemType != itemType.material && _item._proto._itemType != itemType.passive1 
                        && _item._proto._itemType != itemType.passive2 && _item._proto._itemType != itemType.passive3 && _item._proto._itemType != itemType.passive4 && _item._proto._itemType != itemType.passive5) {
                        // First pass: an equip slot holding this exact item by _itemID.
                        foreach (gameInven_btn_equip e in _root._equips) {
                            if (e._equipItem != null && e._equipItem._itemID == _item._itemID) {
                                wearING = true;
                                // Detail window 1 is recreated only when it is missing, closing or
                                // showing a different item. The equip button is marked pressed to
                                // match.
                                if (UIManagerGame._this._winItemDetail1 == null || UIManagerGame._this._winItemDetail1._IsStClose || UIManagerGame._this._winItemDetail1._item != e._equipItem) {
                                    e._isPressed = true;
                                    UIManagerGame._this.DestroyWin_ItemDetail1();
                                    UIManagerGame._this.DestroyWin_ItemDetailIcon();
                                    UIManagerGame._this.CreateWin_ItemDetail1(e, e._equipItem, 1);
                                }
                                break;
                            }
                        }
                        if (!wearING) {
                            // Second pass: the first equip slot holding any item of the same type,
                            // which becomes the comparison target.
                            foreach (gameInven_btn_equip e in _root._equips) {
                                if (e._equipItem != null && e._equipItem._proto._itemType == _item._proto._itemType) {
                                    wearING = true;
                                    if (UIManagerGame._this._winItemDetail1 == null || UIManagerGame._this._winItemDetail1._IsStClose || UIManagerGame._this._winItemDetail1._item != e._equipItem) {
                                        e._isPressed = true;
                                        UIManagerGame._this.DestroyWin_ItemDetail1();
                                        UIManagerGame._this.DestroyWin_ItemDetailIcon();
                                        UIManagerGame._this.CreateWin_ItemDetail1(e, e._equipItem, 1);
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    if (_store && !wearING) {
                        UIManagerGame._this.DestroyWin_ItemDetail1();
                        UIManagerGame._this.DestroyWin_ItemDetailIcon();
                    } else {
                        // Only the inventory's own detail windows (types 1 and 2) are refreshed and
                        // given the comparison icon; upgrade, gacha and disassembly windows are not.
                        if (UIManagerGame._this._winItemDetail1 != null && UIManagerGame._this._winItemDetail1._type < 3) {
                            UIManagerGame._this._winItemDetail1._refresh = true;
                            UIManagerGame._this.CreateWin_ItemDetailIcon(this, 1);
                        }
                    }
                }
            }
        }

		// A release while not holding the lock calls the parent's ClearCoStat_Item with this slot.
		if(BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1 && _parent)
			_parent.ClearCoStat_Item(this);
		
		// The drawn state is P3 while this slot holds the lock or has a detail window open, and O
		// otherwise.
		SetDrawBtnStat(BtnBase._lockButton == this || _isPressed ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_O);

        // Animation step per frame: for example, delta 0.02 and _animSpeed 1 give 0.5, so a
        // _pressDepth of 4 is reached in 8 frames.
        float speed = gu._uiDeltaTime * _animSpeed * 25f;
        if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2) {
            _px += speed;
            if (_px > _pressDepth)
                _px = _pressDepth;
            _py += speed;
            if (_py > _pressDepth)
                _py = _pressDepth;
            // Snapping to the end colors at the limits avoids a last lerp step; halfway, at _px 2
            // of 4, the tint is midway between the two colors.
            if (_px == _pressDepth)
                _curColor = _pressColor;
            else
                _curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth);
        } else {
            // The release path mirrors the press path. Lerping from press to default by 1 -
            // _px/_pressDepth gives the same color as the press path at each depth.
            _px -= speed;
            if (_px < 0)
                _px = 0;
            _py -= speed;
            if (_py < 0)
                _py = 0;

            if (_px == 0)
                _curColor = _defColor;
            else
                _curColor = Color.Lerp(_pressColor, _defColor, 1.0f - _px / _pressDepth);
        }
        // _chkParentOutScreen is set true and _cBtnPressed cleared at the end of every LateUpdate
        // that gets past the deferred-draw check.
        _chkParentOutScreen = true;
        _cBtnPressed = false;
    }

    /// <summary>
    /// Draws the row background strip, then the icon frame, then the item, in that order so each
    /// layer covers the previous.
    /// </summary>
    public override void DrawItem(bool Draw) {
        if (!Draw || _item == null)
            return;

        // The icon position includes the press offsets, so the icon sinks with the row.
        float x = _px + _root._iconAX;
        float y = _py + _root._iconAY;

        // In the detail blend modes the tile offsets scroll every drawn frame by speed times
        // delta, X decreasing and Y increasing, and then feed the blend setup.
        if (Draw && _blendType != uiBlendType.Normal) {
            if (_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail) {
                if (_detailSpdX != 0)
                    _detailTileX -= gu._uiDeltaTime * _detailSpdX;
                if (_detailSpdY != 0)
                    _detailTileY += gu._uiDeltaTime * _detailSpdY;
            }
            gu.SetUIBlendType(_blendType, _texBlend, _texLightMap, _texDetailMap,
                _CurPS.x - _px, _CurPS.y + _py, _detailTileS, _detailTileX, _detailTileY);
        }
        gu.DrawTexture(this, _root._solidBG, _px, _py, _root._splitW, _CurPS.height, _curColor, false, _UsingViewport);
        // The UI material is cleared after the background so the frame and icon draws use their
        // own material.
        gu._setMtrlUI = null;
     
        gu.DrawTexture(this, _root._iconBG2, x - _root._itemBGOuter, y - _root._itemBGOuter, _root._iconScale, gu._colorWhite, true, _UsingViewport, true);
        if (_item._proto._img != null) {
            // Skipped when the prototype has no image; the background and frame are still drawn.
            gu.DrawGameItem(_store ? itemDrawType.Shop : itemDrawType.Default, statType.none, this, _item, x, y, _root._iconScale, _curColor, true, _UsingViewport, true, false);
        }
    }
}

/// <summary>
/// Bar that toggles the static gameInven_slot._showStat2. It resizes its parent stat panel and the
/// enclosing scroll list to show or hide the second section.
/// </summary>
public class gameInven_slot_statBtn : BtnBase {
    public gameInvenSlotBtnType     _type;
    public Texture                  _texGlow;
    public bundleEleName            _texGlowName;
    public float                    _glowX;
    public float                    _glowY;

    /// <summary>
    /// Glow phase in seconds; it runs from 0 to 3 and then wraps.
    /// </summary>
    private float                   _glowAlpha = 0;
    private Color                   _glowColor;
    private bool                    _Checked;
    private gameInven_slot_cstat    _parent;
    private bool                    _firstUpdate;

    /// <summary>
    /// Stretched middle pieces drawn after the matching _texR1.._texR4 end caps. Start fills all
    /// four from the invenStatBG resolution texture.
    /// </summary>
    private texResolution           _TextureR1;
    private texResolution           _TextureR2;
    private texResolution           _TextureR3;
    private texResolution           _TextureR4;

    /// <summary>
    /// The glow texture is loaded from its bundle when bundle loading is on or when none was
    /// assigned in the inspector.
    /// </summary>
    private void Start() {
        if (_isBundleLoad || _texGlow == null) {
            if (_texGlowName != null && _texGlowName.IsValid())
                _texGlow = wwwManager.Load(_texGlowName.GetBundle(_defBundle), _texGlowName._name, wwwLoadType.Texture) as Texture;
        }

        Init_BtnBase();
        _btnType = btnType.gameInven_slot_statBtn;
        _parent = (gameInven_slot_cstat)_Parent;

        // The bar takes the full width of its parent panel.
        _PosSize.width = _parent._PosSize.width;
        if (SetCurUIScale()) {
            _glowX = GetUIScale(_glowX);
            _glowY = GetUIScale(_glowY);
        }

        _TextureR1 = _TextureR2 = _TextureR3 = _TextureR4 = TextureResolutionManager.GetTexRes(texResType.invenStatBG);
    }

    /// <summary>
    /// Show sets the panel height to both sections and scrolls to -_chatStatHeight1, bringing the
    /// second section into view. Hide sets it to the first section only. In both cases the scroll
    /// limit is the panel height minus the list height, clamped at 0. For example, heights 100+200
    /// in a 250-high list give a limit of 50; hiding with 100 gives 0.
    /// </summary>
    private void SetStat2(bool show) {
        if (show) {
            _parent._PosSize.height = _parent._root._chatStatHeight1 + _parent._root._chatStatHeight2;
            _parent._parent._LimitScrollV = _parent._PosSize.height - _parent._parent._PosSize.height;
            if (_parent._parent._LimitScrollV < 0)
                _parent._parent._LimitScrollV = 0;
            _parent._parent._SmoothPosSize.y = -_parent._root._chatStatHeight1;
        } else {
            _parent._PosSize.height = _parent._root._chatStatHeight1;
            _parent._parent._LimitScrollV = _parent._PosSize.height - _parent._parent._PosSize.height;
            if (_parent._parent._LimitScrollV < 0)
                _parent._parent._LimitScrollV = 0;
            // When hiding, both the scroll target and the smoothed scroll are snapped to the new
            // limit, so the view cannot stay past the shortened content.
            _parent._parent._SmoothPosSize.y = _parent._parent._SmoothScrollV = -_parent._parent._LimitScrollV;
        }
    }

    /// <summary>
    /// Applies the saved expanded state once, on the first frame, so a reopened list matches the
    /// static flag.
    /// </summary>
    private void Update() {
        if (!_firstUpdate) {
            _firstUpdate = true;
            if (gameInven_slot._showStat2)
                SetStat2(true);
        }
    }

    private void LateUpdate() {
        if (!IsShow())
            return;
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

        _chkParentOutScreen = true;
        // The flag is captured before a release toggles it, so this frame still draws and reports
        // the old state to the parent.
        _Checked = _parent._prevShowStat2 = gameInven_slot._showStat2;
        if (_BtnStat == BtnStat.BtnStat_R1) {
            gameInven_slot._showStat2 = !gameInven_slot._showStat2;
            SetStat2(gameInven_slot._showStat2);
            // The scroll bar is asked to show after the content height changes.
            _parent._parent.GetComponent<ScrollBarBase>().ShowScrollBar();
        }

        // The glow pulses only while collapsed and idle. Its alpha is sin(phase*pi/2): phase 0
        // gives 0, phase 1 gives 1, phase 2 gives 0, and phase 3 gives -1, which is skipped when
        // drawn. So the glow rises for one second, falls for one and stays dark for one.
        if (!_Checked) {
            if (_BtnStat == BtnStat.BtnStat_E || _BtnStat == BtnStat.BtnStat_O || _BtnStat == BtnStat.BtnStat_P3) {
                _glowAlpha += gu._uiDeltaTime;
                if (_glowAlpha > 3f) {
                    _glowAlpha = 0;
                }
                _glowColor = _Color;
                _glowColor.a = Mathf.Sin(_glowAlpha * Mathf.PI * 0.5f);
            } else {
                _glowAlpha = 0;
            }
        }

        // The position is taken from its own rect shifted by the root X. The parent's press
        // offsets are added, so the bar moves with its panel.
        Rect r = _PosSize;
        r.x += GetRoot()._PosSize.x;
        SetCurPS(ref _CurPS, r);
        _CurPS.x += _parent._px;
        _CurPS.y += _parent._py;

        // The off-screen flag is inherited from the parent panel so both are culled together.
        _isOutScreen = _parent._isOutScreen;
    }

    /// <summary>
    /// Chooses one of four cap-and-filler pairs by expanded state and by whether the state is E, O
    /// or P3. The filler fills the width left after the cap.
    /// </summary>
    public override void DrawButton() {
        if (_DrawBtnTexture) {
            if (!_Checked) {
                if (_BtnStat == BtnStat.BtnStat_E || _BtnStat == BtnStat.BtnStat_O || _BtnStat == BtnStat.BtnStat_P3) {
                    gu.DrawTexture(this, _texR1._texture, 0, 0, _texR1._tw, _texR1._th, gu._colorWhite, true, _UsingViewport);
                    gu.DrawTexture(this, _TextureR1._texture, _texR1._tw, 0, _CurPS.width - _texR1._tw, _texR1._th, gu._colorWhite, true, _UsingViewport);
                    // A glow alpha at or below one 8-bit step is not drawn, which also covers the
                    // negative third of the pulse.
                    if (_glowColor.a > 1 / 255.0f) {
                        if (_blendType != uiBlendType.Normal)
                            gu._setMtrlUI = null;
                        gu.DrawTextureC(this, _texGlow, _glowX, _glowY, _CurUIScale, _glowColor, true, _UsingViewport, false);
                    }
                } else {
                    gu.DrawTexture(this, _texR2._texture, 0, 0, _texR2._tw, _texR2._th, gu._colorWhite, true, _UsingViewport);
                    gu.DrawTexture(this, _TextureR2._texture, _texR2._tw, 0, _CurPS.width - _texR2._tw, _texR2._th, gu._colorWhite, true, _UsingViewport);
                }
            } else {
                if (_BtnStat == BtnStat.BtnStat_E || _BtnStat == BtnStat.BtnStat_O || _BtnStat == BtnStat.BtnStat_P3) {
                    gu.DrawTexture(this, _texR3._texture, 0, 0, _texR3._tw, _texR3._th, gu._colorWhite, true, _UsingViewport);
                    gu.DrawTexture(this, _TextureR3._texture, _texR3._tw, 0, _CurPS.width - _texR3._tw, _texR3._th, gu._colorWhite, true, _UsingViewport);
                } else {
                    gu.DrawTexture(this, _texR4._texture, 0, 0, _texR4._tw, _texR4._th, gu._colorWhite, true, _UsingViewport);
                    gu.DrawTexture(this, _TextureR4._texture, _texR4._tw, 0, _CurPS.width - _texR4._tw, _texR4._th, gu._colorWhite, true, _UsingViewport);
                }
            }
        }
    }
}

/// <summary>
/// Group header row. A tap toggles _item._invenHide to collapse or expand the group. A tap on the
/// all icon toggles a SaveData flag and reloads the list.
/// </summary>
public class gameInven_slot_title : gameInven_slot_item_base {
    public float                    _y;

    public float                    _allIconX;
    public float                    _closeIconX;
    public float                    _closeIconY1;
    public float                    _closeIconY2;

    public Color                    _defColor = gu._colorWhite;
    public Color                    _pressColor = gu._colorGray;
    public float                    _animSpeed = 1;

    /// <summary>
    /// DrawItem resolves the title textures only while this is true and then clears it. SetItem
    /// does not set it again.
    /// </summary>
    [NonSerialized] public bool     _setTexture = true;

    /// <summary>
    /// Selects which show-all flag the header toggles: 1 for SaveData._cosAllShow, 2 for
    /// SaveData._weaAllShow, 0 for none.
    /// </summary>
    private int                     _allBtn;
    private Texture                 _title;
    private texResolution           _titleBG;
    /// <summary>
    /// Title size, title offset and close icon Y, cached when the textures are resolved.
    /// </summary>
    private float                   _tw, _th, _iy, _tx, _ty;

    /// <summary>
    /// Reads _item directly, so SetItem must have run before Start.
    /// </summary>
    public override void Start() {
        if (_initItemBtnBase)
            return;
        _initItemBtnBase = true;

        Init_ItemBtnBase();
        _btnType = btnType.gameInven_slot_title;
        _root = (gameInven_win)GetRoot();
        _parent = (gameInven_slot)_Parent;

        if (SetCurUIScale()) {
            _pressDepth = GetUIScale(_pressDepth);
            _animSpeed = GetUIScale(_animSpeed);

            _y = GetUIScale(_y);
            _allIconX = GetUIScale(_allIconX);
            _closeIconX = GetUIScale(_closeIconX);
            _closeIconY1 = GetUIScale(_closeIconY1);
            _closeIconY2 = GetUIScale(_closeIconY2);
        }

        // The tile offset grows with the square of the protoID. For example, protoID 10 gives
        // 1.2357; with tileRnd 0.5, X is 0.61785 after the float remainder by 1023, and Y is
        // 0.3089.
        float n = 0.012357f * (_item._protoID * _item._protoID);
        _detailTileX = n * _root._tileRnd;
        _detailTileX %= 1023;
        _detailTileY = _detailTileX * _root._tileRnd;
    }

    /// <summary>
    /// Only stores the item; the textures and tile offsets set earlier are not recomputed here.
    /// </summary>
    public override void SetItem(System.Object obj) {
        _item = (itemData)obj;
    }

    public override void DrawItem(bool Draw) {
        if (!Draw || _item == null)
            return;

        if (_setTexture) {
            _setTexture = false;
            // Each pair of protoIDs maps to one message render texture on the root. With
            // _typeTextRT2 a fixed title background and close icon Y are used; otherwise the Y
            // follows the message's own background type. Only the first two pairs set _allBtn.
            if (_item._proto._protoID == 10000 || _item._proto._protoID == 10001) {
                _title = _root._msgItem1._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _allBtn = 1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem1._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                    _allBtn = 1;
                }
            }
            else if (_item._proto._protoID == 12100 || _item._proto._protoID == 12101) {
                _title = _root._msgItem2._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _allBtn = 2;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem2._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                    _allBtn = 2;
                }
            }
            else if (_item._proto._protoID == 5000 || _item._proto._protoID == 5001) {
                _title = _root._msgItem3._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem3._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }

            else if (_item._proto._protoID == 6000 || _item._proto._protoID == 6001) {
                _title = _root._msgItem3_2._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem3_2._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 7900 || _item._proto._protoID == 7901) {
                _title = _root._msgItem4._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem4._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 8300 || _item._proto._protoID == 8301) {
                _title = _root._msgItem5._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem5._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 9000 || _item._proto._protoID == 9001) {
                _title = _root._msgItem6._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem6._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 9100 || _item._proto._protoID == 9101) {
                _title = _root._msgItem7._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title1;
                    _iy = _closeIconY1;
                } else {
                    _iy = _root._msgItem7._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 9200 || _item._proto._protoID == 9201) {
                _title = _root._msgItem8._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title2;
                    _iy = _closeIconY2;
                } else {
                    _iy = _root._msgItem8._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 9300 || _item._proto._protoID == 9301) {
                _title = _root._msgItem9._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title2;
                    _iy = _closeIconY2;
                } else {
                    _iy = _root._msgItem9._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }
            else if (_item._proto._protoID == 9400 || _item._proto._protoID == 9401) {
                _title = _root._msgItem10._rt;
                if (option_win._typeTextRT2) {
                    _titleBG = _root._title2;
                    _iy = _closeIconY2;
                } else {
                    _iy = _root._msgItem10._texResTypeBG == texResType.invenTitle2 ? _closeIconY2 : _closeIconY1;
                }
            }else
                _title = _item._proto._img;

            // With a title background, the size and text offset come from that background and its
            // type. Otherwise the title texture's own size is used, which is also the case under
            // _typeTextRT2 for a header that set no background.
            if (option_win._typeTextRT2 && _titleBG != null) {
                _tw = _titleBG._tw;
                _th = _titleBG._th;
                _tx = _titleBG._type == texResType.invenTitle2 ? _root._titleX2 : _root._titleX1;
                _ty = _titleBG._type == texResType.invenTitle2 ? _root._titleY2 : _root._titleY1;
            } else {
                _tw = _title.width;
                _th = _title.height;
            }
        }

        // Nothing is drawn when no title texture was resolved.
        if (_title != null) {
            if (Draw && _blendType != uiBlendType.Normal) {
                if (_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail) {
                    if (_detailSpdX != 0)
                        _detailTileX -= gu._uiDeltaTime * _detailSpdX;
                    if (_detailSpdY != 0)
                        _detailTileY += gu._uiDeltaTime * _detailSpdY;
                }
                gu.SetUIBlendType(_blendType, _texBlend, _texLightMap, _texDetailMap,
                    _CurPS.x - _px, _CurPS.y + _py, _detailTileS, _detailTileX, _detailTileY);
            }
            if (option_win._typeTextRT2 && _titleBG != null) {
                // The background is drawn at absolute coordinates. The title text is drawn
                // relative to this button, offset by the per-type title position.
                gu.DrawTexture(_titleBG, _CurPS.x + _px, _CurPS.y + _py + _y, 1, _curColor, true, _UsingViewport, false);
                gu._setMtrlUI = null;
                gu.DrawTexture(this, _title, _px + _tx, _py + _y + _ty, _curColor, true, _UsingViewport);
                // The close icon is drawn only while the group is expanded.
                if (!_item._invenHide)
                    gu.DrawTexture(_root._titleCloseIcon, _CurPS.x + _px + _closeIconX, _CurPS.y + _py + _iy, _curColor, true, _UsingViewport);
                // The all icon appears only while the flag this header toggles is on.
                if ((_allBtn == 1 && SaveData._cosAllShow) || (_allBtn == 2 && SaveData._weaAllShow)) {
                    gu.DrawTexture(_root._titleAllIcon, _CurPS.x + _px + _allIconX, _CurPS.y + _py + _iy, _curColor, true, _UsingViewport);
                }
            } else {
                gu.DrawTexture(this, _title, _px, _py + _y, _tw, _th, _curColor, true, _UsingViewport);
                if (!_item._invenHide) {
                    gu._setMtrlUI = null;
                    gu.DrawTexture(_root._titleCloseIcon, _CurPS.x + _px + _closeIconX, _CurPS.y + _py + _iy, _curColor, true, _UsingViewport);
                }
                if ((_allBtn == 1 && SaveData._cosAllShow) || (_allBtn == 2 && SaveData._weaAllShow)) {
                    gu._setMtrlUI = null;
                    gu.DrawTexture(_root._titleAllIcon, _CurPS.x + _px + _allIconX, _CurPS.y + _py + _iy, _curColor, true, _UsingViewport);
                }
            }
        }
    }
    
    /// <summary>
    /// Title rows handle input and animation here, in Update, and not in LateUpdate.
    /// </summary>
    private void Update() {
        if (_deferredDrawCount > 0)
            return;
        
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;
		
        // A press closes the hover detail windows and calls the parent's ClearCoStat_Item with
        // this row.
        if (_BtnStat == BtnStat.BtnStat_P1) {
            UIManagerGame._this.DestroyWin_ItemDetail2();
            UIManagerGame._this.DestroyWin_ItemDetailIcon();
            _parent.ClearCoStat_Item(this);
        } else if (_BtnStat == BtnStat.BtnStat_R1) {
            bool allBtnPressed = false;
            if(_allBtn != 0){
                // The all icon hit area is a square whose side is the row height, starting
                // _allIconX from the row's left edge, with touch Y flipped. For example, row x 0,
                // height 40 and _allIconX 300 accept touches with x from 300 to 340.
                float inX = _CurVP.x + _CurPS.x + _allIconX;
                float inY = _CurVP.y + _CurPS.y;
                if (inX < _TouchStPos.x && inY < YInv(_TouchStPos.y) && inX + _CurPS.height > _TouchStPos.x && inY + _CurPS.height > YInv(_TouchStPos.y))
                    allBtnPressed = true;
            }

            // Toggling a show-all flag reloads the whole list so the group content is rebuilt.
            if(allBtnPressed){
                if (_allBtn == 1)
                    SaveData._cosAllShow = !SaveData._cosAllShow;
                if (_allBtn == 2)
                    SaveData._weaAllShow = !SaveData._weaAllShow;
                _parent.ReloadAll();
            }else{
                _item._invenHide = !_item._invenHide;
                // On expanding, the list is moved to this group by GotoItemList. The first item
                // row with the same protoID is then reset to the unpressed offsets and the default
                // color.
                if (!_item._invenHide) {
                    _root.GotoItemList((int)_parent._type, _item._protoID, false);
                    foreach (gameInven_slot_item_base n in _parent._listItemBtn) {
                        if (_item._protoID == n._item._protoID) {
                            n._px = n._py = 0;
                            n._curColor = _defColor;
                            break;
                        }
                    }
                } else {
                    // On collapsing, the list reloads first. The matching row then starts at full
                    // press depth with this row's current tint, so it eases back from there.
                    _parent.ReloadAll();
                    foreach (gameInven_slot_item_base n in _parent._listItemBtn) {
                        if (_item._protoID == n._item._protoID) {
                            n._px = n._py = n._pressDepth;
                            n._curColor = _curColor;
                            break;
                        }
                    }
                }
            }
        }

        // The same press animation as the item slot: speed is delta times _animSpeed times 25,
        // clamped to 0.._pressDepth.
        float speed = gu._uiDeltaTime * _animSpeed * 25f;
        if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2) {
            _px += speed;
            if (_px > _pressDepth)
                _px = _pressDepth;
            _py += speed;
            if (_py > _pressDepth)
                _py = _pressDepth;
            if (_px == _pressDepth)
                _curColor = _pressColor;
            else
                _curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth);
        } else {
            _px -= speed;
            if (_px < 0)
                _px = 0;
            _py -= speed;
            if (_py < 0)
                _py = 0;

            if (_px == 0)
                _curColor = _defColor;
            else
                _curColor = Color.Lerp(_pressColor, _defColor, 1.0f - _px / _pressDepth);
        }

        // Child buttons are placed right of the title by its width times _tabletUIScale, and half
        // its height down. They add the title's press offsets and share its off-screen flag.
        if (_child != null) {
            foreach (BtnBase n in _child) {
                if (n == this)
                    continue;
                Rect r = n._PosSize;
                r.x += _PosSize.width * _tabletUIScale;
                r.y += _PosSize.height * 0.5f;
                n.SetCurPS(ref n._CurPS, r);
                n._CurPS.x += _px;
                n._CurPS.y += _py;
                n._isOutScreen = _isOutScreen;
            }
        }
     }

    /// <summary>
    /// Has no body; every per-frame step for title rows is done in Update.
    /// </summary>
    private void LateUpdate() { 
    }
}
