/*
 * Buy button of the store purchase window. On press it locks input, then either requests a free
 * item directly or starts a billing flow for a paid one, and it keeps its pressed look while it
 * holds the lock.
 */
using UnityEngine;

public class gameStoreBuy_buy : BtnBasePressAnim
{
	public TextEffectEleBtn		_msgButton;					// ButtonDisable Message

	private gameStoreBuy_win	_parent;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	private void Start()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);
		_parent = (gameStoreBuy_win)_Parent;
	}

	private void LateUpdate()
	{
		// create msg
		if(_msgButton.Make(this, false))							//	Call per frame
		{
			Init_BtnBasePressAnim(false);
		}
		// check
		if(_deferredDrawCount > 0) return;
		// input
		if(_lockButton != null && _lockButton != this	&&
				_BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;							// disable
		}
		// Only the first press takes the lock. A payment of zero or less means a free item
		// requested by proto id; otherwise the window closes and billing starts, but only if
		// billing is initialised.
		if(_lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			_lockButton = this;
			// send buy call
			if(_parent._item._proto._payment <= 0)
			{
				netPeer._this.SendCreateItem(_parent._item._proto._protoID);
			}
			// paid
			else
			{
				if(googleBilling._init)
				{
					_parent.CloseWinImm();
					netPeer._this.SendItemStep(1, _parent._item._proto._paymentID);
					googleBilling.InAppPayBtnStartRelease(0);
				}
			}
		}

		// draw stat set
		if(_lockButton == this)
		{
			SetDrawBtnStat(BtnStat.BtnStat_P1);
		}
		else
		{
			SetDrawBtnStat(BtnStat.BtnStat_N);
		}
		// wait response
		if(_parent._item._proto._payment <= 0)
		{
			WaitResponse();
		}
		// button anim
		AnimButton();
		// message button anim
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
