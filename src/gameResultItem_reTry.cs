/*
 * Retry button of the reward pick window: a release pays for another draw and sets the parent to
 * step 6, which hides the picked card and reshuffles the rest.
 */
using UnityEngine;

public class gameResultItem_reTry : BtnBasePressAnimFlash
{
	[System.NonSerialized]
	public bool				_isPressed			= false;

	gameResultItem_win		_parent				= null;

	public TextEffectEleBtn	_msgButton;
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
			_PosSize.y += 70;
		}
		
		_msgButton.Init(this);

		Init_BtnBasePressAnim(false);
		
		_effEnable	= false;
		_parent		= (gameResultItem_win)_Parent;
	}

	//--------------------------------
	protected void LateUpdate()
	{
		base.LateUpdate();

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
			// Cost follows the parent's draw count: _select 0 costs _rewardNeedCash2, any higher
			// value _rewardNeedCash3, and a negative _select is free.
			int		count	= (int)_parent._select+1;
			if(count > 0)
			{
				int		cash	= (count == 1) ? gProto._this._rewardNeedCash2 : gProto._this._rewardNeedCash3;
				if(netPeer._this._cash < cash)
				{
					// Too little cash opens the store window and leaves the button unpressed so it
					// can be tried again.
					UIManagerGame._this.CreateWin_GotoStore(9400, "#gotoStore_msg14", null);
				}
				else
				{
					// Cash is taken from the local balance here.
					netPeer._this._cash -= cash;

					_isPressed			= true;
					_parent._process	= 6;
				}
			}
			else
			{
				_isPressed			= true;
				_parent._process	= 6;
			}
		}
		
		//==========================
		//draw
		bool	bPress	= false;

		// Drawn pressed while the store window is open and not closing.
		if(UIManagerGame._this._winGotoStore != null && !UIManagerGame._this._winGotoStore._IsStClose)	bPress = true;


		SetDrawBtnStat((_isPressed == true || bPress == true) ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_E);

		//-----------------------------------
		//Anim Button
		AnimButton();
		
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
