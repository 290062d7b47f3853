using UnityEngine;

/// <summary>
/// needGem_win's button that pays the gems (needGem_win.UseGem: the caller goes on with its start).
/// </summary>
public class needGem_btn_use : BtnBasePressAnim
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
			((needGem_win)_Parent).UseGem();
		}

		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
