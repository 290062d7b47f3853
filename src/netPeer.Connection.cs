/*
 * Manages the Photon LitePeer connection and picks which player acts as game master. TryConnect
 * creates or reuses the peer, clears lobby and character state, applies timing settings through
 * SetPeerParam and starts an asynchronous connect. Photon then reports progress to
 * OnStatusChanged, which either resets state, schedules a short timed reconnect or passes a
 * localized message to ReconnectionStep1. ProcessGameMasterClient picks the non-paused player with
 * the lowest latency score and periodically starts a new client-info round. Shared fields such as
 * _status, _msgPopupID, _reconTime and _AlreadyDisconnectPopup carry decisions between these
 * methods.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;
using System;

public partial class netPeer : MonoBehaviour, IPhotonPeerListener
{
	public void SetPeerParam()
	{
		// ChannelCount can only be changed while disconnected, so the reconnect path through
		// OnStatusChanged reapplies only the timing values.
		if (_peer.PeerState == PeerStateValue.Disconnected)
			_peer.ChannelCount = 1;
		
		_peer.DisconnectTimeout = 30000;
		_peer.TimePingInterval = 5000;
		// Gives the number of unanswered sends allowed before a disconnect: 30000 / 5000 = 6.
		_peer.SentCountAllowance = _peer.DisconnectTimeout / _peer.TimePingInterval;
		_peer.DebugOut = DebugLevel.OFF;
	}

	public void TryConnect(bool first)
	{
		// An existing peer is reused only when it is disconnected; otherwise a notice is shown and
		// the retry counter is left unchanged.
		if (_peer == null)
		{
			_peer = new LitePeer(this, _usedProtocol);
		}
		else if (_peer.PeerState != PeerStateValue.Disconnected)
		{
			Message(LanguageManager.getText("tryConnect"));
			return;
		}

		// The ExceptionOnConnect case compares this counter with 5, so only the first attempt
		// resets it and each retry adds one.
		if (first)
		{
			_retryConnectCountOnException = 0;
		}
		else
		{
			_retryConnectCountOnException++;
		}
		//
		_listCharData.Clear();
		_charCur = 0;
		_chooseCharIdx = -1;
		scene_lobby._charChooseTrans = 0;
		SetPeerParam();
		_curBGTimeMS = 0;
		//
		_msgPopupID = 0;
		_AlreadyDisconnectPopup = false;
		_peer.DebugOut = DebugLevel.OFF;

		// Connect does not block; success or failure arrives later through OnStatusChanged.
		_peer.Connect(_serverAddress, _serverApplication);
	}

	/// <summary>
	/// Returns true only when the game master id changed. With now set, the choice is made at once
	/// and the timers restart at 1 s for collection and 10 s for refresh; otherwise per-frame calls
	/// count them down.
	/// </summary>
	public bool ProcessGameMasterClient(bool now, bool iExcluded = false)
	{
		// With one player or none there is nothing to choose.
		if (_players.Count <= 1)
			return false;

		int preGMID = _gameMasterID;
		if (now || _checkGameMasterCollectTime > 0f)
		{
			_checkGameMasterCollectTime -= gu._uiDeltaTime;
			if (now) 
			{
				_checkGameMasterCollectTime = 1f;
				_checkGameMasterUpdateTime = 10f;
			}
			if (now || _checkGameMasterCollectTime < 0f)
			{
				int fastID = _gameMasterID;
				byte tick = _localPlayer._checkTick;
				short minMs = short.MaxValue;
				foreach (netPlayer p in _players.Values)
				{
					if (iExcluded && p._id == _localPlayer._id)
						continue;
					// In timed mode a player counts only if its tick matches the local tick,
					// meaning it has answered the latest info round.
					if (!now && !iExcluded && tick != p._checkTick)
						continue;

					// Paused players are skipped, and on a tie the first player found keeps the
					// lead.
					if (!p._appPause && minMs > p._netLatency_systemScoreFps)
					{
						minMs = p._netLatency_systemScoreFps;
						fastID = p._id;
					}
				}
				if (fastID != _gameMasterID)
				{
					int diff = _players[_gameMasterID]._netLatency_systemScoreFps - _players[fastID]._netLatency_systemScoreFps;
					int downTH = 60;
					// Unless forced, the switch needs a clear margin: with _chatLineLimit 40, the
					// current master's score of 250 against a candidate's 120 gives a diff of 130,
					// which exceeds 100 and switches.
					if (now || diff > _chatLineLimit + downTH)
					{
						_gameMasterID = fastID;
						SendSetGameMasterClient(fastID, iExcluded ? (byte)1 : (byte)0);
					}
				}
			}
		}
		// A forced call that does not exclude the local player skips the refresh countdown.
		if (!now || iExcluded)
		{
			_checkGameMasterUpdateTime -= gu._uiDeltaTime;
			if (_checkGameMasterUpdateTime < 0f)
			{
				_checkGameMasterUpdateTime = 10f;
				if (_actorIdInGame.Length > 1)
				{
					// The new tick is stamped on the local info and sent in the request, so only
					// replies to this round pass the tick check above.
					_checkGameMasterUpdateTick++;
					_localPlayer.SetClientInfo(_checkGameMasterUpdateTick, _peer.RoundTripTime, (int)SceneBase._base._fps);
					SendGetClientInfo();
					SendReqClientInfo(_checkGameMasterUpdateTick);
				}
			}
		}
		return preGMID != _gameMasterID ? true : false;
	}

	/// <summary>
	/// Update connectio state according ro the status input
	/// </summary>
	/// <param name="statusCode">current status of connection</param>
	public virtual void OnStatusChanged(StatusCode statusCode)
	{
		// Once _curPeerID is set, callbacks from any other peer are ignored.
		if ((_curPeerID != null) && (_curPeerID != this._peer.PeerID))
		{
			return;
		}
		switch (statusCode)
		{
			case StatusCode.Connect:
				// A saved peer id marks this as a reconnect, so only the parameters are reapplied
				// and _status stays unchanged.
				if (_savePeerID != -1)
				{
					SetPeerParam();
				}
				else
				{
					_status = ClientStatus._connectSuccess;
					_isExceptionOnConnect = false;
				}
				break;
			case StatusCode.Disconnect:
				// Ignored while a saved session exists or a timed reconnect is pending.
				if (_savePeerID != -1 || _reconTime > 0f)
					break;

				if (_connectGameServer)
				{
					_AlreadyDisconnectPopup = false;
					_status = ClientStatus._disconnected;
				}
				else if (_msgPopupID < 0 || _curBGTimeMS > ((60 * 1000) * 7 + (30 * 1000)))
				{
					// Reached when the popup id is negative or the app has spent more than 450000
					// ms (7.5 minutes) in the background, which resets state instead of offering a
					// reconnect.
					_msgPopupID = -1;
					_leaveLoadLobby = false;
					_sceneLoad_EndGame = false;
					_sceneLoad_LeaveGameRoom_JoingLobby = -1;
					//
					if (_status == ClientStatus._inGame2 || _status == ClientStatus._tryloadGameData || _status == ClientStatus._loadGameData)
						_msgPopupID = 1;

					DisconnectReset();
					_sceneLoad_LeaveGameRoom_JoingLobby = -1;
				}
				else
				{
					if (_status == ClientStatus._oldVersion)
					{
					}
					else if (!_AlreadyDisconnectPopup)
					{
						_msgPopupID = 0;
						ReconnectionStep1(LanguageManager.getText("disByServer"));
					}
					_AlreadyDisconnectPopup = false;
					_status = ClientStatus._disconnected;
					break;
				}
				break;
			case StatusCode.TimeoutDisconnect:
			case StatusCode.DisconnectByServer:
				// Only a TimeoutDisconnect with status above 1, no popup, a scene-load flag of 0,
				// at most 3 tries and under 180000 ms in the background takes the silent retry
				// branch.
				if ((int)_status <= 1 || _status == ClientStatus._oldVersion || _msgPopupID != 0 || _sceneLoad_LeaveGameRoom_JoingLobby != 0 || statusCode != StatusCode.TimeoutDisconnect || _reconTry > 3 || _curBGTimeMS > ((60 * 1000) * 3))
				{
					_timeOutReconPauseFlag = false;
					if (_msgPopupID < 0 || _curBGTimeMS > ((60 * 1000) * 7 + (30 * 1000)))
					{
						_msgPopupID = -1;
						_leaveLoadLobby = false;
						_sceneLoad_EndGame = false;
						_sceneLoad_LeaveGameRoom_JoingLobby = -1;

						if (_status == ClientStatus._inGame2 || _status == ClientStatus._tryloadGameData || _status == ClientStatus._loadGameData)
							_msgPopupID = 1;

						DisconnectReset();
						_sceneLoad_LeaveGameRoom_JoingLobby = -1;
					}
					else
					{
						if (statusCode == StatusCode.DisconnectByServer)
						{
							_msgPopupID = 0;
							_AlreadyDisconnectPopup = true;
							ReconnectionStep1(LanguageManager.getText("disByServer"));
						}
						else if (statusCode == StatusCode.TimeoutDisconnect)
						{
							scene_lobby._alreadyShowedNotice = -1;
							_msgPopupID = 0;
							_AlreadyDisconnectPopup = true;
							ReconnectionStep1(LanguageManager.getText("timeOutServer"));
						}
						break;
					}
				}
				else
				{
					// A retry already pending is left alone; otherwise one is scheduled in 1.5 s.
					if (_reconTime > 0f)
						break;
					if (_reconTime <= 0f)
						_reconTime = 1.5f;
					_timeOutReconPauseFlag = true;
				}
				break;
			case StatusCode.SendError:
				break;
			case StatusCode.DisconnectByServerLogic:
				ReconnectionStep1(LanguageManager.getText("disByServer"));
				break;
			case StatusCode.ExceptionOnConnect:
				#region ExceptionOnConnect
				// If the lobby is still in its first delay, shows its connect panel or already has
				// the reconnect popup open, the retry state is cleared instead.
				if ((scene_lobby._this != null && (scene_lobby._this._firstDelayTime > 0f || scene_lobby._this._connect.IsShow() > 0))
					|| (UIManagerGame._this._messagePopup != null && UIManagerGame._this._messagePopup._closedFunc == new messagePopup.ClosedFunc(ReconnectionStep2))
					)
				{
					_retryConnectCountOnException = 0;
					_retryConnectTimeOnException = 0;
					_isExceptionOnConnect = false;
				}
				else if (_retryConnectCountOnException < 5)
				{
					// Sets a 1 s wait before the next attempt; TryConnect(false) advances the
					// counter.
					_retryConnectTimeOnException = 1f;
					_isExceptionOnConnect = true;
				}
				else
				{
					_isExceptionOnConnect = false;
					// After five failed attempts a message is shown instead.
					ReconnectionStep1(LanguageManager.getText("exceptionConnect1"), false);
				}
				#endregion
				break;
			case StatusCode.Exception:
				_AlreadyDisconnectPopup = true;
				ReconnectionStep1(LanguageManager.getText("exceptionConnect2"), false);
				break;
			case StatusCode.SecurityExceptionOnConnect:
				_AlreadyDisconnectPopup = true;
				ReconnectionStep1(LanguageManager.getText("exceptionSecurity"), false);
				break;
			case StatusCode.DisconnectByServerUserLimit:
				_AlreadyDisconnectPopup = true;
				ReconnectionStep1(LanguageManager.getText("exceptionMaxUser"), false);
				break;
			default:
				break;
		}
	}
}
