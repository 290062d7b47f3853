/*
 * Stat window bound to the plane object _obj. Each frame UpdateWin checks it against the scene
 * selection, and DrawWinItem is registered as its draw callback.
 */
using UnityEngine;

public class statObj_win : stat_win
{
    public Texture _indicator;

    [System.NonSerialized]
	public SimplePlaneObj _obj;

	void Start()
	{
		Init_StatWin();

		_btnType = btnType.statObj_win;
		SetWinDrawFunc(DrawWinItem);
	}

	void Update()
	{
		UpdateWin(_obj.gameObject);
	}

	public void DrawWinItem(bool Draw)
	{
		if (!Draw)
			return;
	}
}
