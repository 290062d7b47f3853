/// <summary>
/// OK button of a password window. On release it asks the parent password_win to EnterGame; if that
/// returns true, it takes BtnBase._lockButton and draws pressed, and other buttons reset to E. The
/// text element is rebuilt when Make reports a change.
/// </summary>
public class btn_password_ok : BtnBasePressAnim
{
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
	}

	void LateUpdate ()
	{
		if (_msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
		}

		if (_deferredDrawCount > 0) return;

		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1 && ((password_win)_Parent).EnterGame() == true)
		{
			BtnBase._lockButton = this;
		}

		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
