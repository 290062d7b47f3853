using UnityEngine;
using System;

/// <summary>
/// Item shown in the upgrade window (upgrade_win places and sizes it): the item being upgraded
/// (_type 11, or 13 once every upgrade is done) or the material it needs (12). Tapping it opens the
/// item's detail window once, anchored on the button; the detail window clears _isPressed when it
/// closes.
/// </summary>
public class upgrade_btn_item : BtnBasePressAnim
{
	[NonSerialized] public itemData _item;
	[NonSerialized] public int _type;			// 11 item to upgrade, 12 material, 13 upgrades done
	[NonSerialized] public bool _isPressed;

	private void Start()
	{
		// Keeps CurPS as set by upgrade_win rather than recomputing it from PosSize.
		_ignUpdateCurPS = true;
		Init_BtnBasePressAnim(false);
	}

	private void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		if (!_isPressed && _item != null && _BtnStat == BtnStat.BtnStat_R1)
		{
			// Only one detail window at a time; an existing one is closed first.
			if (UIManagerGame._this._winItemDetail1 != null) { UIManagerGame._this._winItemDetail1.CloseWin(); }
			UIManagerGame._this.CreateWin_ItemDetail1(this, _item, _type);

			_isPressed = true;
		}

		// update
		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_N);
		AnimButton();
	}

	public override void DrawButton()
	{
		DrawBtnBasePressAnim();

		if (_item != null && _item._proto._img != null)
		{
			// The item fills the button, inset by the press offset on every side.
			float py = _press;
			gu._tmpR.x = _CurPS.x + py;
			gu._tmpR.y = _CurPS.y + py;
			py *= -2;
			gu._tmpR.width = _CurPS.width + py;
			gu._tmpR.height = _CurPS.height + py;

			itemDrawType drawType = (_type == 12) ? itemDrawType.Upgrade2 : (_type == 13) ? itemDrawType.UpgradeEnd : itemDrawType.Upgrade1;
			gu.DrawGameItem(drawType, statType.none, _item, gu._tmpR.x, gu._tmpR.y, gu._tmpR.width, gu._tmpR.height, _curColor * _CurColor, true, _UsingViewport, false, false);
		}
	}
}
