/*
 * Button in the zone-selection window that shows the player's MP count and refill countdown as
 * rendered text, and starts entry into the chosen zone when released. Update rebuilds the MP
 * message only when the countdown or MP changes, then asks _msgButton to remake its texture, which
 * sets _btnChanged. DrawButton uses that flag to repaint the text into the render target before
 * drawing. LateUpdate takes BtnBase._lockButton on release and checks MP and item count, which
 * either opens a popup or closes the parent and starts a solo game or a public zone change.
 * UseAcid repeats the public zone setup.
 */
using UnityEngine;

/// <summary>
/// @brief  버튼.
/// </summary>
public class btn_zoneSelect_select3 : BtnBasePressAnimFlash
{
	zoneSelect_win			_parent = null;
	bool					_btnChanged = false;
	int						_curMP = 0;
	int						_needMP = 0;
	string					_strNeed = null;
	/// <summary>
	/// Copied from _CurPS at the start of Update and written back at the end of DrawButton, so
	/// changes made to _CurPS in between are undone.
	/// </summary>
	Rect					_saveCurPS;

    /// <summary>
    /// Starts at int.MinValue so the first Update with a connected peer differs from _intoMP and
    /// builds the message.
    /// </summary>
    int                     _oMP = int.MinValue;

    bool _enter = false;
    string _msg11, _msg12;
    /// <summary>
    /// _mpTime is the remaining refill time in whole seconds; _oMPTime is the value the current
    /// message was built from.
    /// </summary>
    int _mpTime = 0;
    int _oMPTime = 0;
    public TextEffectEleBtn _msgButton;

    public override bool Close(bool sort)
    {
        _msgButton.Destroy();
        return base.Close(sort);
    }

	void Start()
	{
        _msgButton.Init(this);
		Init_BtnBasePressAnim(false);

		_parent   = (zoneSelect_win)_Parent;
        charData curData = netPeer._this.GetCurCharData();
        int zoneLimit = curData.GetZoneIconInfo(_parent._obj._proto._protoID);
        zoneLimit = _parent._protoZone.GetLimitLevel(zoneLimit);
		_curMP    = netPeer._this._intoMP;
        // Cost is looked up for the zone id plus the limit level, cast to short.
        _needMP = netPeer._this.GetNeedCoin((short)(_parent._obj._proto._zoneID + zoneLimit));
        // Initial text only; Update replaces _strNeed with the MP and countdown string once the
        // peer exists.
        _strNeed = string.Format(LanguageManager.getText("zoneSelect_needMP"), _needMP);
	}

    void Update()
    {
        _saveCurPS = _CurPS;

        #region 멀티상태 메시지
        if (netPeer._curMPTime != 0)
        {
            // Remaining milliseconds come from the tick difference, clamped below 1800000 and then
            // turned into seconds, e.g. 2500000 becomes 1799999 and then 1799, shown as 29:59.
            _mpTime = netPeer._curMPTime - netPeer._sysTickCount;
            if (_mpTime >= 1800000)
                _mpTime = 1800000 - 1;
            _mpTime = _mpTime / 1000;
        }
        else
            _mpTime = 0;

        bool updateRT = false;

        if (netPeer._this != null)
        {
            // Rebuilding only on change keeps _msgButton from regenerating its texture every
            // frame.
            if (_oMPTime != _mpTime || _oMP != netPeer._this._intoMP)
            {
                _oMPTime = _mpTime;
                _oMP = netPeer._this._intoMP;
                // Worked cases: no countdown and _intoMP 5 gives the NumToStr text for 3 plus
                // "(+2)"; no countdown and exactly 3 gives "3/3"; otherwise _intoMP 1 with _mpTime
                // 125 gives "1/3(+02:05)".
                if (_mpTime == 0 && netPeer._this._intoMP - 3 > 0)
                {
                    _msg11 = gu.NumToStr(3, true);
                    _msg12 = "(+" + (netPeer._this._intoMP - 3) + ")";
                }
                else if(_mpTime == 0 && netPeer._this._intoMP == 3)
                {
                    _msg11 = netPeer._this._intoMP.ToString() + "/" + 3;
                    _msg12 = gu._strEmpty;
                }
                else
                {
                    _msg11 = netPeer._this._intoMP.ToString() + "/" + 3;
                    _msg12 = string.Format("(+{0:00}:{1:00})", _mpTime / 60, _mpTime % 60);
                }
                // updateRT tells _msgButton.Make this frame that the text changed.
                updateRT = true;
                _strNeed = string.Format(LanguageManager.getText("zoneSelect_needMP"), _msg11 + _msg12);

            }
        }
        #endregion
        if (_parent._protoZone != null)
        {
            // The static background texture is set only around the Make call and reset to null at
            // the end of this block.
            makeTextEffect._interceptTexBG = _parent._protoZone._texZone;
            if (makeTextEffect._interceptTexBG == null)
                makeTextEffect._interceptTexBG = _parent._protoZone._texZone;

            // A true return means a new texture, so DrawButton must repaint the text and the press
            // animation is reinitialised.
            if (_msgButton.Make(this, updateRT))
            {
                _btnChanged = true;
                Init_BtnBasePressAnim(false);
            }
            makeTextEffect._interceptTexBG = null;
        }
        
    }

	void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		base.LateUpdate();
        
        #region 대기응답처리
        WaitResponse();
        #endregion

        #region 버튼락처리.
		// While another button holds the lock, this one is forced to BtnStat_E unless it is in
		// BtnStat_D.
		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		
		// The first released button takes the lock; _enter then passes the MP and inventory checks
		// or is cleared.
		if (BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			BtnBase._lockButton = this;
			_enter = true;

			// The MP check applies only while _multiUseAcid is 0.
			if (netPeer._multiUseAcid == 0 && netPeer._this._intoMP < _needMP)
			{
				_enter = false;
                UIManagerGame._this.CreateWin_NeedGem(gProto._this._MPNeedCoin, "#needGem_msg13", this, 2);
            }

            // More than 120 items blocks entry and opens the store popup instead.
            if (_enter && netPeer._this._listItemData.Count > 120)
            {
				_enter = false;
                UIManagerGame._this.CreateWin_GotoStore((int)StoreType.NORMAL, "#gotoStore_msg15");
			}


            #region _enter처리
            if (_enter)
            {
				// The background lock window is created only outside solo play and kept on
				// scene_lobby.
				if (!netPeer._soloPlay)
				{
					scene_lobby._this._zoneSelectLockWin = UIManagerGame._this.CreateWin_BG(UILayer.Layer12, false);
				}
				_parent.CloseWin();

                if (scene_lobby._this != null)
                {
                    if (netPeer._soloPlay)
                    {
                        charData curData = netPeer._this.GetCurCharData();
                        int zoneLimit = curData.GetZoneIconInfo(_parent._obj._proto._protoID);
                        zoneLimit = _parent._protoZone.GetLimitLevel(zoneLimit);
                        // Solo play sends the game start at once with zone id plus limit level,
                        // then locks windows.
                        netPeer._this.SendGameStartSolo(_parent._obj._proto._zoneID + zoneLimit, false);
                        BtnBase.LockWin();

                    }
                    else
                    {
                        charData curData = netPeer._this.GetCurCharData();
                        int zoneLimit = curData.GetZoneIconInfo(_parent._obj._proto._protoID);
                        zoneLimit = _parent._protoZone.GetLimitLevel(zoneLimit);

                        // The public path sends nothing here; it records the previous and new zone
                        // ids and picks change-zone or join mode by the previous frame type.
                        scene_lobby._this._zoneSelect.Hide();

                        //ZoneID 셋팅
                        netPeer._this._prevZoneProtoID = netPeer._this._curZoneProtoID;
                        netPeer._this._curZoneProtoID = _parent._obj._proto._zoneID + zoneLimit;
                        if (scene_lobby._this._prevFrameType == frameType.InGameRoom)
                            scene_lobby._this._createGameZoneSelect = CREATEWIN_GAME.GAME_PUBLIC_CHANGEEZONE;
                        else
                            scene_lobby._this._createGameZoneSelect = CREATEWIN_GAME.GAME_PUBLIC_ZONEJONIN;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 화면출력.
		// The button stays drawn as pressed while it holds the lock.
		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_R1);
		AnimButton();
        #endregion
        _msgButton.SetButtonDisableColor(this, ref _curColor);
    }
    

    /// <summary>
    /// Same zone setup as the public branch of LateUpdate, without taking the lock or closing the
    /// parent, and it sets _multiUseAcid to -1.
    /// </summary>
    public void UseAcid()
    {
        charData curData = netPeer._this.GetCurCharData();
        int zoneLimit = curData.GetZoneIconInfo(_parent._obj._proto._protoID);
        zoneLimit = _parent._protoZone.GetLimitLevel(zoneLimit);

        scene_lobby._this._zoneSelect.Hide();

        //ZoneID 셋팅
        netPeer._this._prevZoneProtoID = netPeer._this._curZoneProtoID;
        netPeer._this._curZoneProtoID = _parent._obj._proto._zoneID + zoneLimit;
        if (scene_lobby._this._prevFrameType == frameType.InGameRoom)
            scene_lobby._this._createGameZoneSelect = CREATEWIN_GAME.GAME_PUBLIC_CHANGEEZONE;
        else
            scene_lobby._this._createGameZoneSelect = CREATEWIN_GAME.GAME_PUBLIC_ZONEJONIN;
        netPeer._multiUseAcid = -1;
    }


	void MakeMPMsg()
    {
        RenderTexture rt = _msgButton._rt[0];
		// Scales GUI coordinates from screen size to render-target size so text drawn in rt pixels
		// lands correctly.
		GUI.matrix = Matrix4x4.Scale(new Vector3(UIElement._screenW / rt.width, UIElement._screenH / rt.height, 1.0f));
		Graphics.SetRenderTarget(rt);
		// Black copy drawn first, offset by 1.5 plus the UI scale, acting as a shadow under the
		// coloured text.
		gu.DrawText(_strNeed, 
			new Rect(0.0f, 0.0f, rt.width, rt.height),
			(int)((-24.0f * UIElement._UIscale) + 1.5f + UIElement._UIscale), (int)((20.0f * UIElement._UIscale) + 1.5f + UIElement._UIscale), (int)(15.0f * UIElement._UIscale), TextAnchor.MiddleRight, gu._colorBlack,
			fontType.Default, FontStyle.Normal, false, false);
		// Azure when MP covers the cost or entry is under way, light red otherwise.
		gu.DrawText(_strNeed, 
			new Rect(0.0f, 0.0f, rt.width, rt.height),
			(int)(-24.0f * UIElement._UIscale), (int)(20.0f * UIElement._UIscale), (int)(15.0f * UIElement._UIscale), TextAnchor.MiddleRight, _needMP <= _curMP || _enter ? gu._colorAzure : gu._colorLRed,
			fontType.Default, FontStyle.Normal, false, false);
		Graphics.SetRenderTarget(null);
	}

	public override void DrawButton()
	{
		if (netPeer._this == null)
        return;

		if (_PosSize.width == 0.0f)
			return;

		// Repaint when Update flagged a new texture, or when MP changed while this button does not
		// hold the lock.
		if (_btnChanged || (_curMP != netPeer._this._intoMP && BtnBase._lockButton != this))
		{
			_btnChanged = false;
			// _curMP is updated before MakeMPMsg so the colour test uses the current MP.
			_curMP = netPeer._this._intoMP;
			MakeMPMsg();
		}

		GUI.matrix = _parent._winTransform;
		gu._setMtrlUI = gu._mtrlUI_LightBlend;
		gu._setMtrlUI.SetTexture("_LightTex", _texLightMap);
		gu._setMtrlUI.SetTexture("_BlendTex", _msgButton._oTexture1);
		gu._setMtrlUI.SetTexture("_AlphaTex", _texBlend);
 		DrawBtnBasePressAnim();
		gu._setMtrlUI = null;
		
		_material.mainTexture = _msgButton._oTexture1;
		if (_effEnable)
		{
			// With _ignPress set, the effect overlay is hidden while in any pressed state.
			if (_ignPress)
			{
				if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
				{
					_curColor.a = 0.0f;
					_effMtrl.enabled = false;
				}
			}

			if (_effMtrl._advTime < 1.0f)
			{
				gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
				// Skips the draw when alpha is below one 8-bit step.
				if (gu._tmpC.a >= 1.0f / 255)
				{
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}

		_CurPS = _saveCurPS;		
	}
}
