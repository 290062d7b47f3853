/*
 * Drives a lobby button that, once released, hides its frame, shows _nextFrameType and can set
 * netPeer._status to _setStat. Update runs in three phases. First it lowers or disables the state:
 * during a fade, on a hidden frame, when a sub-button is pressed, under a global lock, or when
 * there is no notice path. Next, on release or on a forced _pressExe/_recvPressExe, it runs the
 * action for _type: opening a popup and cancelling the change (bExecution false), sending a
 * request and returning early, or letting the change proceed. Last, once the frame reports hidden,
 * it applies _setStat and calls scene_lobby ShowFrame.
 */
using UnityEngine;

public class btn_nextFrame : BtnLobbyBaseAnim {
	public frameType _nextFrameType;
	protected frameType _orgNextFrameType;
	protected bool _isInterceptNextFrame;
	public ClientStatus _setStat;
	public LobbyBtnType _type;

	/// <summary>
	/// Zero means idle and any nonzero value fires without a release. -1 skips the per-type
	/// actions. -2 keeps _isPressed unset and picks GameCreate for the _gameCreate status.
	/// </summary>
	[System.NonSerialized]
	public int _pressExe;
	/// <summary>
	/// When true, the change runs regardless of visibility, enabled flag or press state, and the
	/// per-type actions are skipped.
	/// </summary>
	[System.NonSerialized]
	public bool _recvPressExe;

	/// <summary>
	/// Redirects only the next change; after ShowFrame the destination returns to the value
	/// captured in Start.
	/// </summary>
	public void InterceptNextFrame(frameType frame) {
		_isInterceptNextFrame = true;
		_nextFrameType = frame;
	}

	public void Start() {
		Init_BtnLobbyBaseAnim();
		_orgNextFrameType = _nextFrameType;
	}

	/// <summary>
	/// Used as the popup close callback, so the button can be pressed again after a level-limit
	/// message.
	/// </summary>
	public void UnpressButton() { _isPressed = false; }


	public void Update() {
		if (HorizontalFrame._fadeAdv1 < 0.5f ||
			_frame.IsShow() == -1) {
			if (_BtnStat == BtnStat.BtnStat_P1 ||
				_BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 ||
				_BtnStat == BtnStat.BtnStat_R2) {
				_BtnStat = BtnStat.BtnStat_E;
			}
		}
		foreach (BtnLobbyBaseAnim obj in _pressedSub) {
			if (obj._isPressed) {
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}
		
		// While any button holds the global lock, every other next-frame button is disabled.
		if (BtnBase._lockButton != null) {
			_BtnStat = BtnStat.BtnStat_D;
		}
		// The Account-to-Login change is held in state E while scene_lobby's _googleAccount button
		// is pressed.
		if (_frameType == frameType.Account &&
			_nextFrameType == frameType.Login && 
			scene_lobby._this._googleAccount._isPressed) {
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (_type == LobbyBtnType._noticeJoin || 
			_type == LobbyBtnType._noticeGame) {
			// -1 means no notice path is set; the button is disabled but drawn in the pressed
			// look.
			if (scene_lobby._this._connectNoticePath == -1) {
				_BtnStat = BtnStat.BtnStat_D;
				SetDrawBtnStat(BtnStat.BtnStat_P2);
			}
		}

		if (_BtnStat != BtnStat.BtnStat_D) {
			// R1 is the released state, so the action fires once on release and not again while
			// _isPressed is set.
			if ((_frame.IsShow() != 0 && 
				_Enable && 
				!_isPressed && 
				(_BtnStat == BtnStat.BtnStat_R1 || _pressExe != 0)) || 
				_recvPressExe) {

				bool bExecution = true;
				// Branches that set bExecution false perform their own action and skip the frame
				// change, marking the button pressed so it cannot fire twice.
				if (_pressExe != -1 && !_recvPressExe) {
					if (_type == LobbyBtnType._noticeJoin) {
						bExecution = false;
						_isPressed = true;
						_pressExe = 0;
						scene_lobby._alreadyShowedNotice = 0; // 수동으로 출력하도록
						scene_lobby._this._waitNoticeTime = 0f;
						scene_lobby._this._setNotice = 1;
						scene_lobby._this._isShowNotice = true;

						scene_lobby._this.CreateWin_WebView(false, false);
					}
					else if (_type == LobbyBtnType._noticeGame) {
						bExecution = false;
						_isPressed = true;
						_pressExe = 0;

						scene_lobby._this.CreateWin_WebView(false, true);
					}
					else if (_type == LobbyBtnType._event) {
						bExecution = false;
						_isPressed = true;
						_pressExe = 0;
						UIManagerGame._this.CreateWin_Event(this, null);
                    }
					else if (_type == LobbyBtnType._shop) {
						bExecution = false;
						_isPressed = true;
						_pressExe = 0;
						UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteGameInven, 6f);
					}
					else if (_type == LobbyBtnType._leaveRoom) {
						// Sends the request, locks other buttons through LockWin, records itself
						// in _sendNextFrameType and returns before the frame is hidden.
						netPeer._this.SendLeaveRoom();
						BtnBase.LockWin();
						scene_lobby._this._sendNextFrameType = this;
						_isPressed = true;
						return;
                    }
					else if (_type == LobbyBtnType._singleplay) {
						netPeer._soloPlay = true;

						scene_lobby._this._bgTransClear = true;
						netPeer._multiPlayMatching = false;

					}
					else if (_type == LobbyBtnType._multiplayLobby) {
						scene_lobby._this._bgTransClear = true;
						netPeer._this.SendJoinLobby();
						BtnBase.LockWin();
						scene_lobby._this._sendNextFrameType = this;
						_isPressed = true;
						netPeer._multiUseAcid = 0;
						return;
					}
					else if (_type == LobbyBtnType._singleGameType) {
						// Below the level limit, a formatted limit popup is shown. GameIW at or
						// above the limit still falls to the not-supported popup, so this button
						// never enters GameIW.
						if (_nextFrameType == frameType.GameDS &&
							netPeer._this.GetCurCharData()._level < gProto._this._dsLimitLevel)
						{
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false
								, string.Format(LanguageManager.getText("lobby_zone_limitLevel"), gProto._this._dsLimitLevel)
								, true, false, UnpressButton);
						}
						else if (_nextFrameType == frameType.GameIW &&
							netPeer._this.GetCurCharData()._level < gProto._this._iwLimitLevel)
						{
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false
								, string.Format(LanguageManager.getText("lobby_zone_limitLevel"), gProto._this._iwLimitLevel)
								, true, false, UnpressButton);
						}
						else if (_nextFrameType == frameType.GameIW) {
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_notSupport", true, false, UnpressButton);
						}
					}
					else if (_type == LobbyBtnType._multiplay || _type == LobbyBtnType._multiplayMatching) {
						netPeer._soloPlay = false;
						// _multiplayMatching sets matching on; plain _multiplay clears it. The
						// ZoneSelectPvP destination is always refused, either with the level popup
						// or with not-supported.
						netPeer._multiPlayMatching = _type == LobbyBtnType._multiplay ? false : true;
						if (_nextFrameType == frameType.ZoneSelect &&
							netPeer._this.GetCurCharData()._level < gProto._this._zoneLimitLevel)
						{
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false
								, string.Format(LanguageManager.getText("lobby_zone_limitLevel"), gProto._this._zoneLimitLevel)
								, true, false, UnpressButton);
						}
						else if (_nextFrameType == frameType.ZoneSelectRaid &&
							netPeer._this.GetCurCharData()._level < gProto._this._raidLimitLevel)
						{
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false
								, string.Format(LanguageManager.getText("lobby_zone_limitLevel"), gProto._this._raidLimitLevel)
								, true, false, UnpressButton);
						}
						else if (_nextFrameType == frameType.ZoneSelectPvP &&
							netPeer._this.GetCurCharData()._level < gProto._this._pvpLimitLevel)
						{
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false
								, string.Format(LanguageManager.getText("lobby_zone_limitLevel"), gProto._this._pvpLimitLevel)
								, true, false, UnpressButton);
						}
						else if (_nextFrameType == frameType.ZoneSelectPvP) {
							bExecution = false;
							_isPressed = true;
							_pressExe = 0;
							UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_notSupport", true ,false ,UnpressButton);
						}
					}
					else if (_type == LobbyBtnType._singleplayBack) {
						ScenePlant.SetCloseObjBtn();
					}
					else if (_type == LobbyBtnType._multiplayBack) {
						ScenePlant.SetCloseObjBtn();
					}
					else if (_setStat == ClientStatus._gameCreate) {
						// -2 picks GameCreate; any other forced or released press picks
						// GameCreate2.
						if (_pressExe == -2) {
							_nextFrameType = frameType.GameCreate;
						}
						else {
							_nextFrameType = frameType.GameCreate2;
						}
					}

					if (scene_lobby._this != null) {
						scene_lobby._this.DestoryZoneSelWin();
					}
				}
				
				if (bExecution || _recvPressExe) {
					_recvPressExe = false;
					// With -2, _isPressed stays false; the completion check below still runs
					// because it also accepts _pressExe == -2.
					if (_pressExe != -2) {
						_isPressed = true;
						_pressExe = 0;
					}
					// Hide only starts hiding the frame; ShowFrame waits until IsHid reports true.
					if (_nextFrameType != frameType.None) {
						_frame.Hide();
					}
					if (_nextFrameType == frameType.Connect ||
						_nextFrameType == frameType.Account ||
						_nextFrameType == frameType.Login ||
						_nextFrameType == frameType.DailyNotice) {

						if (UIManagerGame._this != null &&
							UIManagerGame._this._winInfo != null) {
							UIManagerGame._this._winInfo.CloseWin();
						}
					}
					if (_nextFrameType == frameType.Account) {
						if (!netPeer._this._runGetGeoIp) {
							StartCoroutine(netPeer._this.getGeoIP());
						}
					}
					if (_nextFrameType == frameType.Login) {
						scene_lobby._charChooseTrans = 0;
					}

					// When SaveData.GetGoogleLoginGameCenterType() is true, the stored ID and
					// password fields are emptied before the login frame opens.
					if (_type == LobbyBtnType._accountToLogin && _nextFrameType == frameType.Login) {
						if (SaveData.GetGoogleLoginGameCenterType()) {
							scene_lobby._this._btn_LoginConnect._btnID._text = gu._strEmpty;
							scene_lobby._this._btn_LoginConnect._btnPW._text = gu._strEmpty;
						}
						SaveData._loginType = 0;
					}
					if (_frameType == frameType.GameTypeSelect && _nextFrameType == frameType.CharChoose) {
						scene_lobby._charChooseTrans = 2;
						scene_lobby._this._bgTransClear = false;
					}
					if (_nextFrameType == frameType.GameTypeSelect) {
						// Resets the character preview: the current Y rotation is set to 180 and
						// the target rotation to 0.
						scene_lobby._this._curCharRotX = 0f;
						scene_lobby._this._curCharRotY = 180f;
						scene_lobby._this._newCharRotX = 0f;
						scene_lobby._this._newCharRotY = 0f;
						scene_lobby._this._sceneChar._charRotX = 0f;
						scene_lobby._this._sceneChar._charRotY = 180f;
					}
				}
			}
			// Finishes the change once the old frame has finished hiding, then clears the press so
			// the button can fire again.
			if (_isPressed || _pressExe == -2) {
				if (_frame.IsHid()) {
					_isPressed = false;
					_pressExe = 0;
					// pvp 파티 나갔을때 아직 서버처리 없어서 수동으로 ui갈리도록
					if( _type == LobbyBtnType._leaveRoom) {
						netPeer._status = _setStat;
					}
					else if (_setStat == ClientStatus._disconnected) {
						netPeer._this._AlreadyDisconnectPopup = true;
						// Drops the current peer and starts a new connection attempt, setting
						// _AlreadyDisconnectPopup first.
						netPeer._this.Disconnect();
						netPeer._this._peer = null;
						netPeer._this.TryConnect(true);
					}
					else if (_setStat == ClientStatus._connectSuccess ||
							_setStat == ClientStatus._charDelete ||
							_setStat == ClientStatus._charList ||
							_setStat == ClientStatus._inGame1 ||
							_setStat == ClientStatus._inLobby ||
							_setStat == ClientStatus._mapSelect ||
							_setStat == ClientStatus._gameTypeSelect ||

							_setStat == ClientStatus._singleGameType ||

							_setStat == ClientStatus._gameDS ||
							_setStat == ClientStatus._gameIW) {

						netPeer._status = _setStat;
					}
					else if (_setStat == ClientStatus._charCreate) {
						netPeer._status = _setStat;
						scene_lobby._this._charCreateClassID = 0;
					}
					else if (_setStat == ClientStatus._gameCreate) {
						netPeer._status = _setStat;
						// Entering game creation defaults the zone to the first entry of
						// _protoZone.
						netPeer._this._curZoneProtoID = gProto._this._protoZone[0].GetProtoID();
					}
					else if (_setStat != ClientStatus._none) {
						Debug.LogError(name + " _setStat 설정에러");
						Debug.Break();
					}
					scene_lobby._this.ShowFrame(_nextFrameType);

					if (_isInterceptNextFrame) {
						_isInterceptNextFrame = false;
						_nextFrameType = _orgNextFrameType;
					}
				}
			}
			// Drawn pressed while pressed or while this button holds the global lock.
			SetDrawBtnStat(_isPressed || BtnBase._lockButton == this ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_R1);
		}

		if (_frame.IsShow() == 0) {
			return;
		}
		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);
		AnimButton();
	}

	/// <summary>
	/// Fade-out callback for the shop button: releases the press, then opens the game inventory
	/// with fixed arguments.
	/// </summary>
	void ExecuteGameInven()
	{
		_isPressed = false;
		_pressExe = 0;
		PressRelease();
		UIManagerGame._this.CreateWin_GameInven(3, 9400);
	}
}
