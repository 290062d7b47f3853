/*
 * A button that opens the event window once on release and stays drawn disabled until
 * UnpressButton. UnpressButton also hides the button when shop event 0 is no longer active.
 */
using UnityEngine;

public class gameInven_btn_event : BtnBasePressAnimFlash
{
	bool _isPressed;

	public void UnpressButton()
	{
		_isPressed = false;

		if (netPeer._this.IsShopEvent(0) == false)
		{
			gameObject.SetActive(false);
		}
	}
	
						// Update is called once per frame
	void Update()
	{
		if (_deferredDrawCount > 0)
			return;

		if (_BtnStat != BtnStat.BtnStat_D && !_isPressed)
		{
			if (_BtnStat == BtnStat.BtnStat_R1)
			{
				_isPressed = true;
				UIManagerGame._this.CreateWin_Event(null, this);
			}
		}
		
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();
	}
}
