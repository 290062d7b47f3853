/*
 * Slot item that holds one protoRewardDS. Start runs its setup once, guarded by _initItemBtnBase,
 * then takes the lobby_slot parent and its frame. SetItem casts the passed object to the reward.
 */
using UnityEngine;

public class slotItem_DSList : slotItemBase
{
    [System.NonSerialized]
    public protoRewardDS _itemDS;
    [System.NonSerialized]
    public int _setDelete = 0;

    public override void Start()
    {
        if (_initItemBtnBase)
        { return; }

        _initItemBtnBase = true;
        Init_ItemBtnBase(true);
        _underWindow = true;
        _ignUpdateCurPS = true;

        _parent = (lobby_slot)_Parent;
        _frame = _parent._frame;
    }

    public override void SetItem(object obj)
    {
        _itemDS = (protoRewardDS)obj;
    }
}
