/*
 * Holds one daily-gift slot in the lobby list: SetItem stores the protoDailyGift that the child
 * button reads its rewards from, and Start links the slot to its parent lobby_slot and frame,
 * once.
 */
using UnityEngine;

public class slotItem_giftList : slotItemBase 
{
	[System.NonSerialized]
	public				protoDailyGift		_gift;
	[System.NonSerialized] public	int		_setDelete;
	
	public override void	Start()
	{
		if( _initItemBtnBase ) return;
		_initItemBtnBase	= true;
		
		Init_ItemBtnBase(true);
		
		_underWindow		= true;
		_ignUpdateCurPS		= true;
		_parent				= (lobby_slot)_Parent;
		_frame				= _parent._frame;
	}
	
	public override void	SetItem(System.Object obj)
	{
		_gift				= (protoDailyGift)obj;
	}
}
