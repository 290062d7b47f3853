/*
 * Runs the front-end lobby scene, taking the player from server connection through login,
 * character choice, game type and zone selection, game list and game room until LoadGame hands off
 * to the game scene. Awake registers the singleton, temporarily instantiates prefabs and turns
 * transitional network statuses into settled ones. Start loads textures, scales layout values,
 * initializes every HorizontalFrame and installs SceneLobby_Update, DrawItem and DrawWinItem as
 * the per-frame callbacks. Those callbacks react to flags and counters that other code sets, such
 * as _createGameZoneSelect, _recvChooseChar and _setGameStart. ShowFrame is the one place that
 * switches frames, music, zone maps and character scenes, and it records _prevFrameType and
 * _curFrameType. LateUpdate rebuilds text render textures whenever their source values change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COW;

/// <summary>
/// Reached from elsewhere through the static _this, which Awake sets and OnDestroy clears only
/// while it still points at this instance.
/// </summary>
public class scene_lobby : SceneControl
{
	public static scene_lobby	_this;
	/// <summary>
	/// Static, so it keeps its value when the lobby scene is loaded again. ShowFrame compares each
	/// new frame against it to decide which map and character scene to tear down, so it has to name
	/// the frame that is actually showing.
	/// </summary>
	public static frameType		_curFrameType = frameType.None;
	[NonSerialized]
	public		 frameType		_prevFrameType;
	[NonSerialized]
	public		 ScenePlant		_curGameMap;

	/// <summary>
	/// -1 is turned into 0 by Awake, which also arms a one second wait. 0 lets DrawItem run the
	/// notice window sequence, and 1 means the sequence is finished or skipped.
	/// </summary>
	public static int			_alreadyShowedNotice;
	/// <summary>
	/// 0 makes SceneLobby_Update reset the character rotation every frame. RecvChooseChar sets it
	/// to 1, which enables drag rotation of the chosen character.
	/// </summary>
	public static int			_charChooseTrans;
	public static int			_selLobbyText		= -1;

	public const bool		_showNotice			= false;

	/// <summary>
	/// Layer, speed and colour shared by the fade-in windows that ExecuteMapSelect and
	/// CloseMapSelect(true) create.
	/// </summary>
	public const UILayer	_mapFadeLayer		= UILayer.Layer02;
	public const float		_mapFadeSpeed		= 7f;
	public static Color		_mapFadeColor		= new Color( 0.10980392f, 0.10980392f, 0.10980392f, 1f );

	// -------------------------------------------------------------------
	// private.
	// -------------------------------------------------------------------
	void Awake()
	{
		// Set before Awake_SceneControl runs, so _this is already valid while base initialization
		// executes.
		_this					= this;

		_Transp 				= true;

		Awake_SceneControl(false, true);

		int i, count;

		// Has one slot per prefab name, and null or empty names leave a null slot. The instances
		// live only until the end of Start, which destroys each non-null one.
		_preLoadbObj			= new GameObject[ _prefabCharName.Length ];
		for( i = 0, count = _prefabCharName.Length; i < count; i++ )
		{
			if( _prefabCharName[i] == null || _prefabCharName[i].Length == 0 )
				continue;

			// Each instance is placed at gu._v3one scaled by 100 with identity rotation.
			_preLoadbObj[i]		= (GameObject)Instantiate( ResourcesLoad(_prefabCharName[i], resLoadType.GameObject), gu._v3one*100f, gu._qIdentity );
		}

		gu.ResetTimeScale();

		// An empty sound bundle name falls back to the default bundle. If both are empty it stays
		// empty.
		if( _defSndBundle.Length < 1 )
		{
			if( _defBundle.Length > 0 )
				_defSndBundle = _defBundle;
		}

		// Only the -1 marker is reset here, so an earlier 0 or 1 carries over into the new scene
		// instance.
		if( _alreadyShowedNotice == -1 )
		{
			_alreadyShowedNotice	= 0;
			_waitNoticeTime		= 1f;
		}
		// The debug quick join path marks the notice as already shown, so DrawItem never opens
		// notice windows for it.
		if( netPeer._this._debugQuickJoin )
			_alreadyShowedNotice	= 1;

		// Turns the two transitional statuses into settled ones and leaves every other status
		// unchanged. DrawItem later maps the settled status to the first frame to show.
		if( netPeer._status == ClientStatus._goJoinLobby )
			netPeer._status			= ClientStatus._inLobby;
		else if( netPeer._status == ClientStatus._goMapSelect )
			netPeer._status			= ClientStatus._mapSelect;

		// The two zone maps are only logged if active. ExecuteMapSelect activates their roots on
		// demand.
		if( _gameMap != null && _gameMap.gameObject.activeInHierarchy )	Debug.Log( "_sceneMap은 디세이블 되어 있어야 합니다." );
		if( _gameMap2 != null && _gameMap2.gameObject.activeInHierarchy )	Debug.Log( "_sceneMap은 디세이블 되어 있어야 합니다." );

		// The character scenes are forced inactive as well as logged. SetChooseChar returns early
		// when _sceneChar is already active, so a scene left active here would skip its InitScene.
		if( _sceneChar != null && _sceneChar.gameObject.activeSelf )
		{
			_sceneChar.gameObject.SetActive( false );

			Debug.Log( "_sceneChar은 디세이블 되어 있어야 합니다." );
		}
		if( _sceneCreate != null && _sceneCreate.gameObject.activeSelf )
		{
			_sceneCreate.gameObject.SetActive( false );

			Debug.Log( "_sceneCreate은 디세이블 되어 있어야 합니다." );
		}

		// Passing true includes inactive children. SceneLobby_Update toggles these buttons' active
		// state itself, so buttons that start inactive must also be found.
		_lobbyTextBtns			= gameObject.GetComponentsInChildren<btn_lobbyText>(true);

		uim._this.SetDefaultControlVolume();

		// Only a null path is replaced. A path assigned before Awake is kept.
		if( _noticePath == null )
			_noticePath			= _noticePath1;

		wwwView_win.Clear();

		// The chat window is hidden only after it has finished its own initialization.
		if( chat_win._this != null && chat_win._this._init )
			chat_win._this.Hide( true );
	}
	void OnDestroy()
	{
		// The character choose window is closed before base teardown, and the singleton is cleared
		// last and only if nothing else has replaced it.
		if( _winCharChoose != null ) _winCharChoose.CloseWinImm();

		Destroy_SceneControl();

		// _protoSNG is tested by Unity object truthiness, so a reference that is already destroyed
		// is skipped.
		if( _protoSNG )	DestroyImmediate( _protoSNG.gameObject );

		DestroyGoogleAccountMsgRT();
		DestroyGameListMsgRT();
		DestroyInGameMsgRT();

		if( _this == this ) _this = null;
	}
	/// <summary>
	/// Tears down every frame, the zone lock window and both zone maps, then releases item and
	/// mission images before the base close.
	/// </summary>
	public override bool Close( bool sort )
	{
		_connect.Destroy();
		_login.Destroy();
		_account.Destroy();
		_dailyNotice.Destroy();
		_charCreate.Destroy();
		_charChoose.Destroy();
		_gameTypeSelect.Destroy();
		_zoneSelect.Destroy();
		_gameList.Destroy();
		_gameCreate.Destroy();
		_gameCreate2.Destroy();
		_inGameRoom.Destroy();
		_singleGameType.Destroy();
		_gameDS.Destroy();
		_gameIW.Destroy();
		if( _zoneSelectLockWin != null ) _zoneSelectLockWin.Close( false );

		if( _gameMap != null )
		{
			Transform obj = _gameMap.transform.root;
			// The map's window is closed before its whole root object is destroyed immediately,
			// because _gameMap itself lives under that root.
			_gameMap._CloseWin();
			DestroyImmediate( obj.gameObject );
		}
		if( _gameMap2 != null )
		{
			Transform obj = _gameMap2.transform.root;
			_gameMap2._CloseWin();
			DestroyImmediate( obj.gameObject );
		}

		// Releases images that SceneLobby_Update preloads one per frame. All three lists are freed
		// whether or not their preloading finished.
		foreach( itemData i in gProto._this._storeItem )	i.FreeImage();
		foreach( itemData i in netPeer._this._listItemData )		i.FreeImage();
		foreach( missionData i in netPeer._this._listMissionData )	i.FreeImage();

		return base.Close( sort );
	}
	void Start()
	{
		Init_SceneControl();

		_DrawType		= BtnDrawType.GUI;

		// When bundle loading is on, every material, skinned mesh, animator and clip bundle
		// component under the lobby, plus mesh and material components under _sceneChar, is
		// initialized. Including inactive ones matters because most sub-scenes start disabled.
		if( _isBundleLoad )
		{
			mtrlBundle[] mbs		= GetComponentsInChildren<mtrlBundle>(true);
			foreach( mtrlBundle	i in mbs )
				i.Init( _defBundle, true );

			smMtrlBundle[] smBs		= GetComponentsInChildren<smMtrlBundle>(true);
			foreach( smMtrlBundle smB in smBs )
				smB.Init( _defBundle );

			animatorBundle[] abs	= GetComponentsInChildren<animatorBundle>(true);
			foreach( animatorBundle	i in abs )
				i.Init( _defBundle );

			animationClipBundle[] acbs = GetComponentsInChildren<animationClipBundle>(true);
			foreach( animationClipBundle	i in acbs )
				i.Init( _defBundle );

			meshBundle[] mbsc		= _sceneChar.GetComponentsInChildren<meshBundle>(true);
			foreach( meshBundle	i in mbsc )
				i.Init( i._bundle );

			mtrlBundleCreate[] mbscc = _sceneChar.GetComponentsInChildren<mtrlBundleCreate>(true);
			foreach( mtrlBundleCreate i in mbscc )
				i.Init();
		}
		// Each texture is loaded from its bundle when bundle loading is on or when the inspector
		// left it empty. The load is skipped when the name entry is missing or not IsValid, so the
		// texture can stay null.
		if( _isBundleLoad || _matchingEffBG == null )
		{
			if( _matchingEffBGName != null && _matchingEffBGName.IsValid() )
				_matchingEffBG	= (Texture)wwwManager.Load( _matchingEffBGName.GetBundle(_defBundle), _matchingEffBGName._name, wwwLoadType.Texture );
		}
		if( _isBundleLoad || _googleBG == null )
		{
			if( _googleBGName != null && _googleBGName.IsValid() )
				_googleBG		= (Texture)wwwManager.Load( _googleBGName.GetBundle(_defBundle), _googleBGName._name, wwwLoadType.Texture );
		}
		if( _isBundleLoad || _texFrameAlpha == null )
		{
			if( _texFrameAlphaName != null && _texFrameAlphaName.IsValid() )
				_texFrameAlpha	= (Texture)wwwManager.Load( _texFrameAlphaName.GetBundle(_defBundle), _texFrameAlphaName._name, wwwLoadType.Texture );
		}
		if( _isBundleLoad || _googleFace == null )
		{
			if( _googleFaceName != null && _googleFaceName.IsValid() )
				_googleFace		= (Texture)wwwManager.Load( _googleFaceName.GetBundle(_defBundle), _googleFaceName._name, wwwLoadType.Texture );
		}
		if( _isBundleLoad || _texZone == null )
		{
			if( _texZoneName != null && _texZoneName.IsValid() )
				_texZone		= (Texture)wwwManager.Load( _texZoneName.GetBundle(_defBundle), _texZoneName._name, wwwLoadType.Texture );
		}

		// Face textures are handled per index with the same rule. _texFace1 must be at least as
		// long as _texFace1Name.
		for( int i = 0, count = _texFace1Name.Length; i < count; i++ )
		{
			if( _isBundleLoad || _texFace1[i] == null )
			{
				if( _texFace1Name[i] != null && _texFace1Name[i].IsValid() )
					_texFace1[i]		= (Texture)wwwManager.Load( _texFace1Name[i].GetBundle(_defBundle), _texFace1Name[i]._name, wwwLoadType.Texture );
			}
		}

		_effectMatching.LoadImage( _isBundleLoad, _defBundle );

		// Scales _PosSize up by the larger of the width and height ratios. For example, a 1280x720
		// rect on a 1920x1200 screen gives rw 1.5 and rh about 1.667, so rr 1.667 and a rect of
		// about 2133x1200.
		float rw = (float)UIElement._screenW / (float)_PosSize.width;
		float rh = (float)UIElement._screenH / (float)_PosSize.height;
		if( rw != 1f || rh != 1f )
		{
			float rr = rh;
			if( rw > rh )	rr = rw;

			_PosSize.width	*= rr;
			_PosSize.height *= rr;
		}

		// The camera colour is saved here and restored in CloseWinImm. In the meantime DrawItem
		// may overwrite the background colour every frame.
		_saveColor				= Camera.main.backgroundColor;
		Camera.main.backgroundColor	= UIManagerGame._this._bgColorConcave;

		// _bgOn has one entry per background, and every background starts hidden until SetShow
		// selects the ones the visible frames need.
		_bgOn					= new bool[ _bg.Length ];
		for( int i = 0, count = _bg.Length; i < count; i++ )
		{
			if( _bg[i] != null )
				_bg[i].SetActive( false );
		}

		// In landscape only, backgrounds flagged in _bgUseAspect are shrunk to 0.82 when
		// _screenRatio reaches _tabletUIRatio, or to 0.9 when it is above 0.65625, and are
		// otherwise left as they are. _bgUseAspect must not be longer than _bg.
		if( !UIElement._isPortrait )
		{
			for( int i = 0, count = _bgUseAspect.Length; i < count; i++ )
			{
				if( _bgUseAspect[i] && UIElement._screenRatio >= _tabletUIRatio )
					_bg[i].transform.localScale = new Vector3(	0.82f, 0.82f, 0.82f );
				else if( _bgUseAspect[i] && UIElement._screenRatio > 0.65625f )
					_bg[i].transform.localScale = new Vector3(	0.9f, 0.9f, 0.9f );
			}
		}

		// Keeps the login backdrop's own texture so SetShow and ShowFrame can switch between it
		// and _googleBG.
		_orgLoginBG				= _loginBG.renderer.material.mainTexture;

		// From here on _PosSize covers the whole screen, and it is the rectangle filled by the
		// backdrop colour in DrawItem and DrawWinItem.
		_PosSize.x				= 0;
		_PosSize.y				= 0;
		_PosSize.width			= UIElement._screenW;
		_PosSize.height			= UIElement._screenH;

		// The inspector values are in unscaled units. Start runs once per instance, so each value
		// is scaled exactly once, and any new layout field needs its own line here to be scaled.
		if( SetCurUIScale() )
		{
			_fontSizeInput		= GetUIScale( _fontSizeInput );
			_fontSizeChar		= GetUIScale( _fontSizeChar );
			_fontSizeName		= GetUIScale( _fontSizeName );
			_fontSizeNum		= GetUIScale( _fontSizeNum );
			_fontSizeInfo		= GetUIScale( _fontSizeInfo );

			_inLobby_NameX		= GetUIScale( _inLobby_NameX );
			_inLobby_NameY		= GetUIScale( _inLobby_NameY );
			_inLobby_NameX2		= GetUIScale( _inLobby_NameX2 );
			_inLobby_NameY2		= GetUIScale( _inLobby_NameY2 );
			_inLobby_MapX		= GetUIScale( _inLobby_MapX );
			_inLobby_MapY		= GetUIScale( _inLobby_MapY );
			_inLobby_LevelX		= GetUIScale( _inLobby_LevelX );
			_inLobby_LevelY		= GetUIScale( _inLobby_LevelY );
			_inLobby_PassX		= GetUIScale( _inLobby_PassX );
			_inLobby_PassY		= GetUIScale( _inLobby_PassY );

			_inGameRoomMapX		= GetUIScale( _inGameRoomMapX );
			_inGameRoomMapY		= GetUIScale( _inGameRoomMapY );
			_inGameRoomMapImgX	= GetUIScale( _inGameRoomMapImgX );
			_inGameRoomMapImgY	= GetUIScale( _inGameRoomMapImgY );
			_inGameRoomMapNameX	= GetUIScale( _inGameRoomMapNameX );
			_inGameRoomMapNameY	= GetUIScale( _inGameRoomMapNameY );
			_inGameRoomMapInfo1X	= GetUIScale( _inGameRoomMapInfo1X );
			_inGameRoomMapInfo1Y	= GetUIScale( _inGameRoomMapInfo1Y );
			_inGameRoomMapInfo1Y2 = GetUIScale( _inGameRoomMapInfo1Y2 );
			_inGameRoomMapInfo2X	= GetUIScale( _inGameRoomMapInfo2X );
			_inGameRoomMapInfo2Y	= GetUIScale( _inGameRoomMapInfo2Y );
			_inGameRoomMapInfo2Y2 = GetUIScale( _inGameRoomMapInfo2Y2 );

			_inGameRoomPosY		= GetUIScale( _inGameRoomPosY );

			_inGameRoom_NameX	= GetUIScale( _inGameRoom_NameX );
			_inGameRoom_NameY	= GetUIScale( _inGameRoom_NameY );
			_inGameRoom_LevelX	= GetUIScale( _inGameRoom_LevelX );
			_inGameRoom_LevelY	= GetUIScale( _inGameRoom_LevelY );
			_inGameRoom_FaceX	= GetUIScale( _inGameRoom_FaceX );
			_inGameRoom_FaceY	= GetUIScale( _inGameRoom_FaceY );
			_inGameRoom_MasterX	= GetUIScale( _inGameRoom_MasterX );
			_inGameRoom_MasterX2= GetUIScale( _inGameRoom_MasterX2 );
			_inGameRoom_MasterY	= GetUIScale( _inGameRoom_MasterY );
			_inGameRoom_UserX	= GetUIScale( _inGameRoom_UserX );
			_inGameRoom_UserY	= GetUIScale( _inGameRoom_UserY );
			_inGameRoom_TeamX	= GetUIScale( _inGameRoom_TeamX );
			_inGameRoom_TeamY	= GetUIScale( _inGameRoom_TeamY );
			_inGameRoom_TeamX2	= GetUIScale( _inGameRoom_TeamX2 );
			_inGameRoom_TeamY2	= GetUIScale( _inGameRoom_TeamY2 );

			_matchingGameBarH = GetUIScale( _matchingGameBarH );
		}

		// At exactly 1280x720 both factors stay 1. Otherwise unitOldScale2 is the height ratio
		// times the aspect shrink. For a 1080-high screen with no shrink it is 1.5, so an offset
		// of -100 becomes -150 from the screen centre.
		float unitOldScale		= 1f;
		float unitOldScale2		= 1f;
		if( UIElement._screenW != 1280f || UIElement._screenH != 720f )
		{
			if( !UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio )
				unitOldScale	= 0.82f;
			else if( UIElement._screenRatio >= 0.65625f )
				unitOldScale	= 0.9f;

			unitOldScale2		= (UIElement._screenH/720f) * unitOldScale;
		}

		// Turns the account face and name positions from centre-relative offsets into absolute
		// screen positions, which DrawGoogleAccount uses directly.
		_googleAccFaceX			= _googleAccFaceX * unitOldScale2 + UIElement._screenCX;
		_googleAccFaceY			= _googleAccFaceY * unitOldScale2  + UIElement._screenCY;
		_googleAccNameX			= _googleAccNameX * unitOldScale2 + UIElement._screenCX;
		_googleAccNameY			= _googleAccNameY * unitOldScale2 + UIElement._screenCY;
		_googleAccNameX2		= _googleAccNameX2 * unitOldScale2 + UIElement._screenCX;
		_googleAccNameY2		= _googleAccNameY2 * unitOldScale2 + UIElement._screenCY;

		// Every frame is initialized before SetParentShow, Update or Draw touch it. Close destroys
		// the same fifteen frames.
		_connect.Init();
		_login.Init();
		_account.Init();
		_dailyNotice.Init();
		_charCreate.Init();
		_charChoose.Init();
		_gameTypeSelect.Init();
		_zoneSelect.Init();
		_gameList.Init();
		_gameCreate.Init();
		_gameCreate2.Init();
		_inGameRoom.Init();
		_singleGameType.Init();
		_gameDS.Init();
		_gameIW.Init();

		_inGameRoom_Stat.Init();
		_inGameRoomPvP_Stat.Init();
		_bgBarGameList1.Init();
		_bgBarGameList2.Init();
		_bgBarGameList3.Init();
		_bgBarGameList4.Init();
		_bgBarGameListM1.Init();
		_bgBarGameListM2.Init();
		_bgBarUserList1.Init();
		_bgBarUserList2.Init();
		_bgBarUserList3.Init();

		_texPassword			= TextureResolutionManager.GetTexRes(texResType.iconPassword);
		_texMaster				= TextureResolutionManager.GetTexRes(texResType.iconMaster);
		_lockTex				= TextureResolutionManager.GetTexRes( texResType.btn_s09_01 );
		_texFrameR				= TextureResolutionManager.GetTexRes( texResType.iconFaceFrame );

		// Map data for both zone maps is loaded only when gProtoSNG exists. FindMapID later
		// searches both maps' field objects.
		if( gProtoSNG._this != null )
		{
			gProtoSNG._this.SetAllProtoObj( _pixelScale );	
			_gameMap.LoadMapData();
			_gameMap2.LoadMapData();
		}

		SetUpdateFunc( SceneLobby_Update );
		SetDrawFunc( DrawItem );
		SetWinDrawFunc( DrawWinItem );

		BtnBase.UnLockWin();

		// With no notice list set, a single notice file is chosen by whether the current language
		// index is 0.
		if( _notice == null )
		{
			_notice				= new string[1];
			if( (int)LanguageManager._currentLanguage == 0 )
			{
				_notice[0]		= "notice_kr_01.txt";
			}
			else
			{
				_notice[0]		= "notice_en_01.txt";
			}
		}

		// A first run shows just one notice. Later runs show every entry of _notice.
		if( SaveData.IsFirstExec() )
			_numNotice			= 1;
		else
			_numNotice			= _notice != null ? _notice.Length : 0;

		if( SaveData.IsFirstExec() )
			_alreadyShowedNotice = 1;

		_alreadyShowedNotice = 1;

		// Tells both loading scenes that the additive load has ended, once the lobby is fully set
		// up.
		scene_firstLoading.SetEndLoadAdditive();
		scene_loading.SetEndLoadAdditive();

		// Destroys the preloaded prefab instances from Awake and skips the null slots left for
		// empty names.
		for( int i = 0, count = _preLoadbObj.Length; i < count; i++ )
		{
			if( _preLoadbObj[i] == null )
				continue;

			UnityEngine.Object.Destroy( _preLoadbObj[i] );
		}

		// Billing is initialized last, after the lobby is set up.
		googleBilling.Init();
	}
	/// <summary>
	/// Does nothing if the requested state matches _Show. On hide it saves whether the two
	/// character scenes were active, and on show it restores them.
	/// </summary>
	public void SetShow( bool show )
	{
		if( show )
		{
			if( !_Show )
			{
				_Show					= true;
			}
			else
				return;
		}
		else
		{
			if( _Show )
			{
				_Show					= false;

				// LPGUI의 CloseObjs가 없고 다음에 넘어가는 씬이라서 자동으로 Disable됨.
				_saveShow_sceneChar		= _sceneChar.gameObject.activeSelf;
				_saveShow_sceneCreate	= _sceneCreate.gameObject.activeSelf;
			}
			else
				return;
		}

		int i, count;

		// Every flag is cleared, and each frame's SetParentShow returns the index of the
		// background it needs, or -1. Several frames may claim the same index, and every index
		// returned must be below _bg.Length.
		for( i = 0, count = _bgOn.Length; i < count; i++ )
			_bgOn[i]				= false;

		int bgIdx					= _gameList.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _inGameRoom.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _charChoose.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _gameTypeSelect.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _zoneSelect.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _connect.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _login.SetParentShow( _Show );
		if( bgIdx != -1 )
		{
			_bgOn[bgIdx]			= true;
			// The login backdrop texture is refreshed whenever the login frame claims a
			// background, so a change of login type shows on the next show.
			_loginBG.renderer.material.mainTexture = SaveData.GetGoogleLoginGameCenterType() ? _googleBG : _orgLoginBG;
		}

		bgIdx						= _account.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _dailyNotice.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _charCreate.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _gameCreate.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _gameCreate2.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _singleGameType.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _gameDS.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		bgIdx						= _gameIW.SetParentShow( _Show );
		if( bgIdx != -1 )	_bgOn[bgIdx]		= true;

		for( i = 0, count = _bg.Length; i < count; i++ )
		{
			if( _bg[i] != null )	_bg[i].SetActive( _bgOn[i] );
		}

		// When hiding, both scenes are deactivated. When showing, each returns to the state saved
		// at hide time.
		_sceneChar.gameObject.SetActive( _Show ? _saveShow_sceneChar : false );
		_sceneCreate.gameObject.SetActive( _Show ? _saveShow_sceneCreate : false );
	}
	public override void CloseWinImm()
	{
		// Camera.main can be null during teardown, so the saved colour is restored only when a
		// main camera exists.
		if( Camera.main != null )
			Camera.main.backgroundColor	= _saveColor;

		base.CloseWinImm();

		// The zone bundle is unloaded after the base close.
		wwwManager.UnLoadBundle( "zoneSS" );
	}
	/// <summary>
	/// Returns false as soon as any of the fifteen frames reports -1 from IsShow, and true
	/// otherwise.
	/// </summary>
	public bool IsHideFrame()
	{
		if( _gameList.IsShow() == -1 || 
			_inGameRoom.IsShow() == -1 ||
			_charChoose.IsShow() == -1 ||
			_gameTypeSelect.IsShow() == -1 ||
			_zoneSelect.IsShow() == -1 ||
			_connect.IsShow() == -1 ||
			_login.IsShow() == -1 ||
			_account.IsShow() == -1 ||
			_dailyNotice.IsShow() == -1 ||
			_charCreate.IsShow() == -1 ||
			_gameCreate.IsShow() == -1 ||
			_gameCreate2.IsShow() == -1 ||
			_singleGameType.IsShow() == -1 ||
			_gameDS.IsShow() == -1 ||
			_gameIW.IsShow() == -1 )
			return false;
		else
			return true;
	}
	void SceneLobby_Update()
	{
		// Reasserted every frame so the shared control reference points at the lobby.
		_control				= this;

		// Input focus is dropped for the frame whenever a message popup is open.
		_focus					= true;
		if( UIManagerGame._this._messagePopup )
			_focus				= false;

		// Each lobby text button is active only while its frame is not fully out. When it is
		// deactivated, Clear drops any press or selection it held.
		foreach( btn_lobbyText btnT in _lobbyTextBtns )
		{
			if( btnT.GetFrame() != null && btnT.GetFrame().IsShow() != IsShow_.Out )
			{
				if( !btnT._isActive )
				{
					btnT._isActive			= true;
					btnT.gameObject.SetActive( true );
				}
			}
			else
			{
				if( btnT._isActive )
				{
					btnT._isActive			= false;
					btnT.gameObject.SetActive( false );
					btnT.Clear();	// 눌럿던 상황이거나 했으면 해제... 그리고 선택도 해제.
				}
			}
		}

		// From _singleGameType onward the guide follows whether tutorial step is nonzero. Before
		// that, only step 255, which DrawItem sets on the first-run Account path, shows it.
		// _activeGuide keeps SetActive from being called every frame.
		if( netPeer._status >= ClientStatus._singleGameType )
		{
			if( netPeer._this._tutorialStep == 0 )
			{
				if( _activeGuide )
				{
					_activeGuide = false;
					_guide.SetActive( false );
				}
			}
			else
			{
				if( !_activeGuide )
				{
					_activeGuide = true;
					_guide.SetActive( true );
				}
			}
		}
		else if( netPeer._this != null && netPeer._this._tutorialStep == 255 ) // 대기단계에서 튜토리얼 처리.
		{
			if( !_activeGuide )
			{
				_activeGuide = true;
				_guide.SetActive( true );
			}
		}
		else
		{
			if( _activeGuide )
			{
				_activeGuide = false;
				_guide.SetActive( false );
			}
		}

		// Called once per frame, before any frame's Update.
		HorizontalFrame.Clear();

		_gameList.Update( gameObject );
		_inGameRoom.Update( gameObject );

		_charChoose.Update( gameObject );
		_gameTypeSelect.Update( gameObject );
		_zoneSelect.Update( gameObject );
		_connect.Update( gameObject );
		_login.Update( gameObject );
		_account.Update( gameObject );
		_dailyNotice.Update( gameObject );
		_charCreate.Update( gameObject );
		_gameCreate.Update( gameObject );
		_gameCreate2.Update( gameObject );
		_singleGameType.Update( gameObject );
		_gameDS.Update( gameObject );
		_gameIW.Update( gameObject );

		_gameRoom._noUsingScroll	= false;

		// 원샷 악세스를 이용해서 처리한다.
		if( _itemPreload1 != int.MaxValue )
		{
			if( _itemPreload1 < gProto._this._storeItem.Count )
			{
				gProto._this._storeItem[_itemPreload1++].LoadImage();
			}

			if( _itemPreload1 == gProto._this._storeItem.Count )
				_itemPreload1	= int.MaxValue;
		}
		else if( _itemPreload2 != int.MaxValue && netPeer._status >= ClientStatus._charList )
		{
			if( _itemPreload2 < netPeer._this._listItemData.Count )
			{
				netPeer._this._listItemData[_itemPreload2++].LoadImage();
			}

			if( _itemPreload2 == netPeer._this._listItemData.Count )
				_itemPreload2	= int.MaxValue;
		}
		else if( _missionPreload != int.MaxValue && netPeer._status >= ClientStatus._charList )
		{
			if( _missionPreload < netPeer._this._listMissionData.Count )
			{
				netPeer._this._listMissionData[_missionPreload++].LoadImage();
			}

			if( _missionPreload == netPeer._this._listMissionData.Count )
				_missionPreload	= int.MaxValue;
		}

		// Falling back below _charList re-arms mission preloading from index 0 for the next login.
		if( _missionPreload == int.MaxValue && netPeer._status < ClientStatus._charList )
			_missionPreload = 0;

		// Zone-select state machine. 1 sends a create-game join and moves to 2 with input locked,
		// and -1 sends a zone change and moves to -2. Once zone select and game list are both out,
		// 2 closes the map and becomes 3, while -2 or 4 resets to 0 and opens the game room.
		if( _createGameZoneSelect != 0 )
		{
			if( _zoneSelect.IsShow() != IsShow_.Out )
			{
				if( _createGameZoneSelect == 1 )
				{
					_createGameZoneSelect			= 2;
					// A zone id of 0 falls back to the first zone proto's id at level index 0
					// before anything is sent.
					if( netPeer._this._curZoneProtoID == 0 )	netPeer._this._curZoneProtoID = gProto._this._protoZone[0].GetProtoID(0);
					// In matching mode the room name is the matching room. The password is sent
					// empty when the password button still shows its placeholder literal.
					netPeer._this.SendJoinFromLobby(	true,
													netPeer._multiPlayMatching ? netPeer._matchingRoom : _btn_gameName._text,
													(_btn_password._text != "패스워드없음" ? _btn_password._text : gu._strEmpty),	// password,
													_gameCreateNumUser,				// maxPlayers,
													netPeer._this._curZoneProtoID,	// zoneProtoID,
													0,								// option,
													0,								// inGameInfoBit,
													0 );							// selGrade
					BtnBase.LockWin();	// 반응없이 처리.
				}
				else if( _createGameZoneSelect == -1 )
				{
					_createGameZoneSelect			= -2;
					if( netPeer._this._curZoneProtoID == 0 )	netPeer._this._curZoneProtoID = gProto._this._protoZone[0].GetProtoID(0);
					// The zone change is sent only when it differs from the last zone sent, and
					// _prevZoneProtoID records it.
					if( netPeer._this._curZoneProtoID != netPeer._this._prevZoneProtoID )
					{
						netPeer._this._prevZoneProtoID	= netPeer._this._curZoneProtoID;

						netPeer._this.SendGameChooseZone( (short)netPeer._this._curZoneProtoID );
					}

					if( _this != null && _gameRoom.IsShow() )	_gameRoom.SetTeamButtons( null, false );
				}
			}

			if( _zoneSelect.IsShow() == IsShow_.Out && _gameList.IsShow() == IsShow_.Out )
			{
				if( _createGameZoneSelect == 2 )
				{
					_createGameZoneSelect	= 3;
					CloseMapSelect(false);
				}
				else if( _createGameZoneSelect == -2 || _createGameZoneSelect == 4 )
				{
					_createGameZoneSelect	= 0;
					ShowFrame( frameType.InGameRoom );
				}
			}
		}

		// 캐릭터 생성수신.
		if( _recvCreateChar && _charCreate.IsHid() )
		{
			_recvCreateChar	= false;

			ShowFrame( frameType.CharChoose );
		}

		if( _recvChooseChar && _charChoose.IsHid() )
		{
			_recvChooseChar	= false;

			ShowFrame( frameType.GameTypeSelect );
		}

		// While the game room is not fully in, the user info window is closed once no character
		// view window is open.
		if( _inGameRoom.IsShow() != IsShow_.In )
		{
			if( _winCharView == null || _winCharView._IsStClose )
			{
				if( _winUserInfo != null )	_winUserInfo.CloseWin();
			}
		}


		if( _zoneSelect.IsShow() == IsShow_.Out && _zoneSelectLockWin != null )
			_zoneSelectLockWin.Close( false );

		// Popups are deferred while the game is ending or the client is leaving a room for the
		// lobby. Ids 1 and 3, or a disconnected status, rebuild the peer with the same protocol
		// before showing the popup. Id 2 only shows a popup.
		if( netPeer._msgPopupID > 0 && !netPeer._this._sceneLoad_EndGame && netPeer._this._sceneLoad_LeaveGameRoom_JoingLobby == 0 )
		{
			if( netPeer._msgPopupID == 1 || netPeer._msgPopupID == 3 || netPeer._status == ClientStatus._disconnected )
			{
				netPeer._this.DisconnectReset();
				netPeer._this._peer			= null;
				netPeer._this._peer			= new ExitGames.Client.Photon.Lite.LitePeer( netPeer._this, netPeer._this._usedProtocol );
				netPeer._this.SetPeerParam();

				UIManagerGame._this.CreateWin_MessagePopup(
					true,
					netPeer._msgPopupID == 1 ? "@appPause1" : "@disByServer",
					true,
					false,
					null,
					null,
					true,
					true,
					true,
					false );
			}
			else if( netPeer._msgPopupID == 2 )
			{
				UIManagerGame._this.CreateWin_MessagePopup(
					true,
					"@appPause2",
					true,
					false,
					null,
					null,
					true,
					true,
					true,
					false );
			}
			// Cleared after handling, so each request shows its popup once.
			netPeer._msgPopupID		= 0;
		}
		// With no character transition, rotation is pinned to facing 180 on the Y axis every
		// frame.
		if( _charChooseTrans == 0 )
		{
			_curCharRotX			= 0;
			_curCharRotY			= 180;
			_newCharRotX			= 0;
			_newCharRotY			= 0;

			_sceneChar._charRotX	= 0;
			_sceneChar._charRotY	= 180f;
		}
		else if( _sceneChar._char != null )
		{
			// The inertia helper is given whether the first press state is active this frame.
			_charRotMI.Update( this, _BtnStat == BtnStat.BtnStat_P1 ? true : false, gu._uiTime, gu._uiDeltaTime );

			if( _PressSt )
			{
				// Character only drag from out side.
				if( _OverButton == null || _OverButton == this )
				{
					// A drag rotates the character only if it started with no other button under
					// the touch and, after YInv, above 12% of the screen height.
					if( UIElement.YInv(_TouchStPos.y) > UIElement._screenH*0.12f )	_inside = true;
					else															_inside = false;
				}
				else																_inside = false;
			}

			if( _inside )
			{
				if( _PressSt )
				{
					// The rotation is captured when the press starts, and the drag deltas are
					// applied on top. A drag 50 px to the right gives _newCharRotY 50 around the
					// captured base of 180.
					_curCharRotX			= _sceneChar._charRotX;
					_curCharRotY			= _sceneChar._charRotY;
				}

				if( _IsPress )
				{
					_newCharRotX			= _TouchPos.y - _TouchStPos.y;
					_newCharRotY			= _TouchPos.x - _TouchStPos.x;
				}
			}

			// The fade value passed is _fadeAdv1 while either character frame is coming in or
			// shown, and _fadeAdv3 otherwise.
			_sceneChar.Choose2GameType( _curCharRotX, _curCharRotY, _newCharRotX, _newCharRotY, (_charChoose.IsShow() > IsShow_.Out || _gameTypeSelect.IsShow() > IsShow_.Out ? HorizontalFrame._fadeAdv1 : HorizontalFrame._fadeAdv3) );
		}

		// App-install checking only runs while GameTypeSelect is the current frame, and it is
		// throttled to netPeer._updateTick20.
		if( _curFrameType == frameType.GameTypeSelect )	CheckInstallApp( false );
	}
	/// <summary>
	/// Picks the zone to focus, then returns which map holds it, 1 or 2, and not the zone id.
	/// </summary>
	public int FindMapID()
	{
		charData cd				= netPeer._this.GetCurCharData();
		int mapID				= 0;
		int firstMapID			= 0;
		protoObjSNG prevZone	= null;
		protoObjSNG firstZone	= null;
		protoZone prevZone2		= null;
		foreach( protoObjSNG i in _listZoneProtoID )
		{
			protoZone pz		= gProto._this.GetProtoZone( i._zoneID );
			// A zone counts as locked when it requires the previous entry, shares that entry's
			// zone type, and the character's icon info for the previous zone is 0. List order
			// matters, because "previous" is just the prior list entry.
			bool locked			= prevZone != null && i._limitPrev && pz._zoneType == prevZone2._zoneType && cd.GetZoneIconInfo(prevZone._protoID) == 0;

			// Eligible zones are unlocked, do not have _limitMission 9999, support the current
			// solo or multi play type, and match _lastZoneType unless that is none.
			if( !locked && i._limitMission != 9999 &&
				!(	(netPeer._soloPlay && (pz._playType & playType.solo) == 0) ||
					(!netPeer._soloPlay && (pz._playType & playType.multi) == 0) ) &&
				(ScenePlant._lastZoneType == zoneType.none || pz._zoneType == ScenePlant._lastZoneType) )
			{
				if( i._limitLV == 0 || i._limitLV <= cd._level )
				{
					if( firstZone == null || (firstZone._limitPrev && firstZone._protoID <= i._protoID) )
						mapID			= i._protoID;

					if( firstZone == null || firstZone._protoID <= i._protoID )
						firstMapID		= i._protoID;
				}
			}

			prevZone				= i;
			prevZone2				= pz;

			// firstZone only ever holds an entry whose _limitPrev is set, so the checks above see
			// the most recent such entry.
			if( i._limitPrev )		firstZone = prevZone;
		}

		// If no candidate was picked, the fallback is firstMapID, which may itself be 0.
		if( mapID == 0 )	mapID			= firstMapID;

		int retID				= 0;
		foreach( fieldObj fo in _gameMap._field._listFieldObj )
		{
			if( fo._proto._protoID == mapID )
			{
				retID			= 1;
				break;
			}
		}
		if( retID == 0 )
		{
			foreach( fieldObj fo in _gameMap2._field._listFieldObj )
			{
				if( fo._proto._protoID == mapID )
				{
					retID			= 2;
					break;
				}
			}
		}
		// A zone found on neither map, including id 0, defaults to map 2.
		if( retID == 0 )	retID		= 2;

		return retID;
	}
	public void ExecuteMapSelect( int mapID )
	{
		// 0 asks FindMapID. Any value other than 1 or 2 leaves everything unchanged.
		if( mapID == 0 )	mapID = FindMapID();

		if( mapID == 1 )	_curGameMap			= _gameMap;
		else if( mapID == 2 )_curGameMap		= _gameMap2;
		else				return;

		// These statics point the shared scene, plant and plane-object code at the chosen map.
		// CloseMapSelect resets only SceneBase._base.
		SceneBase._base			= _curGameMap;
		ScenePlant._plant		= _curGameMap;
		SimplePlaneObj._scene	= _curGameMap;

		// The map is activated through its root object, which Close later destroys.
		_curGameMap.transform.root.gameObject.SetActive( true );

		stat_win.Reset();

		_curGameMap.SetZoneIcon();

        DestoryZoneSelWin();

		UIManagerGame._this.CreateWin_FadeIn( _mapFadeColor, _mapFadeLayer, _mapFadeSpeed );
	}
	/// <summary>
	/// Resets the map and restores its camera zoom before deactivating it. ScenePlant._plant still
	/// refers to that map, so the DestoryZoneSelWin call that follows still reaches its selected
	/// object.
	/// </summary>
	public void CloseMapSelect(bool fade)
	{
		if( _curGameMap != null )
		{
			_curGameMap.Reset();
			_curGameMap._CamMoveZoom.Restore();
			_curGameMap.transform.root.gameObject.SetActive( false );
			_curGameMap				= null;
		}

		SceneBase._base				= this;

		DestoryZoneSelWin();

		if( fade )
			UIManagerGame._this.CreateWin_FadeIn( _mapFadeColor, _mapFadeLayer, _mapFadeSpeed );
	}
	public void CreateZoneSelWin( SimplePlaneObj obj )
	{
		// If a window already exists, creation is deferred by flagging the object and nothing else
		// happens.
		if( _zoneSelWin != null )
		{
			obj._deferredCreateZoneSelWin = true;	// 퀘스트 윈도우를 보았을 때도 _zoneSelWin이 생성되어 있음.
			return;
		}

		if( _zoneSelWin == null || _zoneSelWin._IsStClose )
		{
			protoZone zp		= gProto._this.GetProtoZone( obj._proto._zoneID );
			// In solo play a zone that supports solo gets the first prefab and others get the
			// second. In multi play a zone that supports multi gets the second prefab and others
			// get the first.
			if( netPeer._soloPlay )
				_zoneSelWin		= (zoneSelect_win)Instantiate( ((zp._playType & playType.solo) != 0 ? _prefabZoneSelect1 : _prefabZoneSelect2) );
			else
				_zoneSelWin		= (zoneSelect_win)Instantiate( ((zp._playType & playType.multi) != 0 ? _prefabZoneSelect2 : _prefabZoneSelect1) );
			_zoneSelWin._obj	= obj;
		}
	}
	/// <summary>
	/// Closes both the selected map object's zone window and the lobby's own one, if it is not
	/// already closing.
	/// </summary>
	public void DestoryZoneSelWin()
	{
		if( ScenePlant._plant != null && ScenePlant._plant._selObj != null )
		{
			ScenePlant._plant._selObj.DestoryZoneSelWin();
		}

		if( _zoneSelWin != null && !_zoneSelWin._IsStClose )
		{
			_zoneSelWin.CloseWin();
		}
	}
	public void ClearChooseChar()
	{
		_sceneChar.DestroyScene();
		_sceneChar.gameObject.SetActive( false );
	}
	/// <summary>
	/// Returns early when the scene is already active, so moving between CharChoose and
	/// GameTypeSelect keeps the same character scene. The create and choose scenes are kept
	/// mutually exclusive.
	/// </summary>
	void SetChooseChar()
	{
		if( _sceneChar.gameObject.activeSelf )
			return;
		ClearCreateChar();

		_sceneChar.gameObject.SetActive( true );
		_sceneChar.InitScene();
	}
	/// <summary>
	/// Sets up the choose-to-game-type transition with rotation reset to 180. SceneLobby_Update
	/// opens GameTypeSelect once the hidden frame has finished hiding.
	/// </summary>
	public void RecvChooseChar()
	{
		_charChooseTrans		= 1;

		_curCharRotX			= 0;
		_curCharRotY			= 180f;

		_newCharRotX			= 0;
		_newCharRotY			= 0;

		_sceneChar._charRotX	= 0;
		_sceneChar._charRotY	= 180f;

		_recvChooseChar			= true;
		_charChoose.Hide();
	}
	void ClearCreateChar()
	{
		_sceneCreate.DestroyScene();
		_sceneCreate.gameObject.SetActive( false );
	}
	void SetCreateChar()
	{
		ClearChooseChar();

		_sceneCreate.gameObject.SetActive( true );
		_sceneCreate.InitScene();
	}
	/// <summary>
	/// Works only with a current selection, and uses the selected character's base.
	/// </summary>
	public void SetAvatar()
	{
		// 캐릭터 생성에서 캐릭터루트 오브젝트의 색생성 후 세팅하는 형태로 변함
		if( _sceneChar != null && _sceneChar._selectIdx != -1 )
			SetAvater( _sceneChar._char[_sceneChar._selectIdx]._charBase, null );		
	}

	// ---------------------------------------------------------------------------
	// Change Frame
	// ---------------------------------------------------------------------------
	public void ShowFrame(frameType frame)
	{
		// None is ignored, and neither the current nor the previous frame type changes.
		if( frame == frameType.None )	return;

		if( frame == frameType.Login )
		{
			if( _login._bgIdx != -1 )
			{
				_loginBG.renderer.material.mainTexture		= SaveData.GetGoogleLoginGameCenterType() ? _googleBG : _orgLoginBG;
			}

			_login.Show();

			// Restarts the account face fade in DrawGoogleAccount and re-arms the one-time
			// purchase check for the next CharChoose.
			_accAdvTime			= 0;

			bgMusic._this.AudPlay( 0, false, true, false );
			_charChooseOne		= false;
		}
		else if( frame == frameType.Account )
		{
			_account.Show();

			bgMusic._this.AudPlay( 0, false, true, false );
		}
		else if( frame == frameType.DailyNotice )
			_dailyNotice.Show();
		else if( frame == frameType.CharCreate )
			_charCreate.Show();
		else if( frame == frameType.CharChoose )
		{
			_charChoose.Show();

			bgMusic._this.AudPlay( 0, false, true, false );

			// On the first CharChoose after login, a popup is offered for a pending failed
			// purchase whose item proto still exists, unless consume-failed is reported.
			if( _charChooseOne == false )
			{
				_charChooseOne			= true;
				bool consumeFailed1		= netPeer._this.GetConsumeFailed1();

				if( !consumeFailed1 && netPeer._this._purchase_failed != null && netPeer._this._purchase_failed.Length > 0 && gProto._this.GetProtoItem( netPeer._this._purchase_failed ) != null )
				{
					UIManagerGame._this.CreateWin_MessagePopup( false, "@sys_itemPayment",
						true,
						false,
						netPeer._this.GetPurchaseFailed,
						null,
						true,
						false,
						true,
						false );
				}
			}
		}
		else if( frame == frameType.GameList )
		{
			_gameList.Show();

			bgMusic._this.AudPlay( 1, false, true, false );

			netPeer._multiUseAcid	= 0;
		}
		else if( frame == frameType.InGameRoom )
		{
			_inGameRoom.Show();
			DestoryZoneSelWin();

			bgMusic._this.AudPlay( 1, false, true, false );
		}
		else if( frame == frameType.GameCreate )
		{
			_gameCreate.Show();
			DestoryZoneSelWin();
			
		}		
		else if( frame == frameType.GameCreate2 )
		{
			_gameCreate2.Show();
			DestoryZoneSelWin();			
		}
		else if( frame == frameType.SingleGameType )
		{
			_singleGameType.Show();

			bgMusic._this.AudPlay( 1, false, true, false );
		}
		else if( frame == frameType.GameDS )
		{
			_gameDS.Show();

			bgMusic._this.AudPlay( 1, false, true, false );
		}
		else if( frame == frameType.GameIW )
		{
			_gameIW.Show();

			bgMusic._this.AudPlay( 1, false, true, false );
		}
		else if( frame == frameType.Connect )
		{
			_connect.Show();

			bgMusic._this.AudPlay( 2, false, false, false );
		}
		else if( frame == frameType.GameTypeSelect )
		{
			_gameTypeSelect.Show();

			bgMusic._this.AudPlay( 0, false, true, false );
		}
		else if( frame == frameType.ZoneSelect || frame == frameType.ZoneSelectRaid || frame == frameType.ZoneSelectPvP || frame == frameType.ZoneSelectCur )
		{
			// The three zone frames record the zone type that FindMapID filters on. ZoneSelectCur
			// keeps the last type.
			if( frame == frameType.ZoneSelect )				ScenePlant._lastZoneType = zoneType.dungeon;
			else if( frame == frameType.ZoneSelectRaid )	ScenePlant._lastZoneType = zoneType.raidDungeon;
			else if( frame == frameType.ZoneSelectPvP )		ScenePlant._lastZoneType = zoneType.pvp;
			_zoneSelect.Show();

			bgMusic._this.AudPlay( 1, false, true, false );
		}


		// The map for the outgoing zone frame is closed before a new one is opened. Going from one
		// zone frame to another therefore resets and reselects the map.
		if( _curFrameType == frameType.ZoneSelect || _curFrameType == frameType.ZoneSelectRaid || _curFrameType == frameType.ZoneSelectPvP || _curFrameType == frameType.ZoneSelectCur )
			CloseMapSelect(false);

		if( frame == frameType.ZoneSelect || frame == frameType.ZoneSelectRaid || frame == frameType.ZoneSelectPvP || frame == frameType.ZoneSelectCur )
			ExecuteMapSelect( 0 );

		// 씬 에너미 관리..
		if( frame != frameType.CharChoose && frame != frameType.GameTypeSelect && _curFrameType == frameType.CharChoose )
			ClearChooseChar();
		else if( frame != frameType.CharChoose && _curFrameType == frameType.GameTypeSelect )	ClearChooseChar();
		else if( frame == frameType.CharChoose || frame == frameType.GameTypeSelect )
			SetChooseChar();

		if( _curFrameType == frameType.CharCreate )	ClearCreateChar();
		if( frame == frameType.CharCreate )			SetCreateChar();

		// The info window is created when none exists and info_win._isShow is nonzero, but not for
		// the connect, account, login or daily notice frames.
		if( UIManagerGame._this != null && UIManagerGame._this._winInfo == null && info_win._isShow != 0 && (
			frame == frameType.Connect || frame == frameType.Account || frame == frameType.Login || frame == frameType.DailyNotice ) == false )
		{
			UIManagerGame._this.CreateWin_Info();
		}

		// Recorded last, so every comparison above sees the outgoing frame.
		_prevFrameType			= _curFrameType;
		_curFrameType			= frame;
	}

	// ---------------------------------------------------------------------------
	// private.
	// ---------------------------------------------------------------------------
	void DrawItem(bool Draw)
	{
		if( !Draw )	return;

		// While the first delay runs, all three fades are held at 0. When it expires, the settled
		// network status picks the first frame to show.
		if( _firstDelayTime > 0 )
		{
			HorizontalFrame._fadeAdv1	= 0;
			HorizontalFrame._fadeAdv2	= 0;
			HorizontalFrame._fadeAdv3	= 0;

			_firstDelayTime				-= gu._uiDeltaTime;
			if( _firstDelayTime <= 0 )
			{
				_firstDelayTime			= 0;

				if(		netPeer._status == ClientStatus._charList )				ShowFrame( frameType.CharChoose );
				else if( netPeer._status == ClientStatus._mapSelect )			ShowFrame( frameType.ZoneSelect );
				else if( netPeer._status == ClientStatus._gameTypeSelect )		ShowFrame( frameType.GameTypeSelect );
				else if( netPeer._status == ClientStatus._singleGameType )		ShowFrame( frameType.SingleGameType );
				else if( netPeer._status == ClientStatus._gameDS )				ShowFrame( frameType.GameDS );
				else if( netPeer._status == ClientStatus._gameIW )				ShowFrame( frameType.GameIW );
				else if( netPeer._status == ClientStatus._inLobby )				ShowFrame( frameType.GameList );
				else if( netPeer._status == ClientStatus._inGame1 || netPeer._status == ClientStatus._tryloadGameData )
				{
					netPeer._status			= ClientStatus._inGame1;

					// Recconnect.
					if( netPeer._this._readyBtn )
						netPeer._this.SendGameReady( netPeer._this._readyBtn, 0 );

					ShowFrame( frameType.InGameRoom );
				}
				else if( !netPeer._this._debugQuickJoin || (netPeer._this._debugQuickStep != -102 && netPeer._this._debugQuickStep != -103 ) )
										ShowFrame( frameType.Connect );
				else					netPeer._this._debugQuickStep = 0;
			}
		}

		// Notice sequence. The first notice is preloaded each frame during _waitNoticeTime, then
		// opened. After each window closes and 0.25 s passes, the next one opens. With two
		// notices, _setNotice goes 1, 2, then 3 marks the end.
		if( netPeer._this != null && _firstDelayTime == 0 && _notice != null && _notice.Length > 0 && _alreadyShowedNotice == 0 )
		{
			if( _waitNoticeTime > 0 )
			{
				wwwView_win.wwwPreLoad( this, _noticePath, _notice[_setNotice], true, false );

				_waitNoticeTime		-= gu._uiDeltaTime;
				if( _waitNoticeTime <= 0 )
				{
					_waitNoticeTime		= 0;
					UIManagerGame._this.CloseWin( false );
					CreateWin_WebView( false, false );
					_setNotice++;
					_noticeWinShowTime	= 0.25f;
					_isShowNotice		= true;
				}
			}
			else if( _winWebView == null )
			{
				if( _setNotice > 0 && _setNotice < _numNotice )
					wwwView_win.wwwPreLoad( this, _noticePath, _notice[_setNotice], true, false );
				
				_noticeWinShowTime -= gu._uiDeltaTime;
				if( _setNotice > 0 && _noticeWinShowTime <= 0 )
				{
					if( _setNotice < _numNotice )
					{
						CreateWin_WebView( true, false );
						_setNotice++;
						_noticeWinShowTime = 0.25f;
					}
					else if( _setNotice == _numNotice )
					{
						// 모두 끝남.
						_setNotice++;
						_noticeWinShowTime	= 0;
						// Gives the connect frame 2.5 s of advance, so its 3 s auto-hide check in
						// this method passes about half a second later.
						_connect._advTime	= 2.5f;
						_isShowNotice		= false;
						_alreadyShowedNotice = 1;
					}
				}
			}
		}

		// Backdrop fill colour. After a character return it stays at full alpha while _returnInc
		// counts up to 3 and resets to 0. Otherwise it is black in _inGame2, a concave-to-convex
		// blend, or plain concave. The alpha is 1 minus _fadeAdv1.
		if( _charChooseTrans == 0 || _bgTransClear || (_charChoose.IsShow() == IsShow_.Out && _gameTypeSelect.IsShow() == IsShow_.Out) )
		{
			if( _sceneChar._returnInc > 0 )
			{
				_curColor.a				= 1f;
				_sceneChar._returnInc++;
				if( _sceneChar._returnInc > 2 )	_sceneChar._returnInc = 0;
			}
			else if( netPeer._status == ClientStatus._inGame2 )
			{
				_curColor				= gu._colorBlack;
				Camera.main.backgroundColor	= _curColor;
				_curColor.a				= 1f - HorizontalFrame._fadeAdv1;
			}
			else if( HorizontalFrame._drawConvexFrame )
			{
				_curColor					= Color.Lerp( UIManagerGame._this._bgColorConcave, UIManagerGame._this._bgColorConvex, HorizontalFrame._fadeAdv1 );
				Camera.main.backgroundColor	= _curColor;
				_curColor.a					= 1f - HorizontalFrame._fadeAdv1;
			}
			else
			{
				_curColor				= UIManagerGame._this._bgColorConcave;
				_curColor.a				= 1f - HorizontalFrame._fadeAdv1;
			}

			// Drawn here unless fade type 2 is active, in which case DrawWinItem draws it. An
			// alpha below about 1/255 is skipped.
			if( !HorizontalFrame._drawFadeType2 && _curColor.a >= 0.003921569f )
				gu.DrawTexture( UIManagerGame._this._white, _PosSize, _curColor, true, _UsingViewport );
		}

		_gameList.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );
		_charChoose.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );
		_gameTypeSelect.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );
		_zoneSelect.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_connect.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_login.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_account.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		// The account badge is drawn only for the account login type while the login frame is
		// visible.
		if( SaveData.GetGoogleLoginType() && _login.IsShow() != IsShow_.Out )
			DrawGoogleAccount();

		_dailyNotice.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_charCreate.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_gameCreate.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_gameCreate2.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_singleGameType.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_gameDS.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		_gameIW.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		// The room status is drawn only after the room's advance time exceeds one frame's delta.
		if( _inGameRoom.IsShow() != IsShow_.Out && _inGameRoom._advTime > gu._uiDeltaTime )	DrawInGameRoomStatus();
		_inGameRoom.Draw( Draw, UIElement._screenW, UIElement._screenH, gu._colorWhite, false );

		// Peer Status
		if( !_firstConnect && netPeer.GetPeer() != null )
		{
			if( _connect.IsShow() > IsShow_.Out )
			{
				if( netPeer.GetPeer().PeerState == ExitGames.Client.Photon.PeerStateValue.Disconnected )
				{
					if( !_pauseConnTimeScale )
					{
						_pauseConnTimeScale	= true;
						gu.SetTimeScale( 0f, 2f, false );
					}
				}
				else if( netPeer.GetPeer().PeerState != ExitGames.Client.Photon.PeerStateValue.Connected  && _pauseConnTimeScale )
				{
					_pauseConnTimeScale	= false;
					gu.SetTimeScale( 1f, 1.5f, false );
				}
			}

			if( SaveData.GetGoogleLoginType() && netPeer._status == ClientStatus._connectSuccess )
			{
				if( _isShowNotice == false )
				{
					// Account sign-in starts once: step 0 becomes -1 before the call, so later
					// frames do not start it again.
					if( googlePlay._curGoogleLoginStep == 0 )
					{
						googlePlay._curGoogleLoginStep = -1;
						googlePlay.GoogleAccountConnect();
					}
				}
			}

			// The connect frame hides after 3 s of advance on a successful connection with no
			// notice showing, and, for account login, after sign-in step 1.
			if( _connect.IsShow() > IsShow_.Out && _connect._advTime > 3f && netPeer._status == ClientStatus._connectSuccess && !_isShowNotice &&
				(SaveData.GetGoogleLoginType() == false || googlePlay._curGoogleLoginStep == 1) )
			{
				_connect.Hide();
			}
			else if( _connect.IsHid()  )
			{
				_firstConnect	= true;
				_firstNoticeLoad = 0;	// 공지사항 표시 다한 후에는 그리지 않도록.

				// Once connect is fully hidden, a first run without the Game Center login type
				// goes to Account with tutorial step 255, and any other case goes to Login.
				if( !SaveData.IsFirstExec() || SaveData.GetGoogleLoginGameCenterType() )
				{
					ShowFrame( frameType.Login );
				}
				else
				{
					netPeer._this._tutorialStep = 255;
					ShowFrame( frameType.Account );
				}

			}
		}
		// The game loads once, after the zone, room, DS and IW frames are out or hidden and the
		// client is neither leaving a game, in the lobby, nor mid leave-room.
		if( !netPeer._appPause && _setGameStart )
		{
			if( (_zoneSelect.IsShow() == IsShow_.Out || _zoneSelect.IsHid() ) &&
				(_inGameRoom.IsShow() == IsShow_.Out || _inGameRoom.IsHid()) &&
				(_gameDS.IsShow() == IsShow_.Out || _gameDS.IsHid()) &&
				(_gameIW.IsShow() == IsShow_.Out || _gameIW.IsHid()) )
			{
				if( netPeer._status != ClientStatus._tryLeaveGame && 
					netPeer._status != ClientStatus._inLobby && 
					netPeer._this._sceneLoad_LeaveGameRoom_JoingLobby == 0 )
				{
					_setGameStart			= false;
					LoadGame( netPeer._this._curZoneProtoID );
				}
			}
		}
	}
	public void LoadGame( int protoID )
	{
		GatherDestroyObjectsOnLoadAdditive();
		netPeer._this.LoadGame( this, _protoZoneInGame, protoID );
	}

	[NonSerialized]
	public	btn_lobbyText[]				_lobbyTextBtns;

	[NonSerialized]
	public btn_nextFrame				_sendNextFrameType	= null;

	[NonSerialized]
	public BtnBase						_zoneSelectLockWin;

	// ---------------------------------------------------------------------------
	//
	// ---------------------------------------------------------------------------
	public void DrawWinItem(bool Draw)
	{
		// Draws the backdrop in the window pass, used only when _drawFadeType2 moves it out of
		// DrawItem.
		if( !Draw )	return;

		if( HorizontalFrame._drawFadeType2 && _curColor.a >= 0.003921569f )
			gu.DrawTexture( UIManagerGame._this._white, _PosSize, _curColor, true, _UsingViewport );
	}

	// ---------------------------------------------------------------------------
	// Destory
	// ---------------------------------------------------------------------------
	public void DestroyGoogleAccountMsgRT()
	{
		// Also clears the created flag, so LateUpdate rebuilds the texts when they are next
		// needed.
		_googleAccountRT.Destroy();
		_googleAccountRT2.Destroy();

		_googleAccountWasCreated = false;
	}
	public void DestroyGameListMsgRT()
	{
		_matchingTextRT.Destroy();
		// _mpTextRT is shared with the game room messages, so both destroy paths release it.
		_mpTextRT.Destroy();
	}
	public void DestroyInGameMsgRT()
	{
		_mpUserCountRT.Destroy();
		_mpTextRT.Destroy();
		if( _inGameMsgRT != null )
		{
			foreach( TextEffectEleRT i in _inGameMsgRT )
				i.Destroy();
		}

		// Set to null so LateUpdate and DrawInGameRoomStatus can detect that no room texts exist.
		_inGameMsgRT	= null;
	}

	// ---------------------------------------------------------------------------
	// Update
	// ---------------------------------------------------------------------------
	void LateUpdate()
	{
		// Skipped entirely while deferred draws are pending, base late update included.
		if( _deferredDrawCount > 0 )	return;

		LateUpdate_SceneControl();

		// Reloaded once and again after every device reset.
		if( !_loadString || uim._resetDependentDevice )
		{
			_loadString				= true;
			_s_obtainPercent		= LanguageManager.getText( "obtainPercent" );
		}

		// login Info.
		if( SaveData._loginType == 2 )
		{
			SaveData._loginType		= 1;
			_googleAccountCreated	= 2;
		}
		if( SaveData._loginType == 4 )
		{
			SaveData._loginType		= 3;
			_googleAccountCreated	= 2;
		}

		// _googleAccountCreated is 0 for none, 1 for wanted and 2 for rebuild. State 1 is dropped
		// once the login and account frames are both out, and set again when either appears.
		if( _googleAccountCreated == 2 || (_googleAccountCreated == 1 && SaveData.GetGoogleLoginGameCenterType() && _login.IsShow() == IsShow_.Out && _account.IsShow() == IsShow_.Out) )
		{
			DestroyGoogleAccountMsgRT();

			_googleAccountCreated		= 0;
			_googleAccountWasCreated	= false;
		}
		else if( _googleAccountCreated == 0 && SaveData.GetGoogleLoginGameCenterType() )
		{
			if( _login.IsShow() > IsShow_.Out || _account.IsShow() > IsShow_.Out )
				_googleAccountCreated	= 1;
		}

		if( uim._resetDependentDevice )
		{
			_googleAccountWasCreated	= false;

			DestroyGoogleAccountMsgRT();
		}

		if( !_googleAccountWasCreated && netPeer._this != null && _googleAccountCreated != 0 )
		{
			_googleAccountWasCreated	= true;

			_googleAccountRT._text		= SA_Singleton<GooglePlayManager>.Instance.player != null ? SA_Singleton<GooglePlayManager>.Instance.player.name : "noname";
			_googleAccountRT2._text		= SA_Singleton<GooglePlayManager>.Instance.currentAccount != null ? SA_Singleton<GooglePlayManager>.Instance.currentAccount : "noaccount";

			// Long texts are cut to keep their total length: a 15 character name becomes its first
			// 9 characters plus "...", and account strings over 38 become 35 plus "...".
			if( _googleAccountRT._text.Length > 12 )
			{
				_googleAccountRT._text	= new string( _googleAccountRT._text.ToCharArray(), 0, 9 );
				_googleAccountRT._text	+= "...";
			}

			if( _googleAccountRT2._text.Length > 38 )
			{
				_googleAccountRT2._text	= new string( _googleAccountRT2._text.ToCharArray(), 0, 35 );
				_googleAccountRT2._text	+= "...";
			}

			makeTextEffect.Make( gameObject, _googleAccountRT );
			makeTextEffect.Make( gameObject, _googleAccountRT2 );
		}

		// The game list message follows the frame's visibility. The WasCreated flag tracks whether
		// its render texture currently exists, and a device reset forces a rebuild.
		if( _gameListMsgCreated && _gameList.IsShow() == IsShow_.Out )
		{
			DestroyGameListMsgRT();

			_gameListMsgCreated		= false;
			_gameListMsgWasCreated	= false;
		}
		else if( !_gameListMsgCreated && _gameList.IsShow() > IsShow_.Out )
		{
			_gameListMsgCreated		= true;
		}

		bool typeA			= false;
		bool typeB			= false;

		if( uim._resetDependentDevice )
		{
			_gameListMsgWasCreated	= false;

			DestroyGameListMsgRT();
		}
		if( !_gameListMsgWasCreated && netPeer._this != null && _gameListMsgCreated )
		{
			typeA				= true;
			_gameListMsgWasCreated = true;
			makeTextEffect.Make( gameObject, _matchingTextRT );
		}

		if( _inGameMsgCreated && _inGameRoom.IsShow() == IsShow_.Out )
		{
			DestroyInGameMsgRT();

			_inGameMsgCreated		= false;
			_inGameMsgWasCreated	= false;

			_inGameMsgID			= null;
			// Sentinels reset to int.MinValue so the next room shown rebuilds its MP and user
			// count texts.
			_oMP					= int.MinValue;
			_oMPTime				= int.MinValue;
			_oUser					= int.MinValue;
		}
		else if( !_inGameMsgCreated && _inGameRoom.IsShow() > IsShow_.Out )
		{
			_inGameMsgCreated		= true;
			_inGameMsgID			= new string[3];
			_inGameMsgID[0]			= "#zoneSelect_name";
			_inGameMsgID[1]			= "#zoneSelect_desc";
			_inGameMsgID[2]			= "#zoneSelect_roomName";
		}

		if( uim._resetDependentDevice )
		{
			_inGameMsgWasCreated	= false;

			DestroyInGameMsgRT();
		}

		// Runs whenever a zone id is set and below 32765, even with no room text requested. It
		// refreshes the zone proto and texture, but builds texts only if requested.
		if( !_inGameMsgWasCreated && netPeer._this != null && netPeer._this._curZoneProtoID != 0 && netPeer._this._curZoneProtoID < 32765 )
		{
			typeA				= true;

			_protoZoneInGame	= gProto._this.GetProtoZone( netPeer._this._curZoneProtoID );
			_protoZoneInGame.LoadImage();
			_texZone			= _protoZoneInGame._texZone;

			// 0:MP게이지 있는것, 1:MP게이지 없는것.
			if( (_protoZoneInGame._zoneType & ( zoneType.raidDungeon | zoneType.pvp )) == 0 )
				_inGameRoom_StatType = 0;
			else
				_inGameRoom_StatType = 1;

			if( _inGameMsgCreated && _inGameMsgID.Length > 0 )
			{
				_inGameMsgWasCreated	= true;
				_inGameMsgRT			= new TextEffectEleRT[ _inGameMsgID.Length ];

				for( int i = 0, count = _inGameMsgRT.Length; i < count; i++ )
				{
					_inGameMsgRT[i]				= new TextEffectEleRT();
					_inGameMsgRT[i]._text		= _inGameMsgID[i];

					if( i == 0 ) // Name
					{
						_inGameMsgRT[i]._textAlign	= TextAnchor.MiddleRight;

						int level		= _protoZoneInGame.GetLevel(netPeer._this._curZoneProtoID)._baseLevel;
						languageData ld	= LanguageManager.getData( _protoZoneInGame._name );
						makeTextEffect.Make( gameObject, _inGameMsgRT[i], level, (ld != null ? ld._data : _protoZoneInGame._name) );

						// A line break in the built name switches both info rows to their
						// alternative Y offsets.
						int nIndex		= _inGameMsgRT[i]._data.IndexOf( '\n' );
						if( nIndex != -1 )
						{
							_inGameRoomMapInfoY1 = _inGameRoomMapInfo1Y2;
							_inGameRoomMapInfoY2 = _inGameRoomMapInfo2Y2;
						}
						else
						{
							_inGameRoomMapInfoY1 = _inGameRoomMapInfo1Y;
							_inGameRoomMapInfoY2 = _inGameRoomMapInfo2Y;
						}
					}
					else if( i == 1 ) // Discription
					{
						_inGameMsgRT[i]._textAlign	= TextAnchor.MiddleRight;

						languageData ld		= LanguageManager.getData(_protoZoneInGame._name + "_desc");
						string strDescription	= ld != null ? ld._data : "needDesc";
							strDescription = strDescription.Replace("\n"," ");	// 지역선택 창에서만 줄바꿈 사용. 나머지는 스페이스 변환

						makeTextEffect.Make( gameObject, _inGameMsgRT[i], strDescription );
					}
					else if( i == 2 )
					{
						_inGameMsgRT[i]._textAlign	= TextAnchor.MiddleLeft;

						string gameName = netPeer._this._gameName;
						// The matching room's internal name is replaced by localized text when
						// that text exists.
						if( gameName == netPeer._matchingRoom )
						{
							languageData ld		= LanguageManager.getData("zoneSelect_roomMatching");
							if( ld != null )
								gameName = ld._data;
						}
						makeTextEffect.Make( gameObject, _inGameMsgRT[i], gameName );
					}
				}
			}
		}

		// MP Msg.
		if( _gameListMsgCreated || _inGameMsgCreated )
		{
			// Remaining refill time in milliseconds, capped at 1799999, then cut to whole seconds.
			// 125000 ms becomes 125 s, shown as "(+02:05)", and the cap shows 29:59.
			if( netPeer._curMPTime != 0 )
			{
				_mpTime				= netPeer._curMPTime - netPeer._sysTickCount;
				if( _mpTime >= 1800 * 1000 )		_mpTime = 1799 * 1000+999;	// 0.0 를 막는다.
				_mpTime				/= 1000;
			}
			else	_mpTime				= 0;

			if( netPeer._this != null )
			{
				// Texts are rebuilt only when the time or MP changes. The MinValue starting values
				// force the first build.
				if( _oMPTime != _mpTime || _oMP != netPeer._this._intoMP )
				{
					_oMPTime			= _mpTime;
					_oMP				= netPeer._this._intoMP;

					// With no timer running, MP above 3 shows the 3 base plus the excess, so 5
					// gives "(+2)". Exactly 3 shows "3/3". Everything else shows MP out of 3 and
					// the countdown.
					if( _mpTime == 0 && netPeer._this._intoMP - 3 > 0 )
					{
						_msg11				= gu.NumToStr( 3f, true );
						_msg12				= "(+" + (netPeer._this._intoMP-3) + ")";
					}
					else if( _mpTime == 0 && netPeer._this._intoMP == 3 )
					{
						_msg11				= netPeer._this._intoMP.ToString() + "/" + 3;
						_msg12				= gu._strEmpty;
					}
					else
					{
						_msg11				= netPeer._this._intoMP.ToString() + "/" + 3;
						_msg12				= string.Format( "(+{0:00}:{1:00})", _mpTime/60, _mpTime%60 );
					}

					if( netPeer._this._intoMP > 0 )
						_mpTextRT._fgColor			= gu._colorLAzure;
					else
						_mpTextRT._fgColor			= gu._colorLRed;

					typeA				= true;

					_strNeed			= string.Format( LanguageManager.getText( "zoneSelect_needMP" ), _msg11 + _msg12 );
				}
			}
		}

		if( _gameListMsgCreated || _inGameMsgCreated )
		{
			// typeA means the MP text changed and rebuilds it. It also sets typeB, so the user
			// count is rebuilt too.
			if( typeA && netPeer._this != null )
			{
				typeB				= true;
				_mpTextRT.Destroy();
				_mpTextRT._text		= _strNeed;
				makeTextEffect.Make( gameObject, _mpTextRT );
			}
		}

		if( _inGameMsgCreated && _inGameRoom.IsShow() > IsShow_.Out && netPeer._this != null && _oUser != netPeer._this._players.Count )
		{
			_oUser				= netPeer._this._players.Count;
			// The count is shown as at least 1, even when no players are listed.
			if( _oUser < 1 )	_oUser = 1;

			_strNeed2				= _oUser	+ "/"		+ _protoZoneInGame._maxUser;
			typeB				= true;
		}

		if( _inGameMsgCreated && typeB && netPeer._this != null )
		{
			_mpUserCountRT.Destroy();
			_mpUserCountRT._text	= _strNeed2;
			makeTextEffect.Make( gameObject, _mpUserCountRT );
		}
	}

	void DrawGoogleAccount()
	{
		// Nothing is drawn while the account service is disconnected.
		if( GooglePlayConnection.State == GPConnectionState.STATE_DISCONNECTED )
			return;

		Color color					= gu._colorWhite;
		color.a						= HorizontalFrame._fadeAdv1;

		_accAdvTime					+= gu._uiDeltaTime*0.7f;

		// The face fades from grey to colour. _accAdvTime grows by 0.7 per second, so it starts
		// after about 0.29 s and is done by about 1.71 s. Halfway, monotone is 0.5 and luminosity
		// 0.85.
		float monotoneAdv			= _accAdvTime - 0.2f;
		if( monotoneAdv < 0 )		monotoneAdv = 0;
		else if( monotoneAdv > 1 )	monotoneAdv = 1;

		gu._setMtrlUI				= gu._mtrlUI_MonotoneBlend;
		gu._setMtrlUI.SetTexture("_AlphaTex", _texFrameAlpha);
		gu._setMtrlUI.SetFloat( "_Monotone", 1f - monotoneAdv );
		gu._setMtrlUI.SetFloat( "_Luminosity", Mathf.Lerp( 0.7f, 1f, monotoneAdv ) );

		if( SA_Singleton<GooglePlayManager>.Instance != null &&
			SA_Singleton<GooglePlayManager>.Instance.player != null &&
			SA_Singleton<GooglePlayManager>.Instance.player.icon != null )
		{
			gu._setMtrlUI.SetTexture("_BlendTex", SA_Singleton<GooglePlayManager>.Instance.player.icon );
		}
		else
		{
			gu._setMtrlUI.SetTexture("_BlendTex", _googleFace);
		}

		// The face sits left of the screen centre by 0.65 of the name width, but never further
		// left than _googleAccFaceX.
		float xx					= UIElement._screenCX - _googleAccountRT._size.x * 0.65f;
		if( xx < _googleAccFaceX )	xx = _googleAccFaceX;

		gu.DrawTextureC(this, _texFrameR, xx, _googleAccFaceY, color, true, _UsingViewport, false);

		gu._setMtrlUI				= gu._mtrlUI_Monotone;
		gu._setMtrlUI.SetFloat( "_Monotone", 1f - monotoneAdv );
		color.r						= color.g = color.b = Mathf.Lerp( 0.7f, 1f, monotoneAdv );
		gu._setMtrlUI.SetFloat( "_Luminosity", color.r );

		if( _googleAccountRT2._rt != null )
		{
			gu.DrawTextureC(this, _googleAccountRT2._rt, _googleAccNameX2, _googleAccNameY2, 1f, color, true, _UsingViewport, false );
		}

		if( _googleAccountRT._rt != null )
		{
			gu.DrawTextureC(this, _googleAccountRT._rt, _googleAccNameX, _googleAccNameY, 1f, color, true, _UsingViewport, false );
		}

		// The material override is cleared, so later draws use the default UI material.
		gu._setMtrlUI				= null;
	}

	/// <summary>
	/// Null until Awake falls back to _noticePath1. Notice files are requested relative to it.
	/// </summary>
	[NonSerialized]
	public string				_noticePath;
	[NonSerialized]
	public string				_noticePath1	= "http://203.0.113.10//notice/";
	[NonSerialized]
	public string				_noticePath2	= "http://203.0.113.11//notice/";

	/// <summary>
	/// Runs on every call when imm is set, otherwise only on _updateTick20. At most one newly
	/// installed app is marked per call, and the new icon is flagged only while no web view is
	/// open.
	/// </summary>
	public void CheckInstallApp( bool imm )
	{
		if( wwwView_win._installApp != null && wwwView_win._installApp.Count > 0 )
		{
			if( imm || netPeer._updateTick20 )
			{
				foreach( banner_item bi in wwwView_win._installApp )
				{
					if( bi._package != null && !bi._installOk && AndroidPlatform.IsAppInstalled(bi._package) )
					{
						bi._installOk			= true;

						if( _winWebView == null || _winWebView._IsStClose )
							_showNoticeNewIcon		= float.MaxValue;

						return;
					}
				}
			}
		}
	}

	void OnApplicationPause( bool paused )
	{
		base.OnApplicationPause( paused );

		// The web view is closed when the app pauses.
		if( paused && _winWebView != null )
			_winWebView.CloseWebView();
	}

	// ---------------------------------------------------------------------------
	// GUI
	// ---------------------------------------------------------------------------
	void DrawInGameRoomStatus()
	{
		float adv				= 1f;
		// Alpha follows _fadeAdv1 while the room comes in and _fadeAdv3 while it leaves. When the
		// room is out, the zone change fade is reset.
		int ist					= _inGameRoom.IsShow();
		if( ist > IsShow_.Out )	adv = HorizontalFrame._fadeAdv1;
		else if( ist < IsShow_.Out )	adv = HorizontalFrame._fadeAdv3;
		else					_zoneChangeAdv = 1f;

		if( adv > 0 )
		{
			adv					*= 2f;
			if( ist < IsShow_.Out )	adv *= 1.25f;

			// Zone change animation. Direction 1 fades out at 2 per second, and on passing 0 turns
			// to -1 and requests a text rebuild. Direction -1 fades in at 1 per second until it
			// reaches 1 and stops.
			if( _zoneChanceDir == 1 )
			{
				_zoneChangeAdv	-= gu._uiDeltaTime*2f;
				if( _zoneChangeAdv < 0 )
				{
					_zoneChanceDir		= -1;
					_inGameMsgWasCreated	= false;
				}
			}
			else if( _zoneChanceDir == -1 )
			{
				if( (_protoZoneInGame._zoneType & ( zoneType.raidDungeon | zoneType.pvp )) == 0 )
					_inGameRoom_StatType = 0;
				else
					_inGameRoom_StatType = 1;

				_zoneChangeAdv	+= gu._uiDeltaTime*1f;
				if( _zoneChangeAdv > 1 )
				{
					_zoneChangeAdv	= 1;
					_zoneChanceDir	= 0;
				}
			}

			// Entering with adv 0.5 and the change fade at 1 passes 0.5*2*1*2 = 2 as alpha.
			if( _inGameRoom_StatType == 0 )			_inGameRoom_Stat.DrawAH( _inGameRoomPosY-5f, 0, UIElement._screenW, adv*_zoneChangeAdv*2f, gu._colorWhite, false );
			else if( _inGameRoom_StatType == 1 )	_inGameRoomPvP_Stat.DrawAH( _inGameRoomPosY-5f, 0, UIElement._screenW, adv*_zoneChangeAdv*2f, gu._colorWhite, false );

			// Texts are drawn right-aligned by subtracting their width. All of them must exist
			// before anything is drawn.
			if( netPeer._this != null && _texZone != null && _protoZoneInGame != null && _inGameMsgRT != null )
			{
				gu.DrawTexture( _inGameMsgRT[2]._rt, _inGameRoomMapX + _inGameRoomMapNameX, _inGameRoomMapY + _inGameRoomMapNameY, _CurColor, true, _UsingViewport );
				gu.DrawTexture( _inGameMsgRT[0]._rt, _inGameRoomMapX + _inGameRoomMapInfo1X - _inGameMsgRT[0]._rt.width, _inGameRoomMapY + _inGameRoomMapInfoY1, _CurColor, true, _UsingViewport );
				gu.DrawTexture( _inGameMsgRT[1]._rt, _inGameRoomMapX + _inGameRoomMapInfo2X - _inGameMsgRT[1]._rt.width, _inGameRoomMapY + _inGameRoomMapInfoY2, _CurColor, true, _UsingViewport );
				gu.DrawTexture( _texZone, _inGameRoomMapX + _inGameRoomMapImgX, _inGameRoomMapY + _inGameRoomMapImgY, _texZone.width*_CurUIScale, _texZone.height*_CurUIScale, gu._colorWhite, true, _UsingViewport );

				gu.DrawTexture( _mpUserCountRT._rt, _inGameRoomMapX + _inGameRoom_UserX,	_inGameRoomMapY + _inGameRoom_UserY, _CurColor, true, _UsingViewport );
				gu.DrawTexture( _mpTextRT._rt, _inGameRoomMapX + _inGameRoom_TeamX - _mpTextRT._rt.width,	_inGameRoomMapY + _inGameRoom_TeamY, _CurColor, true, _UsingViewport );
			}

			// GUI.matrix is restored to identity whenever adv is not exactly 1.
			if( adv != 1f )			GUI.matrix = Matrix4x4.identity;
		}
	}

	// ---------------------------------------------------------------------------
	// Fonts.
	// ---------------------------------------------------------------------------
	void OnGUI()
	{
		if( !_Show )	return;

		GUIDrawSceneBase();
	}

 	// ---------------------------------------------------------------------------
	// Make Prefab.
	// ---------------------------------------------------------------------------
	public void CreateWin_CharChoose()
	{
		// Each factory returns if its window already exists (by Unity object truthiness) or its
		// prefab is missing, so only one instance of each window is open at a time.
		if( _winCharChoose || _prefabCharChoose == null )	return;

		_winCharChoose				= (charChoose_win)Instantiate( _prefabCharChoose );
	}

	public void CreateWin_CharCreate()
	{
		if( _winCharCreate || _prefabCharCreate == null )	return;

		_winCharCreate				= (charCreate_win)Instantiate( _prefabCharCreate );
	}

	public void CreateWin_CharDelete( btn_charChoose_delete call )
	{
		if( _winCharDelete || _prefabCharDelete == null )	return;

		_winCharDelete				= (charDelete_win)Instantiate( _prefabCharDelete );
		_winCharDelete._call		= call;
	}

	public void CreateWin_GamePassword( slotItem_gameList call )
	{
		if( _winGamePassword || _prefabGamePassword == null )	return;

		_winGamePassword			= (password_win)Instantiate( _prefabGamePassword );
		_winGamePassword._call		= call;
	}

	public void CreateWin_GameNameList()
	{
		if( _winGameNameList || _prefabGameNameList == null )	return;

		_winGameNameList			= (gameNameList_win)Instantiate( _prefabGameNameList );
	}

	public void CreateWin_UserInfo( slotItem_userList call )
	{
		if( _winUserInfo || _prefabUserInfo == null )		return;

		_winUserInfo				= (userInfo_win)Instantiate( _prefabUserInfo );
		_winUserInfo._parent		= call;
	}

	public void CreateWin_CharView( string name, int Class, int level, float physical, float mental, float attPoint, float dex, float moveSpeed, float attSpeed, float critical, float attAccuracy, float freeze, float infection, float luck, string country, int satellite, long[] equipAvatarParts, int curRank = 0  )
	{
		if( _winCharView || _prefabCharView == null )	return;

		_winCharView				= (char_win)Instantiate( _prefabCharView );

		_winCharView._name			= name;
		_winCharView._class			= Class;
		_winCharView._level			= level;
		_winCharView._physical		= physical;
		_winCharView._mental		= mental;
		_winCharView._attPoint		= attPoint;
		_winCharView._dex			= dex;
		_winCharView._moveSpeed		= moveSpeed;
		_winCharView._attSpeed		= attSpeed;
		_winCharView._critical			= critical;
		_winCharView._attAccuracy		= attAccuracy;
		_winCharView._freeze			= freeze;
		_winCharView._infection			= infection;
		_winCharView._luck			= luck;

		_winCharView._country		= country;
		// A fixed prefix is removed from the country text before display.
		_winCharView._country		= _winCharView._country.Replace( "None city - ", gu._strEmpty );
		
		_winCharView._satellite		= satellite;
		_winCharView._curRank		= curRank;

		// The window's equipment array must be at least as long as equipAvatarParts.
		for( int i = 0, count = equipAvatarParts.Length; i < count; i++ )
			_winCharView._equipAvatarParts[i] = equipAvatarParts[i];
	}

	public void CreateWin_Rank()
	{
		if( _winRank || _prefabRank == null )	return;
		_winRank				= (rank_win)Instantiate( _prefabRank );
	}

	public void CreateWin_WebView(bool type2, bool gameNoticeType)
	{
		// type2 chooses the second prefab. A game notice pulls the new-icon time to no later than
		// half a second from now.
		if( _winWebView || (type2 ? _prefabWebView2 == null : _prefabWebView1 == null) )	return;

		_winWebView				= (wwwView_win)Instantiate( (type2 ? _prefabWebView2 : _prefabWebView1) );

		_winWebView._gameNoticeType	= gameNoticeType;
		if( gameNoticeType && _showNoticeNewIcon > gu._uiTime + 0.5f )
			_showNoticeNewIcon		= gu._uiTime + 0.5f;

	}

	public void CreateWin_GiftResult()
	{
		if( _winGiftResult || _prefabGiftResult == null )	return;
		_winGiftResult				= (giftResult_win)Instantiate( _prefabGiftResult );
	}

	public void CreateWin_DSReward(slotItem_DSList_btn btn, int level)
	{
		if( _winDSReward || _prefabDSReward == null )	return;
		_winDSReward				= (DSReward_win)Instantiate( _prefabDSReward );
		_winDSReward._btn			= btn;
		_winDSReward._level			= level;
	}
	// ---------------------------------------------------------------------------
	// Vars.
	// ---------------------------------------------------------------------------
	public string			_defSndBundle;

	public ScenePlant		_gameMap;
	public ScenePlant		_gameMap2;

	// ---------------------------------------------------------------------------
	// Send Frame 
	// ---------------------------------------------------------------------------
	public HorizontalFrame	_connect;
	public HorizontalFrame	_login;
	public HorizontalFrame	_account;
	public HorizontalFrame	_dailyNotice;
	public HorizontalFrame	_charCreate;
	public HorizontalFrame	_charChoose;
	public HorizontalFrame	_gameTypeSelect;
	public HorizontalFrame	_zoneSelect;
	public HorizontalFrame	_gameList;
	public HorizontalFrame	_gameCreate;
	public HorizontalFrame	_gameCreate2;
	public HorizontalFrame	_inGameRoom;
	public HorizontalFrame	_singleGameType;
	public HorizontalFrame	_gameDS;
	public HorizontalFrame	_gameIW;

	public HorizontalBar3	_inGameRoom_Stat;
	public HorizontalBar3	_inGameRoomPvP_Stat;

	// ---------------------------------------------------------------------------
	// Draw Frame
	// ---------------------------------------------------------------------------
	public GameObject[]				_bg;
	public bool[]					_bgUseAspect;
	/// <summary>
	/// One flag per _bg entry, rebuilt on every SetShow.
	/// </summary>
	bool[]							_bgOn;

	// Connect
	public float			_firstDelayTime		= 0;

	/// <summary>
	/// Static, so it keeps its value across lobby scene loads. DrawItem sets it to 0 once connect
	/// is done.
	/// </summary>
	public static float		_firstNoticeLoad	= 15f;
	static bool				_isNoticeGameFirstLoad;

	[NonSerialized]
	public int				_connectNoticePath;
	[NonSerialized]
	public string[]			_notice;
	[NonSerialized]
	public float			_waitNoticeTime		= 1f;
	[NonSerialized]
	public int				_setNotice			= 0;
	[NonSerialized]
	public int				_numNotice			= 0;
	float					_noticeWinShowTime	= 0f;
	[NonSerialized]
	public bool				_isShowNotice		= false;

	/// <summary>
	/// Static guard, so the in-game notice is preloaded once per process. The file is chosen by
	/// whether the language index is 0.
	/// </summary>
	public void NoticeGameFirstLoad()
	{
		if( _isNoticeGameFirstLoad )	return;

		_isNoticeGameFirstLoad		= true;

		if( (int)LanguageManager._currentLanguage == 0 )
			wwwView_win.wwwPreLoad( this, _noticePath, "notice_kr_game.txt", false, _firstConnect );
		else
			wwwView_win.wwwPreLoad( this, _noticePath, "notice_en_game.txt", false, _firstConnect );
	}

	public GameObject		_guide;
	/// <summary>
	/// Mirrors _guide's active state so SceneLobby_Update changes it only on transitions.
	/// </summary>
	bool					_activeGuide = false;

	// ---------------------------------------------------------------------------
	// Post leap free type.
	// ---------------------------------------------------------------------------
	public int			_fontSizeInput;
	public int			_fontSizeChar;		// 캐릭터명.
	public int			_fontSizeName;		// 이름 폰트.
	public int			_fontSizeNum;		// 숫자폰트.
	public int			_fontSizeInfo;		// 설명 폰트.

	// Common Set.
	// Pos Save Setting.
	public float		_inLobby_NameX;
	public float		_inLobby_NameY;
	public float		_inLobby_NameX2;
	public float		_inLobby_NameY2;
	public float		_inLobby_MapX;
	public float		_inLobby_MapY;
	public float		_inLobby_LevelX;
	public float		_inLobby_LevelY;
	public float		_inLobby_PassX;
	public float		_inLobby_PassY;

	// ---------------------------------------------------------------------------
	public float		_inGameRoomMapX;
	public float		_inGameRoomMapY;
	public float		_inGameRoomMapImgX;
	public float		_inGameRoomMapImgY;
	public float		_inGameRoomMapNameX;
	public float		_inGameRoomMapNameY;
	public float		_inGameRoomMapInfo1X;
	public float		_inGameRoomMapInfo1Y;
	public float		_inGameRoomMapInfo1Y2;
	public float		_inGameRoomMapInfo2X;
	public float		_inGameRoomMapInfo2Y;
	public float		_inGameRoomMapInfo2Y2;
	public float		_inGameRoomPosY;

	public float		_inGameRoom_NameX;
	public float		_inGameRoom_NameY;
	public float		_inGameRoom_LevelX;
	public float		_inGameRoom_LevelY;
	public float		_inGameRoom_FaceX;
	public float		_inGameRoom_FaceY;
	public float		_inGameRoom_MasterX;
	public float		_inGameRoom_MasterX2;
	public float		_inGameRoom_MasterY;
	public float		_inGameRoom_UserX;
	public float		_inGameRoom_UserY;
	public float		_inGameRoom_TeamX;
	public float		_inGameRoom_TeamY;
	public float		_inGameRoom_TeamX2;
	public float		_inGameRoom_TeamY2;

	// 캐릭터 초이스 텍스쳐 - 관련 된 것은 한꺼번에 묶는다.
	public Texture[]		_texFace1;
	public bundleEleName[]	_texFace1Name;

	public texResType		_texResCharCreate;
	public texResType		_texResCharCreateCash;
	public texResType[]		_texResChar;

	// 캐릭터 초이스 폰트, 버튼 - 관련 된 것은 한꺼번에 묶는다.
	public btn_charChoose[]	_charBtn;
	public btn_charCreate[]	_createBtn;

	public sceneChooseChar	_sceneChar;
	public sceneCreateChar	_sceneCreate;

	public btn_createCharRot	_createCharRot;

	public lobby_slot		_games;
	public lobby_slot		_gameRoom;
	public lobby_slot		_chatLobby;
	public lobby_slot		_chatGameRoom;

	/// <summary>
	/// ////////////////////////////////////////////////// Button
	/// </summary>
	public btn_loginConnect			_btn_LoginConnect;
	
	public btn_nextFrame			_btn_dailyNoticeNext;
	public btn_nextFrame			_btn_GameCreate;
	public btn_nextFrame			_btn_GameListBack;
	public btn_nextFrame			_btn_InGameRoomBack;
	public btn_nextFrame			_btn_gameCreate1Back;
	public btn_nextFrame			_btn_gameCreate2Back;
	public btn_nextFrame			_btn_zoneSelectBack;
	public int						_matchingGameBarH;
	public HorizontalBar3			_bgBarGameList1;
	public HorizontalBar3			_bgBarGameList2;
	public HorizontalBar3			_bgBarGameList3;
	public HorizontalBar3			_bgBarGameList4;
	public HorizontalBar3			_bgBarGameListM1;
	public HorizontalBar3			_bgBarGameListM2;
	public HorizontalBar3			_bgBarUserList1;
	public HorizontalBar3			_bgBarUserList2;
	public HorizontalBar3			_bgBarUserList3;
	public btn_nextFrame			_btn_joinNotice;
	public btn_nextFrame			_btn_gameNotice;
	public btn_nextFrame			_btn_gameEvent;

	public btn_lobbyText			_btn_charName;
	public btn_lobbyText			_btn_gameName;
	public btn_lobbyText			_btn_password;

	/// <summary>
	/// State of the zone-select join or zone-change sequence that SceneLobby_Update steps through.
	/// 0 means idle.
	/// </summary>
	[NonSerialized]
	public int						_createGameZoneSelect;

	[NonSerialized]
	public texResolution			_texPassword;
	[NonSerialized]
	public texResolution			_texMaster;
	[NonSerialized]
	public texResolution			_lockTex;

	public btn_googleAccount		_googleAccount;
	public GameObject				_loginBG;
	public Texture					_googleBG;
	public bundleEleName			_googleBGName;

	Texture							_orgLoginBG;

	public float					_googleAccFaceX;
	public float					_googleAccFaceY;
	public float					_googleAccNameX;
	public float					_googleAccNameY;
	public float					_googleAccNameX2;
	public float					_googleAccNameY2;

	/// <summary>
	/// 0 for none, 1 for wanted, 2 for rebuild requested, as handled in LateUpdate.
	/// </summary>
	int								_googleAccountCreated		= 0;
	bool							_googleAccountWasCreated	= false;

	float							_accAdvTime					= 0;
	texResolution					_texFrameR;
	public Texture					_texFrameAlpha;
	public Texture					_googleFace;
	public bundleEleName			_texFrameAlphaName;
	public bundleEleName			_googleFaceName;

	public TextEffectEleRT			_googleAccountRT;
	public TextEffectEleRT			_googleAccountRT2;

	bool							_gameListMsgCreated			= false;
	bool							_gameListMsgWasCreated		= false;

	public TextEffectEleRT			_matchingTextRT;
	public TextEffectEleRT			_mpTextRT;
	public TextEffectEleRT			_mpUserCountRT;

	public Texture					_matchingEffBG;
	public bundleEleName			_matchingEffBGName;
	public effectIconBG				_effectMatching;

	[NonSerialized]
	public float					_matchingAdvTime1		= 0;
	[NonSerialized]
	public float					_matchingAdvTime2		= 0;
	[NonSerialized]
	public float					_matchingRot1			= 0;
	[NonSerialized]
	public float					_matchingRot2			= 0;

	[NonSerialized]
	public int						_gameCreateNumUser		= 4;

	[NonSerialized]
	public bool						_firstConnect			= false;
	Color							_saveColor;
	Color							_curColor;
	[NonSerialized]
	public bool						_focus					= false;

	[NonSerialized]
	public List<protoObjSNG>		_listZoneProtoID		= new List<protoObjSNG>();

	[NonSerialized]
	public bool						_recvChooseChar			= false;
	[NonSerialized]
	public bool						_recvCreateChar			= false;
	[NonSerialized]
	public int						_charCreateClassID		= 0;

	[NonSerialized]
	public bool						_setGameStart			= false;

	/// <summary>
	/// -1 draws no stat bar until a zone sets 0 or 1.
	/// </summary>
	int								_inGameRoom_StatType	= -1;
	float							_zoneChangeAdv			= 1f;

	public WinBase					_prefabCharChoose;
	[NonSerialized]
	public charChoose_win			_winCharChoose;
	//
	public WinBase					_prefabCharCreate;
	[NonSerialized]
	public charCreate_win			_winCharCreate;
	//
	public WinBase					_prefabCharDelete;
	[NonSerialized]
	public charDelete_win			_winCharDelete;
	//
	public WinBase					_prefabGamePassword;
	[NonSerialized]
	public password_win				_winGamePassword;
	//
	public WinBase					_prefabGameNameList;
	[NonSerialized]
	public gameNameList_win			_winGameNameList;
	//
	public WinBase					_prefabCharView;
	[NonSerialized]
	public char_win					_winCharView;
	//
	public WinBase					_prefabRank;
	[NonSerialized]
	public rank_win					_winRank;
	//
	public WinBase					_prefabZoneSelect1;
	public WinBase					_prefabZoneSelect2;
	[NonSerialized]
	public zoneSelect_win			_zoneSelWin;

	//
	public WinBase					_prefabUserInfo;
	[NonSerialized]
	public userInfo_win				_winUserInfo;

	// 웹
	public WinBase					_prefabWebView1;
	public WinBase					_prefabWebView2;
	[NonSerialized]
	public wwwView_win				_winWebView;
	[NonSerialized]
	public float					_showNoticeNewIcon	= 0f;

	//
	public WinBase					_prefabGiftResult;
	[NonSerialized]
	public giftResult_win			_winGiftResult;

	//
	public WinBase					_prefabDSReward;
	[NonSerialized]
	public DSReward_win				_winDSReward;

	[NonSerialized]
	public protoZone				_protoZoneInGame;
	Texture							_texZone;
	public bundleEleName			_texZoneName;

	/// <summary>
	/// Source keys for the room texts. They are set when the room appears and cleared when it
	/// leaves.
	/// </summary>
	string[]						_inGameMsgID;
	bool							_inGameMsgCreated			= false;
	bool							_inGameMsgWasCreated		= false;

	TextEffectEleRT[]				_inGameMsgRT;

	bool							_saveShow_sceneChar			= false;
	bool							_saveShow_sceneCreate		= false;

	[NonSerialized]
	public int						_zoneChanceDir;
	[NonSerialized]
	public bool						_bgTransClear;

	bool							_inside;
	[NonSerialized]
	public float					_curCharRotX;
	[NonSerialized]
	public float					_curCharRotY				= 180f;
	[NonSerialized]
	public float					_newCharRotX;
	[NonSerialized]
	public float					_newCharRotY;
	/// <summary>
	/// Feeds drag inertia into the character rotation each frame while a choose transition is
	/// active.
	/// </summary>
	MoveInertia						_charRotMI					= new MoveInertia( 0, 5f, 45f );

	bool							_pauseConnTimeScale			= false;

	bool							_loadString;
	[NonSerialized]
	public string				_s_obtainPercent;

	bool							_charChooseOne;
	/// <summary>
	/// Start at 0, so preloading begins on the lobby's first update.
	/// </summary>
	int								_itemPreload1;
	int								_itemPreload2;
	int								_missionPreload;

	string							_strNeed;
	string							_strNeed2;
	string							_msg11;
	string							_msg12;
	int								_mpTime;
	/// <summary>
	/// int.MinValue guarantees the first comparison in LateUpdate differs and builds the texts.
	/// </summary>
	int								_oMP						= int.MinValue;
	int								_oMPTime					= int.MinValue;
	int								_oUser						= int.MinValue;

	float							_inGameRoomMapInfoY1;
	float							_inGameRoomMapInfoY2;

	/// <summary>
	/// Holds prefab instances only from Awake until the end of Start.
	/// </summary>
	GameObject[]					_preLoadbObj;
};
