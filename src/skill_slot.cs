/*
 * Fills a vertical list with skill buttons, taken from the parent window's active skills or
 * passive skills depending on _type. With deferred loading, Start registers CreateItem, and Update
 * then adds up to five items per frame while the list is shown, or while fewer than ten exist.
 * Without deferred loading, every item is created at init. ReloadAll closes the old buttons,
 * resets layout and counters, and rebuilds everything at once. _loadItemCount is both the next
 * array index and the loaded count.
 */
using UnityEngine;

public enum skillSlotType
{
	none,
	defence,
}

public class skill_slot : WinBase
{
	public float			_ay = 5;

	public skillSlotType	_type;											// 슬롯이 액티브인가 디펜스인가..

	public ItemBtnBase		_prefabItem;
	public ItemBtnBase		_prefabItem2;

	uint 					_itemID = 1;
	float					_curY;
	float					_itemX;
	float					_itemY;

	// 참조자
	[System.NonSerialized]
	public skill_win 		_parent;

	// Members
	bool _loadComplete;
	int _loadItemCount;
	float _loadUpdateTime;
	bool _skipFirstUpdate;

	public bool IsDeferredModeSmallcount()
	{
		// True when loading is not deferred, or when at most five items have loaded so far.
		return skill_win._deferredLoad == false || _loadItemCount <= 5;
	}

	void Start()
	{
		// When _Parent is null, the skill_win is looked up on the transform's parent instead.
		_parent = (skill_win)_Parent;
		if (_parent == null)
			_parent = transform.parent.GetComponent<skill_win>();

		if (SetCurUIScale())
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
			
			_ScrollIntervalV = GetUIScale(_ScrollIntervalV);
			_ay = GetUIScale(_ay);
		}
		// Width and height start as margins and become the remaining screen area; the height also
		// loses the parent's skill info area.
		_PosSize.width = UIElement._screenW - _PosSize.width - _PosSize.x;
		_PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y - _parent._skillInfoHeight;

		if (skill_win._deferredLoad)
			SetInitFunc(CreateItem);
		else
			SetInitFunc(CreateItemAll);
		Init_WinBase(false);

		ItemUpdate();
	}

	void ItemUpdate()
	{
		MakeChildArray(false);
		_Parent.MakeChildArray(false);
		if (_Show)
		{
			BtnBase.AButtonSetLayerAndSort();			// 램 문제 해결
		}
	}


	public void Update()
	{
		// The first Update returns early when the list is hidden, so nothing loads on that frame.
		if (_skipFirstUpdate == false)
		{
			_skipFirstUpdate = true;
			if (_Show == false)
				return;
		}

		if (skill_win._deferredLoad)
		{
			if (_loadComplete == false)
			{
				// A hidden list still preloads until it has ten items.
				if (_Show || _loadItemCount < 10)
				{
					_loadUpdateTime += Time.deltaTime;
					if (_loadUpdateTime > 0)
					{
						_loadUpdateTime = 0;
						CreateItemCount();
						ItemUpdate();
					}
				}
			}
		}
	}

	void CreateItem()
	{
		// An active list with a null or empty array is marked complete at once, so the load loops
		// end.
		if (_type == skillSlotType.none)
		{
			if (_parent._protoActiveSkill != null && _parent._protoActiveSkill.Length > 0)
			{
				AddItem(_parent._protoActiveSkill[_loadItemCount], false);
				++_loadItemCount;
				if (_loadItemCount >= _parent._protoActiveSkill.Length)
				{
					BtnBase.AButtonSetLayerAndSort();			// 램 문제 해결
					_loadComplete = true;
				}
			}
			else
			{
				_loadComplete = true;
			}
		}
		else if (_type == skillSlotType.defence)
		{
			if (_parent._protoPassiveSkill != null && _parent._protoPassiveSkill.Length > 0)
			{
				AddItem(_parent._protoPassiveSkill[_loadItemCount], false);
				++_loadItemCount;
				if (_loadItemCount >= _parent._protoPassiveSkill.Length)
				{
					BtnBase.AButtonSetLayerAndSort();			// 램 문제 해결
					_loadComplete = true;
				}
			}
			else
			{
				_loadComplete = true;
			}
		}
	}
	void CreateItemCount()
	{
		// Creates at most five items per call and stops early once loading is complete.
		for (int i = 0; i < 5; ++i)
		{
			if (_loadComplete)
				break;
			
			CreateItem();
		}
	}
	void CreateItemAll()
	{
		_parent = (skill_win)_Parent;
		while (_loadComplete == false)
		{
			CreateItem();
		}
	}

	public void ReloadAll()
	{
		// 이전 리스트를 지운다.
		foreach (ItemBtnBase item in _listItemBtn)
		{
			// Each old button is closed before the list is cleared and the layout counters are
			// reset.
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
		_loadItemCount = 0;
		_loadUpdateTime = 0;
		_listItemBtn.Clear();

		// The rebuild runs at once, whatever the deferred setting.
		CreateItemAll();
		ItemUpdate();
		ButtonUpdate(false);

		GetComponent<ScrollBarBase>().ShowScrollBar();
	}

	void AddItem(protoItem item, bool Update)
	{
		float w = _PosSize.width;
		float h = _parent._solidH;
		
		// Items of type passive5 use the second prefab.
		ItemBtnBase btn = item._itemType == itemType.passive5 ? _prefabItem2 : _prefabItem;
		// CreateItemBtnV advances _curY and _itemID by ref, stacking rows of height _solidH
		// separated by _ay.
		CreateItemBtnV(this, btn, item, w, h,
			ref _curY, 0, _ay, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn); 

		if (Update)
			MakeChildArray(false);
	}
}
