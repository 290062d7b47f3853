/// <summary>
/// Close button for a web view window. On release, if the parent's CloseWebView returns false, it
/// closes the window itself. _isPressed latches, so this happens at most once. Unless
/// _ignLockButton is set, another button holding the lock resets it to E.
/// </summary>
public class btn_wwwView_close : BtnBasePressAnim
{
	public bool _ignLockButton;
	bool	_isPressed;

	void LateUpdate ()
	{
		if (_deferredDrawCount > 0)
			return;

		if (_ignLockButton == false && BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
			SetDrawBtnStat(BtnStat.BtnStat_E);
			return;
		}

		if (_isPressed == false && _BtnStat == BtnStat.BtnStat_R1 && _Parent && ((wwwView_win)_Parent).CloseWebView() == false)
		{
			_isPressed = true;
			((wwwView_win)_Parent).CloseWin();
		}

		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);

		AnimButton();
}
}
