/*
 * Runs a game scene on top of SceneControl. It keeps one static instance (_game) and a static,
 * deduplicated character list that the targeting, counting and trigger helpers scan in a straight
 * line. Awake_SceneGame picks or loads the zone manager and stage info and copies the stage
 * settings. Start then runs Init_SceneGame, which sets gravity, menus, group-navigation icons, the
 * start slot and the network load handshake, and registers SceneGame_Update as the per-frame
 * update. SceneGame_Update counts down the finish-blow, camera-effect and zone-message timers and
 * clears the icon-group statics, which LateUpdate refills through CalcIconGroup before it handles
 * waypoint waits and double-click moves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SceneGame : SceneControl {
	/// <summary>
	/// Distance from the camera root at which an off-screen group icon is placed. SceneGame_Update
	/// also uses it as the camera-speed lerp target, and subtracts 4 from it for a time-scale
	/// argument.
	/// </summary>
	public const float		_iconGroupDist		= 10.0f;
	/// <summary>
	/// Squared form (10 * 10 = 100), so it can be compared with _camSqrtMagnitude without taking a
	/// square root.
	/// </summary>
	public const float		_iconGroupDistSqrt	= _iconGroupDist * _iconGroupDist;
	public const float		_iconHideDistSqrt	= 8.5f * 8.5f;
	/// <summary>
	/// Set in Awake_SceneGame. Destroy_SceneGame and CloseWinImm clear it only while it still
	/// points to the same instance, so an old scene being torn down cannot null a newer scene's
	/// reference.
	/// </summary>
	public static SceneGame	_game				= null;

	public static string	_setOpenURL			= null;
	
	/// <summary>
	/// State for the two hidden-icon groups: a count, a float and a representative character per
	/// group. ClearIconGroup resets it each frame, and CalcIconGroup may merge group 2 into group
	/// 1.
	/// </summary>
	public static float _findHideIcon1	= 0.0f;
	public static float _findHideIcon2	= 0.0f;

	public static int		_hideIconCnt1	= 0;
	public static int		_hideIconCnt2	= 0;		
	public static charBase	_hideIconGroup1 = null;
	public static charBase	_hideIconGroup2 = null;

	/// <summary>
	/// Opens the stored URL only when it is non-null and non-empty. The field is not reset
	/// afterwards, so every call opens it again.
	/// </summary>
	public static void OpenURL() {
		if (_setOpenURL != null && _setOpenURL.Length > 0) {
			Application.OpenURL(_setOpenURL);
		}
	}

	[NonSerialized]
	public float			_gravity			= 12.0f;
	/// <summary>
	/// Guards the one-time follower setup in the first SceneGame_Update call.
	/// </summary>
	private bool			_firstUpdate		= false;
	[NonSerialized]
	public bool 			_enableIconGroup	= true;
	[NonSerialized]public int _selectLastClass = 0;
	[NonSerialized]
	public bool				_navMeshMap		= true;
	[NonSerialized]
	public float			_navMeshChkY	= 5.0f;
	
	//---------------------------------------------------------------------------------
	// Way-Point Indicator
	public GameObject		_prefabWayPoint			= null;
	public GameObject		_prefabFootSupport		= null;
	public GameObject		_prefabDebugSphere		= null;
	
	// 두번 클릭(터치)
	public DClick _DClick = new DClick();
	
	[NonSerialized]
	public appManager		_appManager			= null;
	[NonSerialized]
	public stageInfo		_stageInfo			= null;

    public objCollCapsule   _prefabObjCollCapsule;    
	[NonSerialized]
	public bool				_fallTypeMap		= false;

    //---------------------------------------------------------------------------------
	[NonSerialized]
	public bool				_IsDClickTouch		= false;
	[NonSerialized]
	public Vector3			_DClickTouchPos;
	       /// <summary>
	       /// Scratch vector for the double-click ray. Only x and y are overwritten from _TouchPos,
	       /// so z keeps the value it was initialised with.
	       /// </summary>
	       Vector3			touchPos_			= gu._v3zero;
	[NonSerialized]
	public moveController	_moveControl		= null;

	[NonSerialized]
	public float			_waypointWaitingTime	= 0.0f;
	[NonSerialized]
	public float			_finishBlowTime			= 0.0f;
		   /// <summary>
		   /// Countdown for returning the camera to _finishBlowSaveChar. It starts half a second
		   /// longer than _finishBlowTime.
		   /// </summary>
		   float			_finishBlowFollowerTime	= 0.0f;
	       bool				_finishBlowBlackBGEffect= false;
	       /// <summary>
	       /// The character that was selected before a finish blow moved the camera. It is stored
	       /// only if empty, so nested blows restore the first one, and SceneGame_Update clears it
	       /// once restored.
	       /// </summary>
	       charBase			_finishBlowSaveChar		= null;
	[NonSerialized]
	public charBase			_finishBlowAttObj		= null; // 공격한 쪽이 친쪽, 피하면 null	
	[NonSerialized]
	public charBase			_finishBlowDmgObj		= null; // 피격당한 쪽이 맞은쪽, 안맞으면 null
	
	[NonSerialized]
	public float			_setStartMessageTime	= 2.6f;	// Zone 시작 Message
	[NonSerialized]
	public float			_setStartMessageTime2	= 4.8f;	// Zone 시작 Message/레벨 Message
	[NonSerialized]
	public float			_setClearMessageTime	= 0.0f;	// Zone CLEAR! Message
	[NonSerialized]
	public float			_setFailedMessageTime	= 0.0f;	// Zone FAILED! Message
	[NonSerialized]
	public float			_setNextZoneMessageTime = 0.0f;	// Zone 통과 Message, Zone Clear와 동일하나 NextZone Message Print
	
	// Group-Navigation Icon용 Object
	[NonSerialized]
	public wayNavi			_groupNaviL				= null;
	[NonSerialized]
    public wayNavi			_groupNaviR				= null;
           /// <summary>
           /// Sequence for hiding the uim render camera during loading. 0 waits for a full fade and
           /// turns the camera off (then -1); after the fade drops, -1 becomes -2, then -2 turns it
           /// on and becomes 1. Init sets 1 when there is no loading scene, which skips the
           /// sequence.
           /// </summary>
           int				_smDetourFlag			= 0;

	/// <summary>
	/// One display-sort slot: a player character id and its squared distance from the camera root.
	/// </summary>
	public struct charDisplaySort {
        public int		_id;
		public float	_dist;
	};
	[NonSerialized]
	public charDisplaySort[]	_charDispSort	= new charDisplaySort[4];
	/// <summary>
	/// Static, so all instances share it. Every add re-sorts it by (int)_dmgBar ascending; removal
	/// keeps the existing order.
	/// </summary>
	public static List<charBase> _listChar		= new List<charBase>();

	/// <summary>
	/// Compares the integer casts of _dmgBar, so 2.3 and 2.9 are equal. List.Sort is unstable and
	/// may swap characters whose values are equal.
	/// </summary>
	private static int CharSort(charBase a, charBase b) {
		if ((int)a._dmgBar > (int)b._dmgBar) return  1;
		if ((int)a._dmgBar < (int)b._dmgBar) return -1;
		return 0;
	}

    /// <summary>
    /// Duplicate check is by reference. Each successful add re-sorts the whole list.
    /// </summary>
    public static void AddCharList(charBase obj) {
        foreach (charBase o in _listChar) {
            if (o == obj) {
                return;
            }
        }
        _listChar.Add(obj);
		_listChar.Sort(CharSort);
    }

    /// <summary>
    /// Returns right after Remove, so the foreach never advances over the changed list, which would
    /// throw. Only the first matching reference is removed.
    /// </summary>
    public static void DeleteCharList(charBase obj) {
        foreach (charBase o in _listChar) {
            if (o == obj) {
                _listChar.Remove(o);
                return;
            }
        }
    }

	/// <summary>
	/// Returns the first match in the list's current _dmgBar order, or null when no id matches.
	/// </summary>
	public static charBase GetChar(int id) {
		foreach (charBase o in _listChar) {
			if (o._charID == id) {
				return o;
			}
		}
		return null;
	}

	public static void ChangeEFS() {
    	foreach (charBase o in _listChar) {
    		o.ChangeEFS();
    	}
	}

	/// <summary>
	/// Hands every non-selected character managed by the leaving id over to the game master id.
	/// </summary>
	public static void SetManagedObj(int leaveID) {
		foreach (charBase obj in _listChar) {
			if (!obj.IsSelectObj() && obj.GetManagedID() == leaveID) {
				obj._managedID = netPeer._gameMasterID;
			}
		}
	}
	
	/// <summary>
	/// Sends position and direction for characters that have _netInfo, are appeared, are managed
	/// and are not players; structure types are skipped. An unreliable send also sets
	/// _nowMoveUpdate on the character's mover.
	/// </summary>
	public static void PosDirUpdateManagedObj(int[] dstActors, bool sendReliable = true) {
		foreach(charBase obj in _listChar) {
			if ( obj._proto._objType ==  objType._stru || obj._proto._objType ==  objType._nstru ) continue;
	  		if ( obj._netInfo == null || obj.IsPlayer() || !obj.IsManaged() || !obj._isAppear ) continue;
 
	   		obj._netInfo.SendCharPosDir( dstActors, sendReliable );
    		if(sendReliable == false)	obj._moveRigid._nowMoveUpdate = true;
		}
	}

	/// <summary>
	/// SceneGame_Update calls this every frame while grouping is enabled, before LateUpdate's
	/// CalcIconGroup reads both groups.
	/// </summary>
	public static void ClearIconGroup() {
		_hideIconCnt1	= 0;
		_findHideIcon1	= 0.0f;
		_hideIconGroup1 = null;
		_hideIconCnt2	= 0;
		_findHideIcon2	= 0.0f;
		_hideIconGroup2 = null;
	}
	
	/// <summary>
	/// Does nothing unless both groups have a character. A group whose character is not visible and
	/// is farther than 10 units (squared &gt; 100) has its icon pulled onto a 10-unit sphere around
	/// the camera root. Both icons are then projected to screen space with Y flipped for UI
	/// coordinates. If they lie within _screenCY of each other vertically, group 2 is merged into
	/// group 1.
	/// </summary>
	public static void CalcIconGroup() {
		if (Camera.main == null) return;
		
		if (_hideIconGroup1 == null || _hideIconGroup2 == null) return;
			
		if (!_hideIconGroup1.IsVisible() && _hideIconGroup1._camSqrtMagnitude > _iconGroupDistSqrt) {
			// Example: camera root at the origin and _camDist of (0,0,30) gives an icon position
			// of (0,0,10).
			_hideIconGroup1._posIcon = uim._this._CameraRoot.transform.position + _hideIconGroup1._camDist.normalized * _iconGroupDist;
		}
		// 화면 표시가능?
		gu._tmpV3 = Camera.main.WorldToScreenPoint(_hideIconGroup1._posIcon);
		_hideIconGroup1._sCX = gu._tmpV3.x;
		_hideIconGroup1._sCY = UIElement.YInv(gu._tmpV3.y);
		
		if (!_hideIconGroup2.IsVisible() && _hideIconGroup2._camSqrtMagnitude > _iconGroupDistSqrt) {
			_hideIconGroup2._posIcon = uim._this._CameraRoot.transform.position + _hideIconGroup2._camDist.normalized * _iconGroupDist;
		}
		// 화면 표시가능?
		gu._tmpV3 = Camera.main.WorldToScreenPoint(_hideIconGroup2._posIcon);
		_hideIconGroup2._sCX = gu._tmpV3.x;
		_hideIconGroup2._sCY = UIElement.YInv(gu._tmpV3.y);

		// 상하
		if (Mathf.Abs(_hideIconGroup2._sCY - _hideIconGroup1._sCY) < UIElement._screenCY) {
			_hideIconCnt1 += _hideIconCnt2;		// 숨겨진 캐릭수 통합!
			_hideIconCnt2		= 0;
			_findHideIcon2		= 0.0f;
			_hideIconGroup2		= null;
		}
	}

	//---------------------------------------------------------------------------------

	public static void CreateWayNavi(charBase obj, wayNavi prefabNavi, ref wayNavi iconNavi) {
		// Creates only when the reference is null, so repeated calls keep the existing icon.
		if (iconNavi != null) return;

		iconNavi = (wayNavi)Instantiate(prefabNavi);
		iconNavi.Init(obj);
	}
	
	/// <summary>
	/// Nulls the caller's reference after DestroyImmediate, so a later CreateWayNavi call can make
	/// a new icon.
	/// </summary>
	public static void DestroyWayNavi(ref wayNavi iconNavi) {
		if (iconNavi == null) return;
		
		DestroyImmediate(iconNavi.gameObject);
		iconNavi = null;
	}

	//---------------------------------------------------------------------------------
	// 주변에 있는 타켓을 찾아라.
	public charBase GetEnemy(charBase obj, Vector3 pos, float radius, float withinMeter, bool rand) {
		int cnt = _listChar.Count;
		if (cnt > 0) {
			int tCnt = (rand) ? UnityEngine.Random.Range(0, cnt) : 0;
			// Walks backwards when the network tick count is odd, so random scans do not always
			// favour the entries that follow the start index.
			bool randDir = (rand && (netPeer._sysTickCount & 0x1) != 0) ? true : false;
			
			for (int i = 0; i < cnt; i++) {
				charBase o = (charBase)_listChar[tCnt];
				if (o._isAppear && !o._isDeath && o._stat1._team != PV3Team.Neutral && obj._stat1._team != o._stat1._team) {
					Vector3 posDist = o.transform.position - pos;
					
					float radSum = withinMeter + o._radius + radius;
					if (posDist.sqrMagnitude < radSum * radSum) {
						return o;
					}
				}
				
				if (randDir) { // Reverse
					tCnt--;
					if (tCnt < 0)		tCnt = cnt-1;
				}
				else {
					tCnt++;
					if (tCnt >= cnt)	tCnt = 0;
				}
			}
		}
		
		return null;
	}		
	
	// 주변에 있는 유도 무기 타켓(광역 공격)을 찾아라.
	public charBase GetEnemyGuidedWeapon(charBase obj, Vector3 pos, float meter, bool rand) {
		meter *= meter;
		int cnt = _listChar.Count;
		if (cnt > 0) {
			int tCnt = (rand) ? UnityEngine.Random.Range(0, cnt) : 0;
			
			for (int i = 0; i < cnt; i++) {
				charBase o = (charBase)_listChar[tCnt];
				if (o._isAppear && !o._isDeath && o._stat1._team != PV3Team.Neutral && obj._stat1._team != o._stat1._team && o._structure == null && o._proto._objType != objType._none) {
					Vector3 tPos = o.transform.position - pos;
					float dist   = tPos.sqrMagnitude;
					if (dist < meter) return o;
				}

				tCnt++;
				if (tCnt >= cnt)	tCnt = 0;
			}
		}
		
		return null;
	}		

	/// <summary>
	/// Looks for an enemy in the ring meter1 &lt; d &lt; meter2, comparing squared distances. If
	/// the first pass finds none, meter1 is set to 0 and the scan repeats. Example: meter1 3 and
	/// meter2 10 accept 9 &lt; d² &lt; 100 first, then 0 &lt; d² &lt; 100.
	/// </summary>
	public charBase GetEnemyForSatellite(charBase obj, Vector3 pos, float meter1, float meter2, bool rand) {
		meter1 *= meter1;
		meter2 *= meter2;
		bool tNotDist = false;
		while (true) {
			int cnt = _listChar.Count;
			if (cnt > 0) {
				int tCnt = (rand) ? UnityEngine.Random.Range(0, cnt) : 0;
				bool randDir = (rand && (netPeer._sysTickCount & 0x1) != 0) ? true : false;
						
				for (int i = 0; i < cnt; i++) {
					charBase o = (charBase)_listChar[tCnt];
					if (o._isAppear && !o._isDeath && o._stat1._team != PV3Team.Neutral && obj._stat1._team != o._stat1._team && o._structure == null && o._proto._objType != objType._none) {
						Vector3 tPos = o.transform.position - pos;
						float meter = tPos.sqrMagnitude;
						if (meter > meter1 && meter < meter2) {
							return o;
						}
					}
					
					if (randDir) { // Reverse
						tCnt--;
						if (tCnt < 0)		tCnt = cnt-1;
					}
					else {
						tCnt++;
						if (tCnt >= cnt)	tCnt = 0;
					}
				}
			}
			// Caps the search at two passes, the ring pass and then the filled-disc pass.
			if (tNotDist) break;
			tNotDist = true;
			meter1 = 0.0f;
		}
		
		return null;
	}		

	// 자신과 TeamColor가 다른 놈들
	public charBase FindNearestEnemy(charBase obj, extCharID targetExtID, bool findDoor = false) {
		float dist = float.MaxValue;
		charBase comp = null;
		int cnt = _listChar.Count;
		for (int i = 0; i < cnt; i++) {
			charBase o = (charBase)_listChar[i];
			if (o._isAppear && !o._isDeath) {
				if ((o._proto._objType & objType.neutral) == 0 || targetExtID != extCharID.none) {
					if (o._stat1._team != PV3Team.Neutral && obj._stat1._team != o._stat1._team && !o._bulletMode) {
						if (targetExtID == extCharID.none || targetExtID == o._extCharID) {
							// 높이 차이에 가중치를 준다.
							Vector3 tPos = o.transform.position - obj.transform.position;	
							// Tripling y makes height count nine times in squared distance: 2
							// units up adds 36 instead of 4.
							tPos.y = tPos.y * 3.0f;

							float tDist = tPos.sqrMagnitude;
						   
							// NavOrder
							if (o._structure != null) {
								tDist += o._structure._sqrtNavOrderMeter;
							}
							if (dist > tDist) {
								dist = tDist;
								comp = o;
							}
							continue;
						}
					}
				}
			}
			
			// 가까운 문 찾기
			if (findDoor && o._isAppear && !o._isDeath && o._proto._objType == objType._nstru && o._structure != null && !o._structure._sleep && o._structure._showIcon && o.gameObject.activeSelf) {
				Vector3 tPos = o.transform.position - obj.transform.position;	
				tPos.y		 = tPos.y * 3.0f;
				
				// The 100 * 100 penalty means a door with no extra nav order only beats enemies
				// farther than about 100 units, weighted.
				float tDist = tPos.sqrMagnitude + o._structure._sqrtNavOrderMeter + 100 * 100;
				
				if (dist > tDist) {
					dist = tDist;
					comp = o;					
				}
			}
		}
		
		return comp;
	}

	// 자신과 TeamColor가 다른 놈들
	// sqrtWithinMeter, withinAngle : 오브젝트 앞 방향을 기준으로 탐사 (가까우면서 앞에 있는 타켓 우선)
	// withinAngle		: 감지 각도
	// tID				: 타켓 오브젝트
	public charBase FindNearestEnemy(charBase obj, float sqrtWithinMeter, float withinAngle, float withinAngleI, int tID = 0, bool airAtt = false) {
		float dist = float.MaxValue;
		charBase comp = null;
		int cnt = _listChar.Count;
		for (int i = 0; i < cnt; i++) {
			charBase o = (charBase)_listChar[i];
			// A character is excluded only when it is dead and lying and is not tID.
			if (o._isAppear && (o._charID == tID || (!o._isDeath || !o._isDieLie))) {
				if (o._stat1._team != PV3Team.Neutral && obj._stat1._team != o._stat1._team && o._structure == null) {
					// 높이 차이에 가중치를 준다.
					Vector3 posDist = o.transform.position - obj.transform.position;

					// For air attacks, height is not weighted.
					if (!airAtt) {
						posDist.y = posDist.y * 3.0f;
					}
					
					float tDist =  posDist.sqrMagnitude;
					// 지정된 넘은 그나마 가산점을 준다...
					if (o._charID == tID || o._isDeath) tDist = tDist * 0.5f;
					
					if (tDist < sqrtWithinMeter) {
						// The angle is measured from the input direction, or from the current
						// velocity when there is no input. Vector3.Angle gives degrees from 0 to
						// 180.
						float tAngle = Vector3.Angle((obj._inputDir != Vector3.zero) ? obj._inputDir : obj._moveRigid._curVecAngle, posDist);
						if (tAngle <= withinAngle) {
							// When withinAngleI is float.MaxValue, the raw angle in degrees is
							// added without scaling.
							if (withinAngleI != float.MaxValue) {
								tAngle = tAngle * withinAngleI;
								tAngle = tAngle * sqrtWithinMeter;
							}
							
							if (dist > tDist + tAngle) {
								dist = tDist + tAngle;
								comp = o;							
							}
						}
					}
				}
			}
		}
		
		return comp;
	}

	// 자신과 TeamColor가 같은 놈들
	// sqrtWithinMeter, withinAngle : 오브젝트 앞 방향을 기준으로 탐사 (가까우면서 앞에 있는 타켓 우선)
	// withinAngle		: 감지 각도
	// tID				: 타켓 오브젝트
	public charBase FindNearestNPC(charBase obj, float sqrtWithinMeter, float withinAngle, float withinAngleI, int tID = 0) {
		float dist = float.MaxValue;
		charBase comp = null;
		int cnt = _listChar.Count;
		for (int i = 0; i < cnt; i++) {
			charBase o = (charBase)_listChar[i];
			if (o._proto._objType == objType._stru || o._proto._objType == objType._mob) {
				if (o._curTalkMsg != null && o._curTalkMsg._event == charMessageType.talk) {
					if (o._stat1._team != PV3Team.Neutral && obj._stat1._team == o._stat1._team && o._isAppear) {
						if (o._charID == tID || (!o._isDeath || !o._isDieLie)) {
							Vector3 posDist = o.transform.position - obj.transform.position;
							// 높이 차이에 가중치를 준다.
							posDist.y = posDist.y * 3.0f;
							
							float tDist =  posDist.sqrMagnitude;
							// 지정된 넘은 그나마 가산점을 준다...
							if (o._charID == tID || o._isDeath) tDist = tDist * 0.5f;
							
							if (tDist < sqrtWithinMeter) {
								float tAngle = Vector3.Angle((obj._inputDir != Vector3.zero) ? obj._inputDir : obj._moveRigid._curVecAngle, posDist);
								if (tAngle <= withinAngle) {
									if (withinAngleI != float.MaxValue) {
										tAngle = tAngle * withinAngleI;
										tAngle = tAngle * sqrtWithinMeter;
									}
									
									if (dist > tDist + tAngle) {
										dist = tDist + tAngle;
										comp = o;							
									}
								}
							}
						}
					}
				}
			}
		}
		
		return comp;
	}

	//---------------------------------------------------------------------------------

    public void ShowWayPoint(Vector3 pos) {
		// Skips while paused or when no prefab is set, and places the marker 0.1 above the given
		// point.
		if (_prefabWayPoint == null || gu._paused) return;
        pos.y += 0.1f;
       	Instantiate(_prefabWayPoint, pos, gu._qIdentity);
    }
   
    public void InstantiateFootSupport(charBase obj) {
		if(_prefabFootSupport == null) return;

		// Spawns the prefab at the character's position and rotation and stores it on the
		// character.
		obj._footSupport = (GameObject)Instantiate(_prefabFootSupport, obj.transform.position, obj.transform.rotation);
    }

	//---------------------------------------------------------------------------------

	public void SetSelectObj(GameObject obj) {
		if (obj != _selectObj) {			
			if (_selectObj != null) {						
				// Masking with int.MaxValue clears only the sign bit: (int.MinValue | 5) becomes
				// 5.
				_selectChar._managedID = (_selectChar._managedID & int.MaxValue);  
				_selectChar._targetID  = (int)extCharID.none;	// extCharID
				_selectChar._targetObj = null;
				_selectChar._inputDir  = gu._v3zero;
				if (_selectChar._moveRigid != null) {
					_selectChar._moveRigid._nowMoveUpdate = true;
				}
				// _selectLastClass keeps the class of the last character that was deselected or
				// newly selected.
				_selectLastClass = _selectChar._proto._class;
			}
			_selectObj = obj;
			
			if (_selectObj != null) _selectChar = _selectObj.GetComponent<charBase>();
			else					_selectChar = null;
			
			if (_selectChar != null && !_selectChar.IsPlayer() && netPeer._localPlayer != null) {
				_selectChar._managedID = netPeer._localPlayer._id;				
				_selectChar._targetID  = (int)extCharID.none;	// extCharID
				_selectChar._targetObj = null;
				if (_selectChar._moveRigid != null) {
					_selectChar._moveRigid._nowMoveUpdate = true;
				}
				_selectLastClass = _selectChar._proto._class;
			}
		}
	}

	//---------------------------------------------------------------------------------

	public void SetPlayer(charBase obj) {
		// Order matters: the avatar is set first, then satellites from _playerInfo, then the
		// camera follower and selection.
		SetAvater(obj, null);
		if (obj._playerInfo != null) {
			obj.SetSatellite(obj._playerInfo._equipSatellitePID1, obj._playerInfo._equipSatelliteLv1, obj._playerInfo._equipSatellitePID2, obj._playerInfo._equipSatelliteLv2, null, null);
		}

		_followerObj = obj.gameObject;		
		SetSelectObj(_followerObj);
		if (uim._this._dmgEffect != null) uim._this._dmgEffect.OffDanger(obj._stat1);
	}
	
	//---------------------------------------------------------------------------------
	// Finish Blow
	public void FinishBlowEffect(bool follow, bool black = true) {
		// Both characters must be set; otherwise both are cleared and nothing happens. Every call
		// ends with both cleared, so each pair of characters triggers at most once.
		if (_finishBlowAttObj == null || _finishBlowDmgObj == null) {
			_finishBlowAttObj = _finishBlowDmgObj = null;
			return;
		}
		vibrate.Vibrate(300);
		
		// Freezes the time scale. SceneGame_Update restores it with SetTimeScale(1.0f, 1.2f) when
		// _finishBlowTime runs out after 1.8.
		gu.SetTimeScale(0.0f, 12.0f);
		// 인위적으로 TimeSlow..
		_finishBlowTime			= 1.8f;
		// 1.8 + 0.5 = 2.3, so the saved character is followed again half a second after the slow
		// motion ends.
		_finishBlowFollowerTime = _finishBlowTime + 0.5f;
		_finishBlowBlackBGEffect= black;
		_CamMoveZoom._firstUpdate		= false;
		_CamMoveZoom._CameraDistRatio	= 0.1f;		// 제일 가까이...

		_cameraEffectDuration =  1.8f;      
		// Stops the camera-effect expiry from changing the time scale, which the finish-blow timer
		// handles itself.
		_cameraEffectTimeScale = false;
		
		if (follow) {
			// The attacker is preferred. The target is followed only when the attacker is not a
			// player or is already the follower.
			if (_finishBlowAttObj != null && _finishBlowAttObj.IsPlayer() && _finishBlowAttObj.gameObject != _followerObj) {
				if (_finishBlowSaveChar == null) {
					_finishBlowSaveChar = _selectChar;
				}
				SetCameraCharFollow(_finishBlowAttObj);
			}
			else if (_finishBlowDmgObj != null && _finishBlowDmgObj.IsPlayer() && _finishBlowDmgObj.gameObject != _followerObj) {
				if (_finishBlowSaveChar == null) {
					_finishBlowSaveChar = _selectChar;
				}
				SetCameraCharFollow(_finishBlowDmgObj);
			}
		}

		if (_finishBlowBlackBGEffect) {
			_game._stageInfo.SetBlackBGEffect(3.0f);
		}
		
		_finishBlowAttObj = _finishBlowDmgObj = null;
	}
	
	// 카메라와 가깝고 먼 순으로 정렬
	public int GetCharDisplaySortIdx(int id) {
		int len = _charDispSort.Length;
		for (int i = 0; i < len; i++) {
			if (_charDispSort[i]._id == id) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Collects the players, then sorts them in place by exchange, farthest first. Example:
	/// distances 4, 25 and 9 end up as 25, 9, 4.
	/// </summary>
	void CharDisplaySort() {
		int cnt = 0;
		foreach (charBase o in _listChar) {
			if (o.IsPlayer()) {
	            _charDispSort[cnt]._id      = o._charID;
				_charDispSort[cnt]._dist	= (uim._this._CameraRoot.transform.position - o.gameObject.transform.position).sqrMagnitude;
				cnt++;
			}
		}
		
		for (int i = 0; i < cnt; i++) {
            for (int j = i + 1; j < cnt; ++j) {
                if (_charDispSort[i]._dist < _charDispSort[j]._dist) {
                    charDisplaySort temp = _charDispSort[i];
                    _charDispSort[i]	 = _charDispSort[j];
                    _charDispSort[j]	 = temp;
                }
            }
        }
    }

	public void Init_SceneGame() {
		// Runs in Start, after Awake_SceneGame, so _gravity and the other stage values here are
		// already overridden by stage info.
		Init_SceneControl();
		if (scene_loading._this == null) _smDetourFlag = 1;
		_moveControl = GetComponent<moveController>();
		Physics.gravity = new Vector3(0, -_gravity, 0);
		
		// Zone Manager
		if (_appManager != null) {
			// The zone manager is activated if needed, and its Awake and Start are then called
			// directly, in that order.
			if (!_appManager.gameObject.activeInHierarchy) _appManager.gameObject.SetActive(true);
			_appManager.Awake();
			_appManager.Start();
		}
		
		// Menu
		gamemenu_slot.Load();
		gamehelp_slot.Load();

		// WayPoint Indicator
		UIManagerGame._this.CreateGameObject();

		// 쉐도우 적용
		uim._this.SetShadowType(SaveData._optShadow, true);

		CreateWayNavi(null, UIManagerGame._this._prefabGroupIcon, ref _groupNaviL);
		CreateWayNavi(null, UIManagerGame._this._prefabGroupIcon, ref _groupNaviR);

		SetSelectObj(_followerObj);
		
		if (option_win._support3) uim._this.PreLoadCamera_Create();

		//-----------------------------------------------------------------------------
		// 시작위치
		if (!_sngMode && netPeer._localPlayer != null && netPeer._this._actorIdInGame.Length > 1) {
			int cnt = 0;
			for (int i = 0, len = netPeer._this._actorIdInGame.Length; i < len; i++) {
				if (netPeer._this._actorIdInGame[i] == netPeer._localPlayer._id) {
					cnt = i;
					break;
				}
			}
			_appManager.SetPlayerPosDir(_selectChar, cnt+1);	
		}

		//-----------------------------------------------------------------------------
		if (!_sngMode && netPeer.IsEnabled() && netPeer.GetPeer() != null) {
			if (introChar._isRunning) {
				scene_loading.SetEndLoadAdditive();
			} else if (netPeer._soloPlay) {
				if(netPeer._localPlayer != null)
					netPeer._localPlayer.SetMyCharBase(_appManager._myPlayer);
				scene_loading.SetEndLoadAdditive();
			} else {
				netPeer._this.SendGameStageLoadOk();	// 네트워크
			}
		}
		
		if (UIManagerGame._this != null && UIManagerGame._this._winInfo == null && info_win._isShow != 0) {
			UIManagerGame._this.CreateWin_Info();				
		}
	
		// Registered last, so the per-frame update starts only after setup is done.
		SetUpdateFunc(SceneGame_Update);		
	}
	
	public void Destroy_SceneGame() {
		Destroy_SceneControl();
		// Clears the static list and the drop items, then destroys both group icons.
		if (_game == this) _game = null;
		itemBase.Clear();				// Drop Item
		if(_listChar != null)	_listChar.Clear();
		
		// wayNavi		
		DestroyWayNavi(ref _groupNaviL);
		DestroyWayNavi(ref _groupNaviR);
	}
	
	/// <summary>
	/// For the zone manager and the stage info, FindObjectsOfTypeAll also returns assets and hidden
	/// objects, so only objects with hideFlags None count. The first one found is kept and any
	/// others are destroyed. If none exists and the zone record is found, one is loaded through
	/// that zone's level record and instantiated.
	/// </summary>
	public void Awake_SceneGame() {
		Awake_SceneControl();
		_game = this;
		protoZone	tMapRecord = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
		{					
			// Zone Manager.. 메모리 정리가 덜된 Scene Object
			appManager[] dcs = (appManager[]) Resources.FindObjectsOfTypeAll(typeof(appManager));
			if (dcs.Length > 0) {
				for (int i = 0, len = dcs.Length; i < len; ++i) {
					if (dcs[i].hideFlags == HideFlags.None) {
						if (_appManager == null) {
							_appManager = dcs[i];
						}
						else {
							DestroyImmediate(dcs[i].gameObject);
						}
					}
					dcs[i] = null;
				}
			}			
			if (_appManager == null && tMapRecord != null) {
				_appManager = (appManager)Instantiate((appManager)SceneBase.ResourcesLoad(tMapRecord.GetLevel(netPeer._this._curZoneProtoID)._exAppName, resLoadType.appManager));
			} 
		}

		{			
			// Stage Info
			stageInfo[] dcs = (stageInfo[]) Resources.FindObjectsOfTypeAll(typeof(stageInfo));
			if (dcs.Length > 0) {
				for (int i = 0, len = dcs.Length; i < len; ++i) {
					if (dcs[i].hideFlags == HideFlags.None) {
						if (_stageInfo == null) {
							_stageInfo = dcs[i];
						}
						else {
							DestroyImmediate(dcs[i].gameObject);
						}
					}
					dcs[i] = null;
				}
			}
			if (_stageInfo == null && tMapRecord != null) {
				_stageInfo = (stageInfo)Instantiate((stageInfo)SceneBase.ResourcesLoad(tMapRecord.GetLevel(netPeer._this._curZoneProtoID)._zoneName, resLoadType.stageInfo));
			}
		}
		
		// Copies stage settings over the defaults. This must happen before Init_SceneGame applies
		// gravity.
		if (_stageInfo != null) {
			_gravity			= _stageInfo._gravity;
			_CamLimit_01		= _stageInfo._CamLimit_01;
			_CamLimit_02		= _stageInfo._CamLimit_02;
			_debugIgnLimit		= _stageInfo._debugIgnLimit;
			_CamLimitYAxis		= _stageInfo._CamLimitYAxis;
			_heightMode			= _stageInfo._heightMode;
			_mapViewMode		= _stageInfo._mapViewMode;		// Initial MapView Mode
			_moveZoom			= _stageInfo._moveZoom;

			_enableIconGroup	= _stageInfo._enableIconGroup;
			_navMeshMap			= _stageInfo._navMeshMap;
			_navMeshChkY		= _stageInfo._navMeshChkY;
			_fallTypeMap		= _stageInfo._fallTypeMap;
		}
	}
	
	void Awake() {
		Awake_SceneGame();
		if (!_sngMode && !netPeer.IsEnabled()) netPeer._soloGamePlayMode = -1;  // 이거 안하면 무조건 최초로 불러들이는 Scene게임이 Single로 시작됨...
	}
	
	void Start() {
		Init_SceneGame();
	}
	
	void OnDestroy() {
		Destroy_SceneGame();
	}

	//---------------------------------------------------------------------------------

	public void SetCameraCharFollow(charBase fObj) {
		if (_followerObj != null && _followerObj.activeInHierarchy) {
			charBase fobj = _followerObj.GetComponent<charBase>();
			if (fobj && fobj._moveRigid != null) fobj._moveRigid._movementDir = Vector3.zero;
		}
		
		_followerObj = fObj.gameObject;	
		ResetDragPos();
	}

	/// <summary>
	/// Does the same teardown as Destroy_SceneGame for the instance, drop items and list, and also
	/// clears the info window's _Allow. The group icons are left alone.
	/// </summary>
	public override void CloseWinImm() {
		if (_game == this) _game = null;

		itemBase.Clear();				// Drop Item
		
		if(_listChar != null)	_listChar.Clear();
		if (UIManagerGame._this != null && UIManagerGame._this._winInfo != null && UIManagerGame._this._winInfo._Allow != null) {
			UIManagerGame._this._winInfo._Allow = null;
		}
		base.CloseWinImm();
	}

	/// <summary>
	/// Finds the current follower's index, or index 0 when there is no follower, then steps forward
	/// with wrap-around, at most len steps, and selects the first eligible character. Example: with
	/// 4 entries and the follower at 1, it tries 2, 3, 0, 1. If the follower is not in the list,
	/// nothing changes.
	/// </summary>
	public void Debug_NextSelectObj() {
		if (netPeer.IsEnabled() && netPeer._localPlayer == null) return;
		
		int i = 0;
		int j = 0;
		int len = _listChar.Count;
		for (; i < len; i++) {
			if (_followerObj == null || _followerObj == _listChar[i].gameObject) {
				while (j < len) {
					j++;
					i++;
					if (i >= len) i = 0;
					if (!_listChar[i].gameObject.activeInHierarchy)	continue;		// Lobby에서 비활성화 된 것
					if (_listChar[i]._moveRigid == null) continue;

					if (netPeer.IsEnabled()) {
						// Online, another peer's player character is skipped.
						if (_listChar[i].IsPlayer() && netPeer._localPlayer._id != _listChar[i]._charID) continue;
						// A non-player character is also skipped when another peer manages it, its
						// managed id is not NonManagedID and its sign bit is set.
						if (!_listChar[i].IsPlayer() && (netPeer._localPlayer._id != _listChar[i].GetManagedID()) && 
						     _listChar[i]._managedID != PV3Char.NonManagedID && ((_listChar[i]._managedID & int.MinValue) != 0)) continue; // NOT
					}
					if ((_listChar[i]._proto._objType & objType.select) == 0) continue;

					SetCameraCharFollow(_listChar[i]);
					SetSelectObj(_followerObj);
					SetScreenMoveUpdateCount();	// UI 갱신
					return;
				}
			}
		}
	}

	//---------------------------------------------------------------------------------
	// Update
	void SceneGame_Update() {
		// Paused entirely while loading progress is positive.
		if (scene_loading.GetProgress() > 0) return;

		_lookTalkNpc = null;

		if (_smDetourFlag != 1) {
			if (scene_loading._this != null && scene_loading._this._FadeAlpha == 1.0f) {
				if (_smDetourFlag == 0) {
					_smDetourFlag = -1;		// NextFrame에서 Hide
					// uim Render Texture Camera Off
					uim._this.GetCamera().Off();
				}
			}
			else {
				if (_smDetourFlag == -2) {
					_smDetourFlag = 1;		// NextFrame에서 Show
					// uim Render Texture Camera On
					uim._this.GetCamera().On();
				}
				if (_smDetourFlag == -1) {
					_smDetourFlag = -2;		// 2프레임 더 가린다.
				}
			}			
		}
		
		// The fixed step is 1/60 s, or 0.025 s (40 Hz) when the frame rate is below 20.
		gu._curFixedUpdate = 0.0166666675f;
		if (_fps < 20) gu._curFixedUpdate = 0.025f;
		
		if (!_firstUpdate) {
			_firstUpdate = true;
			
			// Runs once: with no follower, the zone manager's player becomes the follower, and the
			// camera is then attached to it.
			if (!_followerObj && _appManager && _appManager._myPlayer) {
				_followerObj = _appManager._myPlayer.gameObject;
			}
			
			if (_followerObj) {
				SetCameraCharFollow(_followerObj.GetComponent<charBase>());
			}
		}
	
		if (_screenMoveUpdateCount > 0) _screenMoveUpdateCount--;
		// _listChar -> _charDispSort 갱신(플레이어 카메라에서 떨어진 거리에 따른 정렬)
		if (netPeer._soloGamePlayMode == 0) CharDisplaySort();

		if (_stageInfo != null)		_stageInfo.update();

		// Finish Blow
		if (_finishBlowTime != 0.0f) {
			_finishBlowTime -= gu._uiDeltaTime2;
			if (_finishBlowTime < 0.0f) {
				_finishBlowTime = 0.0f;
				gu.SetTimeScale(1.0f, 1.2f);
				_CamMoveZoom._CameraDistSpeed = 0.1f;
				_CamMoveZoom._CameraDistRatio = _CamMoveZoom._zoomDefRatio;
				if(_finishBlowBlackBGEffect)	_game._stageInfo.RestoreBlackBGEffect(1f);
			}
		}
		
		// Finish Blow Follower
		if (_finishBlowSaveChar && _finishBlowFollowerTime != 0.0f) {
			_finishBlowFollowerTime -= gu._uiDeltaTime2;
			if (_finishBlowFollowerTime < 0.0f) {
				_finishBlowFollowerTime = 0.0f;
				SetCameraCharFollow(_finishBlowSaveChar);
				_finishBlowSaveChar		= null;
			}
		}

		// Camera Effect
		if (_cameraEffectDuration != 0.0f) {
			_cameraEffectAdvTime	+= gu._uiDeltaTime2;
			_cameraEffectDuration	-= gu._uiDeltaTime2;
			// Mathf.Lerp clamps its factor, so after 0.5 s of elapsed effect time the factor
			// reaches 1 and camera speed equals 10.
			_CamMoveZoom._CameraSpeed = Mathf.Lerp(_CamMoveZoom._CameraSpeed, _iconGroupDist, _cameraEffectAdvTime * 2);
			if (_cameraEffectDuration < 0.0f) {
				// The time scale is restored only if the effect asked for it and no finish blow is
				// still running.
				if (_cameraEffectTimeScale && _finishBlowTime == 0.0f) {
					gu.SetTimeScale(1.0f, _iconGroupDist - 4);
				}
				
				_CamMoveZoom._CameraDistSpeed = 0.1f;
				_CamMoveZoom._CameraDistRatio = _CamMoveZoom._zoomDefRatio;
				_cameraEffectDuration	= 0.0f;
				_cameraEffectAdvTime	= 0.0f;
				_cameraEffectTimeScale	= false;
			}
		}

		// Each message timer runs only while nonzero. Crossing below zero fires its message once
		// and parks the timer at 0. The defaults show the zone name at 2.6 s and the level at 4.8
		// s.
		if (_setStartMessageTime != 0.0f) {
			_setStartMessageTime -= gu._uiDeltaTime2;
			if (_setStartMessageTime < 0.0f) {
				_setStartMessageTime = 0.0f;
				if (_appManager != null && _appManager._protoZone != null) {
					// Zone Intro
					languageData ld = LanguageManager.getData(_appManager._protoZone._name,true);
					UIManagerGame._this.CreateWin_StartMessage(10000, 30170, (ld != null) ? ld._data :  _appManager._protoZone._name);
				}
				else {
					UIManagerGame._this.CreateWin_StartMessage(10000, 30170, "정의되지 않은 존");
				}
			}
		}
		
		if (_setStartMessageTime2 != 0.0f) {
			_setStartMessageTime2 -= gu._uiDeltaTime2;
			if (_setStartMessageTime2 < 0.0f) {
				_setStartMessageTime2 = 0.0f;
				if (!introChar._isRunning) {
					if (_appManager != null) {
						// 데일리미션 10단위로만 표시
						if (_appManager._protoZone != null && _appManager._protoZone._zoneType == zoneType.DS) {
							// Integer division rounds the level toward zero to a multiple of 10:
							// 37 becomes 30 and 5 becomes 0. Only levels of -10 or lower give a
							// negative value and are shown as 1.
							int tCurLevel = _appManager._curZoneLevel / 10 * 10;
							if (tCurLevel < 0) tCurLevel = 1;
							UIManagerGame._this.CreateWin_StartMessage(10000, 30170, LanguageManager.getText("level", true) + " " + tCurLevel);
						}
						else {
							UIManagerGame._this.CreateWin_StartMessage(10000, 30170, LanguageManager.getText("level", true) + " " + _appManager._curZoneLevel);
						}
					}
				}
			}
		}

		if (_setClearMessageTime != 0.0f) {
			_setClearMessageTime -= gu._uiDeltaTime2;
			if (_setClearMessageTime < 0.0f) {
				_setClearMessageTime = 0.0f;
				UIManagerGame._this.CreateWin_ClearMessage(10000, 30170, (introChar._isRunning) ? LanguageManager.getText("tutorialComplete", true) : LanguageManager.getText("missionComplete", true)); 
			}
		}
		
		if (_setFailedMessageTime != 0.0f) {
			_setFailedMessageTime -= gu._uiDeltaTime2;
			if (_setFailedMessageTime < 0.0f) {
				_setFailedMessageTime = 0.0f;
				UIManagerGame._this.CreateWin_ClearMessage(10000, 30170, LanguageManager.getText("missionFailed", true)); 
			}
		}
		
		if (_setNextZoneMessageTime != 0.0f) {
			_setNextZoneMessageTime -= gu._uiDeltaTime2;
			if (_setNextZoneMessageTime < 0.0f) {
				_setNextZoneMessageTime = 0.0f;
				UIManagerGame._this.CreateWin_ClearMessage(10000, 30170, LanguageManager.getText("missionNextZone", true)); 
			}
		}
		
		// Group Icon Clear
		if (_enableIconGroup) ClearIconGroup();	// Update에 있어야 한다. - LateUpdate단계에서 돌면 Show Icon이 깜박거림
	}
	
	//---------------------------------------------------------------------------------
	void LateUpdate() {
		// Skipped while loading, like the update.
		if (scene_loading.GetProgress() > 0) return;

		LateUpdate_SceneControl();			
		
		// Group Navigation!
		if (_enableIconGroup) CalcIconGroup();						// 이 함수는 LateUpdate에 있어야 한다!
		
		// A group with at most one hidden character fades its navigation icon out by setting
		// _showSmooth to -1.
		if (_hideIconCnt1 <= 1 && _groupNaviL._show) {
			_groupNaviL._showSmooth = -1;
		}
		if (_hideIconCnt2 <= 1 && _groupNaviR._show) {
			_groupNaviR._showSmooth = -1;
		}
		
		// Because Step 때문에 Update가 돌 수도 있기 때문에... LateUpdate에서 처리한다.
		// KeyDown을 Update에서 잡아냈기 때문에 Waiting이 어떤 것이냐에 따라서 Click Move가 즉각 반응할수도 있다!
		if (_waypointWaitingTime > 0.0f) {
			if (!_IsDClickTouch && (_BtnStat == BtnStat.BtnStat_P1 || _btnZoomBG._BtnStat == BtnStat.BtnStat_P1)) {
				_waypointWaitingTime = 0.0f;
			} else {
				_waypointWaitingTime -= gu._uiDeltaTime2;
				if (_waypointWaitingTime < 0.0f) {
					_waypointWaitingTime = 0.0f;
					ResetDragPos();
				}
			}
		}
		
		// Reset every frame, so the flag is true only in the frame when a double-click hit
		// something.
		_IsDClickTouch = false;
		// DClick Touch
		if (_DClick.IsDClick(this) && _selectChar != null && _selectChar._isWaiting == false)
        {
			touchPos_.x = _TouchPos.x;	touchPos_.y = _TouchPos.y;
            Ray ray = Camera.main.ScreenPointToRay(touchPos_);
            if (Physics.Raycast(ray, out BtnBase._RayHit, Mathf.Infinity, -1610912273))
            {
                _IsDClickTouch = true;
				_DClickTouchPos = BtnBase._RayHit.point;
                ShowWayPoint(_DClickTouchPos);
                SetIgnFollower();
				float smallMeter = 0.0f;
				if (_selectChar.IsVisible()) {
					// The zoom ratio scales the ignore radius: a ratio of 0.1 gives 5.5 units,
					// squared 30.25. A click closer than that to a visible selected character does
					// not start the wait.
					smallMeter = 5.0f * _CamMoveZoom._CameraDistRatio + 5.0f;	// 어느정도 줌을 했다면 마우스 클릭은 무시한다.
					gu._tmpV3 = _selectChar.transform.position - BtnBase._RayHit.point;
				}
                // gu._tmpV3 is read only when the character is visible, because the check
                // short-circuits when it is not.
                if (!_selectChar.IsVisible() || gu._tmpV3.sqrMagnitude > smallMeter * smallMeter) {
  				    _waypointWaitingTime = 0.5f;
                }
            }
        }
	}
		
	//---------------------------------------------------------------------------------
	// 적 카운트 세기
	public int GetEnemyCount() {
		// Team 1 is excluded as friendly. Only appeared, alive, non-neutral characters without the
		// neutral type flag are counted.
		int ici = 1;
		int cnt = 0;
		foreach (charBase o in _listChar) {
			if (!o._isAppear || o._isDeath || o._stat1._team == PV3Team.Neutral || o._stat1._team == ici) continue;
			if ((o._proto._objType & objType.neutral) != 0) continue;
			cnt++;
		}
		return cnt;
	}
	public int GetAllEnemyCount() {
		// Same filter as GetEnemyCount, except characters that have not appeared yet are also
		// counted.
		int ici = 1;
		int cnt = 0;
		foreach (charBase o in _listChar) {
			if (o._isDeath || o._stat1._team == PV3Team.Neutral || o._stat1._team == ici) continue;
			if ((o._proto._objType & objType.neutral) != 0) continue;
			cnt++;
		}
		return cnt;
	}
	
	/// <summary>
	/// The arguments pick the mode: with both null, every non-player AI not on team 1 dies. With a
	/// group, every AI in that group dies regardless of team; the group takes precedence over ids.
	/// With ids, every active character whose ext id is listed dies.
	/// </summary>
	public void KillAll(appGroup appGroup, extCharID[] id) {
		// All
		if (appGroup == null && id == null) {
			foreach (charBase o in _listChar) {
				if (o.IsPlayer() || (o._proto._objType & objType.ai) == 0 || o._stat1._team == 1) continue;	// 우호적객체 제외
				o.ManagedCharDeath(true, null, gu._v3zero, true);						
			}
		}
		else if (appGroup != null) {
			foreach (charBase o in _listChar) {
				if (o._appGroup != appGroup || (o._proto._objType & objType.ai) == 0) continue;
				o.ManagedCharDeath(true, null, gu._v3zero, true);						
			}
		}
		else if (id != null && id.Length > 0) {
			foreach (charBase o in _listChar) {
				int i = id.Length;
				while (--i >= 0) {
					if (id[i] == o._extCharID && o.gameObject.activeSelf) {
						o.ManagedCharDeath(true, null, gu._v3zero, true);
					}
				}
			}
		}
	}
	public void ChangeAll(appGroup appGroup, extCharID[] id) {
	}
	public bool GameFailed(appGroup appGroup, extCharID[] id) {
		// Returns false while any alive, active character matches one of the ids. Otherwise it
		// reports failure to the zone manager and returns true. An empty id array therefore always
		// fails.
		foreach (charBase o in _listChar) {
			if (o._isDeath) continue;
			int i = id.Length;
			while (--i >= 0) {
				if (id[i] == o._extCharID && o.gameObject.activeSelf) {
					return false;
				}
			}
		}
		
		_appManager.GameFailed(appGroup);
		return true;
	}
	public void TriggerOn(appGroup appGroup, extCharID[] id, bool on) {
		// With ids, each alive, active character whose ext id is listed is triggered. With an
		// empty array, each alive structure whose ext id is none is triggered instead.
		bool useExtObj = (id.Length > 0) ? true : false;
		foreach (charBase o in _listChar) {
			if (o._isDeath) continue;	// 죽거나 관련없으면 쿨
			else if (useExtObj) {
				int i = id.Length;
				while (--i >= 0) {
					if (id[i] == o._extCharID && o.gameObject.activeSelf) {
						o.GameTriggerOn(appGroup, on);
					}
				}
			}
			else if (o._structure != null && (int)o._extCharID == (int)extCharID.none) {	// triggerOn의 기본 값은 extCharID.none
				o.GameTriggerOn(appGroup, on);
			}

		}
	}
	
	void OnGUI() {
		// Draws the scene GUI only while _Show is set.
		if (!_Show) return;

		GUIDrawSceneBase();
	}	
}
