/*
 * One row of a ranking list. SetItem turns a rankData into cached rank, level and score strings.
 * LateUpdate opens a character view on release and eases a press offset and tint. DrawItem paints
 * the background, class icon, level, rank insignia or number, and the shadowed name and score.
 * Sizes, fonts and textures are read from the root rank_win.
 */
using System;
using UnityEngine;

public class rank_slot_item : ItemBtnBase
{
	[NonSerialized]	public	rankData _item;
	[NonSerialized] public	float _px, _py;
	[NonSerialized] public  rank_win	_root;
	[NonSerialized] public  rank_slot	_parent;

	private string _rank;
	private	string _level;
	private string _score;

	public float	_pressDepth = 2.0f;
	public Color	_defColor = gu._colorWhite;
	public Color	_pressColor = gu._colorGray;
	public Color	_pressColor2 = gu._colorLGray;
	public float	_animSpeed = 1.0f;
	
	[NonSerialized] public	Color	_curColor = gu._colorWhite;
	private			Color	_curColor2 = gu._colorWhite;

	public override void Start()
	{
		if( _initItemBtnBase )
			return;
		_initItemBtnBase = true;

		Init_ItemBtnBase (false);

		_root = (rank_win) GetRoot();
		_parent = (rank_slot) _Parent;

		if( SetCurUIScale() )
		{
			_pressDepth = GetUIScale(_pressDepth);
			_animSpeed = GetUIScale(_animSpeed);
		}
	}
	
	public override void SetItem(object obj)
	{
		_item = (rankData)obj;

		_rank = _item._curRank.ToString ();
		_level = _item._level.ToString ();
		// For any _type other than 1 or 2, _score keeps its previous value.
		if (_item._type == 1) {
			_score = _item._point.ToString ();
		} else if (_item._type == 2) {
			// Type 2 packs two counts into _value: the upper 16 bits are shown before the slash
			// and the low 16 bits after it.
			int killed = _item._value >> 16;
			// The two fields do not overlap, so a value of 1 << 16 gives "1/0".
			int kill = _item._value & 65535;
			_score = killed.ToString () + "/" + kill.ToString ();
		}
	}

	public void LateUpdate()
	{
		// skip the first frame drawing in scrollable window.
		if( _deferredDrawCount > 0 )
			return;
		
		// A released row, unless it holds the button lock, tells the parent slot, copies the
		// player's eight avatar part ids into the root's shared array, and passes them with the
		// stats to the lobby's character view.
		if( BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1 ){

			if( _parent != null ){
				_parent.ClearCoStat_Item( this );
			}

			_root._equipAvatarParts [ 0 ] = _item._avatar_pid_1;
			_root._equipAvatarParts [ 1 ] = _item._avatar_pid_2;
			_root._equipAvatarParts [ 2 ] = _item._avatar_pid_3;
			_root._equipAvatarParts [ 3 ] = _item._avatar_pid_4;
			_root._equipAvatarParts [ 4 ] = _item._avatar_pid_5;
			_root._equipAvatarParts [ 5 ] = _item._avatar_pid_6;
			_root._equipAvatarParts [ 6 ] = _item._avatar_pid_7;
			_root._equipAvatarParts [ 7 ] = _item._avatar_pid_8;

			scene_lobby._this.CreateWin_CharView( _item._charName, _item._class, _item._level, _item._s_physical, _item._s_mental, _item._s_attPoint, 
			                                     _item._s_dex, _item._s_movespeed, _item._s_attspeed, _item._s_critical, _item._s_accuracy, _item._s_freeze, _item._s_infection, _item._s_luck, _item._country, _item._satellite1, _root._equipAvatarParts, 
			                                     _item._curRank );
		}
		
		// The offset moves 25 units per UI second times _animSpeed. With _pressDepth 2 and
		// _animSpeed 1, a press reaches full depth after 0.08 seconds.
		float dt = gu._uiDeltaTime * _animSpeed * 25.0f;
		
		// While pressed, both offsets grow up to _pressDepth and the colors blend toward the press
		// colors by _px / _pressDepth. For example, _px 1 of 2 gives a halfway blend.
		if( GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2 ){
			_px += dt;
			if( _px > _pressDepth )
				_px = _pressDepth;
			_py += dt;
			if( _py > _pressDepth )
				_py = _pressDepth;
			
			if( _px == _pressDepth ){
				_curColor = _pressColor;
				_curColor2 = _pressColor2;
			}else{
				float lr = _px / _pressDepth;
				_curColor = Color.Lerp( _defColor, _pressColor, lr );
				_curColor2 = Color.Lerp( _defColor, _pressColor2, lr );
			}
			
		}else{
			
			// After release the offsets shrink to zero. Lerp from the press color by 1 - lr equals
			// Lerp from the default by lr, so the fade retraces the same colors.
			_px -= dt;
			if( _px < 0 )
				_px = 0;
			_py -= dt;
			if( _py < 0 )
				_py = 0;
			
			if( _px == 0 ){
				_curColor = _defColor;
				_curColor2 = _defColor;
			}else{
				float lr = _px / _pressDepth;
				_curColor = Color.Lerp( _pressColor, _defColor, 1.0f - lr );
				_curColor2 = Color.Lerp( _pressColor2, _defColor, 1.0f - lr );
			}
			
		}
		
		_chkParentOutScreen = true;
	}

	public override void DrawItem( bool Draw )
	{
		if (!Draw || _item == null)
			return;
		
		// Positions are relative to the press offset. itemPY is the row's vertical middle, the
		// name sits _textPosX widths before the offset, and the score sits _scorePosX widths after
		// it.
		float logImage_AX = _px + _root._iconAX;
		int itemPY = (int)(_py + _CurPS.height * 0.5f);
		float itemImage_AY = itemPY + _root._iconAY;
		int textX1 = (int)(_px - _CurPS.width * _root._textPosX);
		int textX2 = (int)(_px + _CurPS.width * _root._scorePosX);
		
		int scorefont;
		int fontSizeCrud;
		int indexRank;
		
		// Ranks 1 to 3 each have their own font and style index, ranks 4 to 9 share index 3, and
		// later ranks use _fontSize1 with index 4. indexRank selects the class scale and level
		// position.
		if (_item._curRank <= 3) {
			scorefont = _root._itemFont [_item._curRank - 1];
			fontSizeCrud = _root._itemFont [_item._curRank - 1];
			indexRank = _item._curRank - 1;
		} else if (_item._curRank < 10) {
			scorefont = _root._itemFont [3];
			fontSizeCrud = _root._itemFont [3];
			indexRank = 3;
		} else {
			scorefont = _root._fontSize1;
			fontSizeCrud = _root._fontSize1;
			indexRank = 4;
		}

		// draw start
		if( Draw && _blendType != uiBlendType.None )
		{
			if( _blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail )
			{
				if( _detailSpdX != 0 ) _detailTileX -= gu._uiDeltaTime * _detailSpdX;
				if( _detailSpdY != 0 ) _detailTileY += gu._uiDeltaTime * _detailSpdY;
			}
			
			gu.SetUIBlendType( _blendType, _texBlend, _texLightMap, _texDetailMap, _CurPS.x - _px, _CurPS.y + _py, _detailTileS, _detailTileX, _detailTileY );
		}
		
		// draw bgItem : texture blend
		gu.DrawTexture( this, _root._solidBG, _px, _py, _CurPS.width, _CurPS.height, _curColor, false, _UsingViewport );

		// draw start
		if( Draw && _blendType != uiBlendType.None && _blendType != uiBlendType.Light )
		{
			// When a blend is active and it isn't already Light, the class icon and level are
			// drawn under a Light blend using the root's _itemBlend texture.
			gu.SetUIBlendType( uiBlendType.Light, _root._itemBlend, _texLightMap, _texDetailMap, _CurPS.x - _px, _CurPS.y + _py, _detailTileS, _detailTileX, _detailTileY );
		}
		
		float classPX = _px + _CurPS.x + _CurPS.width + _root._classAX;
		
		// _class is one-based, so class 1 draws _texClass[0]. The icon tint is the current color
		// multiplied by light gray.
		gu.DrawTextureC( this, _root._texClass[_item._class-1], classPX, itemPY, _root._classScale[indexRank], _curColor * gu._colorLGray, true, _UsingViewport , true);
		UIManagerGame._this.DrawNumber (UIManagerGame._this._num01, _level, classPX + _root._levelPos[indexRank].x, itemPY + _CurPS.y + _root._levelPos[indexRank].y ,
		                                UIManagerGame._this._num01ax, 0, _root._classScale[indexRank], 0, _curColor, _UsingViewport, false );
		
		// draw end
		if( Draw && _blendType != uiBlendType.None ){
			gu._setMtrlUI = null;
		}

		// Ranks 1 to 3 show an insignia. Ranks 4 to 9 draw the number at full size, and ranks 10
		// and beyond draw it scaled by _itemScaleLessTen. Each is shifted by its own _rankY
		// offset.
		if (_item._curRank <= 3) {
			gu.DrawTextureC (this, _root._insignia [_item._curRank - 1], logImage_AX, itemImage_AY + _root._itemAY [_item._curRank - 1], _curColor, true, _UsingViewport, true);
		} else if (_item._curRank < 10) {
			UIManagerGame._this.DrawNumber (UIManagerGame._this._num02, _rank, logImage_AX + _CurPS.x, itemImage_AY + _CurPS.y + _root._rankY1 + _root._itemAY [3],
			                                UIManagerGame._this._num02ax, 0, 0, _curColor, _UsingViewport, false);
		}else{
			UIManagerGame._this.DrawNumber (UIManagerGame._this._num02, _rank, logImage_AX + _CurPS.x, itemImage_AY + _CurPS.y + _root._rankY2 + _root._itemAY [4],
			                                UIManagerGame._this._num02ax, 0, _root._itemScaleLessTen, 0, _curColor, _UsingViewport, false);
		}

		float shadowX = _root._textShadowX3;
		float shadowY = _root._textShadowY3;
		// Shadow offsets have three tiers: rank 1, ranks 2 to 3, and all others.
		if (_item._curRank == 1) {
			shadowX = _root._textShadowX1;
			shadowY = _root._textShadowY1;
		} else if (_item._curRank <= 3) {
			shadowX = _root._textShadowX2;
			shadowY = _root._textShadowY2;
		}
		// Black shadow copies are drawn first, so the colored name and score land on top.
		DrawText( _item._charName, textX1 + shadowX, _py + shadowY, fontSizeCrud, TextAnchor.MiddleCenter, gu._colorBlack, false );
		DrawText( _score, textX2 + shadowX, _py + shadowY, scorefont, TextAnchor.MiddleCenter, gu._colorBlack, false );
		
		DrawText( _item._charName, textX1, _py, fontSizeCrud, TextAnchor.MiddleCenter, _curColor2, false );
		DrawText( _score, textX2, _py, scorefont, TextAnchor.MiddleCenter, _curColor2, false );
		
		// The drawn state is reset each frame: pressed while this row holds the button lock,
		// normal otherwise.
		SetDrawBtnStat ( (BtnBase._lockButton == this) ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N );
	}

}
