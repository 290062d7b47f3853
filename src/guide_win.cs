/*
 * Runs one step of a tutorial guide. Start reads a guideElement, sets lock and unlock states on
 * buttons, finds the target button and scales offsets to the UI. With no target and no "imm"
 * marker, Start advances the parent introGuide and closes at once. Each LateUpdate, after an
 * initial wait, advances timers, opens guide_message windows when they fall due, gives one window
 * exclusive input, and watches the focus button's state to decide completion. DrawItem, the
 * registered draw callback, paints two pulsing copies of the effect texture at the centre and size
 * that LateUpdate computes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------
public class guide_win : WinBaseGUI
{
	public	BtnBase					_prefabMessage;
	public	effectIconBG			_effectBG;

	[NonSerialized]
	public guideElement				_element;
	[NonSerialized]
	public introGuide				_parent;
	/// <summary>
	/// Current message index: a message is shown only when its _idx equals this value, and Next
	/// increments it.
	/// </summary>
	int								_curIdx;
	/// <summary>
	/// Seconds since the current index began. Next resets it, and it is compared with each
	/// message's _time.
	/// </summary>
	float							_advTime;
	/// <summary>
	/// Advances only once _showFocus is true, and is compared with _element._timeFocus to start the
	/// button effect.
	/// </summary>
	float							_effAdvTime;
	/// <summary>
	/// Pulse phases in [0,1]. Start places the second half a cycle after the first (e.g. 0.3 and
	/// 0.8) so the two rings alternate.
	/// </summary>
	float							_bgAdvTime1;
	float							_bgAdvTime2;
	[NonSerialized]
	public bool						_complete;
	[NonSerialized]
	public BtnBase					_focusBtn;
	[NonSerialized]
	public BtnBase					_focusBaseBtn;
	[NonSerialized]
	public float					_focusWaitTime;
	[NonSerialized]
	public float					_focusScale;
	[NonSerialized]
	public bool						_focusPressRelease;
	[NonSerialized]
	public float					_ax;
	[NonSerialized]
	public float					_ay;
	List<guide_message>				_msgWin =  new List<guide_message>();
	/// <summary>
	/// Gates _effAdvTime. It is set in Start when there are no messages, or when a message flagged
	/// _showFocus appears.
	/// </summary>
	bool							_showFocus;
	bool							_focusAni;
	/// <summary>
	/// Latched once the focus delay passes. From then on the rings are drawn and press checks run.
	/// </summary>
	bool							_btnEffect;

	/// <summary>
	/// Ring centre and size, written in LateUpdate and read in DrawItem.
	/// </summary>
	float							_px;
	float							_py;
	float							_ps;

	//--------------------------------------------------------------
	public void		Next()
	{
		_curIdx++;
		// Restarts timing so messages for the new index count their _time from zero.
		_advTime = 0;

		// For counter-checking steps, clears attack flags 12 and 13 so an earlier press cannot
		// count as completion.
		if(_element._checkCounter == 1)
		{
			SceneGame._game._selectChar._attBtnIMM[12] = false;
			SceneGame._game._selectChar._attBtnIMM[13] = false;
		}
	}

	//--------------------------------------------------------------
	void		CreateWin_GuideMessage(guideMessage m)
	{
		// The cast requires the prefab to be a guide_message. Each window is kept in _msgWin so
		// the newest can take exclusive input and CloseWin can close them all.
		guide_message info = (guide_message)Instantiate(_prefabMessage);
		info._message = m;
		_Transp = m._transp;
		_msgWin.Add(info);
	}

	//--------------------------------------------------------------
	void	Start()
	{
		if(scene_lobby._this == null)	_Layer = UILayer.Layer08; // NGUI 상에서 데이터 반환 완료후 튜토리얼 갱신이 되지 않음

		_effectBG.LoadImage(_isBundleLoad, _defBundle);
		Init_WinBaseGUI(true, false);
		SetDrawStFunc(DrawItem);
		_FadeWait = _focusWaitTime;
		// Random start in [0,0.5), with the second phase half a cycle behind.
		_bgAdvTime1 = UnityEngine.Random.value * 0.5f;
		_bgAdvTime2 = _bgAdvTime1 + 0.5f;

		if(SetCurUIScale())
		{
			_ax = GetUIScale(_ax);
			_ay = GetUIScale(_ay);
		}

		// Without an element, the window is driven only by _focusBtn, _focusScale and
		// _focusPressRelease as set by the caller.
		if(_element == null) return;

		gu._singleTouchMode = true;
		// Direct references and names resolved by FindButton are both applied. Null or unfound
		// buttons are skipped. Lock runs after unlock here, so a button in both lists ends up
		// disabled.
		foreach(BtnBase btn in _element._unlockBtnName)
		{
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_N);
			}
		}
		foreach(BtnBase btn in _element._lockBtnName)
		{
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_E);
			}
		}
		foreach(string btn_name in _element._unlockBtnName2)
		{
			BtnBase btn = BtnBase.FindButton(btn_name);
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_N);
			}
		}
		foreach(string btn_name in _element._lockBtnName2)
		{
			BtnBase btn = BtnBase.FindButton(btn_name);
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_E);
			}
		}

		// Target lookup order: the direct reference, then _btnName1, then _btnName2. "imm" is
		// treated as a marker, not as a button name.
		if(_element._btnName == null && _element._btnName1 != null && _element._btnName1 != "imm")
		{
			_element._btnName = BtnBase.FindButton(_element._btnName1);
		}
		if(_element._btnName == null && _element._btnName2 != null && _element._btnName2 != "imm")
		{
			_element._btnName = BtnBase.FindButton(_element._btnName2);
		}

		// 튜토리얼 상황 전송
		if(_element._sendTutorialStep != 0) netPeer._this.SendTutorialStep((byte)_element._sendTutorialStep, 255);

		if(_element._focusBase == null && _element._focusBase2 != null)
		{
			_element._focusBase = BtnBase.FindButton(_element._focusBase2);
		}

		if(SetCurUIScale())
		{
			_element._focusX = GetUIScale(_element._focusX);
			_element._focusY = GetUIScale(_element._focusY);
		}

		if(_element._focusAni.Length > 0)
		{
			_focusAni = true;
			foreach(guideFocusAni info in _element._focusAni)
			{
				info._focusX1 = GetUIScale(info._focusX1);
				info._focusY1 = GetUIScale(info._focusY1);
				info._focusX2 = GetUIScale(info._focusX2);
				info._focusY2 = GetUIScale(info._focusY2);
			}
		}

		if(_parent != null)	_parent._enableDash = _element._enableDash;

		if(SceneGame._game != null)
		{
			SceneGame._game._selectChar._attBtnIMM[12] = false;
			SceneGame._game._selectChar._attBtnIMM[13] = false;
		}

		// The step continues only with a target button or the "imm" marker. Under "imm" _focusBtn
		// is null, so _timeFocus becomes MaxValue and the effect never starts.
		if(_element._btnName != null || (_element._btnName2 != null && _element._btnName2 == "imm"))
		{
			if(_element._btnName != null && _element._checkCounter >= 0)
			{
				_element._btnName.SetCoStat(BtnStat.BtnStat_N);
			}

			_focusBtn = _element._btnName;
			if(_focusBtn == null)	_element._timeFocus = float.MaxValue;
			_focusBaseBtn = _element._focusBase;

			// Zero values are replaced by defaults: scale 1.5, message duration MaxValue, image
			// scale 1.
			if(_element._scale == 0) _element._scale = 1.5f;
			if(_element._message.Length == 0) _showFocus = true;
			foreach(guideMessage info in _element._message)
			{
				info._show = false;
				if(info._duration == 0) info._duration = float.MaxValue;
				if(info._imageScale == 0) info._imageScale = 1;
			}
			if(_element._setEvtFlag != eventFlag.none && SceneControl._control != null) SceneControl._control.SetEventFlag(ref _element._setEvtFlag, true);
		}
		else
		{
			// No target: set the event flag, advance the parent guide, and close at once.
			if(_parent)
			{
				if(_element._setEvtFlag != eventFlag.none && SceneControl._control != null) SceneControl._control.SetEventFlag(ref _element._setEvtFlag, true);
				_parent.Next();
			}
			CloseWinImm();

			return;
		}
		if(_element._pause)
		{
			gu.SetTimeScale(0, _element._checkCounter != 0 ? 15 : 8);
		}
	}

	//-----------------------------------------------
	public override void CloseWin()
	{
		// Exclusive input is released first so other buttons respond again.
		BtnBase._exclusiveButton = null;
		_CloseWin();
		if(_element == null)	return;

		// Unlock runs after lock here, the opposite of Start, so a button in both lists ends up
		// enabled.
		foreach(BtnBase btn in _element._lockBtnName)
		{
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_E);
			}
		}
		foreach(BtnBase btn in _element._unlockBtnName)
		{
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_N);
			}
		}
		foreach(string btn_name in _element._lockBtnName2)
		{
			BtnBase btn = BtnBase.FindButton(btn_name);
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_E);
			}
		}
		foreach(string btn_name in _element._unlockBtnName2)
		{
			BtnBase btn = BtnBase.FindButton(btn_name);
			if(btn != null)
			{
				btn.SetCoStat(BtnStat.BtnStat_N);
			}
		}

		foreach(guide_message msgWin in _msgWin)	msgWin.CloseWin();

		// Marks the element as waiting to complete only when the step finished. A close without
		// completion leaves it unset.
		if(_complete)
		{
			_element._waitComplete = true;
		}

		if(_element._pause)
		{
			gu.SetTimeScale(1, _element._checkCounter != 0 ? float.MaxValue : 8);
		}
	}

	//-----------------------------------------------
	public void		EndCloseWin()
	{
		// Requires _parent to be non-null; the parent guide is ended before this window closes.
		_parent.End();
		CloseWin();
	}

	//-----------------------------------------------
	void	LateUpdate()
	{
		if(_focusWaitTime > 0)
		{
			_focusWaitTime -= gu._uiDeltaTime;
			// Clamped to zero so DrawItem's greater-than-zero check stops blocking in the same
			// frame.
			if(_focusWaitTime < 0) _focusWaitTime = 0;
			return;
		}

		_advTime += gu._uiDeltaTime;
		_bgAdvTime1 += gu._uiDeltaTime * _effectBG._speed;
		// Wraps each phase back into range, e.g. 0.98 + 0.05 = 1.03 becomes 0.03.
		if(_bgAdvTime1 > 1) _bgAdvTime1--;
		_bgAdvTime2 += gu._uiDeltaTime * _effectBG._speed;
		if(_bgAdvTime2 > 1) _bgAdvTime2--;

		if(_element == null && _focusBtn != null)
		{
			if(_focusBaseBtn != null)
			{
				_focusBtn._CurPS = _focusBaseBtn._CurPS;
			}
			// Centre of the button rect plus the offset. Size is _focusScale × button width ÷
			// texture width, e.g. 1.5 × 120 ÷ 60 = 3.
			_px = _focusBtn._CurPS.x + _focusBtn._CurPS.width * 0.5f + _ax;
			_py = _focusBtn._CurPS.y + _focusBtn._CurPS.height * 0.5f + _ay;
			_ps = _focusScale * (_focusBtn._CurPS.width / _effectBG._tex1.width);

			// Closes on release, and also on press when _focusPressRelease is set.
			if(	(_focusPressRelease != false && _focusBtn._BtnStat == BtnStat.BtnStat_P1) ||
				(_focusBtn._BtnStat == BtnStat.BtnStat_R1) ) CloseWin();

			gu._singleTouchMode = false;
			// With a base button, control falls through and single-touch is switched back on
			// below.
			if(_focusBaseBtn == null) return;
		}
		gu._singleTouchMode = true;

		if(_element != null)
		{
			foreach(guideMessage message in _element._message)
			{
				if(message._duration == 0) continue;
				if(_curIdx != message._idx) continue;
				// Each message opens once, when its index is current and the elapsed time passes
				// its _time.
				if(!message._show && _advTime > message._time)
				{
					message._show = true;
					if(message._showFocus)	_element._showFocus = _showFocus = true;
					CreateWin_GuideMessage(message);
				}
			}

			if(_showFocus) _effAdvTime += gu._uiDeltaTime;

			if(!_btnEffect && _focusBtn != null && _effAdvTime > _element._timeFocus)
			{
				// Only steps with _checkZoom of 0 claim exclusive input.
				if(_element._checkZoom == 0)
				{
					if(_focusBaseBtn != null)
					{
						// Only the most recent message window takes input. When no message window
						// has been created yet, the focus button takes input instead.
						if(_msgWin.Count > 0)	BtnBase._exclusiveButton = _msgWin[_msgWin.Count-1];
						else					BtnBase._exclusiveButton = _focusBtn;
					}
					else
					{
						BtnBase._exclusiveButton = _focusBtn;
					}
				}
				_btnEffect = true;
			}

			if(_btnEffect && _focusBtn != null)
			{
				// Press time counts only after the effect starts, and the press check below needs
				// more than 0.5 s of it.
				_element._pressAdvTime += gu._uiDeltaTime;

				if(_focusBaseBtn != null){
					_focusBtn._CurPS = _focusBaseBtn._CurPS;
				}
				_px = _focusBtn._CurPS.x + _focusBtn._CurPS.width * 0.5f + _ax;
				_py = _focusBtn._CurPS.y + _focusBtn._CurPS.height * 0.5f + _ay;
				_ps = _element._scale * (_focusBtn._CurPS.width / _effectBG._tex1.width);

				// Counter step: attack flag 12 or 13 completes it, and a negative _checkWaitTime
				// closes without completion.
				if(_element._checkCounter == 1)
				{
					if(SceneGame._game != null && SceneGame._game._selectChar != null && SceneGame._game._selectChar._moveRigid != null)
					{
						if(	SceneGame._game._selectChar._attBtnIMM[12] == true ||
							SceneGame._game._selectChar._attBtnIMM[13] == true)
						{
							_complete = true;
							SceneGame._game._selectChar._attBtnIMM[12] = false;
							SceneGame._game._selectChar._attBtnIMM[13] = false;
						}
						else if(_element._checkWaitTime < 0)
						{
							CloseWin();
						}
					}
				}
				else if(	_element._setComplete == false &&
							_element._presseRelease == true &&
							_element._pressAdvTime > 0.5f &&
							(_focusBtn._BtnStat == BtnStat.BtnStat_P1 || _focusBtn._BtnStat == BtnStat.BtnStat_P2) ||
							(_focusBtn._BtnStat == BtnStat.BtnStat_R1 || _focusBtn._BtnStat == BtnStat.BtnStat_R2))
				{
					// Dash closes at once. Zoom -1 moves to 1 and stays open. Zoom 0 completes.
					if(_element._checkDash == true)
					{
						_element._setComplete = true;
						_element._checkWaitTime = 15;
						CloseWin();
					}
					else if(_element._checkZoom == -1)
					{
						_element._setComplete = true;
						_element._checkZoom = 1;
						_element._checkWaitTime = 15;
					}
					else if(_element._checkZoom == 0)
					{
						_element._setComplete = true;
						_complete = true;
					}
				}
			}
			else if(_curIdx >= _element._message.Length)
			{
				_complete = true;
			}
		}

		if(_complete)
		{
			// The _IsStClose check keeps CloseWin from being called again on later frames.
			if(_IsStClose == false) CloseWin();
		}
	}

	//-----------------------------------------------
	void	OnGUI()
	{
		if(GetRoot() == BtnBase._FocusButton) GUI.SetNextControlName(name);

		bool Draw = true;
		if(	_Show == false ||
			_ParentHide == true ||
			_CurColor.a <= 0) Draw = false;

		if(Draw == true)
		{
			bool DrawEvent = false;
			if(Event.current.type == EventType.repaint) DrawEvent = true;
			// Input events go to the input callback and are not drawn. Only repaint and layout
			// reach drawing.
			if(Event.current.type != EventType.repaint && Event.current.type != EventType.layout)
			{
				if(_InputFunc != null) _InputFunc(DrawEvent);
				Draw = false;
			}

			//--------------------------------
			if(Draw)
			{
				GUI.depth = gu.GetLayer(_Layer, UILayer.Layer01);
				Draw_WinBase(DrawEvent);
			}
		}
		if(GetRoot() == BtnBase._FocusButton) GUI.FocusControl(name);
	}

	//-----------------------------------------------
	public	void		DrawItem(bool Draw)
	{
		if(Draw == false) return;
		if(_focusWaitTime > 0) return;

		if(_btnEffect == true || _element == null)
		{
			// Two rings. The smaller is drawn first with the alpha from its own phase, then the
			// larger, e.g. FS1 1.2 and FS2 2.0 draw 1.2 with A1 and then 2.0 with A2.
			float FS1	= _ps * _effectBG._scale.Evaluate(_bgAdvTime1);
			float FS2	= _ps * _effectBG._scale.Evaluate(_bgAdvTime2);
			float A1	= _effectBG._alpha.Evaluate(_bgAdvTime1);
			float A2	= _effectBG._alpha.Evaluate(_bgAdvTime2);

			Color CurCol = _CurColor;
			float FA = CurCol.a;
			// The rings fade as _HideAdv rises and are fully transparent at 0.5.
			if(game_control._this != null) FA *= 1 - (game_control._this._HideAdv * 2);

			if(_focusBaseBtn != null)
			{
				// With a base button the rings use the monotone material, which is reset to null
				// after drawing.
				gu._setMtrlUI = gu._mtrlUI_Monotone;
				gu._setMtrlUI.SetFloat("_Monotone", 1);
				gu._setMtrlUI.SetFloat("_Luminosity", 1);
				FA *= _tabletUIScale;
			}

			if(_focusAni == true && _element != null)
			{
				foreach(guideFocusAni info in _element._focusAni)
				{
					if(info._enable == false) continue;

					info._advTime += gu._uiDeltaTime * info._focusAniSpeed;
					// Each animation plays over time 0..1, then idles for _loopInterval before
					// restarting.
					if(info._advTime > 1 + info._loopInterval) info._advTime = 0;
					if(info._advTime <= 1)
					{
						float T = info._curveTime.Evaluate(info._advTime);
						float A = info._curveAlpha.Evaluate(T);
						float S = info._curveAlpha.Evaluate(T);
						float FX = Mathf.Lerp(info._focusX1, info._focusX2, T);
						float FY = Mathf.Lerp(info._focusY1, info._focusY2, T);
						// Relative offsets are added to the ring centre; absolute ones are used as
						// they are.
						if(info._absXY == false)
						{
							FX += _px;
							FY += _py;
						}

						CurCol.a = FA * (FS1 < FS2 ? A1 : A2) * A;
						gu.DrawTextureC(_effectBG._tex1,
										FX, FY,
										(FS1 < FS2 ? FS1 : FS2) * S,
										CurCol, true,
										_UsingViewport);
						CurCol.a = FA * (FS1 < FS2 ? A2 : A1) * A;
						gu.DrawTextureC(_effectBG._tex1,
										FX, FY,
										(FS1 < FS2 ? FS2 : FS1) * S,
										CurCol, true,
										_UsingViewport);
					}
				}
			}
			else
			{
				float FX = _px;
				if(_element != null) FX += _element._focusX;
				float FY = _py;
				if(_element != null) FY += _element._focusY;

				CurCol.a = FA * (FS1 < FS2 ? A1 : A2);
				gu.DrawTextureC(_effectBG._tex1,
								FX, FY,
								FS1 < FS2 ? FS1 : FS2,
								CurCol, true,
								_UsingViewport);
				CurCol.a = FA * (FS1 < FS2 ? A2 : A1);
				gu.DrawTextureC(_effectBG._tex1,
								FX, FY,
								FS1 < FS2 ? FS2 : FS1,
								CurCol, true,
								_UsingViewport);

			}

			if(_focusBaseBtn != null)
			{
				gu._setMtrlUI = null;
			}
		}
		if(_element != null)
		{
			if(_element._checkZoom != 0)
			{
				// Zoom steps turn single-touch off after drawing. LateUpdate sets it again each
				// frame.
				gu._singleTouchMode = false;
			}
		}
	}
}
