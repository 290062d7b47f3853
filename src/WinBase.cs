using UnityEngine;
using System;
using System.Collections.Generic;

//=============================================================================
// Window base class
// A window is a button that owns the buttons under it: it fades in when it
// is initialised, fades out and destroys itself when it is closed, draws
// itself and its child buttons, and builds lists of item buttons (slots).
//=============================================================================
public class WinBase : BtnBase
{
	//=========================================================================
	// Window callbacks
	//=========================================================================
	public delegate void InitFunc();			// runs inside Init_WinBase (creates the items of a slot)
	public delegate void CloseFunc();			// runs when the window is destroyed (CloseWinImm)

	//=========================================================================
	// Fade
	//=========================================================================
	public float			_fadeSpeed		= 4.0f;		// fade progress per second (4 = a quarter of a second); 0 = no fade
	public bool				_FadeIn			= true;		// false = open and close without fading

	//=========================================================================
	// Background
	//=========================================================================
	public BtnBase			_prefabBG;					// background button created behind the window by Init_WinBase
	[NonSerialized]
	public BGBase			_BG;						// the background made from _prefabBG (a WinBase background)
	[NonSerialized]
	public WinBase			_closeWin;					// on a background: the window it closes with it
	protected WinBase		_bgWin;						// the background made from _prefabBG, of either kind

	//=========================================================================
	// Item buttons of a slot window (CreateItemBtnV / CreateItemBtnH / CreateItemBtn)
	//=========================================================================
	[NonSerialized]
	public List<ItemBtnBase>	_listItemBtn	= new List<ItemBtnBase>();

	// user call function
	[NonSerialized]
	public InitFunc			_InitFunc;
	[NonSerialized]
	public CloseFunc		_CloseFunc;
	[NonSerialized]
	public DrawFunc			_WinDrawFunc;				// called after the window and all its children are drawn

	//=========================================================================
	// Set call function
	//=========================================================================
	public void SetInitFunc(InitFunc Func)		{ _InitFunc = Func; }
	public void SetCloseFunc(CloseFunc Func)	{ _CloseFunc = Func; }
	public void SetWinDrawFunc(DrawFunc Func)	{ _WinDrawFunc = Func; }

	//=========================================================================
	// Initialise the window
	// fadeIn : fade in from transparent over 1/_fadeSpeed seconds (unless _FadeIn is off)
	// sort   : sort the button list again (AButtonSetLayerAndSort); a window that the list lacks (a new
	//          one) joins it either way, since its fade and its buttons run only from the list
	//=========================================================================
	public void Init_WinBase(bool fadeIn = true, bool sort = true)
	{
		Init_BtnBase(false);

		// the window's buttons know their parent (_Parent, SetParentStat) before their own Start reads it;
		// their own init (_init) stays to them
		UpdateChild(false);

		// background behind the window
		if (_prefabBG != null && _bgWin == null)
		{
			BtnBase bg = (BtnBase)Instantiate(_prefabBG);
			// one step behind the window on the window's own layer
			bg._Layer = _Layer;
			bg._addLayer = _addLayer - 1;
			_bgWin = bg as WinBase;
			if (_bgWin != null)
				_bgWin._closeWin = this;
			_BG = bg as BGBase;
		}

		// the window's items (slots); they are made before the sort so that it takes them in
		if (_InitFunc != null)
		{
			_InitFunc();
			MakeChildArray(false);
		}

		// A fade already under way (a fade window set up right after it was created) is kept.
		if (fadeIn && _FadeIn && _fadeSpeed > 0f && _FadeCross == FadeType.None)
			SetFadeIn(_fadeSpeed);

		if (sort || _AllButton == null || System.Array.IndexOf(_AllButton, this) < 0)
			AButtonSetLayerAndSort();
	}

	//=========================================================================
	// Close with a fade out; the window is destroyed when the fade has ended
	//=========================================================================
	public virtual void CloseWin()
	{
		_CloseWin();
	}
	public void _CloseWin()
	{
		// Closing starts once; a closing window takes no new press or release.
		if (_IsStClose)
			return;
		_IsStClose = true;

		// the background goes with its window
		if (_bgWin && !_bgWin._IsStClose)
			_bgWin.CloseWin();

		if (!_FadeIn || _fadeSpeed <= 0f)
		{
			CloseWinImm();
			return;
		}

		// A window still fading in fades out from where it is; a shown one from full alpha.
		SetFadeOut(_fadeSpeed, _FadeCross == FadeType.None);
		// At the end of the fade the button update closes the out-window: this one.
		_OutWin = this;
		_CloseOutWin = true;
	}

	//=========================================================================
	// Close now: the close callback runs, then the window and its buttons are destroyed
	//=========================================================================
	public virtual void CloseWinImm()
	{
		_CloseWinImm();
	}
	public void _CloseWinImm()
	{
		_IsStClose = true;

		// The callback runs once, even if it closes the window again.
		if (_CloseFunc != null)
		{
			CloseFunc func = _CloseFunc;
			_CloseFunc = null;
			func();
		}

		if (_bgWin)
			_bgWin.CloseWinImm();
		_bgWin = null;
		_BG = null;

		Close(true);
	}

	//=========================================================================
	// Keep a movable window on the screen (called by the button update while it is dragged)
	// A window larger than the screen keeps covering it.
	//=========================================================================
	public override void LimitMovaleWindow()
	{
		Rect ps = GetActualPos(_SmoothPosSize, _AlignX, _AlignY);

		float minX = Mathf.Min(0f, _screenW - ps.width);
		float maxX = Mathf.Max(0f, _screenW - ps.width);
		if (ps.x < minX)		_SmoothPosSize.x += minX - ps.x;
		else if (ps.x > maxX)	_SmoothPosSize.x += maxX - ps.x;

		float minY = Mathf.Min(0f, _screenH - ps.height);
		float maxY = Mathf.Max(0f, _screenH - ps.height);
		if (ps.y < minY)		_SmoothPosSize.y += minY - ps.y;
		else if (ps.y > maxY)	_SmoothPosSize.y += maxY - ps.y;
	}

	//=========================================================================
	// Draw (from OnGUI): the window, its child buttons, then the window draw function
	// returns true when the window went through a draw pass (Layout or Repaint)
	//=========================================================================
	public bool DrawWinGUI()
	{
		if (!_Show || _ParentHide || _CurColor.a <= 0f)
			return false;

		bool Draw = false;
		if (Event.current.type == EventType.Repaint)
			Draw = true;
		// Input events go only to _InputFunc; Layout reaches Draw_WinBase with Draw false.
		if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
		{
			if (_InputFunc != null)
				_InputFunc(Draw);
			return false;
		}
		GUI.depth = GetCurLayer();

		Draw_WinBase(Draw);
		return true;
	}
	public void Draw_WinBase(bool Draw)
	{
		// the window first: its DrawSt function sets up what its children are drawn with
		Draw_BtnBase(Draw);

		// Children back to front: _child is sorted front first (lowest layer value first).
		if (_child != null && _child.Length > 1)
		{
			for (int i = _child.Length - 1; i >= 0; i--)
			{
				BtnBase btn = _child[i];
				if (btn == this || btn == null || !btn._init || !btn.gameObject.activeInHierarchy)
					continue;
				// buttons that are not drawn, or drawn as meshes
				if (btn._DrawType == BtnDrawType.NotDraw || btn._DrawType == BtnDrawType.Mesh)
					continue;
				btn.Draw_BtnBase(Draw);
			}
		}

		if (_WinDrawFunc != null)
			_WinDrawFunc(Draw);
	}

	//=========================================================================
	// Item buttons
	// Each item is made from its prefab as a child of parent, given its rect and
	// color and its data (SetItem), initialised at once (ItemBtnBase.Start) and
	// added to list; itemID counts the items and gives their child order.
	//=========================================================================
	// vertical list : the item goes at (itemX + ax, itemY + cur), w x h; cur moves down by h + ay
	public ItemBtnBase CreateItemBtnV(WinBase parent, ItemBtnBase prefab, object obj, float w, float h, ref float cur, float ax, float ay,
									  ref uint itemID, float itemX, float itemY, Color color, ref List<ItemBtnBase> list)
	{
		ItemBtnBase item = CreateItem(parent, prefab, obj, itemX + ax, itemY + cur, w, h, ref itemID, color, ref list);

		cur += h + ay;
		parent.SetScrollLimit(itemX + ax + w, itemY + cur);
		return item;
	}
	// horizontal list : the item goes at (itemX + cur, itemY + ay), w x h; cur moves right by w + ax
	public ItemBtnBase CreateItemBtnH(WinBase parent, ItemBtnBase prefab, object obj, float w, float h, ref float cur, float ax, float ay,
									  ref uint itemID, float itemX, float itemY, Color color, ref List<ItemBtnBase> list)
	{
		ItemBtnBase item = CreateItem(parent, prefab, obj, itemX + cur, itemY + ay, w, h, ref itemID, color, ref list);

		cur += w + ax;
		parent.SetScrollLimit(itemX + cur, itemY + ay + h);
		return item;
	}
	// grid : cells of intervalH x intervalV, range cells to a line (a row when vertical, a column
	// otherwise); the item takes the next span cells and keeps its prefab size
	public ItemBtnBase CreateItemBtn(WinBase parent, ItemBtnBase prefab, object obj, int span, bool vertical, int range,
									 int intervalH, int intervalV, int ax, int ay,
									 ref uint itemID, float itemX, float itemY, Color color, ref List<ItemBtnBase> list)
	{
		if (range < 1) range = 1;
		if (span < 1) span = 1;

		// item ids start at 1 and count cells, so the next free cell is itemID - 1
		int cell = (int)itemID - 1;
		int line = cell / range;
		int pos = cell % range;
		float x, y;
		if (vertical)
		{
			x = itemX + ax + pos * intervalH;
			y = itemY + ay + line * intervalV;
		}
		else
		{
			x = itemX + ax + line * intervalH;
			y = itemY + ay + pos * intervalV;
		}

		ItemBtnBase item = CreateItem(parent, prefab, obj, x, y, -1f, -1f, ref itemID, color, ref list);
		itemID += (uint)(span - 1);

		int lines = ((int)itemID - 2) / range + 1;
		if (vertical)
			parent.SetScrollLimit(itemX + ax + range * intervalH, itemY + ay + lines * intervalV);
		else
			parent.SetScrollLimit(itemX + ax + lines * intervalH, itemY + ay + range * intervalV);
		return item;
	}
	ItemBtnBase CreateItem(WinBase parent, ItemBtnBase prefab, object obj, float x, float y, float w, float h,
						   ref uint itemID, Color color, ref List<ItemBtnBase> list)
	{
		ItemBtnBase item = (ItemBtnBase)Instantiate(prefab);
		if (w >= 0f) item._PosSize.width = w;
		if (h >= 0f) item._PosSize.height = h;

		// (x, y) is the item's top left corner in its parent; the position keeps the item's alignment
		if (item._AlignX == UIPosAlign.Center)				x += item._PosSize.width * 0.5f;
		else if (item._AlignX == UIPosAlign.RightBottom)	x += item._PosSize.width;
		if (item._AlignY == UIPosAlign.Center)				y += item._PosSize.height * 0.5f;
		else if (item._AlignY == UIPosAlign.RightBottom)	y += item._PosSize.height;
		item.SetChild(itemID, x, y, parent);
		itemID++;

		item._Color = color;
		item.SetItem(obj);
		item.Start();
		list.Add(item);
		return item;
	}
	// scroll range of a slot window whose items reach right and bottom
	void SetScrollLimit(float right, float bottom)
	{
		float w = _PosSize.width;
		float h = _PosSize.height;
		if (_UsingViewport)
		{
			w = _Viewport.width;
			h = _Viewport.height;
		}
		if (_UsingScrollH)
			_LimitScrollH = Mathf.Max(_LimitScrollH, right - w);
		if (_UsingScrollV)
			_LimitScrollV = Mathf.Max(_LimitScrollV, bottom - h);
	}

	//=========================================================================
	// Release the forced (co) state of the items, but the given one
	// (an item pressed keeps its pressed state; the others go back to normal)
	//=========================================================================
	public void ClearCoStat_Item(ItemBtnBase except = null)
	{
		foreach (ItemBtnBase item in _listItemBtn)
		{
			if (item == null || item == except)
				continue;
			item.SetCoStat(BtnStat.BtnStat_N);
		}
	}
}
