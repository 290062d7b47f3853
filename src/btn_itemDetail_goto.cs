/*
 * Item-detail button that sends the inventory window to the list holding the shown item, then
 * closes both item detail windows. It expects its parent to be an itemDetail_win.
 */
using UnityEngine;

public class btn_itemDetail_goto : BtnBasePressAnim
{
	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	// Use this for initialization
	void Start ()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Rebuilding the text effect re-inits the press animation so it matches the new texture.
		if (_msgButton.Make(this)) {
			Init_BtnBasePressAnim(false);
		}

		if (_deferredDrawCount > 0)
			return;

		if (_BtnStat == BtnStat.BtnStat_R1) {
			// Tries list 1 first and falls back to list 2 only when the first call returns false.
			if (UIManagerGame._this._winGameInven.GotoItemList(1, 0, false, null, ((itemDetail_win)_Parent)._item._itemID) == false) {
				UIManagerGame._this._winGameInven.GotoItemList(2, 0, false, null, ((itemDetail_win)_Parent)._item._itemID);
			}

			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}

		AnimButton();
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
