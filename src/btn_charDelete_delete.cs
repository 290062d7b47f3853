/*
 * Confirm button in the character delete window. On release it asks the parent charDelete_win to
 * proceed through Next(), and takes the shared lock only when Next() returns true, so a refused
 * step leaves the button usable.
 */
using UnityEngine;

public class btn_charDelete_delete : BtnBasePressAnim
{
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
		// 버튼 대기열 약속
		if(_msgButton.Make(this))
		{
			Init_BtnBasePressAnim(false);
		}

		if (_deferredDrawCount > 0)
			return;

		WaitResponse();

		// 다른 버튼에 가려짐
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		// _Parent must be a charDelete_win; the cast throws otherwise.
		if (_lockButton != this && _BtnStat == BtnStat.BtnStat_R1
			&& ((charDelete_win)_Parent).Next())
		{
			_lockButton = this;
		}

		SetDrawBtnStat((_lockButton == this)? BtnStat.BtnStat_D : BtnStat.BtnStat_E);
		
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
