/*
 * Handles each operation response the Photon peer delivers by branching on its operation code, and
 * keeps the client's state in netPeer fields: connection status, account, characters, items,
 * currencies, missions, rewards and rankings. It also drives the lobby and game windows. A
 * response is first dropped if it belongs to a peer ID other than the current one. A non-zero
 * return code forces a disconnect, and opcodes 1 and 2 handle server entry and the version check
 * before a status gate stops clients that are _disconnected or _oldVersion. Several flows span
 * more than one response and depend on their order: the character list (27, 28) and item list (37,
 * 38) counters must both reach their totals before the character list completes; reward items and
 * gold (30, 33, 41) advance _resultRewardCur toward a count set by 32, 54 or 59; and reconnection
 * replies (13, 19) replay the requests queued in _listRegSend.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// 서버와 클라이언트 통신 중앙 클래스
/// </summary>
public partial class netPeer : MonoBehaviour, IPhotonPeerListener
{

    #region PhotonPeer

    /// <summary>
    /// Every payload value is read by indexing operationResponse with a byte key and casting the
    /// boxed object directly. A key that is missing where a value type is expected makes the
    /// unboxing throw NullReferenceException. A value boxed as a different type, such as an int
    /// where a short is cast, throws InvalidCastException and ends the rest of the handling for
    /// that response.
    /// </summary>
    public virtual void OnOperationResponse(OperationResponse operationResponse)
    {
        // A null or gu._strEmpty _curPeerID turns the filter off and lets every response through.
        // Otherwise a response is handled only while _peer still reports that same PeerID, so
        // replies that arrive after the peer's ID has changed are discarded before they touch any
        // state.
        if (_curPeerID != null)
        {
            if (_curPeerID != gu._strEmpty &&
                _curPeerID != _peer.PeerID)
            {
                //현재 PeerID가 아니면 무시
                return;
            }
        }

        // The receive time is stamped before any opcode check, so error responses and ignored
        // opcodes such as 3 and 73 also refresh _recvTimeMS.
        _recvTimeMS = _serverTimeMS;//최종 수신 시각

        // Any non-zero ReturnCode counts as a failure, whatever the opcode. The method does not
        // return here, so the opcode-specific code further down still runs for the same response.
        if (operationResponse.ReturnCode != (short)0)
        {
            // A failure that arrives before login completes moves _status from _disconnected to
            // _connectSuccess before Disconnect() is called. Opcodes 1 and 2 below repeat this
            // same promotion.
            if (_status == ClientStatus._disconnected)//로그인전 실패
            {
                _status = ClientStatus._connectSuccess;
            }

            Disconnect();
            // The message is the localized exceptionPacket text followed by the opcode and return
            // code separated by spaces. For example, opcode 30 with return code -1 produces
            // "<text> 30 -1".
            Message(""+LanguageManager.getText("exceptionPacket", true) + 
                " " + operationResponse.OperationCode + " " + operationResponse.ReturnCode);
        }

        //옵코드별 분리
        if (operationResponse.OperationCode == 1)
        {
            if (_status == ClientStatus._disconnected)//로그인전 실패
            {
                _status = ClientStatus._connectSuccess;
            }

            // Entry results map to popups as follows: 1 passes the raw key "error_unknown"; 2 and
            // 6 show disByServer; 3 shows serverQuitting; 4 and 5 show serverUserFull. Any other
            // value, such as 0, matches no branch and only reaches the Disconnect() at the end.
            byte enterResult = (byte)operationResponse[1];

            if (enterResult == 1)//초기화 오류 
            {
                // In every entry-result branch the flag is raised before ReconnectionStep1 runs,
                // so it is already true while that call executes. Each branch passes false as the
                // second argument, unlike the later reconnection failures, which pass true.
                _AlreadyDisconnectPopup = true;
                // This branch passes the literal "error_unknown" to ReconnectionStep1, while the
                // other branches pass text already resolved through LanguageManager.getText.
                ReconnectionStep1("error_unknown", false);

            }
            else if (enterResult == 2)//다른 계정
            {
                _AlreadyDisconnectPopup = true;
                // Results 2 and 6 share the disByServer text, so the user sees the same message
                // for both.
                ReconnectionStep1(LanguageManager.getText("disByServer", true), false);

            }
            else if (enterResult == 6)/*패킷무시*/
            {
                _AlreadyDisconnectPopup = true;
                ReconnectionStep1(LanguageManager.getText("disByServer", true), false);
            }
            else if (enterResult == 3)//서버 셧다운
            {
                _AlreadyDisconnectPopup = true;
                ReconnectionStep1(LanguageManager.getText("serverQuitting", true), false);

            }
            else if (enterResult == 4)//만
            {
                _AlreadyDisconnectPopup = true;
                // Results 4 and 5 both show serverUserFull and are otherwise handled identically.
                ReconnectionStep1(LanguageManager.getText("serverUserFull", true), false);
            }
            else if (enterResult == 5)//만
            {
                _AlreadyDisconnectPopup = true;
                ReconnectionStep1(LanguageManager.getText("serverUserFull", true), false);
            }

            // Disconnect runs after the branch chain whatever enterResult was, so an opcode 1
            // response ends the connection even when its result matched no branch.
            Disconnect();
        }
        else if (operationResponse.OperationCode == 2)
        {
            // Unlike the generic failure path, this also lifts _oldVersion back to
            // _connectSuccess, so a client rejected for its version has the check run again each
            // time it reconnects and receives opcode 2.
            if (_status == ClientStatus._disconnected || _status == ClientStatus._oldVersion)//로그인전 실패
            {
                _status = ClientStatus._connectSuccess;
            }

            // A saved peer ID other than -1 means an earlier session is being resumed. The client
            // asks to reconnect instead of running the version check, and clears the background
            // timer, the popup ID and the disconnect-popup flag, so the resumed session starts
            // without a pending popup.
            if (_savePeerID != -1)//로그인
            {
                SendReconnection();
                _curBGTimeMS = 0;//아파트에 있을때 억울한 백그라운드 닫기방지용.
                _msgPopupID = 0;
                _AlreadyDisconnectPopup = false;
            }
            else//최초 접속
            {
                // The page strings are taken only on a lobby connection. When _connectGameServer
                // is set, opcode 4 has moved the client to a game server, and _uPage and _rPage
                // keep the values from the lobby.
                if (!_connectGameServer)
                {
                    //로비
                    string rPage = (string)operationResponse[4];
                    string rPageEng = (string)operationResponse[5];
                    // An empty or missing key 5 falls back to key 4. For example, key 4 "page"
                    // with key 5 "" stores "page" in both _uPage and _rPage.
                    if (rPageEng == null || rPageEng.Length == 0) rPageEng = rPage;

                    _uPage = rPage;
                    _rPage = rPageEng;
                }

                // All four version numbers go through Convert.ToSingle on strings, so a string
                // that is not numeric throws FormatException here. A missing key 10 yields
                // float.MaxValue, which stands for "server minor not sent", and a missing key 11
                // makes verIgnore 0.
                float verMajor = System.Convert.ToSingle(_version);//업데이트시 앱버전
                float verServerMajor = Convert.ToSingle((string)operationResponse[1]);//업데이트시 앱버전
                float verMinor = System.Convert.ToSingle(_versionMinor);
                float verServerMinor = (operationResponse[10] != null)
                    ? Convert.ToSingle((string)operationResponse[10]) : float.MaxValue;
                byte verIgnore = ((operationResponse[11] != null) ? (byte)operationResponse[11] : (byte)0);

                // The server major is always stored. The minor replaces _serverVerminor only when
                // the server actually sent one, so the float.MaxValue placeholder never reaches
                // that field.
                _serverVersoin = verServerMajor;
                if (verServerMinor != float.MaxValue) _serverVerminor = verServerMinor;

                // A forced update fires when the local major is lower, or when the majors allow
                // it, the local minor is lower and verIgnore is non-zero. Example: local 1.0/3
                // against server 1.0/5 forces the update only if key 11 is non-zero; with key 11
                // at 0 the same numbers fall through to the one-time notice branch. If key 10 is
                // absent but key 11 is non-zero, any finite local minor is below float.MaxValue,
                // so the update is forced.
                if (verMajor < verServerMajor || (verMajor <= verServerMajor && verMinor < verServerMinor && verIgnore != 0))//최대버전 건너뛰기 제한
                {
                    // The status becomes _oldVersion after Disconnect() has been called, so it is
                    // the value the status gate below sees and the rest of the method is skipped
                    // for this response.
                    _AlreadyDisconnectPopup = true;
                    Disconnect();

                    _status = ClientStatus._oldVersion;
                    SceneGame._setOpenURL = _uPage;
                    // The popup text formats ver_msg1 with the server's "major.minor" numbers, and
                    // SceneGame.OpenURL is the popup's callback. _setOpenURL is assigned just
                    // before, so that callback has the update page from _uPage available.
                    UIManagerGame._this.CreateWin_MessagePopup(true,
                        string.Format(LanguageManager.getText("ver_msg1", true), verServerMajor.ToString() + "." + verServerMinor.ToString()),
                        true,
                        false,
                        SceneGame.OpenURL,
                        null,
                        false,
                        false,
                        true,
                        true);

                }
                else if (!_lowMinorVersion && verServerMinor != float.MaxValue && verMinor < verServerMinor)//최대버전 알림
                {
                    // _lowMinorVersion makes this notice fire at most once while the field stays
                    // true. The branch needs a real server minor (not float.MaxValue), so a server
                    // that omits key 10 never triggers it. The branches are exclusive, so when
                    // this notice fires the quick-join and game-server logins below are skipped
                    // for this response.
                    _lowMinorVersion = true;
                    if (scene_lobby._this != null)
                        scene_lobby._this._showNoticeNewIcon = float.MaxValue;

                }
                else if (_setGameServerID > 0 && !_debugQuickJoin)//qj
                {
                    // A positive _setGameServerID asks for a login that targets that game server
                    // directly. Setting the field to -1 afterwards marks that quick-join is now
                    // under way: login result 3 and opcodes 28, 29, 37 and 38 check for -1 to
                    // finish or abort it.
                    int tryCount;
                    SendLogin(false, _accountID, _accountPW, 1, false, out tryCount, _setGameServerID);
                    _setGameServerID = -1;

                }
                else if (_connectGameServer && !_debugQuickJoin)
                {
                    // After opcode 4 has redirected the client, the first opcode 2 from the new
                    // server lands here and sends the game-server login with true as the first
                    // argument. The flag is cleared first, so a later opcode 2 on the same
                    // connection does not log in again.
                    _connectGameServer = false;
                    int tryCount;
                    SendLogin(true, _accountID, _accountPW, 0, false, out tryCount, 0);
                }

            }
        }

        // Past this gate only clients that are neither _disconnected nor _oldVersion continue. A
        // failed version check or a pre-login failure that was not promoted therefore never
        // reaches the switch.
        if (_status == ClientStatus._disconnected || _status == ClientStatus._oldVersion) return;
        //정상로그인후

        switch (operationResponse.OperationCode)
        {
            // Key 5 decides the direction: a non-zero zone prototype means a game room was
            // entered, and 0 means the client returned to the lobby.
            case 255://ID갱신
                {
                    _curZoneProtoID = (short)operationResponse[5];
                    if (_curZoneProtoID != 0)
                    {
                        // Re-entering while already _inGame1 with the lobby scene loaded marks
                        // every existing user-list slot for deletion, so the room's list is
                        // rebuilt rather than appended to.
                        if (_status == ClientStatus._inGame1 && scene_lobby._this != null)//로비방 대기중
                        {
                            foreach (slotItem_userList c in scene_lobby._this._gameRoom._listItemBtn)
                                c._setDelete = true;
                        }

                        _status = ClientStatus._inGame1;
                        // Right after the status switches to _inGame1, the client asks the room
                        // for its properties with the byte argument 0.
                        _peer.OpGetProperties((byte)0);

                        _localPlayer = null;
                        // The local player is rebuilt from key 254 (its id) and key 1 (its name),
                        // and stored in _players under that id. An earlier entry with the same id
                        // is overwritten.
                        _localPlayer = new netPlayer((int)operationResponse[254], ((string)operationResponse[1]), true);
                        _players[_localPlayer._id] = _localPlayer;
                        
                        // The game name is the text before the last '^' in key 255. For example,
                        // "Room^A^7" becomes "Room^A". With no '^' the index stays 0, and
                        // Remove(0) leaves an empty name.
                        string playerID = (string)operationResponse[255];
                        if (playerID != null)
                        {
                            int index = 0;
                            for (int i = 0, imax = playerID.Length; i < imax; ++i)
                            {
                                if (playerID[i] == '^')
                                {
                                    index = i;
                                }
                            }
                            _gameName = playerID.Remove(index);
                        }

                        // _userIdx slot i is filled from key 20+i only when that key is present;
                        // absent keys leave the previous value in place. The byte cast means
                        // indexes run from key 20 upward, one per array element.
                        for (int i = 0, imax = _userIdx.Length; i < imax; ++i)
                        {//20~29			유저인덱스(cur, select, B, R, A, AA, antiAK, 캐릭터무적, S, 전력고갈)
                            if (operationResponse[(byte)(20 + i)] != null)
                                _userIdx[i] = (short)operationResponse[(byte)(20 + i)];
                        }

                        // Entering a room clears the known game master and restarts its update
                        // check, with a tick of 0 and a time of 10f.
                        _gameMasterID = 0;//게임 마스터 초기화
                        _checkGameMasterUpdateTick = 0;
                        _checkGameMasterUpdateTime = 10f;
                        
                        // The password popup is closed only when _FadeCross is 0, so a popup that
                        // is still fading in or out is left alone.
                        if (scene_lobby._this != null && 
                            scene_lobby._this._winGamePassword != null &&
                            scene_lobby._this._winGamePassword._FadeCross == 0)
                        {
                            scene_lobby._this._winGamePassword.CloseWin();//팝업이 열림 상태면 닫음
                        }
                        if (scene_lobby._this != null)//게임 방장
                        {
                            // When the lobby scene exists, the zone-selection step is set to 4 and
                            // the window lock taken for the join request is released.
                            scene_lobby._this._createGameZoneSelect = 4;
                            BtnBase.UnLockWin();
                        }
                    }
                    else//로비 이동시
                    {
                        // A pending _goJoinLobby status is kept, so a lobby join that is already
                        // under way is not overwritten with _inLobby.
                        if (_status != ClientStatus._goJoinLobby)
                            _status = ClientStatus._inLobby;//게임 방장의 경우는 방에서 빠져나온 경우

                        if (scene_lobby._this != null)
                        {
                            scene_lobby._this._charChoose.Hide();//캐릭터 생성중에는 숨김

                            // A button that deferred its action to the next frame is told the
                            // reply arrived through _recvPressExe, then detached, and the window
                            // lock is released. Opcode 254 repeats this same release.
                            if (scene_lobby._this._sendNextFrameType != null)
                            {
                                scene_lobby._this._sendNextFrameType._recvPressExe = true;
                                scene_lobby._this._sendNextFrameType = null;
                                BtnBase.UnLockWin();
                            }
                        }
                    }
                }
                break;

            case 254:
                {
                    // Leaving clears _roomMasterID; the next room join sets it again.
                    _roomMasterID = 0;//게임 마스터 삭제
                         
                    if (scene_lobby._this != null && scene_lobby._this._sendNextFrameType != null)
                    {
                        scene_lobby._this._sendNextFrameType._recvPressExe = true;
                        scene_lobby._this._sendNextFrameType = null;
                        BtnBase.UnLockWin();
                    }
                        
                    //나가기 예약
                    if (_leaveLoadLobby)
                    {
                        EndGameLoadLobby();
                        _leaveLoadLobby = false;
                    }
                }
                break;

            case 251:
                {
                    // The received Hashtable itself is stored, not a copy, so later changes made
                    // through _actorProperties change that same object.
                    Hashtable rt = (Hashtable)operationResponse[249];
                    _actorProperties = rt;
                }
                break;
            case 4:
                {//게임서버로 이동 요청
                    _gameServerID = (int)operationResponse[1];
                    string ip = (string)operationResponse[2];
                    short port = (short)operationResponse[3];    
                    // _connectGameServer is set before the connection is torn down and reopened,
                    // so the welcome opcode 2 from the new server takes the game-server login
                    // branch and skips the lobby page strings.
                    _connectGameServer = true;
                    Disconnect();
                    _serverIpPort = ip + ":" + port.ToString();
                    _peer.Connect(_serverIpPort, _serverApplication);
                }
                break;
            // Opcode 3 is accepted and deliberately does nothing beyond the shared handling above
            // the switch.
            case 3:
                break;

            case 20:
                {//시스템메세지
                    // The system message text from key 1 is added to chat as chatType.System1.
                    AddChat(chatType.System1, (string)operationResponse[1], true);
                }
                break;

            case 13:
                {
                    // Opcode 13 answers a reconnection attempt. The retry timer and counter are
                    // cleared whatever the answer, and ok values other than 0 and 1 only reset
                    // those and the two fields at the end of the case.
                    byte ok = (byte)operationResponse[2];
                    _reconTime = 0;
                    _reconCount = 0;

                    if (ok == 1)//재연결 승인
                    {
                        // Key 199 is the _idx of the last queued request the server confirmed it
                        // received. It is used below to choose which entries of _listRegSend to
                        // send again.
                        byte recvid = (byte)operationResponse[199];

                        // An accepted reconnection disposes the spare reconnection peer and clears
                        // _reconTry and _savePeerID, so nothing tries to resume the same session
                        // again.
                        if (_reconPeer != null) { _reconPeer.Disconnect(); _reconPeer = null; }
                        _reconTry = 0;
                        _savePeerID = -1;
                        // recvOK stays true only when no queued entry carries the confirmed index.
                        // In that case the whole queue is resent in order. Entry types map to
                        // requests as follows: 1 is OpCustom, 2 and 3 are OpRaiseEvent (3 with an
                        // actor list), 4 is OpRaiseEvent with DoNotCache and a receiver group, 10
                        // is OpJoin and 11 is OpLeave. Entries of any other type are skipped.
                        bool recvOK = true;
                        for (int i = 0, imax = _listRegSend.Count; i < imax; ++i)
                        {
                            if (_listRegSend[i]._idx == recvid)
                            {
                                recvOK = false;
                                break;
                            }
                        }
                        if (recvOK)
                        {
                            for (int i = 0, imax = _listRegSend.Count; i < imax; ++i)
                            {
                                if (_listRegSend[i]._type == 1) OpCustom(_listRegSend[i]._code, _listRegSend[i]._data, true, false);
                                else if (_listRegSend[i]._type == 2) OpRaiseEvent(_listRegSend[i]._code, _listRegSend[i]._key, true, 0, false);
                                else if (_listRegSend[i]._type == 3) OpRaiseEvent(_listRegSend[i]._code, _listRegSend[i]._key, true, 0, _listRegSend[i]._actors, false);
                                else if (_listRegSend[i]._type == 4) OpRaiseEvent(_listRegSend[i]._code, _listRegSend[i]._key, true, 0, ExitGames.Client.Photon.Lite.EventCaching.DoNotCache, _listRegSend[i]._receivers, false);
                                else if (_listRegSend[i]._type == 10) OpJoin(_listRegSend[i]._cmd, _listRegSend[i]._data, false);
                                else if (_listRegSend[i]._type == 11) OpLeave(_listRegSend[i]._data, false);
                            }
                        }
                        else
                        {
                            for (int i = 0, imax = _listRegSend.Count; i < imax; ++i)
                            {
                                // When the confirmed index is found, only the entries after the
                                // first entry at or above it are resent, and the search then stops.
                                if (_listRegSend[i]._idx >= recvid)
                                {
                                    // Example: queued _idx values 5, 6, 7, 8 with recvid 6. The
                                    // first entry with _idx >= 6 sits at i = 1, so J runs over 2
                                    // and 3 and only requests 7 and 8 are sent again. The break
                                    // stops the outer search after this single replay.
                                    for (int J = i + 1; J < imax; ++J)
                                    {
                                        if (_listRegSend[J]._type == 1) OpCustom(_listRegSend[J]._code, _listRegSend[J]._data, true, false);
                                        else if (_listRegSend[J]._type == 2) OpRaiseEvent(_listRegSend[J]._code, _listRegSend[J]._key, true, 0, false);
                                        else if (_listRegSend[J]._type == 3) OpRaiseEvent(_listRegSend[J]._code, _listRegSend[J]._key, true, 0, _listRegSend[J]._actors, false);
                                        else if (_listRegSend[J]._type == 4) OpRaiseEvent(_listRegSend[J]._code, _listRegSend[J]._key, true, 0, ExitGames.Client.Photon.Lite.EventCaching.DoNotCache, _listRegSend[J]._receivers, false);
                                        else if (_listRegSend[J]._type == 10) OpJoin(_listRegSend[J]._cmd, _listRegSend[J]._data, false);
                                        else if (_listRegSend[J]._type == 11) OpLeave(_listRegSend[J]._data, false);
                                    }
                                    break;
                                }
                            }
                        }
                        // The queue is emptied after the replay, so each queued request is sent at
                        // most once by this reply. The waiting message is removed and the
                        // disconnect-popup flag is reset.
                        _listRegSend.Clear();
                        UIManagerGame._this.DestroyWin_WaitingMessage();
                        _AlreadyDisconnectPopup = false;

                        // When a lobby escape was paused during reconnection while the client was
                        // creating a game or sitting in the lobby, the client leaves the room,
                        // closes every game window, and presses the back button of the first
                        // visible lobby panel, checking the game list, create step 1, create step
                        // 2 and zone select in that order.
                        if (_pauseLobbyEscape &&
                            (_status == ClientStatus._gameCreate || _status == ClientStatus._inLobby))
                        {//방생성
                            SendLeaveRoom();
                            UIManagerGame._this.CloseWin(false);
                            if (UIManagerGame._this._winGameInven != null) UIManagerGame._this._winGameInven.CloseWin();
                            if (UIManagerGame._this._winInvenUpgrade != null) UIManagerGame._this._winInvenUpgrade.CloseWin();
                            if (UIManagerGame._this._winSkill != null) UIManagerGame._this._winSkill.CloseWin();
                            if (UIManagerGame._this._winMission != null) UIManagerGame._this._winMission.CloseWin();

                            if (scene_lobby._this != null && scene_lobby._this._gameList.IsShow() != 0)
                            {//게임리스트화면
                                // Setting _pressExe to -1 triggers that back button;
                                // InterceptNextFrame then sends its navigation to the game-type
                                // selection frame.
                                scene_lobby._this._btn_GameListBack._pressExe = -1;//게임리스트
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._gameCreate.IsShow() != 0)
                            {//방만들기
                                scene_lobby._this._btn_gameCreate1Back._pressExe = -1;//게임타입 선택
                                scene_lobby._this._btn_gameCreate1Back.InterceptNextFrame(frameType.GameTypeSelect);
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._gameCreate2.IsShow() != 0)
                            {//방만들기
                                scene_lobby._this._btn_gameCreate2Back._pressExe = -1;//게임타입 선택2
                                scene_lobby._this._btn_gameCreate2Back.InterceptNextFrame(frameType.GameTypeSelect);
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._zoneSelect.IsShow() != 0)
                            {//존선택
                                scene_lobby._this._btn_zoneSelectBack._pressExe = -1;
                                scene_lobby._this._btn_zoneSelectBack.InterceptNextFrame(frameType.GameTypeSelect);
                            }

                            // Every pending scene-load request is cleared, so the leave, end-game
                            // and join-lobby loads do not fire after the escape.
                            _leaveLoadLobby = false;
                            _sceneLoad_EndGame = false;
                            _sceneLoad_LeaveGameRoom_JoingLobby = 0;
                            _msgPopupID = 0;
                        }
                        else
                        {
                            // In every other state, the pause flag for the reconnection timeout is
                            // cleared.
                            _timeOutReconPauseFlag = false;
                        }
                        
                    }
                    else if (ok == 0)//접속 안됨
                    {
                        // A refused reconnection sets _reconTry to 4 first. The three branches
                        // that follow then decide whether the session is torn down, the saved
                        // login is applied again, or the resume failure is reported.
                        _reconTry = 4;//팝업창 띄우도록
                        // When a message popup is already on screen, every reconnection field is
                        // reset and the queued requests are dropped, and the peer is disconnected
                        // without opening a second popup.
                        if (UIManagerGame._this._messagePopup != null)
                        {//이미 팝업창 열림(이어하기 실패 메세지)
                            if (_reconPeer != null) { _reconPeer.Disconnect(); _reconPeer = null; }
                            _reconTry = 0;
                            _savePeerID = -1;
                            _reconTime = 0;
                            _reconCount = 0;
                            _listRegSend.Clear();
                            _AlreadyDisconnectPopup = true;
                            _peer.Disconnect();
                        }
                        else if (_saveID != null)//로그인 상태 재접속 실패
                        {
                            // A non-null _saveID means the refusal came while logged in, and the
                            // client sends SendApplyPeer instead of giving up. _saveID is cleared
                            // right after this chain.
                            SendApplyPeer();
                        }
                        else if (_savePeerID != -1)//이어하기 실패
                        {
                            // When only a resume was pending, the peer is disconnected and the
                            // disconnect flow starts with true as its second argument.
                            _peer.Disconnect();
                            ReconnectionStep1(LanguageManager.getText("disByServer", true), true);
                        }
                    }
                    // These two resets run for every ok value of opcode 13, including the accepted
                    // path.
                    _saveID = null;
                    _pauseLobbyEscape = false;
                }
                break;
            case 19:
                {
                    // A non-solo client that is trying to load game data treats any answer as 0,
                    // so a reconnection reply arriving during a game start ends in the disconnect
                    // branch below.
                    byte allow = (byte)operationResponse[2];
                    if (!_soloPlay && _status == ClientStatus._tryloadGameData)
                        allow = 0;//게임 시작 트라이시 접속종료 무시

                    if (allow == 1)
                    {
                        // The replay from here matches opcode 13: key 199 selects which queued
                        // requests are sent again, and the queue is then cleared.
                        byte recvid = (byte)operationResponse[199];

                        if (_reconPeer != null) { _reconPeer.Disconnect(); _reconPeer = null; }
                        _reconTry = 0;
                        _savePeerID = -1;
                        bool recvOK = true;
                        for (int i = 0, imax = _listRegSend.Count; i < imax; ++i)
                        {
                            if (_listRegSend[i]._idx == recvid)
                            {
                                recvOK = false;
                                break;
                            }
                        }
                        if (recvOK)
                        {
                            for (int i = 0, imax = _listRegSend.Count; i < imax; ++i)
                            {
                                if (_listRegSend[i]._type == 1) OpCustom(_listRegSend[i]._code, _listRegSend[i]._data, true, false);
                                else if (_listRegSend[i]._type == 2) OpRaiseEvent(_listRegSend[i]._code, _listRegSend[i]._key, true, 0, false);
                                else if (_listRegSend[i]._type == 3) OpRaiseEvent(_listRegSend[i]._code, _listRegSend[i]._key, true, 0, _listRegSend[i]._actors, false);
                                else if (_listRegSend[i]._type == 4) OpRaiseEvent(_listRegSend[i]._code, _listRegSend[i]._key, true, 0, ExitGames.Client.Photon.Lite.EventCaching.DoNotCache, _listRegSend[i]._receivers, false);
                                else if (_listRegSend[i]._type == 10) OpJoin(_listRegSend[i]._cmd, _listRegSend[i]._data, false);
                                else if (_listRegSend[i]._type == 11) OpLeave(_listRegSend[i]._data, false);
                            }
                        }
                        else
                        {
                            for (int i = 0, imax = _listRegSend.Count; i < imax; ++i)
                            {
                                if (_listRegSend[i]._idx >= recvid)
                                {
                                    for (int J = i + 1; J < imax; ++J)
                                    {
                                        if (_listRegSend[J]._type == 1) OpCustom(_listRegSend[J]._code, _listRegSend[J]._data, true, false);
                                        else if (_listRegSend[J]._type == 2) OpRaiseEvent(_listRegSend[J]._code, _listRegSend[J]._key, true, 0, false);
                                        else if (_listRegSend[J]._type == 3) OpRaiseEvent(_listRegSend[J]._code, _listRegSend[J]._key, true, 0, _listRegSend[J]._actors, false);
                                        else if (_listRegSend[J]._type == 4) OpRaiseEvent(_listRegSend[J]._code, _listRegSend[J]._key, true, 0, ExitGames.Client.Photon.Lite.EventCaching.DoNotCache, _listRegSend[J]._receivers, false);
                                        else if (_listRegSend[J]._type == 10) OpJoin(_listRegSend[J]._cmd, _listRegSend[J]._data, false);
                                        else if (_listRegSend[J]._type == 11) OpLeave(_listRegSend[J]._data, false);
                                    }
                                    break;
                                }
                            }
                        }
                        _listRegSend.Clear();
                        UIManagerGame._this.DestroyWin_WaitingMessage();
                        _AlreadyDisconnectPopup = false;

                        // Outside solo play, a client already in _inGame2 sets
                        // _sceneLoad_LeaveGameRoom_JoingLobby to 1, which sends it back out of the
                        // game room.
                        if (!_soloPlay && _status == ClientStatus._inGame2)
                        {//강제 게임종료(쾅)
                            _sceneLoad_LeaveGameRoom_JoingLobby = 1;
                        }
                        else if (_status == ClientStatus._gameCreate || _status == ClientStatus._inLobby || _status == ClientStatus._inGame1)
                        {//방생성, 로비, 방
                            //위와 같음
                            UIManagerGame._this.CloseWin(false);
                            if (UIManagerGame._this._winGameInven != null) UIManagerGame._this._winGameInven.CloseWin();
                            if (UIManagerGame._this._winInvenUpgrade != null) UIManagerGame._this._winInvenUpgrade.CloseWin();
                            if (UIManagerGame._this._winSkill != null) UIManagerGame._this._winSkill.CloseWin();
                            if (UIManagerGame._this._winMission != null) UIManagerGame._this._winMission.CloseWin();

                            if (scene_lobby._this != null && scene_lobby._this._gameList.IsShow() != 0)
                            {//게임리스트화면
                                scene_lobby._this._btn_GameListBack._pressExe = -1;//게임리스트
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._gameCreate.IsShow() != 0)
                            {//방만들기
                                scene_lobby._this._btn_gameCreate1Back._pressExe = -1;//게임타입 선택
                                scene_lobby._this._btn_gameCreate1Back.InterceptNextFrame(frameType.GameTypeSelect);
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._gameCreate2.IsShow() != 0)
                            {//방만들기2
                                scene_lobby._this._btn_gameCreate2Back._pressExe = -1;//게임타입 선택2
                                scene_lobby._this._btn_gameCreate2Back.InterceptNextFrame(frameType.GameTypeSelect);
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._zoneSelect.IsShow() != 0)
                            {//존선택
                                scene_lobby._this._btn_zoneSelectBack._pressExe = -1;
                                scene_lobby._this._btn_zoneSelectBack.InterceptNextFrame(frameType.GameTypeSelect);
                            }
                            else if (scene_lobby._this != null && scene_lobby._this._inGameRoom.IsShow() != 0)
                            {//방내부
                                scene_lobby._this._btn_InGameRoomBack._pressExe = -1;//방내부
                                scene_lobby._this._btn_InGameRoomBack.InterceptNextFrame(frameType.GameTypeSelect);
                            }

                            _leaveLoadLobby = false;
                            _sceneLoad_EndGame = false;
                            _sceneLoad_LeaveGameRoom_JoingLobby = 0;
                            _msgPopupID = 0;
                        }
                        else
                        {
                            _timeOutReconPauseFlag = false;
                        }
                        
                    }
                    else if (allow == 0)//점유중 or 기타사유
                    {
                        // A refusal disconnects the peer and runs ReconnectionStep1 with
                        // disByServer and true. Unlike opcode 13, this case leaves _saveID
                        // untouched.
                        _peer.Disconnect();
                        ReconnectionStep1(LanguageManager.getText("disByServer", true), true);
                    }
                    _pauseLobbyEscape = false;
                }
                break;
            case 21:
                {
                    // Account creation starts from _createAccountFailed, and only the success
                    // branch replaces that status. Result values other than 0, 1 and 255 therefore
                    // leave the status failed without showing any popup.
                    _resultLogin = (byte)operationResponse[1];
                    _status = ClientStatus._createAccountFailed;
                    // Result 0 also counts as success when SaveData.GetGoogleLoginGameCenterType()
                    // is true. This pairs with login result 0, which creates the account through
                    // SendCreateAccount for that login type.
                    if (_resultLogin == 1 || (_resultLogin == 0 && SaveData.GetGoogleLoginGameCenterType()))//생성 성공 or 구글 아이디인데 못찾음
                    {//생성 완료
                        _status = ClientStatus._createAccountSuccess;//계정(캐릭 없는)생성 성공
                        // The credentials are saved before logging in, and the login is sent
                        // straight away with no server target (0), so the login reply arrives as
                        // opcode 22.
                        SaveData._id = _accountID;
                        SaveData._pw = _accountPW;
                        SaveData.Save(false, false);

                        //로그인으로 연결
                        int tryCount;
                        SendLogin(false, _accountID, _accountPW, 0, false, out tryCount, 0);

                        if (scene_lobby._this != null) scene_lobby._this._btn_LoginConnect.SetNamePassword();

                        BtnBase.UnLockWin();
                    }

                    else if (_resultLogin == 0)
                    {//입력값 문제
                        // A result of 0 without that login type shows the first account error, and
                        // the window lock is released when the popup is dismissed.
                        UIManagerGame._this.CreateWin_MessagePopup(true, "@account_err1", true, false, BtnBase.UnLockWin, null, false, false, true, false);
                    }
                    else if (_resultLogin == 255)
                    {//알수없는 문제
                        UIManagerGame._this.CreateWin_MessagePopup(true, "@account_err2", true, false, BtnBase.UnLockWin, null, false, false, true, false);
                    }
                }
                break;
            case 22:
                {
                    // The status starts as _loginFailed; only result 1 sets _loginSuccess.
                    _resultLogin = (byte)operationResponse[1];
                    _status = ClientStatus._loginFailed;//로그인 실패
                    if (_resultLogin == 1)
                    {//로그인 성공
                        _status = ClientStatus._loginSuccess;//로그인 성공
                        _country = (string)operationResponse[7];
                        _gold = (long)operationResponse[9];
                        _cash = (int)operationResponse[10];
                        _coin = (short)operationResponse[11];
                        _intoDS = (short)operationResponse[13];
                        _intoIW = (short)operationResponse[15];
                        _intoMP = (short)operationResponse[25];
                        // These are the fractions used to derive the refill and daily timers
                        // below. Each is sent as a float and widened to double.
                        double wCoin = (float)operationResponse[12];
                        double wDS = (float)operationResponse[14];
                        double wIW = (float)operationResponse[16];
                        double wMP = (float)operationResponse[26];
                        double w1 = (float)operationResponse[27];
                        double w2 = (float)operationResponse[28];
                        double w3 = (float)operationResponse[29];
                        double w4 = (float)operationResponse[30];
                        double w5 = (float)operationResponse[31];
                        _install = (int)operationResponse[32];

                        _creation_time = (long)operationResponse[17];
                        _last_logout_time = (long)operationResponse[18];
                        _exec_count = (int)operationResponse[19];

                        _tutorialStep = 0;
                        // Keys 20, 24 and 21 are optional; when they are missing, tutorial step,
                        // tutorial class and event id fall back to 0. Key 22 is required.
                        if (operationResponse[20] != null)
                            _tutorialStep = (byte)operationResponse[20];

                        _tutorialClass = 0;
                        if (operationResponse[24] != null)
                            _tutorialClass = (byte)operationResponse[24];

                        _eventId = 0;
                        if (operationResponse[21] != null)
                            _eventId = (byte)operationResponse[21];
                        _daily_gift = (byte)operationResponse[22];

                        _purchase_failed = null;
                        if (operationResponse[23] != null)
                            _purchase_failed = (string)operationResponse[23];

                        // The stored credentials and the GCM_RegID() value are rewritten only when
                        // one of them differs from what SaveData holds, so an unchanged login does
                        // not save again.
                        if (SaveData._id != _accountID ||
                            SaveData._pw != _accountPW ||
                            String.Compare(GCM_RegID(), SaveData._gcmID) != 0)
                        {
                            SaveData._id = _accountID;
                            SaveData._pw = _accountPW;
                            SaveData._gcmID = GCM_RegID();
                            SaveData.Save(false, false);

                            if (scene_lobby._this != null) scene_lobby._this._btn_LoginConnect.SetNamePassword();
                        }

                        // Only the high bit 0x80 of _daily_gift is tested here; 0 already has that
                        // bit clear. When it is clear and the login panel is showing, the login
                        // button sends its next frame to character choice. Opcode 27 tests the
                        // same bit before offering character creation.
                        if (_daily_gift == 0 || (_daily_gift & 0x80) == 0)
                        {
                            if (scene_lobby._this != null && scene_lobby._this._login.IsShow() != 0)
                            {
                                scene_lobby._this._btn_LoginConnect.InterceptNextFrame(frameType.CharChoose);
                            }
                        }

                        // A fraction of 1 means the timer has finished and stores 0. Otherwise the
                        // deadline is now plus (1 - w) times the period, plus 999. For example,
                        // wCoin 0.25 gives 0.75 * 600000 = 450000, so the timer is _sysTickCount +
                        // 450999. The periods used are 600000 for coin, 1800000 for DS and MP, and
                        // 3600000 for IW.
                        _curCoinTime = (wCoin == 1) ? 0 : (_sysTickCount + (int)((1 - wCoin) * 600000) + 999);
                        _curDSTime = (wDS == 1) ? 0 : (_sysTickCount + (int)((1 - wDS) * 1800000) + 999);
                        _curIWTime = (wIW == 1) ? 0 : (_sysTickCount + (int)((1 - wIW) * 3600000) + 999);
                        _curMPTime = (wMP == 1) ? 0 : (_sysTickCount + (int)((1 - wMP) * 1800000) + 999);

                        // The first daily timer uses a period of 21600000, and the other four use
                        // 86400000, with the same fraction rule. For example, w2 0.5 gives
                        // _sysTickCount + 43200999.
                        _daily1Time = (w1 == 1) ? 0 : (_sysTickCount + (int)((1 - w1) * 21600000) + 999);
                        _daily2Time = (w2 == 1) ? 0 : (_sysTickCount + (int)((1 - w2) * 86400000) + 999);
                        _daily3Time = (w3 == 1) ? 0 : (_sysTickCount + (int)((1 - w3) * 86400000) + 999);
                        _daily4Time = (w4 == 1) ? 0 : (_sysTickCount + (int)((1 - w4) * 86400000) + 999);
                        _daily5Time = (w5 == 1) ? 0 : (_sysTickCount + (int)((1 - w5) * 86400000) + 999);

                        BtnBase.UnLockWin();
                        wwwView_win.Clear();
                    }

                    else if (_resultLogin == 0)
                    {//아이디 없음
                        // A missing account is created automatically only for the Google/Game
                        // Center login type; every other type gets the login_err1 popup.
                        if (SaveData.GetGoogleLoginGameCenterType())
                        {//아이디 없음 구글계정
                            int tryCount;
                            SendCreateAccount(_accountID, _accountPW, false, out tryCount);
                        }
                        else
                        {
                            UIManagerGame._this.CreateWin_MessagePopup(false, "@login_err1", true, false, BtnBase.UnLockWin, null, true, false, true, false);
                        }
                    }
                    else if (_resultLogin == 2)
                    {//패스워드 문제
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@login_err2", true, false, BtnBase.UnLockWin, null, true, false, true, false);
                    }
                    else if (_resultLogin == 3)
                    {//정지 유저
                        // A _setGameServerID of -1 means a quick join is under way. A suspended
                        // account ends it: the target is reset to 0, the saved status to _none,
                        // the waiting message is removed and the disconnect flow runs with
                        // disByServer.
                        if (_setGameServerID == -1)
                        {//qj
                            _setGameServerID = 0;
                            _saveStatus = ClientStatus._none;

                            UIManagerGame._this.DestroyWin_WaitingMessage();
                            ReconnectionStep1(LanguageManager.getText("disByServer", true), true);
                        }
                        else
                        {
                            UIManagerGame._this.CreateWin_MessagePopup(false, "@login_err3", true, false, BtnBase.UnLockWin, null, true, false, true, false);
                        }
                    }
                    else if (_resultLogin == 4)
                    {//재접속 불가상황
                        // Results 4 and 5 tear down all reconnection state before showing their
                        // popup. BtnBase.UnLockWin goes in the sixth argument, the slot typed
                        // messagePopup.ClosedFunc in opcode 30, rather than the fifth.
                        if (_reconPeer != null) { _reconPeer.Disconnect(); _reconPeer = null; }
                        _reconTry = 0;
                        _savePeerID = -1;
                        _reconTime=0;
                        _reconCount=0;
                        _listRegSend.Clear(); 
                        UIManagerGame._this.CreateWin_MessagePopup(true, "@login_err4", true, false, null, BtnBase.UnLockWin, true, false, true, false);
                    }
                    else if (_resultLogin == 5)
                    {//동일계정 로그인 충돌
                        if (_reconPeer != null) { _reconPeer.Disconnect(); _reconPeer = null; }
                        _reconTry = 0;
                        _savePeerID = -1;
                        _reconTime = 0;
                        _reconCount = 0;
                        _listRegSend.Clear(); 
                        UIManagerGame._this.CreateWin_MessagePopup(true, "@login_err3", true, false, null, BtnBase.UnLockWin, true, false, true, false);
                    }
                }

                // This runs after every login result, success or failure, whenever the lobby scene
                // exists.
                if (scene_lobby._this != null)
                    scene_lobby._this.NoticeGameFirstLoad();
                break;

            case 23:
                {
                    _AlreadyDisconnectPopup = true;
                    // A duplicate login marks the popup flag, then runs the disconnect flow with
                    // the serverDupUser1 text.
                    ReconnectionStep1(LanguageManager.getText("serverDupUser1", true), true);
                }
                break;
            case 24:
                {
                    // The client sends opcode 24 back with no data and true for both flags, then
                    // shows serverDupUser2.
                    OpCustom(24, null, true, true);
                    Message(LanguageManager.getText("serverDupUser2", true));
                }
                break;

            case 65:
                {//서버공지
                    // ok selects the notice kind: 0 is shutdown, 1 is a purchase to start for
                    // product sentence with the int from key 7, and 100 is an event or purchase
                    // completion. Other values are ignored.
                    byte ok = (byte)operationResponse[1];
                    string sentence = (string)operationResponse[2];
                    if (ok == 0)//셧다운
                    {
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_serverShutdown", true, false, googleBilling.InAppPayBtnEndRelease, null, true, false, true, false);
                    }
                    else if (ok == 1)//과금
                    {
                        googleBilling.purchase(sentence, (int)operationResponse[7]);
                    }
                    else if (ok == 100)//이벤트
                    {
                        string j = (string)operationResponse[4];
                        // When key 4 is "none" and an event id is waiting in _setEventId, the
                        // event bits are merged into _eventId and sent. For example, _eventId 0x01
                        // with _setEventId 0x04 sends 0x05.
                        if (j == "none" && _setEventId != 0) SendEventID((byte)(_eventId | _setEventId));

                        // The product named by key 2 is consumed only when the Android inventory
                        // reports it purchased, and the pay button is released in either case.
                        if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(sentence))
                            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(sentence);
                        googleBilling.InAppPayBtnEndRelease();
                    }
                }
                break;
            case 69:
                {
                    // The coupon window is closed before the result is shown, whatever the result.
                    if (UIManagerGame._this._winCoupon != null)
                        UIManagerGame._this._winCoupon.CloseWin();

                    byte j = (byte)operationResponse[3];
                    if (j == 0)        
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@coupon_msg_1", true, false, null, null, true, false, true, false);
                    else if (j == 100)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@coupon_msg_2", true, false, null, null, true, false, true, false);
                    else if (j == 101)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@coupon_msg_3", true, false, null, null, true, false, true, false);
                    else if (j == 102)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@coupon_msg_4", true, false, null, null, true, false, true, false);
                    else
                    {
                        // Results other than 0, 100, 101 and 102 are shifted down by one. j = 1
                        // gives d = 0 and shows coupon_msg_5; j = 4 gives d = 3, which is
                        // formatted into coupon_msg_61.
                        int d = (int)(j - 1);
                        if (d == 0)
                            UIManagerGame._this.CreateWin_MessagePopup(false, "@coupon_msg_5", true, false, null, null, true, false, true, false);
                        else
                            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("coupon_msg_61", true), d), true, false, null, null, true, false, true, false);
                    }
                }
                break;
            case 72:
                {
                    byte j = (byte)operationResponse[3];
                    if (j == 0)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@install_err", true, false, null, null, true, false, true, false);
                    else
                    {
                        // A non-zero j is both shown in the install_ok text and added to _cash
                        // locally. For example, j = 50 raises _cash by 50. No server cash total is
                        // read here, unlike the item opcodes, which take it from key 25.
                        UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("install_ok", true), (int)j), true, false, null, null, true, false, true, false);
                        _this._cash += j;
                        info_win.SetUpdate();
                    }
                }
                break;
            case 73:
                break;

            case 27:
                {                        
                    // The character list is rebuilt from the records that follow, so the list and
                    // the _charCur counter are reset, and SaveData.ResetItem() runs before any
                    // character data arrives.
                    _listCharData.Clear();//DB에서 받아오므로 캐릭터 리스트는 초기화해도무방
                    _charCur = 0;

                    SaveData.ResetItem();//장비 해제

                    _charNum = (byte)operationResponse[1];
                    // With no characters and the 0x80 bit of _daily_gift clear, the client goes to
                    // character creation, and the login button sends its next frame there when the
                    // login panel is visible.
                    if (_charNum == 0 && (_daily_gift & 0x80) == 0)
                    {
                        _status = ClientStatus._charCreate;
                        if (scene_lobby._this != null && scene_lobby._this._login.IsShow() != 0)
                        {
                            scene_lobby._this._btn_LoginConnect.InterceptNextFrame(frameType.CharCreate);
                        }
                    }
                }
                break;
            case 28:
                {
                    // Each opcode 28 builds a charData from the whole response and appends it,
                    // advancing _charCur toward the _charNum announced by opcode 27.
                    _listCharData.Add(new charData(operationResponse));
                    _charCur++;

                    // The list completes only when both streams are done, characters from opcode
                    // 27/28 and items from opcode 37/38. Whichever finishes last sets _charList
                    // here or in opcode 38.
                    if (_charCur == _charNum && _login_curItem== _login_numItem)
                    {
                        _status = ClientStatus._charList;
                        
                        //첫 캐릭터 선택 처리
                        if (_setGameServerID == -1)
                        {
                            // During a quick join, the saved character index is chosen
                            // automatically and then reset to 0. The join target is cleared only
                            // when the saved status is _charList itself. Otherwise
                            // _setGameServerID stays -1 so that opcode 29 can carry on to the
                            // lobby.
                            SendChooseChar(_saveChooseCharIdx);
                            _saveChooseCharIdx = 0;
                            if (_saveStatus == _status)
                            {
                                _setGameServerID = 0;
                                _saveStatus = ClientStatus._none;
                            }
                        }
                    }
                }
                break;

            case 25:
                {
                    short result = (short)operationResponse[1];
                    // Creation starts as failed and unlocks the window at once. Error results
                    // other than -1, -2 and -3 show nothing.
                    _status = ClientStatus._createCharFailed;
                    BtnBase.UnLockWin();
                    if (result >= 0)
                    {
                        // Creating an extra character, when _charNum > 0, charges the class cost
                        // locally for class IDs 1 to 3. If gold or cash is short, or the class ID
                        // is anything else, break leaves the case before _createCharSuccess is
                        // set.
                        if (_this._charNum > 0)
                        {
                            if (scene_lobby._this._charCreateClassID == 1)
                            {
                                if (_gold < gProto._this._class1Gold || _cash < gProto._this._class1Cash) break;
                                _gold -= gProto._this._class1Gold;
                                _cash -= gProto._this._class1Cash;
                            }
                            else if (scene_lobby._this._charCreateClassID == 2)
                            {
                                if (_gold < gProto._this._class2Gold || _cash < gProto._this._class2Cash) break;
                                _gold -= gProto._this._class2Gold;
                                _cash -= gProto._this._class2Cash;
                            }
                            else if (scene_lobby._this._charCreateClassID == 3)
                            {
                                if (_gold < gProto._this._class3Gold || _cash < gProto._this._class3Cash) break;
                                _gold -= gProto._this._class3Gold;
                                _cash -= gProto._this._class3Cash;
                            }
                            else
                            {
                                break;
                            }
                        }
                        _status = ClientStatus._createCharSuccess;
                        _createChar_curItem = 0;
                        // A non-negative result is the number of starting items to expect. Opcode
                        // 30 with ok 2 counts _createChar_curItem up to this value before hiding
                        // the creation panel.
                        _createChar_numItem = result;
                        SaveData._selectChar = 254;
                    }
                    else if (result == -2)
                    {
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err1", true, false, BtnBase.UnlockButton, null, true, false, true, false);
                    }
                    else if (result == -3)
                    {
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err2", true, false, BtnBase.UnlockButton, null, true, false, true, false);
                    }
                    else if (result == -1)
                    {
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err6", true, false, BtnBase.UnlockButton, null, true, false, true, false);
                    }
                }
                break;
            case 26:
                {
                    byte result = (byte)operationResponse[1];
                    _status = ClientStatus._deleteCharFailed;
                    if (result == 1)
                    {
                        if (scene_lobby._this != null)
                        {
                            scene_lobby._this._charChoose.Hide();
                            // Deleting a character hides the choice panel and starts a 2-second
                            // black fade whose end calls the delete window's CompleteFadeOut.
                            UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.Layer09, scene_lobby._this._winCharDelete.CompleteFadeOut, 2f);
                        }
                        // The count is decreased locally and clamped so it never goes below 0.
                        _charNum--;
                        if (_charNum < 0) _charNum = 0;
                    }
                    else if (result == 0)
                    {
                        Debug.Log("삭제할 수 없습니다.");
                    }
                }
                break;

            case 29:
                {
                    // _chooseCharIdx comes from key 1 as a byte.
                    _status = ClientStatus._chooseCharSuccess;
                    _chooseCharIdx = (byte)operationResponse[1];
                    if (_chooseCharIdx != -1)
                    {
                        charData d = GetCurCharData();

                        // Each chained assignment resolves the equipped id through GetItemID and
                        // writes the same value into the character's slot and into the SaveData
                        // field. Avatar slots 0 to 7 use the avatar item types.
                        d._avatar_equip[0] = SaveData._HED_id = GetItemID(d._avatar_equip[0], true, (int)itemType.avatarHed);
                        d._avatar_equip[1] = SaveData._HAR_id = GetItemID(d._avatar_equip[1], true, (int)itemType.avatarHar);
                        d._avatar_equip[2] = SaveData._COT_id = GetItemID(d._avatar_equip[2], true, (int)itemType.avatarCot);
                        d._avatar_equip[3] = SaveData._PAN_id = GetItemID(d._avatar_equip[3], true, (int)itemType.avatarPan);
                        d._avatar_equip[4] = SaveData._FOT_id = GetItemID(d._avatar_equip[4], true, (int)itemType.avatarFot);
                        d._avatar_equip[5] = SaveData._GLV_id = GetItemID(d._avatar_equip[5], true, (int)itemType.avatarGlv);
                        d._avatar_equip[6] = SaveData._RIN_id = GetItemID(d._avatar_equip[6], true, (int)itemType.avatarRing);
                        d._avatar_equip[7] = SaveData._WEP_id = GetItemID(d._avatar_equip[7], true, (int)itemType.avatarWep);

                        // Quick slots 0 to 2 resolve through GetItemID2 as consumable items. Slots
                        // 3 to 5 use GetItemID as skills, slot 6 as satellite and slot 7 as
                        // satellite2.
                        d._quick_slot[0] = SaveData._ITEM01_id = GetItemID2(d._quick_slot[0], true, (int)itemType.item);
                        d._quick_slot[1] = SaveData._ITEM02_id = GetItemID2(d._quick_slot[1], true, (int)itemType.item);
                        d._quick_slot[2] = SaveData._ITEM03_id = GetItemID2(d._quick_slot[2], true, (int)itemType.item);
                        d._quick_slot[3] = SaveData._SKILL01_id = GetItemID(d._quick_slot[3], true, (int)itemType.skill);
                        d._quick_slot[4] = SaveData._SKILL02_id = GetItemID(d._quick_slot[4], true, (int)itemType.skill);
                        d._quick_slot[5] = SaveData._SKILL03_id = GetItemID(d._quick_slot[5], true, (int)itemType.skill);
                        d._quick_slot[6] = SaveData._SAT01_id = GetItemID(d._quick_slot[6], true, (int)itemType.satellite);
                        d._quick_slot[7] = SaveData._SAT02_id = GetItemID(d._quick_slot[7], true, (int)itemType.satellite2);

                        // The mission bit field is copied into SaveData only when this character
                        // differs from _lastCharID, so choosing the same character again keeps the
                        // saved fields and skips the save.
                        if (d._id != SaveData._lastCharID)
                        {
                            for (int i = 0, imax = d._mission_field.Length; i < imax; ++i)
                                SaveData._mission_field[i] = d._mission_field[i];

                            SaveData._lastCharID = d._id;
                            SaveData.Save(false, false);
                        }
                        
                        _localPlayer = null;
                        // A fresh local player of type AG is created with the chosen character's
                        // name, replacing any previous one.
                        _localPlayer = new netPlayer((int)_s_netInstanticeType.AG, GetCurCharData()._name, true);
                                                
                        if (scene_lobby._this != null)
                            scene_lobby._this.RecvChooseChar();

                        // A quick join whose saved target is _inLobby ends here: the target is
                        // cleared, the lobby join is sent, and the waiting message is removed.
                        if (_setGameServerID == -1 && _saveStatus == ClientStatus._inLobby)
                        {//qj
                            _setGameServerID = 0;
                            _saveStatus = ClientStatus._none;
                            SendJoinLobby();
                            UIManagerGame._this.DestroyWin_WaitingMessage();
                        }
                    }
                    // Both the button lock and the window lock are released for every opcode 29,
                    // including when the index check fails.
                    BtnBase.UnlockButton();
                    BtnBase.UnLockWin();
                }
                break;
                      
            case 37:
                {
                    // Key 8 gives the number of item records that will follow as opcode 38, and
                    // the item list is cleared to receive them.
                    byte num = (byte)operationResponse[8];
                    _login_curItem = 0;
                    _login_numItem = num;
                    _listItemData.Clear();

                    // With no items announced, the list is complete at once. Only the item count
                    // is checked here; the character count is not compared.
                    if (_login_numItem == 0)
                    {
                        _status = ClientStatus._charList;

                        //첫 캐릭터 선택 처리
                        if (_setGameServerID == -1)
                        {
                            SendChooseChar(_saveChooseCharIdx);
                            _saveChooseCharIdx = 0;
                            if (_saveStatus == _status)
                            {
                                _setGameServerID = 0;
                                _saveStatus = ClientStatus._none;
                            }
                        }
                    }
                }
                break;
            
            case 38:
                {
                    // Each item record is built from keys 9 to 23; keys 12, 13 and 21 are not
                    // read.
                    itemData b = new itemData(
                        (long)operationResponse[9],
                        (long)operationResponse[10],
                        (short)operationResponse[11],
                        (short)operationResponse[14],
                        (byte)operationResponse[15],
                        (byte)operationResponse[16],
                        (short)operationResponse[17],
                        (float)operationResponse[18],
                        (float)operationResponse[19],
                        (float)operationResponse[20],
                        (byte)operationResponse[22],
                        (float)operationResponse[23],
                        false);
                    // An item whose prototype cannot be resolved is not added. Instead the
                    // expected total is lowered, so the completion check still matches. For
                    // example, 10 announced with one unknown ends at 9 of 9.
                    if (b._proto == null)
                    {//DB에 아이템이 상품프로토에서 삭제된 아이템이 있을수 있음 : 제외시킴
                        _login_numItem--;
                    }
                    else
                    {
                        _listItemData.Add(b);
                        // The item is added to the current character's slot lists only when
                        // GetCurCharData() returns one.
                        if (GetCurCharData() != null) gProto._this.AddItemList(GetCurCharData(), b, -1);
                        _login_curItem++;
                    }

                    if (_charCur == _charNum && (_login_curItem == _login_numItem))
                    {
                        _status = ClientStatus._charList;

                        //첫 캐릭터 선택 처리
                        if (_setGameServerID == -1)
                        {
                            SendChooseChar(_saveChooseCharIdx);
                            _saveChooseCharIdx = 0;
                            if (_saveStatus == _status)
                            {
                                _setGameServerID = 0;
                                _saveStatus = ClientStatus._none;
                            }
                        }
                    }

                }
                break;

            case 30:
                {
                    // The store purchase window is closed before the result is handled, whatever
                    // ok is.
                    if (UIManagerGame._this._winGameStoreBuy != null)
                        UIManagerGame._this._winGameStoreBuy.CloseWin();

                    byte ok = (byte)operationResponse[1];
                    if (ok == 101)
                    {
                        // The first 101 result shows item_err2 with no close action. From the
                        // second one on, _penaltyCount > 1 makes closing the popup open the quit
                        // window.
                        _penaltyCount++;
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@item_err2", true, false, null,
                            _penaltyCount > 1 ? UIManagerGame._this.CreateWin_GameQuit : (messagePopup.ClosedFunc)null,
                            true, false, true, false);
                    }
                    else if (ok == 100)
                    {
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@item_err1", true, false, null, null, true, false, true, false);
                    }
                    else if (ok >= 1 && ok < 100)
                    {
                        // ok values 1 to 99 deliver a new item. Keys 16 and 22 are replaced by 0
                        // here, and recvCount is kept for the mission updates.
                        short recvCount = (short)operationResponse[14];
                        itemData item = new itemData(
                            (long)operationResponse[9],
                            (long)operationResponse[10],
                            (short)operationResponse[11],
                            recvCount,
                            (byte)operationResponse[15],
                            (byte)0,
                            (short)operationResponse[17],
                            (float)operationResponse[18],
                            (float)operationResponse[19],
                            (float)operationResponse[20],
                            (byte)0,
                            (float)0,
                            false);
                        // An item whose prototype cannot be resolved stops the case before it is
                        // listed. Gold and cash are then not updated from keys 24 and 25 either.
                        if (item._proto == null) break;

                        _listItemData.Add(item);
                        // Every source except gacha (ok 7) marks the item as new for the inventory
                        // tab. Gacha items are shown through ExecuteGachaWin instead.
                        if (ok != 7)
                        {
                            item._recvCreate = float.MaxValue;
                            gameInven_win.ShowNewIconOnTab(item, false);
                        }
                        PackItemProcessing(item, false);

                        // Parent links and slot lists are refreshed only once a character has been
                        // chosen.
                        if (_chooseCharIdx != -1)
                        {
                            itemData.SetAllParent(GetCurCharData()._id, _listItemData);
                            gProto._this.AddItemList(GetCurCharData(), item, -1);
                        }

                        // Gold and cash are taken from the server after the item is listed,
                        // overwriting any local deduction such as the class cost in opcode 25.
                        _gold = (long)operationResponse[24];
                        _cash = (int)operationResponse[25];

                        // ok 1 is an immediate purchase and shows the buy message; ok 11 is
                        // starting equipment and shows nothing. Both refresh the inventory slots,
                        // equip the item and count it for itemGet missions.
                        if (ok == 1 || ok == 11)//즉시구매 or 시작장비
                        {                           
                            if (ok == 1) BuyMessage(item);

                            if (UIManagerGame._this._winGameInven != null)
                                UIManagerGame._this._winGameInven.UpdateGameInvenSlotBtn();

                            EquipItem(GetCurCharData(), item, false);
                            missionData.MissionUpdate(missionType.itemGet, item, item._protoID, 0, 0, recvCount);
                        }
                        else if (ok == 2)
                        {
                            // ok 2 equips the item on the last character in the list, the one just
                            // created. When the count reaches the total announced by opcode 25,
                            // the lobby is flagged and the creation panel hidden. For example, a
                            // total of 3 hides the panel on the third item.
                            EquipItem(_listCharData[_listCharData.Count - 1], item, true);
                            _createChar_curItem++;

                            if (_createChar_curItem == _createChar_numItem)
                            {
                                if (scene_lobby._this != null && scene_lobby._this._charCreate.IsShow() != 0)
                                {
                                    scene_lobby._this._recvCreateChar = true;
                                    scene_lobby._this._charCreate.Hide();
                                }
                            }
                        }
                        else if (ok == 3)//mission
                        {//미션 보상                        
                            if (UIManagerGame._this._winMission == null)
                            {
                                // A mission reward shows a popup only when the mission window is
                                // not open.
                                UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get", true), LanguageManager.getText(item._proto._protoID.ToString(), true)), true, false, null, null, true, false, true, false);
                            }

                            EquipItem(GetCurCharData(), item, false);
                            missionData.MissionUpdate(missionType.itemGet, item, item._protoID, 0, 0, recvCount);
                        }
                        else if (ok == 4)
                        {
                            // A picked-up item shows a pickup message, is equipped, and is
                            // recorded in _pickItem for later display.
                            UIManagerGame._this.CreateWin_Pickup1Message(10000f,
                               30160f,
                               string.Format(LanguageManager.getText("item_pick_1", true), LanguageManager.getText(item._proto._protoID.ToString(), true)),
                               1);
                            EquipItem(GetCurCharData(), item, false);

                            _pickItem.Add(item);
                            missionData.MissionUpdate(missionType.itemGet, item, item._protoID, 0, 0, recvCount);
                        }
                        else if (ok == 5 || ok == 9 || ok == 10)//룰렛, 보상, 도착 알림
                        {
                            // ok 5, 9 and 10 share the reward counter. The roulette window is
                            // updated directly only when the count was already complete before
                            // this item and the inventory window is closed.
                            if (ok == 5 && _resultRewardCur == _resultRewardCount &&
                                UIManagerGame._this._winGameInven == null && UIManagerGame._this._winGameResultItem != null)
                                UIManagerGame._this._winGameResultItem.RecvSelect(item._protoID, item._count);

                            // A display-only copy carrying just the prototype and recvCount goes
                            // into _resultRewardItem; the real item stays in _listItemData.
                            _resultRewardItem.Add(new itemData(0, 0, item._protoID, recvCount, (byte)0, (byte)0, (short)0, 0, 0, 0, 0, 0, true));
                            EquipItem(GetCurCharData(), item, false);

                            _resultRewardCur++;
                            // When the counter reaches the count set by opcode 32, 54 or 59, the
                            // window is chosen by _resultRewardType: 0 opens the game result, 1
                            // the gift result, 2 finishes disassembly. For example, a count of 3
                            // opens it on the third reward.
                            if (_resultRewardCount == _resultRewardCur)
                            {
                                if (_resultRewardType == 0)
                                {
                                    if (UIManagerGame._this._winGameResultItem == null) UIManagerGame._this.CreateWin_GameResult();
                                }
                                else if (_resultRewardType == 1)
                                {//선물 획득
                                    scene_lobby._this.CreateWin_GiftResult();
                                }
                                else if (_resultRewardType == 2)
                                {
                                    if (UIManagerGame._this._winInvenDisasm != null)
                                        UIManagerGame._this._winInvenDisasm.Finish();
                                }
                            }

                            // A reward that is a skill is remembered, with a show time of 1 for
                            // the skill-learned display.
                            if ((item._proto._itemType & itemType.skill) != 0)
                            {
                                _skillLearnItem = item;
                                _skillLearnShowTime = 1;
                            }

                            if (ok == 10)
                                ItemArrivingMessage(item);
                            if (ok == 9)
                                missionData.MissionUpdate(missionType.itemGet, item, item._protoID, 0, 0, recvCount);
                        }
                        else if (ok == 6)
                        {//업그레이드
                            // An upgrade result ends the upgrade window with code 2 and counts
                            // both the upgrade and the item.
                            if (UIManagerGame._this._winInvenUpgrade != null)
                                UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(2, item);

                            missionData.MissionUpdate(missionType.itemUpgrade, item, item._protoID, 0, 0, 0);
                            missionData.MissionUpdate(missionType.itemGet, item, item._protoID, 0, 0, recvCount);
                        }
                        else if (ok == 8)
                        {//강화 재료 증정
                            // ok 8 takes up the item that opcode 35 (ok 4) left in _upgDeleteItem.
                            // The new item is equipped in its place, and the old one is reduced to
                            // a count of 1 and removed through DecItem.
                            if (_upgDeleteItem != null)
                            {
                                if (UIManagerGame._this._winGameInven != null)
                                    UIManagerGame._this._winGameInven.Equip(_upgDeleteItem._itemID, item, true);

                                _upgDeleteItem._count = _upgDeleteItem._oCount = 1;
                                DecItem(_upgDeleteItem);
                                _upgDeleteItem = null;
                            }

                            if (UIManagerGame._this._winInvenUpgrade != null)
                                UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(4, item);

                            missionData.MissionUpdate(missionType.itemUpgrade, item, item._protoID, 0, 0, 0);
                        }
                        else if (ok == 7)
                        {
                            // The first gacha item with no local player creates a placeholder
                            // netPlayer, so equipping it has a player to work on. Results pile up
                            // in _gachaRewardItem, and the window opens per item unless _immGacha
                            // defers it.
                            if (_gachaCur == 0 && _localPlayer == null)
                            {
                                //캐릭터가 로드 되지 않은 상황 : 가차 이후 바로 무기장착시 아직 쿼터뷰 로딩 처리가 되지 않았기 때문                                    
                                _localPlayer = new netPlayer((int)_s_netInstanticeType.AG, GetCurCharData()._name, true);//처리된 적 없는 가짜로 생성
                            }
                            _gachaRewardItem.Add(item);
                            _gachaCur++;

                            if (!_immGacha)
                                ExecuteGachaWin();
                        }
                    }
                }
                break;
            case 31:
                {
                    // The sell window is closed before the result, whatever ok is.
                    if (UIManagerGame._this._winGameInvenSell != null)
                        UIManagerGame._this._winGameInvenSell.CloseWin();

                    byte ok = (byte)operationResponse[2];
                    if (ok > 0)
                    {
                        // Gold and cash are refreshed only when the sold id is found in
                        // _listItemData. The item is then unequipped, cleared from the character's
                        // slots, removed from the prototype lists and removed from the list, in
                        // that order.
                        long d = (long)operationResponse[9];
                        for (int i = 0, imax = _listItemData.Count; i < imax; ++i)
                        {
                            if (_listItemData[i]._itemID == d)
                            {
                                _gold = (long)operationResponse[24];
                                _cash = (int)operationResponse[25];
                                UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_sell", true), LanguageManager.getText(_listItemData[i]._proto._protoID.ToString(), true)), true, false, null, null, true, false, true, false);

                                if (UIManagerGame._this._winGameInven != null)
                                    UIManagerGame._this._winGameInven.UnEquip(_listItemData[i]._itemID, true);

                                if (GetCurCharData() != null) GetCurCharData().ClearSlot(_listItemData[i]);
                                gProto._this.DeleteItemList(_listItemData[i], -1);
                                _listItemData.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
                break;
            case 32:
                {
                    if (operationResponse[3] == null)
                    {//해체 불가
                        // int.MaxValue as the count means disassembly was refused, and the reward
                        // counter can never reach it, so no result window opens.
                        _resultRewardCount = int.MaxValue;
                    }
                    else
                    {
                        _resultRewardCount = (byte)operationResponse[3];
                        // Rewards can arrive before this count. When they already equal it,
                        // disassembly finishes here instead of in the reward handlers.
                        if (_resultRewardCount == _resultRewardCur &&
                            UIManagerGame._this._winInvenDisasm != null)
                            UIManagerGame._this._winInvenDisasm.Finish();
                    }
                }
                break;

            case 33:
                {
                    if (UIManagerGame._this._winGameStoreBuy != null)
                        UIManagerGame._this._winGameStoreBuy.CloseWin();

                    // The result code for a stack update is in key 4, and key 14 carries the new
                    // total count.
                    byte ok = (byte)operationResponse[4];
                    if (ok >= 1 && ok < 100)
                    {
                        long d = (long)operationResponse[9];
                        short P_DCID2 = (short)operationResponse[14];
                        // The existing item is looked up by id, and the gained amount is new minus
                        // old. For example, an old count of 3 and a new P_DCID2 of 8 give 5 for
                        // missions and the reward summaries.
                        itemData c = GetItem(d, false);
                        if (c != null)
                        {//장비
                            int recvOldCount = c._oCount;
                            c._count = c._oCount = P_DCID2;

                            PackItemProcessing(c, false);

                            if (ok != 7)
                            {
                                // _recvUpdate is set only on items not already flagged as newly
                                // created, so a new item keeps its creation flag.
                                if (c._recvCreate == 0)
                                    c._recvUpdate = float.MaxValue;
                                gameInven_win.ShowNewIconOnTab(c, false);
                            }

                            if (ok == 1 || ok == 11)
                            {
                                if (ok == 1) BuyMessage(c);

                                EquipItem(GetCurCharData(), c, false);
                                // Purchase and starting-equipment updates pass the prototype id in
                                // two argument positions, unlike the mission branch below.
                                missionData.MissionUpdate(missionType.itemGet, c, c._protoID, c._protoID, 0, c._count - recvOldCount);
                            }
                            else if (ok == 3)//mission
                            {
                                if (UIManagerGame._this._winMission == null)
                                {
                                    UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get", true), LanguageManager.getText(c._proto._protoID.ToString(), true)), true, false, null, null, true, false, true, false);
                                }

                                EquipItem(GetCurCharData(), c, false);
                                missionData.MissionUpdate(missionType.itemGet, c, c._protoID, 0, 0, c._count - recvOldCount);
                            }
                            else if (ok == 4)
                            {
                                UIManagerGame._this.CreateWin_Pickup1Message(10000f,
                                 30160f,
                                 string.Format(LanguageManager.getText("item_pick_1", true), LanguageManager.getText(c._proto._protoID.ToString(), true)),
                                 1);
                                EquipItem(GetCurCharData(), c, false);
                                bool itemExist = false;
                                // Picked-up amounts merge into an existing _pickItem entry with
                                // the same prototype; otherwise a new summary entry holding only
                                // the gained amount is added.
                                foreach (itemData b in _pickItem)
                                {
                                    if (b._protoID == c._protoID)
                                    {
                                        b._count += (short)(P_DCID2 - recvOldCount);
                                        Debug.Log(b._count);
                                        itemExist = true;
                                        break;
                                    }
                                }
                                if (!itemExist)
                                    _pickItem.Add(new itemData(0, 0, c._protoID, (short)(P_DCID2 - recvOldCount), (byte)0, (byte)0, (short)0, 0, 0, 0, 0, 0, true));

                                missionData.MissionUpdate(missionType.itemGet, c, c._protoID, 0, 0, c._count - recvOldCount);
                            }
                            else if (ok == 5 || ok == 9 || ok == 10)//룰렛, 보상, 도착 알림
                            {
                                if (ok == 5 && _resultRewardCur == _resultRewardCount &&
                                UIManagerGame._this._winGameInven == null && UIManagerGame._this._winGameResultItem != null)
                                    UIManagerGame._this._winGameResultItem.RecvSelect(c._protoID, c._count - recvOldCount);

                                bool itemExist = false;
                                // Reward summaries merge the gained amount by prototype and keep
                                // _oCount equal to _count.
                                foreach (itemData b in _resultRewardItem)
                                {
                                    if (c._protoID == b._protoID)
                                    {
                                        itemExist = true;
                                        b._count += (short)(P_DCID2 - recvOldCount);
                                        b._oCount = b._count;
                                        break;
                                    }
                                }
                                if (!itemExist)
                                    _resultRewardItem.Add(new itemData(0, 0, c._protoID, (short)(P_DCID2 - recvOldCount), (byte)0, (byte)0, (short)0, 0, 0, 0, 0, 0, true));

                                EquipItem(GetCurCharData(), c, false);
                                // The reward counter advances once per response, not once per
                                // unit. The completion rule is the same as for new items in opcode
                                // 30.
                                _resultRewardCur++;
                                if (_resultRewardCount == _resultRewardCur)
                                {
                                    if (_resultRewardType == 0)
                                    {//결과 획득
                                        if (UIManagerGame._this._winGameResultItem == null) UIManagerGame._this.CreateWin_GameResult();
                                    }
                                    else if (_resultRewardType == 1)
                                    {//선물 획득
                                        scene_lobby._this.CreateWin_GiftResult();
                                    }
                                    else if (_resultRewardType == 2)
                                    {//해체
                                        if (UIManagerGame._this._winInvenDisasm != null)
                                            UIManagerGame._this._winInvenDisasm.Finish();
                                    }
                                }
                                if ((c._proto._itemType & itemType.skill) != 0)
                                {
                                    _skillLearnItem = c;
                                    _skillLearnShowTime = 1;
                                }

                                if (ok == 10)
                                    ItemArrivingMessage(c);
                                if (ok == 9)
                                    missionData.MissionUpdate(missionType.itemGet, c, c._protoID, c._protoID, 0, c._count - recvOldCount);
                            }
                            // This check starts a separate if chain, but ok 6, 7 and 8 do not
                            // overlap with the values handled above, so each response still
                            // follows one path.
                            if (ok == 6)
                            {//업그레이드
                                if (UIManagerGame._this._winInvenUpgrade != null)
                                    UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(2, c);

                                missionData.MissionUpdate(missionType.itemUpgrade, c, c._protoID, 0, 0, 0);
                                missionData.MissionUpdate(missionType.itemGet, c, c._protoID, c._protoID, 0, c._count - recvOldCount);
                            }
                            else if (ok == 8)
                            {//강화 재료 증정
                                if (_upgDeleteItem != null)
                                {
                                    if (UIManagerGame._this._winGameInven != null)
                                        UIManagerGame._this._winGameInven.Equip(_upgDeleteItem._itemID, c, true);

                                    _upgDeleteItem._count = _upgDeleteItem._oCount = 1;
                                    DecItem(_upgDeleteItem);
                                    _upgDeleteItem = null;
                                }

                                if (UIManagerGame._this._winInvenUpgrade != null)
                                    UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(4, c);

                                missionData.MissionUpdate(missionType.itemUpgrade, c, c._protoID, 0, 0, 0);
                            }
                            else if (ok == 7)
                            {
                                if (_gachaCur == 0 && _localPlayer == null)
                                {
                                    //캐릭터가 로드 되지 않은 상황 : 가차 이후 바로 무기장착시 아직 쿼터뷰 로딩 처리가 되지 않았기 때문                                    
                                    _localPlayer = new netPlayer((int)_s_netInstanticeType.AG, GetCurCharData()._name, true);//처리된 적 없는 가짜로 생성
                                }
                                _gachaRewardItem.Add(c);
                                _gachaCur++;

                                if (!_immGacha)
                                    ExecuteGachaWin();
                            }

                        }
                        // Gold and cash are taken for every ok from 1 to 99, even when the id is
                        // not found in the inventory.
                        _gold = (long)operationResponse[24];
                        _cash = (int)operationResponse[25];
                    }
                }
                break;
            case 34:
                {
                    // Currency and skill points come from keys 24 to 26 before the item is looked
                    // up, so they change even if the item is missing.
                    _gold = (long)operationResponse[24];
                    _cash = (int)operationResponse[25];
                    if (GetCurCharData() != null) GetCurCharData()._skillPoint = (short)operationResponse[26];

                    long d = (long)operationResponse[9];
                    itemData c = GetItem(d, true);
                    if (c != null)
                    {
                        // The new level value from key 17 is stored first, then SkillExValue()
                        // recomputes the per-level stats from it.
                        c._exValue1 = (short)operationResponse[17];//돈사용 -> 돈사용전 능력값에 레벨을 곱한값
                        c.SkillExValue();//돈사용 -> 레벨당 능력 계산(ex. 힘 10 -> 레벨0에서 40)

                        // _statUpdate is raised only when a local player exists and SetAbility
                        // reports a change.
                        if (_localPlayer != null && itemData.SetAbility(_localPlayer))
                        {
                            _statUpdate = true;
                        }
                        missionData.MissionUpdate(missionType.itemUpgrade, c, c._protoID, c._exValue1, 0, 0);

                        if (UIManagerGame._this._winSkill != null)
                            UIManagerGame._this._winSkill.SetNextLevelButton(c);
                    }
                }
                break;
                
            case 35:
                {
                    // Currency is refreshed and the window lock released for every upgrade result,
                    // before ok is inspected.
                    _gold = (long)operationResponse[24];
                    _cash = (int)operationResponse[25];
                    BtnBase.UnLockWin();

                    byte ok = (byte)operationResponse[5];
                    if (ok == 0)//강화 실패
                    {//잠금 해제
                        UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(-1, null);
                    }
                    else if (ok == 10)
                    {
                        // ok 10 destroys the item: it is unequipped, removed from the prototype
                        // lists and removed from the inventory, and the upgrade window then ends
                        // with -10.
                        long d = (long)operationResponse[9];
                        for (int i = 0, imax = _listItemData.Count; i < imax; ++i)
                        {
                            if (_listItemData[i]._itemID == d)
                            {
                                if (UIManagerGame._this._winGameInven != null)
                                    UIManagerGame._this._winGameInven.UnEquip(_listItemData[i]._itemID, true);

                                gProto._this.DeleteItemList(_listItemData[i], -1);
                                _listItemData.RemoveAt(i);
                                break;
                            }
                        }

                        UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(-10, null);
                    }
                    else if (ok == 1)//강화 성공
                    {//잠금 해제
                        long d = (long)operationResponse[9];
                        itemData b = GetItem(d, true);
                        if (b != null)
                        {
                            // Success raises the strengthen level by one and replaces all four
                            // extra values from keys 17 to 20.
                            b._strengthen++;
                            b._exValue1 = (short)operationResponse[17];
                            b._exValue2 = (float)operationResponse[18];
                            b._exValue3 = (float)operationResponse[19];
                            b._exValue4 = (float)operationResponse[20];                           
                            UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(1, null);

                            if (_localPlayer != null && itemData.SetAbility(_localPlayer))
                            {
                                _statUpdate = true;
                            }
                            // A broadcast item that sits in any quick slot of the current
                            // character makes the local character rebuild its satellites from its
                            // own player info.
                            if (_localPlayer != null && b._proto._broadcast)
                            {
                                charData cd = GetCurCharData();
                                if (cd != null)
                                {
                                    bool eqSat = false;
                                    foreach (long eq in cd._quick_slot)
                                        if (eq == d)
                                        {
                                            eqSat = true;
                                            break;
                                        }

                                    if (eqSat)
                                    {
                                        charBase c = SceneGame.GetChar(_localPlayer._id);
                                        if (c != null)
                                            c.SetSatellite(c._playerInfo._equipSatellitePID1, c._playerInfo._equipSatelliteLv1, c._playerInfo._equipSatellitePID2, c._playerInfo._equipSatelliteLv2, null, null);
                                    }
                                }
                            }
                            missionData.MissionUpdate(missionType.itemUpgrade, b, b._protoID, 0, 0, 0);
                        }
                    }
                    else if (ok == 4)
                    {//강화레벨 감소
                        long d = (long)operationResponse[9];
                        // A lowered level replaces any earlier pending item, finishing that one
                        // with DecItem, and keeps this item until opcode 30 or 33 arrives with ok
                        // 8.
                        if (_upgDeleteItem != null)
                        {
                            _upgDeleteItem._count = _upgDeleteItem._oCount = 1;
                            DecItem(_upgDeleteItem);
                            _upgDeleteItem = null;
                        }
                        _upgDeleteItem = GetItem(d, true);
                        
                    }
                    else if (ok == 3)
                    {
                        UIManagerGame._this._winInvenUpgrade.UpgradingEnd1(3, null);
                    }
                }
                break;

            case 36:
                {                  
                    byte ok = (byte)operationResponse[6];
                    // ok > 0 means the use succeeded. long.MaxValue in key 9 marks an item that is
                    // not in the inventory.
                    if (ok > 0)
                    {
                        long d = (long)operationResponse[9];
                        if (d != long.MaxValue)
                        {
                            itemData recv = GetItem(d, true);
                            if (recv != null)
                            {
                                // A known item is applied to the local player with the amount from
                                // key 7. A placeholder player is created first if none exists.
                                int addCount = (int)operationResponse[7];
                                if (_localPlayer == null) _localPlayer = new netPlayer((int)_s_netInstanticeType.AG, GetCurCharData()._name, true);//처리된 적 없는 가짜로 생성
                                _localPlayer.RecvUseItem(recv, addCount);
                            }
                        }
                        else
                        {
                            if (UIManagerGame._this._winGameStoreBuy != null)
                                UIManagerGame._this._winGameStoreBuy.CloseWin();

                            // An item outside the inventory is built only for this call, from keys
                            // 9 to 20, and is not added to _listItemData.
                            itemData item = new itemData(
                                d,
                                (long)operationResponse[10],
                                (short)operationResponse[11],
                                (short)operationResponse[14],
                                (byte)operationResponse[15],
                                0,
                                (short)operationResponse[17],
                                (float)operationResponse[18],
                                (float)operationResponse[19],
                                (float)operationResponse[20],
                                (byte)0,
                                (float)0,
                                false);

                            // A local player takes the effect directly. Otherwise a dummy player
                            // with an empty name applies it, and a pending _purchase_failed is
                            // cleared when one is set.
                            int addCount = (int)operationResponse[7];
                            if (_localPlayer != null)
                            {
                                _localPlayer.RecvUseItem(item, addCount);
                            }
                            else if (_purchase_failed != null)
                            {
                                _purchase_failed = null;

                                if (_localPlayer != null)
                                {
                                    _localPlayer.RecvUseItem(item, addCount);
                                }
                                else
                                {
                                    netPlayer dummy = new netPlayer((int)_s_netInstanticeType.AG, gu._strEmpty, false);
                                    dummy.RecvUseItem(item, addCount);
                                }
                            }
                            else
                            {
                                netPlayer dummy = new netPlayer((int)_s_netInstanticeType.AG, gu._strEmpty, false);
                                dummy.RecvUseItem(item, addCount);
                            }

                            _gold = (long)operationResponse[24];
                            _cash = (int)operationResponse[25];
                        }
                    }
                }
                break;

            case 46:
                {
                    short num = (short)operationResponse[1];
                    int missionValue = (int)operationResponse[2];

                    charData charInfo = GetCurCharData();
                    // The mission number becomes a bit position in 64-bit words. For example, num
                    // 70 gives 69, so word 1 and bit 5. The shift starts from a long, so bits up
                    // to 63 work.
                    int idx = ((int)(num - 1)) >> 6;
                    int mod = ((int)(num - 1)) & 0x3f;
                    long a = 1;
                    long b = charInfo._mission_field[idx] | (a << mod);

                    protoMission pm = gProto._this.GetProtoMission(num, false);//미션ID:프로토ID!=1							
                    // Prototypes 1000 to 1049 are daily missions. Protos 1000, 1010, 1020, 1030
                    // and 1040 restart their timers, and any daily one can be rewarded again even
                    // when its bit is already set.
                    if (pm._protoID >= 1000 && pm._protoID < 1050)
                    {//일일 완료 시간 초기화 :전체 미완료면 시간 초기화 불필요
                        if (pm._protoID == 1000)
                        {
                            _daily1Time = _sysTickCount + _6hTime + 999;
                        }
                        else if (pm._protoID == 1010)
                        {
                            _daily2Time = _sysTickCount + _dailyTime + 999;
                        }
                        else if (pm._protoID == 1020)
                        {
                            _daily3Time = _sysTickCount + _dailyTime + 999;
                        }
                        else if (pm._protoID == 1030)
                        {
                            _daily4Time = _sysTickCount + _dailyTime + 999;
                        }
                        else if (pm._protoID == 1040)
                        {
                            _daily5Time = _sysTickCount + _dailyTime + 999;
                        }
                    }
                    else
                    {//일일 완료 시간 초기화 아님 : 이미 보상 받았으면 무시
                        // A non-daily mission whose bit is already set stops here, skipping the
                        // reward and the window unlock.
                        if (charInfo._mission_field[idx] == b) break;
                    }

                    charInfo._mission_field[idx] = b;//갱신

                    // Progress for the mission is cleared only when the character tracks it (index
                    // not -1).
                    idx = charInfo.GetMissionIdx(pm._id);
                    if (idx != -1)
                    {
                        charInfo._mission_curI[idx] = 0;
                        charInfo._mission_curV[idx] = 0;
                    }

                    // Only the first missionData with a matching number is rewarded, with the
                    // value from key 2.
                    foreach (missionData md in _listMissionData)
                    {
                        if (md._missionID == num)
                        {
                            missionData.Reward(md, missionValue);
                            break;
                        }
                    }

                    BtnBase.UnLockWin();
                }

                break;

            case 40:
            case 41:
                {
                    // Opcodes 40 and 41 both set the total gold from key 24 and read the gained
                    // amount from key 27. The gain is added to _getGold only while no inventory or
                    // result window is open.
                    _gold = (long)operationResponse[24];
                    int rGetG = (int)operationResponse[27];
                    if (UIManagerGame._this._winGameInven == null &&
                        UIManagerGame._this._winGameResult == null &&
                        UIManagerGame._this._winGameResultItem == null)
                        _getGold += rGetG;

                    if (operationResponse.OperationCode == 40)
                    {
                        // Opcode 40 shows the gold number above the local character when it is
                        // found.
                        charBase cb = SceneGame.GetChar(_localPlayer._id);
                        if (cb != null)
                        {
                            UIManagerGame._this._sprNumGold.CreateNumber(cb, 0, cb.transform.position, 1, rGetG, 0, false);
                        }
                        missionData.MissionUpdate(missionType.goldGet, null, 0, rGetG, 0, 0);
                    }
                    else if (operationResponse.OperationCode == 41)
                    {
                        // Opcode 41 is a reward gold. It goes straight to the open result item
                        // window with 5010 as its first argument when the count was already
                        // complete; otherwise it is added to _resultRewardGold. Either way it
                        // advances the shared reward counter.
                        if (_resultRewardCur == _resultRewardCount &&
                            UIManagerGame._this._winGameInven == null && UIManagerGame._this._winGameResultItem != null)
                            UIManagerGame._this._winGameResultItem.RecvSelect(5010, rGetG);
                        else
                            _resultRewardGold += rGetG;

                        _resultRewardCur++;
                        if (_resultRewardCount == _resultRewardCur)
                        {
                            if (_resultRewardType == 0)
                            {
                                if (UIManagerGame._this._winGameResultItem == null) UIManagerGame._this.CreateWin_GameResult();
                            }
                            else if (_resultRewardType == 1)
                            {//선물 획득
                                scene_lobby._this.CreateWin_GiftResult();
                            }
                            else if (_resultRewardType == 2)
                            {
                                if (UIManagerGame._this._winInvenDisasm != null)
                                    UIManagerGame._this._winInvenDisasm.Finish();
                            }
                        }


                        missionData.MissionUpdate(missionType.goldGet, null, 0, rGetG, 0, 0);
                    }

                }
                break;
            case 201:
                {
                    byte result = (byte)operationResponse[1];
                    // A failed join rolls the status back one step: _tryJoinLobby becomes
                    // _loginSuccess and _tryJoinGame becomes _inLobby.
                    if (_status == ClientStatus._tryJoinLobby)
                        _status = ClientStatus._loginSuccess;
                    else if (_status == ClientStatus._tryJoinGame)
                        _status = ClientStatus._inLobby;

                    if (scene_lobby._this != null &&
                        scene_lobby._this._winGamePassword != null &&
                        scene_lobby._this._winGamePassword._FadeCross == 0)
                    {
                        // The join failed: the row waits for nothing, so it does not take the lock (which
                        // would turn Back into the waiting message).
                        scene_lobby._this._winGamePassword._call._IsPressedPassword = 0;
                        scene_lobby._this._winGamePassword.CloseWin();//팝업이 열림 상태면 닫음
                    }

                    // Results 1 to 3 unlock the button when dismissed; result 4 opens the
                    // create-game frame instead. The window lock is released for every result.
                    if (result == 1)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@game_join_err1", true, false, BtnBase.UnlockButton, null, true, false, true, false);
                    else if (result == 2)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@game_join_err2", true, false, BtnBase.UnlockButton, null, true, false, true, false);
                    else if (result == 3)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@game_join_err3", true, false, BtnBase.UnlockButton, null, true, false, true, false);
                    else if (result == 4)
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@game_join_err4", true, false, ShowCreateGameFrame, null, true, false, true, false);

                    BtnBase.UnLockWin();
                }
                break;
            case 53:
                {
                    // The target id is read as a short and widened. Its position is converted from
                    // three short keys through gu.ToFloatPosition into the shared pos_.
                    int charID = (short)operationResponse[4];
                    charBase target = SceneGame.GetChar(charID);
                    pos_.x = gu.ToFloatPosition((short)operationResponse[13]);
                    pos_.y = gu.ToFloatPosition((short)operationResponse[14]);
                    pos_.z = gu.ToFloatPosition((short)operationResponse[15]);

                    int killerID = (short)operationResponse[26];
                    // Killer ids below 10000 grant experience and drops.
                    if (killerID < 10000)
                    {
                        int exp = (short)operationResponse[32];
                        charBase.RecvExp(target, exp);

                        int dropCount = 0;
                        int[] drops = new int[5];
                        // Drop ids are read from keys 37 to 41 until the first missing or 0 value.
                        // For example, 501 and 502 followed by an absent key give a count of 2.
                        for (int i = 0; i < 5; ++i)
                        {
                            drops[dropCount] = operationResponse[(byte)(37 + i)] != null ? (int)operationResponse[(byte)(37 + i)] : 0;
                            if (drops[dropCount] == 0) break;
                            dropCount++;
                        }
                        if (dropCount > 0)
                        {
                            short dropKind = (short)operationResponse[36];
                            if (dropKind != 0)
                            {
                                // A killer id of 0 is replaced with the local player's id before
                                // the drops are spawned.
                                if (killerID == 0) killerID = _localPlayer._id;
                                charBase.RecvDropItem(target, killerID, dropKind, drops, dropCount, pos_);
                            }
                        }
                    }

                    // A living target is put into its death state. An already dead one is
                    // destroyed, or moved to the structure layer when it has _dmg.
                    if (target != null && !target._isDeath)
                    {
                        target.SetCharDeath(true, null, gu._v3zero);
                    }
                    else if (target != null)
                    {
                        if (target._dmg == null)
                            target.SetDestroy(0f, true, true);
                        else
                            target.SetDestroyStructLayer();
                    }

                    // A non-zero key 24 levels up the current character and plays the level-up on
                    // the local character.
                    if (operationResponse[24] != null)
                    {
                        byte levelUp = (byte)operationResponse[24];
                        if (levelUp != 0)
                        {
                            GetCurCharData().LevelUp();
                            charBase me = SceneGame.GetChar(_localPlayer._id);
                            if (me != null) me.RecvLevelUp(true);
                        }
                    }
                }
                break;
            case 42:
                {
                    int j = 0;
                    for (int i = 0; i < 5; ++i)
                    {
                        // Up to five packed rewards come from keys 34 to 38, stopping at the first
                        // 0. The count sits in bits 32 and up, the group in bits 16 to 31, and the
                        // index in bits 0 to 7. For example, (2L << 32) | (7 << 16) | 3 gives
                        // count 2, group 7, item 3, and a count of 0 uses the reward's _itemNum.
                        long k = operationResponse[(byte)(34 + i)] != null ? (long)operationResponse[(byte)(34 + i)] : 0;
                        if (k == 0) break;

                        int count = (int)(k >> 32);

                        protoRItemA rewardGroup = gProto._this.GetRewardItem((RItemType)(int)((k >> 16) & 0xffff));
                        protoRItem reward = rewardGroup._item[(int)(k & 0xff)];
                        itemData item = new itemData(
                            0,
                            0,
                            (short)reward._itemID,//DCID
                            count != 0 ? (short)count : (short)reward._itemNum,//ValueA
                            (byte)0,//valueB
                            (byte)0,//Coin
                            (short)0,//usetime
                            (float)0,//remainSec
                            (float)0,//MultiCount
                            (float)0,//serveraddedSec
                            (byte)0,//elapseCode
                            (float)0,//rate
                            true);

                        _diceItem.Add(item);
                        j++;
                    }

                    // The result item window opens only when at least one reward was decoded.
                    if (j > 0) UIManagerGame._this.CreateWin_GameResultItem();
                }
                break;
            case 54:
                {
                    // Without a loaded game nothing is done, since the zone type checks below read
                    // SceneGame._game.
                    if (SceneGame._game == null) break;

                    ResetReward(ResetType.Game);
                    _resultPlayTime = (short)operationResponse[1];
                    // int.MinValue marks a count that has not been started. It becomes 0 before
                    // key 2 is added, so rewards counted earlier through the same fields are kept.
                    if (_resultRewardCount == int.MinValue) _resultRewardCount = 0;
                    _resultRewardCount += (byte)operationResponse[2];
                    _resultScore = (operationResponse[3] != null) ? (byte)operationResponse[3] : 0;
                    _resultHonor = (operationResponse[4] != null) ? (short)operationResponse[4] : 0;
                    if (SceneGame._game._appManager._protoZone._zoneType == zoneType.DS)
                    {
                        // In DS zones the character's _ds_cur advances and wraps to 0 once it
                        // reaches _chatLineLimit.
                        GetCurCharData()._ds_cur++;
                        if (GetCurCharData()._ds_cur >= _chatLineLimit)
                        {
                            GetCurCharData()._ds_cur = 0;
                        }
                    }

                    // Setting both ratios to -1 makes the HP and MP displays refresh.
                    _localPlayer._pRatioHP = -1;//갱신용				
                    _localPlayer._pRatioMP = -1;//갱신용				

                    // The result window opens here only when every reward has already arrived;
                    // otherwise the last reward handler opens it.
                    if (_resultRewardCount == _resultRewardCur &&
                        UIManagerGame._this._winGameResultItem == null)
                    {
                        UIManagerGame._this.CreateWin_GameResult();
                    }

                    if (SceneGame._game != null && SceneGame._game._appManager != null)
                        SceneGame._game._appManager._resultUITime = float.MaxValue;

                    if (SceneGame._game._appManager._protoZone._zoneType == zoneType.DS)
                    {
                        // DS and IW report the exact zone id. Solo, raid and multi report it
                        // rounded down to a multiple of ten, for example 1234 becomes 1230.
                        // Difficulty is passed as _resultScore + 1.
                        missionData.MissionUpdate(missionType.zone, null, _curZoneProtoID, _resultScore + 1, (int)_resultPlayTime, 0);//미션조건: 스테이지클리어(null, 존프로토, 난이도(0,1,2), 수행시간)
                    }
                    else if (SceneGame._game._appManager._protoZone._zoneType == zoneType.IW)
                    {
                        missionData.MissionUpdate(missionType.zone, null, _curZoneProtoID, _resultScore + 1, (int)_resultPlayTime, 0);//미션조건: 스테이지클리어(null, 존프로토, 난이도(0,1,2), 수행시간)
                    }
                    else if (_soloPlay)
                    {
                        missionData.MissionUpdate(missionType.zone, null, _curZoneProtoID / 10 * 10, _resultScore + 1, (int)_resultPlayTime, 0);//미션조건: 스테이지클리어(null, 존프로토, 난이도(0,1,2), 수행시간)
                    }
                    else if (SceneGame._game._appManager._protoZone._zoneType == zoneType.raidDungeon)
                    {
                        missionData.MissionUpdate(missionType.zoneRaid, null, _curZoneProtoID / 10 * 10, _resultScore + 1, (int)_resultPlayTime, 0);
                    }
                    else
                    {
                        missionData.MissionUpdate(missionType.zoneMulti, null, _curZoneProtoID / 10 * 10, _resultScore + 1, (int)_resultPlayTime, 0);//미션조건: 스테이지클리어(null, 존프로토, 난이도(0,1,2), 수행시간)
                    }

                    // Outside solo play, a raid moves on to the next zone id when the zone
                    // prototype has a level for it.
                    if (!_soloPlay && SceneGame._game._appManager._protoZone._zoneType == zoneType.raidDungeon && SceneGame._game._appManager._protoZone.GetLevelIdx(_curZoneProtoID + 1) != -1)
                    {
                        _curZoneProtoID++;
                    }
                     
                }
                break;
            case 56:
                {
                    netCharInfo.RecvCharRebirthSolo(_localPlayer, (short)operationResponse[4], operationResponse);
                }
                break;
            case 59:
                {
                    _resultRewardCount = (byte)operationResponse[1];
                    // A count of 0 means the gift failed and returns to character choice. A count
                    // already met by earlier rewards opens the gift result at once; otherwise the
                    // reward handlers open it.
                    if (_resultRewardCount == 0)
                    {//실패
                        ShowChooseCharFrame();
                    }
                    else if (_resultRewardCount == _resultRewardCur)
                    {
                        scene_lobby._this.CreateWin_GiftResult();
                    }
                }
                break;
            case 48:
                {
                    // The change can be negative; for example, 5 to 4 gives -1, and that value is
                    // what goes to the mission update.
                    short old = _coin;
                    _coin = (short)operationResponse[1];
                    int dec = _coin - old;

                    // Below 6 coins the refill timer is rearmed: an unchanged count waits only
                    // _playerAliveUpdateTimeMS, while a change restarts the full _make1CoinTime.
                    if (_coin < 6)
                    {
                        _curCoinTime = (dec == 0) ? (_sysTickCount + _playerAliveUpdateTimeMS) : (_sysTickCount + _make1CoinTime);
                    }
                    if (dec != 0)
                    {
                        info_win.SetUpdate();
                    }

                    missionData.MissionUpdate(missionType.coinGet, null, 0, dec, 0, 0);

                    // Any coin update cancels a pending acid push preparation.
                    _this.CancelPrepareAcidPush(false);
                }
                break;

            case 49:
                {
                    short old = _intoDS;
                    // The same refill rule applies with a limit of 3 and a period of 1800000. IW
                    // below uses 5 and _make1IWTime, and MP uses 3 and 1800000.
                    _intoDS = (short)operationResponse[1];
                    int dec = _intoDS - old;
                    if (_intoDS < 3)
                    {
                        _curDSTime = (dec == 0) ? _sysTickCount + _playerAliveUpdateTimeMS : (_sysTickCount + 1800000);
                    }
                    if (dec != 0)
                    {
                        info_win.SetUpdate();
                    }
                    missionData.MissionUpdate(missionType.dsGet, null, 0, dec, 0, 0);
                }
                break;
            case 50:
                {
                    short old = _intoIW;
                    _intoIW = (short)operationResponse[1];
                    int dec = _intoIW - old;
                    if (_intoIW < 5)
                    {
                        _curIWTime = (dec == 0) ? _sysTickCount + _playerAliveUpdateTimeMS : (_sysTickCount + _make1IWTime);
                    }
                    if (dec != 0)
                    {
                        info_win.SetUpdate();
                    }
                    missionData.MissionUpdate(missionType.iwGet, null, 0, dec, 0, 0);
                }
                break;

            case 71:
                {
                    short old = _intoMP;
                    _intoMP = (short)operationResponse[1];
                    int dec = _intoMP - old;

                    if (_intoMP < 3)
                    {
                        _curMPTime = (dec == 0) ? (_sysTickCount + _playerAliveUpdateTimeMS) : (_sysTickCount + 1800000);
                    }
                    if (dec != 0)
                    {
                        info_win.SetUpdate();
                    }
                    missionData.MissionUpdate(missionType.mpGet, null, 0, dec, 0, 0);
                }
                break;
            
            case 51:
                {//게임키 얻고 게임준비 시작 -> gk수신시 SceneGame._game로드 완료상태(loadend==1)
                    // The game key comes from key 100.
                    _gameKey = (int)operationResponse[100];

                    // For a normal start, the first visible panel among zone select, DS and IW is
                    // hidden and the lobby is flagged to start. Without a lobby, _setStartFromGame
                    // goes from -1 to 1, and the music fades over 1 second.
                    if (!_immStartSolo)
                    {
                        if (scene_lobby._this != null)
                        {
                            if (scene_lobby._this._zoneSelect.IsShow() != 0)
                                scene_lobby._this._zoneSelect.Hide();
                            else if (scene_lobby._this._gameDS.IsShow() != 0)
                                scene_lobby._this._gameDS.Hide();
                            else if (scene_lobby._this._gameIW.IsShow() != 0)
                                scene_lobby._this._gameIW.Hide();
                            scene_lobby._this._setGameStart = true;
                        }
                        else//로비 안거친 로딩
                        {
                            if (_setStartFromGame == -1) _setStartFromGame = 1;
                        }

                        if (bgMusic._this != null) bgMusic._this.FadeOut(1f);
                    }
                    else//지금 시작시
                    {
                        // An immediate start gathers the objects to destroy, clears the GUI draw
                        // list, and opens the loading scene for the current zone.
                        SceneGame._game.GatherDestroyObjectsOnLoadAdditive();
                        SceneBase.ClearListGUIDraw();
                        scene_loading.Create(SceneGame._game, _this._curZoneProtoID, _this._disable);
                    }

                    //수동 잠금해제
                    BtnBase.UnLockWin();

                    protoZone pz = gProto._this.GetProtoZone(_curZoneProtoID);
                    // Starting a zone that costs coins counts a daily play: dailyDS for DS zones,
                    // dailyPlay otherwise.
                    if (pz._zoneType == zoneType.DS)
                    {
                        if (GetNeedCoin(_curZoneProtoID) > 0)
                        {
                            missionData.MissionUpdate(missionType.dailyDS, null, 0, 0, 0, 0);
                        }
                    }
                    else
                    {
                        if (GetNeedCoin(_curZoneProtoID) > 0)
                        {
                            missionData.MissionUpdate(missionType.dailyPlay, null, 0, 0, 0, 0);
                        }
                    }
                }
                break;
            /*랭킹*/
            case 60:
                {
                    _myRank1 = (short)operationResponse[1];
                    _myRank2 = (short)operationResponse[2];
                    // _reqMyRank 2 marks both rank values as received.
                    _reqMyRank = 2;//준비완료
                    BtnBase.UnLockWin();
                }
                break;
            case 61:
                {
                    // The first entry after a request (state 1) empties the list and moves the
                    // state to 0, so later entries append.
                    if (_reqRank1List == 1)
                    {
                        _reqRank1List = 0;
                        _listRank1Data.RemoveRange(0, _listRank1Data.Count);
                    }

                    rankData rd = new rankData();
                    // Each entry is read from keys 1 and 3 to 28; key 2 is not read.
                    rd._charID = (long)operationResponse[1];
                    rd._charName = (string)operationResponse[3];
                    rd._class = (byte)operationResponse[4];
                    rd._level = (byte)operationResponse[5];
                    rd._point = (int)operationResponse[6];
                    rd._value = (int)operationResponse[7];

                    rd._country = (string)operationResponse[8];
                    rd._s_physical = (short)operationResponse[9];
                    rd._s_mental = (short)operationResponse[10];
                    rd._s_attPoint = (short)operationResponse[11];
                    rd._s_dex = (short)operationResponse[12];
                    rd._s_movespeed = (float)operationResponse[13];
                    rd._s_attspeed = (float)operationResponse[14];
                    rd._s_critical = (float)operationResponse[15];
                    rd._s_accuracy = (float)operationResponse[16];
                    rd._s_freeze = (float)operationResponse[17];
                    rd._s_infection = (float)operationResponse[18];
                    rd._s_luck = (float)operationResponse[19];

                    rd._avatar_pid_1 = (short)operationResponse[20];
                    rd._avatar_pid_2 = (short)operationResponse[21];
                    rd._avatar_pid_3 = (short)operationResponse[22];
                    rd._avatar_pid_4 = (short)operationResponse[23];
                    rd._avatar_pid_5 = (short)operationResponse[24];
                    rd._avatar_pid_6 = (short)operationResponse[25];
                    rd._avatar_pid_7 = (short)operationResponse[26];
                    rd._avatar_pid_8 = (short)operationResponse[27];
                    rd._satellite1 = (short)operationResponse[28];

                    _listRank1Data.Add(rd);
                }
                break;
            case 62:
                {
                    // Second ranking list, filled by the same rule as the first.
                    if (_reqRank2List == 1)
                    {
                        _reqRank2List = 0;
                        _listRank2Data.RemoveRange(0, _listRank2Data.Count);
                    }

                    rankData rd = new rankData();
                    rd._charID = (long)operationResponse[1];
                    rd._charName = (string)operationResponse[3];
                    rd._class = (byte)operationResponse[4];
                    rd._level = (byte)operationResponse[5];
                    rd._point = (int)operationResponse[6];
                    rd._value = (int)operationResponse[7];

                    rd._country = (string)operationResponse[8];
                    rd._s_physical = (short)operationResponse[9];
                    rd._s_mental = (short)operationResponse[10];
                    rd._s_attPoint = (short)operationResponse[11];
                    rd._s_dex = (short)operationResponse[12];
                    rd._s_movespeed = (float)operationResponse[13];
                    rd._s_attspeed = (float)operationResponse[14];
                    rd._s_critical = (float)operationResponse[15];
                    rd._s_accuracy = (float)operationResponse[16];
                    rd._s_freeze = (float)operationResponse[17];
                    rd._s_infection = (float)operationResponse[18];
                    rd._s_luck = (float)operationResponse[19];

                    rd._avatar_pid_1 = (short)operationResponse[20];
                    rd._avatar_pid_2 = (short)operationResponse[21];
                    rd._avatar_pid_3 = (short)operationResponse[22];
                    rd._avatar_pid_4 = (short)operationResponse[23];
                    rd._avatar_pid_5 = (short)operationResponse[24];
                    rd._avatar_pid_6 = (short)operationResponse[25];
                    rd._avatar_pid_7 = (short)operationResponse[26];
                    rd._avatar_pid_8 = (short)operationResponse[27];
                    rd._satellite1 = (short)operationResponse[28];

                    _listRank2Data.Add(rd);
                }
                break;

            case 63:
                {
                    // The end marker sets state 2 and numbers the entries from 1 in arrival order,
                    // tagging them as list 1.
                    _reqRank1List = 2;
                    for (int i = 0, imax = _listRank1Data.Count; i < imax; ++i)
                    {
                        _listRank1Data[i]._type = 1;
                        _listRank1Data[i]._curRank = i + 1;
                    }

                    BtnBase.UnLockWin();
                }
                break;
            case 64:
                {
                    // The end marker for the second list numbers its entries from 1 in arrival
                    // order and tags them as list 2.
                    _reqRank2List = 2;
                    for (int i = 0, imax = _listRank2Data.Count; i < imax; ++i)
                    {
                        _listRank2Data[i]._type = 2;
                        _listRank2Data[i]._curRank = i + 1;
                    }

                    BtnBase.UnLockWin();
                }
                break;
        }
    }

    #endregion
}
