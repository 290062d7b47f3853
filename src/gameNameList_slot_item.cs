/*
 * One row of the game-name list. When the row becomes visible, it renders its string into a text
 * render target. It draws the shared row background and the text using settings held by the window
 * two parents up, and it animates a press effect. In LateUpdate, a first press passes this item to
 * the parent slot's ClearCoStat_Item, and a release stores the chosen index in
 * scene_lobby._selLobbyText and closes the window. The render target is dropped when the row hides
 * or the device resets, is rebuilt when the row is shown again, and is released on Close.
 */
using UnityEngine;

//-------------------------------------
public class gameNameList_slot_item : ItemBtnBase
{
	public string				_item;

	//----
	float						_px,				_py;
	public float				_pressDepth = 4;

	public Color				_defColor = gu._colorWhite;
	public Color				_pressColor = gu._colorGray;
	public float				_animSpeed = 1;

	//----
	float						_pressRatio;
	Color						_curColor = gu._colorWhite;
	Color						_curColor2 = gu._colorWhiteA0;
	gameNameList_win			_root;

	//----
	bool						_wasCreated = false;

	//----
	public TextEffectEleRT		_msgRT;

	//-------------------------------------
	public void Destroy()
	{
		_wasCreated			= false;
		_msgRT.Destroy();
	}

	//-------------------------------------
	public override bool Close( bool sort )
	{
		Destroy();

		return base.Close( sort );
	}

	//-------------------------------------
	public override void Start()
	{
		if( _initItemBtnBase ) return;		// ぬ．とれないかなぁ．（winBaseを複数書くと，ダブるから）
		_initItemBtnBase = true;

		//================
		if( SetCurUIScale() ){
			_PosSize.width			= GetUIScale( _PosSize.width );
			_PosSize.height			= GetUIScale( _PosSize.height );
			_pressDepth				= GetUIScale( _pressDepth );
			_animSpeed				= GetUIScale( _animSpeed );
		}

		Init_ItemBtnBase( false );

		// Expects the item to sit two levels below a gameNameList_win; the font size, text
		// offsets, press scale and background bar are all read from there.
		_root						= ( gameNameList_win )GetParent().GetParent();
	}

	//-------------------------------------
	public override void SetItem( object obj )
	{
		_item			= ( string )obj;
	}

	//-------------------------------------
	public override void DrawItem( bool Draw )
	{
		// A row with no string assigned through SetItem draws nothing.
		if( !Draw || _item == null ) return;

		//================
		_root._bgItem.	Draw( _CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width,
							  _CurColor * _curColor2, true, _UsingViewport );

		gu			.	DrawTextureC( this, _msgRT._rt,
										_root._textX, _root._textY,
										Mathf.Lerp( 1, _root._pressScale, _pressRatio ),
										_CurColor * _curColor, true, _UsingViewport );
	}

	//-------------------------------------
	void LateUpdate()
	{
		//================
		if( !_Show && _wasCreated ||
			uim._resetDependentDevice ){

			// The row is hidden after creation, or the device was reset: the text texture is
			// dropped so that the block below remakes it once the row is shown.
			_wasCreated		= false;

			if( _msgRT._text.Length > 0 ){
				_msgRT.Destroy();
			}
		}

		if( _Show && !_wasCreated ){
			_wasCreated		= true;

			_msgRT._text		= _item;
			_msgRT._fontSize	= _root._fontSize;
			_msgRT._fontShadow	= fontShadow.Shadow;
			_msgRT._bgColor		= gu._colorBlack;

			// An empty name gets no texture.
			if( _msgRT._text.Length > 0 )
				makeTextEffect.Make( ( GameObject )this.gameObject, _msgRT );


			//----
		}

		// Selection handling and the press animation both wait while drawing is deferred.
		if( _deferredDrawCount > 0 ) return;



		//================
		if( _BtnStat == BtnStat.BtnStat_P1 ){

			gameNameList_slot parent		= ( gameNameList_slot )_Parent;
			if( parent != null ){
				parent.ClearCoStat_Item( this );
			}

		} else
		if( _BtnStat == BtnStat.BtnStat_R1 ){

			SetCoStat( BtnStat.BtnStat_P2 );

			// Child IDs are treated as 1-based here, so the first row stores 10000 and the third
			// stores 10002.
			scene_lobby._selLobbyText = 10000 + ( (int)_childID - 1 );
			_root.CloseWin();
		}

		//================
		float		deltaTime		= gu._uiDeltaTime * _animSpeed * 25f;

		// While pressed, _px and _py climb toward _pressDepth by deltaTime each frame; otherwise
		// they fall back to 0. _pressRatio is _px / _pressDepth; with a depth of 4 and _px at 1,
		// it is 0.25, which drives the color blends and the text scale in DrawItem.
		if( GetDrawBtnStat() == BtnStat.BtnStat_P1 ||
			GetDrawBtnStat() == BtnStat.BtnStat_P2 ){

			_px				+= deltaTime;
			if( _px > _pressDepth ) _px = _pressDepth;
			_py				+= deltaTime;
			if( _py > _pressDepth ) _py = _pressDepth;

			// At full depth the press values are set exactly instead of interpolated.
			if( _px == _pressDepth ){
				_pressRatio		= 1;
				_curColor		= _pressColor;
				_curColor2		= gu._colorWhite;
			} else {
				_pressRatio		= _px / _pressDepth;
				_curColor		= Color.Lerp( _defColor,  _pressColor,	_pressRatio );
				_curColor2		= Color.Lerp( gu._colorWhiteA0, gu._colorWhite,	_pressRatio );
			}

		} else {

			_px				-= deltaTime;
			if( _px < 0 ) _px = 0;
			_py				-= deltaTime;
			if( _py < 0 ) _py = 0;

			if( _px == 0 ){
				_pressRatio		= 0;
				_curColor		= _defColor;
				_curColor2		= gu._colorWhiteA0;
			} else {
				_pressRatio		= _px / _pressDepth;
				_curColor		= Color.Lerp( _pressColor,  _defColor,	_pressRatio );
				_curColor2		= Color.Lerp( gu._colorWhite, gu._colorWhiteA0,	1 - _pressRatio );
			}
		}
	}

}
