using UnityEngine;

/// <summary>
/// List of the game menu (gamemenu_win): one gamemenu_slot_item per entry, from top to bottom.
/// In the lobby: options, help, coupon, quit. In a game: options, game help, back to the lobby,
/// quit. Load (at the start of a game) loads the entries' icons once.
/// </summary>
public class gamemenu_slot : WinBase
{
	public enum menuType
	{
		Option		= 0,
		Help		= 1,
		GameHelp	= 2,
		Coupon		= 3,
		Lobby		= 4,
		Quit		= 5,
	};

	public const string		_iconPath	= "UIRes/_menu/";

	public ItemBtnBase		_prefabItem;
	public float			_ay			= 5;		// gap between two entries
	public float			_itemH		= 64;		// entry height
	private float			_curY;
	private uint			_itemID		= 1;		// item ids start at 1
	private float			_itemX;
	private float			_itemY;

	private static Texture[]	_icons;

	/// <summary>
	/// Icons are static and loaded once; later calls return at once. A missing icon stays null and
	/// its entry is drawn without one.
	/// </summary>
	public static void Load()
	{
		if (_icons != null)
			return;
		string[] names = System.Enum.GetNames(typeof(menuType));
		_icons = new Texture[names.Length];
		for (int i = 0; i < names.Length; i++)
			_icons[i] = (Texture)Resources.Load(_iconPath + names[i], typeof(Texture));
	}

	public static Texture GetIcon(menuType type)
	{
		if (_icons == null || (int)type >= _icons.Length)
			return null;
		return _icons[(int)type];
	}

	void Awake()
	{
		if (SetCurUIScale())
		{
			_ay = GetUIScale(_ay);
			_itemH = GetUIScale(_itemH);
		}

		// The inspector width and height act as margins, taken off the panel width and the screen
		// height.
		_PosSize.width = gamemenu_win._width - _PosSize.width;
		_PosSize.height = UIElement._screenH - _PosSize.height;

		Load();
		SetInitFunc(new InitFunc(CreateItem));
	}

	void Start()
	{
		Init_WinBase(true, true);
		_Parent.MakeChildArray(false);
	}

	void CreateItem()
	{
		_curY = 0;

		AddItem(menuType.Option);
		if (SceneGame._game != null && scene_lobby._this == null)
		{
			AddItem(menuType.GameHelp);
			AddItem(menuType.Lobby);
		}
		else
		{
			AddItem(menuType.Help);
			AddItem(menuType.Coupon);
		}
		AddItem(menuType.Quit);

		MakeChildArray(false);
	}

	void AddItem(menuType type)
	{
		ItemBtnBase item = CreateItemBtnV(this, _prefabItem, type, _PosSize.width, _itemH, ref _curY, 0, _ay, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
		// Named after its language key ("gamemenu_option", ...), so that the entries can be told apart.
		item.name = gamemenu_slot_item._textKey + type.ToString().ToLower();
	}
}
