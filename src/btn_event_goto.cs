using UnityEngine;

public class btn_event_goto : BtnBasePressAnim
{
	//프로토(아이템) ID.
	public int _protoID;
	private bool _isPressed = false;
	//콜백을 위해 부모와 같이 필요하다.
	private event_win _parent;
	//텍스트를 출력하기 위해(스킵).
	public TextEffectEleBtn _msgButton;
	
	public btn_event_goto(){}

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		
		//베이스를 호출한다.
		return base.Close(sort);
	}
	
	void Start()
	{
		//이벤트 1(돈) _protoID가 -2인건 버튼 1의 버튼2다. 즉 돈 이벤트의 버튼 2. 타입에 따른 이벤트가 아니므로 따로 분류한다. 
		//아직 구매도 전이니 버튼이 숨는 경우도 없다.
		if(_protoID == -2)
		{
			if(netPeer._this.IsShopEvent(2))
			{
				_msgButton._text = "@btn_gotoStore_prev2";
			}
			else if(netPeer._this.IsShopEvent(1))
			{
				_msgButton._text = "@btn_gotoStore_prev1";
			}
			else
			{
				//버튼 숨기기.
				_Show = false;
			}
		}
		//이벤트 2도 이벤트 1과 같다.
		else if(_protoID == -1 && !netPeer._this.IsShopEvent(1))
		{
			_Show = false;
		}
		
		_msgButton.Init(this);
		
		//버튼 기본 초기화.
		Init_BtnBasePressAnim(false);
		
		// The parent must be an event_win; its buttons are passed on when an event window opens.
		_parent = (event_win)_Parent;
	}
	
	void LateUpdate()
	{
		if(_msgButton.Make(this))
		{
			//버튼 기본 초기화.
			Init_BtnBasePressAnim(false);
		}

		if(_deferredDrawCount > 0)
		{
			return;
		}

		//다른 버튼중 하나가 락된 버튼을 누르고 있다면.
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		//이 버튼을 눌렀으면서 눌린 상태가 아니었을떄.
		if(!_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			// The event window closes before the move, and _isPressed stays set until the target
			// runs, blocking repeated taps.
			_isPressed = true;
			
			//이벤트 화면을 닫는다.
			_parent.CloseWin();
			
			//다음 화면으로 이동시킨다.
			Goto();
		}
		
		//LateUpdate() if문.
		SetDrawBtnStat(_isPressed == this ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this,ref _curColor);
	}

	//다음 화면으로 이동
	public void Goto()
	{
		//이벤트면.(-1) 또는(-2)
		if(_protoID < 0)
		{
			ExecuteEvent();
		}
		//이벤트 아이템인 게 아닌 인벤 아이템이면.
		else
		{
			//game_inven이 없으면.
			if(UIManagerGame._this._winGameInven == null)
			{
				//다음 화면으로 넘어가는것을 블랙 페이드 아웃으로 사용한다.
				UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack,UILayer.keepLayer,ExecuteGameInven,6.0f);
			}
			else
			{
				ExecuteGameInven();
			}
		}
	}

	private void ExecuteGameInven()
	{
		_isPressed = false;

		//인벤을 열어놨으면 그냥 내부를 빠꾸 시키고
		if(UIManagerGame._this._winGameInven != null)
		{
			UIManagerGame._this._winGameInven.GotoItemList(3,_protoID,false);
		}
		//없으면 오픈
		else
		{
			UIManagerGame._this.CreateWin_GameInven(3,_protoID);
		}
	}

	/// <summary>
	/// The checks are repeated at run time because event availability can change after Start.
	/// </summary>
	private void ExecuteEvent()
	{
		//하위 화면으로 넘기고 있다.
		_isPressed = false;

		//두개의 이벤트가 있는 지 확인한다.
		//미구매 이벤트 2가 있다면.
		if(_protoID == -2)
		{
			//이벤트 2를 연다.
			if(netPeer._this.IsShopEvent(2))
			{
				UIManagerGame._this.CreateWin_Event2(_parent._btn,_parent._btn2);
			}
			//미구매 이벤트 1이 있다면.
			else if(netPeer._this.IsShopEvent(1))
			{
				//이벤트 1을 연다.
				UIManagerGame._this.CreateWin_Event1(_parent._btn,_parent._btn2);
			}
		}
		else if(_protoID == -1 && netPeer._this.IsShopEvent(1))
		{
			//이벤트 1을 연다.
			UIManagerGame._this.CreateWin_Event1(_parent._btn,_parent._btn2);
		}
	}
}
