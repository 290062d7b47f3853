using UnityEngine;
using System;

/// <summary>
/// Sell confirmation dialog: an item icon, a question line naming the item and a price line, with
/// a sell button that asks the server to delete the item (op 31). The server's answer closes the
/// dialog (netPeer op 31); a close button on the dialog closes it without selling.
/// </summary>
public class gameInvenSell_win : WinBaseGUI
{
	public	float					_iconX;							// icon positon x
	public	float					_iconY;							// icon positon y
	public	float					_iconScale;						// icon scale
	public	float					_msgX;							// message positon x
	public	float					_msgY1;							// message position y1
	public	float					_msgY2;							// message position y2
	public	float					_itemBGOuter;					// item background outer size
	public	Texture					_iconBG;						// item detail background
	//
	public	bundleEleName			_iconBGName;					// item detail background

	// The texts are language-pack keys set on the prefab: {0} in the first is the item name, {0}
	// in the second the price.
	public	TextEffectEleRT			_msgRT1;						// question line
	public	TextEffectEleRT			_msgRT2;						// price line

	public	BtnBasePressAnim		_btnSell;						// sell button (a child of the dialog)

	// non serialized variables
	[NonSerialized]
	public	itemData				_item;							// item data

	//
	/// <summary>
	/// Cleared on a device reset so both messages are rebuilt on the next frame.
	/// </summary>
	private	bool					_wasCreated = false;			// created msg

	public void Destroy()
	{
		_msgRT1.Destroy();
		_msgRT2.Destroy();
	}

	public override bool Close(bool sort)
	{
		Destroy();

		return base.Close(sort);
	}

	/// <summary>
	/// Gold the item sells for: the item's sell price, raised by the sell table for its upgrade
	/// level, for each one in the stack.
	/// </summary>
	public int GetSellPrice()
	{
		float	rate = 1.0f;
		sellStrTable	table = gProto._this._sellStrTable;
		if(table != null && table._sell != null && _item._strengthen < table._sell.Length)
		{
			rate = table._sell[_item._strengthen];
		}

		return (int)(_item._proto._sell * rate) * Mathf.Max(1, _item._count);
	}

	private void Start()
	{
		// multibundle load
		if(_isBundleLoad == true || _iconBG == null)
		{
			if((_iconBGName != null) && (_iconBGName.IsValid() == true))
			{
				_iconBG = (Texture)wwwManager.Load(_iconBGName.GetBundle(_defBundle),	_iconBGName._name, wwwLoadType.Texture);
			}
		}
		// pop up anim
		Init_WinBaseGUI(true, true);
		//
		SetCloseFunc(CloseWinImmFunc);
		SetDrawFunc(DrawItem);
		//
		if(SetCurUIScale())
		{
			_iconX		= GetUIScale(_iconX);
			_iconY		= GetUIScale(_iconY);
			_msgX		= GetUIScale(_msgX);
			_msgY1		= GetUIScale(_msgY1);
			_msgY2		= GetUIScale(_msgY2);
			_itemBGOuter = GetUIScale(_itemBGOuter);

			_iconScale	*= _CurUIScale;
		}
	}

	/// <summary>
	/// Releases the shared button lock so the inventory buttons react again after the dialog closes.
	/// </summary>
	private void CloseWinImmFunc()
	{
		_lockButton = null;
	}

	/// <summary>
	/// Sends the sale once; the sell button keeps the lock until the answer closes the dialog.
	/// </summary>
	private void Sell()
	{
		_lockButton = _btnSell;
		netPeer._this.SendDeleteItem(_item._itemID);
	}

	private void LateUpdate()
	{
		// reset dependent device
		if(uim._resetDependentDevice)
		{
			_wasCreated = false;
			Destroy();
		}
		// first msg
		if(_wasCreated == false)
		{
			_wasCreated = true;
			_msgRT1._bgColor = gu._colorBlack;
			makeTextEffect.Make(gameObject, _msgRT1, _item._itemName);
			_msgRT2._bgColor = gu._colorBlack;
			makeTextEffect.Make(gameObject, _msgRT2, gu.NumToStr(GetSellPrice()));
		}

		// sell button
		if(_deferredDrawCount == 0 && _btnSell != null)
		{
			if(_lockButton != null && _lockButton != _btnSell && _btnSell._BtnStat != BtnStat.BtnStat_D)
			{
				_btnSell._BtnStat = BtnStat.BtnStat_E;					// disable
			}
			// A closing dialog sells nothing; only the first release sends.
			if(!_IsStClose && _lockButton != _btnSell && _btnSell._BtnStat == BtnStat.BtnStat_R1)
			{
				Sell();
			}
			_btnSell.SetDrawBtnStat(_lockButton == _btnSell ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_N);
			_btnSell.WaitResponse();
			_btnSell.AnimButton();
		}

		// transform
		PopupScaleTransform();
	}

	public void DrawItem(bool Draw)
	{
		if(Draw == false) return;

		// message
		if(_msgRT1._rt != null)
		{
			gu.DrawTextureC(this, _msgRT1._rt, _msgX, _msgY1, 1.0f, _CurColor, true, _UsingViewport);
		}
		if(_msgRT2._rt != null)
		{
			gu.DrawTextureC(this, _msgRT2._rt, _msgX, _msgY2, 1.0f, _CurColor, true, _UsingViewport);
		}

		// item
		gu.DrawTexture(this, _iconBG, _iconX - _itemBGOuter, _iconY - _itemBGOuter, _iconScale, _CurColor, true, _UsingViewport);
		// The icon is drawn at an absolute position, so the window offset is added; the background
		// is given a relative one.
		gu.DrawGameItem(itemDrawType.Default, statType.none, _item, _CurPS.x + _iconX, _CurPS.y + _iconY, _iconScale, _CurColor, true, _UsingViewport);
	}
}
