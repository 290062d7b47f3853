/*
 * Builds the client's outgoing game messages and sends them either as room events through
 * OpRaiseEvent or as custom operations through OpCustom. The messages cover game results, deaths,
 * equipment, quick slots, missions, zone progress and chat. Before sending equipment, slot,
 * mission and zone changes, the code writes them into the current charData, so local state moves
 * ahead of the server. Many sends are gated on _status; the chat path also depends on _soloPlay
 * and introChar._isRunning. Leaving a game chains through fade-out callbacks:
 * SceneLoad_LeaveGameRoom_JoingLobby or SceneLoad_EndGame fade into EndGameLoadLobby, which closes
 * every scene through EndGame and reloads the lobby. Reconnection runs ReconnectionStep1, then
 * Step2 through the popup's close callback, then Step3 through a fade callback.
 */
using UnityEngine;
using System; 
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using ExitGames.Client.Photon.LoadBalancing;
using ExitGames.Client.Photon.Lite;
using ExitGames.Client.Photon;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class netPeer : MonoBehaviour, ExitGames.Client.Photon.IPhotonPeerListener {

	//============================ Game ============================

	// 게임 결과
	public bool SendGameResult( float playTime )
	{ 
		// A result is reported only while the status is _inGame2; in any other state nothing is
		// sent and false is returned.
		if( _status != ClientStatus._inGame2 ) return false;

		// A nonzero saved first zone wins over the current zone, so the result names the zone the
		// run began in; with _saveFirstZoneProtoID at 0, _curZoneProtoID is used.
		int sendZoneProtoID = _saveFirstZoneProtoID != 0 ? _saveFirstZoneProtoID : _curZoneProtoID;
		protoZone protoZone = gProto._this.GetProtoZone( sendZoneProtoID );
		if( protoZone == null ) return false;
		
		// Only non-dungeon zones with an icon get their stored limit level raised here, and send
		// is false, so only local charData changes; dungeon zones are handled by
		// SendGameResultSolo.
		if( protoZone._iconID != 0 && protoZone._zoneType != zoneType.dungeon )
            SendZoneComplete( protoZone._iconID, protoZone, false );

        // Event code 22 carries no payload and goes reliably to every actor in the room, the
        // sender included.
        return OpRaiseEvent( (byte)22, null, true, (byte)0, EventCaching.DoNotCache, ReceiverGroup.All, true );
	}

	public bool SendGameResultSolo( float playTime )
	{
		// This is the solo counterpart: it picks the zone the same way but updates only dungeon
		// zones. It reports through custom operation 54 with the game key under parameter 100, not
		// through a room event.
		if( _status != ClientStatus._inGame2 ) return false;

		int sendZoneProtoID = _saveFirstZoneProtoID != 0 ? _saveFirstZoneProtoID : _curZoneProtoID;
		protoZone protoZone = gProto._this.GetProtoZone( sendZoneProtoID );
		if( protoZone == null ) return false;
		
		if( protoZone._iconID != 0 && protoZone._zoneType == zoneType.dungeon )
            SendZoneComplete( protoZone._iconID, protoZone, false );

		Dictionary<byte, object> op = new Dictionary<byte, object>();
		op[100] = _gameKey;
		return OpCustom(54, op, true, true);
	}

	public bool SendRewardDice( int pickCount )
	{
		if( _status != ClientStatus._inGame2 ) return false;
		
		Dictionary<byte, object> op = new Dictionary<byte, object>();
		// The cast keeps only the low byte of pickCount, so 256 would arrive as 0.
		op[33] = (byte)pickCount;
		return OpCustom(42, op, true, true);
	}

	// 캐릭터 죽었다고 방에 보내기
	public bool SendCharDeath( charBase deathObj, int attID )
	{
		// Keys are byte codes and ids are narrowed to short; yaw and position are packed to short
		// values by the gu helpers before they go into the event.
		Hashtable param = new Hashtable();
		param.Add((byte)3, (short)deathObj._protoID);
		param.Add((byte)4, (short)deathObj._charID);
		param.Add((byte)26, (short)attID);
		// In C#'s default unchecked context this cast keeps the low byte of _gameKey, the same
		// value SendCharDeathSolo gets with its explicit 0xff mask.
		param.Add((byte)42, (byte)_gameKey);
			
		param.Add((byte)11, gu.ToShortAngle(deathObj.transform.rotation.eulerAngles.y) );
		param.Add((byte)13, gu.ToShortPosition(deathObj.transform.position.x) );
		param.Add((byte)14, gu.ToShortPosition(deathObj.transform.position.y) );
		param.Add((byte)15, gu.ToShortPosition(deathObj.transform.position.z) );
		// Key 36 is present only when the dead character's _RItemID is nonzero, so receivers must
		// treat it as optional.
		if( deathObj._RItemID != 0 )
			param.Add((byte)36, deathObj._RItemID );  // 아이템 아상태 코드
			
		return OpRaiseEvent( (byte)37, param, true, (byte)0, EventCaching.DoNotCache, ReceiverGroup.All, true );
	}
	
	/// <summary>
	/// Carries the same payload as SendCharDeath, built as a Dictionary for custom operation 53
	/// rather than a room event.
	/// </summary>
	public bool SendCharDeathSolo( charBase deathObj, int attID )
	{
		Dictionary<byte, object> op = new Dictionary<byte, object>();
		op[3] = (short)deathObj._protoID;
		op[4] = (short)deathObj._charID;
		op[26] = (short)attID;
		op[42] = (byte)(_gameKey&0xff);
			
		op[11] = gu.ToShortAngle(deathObj.transform.rotation.eulerAngles.y);
		op[13] = gu.ToShortPosition(deathObj.transform.position.x);
		op[14] = gu.ToShortPosition(deathObj.transform.position.y);
		op[15] = gu.ToShortPosition(deathObj.transform.position.z);
		if( deathObj._RItemID != 0 )
			op[36] = deathObj._RItemID;  // 아이템 아상태 코드

		return OpCustom (53, op, true, true);
	}

	//============================ Data ============================

	public bool SendAvatarEquip(int idx, long itemId)
	{
        charData cd = GetCurCharData();
		if(cd == null) return false;

		// The stat flag and the local equip array change before the request goes out, without
		// waiting for any server reply. An idx outside _avatar_equip throws before anything is
		// sent.
		_statUpdate = true;
		cd._avatar_equip[idx] = itemId;
		
		Dictionary<byte, object> op = new Dictionary<byte, object>();
		op[1] = itemId;
		op[3] = (byte)idx;
		return OpCustom(43, op, true, true);
	}

	public bool SendQuickSlot(int idx, long itemId)
	{
		// Slot changes are ignored while the intro character sequence runs.
		if( introChar._isRunning ) return false;

		// 장착 슬롯이면 스텟 갱신 플래그 설정
		if(idx == 6 || idx == 7) _statUpdate = true;

        // A current character is required here, because cd is dereferenced with no null check.
        charData cd = GetCurCharData();
        cd._quick_slot[idx] = itemId;

		Dictionary<byte, object> op = new Dictionary<byte, object>();
		op[1] = itemId;
		op[3] = (byte)idx;
		return OpCustom(44, op, true, true);
	}

	//============================ 업적 ============================

	public bool SendMissionValue( int id, int value )
	{
        charData cd = GetCurCharData();

		// Each long in _mission_field holds 64 mission bits, so valid ids run from 1 to 64 times
		// its length; with 4 longs that is 1 to 256.
		if(id < 1 || id > 64*cd._mission_field.Length) return false;
		
		// 업적 입력 - 이미 있는지 검사
		int idx = cd.GetEmptyMissionIdx(id);
		// A result of -1 from GetEmptyMissionIdx means there is no usable slot, so nothing is
		// stored or sent.
		if(idx == -1) return false;
		// The resend is skipped when the chosen slot is already occupied and already holds the
		// same value.
		if(cd._mission_curI[idx] != 0 && cd._mission_curV[idx] == value) return false;
		
		cd._mission_curI[idx] = id;
		cd._mission_curV[idx] = value;
		
		// CalcComplete runs after the new value is stored, so it sees it; only the first
		// missionData with a matching id is recalculated.
		foreach( missionData md in _listMissionData )
		{
			if(md._missionID == id)
			{
				missionData.CalcComplete(cd, md);
				break;
			}
		}
		
		Dictionary<byte, object> op = new Dictionary<byte, object>();
		op[1] = (short)id;
		op[2] = value;
		return OpCustom(45, op, true, true);
	}

	public bool SendMissionComplete( int id )
	{
        charData cd = GetCurCharData();

		if(id < 1 || id > 64*cd._mission_field.Length) return false;
		
		// 기존 완료 업적 검사
		int idx  =  (id - 1)>>6;
		int idx2 =  (id - 1)&(64-1);
		long idxVal = 1;
		// newVal equals the stored word exactly when that bit is already set.
		long newVal = cd._mission_field[idx] | (idxVal << idx2);

		protoMission pm = gProto._this.GetProtoMission( id, false );
		if (pm._protoID >= 1000 && pm._protoID < _playerAliveUpdateTimeMS) { }
		else if(cd._mission_field[idx] == newVal)
			return false;

		// _mission_field is not changed locally here; only the completion request is sent.
		Dictionary<byte, object> op = new Dictionary<byte, object>();
		op[1] = (short)id;
		return OpCustom(46, op, true, true);
	}

	//============================ 존 ============================

	public bool SendZoneComplete( int id, protoZone proto, bool send )
	{
        charData cd = GetCurCharData();

		if(cd == null) return false;
		if(cd._zone_field == null) return false;
        // Each long packs 21 zones of 3 bits, which is 63 bits, so valid ids run from 1 to 21
        // times the field length.
        if(id < 1  ||  id > 21*cd._zone_field.Length) return false;

		// For id 25: idx = 24 / 21 = 1 and idx2 = (24 % 21) * 3 = 9, so the zone occupies bits 9
		// to 11 of _zone_field[1].
		int idx  =  (id - 1) / 21;
		int idx2 =  ((id - 1) % 21)*3;
		
		long field = cd._zone_field[idx];
		long maskVal = 7;
		
		// The stored level is the proto's limit level for the icon's current info plus one,
		// clamped to 7, the largest value 3 bits can hold. A GetLimitLevel result of 2 stores 3.
		long limitLevel = cd.GetZoneIconInfo(proto._iconID);
		limitLevel = proto.GetLimitLevel((int)limitLevel) + 1;
		if(limitLevel > maskVal) limitLevel = maskVal;

		// OR-ing the mask in and then XOR-ing it out clears the three bits whatever they held: 101
		// becomes 111, then 000. The & 63 keeps the shift count inside a long.
		field = (field | (maskVal<<(idx2&63))) ^ (maskVal<<(idx2&63));
		// Clearing bit 63 keeps the word non-negative; that bit lies outside the 63 bits used by
		// zones.
		field &= long.MaxValue;
		field |= limitLevel<<(idx2&63);

		// An unchanged word returns false with no UI refresh and no send; the game-result callers
		// ignore this return.
		if(cd._zone_field[idx] == field) return false;
		
		cd._zone_field[idx] = field;
		
		// 로비에서 다른 맵으로 들어가게 될때의 처리
		if(scene_lobby._this != null && scene_lobby._this._curGameMap != null)
		{
			scene_lobby._this.DestoryZoneSelWin();
			ScenePlant._plant._selObj = null;
			ScenePlant._plant._selectZone = null;
			ScenePlant._plant.DeleteSelectZoneIcon();
			
			if(scene_lobby._this._curGameMap._loadMapID != scene_lobby._this.FindMapID())
			{
                // After the fade, SelectZoneFadeOut closes the map selector and runs
                // ExecuteMapSelect(0).
                UIManagerGame._this.CreateWin_FadeOut( scene_lobby._mapFadeColor, UILayer.Layer02, new fadeWin.FadeOutFunc(SelectZoneFadeOut), 8.0f );
			}
			else
			{
				ScenePlant._plant.SetZoneIcon();
				if(ScenePlant._plant._curZoneIcon != null)
					ScenePlant._plant.SetObjPos(ScenePlant._plant._curZoneIcon, false, false);
			}
		}
		
		// Callers that pass send as false get only the local update and a true return.
		if(send)
		{
			Dictionary<byte, object> op = new Dictionary<byte, object>();
			// Both values go out as bytes, so ids above 255 lose their high bits.
			op[1] = (byte)id;
			op[2] = (byte)limitLevel;
			return OpCustom(47, op, true, true);
		}
		
		return true;
	}
	
	public void SelectZoneFadeOut()
	{
		if(scene_lobby._this != null)
		{
			scene_lobby._this.CloseMapSelect( true );
			scene_lobby._this.ExecuteMapSelect(0);
		}
	}

	//============================ Chat ============================

	public void SendChatMessage(string msg)
	{
		// This throttle rejects input that arrives within _lowUpdatePeriod of the last attempt.
		// The timestamp is updated before any other check, so even an empty, rejected message
		// restarts the window.
		if(gu._uiTime < _chatSendTime + _lowUpdatePeriod) return;
		_chatSendTime = gu._uiTime;
		
		int msgLen = msg.Length;
		// Empty text, or text starting with a newline, is dropped; a null msg would throw here.
		if(msgLen <= 0 || msg[0] == '\n') return;
		
		// 마지막 개행 문자 제거
		if(msg[msgLen-1] == '\n') {
			msg = msg.Remove(msgLen-1);
			--msgLen;
			if(msgLen <= 0) return;
		}
		
		// 같은 메시지를 연속으로 보내는 것을 제한
		if(_chatLastSend == msg && _chatSendTime < _chatRepTime + 1f)
		{
			_chatRepCount++;
			if(_chatRepCount >= 3) {
				_chatSendTime++;
				Message( LanguageManager.getText("chat_err1") );
				return;
			}
		}
		else _chatRepCount = 0;
		_chatLastSend = msg;
		_chatRepTime = _chatSendTime;
		
		// Chat 기능
		if(msgLen>1 && msg == "/fps" ) {
			constDef.showFPS = !constDef.showFPS;
		}
		else if(msgLen>1 && msg == "/sysinfo" ) {
			AddChat( chatType.System1, "deviceModel " + SystemInfo.deviceModel );
			AddChat( chatType.System1, "deviceName " + SystemInfo.deviceName );
			AddChat( chatType.System1, "deviceType " + SystemInfo.deviceType );
			AddChat( chatType.System1, "deviceUniqueIdentifier " + SystemInfo.deviceUniqueIdentifier );
			AddChat( chatType.System1, "graphicsDeviceID " + SystemInfo.graphicsDeviceID );
			AddChat( chatType.System1, "graphicsDeviceName " + SystemInfo.graphicsDeviceName );
			AddChat( chatType.System1, "graphicsDeviceVendor " + SystemInfo.graphicsDeviceVendor );
			AddChat( chatType.System1, "graphicsDeviceVendorID " + SystemInfo.graphicsDeviceVendorID );
			AddChat( chatType.System1, "graphicsDeviceVersion " + SystemInfo.graphicsDeviceVersion );
			AddChat( chatType.System1, "graphicsMemorySize " + SystemInfo.graphicsMemorySize );
			AddChat( chatType.System1, "graphicsPixelFillrate " + SystemInfo.graphicsPixelFillrate );
			AddChat( chatType.System1, "graphicsShaderLevel " + SystemInfo.graphicsShaderLevel );
			AddChat( chatType.System1, "maxTextureSize " + SystemInfo.maxTextureSize );
			AddChat( chatType.System1, "npotSupport " + SystemInfo.npotSupport );
			AddChat( chatType.System1, "operatingSystem " + SystemInfo.operatingSystem );
			AddChat( chatType.System1, "processorCount " + SystemInfo.processorCount );
			AddChat( chatType.System1, "processorType " + SystemInfo.processorType );
			AddChat( chatType.System1, "supportedRenderTargetCount " + SystemInfo.supportedRenderTargetCount );
			AddChat( chatType.System1, "supports3DTextures " + SystemInfo.supports3DTextures );
			AddChat( chatType.System1, "supportsAccelerometer " + SystemInfo.supportsAccelerometer );
			AddChat( chatType.System1, "supportsComputeShaders " + SystemInfo.supportsComputeShaders );
			AddChat( chatType.System1, "supportsGyroscope " + SystemInfo.supportsGyroscope );
			AddChat( chatType.System1, "supportsImageEffects " + SystemInfo.supportsImageEffects );
			AddChat( chatType.System1, "supportsInstancing " + SystemInfo.supportsInstancing );
			AddChat( chatType.System1, "supportsLocationService " + SystemInfo.supportsLocationService );
			AddChat( chatType.System1, "supportsRenderTextures " + SystemInfo.supportsRenderTextures );
			AddChat( chatType.System1, "supportsShadows " + SystemInfo.supportsShadows );
			AddChat( chatType.System1, "supportsStencil " + SystemInfo.supportsStencil );
			AddChat( chatType.System1, "supportsVertexPrograms " + SystemInfo.supportsVertexPrograms );
			AddChat( chatType.System1, "supportsVibration " + SystemInfo.supportsVibration );
			AddChat( chatType.System1, "systemMemorySize " + SystemInfo.systemMemorySize, true );
		}
		else if(msgLen>1 && msg[0] == '/' ) {
			// 명령어
			int beginIdx = -1;
			// beginIdx finds the first non-space after the slash, and text that is all spaces is
			// dropped. endIdx trims trailing spaces, so "/go 3  " (length 7) gets endIdx 5 and
			// becomes "/go 3".
			for(int i = 1;i < msgLen;++i) {
				if(msg[i] != ' ') { beginIdx = i; break; }
			}
			if(beginIdx == -1) return;
			int endIdx = -1;
			for(int i = msgLen-1;i > 0;--i) {
				if(msg[i] != ' ') { endIdx = i+1; break; }
			}
			if(endIdx != -1 && endIdx != msgLen) {
				msg = msg.Remove(endIdx);
			}
			// This is a case-insensitive prefix match on three characters, so any command
			// beginning with those letters, such as "/GO 2", takes this branch.
			if(String.Compare(msg, 0, "/go", 0, "/go".Length, StringComparison.CurrentCultureIgnoreCase) == 0) {
				string[] tmp = msg.Split(new char[]{' '});
				if(tmp.Length > 1) {
					// The token after the first space must be numeric; Convert.ToInt32 throws
					// FormatException otherwise, including on the empty token that a double space
					// produces.
					_setGameServerID = System.Convert.ToInt32(tmp[1]);
					if(_setGameServerID != 0 && _setGameServerID != _gameServerID) {
						// 서버 이동
						UIManagerGame._this.CreateWin_WaitingMessage();
						
						// 다시 접속되었을때 접속을 위해 세이브
						_saveStatus = _status;
						// Status and chosen character are saved so the new connection can restore
						// them. _connectGameServer is true only for the duration of Disconnect(),
						// so anything Disconnect triggers synchronously can see it, and it is
						// cleared before TryConnect.
						_saveChooseCharIdx = _chooseCharIdx;
						_debugQuickJoin = false;
						_connectGameServer = true;
						Disconnect();
						_connectGameServer = false;
						TryConnect(false);
					}
					else {
						// 오류
						AddChat( chatType.System1, string.Format("이동하려고 하는 서버가 현재 서버 입니다. {0}", _setGameServerID), true );
					}
				}
				// /go commands are never forwarded to the server, even when no argument is given.
				return;
			}
			// 명령어를 서버로 보냄
			Hashtable param = new Hashtable();
			// Any other slash command is forwarded as event 2 without the slash and leading
			// spaces, so "/ kick x" sends "kick x".
			param.Add((byte)1, msg.Substring(beginIdx));
			OpRaiseEvent((byte)2, param, true, (byte)0, true);
		}
		else {
			if( introChar._isRunning ) {
				// During the intro, chat is only echoed locally with the player's name and never
				// leaves the client.
				AddChat( chatType.Default, _localPlayer.GetName()+": "+msg, true );
				return;
			}
			// This branch covers solo play, '@' and '#' prefixes, and lobby, selection, DS and IW
			// states; any other message falls through to the room broadcast below.
			if(msgLen > 0 &&
			   (_soloPlay || msg[0] == '@' || msg[0] == '#' ||
				 _status == ClientStatus._inLobby || _status == ClientStatus._gameTypeSelect || _status == ClientStatus._goMapSelect ||
				 _status == ClientStatus._gameDS || _status == ClientStatus._gameIW)) {
				bool bTeam = msg[0] == '@' ? true : false;
				bool bSys = msg[0] == '#' ? true : false;
				if(bTeam) {
					// In these states a team message becomes normal chat.
					if(_soloPlay || _status == ClientStatus._gameTypeSelect || _status == ClientStatus._goMapSelect || _status == ClientStatus._gameDS || _status == ClientStatus._gameIW) {
						// 솔로 플레이에는 팀채팅을 보낼 수 없음
						// 그리고 게임 종류 선택, 지역 선택 창 상태에서는 팀채팅을 보낼 수 없음
						// 그리고 DS, IW 게임 도중에는 팀채팅을 보낼 수 없음
						bTeam = false;
					}
				}
				int beginIdx = -1;
				// The prefix character is skipped only for team or system chat. A demoted team
				// message keeps its '@', so "@hi" in solo play is sent as normal chat "@hi".
				int begin = (bTeam || bSys)?1:0;
				for(int i = begin;i < msgLen;++i) {
					if(msg[i] != ' ') { beginIdx = i; break; }
				}
				if(beginIdx == -1) return;
				int endIdx = -1;
				for(int i = msgLen-1;i > 0;--i) {
					if(msg[i] != ' ') { endIdx = i+1; break; }
				}
				if(endIdx != -1 && endIdx != msgLen) {
					msg = msg.Remove(endIdx);
				}
				// '#' messages go through SendChat channel 1 once they hold more than the prefix.
				// Normal chat goes through channel 10 and keeps received chat visible for 15
				// seconds from now.
				if(bSys) {
					// 운영자 채팅입니다.
					if(msgLen > 1)
						SendChat( 1, msg.Substring(beginIdx) );
				}
				else if(!bTeam) {
					// 일반 채팅입니다.
					_chatRecvShowTime = gu._time + 15f;
					SendChat( 10, msg.Substring(beginIdx) );
				}
				else {
					if(msgLen > 1)
					{
						// 팀 채팅임을 알림
						Hashtable param = new Hashtable();
						// Team chat goes out as event 3, with key 3 set to 3 marking it as team
						// chat.
						param.Add((byte)3, (byte)3 );
						param.Add((byte)1, msg.Substring(beginIdx));
						OpRaiseEvent((byte)3, param, true, (byte)0, true);
					}
				}
			}
			else {
				// Here beginIdx only rejects all-space text; the message keeps its leading spaces,
				// loses its trailing ones, and goes to every actor in the room as event 1.
				int beginIdx = -1;
				for(int i = 0;i < msgLen;++i) {
					if(msg[i] != ' ') { beginIdx = i; break; }
				}
				if(beginIdx == -1) return;
				int endIdx = -1;
				for(int i = msgLen-1;i > 0;--i) {
					if(msg[i] != ' ') { endIdx = i+1; break; }
				}
				if(endIdx != -1 && endIdx != msgLen) {
					msg = msg.Remove(endIdx);
				}
				
				Hashtable param = new Hashtable();
				param.Add((byte)1, msg);
				OpRaiseEvent((byte)1, param, true, (byte)0, EventCaching.DoNotCache, ReceiverGroup.All, true);
			}
		}
	}

	//============================ 진행 ============================

	public void SceneLoad_LeaveGameRoom_JoingLobby()
	{
		// A value of -1 skips every server notification below; any other value performs the leave
		// or finish step. The field is reset to 0 afterwards either way.
		if(_sceneLoad_LeaveGameRoom_JoingLobby != -1)
		{
			// 튜토리얼 끝났음을 서버에 알림
			if( introChar._isRunning )
			{
				// Only tutorial classes 0, 1, 2, 4 and 8 report completion. The step is 2 for
				// class 0 and 0 otherwise, and the second byte is the character-class bit; class 3
				// gives 1 << 2 = 4.
				if( _tutorialClass == 0 || _tutorialClass == 1 || _tutorialClass == 2 || _tutorialClass == 4 || _tutorialClass == 8 )
					SendTutorialStep( (byte)(_tutorialClass == 0 ? 2 : 0),  (byte)(1 << (GetCurCharData()._class-1)) );
					
				// After the tutorial the client returns to the character list and flags the
				// end-of-game load.
				_status = ClientStatus._charList;
				_sceneLoad_EndGame = true;
			}
			else if(_soloPlay) {
				// 솔로 플레이는 여기서 끝냄
				SendGameEndSolo();
			}
			else {
				SendLeaveRoom();
				_status = ClientStatus._goJoinLobby;
			}
		}
		// The audio and screen fades run on every path, and EndGameLoadLobby runs when the fade
		// finishes.
		_sceneLoad_LeaveGameRoom_JoingLobby = 0;
		uim._this.SetAudioListenerVolumeFadeOut( 0, 2 );
		UIManagerGame._this.CreateWin_FadeOut( gu._colorBlack, UILayer.LayerTop, new fadeWin.FadeOutFunc(EndGameLoadLobby), 2.5f );
	}
	
	public void SceneLoad_EndGame()
	{
		_sceneLoad_EndGame = false;
		uim._this.SetAudioListenerVolumeFadeOut( 0, 2 );
		// Delegate inequality compares target and method, so a fade that already ends in
		// EndGameLoadLobby is kept; any other fade is closed and replaced.
		if(UIManagerGame._this._fadeWin != null && UIManagerGame._this._fadeWin._FadeOutFunc != new fadeWin.FadeOutFunc(EndGameLoadLobby))
		{
			UIManagerGame._this._fadeWin.CloseWin();
			UIManagerGame._this._fadeWin = null;
		}
		if(UIManagerGame._this._fadeWin == null)
			UIManagerGame._this.CreateWin_FadeOut( gu._colorBlack, UILayer.keepLayer, new fadeWin.FadeOutFunc(EndGameLoadLobby), 2.5f );
	}

	private void ItemArrivingMessage( itemData item )
	{
		string typeText;
		bool atLeft = false;
		// Type text is chosen only for non-gacha supply boxes. Coin, DS and IW rewards set atLeft,
		// which selects sys_gift3, where the type comes before the count.
		if(item._proto._itemType == itemType.supplyBox && item._proto._rewardType != itemRewardType.gacha)
		{
			// 보급 상자
			if(item._proto._itemType == itemType.gold || item._proto._rewardType == itemRewardType.gold) typeText = UIManagerGame._this._s_gold;
			else if((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.cash) typeText = UIManagerGame._this._s_cash;
			else if((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.coin) { typeText = UIManagerGame._this._s_coin; atLeft = true; }
			else if((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.intoDS) { typeText = UIManagerGame._this._s_ds; atLeft = true; }
			else if((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.intoIW) { typeText = UIManagerGame._this._s_iw; atLeft = true; }
			else if(item._proto._itemType == itemType.skillPoint || item._proto._rewardType == itemRewardType.skillPoint ) typeText = UIManagerGame._this._s_skillPoint;
			else typeText = gu._strEmpty;
		}
		else
		{
			typeText = gu._strEmpty;
		}

		// Coupons are announced by item name only, whatever typeText holds.
		if( item._proto._rewardType == itemRewardType.coupon )
			AddChat( chatType.System3, string.Format( LanguageManager.getText("sys_gift1"), item._itemName ), true);
		else if(!atLeft)
			AddChat( chatType.SystemEquip, string.Format( LanguageManager.getText("sys_gift2"), item._count, typeText, item._itemName ), true);
		else
			AddChat( chatType.SystemEquip, string.Format( LanguageManager.getText("sys_gift3"), typeText, item._count, item._itemName ), true);
	}
	
	public void LoadGame( WinBase win, protoZone protoZoneInGame, int protoID )
	{
		// A null zone loads nothing.
		if(protoZoneInGame != null)
		{
			if(!protoZoneInGame._variationType) {
				scene_loading.Create( win, _this._curZoneProtoID );
			}
			else {
				// A variation zone picks its level as _rndSeed modulo the level count, so a seed
				// of 7 with 3 levels loads index 1; _level must not be empty.
				int levelIdx = _this._rndSeed % protoZoneInGame._level.Length;
				scene_loading.Create( win, protoZoneInGame._level[levelIdx]._protoID );
			}
		}
	}

	public void EndGame()
	{
		// 게임 메뉴 창 닫음
		if(UIManagerGame._this._winGameMenu != null)
			UIManagerGame._this._winGameMenu.SetCloseWin(true);
		
		// 각 씬들 닫음
		if( SceneGame._game != null )
			SceneGame._game.CloseWin();
		if(scene_lobby._this != null)
			scene_lobby._this.CloseWin();
		if(scene_loading._this != null)
			scene_loading._this.CloseWin();
		
		// The first actor recorded in the game becomes the room master id.
		if(_actorIdInGame != null && _actorIdInGame.Length > 0)
			_roomMasterID = _actorIdInGame[0];
		
		// A negative popup id is made positive; EndGameLoadLobby then passes whether it is nonzero
		// to the lobby load.
		if(_msgPopupID < 0) _msgPopupID = -_msgPopupID;
		_showChatWin = false;
	}

	/// <summary>
	/// Closes every window and scene through EndGame, then hands off to the first-loading scene,
	/// which loads the lobby.
	/// </summary>
	public void EndGameLoadLobby()
	{
		// 모든 창 닫고
		EndGame();

		// 첫 로딩 씬 호출로 넘김
        scene_firstLoading.LoadLevel_SceneLobby( _msgPopupID!=0?true:false );
	}

	//============================ 상태 ============================

	// 연결 끊김 처리
	public void DisconnectReset()
	{
		// 재 접속 시도중이라면 취소
		if(_reconPeer != null)
		{
			// Any reconnect attempt in progress is abandoned before the main peer disconnects.
			_reconPeer.Disconnect();
			_reconPeer = null;
		}
		
		// Reconnect counters, the saved peer id and the pending send list are cleared before
		// Disconnect(), so nothing queued survives the reset.
		_reconTry = 0;
		_savePeerID = -1;
		_reconTime = 0f;
		_reconCount = 0;
		_listRegSend.Clear();
		Disconnect();
		
		// 각종 플래그 초기화
		_isExceptionOnConnect = false;
		_pauseLobbyEscape = false;
		_leaveLoadLobby = false;
		_sceneLoad_EndGame = false;
		_sceneLoad_LeaveGameRoom_JoingLobby = 0;
		_charNum = 0;
		_debugQuickJoin = false;

		// 버튼 잠금 해제 처리
		BtnBase.UnLockWin();
	}

	public void ReconnectionStep1(string msg,bool waitTime = true)
	{
		// 각종 정보 초기화
		DisconnectReset();
		if(scene_lobby._this != null){
			// While the lobby is still in its first delay, or its connect indicator is showing,
			// the popup gets no close callback, so Step2 is not chained. A stored web message
			// longer than eight characters is shown instead of the popup.
			if( scene_lobby._this._firstDelayTime > 0f ||
				scene_lobby._this._connect.IsShow() > 0)
			{
				// 지연데이터가 있으면 복구했을때 보여줌
				if(wwwView_win._message != null && wwwView_win._message.Length > 8)
				{
					UIManagerGame._this.CreateWin_wwwMessage();
				}
				else
				{
					wwwView_win.Clear();
					UIManagerGame._this.CreateWin_MessagePopup(true, msg, true, false, null, null, true, waitTime);
				}
			}
			else
			{
				wwwView_win.Clear();
				// Closing this popup runs ReconnectionStep2, which fades the screen and then runs
				// ReconnectionStep3.
				UIManagerGame._this.CreateWin_MessagePopup(true, msg, true, true, null, new messagePopup.ClosedFunc(ReconnectionStep2), true, waitTime);
			}
		}
		else
		{
			wwwView_win.Clear();
			UIManagerGame._this.CreateWin_MessagePopup(true, msg, true, true, null, new messagePopup.ClosedFunc(ReconnectionStep2), true, waitTime);
		}
	}

	private void ReconnectionStep2()
	{
		UILayer layer = UILayer.Layer11;
		if(scene_lobby._this != null && scene_lobby._this._winWebView != null && !scene_lobby._this._winWebView._IsStClose)
			scene_lobby._this._winWebView.CloseWin();
		UIManagerGame._this.CreateWin_FadeOut( UIManagerGame._this._bgColorConcave, layer, new fadeWin.FadeOutFunc(ReconnectionStep3), 6 );
	}

	private void ReconnectionStep3()
	{
		// Saved and current peer ids and the popup id are reset, so the reloaded lobby starts
		// without the old session; then every open scene is closed and the lobby is loaded with
		// true.
		_saveID = null;
		_curPeerID = null;
		_msgPopupID = -1;
		// The reloaded lobby waits on the Connect frame: from here a fresh peer is tried every 5 s
		// while disconnected.
		_retryConnectAdvTime = 0f;
		_leaveLoadLobby = false;
		_sceneLoad_EndGame = false;
		_sceneLoad_LeaveGameRoom_JoingLobby = 0;
		
		if(UIManagerGame._this._messagePopup != null)
		{
			UIManagerGame._this._messagePopup.CloseWin();
		}

		if(scene_lobby._this != null){
			if(scene_lobby._this._winWebView != null)
				scene_lobby._this._winWebView.CloseWinImm();
		}

		// 각 씬들 닫음
		if( SceneGame._game != null )
			SceneGame._game.CloseWin();
		if(scene_lobby._this != null)
			scene_lobby._this.CloseWin();
		if(scene_loading._this != null)
			scene_loading._this.CloseWin();
		
		scene_firstLoading.LoadLevel_SceneLobby( true );
	}

	// 게임 만들기 화면으로 넘어감
	public void ShowCreateGameFrame()
	{
		// 버튼을 풀고 창을 만들게 함
		BtnBase.UnlockButton();
		if(scene_lobby._this != null)
			scene_lobby._this._btn_GameCreate._pressExe = -2;
	}

	public void ShowChooseCharFrame()
	{
		// 버튼을 풀고 창을 만들게 함
		BtnBase.UnlockButton();
		if(scene_lobby._this != null)
		{
			// 캐릭터 생성이면 생성 창으로 바로 이동
			if( _charNum == 0 ) scene_lobby._this._btn_dailyNoticeNext.InterceptNextFrame( frameType.CharCreate );
			scene_lobby._this._btn_dailyNoticeNext._pressExe = -2;
		}
	}

	//============================ 아이템 ============================

    public void PackItemProcessing(itemData item, bool useNdelete = false)
    {
        // For pack items, the quick slot holding an item of the same type and family (protoID /
        // 10, so 1203 and 1207 share family 120) is located. The scan stops at the first slot
        // whose item cannot be found, so later slots are never searched.
        charData cd = GetCurCharData();

        // 소모품일 경우 중복 해결하고,소모 처리
        if (item._proto._pack)
        {
            if (cd != null)
            {
                // 상속받았다면 상속 시킴
                itemData.SetAllParent(GetCurCharData()._id, _listItemData);

                int slotNo = -1;
                int itemSlotProto = item._protoID / 10;
                for (int k = 0; k < cd._quick_slot.Length; k++)
                {
                    itemData slotItem = GetItem(cd._quick_slot[k]);
                    if (slotItem == null) break;
                    else
                    {
                        if (slotItem._proto._itemType == item._proto._itemType 
                            && slotItem._protoID / 10 == itemSlotProto)
                        {
                            // 슬롯 번호 발견
                            slotNo = k;
                            break;
                        }
                    }
                }

                if (slotNo != -1)
                {
                    itemData useItem = item;
                    // The slot's new item is the pack stack with the lowest protoID in the family,
                    // skipping empty stacks, non-pack items and other characters' items. Without
                    // useNdelete, a candidate must be lower than the item's own protoID; with it,
                    // any other stack replaces the used one.
                    int findProtoId = useNdelete ? int.MaxValue : item._protoID;

                    // 슬롯 위치를 변경해야 한다면 이 idx 값을 다른 놈으로 교체
                    foreach (itemData i in _listItemData)
                    {
                        if (i != item && i._protoID / 10 == itemSlotProto)
                        {
                            if (i._count <= 0 || !i._proto._pack) continue;
                            if (i._charID != 0 && i._charID != cd._id) continue;
                            if (findProtoId > i._protoID)
                            {
                                findProtoId = i._protoID;
                                useItem = i;
                            }
                        }
                    }

                    // The slot stores the parent's id when one exists, mirrors it into the
                    // matching SaveData field and sends it; slots 6 and 7 also flag a stat update
                    // in SendQuickSlot.
                    if (cd._quick_slot[slotNo] != useItem._itemID)
                    {
                        // 슬롯 교체
                        if (slotNo == 0) SaveData._ITEM01_id = cd._quick_slot[0] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 1) SaveData._ITEM02_id = cd._quick_slot[1] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 2) SaveData._ITEM03_id = cd._quick_slot[2] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 3) SaveData._SKILL01_id = cd._quick_slot[3] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 4) SaveData._SKILL02_id = cd._quick_slot[4] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 5) SaveData._SKILL03_id = cd._quick_slot[5] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 6) SaveData._SAT01_id = cd._quick_slot[6] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        if (slotNo == 7) SaveData._SAT02_id = cd._quick_slot[7] = useItem._parent != null ? useItem._parent._itemID : useItem._itemID;
                        SendQuickSlot(slotNo, cd._quick_slot[slotNo]);
                    }

                    if (useNdelete)
                    {
                        // When another stack takes over after use, it is re-added through
                        // AddItemList with -1 unless a same-family pack item for this character
                        // sits in _invenSkillItem. Its cooldown is reset on the parent if present,
                        // otherwise on the item.
                        if (useNdelete && useItem != item)
                        {
                            bool skillSlot = false;
                            if (item._proto._pack)
                            {
                                foreach (itemData i in gProto._this._invenSkillItem)
                                {
                                    if (i._count <= 0 || !i._proto._pack) { }
                                    else
                                    {
                                        if (i._charID != 0 && i._charID != cd._id) continue;
                                        if (i._protoID / 10 == itemSlotProto)
                                        {
                                            skillSlot = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!skillSlot)
                                gProto._this.AddItemList(cd, useItem._parent != null ? useItem._parent : useItem, -1);
                            if (useItem._parent != null) useItem._parent._curCoolTime = 0.0f;
                            else useItem._curCoolTime = 0.0f;
                        }
                        // The used item clears its slot only when no other stack replaced it.
                        if (useItem == item)
                        {
                            // 슬롯에서 아이템 정보 날림
                            cd.ClearSlot(item);
                        }
                    }
                }
            }
        }
        else if (useNdelete)
        {
            // A non-pack item that is used and deleted simply clears its slot.
            if (cd != null) cd.ClearSlot(item);
        }
    }
}
