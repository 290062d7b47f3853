/*
 * Slot item base that fades an item's alpha to match its frame's visibility and draws a button
 * background that cross-fades between two horizontal bars. SetItemColor scales _CurColor.a by the
 * static HorizontalFrame fade factors. DrawButtonBar blends the bars by _curColor, which
 * subclasses animate.
 */
using UnityEngine;

public class slotItemBase : ItemBtnBase
{
    public float _pressDepth = 2;

    public Color _defColor = gu._colorWhite;
    public Color _pressColor = gu._colorGray;
    public float _animSpeed = 1;

    [System.NonSerialized]
    public Color _curColor = gu._colorWhite;

    [System.NonSerialized]
    public float _px;   // 눌러졌을때의 x 크기
    [System.NonSerialized]
    public float _py;   // 눌러졌을때의 y 크기

    [System.NonSerialized]
    public lobby_slot _parent;
    [System.NonSerialized]
    public HorizontalFrame _frame;

    public float _deleteSlideSpeed;

    public void SetItemColor(HorizontalFrame frame)
    {
        // While this item holds the button lock, it fades with the first fade factor whatever the
        // frame reports.
        if (_lockButton == this)
        { _CurColor.a *= HorizontalFrame._fadeAdv1; }
        else
        {
            var show = frame.IsShow();

            if (show == 1)
            { _CurColor.a *= HorizontalFrame._fadeAdv1; }
            else if (show == -1)
            {
                // Once the third fade-in value passes 0.95, the third factor replaces the second.
                if (HorizontalFrame._fadeIn3 > 0.95f)
                { _CurColor.a *= HorizontalFrame._fadeAdv3; }
                else
                { _CurColor.a *= HorizontalFrame._fadeAdv2; }
            }
        }
    }

    public void DrawButtonBar(HorizontalBar3 bgBar1, HorizontalBar3 bgBar2)
    {
        var stat = _BtnStat;

        // Any _DrawBtnStat other than BtnStat_E overrides the live button state for drawing.
        if (_DrawBtnStat != BtnStat.BtnStat_E)
        { stat = _DrawBtnStat; }

        if (_DrawBtnTexture)
        {
            // The pressed-down state, or a nearly opaque _curColor, draws only the first bar with
            // _CurColor.
            if (stat == BtnStat.BtnStat_D || _curColor.a >= 0.99f)
            { bgBar1.Draw(_CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width, _CurColor, true, _UsingViewport); }
            else
            {
                if (_curColor.a >= 0.5f / 127.5f)
                { bgBar1.Draw(_CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width, _curColor, true, _UsingViewport); }

                // The second bar gets the complementary alpha, so alpha 0.3 draws bar one at 0.3
                // and bar two at 0.7. The second flip restores _curColor.a. The 0.5/127.5
                // threshold (1/255) skips any bar whose alpha is below one 8-bit step.
                _curColor.a = 1.0f - _curColor.a;
                if (_curColor.a >= 0.5f / 127.5f)
                { bgBar2.Draw(_CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width, _curColor, true, _UsingViewport); }

                _curColor.a = 1.0f - _curColor.a;
            }
        }
    }
}
