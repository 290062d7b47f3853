/*
 * Animated close button with a text label: the label is initialised in Start, rebuilt each
 * LateUpdate, and destroyed on Close; releasing the button closes the parent window once.
 */
using UnityEngine;

public class win_close_ani_text : BtnBasePressAnim
{
	public bool _ignLockButton	=	false;

	private bool _isPressed		=	false;

	public TextEffectEleBtn _msgButton;

	public override bool Close( bool sort )
	{
		_msgButton.Destroy();

		return base.Close( sort );
	}

	void Start()
	{
		_msgButton.Init( this );

		Init_BtnBasePressAnim( false );
	}

	void LateUpdate()
	{
		// Whenever Make reports a rebuilt label, the press animation is re-initialised to match
		// it.
		if ( _msgButton.Make( this, false ) ) Init_BtnBasePressAnim( false );

		if ( _deferredDrawCount > 0 ) return;

		if ( ! _ignLockButton && BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D ){
			_BtnStat = BtnStat.BtnStat_E;
			SetDrawBtnStat( BtnStat.BtnStat_E );
			return;
		}

		// 버튼이 떼어 졌으면 윈도우 제거.
		if ( ! _isPressed && _BtnStat == BtnStat.BtnStat_R1 ){
			_isPressed = true;
			if ( _Parent ){
				((WinBase)_Parent).CloseWin();
			}
		}

		SetDrawBtnStat( ( _isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_N ) );
		AnimButton();

		// Tints the label using the button's current colour, passed by reference.
		_msgButton.SetButtonDisableColor( this, ref _curColor );
	}
}
