/*
 * Scene controller that keeps a static pointer to the live instance. At Start it works out camera
 * rotation and pixel-scale values once and turns off collisions between chosen physics layers.
 * Other code posts camera requests through SetIgnFollower, ResetDragPos, SetVisiblePos and
 * SetPadMove, and LateUpdate_SceneControl passes them with background touch state to
 * CameraMoveZoom, then clears them. It also keeps event flags, which are sent through netPeer
 * unless a solo play mode is set, and shows or hides a character's avatar part children from an
 * equipment list.
 */
using UnityEngine;

public class SceneControl : SceneBase
{
	/// <summary>
	/// SetUp rotates a vector of this length on X by the yaw-only rotation and inverts the X result
	/// to get _pixelScale.
	/// </summary>
	public const int _pixedRatio = 200;

	/// <summary>
	/// Set in Awake_SceneControl and cleared on destroy only if it still points at this instance,
	/// so destroying an older controller does not clear a newer one.
	/// </summary>
	public static SceneControl _control;

	public	BtnBase		_btnZoomBG;			// 画面タップ時の立ち位置変更用
	public	GameObject	_followerObj;		// フォロワーオブジェクト
	protected	bool		_ignFollower;		// フォロワー移動しない
	/// <summary>
	/// Game time until which SetVisiblePos is ignored while auto attack is on.
	/// </summary>
	float		_ignFollowerTime;	// フォロワー移動しない時間

	public	GameObject	_CamLimit_01;		// カメラ可動領域
	public	GameObject	_CamLimit_02;		// カメラ可動領域
	public	bool		_moveZoom = true;	// 拡縮移動を可能にするフラグ
	/// <summary>
	/// When true, Init_SceneControl clears both limit objects and _CamLimitYAxis.
	/// </summary>
	public	bool		_debugIgnLimit;		// 移動限界値を無視する

	public	float		_CamLimitYAxis;		// カメラの上下動作制限フラグ

	public bool _heightMode;	// エディタのアクターの高さを区別する(平行と上を見る)

	[System.NonSerialized]
	public Quaternion _camRot;		// カメラの回転を保存する
	[System.NonSerialized]
	public Quaternion _camRotI;		// 逆カメラの回転を保存する
	[System.NonSerialized]
	public Quaternion _camRotY;		// 逆カメラの回転(Y軸上のみ)を保存する
	[System.NonSerialized]
	public bool _camY45;			// Ｙ軸を４５度にしているか

	[System.NonSerialized]
	public float _pixelScale;			// メニュー距離からピクセルサイズを取得
	[System.NonSerialized]
	public float _menuHRatio;			// メニュー距離高さ比率

	public bool _mapViewMode;	// マップ表示モード

	public GameObject _prefabDragPlane;	// ドラッグ可能な平面オブジェクト


	public CameraMoveZoom _CamMoveZoom;

	/// <summary>
	/// 1 after ResetDragPos, -1 after SetVisiblePos, and back to 0 at the end of each
	/// LateUpdate_SceneControl; CameraMoveZoom.Update receives it.
	/// </summary>
	protected int	_resetDragPos;
	[System.NonSerialized]
	public int		_padMove;				// パッドのボタン押下

	[System.NonSerialized]
	public bool		_padMovePress;				// パッドのボタン押下/フリック

	[System.NonSerialized]
	public int		_screenMoveUpdateCount;	// 画面スクロール更新用(ポインティングデバイス)

	/* 画面ドラッグ処理（無効ボタン時用）*/
	[System.NonSerialized]
	public bool		_IsBGTouch;		///< タッチ中(BtnStatが通知される場合はTrue)
	[System.NonSerialized]
	public Vector3	_BGTouchPos;	///< タッチ中の座標
	private GameObject	_PickObj;		//< オブジェクト選択後
	[System.NonSerialized]
	public GameObject _selectObj;	// 選択してるオブジェクト
	[System.NonSerialized]
	public charBase _selectChar;	// 選択してるキャラ
	[System.NonSerialized]
	public charBase _lookTalkNpc;	// 会話NPC

	[System.NonSerialized]
	public long[]	_myEquipAvatarParts = new long[8];	// 装備しているパーツ(自分用)

	[System.NonSerialized]
	public bool[]	_evtFlag = new bool[20];				// 発生イベントフラグ

	[System.NonSerialized]
	public bool		_cameraEffectTimeScale;		// 映像エフェクトの時間スケールを１にする
	[System.NonSerialized]
	public float	_cameraEffectDuration;		// 映像エフェクト時間
	[System.NonSerialized]
	public float	_cameraEffectAdvTime;		// 映像エフェクト開始時間

	public string[]	_prefabCharName;

	public GameObject GetPickObj()
	{
		return(_PickObj);
	}

	public bool IsIgnFollower()
	{
		return(_ignFollower);
	}

	public void SetIgnFollower()
	{
		_ignFollower = true;
		// Opens a 1.5 second window; called at gu._time 10, SetVisiblePos is blocked under auto
		// attack until 11.5.
		_ignFollowerTime = gu._time + 1.5f;
	}	
	public void ResetDragPos()
	{
		_ignFollower = false;
		_resetDragPos = 1;
	}

	public void SetVisiblePos()
	{
		// Returns early only when auto attack is on and the SetIgnFollower window has not yet
		// ended.
		if( appManager._autoAttackOn && _ignFollowerTime > gu._time ) return;

		_ignFollower = false;
		_resetDragPos = -1;
	}

	public void SetScreenMoveUpdateCount()
	{
		_screenMoveUpdateCount = 10;
	}

	public void SetPadMove( bool first, bool press = true )
	{
		_padMovePress = press;
		_ignFollower = false;
		// Only the first input recalculates the camera limit length.
		_padMove = first ? 1 : 2;
		if( first ){
			_CamMoveZoom.SetLimitLength();
		}
	}

	/// <summary>
	/// The flag is taken by ref and reset to none, so calling again with the same variable does
	/// nothing. The network message goes out whenever no solo play mode is set, whether set is true
	/// or false.
	/// </summary>
	public void SetEventFlag( ref eventFlag flag, bool set = true )
	{
		if( flag == eventFlag.none ) return;

		if( netPeer._soloGamePlayMode == gamePlayMode.none ){
			netPeer._this.SendEventFlag( flag );
		}

		_evtFlag[ (int)flag-1 ] = set;
		flag = eventFlag.none;
	}

	public bool ChkEventFlag( eventFlag flag )
	{
		// none counts as raised, so a check against no flag always passes.
		if( flag == eventFlag.none ) return(true);

		return( _evtFlag[ (int)flag-1 ] );
	}

	public void Awake_SceneControl( bool autoLoadUIManager = false, bool showInfo = true )
	{
		Awake_SceneBase( autoLoadUIManager, showInfo );

		_control = this;
	}

	public void Init_SceneControl()
	{
		Init_SceneBase();

		// CameraMoveZoom exists only when _moveZoom is true; CloseWinImm and
		// LateUpdate_SceneControl check it for null before use.
		if( _moveZoom ) _CamMoveZoom = new CameraMoveZoom();

		// Camera values are read from Camera.main once here and this class does not refresh them.
		_camRot = Camera.main.transform.rotation;
		_camRotI = Quaternion.Euler( -_camRot.eulerAngles.x, _camRot.eulerAngles.y+180, 0 );
		_camRotY = Quaternion.Euler( 0, _camRot.eulerAngles.y, 0 );
		// Floor of the yaw is compared, so any yaw from 45.0 up to below 46 counts as 45 degrees.
		_camY45 = (Mathf.Floor( _camRot.eulerAngles.y ) == 45 ) ? true : false;
		// 0.005 divided by the Y part of gu._v3up rotated by the camera; if that part is 0.5 the
		// ratio is 0.01.
		_menuHRatio = 0.005f * (1.0f / (_camRot * gu._v3up).y);

		// At yaw 0 the X length is 200, giving 0.005; at yaw 45 it is about 141.4, giving about
		// 0.00707.
		_pixelScale = 1.0f / Mathf.Abs( (_camRotY * new Vector3( _pixedRatio, 0, 0 )).x );

		if( _debugIgnLimit ){
			_CamLimit_01 = null;
			_CamLimit_02 = null;

			_CamLimitYAxis = 0;
		}

		// Physics.IgnoreLayerCollision changes the global collision matrix, not only this scene's
		// objects, and each pair works both ways, so (13, 19) and (19, 13) set the same pair.
		Physics.IgnoreLayerCollision( 13, 13 );
		Physics.IgnoreLayerCollision( 19, 13 );
		Physics.IgnoreLayerCollision( 10, 13 );
		Physics.IgnoreLayerCollision( 11, 13 );
		Physics.IgnoreLayerCollision( 23, 13 );
		Physics.IgnoreLayerCollision( 13, 19 );
		Physics.IgnoreLayerCollision( 19, 19 );
		Physics.IgnoreLayerCollision( 10, 19 );
		Physics.IgnoreLayerCollision( 11, 19 );
		Physics.IgnoreLayerCollision( 23, 19 );
		Physics.IgnoreLayerCollision( 13, 23 );
		Physics.IgnoreLayerCollision( 19, 23 );
		Physics.IgnoreLayerCollision( 10, 23 );
		Physics.IgnoreLayerCollision( 11, 23 );
		Physics.IgnoreLayerCollision( 14, 14 );

		Physics.IgnoreLayerCollision( 16, 16 );
		Physics.IgnoreLayerCollision( 16, 13 );
		Physics.IgnoreLayerCollision( 16, 19 );
		Physics.IgnoreLayerCollision( 16, 10 );
		Physics.IgnoreLayerCollision( 16, 11 );
		Physics.IgnoreLayerCollision( 16, 23 );
		Physics.IgnoreLayerCollision( 16, 18 );
		Physics.IgnoreLayerCollision( 16, 29 );

		Physics.IgnoreLayerCollision( 26, 26 );
		Physics.IgnoreLayerCollision( 16, 26 );
		Physics.IgnoreLayerCollision( 0,  26 );
		Physics.IgnoreLayerCollision( 12, 26 );
		// These loops cover layers 0 to 30; pairs with layer 31 are left as they were.
		for( int i = 0; i < 31; i++ ) Physics.IgnoreLayerCollision( 9, i );
		for( int i = 0; i < 31; i++ ) Physics.IgnoreLayerCollision( 24, i );
		for( int i = 0; i < 31; i++ ) Physics.IgnoreLayerCollision( 25, i );
		for( int i = 0; i < 31; i++ ) Physics.IgnoreLayerCollision( 15, i );
		for( int i = 0; i < 31; i++ ) Physics.IgnoreLayerCollision( 20, i );
		// Skipping a layer in these loops does not re-enable it, so pairs already ignored above,
		// such as 16 with 18 and 16 with 29, stay ignored.
		for( int i = 0; i < 31; i++ ){
			if( i !=10 && i != 13 && i != 16 ) Physics.IgnoreLayerCollision( 18, i );
		}
		for( int i = 0; i < 31; i++ ) {
			if( i != 10 && i != 13 && i != 11 && i != 19 && i != 16 ) Physics.IgnoreLayerCollision( 29, i );
		}

		if( _btnZoomBG != null ) _btnZoomBG._FilterFingerId = 2;

		// Init needs the drag-plane prefab; without it the zoom object is created but Init is
		// never called.
		if( _moveZoom && _prefabDragPlane != null ) _CamMoveZoom.Init( this );

		if(_btnZoomBG != null ) _btnZoomBG._onlyFirstTap = true;
	}

	public void Destroy_SceneControl()
	{
		Destroy_SceneBase();

		if( _control == this ){
			_control = null;
		}
	}

	void Awake()
	{
		Awake_SceneControl( false, false );
	}

	// Use this for initialization
	void Start()
	{
		Init_SceneControl();
	}

	void OnDestroy()
	{
		Destroy_SceneControl();
	}

	public override void CloseWinImm()
	{
		// The camera zoom state is restored before the base class closes the window.
		if( _CamMoveZoom != null ) _CamMoveZoom.Restore();

		base.CloseWinImm();
	}

	// Update is called once per frame
	void LateUpdate()
	{
		// While deferred drawing is pending the whole update is skipped, including the clearing of
		// one-frame requests, so drag and pad requests carry over until it ends.
		if( _deferredDrawCount > 0 ) return;

		LateUpdate_SceneControl();
	}

	public void LateUpdate_SceneControl()
	{
		/* 画面ドラッグ処理（無効ボタン時用） */
		_IsBGTouch = false;
		// The flag is cleared every frame, and only the P1 and P2 button states count as a
		// background touch.
		if( _BtnStat == BtnStat.BtnStat_P1 ||
		    _BtnStat == BtnStat.BtnStat_P2 ){
			_IsBGTouch = true;
			_BGTouchPos = _TouchPos;
		}

			if( _btnZoomBG != null && _CamMoveZoom != null ){
				_CamMoveZoom.Update( this, _btnZoomBG, _resetDragPos, _padMove );
			}
			if( uim._this ){
				uim._this.AudioListener_Update();
			}

		// Cleared only after CameraMoveZoom.Update has read them, so each request acts for a
		// single processed frame.
		_resetDragPos = _padMove = 0;
	}

	/// <summary>
	/// Builds the default part ids from the first avatar-part entry and replaces each with the
	/// equipped item of the same _itemType. It then hides every named part in every entry and shows
	/// the parts whose id is in the final list, unless the item is marked _ignEquip.
	/// </summary>
	public void SetAvaterParts( charBase obj, long[] equipAvatarParts, bool isItemIdType )
	{
		if( gProto._this == null || obj == null ) return;

		protoPart avatarPartData = gProto._this.GetProtoAvatarPart( obj._protoID );
		if( avatarPartData == null || avatarPartData._avatarParts.Length == 0 ) return;

		// Slot order matches _myEquipAvatarParts.
		int[] partsAll = new int[]{avatarPartData._avatarParts[0]._HED_id,	// 頭部
		                           avatarPartData._avatarParts[0]._HAR_id,	// 髪
		                           avatarPartData._avatarParts[0]._COT_id,	// 胴
		                           avatarPartData._avatarParts[0]._PAN_id,	// 腰
		                           avatarPartData._avatarParts[0]._FOT_id,	// 足
		                           avatarPartData._avatarParts[0]._GLV_id,	// 手
		                           avatarPartData._avatarParts[0]._RIN_id,	// 指輪
		                           avatarPartData._avatarParts[0]._WEP_id };	// 武器

		int partsAllMax = partsAll.Length;

		protoItem findItem;

		foreach(long itemId in equipAvatarParts){
			int id = (int)itemId;

			// Zero marks an empty equipment slot.
			if( id == 0 ) continue;

			findItem = null;
			// When true the ids are inventory item ids resolved through netPeer; otherwise they
			// are prototype item ids.
			if( isItemIdType ){
				itemData item = netPeer._this.GetItem( id, true );
				if( item == null ) continue;
				findItem = item._proto;
				if( findItem == null ) continue;
			}else{
				findItem = gProto._this.GetProtoItem( id );
				if( findItem == null ) continue;
			}

			// The first default slot whose prototype shares the item's _itemType takes the item's
			// _protoID, so with defaults [101, 0, ...] and a match on 101, slot 0 changes. Empty
			// default slots are never replaced, so an item whose type has no default is dropped.
			for( int i = 0; i < partsAllMax; i ++ ){
				if( partsAll[ i ] == 0 ) continue;

				protoItem checkData = gProto._this.GetProtoItem( partsAll[ i ] );
				if( checkData != null && findItem._itemType == checkData._itemType ){
					partsAll[ i ] = findItem._protoID;
					break;
				}
			}
		}

		if( obj != null ) {
			Transform objT = obj.transform;

			// Every named part is hidden first and its found Transform is cached on the entry for
			// the show pass; a missing child is only logged.
			foreach( var part in avatarPartData._avatarParts ) {
				if( 0 != part._HED_id && part._HED_name.Length > 0 ){
					part._HED_part = objT.Find( part._HED_name );
					if( part._HED_part ) {
						part._HED_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._HED_name + " " + part._HED_id );
					}
				}

				if( 0 != part._HAR_id && part._HAR_name.Length > 0 ){
					part._HAR_part = objT.Find( part._HAR_name );
					if( part._HAR_part ) {
						part._HAR_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._HAR_name + " " + part._HAR_id );
					}
				}

				if( 0 != part._COT_id && part._COT_name.Length > 0 ){
					part._COT_part = objT.Find( part._COT_name );
					if( part._COT_part ) {
						part._COT_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._COT_name + " " + part._COT_id );
					}
				}

				if( 0 != part._PAN_id && part._PAN_name.Length > 0 ){
					part._PAN_part = objT.Find( part._PAN_name );
					if( part._PAN_part ) {
						part._PAN_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._PAN_name + " " + part._PAN_id );
					}
				}

				if( 0 != part._FOT_id && part._FOT_name.Length > 0 ){
					part._FOT_part = objT.Find( part._FOT_name );
					if( part._FOT_part ) {
						part._FOT_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._FOT_name + " " + part._FOT_id );
					}
				}

				if( 0 != part._GLV_id && part._GLV_name.Length > 0 ){
					part._GLV_part = objT.Find( part._GLV_name );
					if( part._GLV_part ) {
						part._GLV_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._GLV_name + " " + part._GLV_id );
					}
				}

				if( 0 != part._RIN_id && part._RIN_name.Length > 0 ){
					part._RIN_part = objT.Find( part._RIN_name );
					if( part._RIN_part ) {
						part._RIN_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._RIN_name + " " + part._RIN_id );
					}
				}

				if( 0 != part._WEP_id && part._WEP_name.Length > 0 ){
					// Find matches direct children by name; if it fails, the weapon is searched by
					// name among all descendants, inactive ones included, and the first match is
					// used.
					part._WEP_part = objT.Find( part._WEP_name );
					if( part._WEP_part == null ) {
						Transform[] AllChildTransform = obj.GetComponentsInChildren<Transform>( true );
						foreach( Transform AllCT in AllChildTransform ) {
							if( AllCT.name == part._WEP_name ) {
								part._WEP_part = AllCT;
								break;
							}
						}
					}

					if( part._WEP_part != null ) {
						part._WEP_part.gameObject.SetActive( false );
					}else {
						Debug.Log( obj._protoID + " " + part._WEP_name + " " + part._WEP_id );
					}
				}
			}

			// For each final id, the first entry with a cached part of that id ends the search,
			// even when _ignEquip keeps the part hidden.
			foreach( int partsId in partsAll ){
				if( partsId == 0 ) continue;	// 全身用等

				foreach( var part in avatarPartData._avatarParts ) {
					protoItem itemData2 = gProto._this.GetProtoItem(partsId);
					// Without a prototype the part stays hidden from the earlier pass.
					if(itemData2 == null)	break;	// プロトコルアイテムがないので終了
					if(partsId == part._HED_id && part._HED_part){
						if( !itemData2._ignEquip ){
							part._HED_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._HAR_id && part._HAR_part){
						if( !itemData2._ignEquip ){
							part._HAR_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._COT_id && part._COT_part){
						if( !itemData2._ignEquip ){
							part._COT_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._PAN_id && part._PAN_part){
						if( !itemData2._ignEquip ){
							part._PAN_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._FOT_id && part._FOT_part){
						if( !itemData2._ignEquip ){
							part._FOT_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._GLV_id && part._GLV_part){
						if( !itemData2._ignEquip ){
							part._GLV_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._RIN_id && part._RIN_part){
						if( !itemData2._ignEquip ){
							part._RIN_part.gameObject.SetActive( true );
						}
						break;
					}else if(partsId == part._WEP_id && part._WEP_part){
						if( !itemData2._ignEquip ){
							part._WEP_part.gameObject.SetActive( true );
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the saved equipment ids into the shared array, then applies the same list to one or
	/// two characters, treating the ids as inventory item ids.
	/// </summary>
	public void SetAvater( charBase obj1, charBase obj2 = null )
	{
		_myEquipAvatarParts[ 0 ] = SaveData._HED_id;
		_myEquipAvatarParts[ 1 ] = SaveData._HAR_id;
		_myEquipAvatarParts[ 2 ] = SaveData._COT_id;
		_myEquipAvatarParts[ 3 ] = SaveData._PAN_id;
		_myEquipAvatarParts[ 4 ] = SaveData._FOT_id;
		_myEquipAvatarParts[ 5 ] = SaveData._GLV_id;
		_myEquipAvatarParts[ 6 ] = SaveData._RIN_id;
		_myEquipAvatarParts[ 7 ] = SaveData._WEP_id;

		if( obj1 != null ) SetAvaterParts( obj1, _myEquipAvatarParts, true );
		if( obj2 != null ) SetAvaterParts( obj2, _myEquipAvatarParts, true );
	}
}
