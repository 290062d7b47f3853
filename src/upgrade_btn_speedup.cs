using UnityEngine;

/// <summary>
/// Speed-up button of the upgrade window: shown while the item's upgrade runs in the normal mode
/// (upgrading 1), it pays the upgrade row's cash price to finish it sooner. The item goes to the
/// sped-up mode (upgrading 11), the upgrade scene speeds its effect up and the server is told
/// (op 35). Short of cash, it sends the player to the store instead. upgrade_win releases it
/// (UnlockButton2) and frees its texts (Destroy) when the upgrade ends.
/// </summary>
public class upgrade_btn_speedup : BtnBasePressAnim
{
	public float _vY1 = -14f;
	public float _vX1 = 0f;
	public float _vY2 = 10f;
	public float _vX2 = 0f;
	/// <summary>
	/// float.MaxValue marks the centre as not yet computed; DrawItem fills it in once from the
	/// first drawn rectangle.
	/// </summary>
	private Vector3 _btnPos = new Vector3(float.MaxValue,0,0);
	private upgrade_win _parent;
	private int _isPressed = 0;
	private bool _wasCreated = false;
	public TextEffectEleRT _msgRT1;		// label, its text set on the prefab
	public TextEffectEleRT _msgRT2;		// price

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
		// Rebuilt while its own request is still pending, the button starts pressed so it cannot
		// send twice.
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

	/// <summary>
	/// The upgrade can be sped up while it runs in the normal mode, has not reached its end and
	/// its row has a cash price.
	/// </summary>
	bool CanSpeedUp()
	{
		return _parent._protoU != null && _parent._protoU._cash > 0 && _parent._item._upgrading == 1 &&
			_parent._item._uprgadeRate < 1f && _parent._uprgadeEndTime2 <= 0f;
	}

	void Update()
	{
		// Text render targets are freed when the button hides or the device resets, then rebuilt
		// on the next frame it is shown.
		if ((!_Show && _wasCreated) || uim._resetDependentDevice)
		{
			Destroy();
		}
		if (_Show && !_wasCreated && _parent._protoU != null)
		{
			_wasCreated = true;
			if (_msgRT1._text.Length > 0)
			{
				makeTextEffect.Make(gameObject, _msgRT1);
			}
			_msgRT2._text = _parent._protoU._cash + UIManagerGame._this._s_cash;
			makeTextEffect.Make(gameObject, _msgRT2);
		}
		// Input and state updates are skipped while drawing is deferred for z-order.
		if (_deferredDrawCount > 0)
			return;
		if (_BtnStat == BtnStat.BtnStat_P1)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}

		// Shown while its own request waits, or while the upgrade can still be sped up.
		_Show = _lockButton == (BtnBase)this || CanSpeedUp();
		if (!_Show)
			return;

		// The normal upgrade button holds the lock while the upgrade runs; only another holder
		// blocks this one.
		if (_isPressed == 0 && _lockButton != null && _lockButton != (BtnBase)this && _lockButton != (BtnBase)_parent._upgrade1 && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		else if (_isPressed == 0 && _BtnStat == BtnStat.BtnStat_R1 && CanSpeedUp())
		{
			_isPressed = 1;
			// _isPressed = -1 keeps the button down until the store window closes.
			if (_parent._protoU._cash > netPeer._this._cash)
			{
				_isPressed = -1;
				UIManagerGame._this.CreateWin_GotoStore(9400, "#gotoStore_msg14", UIManagerGame._this._winInvenUpgrade);
			}
			else
			{
				_lockButton = this;

				_parent._item._upgrading = 11;
				if (_parent._sceneUpgrade != null)
					_parent._sceneUpgrade.UpgradeSpeedUp();
				netPeer._this.SendUpgradeItem(_parent._item._itemID, _parent._item._upgrading);
			}
		}
		SetDrawBtnStat(_isPressed != 0 || _lockButton == (BtnBase)this ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_N);

		// Only a button that sent the player to the store is released here, once that window
		// reports it is closing.
		if (_isPressed == -1 && UIManagerGame._this._winGotoStore != null && UIManagerGame._this._winGotoStore._IsStClose)
		{
			UnlockButton2();
		}

		AnimButton();
	}

	void DrawItem(bool Draw)
	{
		if(!Draw)
			return;

		if(_btnPos.x == float.MaxValue)
		{
			_btnPos.x = _CurPS.x + _CurPS.width * 0.5f;
			_btnPos.y = _CurPS.y + _CurPS.height * 0.5f;
			_btnPos.z = 1;
		}
		// The scale maps the current rectangle to gu.ps_, so the text grows and shrinks with the
		// press animation around the fixed centre.
		gu._tmpV3.x = gu.ps_.width / _CurPS.width;
		gu._tmpV3.y = gu.ps_.height / _CurPS.height;
		gu._tmpV3.z = 1;
		GUI.matrix = Matrix4x4.TRS(_btnPos, gu._qIdentity, gu._tmpV3);
		if (_msgRT1._rt != null)
		{
			// Text is centred horizontally on _vX1 by subtracting half its width.
			gu.DrawTexture(_msgRT1._rt, _vX1 - (_msgRT1._rt.width >> 1), _vY1, _curColor, true, _UsingViewport);
		}
		if (_msgRT2._rt != null)
		{
			gu.DrawTexture(_msgRT2._rt, _vX2 - (_msgRT2._rt.width >> 1), _vY2, _curColor * gu._colorGem, true, _UsingViewport);
		}
		GUI.matrix = Matrix4x4.identity;
	}
}
