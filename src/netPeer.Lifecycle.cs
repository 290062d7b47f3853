/*
 * Drives the network client's lifecycle from Unity callbacks. Update runs _Update each unpaused
 * frame, which services the peer, replays network actions buffered before their targets existed,
 * polls pending currency requests and runs the reconnect timers, while FixedUpdate turns scaled
 * fixed time into one-shot tick flags that _Update and AppMgrFixedUpdate read. On application
 * pause a background thread takes over: it sends heartbeats, leaves the room or drops the
 * connection after long pauses, and in the _inGame2 state runs the whole game frame itself. On
 * resume the thread is stopped through _setThreadExit and a join before the client re-syncs with
 * the server, and Disconnect and Reset clear the session state.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using SmoothMoves;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;


public partial class netPeer : MonoBehaviour, IPhotonPeerListener
{
	/// <summary>
	/// Uses the pack ID when it is nonzero and the proto ID otherwise as the text key; for example
	/// _packID 0 and _protoID 1203 looks up "1203_ex", and only when that text exists does the
	/// popup use the "item_buy_ex" format with the extra text as a second argument.
	/// </summary>
	private void BuyMessage( itemData item ) {
		int needItemID = ( item._proto._packID == 0 ) ? item._proto._protoID : item._proto._packID;
		string exString = LanguageManager.getText( needItemID + "_ex", false );
		if ( exString != null ) UIManagerGame._this.CreateWin_MessagePopup( false, string.Format( LanguageManager.getText( "item_buy_ex", true ), LanguageManager.getText( needItemID.ToString(), true ), exString ), true, false );
		else UIManagerGame._this.CreateWin_MessagePopup( false, string.Format( LanguageManager.getText( "item_buy", true ), LanguageManager.getText( needItemID.ToString(), true ) ), true, false );
	}
    
    /// <summary>
    /// Stops the background thread before clearing any state it reads, then resets session and
    /// gacha data; the peer is disconnected only if it exists and the status is not already
    /// _disconnected or _oldVersion, and setting _disconnected afterwards makes a second call skip
    /// the peer.
    /// </summary>
    internal void Disconnect() {
		_setThreadExit = true;
		if ( _backgroundThread != null ) {
			// Waits at most 3 seconds; the reference is dropped whether or not the thread has
			// finished by then.
			_backgroundThread.Join( 3000 );
			_backgroundThread = null;
		}
		Reset();
		ResetGacha();
		
		if ( _status != ClientStatus._tryLogin && UIManagerGame._this != null && UIManagerGame._this._winInfo != null ) UIManagerGame._this._winInfo.CloseWin();
		if ( _peer == null || _status == ClientStatus._disconnected || _status == ClientStatus._oldVersion ) return;
       	_peer.Disconnect();
		_status = ClientStatus._disconnected;
    }
	
	/// <summary>
	/// Once every actor has loaded the stage the event goes to ReceiverGroup.All; until then it is
	/// sent only to the actor IDs listed in _actorIdInStage.
	/// </summary>
	public bool OpRaiseEvent_InStage( byte code, bool reliable, byte ch, ExitGames.Client.Photon.Hashtable key ) {
		if ( _isStageAllLoad ) return OpRaiseEvent( code, key, reliable, ch, EventCaching.DoNotCache, ReceiverGroup.All, true );
		return OpRaiseEvent( code, key, reliable, ch, _actorIdInStage, true );
	}
	
	/// <summary>
	/// Only the array lengths are compared, not their contents: with 4 actors in the stage, 3
	/// others, and dstActors {5,7,9} not holding the local ID, the event goes to
	/// ReceiverGroup.Others; any other length falls through to the explicit actor list.
	/// </summary>
	public bool OpRaiseEvent_InStage( byte code, bool reliable, byte ch, ExitGames.Client.Photon.Hashtable key, int[] dstActors ) {
		if ( _isStageAllLoad && dstActors.Length == _actorIdInStage.Length ) return OpRaiseEvent( code, key, reliable, ch, EventCaching.DoNotCache, ReceiverGroup.All, true );
		if ( _isStageAllLoad && dstActors.Length == _otherIdInStage.Length ) {
			bool find = false;
			foreach ( int id in dstActors ) {
				if ( id == _localPlayer._id ) {
					find = true;
					break;
				}
			}
			if ( !find ) return OpRaiseEvent( code, key, reliable, ch, EventCaching.DoNotCache, ReceiverGroup.Others, true );
		}
		return OpRaiseEvent( code, key, reliable, ch, dstActors, true );
	}
	
	/// <summary>
	/// Same choice as OpRaiseEvent_InStage but excluding the local player, through
	/// ReceiverGroup.Others or _otherIdInStage.
	/// </summary>
	public bool OpRaiseEvent_InStageO( byte code, bool reliable, byte ch, ExitGames.Client.Photon.Hashtable key ) {
		if ( _isStageAllLoad ) return OpRaiseEvent( code, key, reliable, ch, EventCaching.DoNotCache, ReceiverGroup.Others, true );
		return OpRaiseEvent( code, key, reliable, ch, _otherIdInStage, true );
	}

	
	
	/// <summary>
	/// The first instance becomes the persistent singleton; a later instance returns at once and is
	/// neither kept across scenes nor initialised.
	/// </summary>
	void Awake() {
		if ( _this != null ) return;
		_this = this;
		
		SceneBase.DontDestroyOnLoad( gameObject );
 		GCMclient.Init();

		AddChat( chatType.Intro, " " );
		
		_debugQuickJoin = false;
		_debugChooseCharIdx = 0;
	}
	
	/// <summary>
	/// Setting the buffered-action lists to null, not just clearing them, makes the replay blocks
	/// in _Update skip them until new data creates them again.
	/// </summary>
	public void Reset() {
		_gameMasterID = 0;
		
		_getGold = 0;
		_getExp = 0;
		_rndSeed = 0;
		_resultScore = 0;
		_resultHonor = 0;
		_resultPlayTime = 0;
		
		_isGameStart = false;
		_showChatWin = false;
		_sendGameStart = false;
		_isStageAllLoad = false;
		_actorIdInStage = null;
		_otherIdInStage = null;
		
		_gameRoomList.Clear();
		if ( _deathBeforeCreate != null ) { _deathBeforeCreate.Clear(); _deathBeforeCreate = null; }
		if ( _groupIDBeforeCreate != null ) { _groupIDBeforeCreate.Clear(); _groupIDBeforeCreate = null; }
		if ( _eventFlagBeforeCreate != null ) { _eventFlagBeforeCreate.Clear(); _eventFlagBeforeCreate = null; }
		
		if ( _objActionBeforeStart != null ) { _objActionBeforeStart.Clear(); _objActionBeforeStart = null; }
		if ( _objEventActionBeforeStart != null ) { _objEventActionBeforeStart.Clear(); _objEventActionBeforeStart = null; }
		
		_players.Clear();
		_readyBtn = false;
		_diceItem.Clear();
		_pickItem.Clear();
		
		ResetReward();
	}
	public void ResetReward( int type = -1 ) {
		_resultRewardType = type;
		_resultRewardCount = int.MinValue;
		_resultRewardCur = 0;
		_resultRewardGold = 0;
		_resultRewardCash = 0;
		_resultRewardCoin = 0;
		_resultRewardSkillPoint = 0;
		_resultRewardHonor = 0;
		_resultRewardDS = 0;
		_resultRewardIW = 0;
		_resultRewardItem.Clear();
	}
	public void ResetGacha() {
		_immGacha = false;
		_gachaCur = 0;
		_gachaCount = 0;
		_gachaRewardItem.Clear();
	}
	
	/// <summary>
	/// Runs once, when the _firstUpdate countdown in _Update reaches zero, and clears character
	/// selection on top of the session and gacha state.
	/// </summary>
	private void Init() {
		_init = true;
		
		if ( _disable ) _isStageAllLoad = true;

		Reset();
		ResetGacha();
		
		_listCharData.Clear();
		_charCur = 0;
		_chooseCharIdx = -1;
		
		// An empty lobby notice, or debug quick join, stops the wait for a notification so the
		// connect below can run.
		if ( _debugQuickJoin || ( scene_lobby._this != null && scene_lobby._this._notice != null && scene_lobby._this._notice.Length == 0 ) ) _waitingNotification = false;
		if ( !_disable && !_waitingNotification ) TryConnect( true );
		// The geo IP coroutine is started only while no country is saved and no lookup is already
		// running.
		if ( !SaveData._country && !_runGetGeoIp ) StartCoroutine( getGeoIP() );
		CancelPrepareAcidPush( true );
	}
	
    /// <summary>
    /// Only the registered singleton tears down the connection, so a rejected duplicate being
    /// destroyed leaves the live instance alone.
    /// </summary>
    public void OnDestroy() {
		if ( _this != this ) return;
		_AlreadyDisconnectPopup = true;
		Disconnect();
		
		_listChat.Clear();
		
		// Remove ourselves
		_this = null;
		SceneBase.RemoveListDontDestroy( gameObject );
    }
	
	/// <summary>
	/// float.MaxValue in _appStTime marks it as not yet set; _appDeltaTime is how far the app
	/// manager's advanced time runs ahead of fixed time relative to that start.
	/// </summary>
	public void AppMgrFixedUpdate( appManager appMgr ) {
		if ( _disable ) return;
		float fixedTime = UnityEngine.Time.fixedTime;
		if ( _appStTime == float.MaxValue ) _appStTime = fixedTime;
		
		_appDeltaTime = appMgr._appAdvTime + _appStTime - fixedTime;
		if ( !_isGameStart || !_isStageAllLoad || fixedTime < 3f || _appDeltaTime < 0.25f ) {
			// 루프 시작하고 잠시 대기
			_appDeltaTime = 0f;
			// Rebasing the start to fixedTime minus _appAdvTime makes the next delta exactly zero,
			// so no lag builds up while waiting.
			_appStTime = -( appMgr._appAdvTime - fixedTime );
		} else {
			// For example, with _appAdvTime 10, fixedTime 5 and _appStTime 0 the delta is 5; the
			// start becomes -2, which holds the lag at 3 seconds, and the step below makes it
			// -2.02 at a 0.02 fixed step.
			if ( _appDeltaTime > 3f ) {
				// 루프 시간이 3초 이상 틀어지면 3초로 제한
				_appStTime = -( appMgr._appAdvTime - fixedTime - 3f );
			}
			
			_appStTime -= UnityEngine.Time.fixedDeltaTime;
			
			// Runs on the _updateTick05 frames only when this client is the game master, after 5
			// seconds of play and at least 1.5 seconds after the last success; on success each
			// managed non-player character is reassigned to the game master.
			if ( _updateTick05 && _gameMasterID == _localPlayer._id && fixedTime > 5f && fixedTime > _advTErrorUpdateTime + 1.5f ) {
				if ( ProcessGameMasterClient(true, true) ) {
					_advTErrorUpdateTime = fixedTime;
					foreach ( charBase ch in SceneGame._listChar ) {
						if ( !ch.IsPlayer() && ch.IsManaged() ) ch._managedID = _gameMasterID;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The time parameter is not read; only dTime scaled by gu._timeScale feeds the tick
	/// accumulator.
	/// </summary>
	private void _FixedUpdate( float time, float dTime ) {
		_sysTickCount = gu.Tick( Environment.TickCount );
		_serverTimeMS = GetServerTime();
		
		_fixedDeltaScaleTime = dTime * gu._timeScale;

		// Every flag is cleared on each call, so a tick flag stays true only until the next fixed
		// step.
		_updateTick = false;
		_updateTick01 = false;
		_updateTick02 = false;
		_updateTick05 = false;
		_updateTick20 = false;

		_updateTick01 = false;
		_updateTick02 = false;
		_updateTick20 = false;
		
		_lowUpdateTick += _fixedDeltaScaleTime;
		// For example, with a 0.1 second period and 0.03 second scaled steps, the fourth step
		// reaches 0.12 and fires _updateTick with _daltaUpdateTick 0.12; _updateTick01 fires on
		// every 2nd such tick, _updateTick02 on every 4th, _updateTick05 on every 10th and
		// _updateTick20 every _updatePeriod20 ticks.
		if ( _lowUpdateTick > _lowUpdatePeriod ) {
			_updateTick = true;
			
			_daltaUpdateTick = _lowUpdateTick;
			_lowUpdateTick = 0f;
			
			_updateInc01++;
			if ( _updateInc01 >= 2 ) { _updateTick01 = true; _updateInc01 = 0; }
			
			_updateInc02++;
			if ( _updateInc02 >= 4 ) { _updateTick02 = true; _updateInc02 = 0; }
			
			_updateInc05++;
			if ( _updateInc05 >= 10 ) { _updateTick05 = true; _updateInc05 = 0; }
			
			_updateInc20++;
			if ( _updateInc20 >= _updatePeriod20 ) { _updateTick20 = true; _updateInc20 = 0; }
		}
	}

    /// <summary>
    /// Skipped while paused because the background thread then calls _FixedUpdate itself with its
    /// own measured time.
    /// </summary>
    private void FixedUpdate() {
		if ( !_appPause ) _FixedUpdate( UnityEngine.Time.fixedTime, UnityEngine.Time.fixedDeltaTime );
	}

	/// <summary>
	/// Called from Update on the main thread, and from BackgroundThread while the app is paused in
	/// _inGame2.
	/// </summary>
	private void _Update() {
		if ( _firstUpdate >= 0 ) {
			if ( _firstUpdate == 0 ) Init();
			_firstUpdate--;
		}
		
		// The retry after a connect exception counts down in UI time and fires once, being set to
		// zero before TryConnect.
		if ( _retryConnectTimeOnException > 0f ) {
			_retryConnectTimeOnException -= gu._uiDeltaTime;
			if ( _retryConnectTimeOnException < 0f ) {
				_retryConnectTimeOnException = 0f;
				
				TryConnect( false );
			}
		}
		
		// In disabled mode no networking runs; the first frame builds a local netPlayer from the
		// app manager's player, if one exists, and later frames only update items.
		if ( _disable ) {
			if ( !_disableFirstUpdate ) {
				_disableFirstUpdate = true;
				if ( SceneGame._game != null && SceneGame._game._appManager != null && SceneGame._game._appManager._myPlayer != null ) {
					_localPlayer = new netPlayer( SceneGame._game._appManager._myPlayer._charID, SceneGame._game._appManager._myPlayer.name, true );
				}
			}
			itemData.UpdateAll( _listItemData );
			return;
		}
		
		// In _inGame2 incoming commands are drained until DispatchIncomingCmd returns false; other
		// states call Service instead.
		if ( _status == ClientStatus._inGame2 ) while ( DispatchIncomingCmd() );
		else Service();
		
		// Buffered actions are replayed only once the local player is ready in the stage and the
		// app manager has its first app, so their target characters can exist.
		if ( !_appPause && _localPlayer != null && _localPlayer._readyStage && SceneGame._game != null && SceneGame._game._appManager != null && SceneGame._game._appManager._firstApp ) {
			if ( _eventFlagBeforeCreate != null ) {
				// Flag IDs 1 to 20 map to _evtFlag indexes 0 to 19; any other ID is removed
				// without effect.
				while ( _eventFlagBeforeCreate.Count > 0 ) {
					int flagID = _eventFlagBeforeCreate[0];
					if ( flagID >= 1 && flagID <= 20 ) SceneControl._control._evtFlag[flagID - 1] = true;
					
					_eventFlagBeforeCreate.RemoveAt( 0 );
				}
				
				_eventFlagBeforeCreate.Clear();
				_eventFlagBeforeCreate = null;
			}
			if ( _groupIDBeforeCreate != null ) {
				// After each removal the scan restarts from the start because the indexes have
				// shifted; groups not yet found stay queued for a later frame, and the list is set
				// to null only when a pass begins with it empty.
				loop0: {
					int i2Max = _groupIDBeforeCreate.Count;
					for (int i2 = 0; i2 < i2Max; i2++) {
						foreach ( appGroup ag in SceneGame._game._appManager._appGroup ) {
							if ( ag != null && ag._groupID == _groupIDBeforeCreate[i2] ) {
								SceneGame._game._appManager.RecvRunEndGroupEvent( ag );
								_groupIDBeforeCreate.RemoveAt( i2 );
								goto loop0;
							}
						}
					}
					if ( i2Max <= 0 ) {
						_groupIDBeforeCreate.Clear();
						_groupIDBeforeCreate = null;
					}
				}
			}
			
			if ( _objActionBeforeStart != null ) {
				loop1: {
					int i2Max = _objActionBeforeStart.Count;
					for ( int i2 = 0; i2 < i2Max; i2++ ) {
						// Key 4 of each buffered hashtable holds the target character ID; an entry
						// waits until that character has appeared and is not dead, and if it has
						// no _netInfo the entry is removed without being delivered.
						charBase ch = SceneGame.GetChar((short) _objActionBeforeStart[i2][(byte)4] );
						if ( ch != null && ch._isAppear && !ch._isDeath ) {
							if ( ch._netInfo != null ) ch._netInfo.RecvObjAction( _objActionBeforeStart[i2] );
							_objActionBeforeStart.RemoveAt( i2 );
							goto loop1;
						}
					}
					if ( i2Max <= 0 ) {
						_objActionBeforeStart.Clear();
						_objActionBeforeStart = null;
					}
				}
			}
			
			if ( _objEventActionBeforeStart != null ) {
				loop2: {
					int i2Max = _objEventActionBeforeStart.Count;
					for ( int i2 = 0; i2 < i2Max; i2++ ) {
						charBase ch = SceneGame.GetChar((short) _objEventActionBeforeStart[i2][(byte)4] );
						if ( ch != null && ch._isAppear && !ch._isDeath ) {
							if ( ch._netInfo != null ) ch._netInfo.RecvObjEventAction( _objEventActionBeforeStart[i2] );
							_objEventActionBeforeStart.RemoveAt( i2 );
							goto loop2;
						}
					}
					if ( i2Max <= 0 ) {
						_objEventActionBeforeStart.Clear();
						_objEventActionBeforeStart = null;
					}
				}
			}
				
			// Deaths received before the character was created are applied by destroying it once
			// it has appeared alive.
			if ( _deathBeforeCreate != null ) {
				loop3: {
					int i2Max = _deathBeforeCreate.Count;
					for ( int i2 = 0; i2 < i2Max; i2++ ) {
						charBase ch = SceneGame.GetChar( _deathBeforeCreate[i2] );
						if ( ch != null && ch._isAppear && !ch._isDeath ) {
							ch.SetDestroy( float.MaxValue );
							_deathBeforeCreate.RemoveAt( i2 );
							goto loop3;
						}
					}
					if ( i2Max <= 0 ) {
						_deathBeforeCreate.Clear();
						_deathBeforeCreate = null;
					}
				}
			}
				
		}
		
		itemData.UpdateAll( _listItemData );
		
		if ( _updateTick ) {
			// A nonzero timestamp marks a pending request; it is zeroed before sending so each
			// request goes out once, when gu.TickInterval of the stored tick and the current tick
			// falls to _threadUpdateTime or below.
			if ( _curCoinTime != 0 && gu.TickInterval( _curCoinTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curCoinTime = 0;
				SendReqGetCoin();
			}
			if ( _curDSTime != 0 && gu.TickInterval( _curDSTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curDSTime = 0;
				SendReqGetDS();
			}
			if ( _curIWTime != 0 && gu.TickInterval( _curIWTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curIWTime = 0;
				SendReqGetIW();
			}
			if ( _curMPTime != 0 && gu.TickInterval( _curMPTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curMPTime = 0;
				SendReqGetMP();
			}
		}
		
		// The countdown runs only while the game result window is open; when it expires the dialog
		// is shown unless both the inventory and mission windows are open, and its index is 14
		// plus the item class minus 1, so class 3 gives 16.
		if ( _skillLearnShowTime > 0f && UIManagerGame._this._winGameResult != null ) {
			_skillLearnShowTime -= gu._uiDeltaTime2;
			if ( _skillLearnShowTime < 0f && SceneGame._game != null ) {
				if ( UIManagerGame._this._winGameInven == null || UIManagerGame._this._winMission == null ) {
					if ( _skillLearnItem._itemName == null ) _skillLearnItem.Update();
					popupMessage2._param1 = _skillLearnItem._itemName;
					UIManagerGame._this.CreateWin_DialogMessage( SceneGame._game._selectChar, 14 + ( _skillLearnItem._proto._class - 1 ), "#dlg_zone_skillLearn" );
				}
				// Cleared whether or not the dialog was shown, so it is never retried.
				_skillLearnItem = null;
				_skillLearnShowTime = 0f;
			}
		}

		if ( !_appPause ) {
			if ( _status == ClientStatus._inGame1 || _status == ClientStatus._inGame2 ) {
				if ( IsMasterClientPlayer(null) ) {
					ProcessGameMasterClient( false, false );
				}
				// Every 2 seconds in multiplayer _inGame2, the newest action send time among
				// managed characters is found; with server time 50000, newest 44000 and a 5000
				// threshold the 6000 ms gap sends an alive signal, so it goes out only when no
				// recent action did.
				if ( _status == ClientStatus._inGame2 && _soloGamePlayMode == 0 && SceneGame._game != null && SceneGame._game._selectChar != null ) {
					_playerAliveAdvTime += gu._uiDeltaTime;
					if ( _playerAliveAdvTime > 2f ) {
						_playerAliveAdvTime -= 2f;
						
						int ptms = 0;
						foreach ( charBase ch in SceneGame._listChar ) {
							if ( ch._netInfo != null && ch.IsManaged() ) {
								if ( ptms < ch._netInfo._sendActionTimeMS ) ptms = ch._netInfo._sendActionTimeMS;
							}
						}
						if ( _serverTimeMS - ptms > _playerAliveUpdateTimeMS ) {
							SendPlayerAliveSignal();
						}
					}
				}
			}
			
			if ( _reconTime > 0f ) {
				_reconTime -= gu._uiDeltaTime;
				if ( _reconTime < 0f ) {
					_reconTime = 0f;
					
					// After more than 30 attempts the reconnect stops and the timeout path runs
					// instead of creating another peer.
					if ( _reconCount > 30 ) {
						scene_lobby._alreadyShowedNotice = -1;
						_msgPopupID = 0;
						
						_AlreadyDisconnectPopup = true;
						ReconnectionStep1( LanguageManager.getText("timeOutServer", true), true );
					} else {
						if ( _reconPeer != null ) {
							_reconPeer.Disconnect();
							_reconPeer = null;
						}
						
						if ( _reconPeer == null ) {
							// A peer ID of -1 does not overwrite the saved one, so the last valid
							// ID is kept for the reconnect.
							int savePeer = Convert.ToInt32( _peer.PeerID );
							if ( savePeer != -1 ) _savePeerID = savePeer;
							if ( _savePeerID != -1 ) {
								if ( _reconTime <= 0f ) {
									_reconCount++;
									_reconTime = 1.5f;	// x + 1.5 초 이후 재접속
								}
								
								CreateReconPeer();
							}
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// The paused branch repeats the pending-request checks because _Update does not run while
	/// paused, refreshing _sysTickCount first.
	/// </summary>
	private void Update() {
		if ( gu._paused ) {
			_sysTickCount = gu.Tick( Environment.TickCount );
			
			if ( _curCoinTime != 0 && gu.TickInterval( _curCoinTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curCoinTime = 0;
				SendReqGetCoin();
			}
			if ( _curDSTime != 0 && gu.TickInterval( _curDSTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curDSTime = 0;
				SendReqGetDS();
			}
			if ( _curIWTime != 0 && gu.TickInterval( _curIWTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curIWTime = 0;
				SendReqGetIW();
			}
			if ( _curMPTime != 0 && gu.TickInterval( _curMPTime, _sysTickCount ) <= _threadUpdateTime ) {
				_curMPTime = 0;
				SendReqGetMP();
			}
		}
		
		// Converts the millisecond tick difference to seconds; ticks 1016 after 1000 give 0.016.
		_deltaSysTick = 0.001f * ( _sysTickCount - _prevTickCount );
		_prevTickCount = _sysTickCount;
		
		if ( !_appPause ) {
			_Update();
		}

		// A value of 1 asks for the current zone to be restarted: the game ends and the same zone
		// proto is loaded again, and the flag is cleared first so this happens once.
		if ( !_appPause && _setStartFromGame == 1 ) {
			_setStartFromGame = 0;
			SceneGame._game.GatherDestroyObjectsOnLoadAdditive();
			SceneBase.ClearListGUIDraw();
			EndGame();
			
			protoZone proto = gProto._this.GetProtoZone( _this._curZoneProtoID );
			LoadGame( _fadeOutLoadGame, proto, _curZoneProtoID );
		}
		
		// float.MaxValue turns the retry off; while the peer stays disconnected and unpaused the
		// time accumulates, and every 5 seconds the peer is dropped and a new connect is tried,
		// while a connected or paused state resets the count to zero.
		if ( _retryConnectAdvTime != float.MaxValue ) {
			if ( !_appPause && _peer.PeerState == PeerStateValue.Disconnected ) {
				_retryConnectAdvTime += gu._uiDeltaTime;
				if ( _retryConnectAdvTime > 5 ) {
					_retryConnectAdvTime -= 5;
					_peer = null;
					TryConnect( true );
				}
			} else {
				_retryConnectAdvTime = 0f;
			}
		}
	}
	
	/// <summary>
	/// Thread entry point; the parameter is the object array built in OnApplicationPause, holding
	/// the netPeer at index 0.
	/// </summary>
	public static void CreateBackgroundThread( object _param ) {
		object[] param = (object[]) _param;
		netPeer _this = (netPeer) param[0];
		_this.BackgroundThread();
	}
	
	/// <summary>
	/// Subtracting the period instead of zeroing keeps the remainder, so heartbeats stay on
	/// schedule when steps do not divide the period evenly.
	/// </summary>
	private void SendHeartBeat( float dTime, float heartBeatPeriodTime ) {
		_heartBeatUpdateTime += dTime;
		if ( _heartBeatUpdateTime > heartBeatPeriodTime ) {
			_heartBeatUpdateTime -= heartBeatPeriodTime;
			SendHeartBeat();
		}
	}
	
	/// <summary>
	/// Loops until _setThreadExit is set, measuring milliseconds since the thread started to decide
	/// whether a long pause should drop the connection or leave the room.
	/// </summary>
	private void BackgroundThread() {
		_setThreadExit = false;
		_curBGTimeMS = 0;
		int tickTime = gu.Tick( Environment.TickCount );
		int tickTime2 = tickTime;
		while ( true ) {
			if ( _setThreadExit ) break;
			
			// While paused and connected a heartbeat goes out every 10 seconds, counted in
			// _threadUpdateDTime steps, one per pass.
			if ( _appPause && _peer != null && _peer.PeerState == PeerStateValue.Connected ) SendHeartBeat( _threadUpdateDTime, 10f );
			
			int curTickMS = gu.Tick( Environment.TickCount );
			_curBGTimeMS = gu.TickInterval( curTickMS, tickTime );
			
			// Past _pauseDisconnectTime all reconnect state is cleared, the peer is disconnected,
			// and the thread sets its own exit flag.
			if ( !_inappPopup && _curBGTimeMS > _pauseDisconnectTime ) {
				if ( _reconPeer != null ) {
					_reconPeer.Disconnect();
					_reconPeer = null;
				}
				_reconTry = 0;
		
				_savePeerID = -1;	// 재접속시 필요
				_reconTime = 0f;	// 타임아웃 접속 시 필요
				_reconCount = 0;	// 타임아웃 접속 시 필요
				_listRegSend.Clear();
				
				_AlreadyDisconnectPopup = false;
			
				_connectGameServer = false;
				_msgPopupID = -1;
				_leaveLoadLobby = false;
				_sceneLoad_EndGame = false;
				_sceneLoad_LeaveGameRoom_JoingLobby = 0;
				_isExceptionOnConnect = false;
				
				_pauseLobbyEscape = false;
				
				_sceneLoad_LeaveGameRoom_JoingLobby = -1;
				_setThreadExit = true;
				_peer.Disconnect();
			} else if ( !_inappPopup && !introChar._isRunning && _msgPopupID >= 0 && _msgPopupID != 2 && _curBGTimeMS > 180000 && _status == ClientStatus._inGame1 ) {
				if ( _savePeerID != -1 ) {
					if ( _reconPeer != null ) {
						_reconPeer.Disconnect();
						_reconPeer = null;
					}
					_reconTry = 0;
		
					_savePeerID = -1;	// 재접속시 필요
					_reconTime = 0f;	// 타임아웃 접속 시 필요
					_reconCount = 0;	// 타임아웃 접속 시 필요
					_listRegSend.Clear();
					
					_AlreadyDisconnectPopup = false;
			
					_connectGameServer = false;
					_msgPopupID = -3;
					_leaveLoadLobby = false;
					_sceneLoad_EndGame = false;
					_sceneLoad_LeaveGameRoom_JoingLobby = 0;
					_isExceptionOnConnect = false;
					_pauseLobbyEscape = false;
					
					_sceneLoad_LeaveGameRoom_JoingLobby = -1;
					_setThreadExit = true;
					_peer.Disconnect();
				} else {
					SendLeaveRoom();
					
					UIManagerGame._this.CloseWin( false );
					if ( UIManagerGame._this._winGameInven != null ) UIManagerGame._this._winGameInven.CloseWin();
					if ( UIManagerGame._this._winInvenUpgrade != null ) UIManagerGame._this._winInvenUpgrade.CloseWin();
					if ( UIManagerGame._this._winSkill != null ) UIManagerGame._this._winSkill.CloseWin();
					if ( UIManagerGame._this._winMission != null ) UIManagerGame._this._winMission.CloseWin();
					
					if ( scene_lobby._this != null && scene_lobby._this._inGameRoom.IsShow() != 0 ) scene_lobby._this._btn_InGameRoomBack._pressExe = -1;
					else if ( scene_lobby._this != null && scene_lobby._this._zoneSelect.IsShow() != 0 ) { scene_lobby._this._btn_zoneSelectBack._pressExe = -1; scene_lobby._this._btn_zoneSelectBack.InterceptNextFrame( frameType.GameTypeSelect ); }
					
					_msgPopupID = 2;
					_leaveLoadLobby = false;
					_sceneLoad_EndGame = false;
					_sceneLoad_LeaveGameRoom_JoingLobby = 0;
				}
			} else if ( !_inappPopup && !introChar._isRunning && !_soloPlay && _msgPopupID >= 0 && _msgPopupID != 2 && _curBGTimeMS > 180000 ) {
				if ( _status == ClientStatus._inGame2 || _status == ClientStatus._tryloadGameData || _status == ClientStatus._loadGameData ) {
					if ( _savePeerID != -1 ) {
						if ( _reconPeer != null ) {
							_reconPeer.Disconnect();
							_reconPeer = null;
						}
						_reconTry = 0;
			
						_savePeerID = -1;	// 재접속시 필요
						_reconTime = 0f;	// 타임아웃 접속 시 필요
						_reconCount = 0;	// 타임아웃 접속 시 필요
						_listRegSend.Clear();
						
						_AlreadyDisconnectPopup = false;
				
						_connectGameServer = false;
						_msgPopupID = -3;
						_leaveLoadLobby = false;
						_sceneLoad_EndGame = false;
						_sceneLoad_LeaveGameRoom_JoingLobby = 0;
						_isExceptionOnConnect = false;
						_pauseLobbyEscape = false;
						
						_sceneLoad_LeaveGameRoom_JoingLobby = -1;
						_setThreadExit = true;
						_peer.Disconnect();
					} else {
						SendLeaveRoom();
						_msgPopupID = 2;
						_leaveLoadLobby = false;
						_sceneLoad_EndGame = false;
						_sceneLoad_LeaveGameRoom_JoingLobby = -1;
					}
				}
			}
			
			// While _inGame2 and not paused in game, this thread advances gu time by the real
			// elapsed milliseconds and runs a full frame; ticks 2050 after 2000 give a 0.05 second
			// step.
			if ( _status == ClientStatus._inGame2 && !gu._setPause ) {
				float dt = 0.001f * gu.TickInterval( curTickMS, tickTime2 );
				tickTime2 = curTickMS;
				gu._time += dt;
				gu._deltaTime = dt;
				gu._uiTime += dt;
				gu._uiDeltaTime = dt;
				
				_FixedUpdate( gu._time, dt );
				_Update();
				
				SceneGame._game._appManager.update( gu._deltaTime, gu._uiDeltaTime );
				
				SceneGame._game.Update();
				
				if ( SceneGame._game._appManager._myPlayer != null && SceneGame._game._appManager._myPlayer._isDeath ) {
					SceneGame._game._appManager.SetPlayerRebirthInfo( SceneGame._game._appManager._myPlayer );
				} else if ( gameRebirth_win._stRebirthUITime == 0f ) {
					gameRebirth_win._stRebirthUITime = gu._uiTime + 0.5f;
				}
				
				netPeerSend._this.LateUpdate();
			} else Service();
			
			// Each pass sleeps _threadUpdateTime milliseconds, which also sets the length of a
			// heartbeat step.
			System.Threading.Thread.Sleep( _threadUpdateTime );
		}
		// The exit flag is cleared after the loop ends, so a set flag stops only the thread that
		// sees it.
		_setThreadExit = false;
	}
	
	/// <summary>
	/// When the app is paused and no button is waiting, the client backs out of lobby screens or
	/// tells the server it paused, then starts the background thread; resuming stops that thread
	/// before the client re-syncs.
	/// </summary>
	public void OnApplicationPause( bool paused ) {
		_prevAppPause = _appPause;
		_appPause = paused;
		
		if ( paused && !BtnBase._stillWaiting ) {
			if ( !googlePlay._isGoogleAchievementsUI ) {
				// A timeout reconnect already underway skips the leave and pause messages and only
				// starts the thread.
				if ( _timeOutReconPauseFlag ) goto PAUSE_PASS;

				if ( _status == ClientStatus._gameCreate || _status == ClientStatus._inLobby ) {
					SendLeaveRoom();

					UIManagerGame._this.CloseWin( false );
					if ( UIManagerGame._this._winGameInven != null ) UIManagerGame._this._winGameInven.CloseWin();
					if ( UIManagerGame._this._winInvenUpgrade != null ) UIManagerGame._this._winInvenUpgrade.CloseWin();
					if ( UIManagerGame._this._winSkill != null ) UIManagerGame._this._winSkill.CloseWin();
					if ( UIManagerGame._this._winMission != null ) UIManagerGame._this._winMission.CloseWin();
					
					if ( scene_lobby._this != null && scene_lobby._this._gameList.IsShow() != 0 ) scene_lobby._this._btn_GameListBack._pressExe = -1;
					else if ( scene_lobby._this != null && scene_lobby._this._gameCreate.IsShow() != 0 ) { scene_lobby._this._btn_gameCreate1Back._pressExe = -1; scene_lobby._this._btn_gameCreate1Back.InterceptNextFrame( frameType.GameTypeSelect ); }
					else if ( scene_lobby._this != null && scene_lobby._this._gameCreate2.IsShow() != 0 ) { scene_lobby._this._btn_gameCreate2Back._pressExe = -1; scene_lobby._this._btn_gameCreate2Back.InterceptNextFrame( frameType.GameTypeSelect ); }
					else if ( scene_lobby._this != null && scene_lobby._this._zoneSelect.IsShow() != 0 ) { scene_lobby._this._btn_zoneSelectBack._pressExe = -1; scene_lobby._this._btn_zoneSelectBack.InterceptNextFrame( frameType.GameTypeSelect ); }
					
					_leaveLoadLobby = false;
					_sceneLoad_EndGame = false;
					_sceneLoad_LeaveGameRoom_JoingLobby = 0;
					_msgPopupID = 0;
					_pauseLobbyEscape = true;
				} else if ( _status == ClientStatus._inGame1 || _status == ClientStatus._inGame2 ) {
					// Pausing in _inGame2 before the stage is ready leaves the room and marks a
					// return to the lobby, instead of sending a pause.
					if ( !introChar._isRunning && _msgPopupID >= 0 && _msgPopupID != 2 && _status == ClientStatus._inGame2 && ( SceneGame._game == null || SceneGame._game._appManager == null || _localPlayer == null || !_localPlayer._readyStage ) ) {
						SendLeaveRoom();
						
						_leaveLoadLobby = true;
						_sceneLoad_EndGame = false;
						_sceneLoad_LeaveGameRoom_JoingLobby = 0;
						_msgPopupID = 2;
						goto PAUSE_PASS;
					} else {
						if ( _msgPopupID >= 0 && _msgPopupID != 2 && _soloGamePlayMode == 0 ) {
							// A room master that pauses in _inGame2 gives up the role by resetting
							// _roomMasterID before the pause is sent.
							if ( _status == ClientStatus._inGame2 && _localPlayer._id == _roomMasterID ) _roomMasterID = -1;
							SendAppPause( true );	// 게임 화면에서 일시 정지
						}
					}
				}
			}
		PAUSE_PASS:
			_backgroundThread = new Thread( CreateBackgroundThread );
			_backgroundThread.Start( new object[]{ this } );
		} else if ( _prevAppPause ) {
			// The thread must be joined before resume messages are sent so it no longer calls
			// Service or updates the game at the same time.
			_setThreadExit = true;
			if ( _backgroundThread != null ) {
				_backgroundThread.Join(3000);
				_backgroundThread = null;
			}
			
			if ( _timeOutReconPauseFlag ) { _timeOutReconPauseFlag = false; }
			else if ( _status ==  ClientStatus._gameCreate || _status == ClientStatus._inLobby ) SendJoinLobby();	// 로비 화면에서 일시 정지 해제 [ 로비를 다시 서버에 요청하여 로드 ]
			else if ( _status == ClientStatus._inGame1 || _status == ClientStatus._inGame2 || _status == ClientStatus._tryloadGameData || _status == ClientStatus._loadGameData ) SendAppPause( false );	// 게임 화면에서 일시 정지 해제
		}
		
		Service();
	}
	
	/// <summary>
	/// Quitting runs the same teardown as destroy; a later destroy then returns early because _this
	/// is already null.
	/// </summary>
	void OnApplicationQuit() {
		OnDestroy();
	}

}
