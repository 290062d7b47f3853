/*
 * Shows a popup message centred on the screen, with its text rendered into a texture by
 * makeTextEffect and an optional image drawn beside it. SetImage and SetClosedFunc must be called
 * before Start, because Start reads the image position and the wait time. Each LateUpdate builds
 * or releases the text texture to match visibility, counts down the wait and auto-close timers,
 * and starts closing when the popup is pressed. Closing runs the close-start callback and then
 * CloseWin; CloseWinImm later drops the keep-alive registration and runs the closed callback.
 * DrawSt and DrawMsg form a pair: DrawSt moves _CurPS into the local space of a scaling matrix and
 * DrawMsg puts it back.
 */
using UnityEngine;

public class messagePopup : WinBaseGUI
{
	private Texture			_Image;
	private Rect			_ImagePS;
	private UIPosAlign		_ImageAlignX;
	private UIPosAlign		_ImageAlignY;
	private UISize			_ImageSizeT;
	private Rect			_ImageCurPS;
	private float			_destroyTime;
	private float			_waitTime;
	private bool			_discAction;
	private bool			_setDestroy;
	private CloseStartFunc	_closeStartFunc;
	[System.NonSerialized]
	public ClosedFunc		_closedFunc;
	private float			_saveCurX;
	private float			_saveCurY;
	[System.NonSerialized]
	public bool				_pressImm;
	[System.NonSerialized]
	public bool				_disconnect;
	public float			_fontAY = -3;
	private bool			_wasCreated;
	public TextEffectEleRT	_msgRT;
	
	public delegate void CloseStartFunc();
	public delegate void ClosedFunc();

	// Use this for initialization
	void Start()
	{
		Init_WinBaseGUI(true, true);
		
		_PosSize.x = UIElement._screenCX;
		_PosSize.y = UIElement._screenCY;
		
		if(_Image != null)
		{
			Rect sp = GetActualPos();
			
			bool usingSpecialPosX = false;
			bool usingSpecialPosY = false;
			// A coordinate of exactly 10000 marks that axis as special, and that axis is not
			// offset by the window position after SetOrgPS.
			if(_ImagePS.x == 10000.0f){usingSpecialPosX = true;}
			if(_ImagePS.y == 10000.0f){usingSpecialPosY = true;}
			
			SetOrgPS(ref _ImagePS, _SizeT, _Image);
			
			if(!usingSpecialPosX){_ImagePS.x += sp.x;}
			if(!usingSpecialPosY){_ImagePS.y += sp.y;}
		}
		
		SetDrawStFunc(DrawSt);
		SetDrawFunc(DrawMsg);
		
		if(_waitTime > 0.0f)
		{
			// While a wait time is pending, the background ignores its own close handling, so
			// closing goes through the deferred path below.
			_BG._ignBGClose = true;
		}
		SceneBase.DontDestroyOnLoad(gameObject);
		SceneBase.DontDestroyOnLoad(_BG.gameObject);
	}
	
	public void Destroy()
	{
		_msgRT.Destroy();
	}

	void LateUpdate()
	{
		// The || binds loosest, so the texture is released either when the popup is hidden or
		// whenever uim._resetDependentDevice is set; the next block then rebuilds it on a frame
		// where the popup is shown.
		if(!_Show && _wasCreated && _msgRT._text.Length > 0 || uim._resetDependentDevice)
		{
			_wasCreated = false;
			_msgRT.Destroy();
		}
		if(_Show && !_wasCreated && _msgRT._text.Length > 0)
		{
			_wasCreated = true;
			makeTextEffect.Make(gameObject, _msgRT);
		}
		if(_deferredDrawCount > 0)
		{
			return;
		}
		if(_disconnect)
		{
			_exclusiveButton = null;
		}
		if(_waitTime > 0.0f)
		{
			_waitTime -= gu._uiDeltaTime;
			if(_waitTime < 0.0f){_waitTime = 0.0f;}
		}
	
		// A press start closes the popup only when _pressImm is set. A press end on the window or
		// its background, or a close deferred earlier, always closes it.
		if((_pressImm && (_PressSt || (_BG != null && _BG._PressSt)))
		|| (_PressEd || (_BG != null && _BG._PressEd) || _setDestroy))
		{
			if(_waitTime == 0.0f)
			{
				SetDestroy();
			}
			else
			{
				// While the wait is still counting down, the close is only recorded; it is retried
				// each frame until _waitTime is clamped to zero.
				_setDestroy = true;
			}
		}
		else
		{
			// A positive _destroyTime counts down only on frames with no close request. Clamping
			// it to zero makes the auto-close fire once.
			if(_destroyTime > 0.0f)
			{
				_destroyTime -= gu._uiDeltaTime;
				if(_destroyTime <= 0.0f)
				{
					_destroyTime = 0.0f;
					SetDestroy();
				}
			}
		}
	}
	
	public void DisconnectAction()
	{
		_discAction = true;
		gu.SetTimeScale(0f, 2f, true);
	}
	
	public void SetText(string Text)
	{
		_msgRT._text = Text;
	}
	
	public void SetCloseStartFunc(CloseStartFunc closeStartFunc)
	{
		_closeStartFunc = closeStartFunc;
	}
	
	public void SetClosedFunc(ClosedFunc closedFunc, bool waitTime)
	{
		_closedFunc = closedFunc;
		// Passing true holds off closing for 1.2 seconds of UI time.
		_waitTime = waitTime ? 1.2f : 0.0f;
	}
	
	public void SetImage(Texture Image, Rect ImagePS, UIPosAlign ImageAlignX, UIPosAlign ImageAlignY, UISize ImageSizeT)
	{
		_Image = Image;
		_ImagePS = ImagePS;
		_ImageAlignX = ImageAlignX;
		_ImageAlignY = ImageAlignY;
		_ImageSizeT = ImageSizeT;
	}
	
	public void SetDestroy()
	{
		// With a disconnect action, the background is flagged with _exType and detached, so
		// CloseWinImm skips its registration removal.
		if(_discAction && _BG != null)
		{
			_BG._exType = true;
			_BG = null;
		}
		
		if(_closeStartFunc != null)
		{
			_closeStartFunc();
		}
		CloseWin();
	}
	
	public override void CloseWinImm()
	{
		SceneBase.RemoveListDontDestroy(gameObject);
		if(_BG != null)
		{
			SceneBase.RemoveListDontDestroy(_BG.gameObject);
		}
		
		if(_closedFunc != null)
		{
			_closedFunc();
		}
		
		base.CloseWinImm();
	}
	
 
	private void DrawSt(bool Draw)
	{
		if(!Draw){return;}
		
		// For example, a 400x200 window is drawn around its centre point, so _CurPS becomes
		// (-200,-100) in local space.
		float hw = (_CurPS.width) * 0.5f;
		float hh = (_CurPS.height) * 0.5f;
		gu._tmpV3.x = _CurPS.x + hw;
		gu._tmpV3.y = _CurPS.y + hh + _fontAY;
		gu._tmpV3.z = 0.0f;
		
		// The GUI origin moves to the window centre, shifted vertically by _fontAY. The window is
		// scaled between 0.9 and 1 using gu.LerpSin of _FadeAlpha.
		GUI.matrix = Matrix4x4.TRS(gu._tmpV3, gu._qIdentity, gu._v3one * Mathf.Lerp(0.9f, 1f, gu.LerpSin(_FadeAlpha)));
		
		// The screen position is saved so DrawMsg can restore it. Without that pairing, _CurPS
		// would stay in local coordinates.
		_saveCurX = _CurPS.x;
		_saveCurY = _CurPS.y;
		_CurPS.x = -hw;
		_CurPS.y = -hh;
	}
	
	private void DrawMsg(bool Draw)
	{
		if(!Draw){return;}
	
		if(_Image != null)
		{
			SetCurPS(ref _ImageCurPS, _ImagePS, _ImageAlignX, _ImageAlignY, _ImageSizeT, _ParentRatio, _ParentPosition, _maxScale);
			gu.drawTexture(_Image, _ImageCurPS, _CurColor, true, _UsingViewport);
		}
		
		gu.DrawTextureC(_msgRT._rt, gu._defFontEAx, gu._defFontEAy, 1f, _CurColor, true, false, false);
		
		// This undoes DrawSt's matrix and rect change. Both methods return early on the same Draw
		// flag, so they stay balanced.
		GUI.matrix = Matrix4x4.identity;
		
		_CurPS.x = _saveCurX;
		_CurPS.y = _saveCurY;
	}
}
