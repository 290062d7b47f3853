using UnityEngine;

/// <summary>
/// One player's row in the waiting room's user list (scene_lobby._gameRoom, a lobby_slot of type
/// InGameRoom, filled by AddItemGameUser). It shows the player's face, name and level, the room
/// master's mark and a ready bar, and in team PvP rooms the team button (_pvp). A tap opens the
/// player's info window (scene_lobby.CreateWin_UserInfo). When the player leaves, _setDelete makes
/// the row slide out (lobby_slot.ItemDelete).
/// </summary>
public class slotItem_userList : slotItemBase
{
	[System.NonSerialized] public netPlayer				_player;
	[System.NonSerialized] public bool					_setDelete		= false;

	public slotItem_userList_pvp	_pvp;				// team button, a child of the row

	public override void Start()
	{
		if (_initItemBtnBase) return;
		_initItemBtnBase	= true;

		Init_ItemBtnBase(true);

		_underWindow		= true;
		_ignUpdateCurPS		= true;
		_parent				= (lobby_slot)_Parent;
		_frame				= _parent._frame;
	}

	public override void SetItem(System.Object obj)
	{
		_player = (netPlayer)obj;
	}

	public void LateUpdate()
	{
		if (_deferredDrawCount > 0) return;

		// No tap while the frame fades or hides, or while another button holds the lock.
		if (HorizontalFrame._fadeAdv1 < 0.5f ||
			_frame.IsShow() == -1 ||
			BtnBase._lockButton != null)
		{
			if (_BtnStat == BtnStat.BtnStat_P1 ||
				_BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 ||
				_BtnStat == BtnStat.BtnStat_R2)
					_BtnStat = BtnStat.BtnStat_E;
		}

		if (_BtnStat == BtnStat.BtnStat_P1 && _parent)
			_parent.ClearCoStat_Item(this);

		if (_frame.IsShow() != 0 && _Enable && _BtnStat == BtnStat.BtnStat_R1 && _player != null && !_setDelete)
			scene_lobby._this.CreateWin_UserInfo(this);

		// Drawn pressed while its info window is up.
		bool open = scene_lobby._this._winUserInfo != null && scene_lobby._this._winUserInfo._parent == this && !scene_lobby._this._winUserInfo._IsStClose;
		SetDrawBtnStat(open ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_N);

		float spd = gu._uiDeltaTime * _animSpeed * 25;
		if (GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2)
		{
			_py += spd;
			if (_py > _pressDepth) _py = _pressDepth;

			if (_py == _pressDepth)	_curColor = _pressColor;
			else					_curColor = Color.Lerp(_defColor, _pressColor, _py / _pressDepth);
		}
		else
		{
			_py -= spd;
			if (_py < 0) _py = 0;

			if (_py == 0)			_curColor = _defColor;
			else					_curColor = Color.Lerp(_pressColor, _defColor, 1 - (_py / _pressDepth));
		}

		SetItemColor(scene_lobby._this._inGameRoom);

		// Applied at the end of the frame, after this frame's input and drawing are settled.
		if (_setDelete)
		{
			_blendType = uiBlendType.None;
			_setDelete = false;
			_parent.ItemDelete(this);
		}
	}

	public override void DrawButton()
	{
		if (netPeer._this == null || scene_lobby._this == null || _player == null) return;

		// A ready player's row is drawn with the third bar.
		if (_player._readyGame)
			DrawButtonBar(scene_lobby._this._bgBarUserList3, scene_lobby._this._bgBarUserList2);
		else
			DrawButtonBar(scene_lobby._this._bgBarUserList1, scene_lobby._this._bgBarUserList2);
	}

	public override void DrawItem(bool Draw)
	{
		if (!Draw || _player == null) return;

		scene_lobby lobby = scene_lobby._this;
		Color rc = _curColor;
		rc.a = 1;

		// face of the player's class
		int cls = _player.GetClass();
		if (lobby._texFace1 != null && cls < lobby._texFace1.Length && lobby._texFace1[cls] != null)
			gu.DrawTexture(this, lobby._texFace1[cls], _px + lobby._inGameRoom_FaceX, _py + lobby._inGameRoom_FaceY, _CurUIScale, rc, true, _UsingViewport);

		DrawTextShadow(_player.GetName(), _px + lobby._inGameRoom_NameX, _py + lobby._inGameRoom_NameY, lobby._fontSizeName, TextAnchor.MiddleLeft, rc);

		UIManagerGame man = UIManagerGame._this;
		man.DrawNumber(man._num01, _player.GetLevel().ToString(),
						_CurPS.x + _px + lobby._inGameRoom_LevelX, _CurPS.y + _py + lobby._inGameRoom_LevelY,
						man._num01ax, 10, -1, _CurColor, _UsingViewport);

		// The room master's mark sits at the right end of the row (MasterX2 from the right edge).
		if (_player._id == netPeer._roomMasterID && lobby._texMaster != null)
		{
			float x = (lobby._inGameRoom_MasterX2 != 0) ? _CurPS.width - lobby._inGameRoom_MasterX2 : lobby._inGameRoom_MasterX;
			gu.DrawTextureC(this, lobby._texMaster, _px + x, _py + lobby._inGameRoom_MasterY, rc, true, _UsingViewport);
		}
	}
}
