/*
 * Drives a button in the upgrade window that starts a plain upgrade or, when _extraCost is set, a
 * paid boost costing cash or gold. Start places the button from the screen edges, scales the label
 * offsets and hooks DrawItem. Each frame, Update rebuilds its two text labels when the button is
 * shown, picks an enabled or disabled state from the parent's upgrade data, and on release claims
 * the shared _lockButton before calling the parent's StartUpgrade. _isPressed is 0 when idle, 1
 * when pressed and -1 while a store window is open.
 */
using UnityEngine;

public class upgrade_btn_upgrade : BtnBasePressAnim
{
	public float _vY1 = -14f;
	public float _vX1 = 0f;
	public float _vY2 = 10f;
	public float _vX2 = 0f;
	/// <summary>
	/// An x of float.MaxValue marks the label centre as not yet computed; DrawItem fills it on the
	/// first draw and reuses it afterwards.
	/// </summary>
	private Vector3 _btnPos = new Vector3(float.MaxValue,0,0);
	private Color _color2 = gu._colorWhite;
	public bool _extraCost;
	private upgrade_win _parent;
	private int _isPressed = 0;
	private bool _wasCreated = false;
	public TextEffectEleRT _msgRT1;
	public TextEffectEleRT _msgRT2;

    public void Destroy()
    {
		_wasCreated = false;
		_msgRT1.Destroy();
		_msgRT2.Destroy();
    }

	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}

    void Start()
	{
		Init_BtnBasePressAnim(false);
		if (_extraCost)
		{
			// The extra-cost button's x is counted from the right edge, so with a screen width of
			// 1280 and _PosSize.x of 200 it sits at 1080; y is counted from the bottom for both
			// buttons.
			_PosSize.x = UIElement._screenW - _PosSize.x;
		}

		_PosSize.y = UIElement._screenH - _PosSize.y;
		if(SetCurUIScale())
		{
			_vX1 = GetUIScale(_vX1);
			_vY1 = GetUIScale(_vY1);
			_vX2 = GetUIScale(_vX2);
			_vY2 = GetUIScale(_vY2);
		}
		SetDrawFunc(DrawItem);
		_parent = (upgrade_win)_Parent;
		// If this button already holds the lock when it starts, it begins drawn pressed.
		if(_lockButton == (BtnBase)this)
		{
			_isPressed = 1;
			_press = _pressDepth;
		}
	}

	public void UnlockButton2()
	{
		_isPressed = 0;
	}

	void Update()
	{
		// Labels are destroyed when the button hides or the device resets, so they are rebuilt
		// from fresh data on the next show.
		if ((!_Show && _wasCreated) || uim._resetDependentDevice)
		{
			_wasCreated = false;
			if (_msgRT1._text.Length > 0)
			{
				_msgRT1.Destroy();
			}
			if (_msgRT2._text.Length > 0)
			{
				_msgRT2.Destroy();
			}
		}
		if (_Show && !_wasCreated)
		{
			_wasCreated = true;
			if (_parent._protoU != null)
			{
				if (!_extraCost)
				{
					string text;
					if (_parent._protoU._succRate > 0f)
						text = ((int)(_parent._protoU._succRate * 100f + 0.5f)) + LanguageManager.getText("btn_upgrade_1_rate");
					else
						text = LanguageManager.getText("btn_upgrade_1_???");
					_msgRT1._text = text;
					if (_msgRT1._text.Length > 0)
					{
						makeTextEffect.Make(base.gameObject, _msgRT1);
					}
					_msgRT2._text = "@btn_upgrade_start";
					if (_msgRT2._text.Length > 0)
					{
						makeTextEffect.Make(base.gameObject, _msgRT2);
					}
				}
				else if (_parent._protoU._cash > 0)
				{
					// A new-item upgrade whose _upgradeValue1M is above 1 uses the second boost
					// label.
					_msgRT1._text = (_parent._protoU._upgradeType== upgradeType.newItem && _parent._protoU._upgradeValue1M > 1)?"@btn_upgrade_boost2":"@btn_upgrade_boost";
					if (_msgRT1._text.Length > 0)
					{
						makeTextEffect.Make(base.gameObject, _msgRT1);
					}
					_color2 = gu._colorGem;
					_msgRT2._text = _parent._protoU._cash + UIManagerGame._this._s_cash;
					if (_msgRT2._text.Length > 0)
					{
						makeTextEffect.Make(base.gameObject, _msgRT2);
					}
				}
				else if (_parent._protoU._gold > 0)
				{
					_msgRT1._text = (_parent._protoU._upgradeType== upgradeType.newItem && _parent._protoU._upgradeValue1M > 1)?"@btn_upgrade_boost2":"@btn_upgrade_boost";
					if (_msgRT1._text.Length > 0)
					{
						makeTextEffect.Make(base.gameObject, _msgRT1);
					}
					_color2 = gu._colorGold;
					_msgRT2._text = _parent._protoU._gold + UIManagerGame._this._s_gold;
					if (_msgRT2._text.Length > 0)
					{
						makeTextEffect.Make(base.gameObject, _msgRT2);
					}
				}
			}
		}
		if (_deferredDrawCount > 0) // z-Order
			return;
		if (_BtnStat == BtnStat.BtnStat_P1)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
		if (_parent._protoU == null || (_extraCost && _parent._protoU._succRate < 0f)) // maxed out
		{
			_Show = false;
		}
		else if (_extraCost && _parent._protoU._cash == 0 && _parent._protoU._gold == 0) // we are upgrading so no gem/gold cost for raise % btn
		{
			_BtnStat = BtnStat.BtnStat_E;
			SetDrawBtnStat(BtnStat.BtnStat_D);
		}
		else
		{
			_Show = true;
			if (_parent._needNum != 0)
			{
				_BtnStat = BtnStat.BtnStat_E;
				SetDrawBtnStat(BtnStat.BtnStat_E);
			}
			else
			{
				// This branch disables the button only when all of these hold: another button
				// holds the lock while this one is unpressed; an upgrade is running, the rate is
				// above 0.99, or a plain button sees _upgrading at 1 or 11; and the state is not
				// already BtnStat_D.
				if ((_parent._protoU == null || (_isPressed == 0 && _lockButton != null && _lockButton != (BtnBase)this)) && (_parent._protoU == null || _parent._uprgadeEndTime2 > 0f || _parent._item._uprgadeRate > 0.99 || _parent._item._upgrading==2 || ((_parent._item._upgrading==1 || _parent._item._upgrading==11) && !_extraCost)) && _BtnStat != BtnStat.BtnStat_D)
				{
					_BtnStat = BtnStat.BtnStat_E;
					SetDrawBtnStat(BtnStat.BtnStat_E);
				}
				else
				{
					if (_isPressed == 0 || _lockButton != (BtnBase)this)
					{
						// allow extra (without having pressed main button)
						if (_extraCost || _parent._upgrade2 != _lockButton)
						{
							if (_BtnStat == BtnStat.BtnStat_R1)
							{
								_isPressed = 1;
								if (_extraCost)
								{
									// The cost is checked against the player's balance. If there
									// is too little, the store window opens, with cash checked
									// before gold, and _isPressed becomes -1 so no upgrade starts.
									if (_parent._protoU._gold > netPeer._this._gold || _parent._protoU._cash > netPeer._this._cash)
									{
										_isPressed = -1;
										if (_parent._protoU._cash > netPeer._this._cash)
											UIManagerGame._this.CreateWin_GotoStore(9400, "#gotoStore_msg14", UIManagerGame._this._winInvenUpgrade);
										else if (_parent._protoU._gold > netPeer._this._gold)
											UIManagerGame._this.CreateWin_GotoStore(9300, "#gotoStore_msg13", UIManagerGame._this._winInvenUpgrade);
									}
									else
									{
										_lockButton = this;
										
										_parent.StartUpgrade(_extraCost);
									}
								}
								else
								{
									_lockButton = this;
									
									_parent.StartUpgrade(_extraCost);
								}
							}
						}
					}
					if (_lockButton == (BtnBase)this)
						_lockBtn_ignWaiting=true;
					// The button stays drawn pressed while it holds the lock, even after release.
					SetDrawBtnStat(_isPressed != 0 || _lockButton == (BtnBase)this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_N);
				}
			}
		}
		// wait for response
		if (UIManagerGame._this != null && UIManagerGame._this._winGotoStore==null && _parent._upgrade1 != _lockButton && _parent._upgrade2 != _lockButton)
		{
			WaitResponse();
		}

		// Once the store window closes, the button goes back to idle so it can be pressed again.
		if (_isPressed == -1 && UIManagerGame._this != null && UIManagerGame._this._winGotoStore != null && UIManagerGame._this._winGotoStore._IsStClose)
		{
			UnlockButton2();
		}

		AnimButton();
	}

	void DrawItem(bool Draw)
	{
		if(!Draw)
			return;
		
		if (_parent._protoU != null)
		{
			if(_btnPos.x == float.MaxValue)
			{
				_btnPos.x = _CurPS.x + _CurPS.width * 0.5f;
				_btnPos.y = _CurPS.y + _CurPS.height * 0.5f;
				_btnPos.z = 1;
			}
			// The scale maps the button's current rectangle to gu.ps_, and labels are placed
			// relative to the stored centre.
			gu._tmpV3.x = gu.ps_.width / _CurPS.width;
			gu._tmpV3.y = gu.ps_.height / _CurPS.height;
			gu._tmpV3.z = 1;
			GUI.matrix = Matrix4x4.TRS(_btnPos, gu._qIdentity, gu._tmpV3);
			if (_msgRT1._rt != null)
			{
				// Halving the texture width with >> 1 centres each label horizontally on _vX1 or
				// _vX2.
				gu.DrawTexture(_msgRT1._rt, _vX1 - (_msgRT1._rt.width >> 1), _vY1, _curColor, true, _UsingViewport);
			}
			if (_msgRT2._rt != null)
			{
				gu.DrawTexture(_msgRT2._rt, _vX2 - (_msgRT2._rt.width >> 1), _vY2, _curColor * _color2, true, _UsingViewport);
			}
			// The matrix is reset so that later GUI drawing is not moved or scaled.
			GUI.matrix = Matrix4x4.identity;
		}
	}
}
