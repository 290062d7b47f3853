/*
 * Provides an info_win button that, when released, closes the other open windows and opens the
 * game inventory on the item list for _protoID. The parent's _pressedButton is shared, so only one
 * button can start this at a time. If the parent's _mono is above zero, the button is disabled and
 * any pending navigation is cancelled. Navigation waits until the lobby's frame fades reach 1.
 */
using UnityEngine;

public class info_btn : BtnBasePressAnim
{
	public int			_protoID;
	bool				_isPressed;
	bool				_go;
	
	info_win			_parent;
	
	void Start()
	{
		Init_BtnBasePressAnim(false);
		_parent		= (info_win)_Parent;
	}
	void LateUpdate()
	{
		if (_deferredDrawCount > 0) return;
		
		if (_parent._mono > 0)
		{
            _BtnStat				= BtnStat.BtnStat_D;
			_Transp			= true;
			_go				= false;
			_isPressed		= false;
			_parent._pressedButton	= null;
        }
		else
		{
			_Transp			= false;
		}
		
		if (_parent._pressedButton == null && _isPressed == false && _BtnStat == BtnStat.BtnStat_R1)
		{
			if (UIManagerGame._this._winMission != null)
				UIManagerGame._this._winMission.CloseWinFadeOut();
			if (UIManagerGame._this._winSkill   != null)
				UIManagerGame._this._winSkill.CloseWinFadeOut();
			
			if (UIManagerGame._this._winInvenUpgrade != null)
				UIManagerGame._this._winInvenUpgrade.CloseWinFadeOut();

			if	(scene_lobby._this != null && scene_lobby._this._winCharView != null)
				scene_lobby._this._winCharView.CloseWinFadeOut();
			if (scene_lobby._this != null && scene_lobby._this._winRank != null)
				scene_lobby._this._winRank.CloseWinFadeOut();
			
			// Event windows are closed at once, while the others fade out.
			if (UIManagerGame._this._winEvent1 != null)
				UIManagerGame._this._winEvent1.CloseWin();
			if (UIManagerGame._this._winEvent2 != null)
				UIManagerGame._this._winEvent2.CloseWin();
			if (UIManagerGame._this._winEvent3 != null)
				UIManagerGame._this._winEvent3.CloseWin();
			
			_isPressed				= true;
			_go						= true;
			_parent._pressedButton	= this;
		}
		if (_go)
		{
			// Outside the lobby, Goto runs immediately; in the lobby it waits until both frame
			// fades are exactly 1.
			if (scene_lobby._this == null || 
				(HorizontalFrame._fadeAdv1 == 1.0f && HorizontalFrame._fadeAdv2 == 1.0f))
			{
				_go						= false;
				_parent._pressedButton	= null;
				Goto();
			}
		}
		
		SetDrawBtnStat(_parent._pressedButton == (BtnBase)this || _isPressed? BtnStat.BtnStat_P1 : BtnStat.BtnStat_R1);
		AnimButton();
	}
	public override void DrawButton()
	{
		base.DrawButton();
		
		
		if (_parent._mono > 0)
		{
			// The monotone material applies only to this image and is cleared after drawing.
			gu._setMtrlUI = gu._mtrlUI_Monotone;
			gu._setMtrlUI.SetFloat("_Monotone", _parent._mono);
			gu._setMtrlUI.SetFloat("_Luminosity", 1.0f);
		}
		
		// The image shrinks by _press on each side. For example, width 100 with _press 5 gives a
		// scale of 0.9.
		float scale	= _pressRatio != 0 ? (_CurPS.width-(_press+_press))/_CurPS.width : 1.0f;
		gu.DrawTextureC(this, _parent._texGet, _CurPS.width * 0.5f, _CurPS.height * 0.5f, scale, gu._colorWhite);
		
		if (_parent._mono > 0)
		{
			gu._setMtrlUI = null;
		}
	}
	public void Goto()
	{
		// If no inventory window exists, the screen first fades to black, and ExecuteGameInven
		// runs as the fade callback.
		if (UIManagerGame._this._winGameInven == null)
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteGameInven, 6.0f);
        else
            ExecuteGameInven();
	}
    void ExecuteGameInven()
    {
		_isPressed			= false;
		
		if (UIManagerGame._this._winGameInven != null)
			UIManagerGame._this._winGameInven.GotoItemList(3, _protoID);
		else
			UIManagerGame._this.CreateWin_GameInven(3, _protoID);
    }
}
