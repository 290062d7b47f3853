using UnityEngine;

/// <summary>
/// A banner whose image has been loaded: what wwwView_slot shows as one wwwView_slot_item. The
/// values come from its banner_param, the text offsets already scaled to the screen.
/// </summary>
public class banner_item
{
	public int			_id;
	public Texture		_img;
	public string		_url;						// page opened by the banner; null = none
	public string		_package;					// app package the banner installs; null = none

	// text drawn over the image
	public float		_tx;						// offset from the banner centre, in screen pixels
	public float		_ty;
	public string		_text;
	public int			_fontSize;
	public fontType		_fontType;
	public FontStyle	_fontStyle;
	public fontShadow	_fontShadow;
	public TextAnchor	_textAlign;

	public bool			_installOk;					// the app of _package is installed (scene_lobby.CheckInstallApp)
	public bool			_load;						// already handed to the slot (wwwView_win.AddBanner)
}
