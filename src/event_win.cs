/*
 * Shows an event window with a full-screen background. For languages other than Korean, it
 * switches its window textures to the _en variants. Start loads the background from a bundle when
 * needed and registers the draw callbacks. It also adds GUIDraw to the scene's draw list, and the
 * close-immediate callback removes it again. LateUpdate zooms the window around its center while
 * fading. _IsGameTypeSelect tracks hiding the lobby when the window opens over the
 * game-type-select frame. It is 0 when nothing is hidden, -1 while hiding is pending and 1 once
 * the lobby is hidden. CloseWin shows the lobby again.
 */
using UnityEngine;

public class event_win : WinBaseGUI
{
    /// <summary>
    /// This is the opening fade speed; CloseWin uses 3.0 so that closing runs faster.
    /// </summary>
    const float _scaleSpeed = 2.0f;
    
    public Texture	_bgTex;

	[System.NonSerialized]
	public btn_nextFrame _btn;
	[System.NonSerialized]
	public gameInven_btn_event _btn2;

	[System.NonSerialized]
	public Matrix4x4 _winTransform;
	GUIDrawType		_GUIDraw;
	
    public bundleEleName    _bgTexName;
    
	Vector3			_v;
	int _IsGameTypeSelect;

	bool					_wasCreated;
    
	TextEffectEleRT[]			_msgRT1;
	TextEffectEleRT[]			_msgRT2;
	#region Build/Destroy
	public void Destroy()
	{
		if (_msgRT1 != null) foreach (TextEffectEleRT ele in _msgRT1) ele.Destroy(); _msgRT1 = null;
		
        if (_msgRT2 != null) foreach (TextEffectEleRT ele in _msgRT2) ele.Destroy(); _msgRT2 = null;
	}
	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}
	#endregion
	#region Start
	void Awake()
	{
        googleBilling.Init();

        // All four texture types are switched only when the first one is one of the three listed.
        // For example, win_s16 makes all four win_s16_en, and any other value is left unchanged.
        if (LanguageManager._currentLanguage != languageType.Korean)
        {
            if (_texResType1 == texResType.win_s14)
                _texResType1 = _texResType2 = _texResType3 = _texResType4 = texResType.win_s14_en;
            else if (_texResType1 == texResType.win_s16)
                _texResType1 = _texResType2 = _texResType3 = _texResType4 = texResType.win_s16_en;
            else if (_texResType1 == texResType.win_s18)
                _texResType1 = _texResType2 = _texResType3 = _texResType4 = texResType.win_s18_en;
        }
	}
	void Start()
	{
		// The background is loaded from its bundle when bundle loading is requested or when no
		// texture was assigned, and only if the name is valid.
		if (_isBundleLoad || _bgTex == null)
		{
            if (_bgTexName != null && _bgTexName.IsValid())
                _bgTex		= (Texture)wwwManager.Load(_bgTexName.GetBundle(_defBundle), _bgTexName._name, wwwLoadType.Texture);
		}


		_fadeSpeed		= _scaleSpeed;
		Init_WinBaseGUI(true, true);
		SetCloseFunc(CloseWinImmFunc);
		
		SetDrawStFunc(DrawSt);
		SetDrawFunc(DrawItem);
		SetWinDrawFunc(DrawEd);
        
        // _GUIDraw is passed by ref so that CloseWinImmFunc can later remove this same entry.
        SceneBase.AddGUIDraw(_Layer, ref _GUIDraw, GUIDraw, (ObjLayer)gameObject.layer, true);

		if (_btn != null)
        {
			// Hiding is only marked as pending here, and LateUpdate carries it out once the
			// fade-in is running.
			if (scene_lobby._this != null && scene_lobby._curFrameType == frameType.GameTypeSelect)
			{
				_IsGameTypeSelect = -1;
			}
			uim._this.ControlBtnHideVolumeDown();
        }
	}
	public override void CloseWin()
	{
		// A nonzero state, whether pending or done, restores the lobby view and the character
		// camera.
		if (_IsGameTypeSelect != 0)
		{
			_IsGameTypeSelect = 0;
			scene_lobby._this._Show = true;
			scene_lobby._this._sceneChar._camBase.On();
		}
		
		_fadeSpeed		= _scaleSpeed + 1.0f;
		
		_CloseWin();
        if (_btn != null)
        {
			_btn.UnpressButton();
			uim._this.ControlBtnShowVolumeUp();
        }
		if (_btn2 != null) _btn2.UnpressButton();
	}
	void CloseWinImmFunc()
	{
		SceneBase.RemoveGUIDraw(_GUIDraw);
	}
	#endregion
	#region Update
	void LateUpdate()
	{
        if (uim._resetDependentDevice)
        {
            _wasCreated = false;
            Destroy();
        }
        
		// This uses the same center zoom as the opening fade. _CurPS and the children are moved to
		// the origin, and the matrix translation moves them back.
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

		// On the first fade-in frame while hiding is pending, the lobby and its character camera
		// are turned off.
		if (_IsGameTypeSelect == -1 && _FadeCross == FadeType.Alpha)
		{
			_IsGameTypeSelect = 1;
			scene_lobby._this._Show = false;
			scene_lobby._this._sceneChar._camBase.Off();
		}
	}
    public void GUIDraw()
    {
        // Nothing is drawn while the window is hidden, its parent is hidden or it is fully
        // transparent. Only Repaint and Layout events reach DrawWinGUI.
        if (_Show == false || _ParentHide == true || _CurColor.a <= 0)
            return;
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
            return;

        DrawWinGUI();
    }
    public void DrawItem(bool Draw)
    {
        if (Draw == false) return;
    }
	void DrawSt(bool Draw)
	{
        if (Draw == false) return;
		
		// The background is drawn before GUI.matrix is set, so it covers the screen without
		// zooming.
		gu.DrawTexture(_bgTex, 0, 0, UIElement._screenW, UIElement._screenH, _CurColor, true, false);
		GUI.matrix = _winTransform;
	}
	void DrawEd(bool Draw)
	{
        if (Draw == false) return;
		
		GUI.matrix = Matrix4x4.identity;
	}
	#endregion
}
