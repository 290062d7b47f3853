/*
 * Builds the scrolling content of a help panel and keeps a group of option buttons in step. All
 * instances share one static texture array, which is loaded only once. Awake sizes the slot from
 * the help window's width and the screen height. When the textures are not loaded yet, Awake loads
 * them and holds back drawing. Start finds the gamehelp_slot_item_01 buttons under the parent, and
 * the BtnItem01 methods then shift them or reset their states.
 */
using UnityEngine;

public class gamehelp_item
{
	public uint			_id;
	public Texture		_img;
}

public class gamehelp_slot : WinBase
{
	public ItemBtnBase	_prefabItem;
	public float		_ay			= 5;
	private float		_curY;
	private uint		_itemID		= 1;	//start from 1。
	private float		_itemX;
	private float		_itemY;

	private static Object[]	_Textures;
	private gamehelp_slot_item_01[] _btn_item_01;

	public	static void	Load()
	{
		if (_Textures != null)
			return;
		_Textures = Resources.LoadAll("UIRes/_tip", typeof(Texture));
	}


	void Awake()
	{
		// The serialized width and height act as margins to subtract: a stored width of 20 becomes
		// 350 with the 370 window width.
		_PosSize.width = gamehelp_win._width - _PosSize.width;
		_PosSize.height = UIElement._screenH - _PosSize.height;

		SetInitFunc(new InitFunc(CreateItem));
	
		if (_Textures == null)
		{
			Load();
			// gamehelp_win.Update does no work while its own deferred count is above zero, which
			// gives the loaded images time to be drawn.
			SetDeferredDrawCount(2);
			ParentSetDeferredDrawCount();
		}
	}
	void	Start()
	{
		Init_WinBase(true, true);
		_Parent.MakeChildArray();
		// The search starts from _Parent, so it also finds sibling buttons. The BtnItem01 methods
		// walk this array, so they need Start to have run first.
		_btn_item_01 = _Parent.GetComponentsInChildren<gamehelp_slot_item_01>();
	}

	void	CreateItem()
	{
		_curY = 0;
		MakeChildArray();
	}
	private void	AddItem(gamehelp_item slot, bool Update=true)
	{
		// The button takes the image's pixel size. _curY moves down by the height plus _ay, and
		// _itemID is handed out and advanced through ref.
		CreateItemBtnV(this, _prefabItem,
						slot, 
						slot._img.width, slot._img.height,
						ref _curY, 0, _ay,
						ref _itemID,
						_itemX, _itemY,
						gu._colorWhite,
						ref _listItemBtn);
		if (Update)
			MakeChildArray();
	}
	public	void	BtnItem01_APos(float x, float y)
	{
		foreach (gamehelp_slot_item_01 btn in _btn_item_01)
		{
			// The offsets add to the current positions, so repeated calls stack up.
			btn._CurPS.x += x;
			btn._CurPS.y += y;
		}
	}
	/// <summary>
	/// The given button keeps its state, and every other button goes back to N.
	/// </summary>
	public	void	BtnItem01_SetDrawBtnStatN(gamehelp_slot_item_01 btn)
	{
		foreach (gamehelp_slot_item_01 each in _btn_item_01)
		{
			if (each == btn)
				continue;
			each.SetDrawBtnStat(BtnStat.BtnStat_N);
		}
	}
}// class end.
