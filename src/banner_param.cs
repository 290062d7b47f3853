using UnityEngine;

/// <summary>
/// One banner entry of the notice file (or a built-in one): where its image is, where it leads and
/// the text drawn over it. wwwView_win fills these and loads each image into a banner_item.
/// </summary>
public class banner_param
{
	public string		_path;						// folder or address the image name is added to
	public int			_id;						// 100-199 built-in, 200-299 app install rewards
	public string		_name;						// image file, "notice/notice_def_128.png"
	public string		_url;						// page opened by the banner; null = none
	public string		_package;					// app package the banner installs; null = none
	public string		_platform;					// "android", "google", "ios" or null (every platform)

	// text drawn over the image
	public float		_tx;						// offset from the banner centre, in base screen pixels
	public float		_ty;
	public string		_text;
	public int			_fontSize;
	public fontType		_fontType;
	public FontStyle	_fontStyle;
	public fontShadow	_fontShadow;
	public TextAnchor	_textAlign;

	public bool			_installOk;					// the app of _package is installed
}
