using UnityEngine;

/// <summary>
/// Game menu: a panel that slides in from the right edge, opened by the menu buttons
/// (btn_lobbyMenu, btn_option) and by the back key when no other window is open. Its list
/// (gamemenu_slot) opens the options, the help, the coupon window, the way back to the lobby and
/// the quit window. SetCloseWin(true) slides it out (back key, end of a game); CloseWin closes it
/// at once.
/// With _messageType (UIManagerGame.CreateWin_wwwMessage) the same panel shows the server's
/// notice message (wwwView_win._message) instead of the list.
/// </summary>
public class gamemenu_win : WinBaseGUI
{
	public static int		_width		= 300;

	public float			_speed		= 3;		// slide per second, in screen widths
	public int				_fontSize	= 20;		// notice message
	public float			_textX		= 20;
	public float			_textY		= 20;

	[System.NonSerialized]
	public bool				_messageType;

	[System.NonSerialized]
	public gamemenu_slot	_slot;

	private float			_slide		= 1;		// left edge, as a fraction of the screen width
	private float			_prevSlide	= -1;
	private int				_setClose	= -1;		// -1 slides in, 0 rests open, 1 slides out

	void Awake()
	{
		if (SetCurUIScale())
		{
			_fontSize = GetUIScale(_fontSize);
			_textX = GetUIScale(_textX);
			_textY = GetUIScale(_textY);
		}

		_PosSize.x = UIElement._screenW;
		_PosSize.y = 0;
		_PosSize.width = _width;
		_PosSize.height = UIElement._screenH;
	}

	void Start()
	{
		Init_WinBaseGUI(true, true);
		SetDrawFunc(DrawItem);
		uim._this.ControlBtnHideVolumeDown(true, true);

		_slot = GetComponentInChildren<gamemenu_slot>();
		// The notice panel shows only the message.
		if (_messageType && _slot != null)
			_slot._Show = false;
	}

	/// <summary>
	/// close: slide out, then close. false keeps it open.
	/// </summary>
	public void SetCloseWin(bool close)
	{
		if (!close || _setClose == 1)
			return;
		_setClose = 1;
		uim._this.ControlBtnShowVolumeUp(false, true);
	}

	public override void CloseWin()
	{
		if (_IsStClose)
			return;
		if (_setClose != 1)
			uim._this.ControlBtnShowVolumeUp(false, true);
		_setClose = 1;
		_CloseWin();
	}

	void Update()
	{
		if (_deferredDrawCount > 0 || _IsStClose)
			return;

		if (_setClose == -1)
		{
			_slide -= gu._uiDeltaTime * _speed;
			float minSlide = 1 - _width / UIElement._screenW;
			if (_slide < minSlide)
			{
				_slide = minSlide;
				_setClose = 0;
			}
		}
		else if (_setClose == 1)
		{
			_slide += gu._uiDeltaTime * _speed;
			if (_slide > 1)
				_slide = 1;
		}

		// Layout runs only when the panel moved.
		if (_slide != _prevSlide)
		{
			_prevSlide = _slide;
			_PosSize.x = UIElement._screenW * _slide;
			PosUpdateChild();
			// _slide is clamped, so it reaches exactly 1 and the window closes once.
			if (_setClose == 1 && _slide == 1)
				_CloseWin();
		}
	}

	void DrawItem(bool Draw)
	{
		if (!Draw || !_messageType || wwwView_win._message == null)
			return;

		gu._tmpR = _CurPS;
		gu._tmpR.width -= _textX * 2;
		gu.DrawTextShadow(wwwView_win._message, gu._tmpR, _textX, _textY, _fontSize, TextAnchor.UpperLeft, _CurColor);
	}
}
