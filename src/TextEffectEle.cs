using UnityEngine;

/// <summary>
/// One text with its look: the text or language-pack key, font, size, style, alignment, colours
/// and effect. makeTextEffect renders it: GetTextData turns _text into _data through the language
/// pack (an extended entry there also sets the font, size, effect and colour), and the text is
/// drawn with gu.DrawText into a texture, shadowed, glowed or outlined as _fontShadow says.
/// _x, _y, _w and _h place the text in that texture and size it (0 takes the background's size).
/// </summary>
[System.Serializable]
public class TextEffectEle
{
	public string			_text = "";
	public fontType			_fontType;
	public FontStyle		_fontStyle;
	public fontShadow		_fontShadow;
	public TextAnchor		_textAlign = TextAnchor.MiddleCenter;
	/// <summary>
	/// Size on the 800 wide layout (makeTextEffect scales it to the screen); 20 stands for a text
	/// that neither its maker nor the language pack sizes.
	/// </summary>
	public int				_fontSize = 20;
	public float			_x;
	public float			_y;
	public int				_w;
	public int				_h;
	public Color			_fgColor = Color.white;
	public Color			_bgColor = Color.black;
	/// <summary>
	/// Fills the letters instead of _fgColor; loaded from _texFGName when it is not set.
	/// </summary>
	public Texture			_texFG;
	public bundleEleName	_texFGName;
	/// <summary>
	/// A text of several lines under a font scale other than 1 gets taller instead of having its
	/// font brought back to size.
	/// </summary>
	public bool				_enableMLScale;
	/// <summary>
	/// Measure the rendered text into _size.
	/// </summary>
	public bool				_calcSize;

	/// <summary>
	/// The text as the language pack gives it for _text.
	/// </summary>
	[System.NonSerialized]
	public string			_data;
	/// <summary>
	/// The language pack's font scale has been applied to _fontSize.
	/// </summary>
	[System.NonSerialized]
	public bool				_setFontSize;
	[System.NonSerialized]
	public Vector2			_size;
}
