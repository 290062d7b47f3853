/// <summary>
/// Argument of netPeer.IsShopEvent: 0 asks for any shop event, 2 for the gift event (level 30,
/// bits 0x18) and 3 for the super event (level 40, bits 0x60), the banner numbers that
/// wwwView_win shows for them.
/// </summary>
public enum eventListType
{
	EventList_Event	= 0,
	EventList_Gift	= 2,
	EventList_Super	= 3,
};
