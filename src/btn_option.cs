/*
 * Opens the in-game menu from a lobby-style button. Pressed and released states reset to E while
 * the frame is barely faded in, IsShow is -1, or a sub-button is pressed. A release with no global
 * lock and a shown frame creates the game menu. The button draws pressed while that menu exists
 * and is not closing.
 */
using UnityEngine;

public class btn_option : BtnLobbyBaseAnim
{
	void Update()
	{
		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1)
		{
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}

		foreach (var btn in _pressedSub)
		{
			if (btn._isPressed)
			{
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}

		if(_BtnStat != BtnStat.BtnStat_D)
		{
			if (BtnBase._lockButton == null && _frame.IsShow() != 0 && _Enable && _BtnStat == BtnStat.BtnStat_R1)
			{
				UIManagerGame._this.CreateWin_GameMenu();
			}

			SetDrawBtnStat(UIManagerGame._this._winGameMenu != null && !UIManagerGame._this._winGameMenu._IsStClose ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);
		}

		if (_frame.IsShow() == 0) return;

		// The press animation runs only while the frame is shown.
		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();
	}
}
