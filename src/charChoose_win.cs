/*
 * Window that shows the selected character's name and level as two text render textures and slides
 * sideways while fading. Start scales the positions and registers GUIDraw, which draws only on
 * repaint or layout passes. LateUpdate builds the textures once, rebuilds them after a device
 * reset, and sets the slide transform. DrawItem draws both textures, and Close releases them
 * through Destroy.
 */
using UnityEngine;

/// <summary>
/// @brief  통합메뉴.
/// </summary>
public class charChoose_win : WinBase
{
	const float _slideSpeed = 3.0f;

	public float				_msgX1, _msgY1;
	public float				_msgX2, _msgY2;

    public Color _texBGColor1, _texBGColor2;

    GUIDrawType                 _GUIDraw;
    string[]                    _msgID;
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
		}

        // The slide uses the fade speed, so fade and slide advance together.
        _fadeSpeed = _slideSpeed;
        Init_WinBase(true, false);
		SetCloseFunc(CloseWinImmFunc);
		SetDrawFunc(DrawItem);
        SceneBase.AddGUIDraw(_Layer, ref _GUIDraw, GUIDraw, (ObjLayer)gameObject.layer, true);

        _msgID = new string[2];
        _msgID[0] = "#charChoose_name";
        _msgID[1] = "#charChoose_level";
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
        // The character is read when the textures are built, so a later selection change appears
        // only after a rebuild.
        if (!_wasCreated && _msgID.Length > 0)
        {
            _wasCreated = true;
            _msgRT = new TextEffectEleRT[_msgID.Length];
            for (int i = 0, im = _msgRT.Length; i < im; i++)
            {
                _msgRT[i] = new TextEffectEleRT();
                _msgRT[i]._text = _msgID[i];
                _msgRT[i]._bgColor = i == 0 ? _texBGColor1 : _texBGColor2;
                charData charData = scene_lobby._this._sceneChar._selectChar;
                // Index 0 receives the name, index 1 the level as text.
                makeTextEffect.Make(gameObject, _msgRT[i], new System.Object[] { i == 0 ? charData._name : charData._level.ToString() });
            }
        }

		if (_FadeCross == FadeType.Alpha)
		{
			_IsTransform = true;
			// Offset is width × (1 − LerpSin(_FadeAdv)), which is zero when LerpSin returns 1;
			// IAlpha uses LerpSinI for the reverse.
			_Transform.SetTRS(new Vector3(_CurPS.width * (1.0f - gu.LerpSin(_FadeAdv)), 0.0f, 0.0f),
				gu._qIdentity, gu._v3one);
		}
		else if (_FadeCross == FadeType.IAlpha)
		{
			_IsTransform = true;
			_Transform.SetTRS(new Vector3(_CurPS.width * (gu.LerpSinI(_FadeAdv)), 0.0f, 0.0f), gu._qIdentity, gu._v3one);
		}
    }

	public void GUIDraw()
	{ 
        if (!_Show || _ParentHide)
            return;

		if (_CurColor.a <= 0.0f)
			return;

        // Input passes are ignored; only repaint and layout draw.
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
            return;

        DrawWinGUI();
    }
	public void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		gu.DrawTextureC(this, _msgRT[0]._rt, _msgX1, _msgY1, 1.0f, _CurColor, true, false, false);
        // Level is shifted right by one eighth of the name texture width, e.g. 256 pixels gives
        // 32.
        gu.DrawTextureC(this, _msgRT[1]._rt, _msgX2 + (_msgRT[0]._rt.width >> 3), _msgY2, 1.0f, _CurColor, true, false, false);
    }
}
