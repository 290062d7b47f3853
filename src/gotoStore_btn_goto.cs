using UnityEngine;

/// <summary>
/// gotoStore_win's button that goes to the store (gotoStore_win.Goto opens the inventory's store).
/// </summary>
public class gotoStore_btn_goto : BtnBasePressAnim
{
	bool _isPressed = false;

	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);
	}

	void LateUpdate()
	{
		if (_msgButton.Make(this, false))
			Init_BtnBasePressAnim(false);

		if (_deferredDrawCount > 0)
			return;

		// The caller holds the button lock while the window is open.
		if (!_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;
			((gotoStore_win)_Parent).Goto();
		}

		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
