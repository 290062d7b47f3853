using UnityEngine;
using System;

/// <summary>
/// One slot of the disassembly window (gameInvenDisasm_win): it shows the item put at its place,
/// and tapping it opens that item's detail window once (the detail window clears _isPressed when
/// it closes). An empty slot shows only its frame.
/// </summary>
public class disasm_btn_item : BtnBasePressAnim
{
	[NonSerialized] public itemData _item;
	[NonSerialized] public bool _isPressed;

	private void Start()
	{
		Init_BtnBasePressAnim(false);
	}

	private void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		// An empty slot takes no press.
		_Enable = _item != null;

		// lock
		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (!_isPressed && _item != null && _BtnStat == BtnStat.BtnStat_R1)
		{
			// Only one detail window at a time; an existing one is closed first.
			if (UIManagerGame._this._winItemDetail1 != null) { UIManagerGame._this._winItemDetail1.CloseWin(); }
			UIManagerGame._this.CreateWin_ItemDetail1(this, _item, 30);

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
			// Shrinks the image by the press offset on every side, e.g. press 2 on a 90 wide slot
			// gives 86.
			float py = _press;
			gu._tmpR.x = _CurPS.x + py;
			gu._tmpR.y = _CurPS.y + py;
			py *= -2;
			gu._tmpR.width = _CurPS.width + py;
			gu._tmpR.height = _CurPS.height + py;
			gu.DrawGameItem(itemDrawType.Default, statType.none, _item, gu._tmpR.x, gu._tmpR.y, gu._tmpR.width, gu._tmpR.height, _curColor * _CurColor, true, _UsingViewport, false, false);
		}
	}
}
