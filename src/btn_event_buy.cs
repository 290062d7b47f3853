using UnityEngine;

public class btn_event_buy : BtnBasePressAnim
{
	public int _type;
	public int _protoID;
	private protoItem _proto;
	
	/// <summary>
	/// Payment state: 0 idle, -1 pressed and waiting to start, 1 started; InAppPayRelease sets it
	/// back to 0.
	/// </summary>
	private int _inAppPayments = 0;

	private bool _isPressed = false;

	public TextEffectEleBtn _msgButton;
	
	public btn_event_buy(){}

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		
		//베이스를 호출한다.
		return base.Close(sort);
	}
	
	void Start()
	{
		_proto = gProto._this.GetProtoItem(_protoID);
		_msgButton._text = _proto.GetBuyPaymentText();
		
		_msgButton.Init(this);
		
		//버튼 기본 초기화.
		Init_BtnBasePressAnim(false);
	}

	//인앱 결재 해지
	public void InAppPayRelease()
	{
		if(_inAppPayments != 0)
		{
			_inAppPayments = 0;
			
			if(BtnBase._lockButton == this)
			{
				BtnBase._lockButton = null;
			}
		}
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

		//다른 버튼중 하나가 인앱 버튼을 누르고 있다면.
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		//이미 구매한 이벤트라면 비활성.
		if((_type == 1 || _type == 3 || _type == 5) && (netPeer._this._eventId & (1 << _type)) != 0 ||
		   (_type == 2 || _type == 4 || _type == 6) && (netPeer._this._eventId & (1 << _type)) != 0)
		{
			SetCoStat(BtnStat.BtnStat_D);
		}

		//인앱 결재가 중단된 상태이면서 구매 결과가 없다면.
		if(_inAppPayments == -1 && googleBilling._init)
		{
			_inAppPayments = 1;

			//아이템 결과를 알림.
			netPeer._this.SendItemStep(1,_proto._paymentID,null);

			//해당 겨재 번호를 전하고 멀리서 해지시킨다.
			googleBilling.InAppPayBtnStartRelease(2,this);

			//되돌리기 해줄 이벤트 bit mask.
			netPeer._this._setEventId = (byte)(1 << _type);
		}

		//이 버튼을 눌렀으면서 눌린 상태가 아니었을떄.
		if(!_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;

			//구매 결과가 없는 상태이면.
			if(_inAppPayments == 0)
			{
				_inAppPayments = -1;

				//aos 결재를 위해 이 버튼에 계속 고정해둔다.이렇게 안하면 다른 인벤토리 버튼을 눌를수있다. 그렇게 되면 어떠한 버그가 생길지 모름.
				BtnBase._lockButton = this;
			}
		}

		//결제 처리가 되었다면..
		if(_isPressed && _inAppPayments == 0)
		{
			_isPressed = false;

			//락을 푼다.
			BtnBase._lockButton = null;

			//눌림 결과를 수행한다 즉 인벤 월을 생성.
			PressRelease();
		}

		//LateUpdate() if문. 혹시 모르니 서식 어지럽히지 말자.
		SetDrawBtnStat(BtnBase._lockButton == this || _isPressed == this ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this,ref _curColor);
	}

	public override void DrawButton()
	{
		//크기가 0인 상태서는 버튼을 그릴 필요가 없다.
		if(_PosSize.width == 0.0f)
		{
			return;
		}

		//LateUpdate()에서 버튼이 비활성화 되거나. 누른 상태이면.
		if(_BtnStat == BtnStat.BtnStat_D || _inAppPayments != 0)
		{
			gu._setMtrlUI = gu._mtrlUI_Monotone;

			gu._setMtrlUI.SetFloat("_Monotone",1.0f);
			gu._setMtrlUI.SetFloat("_Luminosity",1.0f);

			base.DrawButton();

			gu._setMtrlUI = null;
		}
		else
		{
			base.DrawButton();
		}
	}
}
