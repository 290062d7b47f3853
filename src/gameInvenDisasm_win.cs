using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Disassembly window over the inventory: up to five items dragged onto it (or onto the
/// inventory's disassemble button) wait in its slots (disasm_btn_item); its disassemble button
/// (gameInvenDisasm_btn_disasm) sends them (op 32), and Finish takes them out of the inventory
/// once the rewards are in, tells what they gave and closes the window. An item is taken back by
/// dragging it from the window onto the inventory list (the last one added goes first).
/// </summary>
public class gameInvenDisasm_win : WinBaseGUI
{
	/// <summary>
	/// The disassemble request carries five item keys.
	/// </summary>
	public const int				_maxItems		= 5;

	public	disasm_btn_item[]		_btnItem;						// one slot button for each item, in order
	public	Texture					_dragInImg;						// drawn around the window while an item is dragged over it
	public	bundleEleName			_dragInImgName;
	public	Color					_dragInImgColor = gu._colorWhite;

	// non serialized variables
	[NonSerialized]
	public	List<itemData>			_disasmItems	= new List<itemData>();	// items to disassemble, in the order they came
	/// <summary>
	/// 0 while items are gathered, -1 from the request until the rewards are in, 1 once finished.
	/// </summary>
	[NonSerialized]
	public	int						_finished;
	/// <summary>
	/// Set by the inventory on every frame an item is dragged over the window.
	/// </summary>
	[NonSerialized]
	public	bool					_addDragItem;

	private	Vector2					_stDragPos;						// grab point of the dragged icon

	void Awake()
	{
		if(_isBundleLoad || _dragInImg == null)
		{
			if(_dragInImgName != null && _dragInImgName.IsValid())
			{
				_dragInImg = (Texture)wwwManager.Load(_dragInImgName.GetBundle(_defBundle), _dragInImgName._name, wwwLoadType.Texture);
			}
		}

		if(SetCurUIScale())
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
		}
		// The window is centred on the part of the screen left of the inventory list: the
		// authored position is an offset from that centre.
		if(UIManagerGame._this._winGameInven != null)
		{
			_PosSize.x += (UIElement._screenW - UIManagerGame._this._winGameInven._splitW) * 0.5f;
		}
		else
		{
			_PosSize.x += UIElement._screenCX;
		}
		_PosSize.y += UIElement._screenCY;
	}

	void Start()
	{
		Init_WinBaseGUI(true, true);

		// A press held on the window stays a press wherever the finger goes, so an item can be
		// dragged out of it onto the inventory list.
		_dragMode = true;

		SetCloseFunc(CloseWinImmFunc);
		SetDrawFunc(DrawItem);

		SetItemButtons();
	}

	/// <summary>
	/// Releases the shared button lock the disassemble button may still hold, and closes an item
	/// detail window opened from one of the slots.
	/// </summary>
	void CloseWinImmFunc()
	{
		_lockButton = null;

		if(UIManagerGame._this._winItemDetail1 != null && UIManagerGame._this._winItemDetail1._type == 30)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
		}
	}

	/// <summary>
	/// Each slot button shows the item at its place; the places after the last item are empty.
	/// </summary>
	void SetItemButtons()
	{
		if(_btnItem == null) return;

		for(int i = 0; i < _btnItem.Length; i++)
		{
			_btnItem[i]._item = (i < _disasmItems.Count) ? _disasmItems[i] : null;
		}
	}

	/// <summary>
	/// Adds an item to disassemble. False when the window is full. An item already in the window,
	/// or one offered while a request runs, is left as it is.
	/// </summary>
	public bool AddItem(itemData item)
	{
		if(_finished != 0) return true;
		if(GetItem(item._itemID)) return true;
		if(_disasmItems.Count >= _maxItems) return false;

		item.LoadImage();
		_disasmItems.Add(item);
		SetItemButtons();
		return true;
	}

	public bool GetItem(long itemID)
	{
		foreach(itemData item in _disasmItems)
		{
			if(item._itemID == itemID) return true;
		}
		return false;
	}

	/// <summary>
	/// Takes an item out of the window (it was equipped from the inventory meanwhile).
	/// </summary>
	public void RemoveItem(long itemID)
	{
		if(_finished != 0) return;

		for(int i = 0; i < _disasmItems.Count; i++)
		{
			if(_disasmItems[i]._itemID == itemID)
			{
				_disasmItems.RemoveAt(i);
				SetItemButtons();
				return;
			}
		}
	}

	/// <summary>
	/// Takes back the last item added (dropped from the window onto the inventory list).
	/// </summary>
	public void RemoveLastItem()
	{
		if(_finished != 0 || _disasmItems.Count == 0) return;

		_disasmItems.RemoveAt(_disasmItems.Count - 1);
		SetItemButtons();
	}

	/// <summary>
	/// The disassemble button has sent the items; the window holds them until Finish.
	/// </summary>
	public void StartDisasm()
	{
		_finished = -1;
		_addDragItem = false;

		UIManagerGame._this.DestroyWin_ItemDetail1();
		UIManagerGame._this.DestroyWin_ItemDetail2();
		UIManagerGame._this.DestroyWin_ItemDetailIcon();
	}

	/// <summary>
	/// All the rewards of the request are in: the items are gone on the server, so they leave the
	/// character's slots and the inventory; what they gave is told and the window closes.
	/// </summary>
	public void Finish()
	{
		// Only a request that is running finishes.
		if(_finished != -1) return;
		_finished = 1;

		charData charD = netPeer._this.GetCurCharData();
		foreach(itemData item in _disasmItems)
		{
			if(UIManagerGame._this._winGameInven != null)
				UIManagerGame._this._winGameInven.UnEquip(item._itemID, true);

			if(charD != null) charD.ClearSlot(item);
			gProto._this.DeleteItemList(item, -1);
			netPeer._this._listItemData.Remove(item);
		}
		_disasmItems.Clear();
		SetItemButtons();

		_lockButton = null;

		string rewards = GetRewardText();
		if(rewards.Length > 0)
		{
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get", true), rewards), true, false, null, null, true, false, true, false);
		}

		CloseWin();
	}

	/// <summary>
	/// The rewards gathered by netPeer for this request, written as the single reward messages
	/// write them, one after the other.
	/// </summary>
	string GetRewardText()
	{
		netPeer net = netPeer._this;
		UIManagerGame uiMgr = UIManagerGame._this;
		List<string> list = new List<string>();

		foreach(itemData item in net._resultRewardItem)
		{
			string name = LanguageManager.getText(item._protoID.ToString(), true);
			list.Add(item._count > 1 ? name + "x" + item._count : name);
		}
		if(net._resultRewardGold > 0)			list.Add(net._resultRewardGold + uiMgr._s_gold);
		if(net._resultRewardCash > 0)			list.Add(net._resultRewardCash + uiMgr._s_cash);
		if(net._resultRewardCoin > 0)			list.Add(uiMgr._s_coin + "x" + net._resultRewardCoin);
		if(net._resultRewardDS > 0)				list.Add(uiMgr._s_ds + "x" + net._resultRewardDS);
		if(net._resultRewardIW > 0)				list.Add(uiMgr._s_iw + "x" + net._resultRewardIW);
		if(net._resultRewardMP > 0)				list.Add(uiMgr._s_mp + "x" + net._resultRewardMP);
		if(net._resultRewardSkillPoint > 0)		list.Add(net._resultRewardSkillPoint + uiMgr._s_skillPoint);
		if(net._resultRewardHonor > 0)			list.Add(net._resultRewardHonor + uiMgr._s_honor);

		return string.Join(", ", list.ToArray());
	}

	void LateUpdate()
	{
		if(_deferredDrawCount > 0) return;

		gameInven_win inven = UIManagerGame._this._winGameInven;
		if(inven == null) return;

		// Dragging the last item out: once the held finger has moved, the inventory carries the
		// item as a drag from the window (direction 3); dropped on the inventory list it comes out.
		if(_BtnStat == BtnStat.BtnStat_P2 && _finished == 0 && _disasmItems.Count > 0 && inven._dragBtn == null && _lockButton == null)
		{
			itemData item = _disasmItems[_disasmItems.Count - 1];
			Vector2 delta = _TouchPos - _TouchStPos;
			if(item._proto._img != null && delta.magnitude > _CurUIScale * 20f)
			{
				inven._dragItem = item;
				inven._dragBtn = this;
				inven._dragDir = 3;
				// The grab point is half the icon width across and 0.75 of its height above the
				// finger, as for a drag from the inventory list.
				_stDragPos.x = item._proto._img.width * 0.5f;
				_stDragPos.y = item._proto._img.height * -0.75f;

				UIManagerGame._this.DestroyWin_ItemDetail1();
				UIManagerGame._this.DestroyWin_ItemDetail2();
				UIManagerGame._this.DestroyWin_ItemDetailIcon();
			}
		}

		// While the window owns the drag, the drag image follows the touch.
		if(inven._dragBtn == this)
		{
			inven._dragPos = _TouchPos - _stDragPos;
			inven._dragPos.y = YInv(inven._dragPos.y);
			inven._dragCursorPos = _TouchPos;
		}
	}

	public void DrawItem(bool Draw)
	{
		if(Draw == false) return;

		// An item dragged over the window is framed, two pixels out on each side.
		if(_addDragItem && _dragInImg != null)
		{
			float scale = 2;
			gu.DrawTexture(_dragInImg, _CurPS.x - scale, _CurPS.y - scale, _CurPS.width + scale * 2, _CurPS.height + scale * 2, _dragInImgColor * _CurColor, true, _UsingViewport);
		}
	}
}
