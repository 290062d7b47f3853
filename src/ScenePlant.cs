/*
 * Scene controller for a map of placeable field objects and characters on a snapped grid, with an
 * optional map-select mode that marks zones with icons. Awake prepares the field, undo, map grid
 * and overlay materials. Start runs Init_ScenePlant, which builds camera-relative directions,
 * loads map data, creates objects, rebuilds path finding and registers ScenePlant_Update as the
 * scene delegate. Start then sorts all SimplePlaneObj into _objs and places zone icons. Each frame
 * ScenePlant_Update picks objects on press, guards selection while held and acts on release.
 * LateUpdate then drags the edited object, snapping, checking collision, scrolling at screen edges
 * through MoveWorld, and committing undo and path finding on release. AddObj, AddObj_Click and
 * AddObj_Drag create new objects and switch into edit mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScenePlant : SceneControl
{
	//--------------------------------------
	// construct

	public const float _snap					= 0.2f;
	/// <summary>
	/// Used twice: SetSnap adds it to round to the nearest cell, and ScenePlant_Update multiplies
	/// screen size by it to get the corner zones for edge scrolling.
	/// </summary>
	public const float _conerRatio				= 0.1f;
	/// <summary>
	/// Fraction of the viewport width used for the edge strips. The top and bottom strips reuse the
	/// width-based value.
	/// </summary>
	public const float _borderRatio				= 0.075f;
	/// <summary>
	/// World units per second of edge scrolling, applied through gu._deltaTime in MoveWorld.
	/// </summary>
	public const float _worldMoveSpd			= 8;
	/// <summary>
	/// Base pick-spread radius in pixels, scaled by camera distance ratio and UI scale in
	/// ScenePlant_Update.
	/// </summary>
	const float _spreadValue					= 16;

	/// <summary>
	/// Rows of five zone IDs. SetZoneIcon matches a zone against column 4 and stores the negated
	/// column-0 ID as _entry. It gives columns 0-3 their _mnPos. Every ID is at least 110, so such
	/// entries fall at or below -100, the range ScenePlant_Update treats as a teleport target.
	/// </summary>
	public static short[,] _multiNormalZoneID		= new short[,] {	{110, 120, 130, 140, 150},
																		{160, 170, 180, 190, 200},
																		{210, 220, 230, 240, 250},
																		{260, 270, 280, 290, 300},
																		{310, 320, 330, 340, 350},
																		{360, 370, 380, 390, 400},
																		{410, 420, 430, 440, 450},
																		{460, 470, 480, 490, 500},
																		{510, 520, 530, 540, 550},
																		{560, 570, 580, 590, 600} };
	/// <summary>
	/// Static, so it persists across scenes; none makes SetZoneIcon look it up from the current
	/// zone prototype.
	/// </summary>
	public static zoneType _lastZoneType						= zoneType.none;

	public static ScenePlant _plant									= null;
	/// <summary>
	/// Cleared at the end of every OnGUI.
	/// </summary>
	public static BtnBase _topMostBtn								= null;

	public FieldList _field											= new FieldList();
	public PlantUndo _undo											= new PlantUndo();
	[System.NonSerialized] public bool _editMode					= false;
	[System.NonSerialized] public bool _editMode_Create				= false;
	[System.NonSerialized] public bool _addMode						= false;
	public bool _mapSelectMode										= false;
	public btn_mapSelectClose _btnClose								= null;

	public Material _mtrlObj_sel									= null;
	public Material _mtrlObj_mono_1									= null;
	public Material _mtrlObj_mono_2									= null;
	/// <summary>
	/// Copies of the mono materials made in Awake, given alpha 0.6 when the shader level is at
	/// least 20.
	/// </summary>
	[System.NonSerialized] public Material _mtrlObj_mono_1o			= null;
	[System.NonSerialized] public Material _mtrlObj_mono_2o			= null;
	public Material _mtrlObj_oline									= null;
	public Material _mtrlObj_bg_1									= null;
	public Material _mtrlObj_bg_2									= null;
	public Material _mtrlObj_bg_o									= null;

	public Transform _objGroup										= null;
	public Transform _charGroup										= null;

	[System.NonSerialized] public mapArray _map						= new mapArray();

	public int _loadMapID											= 0;

	public btn_slideList _slideListMain								= null;
	public btn_slideList _slideListFriend							= null;
	public btn_slideList _slideListEdit								= null;
	public btn_slideItem _slideItemConfirm							= null;

	public BtnBase _prefabEdit										= null;
	public BtnBase _prefabEditP										= null;
	public BtnBase _prefabCreate									= null;
	public BtnBase _prefabCreateP									= null;
	public BtnBase _prefabCrop										= null;
	public BtnBase _prefabStatObj									= null;
	public BtnBase _prefabStatChar									= null;
	public BtnBase _prefabHarvest									= null;

	public game_controlSNG _controlSNG								= null;

	/// <summary>
	/// Current selection; only one of _selObj and _selChar is set at a time.
	/// </summary>
	[System.NonSerialized] public GameObject		_selGameObject	= null;
	[System.NonSerialized] public SimplePlaneObj	_selObj			= null;
	[System.NonSerialized] public charObj			_selChar		= null;
	/// <summary>
	/// Selection from the last confirmed tap, restored when a press that changed selection turns
	/// into a drag or zoom.
	/// </summary>
	[System.NonSerialized] public GameObject		_prevSelGameObject	= null;
	[System.NonSerialized] public SimplePlaneObj	_prevSelObj		= null;
	[System.NonSerialized] public charObj			_prevSelChar	= null;
	[System.NonSerialized] public SimplePlaneObj	_selectZone		= null;

	[System.NonSerialized] public bool _pressSel					= false;
	[System.NonSerialized] public bool _clicked						= false;

	[System.NonSerialized] public SimplePlaneObj	_editObj		= null;
	/// <summary>
	/// Drag anchor: the new position is _editObjPosSt plus the ground hit point minus _pickPosSt.
	/// _editObjMoveSt stays true once the pointer has passed the 15 px threshold.
	/// </summary>
	Vector3 _editObjPosSt											= Vector3.zero;
	bool _editObjMoveSt												= false;
	Vector3 _pickPosSt												= Vector3.zero;
	/// <summary>
	/// Reset to false every OnGUI; when true at press start, picking is skipped.
	/// </summary>
	[System.NonSerialized] public bool _pressScrBtn					= false;
	[System.NonSerialized] public bool _collision					= false;

	/// <summary>
	/// _worldMove is recomputed by each MoveWorld call. _stWorldMove gates MoveWorld and is only
	/// set after a drag has actually moved the object.
	/// </summary>
	[System.NonSerialized] public bool _worldMove					= false;
	bool _stWorldMove												= false;
	[System.NonSerialized] public bool _dragObj						= false;
	/// <summary>
	/// Screen-space drag direction mapped to x/z and rotated by the camera; MoveWorld compares it
	/// with the scroll directions.
	/// </summary>
	Vector3 _prevWorldMoveTouchPos									= Vector3.zero;
	Vector3 _worldMoveTouchDir										= Vector3.zero;
	/// <summary>
	/// Corner and border edges in pixels, recomputed in ScenePlant_Update when the screen or
	/// viewport changes.
	/// </summary>
	float _cornerL = 0, _cornerT = 0, _cornerR = 0, _cornerB = 0;
	float _borderL = 0, _borderT = 0, _borderR = 0, _borderB = 0;
	/// <summary>
	/// Cached angles; when the latest touch direction is too short (squared length up to 1), the
	/// previous frame's angle is kept.
	/// </summary>
	float _angleLT = 0, _angleLB = 0, _angleRT = 0, _angleRB = 0;
	float _angleL = 0, _angleT = 0, _angleR = 0, _angleB = 0;
	/// <summary>
	/// Camera-rotated diagonal and axis directions for edge scrolling, set in Init_ScenePlant; the
	/// diagonals have length √2, so corner scrolling is faster.
	/// </summary>
	Vector3 _sideMoveLT = Vector3.zero, _sideMoveLB = Vector3.zero;
	Vector3 _sideMoveRT = Vector3.zero, _sideMoveRB = Vector3.zero;
	Vector3 _sideMoveL = Vector3.zero, _sideMoveR = Vector3.zero;
	Vector3 _sideMoveT = Vector3.zero, _sideMoveB = Vector3.zero;

	public ScenePlant()
	{
	}

	/// <summary>
	/// Walks every registered button and closes crop and stat windows. stat_win._pileUp is set
	/// first whenever any stat window exists.
	/// </summary>
	public static void SetCloseObjBtn()
	{
		if (stat_win._thisObjCount > 0)
		{
			stat_win._pileUp					= true;
		}
		for (int i = 0 ; i < BtnBase._numAllButton ; i ++)
		{
			BtnBase btn							= BtnBase._AllButton[i] as BtnBase;
			if (btn._btnType == btnType.crop_win)
			{
				((crop_win)btn).SetClose();
			}
			else if (btn._btnType == btnType.statObj_win)
			{
				((statObj_win)btn).SetClose();
			}
			else if (btn._btnType == btnType.statChar_win)
			{
				((statChar_win)btn).SetClose();
			}
		}
	}

	/// <summary>
	/// Clears selection and edit state, hides the slide lists, closes object windows and removes
	/// every child of each object in _objs, keeping the object itself. GetComponentsInChildren
	/// includes the object's own transform, which is why that one is skipped. _objs must already be
	/// filled by Start.
	/// </summary>
	public void Reset()
	{
		if (_CamMoveZoom != null) { _CamMoveZoom.Reset(); }

		_pressSel							= false;
		_stWorldMove						= false;
		_editObj							= null;
		_selectZone							= null;
		_prevSelObj = _selObj				= null;
		_prevSelChar = _selChar				= null;
		_prevSelGameObject = _selGameObject	= null;
		_setCenterCount						= 0;

		if (_slideListMain	 != null)		{ _slideListMain._showItem		= false; }
		if (_slideListFriend != null)      	{ _slideListFriend._showItem	= false; }
		if (_slideListEdit	 != null)		{ _slideListEdit._showItem		= false; }

		SetCloseObjBtn();

		foreach (SimplePlaneObj obj in _objs)
		{
			obj.DestoryEditBtn();
			obj.DestoryCropBtn();
			obj.DestoryStatBtn();
			obj.DestoryHarvestBtn();
			obj.DestoryZoneSelWin();

			Transform[] objs				= obj.GetComponentsInChildren<Transform>(true);
			foreach (Transform child in objs)
			{
				if (child != null && obj != null && obj.gameObject != child.gameObject)
				{
					GameObject.DestroyImmediate(child.gameObject);
				}
			}
		}
	}
	/// <summary>
	/// The prototype object is destroyed only in map-select mode. _plant is cleared only if it
	/// still points to this scene.
	/// </summary>
	public void Destroy_ScenePlant()
	{
		Destroy_SceneControl();

		if (_mapSelectMode && _protoSNG)
		{
			GameObject.DestroyImmediate(_protoSNG.gameObject);
		}
		if (_plant == this)
		{
			_plant							= null;
		}
	}
	void OnDestroy()
	{
		Destroy_ScenePlant();
	}
	void OnApplicationQuit()
	{
	}

	/// <summary>
	/// Forwards to the control first, then returns early if the state does not change, so buttons
	/// are only toggled on a real change. Crop and stat windows are enabled or disabled to match.
	/// </summary>
	public void SetShow(bool show)
	{
		if (_controlSNG != null)
		{
			_controlSNG.SetShow(show);
		}
		if (show)
		{
			if (!_Show)	{ _Show = true; }
			else		{ return; }
		}
		else
		{
			if (_Show)	{ _Show = false; }
			else		{ return; }
		}

		for (int i = 0 ; i < BtnBase._numAllButton ; i ++)
		{
			BtnBase btn							= BtnBase._AllButton[i] as BtnBase;
			if (btn._btnType == btnType.crop_win		||
				btn._btnType == btnType.statObj_win		||
				btn._btnType == btnType.statChar_win)
			{
				btn._Enable						= show;
			}
		}
	}

	public void Awake_ScenePlant()
	{
		Awake_SceneControl(false, true);

		_plant								= this;
	}

	/// <summary>
	/// Orders prototypes by ascending zone ID.
	/// </summary>
	int ZoneProtoSort(protoObjSNG a, protoObjSNG b)
	{
		if		(a._zoneID < b._zoneID) { return -1; }
		else if	(a._zoneID > b._zoneID) { return 1; }
		return 0;
	}
	/// <summary>
	/// Only in map-select mode. Loads map data, resolves missing prototypes by ID, appends the
	/// resolved ones to the lobby's zone list and sorts it by zone ID. Fields whose prototype
	/// cannot be found are left out of the list.
	/// </summary>
	public void LoadMapData()
	{
		if (!_mapSelectMode)
		{
			return;
		}

		_field.Init(this);
		
		// 로드
		gProtoSNG._this.LoadMapData(this, _pixelScale, _loadMapID);
		foreach (fieldObj field in _field._listFieldObj)
		{
			if (field._proto == null)
			{
				field._proto			= gProtoSNG._this.GetProtoObj(field._protoID);
			}
			if (field._proto != null)
			{
				scene_lobby._this._listZoneProtoID.Add(field._proto);
			}
		}

		scene_lobby._this._listZoneProtoID.Sort(ZoneProtoSort);
	}

	/// <summary>
	/// In map-select mode the field and undo are not initialised here; LoadMapData initialises the
	/// field instead.
	/// </summary>
	void Awake()
	{
		Awake_ScenePlant();

		if (!_mapSelectMode)
		{
			_field.Init(this);
			_undo.Init(this);
		}

		_map.Init(50, 1, _snap);

		_mtrlObj_mono_1o					= new Material(_mtrlObj_mono_1);
		_mtrlObj_mono_2o					= new Material(_mtrlObj_mono_2);
		if (uim._graphicsShaderLevel >= 20)
		{
			_mtrlObj_mono_1o.color			= new Color(_mtrlObj_mono_1o.color.r, _mtrlObj_mono_1o.color.g, _mtrlObj_mono_1o.color.b, 0.6f);
			_mtrlObj_mono_2o.color			= new Color(_mtrlObj_mono_2o.color.r, _mtrlObj_mono_2o.color.g, _mtrlObj_mono_2o.color.b, 0.6f);
		}

		// Background materials sit in queues 4000-4001 and selection/mono overlays in 4002, so
		// overlays draw after backgrounds. Message icons are pushed to 5000 in LateUpdate.
		_mtrlObj_sel.renderQueue			= 4002;
		_mtrlObj_mono_1o.renderQueue		= 4002;
		_mtrlObj_mono_2o.renderQueue		= 4002;
		_mtrlObj_bg_1.renderQueue			= 4001;
		_mtrlObj_bg_2.renderQueue			= 4001;
		_mtrlObj_bg_o.renderQueue			= 4000;
	}

	void Init_ScenePlant()
	{
		// Set before anything else so SetZoneIcon, called from Start, may proceed.
		_initPlant							= true;
		Init_SceneControl();

		// 회전 방향의 상하 좌우
		_sideMoveLT							= _camRotY * new Vector3(-1, 0, -1);
		_sideMoveLB							= _camRotY * new Vector3(-1, 0, 1);
		_sideMoveRT							= _camRotY * new Vector3(1, 0, -1);
		_sideMoveRB							= _camRotY * new Vector3(1, 0, 1);
		_sideMoveL							= _camRotY * new Vector3(-1, 0, 0);
		_sideMoveR							= _camRotY * new Vector3(1, 0, 0);
		_sideMoveT							= _camRotY * new Vector3(0, 0, -1);
		_sideMoveB							= _camRotY * new Vector3(0, 0, 1);

		// Eight camera-rotated offsets (four axis, four diagonal) for the spread pick rays in
		// ScenePlant_Update.
		_pickCorrPos						= new Vector2[] {	_camRotY * new Vector2( 0, -1),
																_camRotY * new Vector2( 0,  1),
																_camRotY * new Vector2( 1,  0),
																_camRotY * new Vector2(-1,  0),
																_camRotY * new Vector2(-1, -1),
																_camRotY * new Vector2( 1,  1),
																_camRotY * new Vector2( 1, -1),
																_camRotY * new Vector2(-1,  1)};

		// 로드
		if (!_mapSelectMode)
		{
			gProtoSNG._this.LoadMapData(this, _pixelScale, _loadMapID);
			gProtoSNG._this.SetAllProtoObj(_pixelScale);
		}

		// 제작
		if (!UIElement._isPortrait &&
			UIElement._screenRatio >= _tabletUIRatio)
		{
			// Landscape screens at or above the tablet ratio pull both camera limits 40% toward
			// the origin.
			_CamLimit_01.transform.position *= 0.6f;
			_CamLimit_02.transform.position *= 0.6f;
		}

		// Objects and characters are built before the path-finding rebuild so it sees them.
		_field.SetAllFieldObj();
		_field.SetAllFieldChar();

		// 경로찾기 생성
		_map.UpdatePathFind();

		SetUpdateFunc(ScenePlant_Update);
	}

	void Start()
	{
		// 설치된 오브젝트를 z 순으로 정렬 저장
		Init_ScenePlant();
		// _objs holds every SimplePlaneObj in the scene, sorted with gProtoSNG.sortProtoObjSNG;
		// SetZoneIcon and Reset depend on it.
		_objs								= FindObjectsOfType(typeof(SimplePlaneObj)) as SimplePlaneObj[];
		Array.Sort(_objs, (IComparer)new gProtoSNG.sortProtoObjSNG());

		// 이벤트 존 아이콘 삽입
		if (_mapSelectMode)
		{
			SetZoneIcon();
		}

		// 태블릿일 경우 화면 확대로 인해 15% 캐릭터를 작게 한다
		if (!UIElement._isPortrait &&
			UIElement._screenRatio >= _tabletUIRatio)
		{
			// The character scale drops by 15% only after Init_ScenePlant has done its own tablet
			// check.
			_renderObj.gameObject.transform.localScale	*= 0.85F;
		}
	}

	/// <summary>
	/// Icons created by SetZoneIcon; each call destroys the previous ones first.
	/// </summary>
	List<GameObject> _msgIcon			= new List<GameObject>();
	[System.NonSerialized] public float[] _mnMono		= new float[] {0, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F};

	/// <summary>
	/// Rebuilds zone icons; requires an initialised scene in map-select mode with a non-empty field
	/// list. Each zone prototype gets an _entry code from the first rule that matches. 1: the
	/// previous same-type zone has icon info 0. -2: _limitMission is 9999. -3: play type or zone
	/// type does not match. -1: the level is too low. 0: otherwise. It also picks _curZoneIcon,
	/// places icons and finally marks the current zone or resets the camera.
	/// </summary>
	public void SetZoneIcon()
	{
		if (!_initPlant || !_mapSelectMode || _field._listFieldObj.Count == 0)
		{
			return;
		}

		charData char_data					= netPeer._this.GetCurCharData();

		for (int i = _msgIcon.Count - 1 ; i >= 0 ; i --)
		{
			GameObject.DestroyImmediate(_msgIcon[i]);
			_msgIcon.RemoveAt(i);
		}

		_selectZone							= null;
		_curZoneIcon						= null;
		_curZoneLevel						= 0;

		// 선택한 지역 타입 찾기
		if (_lastZoneType == zoneType.none)
		{
			protoZone proto					= gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
			if (proto != null)
			{
				_lastZoneType				= proto._zoneType;
			}
		}

		protoObjSNG prevProto				= null;
		protoObjSNG lastProto				= null;
		protoZone prevZoneData				= null;

		int simpFirst						= 0;
		// The protoID filter uses the first and last field objects. simpFirst grows by one per
		// match, so later searches start further into _objs.
		int simpLast						= _field._listFieldObj.Count;
		int filterFirst						= _field._listFieldObj[0]._proto._protoID;
		int filterLast						= _field._listFieldObj[simpLast - 1]._proto._protoID;

		// 이벤트존으로만 필터링해서 조건 체크 후 최적 맵 아이템 선택
		foreach (protoObjSNG proto in scene_lobby._this._listZoneProtoID)
		{
			SimplePlaneObj zoneObj			= null;
			protoZone protoObjZone			= gProto._this.GetProtoZone(proto._zoneID);
			if (proto._protoID >= filterFirst && proto._protoID <= filterLast)
			{
				for (int i = simpFirst ; i < simpLast ; i ++)
				{
					if (_objs[i]._proto._protoID == proto._protoID)
					{
						zoneObj				= _objs[i];
						simpFirst			++;
						break;
					}
				}
			}

			// prevZoneData is set together with prevProto, so it is non-null whenever this check
			// reaches it.
			if (prevProto != null && proto._limitPrev && protoObjZone._zoneType == prevZoneData._zoneType && char_data.GetZoneIconInfo(prevProto._protoID) == 0)
			{
				if (zoneObj != null)			{ zoneObj._entry			= 1; }
			}
			else if (proto._limitMission == 9999)
			{
				if (zoneObj != null)			{ zoneObj._entry			= -2; }
			}
			else if (netPeer._soloPlay && (protoObjZone._playType & playType.solo) == 0 ||
					!netPeer._soloPlay && (protoObjZone._playType & playType.multi) == 0)
			{
				if (zoneObj != null)			{ zoneObj._entry			= -3; }
			}
			else if (_lastZoneType != zoneType.none && protoObjZone._zoneType != _lastZoneType)
			{
				if (zoneObj != null)			{ zoneObj._entry			= -3; }
			}
			else if (zoneObj != null)
			{
				if (proto._limitLV != 0 && proto._limitLV > char_data._level)
				{
					zoneObj._entry			= -1; //조건 레벨이 안됨
				}
				else
				{
					zoneObj._entry			= 0;
				}

				if (!netPeer._soloPlay && protoObjZone._zoneType == zoneType.dungeon)
				{
					// 또 다른 방식으로 처리
				}
				else if (zoneObj._entry == 0)
				{
					// A zone becomes current when no prerequisite-gated prototype has been seen
					// yet, or the last gated one has an ID no greater than this one. Later matches
					// overwrite earlier ones.
					if (lastProto == null || (lastProto._limitPrev && lastProto._protoID <= proto._protoID))
					{
						_curZoneIcon		= zoneObj;
					}
				}
			}

			prevProto						= proto;
			prevZoneData					= protoObjZone;
			if (proto._limitPrev)
			{
				lastProto					= prevProto;
			}

			if (zoneObj == null)
			{
				continue;
			}
			zoneObj._setMtrl				= true;

			// Multiplayer dungeon listing: the row whose column 4 holds this zone gets _mnPos 5.
			// Its _entry becomes the negated column-0 ID when icon info is positive, and -3
			// otherwise. Columns 0-3 (or 1-3 when info is positive) receive the same entry and
			// their column index as _mnPos.
			if (!netPeer._soloPlay && protoObjZone._zoneType == zoneType.dungeon && _lastZoneType == zoneType.dungeon)
			{
				for (int j = 0 ; j < 10 ; j ++)
				{
					if (zoneObj._proto._zoneID == _multiNormalZoneID[j, 4])
					{
						int zoneIconInfo	= char_data.GetZoneIconInfo(zoneObj._proto._protoID);
						zoneObj._entry		= zoneIconInfo > 0 ? -(int)_multiNormalZoneID[j, 0] : -3;
						zoneObj._mnPos		= 5;

						if (zoneIconInfo > 0)
						{
							foreach (SimplePlaneObj obj in _objs)
							{
								if (obj._proto._zoneID == _multiNormalZoneID[j, 0])
								{
									_curZoneIcon		= obj;
									break;
								}
							}
						}

						for (int k = zoneIconInfo == 0 ? 0 : 1 ; k < 4 ; k ++)
						{
							foreach (SimplePlaneObj obj in _objs)
							{
								if (obj._proto._zoneID == _multiNormalZoneID[j, k])
								{
									obj._mnPos	= k;
									obj._entry	= zoneObj._entry;
									break;
								}
							}
						}

						break;
					}
				}
			}
			else if (zoneObj._entry == 0 || zoneObj._entry == -1)
			{
				int zoneIconInfo			= char_data.GetZoneIconInfo(zoneObj._proto._protoID);
				// Prefab index is icon info + 2, clamped to the last prefab. Prefabs 0 and 1 are
				// reserved for the current-zone and selection markers. Example: info 0 uses prefab
				// 2.
				GameObject obj				= (GameObject)Instantiate(zoneIconInfo + 2 < _prefabMsgIcon.Length ? _prefabMsgIcon[zoneIconInfo + 2] : _prefabMsgIcon[_prefabMsgIcon.Length - 1]);
				obj.transform.parent		= zoneObj.gameObject.transform;
				gu._tmpV3					= gu._v3zero;
				// The icon is placed _levelH below the object's origin.
				gu._tmpV3.y					-= zoneObj._levelH;
				obj.transform.localPosition	= gu._tmpV3;
				obj.transform.localRotation	= gu._qIdentity;
				_msgIcon.Add(obj);

				if (_curZoneIcon == zoneObj &&
					protoObjZone._zoneType != zoneType.raidDungeon)
				{
					// Raid dungeons never set _curZoneLevel, so they still get the current-zone
					// marker.
					_curZoneLevel			= zoneIconInfo;
				}
			}
		}

		// With a current zone below level 1, the marker goes at _centerH above it. Otherwise the
		// camera is reset to the origin at the zoom-out ratio.
		if (_curZoneIcon != null && _curZoneLevel < 1)
		{
			GameObject obj					= (GameObject)Instantiate(_prefabMsgIcon[0]);
			obj.transform.parent			= _curZoneIcon.gameObject.transform;
			gu._tmpV3						= gu._v3zero;
			gu._tmpV3.y						+= _curZoneIcon._centerH;
			obj.transform.localPosition		= gu._tmpV3;
			obj.transform.localRotation		= gu._qIdentity;
			_msgIcon.Add(obj);
		}
		else
		{
			_CamMoveZoom._firstUpdate		= true;
			_CamMoveZoom._DragCurPos		= gu._v3zero;
			_CamMoveZoom._CameraDistRatio	= _CamMoveZoom._zoomOutRatio;

			uim._this._EditCameraRoot.transform.position	= _CamMoveZoom._DragCurPos;
		}
	}

	zoneCurSel _selZoneIcon = null;

	/// <summary>
	/// Places marker prefab 1 at _centerH2 above obj. Any earlier marker is not destroyed here; it
	/// only gets _app set to 1.
	/// </summary>
	public void SetSelectZoneIcon(SimplePlaneObj obj)
	{
		DeleteSelectZoneIcon();

		GameObject temp					= (GameObject)Instantiate(_prefabMsgIcon[1]);
		temp.transform.parent			= obj.gameObject.transform;
		gu._tmpV3						= gu._v3zero;
		gu._tmpV3.y						+= obj._centerH2;
		temp.transform.localPosition	= gu._tmpV3;
		temp.transform.localRotation	= gu._qIdentity;
		_selZoneIcon					= temp.AddComponent<zoneCurSel>();
	}
	public void DeleteSelectZoneIcon()
	{
		if (_selZoneIcon != null)
		{
			_selZoneIcon._app			= 1;
		}
	}

	/// <summary>
	/// Rounds each component to the nearest 0.2 cell: a half cell is added away from zero, then the
	/// value is scaled by 5, truncated toward zero and scaled by 0.2. Example: 0.33 becomes 0.43,
	/// then 2.15, then 2, giving 0.4; -0.33 gives -0.4; 0 gives 0.
	/// </summary>
	public Vector3 SetSnap(Vector3 v)
	{
		const float drag				= 5;

		if (v.x > 0)
		{
			v.x							+= _conerRatio;
		}
		else
		{
			v.x							-= _conerRatio;
		}
		if (v.y > 0)
		{
			v.y							+= _conerRatio;
		}
		else
		{
			v.y							-= _conerRatio;
		}
		if (v.z > 0)
		{
			v.z							+= _conerRatio;
		}
		else
		{
			v.z							-= _conerRatio;
		}

		v.x								= (int)(v.x * drag) * _snap;
		v.y								= (int)(v.y * drag) * _snap;
		v.z								= (int)(v.z * drag) * _snap;
		return v;
	}

	/// <summary>
	/// Objects with no field never collide; otherwise a collision is any position the map's
	/// DecisionPos rejects.
	/// </summary>
	public bool IsCollision(SimplePlaneObj obj)
	{
		if (obj._field == null)
		{
			return false;
		}
		else if (!_map.DecisionPos(obj))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Edge scrolling while dragging, enabled only after a drag has moved the object. Nothing
	/// happens inside the central rectangle. Corners are tested first, and a corner needs the
	/// pointer in the corner zone on both axes and past a border on either. Sides come after. Only
	/// the first match moves the camera target, and only if the last drag direction is within 134
	/// degrees of the scroll direction. Smaller y counts as the top.
	/// </summary>
	void MoveWorld()
	{
		_worldMove				= false;
		if (!_stWorldMove)
		{
			return;
		}
		if (_InternalPos.x >= _cornerL &&
			_InternalPos.y >= _cornerT &&
			_InternalPos.x <= _cornerR &&
			_InternalPos.y <= _cornerB)
		{
			return;
		}

		// Example: at 60 fps this is 8/60 ≈ 0.133 units per frame along axis directions, and √2
		// times that on diagonals.
		float moveValue			= gu._deltaTime * _worldMoveSpd;

		if (!_worldMove &&
			_InternalPos.x < _cornerL &&
			_InternalPos.y < _cornerT)
		{
			if (_InternalPos.x < _borderL ||
				_InternalPos.y < _borderT)
			{
				if (_worldMoveTouchDir.sqrMagnitude > 1)
				{
					_angleLT					= Vector3.Angle(_worldMoveTouchDir, _sideMoveLT);
				}
				if (_angleLT					< 134)
				{
					_worldMove					= true;
					_CamMoveZoom._DragCurPos	+= _sideMoveLT * moveValue;
				}
			}
		}
		if (!_worldMove &&
			_InternalPos.x < _cornerL &&
			_InternalPos.y > _cornerB)
		{
			if (_InternalPos.x < _borderL ||
				_InternalPos.y > _borderB)
			{
				if (_worldMoveTouchDir.sqrMagnitude > 1)
				{
					_angleLB					= Vector3.Angle(_worldMoveTouchDir, _sideMoveLB);
				}
				if (_angleLB					< 134)
				{
					_worldMove					= true;
					_CamMoveZoom._DragCurPos	+= _sideMoveLB * moveValue;
				}
			}
		}
		if (!_worldMove &&
			_InternalPos.x > _cornerR &&
			_InternalPos.y < _cornerT)
		{
			if (_InternalPos.x > _borderR ||
				_InternalPos.y < _borderT)
			{
				if (_worldMoveTouchDir.sqrMagnitude > 1)
				{
					_angleRT					= Vector3.Angle(_worldMoveTouchDir, _sideMoveRT);
				}
				if (_angleRT					< 134)
				{
					_worldMove					= true;
					_CamMoveZoom._DragCurPos	+= _sideMoveRT * moveValue;
				}
			}
		}
		if (!_worldMove &&
			_InternalPos.x > _cornerR &&
			_InternalPos.y > _cornerB)
		{
			if (_InternalPos.x > _borderR ||
				_InternalPos.y > _borderB)
			{
				if (_worldMoveTouchDir.sqrMagnitude > 1)
				{
					_angleRB					= Vector3.Angle(_worldMoveTouchDir, _sideMoveRB);
				}
				if (_angleRB					< 134)
				{
					_worldMove					= true;
					_CamMoveZoom._DragCurPos	+= _sideMoveRB * moveValue;
				}
			}
		}

		if (!_worldMove &&
			_InternalPos.x < _borderL)
		{
			if (_worldMoveTouchDir.sqrMagnitude > 1)
			{
				_angleL							= Vector3.Angle(_worldMoveTouchDir, _sideMoveL);
			}
			if (_angleL							< 134)
			{
				_worldMove						= true;
				_CamMoveZoom._DragCurPos		+= _sideMoveL * moveValue;
			}
		}
		if (!_worldMove &&
			_InternalPos.x > _borderR)
		{
			if (_worldMoveTouchDir.sqrMagnitude > 1)
			{
				_angleR							= Vector3.Angle(_worldMoveTouchDir, _sideMoveR);
			}
			if (_angleR							< 134)
			{
				_worldMove						= true;
				_CamMoveZoom._DragCurPos		+= _sideMoveR * moveValue;
			}
		}
		if (!_worldMove &&
			_InternalPos.y < _borderT)
		{
			if (_worldMoveTouchDir.sqrMagnitude > 1)
			{
				_angleT							= Vector3.Angle(_worldMoveTouchDir, _sideMoveT);
			}
			if (_angleT							< 134)
			{
				_worldMove						= true;
				_CamMoveZoom._DragCurPos		+= _sideMoveT * moveValue;
			}
		}
		if (!_worldMove &&
			_InternalPos.y > _borderB)
		{
			if (_worldMoveTouchDir.sqrMagnitude > 1)
			{
				_angleB							= Vector3.Angle(_worldMoveTouchDir, _sideMoveB);
			}
			if (_angleB							< 134)
			{
				_worldMove						= true;
				_CamMoveZoom._DragCurPos		+= _sideMoveB * moveValue;
			}
		}
	}

	Vector2[] _pickCorrPos					= null;

	/// <summary>
	/// Cached viewport right edge; a change triggers a recompute of the edge zones.
	/// </summary>
	float _camXMax							= 0;
	/// <summary>
	/// Limits automatic centering on the current zone to the first two frames; Reset sets it back
	/// to 0.
	/// </summary>
	int _setCenterCount						= 0;

	/// <summary>
	/// RaycastAll returns hits in no particular order; this comparer sorts them nearest first.
	/// </summary>
	public class sortHitArray : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			RaycastHit dataX = (RaycastHit)x;
			RaycastHit dataY = (RaycastHit)y;

				 if (dataX.distance < dataY.distance)	{	return -1;	}
			else if (dataX.distance > dataY.distance)	{	return 1;	}
			return 0;
		}
	}

	[System.NonSerialized] public SimplePlaneObj _curZoneIcon = null;
	public int _curZoneLevel				= 0;
	bool _initPlant							= false;

	[System.NonSerialized] public SimplePlaneObj[] _objs	= null;
	public SimplePlane _ground				= null;
	public GameObject _renderObj			= null;
	/// <summary>
	/// Set when a teleport lookup lands on the object that is already selected; a tap on it then
	/// recentres the camera.
	/// </summary>
	bool _isSameObj							= false;
	public GameObject[] _prefabMsgIcon		= null;

	/// <summary>
	/// Centres the camera drag target on obj, shifted on x and z by _imgH/200; an _imgH of 200
	/// gives an offset of 1. A selected object also caps zoom at the default ratio minus 0.16 and
	/// shifts sideways. Tablet landscape uses its own offsets and scales the target by 0.85. The
	/// main camera root moves at once only when imm is set.
	/// </summary>
	public void SetObjPos(SimplePlaneObj obj, bool sel, bool imm)
	{
		_CamMoveZoom._DragCurPos		= obj.GetPos();
		float posRatio					= obj._proto._imgH / 200;
		_CamMoveZoom._DragCurPos.x		+= posRatio;
		_CamMoveZoom._DragCurPos.z		+= posRatio;
		if (sel)
		{
			if (_CamMoveZoom._CameraDistRatio > _CamMoveZoom._zoomDefRatio - 0.16F)
			{
				_CamMoveZoom._CameraDistRatio	= _CamMoveZoom._zoomDefRatio - 0.16F;
			}

			if (!UIElement._isPortrait &&
				UIElement._screenRatio >= _tabletUIRatio)
			{
				Vector3 tempDir					= new Vector3((_CamMoveZoom._CameraDistRatio + 0.22F) * 12.5F, 0,
															  (_CamMoveZoom._CameraDistRatio + 0.22F) * (posRatio * 7));
				_CamMoveZoom._DragCurPos		+= _camRotY * tempDir;
				_CamMoveZoom._DragCurPos		*= 0.85f;
			}
			else
			{
				Vector3 tempDir					= new Vector3((_CamMoveZoom._CameraDistRatio + 0.22F) * 13.8F, 0,
															  (_CamMoveZoom._CameraDistRatio + 0.22F) * (posRatio * -2.5F));
				_CamMoveZoom._DragCurPos		+= _camRotY * tempDir;
			}
		}
		else
		{
			if (!UIElement._isPortrait &&
				UIElement._screenRatio >= _tabletUIRatio)
			{
				Vector3 tempDir					= new Vector3(0, 0, (_CamMoveZoom._CameraDistRatio + 0.22F) * (posRatio * 4));
				_CamMoveZoom._DragCurPos		+= _camRotY * tempDir;
				_CamMoveZoom._DragCurPos		*= 0.85f;
			}
			else
			{
				Vector3 tempDir					= new Vector3(0, 0, (_CamMoveZoom._CameraDistRatio + 0.22F) * (posRatio * -2.5F));
				_CamMoveZoom._DragCurPos		+= _camRotY * tempDir;
			}
		}
		uim._this._EditCameraRoot.transform.position		= _CamMoveZoom._DragCurPos;
		if (imm)
		{
			uim._this._CameraRoot.transform.position		= _CamMoveZoom._DragCurPos;
		}
	}

	void ScenePlant_Update()
	{
		// While dragging a new object from the list, touch 0 keeps the press alive and feeds the
		// pointer position. When all touches end, the drop is committed and the edit button is
		// deferred.
		if (_dragObj)
		{
			if (gu._touchCount > 0)
			{
				_IsPress						= true;
				int tapCount					= 0;
				int wb							= -1;
				gu.GetTouch(0, ref _InternalPos, ref wb, ref tapCount);
			}
			else
			{
				_dragObj						= false;
				if (_editObj)
				{
					_editMode_Create			= true;
					_editObj._deferredCreateEditBtn	= true;
					_editObj.SetPos2();
				}
			}
		}

		_clicked								= false;
		_CamMoveZoom._ignAlignCenter			= false;

		// ------------------------------------------------------------------
		// ui에 맞는 화면으로 해상도 변경

		if (!UIElement.IsScreenChange() &&
			(Camera.main == null || _camXMax == Camera.main.rect.xMax))
		{
		}
		else
		{
			// Example: a 1000×600 screen with xMax 1 gives corners at 100/900 and 60/540. The
			// borders are 75/925, and because the top border reuses the width-based value, 75/525
			// vertically.
			_camXMax							= Camera.main.rect.xMax;
			float wx							= UIElement._screenW * _camXMax;

			_cornerL							= wx * _conerRatio;
			_cornerT							= UIElement._screenH * _conerRatio;
			_cornerR							= wx - _cornerL;
			_cornerB							= UIElement._screenH - _cornerT;

			_borderL							= wx * _borderRatio;
			_borderT							= _borderL;
			_borderR							= wx - _borderL;
			_borderB							= UIElement._screenH - _borderT;
		}

		// In map view, the current zone is centred for two frames when its level is at most 1.
		if (_mapViewMode && _curZoneIcon != null && _curZoneLevel <= 1 && _setCenterCount < 2)
		{
			_setCenterCount						++;

			SetObjPos(_curZoneIcon, false, true);
		}

		// ------------------------------------------------------------------
		if (_PressSt &&
			(_selGameObject == null ||
			 (_selObj != null && _selObj._cropBtn == null) ||
			 _selChar != null))
		{
			// A new press starts here when nothing is selected, when the selected object has no
			// crop button, or when a character is selected.
			if (_slideListMain	 != null)		{ _slideListMain._showItem		= false; }
			if (_slideListFriend != null)      	{ _slideListFriend._showItem	= false; }

			// 에디트 모드일 경우만 아무곳이나 누르면 기본설치오브젝트가 사라진다
			// 일반 모드에서 아무곳이나 누르면 기본 설치 오브젝트는 남는다
			if (_editMode)
			{
				_selGameObject		= null;
				_selObj				= null;
				_selChar			= null;
			}
			_pressSel					= false;
			_stWorldMove				= false;
			_prevWorldMoveTouchPos		= _InternalPos;

			// Picking runs only for a single touch that is not on a screen button.
			if (_pressScrBtn == false && gu.NumTouchCount() == 1)
			{
				// 터치한 위치에서 Ray 확산 첵 (직접 히트 > 주변 히트 > 히트한 가장 가까운 물체)
				float spreadValue					= _spreadValue * _CamMoveZoom._CameraDistRatio;
				// Example: distance ratio 0.5 gives 8 px, which is then scaled by UI scale; ratio
				// 0.25 gives 4 px, below 5, so only the centre ray is cast.
				if (spreadValue < 5)
				{
					spreadValue						= 0;
				}
				else
				{
					spreadValue						*= UIElement._UIscale;
				}

				bool picked							= false;
				// Index 0 is the pointer itself and 1-8 the offsets. The loop stops at the first
				// pick, or after the centre ray when spread is 0.
				for (int i = 0, j = _pickCorrPos.Length + 1 ; i < j ; i ++)
				{
					BtnBase._Ray			= Camera.main.ScreenPointToRay(i == 0 ? _InternalPos : _InternalPos + (_pickCorrPos[i-1] * spreadValue));
					// Only layers 10 and 11 are hit. A layer-10 hit is a character found on the
					// collider's parent.
					RaycastHit[] hitObjs	= Physics.RaycastAll(BtnBase._Ray, Mathf.Infinity, (1 << 10) + (1 << 11));
					if (hitObjs.Length > 1)
					{
						Array.Sort(hitObjs, new sortHitArray());
					}
					foreach (RaycastHit hit in hitObjs)
					{
						if (hit.collider.gameObject == null) { continue; }
						if (hit.collider.gameObject.layer == 10)
						{
							charObj charZ			= hit.collider.transform.parent.GetComponent<charObj>();
							if (charZ)
							{
								_pressSel			= true;
								_selGameObject		= charZ.gameObject;
								_selChar			= charZ;
								_selObj				= null;
							}
							// A character-layer hit ends the search even when the parent has no
							// charObj.
							picked					= true;
							break;
						}

						SimplePlaneObj simpleZ		= hit.collider.gameObject.GetComponent<SimplePlaneObj>();
						if (simpleZ == null || simpleZ._hide != 0) { continue; }

						if (!_mapSelectMode)
						{
							Texture2D tex			= simpleZ.GetCurImg()._texture;
							Color color				= tex.GetPixelBilinear(hit.textureCoord.x, hit.textureCoord.y);
							// Texels with alpha below one 8-bit step are skipped, so taps pass
							// through transparent image areas to objects behind. This check is not
							// applied in map-select mode.
							if (color.a < 0.003921569F)
							{
								continue;
							}
						}

						// Hits on sub-parts select their root object; roots without a field are
						// ignored.
						SimplePlaneObj rootObj		= (simpleZ._rootObj) ? simpleZ._rootObj : simpleZ;
						if (rootObj._field == null) { continue; }

						// While adding or colliding, only the object being edited can be picked.
						if ((_addMode || _collision) && _editObj != null && _editObj != rootObj) { continue; }

						if (_editMode)
						{
							// 에디트 모드에서는 어떤 것이든 선택
							_pressSel			= true;
							_selGameObject		= rootObj.gameObject;
							_selObj				= rootObj;
							_selChar			= null;

							_editObj			= rootObj;
							_editObj.DestoryEditBtn();
						}
						else
						{
							// 에디트 모드가 아닐 때는 무조건 "수확", "성장", 나무(나물)만 가능
							if (rootObj._proto._type != objTypeSNG.decorate)
							{
								// 수확물, 이벤트 존 아이콘 클릭시 검사 무시, 이벤트 존 라인 클릭시 해당 맵으로 텔레포트
								if (scene_lobby._this._zoneSelWin == null ||
									!scene_lobby._this._zoneSelWin.IsInside(HitType.HitType_YInv, _InternalPos.x, _InternalPos.y))
								{
									// 해당맵으로 텔레포트
									if (!netPeer._soloPlay && rootObj._entry <= -100)
									{
										protoZone zoneProto	= gProto._this.GetProtoZone(rootObj._proto._zoneID);
										if (zoneProto._zoneType == zoneType.dungeon)
										{
											// Entries at or below -100 hold a negated zone ID. The
											// matching object is searched in the lobby's first
											// game map, then its second, and becomes the
											// selection.
											int mapIndex	= (int)(-rootObj._entry);
											rootObj			= null;
											if (rootObj == null && scene_lobby._this._gameMap._objs != null)
											{
												foreach (SimplePlaneObj obj in scene_lobby._this._gameMap._objs)
												{
													if (obj._proto._zoneID == mapIndex)
													{
														rootObj	= obj;
														break;
													}
												}
											}
											if (rootObj == null && scene_lobby._this._gameMap2._objs != null)
											{
												foreach (SimplePlaneObj obj in scene_lobby._this._gameMap2._objs)
												{
													if (obj._proto._zoneID == mapIndex)
													{
														rootObj	= obj;
														break;
													}
												}
											}
										}
										if (_selObj == rootObj)
										{
											_isSameObj	= true;
										}
									}

									_pressSel			= true;
									_selGameObject		= rootObj.gameObject;
									_selObj				= rootObj;
									_selChar			= null;
								}
							}
						}
						// Decorations and taps inside the open zone window count as picked without
						// changing the selection.
						picked						= true;
						break;
					}
					if (picked || spreadValue <= 0)
					{
						break;
					}
				}

				// 에디트 모드일 경우만 아무곳이나 누르면 기본설치오브젝트가 사라진다
				// 일반 모드에서 아무곳이나 누르면 기본 설치 오브젝트는 남는다
				if (_editMode && !_editMode_Create && _selGameObject == null)
				{
					_editMode_Create	= false;
					_addMode			= false;
					_editObj			= null;
				}

				// BtnBase._Ray is the last ray cast in the pick loop. Its ground hit on layer 12
				// anchors the drag, and an undo step of type 1 is recorded before any move.
				if (_editObj)
				{
					if (Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, Mathf.Infinity, (1 << 12)))
					{
						_editObjMoveSt			= false;
						_editObjPosSt			= _editObj.GetPos();
						_pickPosSt				= BtnBase._RayHit.point;
					}

					_collision					= IsCollision(_editObj);

					_undo.Edit_AddUndo(_editObj, 1);
				}
			}
		}
		else if (_IsPress)
		{
			// Outside edit mode, a press that changed selection reverts to the previous one once
			// it becomes a zoom or moves more than 80 px.
			if (!_editMode && _selGameObject != _prevSelGameObject)
			{
				if (_btnZoomBG._IsPress ||
					Vector2.Distance(_InternalPos, _TouchStPos) > 80)
				{
					_selGameObject			= _prevSelGameObject;
					_selObj					= _prevSelObj;
					_selChar				= _prevSelChar;
				}
			}

			if (_selGameObject && _editMode)
			{
				if (_editMode)
				{
					MoveWorld();
				}

				// A zoom press or mouse wheel restarts the press at the pointer. Setting _PressSt
				// also keeps LateUpdate from dragging the object this frame.
				if (_btnZoomBG._PressSt ||
					(!gu._IsTouchDevice && Input.GetAxis	("mouse_wheel") != 0F))
				{
					_PressSt				= true;
					_TouchPos				= _TouchStPos = _InternalPos;
				}

				if (_btnZoomBG._IsInternalPress)
				{
					_CamMoveZoom._ignAlignCenter	= true;
				}
				else if (_editMode)
				{
					// Outside a zoom, _TouchPos is pinned to the press start while an object is
					// held in edit mode.
					_TouchPos				= _TouchStPos;
				}
			}
			else
			{
			}
		}
		else if (_PressEd)
		{
			// Releases are ignored while there is no UI manager or the shop or help window is
			// open.
			if (UIManagerGame._this == null ||
				UIManagerGame._this._winShop != null ||
				UIManagerGame._this._winGameHelp != null)
			{
			}
			else if (!_editMode)
			{
				// A release within 80 px of the start counts as a tap. It clears the selection if
				// the press picked nothing, then stores the result as the previous selection.
				if (Vector2.Distance(_InternalPos, _TouchStPos) < 80)
				{
					_clicked				= true;
					if (!_pressSel)
					{
						_selGameObject		= null;
						_selObj				= null;
						_selChar			= null;
					}

					_prevSelGameObject	= _selGameObject;
					_prevSelObj			= _selObj;
					_prevSelChar		= _selChar;

					if (_selChar)
					{
						_CamMoveZoom.ClrRangeIgnTime();
						if (_selChar._statBtn == null)
						{
							_selChar._deferredCreateStatBtn	= true;
						}
					}
					else if (_selObj)
					{
						_CamMoveZoom.ClrRangeIgnTime();
						// Only zone-icon objects without a stat button get a deferred zone-select
						// window.
						if (_selObj._proto._type == objTypeSNG.zoneIcon &&
							_selObj._statBtn == null)
						{
							_selObj._deferredCreateZoneSelWin	= true;
						}

						if (_isSameObj)
						{
							_plant.SetObjPos(_selObj, true, false);
						}
					}
				}
			}
			else if (_editObj)
			{
				// In edit mode, a release shows the edited object's edit button on a later frame.
				_editObj._deferredCreateEditBtn	= true;
			}
			// Cleared on every release, whatever branch ran.
			_isSameObj					= false;
		}

		// ------------------------------------------------------------------
		_field.Update();

		// ------------------------------------------------------------------
		if (_prevShow != IsShow())
		{
			// The render object's active state follows IsShow, changed only when it differs from
			// the last frame.
			_prevShow				= IsShow();
			if (_renderObj != null)
			{
				_renderObj.gameObject.SetActive(_prevShow);
			}
		}
	}

	bool _prevShow							= true;
	
	/// <summary>
	/// Runs after SceneControl's late update. While an object is held in edit mode, it projects the
	/// pointer onto ground layer 12 and moves the object. On release it commits the position,
	/// completes the undo step and rebuilds path finding.
	/// </summary>
	void LateUpdate()
	{
		LateUpdate_SceneControl();

		if (_editMode && _selGameObject)
		{
			if (!_PressSt && _IsPress ||
				_PressEd)
			{
				BtnBase._Ray		= Camera.main.ScreenPointToRay(_InternalPos);
				if (Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, Mathf.Infinity, (1 << 12)))
				{
					if (!_PressEd)
					{
						bool stWorldMove		= false;
						if (_CamMoveZoom._ignAlignCenter)
						{
						}
						else if (_worldMove)
						{
							// During edge scrolling the object follows the pointer unsnapped
							// through SetPos1, and the drag direction is refreshed for MoveWorld.
							_editObj.SetPos1(_editObjPosSt + BtnBase._RayHit.point - _pickPosSt);
							// Screen x maps to world x and screen y to world z before the camera
							// rotation is applied.
							_worldMoveTouchDir.x		= _InternalPos.x - _prevWorldMoveTouchPos.x;
							_worldMoveTouchDir.z		= _InternalPos.y - _prevWorldMoveTouchPos.y;
							_worldMoveTouchDir			= _camRotY * _worldMoveTouchDir;
							_prevWorldMoveTouchPos		= _InternalPos;

							_collision					= IsCollision(_editObj);
						}

						if (_editObj != null)
						{
							if (_dragObj ||
								stWorldMove ||
								_prevWorldMoveTouchPos.x != _InternalPos.x ||
								_prevWorldMoveTouchPos.y != _InternalPos.y)
							{
								Vector3 collisionPos			= _editObj.GetPos();
								// Snapped movement starts once the pointer is more than 15 px from
								// the press start (squared 225) and then continues for the rest of
								// the press.
								if (_editObjMoveSt ||
									(_InternalPos - _TouchStPos).sqrMagnitude > 15 * 15)
								{
									stWorldMove					= true;
									_editObjMoveSt				= true;

									_editObj.SetPosSnap(_editObjPosSt + BtnBase._RayHit.point - _pickPosSt);
								}

								// A drag from the open shop also applies the unsnapped position on
								// top of the snapped one.
								if (_dragObj && UIManagerGame._this._winShop != null)
								{
									stWorldMove					= true;
									_editObj.SetPos1(_editObjPosSt + BtnBase._RayHit.point - _pickPosSt);
								}

								if (stWorldMove)
								{
									_collision				= IsCollision(_editObj);
								}

								// Edge scrolling is enabled only once the object's position has
								// actually changed.
								if (stWorldMove &&
									_editObj.GetPos() - collisionPos != gu._v3zero)
								{
									_stWorldMove			= true;
									_worldMoveTouchDir.x	= _InternalPos.x - _prevWorldMoveTouchPos.x;
									_worldMoveTouchDir.z	= _InternalPos.y - _prevWorldMoveTouchPos.y;
									_worldMoveTouchDir		= _camRotY * _worldMoveTouchDir;
									_prevWorldMoveTouchPos	= _InternalPos;
								}
							}
						}
					}
					else
					{
						if (_editObj != null)
						{
							_editObj.SetPos2();
							_undo.Edit_SetUndo(_editObj);
						}

						_map.UpdatePathFind();
					}
				}
			}
		}

		// Icons are pushed to queue 5000 every frame, above the 4000-4002 queues set in Awake.
		foreach (GameObject obj in _msgIcon)
		{
			foreach (Material mat in obj.renderer.materials)
			{
				mat.renderQueue		= 5000;
			}
		}
	}

	//--------------------------------------
	// Button Event

	public bool AddObj(protoObjSNG proto, Vector3 pos, bool setCam)
	{
		// Snaps pos and adds the field object, then selects it as the edited object in add and
		// edit mode. It optionally centres the camera target, checks collision and records an undo
		// step of type 0. Finally it swaps the main and friend lists for the edit list, which must
		// be assigned. Always returns true.
		pos									= SetSnap(pos);
		fieldObj fieldObj					= _field.AddFieldObj(proto._protoID, pos);

		_addMode							= true;
		_selGameObject						= fieldObj._obj.gameObject;
		_selObj								= fieldObj._obj;
		_editObj							= _selObj;
		_selChar							= null;
		_editObj.SetPos2();

		if (setCam)
		{
			_CamMoveZoom._DragCurPos			= _editObj.GetPos();
			float posRatio						= _editObj._proto._imgH / 200;
			_CamMoveZoom._DragCurPos.x			+= posRatio;
			_CamMoveZoom._DragCurPos.z			+= posRatio;
		}

		_collision							= IsCollision(_editObj);

		_editMode_Create					= true;
		_editObj._deferredCreateEditBtn		= true;

		_undo.Edit_AddUndo(_editObj, 0, true);

		_editMode							= true;

		if (_slideListMain != null)			{ _slideListMain.Show(false, false); }
		if (_slideListFriend != null)      	{ _slideListFriend.Show(false, false); }
		_slideListEdit.Show(true, true);
		return true;
	}

	/// <summary>
	/// Returns false and shows the not-enough window when the prototype cannot be bought. Otherwise
	/// it casts a ray from the horizontal centre of the camera viewport at screen centre y onto
	/// ground layer 12. It places the object _h units back along the camera-rotated -z from the
	/// hit, and returns false if the ground is missed.
	/// </summary>
	public bool AddObj_Click(int protoID)
	{
		protoObjSNG prevProto				= gProtoSNG._this.GetProtoObj(protoID);

		if (!stat.IsCanBuy(prevProto._buyGold, prevProto._buyStar))
		{
			UIManagerGame._this.CreateWin_NotEnough();
			return false;
		}

		BtnBase._Ray	= Camera.main.ScreenPointToRay(new Vector3(UIElement._screenW * Camera.main.rect.width / 2, UIElement._screenCY, 0));
		if (Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, Mathf.Infinity, (1 << 12)))
		{
			Vector3 pos					= BtnBase._RayHit.point + _camRotY * new Vector3(0, 0, -prevProto._h);

			return AddObj(prevProto, pos, true);
		}
		return false;
	}

	/// <summary>
	/// Same purchase check as AddObj_Click. The object is created at the pointer's ground hit
	/// without snapping and drag state is started. ScenePlant_Update finishes the drop when touches
	/// end, and LateUpdate snaps it while moving.
	/// </summary>
	public bool AddObj_Drag(int protoID)
	{
		protoObjSNG prevProto				= gProtoSNG._this.GetProtoObj(protoID);

		if (!stat.IsCanBuy(prevProto._buyGold, prevProto._buyStar))
		{
			UIManagerGame._this.CreateWin_NotEnough();
			return false;
		}

		BtnBase._Ray						= Camera.main.ScreenPointToRay(_InternalPos);
		if (Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, Mathf.Infinity, (1 << 12)))
		{
			fieldObj fieldObj					= _field.AddFieldObj(protoID, BtnBase._RayHit.point);

			_addMode							= true;
			_selGameObject						= fieldObj._obj.gameObject;
			_selObj								= fieldObj._obj;
			_editObj							= _selObj;
			_selChar							= null;

			_dragObj							= true;
			_collision							= false;
			_stWorldMove						= false;
			_prevWorldMoveTouchPos				= _InternalPos;
			_editObjPosSt						= _editObj.GetPos();
			_pickPosSt							= BtnBase._RayHit.point;

			_collision							= IsCollision(_editObj);

			_undo.Edit_AddUndo(_editObj, 0, true);

			_editMode							= true;

			if (_slideListMain != null)			{ _slideListMain.Show(false, false); }
			if (_slideListFriend != null)      	{ _slideListFriend.Show(false, false); }
			_slideListEdit.Show(true, true);
			return true;
		}
		return false;
	}

	void OnGUI()
	{
		// Both flags are cleared after each GUI pass, so whatever sets them must do so again
		// before they are read.
		GUIDrawSceneBase();

		_topMostBtn							= null;
		_pressScrBtn						= false;
	}
}
