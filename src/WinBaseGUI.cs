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
}
