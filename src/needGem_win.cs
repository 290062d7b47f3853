/*
 * Popup asking the player to spend gems: it shows a message and a gem count, and UseGem closes it
 * and hands control back to the button that opened it. _callType chooses both the second message
 * and the caller type that UseGem casts _call to, so the two must match. LateUpdate builds the
 * messages once and scales the window during its fade, as the other popups do.
 */
using UnityEngine;
using System;

public class needGem_win : WinBaseGUI
{
	public	float			_msgX;							// message positon x
	public	float			_msgY1;							// message position y1
	public	float			_msgY2;							// message position y2

	// non serialized values
	[NonSerialized]
	public	int				_needGem;						// gem count
	[NonSerialized]
	public	string			_need;							// message
	[NonSerialized]
	public	BtnBase			_call;							// caller
	[NonSerialized]
	public	int				_callType;						// caller type

	/// <summary>
	/// Set by UseGem for call types 1 to 4, so CloseWinImmFunc keeps _lockButton held while the
	/// caller goes on.
	/// </summary>
	private	bool			_useGem = false;				// check use gem message

	// private values
	private	bool			_wasCreated = false;			// created msg

	private	TextEffectEleRT[]	_msgRT;							// rendering msg1, msg2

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
	}

	private void CloseWinImmFunc()
	{
		// For any other call type, or when the window closes without UseGem, the lock is released.
		if(_useGem == false)
		{
			_lockButton = null;
		}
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
			_msgRT[0]._fontShadow = fontShadow.ShadowBottom;
			_msgRT[0]._text = _need;
			makeTextEffect.Make(gameObject, _msgRT[0]);
			// create msg
			_msgRT[1] = new TextEffectEleRT();
			_msgRT[1]._bgColor = gu._colorBlack;
			_msgRT[1]._fontShadow = fontShadow.ShadowBottom;
			// Call type 1 uses needGem_msg2 and every other type uses needGem_msg3. The text is
			// looked up and then formatted with _needGem, so 30 fills placeholder {0}.
			_msgRT[1]._text = string.Format(LanguageManager.getText((_callType == 1) ? "needGem_msg2"	:
																							"needGem_msg3"
											, true), _needGem);
			makeTextEffect.Make(gameObject, _msgRT[1]);
		}

		// transform
		if(_FadeCross == FadeType.Alpha)
		{
			// The scale runs 0.85 to 1.0 about the centre while fading in and back while fading
			// out, and children are moved by the same pivot.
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

	public void UseGem()
	{
		// The window closes first and then the caller resumes; a _callType outside 1 to 4 only
		// closes it and leaves _useGem false.
		CloseWin();

		if(_callType == 1)
		{
			// _call must be the type that matches _callType, or the cast throws
			// InvalidCastException.
			_useGem = true;
			((btn_zoneSelect_select2)_call).GameStart();
		}
		else if(_callType == 2)
		{
			_useGem = true;
			((btn_zoneSelect_select3)_call).UseAcid();
		}
		else if(_callType == 3)
		{
			_useGem = true;
			((btn_inGameRoom_readyStart)_call).UseAcid();
		}
		else if(_callType == 4)
		{
			_useGem = true;
			((slotItem_gameList)_call).UseAcid();
		}
	}
}
