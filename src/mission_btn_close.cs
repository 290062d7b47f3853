/*
 * A close button for the mission window: the first release fades out the parent mission_win, and
 * the button then stays drawn as pressed.
 */
using UnityEngine;

public class mission_btn_close : BtnBasePressAnim
{
	private bool _isPressed;
	
	void LateUpdate ()
	{
		if(_deferredDrawCount > 0)
		{
			return;
		}
		if(!_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;
			((mission_win)_Parent).CloseWinFadeOut();
		}
		
		SetDrawBtnStat((BtnStat)(_isPressed ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_O));
		
		AnimButton();
	}
}
