/*
 * Scrolling list of item buttons for one inventory panel: the character stat block, avatar items,
 * skills or the shop, chosen by _type. Start turns the inspector margins into a rectangle inside
 * the parent's right-hand split and chooses eager or deferred loading. CreateItem processes one
 * source entry per call, indexed by _loadItemCount, and sets _loadComplete at the end of the list.
 * In deferred mode Update calls it five times per frame until done; otherwise CreateItemAll runs
 * it to completion at init. ReloadAll closes every button, resets the layout state and rebuilds
 * eagerly.
 */
using UnityEngine;

public class gameInven_slot : WinBase {
	[System.NonSerialized]
	public	gameInven_win		_parent;

	public	gameInvenType		_type;
	public	ItemBtnBase			_prefabItem;
	public	ItemBtnBase			_prefabTitie;

	public	float				_ay = 2;
	public	float				_ay2 = 4;

	float				_curY;
	uint				_itemID = 1;
	float				_itemX;
	float				_itemY;
	public	static bool			_showStat2;

	bool				_hideItem;
	bool				_loadComplete;
	int					_loadItemCount;
	float				_loadUpdateTime;

	bool				_skipFirstUpdate;

	/// <summary>
	/// True when loading is eager or no more than five source entries have been processed so far.
	/// </summary>
	public bool IsDeferredModeSmallcount()
	{
		if(gameInven_win._deferredLoad == false || _loadItemCount <= 5)
			return true;

		return false;
	}

	// Use this for initialization
	void Start ()
	{
		if(transform.parent)
		{
			_Parent = transform.parent.gameObject.GetComponent<UIElement>();
		}

		if(SetCurUIScale())
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
			_ScrollIntervalV = GetUIScale(_ScrollIntervalV);

			_ay = GetUIScale(_ay);
			_ay2 = GetUIScale(_ay2);
		}

		// Inspector values act as margins here. With screen width 1280, split 400, x 10 and width
		// 20, the width becomes 400 - 20 - 10 = 370 and x becomes 1280 - 400 + 10 = 890.
		_PosSize.width = ((gameInven_win)_Parent)._splitW - _PosSize.width - _PosSize.x;
		_PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;
		_PosSize.x = UIElement._screenW - ((gameInven_win)_Parent)._splitW + _PosSize.x;

		if(gameInven_win._deferredLoad)
		{
			SetInitFunc( new InitFunc(CreateItem) );
		}
		else
		{
			SetInitFunc( new InitFunc(CreateItemAll) );
		}

		Init_WinBase(false, true);
		ItemUpdate();
	}

	void ItemUpdate()
	{
		MakeChildArray(false);
		_Parent.MakeChildArray(false);

		if(_Show == true)
			BtnBase.AButtonSetLayerAndSort();
	}

	public void Update()
	{
		// Only the very first Update is skipped, and only when the panel starts hidden; later
		// frames proceed normally.
		if(_skipFirstUpdate == false)
		{
			_skipFirstUpdate = true;
			if(_Show == false)
				return;
		}

		if(gameInven_win._deferredLoad && _loadComplete == false)
		{
			// A hidden panel keeps loading in the background until ten entries are processed;
			// after that it loads only while shown.
			if(_Show == true || _loadItemCount < 10)
			{
				_loadUpdateTime += Time.deltaTime;
				if(_loadUpdateTime > 0)
				{
					_loadUpdateTime = 0;

					CreateItemCount();

					ItemUpdate();
				}
			}
		}
	}

	void CreateItem()
	{
		_parent = (gameInven_win)_Parent;

		if(_type == gameInvenType.charstat)
		{
			AddItem2(_parent._chatStatHeight1, false);
			BtnBase.AButtonSetLayerAndSort();
			_loadComplete = true;
		}
		else if(_type == gameInvenType.inven)
		{
			if(gProto._this._avatarItem != null && gProto._this._avatarItem.Count > 0)
			{
				bool	addItem = false;
				// One entry per call; the counter advances whether or not the item passes the
				// class filter.
				itemData	item = gProto._this._avatarItem[_loadItemCount];

				if(item._proto._itemType == itemType.avatarWep)
				{
					// An item is listed when its class is 0 or matches the current character, or
					// when the matching show-all setting is on (weapons and costumes have separate
					// settings).
					if(SaveData._weaAllShow == true || item._proto._class == 0 || item._proto._class == netPeer._this.GetCurCharData()._class)
						addItem = true;
				}
				else
				{
					if(SaveData._cosAllShow == true || item._proto._class == 0 || item._proto._class == netPeer._this.GetCurCharData()._class)
						addItem = true;
				}

				if(addItem == true)
					AddItem(item, false);

				_loadItemCount++;

				if(_loadItemCount >= gProto._this._avatarItem.Count)
				{
					BtnBase.AButtonSetLayerAndSort();
					_loadComplete = true;
				}
			}
			else
				_loadComplete = true;
		}
		else if(_type == gameInvenType.skill)
		{
			if(gProto._this._invenSkillItem != null && gProto._this._invenSkillItem.Count > 0)
			{
				AddItem(gProto._this._invenSkillItem[_loadItemCount], false);

				_loadItemCount++;

				if(_loadItemCount >= gProto._this._invenSkillItem.Count)
				{
					BtnBase.AButtonSetLayerAndSort();
					_loadComplete = true;
				}
			}
			else
				_loadComplete = true;
		}
		else if(_type == gameInvenType.shop)
		{
			// The shop filter needs the current character data, so with none the list is marked
			// complete and stays empty.
			if(gProto._this._storeItem != null && netPeer._this.GetCurCharData() != null && gProto._this._storeItem.Count > 0)
			{
				if(gProto._this._storeItem[_loadItemCount]._proto._class == 0 || gProto._this._storeItem[_loadItemCount]._proto._class == netPeer._this.GetCurCharData()._class)
					AddItem(gProto._this._storeItem[_loadItemCount], false);

				_loadItemCount++;

				if(_loadItemCount >= gProto._this._storeItem.Count)
				{
					BtnBase.AButtonSetLayerAndSort();
					_loadComplete = true;
				}
			}
			else
				_loadComplete = true;
		}
	}

	void CreateItemCount()
	{
		int		loop;
		for(loop = 0; loop < 5; loop++)
		{
			if(_loadComplete == true)
				break;
			CreateItem();
		}
	}

	void CreateItemAll()
	{
		_parent = (gameInven_win)_Parent;

		while(_loadComplete == false)
			CreateItem();
	}

	public void ReloadAll()
	{
		foreach(ItemBtnBase item in _listItemBtn)
		{
			item.Close(false);
		}

		_LimitScrollH = 0;
		_LimitScrollV = 0;
		_itemID = 1;
		_itemX = 0;
		_itemY = 0;
		_curY = 0;
		
		_loadItemCount = 0;
		_loadComplete = false;
		_loadUpdateTime = 0;
		
		_listItemBtn.Clear();

		// Rebuilds synchronously even in deferred mode, because the counters were reset just
		// above.
		CreateItemAll();
		
		ItemUpdate();
		ButtonUpdate(false);

		GetComponent<ScrollBarBase>().ShowScrollBar();

		BtnBase.AButtonUpdate(false);
	}

	public void DrawWinItem(bool Draw)
	{
		foreach(ItemBtnBase item in _listItemBtn)
		{
			gameInven_slot_item_base item2 = item as gameInven_slot_item_base;
			item2.DrawWinItem(Draw);
		}
	}

	void AddItem(itemData item, bool Update)
	{
		if(item._proto == null)
		{
			MonoBehaviour.print("item not found " + item._protoID);
			return;
		}

		// Items that already have a parent are skipped, which stops one item from getting a second
		// button.
		if(item._parent != null)
			return;

		// A title bar sets the hidden state for every following item until the next title bar, so
		// collapsing a section drops its items from layout.
		if(item._proto._itemType == itemType.titlebar)
		{
			_hideItem = item._invenHide;
		}
		else
		{
			item._invenHide = _hideItem;
			if(item._invenHide == true)
				return;
		}

		if(item._proto._itemType != itemType.titlebar)
		{
			CreateItemBtnV(this, _prefabItem, item, _PosSize.width, _parent._solidH, ref _curY, 0, _ay, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
		}
		else
		{
			// Titles with proto IDs from 9200 up to 9999 use the second title height, and all
			// other titles use the first; the title spacing is added on top.
			CreateItemBtnV(this, _prefabTitie, item, _PosSize.width, (item._proto._protoID >= 9200 && item._proto._protoID < 10000 ? _parent._solidTH2 : _parent._solidTH1) + _ay2, ref _curY, 0, _ay2, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
		}

		if(Update == true)
		{
			MakeChildArray(false);
		}
	}

	void AddItem2(int h, bool Update)
	{
		// Adds an entry with no item data at the given height; the character stat panel uses this
		// for its single block.
		CreateItemBtnV(this, _prefabItem, null, _PosSize.width, h, ref _curY, 0, _ay, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);

		if(Update == true)
		{
			MakeChildArray(false);
		}
	}
}
