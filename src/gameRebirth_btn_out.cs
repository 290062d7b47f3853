/*
 * A press-animated button that leaves the rebirth screen. On release it clears the rebirth press
 * flag, asks the network peer to leave the game room for the lobby, and closes the game UI's info
 * window if one exists.
 */
using UnityEngine;

public class gameRebirth_btn_out : BtnBasePressAnim
{
	public	TextEffectEleBtn _msgButton;
	
	public override bool Close( bool sort )
	{
		_msgButton.Destroy();
		return base.Close( sort );
	}
	
	void Start(){
		
		_msgButton.Init( this );
		
		_PosSize.y = UIElement._screenH - UIElement._screenCY * 0.55f + _PosSize.y;
		Init_BtnBasePressAnim( false );
	}
	
	void Update(){
		
		if( _msgButton.Make( this, false ) )
			Init_BtnBasePressAnim( false );
		
		if( _deferredDrawCount > 0 )
			return;
		
		if( _Enable && _BtnStat == BtnStat.BtnStat_R1 ){
			SetDrawBtnStat( BtnStat.BtnStat_P2 );
			
			gameRebirth_win._rebirthBtnPressed = -1;
			netPeer._this._sceneLoad_LeaveGameRoom_JoingLobby = 1;
		
			if( UIManagerGame._this != null && UIManagerGame._this._winInfo != null )
				UIManagerGame._this._winInfo.CloseWin();
		}
		
		AnimButton();
		_msgButton.SetButtonDisableColor( this, ref _curColor );

	}
}
