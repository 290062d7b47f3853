using UnityEngine;

/// <summary>
/// Button that sinks while it is pressed: its texture is drawn inset by the press depth and its
/// colour moves from _defColor to _pressColor. AnimButton eases both over time; the subclasses call
/// it once a frame, after they have set the draw stat.
/// </summary>
public class BtnBasePressAnim : BtnBase
{
	public float	_pressDepth = 4f;					// inset on each side at full press, in base screen pixels
	public float	_animSpeed = 1f;					// press speed, in base screen pixels
	public Color	_defColor = gu._colorWhite;		// colour when released
	public Color	_pressColor = gu._colorGray;		// colour at full press
	public bool		_ignPress;						// flash buttons drop their flash while pressed

	[System.NonSerialized]
	public float	_press;							// current inset, 0 .. _pressDepth
	[System.NonSerialized]
	public float	_pressRatio;					// _press / _pressDepth
	[System.NonSerialized]
	public float	_pressRatioW;					// width / height: the horizontal inset is scaled by it
	[System.NonSerialized]
	public Color	_curColor = gu._colorWhite;		// current press colour, multiplied by _CurColor when drawn
	[System.NonSerialized]
	public bool		_unchanged;						// no press depth: the button keeps its colour and does not sink

	void Start()
	{
		Init_BtnBasePressAnim(false);
	}

	// Called again after a button's text texture is remade: the depth and speed are scaled only on
	// the first call (or after _init has been cleared), the aspect is taken again on every call.
	public void Init_BtnBasePressAnim(bool sort = false)
	{
		bool init = _init;
		Init_BtnBase(sort);

		if (!init)
		{
			// Authored for the base screen, like the rect; for example a depth of 4 at UI scale 1.5
			// becomes 6.
			if (SetCurUIScale())
			{
				_pressDepth = GetUIScale(_pressDepth);
				_animSpeed = GetUIScale(_animSpeed);
			}
			// With no depth there is nothing to ease (the ratio would divide by zero).
			if (_pressDepth <= 0f)
				_unchanged = true;
			_press = 0f;
			_pressRatio = 0f;
			_curColor = _defColor;
		}

		// A wide button sinks more on the sides than at the top, so it keeps its shape: a 200x50
		// button pressed by 4 is drawn 168x42.
		_pressRatioW = (_PosSize.height > 0f) ? _PosSize.width / _PosSize.height : 1f;
	}

	// Eases the press toward the draw stat: in while it reads pressed (P1, P2, or P3, the finger
	// held outside), out otherwise. At speed 1 the press moves 25 pixels a second.
	public virtual void AnimButton()
	{
		if (_unchanged)
		{
			_curColor.a = 1f;
			return;
		}

		float dtime = gu._uiDeltaTime * _animSpeed * 25f;
		BtnStat Stat = GetDrawBtnStat();
		if (Stat == BtnStat.BtnStat_P1 || Stat == BtnStat.BtnStat_P2 || Stat == BtnStat.BtnStat_P3)
		{
			_press += dtime;
			if (_press > _pressDepth)
				_press = _pressDepth;
			_pressRatio = _press / _pressDepth;
			// The ends are set exactly, so no rounding is left over at rest.
			if (_press == _pressDepth)
				_curColor = _pressColor;
			else
				_curColor = Color.Lerp(_defColor, _pressColor, _pressRatio);
		}
		else
		{
			_press -= dtime;
			if (_press < 0f)
				_press = 0f;
			_pressRatio = _press / _pressDepth;
			if (_press == 0f)
				_curColor = _defColor;
			else
				_curColor = Color.Lerp(_pressColor, _defColor, 1f - _pressRatio);
		}
	}

	// Drops any press at once: the button is drawn released and a finger still down no longer
	// counts, so lifting it gives no R1.
	public void PressRelease()
	{
		_press = 0f;
		_pressRatio = 0f;
		_curColor = _defColor;
		_pressID = 0;
		_fingerID = 0;
		_BtnStat = BtnStat.BtnStat_E;
	}

	// Draws the texture of the draw stat (1 released, 2 over, 3 pressed, 4 disabled, as BtnBase does)
	// inset by the press, in _curColor. gu.ps_ is left on the pressed rect, even when no texture is
	// drawn, for the overlays that the subclasses draw after it.
	public void DrawBtnBasePressAnim()
	{
		float px = _press * _pressRatioW;
		gu.ps_.x = _CurPS.x + px;
		gu.ps_.y = _CurPS.y + _press;
		gu.ps_.width = _CurPS.width - px * 2f;
		gu.ps_.height = _CurPS.height - _press * 2f;

		if (!_DrawBtnTexture)
			return;

		Texture tex;
		BtnStat Stat = GetDrawBtnStat();
		if (Stat == BtnStat.BtnStat_O || Stat == BtnStat.BtnStat_R1 || Stat == BtnStat.BtnStat_P3)
			tex = _Texture2;
		else if (Stat == BtnStat.BtnStat_P1 || Stat == BtnStat.BtnStat_P2)
			tex = _Texture3;
		else if (Stat == BtnStat.BtnStat_D)
			tex = _Texture4;
		else
			tex = _Texture1;

		if (tex != null)
			gu.DrawTextureBtn(this, tex, _press, _pressRatioW, _curColor, _Alphablend, _UsingViewport);
	}

	public override void DrawButton()
	{
		DrawBtnBasePressAnim();
	}
}
