/*
 * Lobby text field. It draws a HorizontalBar3 in OnGUI and takes keyboard input through InputText,
 * which is registered as the input function. Text starting with '@' is treated as a language key,
 * and one line of its localized text is picked on each showing. SendChatData sends the field's
 * text as chat and then empties it.
 */
using UnityEngine;

public class btn_lobbyText : BtnLobbyBase
{
	/// <summary>
	/// Passed to TextInput as the length limit; chat inputs are trimmed further to stay below it.
	/// </summary>
	public int _textMax = 16;
	public string _text = gu._strEmpty;
	public bool _multiLine;
	public lobbyTextType _type = 0;
    public int _fontSize;
    public TextAnchor _textAlign;
	public bool _clear;
	public HorizontalBar3 _bar;
	public BtnLobbyBaseAnim _enterBtn;
	public bool _rightBottom;
	public bool _passward;
	[System.NonSerialized]
	public bool _isActive;
	private Color _textColor = Color.white;
	private bool _hide = true;
	[System.NonSerialized]
	public string _orgText;

	public HorizontalFrame GetFrame()
	{
		return _frame;
	}

	public void Clear()
	{
		// Only fields flagged _clear are emptied.
		if (_clear) {
			_text = gu._strEmpty;
		}
	}
	
	void Start()
	{
		_bar.Init();

		SetCurUIScale();
		// In the right-bottom case, width is computed from the unscaled x before x is moved. With
		// _screenCX 640, x 100 and a scaled width of 200, the width becomes 340 and x becomes 740.
		if (_rightBottom) {
			_PosSize.y = Mathf.Round(_PosSize.y * _CurUIScale);
			_PosSize.width = Mathf.Round(_PosSize.width * _CurUIScale);
			_PosSize.width = UIElement._screenCX - _PosSize.x - _PosSize.width;
			_PosSize.x = UIElement._screenCX + _PosSize.x;
			_PosSize.height = _bar._texRC != null ? _bar._texRC._th : _bar._texC.height;
		}
		else {
			_PosSize.width = Mathf.Round(_PosSize.width * _CurUIScale);
			if ((_bar._texRC != null) || _bar._texC != null) {
				_PosSize.height = _bar._texRC != null ? _bar._texRC._th : _bar._texC.height;
			}
		}
		Init_BtnLobbyBase();

		_DrawType = BtnDrawType.GUI;
		_isActive = gameObject.activeInHierarchy;

		// A set size is UI-scaled; zero falls back to the lobby's input font size.
		if (_fontSize != 0)
			_fontSize = GetUIScale(_fontSize);
		else
			_fontSize = scene_lobby._this._fontSizeInput;

		// An '@' prefix keeps the key in _orgText, so Update can replace _text with localized
		// lines.
		if (_text.Length > 0 && _text[0] == '@') {
			_orgText = _text;
		}
		else {
			_orgText = null;
		}

		SetInputFunc(InputText);
	}

	public override bool DrawButtonSt()
	{
		_bar.Draw(_CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width, _CurColor, true);
		return true;
	}

	void OnGUI()
	{
		bool bDraw = false;
		if (Event.current.type == EventType.Repaint) {
			bDraw = true;
		}
		// Events other than Repaint and Layout go only to the input function, with bDraw false.
		if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout) {
			if (_InputFunc != null)
				_InputFunc(bDraw);
			return;
		}

		GUI.depth = GetCurLayer();

		Draw_BtnBase(bDraw);

		// The enter button is drawn on top with the field's current color.
		if (bDraw && _enterBtn != null) {
			_enterBtn._CurColor = _CurColor;
			_enterBtn.Draw_BtnBase(bDraw);
		}
	}

	public void Update()
	{
		// Marking the field hidden makes the next showing pick a new localized line.
		if (_frame.IsShow() == 0) {
			_hide = true;
			return;
		}
		// Fields with the default frame type are hidden whenever the Google login type is saved.
		if (_frameType == default(frameType))
		{
		    if (SaveData.GetGoogleLoginGameCenterType())
		    {
		        _Show = false;
		        return;
		    }
		    _Show = true;
		}
		if (_orgText != null) {
			// A value of 10000 or more forces a new pick, and the offset is removed: 10002 becomes
			// index 2. A value of -1 picks a random line instead, and Random.Range(int, int)
			// excludes the upper bound.
			if (_hide || scene_lobby._selLobbyText >= 10000) {
				if (scene_lobby._selLobbyText >= 10000) {
					scene_lobby._selLobbyText -= 10000;
				}
				string[] texts = LanguageManager.GetText(_orgText).Split('\n');
				_text = texts[scene_lobby._selLobbyText != -1 ? scene_lobby._selLobbyText : Random.Range(0, texts.Length)];
			}
		}
		_hide = false;

		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1) {
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}
		foreach (BtnLobbyBaseAnim btn in _pressedSub) {
			if (btn._isPressed) {
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);

		//창이 나타나는중
		if (_convexFrame == true) {
			_CurColor.a *= HorizontalFrame._fadeAdv2;
		}
		// 우하 고정 상태 일 때는 에디트 박스를 숨기지 않는다.
		else if(_rightBottom == false) 
		{
			//창이 표시되는 상태
			if(_frame.IsShow() == 1)
			{
				_CurColor.a *= HorizontalFrame._fadeAdv1;
			}
			//창이 감추어지는중
			else if(_frame.IsShow() == -1 ) 
			{
				_CurColor.a *= HorizontalFrame._fadeAdv3;
			}
		}
	}

	/// <summary>
	/// Empty text is ignored. Non-empty text is cleared even when the client status blocks sending.
	/// </summary>
	public void SendChatData()
	{
		if (_text.Length <= 0)
			return;

		if (netPeer._status == ClientStatus._inLobby || netPeer._status == ClientStatus._inGame1 || netPeer._status == ClientStatus._inGame2) {
			netPeer._this.SendChatMessage(_text);
		}

		_text = gu._strEmpty;
	}
	
	void InputText(bool Draw)
	{
	    if (_frameType == default(frameType))
	    {
            if (SaveData.GetGoogleLoginGameCenterType())
	        {
	            _Show = false;
	        }
	    }
        if (_Show == false)
			return;

		// Input is enabled only if the focus root is this field's root, the lobby has focus and
		// the frame is fully shown. It is also refused while the state is E, while another button
		// is exclusive or locked, and on the Account frame while the Google account button is
		// pressed.
		_Enable = BtnBase._FocusButton == GetRoot() ? true : false;
		if (_Enable) {
			_Enable = scene_lobby._this._focus;
		}
		if (_Enable && _frame.IsShow() != 1) {
			_Enable = false;
		}
		if (_Enable) {
			if (_CoStat == BtnStat.BtnStat_E || (BtnBase._exclusiveButton != null && BtnBase._exclusiveButton != this))
				_Enable = false;
		}
		if (_Enable && _lockButton != null && _lockButton != this) {
			_Enable = false;
		}
		if (_frameType == frameType.Account && scene_lobby._this._googleAccount._isPressed == true)
		{
            _Enable = false;	    
		}
		// 우하 고정 상태 일 때는 에디트 박스를 숨기지 않는다.
		if (!_rightBottom)
		{
		    _textColor.a = HorizontalFrame._fadeAdv2;
		}
		// Text is kept off the enter button. Left-aligned text is inset by 10 scaled units and
		// narrowed by 15.
		Rect ps = _CurPS;
		if (_enterBtn != null) {
			ps.width -= _enterBtn._CurPS.width;
		}

		if (_textAlign == TextAnchor.MiddleLeft) {
			ps.x += 10.0f * _CurUIScale;
			ps.width -= 15.0f * _CurUIScale;
		}

		TextInput(Draw, ps, _textMax, _passward, _fontSize, ref _text, true, _textAlign, _textColor);

		// Single-line types keep only the text before the first newline. Chat then drops its last
		// character once it reaches _textMax, so with a limit of 16 a 16-character text becomes
		// 15.
		if (_type == lobbyTextType.Default || _type == lobbyTextType.ChatInp) {
			int findEnter = _text.IndexOf('\n');
			if (findEnter != -1) {
				_text = _text.Remove(findEnter);
			}
			if (_type == lobbyTextType.ChatInp && _text.Length >= _textMax) {
				_text = _text.Remove(_text.Length - 1);
			}
		}
	}
}
