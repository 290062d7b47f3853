using UnityEngine;

/// <summary>
/// Team button on a waiting-room row (slotItem_userList._pvp), shown in team PvP rooms. The user
/// list sets its team from the slot order (lobby_slot.SetTeamButtons: 1 or 2, 0 = no team) and
/// fades it in again after a slot change (_alpha, _popSpeed). The room master taps it to move the
/// player to the other team: the row swaps with the row at the same place in the other team
/// (lobby_slot.SwapUserSlot, which sends the slots, ev 10).
/// </summary>
public class slotItem_userList_pvp : BtnBasePressAnim
{
	public Texture	_texTeam1;				// team 1 mark
	public Texture	_texTeam2;				// team 2 mark

	[System.NonSerialized] public int		_team;
	[System.NonSerialized] public float		_alpha		= 1f;	// fade-in of the mark, 0 .. 1
	[System.NonSerialized] public float		_popSpeed	= 2f;	// fade-in per second

	slotItem_userList	_row;

	void Start()
	{
		Init_BtnBasePressAnim(false);
		_row = (slotItem_userList)_Parent;
		_Show = _team != 0;
	}

	/// <summary>
	/// Sets the team of the row's player; refresh fades the mark in from nothing.
	/// </summary>
	public void SetTeamBtn(int team, bool refresh)
	{
		_team = team;
		_Show = team != 0;
		if (refresh)
			_alpha = 0f;

		// The list may set the team before this button's Start.
		if (_row == null && transform.parent != null)
			_row = transform.parent.GetComponent<slotItem_userList>();
		if (_row != null && _row._player != null)
			_row._player._pvpTeam = team;
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		if (_alpha < 1f)
		{
			_alpha += gu._uiDeltaTime * _popSpeed;
			if (_alpha > 1f)
				_alpha = 1f;
		}

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		// Only the room master moves players.
		_Enable = netPeer._localPlayer != null && netPeer._localPlayer._id == netPeer._roomMasterID;

		if (_Enable && _team != 0 && _BtnStat == BtnStat.BtnStat_R1 && _row != null)
			ChangeTeam();

		SetDrawBtnStat(BtnStat.BtnStat_N);
		AnimButton();
	}

	void ChangeTeam()
	{
		lobby_slot slot = _row._parent;
		protoZone zone = scene_lobby._this._protoZoneInGame;
		if (slot == null || zone == null)
			return;

		int curIdx = slot._listItemBtn.IndexOf(_row);
		int half = zone._maxUser >> 1;
		if (curIdx < 0 || half <= 0)
			return;

		int setIdx = (curIdx < half) ? curIdx + half : curIdx - half;
		if (setIdx < slot._listItemBtn.Count)
			slot.SwapUserSlot(setIdx, curIdx);
	}

	public override bool DrawButtonSt()
	{
		_CurColor.a *= _alpha;
		return _CurColor.a > 0f;
	}

	public override void DrawButton()
	{
		Texture tex = (_team == 1) ? _texTeam1 : (_team == 2) ? _texTeam2 : null;
		if (tex == null)
		{
			DrawBtnBasePressAnim();
			return;
		}
		gu.DrawTextureBtn(this, tex, _press, _pressRatioW, _curColor, _Alphablend, _UsingViewport);
	}
}
