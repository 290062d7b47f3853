/*
 * Drives a full-screen inventory window with four tabs (stats, inventory, skills and store), a
 * rotatable 3D character preview left of a right-hand panel, and a draggable item icon. Awake
 * loads textures and scales layout values, and Start hides the lobby scenes and gathers the tab
 * and equip-slot buttons. The first Update with no deferred drawing pending builds the character
 * scene and restores the tab and scroll offsets that the previous CloseWin left in static fields.
 * Each LateUpdate resolves the current drag by hit-testing the cursor against equip slots, the
 * disassembly window and button, and the inventory list. It acts once the dragged button leaves
 * BtnStat_P2 and only previews while it is still held.
 */
using System;
using UnityEngine;

public class gameInven_win : WinBaseGUI
{
	/// <summary>
	/// Multiplier from horizontal touch travel to the target rotation value in Update; a 100-pixel
	/// drag gives 120 before _rotScale turns it into degrees.
	/// </summary>
	private const float _rotStrength = 1.2f;
	public const float _loadingInterval = 0f;
	public const int _loadingCount = 5;
	/// <summary>
	/// Divisor that groups prototype ids: GotoItemList and IsGotoItemList compare id / 10 with
	/// integer division, so ids 12340 through 12349 all count as the same item.
	/// </summary>
	public const int _hideTabLoadCount = 10;
	public static bool _deferredLoad = false;
	/// <summary>
	/// Raised to float.MaxValue when a skill point arrives or is used; nothing in this file lowers
	/// it.
	/// </summary>
	public static float _showSkillPointNewIcon;
	/// <summary>
	/// Raised by ShowNewIconOnTab only when no window is open, and reset to 0 in Awake.
	/// </summary>
	public static float _showInvenNewIcon;
	/// <summary>
	/// Written by ShowNewIconOnTab: only index 1 (equip and titlebar types) and index 2 (every
	/// other handled type) are set here.
	/// </summary>
	public static float[] _showNewIcon = new float[4];
	/// <summary>
	/// Tab buttons collected in Start; _curTab and _prevTab hold positions in this array, so
	/// FirstUpdate needs _prevTab to be a valid index.
	/// </summary>
	gameInven_btn_tab[] _tabs;
	/// <summary>
	/// Equip slot buttons found among the children in Start; Equip, UnEquip, Press_Tab and the drag
	/// logic in LateUpdate all walk this array.
	/// </summary>
	[System.NonSerialized]
	public gameInven_btn_equip[] _equips;
	
	/// <summary>
	/// Static, so the last tab and the four scroll offsets below outlive the window: CloseWin
	/// writes them and FirstUpdate copies them into the next instance.
	/// </summary>
	public static int _prevTab;
	public static Vector2 _prevCStatScroll;
	public static Vector2 _prevInvenScroll;
	public static Vector2 _prevSkillScroll;
	public static Vector2 _prevStoreScroll;
	
	/// <summary>
	/// Releases every text effect built by the Make calls in Update; used by Close and whenever
	/// Update sees the window hidden or the device reset, with _wasCreated tracking which state is
	/// current.
	/// </summary>
	private void DestroyRT()
	{
		_msgBtn_Equip.Destroy();
		_msgBtn_Unequip.Destroy();
		_msgBtn_Use.Destroy();
		_msgBtn_Upgrade.Destroy();
		_msgBtn_Elevate.Destroy();
		_msgBtn_Make.Destroy();
		_msgBtn_Make2.Destroy();
		_msgBtn_UpgComp.Destroy();
		_msgBtn_EleComp.Destroy();
		_msgBtn_MakeComp.Destroy();
		_msgBtn_Make2Comp.Destroy();
		_msgBtn_Sell.Destroy();
		_msgBtn_Buy1.Destroy();
		_msgBtn_Buy2.Destroy();
		_msgBtn_Learn.Destroy();
		_msgBtn_Go.Destroy();
		_msgBtn_GoSkill.Destroy();
		
		_msgItem1.Destroy();
		_msgItem2.Destroy();
		_msgItem3.Destroy();
		_msgItem3_2.Destroy();
		_msgItem4.Destroy();
		_msgItem5.Destroy();
		_msgItem6.Destroy();
		_msgItem7.Destroy();
		_msgItem8.Destroy();
		_msgItem9.Destroy();
		_msgItem10.Destroy();
	}
	
	public override bool Close(bool sort)
	{
		// The saved flags are the values snapshotted in Awake, so data is saved only if either
		// display flag was toggled while the window was open.
		if (_saveCosAllShow != SaveData._cosAllShow || _saveWeaAllShow != SaveData._weaAllShow)
		{
			SaveData.Save(false, false);
		}
		
		DestroyRT();
		
		return base.Close(sort);
	}
	
	public static void ShowNewIconOnTab(itemData item, bool use = false)
	{
		// An item with no prototype cannot be classified and is ignored; a null item is allowed
		// and treated like a skill point.
		if (item != null && item._proto == null) return;
		
		// With use set, a consumed skill point raises the skill-point flag instead of a tab flag;
		// without use it falls through to the index 2 branch below.
		if (item == null || (use && item._proto._itemType == itemType.skillPoint))
		{
			_showSkillPointNewIcon = float.MaxValue;
			
			// The flash only shows when the window exists and the skill button is visible, which
			// Press_Tab arranges for tab 2 alone.
			if (UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven._skillBtn.IsShow())
			{
				UIManagerGame._this._winGameInven._skillBtn.Flash(true);
			}
		}
		else
		{
			// Bit tests treat itemType as flags, so any type carrying the equip or titlebar bit
			// goes to index 1; gold, cash and supplyBox are matched by equality. A type that
			// matches no branch sets nothing.
			if ((item._proto._itemType & (itemType.equip | itemType.titlebar)) != 0)
			{
				_showNewIcon[1] = float.MaxValue;
			}
			else if (item._proto._itemType == itemType.gold)
			{
				_showNewIcon[2] = float.MaxValue;
			}
			else if (item._proto._itemType == itemType.cash)
			{
				_showNewIcon[2] = float.MaxValue;
			}
			else if (item._proto._itemType == itemType.supplyBox)
			{
				_showNewIcon[2] = float.MaxValue;
			}
			else if ((item._proto._itemType & itemType.item) != 0 || (!use && item._proto._itemType == itemType.skillPoint))
			{
				_showNewIcon[2] = float.MaxValue;
			}
			else if ((item._proto._itemType & itemType.satellite) != 0)
			{
				_showNewIcon[2] = float.MaxValue;
			}
			else if ((item._proto._itemType & itemType.skill) != 0)
			{
				_showNewIcon[2] = float.MaxValue;
			}
		}
		
		// With no window open the badge is stored for later; Awake clears it when a window is
		// built.
		if (UIManagerGame._this._winGameInven == null)
		{
			_showInvenNewIcon = float.MaxValue;
		}
	}
	
	/// <summary>
	/// Replaces the item in the first slot holding itemId, matched by item id; if no slot holds it
	/// nothing changes. With update set the quick-slot state is sent through _sceneInven, which
	/// exists only after FirstUpdate.
	/// </summary>
	public void Equip(long itemId, itemData newItem, bool update)
	{
		foreach (gameInven_btn_equip equip in _equips)
		{
			if (equip._equipItem != null && equip._equipItem._itemID == itemId)
			{
				equip.Equip(newItem);
				break;
			}
		}
		
		if (update)
		{
			_sceneInven.SendAvatarQuickSlotUpdate();
		}
	}
	
	/// <summary>
	/// Unlike Equip there is no break, so every slot holding itemId is cleared.
	/// </summary>
	public void UnEquip(long itemId, bool update)
	{
		foreach (gameInven_btn_equip equip in _equips)
		{
			if (equip._equipItem != null && equip._equipItem._itemID == itemId)
			{
				equip.UnEquip();
			}
		}
		
		if (update)
		{
			_sceneInven.SendAvatarQuickSlotUpdate();
		}
	}

	/// <summary>
	/// Checks whether GotoItemList could find an item, without moving the view. It returns true
	/// only when a tab with _idx equal to idx exists and the matching list (1 avatar items, 2 skill
	/// items, 3 store items) holds the item. A nonzero itemID is matched exactly; otherwise protoID
	/// 5072 becomes 507 and matches any item whose protoID is 5070 to 5079. idx 0 gives false.
	/// </summary>
	public bool IsGotoItemList(int idx, int protoID, long itemID = 0)
	{
		if (protoID != 0)
		{
			protoID = protoID / gameInven_win._hideTabLoadCount;
		}
		
		
		foreach (gameInven_btn_tab gameInvenTab in _tabs)
		{
			if (gameInvenTab._idx == idx)
			{
				
				if (idx == 1)
				{
					if (gProto._this._avatarItem != null && gProto._this._avatarItem.Count > 0)
					{
						bool flag_isEx = false;
						foreach (itemData od in gProto._this._avatarItem)
						{
							if (itemID != 0)
							{
								if (itemID == od._itemID) 
								{
									flag_isEx = true;
									break;
								}
							}
							else
							{
								if (protoID == od._protoID / gameInven_win._hideTabLoadCount) 
								{
									flag_isEx = true;
									break;
								}
							}						
						}
						if (flag_isEx) return true;	
					}				
				}
				else if (idx == 2)
				{
					if (gProto._this._invenSkillItem != null && gProto._this._invenSkillItem.Count > 0)
					{					
						bool flag_isEx = false;
						foreach (itemData od in gProto._this._invenSkillItem)
						{
							if (itemID != 0)
							{							
								if (itemID == od._itemID) 
								{
									flag_isEx = true;
									break;
								}
							}
							else
							{
								if (protoID == od._protoID / gameInven_win._hideTabLoadCount) 
								{
									flag_isEx = true;
									break;
								}
							}						
						}
						if (flag_isEx) return true;
					}				
				}
				else if (idx == 3)
				{
					if (gProto._this._storeItem != null && gProto._this._storeItem.Count > 0)
					{
						bool flag_isEx = false;
						foreach (itemData od in gProto._this._storeItem)
						{
							if (itemID != 0)
							{
								if (itemID == od._itemID) 
								{
									flag_isEx = true;
									break;
								}
							}
							else
							{
								if (protoID == od._protoID / gameInven_win._hideTabLoadCount) 
								{
									flag_isEx = true;
									break;
								}
							}
						}
						if (flag_isEx) return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Switches to tab idx, scrolls its slot list to the matching item and optionally flashes it,
	/// returning true on success. The first pass over the data list un-hides a collapsed section if
	/// needed; the second scans the slot buttons for the item itself. pressdSlotBtn is stored and
	/// released in the next LateUpdate.
	/// </summary>
	public bool GotoItemList(int idx, int protoID, bool smooth = false, gameInven_slot_btn pressdSlotBtn = null, long itemID = 0, bool flash = true)
	{
		if (protoID != 0)
		{
			protoID = protoID / gameInven_win._hideTabLoadCount;
		}
		
		
		foreach (gameInven_btn_tab gameInvenTab in _tabs)
		{
			if (gameInvenTab._idx == idx)
			{
				
				// Only tabs 1 to 3 have a slot list; the stats tab has none.
				gameInven_slot gameInvenSlot = null;
				
				if (idx == 1)
					gameInvenSlot = _slotInven;
				
				if (idx == 2)
					gameInvenSlot = _slotSkill;
				
				if (idx == 3)
					gameInvenSlot = _slotStore;
				
				
				if (idx == 1)
				{
					if (gProto._this._avatarItem != null && gProto._this._avatarItem.Count > 0)
					{
						// od_ex ends as the last titlebar entry seen before the loop stops at the
						// match; un-hiding it and reloading the slot makes the item's row exist
						// before the button scan below. Without a match nothing is changed.
						itemData od_ex = null;
						bool flag_isEx = false;
						foreach (itemData od in gProto._this._avatarItem)
						{
							if (od._proto._itemType == itemType.titlebar)
							{
								od_ex = od;
							}
							if (itemID != 0)
							{
								if (itemID == od._itemID) 
								{
									flag_isEx = true;
									break;
								}
							}
							else
							{
								if (protoID == od._protoID / gameInven_win._hideTabLoadCount) 
								{
									flag_isEx = true;
									break;
								}
							}						
						}
						
						if (flag_isEx && od_ex != null)
						{
							od_ex._invenHide = false;
							UIManagerGame._this._winGameInven._slotInven.ReloadAll();
						}
					}				
				}
				else if (idx == 2)
				{
					if (gProto._this._invenSkillItem != null && gProto._this._invenSkillItem.Count > 0)
					{					
						itemData od_ex = null;
						bool flag_isEx = false;
						foreach (itemData od in gProto._this._invenSkillItem)
						{
							if (od._proto._itemType == itemType.titlebar)
							{
								od_ex = od;
							}							
							if (itemID != 0)
							{							
								if (itemID == od._itemID) 
								{
									flag_isEx = true;
									break;
								}
							}
							else
							{
								if (protoID == od._protoID / gameInven_win._hideTabLoadCount) 
								{
									flag_isEx = true;
									break;
								}
							}						
						}
						
						if (flag_isEx && od_ex != null)
						{
							od_ex._invenHide = false;
							UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
						}
					}				
				}
				else if (idx == 3)
				{
					if (gProto._this._storeItem != null && gProto._this._storeItem.Count > 0)
					{
						itemData od_ex = null;
						bool flag_isEx = false;
						foreach (itemData od in gProto._this._storeItem)
						{
							if (od._proto._itemType == itemType.titlebar)
							{
								od_ex = od;
							}
							if (itemID != 0)
							{
								if (itemID == od._itemID) 
								{
									flag_isEx = true;
									break;
								}
							}
							else
							{
								if (protoID == od._protoID / gameInven_win._hideTabLoadCount) 
								{
									flag_isEx = true;
									break;
								}
							}
						}
						
						if (flag_isEx && od_ex != null)
						{
							od_ex._invenHide = false;
							UIManagerGame._this._winGameInven._slotStore.ReloadAll();
						}
					}
				}
				
				// Scans children from last to first, considering only item and title buttons. If
				// flash is requested and SetFlash returns false, the scan of this tab stops, and
				// the method returns false unless another tab succeeds.
				for (int i = gameInvenSlot._child.Length-1; i >= 0; i--)
				{
					BtnBase baseBtn = gameInvenSlot._child[i];
					
					if (baseBtn._btnType == btnType.gameInven_slot_item || baseBtn._btnType == btnType.gameInven_slot_title)
					{
						gameInven_slot_item_base gameInvenSlotItem = (gameInven_slot_item_base)baseBtn;
						
						if (itemID == 0)
						{
							if (protoID == gameInvenSlotItem._item._proto._protoID / gameInven_win._hideTabLoadCount)
							{
								if (!flash || gameInvenSlotItem.SetFlash())
								{
									gameInvenTab.Pressed(false, false);
									_pressdSlotBtn = pressdSlotBtn;
									
									
									// Scroll target is the item's y plus the viewport y, capped at
									// the scroll limit and negated: an item at 900 with viewport
									// 50 and limit 700 gives 950, capped to 700, so the target
									// offset becomes -700.
									float gi = gameInvenSlotItem._PosSize.y + gameInvenSlot._Viewport.y;
									
									if (gi > gameInvenSlot._LimitScrollV)
									{
										gi = gameInvenSlot._LimitScrollV;
									}
									gameInvenSlot._SmoothPosSize.y = -gi;
									
									// Without smooth the current offset jumps to the target; with
									// it only the target is set and the current offset is left to
									// move toward it.
									if (!smooth)
									{
										gameInvenSlot._SmoothScrollV = gameInvenSlot._SmoothPosSize.y;
									}
									
									return true;
								}
								else
								{
									break;
								}
							}
						}
						else
						{
							// Same flash, tab press and scroll steps as above, matching the exact
							// item id instead of the prototype group.
							if (gameInvenSlotItem._item._itemID == itemID)
							{
								if (!flash || gameInvenSlotItem.SetFlash())
								{
									gameInvenTab.Pressed(false, false);
									_pressdSlotBtn = pressdSlotBtn;
									
									
									float gi = gameInvenSlotItem._PosSize.y + gameInvenSlot._Viewport.y;
									
									if (gi > gameInvenSlot._LimitScrollV)
									{
										gi = gameInvenSlot._LimitScrollV;
									}
									gameInvenSlot._SmoothPosSize.y = -gi;
									
									if (!smooth)
									{
										gameInvenSlot._SmoothScrollV = gameInvenSlot._SmoothPosSize.y;
									}
									
									return true;
								}
								else
								{
									break;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}
				
	/// <summary>
	/// Resets every slot-button child to BtnStat_O and refreshes its position; called after equips
	/// change, after a tab switch and after the text effects are rebuilt.
	/// </summary>
	public void UpdateGameInvenSlotBtn()
	{
		foreach (BtnBase child in _child)
		{
			if (child._btnType == btnType.gameInven_slot_btn)
			{
				child._BtnStat = BtnStat.BtnStat_O;
				((gameInven_slot_btn)child).SetShowPosSize(true);
			}
		}
	}
	
	/// <summary>
	/// Flags each title child to set its texture again; Update calls this after rebuilding the text
	/// effects.
	/// </summary>
	public void UpdateGameInvenSlotTitle()
	{
		foreach (BtnBase child in _child)
		{
			if (child._btnType == btnType.gameInven_slot_title)
			{
				((gameInven_slot_title)child)._setTexture = true;
			}
		}
	}
	
	
	/// <summary>
	/// Instantiated as a drag_win in Start; _dragWinActive mirrors its active state so LateUpdate
	/// calls SetActive only on a change.
	/// </summary>
	public WinBase _prefabDrag;
	
	private drag_win _dragWin;
	private bool _dragWinActive;
	
	/// <summary>
	/// Width of the right-hand panel after UI scaling; the area left of it is the character view,
	/// used for the camera rect, the touch test for rotation and the shadow strip.
	/// </summary>
	public int _splitW;
	public int _fontSizeName;
	public int _fontSize1;
	public int _fontSize2;
	public float _fontSize3;
	public Color _upgreadColor;
	
	public int _chatStatHeight1;
	public int _chatStatHeight2;
	
	public float _x1;
	public float _y1;
	
	public float _x2;
	public float _y2;
	
	public float _textGoldX;
	public float _textGoldY;
	
	public Texture _flashTex;
	public bundleEleName _flashTexName;
	public AnimationCurve _flashTexPos;
	public AnimationCurve _flashTexAlpha;
	
	public Texture _solidBG;
	public bundleEleName _solidBGName;
	
	public float _solidH;
	public float _solidTH1;
	public float _solidTH2;
	
	public float _iconScale;
	
	public float _itemBGOuter;
	
	public float _iconAX;
	public float _iconAY;
	
	public float _iconPressDepth;
	
	public float _iconDragScale;
	
	public float _titleX1;
	public float _titleY1;
	
	public float _titleX2;
	public float _titleY2;
	
	public gameInven_slot _slotCStat;
	public gameInven_slot _slotInven;
	public gameInven_slot _slotSkill;
	public gameInven_slot _slotStore;
	
	public gameInven_btn_skill _skillBtn;
	public gameInven_btn_disasm _disasmBtn;
	public gameInven_btn_event _eventBtn;
	public effectIconBG _effectUpgrade;
	public effectIconBG[] _effectGrade;
	
	public GameObject _prefabInven;
	
	public Texture _iconUpdateTex;
	public Texture _unEquipImg;
	public Texture _iconBG1;
	public Texture _iconBG2;
	public bundleEleName _iconUpdateTexName;
	public bundleEleName _unEquipImgName;
	public bundleEleName _iconBG1Name;
	public bundleEleName _iconBG2Name;
	
	public Color _unEquipImgColor;
	public Color _equipPressColor;
	
	/// <summary>
	/// Set in LateUpdate while an equipped item or disassembly entry is dragged over the inventory
	/// list; DrawWinItem then outlines the list with _unEquipImg.
	/// </summary>
	private bool _restoreEquip;
	
	[System.NonSerialized]
	public GameObject _charScene;
	[System.NonSerialized]
	public sceneInven _sceneInven;
	Camera _charCamera;
	Vector3 _charAngle;
	/// <summary>
	/// Degrees of yaw per unit of _curRotY, computed once in FirstUpdate.
	/// </summary>
	float _rotScale;
	/// <summary>
	/// _setRotY is the target from the touch drag and _curRotY eases toward it; both are offsets
	/// from _charAngle captured at touch start.
	/// </summary>
	float _setRotY;
	float _curRotY;
	/// <summary>
	/// True when the current touch started left of the right panel, so only drags over the
	/// character rotate it.
	/// </summary>
	bool _inside;
	
	/// <summary>
	/// _firstUpdate gates the one-time FirstUpdate; _changeTab makes the next Update apply the slot
	/// visibility set by Press_Tab.
	/// </summary>
	bool _firstUpdate;
	int _curTab;
	bool _changeTab;
	
	MoveInertia _charRotMI = new MoveInertia(0, 5f, 45f);
	
	bool _saveCosAllShow;
	bool _saveWeaAllShow;
	
	Color _saveColor;
	
	/// <summary>
	/// Slot button handed to GotoItemList; LateUpdate calls PressRelease on it once and clears it.
	/// </summary>
	gameInven_slot_btn _pressdSlotBtn;
	
	/// <summary>
	/// Last visibility seen by Update; the character scene is switched on or off only when this
	/// changes.
	/// </summary>
	bool _prevShow = true;
	
	[System.NonSerialized]
	public bool _setClose;
	/// <summary>
	/// True for the one frame in which LateUpdate ended a drag; cleared at the start of the
	/// following LateUpdate.
	/// </summary>
	[System.NonSerialized]
	public bool _endDrag;
	[System.NonSerialized]
	public BtnBase _lockBtn;
	
	/// <summary>
	/// Equip slot under the dragged item this frame; cleared at the start of each LateUpdate so
	/// only the first matching slot can claim the drop, and DrawDragItem skips the icon while it is
	/// set.
	/// </summary>
	[System.NonSerialized]
	public gameInven_btn_equip _curEquip;
	
	// drag variables
	[System.NonSerialized]
	public Vector2 _dragPos;
	[System.NonSerialized]
	public Vector2 _dragCursorPos;
	[System.NonSerialized]
	public itemData _dragItem;
	[System.NonSerialized]
	public BtnBase _dragBtn;
	[System.NonSerialized]
	public int _dragDir; // 0 = 없음, 1 = 인벤토리에서 장비창으로, 2 = 장비창에서, 3 = 분해창에서 인벤토리로
	/// <summary>
	/// Random value in [0, 1] drawn once per window in Awake.
	/// </summary>
	[System.NonSerialized]
	public float _tileRnd;
	
	/// <summary>
	/// Requests an avatar refresh; Update applies it once to the preview character and clears the
	/// flag.
	/// </summary>
	[System.NonSerialized]
	public bool _setAvatar;
	
	/// <summary>
	/// Phase of the pulsing upgrade-button color, advanced every Update.
	/// </summary>
	float _upgradeBtnAdv;
	[System.NonSerialized]
	public float _upgradeBtnRatio;
	[System.NonSerialized]
	public Color _upgradeBtnColor;
	
	/// <summary>
	/// Read in FirstUpdate: a nonzero _setSlot with _setProtoID 0 only picks the start tab; with
	/// both set, GotoItemList is called with _setSlot - 1 and _setProtoID.
	/// </summary>
	[System.NonSerialized]
	public int _setSlot;
	[System.NonSerialized]
	public int _setProtoID;
	
	texResolution _splitShadow;
	[System.NonSerialized]
	public texResolution _title1;
	[System.NonSerialized]
	public texResolution _title2;
	[System.NonSerialized]
	public texResolution _title3;
	[System.NonSerialized]
	public texResolution _titleCloseIcon;
	[System.NonSerialized]
	public texResolution _titleAllIcon;
	
	/// <summary>
	/// Whether the text effects below currently exist; Update builds them when shown and destroys
	/// them when hidden.
	/// </summary>
	bool _wasCreated = false;
	
	public TextEffectEleRT _msgBtn_Equip;
	public TextEffectEleRT _msgBtn_Unequip;
	public TextEffectEleRT _msgBtn_Use;
	public TextEffectEleRT _msgBtn_Upgrade;
	public TextEffectEleRT _msgBtn_Elevate;
	public TextEffectEleRT _msgBtn_Make ;
	public TextEffectEleRT _msgBtn_Make2;
	public TextEffectEleRT _msgBtn_UpgComp;
	public TextEffectEleRT _msgBtn_EleComp;
	public TextEffectEleRT _msgBtn_MakeComp;
	public TextEffectEleRT _msgBtn_Make2Comp;
	public TextEffectEleRT _msgBtn_Sell;
	public TextEffectEleRT _msgBtn_Buy1;
	public TextEffectEleRT _msgBtn_Buy2;
	public TextEffectEleRT _msgBtn_Learn;
	public TextEffectEleRT _msgBtn_Go;
	public TextEffectEleRT _msgBtn_GoSkill;
	
	public TextEffectEleRT _msgItem1;
	public TextEffectEleRT _msgItem2;
	public TextEffectEleRT _msgItem3;
	public TextEffectEleRT _msgItem3_2;
	public TextEffectEleRT _msgItem4;
	public TextEffectEleRT _msgItem5;
	public TextEffectEleRT _msgItem6;
	public TextEffectEleRT _msgItem7;
	public TextEffectEleRT _msgItem8;
	public TextEffectEleRT _msgItem9;
	public TextEffectEleRT _msgItem10;
	
	void Awake()
	{
		// Each texture is loaded by name when bundle loading is on or the inspector field is
		// empty, and only if a valid name is set; otherwise the assigned texture stays.
		if (_isBundleLoad || _flashTex == null)
		{
			if (_flashTexName != null && _flashTexName.IsValid())
				_flashTex = (Texture)wwwManager.Load(_flashTexName.GetBundle(_defBundle), _flashTexName._name, wwwLoadType.Texture);
		}
		if (_isBundleLoad || _solidBG == null)
		{
			if (_solidBGName != null && _solidBGName.IsValid())
				_solidBG = (Texture)wwwManager.Load(_solidBGName.GetBundle(_defBundle), _solidBGName._name, wwwLoadType.Texture);
		}
		if (_isBundleLoad || _iconUpdateTex == null)
		{
			if (_iconUpdateTexName != null && _iconUpdateTexName.IsValid())
				_iconUpdateTex = (Texture)wwwManager.Load(_iconUpdateTexName.GetBundle(_defBundle), _iconUpdateTexName._name, wwwLoadType.Texture);
		}
		if (_isBundleLoad || _unEquipImg == null)
		{
			if (_unEquipImgName != null && _unEquipImgName.IsValid())
				_unEquipImg = (Texture)wwwManager.Load(_unEquipImgName.GetBundle(_defBundle), _unEquipImgName._name, wwwLoadType.Texture);
		}
		if (_isBundleLoad || _iconBG1 == null)
		{
			if (_iconBG1Name != null && _iconBG1Name.IsValid())
				_iconBG1 = (Texture)wwwManager.Load(_iconBG1Name.GetBundle(_defBundle), _iconBG1Name._name, wwwLoadType.Texture);
		}
		if (_isBundleLoad || _iconBG2 == null)
		{
			if (_iconBG2Name != null && _iconBG2Name.IsValid())
				_iconBG2 = (Texture)wwwManager.Load(_iconBG2Name.GetBundle(_defBundle), _iconBG2Name._name, wwwLoadType.Texture);
		}
		
		_effectUpgrade.LoadImage(_isBundleLoad, _defBundle);
		
		foreach (effectIconBG effectGrade in _effectGrade)
		{
			effectGrade.LoadImage(_isBundleLoad, _defBundle);
		}
		
		// The window covers the whole screen; when SetCurUIScale returns true the layout values
		// below are passed through GetUIScale, while _iconScale is multiplied by the scale
		// directly.
		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH;
		
		if (SetCurUIScale())
		{
			_splitW = GetUIScale(_splitW);
			_fontSizeName = GetUIScale(_fontSizeName);
			_fontSize1 = GetUIScale(_fontSize1);
			_fontSize2 = GetUIScale(_fontSize2);
			_fontSize3 = GetUIScale(_fontSize3);
			
			_chatStatHeight1 = GetUIScale(_chatStatHeight1);
			_chatStatHeight2 = GetUIScale(_chatStatHeight2);
			
			_x1 = GetUIScale(_x1);
			_y1 = GetUIScale(_y1);
			
			_x2 = GetUIScale(_x2);
			_y2 = GetUIScale(_y2);
			
			_textGoldX = GetUIScale(_textGoldX);
			_textGoldY = GetUIScale(_textGoldY);
			
			_solidH = GetUIScale(_solidH);
			_solidTH1 = GetUIScale(_solidTH1);
			_solidTH2 = GetUIScale(_solidTH2);
			
			_iconAX = GetUIScale(_iconAX);
			_iconAY = GetUIScale(_iconAY);
			
			_iconPressDepth = GetUIScale(_iconPressDepth);
			
			_iconDragScale = GetUIScale(_iconDragScale);
			
			_titleX1 = GetUIScale(_titleX1);
			_titleY1 = GetUIScale(_titleY1);
			
			_titleX2 = GetUIScale(_titleX2);
			_titleY2 = GetUIScale(_titleY2);
			
			_itemBGOuter = GetUIScale(_itemBGOuter);
			
			_iconScale *= _CurUIScale;
		}
		
		_splitShadow = TextureResolutionManager.GetTexRes(texResType.invenSplitShadow);
		_title1 = TextureResolutionManager.GetTexRes(texResType.invenTitle1);
		_title2 = TextureResolutionManager.GetTexRes(texResType.invenTitle2);
		_title3 = TextureResolutionManager.GetTexRes(texResType.invenTitle3);
		_titleCloseIcon = TextureResolutionManager.GetTexRes(texResType.invenTitleClose);
		_titleAllIcon = TextureResolutionManager.GetTexRes(texResType.invenTitleAll);
		
		_tileRnd = UnityEngine.Random.value;
		
		SetWinDrawFunc(DrawWinItem);
		
		// Fades in from black over the new window; CloseWinFadeOut runs the reverse.
		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 2.5f);
		
		// Opening the window consumes the pending badge raised by ShowNewIconOnTab.
		_showInvenNewIcon = 0;
		
		// Snapshot compared in Close to decide whether to save.
		_saveCosAllShow = SaveData._cosAllShow;
		_saveWeaAllShow = SaveData._weaAllShow;
		
		netPeer._this.ResetGacha();
		
		// In this text mode the item messages drop their background and are offset by 4 units of
		// UI scale, e.g. 6 at a scale of 1.5.
		if (option_win._typeTextRT2)
		{
			float adv = _CurUIScale * 4;
			
			_msgItem1._texResTypeBG = texResType.none; _msgItem1._x = adv; _msgItem1._y = 0;
			_msgItem2._texResTypeBG = texResType.none; _msgItem2._x = adv; _msgItem2._y = 0;
			_msgItem3._texResTypeBG = texResType.none; _msgItem3._x = adv; _msgItem3._y = 0;
			_msgItem3_2._texResTypeBG = texResType.none; _msgItem3_2._x = adv; _msgItem3_2._y = 0;
			_msgItem4._texResTypeBG = texResType.none; _msgItem4._x = adv; _msgItem4._y = 0;
			_msgItem5._texResTypeBG = texResType.none; _msgItem5._x = adv; _msgItem5._y = 0;
			_msgItem6._texResTypeBG = texResType.none; _msgItem6._x = adv; _msgItem6._y = 0;
			_msgItem7._texResTypeBG = texResType.none; _msgItem7._x = adv; _msgItem7._y = 0;
			_msgItem8._texResTypeBG = texResType.none; _msgItem8._x = adv; _msgItem8._y = 0;
			_msgItem9._texResTypeBG = texResType.none; _msgItem9._x = adv; _msgItem9._y = 0;
			_msgItem10._texResTypeBG = texResType.none; _msgItem10._x = adv; _msgItem10._y = 0;
		}
	}
	
	void Start()
	{
		Init_WinBaseGUI(false, true);
		
		uim._this.ControlBtnHideVolumeDown(true, true);
		
		// The lobby and plant scenes stay hidden while the window is open; CloseWin shows them
		// again.
		if (scene_lobby._this != null) 
		{
			scene_lobby._this.SetShow(false);
		}
		
		if (ScenePlant._plant != null)
		{
			ScenePlant._plant.SetShow(false);
		}
		
		_tabs = GetComponentsInChildren<gameInven_btn_tab>();
		
		_equips = GetComponentsInChildren<gameInven_btn_equip>();
		
		// Saved so CloseWinImm can restore the main camera color.
		_saveColor = Camera.main.backgroundColor;
		Camera.main.backgroundColor = UIManagerGame._this._bgColorInven;
		
		// The drag window starts with _dragWinActive, which is false at this point.
		_dragWin = (drag_win)Instantiate(_prefabDrag);
		_dragWin.gameObject.SetActive(_dragWinActive);
		
		// During tutorial step 2 in the lobby the window always reopens on tab 0.
		if (scene_lobby._this != null && netPeer._this._tutorialStep == 2)
		{
			_prevTab = 0;
		}
		
		// All slots are hidden and only the one for _curTab shown; FirstUpdate later sets all four
		// visible again. The event button shows on tabs 0 and 3 when IsShopEvent(0) is true, and
		// on tabs 1 and 2 when it is false.
		_slotCStat._Show = _slotInven._Show = _slotSkill._Show = _slotStore._Show = false;
		
		if (_curTab == 0)
		{
			_slotCStat._Show = true;
			
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(true);
			}
			else
			{
				_eventBtn.gameObject.SetActive(false);
			}
		}
		else if (_curTab == 1)
		{
			_slotInven._Show = true;
			
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(false);
			}
			else
			{
				_eventBtn.gameObject.SetActive(true);
			}			
		}
		else if (_curTab == 2)
		{
			_slotSkill._Show = true;
			
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(false);
			}
			else
			{
				_eventBtn.gameObject.SetActive(true);
			}			
		}
		else if (_curTab == 3)	
		{
			_slotStore._Show = true;
			
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(true);
			}
			else
			{
				_eventBtn.gameObject.SetActive(false);
			}
		}
	}
	
	
	/// <summary>
	/// Runs once, from the first Update with no deferred drawing pending. The character scene and
	/// camera come first, then the tab is chosen. The stored offsets go into both target and
	/// current scroll so they do not animate, and GotoItemList runs last so its scroll replaces the
	/// restored one.
	/// </summary>
	void FirstUpdate()
	{
		if (UIManagerGame._this._winGameResultItem != null)
		{
			UIManagerGame._this._winGameResultItem.SetShow(false);
		}
		else if (UIManagerGame._this._winGameResult != null)
		{
			UIManagerGame._this._winGameResult.SetShow(false);
		}
		
		
		BtnBase.AButtonSetLayerAndSort();
		
		if ((bool)_prefabInven)
		{
			_charScene = (GameObject)GameObject.Instantiate(_prefabInven);
		
			_sceneInven = _charScene.GetComponent<sceneInven>();
			
			// Avatar index is class minus one, or 0 with no character data; it indexes both the
			// prefab name list and _sceneInven._camPos.
			int avaterIdx = netPeer._this.GetCurCharData() != null ? netPeer._this.GetCurCharData()._class - 1 : 0;
			_sceneInven.Init(avaterIdx, (GameObject)SceneBase.ResourcesLoad(SceneControl._control._prefabCharName[avaterIdx], resLoadType.GameObject));
			
			_charCamera = _charScene.GetComponentInChildren<Camera>();
			Rect rect = _charCamera.rect;
			// Narrows the character camera's viewport to the ratio of screen width left of the
			// right panel.
			rect.width = (UIElement._screenW - _splitW) / UIElement._screenW;
			_charCamera.rect = rect;
			
			_charCamera.transform.localPosition += _sceneInven._camPos[avaterIdx];
			
			_charAngle = _sceneInven._charBase.transform.eulerAngles;
			
			// Degrees per unit of drag: 360 over the basis width, divided by the width ratio. With
			// a basis width of 1280 and ratio 1 it is 0.28125, so a 100-pixel drag (120 after
			// _rotStrength) turns the character 33.75 degrees.
			_rotScale = (360f / UIElement._screenBasisW) * (1f / UIElement._screenRatioW) * 1f;
		}
		
		_curTab = _prevTab;
		
		// A requested slot without a prototype only selects the tab.
		if (_setSlot != 0 && _setProtoID == 0)
		{
			_curTab = _setSlot;
		}
		
		
		_slotCStat._SmoothPosSize.x = _slotCStat._SmoothScrollH = _prevCStatScroll.x;
		_slotCStat._SmoothPosSize.y = _slotCStat._SmoothScrollV = _prevCStatScroll.y;
		
		_slotInven._SmoothPosSize.x = _slotInven._SmoothScrollH = _prevInvenScroll.x;
		_slotInven._SmoothPosSize.y = _slotInven._SmoothScrollV = _prevInvenScroll.y;
		
		_slotSkill._SmoothPosSize.x = _slotSkill._SmoothScrollH = _prevSkillScroll.x;
		_slotSkill._SmoothPosSize.y = _slotSkill._SmoothScrollV = _prevSkillScroll.y;
		
		_slotStore._SmoothPosSize.x = _slotStore._SmoothScrollH = _prevStoreScroll.x;
		_slotStore._SmoothPosSize.y = _slotStore._SmoothScrollV = _prevStoreScroll.y;
		
		
		_slotCStat._Show = _slotInven._Show = _slotSkill._Show = _slotStore._Show = true;
		
		
		BtnBase.AButtonUpdate();
		
		// _curTab indexes _tabs directly, so it must be in range.
		_tabs[_curTab].Pressed(false, false);
		UpdateChild();	
		
		
		if (_setSlot != 0 && _setProtoID != 0)
		{
			GotoItemList(_setSlot - 1, _setProtoID, false, null);
		}
	}	

	// Update is called once per frame
	void Update()
	{
		// Text effects are destroyed when the window is hidden or the device is reset, then
		// rebuilt in the same frame if it is showing, so a reset while visible recreates them.
		if (_Show == false && _wasCreated == true || uim._resetDependentDevice)
		{
			_wasCreated = false;
			DestroyRT();
		}
		if (_Show == true && _wasCreated == false)
		{
			_wasCreated = true;
			makeTextEffect.Make(gameObject, _msgBtn_Equip);
			makeTextEffect.Make(gameObject, _msgBtn_Unequip);
			makeTextEffect.Make(gameObject, _msgBtn_Use);
			makeTextEffect.Make(gameObject, _msgBtn_Upgrade);
			makeTextEffect.Make(gameObject, _msgBtn_Elevate);
			makeTextEffect.Make(gameObject, _msgBtn_Make);
			makeTextEffect.Make(gameObject, _msgBtn_Make2);
			makeTextEffect.Make(gameObject, _msgBtn_UpgComp);
			makeTextEffect.Make(gameObject, _msgBtn_EleComp);
			makeTextEffect.Make(gameObject, _msgBtn_MakeComp);
			makeTextEffect.Make(gameObject, _msgBtn_Make2Comp);
			makeTextEffect.Make(gameObject, _msgBtn_Sell);
			makeTextEffect.Make(gameObject, _msgBtn_Buy1);
			makeTextEffect.Make(gameObject, _msgBtn_Buy2);
			makeTextEffect.Make(gameObject, _msgBtn_Learn);
			makeTextEffect.Make(gameObject, _msgBtn_Go);
			makeTextEffect.Make(gameObject, _msgBtn_GoSkill);
			makeTextEffect.Make(gameObject, _msgItem1);
			makeTextEffect.Make(gameObject, _msgItem2);
			makeTextEffect.Make(gameObject, _msgItem3);
			makeTextEffect.Make(gameObject, _msgItem3_2);
			makeTextEffect.Make(gameObject, _msgItem4);
			makeTextEffect.Make(gameObject, _msgItem5);
			makeTextEffect.Make(gameObject, _msgItem6);
			makeTextEffect.Make(gameObject, _msgItem7);
			makeTextEffect.Make(gameObject, _msgItem8);
			makeTextEffect.Make(gameObject, _msgItem9);
			makeTextEffect.Make(gameObject, _msgItem10);
			UpdateGameInvenSlotBtn();
			UpdateGameInvenSlotTitle();
		}

		// While deferred drawing is pending nothing below runs, including FirstUpdate, rotation,
		// the tab switch and the visibility sync.
		if (_deferredDrawCount > 0) 
		{
			return;
		}
		
		if (!_firstUpdate)
		{
			_firstUpdate = true;
			
			FirstUpdate();
		}
		else
		{
			// Slot lists are updated from the second pass on; the first pass runs FirstUpdate
			// instead.
			_slotCStat.Update();
			_slotInven.Update();
			_slotSkill.Update();
			_slotStore.Update();
		}
		
		
		// Once the window is fully drawn and not closing, any open help window is closed at once.
		if (!_IsStClose && _deferredDrawCount == 0 && UIManagerGame._this._winGameHelp)
		{
			UIManagerGame._this._winGameHelp._hideGameUI = true;
			UIManagerGame._this._winGameHelp.ImmCloseWin();
		}
		
		if (_setAvatar)
		{
			_setAvatar = false;
			
			// Passes the live in-game player when a game scene has one, otherwise null.
			SceneControl._control.SetAvater(_sceneInven._charBase, SceneGame._game != null && SceneGame._game._appManager._myPlayer != null ? SceneGame._game._appManager._myPlayer : null);
		}
		
		// Pulse for upgrade buttons: ratio swings between 0 and 1 with a period of 2 / 1.5, about
		// 1.33 s of UI time. The lerp factor is ratio times 1.1 and Color.Lerp clamps it, so the
		// color holds white while ratio is above about 0.91.
		_upgradeBtnAdv += gu._uiDeltaTime2 * 1.5f;
		_upgradeBtnRatio = Mathf.Sin(_upgradeBtnAdv * Mathf.PI) * 0.5f + 0.5f;
		_upgradeBtnColor = Color.Lerp(gu._colorGray, gu._colorWhite, _upgradeBtnRatio * 1.1f);
		
		if (_changeTab)
		{
			_changeTab = false;
			
			// Applies the _Show flags set by Press_Tab to the slot objects, then re-sorts buttons,
			// refreshes positions and resets slot buttons.
			_slotCStat.SetActiveRecursively(_slotCStat._Show);
			_slotInven.SetActiveRecursively(_slotInven._Show);
			_slotSkill.SetActiveRecursively(_slotSkill._Show);
			_slotStore.SetActiveRecursively(_slotStore._Show);
			
			BtnBase.AButtonSetLayerAndSort();
			
			PosUpdateChild();
			
			UpdateGameInvenSlotBtn();

			BtnBase.AButtonUpdate();
		}
		
		if (_sceneInven._charBase)
		{
			_charRotMI.Update(this, _BtnStat == BtnStat.BtnStat_P1 ? true : false, gu._uiTime, gu._uiDeltaTime);
			
			// _inside is decided only on the press-start frame, by where the touch began.
			if (_PressSt)
			{
				if (_TouchStPos.x < UIElement._screenW - _splitW)
				{
					_inside = true;
				}
				else
				{
					_inside = false;
				}
			}
			
			if (_inside)
			{
				// A new touch re-bases on the character's current angle and zeroes the eased
				// offset, so each drag builds on the last rotation.
				if (_PressSt)
				{
					_charAngle = _sceneInven._charBase.transform.eulerAngles;
					_curRotY = 0;
				}
							
				if (_IsPress)
				{
					_setRotY = (_TouchPos.x - _TouchStPos.x) * _rotStrength;
				}
			}
			
			// Eases _curRotY toward the target by deltaTime times 5 per frame, about 8 percent of
			// the gap at 60 fps.
			_curRotY = Mathf.Lerp(_curRotY, _setRotY, gu._deltaTime * 5);
			
			// Only yaw is set; a rightward drag lowers the angle.
			_sceneInven._charBase.transform.rotation = Quaternion.Euler(0, _charAngle.y - (_curRotY * _rotScale), 0);
		}
		
		if (_prevShow != IsShow())
		{
			_prevShow = IsShow();
			
			// The preview character's scene follows the window's visibility.
			if (_sceneInven != null)
			_sceneInven.gameObject.SetActive(_prevShow);
		}
		// Runs every frame on the store item list, whatever tab is shown.
		itemData.UpdateAll(gProto._this._storeItem);
	}

	void LateUpdate()
	{
		// LateUpdate runs after every Update this frame, so drag button states are settled; while
		// another button holds the lock this window goes to BtnStat_E unless it is disabled.
		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		
		// Per-frame drag outputs are cleared first and rebuilt by the hit tests below; the
		// disassembly button is reset to normal and set to P2 below only while hovered with a held
		// item.
		_endDrag = false;
		_curEquip = null;
		
		_restoreEquip = false;
		_disasmBtn.SetCoStat(BtnStat.BtnStat_N);
		
		if (_dragItem != null)
		{
			if (_dragItem._proto._img != null)
			{
				// Only directions 1 to 3 are resolved, and only for a drag item whose prototype
				// has an image.
				if (_dragDir == 1 || _dragDir == 2 || _dragDir == 3)
				{
					bool overDisasm = false;
					
					// Disassembly-window drop, not for items dragged out of it, supply boxes,
					// skill types or zero-count items. Equipped items get one popup, items being
					// upgraded another, and a refused AddItem a third; the dragged button is
					// marked pressed first and each popup's callback releases it.
					if (_dragDir != 3 && UIManagerGame._this._winInvenDisasm != null)
					{
						gameInvenDisasm_win invenDisasmWin = UIManagerGame._this._winInvenDisasm;
						
						invenDisasmWin._addDragItem = false;
						
						if ((_dragItem._proto._itemType != itemType.supplyBox) && ((_dragItem._proto._itemType & itemType.skill) == 0) && (_dragItem._count > 0))
						{
							if (invenDisasmWin != _dragBtn && _curEquip == null)
							{
								if (invenDisasmWin.IsInside(HitType.HitType_YInv, _dragCursorPos.x, _dragCursorPos.y))
								{
									overDisasm = true;
									
									invenDisasmWin._addDragItem = true;
									
									// Acting only once the dragged button has left BtnStat_P2
									// makes the drop happen on release; while still held only
									// _addDragItem marks the hover.
									if (_dragBtn._BtnStat != BtnStat.BtnStat_P2)
									{
										if (_dragItem._isEquip)
										{
											if (_dragDir == 2)
											{
												((gameInven_btn_equip)_dragBtn)._isPressed = true;
												UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_sell_msg4", true), 5) , true, false, ((gameInven_btn_equip)_dragBtn).PressRelease, null, true, false, true, false);
											}
											else
											{
												((gameInven_slot_item)_dragBtn)._isPressed = true;
												UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_sell_msg4", true), 5) , true, false, ((gameInven_slot_item)_dragBtn).PressRelease, null, true, false, true, false);
											}
										}
										else if (_dragItem._upgrading != 0)
										{
											((gameInven_slot_item)_dragBtn)._isPressed = true;
											UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_sell_msg2", true), 5) , true, false, ((gameInven_slot_item)_dragBtn).PressRelease, null, true, false, true, false);
										}
										else if (!invenDisasmWin.AddItem(_dragItem))
										{
											((gameInven_slot_item)_dragBtn)._isPressed = true;
											UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("disasm_overlimit", true), 5) , true, false, ((gameInven_slot_item)_dragBtn).PressRelease, null, true, false, true, false);					
										}
									}
								}
							}
						}
					}
					
					// Same checks for the disassembly button, which on release opens the
					// disassembly window with the item; while still held it only shows the button
					// pressed.
					if (!overDisasm && ((_dragItem._proto._itemType & itemType.skill) == 0) && _disasmBtn.IsInside(HitType.HitType_YInv, _dragCursorPos.x, _dragCursorPos.y))
					{
						if (_dragBtn._BtnStat != BtnStat.BtnStat_P2)
						{
							if (_dragItem._isEquip)
							{
								if (_dragDir == 2)
								{
									((gameInven_btn_equip)_dragBtn)._isPressed = true;
									UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_sell_msg4", true), 5) , true, false, ((gameInven_btn_equip)_dragBtn).PressRelease, null, true, false, true, false);
								}
								else
								{
									((gameInven_slot_item)_dragBtn)._isPressed = true;
									UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_sell_msg4", true), 5) , true, false, ((gameInven_slot_item)_dragBtn).PressRelease, null, true, false, true, false);
								}
							}
							else if (_dragItem._upgrading != 0)
							{
								((gameInven_slot_item)_dragBtn)._isPressed = true;
								UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_sell_msg2", true), 5) , true, false, ((gameInven_slot_item)_dragBtn).PressRelease, null, true, false, true, false);
							}
							else if (!UIManagerGame._this.CreateWin_InvenDisasm(_dragItem))
							{
								((gameInven_slot_item)_dragBtn)._isPressed = true;
								UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("disasm_overlimit", true), 5) , true, false, ((gameInven_slot_item)_dragBtn).PressRelease, null, true, false, true, false);
							}
						}
						else
						{
							_disasmBtn.SetCoStat(BtnStat.BtnStat_P2);
						}
					}
					
					if (!overDisasm)
					{
						// Equip drop for directions 1 and 2: a slot qualifies if its type bits
						// overlap the item's type and the item's class is 0 or the current
						// character's class.
						if (_dragDir == 1 || _dragDir == 2)
						{
							charData charData = netPeer._this.GetCurCharData();
							
							foreach (gameInven_btn_equip equip in _equips)
							{
								if ((equip._type & _dragItem._proto._itemType) != 0)
								{
									if (_dragItem._proto._class == 0 || _dragItem._proto._class == charData._class)
									{
										if (equip != _dragBtn && _curEquip == null)
										{
											if (equip.IsInside(HitType.HitType_YInv, _dragCursorPos.x, _dragCursorPos.y))
											{
												bool tabEx = false;

												// For item, skill and satellite types, an item
												// dragged from the list that already sits in any
												// slot is not placed again; the hovered slot's
												// preview is cleared instead.
												if ((_dragItem._proto._itemType & (itemType.item | itemType.skill | itemType.satellite)) != 0)
												{
													foreach (gameInven_btn_equip tabExEquip in _equips)
													{
														if (tabExEquip._equipItem != null && tabExEquip._equipItem._itemID == _dragItem._itemID && _dragDir == 1)
														{
															tabEx = true;
															break;
														}
													}
												}
												
												if (!tabEx)
												{
													_curEquip = equip;
													
													if (_dragBtn._BtnStat != BtnStat.BtnStat_P2)
													{
														// Too low a level shows a popup with the required
														// level, drops the drag item and leaves the slot
														// loop.
														if (charData._level < _dragItem._proto._limitLV)
														{
															UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("inven_notEnoughLevel", true), _dragItem._proto._limitLV), true, false, null, null, true, false, true);
															_dragItem = null;
															break;
														}
														else
														{
															// Dropping from the list marks the slot's old item
															// unequipped; dropping from another slot swaps,
															// giving the source slot the target's old item,
															// which may be null.
															if (_dragDir == 1 && equip._equipItem != null)
															{
																equip._equipItem._isEquip = false;
															}
															
															itemData curEquip = equip._equipItem;
															
															equip.Equip(_dragItem);
															
															if (_dragDir == 2)
															{
																((gameInven_btn_equip)_dragBtn).Equip(curEquip);
															}
															
															UpdateGameInvenSlotBtn();
														}
													}
													else
													{
														// Still held: the slot only previews the incoming
														// item.
														equip._dragInItem = _dragItem;
													}
												}
												else
												{
													equip._dragInItem = null;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			
				// Dragging an equipped item or a disassembly entry over the inventory list raises
				// the unequip outline; on release the slot is unequipped or RemoveLastItem is
				// called on the disassembly window.
				if (_dragDir == 2 || _dragDir == 3)
				{								
					if (_slotInven.IsInside(HitType.HitType_YInv, _dragCursorPos.x, _dragCursorPos.y, true))
					{					
						_restoreEquip = true;
						
						if (_dragDir == 2)
						{
							if (_dragBtn._BtnStat != BtnStat.BtnStat_P2) 
							{
								((gameInven_btn_equip)_dragBtn).UnEquip();
								UpdateGameInvenSlotBtn();
							}
						}
						else if (_dragDir == 3)
						{
							if (_dragBtn._BtnStat != BtnStat.BtnStat_P2) 
							{
								((gameInvenDisasm_win)_dragBtn).RemoveLastItem();
							}
						}
					}
				}
			}
		}
		
		// Pressing the window background closes any open item detail windows.
		if (_BtnStat == BtnStat.BtnStat_P1)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
		
		
        // Once the dragged button is released the drag state is cleared and _endDrag is raised for
        // this frame.
        if (_dragBtn != null && _dragBtn._BtnStat != BtnStat.BtnStat_P2)
        {
			_endDrag = true;
			_dragItem = null;
            _dragBtn = null;
			_dragDir = 0;
        }
		
		// The drag window is switched only when drag presence changes.
		if (_dragItem != null)
		{
			if (!_dragWinActive)
			{
				_dragWinActive = true;
				_dragWin.gameObject.SetActive(_dragWinActive);
			}
		}
		else
		{
			if (_dragWinActive)
			{
				_dragWinActive = false;
				_dragWin.gameObject.SetActive(_dragWinActive);
			}
		}
		
		// Slot button stored by GotoItemList gets its press released once, in the first LateUpdate
		// after the jump.
		if (_pressdSlotBtn != null)
		{
			_pressdSlotBtn.PressRelease();
			_pressdSlotBtn = null;
		}
	}
	
	/// <summary>
	/// Restores the camera background saved in Start, then closes the store, sell, upgrade and
	/// disassembly windows immediately after the base close.
	/// </summary>
	public override void CloseWinImm()
	{
		if (Camera.main != null)
		{
			Camera.main.backgroundColor = _saveColor;
		}
		
		base.CloseWinImm();
		
		if (UIManagerGame._this._winGameStoreBuy != null)
		{
			UIManagerGame._this._winGameStoreBuy.CloseWinImm();
		}
		
		if (UIManagerGame._this._winGameInvenSell != null)
		{
			UIManagerGame._this._winGameInvenSell.CloseWinImm();
		}
		
		if (UIManagerGame._this._winInvenUpgrade != null)
		{
			UIManagerGame._this._winInvenUpgrade.CloseWinImm();
		}
		
		if (UIManagerGame._this._winInvenDisasm != null)
		{
			UIManagerGame._this._winInvenDisasm.CloseWinImm();
		}
	}
	
	/// <summary>
	/// Normal close: records tab and scroll state in the statics, tears down the drag window and
	/// character scene, and closes child windows. It then pushes satellite equipment to the in-game
	/// player, restores the lobby, plant and result screens, and last unloads assets and runs
	/// garbage collection.
	/// </summary>
	public override void CloseWin()
	{
		_CloseWin();
		
		_prevTab = _curTab;
		
		// An offset is kept only when IsDeferredModeSmallcount is true; otherwise the list reopens
		// at zero.
		if (!_slotCStat.IsDeferredModeSmallcount())
		{
			_prevCStatScroll = Vector2.zero;
		}
		else
		{
			_prevCStatScroll.x = _slotCStat._SmoothPosSize.x;
			_prevCStatScroll.y = _slotCStat._SmoothPosSize.y;
		}
		if (!_slotInven.IsDeferredModeSmallcount())
		{
			_prevInvenScroll = Vector2.zero;
		}
		else
		{
			_prevInvenScroll.x = _slotInven._SmoothPosSize.x;
			_prevInvenScroll.y = _slotInven._SmoothPosSize.y;
		}
		if (!_slotSkill.IsDeferredModeSmallcount())
		{
			_prevSkillScroll = Vector2.zero;
		}
		else
		{
			_prevSkillScroll.x = _slotSkill._SmoothPosSize.x;
			_prevSkillScroll.y = _slotSkill._SmoothPosSize.y;
		}
		if (!_slotStore.IsDeferredModeSmallcount())
		{
			_prevStoreScroll = Vector2.zero;
		}
		else
		{
			_prevStoreScroll.x = _slotStore._SmoothPosSize.x;
			_prevStoreScroll.y = _slotStore._SmoothPosSize.y;
		}
		
		if (_dragWin != null)
		{
			_dragWin.Close(false);
		}
		
		// Requires the character scene created in FirstUpdate.
		_sceneInven.Destroy();
		
		DestroyImmediate(_charScene);
		
		if (UIManagerGame._this._winGameStoreBuy != null)
		{
			UIManagerGame._this._winGameStoreBuy.CloseWin();
		}
		
		if (UIManagerGame._this._winGameInvenSell != null)
		{
			UIManagerGame._this._winGameInvenSell.CloseWin();
		}
		
		if (UIManagerGame._this._winInvenUpgrade != null)
		{
			UIManagerGame._this._winInvenUpgrade.CloseWin();
		}
		
		UIManagerGame._this.DestroyWin_InvenDisasm();
		
		charBase _myPlayer = SceneGame._game != null ? SceneGame._game._appManager._myPlayer : null;
		
		if (_myPlayer != null)
		{
			if (_myPlayer._playerInfo != null)
			{				
				// Satellite item ids kept in SaveData are looked up; a missing item gives
				// prototype and level 0 for that slot.
				itemData itemSAT01 = netPeer._this.GetItem(SaveData._SAT01_id);
				itemData itemSAT02 = netPeer._this.GetItem(SaveData._SAT02_id);
				
				_myPlayer._playerInfo._equipSatellitePID1 = itemSAT01 != null ? itemSAT01._protoID : 0;
				_myPlayer._playerInfo._equipSatelliteLv1 = itemSAT01 != null ? itemSAT01._exValue1 : 0;
				
				_myPlayer._playerInfo._equipSatellitePID2 = itemSAT02 != null ? itemSAT02._protoID : 0;
				_myPlayer._playerInfo._equipSatelliteLv2 = itemSAT02 != null ? itemSAT02._exValue1 : 0;
				
				_myPlayer.SetSatellite(_myPlayer._playerInfo._equipSatellitePID1, _myPlayer._playerInfo._equipSatelliteLv1, _myPlayer._playerInfo._equipSatellitePID2, _myPlayer._playerInfo._equipSatelliteLv2, itemSAT01, itemSAT02);
			}
		}
		
		if (scene_lobby._this) scene_lobby._this.SetShow(true);
		
		if (scene_lobby._this) scene_lobby._this.SetAvatar();
		
		if (ScenePlant._plant != null)
		{
			ScenePlant._plant.SetShow(true);
		}
			
		// The result window hidden in FirstUpdate is shown again with volume restored; without one
		// the control buttons come back instead.
		if (UIManagerGame._this._winGameResultItem != null)
		{
			UIManagerGame._this._winGameResultItem.SetShow(true);
			
			uim._this.VolumeUp();
		}
		else if (UIManagerGame._this._winGameResult != null)
		{
			UIManagerGame._this._winGameResult.SetShow(true);
			
			uim._this.VolumeUp();
		}
		else
		{
			uim._this.ControlBtnShowVolumeUp(true, true);
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}
	
	/// <summary>
	/// Fade-out callback: starts the matching fade-in.
	/// </summary>
	void FadeOutEnd()
	{
		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);
	}
	
	/// <summary>
	/// Marks the window as closing and fades to black, passing this window and FadeOutEnd to the
	/// fade-out.
	/// </summary>
	public void CloseWinFadeOut()
	{
		_setClose = true;
		
		UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, FadeOutEnd, 6f);
	}
	
	/// <summary>
	/// Makes press the current tab: other tabs reset to normal, _curTab becomes press's position in
	/// _tabs (-1 if absent), and the tab's slot is shown with its scroll bar. Object activation
	/// waits for the next Update through _changeTab.
	/// </summary>
	public void Press_Tab(gameInven_btn_tab press, bool pressed)
	{
		foreach (gameInven_btn_tab btn in _tabs)
		{
			if (btn != press)
			{
				btn.SetCoStat(BtnStat.BtnStat_N);
				btn.ButtonUpdate(true);
			}
		}
		
		int nPress = -1;
		for (int i = 0, i_n = _tabs.Length; i < i_n; ++i)
		{
			if (_tabs[i] == press)
			{
				nPress = i;
				break;
			}
		}
		
		_curTab = nPress;
		
		_slotCStat.StopHide();
		_slotInven.StopHide();
		_slotSkill.StopHide();
		_slotStore.StopHide();
		
		// Tabs 0 and 3 hide all equip slots, tab 1 shows those with equip or titlebar bits and tab
		// 2 shows the rest. The event button is changed here only when IsShopEvent(0) is true.
		if (_curTab == 0)
		{
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(true);
			}
			
			_slotCStat._Show = true;
			foreach (gameInven_btn_equip equip in _equips)
			{
				equip.gameObject.SetActive(false);
			}
			
			_slotCStat.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 1)
		{
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(false);
			}
			
			_slotInven._Show = true;
			foreach (gameInven_btn_equip equip in _equips)
			{
				if ((equip._type & (itemType.equip | itemType.titlebar)) != 0)
				{
					equip.gameObject.SetActive(true);
				}
				else
				{
					equip.gameObject.SetActive(false);
				}
			}
			
			_slotInven.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 2)
		{
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(false);
			}
			
			_slotSkill._Show = true;
			foreach (gameInven_btn_equip equip in _equips)
			{
				if ((equip._type & (itemType.equip | itemType.titlebar)) != 0)
				{
					equip.gameObject.SetActive(false);
				}
				else
				{
					equip.gameObject.SetActive(true);
				}
			}
			
			_slotSkill.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 3)
		{
			if (netPeer._this.IsShopEvent(0))
			{
				_eventBtn.gameObject.SetActive(true);
			}
			
			_slotStore._Show = true;
			foreach (gameInven_btn_equip equip in _equips)
			{
				equip.gameObject.SetActive(false);
			}
			
			_slotStore.GetComponent<ScrollBarBase>().ShowScrollBar();
			
			// The store tab initializes billing each time it is selected.
			googleBilling.Init();
		}
		
		// The skill button appears on tab 2 only; the disassembly button on tabs 1 and 2 or while
		// the disassembly window is open and not closing, and in that case without press
		// animation.
		_skillBtn.SetShow(_curTab == 2 ? true : false, pressed);
		
		bool isInvenDisasmOpen = UIManagerGame._this._winInvenDisasm != null && !UIManagerGame._this._winInvenDisasm._IsStClose ? true : false;
		_disasmBtn.SetShow(_curTab, _curTab == 1 || _curTab == 2 || isInvenDisasmOpen ? true : false, isInvenDisasmOpen ? false : pressed);
		
		_changeTab = true;
	}
	
	/// <summary>
	/// Draw callback registered in Awake: a shadow strip just left of the right panel, plus the
	/// unequip outline around the inventory list, grown by 2 on each side, while _restoreEquip is
	/// set during a drag.
	/// </summary>
	void DrawWinItem(bool Draw)
	{
		if (!Draw) return;
		
		
		gu.DrawTexture(_splitShadow._texture, _CurPS.x + _CurPS.width - _splitW - _splitShadow._tw, _CurPS.y, _splitShadow._tw, _CurPS.y + _CurPS.height, _CurColor, true, _UsingViewport);
		
		if (_dragItem != null && _restoreEquip)
		{
			float scale = 2;
			
			gu.DrawTexture(_unEquipImg, _slotInven._CurPS.x - scale, _slotInven._CurPS.y - scale, _slotInven._CurPS.width + scale * 2, _slotInven._CurPS.height + scale * 2, _unEquipImgColor, true, _UsingViewport);
		}
	}
	
	/// <summary>
	/// Draws the drag icon at _dragPos scaled by _iconDragScale, only while no equip slot has
	/// claimed it this frame.
	/// </summary>
	public void DrawDragItem()
	{
		if (_dragItem == null) return;		
		
		if (!_curEquip)
		{
			gu.DrawGameItem(itemDrawType.Default, statType.none, _dragItem, _dragPos.x, _dragPos.y, _dragItem._proto._img.width * _iconDragScale, _dragItem._proto._img.height * _iconDragScale, gu._colorWhite, true, _UsingViewport);							
		}
	}
}
