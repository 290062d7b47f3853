using UnityEngine;

/// <summary>
/// One entry of the game menu (gamemenu_slot): its icon and name. A tap opens what it names and
/// slides the menu out:
/// options (option_win), help (help_win in the lobby, gamehelp_win in a game), coupon
/// (coupon_win, of the type whose code goes to the server; no opener button, which only a notice
/// item is), back to the lobby (the game is left as from the revival window's out button),
/// quit (game_quit).
/// </summary>
public class gamemenu_slot_item : ItemBtnBase
{
	public const string	_textKey	= "gamemenu_";		// language key of an entry: "gamemenu_option", ...

	public float	_pressDepth		= 2;
	public float	_animSpeed		= 1;
	public Color	_defColor		= gu._colorWhite;
	public Color	_pressColor		= gu._colorGray;
	public int		_fontSize		= 22;
	public float	_iconX			= 36;				// icon centre, from the entry's left
	public float	_textX			= 76;				// name, from the entry's left

	[System.NonSerialized]
	public gamemenu_slot.menuType	_type;

	private gamemenu_slot	_parent;
	private Color			_curColor	= gu._colorWhite;
	private float			_px;
	private string			_text;

	public override void Start()
	{
		if (_initItemBtnBase)
			return;
		_initItemBtnBase = true;

		if (SetCurUIScale())
		{
			_pressDepth = GetUIScale(_pressDepth);
			_fontSize = GetUIScale(_fontSize);
			_iconX = GetUIScale(_iconX);
			_textX = GetUIScale(_textX);
		}
		Init_ItemBtnBase(true);
		_underWindow = true;

		_parent = (gamemenu_slot)_Parent;
	}

	public override void SetItem(object obj)
	{
		_type = (gamemenu_slot.menuType)obj;
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		gamemenu_win win = (_parent != null) ? (gamemenu_win)_parent.GetParent() : null;
		if (_Enable && _BtnStat == BtnStat.BtnStat_R1 && win != null && !win._IsStClose)
		{
			Execute();
			win.SetCloseWin(true);
		}

		float adv = gu._uiDeltaTime * _animSpeed * 25;
		BtnStat stat = GetDrawBtnStat();
		if (stat == BtnStat.BtnStat_P1 || stat == BtnStat.BtnStat_P2)
		{
			_px += adv;
			if (_px > _pressDepth)
				_px = _pressDepth;
		}
		else
		{
			_px -= adv;
			if (_px < 0)
				_px = 0;
		}
		if (_pressDepth <= 0 || _px == 0)	_curColor = _defColor;
		else if (_px == _pressDepth)		_curColor = _pressColor;
		else								_curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth);
	}

	void Execute()
	{
		UIManagerGame man = UIManagerGame._this;

		switch (_type)
		{
		case gamemenu_slot.menuType.Option:		man.CreateWin_Option();				break;
		case gamemenu_slot.menuType.Help:		man.CreateWin_Help();				break;
		case gamemenu_slot.menuType.GameHelp:	man.CreateWin_GameHelp();			break;
		case gamemenu_slot.menuType.Coupon:		man.CreateWin_Coupon((int)COUPON_TYPE.GAMEPROTO, null);	break;
		case gamemenu_slot.menuType.Lobby:
			// Leaves the game the way the revival window's out button does: netPeerSend loads the
			// lobby.
			netPeer._this._sceneLoad_LeaveGameRoom_JoingLobby = 1;
			break;
		case gamemenu_slot.menuType.Quit:		man.CreateWin_GameQuit();			break;
		}
	}

	public override void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		// The name follows the language: it is read again after a language change.
		if (_text == null || uim._resetDependentDevice)
			_text = LanguageManager.getText(_textKey + _type.ToString().ToLower());

		Texture icon = gamemenu_slot.GetIcon(_type);
		if (icon != null)
			gu.DrawTextureC(this, icon, _iconX + _px, _CurPS.height * 0.5f + _px, _curColor, true, _UsingViewport);

		gu._tmpR = _CurPS;
		gu.DrawTextShadow(_text, gu._tmpR, _textX + _px, _px, _fontSize, TextAnchor.MiddleLeft, _curColor * _CurColor);
	}
}
