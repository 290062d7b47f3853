using UnityEngine;

/// <summary>
/// Pop-up over the waiting room for one player of its user list (slotItem_userList, through
/// scene_lobby.CreateWin_UserInfo). It shows the player's name and level and holds two buttons:
/// btn_userInfo_char (view the character: ev 49, answered with char_win) and btn_userInfo_ban (the
/// room master kicks the player: ev 34). It closes from the back key, when the kick comes back
/// (netPeer.Events.cs), when the player leaves the room or the room is left, and it releases the
/// button lock that its buttons hold while they wait.
/// </summary>
public class userInfo_win : WinBaseGUI
{
	[System.NonSerialized]
	public slotItem_userList	_parent;				// the player's row in the waiting room

	public int		_fontSize	= 22;
	public float	_nameX;									// name and level, from the window's top left
	public float	_nameY;
	public float	_levelX;
	public float	_levelY;

	void Awake()
	{
		if (SetCurUIScale())
		{
			_fontSize = GetUIScale(_fontSize);
			_nameX = GetUIScale(_nameX);
			_nameY = GetUIScale(_nameY);
			_levelX = GetUIScale(_levelX);
			_levelY = GetUIScale(_levelY);
		}
	}

	void Start()
	{
		Init_WinBaseGUI(true, true);
		SetDrawFunc(DrawItem);
	}

	void Update()
	{
		if (_IsStClose || _deferredDrawCount > 0)
			return;

		// The player left the room.
		if (_parent == null || _parent._setDelete || _parent._player == null)
		{
			CloseWin();
			return;
		}

		// The character view has answered the view button.
		if (scene_lobby._this != null && scene_lobby._this._winCharView != null)
			ReleaseLock();
	}

	public override void CloseWin()
	{
		if (_IsStClose)
			return;
		ReleaseLock();
		_CloseWin();
	}

	public override void CloseWinImm()
	{
		ReleaseLock();
		base.CloseWinImm();
	}

	// The buttons lock all buttons while they wait for an answer.
	void ReleaseLock()
	{
		if (BtnBase._lockButton != null && BtnBase._lockButton.transform.IsChildOf(transform))
			BtnBase.UnlockButton();
	}

	void DrawItem(bool Draw)
	{
		if (!Draw || _parent == null || _parent._player == null)
			return;

		netPlayer player = _parent._player;
		DrawTextShadow(player.GetName(), _nameX, _nameY, _fontSize, TextAnchor.MiddleCenter, gu._colorWhite);
		DrawTextShadow("Lv." + player.GetLevel(), _levelX, _levelY, _fontSize, TextAnchor.MiddleCenter, gu._colorWhite);
	}
}
