/*
 * Controls one group of scene characters: it collects the charBase children under it, hides them,
 * and counts how many must be removed before the group's end event fires. Init prepares the group
 * a single time. It resolves configured names into objects, hands per-character event data to
 * matching children, and decides whether to skip the group for the current play mode or player
 * class. Appear then activates the group and applies camera limits, player movement, music and
 * manager flags. While the group is shown, Update drives its messages, event actions and camera
 * track. IsClear and DisApp decide when the group is done, and both lead into RunEndGroupEvent,
 * which applies the end effect and marks the group complete so later calls return at once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class charEvent
{
	public string	 _charName;
	public charMessage[] _charMessage;
	public charMessage[] _charMessage2;
	public eventAction[] _eventAction;
}

public class appGroup : MonoBehaviour
{
					     public string		_desc;
					     public playType	_exeMode;
					     /// <summary>
					     /// When non-zero, Init skips the group unless the player's class equals
					     /// this value: the network player's class when networking is enabled, the
					     /// selected character's class otherwise.
					     /// </summary>
					     public int		    _limitChar;
					     /// <summary>
					     /// Set by Init for a mode or class mismatch. A skipped group still passes
					     /// CheckEventFlag and can be cleared, but Appear shows nothing and
					     /// RunEndGroupEvent does nothing.
					     /// </summary>
					     public bool		_skip;

					     public float		_appTime;						     public float		_speedOfMoveTo = 1.0f;

					     public eventFlag	_appChkEvtFlag;

					     /// <summary>
					     /// Chooses which condition IsClear uses to declare the group cleared.
					     /// </summary>
					     public AppearGroupComplete _nextAppear;
					     public eventFlag	_nextChkEvtFlag;
					     /// <summary>
					     /// Effect applied by RunEndGroupEvent. The fixed dungeon case there can
					     /// rewrite it at runtime to NextZoneCountdown.
					     /// </summary>
					     public AppearGroupEndEvent _endGroupEvent;
					     public eventFlag	_clearSetEvtFlag;
					     /// <summary>
					     /// Appear sets _isOff on _appearOffGroup; completing this group clears
					     /// _isOff on _completeOnGroup.
					     /// </summary>
					     public appGroup	_appearOffGroup;
					     public appGroup	_completeOnGroup;
					     /// <summary>
					     /// IDs checked by IsClearID and passed to the ID-targeted kill, change,
					     /// trigger and fail events.
					     /// </summary>
					     public extCharID[]	_eventID;

					     public bgMusicItem _bgmEvent;
					     public bool		_endGame;
					     public bool		_sleepTrap;
					     public bool		_hideIcon;
					     public float		_quickResult;

					     /// <summary>
					     /// Destroyed on completion. When _destroyWallName has entries, Init
					     /// rebuilds this array from those names.
					     /// </summary>
					     public GameObject[]	_destroyWall;
					     public string[]	_destroyWallName;

					     public charMessage[]	_charMessage;
					     public charMessage[]	_charMessage2;
					     public eventAction[]	_eventAction;
					     public charEvent[]	_charEvent;

					     /// <summary>
					     /// A start waiting time above zero turns on the waiting flag passed to
					     /// SetMoveTo in Appear.
					     /// </summary>
					     public float		_playerStWaitingTime;
					     public float		_playerStWaitingAngle;
					     public float		_playerEdWaitingTime;
					     public float		_playerEdWaitingAngle;
					     public Transform[]	_playerMoveTo;
					     public string[]	_playerMoveToName;

					     //自由視点カメラ演出
					     public cameraTrack	_prefabCameraTrack;
					     public string		_prefabCameraTrackBundle;
					     public string		_prefabCameraTrackName;
					     /// <summary>
					     /// Update places the camera track at this object's position and rotation.
					     /// Init may replace it with an object found by _cameraTargetEventID or
					     /// _cameraTargetName.
					     /// </summary>
					     public GameObject	_cameraTarget;
					     public extCharID	_cameraTargetEventID;
					     public string		_cameraTargetName;
					     public bool		_cameraTargetFollow;
    private cameraTrack _cameraTrack;

									     /// <summary>
									     /// Zone value used by GotoNextZone. Zero means no move,
									     /// and it is reset to zero after one move.
									     /// </summary>
									     public int		_zoneId;

	/// <summary>
	/// Children sorted by appManager.charSortCallback. _prev is the group passed into Appear.
	/// </summary>
	[NonSerialized] public         charBase[] _obj;							[NonSerialized] public appGroup	_prev;
	[NonSerialized] public bool		_isOff;
	[NonSerialized] public bool		_isAppear;
	[NonSerialized] public bool		_isComplete;
	[NonSerialized] public float		_stTime;
	[NonSerialized] public float		_advTime;
	/// <summary>
	/// Count of children whose proto has the ai objType bit; DisApp decrements it.
	/// </summary>
	[NonSerialized] public int		_mobCount;
	/// <summary>
	/// Count of children tagged KillAll. It is set to Int32.MaxValue when there are none, so DisApp
	/// decrements never bring it to zero.
	/// </summary>
	[NonSerialized] public int		_evtKillAll;
	[NonSerialized] public bool		_setSleep;
	[NonSerialized] public int		_soloClass;
	[NonSerialized] public int		_groupID;
	/// <summary>
	/// When set, IsClear runs the end event without sending it and reports the group clear at once.
	/// The two camera limit objects after it are handed to SceneControl by SetCamLimit.
	/// </summary>
	[NonSerialized] public bool		_recvRunEndGroupEvent;		public GameObject _CamLimit_01;
	public GameObject _CamLimit_02;

					     private bool      _init;

	/// <summary>
	/// Copies each non-null limit object into SceneControl, then asks the camera zoom to reset its
	/// limits. With both null nothing changes, so the earlier limits stay.
	/// </summary>
	public void SetCamLimit()
	{
		if (_CamLimit_01 == null && _CamLimit_02 == null) {
			return;
		}

	    if ( _CamLimit_01 != null ) {
			SceneControl._control._CamLimit_01 = this._CamLimit_01;
	    }
	    if ( _CamLimit_02 != null ) {
			SceneControl._control._CamLimit_02 = this._CamLimit_02;
	    }

		if (SceneControl._control._CamMoveZoom != null) {
			SceneControl._control._CamMoveZoom.ResetCamLimit();
		}
	}

	/// <summary>
	/// Picks one of four paths. While introChar runs, it loads the raw zone id. Otherwise the id is
	/// offset by _curZoneLevelIdx; for example _zoneId 5 with level index 10 gives zone 15. With
	/// networking disabled it loads locally. In solo play it asks netPeer to start the game. In
	/// other cases it asks for a zone reset.
	/// </summary>
	public void GotoNextZone()
	{
		if (_zoneId == 0) return;

		int levelOffset = SceneGame._game._appManager._curZoneLevelIdx;

		if ((bool)introChar._isRunning) {
			netPeer._this._curZoneProtoID = this._zoneId;

			if (!netPeer._this._disable && netPeer._this._tutorialClass == 0) {
				netPeer._this.SendTutorialStep((byte)this._zoneId, 255);
			}

			scene_loading.Create(SceneGame._game, netPeer._this._curZoneProtoID, netPeer._this._disable);
		} else if (netPeer._this._disable) {
			netPeer._this._curZoneProtoID = this._zoneId + levelOffset;

			scene_loading.Create(SceneGame._game, netPeer._this._curZoneProtoID, netPeer._this._disable);
		} else if (netPeer._soloPlay) {
			// Only the first solo move records the starting zone; later moves keep it.
			if (netPeer._this._saveFirstZoneProtoID == 0) {
				netPeer._this._saveFirstZoneProtoID = netPeer._this._curZoneProtoID;
			}

			netPeer._this._curZoneProtoID = this._zoneId + levelOffset;

			netPeer._this.SendGameStartSolo(netPeer._this._curZoneProtoID, true);

			// BtnBase.LockWin is called after the solo start request is sent.
			BtnBase.LockWin();
		} else {
			charBase _localPlayer = SceneGame._game._appManager._myPlayer;
			if (_localPlayer != null) {
				// A ratio of exactly 1 is stored as -1f; for example 0.4 is kept and full HP
				// becomes -1.
				netPeer._localPlayer._pRatioHP = _localPlayer._stat1._curRatioHP != 1f ? _localPlayer._stat1._curRatioHP : -1f;
				netPeer._localPlayer._pRatioMP = _localPlayer._stat1._curRatioMP != 1f ? _localPlayer._stat1._curRatioMP : -1f;
			}
				
			netPeer._this.SendGameZoneReset(this._zoneId + levelOffset);
		}

		//二度イベントの発生を避ける
		this._zoneId = 0;
	}

	/// <summary>
	/// Disabling is refused while either the message array or the action array is non-null, so
	/// Update keeps running for them. Enabling is always applied. Init nulls empty arrays, so after
	/// Init only groups with content stay enabled.
	/// </summary>
	public void SetEnable (bool enable)
	{
		if (!enable) {
			if (_charMessage != null || _eventAction != null) {
				return;
			}
		}

		this.enabled = enable;
	}

	public void Init (appManager appManager)
	{
		// Guarded so the name arrays, which are nulled below, are never read a second time.
		if (_init) {
			return;
		}
		_init = true;

		//destroyオブジェクトはnoneにしておく
		this._obj = this.GetComponentsInChildren<charBase>(true);
		// Every character starts inactive, including ones whose objects are inactive in the
		// hierarchy.
		Array.Sort(_obj, new appManager.charSortCallback());
		foreach (charBase data in this._obj) {
			data.gameObject.SetActive(false);
		}

		this._evtKillAll = 0;
		for (int i = 0, iMax = this._obj.Length; i < iMax; i++) {
			if (this._obj[i]._proto != null && (this._obj[i]._proto._objType & objType.ai) != 0) {
				this._mobCount++;
			}
			if (this._obj[i]._endEvent == AppearEndEvent.KillAll) {
				this._evtKillAll++;
			}
		}
		if (this._evtKillAll == 0) {
			this._evtKillAll = Int32.MaxValue;
		}

		// Each name is first matched against child names, then against appManager reference
		// objects, and a reference object wins when both exist. A name with no match leaves a null
		// slot, which RunEndGroupEvent skips. The name arrays must be non-null on the first Init.
		if (this._destroyWallName.Length > 0) {
			this._destroyWall = null;
			this._destroyWall = new GameObject[this._destroyWallName.Length];

			for (int i = 0, iMax = this._destroyWall.Length; i < iMax; i++) {
				foreach (charBase temp in this._obj) {
					if (temp.name == this._destroyWallName[i]) {
						this._destroyWall[i] = temp.gameObject;
						break;
					}
				}
				
				Transform referenceTransform = SceneGame._game._appManager.GetReferenceObj(this._destroyWallName[i]);
				if (referenceTransform != null) {
					this._destroyWall[i] = referenceTransform.gameObject;
				}
			}
		}

		// Same resolution order as the walls. The resulting array length later decides the last
		// SetMoveTo flag in Appear.
		if (this._playerMoveToName.Length > 0) {
			this._playerMoveTo = null;
			this._playerMoveTo = new Transform[this._playerMoveToName.Length];

			for (int i = 0, iMax = this._playerMoveTo.Length; i < iMax; i++) {
				foreach (charBase temp in this._obj) {
					if (temp.name == this._playerMoveToName[i]) {
						this._playerMoveTo[i] = temp.transform;
						break;
					}
				}

				Transform referenceTransform = SceneGame._game._appManager.GetReferenceObj(this._playerMoveToName[i]);
				if (referenceTransform != null) {
					this._playerMoveTo[i] = referenceTransform;
				}
			}
		}

		// Unlike the arrays above, a child matching the event ID wins here. The name is used only
		// when no child matched.
		if (this._cameraTargetEventID != 0 || this._cameraTargetName.Length > 0) {
			this._cameraTarget = null;

			if (this._cameraTargetEventID != 0) {
				foreach (charBase temp in this._obj) {
					if (temp._extCharID == this._cameraTargetEventID) {
						this._cameraTarget = temp.gameObject;
						break;
					}
				}
			}
			if (this._cameraTarget == null) {
				Transform referenceTransform = SceneGame._game._appManager.GetReferenceObj (this._cameraTargetName);
				if (referenceTransform != null) {
					this._cameraTarget = referenceTransform.gameObject;
				}
			}
		}

		this._destroyWallName = null;
		this._playerMoveToName = null;
		this._cameraTargetName = null;

		// The first child whose name matches takes the arrays, and the source fields are nulled so
		// only the child holds them. Each action in the moved array is then linked to its
		// GameObject.
		foreach (charEvent temp in this._charEvent) {
			for (int i = 0, iMax = this._obj.Length; i < iMax; i++) {
				if (temp._charName == this._obj[i].name) {
					this._obj[i]._charMessage = temp._charMessage;
					temp._charMessage = null;
					this._obj[i]._charMessage2 = temp._charMessage2;
					temp._charMessage2 = null;
					this._obj[i]._eventAction = temp._eventAction;
					temp._eventAction = null;

					foreach (eventAction temp2 in this._obj[i]._eventAction) {
						temp2.SetLinkGameObject();
					}
					break;
				}
			}
		}
		this._charEvent = null;

		// Groups in def and both modes are never skipped here. Solo groups are skipped under
		// forced multi mode, or when networking is enabled and this is not solo play. Multi groups
		// are skipped when multi is not forced, a peer exists, and networking is disabled or this
		// is solo play.
		if (this._exeMode != playType.def && this._exeMode != playType.both) {
			if (this._exeMode == playType.solo) {
				if (appManager._ForcedMultiMode || (netPeer._this != null && netPeer.IsEnabled() && !netPeer._soloPlay)) {
					this._skip = true;
				}
			}
			if (this._exeMode == playType.multi && !appManager._ForcedMultiMode && netPeer._this != null) {
				if (!netPeer.IsEnabled() || netPeer._soloPlay) {
					this._skip = true;
				}
			}
		}

		if (!this._skip && this._limitChar != 0) {
			if (netPeer.IsEnabled() && netPeer._localPlayer.GetClass() != this._limitChar) {
				this._skip = true;
			} else if (!netPeer.IsEnabled() && SceneGame._game._selectChar._stat1._class != this._limitChar) {
				this._skip = true;
			}
		}

		// Solo groups read the class from _myPlayer, so _myPlayer must be set before Init.
		if (this._exeMode == playType.solo) {
			this._soloClass = SceneGame._game._appManager._myPlayer._stat1._class;
		}

		// Class 1 drops _charMessage2, and class 2 replaces _charMessage with _charMessage2. Any
		// other class keeps both arrays.
		if (this._soloClass != 0) {
			if (this._soloClass == 1) {
				this._charMessage2 = null;
			} else if (this._soloClass == 2) {
				this._charMessage = null;
				this._charMessage = this._charMessage2;

			}
		}

		// An empty array becomes null, so Update and SetEnable see no messages. A zero execution
		// count is raised to Int32.MaxValue.
		if (this._charMessage.Length == 0) {
			this._charMessage = null;
		} else {
			foreach (charMessage data in this._charMessage) {
				if (data._execCount == 0) {
					data._execCount = Int32.MaxValue;
				}
			}
		}

		// Zero start times, and zero action times on actions with _action____ set, are raised to
		// gu._floatEpsilon so those fields are never zero.
		if (this._eventAction.Length == 0) {
			this._eventAction = null;
		} else {
			foreach (eventAction data in this._eventAction) {
				if (data._startTime == 0f) {
					data._startTime = gu._floatEpsilon;
				}
				if (data._action____ && data._actionTime == 0f) {
					data._actionTime = gu._floatEpsilon;
				}
			}
		}
	}

	public void Appear (appGroup prev, float stTime)
	{
		// These three fields are set even for skipped groups, so IsClear can still clear them.
		this._isAppear = true;
		this._prev = prev;
		this._stTime = stTime;

		if (this._skip) {
			return;
		}

		this.gameObject.SetActive(true);

		SetCamLimit ();

		SceneGame._game._appManager._setSleepTrap = this._sleepTrap;
		SceneGame._game._appManager._hideIcon = this._hideIcon;

		// A zero quick result leaves the manager's current value unchanged.
		if (this._quickResult != 0f) {
			SceneGame._game._appManager._quickResult = this._quickResult;
		}

		if (SceneGame._game._appManager._myPlayer != null) {
			// The waiting flag is true when the start waiting time is above zero. The last flag is
			// true when the path has at most one point.
			SceneGame._game._appManager._myPlayer.SetMoveTo( this._playerMoveTo, this._speedOfMoveTo, this._playerStWaitingTime, this._playerStWaitingTime <= 0f ? false : true, this._playerMoveTo.Length <= 1 ? true : false );
			SceneGame._game._appManager._myPlayer.SetPlayerWaiting( this._playerStWaitingTime, this._playerEdWaitingTime, this._playerStWaitingAngle, this._playerEdWaitingAngle );
		}

		// The fade-in items pass true as the second AudPlay argument and the plain items pass
		// false, each with track index 0 to 3.
		if (this._bgmEvent != bgMusicItem._none && bgMusic._this != null) {
			if (this._bgmEvent == bgMusicItem._stopFadeOut) {
				bgMusic._this.AudStop( true );
			} else if (this._bgmEvent == bgMusicItem._stop) {
				bgMusic._this.AudStop( false );
			} else if (this._bgmEvent == bgMusicItem.musicFadeIn_01) {
				bgMusic._this.AudPlay( 0, true, true, false );
			} else if (this._bgmEvent == bgMusicItem.musicFadeIn_02) {
				bgMusic._this.AudPlay( 1, true, true, false );
			} else if (this._bgmEvent == bgMusicItem.musicFadeIn_03) {
				bgMusic._this.AudPlay( 2, true, true, false );
			} else if (this._bgmEvent == bgMusicItem.musicFadeIn_04) {
				bgMusic._this.AudPlay( 3, true, true, false );
			} else if (this._bgmEvent == bgMusicItem.music_01) {
				bgMusic._this.AudPlay( 0, false, true, false );
			} else if (this._bgmEvent == bgMusicItem.music_02) {
				bgMusic._this.AudPlay( 1, false, true, false );
			} else if (this._bgmEvent == bgMusicItem.music_03) {
				bgMusic._this.AudPlay( 2, false, true, false );
			} else if (this._bgmEvent == bgMusicItem.music_04) {
				bgMusic._this.AudPlay( 3, false, true, false );
			}
		}

		// Links each child back to this group so its events can report to it.
		for (int i = 0, iMax = this._obj.Length; i < iMax; i++) {
			if (this._obj[i] != null) {
				this._obj[i]._appGroup = this;
			}
		}

		if (this._appearOffGroup != null) {
			this._appearOffGroup._isOff = true;
		}
	}

	/// <summary>
	/// A skipped group passes regardless of _appChkEvtFlag.
	/// </summary>
	public bool CheckEventFlag()
	{
		if (!this._skip && !SceneControl._control.ChkEventFlag(this._appChkEvtFlag)) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// The received end event is checked before the flag gate. Clear_AreaClear returns true without
	/// running the end event, because it needs _isComplete to be set already and no enemies left.
	/// </summary>
	public bool IsClear()
	{
		if (!this._isAppear) {
			return false;
		}

		if (!this._recvRunEndGroupEvent) {
			if (!this._skip && !SceneControl._control.ChkEventFlag(this._nextChkEvtFlag)) {
				return false;
			}
		} else {
			this.RunEndGroupEvent(SceneGame._game, false);
			return true;
		}

		if (this._nextAppear == AppearGroupComplete.Clear && this._isComplete) {
			this.RunEndGroupEvent(SceneGame._game);
			return true;
		} else if (this._nextAppear == AppearGroupComplete.ClearID && IsClearID()) {
			this.RunEndGroupEvent(SceneGame._game);
			return true;
		} else if (this._nextAppear == AppearGroupComplete.Clear_AreaClear && this._isComplete && SceneGame._game.GetEnemyCount() == 0) {
			return true;
		} else if (this._nextAppear == AppearGroupComplete.Immediate) {
			this.RunEndGroupEvent(SceneGame._game);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false while any listed character that matches an ID still has a positive
	/// _destroyOtherMobTime. It returns true when _eventID is empty or nothing matches.
	/// </summary>
	public bool IsClearID()
	{
		foreach (charBase data in SceneGame._listChar) {
			foreach (extCharID temp in this._eventID) {
				if (temp == data._extCharID) {
					if (data._destroyOtherMobTime > 0f) {
						return false;
					}
				}
			}
		}

		return true;
	}

	public bool RunEndGroupEvent (SceneGame scene, bool send = true)
	{
		// Returning true here also covers repeat calls after completion.
		if (this._isComplete || this._skip) {
			return true;
		}

		charMessage.ShowMessage(this, charMessageType.areaClear, this._charMessage);

		foreach (GameObject temp in this._destroyWall) {
			if (temp != null) {
				Destroy(temp);
			}
		}

		//恒常ダンジョンは固定でクリア設定する
		if (this._endGame && !netPeer._soloPlay) {
			// Runs only for endGame groups outside solo play in a dungeon zone. When the current
			// zone equals a table entry plus 3, it applies the end effect at once, takes the next
			// zone from the next column, and switches the effect to NextZoneCountdown so the chain
			// below starts the countdown.
			if (SceneGame._game._appManager._protoZone._zoneType == zoneType.dungeon) {
				for (int i = 0; i < 10; i++) {
					for (int i2 = 0; i2 < 4; i2++) {
						if (netPeer._this._curZoneProtoID == ScenePlant._multiNormalZoneID[i,i2]+3) {
							if (this._endGroupEvent == AppearGroupEndEvent.KillAll) {
								scene.KillAll(null, null);
							} else if (this._endGroupEvent == AppearGroupEndEvent.KillGroup) {
								scene.KillAll(this, null);
							} else if (this._endGroupEvent == AppearGroupEndEvent.KillID) {
								scene.KillAll(null, this._eventID);
							} else if (this._endGroupEvent == AppearGroupEndEvent.ChangeAll) {
								scene.ChangeAll(null, null);
							} else if (this._endGroupEvent == AppearGroupEndEvent.ChangeGroup) {
								scene.ChangeAll(this, null);
							} else if (this._endGroupEvent == AppearGroupEndEvent.ChangeID) {
								scene.ChangeAll(null, this._eventID);
							} else if (this._endGroupEvent == AppearGroupEndEvent.TriggerOn) {
								scene.TriggerOn(this, this._eventID, true);
							} else if (this._endGroupEvent == AppearGroupEndEvent.TriggerOff) {
								scene.TriggerOn(this, this._eventID, false);
							}

							netPeer._this._resultGathering = true;
							this._zoneId = ScenePlant._multiNormalZoneID[i,i2+1];
							this._endGroupEvent = AppearGroupEndEvent.NextZoneCountdown;
							break;
						}
					}
				}
			}
		}

		// Applies the configured effect. Kill and Change target every character, this group, or
		// the _eventID characters, in that order of variants.
		if (this._endGroupEvent == AppearGroupEndEvent.KillAll) {
			scene.KillAll(null, null);
		} else if (this._endGroupEvent == AppearGroupEndEvent.KillGroup) {
			scene.KillAll(this, null);
		} else if (this._endGroupEvent == AppearGroupEndEvent.KillID) {
			scene.KillAll(null, this._eventID);
		} else if (this._endGroupEvent == AppearGroupEndEvent.ChangeAll) {
			scene.ChangeAll(null, null);
		} else if (this._endGroupEvent == AppearGroupEndEvent.ChangeGroup) {
			scene.ChangeAll(this, null);
		} else if (this._endGroupEvent == AppearGroupEndEvent.ChangeID) {
			scene.ChangeAll(null, this._eventID);
		} else if (this._endGroupEvent == AppearGroupEndEvent.TriggerOn) {
			scene.TriggerOn(this, this._eventID, true);
		} else if (this._endGroupEvent == AppearGroupEndEvent.TriggerOff) {
			scene.TriggerOn(this, this._eventID, false);
		} else if (this._endGroupEvent == AppearGroupEndEvent.GameFail) {
			// If GameFailed returns false, the method leaves before _isComplete is set, so a later
			// call tries again.
			if (!scene.GameFailed(this, this._eventID)) {
				return false;
			}
		} else if (this._endGroupEvent == AppearGroupEndEvent.NextZone) {
			this.GotoNextZone();
		} else if (this._endGroupEvent == AppearGroupEndEvent.NextZoneCountdown) {
			//リザルト時間をマイナスしておく。2秒UIで待機するのなら0.5秒待つくらいの感じにはしておきたい
			SceneGame._game._appManager._resultUITime = -0.5f;
			// With _resultUITime at -0.5, the message time is 4.3 − (−0.5) = 4.8.
			SceneGame._game._setNextZoneMessageTime = 4.3f - SceneGame._game._appManager._resultUITime;
		}

		if (this._clearSetEvtFlag != eventFlag.none) {
			// The flag is passed by ref, so SetEventFlag may change the field.
			SceneControl._control.SetEventFlag(ref this._clearSetEvtFlag, true);
		}

		if (this._completeOnGroup != null) {
			this._completeOnGroup._isOff = false;
		}

		// Sent only in solo game play mode 0 with a peer present. IsClear's received path passes
		// false, so that event is not sent again.
		if (!this._skip && send && netPeer._soloGamePlayMode == 0 && netPeer._this != null) {
			netPeer._this.SendEndGroupEvent(this._groupID);
		}

		// Set last, so the early GameFail return leaves the group incomplete.
		this._isComplete = true;

		return true;
	}

	/// <summary>
	/// Called when a character leaves the scene. Only an appeared child of this group counts, and
	/// only before completion. For example, with 3 ai children and 2 tagged KillAll, removing both
	/// tagged children brings _evtKillAll to 0 and fires the end event even though an ai child
	/// remains. It returns false when nothing fired.
	/// </summary>
	public bool DisApp(charBase obj, SceneGame scene)
	{
		for (int i = 0, iMax = this._obj.Length; i < iMax; i++) {
			if (obj == _obj[i] && obj._isAppear) {
				if (!this._isComplete) {
					if (obj._endEvent == AppearEndEvent.KillAll) {
						this._evtKillAll--;
					}
					if (obj._proto != null && (obj._proto._objType & objType.ai) != 0) {
						this._mobCount--;
					}

					// A single child with the Kill end event fires the group's end event by
					// itself.
					if (obj._endEvent == AppearEndEvent.Kill || this._mobCount <= 0 || this._evtKillAll <= 0) {
						return RunEndGroupEvent(scene);
					}
				}

				break;
			}
		}

		return false;
	}

	void Update ()
	{
		if (!this._isAppear) {
			return;
		}
		if (this._skip) {
			return;
		}

		// Advances only after Appear and only for groups that are not skipped.
		this._advTime += gu._deltaTime;

		if (this._charMessage != null) {
			charMessage.ShowMessage(this, charMessageType.appear, this._charMessage);
		}

		if (this._eventAction != null) {
			foreach (eventAction temp in this._eventAction) {
				// Actions run in array order, and the pass stops at the first action that returns
				// true.
				if (temp.Update(temp._obj, false)) {
					break;
				}
			}
		}

		//自由視点カメラ演出
		if ( this._prefabCameraTrack != null ||
				this._prefabCameraTrackBundle.Length > 0 ||
				this._prefabCameraTrackName.Length > 0 ) {
			// Needs a target. A bundle name loads through wwwManager, a resource name alone loads
			// through SceneBase, and otherwise the assigned prefab is used.
			if ( this._cameraTarget ) {
				//セッティング
				if ( _prefabCameraTrackBundle.Length > 0 ) {
					_prefabCameraTrack = (cameraTrack)GameObject.Instantiate( (GameObject)wwwManager.Load( _prefabCameraTrackBundle, _prefabCameraTrackName, wwwLoadType.cameraTrack ) );
				} else if ( _prefabCameraTrackName.Length > 0 ) {
					_prefabCameraTrack = (cameraTrack)SceneBase.ResourcesLoad( _prefabCameraTrackName, resLoadType.cameraTrack, 0 );
				}
				_cameraTrack = (cameraTrack)GameObject.Instantiate( _prefabCameraTrack );
				_prefabCameraTrack = null;
				_cameraTrack.transform.position = _cameraTarget.transform.position;
				_cameraTrack.transform.rotation = _cameraTarget.transform.rotation;
				_cameraTrack._playOnAwake = true;
				_cameraTrack._setDestroy = true;

				//消去演出中のキャラは、消去演出を終了させる
				charBase data = _cameraTarget.GetComponent<charBase>();
				if ( data != null ) {
					// Characters whose _protoID is in 3600–3609 keep their _createDissolveChar
					// value.
					if ( !(data._protoID >= 3600 && data._protoID <= 3609) ) {
						data._createDissolveChar = false;
					}
				}

				// Parenting makes the track move with the target after it is placed.
				if ( this._cameraTargetFollow ) {
					_cameraTrack.transform.parent = _cameraTarget.transform;
				}
			}
		}
	}
}
