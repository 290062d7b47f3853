/// <summary>
/// Kind of coupon window (coupon_win._type), sent as key 1 of op 69. The window is opened with
/// type 1 from a notice item (coupon_win.CloseWin), and the OK button sends only GAMEPROTO.
/// </summary>
public enum COUPON_TYPE
{
	GAMEPROTO	= 1,
};
