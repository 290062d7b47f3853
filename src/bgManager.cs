using UnityEngine;

/// <summary>
/// The background of the plant map, as the buttons laid on it see it: _btnAlpha is the alpha
/// those buttons are drawn with (1 shown, 0 hidden; a hidden button takes no release). There is
/// at most one, reached through _this while it exists.
/// </summary>
public class bgManager : MonoBehaviour
{
	public static bgManager	_this;

	public float			_btnAlpha = 1f;

	void Awake()
	{
		_this = this;
	}

	void OnDestroy()
	{
		if( _this != this ) return;
		_this = null;
	}
}
