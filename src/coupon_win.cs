/*
 * Shows a coupon window whose title is rendered into a texture and which zooms around its own
 * center while fading in or out. Start converts layout offsets to the current UI scale and
 * registers DrawSt, DrawItem and DrawEd as the draw callbacks. LateUpdate builds the title text
 * once, rebuilding it after a device reset, and computes _winTransform for the current fade.
 * DrawSt puts that matrix on GUI.matrix before the items are drawn, and DrawEd restores the
 * identity afterwards. ReTry fades to black, then unloads all bundles and reloads scene_first.
 */
using UnityEngine;

public class coupon_win : WinBaseGUI
{
	[System.NonSerialized]
	public int				_type;
	[System.NonSerialized]
	public BtnBase			_btn;
	
	public int			    _titleFontSize	= 24;
	public float		    _titleX;
	public float		    _titleY;
	
	public coupon_btn_input	_coupon;
	
	[System.NonSerialized]
	public Matrix4x4		_winTransform		= Matrix4x4.identity;
	
	Vector3					_v;
	bool					_wasCreated;
	TextEffectEleRT			_msgRTtitle;
	
	#region Build/Destroy
	public void Destroy()
	{
		// Only the title is released here; _wasCreated is left as it is, so LateUpdate rebuilds
		// the title only after a device reset.
		if (_msgRTtitle != null) _msgRTtitle.Destroy();		_msgRTtitle = null;
	}
	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}
	#endregion
	#region ReTry
    void SetReTry()
	{
		// Runs as the fade-out callback, so bundles are unloaded only once the screen is black and
		// before the first scene loads.
		wwwManager.UnLoadBundleAll();
		Application.LoadLevel("scene_first");
	}
	public void ReTry()
	{
		// The download scene's fader is preferred. If neither scene object exists, no fade starts
		// and SetReTry never runs, but the window still closes.
		if (scene_firstDownload._this != null)
			scene_firstDownload._this.CreateWin_FadeOut(gu._colorBlack, UILayer.LayerTop, SetReTry, _fadeSpeed);
		else if (UIManagerGame._this != null)
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.LayerTop, SetReTry, _fadeSpeed);
        
        CloseWin();
	}
	#endregion
	#region Start
	void Start()
	{
        // Title offsets are converted only when SetCurUIScale reports that a UI scale applies.
        if (SetCurUIScale())
        {
            _titleX			= GetUIScale(_titleX);
            _titleY			= GetUIScale(_titleY);
        }
        
		Init_WinBaseGUI();
		
		SetDrawStFunc(DrawSt);
		SetWinDrawFunc(DrawEd);
		SetDrawFunc(DrawItem);
		
		// The size is scaled after Init_WinBaseGUI, so the base setup works with the unscaled
		// size.
		_PosSize.width  *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;

        BtnBase.UnlockButton();
	}
	public override void CloseWin()
	{
        // With _type 1, _btn is cast to wwwView_slot_item; any other BtnBase type there would
        // throw InvalidCastException.
        if (_btn != null && _type == 1)
        {
            wwwView_slot_item btn = (wwwView_slot_item)_btn;
            btn._parent.ClearCoStat_Item();
        }
        
		base.CloseWin();
	}
	#endregion
	#region Update
	public void LateUpdate()
	{
        // A device reset releases the title, and clearing _wasCreated makes the block below build
        // it again in the same frame.
        if (uim._resetDependentDevice)
        {
            _wasCreated = false;
            Destroy();
        }
        
        if (!_wasCreated)
        {
            _wasCreated = true;
            
			_msgRTtitle             = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize   = _titleFontSize;
			_msgRTtitle._text       = "@coupon_win";
			makeTextEffect.Make(gameObject, _msgRTtitle);
        }
        
		if (_deferredDrawCount > 0) return;
		
		// Fade-in zooms from _tabletUIScale to 1 around the window center. _CurPS is moved so its
		// center sits at the origin and the matrix translation moves it back. For example, _CurPS
		// (100,50,400,300) gives a center of (300,200) and a new x,y of (-200,-150).
		if (_FadeCross == FadeType.Alpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width  * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1.0f;
			
			_v = gu._v3one * (Mathf.Lerp(_tabletUIScale, 1.0f, gu.LerpSin(_FadeAdv)));
			_v.z = 1.0f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			
			_CurPS.x = -_CurPS.width  * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			
			// _child includes the window itself, which is skipped. Every other child is shifted by
			// the same center so it stays aligned under the matrix.
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase ele in _child)
				{
					if (ele == (BtnBase)this) continue;
					ele._CurPS.x -= gu._tmpV3.x;
					ele._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		else if (_FadeCross == FadeType.IAlpha)
		{
			// Fade-out runs the same zoom in reverse, from 1 back to _tabletUIScale.
			gu._tmpV3.x = _CurPS.x + _CurPS.width  * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1.0f;
			
			_v = gu._v3one * (Mathf.Lerp(1.0f, _tabletUIScale, gu.LerpSinI(_FadeAdv)));
			_v.z = 1.0f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);

			_CurPS.x = -_CurPS.width  * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase ele in _child)
				{
					if (ele == (BtnBase)this) continue;
					ele._CurPS.x -= gu._tmpV3.x;
					ele._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		else
		{
			_winTransform = Matrix4x4.identity;
		}
	}
	public void DrawItem(bool Draw)
    {
        if (Draw == false) return;
		
		// During a fade, _CurPS is centered on the origin, so the title offsets stay relative to
		// the zoomed window.
		if (_msgRTtitle._rt != null)
        {
            gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1.0f, _CurColor);
        }
    }
	void DrawSt(bool Draw)
	{
        if (Draw == false) return;
		
		GUI.matrix = _winTransform;
	}
	void DrawEd(bool Draw)
	{
        if (Draw == false) return;
		
		GUI.matrix = Matrix4x4.identity;
	}
	#endregion
}
