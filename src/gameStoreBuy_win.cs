/*
 * Purchase confirmation window for one item: it builds a name line and a price line, draws them
 * with the item icon, and scales itself in and out as it fades. Start loads missing textures,
 * scales layout values and registers DrawItem as the draw callback. LateUpdate builds the messages
 * once and rebuilds them after a device reset, and DrawItem needs those messages to exist. _item
 * must be set before LateUpdate first runs.
 */
using UnityEngine;
using System;

public class gameStoreBuy_win : WinBaseGUI
{
	public	float					_iconX;							// icon positon x
	public	float					_iconY;							// icon positon y
	public	float					_iconScale;						// icon scale
	public	float					_splitX;						// split positon x
	public	float					_splitY;						// split positon y
	public	float					_msgX;							// message positon x
	public	float					_msgY1;							// message position y1
	public	float					_msgY2;							// message position y2
	public	float					_itemBGOuter;					// item background outer size
	public	Texture					_iconBG;						// item detail background
	public	Texture					_splitV;						// vertical split
	//
	public	bundleEleName			_iconBGName;					// item detail background
	public	bundleEleName			_splitVName;					// vertical split

	// non serialized variables
	[NonSerialized]
	public	itemData				_item;							// item data

	//
	private	Vector3					_v;								// temp vector 3
	private	bool					_wasCreated = false;			// created msg

	private	TextEffectEleRT[]		_msgRT;							// rendering msg1, msg2

	/// <summary>
	/// Frees both message objects; setting _msgRT to null lets a repeated call, such as Close after
	/// a device reset, skip the loop.
	/// </summary>
	public void Destroy()
	{
		if(_msgRT != null)
		{
			foreach(TextEffectEleRT msg in _msgRT)
			{
				msg.Destroy();
			}
		}
		_msgRT = null;
	}

	public override bool Close(bool sort)
	{
		Destroy();

		return base.Close(sort);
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
		if(_isBundleLoad == true || _splitV == null)
		{
			if((_splitVName != null) && (_splitVName.IsValid() == true))
			{
				_splitV = (Texture)wwwManager.Load(_splitVName.GetBundle(_defBundle),	_splitVName._name, wwwLoadType.Texture);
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
			// Positions go through GetUIScale, while _iconScale is multiplied by _CurUIScale
			// directly.
			_iconX		= GetUIScale(_iconX);
			_iconY		= GetUIScale(_iconY);
			_splitX		= GetUIScale(_splitX);
			_splitY		= GetUIScale(_splitY);
			_msgX		= GetUIScale(_msgX);
			_msgY1		= GetUIScale(_msgY1);
			_msgY2		= GetUIScale(_msgY2);
			_itemBGOuter = GetUIScale(_itemBGOuter);

			_iconScale	*= _CurUIScale;
		}

		// bug in raid : at room quest item buy call
		if(UIManagerGame._this._winGameResultItem == null)
		{
			netPeer._this.ResetReward(-1);
		}
	}

	/// <summary>
	/// Registered in Start as the close callback; clearing _lockButton lets the buy button and the
	/// others take input again.
	/// </summary>
	private void CloseWinImmFunc()
	{
		_lockButton = null;
	}

	private void LateUpdate()
	{
		// reset dependent device
		if(uim._resetDependentDevice)
		{
			// On a device reset the messages are freed and the flag is cleared, so the block below
			// rebuilds them in the same frame.
			_wasCreated = false;
			Destroy();
		}
		// first msg
		if(_wasCreated == false)
		{
			_wasCreated = true;
			// allocate array
			_msgRT = new TextEffectEleRT[2];
			// create msg
			_msgRT[0] = new TextEffectEleRT();
			_msgRT[0]._bgColor = gu._colorBlack;
			// A name extension shows both names. A count above 1 for anything but skill points
			// shows the count and the name, so a pack of 10 gives 10 and its name. Otherwise only
			// the name is shown.
			if(_item._mItemNameEx == true)
			{
				_msgRT[0]._text = "#inven_buy_msg13";							//	%s %s を買いますか？
				makeTextEffect.Make(gameObject, _msgRT[0], _item._itemName, _item._itemNameEx);
			}
			else
			{
				if(_item._proto._count > 1 && _item._proto._itemType != itemType.skillPoint)
				{
					_msgRT[0]._text = "#inven_buy_msg12";						//	%d %s を買いますか？
					makeTextEffect.Make(gameObject, _msgRT[0], _item._itemName, _item._proto._count);
				}
				else
				{
					_msgRT[0]._text = "#inven_buy_msg11";						//	%s を買いますか?
					makeTextEffect.Make(gameObject, _msgRT[0], _item._itemName);
				}
			}
			// create msg
			charData charD = netPeer._this.GetCurCharData();
			_msgRT[1] = new TextEffectEleRT();
			_msgRT[1]._bgColor = gu._colorBlack;
			// A positive purchase payment shows the payment text, prefixed by the event text and a
			// dash when the event text is not empty.
			if(_item._proto.GetBuyPayment() > 0)
			{
				_msgRT[1]._text = "#inven_buy_msg21";							//	課金
				string	paymentEvent;
				paymentEvent = _item._proto.GetBuyPaymentEvent();
				if(paymentEvent.Length == 0)
				{
					makeTextEffect.Make(gameObject, _msgRT[1], _item._proto.GetBuyPaymentText());
				}
				else
				{
					makeTextEffect.Make(gameObject, _msgRT[1], paymentEvent + " - " + _item._proto.GetBuyPaymentText());
				}
			}
			else
			{
				// Game and cash prices depend on the character's level. If both are positive, the
				// cash branch runs last and its text is the one left in place.
				if(_item._proto.GetBuyPrice(charD._level) > 0)
				{
					_msgRT[1]._text = "#inven_buy_msg22";						//	%s
					makeTextEffect.Make(gameObject, _msgRT[1],
							string.Format(UIManagerGame._this._s_item_07,
							gu.NumToStr(_item._proto.GetBuyPrice(charD._level)))); 
				}
				if(_item._proto.GetCashBuyPrice(charD._level) > 0)
				{
					_msgRT[1]._text = "#inven_buy_msg23";						//	%s
					makeTextEffect.Make(gameObject, _msgRT[1],
							string.Format(UIManagerGame._this._s_item_08,
							gu.NumToStr(_item._proto.GetCashBuyPrice(charD._level))));
				}
			}
		}

		// transform
		if(_FadeCross == FadeType.Alpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width  * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1.0f;

			_v = gu._v3one * Mathf.Lerp(0.85f, 1.0f, gu.LerpSin(_FadeAdv));
			_v.z = 1.0f;

			// apply
			_IsTransform = true;
			_Transform.SetTRS(gu._tmpV3, gu._qIdentity, _v);

			_CurPS.x = -_CurPS.width  * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;

			// Children are shifted by the same pivot so they stay in place under the transform.
			// The array can hold this window itself, which is skipped, so it needs more than one
			// entry.
			if(_child != null && 1 < _child.Length)
			{
				foreach(BtnBase child in _child)
				{
					if(child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		else if(_FadeCross == FadeType.IAlpha)
		{
			// Fading out mirrors the block above, with the scale going from 1.0 back down to 0.85.
			gu._tmpV3.x = _CurPS.x + _CurPS.width  * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1.0f;

			_v = gu._v3one * Mathf.Lerp(1.0f, 0.85f, gu.LerpSinI(_FadeAdv));
			_v.z = 1.0f;

			// apply
			_IsTransform = true;
			_Transform.SetTRS(gu._tmpV3, gu._qIdentity, _v);

			_CurPS.x = -_CurPS.width  * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;

			if(_child != null && 1 < _child.Length)
			{
				foreach(BtnBase child in _child)
				{
					if(child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
	}

	/// <summary>
	/// Called through the draw callback set in Start, and relies on LateUpdate having built _msgRT
	/// first.
	/// </summary>
	public void DrawItem(bool Draw)
	{
		if(Draw == false) return;

		// message
		gu.DrawTextureC(this, _msgRT[0]._rt, _msgX, _msgY1, 1.0f, _CurColor);
		// The price line is skipped when it has no render texture, as can happen when no price
		// branch above ran Make for it.
		if(_msgRT[1]._rt != null)
		{
			gu.DrawTextureC(this, _msgRT[1]._rt, _msgX, _msgY2, 1.0f, _CurColor);
		}

		// splits
		gu.DrawTexture(this, _splitV, _splitX, _splitY, _CurUIScale, _CurColor, true, _UsingViewport);

		// item
		gu.DrawTexture(this, _iconBG, _iconX - _itemBGOuter, _iconY - _itemBGOuter, _iconScale, _CurColor, true, _UsingViewport);
		// The icon background sits _itemBGOuter up and left of the icon, so an icon at 40 with an
		// outer size of 6 puts it at 34. The item itself is drawn at _CurPS plus the icon offset.
		gu.DrawGameItem(itemDrawType.Default, statType.buy, _item, _CurPS.x + _iconX, _CurPS.y + _iconY, _iconScale, _CurColor, true, _UsingViewport);
	}
}
