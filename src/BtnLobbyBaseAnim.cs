/*
 * Lobby button tied to one of scene_lobby's frames by _frameType, following that frame's
 * visibility, slide offsets and fade. Init_BtnLobbyBaseAnim picks the frame, rewrites _PosSize
 * once according to _eleType and registers DrawUpdate. Each draw pass, DrawUpdate hides the button
 * while the frame is hidden or _setHide is set, and otherwise shifts _CurPS by the frame's slide.
 * DrawButtonSt applies the fade and returns false to skip negligible draws, saving _CurPS before
 * _animTRS may rewrite it; DrawButtonEd restores it and the GUI matrix.
 */
using UnityEngine;


public class BtnLobbyBaseAnim : BtnBasePressAnim
{
	public animTRS		_animTRS;
	public frameType	_frameType;
	public frameEleType	_eleType;
	public bool			_setUnderWindow;
	public bool			_convexFrame;
	public bool			_frameFadeColor;
	public BtnLobbyBaseAnim[]	_pressedSub;
	[System.NonSerialized]
	public bool			_isPressed;
	[System.NonSerialized]
	public bool			_setHide;
	
	protected HorizontalFrame	_frame;
	protected float				_s1;
	private Rect				_SavePS;
	
	private void Start()
	{
		Init_BtnLobbyBaseAnim();
	}
	
	public void Init_BtnLobbyBaseAnim()
	{
		// Rect is a struct, so org keeps the authored values; the BGRatio branches take position
		// from it while width and height are scaled in place.
		Rect	org = _PosSize;
		
		_Show = false;
		Init_BtnBasePressAnim(false);
		_animTRS.Init(false);
		
		_underWindow = _setUnderWindow;
		// While_4_10 starts on the character-choose frame and is re-resolved every draw;
		// ZoneSelectRaid and ZoneSelectPvP share the zone-select frame.
		if (_frameType == frameType.Connect) {
			_frame = scene_lobby._this._connect;
		} else if (_frameType == frameType.Login) {
			_frame = scene_lobby._this._login;
		} else if (_frameType == frameType.Account) {
			_frame = scene_lobby._this._account;
		} else if (_frameType == frameType.DailyNotice) {
			_frame = scene_lobby._this._dailyNotice;
		} else if (_frameType == frameType.CharCreate) {
			_frame = scene_lobby._this._charCreate;
		} else if (_frameType == frameType.CharChoose) {
			_frame = scene_lobby._this._charChoose;
		} else if (_frameType == frameType.While_4_10) {
			_frame = scene_lobby._this._charChoose;
		} else if (_frameType == frameType.GameList) {
			_frame = scene_lobby._this._gameList;
		} else if (_frameType == frameType.InGameRoom) {
			_frame = scene_lobby._this._inGameRoom;
		} else if (_frameType == frameType.SingleGameType) {
			_frame = scene_lobby._this._singleGameType;
		} else if (_frameType == frameType.GameDS) {
			_frame = scene_lobby._this._gameDS;
		} else if (_frameType == frameType.GameIW) {
			_frame = scene_lobby._this._gameIW;
		} else if (_frameType == frameType.GameCreate) {
			_frame = scene_lobby._this._gameCreate;
		} else if (_frameType == frameType.GameCreate2) {
			_frame = scene_lobby._this._gameCreate2;
		} else if (_frameType == frameType.GameTypeSelect) {
			_frame = scene_lobby._this._gameTypeSelect;
		} else if (_frameType == frameType.ZoneSelect) {
			_frame = scene_lobby._this._zoneSelect;
		} else if (_frameType == frameType.ZoneSelectRaid) {
			_frame = scene_lobby._this._zoneSelect;
		} else if (_frameType == frameType.ZoneSelectPvP) {
			_frame = scene_lobby._this._zoneSelect;
		}
		
		if (_eleType == frameEleType.Bottom || _eleType == frameEleType.BottomBG) {
			// Bottom elements measure y from the screen's bottom edge: with _screenH 720, y 20 and
			// height 60, the top lands at 640.
			_PosSize.y = UIElement._screenH - _PosSize.y - _PosSize.height;
		} else if (_eleType == frameEleType.BGRatio || _eleType == frameEleType.BGRatio2) {
			float	UIScale = 1.0f;
			float	bgRatioY = 1.0f, s1 = 1.0f;
			// Scaling applies only away from the 1280x720 reference. Example: with _screenH 1080,
			// _screenRatio 0.5625 and neither threshold met, UIScale stays 1, bgRatioY is 1 and s1
			// is 1.5, so positions spread by 1.5 while size is unchanged.
			if (UIElement._screenW != 1280.0f || UIElement._screenH != 720.0f) {
				if (!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio) {
					UIScale = 0.82f;
				} else if (UIElement._screenRatio >= 0.65625f) {
					UIScale = 0.9f;
				}
				bgRatioY = (UIElement._screenRatio / (720.0f/1280.0f)) * UIScale;
				s1 = UIElement._screenH / 720.0f * UIScale;
			}
			// Position is an offset from the screen centre scaled by s1; BGRatio2 scales y by
			// bgRatioY instead.
			_PosSize.x = org.x * s1 + UIElement._screenCX;
			if (_eleType == frameEleType.BGRatio)
				_PosSize.y = org.y * s1 + UIElement._screenCY;
			else
				_PosSize.y = org.y * bgRatioY + UIElement._screenCY;
			_PosSize.width *= bgRatioY;
			_PosSize.height *= bgRatioY;
		} else if (_eleType == frameEleType.BGRatioY) {
			float	UIScale = 1.0f;
			float	bgRatioY = 1.0f, s1 = 1.0f;
			if (UIElement._screenW != 1280.0f || UIElement._screenH != 720.0f) {
				if (!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio) {
					UIScale = 0.82f;
				} else if (UIElement._screenRatio >= 0.65625f) {
					UIScale = 0.9f;
				}
				bgRatioY = (UIElement._screenRatio / (720.0f/1280.0f)) * UIScale;
				s1 = UIElement._screenH / 720.0f * UIScale;
			}
			if (_frameType == frameType.GameDS && UIElement._screenRatio >= _tabletUIRatio) {
				bgRatioY *= 1.18f;
			}
			// x stays as authored here, and y is placed from 1.1 times the centre line.
			_PosSize.y = org.y * s1 + UIElement._screenCY * 1.1f;
			_PosSize.width *= bgRatioY;
			_PosSize.height *= bgRatioY;
			_s1 = bgRatioY;
		}
		
		SetDrawStFunc(DrawUpdate);
	}
	
	private void DrawUpdate(bool Draw)
	{
		if (!Draw)
			return;
		
		// 4vs10 때는 대전하러가기, 게임종류선택 프레임
		if (_frameType == frameType.While_4_10) {
			_frame = scene_lobby._this._charChoose;
			if (scene_lobby._this._gameTypeSelect.IsShow() != 0)
				_frame = scene_lobby._this._gameTypeSelect;
		}

		if (_frame.IsShow() == 0 || _setHide) {
			// The press is released and alpha zeroed only on the shown-to-hidden transition, so a
			// held press does not survive the frame closing.
			if (_Show) {
				PressRelease();
				_CurColor.a = 0;
			}
			
			_Show = false;
			return;
		}
		
		_Show = 	true;
		if (_eleType == frameEleType.Top) {
			_CurPS.y += _frame._slide_t;
		} else if (_eleType == frameEleType.TopBG) {
			_CurPS.y += _frame._slide_tBG;
		} else if (_eleType == frameEleType.Bottom) {
			// Bottom offsets are relative to screen height, so a _slide_b equal to _screenH leaves
			// the button where Init placed it.
			_CurPS.y += _frame._slide_b - UIElement._screenH;
		} else if (_eleType == frameEleType.BottomBG) {
			_CurPS.y += _frame._slide_bBG - UIElement._screenH;
		}
	}
	
	public override bool DrawButtonSt()
	{
		if (_frameFadeColor) {
			// Mathf.Lerp clamps t, so the colour moves from the convex background colour to the
			// button's own by alpha 1, while the doubled alpha already reaches 1 at 0.5; below
			// 1/255 nothing is drawn.
			float	alpha = HorizontalFrame._fadeAdv1 * 2;
			if (alpha <= 1.0f/255.0f)
				return false;
			
			_curColor.r = Mathf.Lerp(UIManagerGame._this._bgColorConvex.r, _curColor.r, alpha);
			_curColor.g = Mathf.Lerp(UIManagerGame._this._bgColorConvex.g, _curColor.g, alpha);
			_curColor.b = Mathf.Lerp(UIManagerGame._this._bgColorConvex.b, _curColor.b, alpha);
			_curColor.a = alpha * 2;
		} else if (_convexFrame) {
			if (_frameType == frameType.While_4_10) {
				// The 4-vs-10 button fades only while _charChooseTrans is 0.
				if (scene_lobby._charChooseTrans == 0) {
					_curColor.a *= HorizontalFrame._fadeAdv3;
					if (_curColor.a <= 1.0f/255.0f)
						return false;
				}
			} else {
				_curColor.a *= HorizontalFrame._fadeAdv2;
				if (_curColor.a <= 1.0f/255.0f)
					return false;
			}
		}
		
		// SetGUIMatrix takes _CurPS by ref, so it is saved here for DrawButtonEd to restore.
		_SavePS = _CurPS;
		_animTRS.SetGUIMatrix( transform, ref _CurPS );
		return true;
	}
	
	public override void DrawButtonEd()
	{
		_CurPS = _SavePS;
		_animTRS.ResetGUIMatrix();
	}
}
