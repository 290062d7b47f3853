using System;
using UnityEngine;

//=============================================================================
// 재도전 메세지 버튼
//=============================================================================
public class reTry_btn_continue : BtnBasePressAnim
{
	public bool				_ignLockButton;					// 버튼 락 무시
	/// <summary>
	/// Becomes true on the first release and is never reset, so the action fires only once per
	/// button.
	/// </summary>
	bool					_isPressed = false;				// 눌렸는지

	reTry_win				_parent;
	
	public TextEffectEleBtn	_msgButton;
	public override bool Close( bool sort )
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}
	
	//=========================================================================
	// 초기화
	//=========================================================================
	void Start()
	{
		// The parent must be a reTry_win; _type 1 makes this button "continue", any other value
		// makes it "retry".
		_parent = (reTry_win)_Parent;
		
		// 한글풀세트
		if ((SaveData._isOk && SaveData._language == 1) || (!SaveData._isOk && Application.systemLanguage == SystemLanguage.Korean))
		{
			// 계속
			if (_parent._type == 1)	_msgButton._text = "계속";

			// 다시시도
			else _msgButton._text = "다시시도";
		}
		
		// 영어 빈약 세트
		else
		{
			// 계속
			if (_parent._type == 1) _msgButton._text = "CONTINUE";

			// 다시시도
			else _msgButton._text = "RETRY";
		}
		// Must run after _text is set, because Init uses the text.
		_msgButton.Init(this);
		
		// 눌림 유지 : 버튼의 뭐시기와 글자, 버튼의 상태와 글자를 참조한다.
		Init_BtnBasePressAnim();
		
		// 타블렛 세팅
		_PosSize.x *= UIElement._UIscale;
		_PosSize.y *= UIElement._UIscale;
		_PosSize.width *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;
	}
	
	//=========================================================================
	void LateUpdate()
	{
		// 다국어 멘트 생성
		if (_msgButton.Make(this)) Init_BtnBasePressAnim();
		
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		// 잠겨져 있고 내가 잠겨진 놈이 아니면
		if (!_ignLockButton && BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			// 대기 버튼
			_BtnStat = BtnStat.BtnStat_E;

			// 대기 버튼
			SetDrawBtnStat(BtnStat.BtnStat_E);
			return;
		}
		
		// 눌림 중
		if (_isPressed == false)
		{
			// 땔때
			if (_BtnStat == BtnStat.BtnStat_R1)
			{
				_isPressed = true;

				// 계속
				if (_parent._type == 1)
				{
					// Continue only closes the dialog; retry reloads from the start.
					_parent.CloseWin();
				}
				
				// 다시 시도
				else
				{
					_parent.ReTry();
				}
			}
		}

		// 버튼 그리기 루틴 : 정해진 스프라이트를 등록시킨다.
		SetDrawBtnStat((_isPressed)? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		
		// 버튼 애니메이션 : 각 프레임에 해당되는 램덤 스케일 증력.
		AnimButton();

		// 비활성 컬러
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}

//=============================================================================
// 재도전 메세지 버튼
//=============================================================================
public class reTry_btn_quit : BtnBasePressAnim
{
	public bool				_ignLockButton;					// 버튼 락 무시
	bool					_isPressed = false;				// 눌렸는지

	public TextEffectEleBtn	_msgButton;
	
	public override bool Close( bool sort )
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	//=========================================================================
	// 초기화
	//=========================================================================
	void Start()
	{
		// 한글풀세트
		if ((SaveData._isOk && SaveData._language == 1) || (!SaveData._isOk && Application.systemLanguage == SystemLanguage.Korean))
		{
			// 종료
			_msgButton._text = "종료";
		}
		
		// 영어 빈약 세트
		else
		{
			// 종료
			_msgButton._text = "QUIT";
		}
		_msgButton.Init(this);
		
		Init_BtnBasePressAnim();
		
		// 타블렛 세팅
		_PosSize.x *= UIElement._UIscale;
		_PosSize.y *= UIElement._UIscale;
		_PosSize.width *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;
	}
	
	//=========================================================================
	void LateUpdate()
	{
		// 다국어 멘트 생성
		if (_msgButton.Make(this)) Init_BtnBasePressAnim();
		
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		// 잠겨져 있고 내가 잠겨진 놈이 아니면
		if (!_ignLockButton && BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			// 대기 버튼
			_BtnStat = BtnStat.BtnStat_E;

			// 대기 버튼
			SetDrawBtnStat(BtnStat.BtnStat_E);
			return;
		}
		
		
		// 눌림 중
		if (_isPressed == false)
		{
			// 땔때
			if (_BtnStat == BtnStat.BtnStat_R1)
			{
				_isPressed = true;
				reTry_win _retryWin = (reTry_win)_Parent;
				// Opens the quit confirmation from the parent's prefab; the parent must be a
				// reTry_win.
				GameObject.Instantiate(_retryWin._game_quit);
			}
		}

		// 버튼 그리기 루틴 : 정해진 스프라이트를 등록시킨다.
		SetDrawBtnStat((_isPressed)? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		
		// 버튼 애니메이션 : 각 프레임에 해당되는 램덤 스케일 증력.
		AnimButton();

		// 비활성 컬러
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}

//=============================================================================
// 재도전 메세지
//=============================================================================
public class reTry_win : WinBaseGUI
{
	// 타입
	public int				_type;

	// BG버튼
	public game_quit		_game_quit;

	// 타이틀
	public float			_titleX;
	public float			_titleY;
	public int				_titleFontSize = 24;

	//=========================================================================
	// 메시지 항목
	//=========================================================================

	// 선풍을 그리기 위한 행렬
	[NonSerialized]
	public Matrix4x4		_winTransform;

	Vector3					_v;

	//=========================================================================
	// 갱신이 필요한가?
	//=========================================================================
	private bool			_wasCreated = false;
	
	//=========================================================================
	// 타이틀용 텍스트 셋팅
	//=========================================================================
	private TextEffectEleRT	_msgRTtitle = null;
	
	//============================================================================
	public void Destroy()
	{
		if (_msgRTtitle != null) _msgRTtitle.Destroy();
		
		_msgRTtitle = null;
	}
	
	//============================================================================
	public override bool Close( bool sort )
	{
		Destroy();
		return base.Close(sort);
	}

	//=========================================================================
	// Retry 이벤트루틴
	//=========================================================================
	void SetReTry()
	{
		// 번들을 언로드 하며
		wwwManager.UnLoadBundleAll(true);
		
		// 처음으로 다시 로드
		Application.LoadLevel("scene_first");
	}
	
	//=========================================================================
	// 다시 시도
	//=========================================================================
	public void ReTry()
	{
		// 타이틀에서 다운로드에 실패하면
		if (scene_firstDownload._this != null)
		{
			// Fades to black first; SetReTry unloads every bundle and loads scene_first when the
			// fade ends. Whichever manager exists runs the fade.
			scene_firstDownload._this.CreateWin_FadeOut(gu._colorBlack, UILayer.LayerTop, SetReTry, _fadeSpeed);
		}
		
		// 인게임에서 실패하면
		else if (UIManagerGame._this != null)
		{
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.LayerTop, SetReTry, _fadeSpeed);			
		}

		// 닫기
		CloseWin();
	}
	
	//=========================================================================
	// 초기화
	//=========================================================================	
	void Start()
	{
		// UI 사이즈 재계산
		if (SetCurUIScale())
		{
			_titleX = GetUIScale(_titleX);
			_titleY = GetUIScale(_titleY);
		}
		
		// 화면사이즈와 베이스 사이즈가 같은 기본값
		Init_WinBaseGUI(true, true);
		
		// 드로잉 전용 함수
		SetDrawStFunc(DrawSt);
		SetDrawFunc(DrawItem);
		
		// 타블렛 세팅
		_PosSize.width *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;

		// Releases any global button lock so this dialog's buttons can be used.
		BtnBase.UnlockButton();
	}

	//=========================================================================
	// Game
	//=========================================================================
	public void LateUpdate()
	{
		// 1. ESC 키로 닫기
		if (Input.GetKeyDown(KeyCode.Escape)) if (_IsStClose == false) CloseWin();
		
		if (uim._resetDependentDevice)
		{
			_wasCreated = false;
			this.Destroy();
		}
		
		//---------------------------------------------------------------------
		// 타이틀 말풍선 생성
		//---------------------------------------------------------------------
		if (_wasCreated == false)
		{
			_wasCreated = true;

			//-----------------------------------------------------------------
			_msgRTtitle = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize = _titleFontSize;
			
			// 한글풀세트
			if ((SaveData._isOk && SaveData._language == 1) || (!SaveData._isOk && Application.systemLanguage == SystemLanguage.Korean))
			{
				// _type 1 asks to cancel the download, 2 reports a failed download, and any other
				// value reports that the server is not responding.
				if (_type == 1)
				{
					// 다운로드 취소 하고 종료 할거임?
					_msgRTtitle._text = "다운로드를 취소하고 종료 하시겠습니까?";
				}
				else if (_type == 2)
				{
					// 다운로드에 실패하였습니다. 다시 도전 할거임?
					_msgRTtitle._text = "다운로드에 실패 하였습니다.\n다시 시도 하시겠습니까?";
				}
				else
				{
					// 서버가 응답이 없습니다. 다시 도전 할거임?
					_msgRTtitle._text = "서버가 응답이 없습니다.\n서버가 업데이트 중 일 수 있습니다.\n다시 시도 하시겠습니까?";
				}
			}
			
			// 영어 빈약 세트
			else
			{
				if (_type == 1)
				{
					// 다운로드 취소 하고 종료 할거임?
					_msgRTtitle._text = "Are you sure you want to cancel\ndownloading and exit?";
				}
				else if (_type == 2)
				{
					// 다운로드에 실패하였습니다. 다시 도전 할거임?
					_msgRTtitle._text = "Downloading failed..\nWill you try it again?";
				}
				else
				{
					// 서버가 응답이 없습니다. 다시 도전 할거임?
					_msgRTtitle._text = "The server is not responding.\nMaybe the server is updating now.\nWill you try again?";
				}
			}

			makeTextEffect.Make(gameObject, _msgRTtitle);
			//-----------------------------------------------------------------
		}
		//-------------------------------------------------------- 그리기 루틴까지는 진행
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		
		// 알파 페이드
		if (_FadeCross == FadeType.Alpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;
			
			//현재 수치
			_v = gu._v3one * Mathf.Lerp(_tabletUIScale, 1f, gu.LerpSin(_FadeAdv));
			_v.z = 1f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase child in _child)
				{
					// Skips this window, which is also listed in _child.
					if (child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		
		// 역 알파 페이드
		else if (_FadeCross == FadeType.IAlpha)
		{
			// 중심점 설정
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;

			// x나 y를 찌그러뜨리며 커집니다.
			_v = gu._v3one * Mathf.Lerp(1f, _tabletUIScale, gu.LerpSinI(_FadeAdv));
			_v.z = 1f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			
			// UI 카메라에 상관없이 원래 위치에 그리기 위해서 역행렬로 곱해서 카메라 좌표계에서 원래 좌표계로 되돌린다.
			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			
			// 차일드가 있으면 아래로 전해준다.
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase child in _child)
				{
					// 이미 포문중이니까 해당 하지 않음
					if (child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		
		// 페이드 없음
		else _winTransform = Matrix4x4.identity;
	}
	
	//-------------------------------------------------------------------------
	// 자막을 그려준다.
	//-------------------------------------------------------------------------
	public void DrawItem(bool Draw)
	{
		if (Draw == false) return; 

		// 메인 메시지
		if (_msgRTtitle._rt != null) gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1f, _CurColor, true, _UsingViewport);
	}
	
	//=========================================================================
	// 드로잉 펑션 : 그리기 전에 행렬을 일제 변경한다.
	//=========================================================================
	void DrawSt(bool Draw)
	{
		if (Draw == false) return; 
	
		// Applies the centred fade matrix to everything drawn after it.
		GUI.matrix = _winTransform;
	}
	
	//=========================================================================
	void DrawEd(bool Draw)
	{
		if (Draw == false) return; 
		
		GUI.matrix = Matrix4x4.identity;
	}
}
