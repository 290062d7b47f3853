/*
 * Fills the skill_info panel with a horizontal row of item buttons, taken from the skill window's
 * active or passive proto array according to its _curTab. With deferred loading, Update adds up to
 * five items per frame until the array is used up; otherwise the init callback builds them all at
 * once. ReloadAll closes the current buttons, resets the layout counters and rebuilds the whole
 * row.
 */
using UnityEngine;
using System;

public class skill_info_slot : WinBase
{
	public ItemBtnBase	_prefabItem;

	private uint		_itemID = 1;
	private float		_curX;
	private float		_itemX;
	private float		_itemY;
	
	private bool		_loadComplete;
	private int			_loadItemCount;
	private float		_loadUpdateTime;
	
	[System.NonSerialized]
	public skill_info	_parent;
	
	/// <summary>
	/// True when loading is not deferred or no more than five items have been loaded.
	/// </summary>
	public bool IsDeferredModeSmallcount()	{	if (!skill_win._deferredLoad || _loadItemCount <= 5)	return true; return false;	}
	
	void Awake()
	{
		if (skill_win._deferredLoad)
			SetInitFunc(CreateItem);
		else
			SetInitFunc(CreateItemAll);
	}
	
	/// <summary>
	/// The first Update returns at once while the slot is hidden.
	/// </summary>
	bool _skipFirstUpdate;
	
	void Start()
	{
		Init_WinBase(false, true);

		_parent = (skill_info) _Parent;

		ItemUpdate();
	}

	void ItemUpdate()
	{
		MakeChildArray(false);
		_Parent.MakeChildArray(false);
		if (_Show)
			BtnBase.AButtonSetLayerAndSort();
	}

	public void Update()
	{
		if (!_skipFirstUpdate)
		{
			_skipFirstUpdate = true;
			if (!_Show) return;
		}

		if (skill_win._deferredLoad)
        {
			if (!_loadComplete)
            {
				// Loading continues while the slot is shown, or while it is hidden with fewer than
				// 10 items; the timer check passes on any frame with positive delta time.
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
		// Each call adds the item at index _loadItemCount; an empty or null array ends loading at
		// once.
		if (_parent._sWin._curTab == 0)
		{
			_ScrollIntervalH = _parent._ScrollIntervalH1;
			if (SetCurUIScale())
			{
				_ScrollIntervalH = GetUIScale(_ScrollIntervalH);
			}

			if (_parent._sWin._protoActiveSkill != null && _parent._sWin._protoActiveSkill.Length > 0)
			{
				AddItem(_parent._sWin._protoActiveSkill[_loadItemCount], false);
				_loadItemCount++;
				if (_loadItemCount >= _parent._sWin._protoActiveSkill.Length)
				{
					BtnBase.AButtonSetLayerAndSort();
					_loadComplete = true;
				}
			}
			else
				_loadComplete = true;
		}
		else if (_parent._sWin._curTab == 1)
		{
			_ScrollIntervalH = _parent._ScrollIntervalH2;
			if (SetCurUIScale())
			{
				_ScrollIntervalH = GetUIScale(_ScrollIntervalH);
			}

			if (_parent._sWin._protoPassiveSkill != null && _parent._sWin._protoPassiveSkill.Length > 0)
			{
				AddItem(_parent._sWin._protoPassiveSkill[_loadItemCount], false);
				_loadItemCount++;
				if (_loadItemCount >= _parent._sWin._protoPassiveSkill.Length)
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
		for (int i = 0; i < 5; i++)
        {
			if (_loadComplete) break;
			CreateItem();
        }
	}
	
	void CreateItemAll()
	{
		_parent = (skill_info) _Parent;
		while (!_loadComplete)
			CreateItem();
	}
	
	/// <summary>
	/// Closes all buttons, then resets the scroll limits, ID and position counters, so the rebuilt
	/// row starts again from item 1.
	/// </summary>
	public void ReloadAll()
	{
		foreach (ItemBtnBase ib in _listItemBtn)
			ib.Close(false);
		
		_LimitScrollH = 0;
		_LimitScrollV = 0;
		
		_itemID = 1;
		_itemX = 0;
		_itemY = 0;
		_curX = 0;
		_loadItemCount = 0;
		_loadComplete = false;
		_loadItemCount = 0;
		_loadUpdateTime = 0;
		_listItemBtn.Clear();
		
		CreateItemAll();
		ItemUpdate();
		ButtonUpdate(false);
	}
	
	private void AddItem(protoItem item, bool Update)
	{
	    // CreateItemBtnH moves _curX and _itemID forward by reference and appends the new button
	    // to _listItemBtn.
	    CreateItemBtnH(this, _prefabItem, item, _ScrollIntervalH, _parent._PosSize.height, ref _curX, 0, 0, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);

		if (Update)
			MakeChildArray(false);
	}
}
