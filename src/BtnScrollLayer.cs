using UnityEngine;

/// <summary>
/// Invisible layer under the items of a scroll list (a child of lobby_slot): it spans the list's
/// whole scroll range, so it scrolls with the items and always covers the visible area, and a
/// finger put down between or below the items still drags the list. The list sets _underWindow
/// on it as on itself.
/// </summary>
public class BtnScrollLayer : BtnBase
{
	void Start()
	{
		_DrawType = BtnDrawType.NotDraw;
		_AlignX = UIPosAlign.LeftTop;
		_AlignY = UIPosAlign.LeftTop;
		// Behind the list's own items.
		_addLayer = -1;

		Init_BtnBase(false);
		FitParent();
	}

	void LateUpdate()
	{
		FitParent();
	}

	// The list's visible area (its viewport when it has one, else its rect) plus its scroll range.
	void FitParent()
	{
		BtnBase list = _Parent as BtnBase;
		if (list == null)
			return;

		Rect area = list._UsingViewport ? list._Viewport : list._PosSize;
		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = area.width + (list._UsingScrollH ? list._LimitScrollH : 0);
		_PosSize.height = area.height + (list._UsingScrollV ? list._LimitScrollV : 0);
	}

	public override void DrawButton()
	{
	}
}
