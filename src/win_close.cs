using UnityEngine;

/// <summary>
/// Closes the parent window when the button is released (BtnStat_R1).
/// </summary>
public class win_close : BtnBase
{
	void LateUpdate()
	{
		if ( _deferredDrawCount > 0 ) return;

		// 버튼이 떼어 졌으면 윈도우 제거.
		if ( _BtnStat == BtnStat.BtnStat_R1 && _Parent ){
			((WinBase)_Parent).CloseWin();
		}	
	}
}
