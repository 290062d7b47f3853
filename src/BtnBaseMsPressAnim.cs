using UnityEngine;

/// <summary>
/// Mesh sprite button with the press animation of BtnBasePressAnim: while pressed its sprite is
/// drawn inset by the press depth and its colour moves from _defColor to _pressColor. With
/// _overlapEx the pressed sprite is laid over the released one, fading in with the press, instead
/// of replacing it. The subclass calls AnimButton and then UpdateBtnBaseMsPressAnim once a frame.
/// </summary>
public class BtnBaseMsPressAnim : BtnBaseMeshSprite
{
	// Mesh layers above GetCurLayerMesh(): the button's own sprites, then the subclass's.
	public enum drawLayerOffset
	{
		BG = 0,			// sprite of the draw state
		Overlap,		// pressed sprite over it (_overlapEx)
		Sprite,			// icon of the button
		Icon,			// over the icon (cooling time)
		Status,			// numbers on top
	}

	public float	_pressDepth = 4f;					// inset on each side at full press, in pixels
	public float	_animSpeed = 1f;					// press speed
	public Color	_defColor = gu._colorWhite;		// colour when released
	public Color	_pressColor = gu._colorGray;		// colour at full press
	public bool		_overlapEx;						// lay the pressed sprite over the released one

	[System.NonSerialized]
	public float	_press;							// current inset, 0 .. _pressDepth
	[System.NonSerialized]
	public float	_pressRatio;					// _press / _pressDepth
	[System.NonSerialized]
	public Color	_curColor = gu._colorWhite;		// current press colour, multiplied by _CurColor

	protected SpriteGameObject	_sprOverlap;		// mesh of the pressed sprite laid over

	void OnDestroy()
	{
		if (_sprBG != null)
		{
			DestroyImmediate(_sprBG.gameObject);
			_sprBG = null;
		}
		if (_sprOverlap != null)
		{
			DestroyImmediate(_sprOverlap.gameObject);
			_sprOverlap = null;
		}
	}

	// parent holds the sprite objects; uiSize and UIRscale choose the resolution of the sprites.
	// The depth and speed are used as set (the subclass scales them for its screen).
	public void Init_BtnBaseMsPressAnim(Transform parent, bool sort, UIScrSize uiSize, float UIRscale)
	{
		InitMeshSprite(parent, sort, uiSize, UIRscale);

		if (_sprOverlap == null)
			_sprOverlap = CreateSprite("O", parent);

		_press = 0f;
		_pressRatio = 0f;
		_curColor = _defColor;
	}

	// Eases the press toward the draw stat, as BtnBasePressAnim.AnimButton does.
	public virtual void AnimButton()
	{
		if (_pressDepth <= 0f)
		{
			_curColor = _defColor;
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

	// Places the sprites on _CurPS inset by the press, in _curColor * _CurColor.
	public void UpdateBtnBaseMsPressAnim()
	{
		if (!IsShow())
		{
			_sprBG.SetActive(false);
			_sprOverlap.SetActive(false);
			return;
		}

		float x = _CurPS.x + _press;
		float y = _CurPS.y + _press;
		float w = _CurPS.width - _press * 2f;
		float h = _CurPS.height - _press * 2f;
		Color color = _curColor * _CurColor;
		int layer = GetCurLayerMesh();
		int stat = GetAtlasStat();

		if (_overlapEx)
		{
			// The released (or over, or disabled) sprite stays under, and the pressed one shows
			// through by the press ratio, so it fades out again on release.
			if (stat == 2)
				stat = 0;
			_bg_atlas[_aIdx[stat]].SetPS(_sprBG, layer + (int)drawLayerOffset.BG, x, y, w, h, color, true);
			color.a *= _pressRatio;
			_bg_atlas[_aIdx[2]].SetPS(_sprOverlap, layer + (int)drawLayerOffset.Overlap, x, y, w, h, color, true);
		}
		else
		{
			_bg_atlas[_aIdx[stat]].SetPS(_sprBG, layer + (int)drawLayerOffset.BG, x, y, w, h, color, true);
			_sprOverlap.SetActive(false);
		}
	}
}
