using UnityEngine;


public class btn_googleAccount : BtnLobbyBaseAnimFlash
{
	//다음화면
	public frameType _nextFrameType;
	
	//시점
	private bool _flash;

	public TextEffectEleBtn _msgButton;
	
	public btn_googleAccount(){}

	//닫기.
	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		
		//베이스를 호출한다.
		return base.Close(sort);
	}

	//구글 계정 로그인.
	public void Connected()
	{
		//눌린 상태로 숨김.
		_isPressed = true;
		//화면을 숨긴다.
		_frame.Hide();

		// Called once the Google sign-in succeeds; hiding the frame with _isPressed set leads to
		// the next-frame switch in Update.
		UIManagerGame._this.DestroyWin_WaitingMessage();
	}
	
	void Start()
	{
		//원래 위치를 저장한다.
		Rect org = _PosSize;

		_msgButton.Init(this);
		
		//버튼 기본 초기화
		Init_BtnLobbyBaseAnim();

		if(_eleType == frameEleType.BGRatio || _eleType == frameEleType.BGRatio2)
		{
			float span = 1.0f;
			float subH = 1.0f;
			float subScale = 1.0f;
			
			// At exactly 1280 by 720 all scales stay 1, so the stored layout is used as is.
			if(UIElement._screenW != 1280.0f || UIElement._screenH != 720.0f)
			{
				//가로 화면이면서 태블릿 비율 이상일때.
				if(!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio)
				{
					//텍스쳐 스케일
					span = 0.82f;
				}
				//9:14 비율 이상일때.
				else if(UIElement._screenRatio >= 0.65625f)//9:14 수치.
				{
					//텍스쳐 스케일
					span = 0.9f;
				}
				
				//실제 레이아웃 비율 / 레이아웃 비율 * 약간의 텍스쳐 사이즈 조정.
				subScale = UIElement._screenRatio / 0.5625f * span;
				// At 1440 high with span 1 the offsets double.
				subH = UIElement._screenH / 720.0f * span;
			}

			_PosSize.x = org.x * subH + UIElement._screenCX;
			//BG 라면 실제 레이아웃과 같이 보정을 받고
			if(_eleType == frameEleType.BGRatio)
			{
				_PosSize.y = org.y * subH + UIElement._screenCY;
			}
			//BG2 라면 레이아웃 보정의 비율을 따른다.
			else
			{
				// BGRatio2 offsets follow the aspect scale rather than height, so they spread with
				// ratio.
				_PosSize.y = org.y * subScale + UIElement._screenCY;
			}
			_PosSize.width *= subScale;
			_PosSize.height *= subScale;
		}
		//버튼 비율(세로) 고정 메인 배너 및 메인 버튼.
		else if(_eleType == frameEleType.BGRatioY)
		{
			float span = 1.0f;
			float subH = 1.0f;
			float subScale = 1.0f;
			
			if(UIElement._screenW != 1280.0f || UIElement._screenH != 720.0f)
			{
				if(!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio)
				{
					span = 0.82f;
				}
				else if(UIElement._screenRatio >= 0.65625f)//9:14 수치.
				{
					//텍스쳐 스케일
					span = 0.9f;
				}
				
				subScale = UIElement._screenRatio / 0.5625f * span;
				subH = UIElement._screenH / 720.0f * span;
			}
			
			// The extra 10% of the centre pushes the main banner lower.
			_PosSize.y = org.y * subH + UIElement._screenCY * 1.1f;
			_PosSize.width *= subScale;
			_PosSize.height *= subScale;
		}
	}
	
	void Update()
	{
		if(_msgButton.Make(this))
		{
			//버튼 기본 초기화.
			Init_BtnBasePressAnim(false);
		}

		//비밀번호 바꾸기 이벤트 on
		if(!_flash && SceneControl._control.ChkEventFlag(eventFlag.flag01))
		{
			_effMtrl.Rewind(1.0f);
			_flash = true;
		}
		else
		{
			_stTime = float.MaxValue;
		}

		//화면이동값이 없거나. 화면이 보이지 않을때.
		if(HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1)
		{
			if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 ||
			   _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
			{
				_BtnStat = BtnStat.BtnStat_E;
			}
		}

		//서브가 눌러져 있다면.
		foreach(BtnLobbyBaseAnim sub in _pressedSub)
		{
			if(sub._isPressed)
			{
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}

		//계정 생성 중에 실패했다면.
		if(netPeer._this != null && netPeer._status == ClientStatus._createAccountFailed)
		{
			//다시 눌릴수 있게 한다.
			_isPressed = false;
		}

		//활성이면서 눌리지 않았고. 버튼을 눌렀을떄.
		if(_Enable && !_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;

			//기본 계정을 지운다.
			if(SA_Singleton<GooglePlusAPI>.Instance != null)
			{
				SA_Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
			}

			//구글 계정 연결.
			googlePlay.GoogleAccountConnect();
		}
		
		//눌린 상태이고 화면이 숨겨졌을때.
		if(_isPressed && _frame.IsHid())
		{
			_isPressed = false;
			
			//렌더러가 꺼져있는 상태에서 명시적으로 화면을 켜줘야한다.
			scene_lobby._this.ShowFrame(_nextFrameType);

			//로그인 계정 타입을 구글로
			SaveData._loginType = 2;
		}

		//LateUpdate() if문.
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_E);

		//화면이 보이지 않으면 무시.
		if(_frame.IsShow() == 0){return;}
		
		_setHide = false;

		_animTRS.Update(Quaternion.identity,1.0f - _press / _pressDepth,gu._uiDeltaTime);
		
		//버튼 기본 애니메이션.
		AnimButton();

		_msgButton.SetButtonDisableColor(this,ref _curColor);
	}
}
