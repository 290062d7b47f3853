/*
 * Draws and handles one row of the lobby's game list: a real room from the gameRoomStat stored by
 * SetItem or, when no room is set, the bar that opens the create-game frame. Start sets up the row
 * once and, for the room-less bar, seeds the two matching-effect timers kept on scene_lobby.
 * LateUpdate turns a release into one action (gem or store popup, create-game frame, password
 * window, level message or join request) and animates the press. DrawButton draws the matching
 * effect and the bar background, and DrawItem draws the name, player count, zone icon, level and
 * password mark. BtnBase._lockButton is shared by all buttons and marks the one whose action is
 * pending.
 */
using UnityEngine;

public class slotItem_gameList : slotItemBase 
{
	[System.NonSerialized] public gameRoomStat	_gameRoom;
	[System.NonSerialized] public bool			_setDelete		= false;
	[System.NonSerialized] public int			_IsPressedPassword;
	
	private			protoZone		_protoZone;
	private			string			_num;
	private			float			_dx, _dy;
	private			int				_oldZoneID		= -1;
	private			int				_oldActioCount	= -1;
	/// <summary>
	/// Shared by all rows: the row that UseAcid marked, which LateUpdate acts on without a click
	/// while netPeer._multiUseAcid is 1.
	/// </summary>
	private static	slotItem_gameList	_acidRow;
					
	/// <summary>
	/// The join branch of LateUpdate later sets the flag to -1, so the automatic join is not
	/// repeated after it runs.
	/// </summary>
	public			void			UseAcid(){ netPeer._multiUseAcid = 1; _acidRow = this; }
	
	public override void	Start()
	{
		// Start can be reached more than once, so the flag keeps the setup to a single run.
		if( _initItemBtnBase ) return;
		_initItemBtnBase	= true;
		
		// The room-less bar takes the lobby's matching bar height, and this must be set before
		// Init_ItemBtnBase runs.
		if( _gameRoom == null ) _PosSize.height = scene_lobby._this._matchingGameBarH;
		Init_ItemBtnBase(true);
		
		_underWindow		= true;
		_ignUpdateCurPS		= true;
		_parent				= (lobby_slot)_Parent;
		_frame				= _parent._frame;

		if( _gameRoom == null )
		{
			scene_lobby._this._effectMatching._speed		= 1f;

			// The two effect phases start half a cycle apart, e.g. 0.3 and 0.8; DrawButton
			// advances both and wraps each one past 1.
			scene_lobby._this._matchingAdvTime1				= Random.value * 0.5f;
			scene_lobby._this._matchingAdvTime2				= scene_lobby._this._matchingAdvTime1 + 0.5f;
			scene_lobby._this._matchingRot1					= (float)Random.Range(0, 360);
			scene_lobby._this._matchingRot2					= (float)Random.Range(0, 360);
		}
	}
	
	public void	LateUpdate()
	{
		if( _deferredDrawCount > 0 ) return;
		
		// While the frame is below half faded in, is hiding, or any button holds the lock, pressed
		// and released states fall back to BtnStat_E, so a touch then triggers nothing.
		if( HorizontalFrame._fadeAdv1 < 0.5f ||
			_frame.IsShow() == -1 ||
			BtnBase._lockButton != null )
		{
			if( _BtnStat == BtnStat.BtnStat_P1 ||
				_BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 ||
				_BtnStat == BtnStat.BtnStat_R2 )
					_BtnStat = BtnStat.BtnStat_E;
		}
		
		if( _BtnStat == BtnStat.BtnStat_P1 && _parent )
						_parent.ClearCoStat_Item(this);
		
		// && binds tighter than ||, so either the marked row in auto-join mode or a normal release
		// of an enabled, unlocked row in a showing frame gets in.
		if( ( _gameRoom != null && _Show && netPeer._multiUseAcid == 1 && _acidRow == this ) ||
			BtnBase._lockButton != this &&
			_frame.IsShow() != 0 &&
			_Enable &&
			_BtnStat == BtnStat.BtnStat_R1 )
		{
			BtnBase._lockButton = this;
			
			// The gem popup appears only outside auto-join mode when intoMP is not positive and
			// coins cover _MPNeedCoin; with too few coins the store popup opens instead.
			if( netPeer._multiUseAcid == 0 &&
				_gameRoom != null &&
				netPeer._this._intoMP <= 0 &&
				netPeer._this._coin >= gProto._this._MPNeedCoin )
			{
							UIManagerGame._this.CreateWin_NeedGem(gProto._this._MPNeedCoin, "#needGem_msg13", this, 4);
			}
			else if( _gameRoom != null && netPeer._this._intoMP <= 0 && netPeer._this._coin < gProto._this._MPNeedCoin )
			{
							UIManagerGame._this.CreateWin_GotoStore(9000, "#gotoStore_msg11");
			}
			else if( _gameRoom == null )
			{
				scene_lobby._this._zoneSelect._hid		= false;
				scene_lobby._this.DestoryZoneSelWin();
							netPeer._this.ShowCreateGameFrame();
			}
			else
			{
				scene_lobby._this._zoneSelect._hid = false;
				scene_lobby._this.DestoryZoneSelWin();
				
				// The lock is freed at once here, and _IsPressedPassword keeps the row drawn
				// pressed while the password window is open.
				if( _gameRoom._reqPassword )
				{
					BtnBase._lockButton		= null;
					_IsPressedPassword		= 1;
					scene_lobby._this.CreateWin_GamePassword(this);
				}
				else
				{
					// The zone's base level is rounded down to a multiple of ten by integer
					// division, e.g. 37 / 10 * 10 = 30; a lower character level gets a message
					// whose close unlocks the button.
					int	level = _protoZone.GetLevel(_gameRoom._zoneId)._baseLevel;
					level = level / 10 * 10;
					
					if( netPeer._this.GetCurCharData()._level < level )
						 UIManagerGame._this.CreateWin_MessagePopup(	false,
																		string.Format(LanguageManager.getText("lobby_zone_limitLevel", true), level),
																		true, false, BtnBase.UnlockButton);
						  else
						  {
										netPeer._this.SendJoinFromLobby(	false, _gameRoom._nameId, null,
																			_gameRoom._maxUser, _gameRoom._zoneId, 0, 0, 0);
					  													BtnBase.LockWin();
					}
				}
				
				if( netPeer._multiUseAcid == 1 ) netPeer._multiUseAcid = -1;
			}
		}

		// If the frame hides while this row still holds the lock, the lock is freed and the
		// in-game room frame is shown.
		if( BtnBase._lockButton == this && _frame.IsHid() )
		{
			BtnBase._lockButton		= null;
			scene_lobby._this.ShowFrame(frameType.InGameRoom);
		}
		
		SetDrawBtnStat(BtnBase._lockButton == this || _IsPressedPassword != 0 ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_R1);
		
		// _py moves toward _pressDepth or 0 by spd each frame, and the colour follows the ratio,
		// e.g. depth 4 and _py 1 gives a colour 25% of the way to _pressColor.
		float	spd = gu._uiDeltaTime * _animSpeed * 25;
		
		if( GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2 )
		{
			_py	+= spd;
			if( _py > _pressDepth ) _py = _pressDepth;
			
			if( _py == _pressDepth )
						_curColor = _pressColor;
		  else			_curColor = Color.Lerp(_defColor, _pressColor, _py / _pressDepth);
		}
		else
		{
			_py -= spd;
			if( _py < 0 ) _py = 0;
			
			if( _py == 0 )
						_curColor = _defColor;
		  else			_curColor = Color.Lerp(_pressColor, _defColor, 1 - (_py / _pressDepth));
		}
		
		SetItemColor(scene_lobby._this._gameList);
		
		// Deletion waits until the end of LateUpdate, after the colour update, and the blend type
		// is cleared first.
		if( _setDelete )
		{
			_blendType = uiBlendType.None;
			_setDelete	= false;
			_parent.ItemDelete(this);
		}
	}
	
	public override void	DrawButton()
	{
		if( netPeer._this == null || scene_lobby._this == null ) return;
		
		if( _gameRoom == null )
		{
			float	alpha = 1;
			
			// The bar fades along with the frame: _fadeAdv1 while locked or shown, and _fadeAdv3
			// or _fadeAdv2 while hiding.
			if( BtnBase._lockButton == this )									alpha *= HorizontalFrame._fadeAdv1;
																		   else
			if( scene_lobby._this._gameList.IsShow() == 1 )						alpha *= HorizontalFrame._fadeAdv1;
			else
			if( scene_lobby._this._gameList.IsShow() == -1 )
			{
				if( HorizontalFrame._fadeIn3 > 0.95f )							alpha *= HorizontalFrame._fadeAdv3;
				                                                               else
                alpha *= HorizontalFrame._fadeAdv2;
			}
			
			effectIconBG	efb	= scene_lobby._this._effectMatching;
							// The effect speed eases toward traffic + 0.2, and traffic above 1
							// also raises alpha above 1.
							efb._speed = Mathf.Lerp(efb._speed, netPeer._this._matchingGameTraffic + 0.2f, gu._uiDeltaTime);
			if( netPeer._this._matchingGameTraffic > 1 )
				alpha	*= netPeer._this._matchingGameTraffic;
			
			Material	org = gu._setMtrlUI;
			
				scene_lobby._this._matchingAdvTime1	+= gu._uiDeltaTime * efb._speed;
				// Subtracting 1 keeps the overshoot, so the timing stays even, and each new cycle
				// gets a fresh random rotation.
				if( scene_lobby._this._matchingAdvTime1 > 1 )
				{
					scene_lobby._this._matchingAdvTime1		-= 1;
					scene_lobby._this._matchingRot1			= (float)Random.Range(0, 360);
				}
				scene_lobby._this._matchingAdvTime2	+= gu._uiDeltaTime * efb._speed;
				if( scene_lobby._this._matchingAdvTime2 > 1 )
				{
					scene_lobby._this._matchingAdvTime2	-= 1;
					scene_lobby._this._matchingRot2		= (float)Random.Range(0, 360);
				}

				Color	rc = gu._colorWhite;
				
				rc.a	= efb._alpha.Evaluate(scene_lobby._this._matchingAdvTime1) * alpha;
				gu._mtrlUI_IconEffect.SetColor("_EffectColor1", rc);
				gu._mtrlUI_IconEffect.SetTexture("_EffectTex1", efb._tex1);
				gu._mtrlUI_IconEffect.SetFloat("_EffectTexScale1", efb._scale.Evaluate(scene_lobby._this._matchingAdvTime1));
				gu._mtrlUI_IconEffect.SetFloat("_EffectTexRot1", scene_lobby._this._matchingRot1);
				
				rc.a	= efb._alpha.Evaluate(scene_lobby._this._matchingAdvTime2) * alpha;
				gu._mtrlUI_IconEffect.SetColor("_EffectColor2", rc);
				gu._mtrlUI_IconEffect.SetTexture("_EffectTex2", efb._tex1);
				gu._mtrlUI_IconEffect.SetFloat("_EffectTexScale2", efb._scale.Evaluate(scene_lobby._this._matchingAdvTime2));
				gu._mtrlUI_IconEffect.SetFloat("_EffectTexRot2", scene_lobby._this._matchingRot2);
				
				gu._mtrlUI_IconEffect.SetFloat   ("_rW", _CurPS.height / _CurPS.width);
			// The icon-effect material is used only for this draw and is swapped back to the
			// previous material right after.
			gu._setMtrlUI = gu._mtrlUI_IconEffect;
				rc.a	= alpha;
				gu.drawTexture(scene_lobby._this._matchingEffBG, _CurPS, rc, true, _UsingViewport);
			gu._setMtrlUI = org;
		}
		
		if( _blendType == uiBlendType.Detail ||
			_blendType == uiBlendType.LightDetail )
		{
			// _dx and _dy change only while the frame shows, so the detail tile keeps its last
			// offset while the frame hides.
			if( _frame.IsShow() > 0 )
			{
				_dx					= _CurPS.x - _px;
				_dy					= _CurPS.y + _py;
			}
			
			gu.v4_.x	= (_dx + _detailTileX) * UIElement._screenIW;
			gu.v4_.y	= (_dy + _detailTileY) * UIElement._screenIH;
			gu.v4_.z	= _detailTileS * UIElement._screenRatioW;
			gu.v4_.w	= gu.v4_.z * UIElement._screenRatio;
			gu._setMtrlUI.SetVector("_posMul",	gu.v4_);
		}
		
		// The bar textures are chosen in order: room-less bar, room in play, room full by the
		// zone's _maxUser, and an ordinary room.
		if( _gameRoom == null )
					DrawButtonBar(scene_lobby._this._bgBarGameListM1, scene_lobby._this._bgBarGameListM2);
		else
		if( _gameRoom._isPlaying )
					DrawButtonBar(scene_lobby._this._bgBarGameList3, scene_lobby._this._bgBarGameList2);
		else
		if( _protoZone != null && _gameRoom._actorCount >= _protoZone._maxUser )
					DrawButtonBar(scene_lobby._this._bgBarGameList4, scene_lobby._this._bgBarGameList2);
		else		DrawButtonBar(scene_lobby._this._bgBarGameList1, scene_lobby._this._bgBarGameList2);
	}
	
	public override void	SetItem(System.Object obj)
	{
		_gameRoom						= (gameRoomStat)obj;
	}

	public override void	DrawItem(bool Draw)
	{
		if (!Draw) return;
		
        float	right	= _px + _CurPS.width;

		if (Draw && _blendType != uiBlendType.None) gu._setMtrlUI = null;
		
		if( _gameRoom == null )
		{
			Color	rc = _curColor;
			
			rc.a				= 1;
			
			if( scene_lobby._this._matchingTextRT._rt != null )
			{
				gu.DrawTextureC(this, scene_lobby._this._matchingTextRT._rt,
								_px + _CurPS.width * 0.5f,
								_py + _CurPS.height * 0.5f,
								1, rc, true, _UsingViewport);
			}
			
			if( scene_lobby._this._mpTextRT._rt != null )
			{
				gu.DrawTexture(	this, scene_lobby._this._mpTextRT._rt,
								_px + scene_lobby._this._inGameRoom_TeamX2 - scene_lobby._this._mpTextRT._rt.width,
								_py + scene_lobby._this._inGameRoom_TeamY2,
								1, rc, true, _UsingViewport);
			}
		}
		else
		{
			Color rc = _curColor;
			
			rc.a			= 1;
			
			DrawTextShadow(	_gameRoom._name, 
							_px + scene_lobby._this._inLobby_NameX,
							_py - scene_lobby._this._inLobby_NameY,
							scene_lobby._this._fontSizeName, 
							TextAnchor.MiddleLeft, rc);
			
			// The count text and zone prototype are rebuilt only when the zone or actor count
			// changes; the starting -1 values force the first build, and _num stays as before if
			// no prototype is found.
			if( _oldZoneID != _gameRoom._zoneId ||
				_oldActioCount != _gameRoom._actorCount )
			{
				_oldZoneID			= _gameRoom._zoneId;
				_oldActioCount		= _gameRoom._actorCount;
				
				int		userNum = _gameRoom._maxUser;
				
				_protoZone			= gProto._this.GetProtoZone(_gameRoom._zoneId);
				
				if( _protoZone != null )
				{
							_protoZone.LoadImage();
					
					if( userNum > _protoZone._maxUser )
						userNum = _protoZone._maxUser;
					
					_num			= _gameRoom._actorCount + "/" + _protoZone._maxUser;
				}
			}
			
			DrawTextShadow(	 _num,
							 right + scene_lobby._this._inLobby_NameX2,
							 _py + scene_lobby._this._inLobby_NameY2,
							 scene_lobby._this._fontSizeNum, 
							 TextAnchor.MiddleLeft, rc);

			if( _protoZone != null )
			gu.DrawTexture(	 this,
							_protoZone._texZoneS,
							_px + scene_lobby._this._inLobby_MapX,
							_py + scene_lobby._this._inLobby_MapY,
							_CurUIScale, gu._colorWhite, true, _UsingViewport);

			if( _protoZone != null )
			{
				// The level drawn here is the zone's base level as stored, without the rounding
				// used for the join check.
				int		level = _protoZone.GetLevel(_gameRoom._zoneId)._baseLevel;
				
				UIManagerGame	man = UIManagerGame._this;
			  	man.DrawNumber(	man._num01, level.ToString(),
								_CurPS.x + _px + scene_lobby._this._inLobby_LevelX, _CurPS.y + _py + scene_lobby._this._inLobby_LevelY,
								man._num01ax, 10, -1, _CurColor, _UsingViewport);
			}
		
			if( _gameRoom._reqPassword )
				gu.DrawTexture(scene_lobby._this._texPassword,
								(_CurPS.x) + _px + scene_lobby._this._inLobby_PassX,
								(_CurPS.y) + _py + scene_lobby._this._inLobby_PassY,
								_CurColor, true, _UsingViewport);
		}
	}
}
