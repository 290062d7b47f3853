/*
 * A flashing button that pays to continue from the rebirth window. It hides itself when the parent
 * says continuing is impossible, and it greys out while the player's cash is below the needed
 * amount. On release it closes the parent, sends a rebirth request with the continue count and
 * cost, and locks the window.
 */
using UnityEngine;

public class gameRebirth_btn_rebirth : BtnBasePressAnimFlash
{
	
	private	gameRebirth_win	_parent;
	public	TextEffectEleBtn _msgButton;
	
	public override bool Close( bool sort )
	{
		_msgButton.Destroy();
		return base.Close( sort );
	}
	
	void Start(){


		_parent = (gameRebirth_win) _Parent;
		
		if( _parent._canNotContinue ){
			_Show = _Enable = false;
			gameObject.SetActive(false);
			return;
		}

		_msgButton.Init( this );
		
		_PosSize.y = UIElement._screenH - UIElement._screenCY * 0.5f + _PosSize.y;
		Init_BtnBasePressAnim( false );
	}
	
	void Update(){

		if( _msgButton.Make( this, false ) )
			Init_BtnBasePressAnim( false );
		
		if( _deferredDrawCount > 0 )
			return;

		_effMtrl.enabled = true;
		// The disabled state is forced every frame while cash is short, so the release check below
		// cannot pass.
		if( netPeer._this._cash < _parent._needCash ){
			_BtnStat = BtnStat.BtnStat_D;
			_effMtrl.enabled = false;
		}

		// A release is ignored until the parent's _count passes 0.7.
		if( _Enable && _BtnStat == BtnStat.BtnStat_R1 && _parent._count > 0.7f ){
			SetDrawBtnStat( BtnStat.BtnStat_P2 );
			
			_parent.CloseWin();
			SceneGame._game._appManager.Send_PlayerRebirth( _parent._curContinue, _parent._needCash );
			
			BtnBase.LockWin();
		}
		
		AnimButton();
		_msgButton.SetButtonDisableColor( this, ref _curColor );

	}
}
