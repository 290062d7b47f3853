/*
 * Disassemble button for gameInvenDisasm_win. It owns a TextEffectEleBtn label and sends the
 * parent's queued items on release. It holds BtnBase._lockButton while the parent's work is
 * pending, so other buttons show state E.
 */
using UnityEngine;

public class gameInvenDisasm_btn_disasm : BtnBasePressAnim
{
    private gameInvenDisasm_win _parent;
    public TextEffectEleBtn _msgButton;

    public override bool Close(bool sort)
    {
        _msgButton.Destroy();
        return base.Close(sort);
    }
    private void Start()
    {
        _msgButton.Init(this);
        Init_BtnBasePressAnim(false);
        _parent = (gameInvenDisasm_win)_Parent;
    }
	// Update is called once per frame
	private void LateUpdate()
	{
        // The label is rebuilt before the deferred-draw check, and the press animation is
        // reinitialised whenever Make reports a change.
        if (_msgButton.Make(this, false))
            Init_BtnBasePressAnim(false);

		if (_deferredDrawCount > 0)
		    return;

        if (_parent._disasmItems.Count == 0)
            _BtnStat = BtnStat.BtnStat_D;

        // lock
        if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
        {
            _BtnStat = BtnStat.BtnStat_E;
        }

        // send packet
        if (_parent._finished == 0 && BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
        {
            BtnBase._lockButton = this;
            long item1 = _parent._disasmItems.Count > 0 ? _parent._disasmItems[0]._itemID : 0;
            long item2 = _parent._disasmItems.Count > 1 ? _parent._disasmItems[1]._itemID : 0;
            long item3 = _parent._disasmItems.Count > 2 ? _parent._disasmItems[2]._itemID : 0;
            long item4 = _parent._disasmItems.Count > 3 ? _parent._disasmItems[3]._itemID : 0;
            long item5 = _parent._disasmItems.Count > 4 ? _parent._disasmItems[4]._itemID : 0;
            netPeer._this.SendDisasmItem(item1, item2, item3, item4, item5);

            _parent.StartDisasm();
        }
        if (_parent._finished == -1)
        {
            BtnBase._lockButton = this; // wait up
        }

		// update
		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_D : BtnStat.BtnStat_N);
		AnimButton();

        _msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
