/*
 * Base inventory slot holding its item, its offsets and its window references, plus a flash
 * effect. SetFlash starts the effect only when none is running. DrawWinItem sweeps the window's
 * flash texture across the slot while fading it, counting _flash down from 1 to 0.
 */
using UnityEngine;
using System;

// item slot
public class gameInven_slot_item_base : ItemBtnBase
{
    [NonSerialized] public itemData _item;
    [NonSerialized] public float _px;
    [NonSerialized] public float _py;
    [NonSerialized] public gameInven_win _root;
    [NonSerialized] public gameInven_slot _parent;
    public float _pressDepth = 2;

    protected float _flash;
    protected float _flashX;

    [NonSerialized]
    public Color _curColor = gu._colorWhite; // DrawItem때 해당값대입하세요.

    /// <summary>
    /// Returns false and leaves the running flash untouched if one is in progress.
    /// </summary>
    public bool SetFlash()
    {
        if (_flash > 0)
        {
            return false;
        }

        _flash = 1;
        return true;
    }

    public void DrawWinItem(bool Draw)
    {
        if (_flash <= 0)
        {
            return;
        }

        gu.ps_.x = _CurPS.x + _px;
        gu.ps_.y = _CurPS.y + _py;
        gu.ps_.width = _root._splitW;
        gu.ps_.height = _CurPS.height;

        GUILayout.BeginArea(_CurVP);

        if (Draw)
        {
            float t = 1.0f - _flash;
            gu._tmpC = _curColor;
            gu._tmpC.a *= _root._flashTexAlpha.Evaluate(t);

            _flashX = Mathf.Lerp(-_root._splitW, _root._splitW, _root._flashTexPos.Evaluate(t));
            gu.DrawTexture(this, _root._flashTex, _flashX, 0, _root._splitW, _CurPS.height, gu._tmpC, true, _UsingViewport);
            // At 3 per second of UI time a flash lasts about a third of a second; clamping at 0
            // ends the drawing.
            _flash -= gu._uiDeltaTime * 3;
            if (_flash < 0)
            {
                _flash = 0;
            }
        }

        GUILayout.EndArea();
    }
}
