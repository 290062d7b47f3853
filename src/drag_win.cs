using UnityEngine;

/// <summary>
/// Top window of the inventory that draws the item being dragged above every slot and window.
/// gameInven_win makes it when it opens, keeps it active only while an item is dragged, and
/// closes it with itself. It takes no touch: the drop targets read the drag position themselves.
/// </summary>
public class drag_win : WinBaseGUI
{
	void Start()
	{
		Init_WinBaseGUI(false, true);
		ShowBtnTexture(false);

		// Transparent, so it neither takes the focus nor claims the finger over the slots below.
		_Transp = true;

		SetWinDrawFunc(DrawWinItem);
	}

	void DrawWinItem(bool Draw)
	{
		if (!Draw)
			return;

		if (UIManagerGame._this._winGameInven != null)
		{
			UIManagerGame._this._winGameInven.DrawDragItem();
		}
	}
}
