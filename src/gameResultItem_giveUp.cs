/*
 * Give-up button of the reward pick window: its first release closes the parent window, and while
 * another button holds the lock it is forced to its enabled state and skips the rest.
 */
using UnityEngine;

public class gameResultItem_giveUp : BtnBasePressAnim
{
	bool									_isPressed	= false;
	gameResultItem_win						_parent		= null;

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
		//네비게이션 바 로 인한 보정
		if(UIElement._screenRatio >= _tabletUIRatio)
		{
			// Moves the button down 70 units on screens at or above the tablet ratio.
			_PosSize.y += 70;
		}

		_msgButton.Init(this);
		
		Init_BtnBasePressAnim(false);
		
		_parent		= (gameResultItem_win)_Parent;
	}
	
	//--------------------------------
	protected void LateUpdate()
	{
		// Re-runs the press animation setup whenever _msgButton.Make returns true.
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
			
			_parent.CloseWin();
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
