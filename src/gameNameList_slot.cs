/*
 * Builds the game-name list: Start scales its layout, registers CreateItemAll as the init
 * callback, and then runs Init_WinBase and refreshes its own and the parent's child arrays.
 * CreateItemAll reads the text behind the lobby's game-name button, splits it into lines and adds
 * one item button per line.
 */
using UnityEngine;

//-------------------------------------
public class gameNameList_slot : WinBase
{
	//----
	public ItemBtnBase _prefabItem;

	float _itemX;									// 0
	float _itemY;									// 0

  /// <summary>
  /// Starts at 1 and is passed by ref to CreateItemBtn, so whatever value one AddItem call leaves
  /// carries into the next.
  /// </summary>
  uint _itemID = 1;

	//-------------------------------------
	void Start()
	{
		//================
		if( SetCurUIScale() ){
			_PosSize.x				= GetUIScale( _PosSize.x );
			_PosSize.y				= GetUIScale( _PosSize.y );
			_PosSize.width			= GetUIScale( _PosSize.width );
			_PosSize.height			= GetUIScale( _PosSize.height );
			_ScrollIntervalV		= GetUIScale( _ScrollIntervalV );
		}

		SetInitFunc( CreateItemAll );				// Init_WinBase前に必須（_FuncList.Start()の前に必要だから）

		Init_WinBase( true, true );
		MakeChildArray( false );



		//================
		_Parent.MakeChildArray( false );			// Init_WinBaseの後に必須
	}

	//-------------------------------------
	void CreateItemAll()
	{
		// For a localized text of three lines, the loop below adds three items in that order.
		string[] texts = LanguageManager.GetText( scene_lobby._this._btn_gameName._orgText, true ).Split('\n');

		for (int i=0;i<texts.Length;i++)
		{
			AddItem (texts [i], false);			// まだ加えてないから，就変更しないを指定
		}
	}

	// -------------------------------------
	void AddItem( string name, bool Update )
	{
		// 2010/09/17
		CreateItemBtn( this,
					   _prefabItem,
					   name,					1,					true,
					   _ScrollItemRange,
					   _ScrollIntervalH,		_ScrollIntervalV,	0,				0,
					   ref _itemID,				_itemX,				_itemY,			gu._colorWhite, ref _listItemBtn );

		//================
		if( Update )
			MakeChildArray( false );


	}

}
