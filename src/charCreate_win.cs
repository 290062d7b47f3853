/*
 * Character-creation window showing the class name, its description and, when the account already
 * has characters, a price line, scaled about its centre while fading. Start scales positions,
 * picks two or three message ids from _charNum, and disables the create button for protoID 3.
 * LateUpdate builds the text textures, rebuilding after a device reset. It then sets the scale
 * transform around the centre, shifts child rects to match and sets focus to the lobby each frame.
 * DrawItem draws the textures.
 */
using UnityEngine;

/// <summary>
/// @brief  통합메뉴.
/// </summary>
public class charCreate_win : WinBase
{
	const float _scaleSpeed = 5.0f;

    public btn_charCreate_create _btn;
	public float				_msgX1, _msgY1;
	public float				_msgX2, _msgY2, _msgY2m;
	public float				_msgX3, _msgY3;

    public Color _texBGColor1, _texBGColor2;
    bool                        _first = false;


    GUIDrawType                 _GUIDraw;
    string[]                    _msgID;
    Vector3                     _v;
    bool                        _wasCreated = false;
    TextEffectEleRT[]           _msgRT;


    public void Destroy()
    {
        if (_msgRT != null)
        {
            foreach (TextEffectEleRT rt in _msgRT)
                rt.Destroy();
        }
        _msgRT = null;
    }
    public override bool Close(bool sort)
    {
        Destroy();
        return base.Close(sort);
    }

	void Start()
	{
		if (SetCurUIScale())
		{
			_msgX1 = GetUIScale(_msgX1);
			_msgY1 = GetUIScale(_msgY1);
			_msgX2 = GetUIScale(_msgX2);
			_msgY2 = GetUIScale(_msgY2);
			_msgY2m = GetUIScale(_msgY2m);
			_msgX3 = GetUIScale(_msgX3);
			_msgY3 = GetUIScale(_msgY3);
		}

		_fadeSpeed = _scaleSpeed;
        Init_WinBase(true, false);
		SetCloseFunc(CloseWinImmFunc);
		SetDrawFunc(DrawItem);
        SceneBase.AddGUIDraw(_Layer, ref _GUIDraw, GUIDraw, (ObjLayer)gameObject.layer, true);


        // No characters yet means first creation: only name and description, no price line.
        if (netPeer._this._charNum == 0)
            _first = true;
        if (_first)
        {
            _msgID = new string[2];
            _msgID[0] = "#charCreate_name_" + scene_lobby._this._sceneCreate._charBase._protoID;
            _msgID[1] = "#charCreate_desc_" + scene_lobby._this._sceneCreate._charBase._protoID;
        }
        else
        {
            _msgID = new string[3];
            _msgID[0] = "#charCreate_name_" + scene_lobby._this._sceneCreate._charBase._protoID;
            _msgID[1] = "#charCreate_desc_" + scene_lobby._this._sceneCreate._charBase._protoID;
            _msgID[2] = "#charCreate_2price";
            // Runs after the UI scaling in Start, so both Y values are already scaled.
            _msgY2 = _msgY2m;
        }
        // This class id leaves the create button disabled.
        if (scene_lobby._this._sceneCreate._charBase._protoID == 3)
            _btn._Enable = false;
    }
    void CloseWinImmFunc()
	{
        SceneBase.RemoveGUIDraw(_GUIDraw);
    }
    void LateUpdate()
    {
        if (uim._resetDependentDevice)
        {
            _wasCreated = false;
            Destroy();
        }
        if (!_wasCreated && _msgID.Length > 0)
        {
            _wasCreated = true;
            _msgRT = new TextEffectEleRT[_msgID.Length];
            for (int i = 0, im = _msgRT.Length; i < im; i++)
            {
                _msgRT[i] = new TextEffectEleRT();
                _msgRT[i]._text = _msgID[i];
                _msgRT[i]._bgColor = i == 0 ? _texBGColor1 : _texBGColor2;
                makeTextEffect.Make(gameObject, _msgRT[i], new System.Object[] { });
            }
        }

        if (_FadeCross == FadeType.Alpha)
        {
            // Pivot is the window centre in screen space.
            gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f; gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f; gu._tmpV3.z = 1.0f;
            // Scale moves from _tabletUIScale to 1 as the fade advances; IAlpha below runs the
            // reverse.
            _v = gu._v3one * Mathf.Lerp(_tabletUIScale, 1.0f, gu.LerpSin(_FadeAdv));
            _v.z = 1.0f;
            _IsTransform = true;
            _Transform.SetTRS(gu._tmpV3,
                              gu._qIdentity, _v);

            // The rect is recentred on the origin so scaling happens about the centre; the
            // transform translation puts it back.
            _CurPS.x = -_CurPS.width * 0.5f;
            _CurPS.y = -_CurPS.height * 0.5f;

            // Children are shifted by the same pivot so they keep their place relative to the
            // window; the entry equal to this window is skipped.
            if (_child != null && _child.Length > 1)
            {
                foreach (BtnBase child in _child)
                {
                    if (child == this)
                        continue;

                    child._CurPS.x -= gu._tmpV3.x;
                    child._CurPS.y -= gu._tmpV3.y;
                }
            }
        }
        else if (_FadeCross == FadeType.IAlpha)
        {
            gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f; gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f; gu._tmpV3.z = 1.0f;
            _v = gu._v3one * Mathf.Lerp(1.0f, _tabletUIScale, gu.LerpSinI(_FadeAdv));
            _v.z = 1.0f;
            _IsTransform = true;
            _Transform.SetTRS(gu._tmpV3,
                              gu._qIdentity, _v);
            _CurPS.x = -_CurPS.width * 0.5f;
            _CurPS.y = -_CurPS.height * 0.5f;

            if (_child != null && _child.Length > 1)
            {
                foreach (BtnBase child in _child)
                {
                    if (child == this)
                        continue;

                    child._CurPS.x -= gu._tmpV3.x;
                    child._CurPS.y -= gu._tmpV3.y;
                }
            }
        }

        // Focus is reassigned every frame while this window is updating.
        BtnBase._FocusButton = scene_lobby._this;
    }

	public void GUIDraw()
	{
        if (!_Show || _ParentHide)
            return;

		if (_CurColor.a <= 0.0f)
			return;
        
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
            return;

        DrawWinGUI();
    }
	public void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		gu.DrawTextureC(this, _msgRT[0]._rt, _msgX1, _msgY1, 1.0f, _CurColor, true, false, false);
		// Description is centred on _msgX2 by subtracting half its texture width.
		gu.DrawTexture(this, _msgRT[1]._rt, _msgX2 - (_msgRT[1]._rt.width >> 1), _msgY2, 1.0f, _CurColor, true, false, false);
		// Matches Start: the third texture exists only when not first, so index 2 is read only
		// then.
		if (!_first)
			gu.DrawTexture(this, _msgRT[2]._rt, _msgX3 - (_msgRT[2]._rt.width >> 1), _msgY3, 1.0f, _CurColor, true, false, false);
    }
}
