/*
 * Closes the parent ranking window with a fade the first time the button reaches BtnStat_R1, then
 * keeps it drawn pressed.
 */
using UnityEngine;

public class rank_btn_close : BtnBasePressAnim
{
	bool			_isPressed = false;

	//.self
	void LateUpdate()
	{
		if(_deferredDrawCount > 0) return;

		if(!_isPressed && _BtnStat == BtnStat.BtnStat_R1){
			_isPressed = true;
			((rank_win)_Parent).CloseWinFadeOut();
		}
		
		SetDrawBtnStat((_isPressed) ? BtnStat.BtnStat_R2 : BtnStat.BtnStat_N);

		AnimButton();
	}
}
