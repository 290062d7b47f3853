/*
 * Parent window of the game-name list; its font size, text offsets, press scale and background bar
 * are read by every list item, and its offsets are scaled before Init_WinBaseGUI.
 */
using UnityEngine;

//-------------------------------------
public class gameNameList_win : WinBaseGUI
{
	public int						_fontSize;

	public float					_textX;
	public float					_textY;

	public float					_pressScale;

	//----
	public HorizontalBar3			_bgItem;


	//-------------------------------------
	void Start()
	{
		//================
		if( SetCurUIScale() ){
			_textX					= GetUIScale( _textX );
			_textY					= GetUIScale( _textY );
		}

		Init_WinBaseGUI( true, true );

		//----
		_bgItem.Init();
	}
}
