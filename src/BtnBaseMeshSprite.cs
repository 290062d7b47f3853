using UnityEngine;

/// <summary>
/// Button drawn as a mesh sprite from a texture atlas instead of through the GUI (the in-game HUD).
/// Its background sprites come from _bg_resType at the current screen resolution (or from _bg_info
/// as set), and _aIdx picks the sprite of each draw state. The subclass calls UpdateMeshSprite once a
/// frame after it has placed _CurPS.
/// </summary>
public class BtnBaseMeshSprite : BtnBase
{
	// Sprite index of each draw state, by the number of background sprites. The states are, as for
	// the four textures of BtnBase: released, over, pressed, disabled.
	public static int[] _atlasIdx1 = { 0, 0, 0, 0 };
	public static int[] _atlasIdx2 = { 0, 0, 1, 0 };
	public static int[] _atlasIdx3 = { 0, 0, 1, 2 };
	public static int[] _atlasIdx4 = { 0, 1, 2, 3 };

	public atlasResType[]	_bg_resType;			// background sprites, by resolution
	public AtlasName[]		_bg_info;				// background sprites, when _bg_resType is empty
	[System.NonSerialized]
	public AtlasSpriteEle[]	_bg_atlas;
	[System.NonSerialized]
	public int[]			_aIdx;					// sprite index of each draw state (see _atlasIdx1)

	protected SpriteGameObject	_sprBG;			// mesh of the background sprite

	void OnDestroy()
	{
		// The sprite object is not a child of the button, so it goes with it here.
		if (_sprBG != null)
		{
			DestroyImmediate(_sprBG.gameObject);
			_sprBG = null;
		}
	}

	public void Init_BtnBaseMeshSprite(bool sort)
	{
		Init_BtnBaseMeshSprite(sort, UIElement._UIsize, UIElement._UIRscale);
	}

	// uiSize and UIRscale choose the resolution of the sprites (a tablet takes a smaller one).
	public void Init_BtnBaseMeshSprite(bool sort, UIScrSize uiSize, float UIRscale)
	{
		InitMeshSprite(SceneBase._base._dummyObj.transform, sort, uiSize, UIRscale);
	}

	protected void InitMeshSprite(Transform parent, bool sort, UIScrSize uiSize, float UIRscale)
	{
		if (_bg_resType.Length > 0)
		{
			_bg_info = new AtlasName[_bg_resType.Length];
			for (int i = 0, resMax = _bg_resType.Length; i < resMax; ++i)
			{
				atlasResolution atlasRes = TextureResolutionManager.GetAtlasRes(_bg_resType[i], uiSize, UIRscale);
				_bg_info[i] = atlasRes._atlas;
			}
		}
		AtlasName.Init(_bg_info, ref _bg_atlas);

		// Drawn by mesh, not by the GUI; it starts transparent until its colour is updated.
		_DrawType = BtnDrawType.Mesh;
		_CurColor = gu._colorWhite;
		_CurColor.a = 0f;

		// An unset size takes the first sprite's; a height of -1 keeps its aspect at the given
		// width.
		if (_PosSize.width == 0f)
			_PosSize.width = _bg_atlas[0]._width;
		if (_PosSize.height == 0f)
			_PosSize.height = _bg_atlas[0]._height;
		if (_PosSize.height == -1f && _PosSize.width > 0f)
			_PosSize.height = _bg_atlas[0]._height * (_PosSize.width / _bg_atlas[0]._width);

		if (_bg_atlas.Length == 1)
			_aIdx = _atlasIdx1;
		else if (_bg_atlas.Length == 2)
			_aIdx = _atlasIdx2;
		else if (_bg_atlas.Length == 3)
			_aIdx = _atlasIdx3;
		else
			_aIdx = _atlasIdx4;

		Init_BtnBase(sort);

		if (_sprBG == null)
			_sprBG = CreateSprite("B", parent);
	}

	protected static SpriteGameObject CreateSprite(string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		SpriteGameObject spr = obj.AddComponent<SpriteGameObject>();
		spr.Init(parent);
		return spr;
	}

	// Index into _aIdx of the draw state.
	protected int GetAtlasStat()
	{
		BtnStat Stat = GetDrawBtnStat();
		if (Stat == BtnStat.BtnStat_O || Stat == BtnStat.BtnStat_R1 || Stat == BtnStat.BtnStat_P3)
			return 1;
		if (Stat == BtnStat.BtnStat_P1 || Stat == BtnStat.BtnStat_P2)
			return 2;
		if (Stat == BtnStat.BtnStat_D)
			return 3;
		return 0;
	}

	// Takes an unset width or height of a rect from a sprite, in pixels.
	public void SetSize(AtlasSpriteEle atlas, ref Rect PosSize)
	{
		if (atlas == null)
			return;
		if (PosSize.width <= 0f)
			PosSize.width = atlas._width;
		if (PosSize.height <= 0f)
			PosSize.height = atlas._height;
	}

	// Places the background sprite of the draw state on _CurPS in _CurColor, on the button's mesh
	// layer; a hidden or transparent button hides it.
	public void UpdateMeshSprite()
	{
		if (!IsShow())
		{
			_sprBG.SetActive(false);
			return;
		}
		_bg_atlas[_aIdx[GetAtlasStat()]].SetPS(_sprBG, GetCurLayerMesh(), _CurPS.x, _CurPS.y, _CurPS.width, _CurPS.height, _CurColor, true);
	}
}
