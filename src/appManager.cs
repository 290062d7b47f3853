/*
 * Drives one game zone: it spawns groups of actors over time and runs the end of the game, whether
 * cleared or failed. Start reads numbered TextMesh markers into spawn slots, collects the appGroup
 * children sorted by name and numbered from 1, gives child charBase objects IDs from 10000, and
 * finds or creates the player. Each FixedUpdate calls update, which advances the zone clock,
 * activates the first eligible group and its actors, and on clear or failure counts down the
 * timers that send rebirth, result or end messages. CreateActor and GetActorBundleName both parse
 * one line-based text asset describing actors. Int32.MinValue and Single.MinValue there mean "not
 * set".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class appManager : MonoBehaviour
{
	/// <summary>
	/// Starting value of _continueNumber. Recv_PlayerRebirth decrements it, and SetProtoZoneActors
	/// lowers it to 1 for DS and IW zones.
	/// </summary>
	public const int		_continueMaxNumber = 3;
	/// <summary>
	/// Seconds of UI time after SetPlayerRebirthInfo before update opens the rebirth window.
	/// </summary>
	public const float		_startRebirthUITime = 0.5f;
	/// <summary>
	/// Threshold for _resultUITime after a clear. Past 7.5 the result is sent, a non-master client
	/// waits until 9.5, and from 7.0 onward the rebirth window is closed.
	/// </summary>
	public const float		_startResultUITime = 7.5f;
	/// <summary>
	/// Static, so the setting survives scene changes. SetProtoZoneActors forces it off when the
	/// zone disallows it or for zones 10 and 11.
	/// </summary>
	public static bool		_autoAttackOn = false;
	/// <summary>
	/// Recomputed by SetProtoZoneActors: true when the zone level index is above 0, the zone id is
	/// 11, or the zone type is DS.
	/// </summary>
	public static bool		_ableAutoAttackOn = false;
	/// <summary>
	/// Respawn point shared across instances. PlayerRebirthPosition samples it, and
	/// TutorialPlayerRebirth and Send_PlayerRebirth consume it.
	/// </summary>
	public static Vector3	_playerRebirthPos;
	public static float		_playerRebirthDir;

	/// <summary>
	/// When true, with networking on and _zoneId differing from the server's current zone proto,
	/// Start sets _ForcedMultiMode, which stops _eventPlayerPos from overriding spawn slot 0.
	/// </summary>
	public bool				_inCorrID_multiMode = true;
	/// <summary>
	/// Gates both the text-asset actor creation in Start and the bundle collection in
	/// SetProtoZoneActors.
	/// </summary>
	public bool				_loadAppInfo = false;
	[NonSerialized]
	public appGroup[]		_appGroup = null;
	/// <summary>
	/// When true, no actors are created from the text asset and update skips the group loop
	/// entirely.
	/// </summary>
	public bool				_disable = false;
	/// <summary>
	/// Key passed to gProto.GetProtoZone. The specific values 10 and 11 also change the auto-attack
	/// rules.
	/// </summary>
	public int				_zoneId = 0;
	/// <summary>
	/// In solo play, outside forced multi mode, this transform replaces marker 0 as the player's
	/// spawn slot.
	/// </summary>
	public Transform		_eventPlayerPos = null;
	[NonSerialized]
	public bool				_ForcedMultiMode = false;

	[NonSerialized]
	public protoZone		_protoZone = null;
	[NonSerialized]
	public int				_curZoneLevel = 0;
	[NonSerialized]
	public int				_curZoneLevelIdx = 0;

	[NonSerialized]
	public float			_appAdvTime = 0.0f;
	[NonSerialized]
	public int				_tickCount = 0;
	[NonSerialized]
	public charBase			_myPlayer;
	/// <summary>
	/// Indexed by the integer parsed from each marker TextMesh name; stays null when the object has
	/// no markers.
	/// </summary>
	[NonSerialized]
	public Vector4[]		_PosDir = null;	// w가 Dir

	bool					_firstUpdate = false;
	bool					_wasAwaked = false;
	bool					_wasStarted = false;
	/// <summary>
	/// Until this is set, a newly appearing group without an event flag check gets _stTime copied
	/// from its _appTime. It is set by the first group whose _nextAppear is not Immediate.
	/// </summary>
	public bool				_firstApp = false;
	/// <summary>
	/// Group chosen by the last activation. It is exempt from the sleep skip, and its
	/// _endGroupEvent decides the result flow.
	/// </summary>
	appGroup				_curGroup = null;
	/// <summary>
	/// Zone clock at the last tick a group was active. The next group's _appTime is measured from
	/// this value.
	/// </summary>
	float					_groupTime = 0.0f;

	/// <summary>
	/// Holds the parsed proto ID only during the Instantiate call in CreateActor; Int32.MinValue at
	/// all other times.
	/// </summary>
	public static int		_appInterceptProtoID = Int32.MinValue;

	/// <summary>
	/// Cash cost remembered by Send_PlayerRebirth and deducted only when Recv_PlayerRebirth
	/// confirms.
	/// </summary>
	int						_needCash = 0;
	[NonSerialized]
	public int				_continueNumber = _continueMaxNumber;
	/// <summary>
	/// Counts up in UI time once _isEndGame is 1. float.MaxValue marks that the result has already
	/// been dispatched.
	/// </summary>
	[NonSerialized]
	public float			_resultUITime = 0.0f;
	/// <summary>
	/// float.MaxValue means no rebirth window is pending; SetPlayerRebirthInfo starts it at 0.
	/// </summary>
	float					_rebirthUITime = float.MaxValue;
	/// <summary>
	/// Starts at 1.0 so the first PlayerRebirthPosition call samples at once instead of waiting a
	/// second.
	/// </summary>
	float					_rebirthUpdateTick = 1.0f;
	public introChar[]		_tutorialChar = null;
	public GameObject[]		_refObjs = null;
	int						_playerRebirthID;
	/// <summary>
	/// Countdown started at 1.5 on a clear. When it runs out with the player missing or dead, a
	/// rebirth is sent.
	/// </summary>
	float					_endGamePlayerRebirthTime = 0.0f;
	/// <summary>
	/// Failure countdowns set by GameFailed. The first ends the game, the second starts the
	/// fade-out or restores the controls.
	/// </summary>
	float					_failedGameTime1 = 0.0f;
	float					_failedGameTime2 = 0.0f;
	/// <summary>
	/// Makes SetProtoZoneActors run its body once, no matter whether Awake or an outside caller
	/// reaches it first.
	/// </summary>
	bool					_isSetProtoZoneActors = false;

	[NonSerialized]
	public int				_isEndGame = 0;
	[NonSerialized]
	public bool				_setEndGame = false;
	[NonSerialized]
	public bool				_setSleepTrap = false;
	[NonSerialized]
	public bool				_hideIcon = false;
	[NonSerialized]
	public float			_quickResult = 0.0f;
	[NonSerialized]
	public bool				_isCreateActor = false;

	/// <summary>
	/// Text asset cached between GetActorBundleName and CreateActor, so one load serves both.
	/// CreateActor clears it when done.
	/// </summary>
	TextAsset				_readAppInfo;

	
	/// <summary>
	/// Indices at or beyond the number of markers are ignored, leaving the player where it is.
	/// </summary>
	public void SetPlayerPosDir(charBase player, int pos)
	{
		if (pos >= _PosDir.Length) {
			return;
		}
		player.SetPlayerPosDir(_PosDir[pos]);
	}

	/// <summary>
	/// Starts the rebirth window countdown and remembers which character ID a later respawn must
	/// recreate.
	/// </summary>
	public void SetPlayerRebirthInfo(charBase obj)
	{
		_rebirthUITime = 0.0f;
		_playerRebirthID = obj._charID;
	}

	/// <summary>
	/// Recreates the player at the saved rebirth point as class 1 at level 1, with rebirth set,
	/// then destroys the old player object. The new one is rebound to the game, the condition
	/// tracker and the drag state before the intro restarts its first update.
	/// </summary>
	public void TutorialPlayerRebirth(string name)
	{
		// A null result means the class-1 prefab name is empty; the old player is then left
		// untouched.
		charBase p = CharAppear(true, _playerRebirthID, 1, 1, name, _playerRebirthPos, _playerRebirthDir, true, false);
		if (p == null)
			return;

		if (_myPlayer != null) {
			_myPlayer.CharDestroy();
		}
		_myPlayer = p;
		SceneGame._game.SetPlayer(p);
		//싱글이라서 항상 같은 주인공이라고 가정해도 무방하지만(모바일에서는 상관없지만 PC 에디터에서는 주인공이 멀티였다가 싱글이 되면 new cond를 계속 해줌)
		game_control._this._condition.SetChar(p);
		SceneGame._game.ResetDragPos();
		introChar._isRunning.FirstUpdate(true);
	}

	/// <summary>
	/// The else pairs with the solo check, so nothing is sent without a local player. _needCash is
	/// still stored in every case.
	/// </summary>
	public void Send_PlayerRebirth(int curContinue, int needCash)
	{
		if(netPeer._localPlayer != null)
			if (netPeer._soloPlay) {
				netCharInfo.SendCharRebirthSolo(_playerRebirthID, _playerRebirthPos, _playerRebirthDir, curContinue);
			}
			else {
				netCharInfo.SendCharInfo(true, _playerRebirthID, _playerRebirthPos, _playerRebirthDir, curContinue, netPeer._this._actorIdInStage);
			}

		_needCash = needCash;
	}

	/// <summary>
	/// Applies the cost only on the server's answer: one continue and the remembered cash are
	/// consumed, then the locked window is released.
	/// </summary>
	public void Recv_PlayerRebirth()
	{
		_continueNumber--;
		netPeer._this._cash -= _needCash;
		BtnBase.UnLockWin();
	}

	/// <summary>
	/// Throttled to one sample per accumulated second of dTime. For example, with a 0.02 fixed step
	/// it runs on every 50th call. Only a living, grounded, managed player is sampled.
	/// </summary>
	public void PlayerRebirthPosition(charBase obj, float dTime)
	{
		if (SceneGame._game == null)
			return;

		_rebirthUpdateTick += dTime;
		if (_rebirthUpdateTick < 1.0f)
			return;
		_rebirthUpdateTick = 0.0f;

		if (obj._isDeath == false && obj._moveRigid._grounded == true && obj.IsPlayer() == true && obj.IsManaged() == true)
		{
			if (_playerRebirthPos != obj.transform.position)
		{
			// On fall-type maps the point is snapped to the nearest NavMesh edge and moved one
			// unit along that edge's normal, instead of using the raw position.
			if (SceneGame._game._fallTypeMap == false)
			{
				_playerRebirthPos = obj.transform.position;
				_playerRebirthDir = obj.transform.rotation.eulerAngles.y;
			}
			else if (NavMesh.FindClosestEdge(obj.transform.position, out gu._closestEdge, -1))
			{
				_playerRebirthPos = gu._closestEdge.position + gu._closestEdge.normal;
				_playerRebirthDir = obj.transform.rotation.eulerAngles.y;
			}
		}
		}
	}

	/// <summary>
	/// Searches under each reference object in order and returns the first match; this object's own
	/// transform is the last resort. Names are resolved by Transform.Find, so a slash path reaches
	/// deeper children.
	/// </summary>
	public Transform GetReferenceObj(string name)
	{
		Transform objTr = null;
		foreach (GameObject obj in _refObjs) {
			objTr = obj.transform.Find(name);
			if (objTr != null) {
				return objTr;
			}
		}
		objTr = this.transform.Find(name);
		return objTr;
	}

	/// <summary>
	/// Resolves the zone prototype and difficulty level once, then adjusts the continue count and
	/// auto-attack flags. When a load list is given it fills it from the actor text asset. The
	/// return value is true when loadList ends up non-empty, including entries it already held.
	/// </summary>
	public bool SetProtoZoneActors(assetBundleName[] assetBundleName=null, List<assetBundleName> loadList=null)
	{
		if (_isSetProtoZoneActors == true)
			return false;
		_isSetProtoZoneActors = true;

		_protoZone = gProto._this.GetProtoZone(_zoneId);
		bool applyLevelChar = false;
		_curZoneLevel = 1;
		// Level defaults to 1. With a server zone proto it takes that level's base value.
		if (_protoZone != null && netPeer._this._curZoneProtoID != 0) {
			_curZoneLevel = _protoZone.GetLevel(netPeer._this._curZoneProtoID)._baseLevel;
			applyLevelChar = _protoZone.GetLevel(netPeer._this._curZoneProtoID)._applyCharLevel;
		}
		// With char-level scaling, solo play uses the current character's level. Multiplayer keeps
		// the highest player level, but never drops below the base, e.g. base 5 with players at 3
		// and 8 gives 8.
		if (applyLevelChar == true) {
			if (netPeer._soloPlay) {
				if (netPeer._this.GetCurCharData() != null) {
					_curZoneLevel = netPeer._this.GetCurCharData()._level;
				}
			}
			else {
				foreach (netPlayer p in netPeer._this._players.Values) {
					if (_curZoneLevel < p.GetLevel())
						_curZoneLevel = p.GetLevel();
				}
			}
		}

		if (_protoZone != null) {
			if (_protoZone._zoneType == zoneType.DS || _protoZone._zoneType == zoneType.IW ) {
				_continueNumber = 1;
			}

			_curZoneLevelIdx = _protoZone.GetLevelIdx(netPeer._this._curZoneProtoID);

			_ableAutoAttackOn = false;
			if (_curZoneLevelIdx > 0 || _zoneId == 11 || _protoZone._zoneType == zoneType.DS)
				_ableAutoAttackOn = true;

			if (_ableAutoAttackOn == false ||
				_zoneId == 10 || _zoneId == 11) {
				_autoAttackOn = false;
			}
		}

		if (_disable == false && loadList != null) {
			if(_loadAppInfo == true)
				GetActorBundleName(_protoZone._name, assetBundleName, loadList);

			if (loadList.Count > 0)
				return true;
			else
				return false;
		}
		return false;
	}

	/// <summary>
	/// Without gProto it returns before marking itself awake, so the Awake call inside Start
	/// retries later.
	/// </summary>
	public void Awake()
	{
		if (_wasAwaked)
			return;

		if (gProto._this == null)	// Load Level Test용_ 사실 gProto가 없이 맵을 로딩할 일 없음_ gProto 가 없으면 ResourcesLoad가 되지 않음_
			return;

		SetProtoZoneActors();

		_wasAwaked = true;
	}

	/// <summary>
	/// Calls Awake first, so zone data exists before actors, markers and the player are set up.
	/// </summary>
	public void Start()
	{
		Awake();

		if (_wasStarted)
			return;
		_wasStarted = true;

		// _ForcedMultiMode must be decided before the marker block below, which reads it.
		if (_inCorrID_multiMode == true && netPeer.IsEnabled() && _zoneId != netPeer._this._curZoneProtoID) {
			_ForcedMultiMode = true;
		}

		// _protoZone comes from SetProtoZoneActors in Awake; its name selects the actor text
		// asset.
		if (_disable == false) {
			if (_loadAppInfo == true)
				CreateActor(_protoZone._name);
		}

		// Pos
		TextMesh[] objTm = GetComponentsInChildren<TextMesh>(true);
		if (objTm.Length > 0) {
			_PosDir = new Vector4[objTm.Length];
			foreach (TextMesh tm in objTm) {
				int n = Convert.ToInt32(tm.name);
				_PosDir[n].x = tm.transform.position.x;
				_PosDir[n].y = tm.transform.position.y;
				_PosDir[n].z = tm.transform.position.z;
				_PosDir[n].w = tm.transform.rotation.eulerAngles.y;
			}
			// Scene Object Setting에서 Pos용으로 사용된 Object 삭제 및 _appGroup에서 제외
			DestroyImmediate(objTm[0].transform.parent.gameObject);
			if(objTm.Length > 5)
				DestroyImmediate(objTm[5].transform.parent.gameObject);

			if (netPeer._soloPlay == true && _ForcedMultiMode == false && _eventPlayerPos != null) {
				_PosDir[0].x = _eventPlayerPos.position.x;
				_PosDir[0].y = _eventPlayerPos.position.y;
				_PosDir[0].z = _eventPlayerPos.position.z;
				_PosDir[0].w = _eventPlayerPos.rotation.eulerAngles.y;
			}
		}

		// _appGroup
		_appGroup = GetComponentsInChildren<appGroup>(true);
		if (_appGroup.Length > 0) {
			Array.Sort(_appGroup, new sortCallback());
			for (int i=0, iMax=_appGroup.Length; i < iMax; i++) {
				_appGroup[i]._groupID = i + 1;
				_appGroup[i].gameObject.SetActive(false);
			}
		}

		// Sorting by proto, appearance time, x and then z fixes the order in which IDs from 10000
		// are assigned for the same scene layout.
		charBase[] aryCharBase = GetComponentsInChildren<charBase>(true);
		if(aryCharBase.Length > 0){
			Array.Sort(aryCharBase, new charSortCallback());

			// 동일 위치에 동일 프로토에서 중복 태어났을 경우 구분되어 Dictionary에 입력되게_
			int firstCharID = 10000;
			foreach(charBase cb in aryCharBase){
				cb._charID = firstCharID++;
			}
		}

		bool find = false;
		// Class index is the current character's class minus one, or 0 without character data. An
		// empty prefab name ends Start before any player setup.
		int idx = (netPeer._this != null && netPeer._this.GetCurCharData() != null) ? netPeer._this.GetCurCharData()._class - 1 : 0;
		if(SceneControl._control._prefabCharName[idx].Length == 0)
			return;
		GameObject itsPlayerPrefab = (GameObject)SceneBase.ResourcesLoad(SceneControl._control._prefabCharName[idx]);
		// An already active character with the player prefab's proto is reused; otherwise the
		// prefab is instantiated.
		foreach (charBase cBase in SceneGame._listChar) {
			if (cBase._protoID == itsPlayerPrefab.GetComponent<charBase>()._protoID && cBase.gameObject.activeInHierarchy) {
				find = true;
				_myPlayer = cBase;
				break;
			}
		}
		if (find == false) {
			_myPlayer = ((GameObject)Instantiate(itsPlayerPrefab)).GetComponent<charBase>();
		}
		_myPlayer._isAppear = true;
		SetPlayerPosDir(_myPlayer, 0);
		itemData.ResetCoolTime(netPeer._this._listItemData);

		SceneGame._game.SetPlayer(_myPlayer);
		// Activates the tutorial character for the same class index.
		if(_tutorialChar.Length > 0){
			_tutorialChar[idx].gameObject.SetActive(true);
		}
	}

	void UnnecessaryWinClose()
	{
		if (UIManagerGame._this._winGameRebirth != null) {
			UIManagerGame._this._winGameRebirth.CloseWinImm();
		}
		UIManagerGame._this.UnnecessaryWinClose();

		uim._this.ControlBtnHideVolumeDown(false, true);
	}

	void FixedUpdate()
	{
		update(Time.fixedDeltaTime, Time.fixedDeltaTime);
		if (netPeer._this != null)
			netPeer._this.AppMgrFixedUpdate(this);
	}

	/// <summary>
	/// Called from FixedUpdate with the fixed delta for both times, and once with imm set from
	/// RecvRunEndGroupEvent. dTime drives gameplay timers, and dUITime drives the result and
	/// rebirth window timers.
	/// </summary>
	public void update(float dTime, float dUITime, bool imm=false)
	{
		if (scene_loading.GetProgress() > 0)
			return;

		// Networked games outside the intro wait for the game start and the local ready flag. The
		// imm flag lets a forced first update pass this gate.
		if (introChar._isRunning == false && netPeer.IsEnabled() == true) {
			if (netPeer._isGameStart == false || netPeer._localPlayer._readyStage == false) {
				if (imm == false) {
					return;
				}
			}
		}


		// Groups are initialised on the first update that gets past the gates, not in Start.
		if (_firstUpdate == false) {
			_firstUpdate = true;
			for (int i = 0, iMax = _appGroup.Length; i < iMax; i++) {
				_appGroup[i].Init(this);
			}
		}

		int n = _appGroup.Length;
		if (_disable == false && _isEndGame == 0 && n > 0) {
			_tickCount++;
			if (netPeer.IsEnabled()) {
				_appAdvTime = (netPeer._serverTimeMS - netPeer._gameStartTimeMS) * 0.001f;
			}
			else {
				_appAdvTime += Time.fixedDeltaTime;
			}
			for (int i = 0; i < n; i++) {
				// Group 루프 ----------------------------------------
				appGroup group = _appGroup[i];
				// A sleeping group is skipped unless it is the current group, which still needs
				// its clear handling.
				if (group._setSleep && group != _curGroup) {
					continue;
				}
				// A completed, enabled group is disabled as soon as any entry of its actor array
				// is still non-null.
				if (group._isComplete && group.enabled) {
					bool isActor = true;
					foreach(charBase actor in group._obj){
						if(actor != null){
							isActor = false;
						}
					}
					if(isActor == false){
						group.SetEnable(false);
					}
				}
				// A group whose predecessor has not appeared waits its turn, unless it is driven
				// by an event flag check.
				if (i > 0 && _appGroup[i - 1]._isAppear == false) {
					if (group._appChkEvtFlag == eventFlag.none)
						continue;
				}
				if (_isEndGame != 1) {
					// Group 출현 시간 내_
					if (group._skip == true || group._isAppear == true || group._appTime + _groupTime <= _appAdvTime) {
						// 그룹 활성화 조건 만족시_
						if (group._isOff == false && group._isComplete == false && group.IsClear() == false && group.CheckEventFlag() == true && _setEndGame == false) {
							if (group._isAppear == false) {
								group.Appear(_curGroup, _appAdvTime);
								if (!_firstApp && group._appChkEvtFlag == eventFlag.none)
									group._stTime = group._appTime;
								if (group._nextAppear != AppearGroupComplete.Immediate)
									_firstApp = true;
							}
							_curGroup = group;
							_groupTime = _appAdvTime;

							// 그룹의 Object 루프 ----------------------------------------
							for (int j = 0, jMax = group._obj.Length; j < jMax; j++) {
								charBase obj = group._obj[j];
								if(obj != null && obj._isAppear == false){
									// 개체 출현 시간 내_
									if (group._skip == true || obj._appTime + group._stTime <= _appAdvTime) {
										obj.SetAppear(group);
									}
								}
							}
							// -------------------------------------------------------------------
							break;
						}
					}

					// 그룹의 모든 몬스터가 몬스터 죽이기일 경우의 진행_
					if (group.IsClear() || _setEndGame == true) {
						if (group._setSleep == false) {
							group._setSleep = true;
							if (SceneGame._game.GetAllEnemyCount() <= 0 || (group._skip == false && group._endGame == true || _setEndGame == true)) {
								if (uim._this._dmgEffect != null) {
									uim._this._dmgEffect.OffDanger();
								}
							}
						}
						if (_isEndGame == 0) {
							// 그룹에 설정된 시간이 지나거나, 마지막 개체가 죽은 시점에서 타이틀 화면 및 메시지 출력_
							if ((group._skip == false && group._endGame == true) || _setEndGame == true) {
								if (group._endGroupEvent != AppearGroupEndEvent.NextZone && group._endGroupEvent != AppearGroupEndEvent.NextZoneCountdown) {
									if (_setEndGame == true) {
										_resultUITime = 2.0f;
										SceneGame._game._setClearMessageTime = 4.3f - _resultUITime;
									}
									else if (_quickResult != 0f) {
										_resultUITime = _quickResult;
										SceneGame._game._setClearMessageTime = 4.3f - _resultUITime;
									}
									else {
										SceneGame._game._setClearMessageTime = 4.3f - _resultUITime;
									}
								}

								// Entering the cleared state cancels any pending rebirth window
								// and schedules the 1.5 second check that the player is alive.
								_isEndGame = 1;
								_setEndGame = false;
								_endGamePlayerRebirthTime = 1.5f;
								_rebirthUITime = float.MaxValue;
								if (UIManagerGame._this._winGameRebirth != null) {
									UIManagerGame._this._winGameRebirth._CloseWin();
								}
								break;
							}
						}
					}
				}
				// Cleared for each group processed this tick; groups skipped by continue, or not
				// reached after a break, keep the flag.
				group._recvRunEndGroupEvent = false;

				// -----------------------------------------------------------
			}
		}

		// 주인공 이전 위치 설정
		if (_myPlayer != null) {
			PlayerRebirthPosition(_myPlayer, dTime);
		}

		// 게임 Clear 시 주인공 죽은 상태로 종료하는 것 방지_
		if (_endGamePlayerRebirthTime > 0.0f) {
			_endGamePlayerRebirthTime -= dTime;
			if (_endGamePlayerRebirthTime < 0.0f) {
				if (_myPlayer == null || _myPlayer._isDeath) {
					_endGamePlayerRebirthTime = 0.0f;

					// protoId, pos, dir이 서버에서 적용되지 못함(복사본 캐릭으로 응답 되기에_ 실제 플레이 캐릭은 안건드림)_
					Send_PlayerRebirth(100, 0);

					if (UIManagerGame._this._winGameRebirth != null) {
						UIManagerGame._this._winGameRebirth.CloseWinImm();
					}
				}
			}
		}

		// Failure example: GameFailed sets 13 and 1 seconds. After 1 second the fade-out or
		// control restore runs, and after 13 seconds the game-end message goes to the server.
		if (_failedGameTime1 > 0.0f) {
			if (_failedGameTime2 > 0.0f) {
				_failedGameTime2 -= dTime;
				if (_failedGameTime2 < 0.0f) {
					_failedGameTime2 = 0.0f;
					if (UIManagerGame._this.IsUnnecessaryWin() == true) {
						UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, null, UnnecessaryWinClose, 6.0f);
					}
					else {
						uim._this.ControlBtnHideVolumeDown(false, true);
					}
				}
			}
			_failedGameTime1 -= dTime;
			if (_failedGameTime1 < 0.0f) {
				_failedGameTime1 = 0.0f;
				if(netPeer._soloPlay == true)
					netPeer._this.SendGameEndSolo();
				else
					netPeer._this.SendGameEnd();
			}
		}

		// 부활 확인_
		if (netPeer._appPause == false && _myPlayer != null && _rebirthUITime != float.MaxValue) {
			_rebirthUITime = float.MaxValue;
			// 주인공 사라졌는지 체크
			if (_isEndGame != 0 && UIManagerGame._this._winGameRebirth != null) {
				UIManagerGame._this._winGameRebirth._CloseWin();
			}
		}

		// 결과 UI 띄우기_
		if (_isEndGame == 1 && _resultUITime != float.MaxValue) {
			_resultUITime += dUITime;
			if (_resultUITime > _startResultUITime) {
				if (_curGroup._endGroupEvent == AppearGroupEndEvent.NextZoneCountdown) {
					_curGroup.GotoNextZone();
				}
				else if(introChar._isRunning){
					_resultUITime = float.MaxValue;
					netPeer._this._sceneLoad_LeaveGameRoom_JoingLobby = 1;
					uim._this.SetAudioListenerVolumeFadeOut(0.0f, 2.0f, true);
				}
				else if (netPeer._soloPlay == true) {
					_resultUITime = float.MaxValue;
					netPeer._this.SendGameResultSolo(_appAdvTime);
				}
				else if (netPeer._this.IsMasterClientPlayer() == true) {
					_resultUITime = float.MaxValue;
					netPeer._this.SendGameResult(_appAdvTime);
				}
				else {
					if (_resultUITime > _startResultUITime + 2.0f) {
						_resultUITime = float.MaxValue;
						netPeer._this.SendGameResult(_appAdvTime);
					}
				}
			}
			else {
				if (_resultUITime > _startResultUITime - 0.5f && UIManagerGame._this._winGameRebirth != null) {
					if (UIManagerGame._this._winGameRebirth._FadeCross == fadeWin.FadeCross.Use) {
						UIManagerGame._this._winGameRebirth._CloseWin();
					}
					else {
						UIManagerGame._this._winGameRebirth.CloseWinImm();
					}
				}
			}
		}

		// The rebirth window opens after the delay only if no result timing has started and no
		// result window exists.
		if(_rebirthUITime != float.MaxValue) {
			_rebirthUITime += dUITime;
			if(_rebirthUITime > _startRebirthUITime) {
				_rebirthUITime = float.MaxValue;
				if (_resultUITime == 0.0f && _protoZone != null && UIManagerGame._this._winGameResult == null) {
					UIManagerGame._this.CreateWin_GameRebirth(_protoZone._zoneType);
				}
			}
		}
	}

	/// <summary>
	/// Returns an existing character with this ID if it is alive and appeared, unless rebirth is
	/// requested; a rebirth destroys the old one and creates a fresh one. The prefab is chosen by
	/// classId minus one and spawned at pos with yaw dir.
	/// </summary>
	public charBase CharAppear(bool isPlayer, int id, int classId, int level, string name, Vector3 pos, float dir, bool rebirth, bool gameEnd)
	{
		foreach (charBase cBase in SceneGame._listChar) {
			if (cBase._charID == id) {
				if (rebirth == false && cBase._isAppear && cBase._isDeath == false)
					return cBase;
				cBase.CharDestroy();
				break;
			}
		}

		int idx = classId - 1;
		if(SceneGame._game._prefabCharName[idx].Length == 0)
			return null;
		GameObject prefab = (GameObject)SceneBase.ResourcesLoad(SceneControl._control._prefabCharName[idx]);
		GameObject tmp = (GameObject)Instantiate(prefab, pos, Quaternion.Euler(0.0f, dir, 0.0f));
		charBase c = tmp.GetComponent<charBase>();
		// Player characters take the ID as both char and managed ID and are linked to their
		// netPlayer. Characters other than the local player show a damage bar.
		if (isPlayer) {
			c._charID = id;
			c._managedID = id;
			foreach (netPlayer player in netPeer._this._players.Values) {
				if (player._id == id) {
					c._playerInfo = player;
					break;
				}
			}
			if (c._charID != netPeer._localPlayer._id) {
				c._dmgBar = UI_Indicate.CharDamage;
			}
		}
		c.name = name;
		c._stat1.SetLevel(level, true);
		c._isAppear = true;
		c._moveRigid._nowMoveUpdate = true;
		if (rebirth) {
			c._isRebirth = true;
			if(netPeer._this._deathBeforeCreate != null) {
				// Iterates backward so RemoveAt does not shift unvisited entries; every occurrence
				// of the ID is removed.
				for (int i=netPeer._this._deathBeforeCreate.Count - 1; i >= 0; i--) {
					if(netPeer._this._deathBeforeCreate[i] == c._charID) {
						netPeer._this._deathBeforeCreate.RemoveAt(i);
					}
				}
			}
		}

		// 몬스터 일수도 있음_
		if (rebirth) {
			itemData.ResetCoolTime(netPeer._this._listItemData);

			if (c._moveRigid._playerAI != null) {
				c._moveRigid._playerAI.InvincibleAttack();
			}
			// During normal play a reborn character gets 5 seconds of invincibility, and its
			// LevelUP action's _recvAttack is set to -2.
			if (gameEnd == false) {
				c._invincibleTime = 5f;
				attAction act = c._attMgr.FindAction(AttackType.LevelUP);
				if (act != null) {
					act._recvAttack = -2;
				}
			}
		}
		return c;
	}

	/// <summary>
	/// Acts only from the running state, so a later clear or a repeated failure cannot restart the
	/// timers. The failure message shows after 5 seconds, and the end is sent 8 seconds after that.
	/// </summary>
	public void GameFailed(appGroup g)
	{
		if (_isEndGame == 0) {
			_isEndGame = -1;

			SceneGame._game._setFailedMessageTime = 5.0f;
			_failedGameTime1 = SceneGame._game._setFailedMessageTime + 8.0f;
			_failedGameTime2 = 1.0f;
		}
	}

	/// <summary>
	/// If a group event arrives before the first update, one immediate update is forced so the
	/// groups are initialised before the flag is set.
	/// </summary>
	public void RecvRunEndGroupEvent(appGroup g)
	{
		if (_firstUpdate == false) {
			update(0, 0, true);
		}
		g._recvRunEndGroupEvent = true;
	}

	#region SceneObject
	/// <summary>
	/// Line format: an actor count, then for each actor one ignored line, the prefab name, the
	/// parent object name, a parameter count, and that many name/value/target line triples.
	/// Transform parameters are collected per target name; other parameters are held in locals,
	/// with MinValue meaning not set.
	/// </summary>
	bool CreateActor(string sceneName)
	{
        _isCreateActor = true;
        if(_readAppInfo == null)
    		_readAppInfo = (TextAsset)wwwManager.Load("UIRes2", sceneName, wwwLoadType.TextAsset);
		if (_readAppInfo == null)
			return false;

        StringReader stringReader = new StringReader(_readAppInfo.text);

        int actorNum = Convert.ToInt32(stringReader.ReadLine());
        for (int j=0; j<actorNum; j++) {
        	stringReader.ReadLine();
            string prefab = stringReader.ReadLine();
            string parentObjectName = stringReader.ReadLine();
            int activeNum = Convert.ToInt32(stringReader.ReadLine());
            string objname = null;
            int _protoID = Int32.MinValue;
            int _dropLevel = Int32.MinValue;
            int _dropItem = Int32.MinValue;
			int _addAttackFreq = Int32.MinValue;
			int _addAttackForce = Int32.MinValue;
			int _addSpeed = Int32.MinValue;
			int _addLevel = Int32.MinValue;
			float _appTime = Single.MinValue;
			int _endEvent = Int32.MinValue;
			int _extCharID = Int32.MinValue;
			int _enterSetEvtFlag = Int32.MinValue;
			int _chkHideIconFlag = Int32.MinValue;
			int _showIcon = Int32.MinValue;
			int _setDestroy = Int32.MinValue;
			int _mobActionType = Int32.MinValue;
			float _mobActionWaiting = Single.MinValue;
			int _mobTargetExtID = Int32.MinValue;
			int _finishBlowEffect = Int32.MinValue;
			int _createDissolveChar = Int32.MinValue;
			int _destroyDissolveChar = Int32.MinValue;
			float _destroyDissolveTime = Single.MinValue;
			float _destroyOtherMobTime = Single.MinValue;
			float _charSpeed = Single.MinValue;
			float _radius = Single.MinValue;
			int _divHP = Int32.MinValue;
			int _npcAI = Int32.MinValue;
			int _ignDmgAction = Int32.MinValue;
			float _pressingAttackTick = Single.MinValue;
			float _AIApproachMeter = Single.MinValue;
			float _AIWanderSpeed = Single.MinValue;
			float _AIWanderRndAdd = Single.MinValue;
			float _AITimeDefForceSpeed = Single.MinValue;
			float _AITimeForceSpeed1 = Single.MinValue;
			float _AITimeForceSpeed2 = Single.MinValue;
			float _AITimeForceHP1 = Single.MinValue;
			float _AITimeForceHP2 = Single.MinValue;
			string _mobPathObjName = null;
			string _navTargetName = null;
			string _eventAction = null;
			actionParam[] _attParam = null;
			List<targetParam> aryTrg = new List<targetParam>();
			for (int i=0; i<activeNum; i++) {
				string param = stringReader.ReadLine();
				string pValue = stringReader.ReadLine();
				string trgName = stringReader.ReadLine();
				// All the transform parameters share this pattern: find or add the targetParam for
				// the target name, then fill one field.
				if(param == "m_IsActive") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._isActive = Convert.ToInt32(pValue);
				}
				else if(param == "m_Layer") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._layer = Convert.ToInt32(pValue);
				}
				else if(param == "m_LPx") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localPos.x = Convert.ToSingle(pValue);
				}
				else if(param == "m_LPy") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localPos.y = Convert.ToSingle(pValue);
				}
				else if(param == "m_LPz") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localPos.z = Convert.ToSingle(pValue);
				}
				else if(param == "m_LRx") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localRot.x = Convert.ToSingle(pValue);
				}
				else if(param == "m_LRy") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localRot.y = Convert.ToSingle(pValue);
				}
				else if(param == "m_LRz") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localRot.z = Convert.ToSingle(pValue);
				}
				else if(param == "m_LRw") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localRot.w = Convert.ToSingle(pValue);
				}
				else if(param == "m_LSx") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localScale.x = Convert.ToSingle(pValue);
				}
				else if(param == "m_LSy") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localScale.y = Convert.ToSingle(pValue);
				}
				else if(param == "m_LSz") {
					targetParam trg = null;
					foreach(targetParam t in aryTrg) {
						if(t._target == trgName) {
							trg = t;
							break;
						}
					}
					if(trg == null) {
						trg = new targetParam();
						trg._target = trgName;
						aryTrg.Add(trg);
					}
					trg._localScale.z = Convert.ToSingle(pValue);
				}else if(param == "m_Name") {
					objname = pValue;
				}
				else if(param == "_protoID") {
					_protoID = Convert.ToInt32(pValue);
				}
				else if(param == "_dropLevel") {
					_dropLevel = Convert.ToInt32(pValue);
				}
				else if(param == "_dropItem") {
					_dropItem = Convert.ToInt32(pValue);
				}
				else if(param == "_addAttackFreq") {
					_addAttackFreq = Convert.ToInt32(pValue);
				}
				else if(param == "_addAttackForce") {
					_addAttackForce = Convert.ToInt32(pValue);
				}
				else if(param == "_addSpeed") {
					_addSpeed = Convert.ToInt32(pValue);
				}
				else if(param == "_addLevel") {
					_addLevel = Convert.ToInt32(pValue);
				}
				else if(param == "_appTime") {
					_appTime = Convert.ToSingle(pValue);
				}
				else if(param == "_endEvent") {
					_endEvent = Convert.ToInt32(pValue);
				}
				else if(param == "_extCharID") {
					_extCharID = Convert.ToInt32(pValue);
				}
				else if(param == "_enterSetEvtFlag") {
					_enterSetEvtFlag = Convert.ToInt32(pValue);
				}
				else if(param == "_chkHideIconFlag") {
					_chkHideIconFlag = Convert.ToInt32(pValue);
				}
				else if(param == "_showIcon") {
					_showIcon = Convert.ToInt32(pValue);
				}
				else if(param == "_setDestroy") {
					_setDestroy = Convert.ToInt32(pValue);
				}
				else if(param == "_mobActionType") {
					_mobActionType = Convert.ToInt32(pValue);
				}
				else if(param == "_mobActionWaiting") {
					_mobActionWaiting = Convert.ToSingle(pValue);
				}
				else if(param == "_mobTargetExtID") {
					_mobTargetExtID = Convert.ToInt32(pValue);
				}
				else if(param == "_finishBlowEffect") {
					// These flags treat only the text "1" as true; any other value stores 0 and so
					// still counts as set.
					_finishBlowEffect = pValue == "1" ? 1 : 0;
				}
				else if(param == "_createDissolveChar") {
					_createDissolveChar = pValue == "1" ? 1 : 0;
				}
				else if(param == "_destroyDissolveChar") {
					_destroyDissolveChar = pValue == "1" ? 1 : 0;
				}
				else if(param == "_destroyDissolveTime") {
					_destroyDissolveTime = Convert.ToSingle(pValue);
				}
				else if(param == "_destroyOtherMobTime") {
					_destroyOtherMobTime = Convert.ToSingle(pValue);
				}
				else if(param == "_charSpeed") {
					_charSpeed = Convert.ToSingle(pValue);
				}
				else if(param == "m_Radius") {
					_radius = Convert.ToSingle(pValue);
				}
				else if(param == "_divHP") {
					_divHP = Convert.ToInt32(pValue);
				}
				else if(param == "_npcAI") {
					_npcAI = pValue == "1" ? 1 : 0;
				}
				else if(param == "_ignDmgAction") {
					_ignDmgAction = Convert.ToInt32(pValue);
				}
				else if(param == "_pressingAttackTick") {
					_pressingAttackTick = Convert.ToSingle(pValue);
				}
				else if(param == "_AIApproachMeter") {
					_AIApproachMeter = Convert.ToSingle(pValue);
				}
				else if(param == "_AIWanderSpeed") {
					_AIWanderSpeed = Convert.ToSingle(pValue);
				}
				else if(param == "_AIWanderRndAdd") {
					_AIWanderRndAdd = Convert.ToSingle(pValue);
				}
				else if(param == "_AITimeDefForceSpeed") {
					_AITimeDefForceSpeed = Convert.ToSingle(pValue);
				}
				else if(param == "_AITimeForceSpeed1") {
					_AITimeForceSpeed1 = Convert.ToSingle(pValue);
				}
				else if(param == "_AITimeForceSpeed2") {
					_AITimeForceSpeed2 = Convert.ToSingle(pValue);
				}
				else if(param == "_AITimeForceHP1") {
					_AITimeForceHP1 = Convert.ToSingle(pValue);
				}
				else if(param == "_AITimeForceHP2") {
					_AITimeForceHP2 = Convert.ToSingle(pValue);
				}
				else if(param == "_mobPathObjName") {
					_mobPathObjName = pValue;
				}
				else if(param == "_navTargetName") {
					_navTargetName = pValue;
				}
				else if(param == "_eventAction") {
					_eventAction = pValue;
				}
				else if(param == "_attParam") {
					// The count line creates the array with every field unset. Indexed lines are
					// only valid after it.
					_attParam = new actionParam[Convert.ToInt32(pValue)];
					for (int n=0, nMax=_attParam.Length; n<nMax; n++) {
						_attParam[n] = new actionParam();
						_attParam[n]._attName = null;
						_attParam[n]._attWeight = Single.MinValue;
						_attParam[n]._attAirWeight = Single.MinValue;
						_attParam[n]._attSpeed = Single.MinValue;
						_attParam[n]._AIAttackHP = Single.MinValue;
						_attParam[n]._AIAttackForceHP = Single.MinValue;
						_attParam[n]._AIForceDistRate = Single.MinValue;
						_attParam[n]._ignTarDmgAction = (ignDmgAction)(Int32.MinValue);
						_attParam[n]._AIAttackRate = Single.MinValue;
						_attParam[n]._AIAttackBackWalk = Single.MinValue;
						_attParam[n]._AIAttackMeterN = Single.MinValue;
						_attParam[n]._AIAttackMeterF = Single.MinValue;
						_attParam[n]._AIAttackAdd = Single.MinValue;
						_attParam[n]._AIAttackRndAdd = Single.MinValue;
					}
				}
				else if(String.Compare(param, 0, "_attParam.idx", 0, 13, false) == 0) {
					string[] spStr = param.Split(new char[]{' '});
					int idx = Convert.ToInt32(spStr[spStr.Length - 2]);
					string attrName = spStr[spStr.Length - 1];
					if(attrName == "_attName") {
						_attParam[idx]._attName = pValue;
					}
					else if(attrName == "_attWeight") {
						_attParam[idx]._attWeight = Convert.ToSingle(pValue);
					}
					else if(attrName == "_attAirWeight") {
						_attParam[idx]._attAirWeight = Convert.ToSingle(pValue);
					}
					else if(attrName == "_attSpeed") {
						_attParam[idx]._attSpeed = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackHP") {
						_attParam[idx]._AIAttackHP = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackForceHP") {
						_attParam[idx]._AIAttackForceHP = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIForceDistRate") {
						_attParam[idx]._AIForceDistRate = Convert.ToSingle(pValue);
					}
					else if(attrName == "_ignTarDmgAction") {
						_attParam[idx]._ignTarDmgAction = (ignDmgAction)(Convert.ToInt32(pValue));
					}
					else if(attrName == "_AIAttackRate") {
						_attParam[idx]._AIAttackRate = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackBackWalk") {
						_attParam[idx]._AIAttackBackWalk = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackMeterN") {
						_attParam[idx]._AIAttackMeterN = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackMeterF") {
						_attParam[idx]._AIAttackMeterF = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackAdd") {
						_attParam[idx]._AIAttackAdd = Convert.ToSingle(pValue);
					}
					else if(attrName == "_AIAttackRndAdd") {
						_attParam[idx]._AIAttackRndAdd = Convert.ToSingle(pValue);
					}
				}
				else {
					Debug.LogError(param + " " + pValue + " " + trgName + " " + "정의되지 않았습니다.");
				}
			}

			// Do
			GameObject prefabObj = (GameObject)SceneBase.ResourcesLoad("actorPrefab/" + prefab);
			if(_protoID != Int32.MinValue) {
				_appInterceptProtoID = _protoID;
			}
			GameObject obj = (GameObject)Instantiate(prefabObj);
			_appInterceptProtoID = Int32.MinValue;
			charBase c = obj.GetComponentInChildren<charBase>();
			// The literal text "null" leaves the actor at the scene root instead of under a named
			// child.
			if (parentObjectName != "null") {
				obj.transform.parent = base.transform.FindChild(parentObjectName);
			}

			foreach (targetParam trgInfo in aryTrg) {
				// A target name that is not found applies its values to the actor's root.
				Transform trg = gu.FindChild(obj.transform, trgInfo._target);
				if(trg == null)
					trg = obj.transform;

				// Position starts from zero while scale starts from the current value. Setting
				// only m_LPy to 2 therefore gives local position (0,2,0), but scale keeps its
				// untouched axes.
				Vector3 tPos = gu._v3zero;
				Vector3 tScale = trg.localScale;
				if (trgInfo._isActive != Int32.MinValue) {
					trg.gameObject.SetActive(trgInfo._isActive == 1 ? true : false);
				}
				if (trgInfo._layer != Int32.MinValue) {
					trg.gameObject.layer = trgInfo._layer;
				}
				if(trgInfo._localPos.x != Single.MinValue) {
					tPos.x = trgInfo._localPos.x;
					trg.localPosition = tPos;
				}
				if(trgInfo._localPos.y != Single.MinValue) {
					tPos.y = trgInfo._localPos.y;
					trg.localPosition = tPos;
				}
				if(trgInfo._localPos.z != Single.MinValue) {
					tPos.z = trgInfo._localPos.z;
					trg.localPosition = tPos;
				}
				if(trgInfo._localScale.x != Single.MinValue) {
					tScale.x = trgInfo._localScale.x;
					trg.localScale = tScale;
				}
				if (trgInfo._localScale.y != Single.MinValue) {
					tScale.y = trgInfo._localScale.y;
					trg.localScale = tScale;
				}
				if (trgInfo._localScale.z != Single.MinValue) {
					tScale.z = trgInfo._localScale.z;
					trg.localScale = tScale;
				}
				// Raw quaternion components are applied when any were read; otherwise the rotation
				// is reset to identity for every listed target.
				if(trgInfo._localRot != gu._v4zzzo) {
					trg.localRotation = new Quaternion(trgInfo._localRot.x, trgInfo._localRot.y, trgInfo._localRot.z, trgInfo._localRot.w);
				}
				else {
					trg.localRotation = Quaternion.Euler(0, 0, 0);
				}
			}
			aryTrg.Clear();

			if(objname != null) {
				obj.name = objname;
			}
			// Character overrides are applied only where a value was read. For _eventAction, only
			// "0" has an effect, clearing it.
			if(c != null) {
				if(_protoID != Int32.MinValue) {
					c._protoID = _protoID;
				}
				if(_dropLevel != Int32.MinValue) {
					c._dropLevel = (RLevelType)_dropLevel;
				}
				if(_dropItem != Int32.MinValue) {
					c._dropItem = (RItemType)_dropItem;
				}
				if(_addAttackFreq != Int32.MinValue) {
					c._addAttackFreq = (perTable)_addAttackFreq;
				}
				if(_addAttackForce != Int32.MinValue) {
					c._addAttackForce = (perTable)_addAttackForce;
				}
				if(_addSpeed != Int32.MinValue) {
					c._addSpeed = (perTable)_addSpeed;
				}
				if(_addLevel != Int32.MinValue) {
					c._addLevel = _addLevel;
				}
				if(_appTime != Single.MinValue) {
					c._appTime = _appTime;
				}
				if(_endEvent != Int32.MinValue) {
					c._endEvent = (AppearEndEvent)_endEvent;
				}
				if(_extCharID != Int32.MinValue) {
					c._extCharID = (extCharID)_extCharID;
				}
				if (_mobActionType != Int32.MinValue) {
					c._mobActionType = (actionType)_mobActionType;
                }
				if (_mobActionWaiting != Single.MinValue) {
					c._mobActionWaiting = _mobActionWaiting;
                }
				if (_mobTargetExtID != Int32.MinValue) {
					c._mobTargetExtID = (extCharID)_mobTargetExtID;
				}
				if(_finishBlowEffect != Int32.MinValue) {
					c._finishBlowEffect = _finishBlowEffect == 1 ? true : false;
				}
				if(_createDissolveChar != Int32.MinValue) {
					c._createDissolveChar = _createDissolveChar == 1 ? true : false;
				}
				if(_destroyDissolveChar != Int32.MinValue) {
					c._destroyDissolveChar = _destroyDissolveChar == 1 ? true : false;
				}
				if(_destroyDissolveTime != Single.MinValue) {
					c._destroyDissolveTime = _destroyDissolveTime;
				}
				if(_destroyOtherMobTime != Single.MinValue) {
					c._destroyOtherMobTime = _destroyOtherMobTime;
				}
				if(_charSpeed != Single.MinValue) {
					c._charSpeed = _charSpeed;
				}
				if(_radius != Single.MinValue) {
					c._collider.radius = _radius;
				}
				if(_divHP != Int32.MinValue) {
					c._divHP = _divHP;
				}
				if(_npcAI != Int32.MinValue) {
					c._npcAI = _npcAI == 1 ? true : false;
				}
				if(_ignDmgAction != Int32.MinValue) {
					c._ignDmgAction = (ignDmgAction)_ignDmgAction;
				}
				if(_pressingAttackTick != Single.MinValue) {
					c._pressingAttackTick = _pressingAttackTick;
				}
				if(_AIApproachMeter != Single.MinValue) {
					c._AIApproachMeter = _AIApproachMeter;
				}
				if(_AIWanderSpeed != Single.MinValue) {
					c._AIWanderSpeed = _AIWanderSpeed;
				}
				if(_AIWanderRndAdd != Single.MinValue) {
					c._AIWanderRndAdd = _AIWanderRndAdd;
				}
				if(_AITimeDefForceSpeed != Single.MinValue) {
					c._AITimeDefForceSpeed = _AITimeDefForceSpeed;
				}
				if(_AITimeForceSpeed1 != Single.MinValue) {
					c._AITimeForceSpeed1 = _AITimeForceSpeed1;
				}
				if(_AITimeForceSpeed2 != Single.MinValue) {
					c._AITimeForceSpeed2 = _AITimeForceSpeed2;
				}
				if(_AITimeForceHP1 != Single.MinValue) {
					c._AITimeForceHP1 = _AITimeForceHP1;
				}
				if(_AITimeForceHP2 != Single.MinValue) {
					c._AITimeForceHP2 = _AITimeForceHP2;
				}
				if(_mobPathObjName != null) {
					c._mobPathObjName = _mobPathObjName;
				}
				if(_navTargetName != null) {
					c._navTargetName = _navTargetName;
				}
				if(_eventAction != null) {
					if(_eventAction == "0") {
						c._eventAction = null;
					}
				}
				// trigger
				if(_enterSetEvtFlag != Int32.MinValue) {
					trigger tr = obj.GetComponentInChildren<trigger>();
					if(tr != null) {
						tr._enterSetEvtFlag = (eventFlag)_enterSetEvtFlag;
					}
					else {
						triggerDoorOC tr1 = obj.GetComponentInChildren<triggerDoorOC>();
						if(tr1 != null) {
							tr1._enterSetEvtFlag = (eventFlag)_enterSetEvtFlag;
						}
					}
				}
				// stru
				if(_chkHideIconFlag != Int32.MinValue) {
					struBase st = obj.GetComponentInChildren<struBase>();
					if(st != null) {
						st._chkHideIconFlag = (eventFlag)_chkHideIconFlag;
                    }
				}
				if(_showIcon != Int32.MinValue) {
					struBase st = obj.GetComponentInChildren<struBase>();
					if(st != null) {
						st._showIcon = _showIcon == 1 ? true : false;
                    }
				}
				if(_setDestroy != Int32.MinValue) {
					movableStru st = obj.GetComponentInChildren<movableStru>();
					if(st != null) {
						st._setDestroy = _setDestroy == 1 ? true : false;
                    }
				}
				// The parsed attack parameters are copied field by field into new objects,
				// including fields still holding the MinValue marker.
				if(_attParam != null) {
					c._attParam = new actionParam[_attParam.Length];
					for (int k=0, kMax=_attParam.Length; k<kMax; k++) {
						c._attParam[k] = new actionParam();
						c._attParam[k]._attName = _attParam[k]._attName;
						c._attParam[k]._attWeight = _attParam[k]._attWeight;
						c._attParam[k]._attAirWeight = _attParam[k]._attAirWeight;
						c._attParam[k]._attSpeed = _attParam[k]._attSpeed;
						c._attParam[k]._AIAttackHP = _attParam[k]._AIAttackHP;
						c._attParam[k]._AIAttackForceHP = _attParam[k]._AIAttackForceHP;
						c._attParam[k]._AIForceDistRate = _attParam[k]._AIForceDistRate;
						c._attParam[k]._ignTarDmgAction = _attParam[k]._ignTarDmgAction;
						c._attParam[k]._AIAttackRate = _attParam[k]._AIAttackRate;
						c._attParam[k]._AIAttackBackWalk = _attParam[k]._AIAttackBackWalk;
						c._attParam[k]._AIAttackMeterN = _attParam[k]._AIAttackMeterN;
						c._attParam[k]._AIAttackMeterF = _attParam[k]._AIAttackMeterF;
						c._attParam[k]._AIAttackAdd = _attParam[k]._AIAttackAdd;
						c._attParam[k]._AIAttackRndAdd = _attParam[k]._AIAttackRndAdd;
					}
				}
			}
        }
        stringReader.Close();
		// Dropping the cache makes the next call reload the asset.
		_readAppInfo = null;
		_isCreateActor = false;
		return true;
	}

	/// <summary>
	/// Walks the same actor text asset. For each entry whose prefab matches a known bundle, it adds
	/// a copy tagged with the parent object name, unless loadList already has an entry for that
	/// parent name. The parameter triples are read and discarded, and the asset stays cached for
	/// CreateActor.
	/// </summary>
	bool GetActorBundleName(string sceneName, assetBundleName[] assetBundleName, List<assetBundleName> loadList)
	{
		if (_readAppInfo == null)
			_readAppInfo = (TextAsset)wwwManager.Load("UIRes2", sceneName, wwwLoadType.TextAsset);
		if (_readAppInfo == null)
			return false;

		StringReader stringReader = new StringReader(_readAppInfo.text);

		int actorNum = Convert.ToInt32(stringReader.ReadLine());
		for (int j = 0; j < actorNum; j++) {
			string prefab = stringReader.ReadLine();
			string parentObjectName = stringReader.ReadLine();
			stringReader.ReadLine();

			// Only the first matching bundle name is used, because of the break.
			foreach (assetBundleName _assetBundleName in assetBundleName) {
				if (_assetBundleName._name == prefab) {
					bool sameName = false;
					foreach (assetBundleName _loadList in loadList) {
						if (parentObjectName == _loadList._objName) {
							sameName = true;
							break;
						}
					}
					if (sameName == false) {
						assetBundleName au = new assetBundleName();
						au._name = _assetBundleName._name;
						au._priority = _assetBundleName._priority;
						au._nameHC = _assetBundleName._nameHC;
						au._objName = parentObjectName;
						loadList.Add(au);
					}
					break;
				}
			}

			int activeNum = Convert.ToInt32(stringReader.ReadLine());
			for (int i = 0; i < activeNum; i++) {
				string param = stringReader.ReadLine();
				string pValue = stringReader.ReadLine();
				string trgName = stringReader.ReadLine();
			}
		}
		stringReader.Close();
		return true;
	}

    /// <summary>
    /// Pending transform changes for one named child. Every field starts at a "not set" marker, and
    /// the rotation starts at the default that means leave unrotated.
    /// </summary>
    private class targetParam
    {
        public string _target;
		public int _isActive = Int32.MinValue;
		public int _layer = Int32.MinValue;
        public Vector3 _localPos = new Vector3(Single.MinValue, Single.MinValue, Single.MinValue);
        public Vector3 _localScale = new Vector3(Single.MinValue, Single.MinValue, Single.MinValue);
        public Vector4 _localRot = gu._v4zzzo;
    }

	/// <summary>
	/// Orders groups by name, case-insensitively, as plain strings, so "G10" sorts before "G2".
	/// This order determines the group IDs.
	/// </summary>
	public class sortCallback : IComparer
	{
		public int Compare(System.Object x, System.Object y)
		{
			appGroup tmpX = (appGroup)x;
			appGroup tmpY = (appGroup)y;
			int n = string.Compare(tmpX.name, tmpY.name, true);
			if (n < 0) {
				return -1;
			}
			else if (n > 0) {
				return 1;	
			}
			return 0;
		}
	}

	/// <summary>
	/// Orders characters by proto ID, then appearance time, then x and z position. Y is ignored,
	/// and full ties compare equal.
	/// </summary>
	public class charSortCallback: IComparer
	{
		public int Compare(System.Object x, System.Object y)
		{
			charBase tmpX = (charBase)x;
			charBase tmpY = (charBase)y;
			if(tmpX._protoID < tmpY._protoID) {
				return -1;
			}
			else if(tmpX._protoID > tmpY._protoID) {
				return 1;
			}
			
			if(tmpX._appTime < tmpY._appTime) {
				return -1;
			}
			else if(tmpX._appTime > tmpY._appTime) {
				return 1;
			}
			
			if(tmpX.transform.position.x < tmpY.transform.position.x) {
				return -1;
			}
			else if(tmpX.transform.position.x > tmpY.transform.position.x) {
				return 1;
			}

			if(tmpX.transform.position.z < tmpY.transform.position.z) {
				return -1;
			}
			else if(tmpX.transform.position.z > tmpY.transform.position.z) {
				return 1;
			}
			return 0;
		}
	}
	#endregion

}
