using UnityEngine;

public class btn_connect : BtnLobbyBaseAnimFlash
{
	public btn_nextFrameFlash _notice;
	public TextEffectEleBtn _msgButton;

	public btn_connect(){}

	//로비 종료.
	public override bool Close(bool sort)
	{
		_msgButton.Destroy();

		//베이스를 호출한다.
		return base.Close(sort);
	}

	void Start()
	{
		_msgButton.Init(this);
		//대기를 위해 숨긴다.
		_setHide = true;
		_effEnable = false;
		//버튼 기본 초기화.
		Init_BtnLobbyBaseAnim();
		//대기 공지.
		_notice._setHide = true;
		_notice._effEnable = false;
	}

	void Update()
	{
		//초기 등장이 아니고 대기.
		if(!_Show && scene_lobby._firstNoticeLoad != 0.0f)
		{
			// The countdown runs only while the button is not yet shown; clamping to zero stops
			// it, so the notice preload fires once.
			scene_lobby._firstNoticeLoad -= gu._uiDeltaTime;
			if(scene_lobby._firstNoticeLoad < 0.0f)
			{
				scene_lobby._firstNoticeLoad = 0.0f;
				//공지 텍스쳐를 선 요청한다.
				wwwView_win.wwwPreLoad(this,scene_lobby._this._noticePath,scene_lobby._this._notice[scene_lobby._this._setNotice],true,false);
			}
		}

		if(_msgButton.Make(this))
		{
			//버튼 기본 초기화.
			Init_BtnBasePressAnim(false);
		}

		//화면이동값이 없거나. 화면이 보이지 않을때.
		if(HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1)
		{
			// A frame that is sliding or hidden cannot hold a press, so any pressed or released
			// state drops back to enabled.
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

		//비활성이 아니면.
		if(_BtnStat != BtnStat.BtnStat_D)
		{
			// Connecting only on the release state R1 with _isPressed still false means one tap
			// starts one connect attempt.
			if(_frame.IsShow() != 0 && _Enable && !_isPressed && _BtnStat == BtnStat.BtnStat_R1)
			{
				_isPressed = true;
				netPeer._this.TryConnect(true);
			}
			// Only a clean disconnect with no connect exception makes the button visible and
			// pressable again; any other state keeps it held.
			if(netPeer._this != null && netPeer.GetPeer() != null && netPeer.GetPeer().PeerState == ExitGames.Client.Photon.PeerStateValue.Disconnected && !netPeer._this._isExceptionOnConnect)
			{
				_setHide = false;
				_effEnable = true;
				_isPressed = false;

				//대기 공지
				_notice._setHide = false;
				_notice._effEnable = true;
				if(scene_lobby._this!=null && scene_lobby._curFrameType == frameType.Connect)
				{
					wwwView_win.wwwPreLoad(this,scene_lobby._this._noticePath,scene_lobby._this._notice[0],true,false);
				}
			}
			else
			{
				_isPressed = true;
				//설치 화면으로 넘어가기 대기.
				if(_Show && netPeer._this != null && scene_lobby._this != null)
				{
					//대기목록에 추가한다.
					wwwView_win.wwwPreLoad(this,scene_lobby._this._noticePath,scene_lobby._this._notice[0],true,false);
				}
			}

			//비활성 로컬 스테이터스를 설정하지 않으면 누른 뒤 풀리지 않는다.
			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_E);
		}

		//화면이 보이지 않으면 무시.
		if(_frame.IsShow() == 0){return;}

		_animTRS.Update(Quaternion.identity,1.0f - _press / _pressDepth,gu._uiDeltaTime);

		//버튼 기본 애니메이션.
		AnimButton();

		_msgButton.SetButtonDisableColor(this,ref _curColor);
	}
}
