/*
 * Button that shows one gacha reward and opens its detail window. Start loads the texture. Update
 * locks the button while gacha_win._gachaProgress is nonzero and opens the detail window on the
 * first press. DrawButton draws the item and a flash effect over the pressed-button background.
 */
using UnityEngine;
using System;

public class gacha_btn_item : BtnBasePressAnimFlash
{
    public Texture _tex;
    public bundleEleName _texName;

    [NonSerialized] public itemData _item;
    [NonSerialized] public int _type;
    [NonSerialized] public bool _isPressed;
    
    private void Start()
    {
        // The texture comes from the asset bundle when bundle loading is on or no texture is
        // assigned, and only if _texName is valid.
        if (_isBundleLoad || _tex == null)
        {
            if (_texName != null && _texName.IsValid())
            {
                _tex = (Texture)wwwManager.Load(_texName.GetBundle(_defBundle), _texName._name, wwwLoadType.Texture);
            }
        }
        _ignUpdateCurPS = true; // is reset cur ps
        Init_BtnBasePressAnim(false);
        if (_flashTex != null)
        {
            _material.mainTexture = _tex;
        }
    }
    private void Update()
    {
        if (_deferredDrawCount > 0)
            return;
        // lock
        if (gacha_win._gachaProgress != 0 && _BtnStat != BtnStat.BtnStat_D)
        {
            _BtnStat = BtnStat.BtnStat_E;
            SetDrawBtnStat(BtnStat.BtnStat_E);
            return;
        }

        // After the first press, _isPressed keeps the button in state D. gacha_win hands this flag
        // to a slot and clears it on the central button whenever an item moves.
        if (!_isPressed && _BtnStat == BtnStat.BtnStat_P1)
        {
            gacha_win _parent = (gacha_win)_Parent;

            if (UIManagerGame._this._winItemDetail1 != null) { UIManagerGame._this._winItemDetail1.CloseWin(); }
            UIManagerGame._this.CreateWin_ItemDetail1(this, _item, _type, _parent._detailBG);
            
            _isPressed = true;
        }

		// update
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();
    }
    public override void DrawButton()
    {
		if (_PosSize.width == 0)
            return; // closed
        DrawBtnBasePressAnim();
        
        if (_item != null && _item._proto._img != null)
        {
            // The item is inset by _press on every side: with _press 3 and a rect at x 10 that is
            // 100 wide, it is drawn at x 13 and 94 wide. gu.ps_ keeps that rect for the flash
            // drawn below.
            float py = _press;
            gu._tmpR.x = _CurPS.x + py;
            gu._tmpR.y = _CurPS.y + py;
            py *= -2;
            gu._tmpR.width = _CurPS.width + py;
            gu._tmpR.height = _CurPS.height + py;
            gu.DrawGameItem(itemDrawType.Default, statType.none, _item, gu._tmpR.x, gu._tmpR.y, gu._tmpR.width, gu._tmpR.height, _curColor, true, _UsingViewport, false, false);
            gu.ps_ = gu._tmpR;
        }
        if (_effEnable)
        {
            if (_ignPress)
            {
                if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
                {
                    _curColor.a = 0; _effMtrl.enabled = false;
                }
            }
            if (_effMtrl._advTime < 1)
            {
                gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
                if (gu._tmpC.a >= gu._lowestAlpha)
                {
                    _material.SetVector(_effMtrl._colorName, gu._tmpC);
                    gu.drawTexture(_material.mainTexture, gu.ps_, _material);
                }
            }
        }
    }
}
