/*
 * A zone entry button in zoneSelect_win for the window's single zone. It shows the coin cost in a
 * text bubble and enters the zone when released. Start computes the cost from the zone ID plus the
 * level-limited icon info. In LateUpdate a release takes the static button lock, then checks coins
 * and inventory size in every mode. On success it closes the window. Solo play then sends the game
 * start. Multiplayer hides the zone select, records the previous and current zone proto IDs and
 * sets _createGameZoneSelect. DrawButton repaints the coin text when needed and draws the button
 * with its flash effect.
 */
using UnityEngine;

public class btn_zoneSelect_select : BtnBasePressAnimFlash {
	zoneSelect_win _parent;

	bool _btnChanged;

	int _curCoin;
	int _needCoin;
	string _strNeed;

	Rect _saveCurPS;

	bool _enter;
	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		// The text button is destroyed before the base close runs.
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
    {
		_msgButton.Init(this);	// 버튼생성

		Init_BtnBasePressAnim(false);

		_parent = (zoneSelect_win)_Parent;	// 부모 윈도우 설정

	    charData zoneCharData = netPeer._this.GetCurCharData();
	    // The icon info is looked up by the proto's _protoID. The ID used for cost and start is
	    // _zoneID plus the clamped level, so _zoneID 2000 with level 3 gives 2003.
	    int iconⅠnfo = zoneCharData.GetZoneIconInfo(_parent._obj._proto._protoID);
	    iconⅠnfo = _parent._protoZone.GetLimitLevel(iconⅠnfo);

		_curCoin = netPeer._this._coin;		// 현재 코인
		_needCoin = netPeer._this.GetNeedCoin((short)(_parent._obj._proto._zoneID+iconⅠnfo));		// 필요한 코인
		_strNeed = string.Format(LanguageManager.getText("zoneSelect_needCoin", true), _needCoin);
	}

	void Update()
	{
		// Saved each frame so DrawButton can restore _CurPS after drawing.
		_saveCurPS = _CurPS;
	}

	void LateUpdate()
	{
		// #gotoStore_msg11	{d}코인이 필요합니다.
		// 버튼텍퍼스트를 생성땜에 여러종류의 텍스트버튼 생성가능
		// (각 버튼 스클립트마다 각 텍스트버튼 인스턴스 생성 해줌)
		makeTextEffect._interceptTexBG = _parent._protoZone._texZone;	// <----- 추가됨
		// Make runs with the zone texture as the bubble background; the static is cleared right
		// after so other buttons aren't affected.
		if(_msgButton.Make(this, false))
		{
			_btnChanged = true;
			Init_BtnBasePressAnim(false);
		}
		makeTextEffect._interceptTexBG = null;

		// Deferred draws skip base update and press handling for this frame.
		if(_deferredDrawCount > 0)
			return;

		base.LateUpdate();

		WaitResponse();

		// 다른 버튼이 눌리고 있으면..
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;	// 무효상태

		// 버튼 동작
		if(BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)		// 버튼이 눌리지 않았는데 눌림상태면,,,
		{
			// Taking the static lock makes other buttons go to BtnStat_E and keeps this block from
			// running again for this button.
			BtnBase._lockButton = this;

			// 코인 개수 체크
			_enter = true;
			// The coin check runs in solo and multiplayer alike. The inventory check (121 or more
			// items) runs only if coins passed, so at most one store window opens.
			if(netPeer._this._coin < _needCoin)
			{
				// 입장 할 수 없습니다.
				_enter = false;
				UIManagerGame._this.CreateWin_GotoStore(9000, "#gotoStore_msg11", null);
			}

			// 인벤토리 꽉찼으면
			if(_enter && netPeer._this._listItemData.Count > 120)
			{
				// 아이템 슬릇이 가득 찼습니다.
				_enter = false;
				UIManagerGame._this.CreateWin_GotoStore(0, "#gotoStore_msg15", null);
			}

			if(_enter)
			{
				// In multiplayer a Layer12 background window is created and stored on the lobby
				// scene.
				if(!netPeer._soloPlay)
			        scene_lobby._this._zoneSelectLockWin = UIManagerGame._this.CreateWin_BG(UILayer.Layer12, true);

				_parent.CloseWin();
				// Without a lobby scene the window still closes, but no zone is sent or recorded.
				if(scene_lobby._this != null)
				{
				    charData zoneCharData = netPeer._this.GetCurCharData();
				    int iconⅠnfo = zoneCharData.GetZoneIconInfo(_parent._obj._proto._protoID);
				    iconⅠnfo = _parent._protoZone.GetLimitLevel(iconⅠnfo);

					if(netPeer._soloPlay)
					{
				        netPeer._this.SendGameStartSolo(_parent._obj._proto._zoneID + iconⅠnfo, false);
						BtnBase.LockWin();
					}
					else
					{
						scene_lobby._this._zoneSelect.Hide();
						// The previous zone ID is saved before the current one is overwritten with
						// the chosen zone.
						netPeer._this._prevZoneProtoID = netPeer._this._curZoneProtoID;
						netPeer._this._curZoneProtoID = _parent._obj._proto._zoneID + iconⅠnfo;

						// -1 when the previous frame was InGameRoom, otherwise 1.
						if(scene_lobby._this._prevFrameType == frameType.InGameRoom)
							scene_lobby._this._createGameZoneSelect = -1;
						else
							scene_lobby._this._createGameZoneSelect = 1;
					}
				}
			}
		}

		// ### 버튼 상태에 따라 출력할 이미지타입 결정
		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_E : BtnStat.BtnStat_R1);

		// ### 버튼 애니메이션
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}

	/// <summary>
	/// Draws a black shadow and then the coloured text into the bubble texture. At _UIscale 1 the
	/// shadow is at (int)(-21.5) = -21, 22 and the text at -24, 20, size 15. The text is azure if
	/// affordable or entry passed, else light red.
	/// </summary>
	void MakeCoinMsg()
	{
		RenderTexture rt = _msgButton._rt[0];
		GUI.matrix = Matrix4x4.Scale(new Vector3(UIElement._screenW/rt.width, UIElement._screenH/rt.height, 1));
		Graphics.SetRenderTarget(rt);

		gu.DrawText(_strNeed, new Rect(0, 0, rt.width, rt.height)
				, (int)(-24 * UIElement._UIscale+1.5f + UIElement._UIscale),
		          (int)(20 * UIElement._UIscale+1.5f + UIElement._UIscale), (int)(15 * UIElement._UIscale), TextAnchor.MiddleRight, gu._colorBlack, fontType.Default, FontStyle.Normal, false, false);

		gu.DrawText(_strNeed, new Rect(0, 0, rt.width, rt.height)
				, (int)(-24 * UIElement._UIscale),
		          (int)(20 * UIElement._UIscale), (int)(15 * UIElement._UIscale), TextAnchor.MiddleRight, (_needCoin <= _curCoin || _enter) ? gu._colorAzure : gu._colorLRed, fontType.Default, FontStyle.Normal, false, false);

		Graphics.SetRenderTarget(null);
	}

	public override void DrawButton()
	{
		if(netPeer._this == null)
			return;
		if(_PosSize.width == 0)
			return;

		// 버튼텍스쳐 생성
		if(_btnChanged || (_curCoin != netPeer._this._coin && BtnBase._lockButton != this))
		{
			_btnChanged = false;
			_curCoin = netPeer._this._coin;

			MakeCoinMsg();
		}

		GUI.matrix = _parent._winTransform;

		// 버튼 출력. 버튼쉐이더용 텍스쳐 3장지정되므로 여기서 세팅.
		gu._setMtrlUI = gu._mtrlUI_LightBlend;
		gu._setMtrlUI.SetTexture("_LightTex", _texLightMap);	// 라이트텍스쳐 (투명도 포함)
		gu._setMtrlUI.SetTexture("_BlendTex", _msgButton._oTexture1);	// 문자텍스쳐
		gu._setMtrlUI.SetTexture("_AlphaTex", _texBlend);			// 블렌드텍스쳐
		DrawBtnBasePressAnim();
		gu._setMtrlUI = null;

		_material.mainTexture = _msgButton._oTexture1;	// 이펙트 텍스쳐 설정

		// 이펙트 that
		if(_effEnable)
		{
			// 눌림상태 스프라이트 변경
			if(_ignPress)
			{
				// With _ignPress, pressed states hide the effect.
				if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
				{
					_curColor.a = 0;
					_effMtrl.enabled = false;
				}
			}

			if(_effMtrl._advTime < 1f)
			{
				gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
				// The effect is skipped once _advTime reaches 1 or the combined alpha is below
				// 1/255.
				if(gu._tmpC.a >= (1f / 255f))
				{
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}

		// Restores the position saved in Update.
		_CurPS = _saveCurPS;
	}

}
