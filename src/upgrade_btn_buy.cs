using UnityEngine;

/// <summary>
/// Buy button of the upgrade window, shown by upgrade_win while the material the next upgrade
/// needs is short: it asks whether to go to the store, where the material is picked out, and
/// going there closes the upgrade window.
/// </summary>
public class upgrade_btn_buy : BtnBasePressAnim
{
	public TextEffectEleBtn		_msgButton;

	private upgrade_win			_parent;
	private bool				_isPressed;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	private void Start()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);
		_parent = (upgrade_win)_Parent;
	}

	private void LateUpdate()
	{
		// create msg
		if(_msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
		}
		// check
		if(_deferredDrawCount > 0) return;

		if(_BtnStat == BtnStat.BtnStat_P1)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
		// input
		if(_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		// The store question opens once; the button is released when that window closes.
		if(!_isPressed && _BtnStat == BtnStat.BtnStat_R1 && _parent._protoU != null && _parent._uProtoItem != null)
		{
			_isPressed = true;
			string need = LanguageManager.getText(_parent._uProtoItem._protoID.ToString(), true) + " " + _parent._needNum + LanguageManager.getText("upgrade_needCount", true);
			UIManagerGame._this.CreateWin_GotoStore(_parent._protoU._needItemID, need, UIManagerGame._this._winInvenUpgrade);
		}
		if(_isPressed && (UIManagerGame._this._winGotoStore == null || UIManagerGame._this._winGotoStore._IsStClose))
		{
			_isPressed = false;
		}

		// draw stat set
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_N);
		// button anim
		AnimButton();
		// message button anim
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
