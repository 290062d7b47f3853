/*
 * Drives one action button (equip, unequip, use, buy, sell or upgrade, chosen by _type) on an
 * inventory, skill or shop slot. Each LateUpdate runs SetShowPosSize to recompute visibility,
 * placement and, on demand, textures from the slot's item, the list type and the current
 * character. A release (BtnStat_R1) then acts by changing equipment, sending requests or opening
 * windows. Upgrade and gacha go through a fade-out window whose callback starts a frame countdown
 * in Update that opens the follow-up window. BtnBase._lockButton and the root's _lockBtn are
 * shared with other buttons to block input while an action is pending.
 */
using UnityEngine;
using System;

public class gameInven_slot_btn : BtnBasePressAnim
{
	/// <summary>
	/// Largest count of same-proto entries in netPeer._listItemData that still allows upgrading a
	/// pack item: 3 passes, 4 shows the limit popup.
	/// </summary>
	public	const	int							_upgrade_limit			= 3;

	/// <summary>
	/// Selects which action this button performs and which visibility rules in SetShowPosSize
	/// apply.
	/// </summary>
	public	gameInvenSlotBtnType				_type;
	/// <summary>
	/// Set on release and kept until the action's window closes or a popup callback clears it;
	/// while true the button draws as pressed (BtnStat_P3).
	/// </summary>
	[System.NonSerialized]
	public	bool								_pressed;
	/// <summary>
	/// Set when a release ended in an error popup, which stops the automatic release check in
	/// LateUpdate until ParentPressRelease clears it.
	/// </summary>
	private	bool								_error;

	private	gameInven_slot_item					_parent;
	/// <summary>
	/// Latched while the item is upgrading so the root's upgrade colour stays on until the root
	/// hides or its ratio passes 0.85.
	/// </summary>
	private	bool								_btnUpgrading;
	/// <summary>
	/// True when the current character already holds this skill item, which turns the buy button
	/// into a jump to the item list.
	/// </summary>
	private	bool								_alreadyLearned;
	/// <summary>
	/// True when the item sits on its last upgrade step and that step is flagged _elevate; it
	/// selects the elevate textures and text.
	/// </summary>
	private	bool								_elevate;
	/// <summary>
	/// In-app purchase state: 0 idle, -1 requested and waiting for googleBilling._init, 1 billing
	/// started; InAppPayRelease returns it to 0.
	/// </summary>
	private	int									_inAppPayments;
	/// <summary>
	/// Frame counter for the delayed upgrade or gacha window; 0 means idle, otherwise Update
	/// increments it from 1 and acts when it reaches 10.
	/// </summary>
	private	int									_waitInc;
	/// <summary>
	/// Window to open when _waitInc reaches 10: 1 opens the upgrade window, 2 opens the gacha
	/// window.
	/// </summary>
	private	int									_runType;
	/// <summary>
	/// Fade-out window held open during the countdown; Update sets its _setClose to 1 and drops the
	/// reference when the countdown ends.
	/// </summary>
	private fadeWin								_fadeOutWin;

	/// <summary>
	/// Starts the gacha flow: the fade-out calls ExecuteItemGacha when done, and the button and
	/// slot press state plus the root's _lockBtn are cleared before that happens.
	/// </summary>
	public void ExecuteGachaWin()
	{
		_fadeOutWin			= UIManagerGame._this.CreateWin_FadeOut( gu._colorBlack, UILayer.keepLayer, ExecuteItemGacha, 6.0f );
		_pressed			= false;
		_parent._isPressed	= false;
		_parent.SetCoStat( BtnStat.BtnStat_N );
		_parent.LateUpdate();
		_parent._root._lockBtn	= null;
	}

	/// <summary>
	/// The slot item must be the button's BtnBase parent, because the cast below and every later
	/// access through _parent depend on it.
	/// </summary>
	private void Start()
	{
		Init_BtnBasePressAnim( false );
		_btnType			= btnType.gameInven_slot_btn;
		_parent				= (gameInven_slot_item)_Parent;

        // Mirrors the x offset so it is measured from the parent's right edge; for example width
        // 400, root x 0, x 20 and width 80 give 400 + 0 - 20 - 80 = 300.
        _PosSize.x			= _Parent._PosSize.width + GetRoot()._PosSize.x - _PosSize.x - _PosSize.width;
		// The casts truncate both coordinates to whole pixels, so 300.7 becomes 300.
		_PosSize.x			= (int)_PosSize.x;
		_PosSize.y			= (int)_PosSize.y;

		SetShowPosSize( true );

		// Only the upgrade button draws progress text over itself, through DrawItem.
		if( _type == gameInvenSlotBtnType.upgrade )
		{
			SetDrawFunc( DrawItem );
		}
	}

	/// <summary>
	/// With change true the base texture is rebuilt from the root's message buttons. LateUpdate
	/// calls this every frame with false, which only re-evaluates _Show, the upgrade textures, the
	/// go-skill texture and placement.
	/// </summary>
	public void SetShowPosSize( bool change )
	{
		// Class and character checks below need the current character, so nothing changes until it
		// exists.
		if( netPeer._this == null || netPeer._this.GetCurCharData() == null )
		{
			return;
		}

		Texture		rt;

		if( change )
		{
			// Every state texture gets the same image; the first matching branch wins, so a buy
			// button on a skill-flagged item takes the Learn image before Buy1 is considered.
			if( _type == gameInvenSlotBtnType.equip && _parent._root._msgBtn_Equip != null )
			{
				_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Equip._rt;
			}
			else if( _type == gameInvenSlotBtnType.unequip && _parent._root._msgBtn_Unequip != null )
			{
				_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Unequip._rt;
			}
			else if( _type == gameInvenSlotBtnType.use && _parent._root._msgBtn_Use != null )
			{
				_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Use._rt;
			}
			else if( _type == gameInvenSlotBtnType.buy && (_parent._item._proto._itemType & itemType.skill) != 0 && _parent._root._msgBtn_Learn != null )
			{
				_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Learn._rt;
			}
			else if( _type == gameInvenSlotBtnType.buy && _parent._root._msgBtn_Buy1 != null )
			{
				_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Buy1._rt;
			}
			else if( _type == gameInvenSlotBtnType.sell && _parent._root._msgBtn_Sell != null )
			{
				_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Sell._rt;
			}
		}

		// Inventory and skill lists share these rules; a list of any type other than these two or
		// shop leaves _Show as it was.
		if( _parent._parent._type == gameInvenType.inven || _parent._parent._type == gameInvenType.skill )
		{
			// Items restricted to another character class allow only selling.
			if( _parent._item._proto._class != itemClass.all && _parent._item._proto._class != netPeer._this.GetCurCharData()._class )
			{
				if( _type == gameInvenSlotBtnType.equip )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.unequip )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.use )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.buy )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.sell )
				{
					_Show		= _parent._item._proto._resale && _parent._item._count > 0 ? true : false;
				}
				else if( _type == gameInvenSlotBtnType.upgrade )
				{
					_Show		= ( _parent._item._proto._class == itemClass.all || _parent._item._proto._class == netPeer._this.GetCurCharData()._class ) && _parent._item._proto._upgrade.Length > 0 ? true : false;
				}
			}
			else if( _parent._item._proto._itemType == itemType.gold || _parent._item._proto._itemType == itemType.cash || _parent._item._proto._itemType == itemType.skillPoint || _parent._item._proto._itemType == itemType.supplyBox )
			{
				if( _type == gameInvenSlotBtnType.equip )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.unequip )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.use )
				{
					_Show		= _parent._item._count > 0 ? true : false;
				}
				else if( _type == gameInvenSlotBtnType.buy )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.sell )
				{
					_Show		= _parent._item._proto._resale && _parent._item._count > 0 ? true : false;
				}
				else if( _type == gameInvenSlotBtnType.upgrade )
				{
					_Show		= false;
				}
			}
			else if( _parent._item._proto._itemType == itemType.material )
			{
				if( _type == gameInvenSlotBtnType.equip )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.unequip )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.use )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.buy )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.sell )
				{
					_Show		= _parent._item._proto._resale && _parent._item._count > 0 ? true : false;
				}
				else if( _type == gameInvenSlotBtnType.upgrade )
				{
					_Show		= ( _parent._item._proto._class == itemClass.all || _parent._item._proto._class == netPeer._this.GetCurCharData()._class ) && _parent._item._proto._upgrade.Length > 0 ? true : false;
				}
			}
			else
			{
				// Any remaining item type, such as equipment or skills: equip and unequip are
				// mutually exclusive through IsEquip, and items flagged _ignEquip show neither.
				if( _type == gameInvenSlotBtnType.equip )
				{
					_Show		= !_parent._item._proto._ignEquip && _parent._item._count > 0 && !_parent._item.IsEquip() ? true : false;
				}
				else if( _type == gameInvenSlotBtnType.unequip )
				{
					_Show		= !_parent._item._proto._ignEquip && _parent._item._count > 0 && _parent._item.IsEquip() ? true : false;
				}
				else if( _type == gameInvenSlotBtnType.use )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.buy )
				{
					_Show		= false;
				}
				else if( _type == gameInvenSlotBtnType.upgrade )
				{
					_Show		= ( _parent._item._proto._class == itemClass.all || _parent._item._proto._class == netPeer._this.GetCurCharData()._class ) && _parent._item._proto._upgrade.Length > 0 ? true : false;
				}

				// A sell button on a skill-flagged item is always shown and turned into a
				// go-to-skill button; the texture is set even when change is false.
				if( ( _parent._item._proto._itemType & itemType.skill ) != 0 )
				{
					if( _type == gameInvenSlotBtnType.sell )
					{
						_Show		= true;
						_Texture1	= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_GoSkill._rt;
					}
				}
				else
				{
					if( _type == gameInvenSlotBtnType.sell )
					{
						_Show		= _parent._item._proto._resale && _parent._item._count > 0 ? true : false;
					}
				}

				// When equip hides, the unequip buttons of the same slot are recomputed here as
				// well, so both reflect the new equipped state in the same pass.
				if( _type == gameInvenSlotBtnType.equip && !_Show )
				{
					foreach( gameInven_slot_btn child in _parent._btns )
					{
						if( child._type == gameInvenSlotBtnType.unequip && child._parent != null && child._parent._item != null && child._parent._item._proto != null )
						{
							child._Show		= !child._parent._item._proto._ignEquip && child._parent._item._count > 0 && child._parent._item.IsEquip() ? true : false;
						}
					}
				}
			}

			_parent.AlignBtn();
		}
		else if( _parent._parent._type == gameInvenType.shop )
		{
			if( _type == gameInvenSlotBtnType.equip )
			{
				_Show		= false;
			}
			else if( _type == gameInvenSlotBtnType.unequip )
			{
				_Show		= false;
			}
			else if( _type == gameInvenSlotBtnType.use )
			{
				_Show		= false;
			}
			else if( _type == gameInvenSlotBtnType.sell )
			{
				_Show		= false;
			}
			else if( _type == gameInvenSlotBtnType.upgrade )
			{
				_Show		= false;
			}

			if( change && _type == gameInvenSlotBtnType.buy )
			{
				// Hidden when a skill item belongs to another class or the item is bound to
				// another character (a non-zero _charID that differs from the current id).
				if( ( ( _parent._item._proto._itemType & itemType.skill ) != 0 && _parent._item._proto._class != itemClass.all && _parent._item._proto._class != netPeer._this.GetCurCharData()._class ) ||
					( _parent._item._charID != 0 && _parent._item._charID != netPeer._this.GetCurCharData()._id ) )
				{
					_Show		= false;
				}
				else
				{
					_Show		= true;

                    // Reset on every full refresh so a stale learned flag from an earlier item
                    // cannot survive.
                    _alreadyLearned = false;
					if( ( _parent._item._proto._itemType & itemType.equip ) != 0 )
					{
						// An equip item already present in gProto._avatarItem (matched by proto
						// id) gets the Buy2 image.
						if( gProto._this._avatarItem != null && gProto._this._avatarItem.Count > 0 )
						{
							foreach( itemData itemData in gProto._this._avatarItem )
							{
								if( itemData._protoID == _parent._item._protoID )
								{
									_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Buy2._rt;
									break;
								}
							}
						}
					}
					else if( (_parent._item._proto._itemType & itemType.skill) != 0 && gProto._this._invenSkillItem != null && gProto._this._invenSkillItem.Count > 0 )
					{
						// A skill counts as learned only when the current character's id and the
						// proto id both match an entry.
						foreach( itemData itemData in gProto._this._invenSkillItem )
						{
							if( netPeer._this.GetCurCharData()._id == itemData._charID && itemData._protoID == _parent._item._protoID )
							{
								_alreadyLearned	= true;
								_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Go._rt;
                                break;
							}
						}
					}
				}
			}
		}

		if( _Show )
		{
			if( _type == gameInvenSlotBtnType.upgrade )
			{
				_elevate			= false;

				// For example an _upgrade array of length 4 and _strengthen 3 select step 3, the
				// last one; its _elevate flag decides the mode, while _strengthen 0 never
				// elevates.
				if( _parent._item._strengthen > 0 && _parent._item._strengthen == _parent._item._proto._upgrade.Length - 1 && _parent._item._proto._upgrade[_parent._item._strengthen]._elevate )
				{
					_elevate		= true;
				}

				// An upgrade with _uprgadeRate exactly 1.0 is finished, so a completion image is
				// chosen by material, item flag or elevate.
				if( _parent._item._upgrading != 0 && _parent._item._uprgadeRate == 1.0f )
				{
					if( _parent._item._proto._itemType == itemType.material )
					{
						_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_MakeComp._rt;
					}
					else if( ( _parent._item._proto._itemType & itemType.item ) != 0 )
					{
						_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Make2Comp._rt;
					}
					else
					{
						_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _elevate ? _parent._root._msgBtn_EleComp._rt : _parent._root._msgBtn_UpgComp._rt;
					}
				}
				else if( _parent._item._upgrading != 0 )
				{
					_Texture1		= _texR1._texture;
					_Texture2		= _texR2._texture;
					_Texture3		= _texR3._texture;
					_Texture4		= _texR4._texture;
				}
				else if( _parent._item._proto._itemType == itemType.material )
				{
					_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Make._rt;
				}
				else if( ( _parent._item._proto._itemType & itemType.item ) != 0 )
				{
					_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _parent._root._msgBtn_Make2._rt;
				}
				else
				{
					_Texture1		= _Texture2 = _Texture3 = _Texture4 = rt = _elevate ? _parent._root._msgBtn_Elevate._rt : _parent._root._msgBtn_Upgrade._rt;
				}
			}

			if( change )
			{
				ButtonUpdate_PosColor();
			}

			// The current rectangle follows the slot's _px/_py offset, which PressReleaseAll
			// resets to zero, and its off-screen state.
			SetCurPS( ref _CurPS, _PosSize );

			_CurPS.x			+= _parent._px;
			_CurPS.y			+= _parent._py;

			_isOutScreen		= _parent._isOutScreen;
		}

	}

	/// <summary>
	/// Resets every slot button among the owning list's children to BtnStat_O and rebuilds its
	/// textures; the same pass runs twice over the same children.
	/// </summary>
	public void AllSetShowPosSize()
	{
		foreach( BtnBase child in _parent._parent._child )
		{
			if( child._btnType	== btnType.gameInven_slot_btn )
			{
				child._BtnStat	= BtnStat.BtnStat_O;
				((gameInven_slot_btn)child).SetShowPosSize( true );
			}
		}

		foreach( BtnBase child in _parent._parent._child )
		{
			if( child._btnType	== btnType.gameInven_slot_btn )
			{
				child._BtnStat	= BtnStat.BtnStat_O;
				((gameInven_slot_btn)child).SetShowPosSize( true );
			}
		}
	}

	/// <summary>
	/// Clears press state on both the button and the slot, zeroes the slot offset and runs the
	/// slot's LateUpdate so the change shows in the same frame.
	/// </summary>
	private void PressReleaseAll()
	{
		_pressed			= false;
		_press				= 0.0f;
		_parent._isPressed	= false;
		_parent.SetCoStat( BtnStat.BtnStat_N );
		_parent._px			= 0.0f;
		_parent._py			= 0.0f;
		_parent.LateUpdate();
	}

	/// <summary>
	/// Passed as the close callback of the error popups, so the button and slot return to normal
	/// once the message is dismissed.
	/// </summary>
	public void ParentPressRelease()
	{
		_error				= false;
		_pressed			= false;
		_parent._isPressed	= false;
		_parent.SetCoStat( BtnStat.BtnStat_N );
	}

	/// <summary>
	/// Fade-out callback for the upgrade button; it hides the inventory and starts the countdown
	/// that opens the upgrade window.
	/// </summary>
	void ExecuteItemUpgrade()
	{
		PressReleaseAll();

		if( UIManagerGame._this._winGameInven != null )
		{
			UIManagerGame._this._winGameInven._sceneInven.Hide( true );
			UIManagerGame._this._winGameInven._Show = false;
		}

		_waitInc				= 1;
		_runType				= 1;

		// Null-checked because Update may already have dropped the reference.
		if( _fadeOutWin != null )
		{
			_fadeOutWin._setClose	= 0;
		}
	}

	/// <summary>
	/// Fade-out callback set by ExecuteGachaWin, which already cleared the press state, so only the
	/// inventory hiding and countdown remain.
	/// </summary>
	void ExecuteItemGacha()
	{
		if( UIManagerGame._this._winGameInven != null )
		{
			UIManagerGame._this._winGameInven._sceneInven.Hide( true );
			UIManagerGame._this._winGameInven._Show = false;
		}

		_waitInc				= 1;
		_runType				= 2;
		
		_fadeOutWin._setClose	= 0;
	}

	void Update()
	{
		// Nothing runs while the root is closing, so a pending countdown waits.
		if( _parent._root._setClose )
		{
			return;
		}

		// Starting from 1, the counter reaches 10 after nine Update calls; until then the fade
		// window's _setClose is held at 0.
		if( _waitInc > 0 )
		{
			_waitInc++;
			_fadeOutWin._setClose	= 0;

			if( _waitInc == 10 )
			{
				_fadeOutWin._setClose	= 1;
				_fadeOutWin				= null;

				if( _runType == 1 )
				{
					UIManagerGame._this.CreateWin_InvenUpgrade( _parent._item, this );
				}
				else if( _runType == 2 )
				{
					// The gacha path calls DecItem on the item before the gacha window opens.
					netPeer._this.DecItem( _parent._item );
					UIManagerGame._this.CreateWin_InvenGacha( _parent._item, this );
				}

				_waitInc	= 0;
				_runType	= 0;
			}
		}

		// Tells the slot that one of its buttons is being pressed or was just released.
		if( _BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3 || _BtnStat == BtnStat.BtnStat_R1 )
		{
			_parent._cBtnPressed = true;
		}
	}

	private void LateUpdate()
	{
		// Runs before the visibility test because SetShowPosSize itself decides _Show.
		SetShowPosSize( false );

		if( !IsShow() )
		{
			return;
		}

		// While another button holds the global lock this one is forced to BtnStat_E, unless it is
		// disabled (BtnStat_D).
		if( BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D )
		{
			_BtnStat			= BtnStat.BtnStat_E;
		}

		// The start of a press closes any open item detail windows.
		if( _BtnStat == BtnStat.BtnStat_P1 )
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}

		// Selling is disabled while the item is listed in the disassembly window.
		if( _type == gameInvenSlotBtnType.sell && UIManagerGame._this._winInvenDisasm != null && UIManagerGame._this._winInvenDisasm.GetItem( _parent._item._itemID ) )
		{
			_BtnStat			= BtnStat.BtnStat_D;
		}

		// A buy request left at -1 starts billing only once googleBilling is initialised, and
		// moves to 1 so it starts only once.
		if( _inAppPayments == -1 && googleBilling._init )
		{
			_inAppPayments		= 1;
			netPeer._this.SendItemStep(1, _parent._item._proto._paymentID, null);
			googleBilling.InAppPayBtnStartRelease( 1, this );
		}

		// Release actions are skipped while the slot itself holds the global lock, which the use
		// action sets.
		if( BtnBase._lockButton != _parent && _BtnStat == BtnStat.BtnStat_R1 )
		{
			if( ( _type == gameInvenSlotBtnType.equip || _type == gameInvenSlotBtnType.use ) && netPeer._this.GetCurCharData()._level < _parent._item._proto._limitLV )
			{
				_error				= true;

				_pressed			= true;
				_parent.SetCoStat( BtnStat.BtnStat_P2 );
				_parent.LateUpdate();
				AllSetShowPosSize();

				UIManagerGame._this.CreateWin_MessagePopup( false, string.Format(LanguageManager.getText("inven_notEnoughLevel", true), _parent._item._proto._limitLV), true, false, ParentPressRelease, null, true, false, true, false );
			}
			else if( _type == gameInvenSlotBtnType.equip )
			{
				// Three passes pick the slot to fill. Pass 0 takes an empty matching slot or, for
				// item-flagged items, one holding an item of exactly the same type. Pass 1 also
				// accepts any occupied slot for item-flagged items, and pass 2 accepts any
				// matching slot. Setting phaze to 2 and breaking ends both loops after one equip.
				for( int phaze = 0; phaze <= 2; phaze++ )
				{
					foreach( gameInven_btn_equip child in _parent._root._equips )
					{
						if( child._Show && ( child._type & _parent._item._proto._itemType ) != 0 )
						{
							if( ( phaze == 2 || child._equipItem == null || ( ( ( _parent._item._proto._itemType & itemType.item ) != 0 ) && ( phaze == 1 || _parent._item._proto._itemType == child._equipItem._proto._itemType ) ) ) )
							{
								phaze 				= 2;

								// The displaced item's equipped flag is cleared on its _parent
								// when it has one, otherwise on the item itself.
								if( child._equipItem != null )
								{
									if( child._equipItem._parent == null )
									{
										child._equipItem._isEquip = false;
									}
									else
									{
										child._equipItem._parent._isEquip = false;
									}
								}

								child.Equip( _parent._item );

								if( UIManagerGame._this._winInvenDisasm != null )
								{
									UIManagerGame._this._winInvenDisasm.RemoveItem( _parent._item._itemID );
								}

								break;
							}
						}
					}
				}

				AllSetShowPosSize();
			}
			else if( _type == gameInvenSlotBtnType.unequip )
			{
				// Only the first slot whose equipped item is this item, or whose equipped item's
				// _parent is this item, is emptied.
				foreach( gameInven_btn_equip child in _parent._root._equips )
				{
					if( child._equipItem != null && ( child._equipItem == _parent._item || ( child._equipItem._parent != null && child._equipItem._parent == _parent._item ) ) )
					{
						child.UnEquip();
						child._dragInItem	= null;
						break;
					}
				}

				AllSetShowPosSize();
			}
			else if( _type == gameInvenSlotBtnType.use )
			{
				// Locks input on the slot and window while the use request is pending; this method
				// never releases that lock.
				BtnBase._lockButton	= _parent;
				BtnBase.LockWin();
				_parent._root._lockBtn	= this;

				_pressed			= true;
				_parent.SetCoStat( BtnStat.BtnStat_P2 );
				_parent.LateUpdate();
				AllSetShowPosSize();

				netPeer._this.SendUseItem( _parent._item._itemID );

				UIManagerGame._this.DestroyWin_InvenDisasm();
			}
			else if( _type == gameInvenSlotBtnType.buy )
			{
				if( !_alreadyLearned )
				{
					_pressed			= true;
					_parent.SetCoStat( BtnStat.BtnStat_P2 );
					_parent.LateUpdate();
					AllSetShowPosSize();

					// A payment of 0 or less means an in-game purchase through the store window; a
					// positive payment starts the in-app flow only from the idle state and locks
					// input to this button.
					if( _parent._item._proto._payment <= 0.0f )
					{
						UIManagerGame._this.CreateWin_GameStoreBuy( _parent._item );
					}
					else if( _inAppPayments == 0 )
					{
						_inAppPayments	= -1;
						BtnBase._lockButton	= this;
					}
					
					if( _parent._item._proto._immUse )
					{
						_parent._root._lockBtn	= this;
						_parent._isPressed		= true;
					}
				}
				else
				{
					// An already learned skill jumps to item list 2 at this proto id instead of
					// buying.
					_pressed			= true;
					if( UIManagerGame._this._winGameInven != null )
					{
						UIManagerGame._this._winGameInven.GotoItemList( 2, _parent._item._protoID, false, this );
						_parent._cBtnPressed = true;
					}
				}

				UIManagerGame._this.DestroyWin_InvenDisasm();
			}
			else if( _type == gameInvenSlotBtnType.sell && ( _parent._item._proto._itemType & itemType.skill ) != 0 )
			{
				_pressed			= true;
				_parent.SetCoStat( BtnStat.BtnStat_P2 );
				_parent.LateUpdate();
				AllSetShowPosSize();

                _parent._root._lockBtn = this;
				_parent._root._skillBtn.CreateSkillWin( _parent._item, this );
			}
			else if( _type == gameInvenSlotBtnType.sell && _parent._item._isEquip )
			{
				_error				= true;

				_pressed			= true;
				_parent.SetCoStat( BtnStat.BtnStat_P2 );
				_parent.LateUpdate();
				AllSetShowPosSize();

				UIManagerGame._this.CreateWin_MessagePopup( false, "@inven_sell_msg3", true, false, ParentPressRelease, null, true, false, true, false );
			}
			else if( _type == gameInvenSlotBtnType.sell && _parent._item._upgrading != 0 )
			{
				_error				= true;

				_pressed			= true;
				_parent.SetCoStat( BtnStat.BtnStat_P2 );
				_parent.LateUpdate();
				AllSetShowPosSize();

				UIManagerGame._this.CreateWin_MessagePopup( false, "@inven_sell_msg1", true, false, ParentPressRelease, null, true, false, true, false );
			}
			else if( _type == gameInvenSlotBtnType.sell )
			{
				_pressed			= true;
				_parent.SetCoStat( BtnStat.BtnStat_P2 );
				_parent.LateUpdate();
				AllSetShowPosSize();

				UIManagerGame._this.CreateWin_GameInvenSell( _parent._item );
			}
			else if( _type == gameInvenSlotBtnType.upgrade )
			{
				int		count = 0;
				// Only pack items that are not upgrading are counted, so otherwise count stays 0
				// and the upgrade always proceeds.
				if( _parent._item._upgrading == 0 && _parent._item._proto._pack )
				{
					foreach( itemData data in netPeer._this._listItemData )
					{
						if( _parent._item._protoID == data._protoID )
						{
							count++;
						}
					}
				}
				
				if( count > _upgrade_limit )
				{
					_error				= true;

					_pressed			= true;
					_parent.SetCoStat( BtnStat.BtnStat_P2 );
					_parent.LateUpdate();
					AllSetShowPosSize();

					UIManagerGame._this.CreateWin_MessagePopup( false, string.Format(LanguageManager.getText("inven_upgrade_limit", true), _upgrade_limit), true, false, ParentPressRelease, null, true, false, true, false );
				}
				else
				{
					_pressed				= true;
					_parent.SetCoStat( BtnStat.BtnStat_P2 );
					_parent.LateUpdate();
					AllSetShowPosSize();
					
					// The upgrade window opens through the fade-out callback ExecuteItemUpgrade
					// and the countdown in Update, not directly.
					_fadeOutWin				= UIManagerGame._this.CreateWin_FadeOut( gu._colorBlack, UILayer.keepLayer, ExecuteItemUpgrade, 6.0f );

					UIManagerGame._this.DestroyWin_InvenDisasm();
				}
			}
		}

		// Buy and non-skill sell buttons release themselves once their window is gone or closing;
		// other actions are not released here.
		if( !_error && _pressed && _inAppPayments == 0 )
		{
			if( ( _type == gameInvenSlotBtnType.buy && ( UIManagerGame._this._winGameStoreBuy == null || UIManagerGame._this._winGameStoreBuy._IsStClose ) ) ||
				( ( _type == gameInvenSlotBtnType.sell && ( UIManagerGame._this._winGameInvenSell == null || UIManagerGame._this._winGameInvenSell._IsStClose ) ) && ( _parent._item._proto._itemType & itemType.skill ) == 0 ) )
			{
				_pressed		= false;
				ParentPressRelease();
				_parent.SetCoStat( BtnStat.BtnStat_N );
				_parent.LateUpdate();
				SetDrawBtnStat( BtnStat.BtnStat_N );
				SetShowPosSize( false );
			}
		}
	
		_chkParentOutScreen		= true;

		// Draws pressed while the slot holds the global lock or the button is pressed, otherwise
		// normal.
		SetDrawBtnStat( ( BtnBase._lockButton == _parent || _pressed ) ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_N );

		AnimButton();

		if( _type == gameInvenSlotBtnType.upgrade )
		{
			if( _parent._item._upgrading != 0 )
			{
				_btnUpgrading		= true;
			}

			if( _btnUpgrading )
			{
				_curColor		= _parent._root._upgradeBtnColor;

				// The latch ends when the root hides, or after the upgrade is done and the root's
				// _upgradeBtnRatio passes 0.85.
				if( !_parent._root._Show || ( _parent._item._upgrading == 0 && _parent._root._upgradeBtnRatio > 0.85f ) )
				{
					_btnUpgrading	= false;
				}
			}
		}

		if( _BtnStat == BtnStat.BtnStat_D )
		{
			_curColor				= _pressColor;
		}
	}

	/// <summary>
	/// Ends the in-app state and releases the global lock only if this button still holds it, so
	/// another button's lock stays.
	/// </summary>
	public void InAppPayRelease()
	{
		if( _inAppPayments != 0 )
		{
			_inAppPayments = 0;
			if( BtnBase._lockButton == this )
			{
				BtnBase._lockButton = null;
			}
		}
	}

	/// <summary>
	/// Draw callback for the upgrade button; it draws only while an upgrade is in progress
	/// (_upgrading non-zero, rate below 1.0).
	/// </summary>
	public void DrawItem( bool Draw )
	{
		if( !Draw )
		{
			return;
		}

		if( _parent._item._upgrading != 0 && _parent._item._uprgadeRate < 1.0f )
		{
			// The rate is truncated to a whole percent, so 0.427 prints 42; the font shrinks by
			// twice _pressRatio, so a ratio of 1.0 draws it 2 points smaller.
			DrawTextShadow( string.Format( _parent._item._proto._itemType == itemType.material ? UIManagerGame._this._s_item_05_3 : ( _parent._item._proto._itemType & itemType.item ) != 0 ? UIManagerGame._this._s_item_05_4 : _elevate ? UIManagerGame._this._s_item_05_2 : UIManagerGame._this._s_item_05, (int)( _parent._item._uprgadeRate * 100.0f ) ), 0.0f, 0.0f, (int)( _parent._root._fontSize3 - _pressRatio * 2.0f ), TextAnchor.MiddleCenter, gu._colorAzure );
		}
	}
}
