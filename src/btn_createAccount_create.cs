using UnityEngine;
using System.Text.RegularExpressions;

//계정 버튼
public class btn_createAccount_create : BtnLobbyBaseAnimFlash
{
	//아이디 최소길이
	const int _idMinLength = 4;
	//패스워드 최소길이
	const int _pwMinLength = 4;

	//다음화면
	public frameType _nextFrameType;
	//다음화면 원본
	private frameType _orgNextFrameType;
	//다음화면 방해
	private bool _isInterceptNextFrame;

	//버튼
	public btn_lobbyText _btnID;
	public btn_lobbyText _btnPW;

	//계정 생성 완료
	private bool _createSuccess = false;
	//받아온 텍스트
	private string _createID;
	//받아온 텍스트
	private string _createPW;

	private Texture _saveTexture;

	public TextEffectEleBtn _msgButton;
	
	public btn_createAccount_create(){}

	//닫기.
	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		
		//베이스를 호출한다.
		return base.Close(sort);
	}

	//로그인 가능 화면이동
	public void InterceptNextFrame(frameType frame)
	{
		_isInterceptNextFrame = true;
		_nextFrameType = frame;
	}

	bool IsValidEmail(string str)
	{
		// Accepts a local part, an @, then either a bracketed dotted-number start or dotted name
		// labels, and ends in 2 to 4 letters or 1 to 3 digits.
		return Regex.IsMatch(str,
		                     @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
	}
	
	void Start()
	{
		_msgButton.Init(this);

		//버튼 기본 초기화.
		Init_BtnLobbyBaseAnim();

		// Keeps the inspector target so a frame set by InterceptNextFrame can be undone after one
		// use.
		_orgNextFrameType = _nextFrameType;
		
		_saveTexture = _Texture3;
	}
	
	void Update()
	{
		if(_msgButton.Make(this))
		{
			//버튼 기본 초기화.
			Init_BtnBasePressAnim(false);

			// The message rebuild can replace _Texture3, so the copy used to restore it is
			// refreshed here.
			_saveTexture = _Texture3;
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

		//구글 계정
		if(scene_lobby._this._googleAccount._isPressed)
		{
			_BtnStat = BtnStat.BtnStat_E;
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

		bool isEmpty = false;
		//이미 누르지 않았으면. 누를수 있는 상태이면.
		if(!_isPressed)
		{
			// A login result of 255 skips the input checks and only restores the texture.
			if(netPeer._this != null && netPeer._this._resultLogin == 255)
			{
				//이펙트가 끝날 구간이면 끈다.
				if(_effEnable)
				{
					if(_effMtrl._advTime < 0.1f || _effMtrl._advTime > 1.0f)
					{
						_effEnable = false;
					}
				}
				_Texture3 = _saveTexture;
			}
			//공백이 하나라도 있다면.
			else if(_btnID == null || _btnPW == null ||
			   string.IsNullOrEmpty(_btnID._text) || string.IsNullOrEmpty(_btnPW._text) ||
			   _btnID._text.Length < _idMinLength || _btnPW._text.Length < _pwMinLength)
			{
				//이펙트가 끝날 구간이면 끈다.
				if(_effEnable)
				{
					if(_effMtrl._advTime < 0.1f || _effMtrl._advTime > 1.0f)
					{
						_effEnable = false;
					}
				}

				isEmpty = true;

				if(_Texture4 != null && _Enable && BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
				{
					BtnBase._lockButton = null;

					//최소 길이 이상 입력해주세요.
					UIManagerGame._this.CreateWin_MessagePopup(false,"@account_err3",true,false);
				}
			}
			//계정이 만들 계정과 만들 패스워드와 같다면.
			else if(_btnID == null || _btnPW == null ||
			   _createID == _btnID._text && _createPW == _btnPW._text)
			{
				//이펙트가 끝날 구간이면 끈다.
				if(_effEnable)
				{
					if(_effMtrl._advTime < 0.1f || _effMtrl._advTime > 1.0f)
					{
						_effEnable = false;
					}
				}

				isEmpty = true;

				if(_Texture4 != null && _Enable && BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
				{
					BtnBase._lockButton = null;

					if(!IsValidEmail(_btnID._text))
					{
						//ID형식에 맞지 않습니다.
						UIManagerGame._this.CreateWin_MessagePopup(false,"@account_err4",true,false);
					}
					else
					{
						UIManagerGame._this.CreateWin_MessagePopup(false,"@account_err1",true,false);
					}
				}
			}
			else
			{
				//이펙트를 다시 켠다.
				if(!_effEnable)
				{
					_effEnable = true;
					_showDir = 0;
					_effMtrl.Rewind(_stTime);
				}
				_Texture3 = _saveTexture;
			}
		}

		// Input is copied before checks so an unchanged retry is caught by the branch above on the
		// next frame.
		if(!isEmpty && _Enable && !_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;

			//들어온 계정명.
			_createID = _btnID._text;
			//만들 계정의 패스워드.
			_createPW = _btnPW._text;

			//길이가 짧거나. 아이디가 이메일 형식이 아니라면.
			if(_btnID._text.Length < _idMinLength || _btnPW._text.Length < _pwMinLength || !IsValidEmail (_btnID._text))
			{
				_isPressed = false;

				if(!IsValidEmail (_btnID._text))
				{
					//ID형식에 맞지 않습니다.
					UIManagerGame._this.CreateWin_MessagePopup(false,"@account_err4",true,false);
				}
				else
				{
					//최소 길이 이상 입력해주세요.
					UIManagerGame._this.CreateWin_MessagePopup(false,"@account_err3",true,false);
				}
			}
			else
			{
				//계정 생성을 요청한다.
				int errBug;
				// errBug 1 means the id was rejected; any other failure is shown as not yet
				// connected.
				if(!netPeer._this.SendCreateAccount(_createID,_createPW,true,out errBug))
				{
					_isPressed = false;

					if(errBug == 1)
					{
						//ID형식에 맞지 않습니다.
						UIManagerGame._this.CreateWin_MessagePopup(false,"@account_err4",true,false);
					}
					else
					{
						//아직 연결이 되지 않았다면. 연결된 뒤에 가입하십시요.
						UIManagerGame._this.CreateWin_MessagePopup(true,"@account_err5",true,false);
					}
				}
				else
				{
					//락을 걸어둔다.
					LockWin();
				}
			}
		}

		bool hideNow = false;
		//화면이 활성일떄만.
		if(_frame.IsShow() != 0 && !_createSuccess && netPeer._this != null)
		{
			//현재 상태가 캐릭 선택이거나.. 캐릭 생성이면.
			if(netPeer._status == ClientStatus._charList || netPeer._status == ClientStatus._charCreate)
			{
				_createSuccess = true;

				//화면을 숨긴다.
				_frame.Hide();
				hideNow = true;
			}
		}

		//누른상태이고 화면이 숨겨졌을때.
		if(!hideNow && _isPressed && _frame.IsHid())
		{
			_isPressed = false;
			_createSuccess = false;

			//렌더러가 꺼져있는 상태에서 명시적으로 화면을 켜줘야한다.
			scene_lobby._this.ShowFrame(_nextFrameType);

			//화면이동이 가로채졌다면 원래대로 되돌린다.
			if(_isInterceptNextFrame)
			{
				_isInterceptNextFrame = false;
				_nextFrameType = _orgNextFrameType;
			}
		}
		
		//비활성 로컬 스테이터스를 설정하지 않으면 누른 뒤 풀리지 않는다.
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
