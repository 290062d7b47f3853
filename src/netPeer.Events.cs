/*
 * Handles every server event for the Photon-based client connection. OnEvent ignores events from a
 * peer other than the current one, stamps receive times on the sender's netPlayer and on the path
 * actions of characters that sender manages, then branches on the event code. The branches share
 * state kept on netPeer: the _players dictionary, the actor id arrays, the host ids _roomMasterID
 * and _gameMasterID, the lobby slot array _userIdx, _status, and lists of events held until the
 * stage is ready. Game flow runs through the codes in order: 11 starts loading (_tryloadGameData),
 * 12 marks stage arrival (the local player's own first arrival sets _inGame2), and 13 or 14 end
 * the stage (_inGame1). Character events are looked up by the actor id under key 4 and handed to
 * that character's _netInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


/////////////////////////////////////////////////////////////////////////////////////////
// class netPeer
// : 클라이언트 위주 네트워크 접속(포톤사용).
/////////////////////////////////////////////////////////////////////////////////////////
public partial class netPeer : MonoBehaviour, IPhotonPeerListener
{
	// 서버 이벤트 처리.
	public void OnEvent( EventData photonEvent )
	{
		// 현재 Peer의 이벤트가 아니라면 무시.
		if( _curPeerID != null  &&  _curPeerID != _peer.PeerID )	// 아직 호출된적 없거나, 같지 않으면,
			return;

		// 수신 시간 기록.
		_recvTimeMS = _serverTimeMS;
		// The sender defaults to 0 when the event carries no key 254. Unless _players holds an
		// entry for 0, player then stays null, and every branch below that needs a sender skips
		// its work.
		int	senderId = 0;
		if( photonEvent.Parameters.ContainsKey( (byte)254 ) )
			senderId = (int)photonEvent[ (byte)254 ];
		netPlayer	player;
		// TryGetValue leaves player null for an unknown id. Event 255 looks the sender up again
		// after it adds the new actors to _players.
		_players.TryGetValue( senderId, out player );
		if( player != null )
			player._recvTimeMS = _serverTimeMS;
		// Marks the time of this event on the path-move action of each character that the sender
		// manages, apart from the local player's own character, so position sync can tell how
		// recent the sender's data is.
		if( _localPlayer != null )
		{
			if( player != null )
			{
				foreach( charBase ch in SceneGame._listChar )						// 리스트에 있는 연산처리대상 캐릭터들에...
				{
					// A character counts when it is a player, or when the top bit (0x80000000) of
					// its _managedID is set, and only if it has a rigid mover with a path action.
					if( ch._charID != _localPlayer._id  &&  ch.GetManagedID() == player._id )
						if( (ch.IsPlayer()  ||  (ch._managedID & 0x80000000) != 0)  &&  ch._moveRigid != null  &&  ch._moveRigid._rAction != null )	// 경로이동 액션을
							ch._moveRigid._rAction._recvActTimeMS = _serverTimeMS;	// 위치 동기화 실시.
				}
			}
		}

		// 이벤트코드에 따른 분기 처리.
		switch( photonEvent.Code )
		{
		// Only posts the shutdown notice to chat and the log. No connection state changes here.
		case 5:
			AddChat( chatType.System1, LanguageManager.getText( "server_shutdown" ), true );
			Debug.Log( "잠시후 서버가 종료됩니다." );
			break;
		// Replaces the actor list from key 252. With more than one actor it sorts the list and
		// switches to Multi, so the smallest id becomes room host. Example: [7,3,5] sorts to
		// [3,5,7] and _roomMasterID = 3. A single actor does not reset the mode to Solo here.
		case 255:
		{
			_actorIdInGame = (int[])photonEvent[ (byte)252 ];							// 게임에 참가중인 모든 사람들
			if( _actorIdInGame.Length > 1 )
			{
				_soloGamePlayMode = GameMode.Multi;
				System.Array.Sort( _actorIdInGame );
			}
			_roomMasterID = _actorIdInGame[0];
			// The game master is only filled when it is still 0, so a join never takes the role
			// from a current master.
			if( _gameMasterID == 0 )
				_gameMasterID = _actorIdInGame[0];
			
			// 가장 최근 정보로 업데이트!
			Hashtable localInfo = (Hashtable)photonEvent[ (byte)249 ];
			// The sender's property table overwrites any older one kept under the same sender id.
			if( localInfo != null )
				_actorProperties[ senderId ] = localInfo;
		
			// 관리 목록에 없는 참여자 추가.
			foreach( int id in _actorIdInGame )
				if( !_players.ContainsKey( id ) )
					_players[ id ] = new netPlayer( id, null, false );
			// Looks the sender up again, because the loop above may have just created its
			// netPlayer, and stamps its receive time.
			if( player == null )
				_players.TryGetValue( senderId, out player );
			if( player != null )
				player._recvTimeMS = _serverTimeMS;
			// When someone other than the local player joined, the local ready and pause state is
			// sent to that sender alone. Otherwise both are sent with target 0.
			if( _localPlayer != null  &&  _localPlayer._id != senderId )
			{
				SendGameReady( _readyBtn, senderId );										// 클라이언트 레디상태 전송
				SendAppPause( _appPause, senderId );										// 클라이언트 App일시정지 알림.
			}
			else
			{
				SendGameReady( _readyBtn, 0 );												// 클라이언트 레디상태 전송
				SendAppPause( _appPause, 0 );												// 클라이언트 App일시정지 알림.
			}

			// 참가한 사용자들의 리스트를 출력하기 위해 실내대기실 슬롯 설정을 위한 내용.
			for( int i = 0, iEnd = _actorIdInGame.Length;  i < iEnd;  ++i )
			{
				// Writes the sender into the slot whose index matches its position in the sorted
				// actor list. Example: actors [3,5,7] with sender 7 gives _userIdx[2] = 7.
				if( _actorIdInGame[i] == senderId )
				{
					_userIdx[i] = (short)senderId;
					break;
				}
			}
			// The create and list panels are hidden once the client is inside a room.
			if( scene_lobby._this != null )
			{
				scene_lobby._this._gameCreate.Hide();
				scene_lobby._this._gameList.Hide();
			}

			// 알림 메시지.
			if( player == null )
				Message( "게임접속 null " + senderId );
		}
			break;
		// A sender leaving. The actor list from key 252 is the list that remains after that sender
		// left.
		case 254:
		{
			_actorIdInGame = (int[])photonEvent[ (byte)252 ];							// 게임에 참가중인 모든 사람들

			// With one actor left the game turns Solo and clears all capsule objects.
			if( _actorIdInGame.Length == 1 )
			{
				_soloGamePlayMode = GameMode.Solo;											// 게임이 시작하기 전 세팅으로, 바닥에 캡슐물체가 깔리기 때문에 이를 삭제한다.
				objCollCapsule.DestroyAll();												
			}
			else																			
			{
				System.Array.Sort( _actorIdInGame );
			}

			// 새 HOST 결정.
			if( _status == ClientStatus._inGame2 )
			{
				// During play the new host is the first id, in sorted order, whose player is not
				// app-paused and is not the one leaving. If none qualifies, _roomMasterID keeps
				// its old value.
				foreach( int id in _actorIdInGame )
				{
					if( !_players[ id ]._appPause  &&  _players[ id ]._id != senderId )
					{
						_roomMasterID = id;
						break;
					}
				}
			}
			else if( _roomMasterID == senderId )
			{
				// Outside play the host only changes when the leaver was host, and then goes to
				// the smallest remaining id.
				_roomMasterID = _actorIdInGame[0];
			}

			// 나간 사람이 게임진행 권장.
			if( _gameMasterID == senderId )
				_gameMasterID = _roomMasterID;				// HOST한테 게임진행 권장을 맡긴다.

			// 나간 사람이 관리하던 몬스터 이관.
			SceneGame.SetManagedObj( senderId );

			// 나간 사람의 캐릭터는 즉시 죽여야 한다. (자동삭제 느림)
			if( _status == ClientStatus._inGame2 )
			{
				// During play the leaver's character is marked dead and destroyed at once, rather
				// than waiting for it to be cleaned up on its own.
				charBase ch = SceneGame.GetChar( senderId );
				if( ch != null )
				{
					ch._isDeath = true;
					ch.SetDestroy( 0.0f, true, false );
				}
			}

			// 퇴장 알림.
			if( _localPlayer != null  &&  _localPlayer._id != senderId  &&  _players[ senderId ] != null )		// 내가 보냈다면 메시지 불필요.
			{
				// The leave message uses the ban text when event 34 recorded this sender in
				// _banPlayerID, and that record is cleared here.
				_players[ senderId ].DelUserList();

				if( _banPlayerID == senderId )
				{
					_banPlayerID = 0;
					AddChat( chatType.System1, string.Format( LanguageManager.getText( "game_user_ban" ), player.GetName() ), true );
				}
				else
				{
					AddChat( chatType.System1, string.Format( LanguageManager.getText( "game_user_out" ), player.GetName() ), true );
				}
			}

			// 나간 사람이 실내대기실 슬롯팀에 앉아 있었다면, 슬롯을 앞으로 연결.
			for( int i = 0, iEnd = _userIdx.Length;  i < iEnd;  ++i )
			{
				// Closes the gap left by the leaver by shifting later slots forward and zeroing
				// the last one. Example: [3,5,7,9] with leaver 5 becomes [3,7,9,0].
				if( _userIdx[i] == senderId )
				{
					for( int j = i + 1;  j < iEnd;  ++j )
						_userIdx[j - 1] = _userIdx[j];
					_userIdx[ iEnd - 1 ] = 0;
					break;
				}
			}

			// 게임방이 보이는 중이면 팀 버튼 갱신.
			if( scene_lobby._this != null )
			{
				// Team buttons are only refreshed while the room panel is on screen.
				if( scene_lobby._this._gameRoom.IsShow() )
					scene_lobby._this._gameRoom.SetTeamButtons( null, false );
			}

			// 목록에서 퇴출.
			if( _actorProperties.ContainsKey( senderId ) )
				_actorProperties.Remove( senderId );

			// 관리 목록에서 제거.
			_players.Remove( senderId );

			// 마지막 남은 사람을 HOST시키기.
			if( _localPlayer._id != senderId )
				if( _players.Count == 1 )
					_gameMasterID = _roomMasterID = _actorIdInGame[ 0 ];
				
			// 스테이지에 도착해 있는 사람 목록 갱신.
			if( _status == ClientStatus._inGame2 )
			{
				// Rebuilds _actorIdInStage (every player with _readyStage) and _otherIdInStage
				// (the same minus the local player). Each is built in two passes, count then fill,
				// and then sorted. An array is null when no one qualifies. Event 12 uses the same
				// rebuild, so the two must stay alike.
				int		nChar = 0;
				foreach( netPlayer p in _players.Values )		// 스테이지에 도착해 있는 사람들로 _actorIdInStage[] 갱신
				{
					if( p._readyStage )
						++nChar;
				}
				_actorIdInStage = null;
				if( nChar > 0 )
				{
					_actorIdInStage = new int[ nChar ];
					nChar = 0;
					foreach( netPlayer p in _players.Values )
					{
						if( p._readyStage )
							_actorIdInStage[ nChar++ ] = p._id;
					}
					System.Array.Sort( _actorIdInStage );
				}
				nChar = 0;
				foreach( netPlayer p in _players.Values )		// 나 이외에 스테이지에 도착해 있는 사람들로 _otherIdInStage[] 갱신
				{
					if( p._readyStage  &&  _localPlayer._id != p._id )
						++nChar;
				}
				_otherIdInStage = null;
				if( nChar > 0 )
				{
					_otherIdInStage = new int[ nChar ];
					nChar = 0;
					foreach( netPlayer p in _players.Values )
					{
						if( p._readyStage  &&  _localPlayer._id != p._id )
							_otherIdInStage[ nChar++ ] = p._id;
					}
					System.Array.Sort( _otherIdInStage );
				}
			}

			// All remaining actors count as loaded when the number in the game equals the number
			// on the stage.
			if( _status == ClientStatus._inGame2  &&  _localPlayer != null  &&  _localPlayer._id != senderId  &&  _actorIdInGame.Length == _actorIdInStage.Length )
				_isStageAllLoad = true;
		}
			break;
		// Chat and system messages. sysType comes from key 3 of the payload when it is present,
		// and otherwise from the event code.
		case 1:
		case 2:
		case 3:
		case 4:
		{
			Hashtable val = (Hashtable)photonEvent[ (byte)245 ];
			byte	sysType = 0;
			// Fallback mapping: code 1 gives 0, code 2 gives 1, code 4 gives 2 and code 3 gives 3.
			// The values 4 and 10 can only come from key 3.
			if( val.ContainsKey( (byte)3 ) )
				sysType = (byte)val[ (byte)3 ];
			else
			if( photonEvent.Code == 1 )			sysType = 0;
			else if( photonEvent.Code == 2 )	sysType = 1;
			else if( photonEvent.Code == 4 )	sysType = 2;
			else if( photonEvent.Code == 3 )	sysType = 3;
			// While the intro is running, messages with sysType 0, 3, 4 or 10 are dropped. Because
			// this is a break inside the case, the rest of OnEvent is skipped for the event too.
			if( ( introChar._isRunning ) && ( sysType == 0 || sysType == 3 || sysType == 4 || sysType == 10 ) )		// 인트로 중에는 이 메시지들을 무시
				break;

			// sysType 1 carries no sender name, so the text is shown on its own. Any other type is
			// shown as "name: text".
			string	senderName = sysType != 1 ? (string)val[ (byte)2 ] : null;
			string	msg = (string)val[ (byte)1 ];

			chatType	chType;
			// sysType 1 always shows as System1. Otherwise the code decides: 1 gives Default, 2
			// gives System1, 3 gives All and 4 gives Default. Example: code 3 with key 3 = 1 shows
			// as System1 with no name.
			if( sysType == 1 )				chType = chatType.System1;
			else if( photonEvent.Code == 1 )	chType = chatType.Default;
			else if( photonEvent.Code == 2 )	chType = chatType.System1;
			else if( photonEvent.Code == 3 )	chType = chatType.All;
			else								chType = chatType.Default;

			AddChat( chType, senderName != null ? senderName + ": " + msg : msg, true );				
			break;
		}
		// A rank notice. Key 1 is compared with the database id of the current character to decide
		// whether the notice is about this player.
		case 23:
		{
			Hashtable val = (Hashtable)photonEvent[ (byte)245 ];
			long		dbID = (long)val[ (byte)1 ];
			string		name = (string)val[ (byte)2 ];
			byte		type = (byte)val[ (byte)3 ];
			byte		ranking = (byte)val[ (byte)4 ];

			charData	ch = GetCurCharData();
			// For this player a popup, a chat line and a mission update follow, for type 1 or type
			// 2. Anyone else's rank only produces a System2 chat line. Other types do nothing.
			if( ch != null  &&  dbID == ch._id )	// rankAlarmToMe
			{
				if( type == 1 )
				{
					UIManagerGame._this.CreateWin_RankMessage( 10000.0f, 30160.0f, string.Format( LanguageManager.getText( "rank_msg_6" ), ranking ) );
					AddChat( chatType.System1, string.Format( LanguageManager.getText( "rank_msg_8" ), ranking, name ), false );
					missionData.MissionUpdate( missionType.rank1, null, ranking, 0, 0.0f, 0 );
				}
				else if( type == 2 )
				{
					UIManagerGame._this.CreateWin_RankMessage( 10000.0f, 30160.0f, string.Format( LanguageManager.getText( "rank_msg_7" ), ranking ) );
					AddChat( chatType.System1, string.Format( LanguageManager.getText( "rank_msg_9" ), ranking, name ), false );
					missionData.MissionUpdate( missionType.rank2, null, ranking, 0, 0.0f, 0 );
				}
			}
			else											// rankAlarmToElse
			{
				if( type == 1 )
				{
					AddChat( chatType.System2, string.Format( LanguageManager.getText( "rank_msg_8" ), ranking, name ), true );
				}
				else if( type == 2 )
				{
					AddChat( chatType.System2, string.Format( LanguageManager.getText( "rank_msg_9" ), ranking, name ), true );
				}
			}
		}
			break;		
		// Updates the room list. Each key is a room name id. A string value updates or adds that
		// room, and a null value deletes it.
		case 6:
		case 7:
		{
			Hashtable gameInfo = (Hashtable)photonEvent[ (byte)245 ];				// 게임정보
			foreach( string ridStr in gameInfo.Keys )								// 게임정보 갱신.
			{
				string	info = (string)gameInfo[ ridStr ];
				if( info != null )													// 정보 갱신 or 추가
				{
					gameRoomStat	pGRoom = null;
					foreach( gameRoomStat rs in _gameRoomList )
					{
						if( rs._nameId == ridStr )
						{
							pGRoom = rs;
							rs.Set( ridStr, info );
							break;
						}
					}

					// Only code 6 adds rooms that are not known yet. Code 7 only updates rooms
					// already in the list.
					if( photonEvent.Code == 6  &&  pGRoom == null )	// 추가
					{
						pGRoom = new gameRoomStat( ridStr, info );
						_gameRoomList.Add( pGRoom );

						// 게임목록에 보관.
						if( scene_lobby._this != null  &&  scene_lobby._this._games._Show )
							scene_lobby._this._games.AddItemGameRoom( pGRoom );
					}
				}
				else																// 삭제
				{
					// 게임목록에 보관중인 것 삭제.
					if( scene_lobby._this != null )
					{
						// The lobby slot is only flagged with _setDelete, so the lobby list
						// removes it later, not inside this loop.
						foreach( slotItem_gameList rsi in scene_lobby._this._games._listItemBtn )
						{
							if( rsi._gameRoom != null  &&  rsi._gameRoom._nameId == ridStr )
							{
								rsi._setDelete = true;
								break;
							}
						}
					}
					// The break right after Remove is required, because continuing a foreach over
					// a list that has just changed would throw.
					foreach( gameRoomStat rs in _gameRoomList )
					{
						if( rs._nameId == ridStr )
						{
							_gameRoomList.Remove( rs );
							break;
						}
					}
				}
			}
		}
			break;
		// Spreads traffic across matching games. The delay is _lowUpdatePeriod times the game
		// count, at least _threadUpdateDTime when there is any game, and at most 5 seconds.
		// Example: a period of 0.1 with 20 games gives 2.0; with 80 games it gives 8.0, which is
		// capped to 5.0. A count of 0 gives 0.
		case 8:
		{
			Hashtable val = (Hashtable)photonEvent[ (byte)245 ];
			_matchingGameCount = (short)val[ (byte)1 ];
			_matchingGameTraffic = _lowUpdatePeriod * _matchingGameCount;
			if( _matchingGameTraffic < _threadUpdateDTime  &&  _matchingGameCount > 0 )
				_matchingGameTraffic = _threadUpdateDTime;
			if( _matchingGameTraffic > 5.0f )		// 너무 느려지면 싫으니까..
				_matchingGameTraffic = 5.0f;
		}
			break;
		// Records stage, round-trip time and fps on the local player, then sends them.
		case 17:
		{
			Hashtable val = (Hashtable)photonEvent[ (byte)245 ];
			byte		stage = (byte)val[ (byte)1 ];
			if( _localPlayer != null )
			{
				_localPlayer.SetClientInfo( stage, _peer.RoundTripTime, (int)SceneBase._base._fps );
				SendGetClientInfo();
			}
		}
			break;
		// Stores the sender's tick and latency values as reported.
		case 18:
			if( player != null )
			{
				Hashtable val = (Hashtable)photonEvent[ (byte)245 ];
				player._checkTick = (byte)val[ (byte)1 ];								// 현재 Tick값
				player._netLatency_systemScoreFps = (short)val[ (byte)2 ];				// 현재 지연값
			}
			break;
		// Game master handover. Key 1 holds the new master and key 2 the reason.
		case 19:
		{
			Hashtable val = (Hashtable)photonEvent[ (byte)245 ];
			int	masterId = (int)val[ (byte)1 ];
			byte reason = (byte)val[ (byte)2 ];
			// Reason 1 moves the monsters to the new master. This must run before _gameMasterID is
			// overwritten, because the match uses the old master's id.
			if( reason == 1 )											// 이전 관리자의 몬스터를 새 관리자에게 넘긴다.
			{
				foreach( charBase ch in SceneGame._listChar )
				{
					if( !ch.IsPlayer()  &&  ch.GetManagedID() == _gameMasterID )	// 자기가 관리하는 몹
						ch._managedID = masterId;									// 새로운 사람이 관리
				}
			}
			_gameMasterID = masterId;

			// 방장이 없으면 보낸 사람을 Host로.
			if( _status == ClientStatus._inGame2  &&  _roomMasterID == -1 )
				_roomMasterID = player._id;
		}
			break;
		// The sender's app went to the background. The local client takes over that player's
		// character and hands off any roles the player held.
		case 20:
		{
			if( player != null )
			{
				player._appPause = true;			// 클라이언트 App일시정지 알림.
				charBase myChar = SceneGame.GetChar( player._id );
				if( myChar != null )
				{
					// The character is stopped by zeroing its input, facing and movement vectors,
					// so it stays still while paused.
					myChar._managedID = _localPlayer._id;	// 나 자신이 관리
					myChar._inputDir = myChar._moveRigid._facingDir = myChar._moveRigid._movementDir = gu._v3zero;
				}

				// 일시정지하던 사람이 게임진행 담당이라면 갱신.
				if( player._id == _gameMasterID )
				{
					ProcessGameMasterClient( true );
				}

				// 일시정지하던 사람이 HOST라면 일시정지하지 않은 사람으로 설정.
				if( _status == ClientStatus._inGame2  &&  player._id == _roomMasterID )
				{
					// The first unpaused player becomes host, in _players enumeration order, not
					// in the sorted id order used by event 254.
					foreach( netPlayer p in _players.Values )
					{
						if( !p._appPause )
						{
							_roomMasterID = p._id;
							break;
						}
					}

					// 일시정지하던 사람이 검색대장이었다면 새로운 HOST에게 넘겨주기.
					if( _gameMasterID == player._id )
						_gameMasterID = _roomMasterID;
				}

				// 일시정지하던 사람이 관리하던 NPC들 이관.
				foreach( charBase ch in SceneGame._listChar )
				{
					// Every other character the paused player managed passes to the current game
					// master. The paused player's own character stays with the local client.
					if( ch != myChar  &&  ch._managedID == player._id )
						ch._managedID = _gameMasterID;
				}
			}
		}
			break;
		// The sender came back. Ownership of its character returns to it, and the local client
		// sends it the current position of its own character and of the objects it manages.
		case 21:
		{
			if( player != null )
			{
				player._appPause = false;			// 클라이언트 App일시정지 해제 알림.
				if( SceneGame._game != null )
				{
					charBase ch = SceneGame.GetChar( player._id );
					if( ch != null )
						ch._managedID = player._id;
					int[] actorIdInGameIDArray = new int[]{ senderId };
					if( SceneGame._game._selectChar != null  &&  !SceneGame._game._selectChar._isDeath )
						SceneGame._game._selectChar._netInfo.SendCharPosDir( actorIdInGameIDArray );		// 현물림
					SceneGame.PosDirUpdateManagedObj( actorIdInGameIDArray );								// 나에게 넘어온 물림
				}
			}
		}
			break;

		// A request for info. Ability data always goes back to the sender, while avatar equipment
		// is skipped when the sender is the local player.
		case 49:
		{
			int[]	ids = new int[]{ senderId };
			if( senderId != _localPlayer._id )
				_localPlayer.SendAvaterEquipAllInfo( ids, false );
			_localPlayer.SendAbilityAllInfo( ids, false );
		}
			break;
		// Stores the new zone from key 1 and refreshes the team buttons, since entry rules can
		// change with the zone.
		case 15:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			_curZoneProtoID = (short)info[ (byte)1 ];					// 현재 존 ID
			if( scene_lobby._this != null )
				scene_lobby._this._zoneChanceDir = 1;
			if( scene_lobby._this != null  &&  scene_lobby._this._gameRoom.IsShow() )
				scene_lobby._this._gameRoom.SetTeamButtons( null, true );	// 맵밭체인지에도 입장요건이 바뀔 수 있다.
		}
			break;
		// Stores the sender's ready flag, and only for known players.
		case 9:
			if( player == null )
				break;
			else
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				player._readyGame = (bool)info[ (byte)1 ];								// 게임시작 준비가 되어있다.
			}
			break;
		// Replaces the four lobby slots from keys 1 to 4.
		case 10:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			if( scene_lobby._this != null )
			{
				// Keeps the old slots so the lobby can be told which occupants moved.
				short[]	oldUserIdx = new short[ _userIdx.Length ];
				for( int i = 0, iEnd = oldUserIdx.Length;  i < iEnd;  ++i )
					oldUserIdx[i] = _userIdx[i];

				_userIdx[ 0 ] = (short)info[ (byte)1 ];										// 게임방 실내대기실 슬롯 팀1번 ID
				_userIdx[ 1 ] = (short)info[ (byte)2 ];										// 게임방 실내대기실 슬롯 팀2번 ID
				_userIdx[ 2 ] = (short)info[ (byte)3 ];										// 게임방 실내대기실 슬롯 팀3번 ID
				_userIdx[ 3 ] = (short)info[ (byte)4 ];										// 게임방 실내대기실 슬롯 팀4번 ID

				int		slot0 = -1;
				int		slot1 = -1;
				// Collects the old occupants of up to two changed slots, leaving -1 when there are
				// fewer. Example: old [3,5,0,0] and new [5,3,0,0] give slot0 = 3 and slot1 = 5. A
				// third change ends the scan.
				for( int i = 0, iEnd = oldUserIdx.Length;  i < iEnd;  ++i )
				{
					if( oldUserIdx[i] != _userIdx[i] )
					{
						if( slot0 == -1 )
							slot0 = oldUserIdx[i];
						else
						if( slot1 == -1 )
							slot1 = oldUserIdx[i];
						else
							break;
					}
				}
				scene_lobby._this._gameRoom.RecvCharSlot( slot0, slot1 );					// 실내대기실에 있는 슬롯에 캐릭터들 배치.
			}
			else
			{
				// With no lobby scene the slots are only stored.
				_userIdx[ 0 ] = (short)info[ (byte)1 ];										// 게임방 실내대기실 슬롯 팀1번 ID
				_userIdx[ 1 ] = (short)info[ (byte)2 ];										// 게임방 실내대기실 슬롯 팀2번 ID
				_userIdx[ 2 ] = (short)info[ (byte)3 ];										// 게임방 실내대기실 슬롯 팀3번 ID
				_userIdx[ 3 ] = (short)info[ (byte)4 ];										// 게임방 실내대기실 슬롯 팀4번 ID
			}
		}
			break;
		// Game start. A repeat while already loading is ignored, so results and costs are not
		// reset or charged twice.
		case 11:
			if( _status == ClientStatus._tryloadGameData )										// _tryloadGameData 상태에서 게임시작을 수행하지 않는다.
				break;
			_status = ClientStatus._tryloadGameData;
			{
				Hashtable	info = (Hashtable)photonEvent[ (byte)245 ];
				// The one-byte seed from key 1 is also used as the game key.
				_rndSeed = (byte)info[ (byte)1 ];												// 새로운 게임을 위한 시드값
				_gameKey = _rndSeed;
				// Resetting the game master to 0 lets the first stage arrival in event 12 claim
				// the role.
				_gameMasterID = 0;
				_getGold = 0;
				_getExp = 0;
				_resultScore = 0;
				_resultHonor = 0;
				_resultPlayTime = 0;
				_isGameStart = true;
				_isStageAllLoad = false;
				_dropDistActor = -1;
				_diceItem.Clear();
				// Picked items and rewards are kept when _resultGathering is set.
				if( !_resultGathering )
				{
					_pickItem.Clear();
					ResetReward();
				}
				// _loadingTime holds the start in seconds here, and event 12 turns it into a
				// duration. Example: a start at 120000 ms stores 120.0, and arrival at 135500 ms
				// leaves 15.5.
				_gameStartTimeMS = _serverTimeMS = GetServerTime();								// 게임시작 현재 시간
				_loadingTime = 0.001f * _gameStartTimeMS;										// 로딩 시작 시간
				_appStTime = float.MaxValue;

				// 참가 인원에 따라 플레이 모드 설정.
				if( _actorIdInGame.Length > 1 )
				{
					_soloGamePlayMode = GameMode.Multi;
				}
				else
				{
					_soloGamePlayMode = GameMode.Solo;
					objCollCapsule.DestroyAll();
				}

				// 로딩시 게임비용 사용처리.
				protoZone proto = gProto._this.GetProtoZone( _curZoneProtoID );
				// The cost is only charged when the zone needs one: MP for both or multi zones,
				// and coins for any other play type.
				int		levelk = GetNeedCoin( _curZoneProtoID );								// 실제 해당 맵을 가기 위해 최종 필요한 재화량
				if( levelk > 0 )
				{
					if( proto._playType == playType.both  ||  proto._playType == playType.multi )	
						UseIntoMP();															// 사용자 필요재화 사용처리
					else
						UseCoin( _curZoneProtoID );
				}

				// 로딩시 경고창, 캐릭터 조종 차단.
				if( scene_lobby._this != null )
				{
					// Closes the room password window and blocks movement and controls in the
					// lobby while loading.
					scene_lobby._this._inGameRoom.Hide();										// 로딩시 비번창 닫기.
					scene_lobby._this._setGameStart = true;										// TouchMan 이동, 조종버튼 동작 차단.
					BtnBase.UnLockWin();
				}

				// 데일리 처리.
				if( levelk > 0 )
					missionData.MissionUpdate( missionType.dailyMP, null, 0, 0, 0.0f, 0 );
			}
			break;
		// A player reached the stage. Unknown senders are ignored.
		case 12:
		{
			if( player == null )
				break;
			player._readyStage = true;
			// The first arrival after event 11 becomes game master and takes over the objects
			// managed by others.
			if( _gameMasterID == 0 )
			{
				_gameMasterID = player._id;
				SceneGame.SetManagedObj( 0 );			// 다른 사람 mob를 관리
			}
			int		nChar = 0;
			foreach( netPlayer p in _players.Values )		// 스테이지에 도착해 있는 사람들로 _actorIdInStage[] 갱신
			{
				if( p._readyStage )
					++nChar;
			}
			_actorIdInStage = null;
			if( nChar > 0 )
			{
				_actorIdInStage = new int[ nChar ];
				nChar = 0;
				foreach( netPlayer p in _players.Values )
				{
					if( p._readyStage )
						_actorIdInStage[ nChar++ ] = p._id;
				}
				System.Array.Sort( _actorIdInStage );
			}
			nChar = 0;
			foreach( netPlayer p in _players.Values )		// 나 이외에 스테이지에 도착해 있는 사람들로 _otherIdInStage[] 갱신
			{
				if( p._readyStage  &&  _localPlayer._id != p._id )
					++nChar;
			}
			_otherIdInStage = null;
			if( nChar > 0 )
			{
				_otherIdInStage = new int[ nChar ];
				nChar = 0;
				foreach( netPlayer p in _players.Values )
				{
					if( p._readyStage  &&  _localPlayer._id != p._id )
						_otherIdInStage[ nChar++ ] = p._id;
				}
				System.Array.Sort( _otherIdInStage );
			}
			// Loading is complete once every actor in the game is on the stage.
			if( _actorIdInGame.Length == _actorIdInStage.Length )
				_isStageAllLoad = true;

			// 내 캐릭터 찾기.
			charBase	myChar = null;
			if( SceneGame._game != null  &&  SceneGame._game._appManager )
				myChar = SceneGame._game._appManager._myPlayer;

			// Runs once, for the local player's own arrival. It switches to _inGame2, sends
			// ability, equipment and character state to everyone already on the stage, closes chat
			// and works out the loading time.
			if( _status != ClientStatus._inGame2  &&  _localPlayer._id == senderId )	// 본인한테 온 것만.
			{
				_status = ClientStatus._inGame2;	// 단 한번만.
				_localPlayer.SendAbilityAllInfo( _otherIdInStage );				// 모든 스테이지에 '능력/내 장비'를 보내고
				_localPlayer.SendAvaterEquipAllInfo( _otherIdInStage );			// 모든 스테이지에 '장착 아바타/내 장비'를 보내고
				if( myChar != null )
				{
					_localPlayer.SetMyCharBase( myChar );
					if( !myChar._isDeath )
						netCharInfo.SendCharInfo( myChar._isRebirth, _localPlayer._id, myChar.transform.position, myChar.transform.rotation.eulerAngles.y, 0, _otherIdInStage );
				}
				if( _showChatWin )
				{
					_showChatWin = false;
					game_control._this._chatBtn.ShowChatWin( false, true );						// 스테이지에서는 채팅 원도우 닫기
				}
				_loadingTime = 0.001f * GetServerTime() - _loadingTime;							// 끝난 시간 - 시작 시간
				scene_loading.SetEndLoadAdditive();
			}

			// 가장 이른 게임시작 시간으로 갱신.
			Hashtable	info = (Hashtable)photonEvent[ (byte)245 ];
			// Keeps the earliest start time reported, and ignores 0. Example: a local value of
			// 50000 with st = 48000 becomes 48000.
			int		st = (int)info[ (byte)1 ];
			if( st != 0  &&  _gameStartTimeMS > st )
				_gameStartTimeMS = st;

			// 다른 사용자의 스테이지 도착을 알려줬다면, 그쪽에게 내 정보를 제공.
			if( _localPlayer._readyStage  &&  _localPlayer._id != senderId )
			{
				// Someone else arrived while the local player was already on the stage, so the
				// local data is sent straight to that sender.
				int[]	actorIdInGameIDArray = new int[]{ senderId };
				_localPlayer.SendAbilityAllInfo( actorIdInGameIDArray );
				_localPlayer.SendAvaterEquipAllInfo( actorIdInGameIDArray );
				if( myChar != null  &&  !myChar._isDeath )
					netCharInfo.SendCharInfo( myChar._isRebirth, _localPlayer._id, myChar.transform.position, myChar.transform.rotation.eulerAngles.y, 0, actorIdInGameIDArray );
				SceneGame.PosDirUpdateManagedObj( actorIdInGameIDArray );
			}
		}
			break;
		// The game ended. The state guard makes a repeat do nothing.
		case 13:
			if( _status == ClientStatus._inGame1 )
				return;
			_status = ClientStatus._inGame1;	// 단 한번만.
			// Returns to the zone saved by the first event 14, so later stages do not change where
			// the player goes back to.
			if( _saveFirstZoneProtoID != 0 )
			{
				_curZoneProtoID = _saveFirstZoneProtoID;
				_saveFirstZoneProtoID = 0;
			}
			_isGameStart = false;
			_actorIdInStage = null;				// 스테이지에 도착해 있는 사람들 초기화
			_otherIdInStage = null;				// 나 이외에 스테이지에 도착해 있는 사람들 초기화
			if( _deathBeforeCreate != null  )	// 이전에 찾았던 죽음 초기화.
			{
				_deathBeforeCreate.Clear();
				_deathBeforeCreate = null;
			}
			if( _groupIDBeforeCreate != null  )	// 이전에 찾았던 그룹 실행 초기화.
			{
				_groupIDBeforeCreate.Clear();
				_groupIDBeforeCreate = null;
			}
			if( _eventFlagBeforeCreate != null  )	// 이전에 찾았던 플래그 초기화.
			{
				_eventFlagBeforeCreate.Clear();
				_eventFlagBeforeCreate = null;
			}
			if( _objActionBeforeStart != null )		// 이전에 찾았던 액션 초기화.
			{
				_objActionBeforeStart.Clear();
				_objActionBeforeStart = null;
			}
			if( _objEventActionBeforeStart != null )	// 이전에 찾았던 이벤트 초기화.
			{
				_objEventActionBeforeStart.Clear();
				_objEventActionBeforeStart = null;
			}
			_diceItem.Clear();
			_pickItem.Clear();						// 게임스테이지 끝나면 소멸
			ResetReward();
			_sceneLoad_EndGame = true;
			_leaveLoadLobby = false;				// 방장 나갔다는 메시지 지연루틴에서 사용.
			BtnBase.UnLockWin();
			// Clears each player's per-round flags so the next game starts with nobody ready.
			foreach( netPlayer p in _players.Values )
			{
				p._readyGame = false;
				p._readyStage = false;
				p._selRewardItem = false;			// 보상 아이템을 선택했는지 체크
			}
			break;
		// Moving to the next zone. It shares the guard and the reset work with event 13.
		case 14:
			if( _status == ClientStatus._inGame1 )
				return;
			_status = ClientStatus._inGame1;	// 단 한번만.
			_isGameStart = false;
			_getGold = 0;
			_getExp = 0;
			_resultScore = 0;
			_resultHonor = 0;
			_resultPlayTime = 0;
			_actorIdInStage = null;				// 스테이지에 도착해 있는 사람들 초기화
			_otherIdInStage = null;				// 나 이외에 스테이지에 도착해 있는 사람들 초기화
			if( _deathBeforeCreate != null  )	// 이전에 찾았던 죽음 초기화.
			{
				_deathBeforeCreate.Clear();
				_deathBeforeCreate = null;
			}
			if( _groupIDBeforeCreate != null  )	// 이전에 찾았던 그룹 실행 초기화.
			{
				_groupIDBeforeCreate.Clear();
				_groupIDBeforeCreate = null;
			}
			if( _eventFlagBeforeCreate != null  )	// 이전에 찾았던 플래그 초기화.
			{
				_eventFlagBeforeCreate.Clear();
				_eventFlagBeforeCreate = null;
			}
			if( _objActionBeforeStart != null )		// 이전에 찾았던 액션 초기화.
			{
				_objActionBeforeStart.Clear();
				_objActionBeforeStart = null;
			}
			if( _objEventActionBeforeStart != null )	// 이전에 찾았던 이벤트 초기화.
			{
				_objEventActionBeforeStart.Clear();
				_objEventActionBeforeStart = null;
			}
			_diceItem.Clear();
			// Only the zone of the first stage is saved, for event 13 to restore.
			if( _saveFirstZoneProtoID == 0 )
				_saveFirstZoneProtoID = _curZoneProtoID;
			{
				Hashtable	info = (Hashtable)photonEvent[ (byte)245 ];
				_curZoneProtoID = (short)info[ (byte)1 ];
				_status = ClientStatus._inGame1;

				// After _status returns to _inGame1, the local player's arrival in the next zone
				// through event 12 switches it back to _inGame2.
				SendGameStart();
				SceneGame._game.GatherDestroyObjectsOnLoadAdditive();
				SceneBase.ClearListGUIDraw();

				// 다음 존으로.
				scene_loading.Create( SceneGame._game, _curZoneProtoID, _disable );
			}
			break;
		case 16:
			if( player == null )
				break;
			else
				player._selRewardItem = true;
			break;
		// Character info sent to the sender's netPlayer. Event 31 passes true for the same call.
		case 30:
			if( player != null )
			{
				Hashtable	info = (Hashtable)photonEvent[ (byte)245 ];
				netCharInfo.RecvCharInfo( player, false, (short)info[ (byte)4 ], info );
			}
			break;
		case 34:
			// The host closes the user info window when a ban happens.
			if( _roomMasterID == _localPlayer._id  &&  scene_lobby._this != null  &&  scene_lobby._this._winUserInfo != null )		// 방장이 퇴장시킴.
				scene_lobby._this._winUserInfo.CloseWin();
			if( player != null )
			{
				Hashtable	info = (Hashtable)photonEvent[ (byte)245 ];
				// The ban target is kept so that event 254 shows the ban message when that player
				// leaves.
				_banPlayerID = (short)info[ (byte)4 ];
				// When the local player is the one banned, it moves to _tryLeaveGame, blocks the
				// room back button, posts its own ban notice and resets the connection.
				if( _banPlayerID == _localPlayer._id )	// 게임 퇴출자
				{
					if( scene_lobby._this != null  &&  scene_lobby._this._winCharView != null )
						scene_lobby._this._winCharView.CloseWin();

					_status = ClientStatus._tryLeaveGame;
					if( scene_lobby._this != null ) scene_lobby._this._btn_InGameRoomBack._pressExe = -1;							// 비밀방 비번창 버튼 처리 방지.			
					AddChat( chatType.System1, string.Format( LanguageManager.getText( "game_user_ban" ), _localPlayer.GetName() ), true );		// 자신의 퇴장 메시지.
					Reset();
				}
			}
			break;
		case 31:
			if( player != null )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				netCharInfo.RecvCharInfo( player, true, (short)info[ (byte)4 ], info );
			}
			break;
		// A level-up for the character under key 4. Only the local sender also raises its stored
		// character data, and only it passes true to RecvLevelUp.
		case 24:
			if( player != null )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				if( _localPlayer._id == senderId )	// 내가 보낸 것이라면
					GetCurCharData().LevelUp();
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null )
					ch.RecvLevelUp( (_localPlayer._id == senderId) ? true : false );
			}
			break;
		// The events from here to 33 use one pattern: find the character under key 4 and pass the
		// payload to its _netInfo, but only while the character is alive. Position events are
		// applied even while the local app is paused; the ones below are not.
		case 32:
			if( player != null )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvCharPosDir( info );
			}
			break;
		case 38:
			if( player != null  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvCharMove( info );
			}
			break;
		case 39:
			if( player != null  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvNPCMove( info );
			}
			break;
		case 40:
			if( player != null  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvNPCPathMove( info );
			}
			break;
		case 35:
			if( player != null  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvNpcTarget( info );
			}
			break;
		case 36:
			if( player != null  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvNpcAttAction( info );
			}
			break;
		case 33:
			if( player != null  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvCharHP( info );
			}
			break;
		// A death. Rewards are handed out first, and the character itself is handled now or held
		// until it appears.
		case 37:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			int actorId = (short)info[ (byte)4 ];
			charBase ch = SceneGame.GetChar( actorId );
			bool isCreate = false;
			// Live handling needs the sender on the stage, the local app running, an app manager,
			// and the character initialized and appeared.
			if( player != null  &&  player._readyStage  &&  !_appPause  &&  SceneGame._game != null  &&  SceneGame._game._appManager != null  &&  ch != null  &&  ch._init  &&  ch._isAppear )
				isCreate = true;

			// Positions arrive as three shorts under keys 13 to 15 and are turned into floats in
			// the shared pos_ vector.
			pos_.x = gu.ToFloatPosition( (short)info[ (byte)13 ] );
			pos_.y = gu.ToFloatPosition( (short)info[ (byte)14 ] );
			pos_.z = gu.ToFloatPosition( (short)info[ (byte)15 ] );

			// 경험획득, 아이템처리.
			int		dropDistActor = (short)info[ (byte)26 ];
			// Rewards are only handled when the value under key 26 is below 10000.
			if( dropDistActor < 10000 )
			{
				// Exp recipients come from keys starting at 32, one per actor in the game, with 0
				// for a missing key. Example: three actors read keys 32, 33 and 34.
				int[]	listGetActorID = new int[ _actorIdInGame.Length ];
				for( int i = 0, iEnd = _actorIdInGame.Length;  i < iEnd;  ++i )
					listGetActorID[ i ] = info.ContainsKey( (byte)(32 + i) ) ? (short)info[ (byte)(32 + i) ] : 0;
				charBase.RecvExp( isCreate ? ch : null, listGetActorID );

				// 아이템 드랍은 소유권자가 우선 수행, 소유권자 없다면(==0), 타인중에 아무나 받아야 한다.
				int		nItem = 0;
				// Reads up to five item ids from keys 37 to 41 and stops at the first zero.
				// Example: 37 = 101, 38 = 102 and no 39 give nItem = 2.
				int[]	listItemResRIID = new int[ 5 ];
				for( int i = 0;  i < 5;  ++i )
				{
					listItemResRIID[ nItem ] = info.ContainsKey( (byte)(37 + i) ) ? (int)info[ (byte)(37 + i) ] : 0;
					if( listItemResRIID[ nItem ] == 0 )	// NULL 또는 더이상 없다.
						break;
					++nItem;
				}
				if( nItem > 0 )
				{
					short	itemId = (short)info[ (byte)36 ];
					if( itemId != 0 )
					{
						// An owner of 0 means nobody was assigned, so one is chosen locally.
						if( dropDistActor == 0 )
							dropDistActor = DropItemDistributeActor();
						charBase.RecvDropItem( isCreate ? ch : null, dropDistActor, itemId, listItemResRIID, nItem, pos_ );
					}
				}
			}

			// 처리 죽음/맞은부분 및 NULL일 때의 대체.
			if( isCreate )
			{
				// A living character dies through its _netInfo. One already dead is destroyed at
				// once when it has no damage component, or otherwise only its structure layer is
				// removed.
				if( ch != null  &&  !ch._isDeath )
				{
					if( ch._netInfo != null )
						ch._netInfo.RecvCharDeath( info, pos_ );
				}
				else
				if( ch != null )
				{
					if( ch._dmg == null )
						ch.SetDestroy( 0.0f, true, true );	// 즉시처리가 가능하도록.
					else
						ch.SetDestroyStructLayer();
				}
			}
			else	// 아직 등장 전이면 보관해 두었다가 처리.
			{
				// Deaths before the character appears are held by actor id until it is created.
				if( _deathBeforeCreate == null )
					_deathBeforeCreate = new List<int>();
				_deathBeforeCreate.Add( actorId );	// 차후 등장할 때 알림.
			}
		}
			break;
		// Attacks from here to 43 also need the sender to be on the stage.
		case 41:
			if( player != null  &&  player._readyStage  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvCharAttack( info );
			}
			break;
		case 42:
			if( player != null  &&  player._readyStage  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvNpcAttack( info );
			}
			break;
		case 43:
			if( player != null  &&  player._readyStage  &&  !_appPause )
			{
				Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
				charBase ch = SceneGame.GetChar( (short)info[ (byte)4 ] );
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvSatelliteAttack( info );
			}
			break;
		// Object actions that arrive before the object is ready keep their whole payload for
		// later. Event 45 does the same for event actions.
		case 44:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			int actorId = (short)info[ (byte)4 ];
			charBase ch = SceneGame.GetChar( actorId );
			bool isCreate = false;
			if( player != null  &&  player._readyStage  &&  !_appPause  &&  SceneGame._game != null  &&  SceneGame._game._appManager != null  &&  ch != null  &&  ch._init  &&  ch._isAppear )
				isCreate = true;
			if( isCreate )
			{
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvObjAction( info );
			}
			else	// 아직 등장 전이면 보관해 두었다가 처리.
			{
				if( _objActionBeforeStart == null )
					_objActionBeforeStart = new List<Hashtable>();
				_objActionBeforeStart.Add( info );
			}
		}
			break;
		case 45:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			int actorId = (short)info[ (byte)4 ];
			charBase ch = SceneGame.GetChar( actorId );
			bool isCreate = false;
			if( player != null  &&  player._readyStage  &&  !_appPause  &&  SceneGame._game != null  &&  SceneGame._game._appManager != null  &&  ch != null  &&  ch._init  &&  ch._isAppear )
				isCreate = true;
			if( isCreate )
			{
				if( ch != null  &&  !ch._isDeath  &&  ch._netInfo != null )
					ch._netInfo.RecvObjEventAction( info );
			}
			else	// 아직 등장 전이면 보관해 두었다가 처리.
			{
				if( _objEventActionBeforeStart == null )
					_objEventActionBeforeStart = new List<Hashtable>();
				_objEventActionBeforeStart.Add( info );
			}
		}
			break;
		// Sets an event flag. Indexes 1 to 20 map to _evtFlag[0] to [19]; for example flag 1 sets
		// _evtFlag[0]. Out-of-range indexes are ignored when applied live, but are still held when
		// the stage is not ready.
		case 46:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			byte flagIndex = (byte)info[ (byte)29 ];
			bool isCreate = false;
			if( player != null  &&  player._readyStage  &&  !_appPause  &&  SceneGame._game != null  &&  SceneGame._game._appManager != null )
				isCreate = true;
			if( isCreate )
			{
				if( flagIndex >= 1  &&  flagIndex <= 20  )
					SceneControl._control._evtFlag[ flagIndex - 1 ] = true;
			}
			else	// 아직 스테이지 준비 전이면 보관해 두었다가 처리.
			{
				if( _eventFlagBeforeCreate == null )
					_eventFlagBeforeCreate = new List<int>();
				_eventFlagBeforeCreate.Add( flagIndex );
			}
		}
			break;
		// Ends a group event on the first app group with the matching id. Before the stage is
		// ready the id is held.
		case 47:
		{
			Hashtable info = (Hashtable)photonEvent[ (byte)245 ];
			int groupId = (byte)info[ (byte)30 ];
			bool isCreate = false;
			if( player != null  &&  player._readyStage  &&  !_appPause  &&  SceneGame._game != null  &&  SceneGame._game._appManager != null )
				isCreate = true;
			if( isCreate )
			{
				foreach( appGroup g in SceneGame._game._appManager._appGroup )
				{
					if( g != null  &&  g._groupID == groupId )
					{
						SceneGame._game._appManager.RecvRunEndGroupEvent( g );
						break;
					}
				}
			}
			else	// 아직 스테이지 준비 전이면 보관해 두었다가 처리.
			{
				if( _groupIDBeforeCreate == null )
					_groupIDBeforeCreate = new List<int>();
				_groupIDBeforeCreate.Add( groupId );
			}
		}
			break;
		// The events from 25 to 28 hand their payload to the sender's netPlayer unchanged.
		case 25:
			if( player != null )
				player.RecvAbility_Broadcast( (Hashtable)photonEvent[ (byte)245 ] );
			break;
		case 26:
			if( player != null )
				player.RecvAvatarEquip_Broadcast( (Hashtable)photonEvent[ (byte)245 ] );
			break;
		case 27:
			if( player != null )
				player.RecvQuickSlotEquip_Broadcast( (Hashtable)photonEvent[ (byte)245 ] );
			break;
		case 28:
			if( player != null )
				player.RecvUseItem_Broadcast( (Hashtable)photonEvent[ (byte)245 ] );
			break;
		// An item pickup. Key 12 gives the drop index.
		case 29:
		{
			Hashtable	info = (Hashtable)photonEvent[ (byte)245 ];
			byte	itemIdxKey = (byte)info[ (byte)12 ];
			if( player != null )
			{
				itemBase		dropItem = itemBase.GetDropItem( itemIdxKey );
				if( dropItem != null )
				{
					protoItem	pi = gProto._this.GetProtoItem( dropItem._protoRItem._itemID );
					if( pi._itemType == itemType.gold )
					{
						charBase	ch = SceneGame.GetChar( player._id );
						if( ch != null )
						{
							// Gold shows a floating number over the picker, using the amount under
							// key 13 when it is there, or else the item count from the drop.
							int		gold = ( (info[ (byte)13 ] != null) ? (short)info[ (byte)13 ] : dropItem._protoRItem._itemNum );		// 원래 값
							UIManagerGame._this._sprNumGold.CreateNumber( ch, 0.0f, ch.transform.position, 0.8f, gold );
						}
					}
					else
					{
						// Other items show a pickup popup, with the count only when more than one
						// was picked up.
						if( dropItem._protoRItem._itemNum <= 1 )
							UIManagerGame._this.CreateWin_Pickup2Message( 10000.0f, 30160.0f, string.Format( LanguageManager.getText( "item_pick_2" ), player.GetName(), LanguageManager.getText( pi._protoID.ToString() ) ), 0.8f );
						else
							UIManagerGame._this.CreateWin_Pickup2Message( 10000.0f, 30160.0f, string.Format( LanguageManager.getText( "item_pick_3" ), player.GetName(), LanguageManager.getText( pi._protoID.ToString() ), dropItem._protoRItem._itemNum ), 0.8f );
					}
				}
				// The drop is removed whenever the sender is known, even when no matching item was
				// found.
				itemBase.RemoveDropItem( itemIdxKey );
			}
		}
			break;
		}
	}
}
