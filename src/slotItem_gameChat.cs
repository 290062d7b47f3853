/*
 * Lobby chat line slot. SetItem stores the text, LateUpdate animates press offset and color, and
 * DrawItem draws the background and text colored by chat type. Pressed and released states are
 * cleared while frames fade or hide. Setting _setDelete to 1 makes the next LateUpdate ask the
 * parent to delete the item. _chatData must be set elsewhere before text is drawn.
 */
using UnityEngine;

public class slotItem_gameChat : slotItemBase
{
    public Texture _bg;

    [System.NonSerialized]
    public Color _grayColor;
    
    private string _chat;
    [System.NonSerialized]
    public chatData _chatData;
    [System.NonSerialized]
    public int _setDelete = 0;

    public override void Start()
    {
        if (_initItemBtnBase)
        { return; }

        _initItemBtnBase = true;
        Init_ItemBtnBase(true);
        _underWindow = true;
        _ignUpdateCurPS = true;

        _parent = (lobby_slot)_Parent;
        _frame = _parent._frame;
    }

    public void LateUpdate()
    {
        // Nothing updates while deferred draws are pending.
        if (_deferredDrawCount > 0)
        { return; }

        // While the first fade factor is below 0.5 or the frame reports -1, pressed and released
        // states fall back to E.
        if (HorizontalFrame._fadeAdv1 < 0.5f || _frame.IsShow() == -1)
        {
            if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
            { _BtnStat = BtnStat.BtnStat_E; }
        }

        if (_BtnStat == BtnStat.BtnStat_P1 && _parent)
        { _parent.ClearCoStat_Item(this); }// 동시에 press 상태 방지

        // With _uiDeltaTime 0.016 and speed 1 the step is 0.4, so a depth of 2 is reached in five
        // frames.
        var adv = gu._uiDeltaTime * _animSpeed * 25.0f;

        if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2)
        {
            _px += adv;
            if (_px > _pressDepth)
            { _px = _pressDepth; }

            _py += adv;
            if (_py > _pressDepth)
            { _py = _pressDepth; }

            // Color follows the offset ratio, so _px 1 of depth 2 gives halfway between default
            // and press color.
            if (_px == _pressDepth)
            { _curColor = _pressColor; }
            else
            { _curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth); }
        }
        else
        {
            _px -= adv;
            if (_px < 0)
            { _px = 0; }

            _py -= adv;
            if (_py < 0)
            { _py = 0; }

            // On release the same ratio drives the lerp back toward _defColor, which is exact once
            // _px reaches 0.
            if (_px == 0.0f)
            { _curColor = _defColor; }
            else
            { _curColor = Color.Lerp(_pressColor, _defColor, 1.0f - _px / _pressDepth); }
        }
    
        // true 1frmae 뒤에 삭제.
        if (_setDelete == 1)
        {
            // The flag becomes -1 before ItemDelete so the delete runs only once.
            _blendType = uiBlendType.None;
            _setDelete = -1;
            _parent.ItemDelete(this);
        }
    }

    public override void SetItem(object obj)
    {
        _chat = (string)obj;
    }

    public override void DrawItem(bool Draw)
    {
        if (!Draw)
        { return; }
        
        // Fading follows the game list if it is not hidden, otherwise the in-game room.
        if (scene_lobby._this._gameList.IsShow() != 0)
        { SetItemColor(scene_lobby._this._gameList); }
        else if (scene_lobby._this._inGameRoom.IsShow() != 0)
        { SetItemColor(scene_lobby._this._inGameRoom); }

        if (_bg != null)
        { gu.DrawTexture(this, _bg, _px, _py, _CurPS.width, _CurPS.height, _curColor, true, _UsingViewport); }

        if (_chat != null && _chat.Length > 0)
        {
            // Default and All chat use the frame color. Other types stay at full color until
            // within one time unit of _time and then fade to gray. _time is zeroed once passed, so
            // later draws go straight to gray. Alpha always comes from _CurColor.
            if (_chatData._type == chatType.Default || _chatData._type == chatType.All)
            { gu._tmpC = _CurColor; }
            else
            {
                if (_chatData._time > 0)
                {
                    var adv = _chatData._time - gu._time;

                    if (adv < 0)
                    {
                        adv = 0;
                        _chatData._time = 0;
                    }

                    gu._tmpC = Color.Lerp(_grayColor, _CurColor, adv);
                    gu._tmpC.a = _CurColor.a;
                }
                else
                {
                    gu._tmpC = _grayColor;
                    gu._tmpC.a = _CurColor.a;
                }
            }

            // System2, System3 and equip messages are italic at the second font size. System1 uses
            // that size upright, and the rest use the normal size.
            if (_chatData._type == chatType.System2 || _chatData._type == chatType.System3 || _chatData._type == chatType.SystemEquip)
            { gu.DrawTextShadowH(_chat, _CurPS, 0, 0, chat_win._this._fontSize2, TextAnchor.MiddleLeft, gu._tmpC, false, true, false, FontStyle.Italic); }
            else
            { gu.DrawTextShadowH(_chat, _CurPS, 0, 0, _chatData._type == chatType.System1 ? chat_win._this._fontSize2 : chat_win._this._fontSize, TextAnchor.MiddleLeft, gu._tmpC, false, true, false, FontStyle.Normal); }
        }
    }
}
