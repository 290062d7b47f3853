/*
 * Stat window bound to _char; each frame UpdateWin checks that object against the plant scene's
 * selection.
 */
using UnityEngine;

public class statChar_win : stat_win
{
	[System.NonSerialized]
	public charObj _char;
	
	void Start()
	{
		Init_StatWin();

		_btnType = btnType.statChar_win;
	}

	void Update()
	{
		UpdateWin(_char.gameObject);
	}
}
