using UnityEngine;
using System;

//=============================================================================
// GUI window base class
// A window that draws itself from its own OnGUI (a window inside another
// window is drawn by that window), with a GUI background (BGBaseGUI).
//=============================================================================
public class WinBaseGUI : WinBase
{
	//=========================================================================
	// Fade states of a window, as _FadeCross holds them
	//=========================================================================
	public static class FADE_MODE
	{
		public const FadeType	None	= FadeType.None;	// not fading: open and shown
	}
	public static class FadeCross
	{
		public const FadeType	Use		= FadeType.None;	// in use: shown and not fading
	}

	//=========================================================================
	// Background made from _prefabBG (a GUI window's)
	//=========================================================================
	[NonSerialized]
	public new BGBaseGUI		_BG;

	//=========================================================================
	// Initialise the window (see Init_WinBase)
	//=========================================================================
	public void Init_WinBaseGUI(bool fadeIn = true, bool sort = true)
	{
		_DrawType = BtnDrawType.GUI;

		Init_WinBase(fadeIn, sort);
		_BG = _bgWin as BGBaseGUI;
	}

	//=========================================================================
	// A window without a Start of its own (a fade window) is initialised here;
	// one that was initialised in its Awake is not initialised twice.
	//=========================================================================
	void Start()
	{
		if (!_init)
			Init_WinBaseGUI();
	}

	//=========================================================================
	// Draw
	//=========================================================================
	void OnGUI()
	{
		// A window inside another window is drawn by that window.
		if (_Parent != null)
			return;

		DrawWinGUI();
	}

	//=========================================================================
	// A popup dialog grows about its centre from 85% while it fades in and shrinks back while it
	// fades out; its child buttons are shifted by the same centre to stay in place under the
	// transform.
	//=========================================================================
	protected void PopupScaleTransform()
	{
		float scale;
		if (_FadeCross == FadeType.Alpha)
			scale = Mathf.Lerp(0.85f, 1.0f, gu.LerpSin(_FadeAdv));
		else if (_FadeCross == FadeType.IAlpha)
			scale = Mathf.Lerp(1.0f, 0.85f, gu.LerpSinI(_FadeAdv));
		else
			return;

		gu._tmpV3.x = _CurPS.x + _CurPS.width  * 0.5f;
		gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
		gu._tmpV3.z = 1.0f;

		Vector3 v = gu._v3one * scale;
		v.z = 1.0f;

		_IsTransform = true;
		_Transform.SetTRS(gu._tmpV3, gu._qIdentity, v);

		_CurPS.x = -_CurPS.width  * 0.5f;
		_CurPS.y = -_CurPS.height * 0.5f;

		if (_child != null && 1 < _child.Length)
		{
			foreach (BtnBase child in _child)
			{
				if (child == this) continue;
				child._CurPS.x -= gu._tmpV3.x;
				child._CurPS.y -= gu._tmpV3.y;
			}
		}
	}
}
