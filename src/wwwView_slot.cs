using UnityEngine;

/// <summary>
/// Banner list of the notice window (wwwView_win): a vertical scroll list with one
/// wwwView_slot_item per loaded banner, each as wide as the list and as high as its image keeps
/// its aspect. Banners are added as their images arrive (wwwView_win.AddBanner).
/// </summary>
public class wwwView_slot : WinBase
{
	public ItemBtnBase	_prefabItem;
	public float		_space		= 5;		// gap between two banners, in base screen pixels
	private float		_curY;
	private uint		_itemID		= 1;		// item ids start at 1
	private float		_itemX;
	private float		_itemY;

	[System.NonSerialized]
	public wwwView_win	_win;

	void Awake()
	{
		if (SetCurUIScale())
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
			_space = GetUIScale(_space);
		}

		// As for the window, width and height are authored as right and bottom margins and become
		// sizes measured from the screen edges.
		_PosSize.width = (UIElement._screenW - _PosSize.width) - _PosSize.x;
		_PosSize.height = (UIElement._screenH - _PosSize.height) - _PosSize.y;
	}

	void Start()
	{
		Init_WinBase(true, true);
		_win = (wwwView_win)_Parent;
	}

	// The banners keep their own rect (_ignUpdateCurPS): the list sets it each frame, as lobby_slot does for
	// its items.
	void LateUpdate()
	{
		foreach (ItemBtnBase it in _listItemBtn)
			it.SetCurPS(ref it._CurPS, it._PosSize);
	}

	/// <summary>
	/// Adds one banner at the end of the list; a banner without an image takes the list width
	/// as its height.
	/// </summary>
	public void AddItem(banner_item banner)
	{
		float w = _UsingViewport ? _Viewport.width : _PosSize.width;
		float h = w;
		if (banner._img != null && banner._img.width > 0)
			h = (int)(w * banner._img.height / banner._img.width);

		CreateItemBtnV(this, _prefabItem, banner, w, h, ref _curY, 0, _space, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);

		_Parent.MakeChildArray(false);
		MakeChildArray(false);
		BtnBase.AButtonSetLayerAndSort();
	}
}
