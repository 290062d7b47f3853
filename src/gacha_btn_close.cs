/*
 * Close button for gacha_win: pressing it closes any item detail windows, and the first release
 * starts the window's fade-out, after which the button is drawn as disabled.
 */
using UnityEngine;

public class gacha_btn_close : BtnBasePressAnim
{
    private bool _isPressed;
    
	// Update is called once per frame
	private void LateUpdate()
	{
	    if (_deferredDrawCount > 0)
		    return;

        // destroy
        if (_BtnStat == BtnStat.BtnStat_P1)
        {
            UIManagerGame._this.DestroyWin_ItemDetail1();
            UIManagerGame._this.DestroyWin_ItemDetail2();
            UIManagerGame._this.DestroyWin_ItemDetailIcon();
        }

        // send
        if (!_isPressed && _BtnStat == BtnStat.BtnStat_R1)
        {
            _isPressed = true;
            ((gacha_win)_Parent).CloseWinFadeOut();
        }

		// update
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();
	}
}
