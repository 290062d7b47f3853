/*
 * A lobby button that starts a solo dungeon zone. Its bubble shows the dungeon entry count and
 * refill countdown. Awake builds the flash material. Start positions the button for tablet and
 * background-ratio layouts and resolves the zone from the character's _ds_cur. Update computes the
 * refill time, rebuilds the bubble text and rebuilds the bubble. OnGUI repaints the text texture
 * during Repaint events. LateUpdate handles the press and drives the fade-in and flash effect from
 * the frame's visibility. DrawButton applies the fade and draws.
 */
using UnityEngine;

public class btn_zoneSelect_select2 : btn_nextFrame
{
	/// <summary>
	/// These replace _PosSize x and y when _screenRatio is at least _tabletUIRatio.
	/// </summary>
	public float _tabletX;
    public float _tabletY;

	protoZone _protoZone;
	bool _btnChanged;

	int _curDS;
	int _needDS;
	string _strNeed;

	/// <summary>
	/// Starts at int.MinValue so the first Update always differs from the live count and builds the
	/// text.
	/// </summary>
	int _oDS = int.MinValue;
	/// <summary>
	/// Seconds left until refill, capped at 1799.
	/// </summary>
	int _dsTime;
	int _oDSTime;
	/// <summary>
	/// Count part and suffix part of the bubble text.
	/// </summary>
	string _msg11;
	string _msg12;

	bool _enter;
	public TextEffectEleBtn _msgButton;
	public float _flashIntensity = 1;

	public lobby_slot _slot;

	// 텍스쳐로딩방식사용시
	public Texture _texZone;
	public Texture _flashTex;

	public bundleEleName _texZoneName;
	public bundleEleName _flashTexName;

	/// <summary>
	/// Start time passed to the uvAnim Rewind when the effect restarts.
	/// </summary>
	public float _stTime = 0.6f;

	protected bool _effEnable;
	protected Material _material;
	protected uvAnim _effMtrl;
	/// <summary>
	/// Original uvAnim loop value, restored after a press.
	/// </summary>
	protected float _saveLoop;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		// 탭블릿UI전용 크기
        if (UIElement._screenRatio >= _tabletUIRatio)
		{
			_PosSize.x = _tabletX;
            _PosSize.y = _tabletY;
		}
	    
		// 백업
        Rect backupPos = _PosSize;

		_msgButton.Init(this);	// 버튼생성

		// 부모 UV클래서 (UV조작으로 움직이는 이미지를 만들어낸다.)
		// 버튼의 좌표들을 조정해줘서 적절한위치로 위치시켜준다.
		base.Start();

		// 버튼 배경 특별처리
		if (_eleType == frameEleType.BGRatio || _eleType == frameEleType.BGRatio2)
		{
			// UI 해상도가 1280 x 720이 아닐경우 (보정값 계산)
			// aspect fill, fit
			float ratioV = 1, ratioV2 = 1, ratioV3 = 1;
			// Scaling applies only off 1280x720. With ratioV 0.9 and screen height 1080, ratioV3 =
			// 1.5 × 0.9 = 1.35, so a stored y of 100 lands 135 pixels from center. X always uses
			// ratioV3. Y uses ratioV3 for BGRatio and ratioV2 for BGRatio2. Width and height use
			// ratioV2.
			if (UIElement._screenW != 1280 || UIElement._screenH != 720)
			{
				if (UIElement._isPortrait == false && UIElement._screenRatio >= _tabletUIRatio)
					ratioV = 0.82f;
				else if (UIElement._screenRatio >= (630f / 960f))
					ratioV = 0.9f;

				ratioV2 = (UIElement._screenRatio / (720f / 1280f)) * ratioV;	// 세로비율
				ratioV3 = (UIElement._screenH / 720f) * ratioV;	// 고정높이
			}
	
			_PosSize.x = backupPos.x * ratioV3 + UIElement._screenCX;
			if (_eleType == frameEleType.BGRatio)
				_PosSize.y = backupPos.y * ratioV3 + UIElement._screenCY;
			else if (_eleType == frameEleType.BGRatio2)
				_PosSize.y = backupPos.y * ratioV2 + UIElement._screenCY;

			_PosSize.width *= ratioV2;
			_PosSize.height *= ratioV2;
		}
		// BGRatioY의 경우 Width, Height 비율로 묶어서 작업해줌.
		else if (_eleType == frameEleType.BGRatioY)
		{
			// UI 해상도가 1280 x 720이 아닐경우 (보정값 계산)
			// aspect fill, fit
			float ratioV = 1, ratioV2 = 1, ratioV3 = 1;
			if (UIElement._screenW != 1280 || UIElement._screenH != 720)
			{
				if (UIElement._isPortrait == false && UIElement._screenRatio >= _tabletUIRatio)
					ratioV = 0.82f;
				else if (UIElement._screenRatio >= (630f / 960f))
					ratioV = 0.9f;

				ratioV2 = (UIElement._screenRatio / (720f / 1280f)) * ratioV;	// 세로비율
				ratioV3 = (UIElement._screenH / 720f) * ratioV;	// 고정높이
			}
	
			// BGRatioY keeps x, offsets y from 1.1 times the center Y, and scales the size by
			// ratioV2.
			_PosSize.y = backupPos.y * ratioV3 + UIElement._screenCY * 1.1f;
			_PosSize.width *= ratioV2;
			_PosSize.height *= ratioV2;
		}

		// 현재 클리신 캐릭터기준으로 상호작용 프로토층 가져옴.
		if(netPeer._this.GetCurCharData() != null)
			_protoZone = gProto._this.GetProtoZone(1000 + (netPeer._this.GetCurCharData()._ds_cur + 1));
		
		// _needDS is fixed at 1; the first Update replaces this text.
		_curDS = netPeer._this._intoDS;		// 현재 던전시작력
		_needDS = 1;
		_strNeed = string.Format(LanguageManager.getText("zoneSelect_needDS", true), _needDS);
	}

	void Update()
	{
		// The zone lookup uses 1000 + _ds_cur + 1, so _ds_cur 4 gives 1005. It is retried each
		// frame while still null, in case Start had no character data.
		if(netPeer._this == null)
			return;

		// 현재 클리신 캐릭터기준으로 상호작용 프로토층 가져옴.
		if(_protoZone == null && netPeer._this.GetCurCharData() != null)
			_protoZone = gProto._this.GetProtoZone(1000 + (netPeer._this.GetCurCharData()._ds_cur + 1));

		// 던전시작력 리필시간계산
		if(netPeer._curDSTime != 0)
		{
			// The tick difference is in milliseconds. It is capped below 30 minutes, then
			// converted to seconds: 95,500 ms becomes 95.
			_dsTime = netPeer._curDSTime - netPeer._sysTickCount;
			if(_dsTime >= 1800000)	// 30분
				_dsTime = 1799999;
			_dsTime /= 1000;
		}
		else
		{
			_dsTime = 0; 
		}

		// 말풍선 텍스트 생성
		bool isNeedRedraw = false;	// 말풍선버튼 재생성
		if(netPeer._this != null)
		{
			if(_oDSTime != _dsTime || _oDS != netPeer._this._intoDS)
			{
				_oDSTime = _dsTime;
				_oDS = netPeer._this._intoDS;

				// With no timer and more than 3 entries, it shows 3 plus "(+extra)". With no timer
				// and exactly 3, it shows "3/3". Otherwise it shows the count over 3 and mm:ss.
				// For example, count 1 and 95 s gives "1/3(+01:35)". A zero timer with fewer than
				// 3 falls to the last case as "(+00:00)".
				if(_dsTime == 0 && netPeer._this._intoDS - 3 > 0)
				{
					_msg11 = gu.NumToStr(3, true);
					_msg12 = "(+" + (netPeer._this._intoDS - 3) + ")";
				}
				else if(_dsTime == 0 && netPeer._this._intoDS == 3)
				{
					_msg11 = netPeer._this._intoDS + "/" + 3;
					_msg12 = gu._strEmpty;
				}
				else
				{
					_msg11 = netPeer._this._intoDS + "/" + 3;
					_msg12 = string.Format("(+{0:00}:{1:00})", _dsTime/60, _dsTime%60);
				}

				isNeedRedraw = true;
				_strNeed = string.Format(LanguageManager.getText("zoneSelect_needDS", true), _msg11 + _msg12);
			}
		}


		// 말풍선 버튼
		if(_protoZone != null)
		{
			// 버튼텍퍼스트를 생성땜에 여러종류의 텍스트버튼 생성가능
			// (각 버튼 스클립트마다 각 텍스트버튼 인스턴스 생성 해줌)
			makeTextEffect._interceptTexBG = _protoZone._texZone;	// <----- 추가됨
			if(makeTextEffect._interceptTexBG == null)
				makeTextEffect._interceptTexBG = _texZone;

			// isNeedRedraw forces a rebuild whenever the text changed this frame.
			if(_msgButton.Make(this, isNeedRedraw))
			{
				_btnChanged = true;
				Init_BtnBasePressAnim(false);
			}
			makeTextEffect._interceptTexBG = null;
		}

		base.Update();
	}

	/// <summary>
	/// Returns if the bubble has no render texture yet. Shadow and text are drawn at -22, 14
	/// (shadow shifted by 1.5 + _UIscale), size 16.
	/// </summary>
	void MakeCoinMsg()	// 말풍선 버튼 생성..
	{
		RenderTexture rt = _msgButton._rt[0];
		if(rt == null)
			return;

		GUI.matrix = Matrix4x4.Scale(new Vector3(UIElement._screenW/rt.width, UIElement._screenH/rt.height, 1));
		Graphics.SetRenderTarget(rt);

		gu.DrawText(_strNeed, new Rect(0, 0, rt.width, rt.height)
				, (int)(-22 * UIElement._UIscale+1.5f + UIElement._UIscale),
		          (int)(14 * UIElement._UIscale+1.5f + UIElement._UIscale), (int)(16 * UIElement._UIscale), TextAnchor.MiddleRight, gu._colorBlack, fontType.Default, FontStyle.Normal, false, false);

		gu.DrawText(_strNeed, new Rect(0, 0, rt.width, rt.height)
				, (int)(-22 * UIElement._UIscale),
		          (int)(14 * UIElement._UIscale), (int)(16 * UIElement._UIscale), TextAnchor.MiddleRight, (_needDS <= _curDS || _enter) ? gu._colorAzure : gu._colorLRed, fontType.Default, FontStyle.Normal, false, false);

		Graphics.SetRenderTarget(null);
	}

	void OnGUI()
	{
		// Only Repaint and Layout events go on to set GUI.depth; the texture is rebuilt only on
		// Repaint.
		EventType eventType = Event.current.type;		
		bool isChange = false;
		
		if(eventType == EventType.Repaint)
		{
			isChange = true;
		}
		
		if(eventType != EventType.Repaint && eventType != EventType.Layout)
			return;

		GUI.depth = gu.GetLayer(UILayer.Layer00) - 10;

		if(isChange)
		{
			// Repaints after a bubble rebuild, or when the entry count changed while this button
			// doesn't hold the lock.
			if(_btnChanged || (netPeer._this != null && _curDS != netPeer._this._intoDS && BtnBase._lockButton != this))
			{
				_btnChanged = false;
				_curDS = netPeer._this._intoDS;

				MakeCoinMsg();
			}
		}
	}

	/// <summary>
	/// Positive _showDir fades alpha in at _showSpeed per second; speed 2 takes 0.5 s from 0 to 1.
	/// Negative fades out, and at 0 hides the button and disables the effect. Nothing is drawn
	/// while _showAdv is 0 or less.
	/// </summary>
	public override void DrawButton()
	{
		if(_PosSize.width == 0)
			return;

		// 버튼 나타남 연출..
		if(_showDir > 0)
		{
			_showAdv += gu._uiDeltaTime * _showSpeed;
			if(_showAdv > 1f)
			{
				_showDir = 0;
				_showAdv = 1f;
			}
			_curColor.a *= _showAdv;
		}
		else if(_showDir < 0)
		{
			_showAdv -= gu._uiDeltaTime * _showSpeed;
			if(_showAdv < 0f)
			{
				_showDir = 0;
				_showAdv = 0;

				_setHide = true;
				_effMtrl.enabled = false;
			}
			_curColor.a *= _showAdv;
		}

		// 반투명상태이면 버튼출력안시킴.
		if(_showAdv <= 0)
			return;

		// 버튼 출력. 버튼쉐이더용 텍스쳐 3장지정되므로 여기서 세팅.
		gu._setMtrlUI = gu._mtrlUI_LightBlend;
		// The three-texture light-blend material is active only for DrawBtnBasePressAnim.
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
				// The effect is skipped once _advTime reaches 1 or alpha is below 1/255.
				if(gu._tmpC.a >= (1f / 255f))
				{
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}
	}

	protected int _showDir;	// 보임 연출
	protected float _showAdv;
	protected float _showSpeed = 2;	// 1 = 0.5초

	void Awake()
	{
		// 플래시 매터리얼 초기화
		InitFlash();
	}

	/// <summary>
	/// Returns without a uvAnim, leaving _effEnable false and the effect code skipped. Textures
	/// load from bundles when bundle loading is on or none is assigned, and only if a valid name
	/// exists. The UI_flash material is given to the uvAnim and starts disabled.
	/// </summary>
	public void InitFlash()
	{
		_effMtrl = GetComponent<uvAnim>();
		if(_effMtrl == null)
			return;

		if(_isBundleLoad || _texZone == null)
		{
			if(_texZoneName != null && _texZoneName.IsValid() != false)
				_texZone = wwwManager.Load(_texZoneName.GetBundle(_defBundle), _texZoneName._name, wwwLoadType.Texture) as Texture;
		}
		if(_isBundleLoad || _flashTex == null)
		{
			if(_flashTexName != null && _flashTexName.IsValid() != false)
				_flashTex = wwwManager.Load(_flashTexName.GetBundle(_defBundle), _flashTexName._name, wwwLoadType.Texture) as Texture;
		}

		_material = new Material(shaderManager._shader[(int)shaderType.UI_flash]);
		_material.SetTexture("_ReflTex", _flashTex);	// 플레시 텍스쳐
		_material.SetFloat("_mul", _flashIntensity);

		_effMtrl._material = _material;	// uvAnim 기본으로 달려있는 매터리얼은 기본텍스쳐로 동작해서 부득이하게 강제로 넣음.
		_effMtrl._useUITime = true;

		_effMtrl.enabled = false;		// 처음엔 보이지 많아야하므로 disable
		_effEnable = true;

		_saveLoop = _effMtrl._loop;
	}

	void OnDestroy()
	{
		_material = null;
	}

	public void GameStart()
	{
		if(!netPeer._soloPlay)
			scene_lobby._this._zoneSelectLockWin = UIManagerGame._this.CreateWin_BG(UILayer.Layer12, true);

		// Sends the proto ID of the zone's first level.
		netPeer._this.SendGameStartSolo(_protoZone._level[0]._protoID, false);
		BtnBase.LockWin();
	}

	public void LateUpdate()
	{
		WaitResponse();

		// 다른 버튼이 눌리고 있으면..
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;	// 무효상태

		// Pressed states P1 and P2 center the slot.
		if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
			_slot.SetItemCenter();

		// 버튼 동작
		if(BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)		// 버튼이 눌리지 않았는데 눌림상태면,,,
		{
			BtnBase._lockButton = this;

			// 코인 개수 체크
			_enter = true;
			// Only solo play checks the entry count; a shortage opens the gem purchase window with
			// _DSNeedCash.
			if(netPeer._soloPlay)
			{
				if(netPeer._this._intoDS < _needDS)
				{
					// 필요 보석 갯수 조회 후 구매.
					_enter = false;
					UIManagerGame._this.CreateWin_NeedGem(gProto._this._DSNeedCash, "#needGem_msg11", this, 1);
				}
			}

			if(_enter)
				GameStart();
		}

		// ### 버튼 상태에 따라 출력할 이미지타입 결정		
		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_E : BtnStat.BtnStat_R1);

		// ### 버튼 애니메이션
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);

		if(!_effEnable)
			return;

		// 이펙트가 동작되어도,, 버튼 비활성화 상태가 아니면,, 매터리얼 출력 on
		if(_showDir != 2 && _frame.IsShow() > 0)
		{
			_showDir = 1;
			_setHide = false;

			if(_material.mainTexture == null || uim._resetDependentDevice)
				_material.mainTexture = _Texture1;

			if(!_effMtrl.enabled)
				_effMtrl.Rewind(_stTime);

			if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
				_effMtrl._loop = 0;
			else
				_effMtrl._loop = _saveLoop;
		}
		else if(_frame.IsShow() == 0)
		{
			// A hidden frame hides the button at once, disables the effect and clears its texture.
			_showDir = 0;	// 버튼공개 종료.
			_showAdv = 0;

			_setHide = true;

			if(_effMtrl.enabled)
			{
				_effMtrl.enabled = false;
				_material.mainTexture = null;
			}
		}
	}

}
