/*
 * Text input field for the coupon window. Start scales its rect and font and registers a
 * draw-state callback and an input callback. OnGUI sends input events to InputText and repaint or
 * layout events to Draw_BtnBase, where DrawButtonSt draws the bar. InputText allows editing only
 * when focused and then trims the text for some input types.
 */
using UnityEngine;

/// <summary>
/// @brief  버튼.
/// </summary>
public class coupon_btn_input : BtnBase
{
	public bool				_multiLine = false;		//<! 여러라인.
    public lobbyTextType _type = lobbyTextType.Default;
    public int _fontSize = 0;		//<! 0 -> 자동
	public TextAnchor		_textAlign = TextAnchor.UpperLeft;
	public bool				_clear = false;
    public HorizontalBar3  _bar = null;

	public int				_textMax = 16;
	public string			_text = string.Empty;
	public Color			_textColor = Color.white;

	[System.NonSerialized]
	public bool				_isActive = false;

    coupon_win _parent;


    public void Clear()
	{
		if (_clear)
			_text = gu._strEmpty;
	}

    
	void Start()
	{
        _bar.Init();
        if (SetCurUIScale())
        {
            _PosSize.x = GetUIScale(_PosSize.x);
            _PosSize.y = GetUIScale(_PosSize.y);
            _PosSize.width = GetUIScale(_PosSize.width);
            _PosSize.height = GetUIScale(_PosSize.height);
        }
		Init_BtnBase(false);
		_DrawType = BtnDrawType.GUI;

		_isActive = gameObject.activeInHierarchy;

		// A font size of 0 takes the lobby's input font size instead of a scaled value.
		if (_fontSize != 0)
		{
			_fontSize = GetUIScale(_fontSize);
		}
		else
		{
			_fontSize = scene_lobby._this._fontSizeInput;
		}
        SetDrawStFunc(DrawSt);
        SetInputFunc(InputText);
        _parent = (coupon_win)_Parent;
	}

    public override bool DrawButtonSt()
    {
        _bar.Draw(_CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width, _CurColor, true, false);
        return true;
    }
	void OnGUI()
    {
        bool Repaint = false;
        if (Event.current.type == EventType.Repaint)
            Repaint = true;

        // Non-paint events only run the input callback and return without drawing.
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
        {
            if (_InputFunc != null)
                _InputFunc(Repaint);
            return;
        }
        GUI.depth = GetCurLayer();
        Draw_BtnBase(Repaint);
    }

    void DrawSt(bool Draw)
    {
        if (!Draw)
            return;

        // Drawing uses the parent window's transform so the field follows window animation.
        GUI.matrix = _parent._winTransform;
    }

    void InputText(bool Draw)
    {

        #region 포커스 처리.
        // Editable only when its root has focus, the lobby has focus and no other button holds the
        // lock.
        _Enable = BtnBase._FocusButton == GetRoot() ? true : false;
        if (_Enable)
            _Enable = scene_lobby._this._focus;
        if (_Enable && BtnBase._lockButton != null && BtnBase._lockButton != this)
            _Enable = false;
        #endregion

        Rect curPS = _CurPS;
        // MiddleLeft text gets a 10-unit left inset and a 15-unit narrower width, both UI-scaled.
        if (_textAlign == TextAnchor.MiddleLeft)
        {
            curPS.x += 10.0f * _CurUIScale;
            curPS.width -= 15.0f * _CurUIScale;
        }
        TextInput(Draw, curPS, _textMax, false, _fontSize, ref _text, true, _textAlign, _textColor);

        #region goems
        // _type == 0 compares against the enum's zero value.
        if (_type == 0 || _type == lobbyTextType.ChatInp)
        {
            // Text is cut at the first newline, e.g. "AB\nCD" becomes "AB".
            int idx = _text.IndexOf('\n');
            if (idx != -1)
            {
                _text = _text.Remove(idx);
            }
            // Chat input drops its last character on reaching _textMax, so it keeps at most
            // _textMax − 1, e.g. 15 of 16.
            if (_type == lobbyTextType.ChatInp && _text.Length >= _textMax)
            {
                _text = _text.Remove(_text.Length - 1);
            }
        }
        #endregion
    }
}
