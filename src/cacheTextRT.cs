using UnityEngine;

/// <summary>
/// One rendered text that makeTextEffect keeps for reuse: the look it was rendered with (_t, a
/// copy of the caller's element taken when the entry was made, so that a later change of the
/// caller's text does not make the old render match), the background and resolution it was
/// rendered on, the render texture, and how many more holders share it (0 for the first).
/// </summary>
public class cacheTextRT
{
	public TextEffectEle	_t;
	public Texture			_texBG;
	public texResolution	_texR;
	public RenderTexture	_rt;
	public int				_refCount;

	public cacheTextRT( TextEffectEle t, Texture texBG, texResolution texR, RenderTexture rt )
	{
		// Only what GetCacheTextRT compares is copied.
		_t					= new TextEffectEle();
		_t._text			= t._text;
		_t._fontType		= t._fontType;
		_t._fontStyle		= t._fontStyle;
		_t._fontShadow		= t._fontShadow;
		_t._textAlign		= t._textAlign;
		_t._fontSize		= t._fontSize;
		_t._x				= t._x;
		_t._y				= t._y;
		_t._w				= t._w;
		_t._h				= t._h;
		_t._fgColor			= t._fgColor;
		_t._bgColor			= t._bgColor;
		_t._texFG			= t._texFG;
		_t._enableMLScale	= t._enableMLScale;

		_texBG	= texBG;
		_texR	= texR;
		_rt		= rt;
	}
}
