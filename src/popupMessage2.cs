/*
 * Shows a speech-bubble popup with animated bones and text, in one of two modes. Init with a
 * charMessage anchors it between two characters (type 1). Init with a message ID and screen
 * coordinates places it at a fixed screen point and steps itself (type 2). Update builds one text
 * texture per paragraph on its first run, then drives the popup through its appear, display and
 * disappear timers and destroys it at the end. Close1 and Close2 can queue a follow-up dialog,
 * which is created while this popup fades out. GUIDraw paints the current paragraph at the
 * animated bone's position.
 */
using UnityEngine;

public class popupMessage2 : MonoBehaviour {
	/// <summary>
	/// Length in seconds of the appear phase (_appTime) and of the disappear phase (_disTime).
	/// </summary>
	const float	_appDuration = 0.5f;
	const float	_autoDurTime = 2.5f;	// 메세지 창이 보이는 시간(부가대사용)	
	const float _popupScale = 0.7f;
	const float _popupFontScale = 1.25f;
	const float _autoPopupScale = 0.52f;

	const string _pinString = "pin";

	/// <summary>
	/// Placeholder values that the next message build substitutes; they are cleared once used, so
	/// each pair reaches a single popup.
	/// </summary>
	public static string _param1;
	public static string _param2;

	Color _color = gu._colorWhite;
	public float _speed = 1f;
	public int	_boneColorIdx = 1;

	public Color _textShadowColor;

	public float _fx;
	public float _fy;
	public float _msgX;
	public float _msgY;
	public UILayer _layer = UILayer.Layer05;
	public string[] _faceID;

	[System.NonSerialized]
	public SmoothMoves.BoneAnimation _bg;
	[System.NonSerialized]
	public Transform _bgBone;
	bool _activeBG = true;
	
	GUIDrawType		_GUIDraw;

	float	_appTime = _appDuration;
	float	_disTime = _appDuration;
	/// <summary>
	/// Display timer. The type-1 default is 60 seconds. A value of -1 means close on the next tick,
	/// and float.MaxValue asks Update to derive a length from the paragraph count.
	/// </summary>
	float	_durTime = 60;
	float	_lookAtTime = 3;
	Vector3	_pos;
	string	_msgID;
	string[]	_message;
	[System.NonSerialized]
	public int	_type; // 1:NPC,2:FX_NPC

	float	_advTime;
	/// <summary>
	/// Time left on the current paragraph; 0 means Update must compute it from that paragraph's
	/// length.
	/// </summary>
	float	_stepDurTime;
	[System.NonSerialized]
	public bool _autoStep;

	charBase	_obj;
	charBase	_tObj;
	int _step = 0;
	UI_Sound	_sndIdx;
	languageData	_msgData = null;

	/// <summary>
	/// Kind of follow-up dialog to create while fading out: 0 none, 1 a two-character dialog, 2 a
	/// dialog by message ID.
	/// </summary>
	int	_nextCreate = 0;
	charBase	_nextObj;
	charBase	_nextTObj;
	int _nextIdx;
	string	_nextMsgID;

	charMessage _talkMsg;
	eventFlag	_setEvtFlag;

	bool		_wasCreated = false;
	TextEffectEleRT[]	_msgRT;

	/// <summary>
	/// Releases the per-paragraph text textures; Update rebuilds them whenever _wasCreated is
	/// false.
	/// </summary>
	public void Destroy() {
		if (_msgRT != null) {
			foreach (TextEffectEleRT t in _msgRT) {
				t.Destroy();
			}
		}
		_msgRT = null;
	}
	static private string _dlgMsg = "#dlg_zone_";

	// 다음스탭, FALSE가 리턴되면 마무리
	public bool NextOrClose() {
		// While auto stepping, a manual advance is ignored and the popup stays open. Otherwise it
		// advances only when no enemy is near, and at the last paragraph it requests an immediate
		// close.
		if (_autoStep) { // 자동...
			return true;
		}
		
		charBase	enemy = SceneGame._game._appManager._isEndGame == 0 ? SceneGame._game.FindNearestEnemy(SceneGame._game._selectChar, 9, 100, 0.022222223f) : null;	// 9 : 3*3 / 100 : 10*10
		if (_durTime > 0) {
			if (enemy == null && _message != null && _step < _message.Length-1) {
				_step ++;
				_bg.Play(2); // Close
				UIManagerGame._this.AudioPlay(_sndIdx);
			} else if (enemy == null) {
				_durTime = -1;
			}
		}
		
		return enemy != null;
	}

	/// <summary>
	/// Fires the pending event flag only if a close was already requested or the last paragraph is
	/// showing, then forces the display phase to end.
	/// </summary>
	public void Close() {
		if (_setEvtFlag != 0) {
			if (_durTime == -1 || (_message != null && _step == _message.Length-1)) {
				SceneControl._control.SetEventFlag(ref _setEvtFlag);
			}
		}
		if (_durTime > 0) {
			_durTime = -1;
		}
	}

	/// <summary>
	/// Ends this popup and queues a two-character dialog. The 2.5 s step time keeps Update from
	/// recomputing _stepDurTime.
	/// </summary>
	public void Close1(charBase obj, charBase tobj, int idx, eventFlag setEvtFlag) {
		Close();
		_nextCreate = 1;
		_nextObj = obj;	
		_nextTObj = tobj;	
		_nextIdx = idx;
		_step = 0;
		_stepDurTime = _autoDurTime;
		_setEvtFlag = setEvtFlag;
		if (_talkMsg != null) {
			_nextMsgID = _talkMsg._msgID;
		} 
	}

	/// <summary>
	/// Like Close1, but the queued dialog is built from a message ID and created slightly later in
	/// the fade-out.
	/// </summary>
	public void Close2(charBase obj, int idx, string msgID, eventFlag setEvtFlag) {
		Close();
		_nextCreate = 2;
		_nextObj = obj;
		_nextIdx = idx;
		_nextMsgID = msgID;
		_step = 0;
		_stepDurTime = _autoDurTime;
		_setEvtFlag = setEvtFlag;
	}

	/// <summary>
	/// Sets up a type-1 popup between two characters.
	/// </summary>
	public void Init(charBase obj, charBase tobj, int idx, charMessage talkMsg, bool autoStep, eventFlag setEvtFlag, UILayer setLayer = UILayer.keepLayer) {
		if (setLayer != UILayer.keepLayer) {
			gameObject.layer = (int)ObjLayer.UI;
			_layer = setLayer;
		}

		_type = 1;
		// _invTarget swaps the roles, so the pin ends up pointing at obj instead of tobj.
		_obj = (talkMsg._invTarget ? tobj : obj);
		_tObj = (talkMsg._invTarget ? obj : tobj);
		_talkMsg = talkMsg;
		_step = 0;
		_autoStep = autoStep;
		_setEvtFlag = setEvtFlag;
		_stepDurTime = 0;
		_msgID = _talkMsg._msgID;

		_bg = GetComponent<SmoothMoves.BoneAnimation>();
		_bgBone = _bg.GetBoneTransform("bone");

		foreach(SmoothMoves.AnimationStateSM anim in _bg) {
			anim.speed = _speed;
		}
		
		// message Speech 컨트롤.
		_talkMsg._isShow = true;

		// Keeps only the face bone whose index is idx; an idx outside the array hides them all.
		for (int ii = 0, max = _faceID.Length; ii < max; ii ++) {
			if (idx != ii) {
				_bg.HideBone(_faceID[ii]);
			}
		}
		
		// Offsets are rounded after scaling, so a scale of 1.5 turns an _fx of 10 into 15.
		if (UIElement._UIscale != 1) {
			_fx = Mathf.Round(UIElement._UIscale * _fx);
			_fy = Mathf.Round(UIElement._UIscale * _fy);
			_msgX = Mathf.Round(UIElement._UIscale * _msgX);
			_msgY = Mathf.Round(UIElement._UIscale * _msgY);
			transform.localScale = gu._v3one * _popupScale * UIElement._UIscale;
		} else {
			transform.localScale = gu._v3one * _popupScale;
		}

		uim._this.SetGUILayer(gameObject, _layer, ref _GUIDraw, GUIDraw, (ObjLayer)gameObject.layer);

		// Message2 plays when idx 14 meets Player1 or idx 15 meets Player2; with no local player,
		// either 14 or 15 selects it.
		if (netPeer._localPlayer != null) {
			int classs = netPeer._localPlayer.GetClass();
			_sndIdx = UI_Sound.Message1;
			if ((classs == (int)PlayerClassT.Player1 && idx == 14) ||
				(classs == (int)PlayerClassT.Player2 && idx == 15)) {
				_sndIdx = UI_Sound.Message2;
			}
		} else {
			_sndIdx = ((idx == 14 || idx == 15) ? UI_Sound.Message2 : UI_Sound.Message1);
		}
		UIManagerGame._this.AudioPlay(_sndIdx);

		// Runs once now so the text and position exist before the first GUIDraw.
		Update();
	}
	
	/// <summary>
	/// Sets up a type-2 popup at a screen point; it always steps by itself and has no pin.
	/// </summary>
	public void Init(charBase obj, int idx, 
					 string msgID, float x, float y, 
					 eventFlag setEvtFlag, UILayer setLayer = UILayer.keepLayer) {
		if (setLayer != UILayer.keepLayer) {
			gameObject.layer = (int)ObjLayer.UI;
			_layer = setLayer;
		}

		_type = 2;
		_obj = obj;
		_msgID = msgID;
		_step = 0;
		_autoStep = true;
		_setEvtFlag = setEvtFlag;
		_stepDurTime = 0;
		// Sentinel that makes Update set the length: one paragraph gives 2.5 × 1.4 = 3.5 s, three
		// give 7.5 s.
		_durTime = float.MaxValue;

		_bg = GetComponent<SmoothMoves.BoneAnimation>();
		_bgBone = _bg.GetBoneTransform("bone");
		_bg.HideBone(_pinString);
		foreach(SmoothMoves.AnimationStateSM anim in _bg) {
			anim.speed = _speed;
		}
		for (int ii = 0, max = _faceID.Length; ii < max; ii ++) {
			if (idx != ii) {
				_bg.HideBone(_faceID[ii]);
			}
		}
		
		// Exact sentinel values select positions: 10000 is the screen centre and 20000 the far
		// edge. Above 30000, the excess is scaled by the basis factor, so 30000 + n gives screen
		// size × n × basis.
		if (x == 10000f) {		
			x = 0.5f * UIElement._screenW;
		}
		if (y == 10000f) {
			y = 0.5f * UIElement._screenH;
		}
		if (x == 20000f) {
			x = UIElement._screenW;
		}
		if (y == 20000f) {
			y = UIElement._screenH;
		}
		if (x > 30000f) {
			x = UIElement._screenW * ((x - 30000f) * UIElement._screenBasisIW);
		}
		if (y > 30000f) {
			y = UIElement._screenH * ((y - 30000f) * UIElement._screenBasisIH);
		}

		transform.localScale = gu._v3one * _autoPopupScale * UIElement._UIscale;
		// y is negated to turn a screen coordinate into a world position; z orders the popup by
		// its UI layer.
		gu._tmpV3.x = x;	gu._tmpV3.y = -y;	gu._tmpV3.z = 0.01f * gu.GetLayer(_layer);
		transform.position = gu._tmpV3;

		uim._this.SetGUILayer(gameObject, _layer, ref _GUIDraw, GUIDraw, (ObjLayer)gameObject.layer);

		if (netPeer._localPlayer != null) {
			int classs = netPeer._localPlayer.GetClass();
			_sndIdx = UI_Sound.Message1;
			if ((classs == (int)PlayerClassT.Player1 && idx == 14) ||
				(classs == (int)PlayerClassT.Player2 && idx == 15)) {
				_sndIdx = UI_Sound.Message2;
			}
		} else {
			_sndIdx = ((idx == 14 || idx == 15) ? UI_Sound.Message2 : UI_Sound.Message1);
		}
		UIManagerGame._this.AudioPlay(_sndIdx);
	}
	
	/// <summary>
	/// Tears the popup down and settles its dialog bookkeeping before the GameObject is destroyed.
	/// </summary>
	private	void SetDestroy() {		
		uim._this.RemoveGUILayer(_GUIDraw);
		chat_win._setGUIDraw --;
		if (_setEvtFlag != 0) {
			if (_durTime == -1 || (_message != null && _step == _message.Length-1)) {
				SceneControl._control.SetEventFlag(ref _setEvtFlag);
			}
		}
		if (_talkMsg != null) {
			// The linked event action runs only when the dialog finished its last paragraph or
			// hands off to a follow-up.
			if (_step == _message.Length-1 || _nextCreate != 0) {
				_talkMsg._execCount --;
				if (_talkMsg._evtActionPos > 0) {
					// _evtActionPos is a 1-based index into the target's actions; resetting it to
					// 0 afterwards keeps the action from firing twice.
					eventAction	ea = _tObj._eventAction[_talkMsg._evtActionPos-1];
					ea.SetLinkGameObject();
					// Solo play enforces the action locally; networked play sends it with a server
					// time 300 ms ahead.
					if (netPeer._soloGamePlayMode != 0) {
						ea._enforce = true;
					} else {
						_tObj._netInfo.SendObjEventAction((byte)_talkMsg._evtActionPos, netPeer._serverTimeMS + 300);
					}
					_talkMsg._evtActionPos = 0;
				}
			}
		}
		// Clears the target link only if it still points at this speaker, leaving any newer target
		// alone.
		if (_tObj != null && _obj != null) {
			if (_tObj._targetObj == _obj) {
				_tObj._targetObj = null;
			}
		}
		if (_talkMsg != null) {
			_talkMsg._isShow = false;
		}

		Destroy();	
		DestroyImmediate(gameObject);
	}
	
	/// <summary>
	/// Rebuilds the text when needed, then advances the phase timers, the character tracking and
	/// the paragraph stepping.
	/// </summary>
	void Update() {

		// After a device reset the textures are dropped, and the build block below recreates them
		// this frame.
		if (uim._resetDependentDevice) {
			_wasCreated = false;        
			Destroy();
		}

		if (!_wasCreated) {
			_msgData = null;
			// For "#dlg_zone_" IDs and a class other than Player1, tries a class-suffixed variant
			// first. For example, "#dlg_zone_3" with class 2 becomes "#dlg_zone_3_2".
			if (_type != 0 && netPeer._localPlayer != null && 
				netPeer._localPlayer.GetClass() != (int)PlayerClassT.Player1 &&
				string.Compare(_msgID, 0, _dlgMsg, 0, _dlgMsg.Length) == 0) { // _dlgMsg와 _msgID의 앞부분이 같으면..
				string vids = _msgID + "_" + netPeer._localPlayer.GetClass().ToString();
				_msgData = LanguageManager.GetData(vids, false);
				if (_msgData != null) {
					_msgID = vids;
				}
			}
			if (_msgData == null) {
				_msgData = LanguageManager.GetData(_msgID, true);
			}
			if (_msgData != null && _type != 0) {
				string msg = _msgData._data;
				msg = msg.Replace(languageData._charname, (netPeer._localPlayer != null) ? netPeer._localPlayer.GetName() : "noname");
				msg = msg.Replace(languageData._p1, _param1);
				if (_param1 != null) {
					_param1 = null;
				}
				msg = msg.Replace(languageData._p2, _param2);
				if (_param2 != null) {
					_param2 = null;
				}

				// Paragraph separators split the text into steps, and empty pieces are dropped. If
				// nothing remains, _wasCreated stays false and the build is retried every frame.
				_message = msg.Split(languageData._paragraph, System.StringSplitOptions.RemoveEmptyEntries);
			} else {
				// With no language entry, the raw ID is shown as the only paragraph.
				_message = new string[1];
				_message[0] = _msgID;
			}

			// Appear-after-talk dialogs last 3 s plus 0.12 s per character of all paragraphs.
			if (_talkMsg != null && 
				(_talkMsg._event == charMessageType.appearAfterTalkType2 ||
				_talkMsg._event == charMessageType.appearAfterTalkType3)) {
				_durTime = 3;
				foreach (string line in _message) {
					_durTime += 0.12f * line.Length;
				}
			} else {
				if (_durTime == float.MaxValue) {
					_durTime = (_message.Length == 1) ? (_autoDurTime * 1.4f) : _autoDurTime * _message.Length;
				}
			}

			if (_message.Length > 0) {
				_wasCreated = true;

				_msgRT = new TextEffectEleRT[_message.Length];

				for (int ii = 0, max = _msgRT.Length; ii < max; ii ++) {
					_msgRT[ii] = new TextEffectEleRT();
					_msgRT[ii]._text = _message[ii];
					_msgRT[ii]._bgColor = _textShadowColor;

					if (_msgData != null) { // else 기본값 사용...
						_msgRT[ii]._fontType   = _msgData._fontType;
						// Type-1 text is 1.25 times the language font size, so 20 becomes 25.
						_msgRT[ii]._fontSize   = _type == 1 ? (int)(_popupFontScale * _msgData._fontSize) : _msgData._fontSize;
						_msgRT[ii]._fontStyle  = _msgData._fontStyle;
						_msgRT[ii]._fontShadow = _msgData._fontShadow;
						_color = _msgData._color;
					}

					makeTextEffect.Make(gameObject, _msgRT[ii]);
				}
			}
		}		

		// An open inventory or mission window removes the popup at once.
		if (UIManagerGame._this._winGameInven != null || UIManagerGame._this._winMission != null) {
			SetDestroy();
			return;
		}

		_advTime += gu._uiDeltaTime2;
		// For types other than 2, auto stepping lasts only the first second; after that, steps
		// advance only through NextOrClose.
		if (_type != 2 && _autoStep && _advTime > 1f) {
			_autoStep = false;
		}

		if (_type == 1 && _durTime > 0) {
			// A type-1 popup closes as soon as either character is missing or marked destroyed.
			if (_tObj == null || _obj == null || _tObj._destroyTime == float.MinValue || _obj._destroyTime == float.MinValue) {
				_durTime = -1;
			}
		}

		// Keeps the display time from ending before the current paragraph's step time.
		if (_type > 0 && _autoStep && _durTime > 0 && _stepDurTime > _durTime) {
			_durTime = _stepDurTime;
		}
		
		// Phases run in order: appear, then display, then disappear. When display ends, close
		// animation 1 plays.
		if (_appTime > 0) {
			_appTime -= gu._uiDeltaTime2 * _speed;
			if (_appTime < 0) {
				_appTime = 0;
				// 상영
				_bg.Stop();
			}		
		} else  if (_durTime > 0 || _durTime == -1) {
			_durTime -= gu._uiDeltaTime2 * _speed;
			if (_durTime < 0) {
				_durTime = 0;
				_bg.Play(1); // Close
			}
		} else if (_disTime > 0) {
			_disTime -= gu._uiDeltaTime2 * _speed;
			if (_nextCreate == 1 && _disTime < (_appDuration - 0.05f)) {
				UIManagerGame._this.CreateWin_DialogMessage(_nextObj, _nextTObj, _nextIdx, _autoStep, _setEvtFlag, true);
				_nextCreate = 0;
			} 
			if (_nextCreate == 2 && _disTime < (_appDuration - 0.175f)) {
				UIManagerGame._this.CreateWin_DialogMessage(_nextObj, _nextIdx, _nextMsgID, _setEvtFlag, true, UILayer.keepLayer);
				_nextCreate = 0;
			}
			if (_disTime < 0) {
				_disTime = 0;
				_bg.Stop();
				SetDestroy();
				return;
			}
		}

		if (_tObj != null && _obj != null) {
			// For the first 3 seconds, talk-type dialogs make both characters face each other.
			if (_lookAtTime > 0) {
				_lookAtTime -= gu._uiDeltaTime2;
				if (_lookAtTime < 0) {
					_lookAtTime = 0;
				}
				if (_talkMsg._event == charMessageType.talk || 
					_talkMsg._event == charMessageType.appearAfterTalkType2 ||
					_talkMsg._event == charMessageType.appearAfterTalkType3) {
					_obj._targetObj = _tObj;
					_tObj._targetObj = _obj;
				}
			}

			// World y of a point offset from the target's centre by 0.3 of its height span. The
			// bubble sits midway between this point and the speaker's centre.
			float	posZ = -(_tObj._sCY - (_tObj._sY - _tObj._sCY) * 0.3f);
			_pos.x = (_tObj._sCX + _obj._sCX) * 0.5f;
			_pos.y = (posZ - _obj._sCY) * 0.5f;
			_pos.z = 0.01f * gu.GetLayer(_layer) + 0.1f;
			transform.position = _pos;
			
			Transform pin  = _bg.GetBoneTransform(_pinString);
			pin.position = new Vector3(_tObj._sCX, posZ, 0f);
			// Vector3.Angle is unsigned, so the sign comes from dx. A target straight to the right
			// gives 90°.
			gu._tmpV3.x = _tObj._sCX - _obj._sCX; gu._tmpV3.y = _tObj._sCY - _obj._sCY; gu._tmpV3.z = 0;
			float	cang = Vector3.Angle(gu._v3up, gu._tmpV3);
			if ((gu._tmpV3.x) < 0) {
				cang = -cang;
			}
            gu._tmpV3 = gu._v3zero;
            gu._tmpV3.z = cang;
            pin.eulerAngles = gu._tmpV3;

			if (_talkMsg._event != charMessageType.deathType2 &&
				_talkMsg._event != charMessageType.appearAfterTalkType2 &&
				_talkMsg._event != charMessageType.appearAfterTalkType3) {
            	gu._tmpV3 = _obj.transform.position - _tObj.transform.position;
				// Closes once the characters are more than 3 units apart (squared distance above
				// 9).
				if (gu._tmpV3.sqrMagnitude > 3*3) {
					Close();
				}
			}
		}
		// Step time is 2.5 s plus 0.15 s per character, so 20 characters give 5.5 s.
		if (_stepDurTime == 0 && _message.Length > 0) {
			_stepDurTime = _autoDurTime + 0.15f * _message[_step].Length;
			if (_autoStep && _stepDurTime > _durTime) {
				_durTime = _stepDurTime;
			}
		}
		if (_autoStep) {
			_stepDurTime -= gu._uiDeltaTime2 * _speed;
			if (_stepDurTime < 0) {
				// The last paragraph is never passed; it stays until the display timer runs out.
				if (_step < _message.Length-1) {
					_bg.Play(2); // Close
					_step ++;
					_stepDurTime = _autoDurTime + 0.15f * _message[_step].Length;
					if (_stepDurTime > _durTime) {
						_durTime = _stepDurTime;
					}
					UIManagerGame._this.AudioPlay(_sndIdx);
				}
			}
		}
	}
	
	/// <summary>
	/// Draws only on repaint events, after the bubble's own bones.
	/// </summary>
	public void GUIDraw() {
		if (Event.current.type != EventType.repaint &&
			Event.current.type != EventType.layout) {
			return;
		}
		bool	isPaint = false;
		if (Event.current.type == EventType.repaint) {
			isPaint = true;
		}
		if (!isPaint) {
			return;
		}
		// _bg lives on this same GameObject, so hiding it stops Unity's Update calls, and GUIDraw
		// keeps the timers running itself.
		if (uim._this.GetCamera().IsOn() == false) {
			if (_activeBG) {
				_activeBG = false;
				_bg.gameObject.SetActive(false);
			}
			Update();
			return;
		} else {
			if (!_activeBG) {
				_activeBG = true;
				_bg.gameObject.SetActive(true);
			}
		}

		// Text alpha follows the animated bone colour, so nothing is drawn while the bubble is
		// fully faded.
		_color.a = _bg.mLastFinalColor[_boneColorIdx].a;
		if (_color.a < (1 / 255f)) {
			return;
		}
		if ((isPaint && gameObject.layer == (int)ObjLayer.UI)) {
			uim._this.GUICamera_DrawOnGUI(isPaint, false);
		}
		// The text follows the animated bone, with y flipped into GUI space.
		_pos.x = _bgBone.position.x + _fx ;
		_pos.y = - _bgBone.position.y + _fy ;
		_pos.z = 0;
		GUI.matrix = Matrix4x4.TRS(_pos, _bgBone.localRotation, _bgBone.localScale);

		if (_wasCreated && _msgRT != null && _msgRT[_step]._rt != null) {
			gu.DrawTextureC(_msgRT[_step]._rt, _msgX, _msgY, (float)1,
							_color, true, false, false);
		}

		// Resets the GUI matrix so later GUI drawing is not transformed.
		GUI.matrix = Matrix4x4.identity;
	}
}
