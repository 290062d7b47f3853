using UnityEngine;

//=============================================================================
// Double click (tap) on a button
// Two presses of the button, the second within _limitTime seconds of the
// first and within _limitDist pixels of it, make a double click.
//=============================================================================
public class DClick
{
	static float	_limitTime	= 0.3f;		// seconds between the two presses
	static float	_limitDist	= 30f;		// pixels between the two presses (set by SetSensitivity)

	int				_count;					// presses counted: 0 or 1
	float			_time;					// time of the first press
	Vector2			_pos;					// position of the first press

	//=========================================================================
	// Distance from the screen's pixel density: a quarter of a centimetre
	//=========================================================================
	public static void SetSensitivity()
	{
		float dpi = Screen.dpi;
		if (dpi <= 0f)
			dpi = 160f;
		_limitDist = dpi / 2.54f * 0.25f;
	}

	//=========================================================================
	// True on the frame the button is pressed the second time
	//=========================================================================
	public bool IsDClick(BtnBase btn)
	{
		if (btn._BtnStat != BtnStat.BtnStat_P1)
			return false;

		float time = gu._uiTime;
		Vector2 pos = btn._TouchStPos;
		if (_count == 1 && time - _time <= _limitTime && (pos - _pos).sqrMagnitude <= _limitDist * _limitDist)
		{
			_count = 0;
			return true;
		}

		_count = 1;
		_time = time;
		_pos = pos;
		return false;
	}
}
