/// <summary>
/// Ban button in a user info window. It is enabled only when the local player is the room master
/// and is viewing another player. On release it takes BtnBase._lockButton, draws pressed, and sends
/// a ban request for that player's id.
/// </summary>
public class btn_userInfo_ban : BtnBasePressAnim
{
	netPlayer	_player;
	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start ()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);

		// The target player is read once, from the parent window's _parent.
		_player = ((userInfo_win)_Parent)._parent._player;
	}
	
	void LateUpdate ()
	{
		if (_msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
		}

		if (_deferredDrawCount > 0) return;

		WaitResponse();

		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		// Enabling is reevaluated every frame, so the button follows changes of room master.
		if(netPeer._localPlayer != null && _player != null && netPeer._localPlayer._id != _player._id && netPeer._localPlayer._id == netPeer._roomMasterID)
		{
			_Enable = true;
		}
		else
		{
			_Enable = false;
		}

		if (BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			BtnBase._lockButton = this;
			netPeer._this.SendCharBan(_player._id);
		}

		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
}
}
