/*
 * A scrolling list of mission entries, taken from gProto._this as either progress or complete
 * missions and turned into item buttons by CreateItemBtnV. With mission_win._deferredLoad set,
 * items are created five per Update; otherwise every item is built at once by the init function.
 * _loadItemCount is both the next index into the mission list and the number handled so far, and
 * _loadComplete stops loading. ReloadAll discards all buttons and rebuilds the whole list
 * immediately.
 */
using UnityEngine;

public enum missionSlotType
{
	progress,
	complete,
}

public class mission_slot : WinBase
{
	public missionSlotType	_type;
	public ItemBtnBase		_prefabItem;
	private float 			_curY = 0.0f;
	private float			_itemX = 0.0f;
	private float	 		_itemY = 0.0f;
	bool					_loadComplete;
	int						_loadItemCount;
	public float			_ay = 5.0f;
	private uint			_itemID = 1;
	float					_loadUpdateTime;
	bool					_skipFirstUpdate;
	
	public bool IsDeferredModeSmallcount()
	{
		// True when loading is not deferred or when at most five items have been loaded.
		if(mission_win._deferredLoad == false || _loadItemCount <= 5)
		{
			return true;
		}
	
		return false;
	}

	// Use this for initialization
	void Awake ()
	{
		if(SetCurUIScale())
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
			_ScrollIntervalV = GetUIScale(_ScrollIntervalV);
			_ay = GetUIScale(_ay);
		}
			
		// Width and height are configured as margins from the right and bottom screen edges and
		// turned into sizes here. For example, a screen width of 1280 with x 20 and margin 40
		// gives a width of 1220.
		_PosSize.width = UIElement._screenW - _PosSize.width - _PosSize.x;
		_PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;
		
		if(mission_win._deferredLoad)
		{
			SetInitFunc(CreateItem);
		}
		else
		{
			SetInitFunc(CreateItemAll);
		}
	}
	
	void Start()
	{
		Init_WinBase();
		ItemUpdate();
	}
	
	void ItemUpdate()
	{
		MakeChildArray();
		_Parent.MakeChildArray();
		
		if(_Show)
		{	
			AButtonSetLayerAndSort();
		}
	}
	
	public void Update()
	{
		if(!_skipFirstUpdate)
		{
			_skipFirstUpdate = true;
			// On the very first Update, a hidden slot does no loading. Later frames skip this
			// check.
			if(!_Show){return;}
		}
		
		if(mission_win._deferredLoad)
		{
			if(!_loadComplete)
			{
				// Deferred loading continues only while the slot is shown or fewer than ten items
				// have been made.
				if(_Show || _loadItemCount < 10)
				{
					_loadUpdateTime += Time.deltaTime;
					if(_loadUpdateTime > 0.0f)
					{
						// The timer resets after each batch, so any positive frame time starts
						// another batch of five.
						_loadUpdateTime = 0.0f;
					
						CreateItemCount();
						ItemUpdate();
					}
				}
			}
		}
	}

	void CreateItem()
	{
		if(_type == missionSlotType.progress)
		{
			if(gProto._this._progressMission != null && gProto._this._progressMission.Count > 0)
			{
				// An empty or null list counts as loaded at once.
				AddItem(gProto._this._progressMission[_loadItemCount], false);
					
				_loadItemCount++;
				if(_loadItemCount >= gProto._this._progressMission.Count)
				{
					// After the last item, the buttons are layered and sorted once.
					AButtonSetLayerAndSort();
					_loadComplete = true;
				}
			}
			else
			{
				_loadComplete = true;
			}
		}
		else
		if(_type == missionSlotType.complete)
		{
			if(gProto._this._completeMission != null && gProto._this._completeMission.Count > 0)
			{
				AddItem(gProto._this._completeMission[_loadItemCount], false);
					
				_loadItemCount++;
				if(_loadItemCount >= gProto._this._completeMission.Count)
				{
					AButtonSetLayerAndSort();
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
		for(int num = 0;num < 5;num ++)
		{
			if(_loadComplete)
			{
				break;
			}
			CreateItem();
		}
	}

	void CreateItemAll()
	{
		while(!_loadComplete)
		{
			CreateItem();
		}
	}
	
	public void ReloadAll()
	{
		// Every button is closed and the counters are zeroed, so layout restarts from the top
		// before the full rebuild.
		foreach(ItemBtnBase del in _listItemBtn)
		{
			del.Close(false);
		}
		_LimitScrollH = 0;
		_LimitScrollV = 0;
		_itemID = 1;
		_itemX = 0.0f;
		_itemY = 0.0f;
		_curY = 0.0f;
		_loadItemCount = 0;
		_loadComplete = false;
		_loadItemCount = 0;
		_loadUpdateTime = 0.0f;
		_listItemBtn.Clear();
		
		CreateItemAll();
		ItemUpdate();
		ButtonUpdate(false);
		GetComponent<ScrollBarBase>().ShowScrollBar();
	}

	private void AddItem(missionData item, bool Update = true)
	{
		if(item._proto == null)
		{
			// A mission without a proto is logged and skipped, but CreateItem still counts it as
			// loaded.
			Debug.Log("item not found " + item._protoID);
			return;
		}

		float width = _PosSize.width;
		// Entries with _isComplete of -1 use the parent's _solidH2 height; all others use _solidH.
		float height = item._isComplete == -1 ? ((mission_win)_Parent)._solidH2 : ((mission_win)_Parent)._solidH;

		// _curY, _itemID and the list are passed by reference, so the next item continues from the
		// values this call leaves.
		CreateItemBtnV(this, _prefabItem, item, width, height, ref _curY, 0.0f, _ay, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
		if(Update)
		{
			MakeChildArray();
		}
	}
}
