using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolling list of one tab of the plant map's side shop (shopInven_win). A stat list holds a
/// single row; the other types list the plant objects (gProtoSNG._protoObj) of their kind, as a
/// grid of _ScrollItemRange cells a row, _ScrollIntervalH by _ScrollIntervalV apart. It fills
/// either all at once or five items per frame when deferred loading is on.
/// </summary>
public class shopInven_slot : WinBase
{
	public	shopSlotType		_type;
	public	ItemBtnBase			_prefabItem;

	[System.NonSerialized]
	public	List<protoObjSNG>	_listProto = new List<protoObjSNG>();	// the object of each item button, in _listItemBtn order

	uint				_itemID = 1;
	float				_itemX;
	float				_itemY;

	bool				_loadComplete;
	int					_loadItemCount;
	float				_loadUpdateTime;

	bool				_skipFirstUpdate;

	public bool IsDeferredModeSmallcount()
	{
		if(shopInven_win._deferredLoad == false || _loadItemCount <= 5)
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
			_ScrollIntervalH = GetUIScale(_ScrollIntervalH);
			_ScrollIntervalV = GetUIScale(_ScrollIntervalV);
		}

		// Inspector width and height are margins inside the panel: with a panel 400 wide, x 10 and
		// width 20, the list is 370 wide.
		_PosSize.width = shopInven_win._width - _PosSize.width - _PosSize.x;
		_PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;

		if(shopInven_win._deferredLoad)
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

	/// <summary>
	/// Called by the window every frame after its first update.
	/// </summary>
	public void Update()
	{
		// The first Update only continues when the list is already shown; otherwise deferred
		// loading waits a frame.
		if(_skipFirstUpdate == false)
		{
			_skipFirstUpdate = true;
			if(_Show == false)
				return;
		}

		if(shopInven_win._deferredLoad && _loadComplete == false)
		{
			// Hidden lists still load until ten items are in, so a tab opens with some content
			// ready.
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

	/// <summary>
	/// Adds one entry per call at index _loadItemCount and advances it; the stat list adds its
	/// single row and finishes at once. The other types take the objects whose type bit is theirs
	/// (farm 1 is bit 0x01, building 2 is bit 0x02, …).
	/// </summary>
	void CreateItem()
	{
		if(_type == shopSlotType.stat)
		{
			AddItem(null);
			BtnBase.AButtonSetLayerAndSort();
			_loadComplete = true;
		}
		else if(gProtoSNG._this != null && gProtoSNG._this._protoObj != null && gProtoSNG._this._protoObj.Length > 0)
		{
			protoObjSNG	proto = gProtoSNG._this._protoObj[_loadItemCount];
			if(((int)proto._type & (1 << ((int)_type - 1))) != 0)
				AddItem(proto);

			_loadItemCount++;

			if(_loadItemCount >= gProtoSNG._this._protoObj.Length)
			{
				BtnBase.AButtonSetLayerAndSort();
				_loadComplete = true;
			}
		}
		else
			_loadComplete = true;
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
		while(_loadComplete == false)
			CreateItem();
	}

	/// <summary>
	/// The object that an item button of this list shows (null for the stat row).
	/// </summary>
	public protoObjSNG GetProto(ItemBtnBase item)
	{
		int i = _listItemBtn.IndexOf(item);
		return (i >= 0 && i < _listProto.Count) ? _listProto[i] : null;
	}

	void AddItem(protoObjSNG proto)
	{
		_listProto.Add(proto);
		CreateItemBtn(this, _prefabItem, proto, 1, true, _ScrollItemRange, _ScrollIntervalH, _ScrollIntervalV, 0, 0, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
	}
}
