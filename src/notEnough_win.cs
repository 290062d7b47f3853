using UnityEngine;
using System;

/// <summary>
/// Dialog of the plant map telling the player that the gold or stars to buy an object are short
/// (ScenePlant.AddObj_Click / AddObj_Drag). It only tells; its close button closes it.
/// </summary>
public class notEnough_win : WinBaseGUI
{
	public	float			_msgX;							// message positon x
	public	float			_msgY;							// message position y

	/// <summary>
	/// The message: a language-pack key set on the prefab.
	/// </summary>
	public	TextEffectEleRT	_msgRT;

	// private values
	private	bool			_wasCreated = false;			// created msg

	//

	public void Destroy()
	{
		_msgRT.Destroy();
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
			_msgY	= GetUIScale(_msgY);
		}
	}

	private void CloseWinImmFunc()
	{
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
			_msgRT._bgColor = gu._colorBlack;
			makeTextEffect.Make(gameObject, _msgRT);
		}

		// transform
		PopupScaleTransform();
	}

	public void DrawItem(bool Draw)
	{
		if(Draw == false) return;

		// message
		if(_msgRT._rt != null)
		{
			gu.DrawTextureC(this, _msgRT._rt, _msgX, _msgY, 1.0f, _CurColor, true, _UsingViewport);
		}
	}
}
