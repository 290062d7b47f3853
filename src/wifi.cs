using UnityEngine;

//=============================================================================
// wifi 확인 메세지 버튼
//=============================================================================
public class wifi_btn_continue : win_close_ani_text
{
	void Start()
	{
		// 한글풀세트
		if ((SaveData._isOk && SaveData._language == 1) || (!SaveData._isOk && Application.systemLanguage == SystemLanguage.Korean))
		{
			// 다운로드 시작하기
			_msgButton._text = "시작";
		}
		
		// 영어 빈약 세트
		else
		{
			// 다운로드 시작하기
			_msgButton._text = "START";
		}
		// Must run after _text is set. The press and lock handling come from win_close_ani_text.
		_msgButton.Init(this);
		
		// 눌림 유지 : 버튼의 뭐시기와 글자, 버튼의 상태와 글자를 참조한다.
		Init_BtnBasePressAnim();
		
		// 타블렛 세팅
		_PosSize.x *= UIElement._UIscale;
		_PosSize.y *= UIElement._UIscale;
		_PosSize.width *= UIElement._UIscale;
		// Both the position and the size are scaled, so the button moves with the tablet-scaled
		// window.
		_PosSize.height *= UIElement._UIscale;
	}
}

//=============================================================================
// wifi 확인 메세지 버튼
//=============================================================================
public class wifi_btn_quit : BtnBasePressAnim
{
	public bool				_ignLockButton;					// 버튼 락 무시
	/// <summary>
	/// Becomes true on the first release and is never reset, so the quit prompt opens only once.
	/// </summary>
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
				wifi_win _wifiwin = (wifi_win)_Parent;
				// The parent must be a wifi_win; the quit confirmation is created from its prefab.
				GameObject.Instantiate(_wifiwin._game_quit);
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
