using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the UI textures and atlas sprites that fit the screen, loads them from the UI bundle and
/// keeps them until the bundle is unloaded.
///
/// The UI is laid out for an 800 wide screen (UIElement._UIscale), and GetUISize sorts a screen
/// into a width band (800, 960, ... 2560). Art can be made per band:
/// - a texture of a texResType is named after the type; "win_s01_1280" is the one made for the
///   1280 band and "win_s01" the one made for the 800 wide layout. The band's own texture is
///   taken first, then the plain one.
/// - an atlas sprite of an atlasResType is named after the type inside one of the UI atlases
///   (_atlasNames); "atlas_con_1280" is the atlas made for the 1280 band, "atlas_con" the one made
///   for the 800 wide layout.
/// Both are asked of the UI bundle (wwwManager._defBundle) first, and of Resources/UIRes/ when the
/// bundle does not have them. The size returned is the pixel size brought to the screen: a texture
/// made for the 1280 band is drawn at _screenW / 1280 of its pixels, a plain one at _UIscale.
///
/// One texResolution per type is handed out and kept, so every holder of a type shares the same
/// object and texture. It is looked up again when its texture has gone (its bundle was unloaded)
/// or the screen width changed.
/// </summary>
public class TextureResolutionManager
{
	/// <summary>
	/// The manager that wwwManager tells about unloaded bundles and that hands out atlases.
	/// </summary>
	public static TextureResolutionManager	_this = new TextureResolutionManager();

	const string					_resourcesPath	= "UIRes/";

	/// <summary>
	/// Width each UIScrSize band is made for, in UIScrSize order.
	/// </summary>
	static readonly int[]			_bandWidth		= { 800, 960, 1024, 1280, 1600, 1920, 2048, 2560 };

	/// <summary>
	/// The UI atlases an atlasResType sprite is looked for in, in this order.
	/// </summary>
	static readonly string[]		_atlasNames		= { "atlas_ui_01", "atlas_con", "atlas_bar", "atlas_num", "atlas_item1", "loading_atlas" };

	class texEntry
	{
		public texResolution	_texR;
		public string			_bundle;
		public float			_screenW;
	}

	class atlasEntry
	{
		public SmoothMoves.TextureAtlas	_atlas;
		public string					_bundle;
	}

	static Dictionary<int, texEntry>		_listTexRes	= new Dictionary<int, texEntry>();
	static Dictionary<string, atlasEntry>	_listAtlas	= new Dictionary<string, atlasEntry>();

	/// <summary>
	/// The texture of a type at the current screen band, or null for none and for a type with no
	/// texture in the bundle or in Resources.
	/// </summary>
	public static texResolution GetTexRes(texResType type)
	{
		if(type == texResType.none)	return null;

		texEntry ent;
		if(_listTexRes.TryGetValue((int)type, out ent))
		{
			if(ent._texR._texture != null && ent._screenW == UIElement._screenW)
				return ent._texR;
		}
		else
		{
			ent = new texEntry();
			ent._texR = new texResolution();
			ent._texR._type = type;
		}

		string	name = type.ToString();
		int		band = (int)UIElement._UIsize;
		float	scale;
		string	bundle;
		Texture	tex = LoadTexture(name + "_" + _bandWidth[band], out bundle);
		if(tex != null)
		{
			scale = UIElement._screenW / _bandWidth[band];
		}
		else
		{
			tex = LoadTexture(name, out bundle);
			scale = UIElement._UIscale;
		}
		if(tex == null)	return null;

		// The same object is filled again, so the holders of an older lookup see the new texture.
		ent._texR._texture	= tex;
		ent._texR._tw		= tex.width * scale;
		ent._texR._th		= tex.height * scale;
		ent._bundle			= bundle;
		ent._screenW		= UIElement._screenW;
		_listTexRes[(int)type] = ent;

		return ent._texR;
	}

	/// <summary>
	/// The sprite of a type for a screen band, with the scale that brings it to the screen of that
	/// band (UIRscale is the screen width over the band width, as GetUISize gives it). Null when no
	/// UI atlas holds the sprite.
	/// </summary>
	public static atlasResolution GetAtlasRes(atlasResType type, UIScrSize size, float UIRscale)
	{
		if(type == atlasResType.none)	return null;

		string	name = type.ToString();
		int		w = _bandWidth[(int)size];

		foreach(string atlasName in _atlasNames)
		{
			SmoothMoves.TextureAtlas atlas = _this.GetAtlas(atlasName + "_" + w);
			float scale = UIRscale;
			if(atlas == null)
			{
				atlas = _this.GetAtlas(atlasName);
				// The plain atlas is made for the 800 wide layout: the band's screen is
				// UIRscale * w wide.
				scale = UIRscale * w / 800f;
			}
			if(atlas == null || HasSprite(atlas, name) == false)	continue;

			atlasResolution res = new atlasResolution();
			res._atlas = new AtlasName();
			res._atlas._name = name;
			res._atlas._atlas = atlas;
			res._atlas._scale = scale;
			return res;
		}
		return null;
	}

	/// <summary>
	/// The UI atlas of that name, or null when neither the UI bundle nor Resources has it.
	/// </summary>
	public SmoothMoves.TextureAtlas GetAtlas(string name)
	{
		atlasEntry ent;
		if(_listAtlas.TryGetValue(name, out ent) && ent._atlas != null)
			return ent._atlas;

		string bundle = wwwManager._defBundle;
		SmoothMoves.TextureAtlas atlas = (SmoothMoves.TextureAtlas)wwwManager.Load(bundle, name, wwwLoadType.TextureAtlas);
		if(atlas == null)
		{
			bundle = null;
			atlas = Resources.Load(_resourcesPath + name, typeof(SmoothMoves.TextureAtlas)) as SmoothMoves.TextureAtlas;
		}
		if(atlas == null)	return null;

		ent = new atlasEntry();
		ent._atlas = atlas;
		ent._bundle = bundle;
		_listAtlas[name] = ent;
		return atlas;
	}

	/// <summary>
	/// Forgets what was taken from a bundle that wwwManager unloads, so that the next look-up
	/// loads it again from the bundle's next copy.
	/// </summary>
	public void UnLoad(string bundleName)
	{
		List<int> texKeys = new List<int>();
		foreach(KeyValuePair<int, texEntry> pair in _listTexRes)
		{
			if(pair.Value._bundle == bundleName)
				texKeys.Add(pair.Key);
		}
		foreach(int key in texKeys)
		{
			// The holders keep their object; it gets a texture again on the next GetTexRes.
			_listTexRes[key]._texR._texture = null;
		}

		List<string> atlasKeys = new List<string>();
		foreach(KeyValuePair<string, atlasEntry> pair in _listAtlas)
		{
			if(pair.Value._bundle == bundleName)
				atlasKeys.Add(pair.Key);
		}
		foreach(string key in atlasKeys)
			_listAtlas.Remove(key);
	}

	static Texture LoadTexture(string name, out string bundle)
	{
		bundle = wwwManager._defBundle;
		Texture tex = (Texture)wwwManager.Load(bundle, name, wwwLoadType.Texture);
		if(tex != null)	return tex;

		bundle = null;
		return Resources.Load(_resourcesPath + name, typeof(Texture)) as Texture;
	}

	static bool HasSprite(SmoothMoves.TextureAtlas atlas, string name)
	{
		// Matched without regard to case, as AtlasName.Init matches it.
		for(int i = 0, count = atlas.textureNames.Count; i < count; i++)
		{
			if(string.Compare(name, atlas.textureNames[i], true) == 0)
				return true;
		}
		return false;
	}
}
