/*
 * Item button that runs BtnBase initialization once, on Start, and registers DrawItem as its draw
 * callback. SetItem and DrawItem are left for subclasses to fill in.
 */
using UnityEngine;

public class ItemBtnBase : BtnBase {
  protected bool _initItemBtnBase = false;

  public void Init_ItemBtnBase(bool sort = false) {
    _PosSize.x += 500000;
    _PosSize.y += 500000;

    Init_BtnBase(sort);
    SetDrawFunc(DrawItem);
  }

  public virtual void Start() {
    if (_initItemBtnBase) return;
    _initItemBtnBase = true;
    Init_ItemBtnBase(false);
    // Children refresh their position and colour after this button has been initialized.
    if (_child != null) {
      foreach (BtnBase Btn in _child) {
        Btn.ButtonUpdate_PosColor();
      }
    }
  }

  public void Copy_childID_PosSize(ItemBtnBase Src) {
    _childID = Src.GetChildID();
    _PosSize = Src._PosSize;
  }

  public virtual void SetItem(object obj) { }
  public virtual void DrawItem(bool Draw) {
    if (!Draw) return;
  }
}
