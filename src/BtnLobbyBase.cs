/*
 * Lobby button that attaches itself to one of the scene_lobby frames, chosen by _frameType, and
 * follows that frame's visibility and slide. Init_BtnLobbyBase runs from Start: it picks the
 * frame, adjusts _PosSize once for the element type, and registers DrawUpdate. The adjustment
 * either flips bottom elements or rescales the rect around the screen center by screen ratio. On
 * each draw, DrawUpdate hides the button while its frame is hidden and otherwise shifts _CurPS.y
 * by the frame's matching slide offset.
 */
using UnityEngine;

public class BtnLobbyBase : BtnBase
{
	public frameType _frameType;
	public frameEleType _eleType;
	public bool _setUnderWindow;
	public bool _convexFrame;	// 프레임의 슬라이드에 굴곡을 준다.

	public BtnLobbyBaseAnim[] _pressedSub;
	
	protected HorizontalFrame _frame;
	protected bool _isPressed;
	protected float _s1;

    void Start ()
    {
		Init_BtnLobbyBase();
    }

	public void Init_BtnLobbyBase()
	{
		// R keeps the authored rect, because the scaling branches below read the unscaled x and y
		// from it after _PosSize has started to change.
		Rect R = _PosSize;

		// Starts hidden; DrawUpdate turns it on only while the frame is showing.
		_Show = false;
		Init_BtnBase();
		_underWindow = _setUnderWindow;

		// The three ZoneSelect types all map to the same _zoneSelect frame.
		if (_frameType == frameType.Connect) 					_frame = scene_lobby._this._connect;
		else if (_frameType == frameType.Login) 				_frame = scene_lobby._this._login;
		else if (_frameType == frameType.Account) 				_frame = scene_lobby._this._account;
		else if (_frameType == frameType.DailyNotice) 			_frame = scene_lobby._this._dailyNotice;
		else if (_frameType == frameType.CharCreate) 			_frame = scene_lobby._this._charCreate;
		else if (_frameType == frameType.CharChoose) 			_frame = scene_lobby._this._charChoose;
		else if (_frameType == frameType.GameList) 				_frame = scene_lobby._this._gameList;
		else if (_frameType == frameType.InGameRoom) 			_frame = scene_lobby._this._inGameRoom;
		else if (_frameType == frameType.SingleGameType) 		_frame = scene_lobby._this._singleGameType;
		else if (_frameType == frameType.GameDS) 				_frame = scene_lobby._this._gameDS;
		else if (_frameType == frameType.GameIW) 				_frame = scene_lobby._this._gameIW;
		else if (_frameType == frameType.GameCreate) 			_frame = scene_lobby._this._gameCreate;
		else if (_frameType == frameType.GameCreate2) 			_frame = scene_lobby._this._gameCreate2;
		else if (_frameType == frameType.GameTypeSelect) 		_frame = scene_lobby._this._gameTypeSelect;
		else if (_frameType == frameType.ZoneSelect) 			_frame = scene_lobby._this._zoneSelect;
		else if (_frameType == frameType.ZoneSelectRaid) 		_frame = scene_lobby._this._zoneSelect;
		else if (_frameType == frameType.ZoneSelectPvP) 		_frame = scene_lobby._this._zoneSelect;

		// Bottom elements are authored as a distance from the bottom edge, and this converts y to
		// a top-based coordinate. For example, y 20 with height 60 on a 720-high screen gives 640.
		if (_eleType == frameEleType.Bottom || _eleType == frameEleType.BottomBG) _PosSize.y = UIElement._screenH - _PosSize.y - _PosSize.height;
		else if (_eleType == frameEleType.BGRatio || _eleType == frameEleType.BGRatio2)	{
			float s;
			float sw = 1f;
			float sh = 1f;

			// At exactly 1280x720 both factors stay 1. Otherwise s shrinks the UI for tablet
			// landscape or taller ratios. For example, 1920x1080 with the tablet branch not taken
			// gives s 1, sw 0.5625/0.5625 = 1 and sh 1080/720 = 1.5.
			if (UIElement._screenW != 1280 || UIElement._screenH != 720) {
				if (!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio) s = 0.82f;	//	tablet용 UI 비율
				else if (UIElement._screenRatio >= 0.65625f) s = 0.9f;										//	HVGA 비율
				else s = 1f;

				sw = UIElement._screenRatio/0.5625f*s;
				sh = (float)UIElement._screenH/720f*s;
			}

			// Positions are offsets from the screen center scaled by sh, except that BGRatio2
			// scales y by sw. Width and height always use sw.
			_PosSize.x = R.x*sh + UIElement._screenCX;
			if (_eleType == frameEleType.BGRatio) _PosSize.y = R.y*sh + UIElement._screenCY;
			else _PosSize.y = R.y*sw + UIElement._screenCY;
			_PosSize.width *= sw;
			_PosSize.height *= sw;
		} else if (_eleType == frameEleType.BGRatioY) {
			float s;
			float sw = 1f;
			float sh = 1f;
			
			if (UIElement._screenW != 1280 || UIElement._screenH != 720) {
				if (!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio) s = 0.82f;	//	tablet용 UI 비율
				else if (UIElement._screenRatio >= 0.65625f) s = 0.9f;										//	HVGA 비율
				else s = 1f;
				
				sw = UIElement._screenRatio/0.5625f*s;
				sh = (float)UIElement._screenH/720f*s;
			}
			
			// Only y moves here, anchored at 1.1 times the center height; sw is also stored in
			// _s1.
			_PosSize.y = R.y*sh + UIElement._screenCY*1.1f;
			_PosSize.width *= sw;
			_PosSize.height *= sw;
			_s1 = sw;
		}
		
		SetDrawStFunc(new BtnBase.DrawStFunc(DrawUpdate));
	}

	void DrawUpdate(bool Draw)
	{
	    if (Draw == false) return;

		// Bottom types add the slide minus the screen height, which matches the top-based y set up
		// in Init.
		if (_frame.IsShow() == 0) _Show = false;
		else {
			_Show = true;

			if (_eleType == frameEleType.Top) _CurPS.y += _frame._slide_t;
			else if (_eleType == frameEleType.TopBG) _CurPS.y += _frame._slide_tBG;
			else if (_eleType == frameEleType.Bottom) _CurPS.y += _frame._slide_b - UIElement._screenH;
			else if (_eleType == frameEleType.BottomBG) _CurPS.y += _frame._slide_bBG - UIElement._screenH;
		}
	}

}
