/// <summary>
/// Button in a user info window that, on release, takes BtnBase._lockButton, draws pressed, and
/// requests the shown player's character stats through SendOtherCharStat2.
/// </summary>
public class btn_userInfo_char : BtnBasePressAnim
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

		// The target player is taken once at Start from the parent userInfo_win's _parent.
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

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			BtnBase._lockButton = this;
			netPeer._this.SendOtherCharStat2(_player._id);
		}

		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
    }
}
