using UnityEngine;

/// <summary>
/// Status pop-up of a crop on the plant map; it slides up from the bottom like the other status
/// windows and closes when edit mode starts or another object is clicked. _obj must be set
/// before the first Update.
/// </summary>
public class crop_win : stat_win
{
	[System.NonSerialized]
	public SimplePlaneObj _obj;

	void Start()
	{
		Init_StatWin();

		// ScenePlant finds the open crop windows by this type to close, enable or disable them.
		_btnType = btnType.crop_win;
	}

	void Update()
	{
		UpdateWin(_obj.gameObject);
	}
}
