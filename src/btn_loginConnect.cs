/*
 * Login button. It takes the ID and password from two text fields prefilled from SaveData, or,
 * with the Google login type, takes the Google account and a derived password and creates or logs
 * in. Once the client status reaches the character list or creation, it hides the frame. After the
 * hide, it shows _nextFrameType, which InterceptNextFrame can override for one use. The flash
 * effect runs only while the fields hold valid credentials that differ from the last attempt.
 */
using UnityEngine;

public class btn_loginConnect : BtnLobbyBaseAnimFlash
{
	const int _idMinLength = 4;
	const int _pwMinLength = 4;
	public frameType _nextFrameType;

	/// <summary>
	/// Frame type to restore after an intercepted one-shot target has been used.
	/// </summary>
	private frameType _orgNextFrameType;
	private bool _isInterceptNextFrame;
	public btn_lobbyText _btnID;
	public btn_lobbyText _btnPW;
	public TextEffectEleBtn _msgButton;
	
	private Texture _saveTexture;
	private bool _loginSuccess;
	private string _loginID;
	private string _loginPW;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	/// <summary>
	/// Overrides the next frame for one transition; the value set in the Inspector is restored
	/// afterwards.
	/// </summary>
	public void InterceptNextFrame(frameType frame)
	{
		_isInterceptNextFrame = true;
		_nextFrameType = frame;
	}

	void Start ()
    {
		_msgButton.Init(this);
		Init_BtnLobbyBaseAnim();

		_orgNextFrameType = _nextFrameType;
		// Keeps the normal face; _Texture4, when set, replaces it while the inputs are invalid.
		_saveTexture = _Texture3;

		SetNamePassword();
	}

	public void SetNamePassword()
	{
		if (_btnID != null && SaveData._id != null) {
			_btnID._text = SaveData._id;
		}
		if (_btnPW != null && SaveData._pw != null) {
			_btnPW._text = SaveData._pw;
		}
	}
	
	void Update ()
    {
		if (_msgButton.Make(this)) {
			Init_BtnBasePressAnim(false);
			_saveTexture = _Texture3;
		}

		// 상태 확인
		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1) {
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}
		foreach (BtnLobbyBaseAnim btn in _pressedSub) {
			if (btn._isPressed) {
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}

		// A failed login releases the press so the user can try again.
		if (netPeer._this != null && netPeer._status == ClientStatus._loginFailed) {
			_isPressed = false;
		}

		bool bDone = false;
		if (_isPressed == false) {
			if (netPeer._this != null && netPeer._this._resultLogin == 3) {
				if (_effEnable) {
					if (_effMtrl._advTime < 0.1f || _effMtrl._advTime > 1.0f) {
						_effEnable = false;
					}
				}
				_Texture3 = _saveTexture;
			}
			else if (_btnID == null || _btnPW == null || string.IsNullOrEmpty(_btnID._text) || string.IsNullOrEmpty(_btnPW._text)
				|| _btnID._text.Length < _idMinLength || _btnPW._text.Length < _pwMinLength || (_loginID == _btnID._text && _loginPW == _btnPW._text)) {
				if (_effEnable) {
					if (_effMtrl._advTime < 0.1f || _effMtrl._advTime > 1.0f) {
						_effEnable = false;
					}
				}
				if (_Texture4 != null) {
					_Texture3 = _Texture4;
				}
			}
			else {
				// Valid new credentials restart the effect once, not every frame.
				if (_effEnable == false) {
					_effEnable = true;
					_showDir = 0;
					_effMtrl.Rewind(_stTime);
				}
				_Texture3 = _saveTexture;
			}
		}

		if (bDone == false && _Enable && _isPressed == false && _BtnStat == BtnStat.BtnStat_R1) {
			_isPressed = true;

			if (SaveData.GetGoogleLoginGameCenterType())
			{
				if (SA_Singleton<GooglePlayManager>.Instance != null && SA_Singleton<GooglePlayManager>.Instance.currentAccount != null && SA_Singleton<GooglePlayManager>.Instance.currentAccount.Length > 0)
				{
					_loginID = SA_Singleton<GooglePlayManager>.Instance.currentAccount;
					// 로그인 ID를 변경할 수 없기때문에 임시 로그인 비밀번호를 고정값으로 한다
					_loginPW = string.Format("{0:X5}", (_loginID.GetHashCode() & 0xfffff));
				}
                
				int retCreate;
				
				// The first run creates an account; later runs log in.
				if (SaveData.IsFirstExec()) {
                    netPeer._this.SendCreateAccount(_loginID, _loginPW, false, out retCreate);
				}
				else {
					netPeer._this.SendLogin(false, _loginID, _loginPW, 1, false, out retCreate);
				}
			}
			else
			{
				_loginID = _btnID._text;
				_loginPW = _btnPW._text;
				if (_btnID._text.Length < _idMinLength || _btnPW._text.Length < _pwMinLength) {
					_isPressed = false;
					UIManagerGame._this.CreateWin_MessagePopup(false, "@login_msg1", true, false, null, null, false, false, true);
				}
				else {
					int ret;
					// On failure, code 1 shows a login message and any other code starts a
					// reconnection. Success locks the windows until the frame changes.
					if (netPeer._this.SendLogin(false, _loginID, _loginPW, 1, true, out ret) == false) {
						_isPressed = false;
						if (ret == 1) {
							UIManagerGame._this.CreateWin_MessagePopup(false, "@login_msg2", true, false, null, null, false, false, true);
						}
						else {
							netPeer._this.ReconnectionStep1(LanguageManager.getText("exceptionConnect1", true));
						}
					}
					else {
						BtnBase.LockWin();
					}
				}
			}
		}

		// Reaching the character list or creation hides the frame. bDone keeps the hidden-check
		// below from running in the same frame.
		if (_frame.IsShow() != 0 && _loginSuccess == false && netPeer._this != null) {
			if (netPeer._status == ClientStatus._charList || netPeer._status == ClientStatus._charCreate) {
				_loginSuccess = true;
				_frame.Hide();
				bDone = true;
			}
		}

		// 숨어지기를 기다렸다 다음 창을 생성한다.
		if (bDone == false && _isPressed && _frame.IsHid()) {
			// Clears the attempt state so the button starts fresh next time, then opens the next
			// frame.
			_loginID = null;
			_loginPW = null;
			_isPressed = false;
			_loginSuccess = false;
			
			scene_lobby._this.ShowFrame(_nextFrameType);
			if (_isInterceptNextFrame) {
				_isInterceptNextFrame = false;
				_nextFrameType = _orgNextFrameType;
			}
		}

		// Draws pressed for as long as a login attempt is in progress.
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);

		if (_frame.IsShow() == 0) // 윈도우가 열리지 않았을 때는 스테이터스 표시 갱신은 하지 않게 한다.
			return;

		_animTRS.Update(Quaternion.identity, 1.0f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();
		
		_msgButton.SetButtonDisableColor(this, ref _curColor);
    }
}
