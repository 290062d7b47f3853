/*
 * A scrollable ranking list filled from one of two rank lists on the network peer, chosen by
 * _type. Rows are added in batches. While deferred loading is on, Update adds up to five per
 * frame. ReloadAll closes the old rows, resets the layout cursor and adds every entry at once.
 * Each row's height depends on its rank and comes from the parent rank_win.
 */
using UnityEngine;
using System;

public class rank_slot : WinBase
{
	public rankSlotType _type;
	public ItemBtnBase _prefabItem;

	private float _curY;
	private uint _itemID = 1;
	private float _itemX;
	private float _itemY;
	private bool _loadComplete;
	private int _loadItemCount;
	private float _loadUpdateTime;
	private bool _skipFirstUpdate;

	[NonSerialized] public rank_win _parent;
	public float _ay = 5.0f;

	public bool IsDeferredModeSmallcount()
	{
		// True unless deferred loading is on and more than five rows are already loaded.
		return (rank_win._deferredLoad && _loadItemCount > 5) ? false : true;
	}

	void Awake()
	{
		if( SetCurUIScale() ){
			_PosSize.x = GetUIScale (_PosSize.x);
			_PosSize.y = GetUIScale (_PosSize.y);
			_PosSize.width = GetUIScale (_PosSize.width);
			_PosSize.height = GetUIScale (_PosSize.height);
		
			_ScrollIntervalV = GetUIScale (_ScrollIntervalV);
			_ay = GetUIScale(_ay);
		}

		// The stored width and height act as right and bottom margins here, and they become sizes
		// measured to the screen edges.
		_PosSize.width = UIElement._screenW - _PosSize.width - _PosSize.x;
		_PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;

	}
	
	void Start ()
	{
		Init_WinBase( false, true );

		_parent = (rank_win) _Parent;

		ItemUpdate();
	}
	
	void ItemUpdate()
	{
		MakeChildArray (false);
		_Parent.MakeChildArray (false);

		if( _Show ) BtnBase.AButtonSetLayerAndSort ();
	}

	public void Update()
	{
		// On the very first call a hidden slot returns early, so it loads nothing that frame.
		if( !_skipFirstUpdate ){
			
			_skipFirstUpdate = true;
			
			if( !_Show )
				return;
			
		}

		if( rank_win._deferredLoad ){
			if( !_loadComplete ){
				// A hidden slot keeps loading only until ten rows exist, while a shown one loads
				// until complete. The timer is reset to zero, so any positive frame delta adds a
				// batch every frame.
				if( _Show || _loadItemCount < 10 ){
					_loadUpdateTime += Time.deltaTime;
					if( _loadUpdateTime > 0 ){
						_loadUpdateTime = 0;
						CreateItemCount( );
						ItemUpdate();
					}
				}
			}
		}
	}

	private void CreateItem()
	{
		if (_type == rankSlotType.rank1) {
			if( netPeer._this._listRank1Data.Count > 0 ) {
				AddItem( netPeer._this._listRank1Data[ _loadItemCount ], false );
				++_loadItemCount;
				// After the last entry the buttons are re-sorted and loading stops. An empty list
				// marks the slot complete with no rows.
				if( _loadItemCount >= netPeer._this._listRank1Data.Count ) {
					BtnBase.AButtonSetLayerAndSort ();
					_loadComplete = true;
				}
			}
			else{
				_loadComplete = true;
			}
		}
		else if( _type == rankSlotType.rank2 ){
			if( netPeer._this._listRank2Data.Count > 0 ) {
				AddItem( netPeer._this._listRank2Data[ _loadItemCount ], false );
				++_loadItemCount;
				if( _loadItemCount >= netPeer._this._listRank2Data.Count ) {
					BtnBase.AButtonSetLayerAndSort ();
					_loadComplete = true;
				}
			}
			else{
				_loadComplete = true;
			}
		}
	}

	private void CreateItemCount()
	{
		for( int i = 0 ; i < 5 ; ++i ){
			if( _loadComplete )
				break;
			CreateItem();
		}
	}

	private void CreateItemAll()
	{
		while( !_loadComplete )
			CreateItem();
	}

	public void ReloadAll()
	{
		foreach (ItemBtnBase curItem in _listItemBtn)
			curItem.Close( false );

		_LimitScrollH = 0;
		_LimitScrollV = 0;
		_itemID = 1;
		_itemX = 0;
		_itemY = 0;
		_curY = 0;

		// deferred load
		_loadItemCount = 0;
		_loadComplete = false;
		_loadItemCount = 0;
		_loadUpdateTime = 0;
		
		_listItemBtn.Clear ();

		CreateItemAll();
		ItemUpdate();
		ButtonUpdate( false );
		GetComponent<ScrollBarBase>().ShowScrollBar ();
	}

	void AddItem( rankData item, bool Update ){

		float aw = _PosSize.width;
		float ah;
		if( item._curRank == 1 )
			ah = _parent._solidH1;
		else if( item._curRank <= 3 )
			ah = _parent._solidH2;
		else if( item._curRank <= 9 )
			ah = _parent._solidH3;
		else
			ah = _parent._solidH4;

		CreateItemBtnV( this, _prefabItem, item, aw, ah, ref _curY, 0, _ay, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn );

		if( Update ) MakeChildArray (false);
	}
	
}
