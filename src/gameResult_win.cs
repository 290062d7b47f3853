/*
 * Shows the end-of-zone result screen and counts the play time, gold, experience and honor figures
 * held on netPeer up from zero. Awake loads textures and calls Init, which scales the layout,
 * registers DrawWinItem as the draw callback and spawns three popup effects. Each Update advances
 * four staggered timers and rebuilds a text effect whenever its eased value changes. Once the
 * experience stage is far enough along, Update opens a score_win rank window. Turning the camera
 * off hides and resets everything, and turning it back on forces a full rebuild through
 * uim._resetDependentDevice.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;


public class gameResult_win : WinBaseGUI {

	/// <summary>
	/// Shrink factor that Init applies to the item font size and text offsets; Update also uses it
	/// as the speed of the third timer.
	/// </summary>
	public const float _itemScale = 0.45f;

	public WinBase _prefabZoneSelect;
	/// <summary>
	/// CreateZoneSelectWin replaces this only when it is null or closing; SetShow forwards
	/// visibility to it and to its background.
	/// </summary>
	[NonSerialized] public zoneSelectGame_win _zoneSelWin;

	public score_win _prefabRank;
	score_win _rankWin;

	public Texture _iconBG1;
	public Texture _iconBG2;
	public bundleEleName _iconBG1Name;	public bundleEleName _iconBG2Name;

	public int _itemFontSize = 22;
    public float _itemTextY = 50;
    public float _itemTextX;
    public float _itemBGOuter = 4;
    public texResolution _addTex;
	public float _addX;
	public float _addY;

	public float _msgX1;	public float _msgY1;
	public float _msgX2;	public float _msgY2;
	public float _msgX3;	public float _msgY3;
	public float _msgX4;	public float _msgY4;
	public float _msgX5;	public float _msgY5;

	public float _bgT_Y;
	public float _bgB_Y;

	public float _effectX;
	public float _effectY;

	public popupMessage _prefabBGtEff;
	public popupMessage _prefabBGbEff;
	public popupMessage _prefabEffect;
	
	/// <summary>
	/// Created in Init only when the matching prefab is set; Update toggles them with the camera,
	/// and CloseWin destroys them.
	/// </summary>
	popupMessage _bgT_SM;
	popupMessage _bgB_SM;
	popupMessage _effectSM;

	/// <summary>
	/// Looked up in Awake from netPeer's current zone ID; its zone type picks the DS layout and the
	/// rank score passed to score_win.
	/// </summary>
	[NonSerialized] public protoZone _protoZone;

    /// <summary>
    /// Staged progress values, each feeding one counter through a double LerpSin: the first starts
    /// at once, the second after the first passes 0.5, the third after the second passes 0.7, and
    /// the fourth after the third passes 0.7; the first three are capped at 1.
    /// </summary>
    private float _advTime1;
    private float _advTime2;
    [NonSerialized] public float _advTime3;
    private float _advTime4;
    /// <summary>
    /// Counts creation passes; in _typeTextRT2 mode its low bit limits time and honor updates to
    /// every other pass.
    /// </summary>
    private int _inc;
    /// <summary>
    /// 0 until the experience timer passes 0.7, then -1 to request the rank window, then 1 once it
    /// is opened.
    /// </summary>
    private int _showScore;
    private bool _reShow;
    /// <summary>
    /// _wasCreated stops all rebuilding once a pass changes nothing after the rank window is open;
    /// _wasCreated1 keeps the zone name from being rebuilt except on a device reset.
    /// </summary>
    private bool _wasCreated;
    private bool _wasCreated1;
	
	public TextEffectEleRT _msgZoneName;
	public TextEffectEleRT _msgClearTime;
	public TextEffectEleRT _msgGetGold;
	public TextEffectEleRT _msgGetExp;
	public TextEffectEleRT _msgGainHonor;
	/// <summary>
	/// -1 forces one build even when the netPeer figure is zero, so a zero total is shown once as
	/// "0" and then left alone.
	/// </summary>
	private int _curTime = -1;
	private int _curGold = -1;
	private int _curExp = -1;
	private int _curHonor = -1;

	/////////////////////////////////////////////////////////
	// Functions

	public void Destroy()
	{
		// Close, OnDestroy and Update can all reach here, and this flag keeps the text effects
		// from being torn down twice.
		if (!_wasCreated)
			return;
		_wasCreated = false;

		_msgZoneName.Destroy();
		_msgClearTime.Destroy();
		_msgGetGold.Destroy();
		_msgGetExp.Destroy();
		_msgGainHonor.Destroy();
	}

	override public bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}

	void OnDestroy()
	{
		Destroy();
	}

	public void CreateZoneSelectWin()
	{
		if (_zoneSelWin == null || _zoneSelWin._IsStClose)
		{
			_zoneSelWin = (zoneSelectGame_win)Instantiate(_prefabZoneSelect);
		}
	}

	/// <summary>
	/// Hiding also returns the inventory and mission buttons to their normal state; visibility is
	/// passed on to the background, the chat button and the zone select window.
	/// </summary>
	public void SetShow(bool show)
	{
		_Show = show;
		if (!_Show)
		{
			GetComponentInChildren<gameResult_btn_inven>().SetDrawBtnStat(BtnStat.BtnStat_N);
			GetComponentInChildren<gameResult_btn_mission>().SetDrawBtnStat(BtnStat.BtnStat_N);
		}
		if (_BG != null)
		{
			_BG._Show = show;
		}
		
		if (game_control._this != null && game_control._this._chatBtn != null)
		{
			game_control._this._chatBtn.SetShow(show);
		}
		
		if (_zoneSelWin != null)
		{
			_zoneSelWin._Show = show;
			if (_zoneSelWin._BG != null)
			{
				_zoneSelWin._BG._Show = show;
			}
		}
	}
	
	void UnnecessaryWinClose()
	{
		// Runs when the black fade-out window created in Init finishes.
		UIManagerGame._this.UnnecessaryWinClose(); uim._this.ControlBtnHideVolumeDown(false);
	}
	
	void Awake()
	{
		_protoZone = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);

		if (_isBundleLoad || _iconBG1 == null)
		{ if (_iconBG1Name != null && _iconBG1Name.IsValid()) { _iconBG1 = (Texture)wwwManager.Load(_iconBG1Name.GetBundle(_defBundle), _iconBG1Name._name, wwwLoadType.Texture); } }
		
		if (_isBundleLoad || _iconBG2 == null)
		{ if (_iconBG2Name != null && _iconBG2Name.IsValid()) { _iconBG2 = (Texture)wwwManager.Load(_iconBG2Name.GetBundle(_defBundle), _iconBG2Name._name, wwwLoadType.Texture); } }

		_addTex = TextureResolutionManager.GetTexRes(texResType.icon_add);

		Init();
	}

	void Init()
	{
		// Positions are scaled only when SetCurUIScale returns true; message Y values 1–4 and the
		// effect Y are first multiplied by screenRatio/0.6, so at a ratio of 0.75 they grow by
		// 1.25, while _msgY5 and the background offsets are not adjusted.
		if (SetCurUIScale())
		{
			float adj = UIElement._screenRatio / 0.6f;
			_msgX1 = GetUIScale(_msgX1);		_msgY1 = GetUIScale(_msgY1 * adj);
			_msgX2 = GetUIScale(_msgX2);		_msgY2 = GetUIScale(_msgY2 * adj);
			_msgX3 = GetUIScale(_msgX3);		_msgY3 = GetUIScale(_msgY3 * adj);
			_msgX4 = GetUIScale(_msgX4);		_msgY4 = GetUIScale(_msgY4 * adj);
			_msgX5 = GetUIScale(_msgX5);		_msgY5 = GetUIScale(_msgY5);
			_bgT_Y = GetUIScale(_bgT_Y);
			_bgB_Y = GetUIScale(_bgB_Y);
			_effectX = GetUIScale(_effectX);	_effectY = GetUIScale(_effectY * adj);
			_addX = GetUIScale(_addX);			_addY = GetUIScale(_addY);
		}
		// Item values are scaled on every Init call and truncated to whole numbers; for example,
		// font size 22 becomes GetUIScale(9.9).
		_itemFontSize = (int)GetUIScale(_itemScale * _itemFontSize);
		_itemTextX = (int)GetUIScale(_itemScale * _itemTextX);
		_itemTextY = (int)GetUIScale(_itemScale * _itemTextY);
		_itemBGOuter = (int)GetUIScale(_itemScale * _itemBGOuter);

		Init_WinBaseGUI();
		
		SetWinDrawFunc(DrawWinItem);
		
		// Either a fade-out window closes the unneeded windows before the volume button is hidden,
		// or the button is hidden right away.
		if (UIManagerGame._this.IsUnnecessaryWin())
		{
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, null, UnnecessaryWinClose);
		}
		else
		{
			uim._this.ControlBtnHideVolumeDown(false);
		}

		if (_prefabBGtEff != null)
		{
			_bgT_SM = (popupMessage)Instantiate(_prefabBGtEff);
			_bgT_SM.Init(UIElement._screenCX, _bgT_Y, null);
		}

		if (_prefabBGbEff != null)
		{
			_bgB_SM = (popupMessage)Instantiate(_prefabBGbEff);
			// The bottom effect's offset is measured up from the bottom edge of the screen.
			_bgB_SM.Init(UIElement._screenCX, UIElement._screenH - _bgB_Y, null);
		}

		if (_prefabEffect != null)
		{
			_effectSM = (popupMessage)Instantiate(_prefabEffect);
			_effectSM.Init(_effectX, _effectY, null);
		}

		bgMusic._this.AudPlay(2);
	}
	
	void Update()
	{
		// Nothing runs until a UI camera exists.
		if (uim._this.GetCamera() == null)
			return;

		// _Show is forced on every frame so that the camera check below alone decides visibility.
		if (!_Show)
			_Show = true;

		if (!uim._this.GetCamera().IsOn())
		{
			if (_Show)
			{
				_inc = 0;
				_reShow = false;

				_bgT_SM.gameObject.SetActive(false);
				_bgB_SM.gameObject.SetActive(false);
				_effectSM.gameObject.SetActive(false);
			}

			_Show = false;
		}
		else
		{
			// On the first frame with the camera on, and after each off period, this raises the
			// device reset flag and returns every counter to -1 so all text is rebuilt.
			if (!_reShow)
			{
				_reShow = true;
				uim._resetDependentDevice = true;

				_bgT_SM.gameObject.SetActive(true);
				_bgB_SM.gameObject.SetActive(true);
				_effectSM.gameObject.SetActive(true);

				_inc = 0;
				_curTime = -1;
				_curGold = -1;
				_curExp = -1;
				_curHonor = -1;
			}
		}

		// The timers pause while deferred draws are pending.
		if (_deferredDrawCount > 0)
			return;

		// The UI delta is doubled, so per unit of _uiDeltaTime the first timer gains 0.5 (reaching
		// 1 after two units), the second 1.3, the third 0.9 and the fourth 0.2, which makes honor
		// the slowest.
		float delta = gu._uiDeltaTime * 2;

		_advTime1 += delta * 0.25f;
		if (_advTime1 > 0.5f)
			_advTime2 += delta * 0.65f;
		if (_advTime2 > 0.7f)
			_advTime3 += delta * _itemScale;
		if (_advTime3 > 0.7f && _showScore == 0)
			_showScore = -1;
		if (_advTime3 > 0.7f)
			_advTime4 += delta * 0.10f;
		
		if (_advTime1 > 1)
			_advTime1 = 1;
		if (_advTime2 > 1)
			_advTime2 = 1;
		if (_advTime3 > 1)
			_advTime3 = 1;
		
		// Being hidden after creation, or a device reset, clears both flags so the block below
		// rebuilds all text.
		if ((!_Show && _wasCreated) || uim._resetDependentDevice)
		{
			Destroy();
			_wasCreated = false;
			_wasCreated1 = false;
		}
		if (_Show && !_wasCreated)
		{
			// apply records whether anything changed on this pass; the window counts as created
			// only after a pass with no change.
			bool apply = false;

			if (!_wasCreated1 || uim._resetDependentDevice)
			{
				apply = true;
				_wasCreated1 = true;
				
				if (_protoZone != null)
				{
					// The app manager's zone level is rounded down to a multiple of ten (37
					// becomes 30); otherwise the proto's base level is used, with a floor of 1.
					int level = (SceneGame._game._appManager != null) ? SceneGame._game._appManager._curZoneLevel/10*10 : _protoZone.GetLevel(netPeer._this._curZoneProtoID)._baseLevel;
					if (level < 1)
						level = 1;
					
					languageData data = LanguageManager.getData(_protoZone._name);
					makeTextEffect.Make(gameObject, _msgZoneName, level, data != null ? data._data : _protoZone._name);
				}
			}
			
			// In _typeTextRT2 mode the clear time updates only on even passes.
			if (!option_win._typeTextRT2 || (_inc & 1) == 0)
			{
				if (_curTime == -1 || netPeer._this._resultPlayTime != 0)
				{
					if (_curTime != netPeer._this._resultPlayTime || uim._resetDependentDevice)
					{
						apply = true;
						
						// The target is scaled by the doubly eased timer; for example, 125 seconds
						// gives m=2 and s=5, shown as "2:05", while 45 seconds shows as "45".
						int sc = (int)(gu.LerpSin(gu.LerpSin(_advTime1)) * netPeer._this._resultPlayTime);
						if (_curTime != sc || uim._resetDependentDevice)
						{
							_curTime = sc;

							int m = _curTime/60;
							int s = _curTime%60;

							string str = (m > 0) ? (m.ToString() + ":" + string.Format("{0:00}", s)) : s.ToString();
							_msgClearTime.Destroy();
							makeTextEffect.Make(gameObject, _msgClearTime, str);
						}
					}
				}
			}
			
			if (_curGold == -1 || netPeer._this._getGold != 0)
			{
				if (_curGold != netPeer._this._getGold || uim._resetDependentDevice)
				{
					apply = true;

					int sc = (int)(gu.LerpSin(gu.LerpSin(_advTime2)) * netPeer._this._getGold);
					if (_curGold != sc || uim._resetDependentDevice)
					{
						_curGold = sc;

						// In _typeTextRT2 mode the value is written into the effect's format
						// string, which is fetched once, instead of rebuilding the effect;
						// DrawText draws _text whenever the effect has no render texture.
						if (option_win._typeTextRT2)
						{
							if (_msgGetGold._data == null) makeTextEffect.GetTextData(_msgGetGold, false);
							_msgGetGold._text = string.Format(_msgGetGold._data, gu.NumToStrI(_curGold));
						}
						else
						{
							_msgGetGold.Destroy();
							makeTextEffect.Make(gameObject, _msgGetGold, gu.NumToStrI(_curGold));
						}
					}
				}
			}
			if (_curExp == -1 || netPeer._this._getExp != 0)
			{
				if (_curExp != netPeer._this._getExp || uim._resetDependentDevice)
				{
					apply = true;

					int sc = (int)(gu.LerpSin(gu.LerpSin(_advTime3)) * netPeer._this._getExp);
					if (_curExp != sc || uim._resetDependentDevice)
					{
						_curExp = sc;

						if (option_win._typeTextRT2)
						{
							if (_msgGetExp._data == null) makeTextEffect.GetTextData(_msgGetExp, false);
							_msgGetExp._text = string.Format(_msgGetExp._data, gu.NumToStrI(_curExp));
						}
						else
						{
							_msgGetExp.Destroy();
							makeTextEffect.Make(gameObject, _msgGetExp, gu.NumToStrI(_curExp));
						}
					}
				}
			}
			
			if (!option_win._typeTextRT2 || (_inc & 1) == 0)
			{
				if (_curHonor == -1 || netPeer._this._resultHonor != 0)
				{
					if (_curHonor != netPeer._this._resultHonor || uim._resetDependentDevice)
					{
						apply = true;

						// Adding 0.5 before truncating rounds non-negative totals to the nearest
						// whole number, so 6.6 becomes 7.
						int sc = (int)(gu.LerpSin(gu.LerpSin(_advTime4)) * netPeer._this._resultHonor + 0.5f);
						if (_curHonor != sc || uim._resetDependentDevice)
						{
							_curHonor = sc;

							_msgGainHonor.Destroy();
							makeTextEffect.Make(gameObject, _msgGainHonor, gu.NumToStrI(_curHonor));
						}
					}
				}
			}
			
			if (_showScore == -1)
			{
				_showScore = 1;
				_rankWin = (score_win)Instantiate(_prefabRank);
				
				// DS zones pass -1, which makes score_win show reward items; other zones pass 1 +
				// resultScore/10, so a score of 37 gives 4.
				if (_protoZone._zoneType == zoneType.DS)
				{
					_rankWin._score = -1;
				}
				else
				{
					// 10단위 내림해서 처리
					_rankWin._score = 1 + netPeer._this._resultScore / 10;
				}
				
				bgMusic._this.AudPlayDirect(3);
			}
			
			// This is the only place creation is marked complete, which ends the rebuilding in
			// later frames.
			if (!apply && _showScore == 1)
			{
				_wasCreated = true;
			}

			_inc++;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////

	override public void CloseWin()
	{
		_CloseWin();

		if (_bgT_SM != null)
			_bgT_SM.SetDestroy();
		if (_bgB_SM != null)
			_bgB_SM.SetDestroy();
		if (_effectSM != null)
			_effectSM.SetDestroy();
		
		if (_rankWin != null)
			_rankWin.CloseWin();

		uim._this.ControlBtnShowVolumeUp();
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	// 추가 그리기 함수

	void DrawWinItem(bool Draw)
	{
		if (!Draw)
			return;

		if (_msgZoneName._rt != null)
		{
			gu.DrawTextureC(this, _msgZoneName._rt, _msgX1, _msgY1, 1, _CurColor, true, _UsingViewport);
		}
		
		// DS zones draw only the clear time and honor.
		if (_protoZone._zoneType == zoneType.DS)
		{
			DrawText(_msgClearTime, _msgX2, _msgY2, 1, _CurColor, true, _UsingViewport);
			DrawText(_msgGainHonor, _msgX5, _msgY5, 1, _CurColor, true, _UsingViewport);
		}
		else
		{
			DrawText(_msgClearTime, _msgX2, _msgY2, 1, _CurColor, true, _UsingViewport);
			DrawText(_msgGetGold, _msgX3, _msgY3, 1, _CurColor, true, _UsingViewport);
			DrawText(_msgGetExp, _msgX4, _msgY4, 1, _CurColor, true, _UsingViewport);
			DrawText(_msgGainHonor, _msgX5, _msgY5, 1, _CurColor, true, _UsingViewport);
		}

	}

	void DrawText(TextEffectEleRT rt, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
	{
		// A rendered text texture is right-aligned at x by subtracting its width; otherwise the
		// shadowed text is offset by the window position and half the scaled font size.
		if (rt._rt != null)
		{
			gu.DrawTexture(this, rt._rt, x - rt._rt.width, y, s, color, alpha, viewport, corr);
		}
		else
		{
			float fontSize = rt._fontSize * UIElement._UIscale;

			gu.DrawTextShadow(rt._text, gu._rectZero, _CurPS.x + x, _CurPS.y + y + fontSize * 0.5f, (int)fontSize, rt._textAlign, color * rt._fgColor, false, corr, true, FontStyle.Normal);
		}
	}
}
