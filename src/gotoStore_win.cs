/*
 * Prompt window that tells the player what is needed and offers to open the inventory, either on
 * the action list or on a given item. Start registers the draw and close callbacks and hides the
 * item detail window. LateUpdate builds the two messages once and scales the window while it
 * fades. Goto fades the screen to black, and ExecuteGameInven then closes this window and its
 * caller and opens the inventory.
 */
using UnityEngine;
using System;

public class gotoStore_win : WinBaseGUI
{
	public	float			_msgX;							// message positon x
	public	float			_msgY1;							// message position y1
	public	float			_msgY2;							// message position y2

	// non serialized values
	[NonSerialized]
	public	int				_protoID;						// itemData._proto._protoID : 0(action)
	[NonSerialized]
	public	string			_need;							// message
	[NonSerialized]
	public	WinBase			_call;							// caller

	// private values
	private bool			_wasCreated = false;			// created msg

	private TextEffectEleRT[]	_msgRT;							// rendering msg1, msg2

	//
	private	Vector3				_v;								// temp vector 3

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
		// pop up anim
		Init_WinBaseGUI(true, true);
		//
		SetCloseFunc(CloseWinImmFunc);
		SetDrawFunc(DrawItem);
		//
		if(SetCurUIScale())
		{
			_msgX	= GetUIScale(_msgX);
			_msgY1	= GetUIScale(_msgY1);
			_msgY2	= GetUIScale(_msgY2);
		}

		// The item detail window is toggled only when it is shown (state 1).
		if(info_win._this != null)
		{
			if(info_win._isShow == 1)
			{
				info_win._this.Toggle();	// item detail info window off
			}
		}
	}

	private void CloseWinImmFunc()
	{
		_lockButton = null;
	}

	/// <summary>
	/// Clears the input lock after the base close, in addition to what the close callback does.
	/// </summary>
	public override void CloseWin()
	{
		base.CloseWin();
		_lockButton = null;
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
			// allocate array
			_msgRT = new TextEffectEleRT[2];
			// create msg
			_msgRT[0] = new TextEffectEleRT();
			_msgRT[0]._bgColor = gu._colorBlack;
			// _need is used as the text as is and must be set before the first LateUpdate; the key
			// for the second line depends on whether _protoID is 0.
			_msgRT[0]._text = _need;
			makeTextEffect.Make(gameObject, _msgRT[0]);
			// create msg
			_msgRT[1] = new TextEffectEleRT();
			_msgRT[1]._bgColor = gu._colorBlack;
			_msgRT[1]._text = (_protoID != 0) ? "#gotoStore_msg2"	:
								"#gotoStore_msg3";
			makeTextEffect.Make(gameObject, _msgRT[1]);
		}

		// transform
		if(_FadeCross == FadeType.Alpha)
		{
			// Centre-pivot scaling as in the other popup windows: 0.85 to 1.0 while fading in,
			// with the rect and children moved so the centre sits at the origin.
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

	public void DrawItem(bool Draw)
	{
		if(Draw == false) return;

		// message
		gu.DrawTextureC(this, _msgRT[0]._rt, _msgX, _msgY1, 1.0f, _CurColor);
		gu.DrawTextureC(this, _msgRT[1]._rt, _msgX, _msgY2, 1.0f, _CurColor);
	}

	public void Goto()
	{	// goto change character
		// The inventory switch runs from the fade-out callback, so it happens once the screen has
		// faded to black, with a duration argument of 6.0.
		UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteGameInven, 6.0f);
	}

	private void ExecuteGameInven()
	{
		_FadeIn = false;
		CloseWin();
		// _call may be null, in which case only this window closes.
		if(_call != null) _call.CloseWin();	// sibling call close

		// switch
		if(UIManagerGame._this._winGameInven != null)
		{
			// If the inventory window exists but is hidden, its character scene is shown and the
			// window is marked shown before jumping to the list.
			if(UIManagerGame._this._winGameInven._Show == false)
			{
				UIManagerGame._this._winGameInven._sceneInven.Hide(false);
				UIManagerGame._this._winGameInven._Show = true;
			}
			// enforce to action
			if(_protoID	== 0)
			{
				// A _protoID of 0 opens list 0 with no item; any other id opens list 3 on that
				// item, so 1205 gives GotoItemList(3, 1205).
				UIManagerGame._this._winGameInven.GotoItemList(0, 0);
			}
			else
			{
				UIManagerGame._this._winGameInven.GotoItemList(3, _protoID);
			}
		}
		else
		{
			// action
			if(_protoID	== 0)
			{
				// With no inventory window yet, one is created with the same choice of list and
				// id.
				UIManagerGame._this.CreateWin_GameInven(0, 0);
			}
			// item action
			else
			{
				UIManagerGame._this.CreateWin_GameInven(3, _protoID);
			}
		}
	}
}
