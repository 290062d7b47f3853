using UnityEngine;

/// <summary>
/// Button of the result screen (gameResult_win) that fades to black and opens the missions over it;
/// the missions window hides the result screen while it is open, which resets this button's look.
/// </summary>
public class gameResult_btn_mission : BtnBasePressAnim
{
	bool									_isPressed	= false;

	public TextEffectEleBtn					_msgButton;

	//---------------------------
	public override bool Close(bool sort)
	{
		_msgButton.Destroy();

		return base.Close(sort);
	}
	//---------------------------
	void Start()
	{
		_msgButton.Init(this);

		Init_BtnBasePressAnim(false);
	}

	// The window opens after the fade, which also clears the press.
	void ExecuteMission()
	{
		_isPressed = false;
		PressRelease();

		UIManagerGame._this.CreateWin_Mission();
	}

	//--------------------------------
	protected void LateUpdate()
	{
		if(_msgButton.Make(this))	Init_BtnBasePressAnim(false);

		if(_deferredDrawCount > 0)	return;

		//--------------------------
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
			SetDrawBtnStat(BtnStat.BtnStat_E);
			return;
		}

		//--------------------------
		if(_isPressed == false && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed		= true;

			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteMission, 6f);
		}

		//==========================
		//draw
		SetDrawBtnStat(_isPressed == true ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_E);

		//-----------------------------------
		//Anim Button
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
