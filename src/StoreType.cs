/// <summary>
/// Store page that UIManagerGame.CreateWin_GotoStore opens (its protoID argument): NORMAL is 0,
/// the plain store that gotoStore_win opens when no item is named, as the other callers pass for
/// a full inventory.
/// </summary>
public enum StoreType
{
	NORMAL	= 0,
};
