/*
 * Handles using up and equipping inventory items. DecItem lowers an item's counts and removes it
 * from the item list and proto data once its count reaches zero. EquipItem sends an item, by its
 * type flags, to one of four slot groups: avatar parts, usable-item quick slots, skill quick slots
 * or the satellite slot. ItemCompare decides whether the item beats what is already equipped. Only
 * then is the chosen ID written to the character's slot array and the matching SaveData field,
 * followed by any server message and chat line.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.GUI;

public partial class netPeer : MonoBehaviour , IPhotonPeerListener
{
	/// <summary>
	/// Uses up one item. The cooldown is reset on the parent entry when there is one, so items that
	/// share a parent share the reset. Removal depends only on _oCount, not _count.
	/// </summary>
	public void DecItem(itemData item)
	{
		if( item._parent != null )
		{
			item._parent._curCoolTime = 0.0f;
		}
		else
		{
			item._curCoolTime = 0.0f;
		}
		
		if (item._proto._itemType == itemType.supplyBox) {
			// Non-gacha supply boxes are used up whole, so a stack of 3 drops to 0 at once. Gacha
			// boxes lose one per call, like other items.
			if (item._proto._rewardType != itemRewardType.gacha) {
				item._count = 0;
				item._oCount = 0;
			} else {
				item._count -= 1;
				item._oCount -= 1;
			}
		} else {
			item._count -= 1;
			item._oCount -= 1;
		}
		
		// The provide counters stop at 0 and never go negative.
		if (item._provide > 0) {
			item._provide -= 1;
		}
		
		if (item._oProvide > 0) {
			item._oProvide -= 1;
		}
		
		if( item._oCount == 0 )
		{
			// The item is unpacked and deleted from proto data before it leaves _listItemData. The
			// button and window unlock below runs whether or not the item was removed.
			PackItemProcessing( item , true );
			gProto._this.DeleteItemList( item  );
			
			_listItemData.Remove( item );
		}
		
		BtnBase.UnlockButton();
		BtnBase.UnLockWin();
	}

	/// <summary>
	/// Returns true when item should replace item2. An empty slot (null item2) always qualifies,
	/// and the same instance or a different item type never does. With chkEquip, item2 must be
	/// equipped. When item.Compare returns 1 and unEquip is set, item2 is unequipped as a side
	/// effect.
	/// </summary>
	private bool ItemCompare(itemData item, itemData item2, bool chkEquip, bool unEquip = true)
	{
		if(item2==null) return true;
		if( item == item2 || item._proto._itemType != item2._proto._itemType ) return false;
		if(chkEquip==true)
		{
			if(item2._isEquip!=true) return false;
		}
		if(item.Compare(item2)==1)
		{
			if(unEquip==true)
			{
				item2._isEquip = false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Stops at the first list entry that the item beats, so at most one item is unequipped per
	/// call. An empty list returns false.
	/// </summary>
	private bool ItemListCompare(itemData item, bool chkEquip, bool unEquip = true)
	{
		foreach(itemData item2 in _listItemData)
		{
			if(ItemCompare(item, item2, chkEquip, unEquip)==true)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// createChar marks setup of a new character. It forces avatar equipping and suppresses server
	/// sends and chat lines, but the satellite branch still refreshes the in-game display.
	/// </summary>
	public void EquipItem( charData c , itemData item , bool createChar  )
	{
		if( c == null ) return;
		
		// Parent links for c are rebuilt first because IDs below are resolved through
		// item._parent.
		itemData.SetAllParent(c._id, _listItemData);
		
		if( item._proto._ignEquip ) return;
		if( c._level < item._proto._limitLV ) return;
		if(item._proto._class != 0 && c._class != item._proto._class) return;
		// Any type without the item, skill or satellite bits counts as an avatar part. target
		// indexes c._avatar_equip, for example avatarCot gives 2. An unlisted type leaves target
		// at -1 and nothing happens.
		if( (item._proto._itemType & (itemType.item | itemType.skill | itemType.satellite)) == 0 ) // 아바타 인경우.
		{
			int target = -1;
			if( item._proto._itemType == itemType.avatarHed ) target = 0; else 
			if( item._proto._itemType == itemType.avatarHar ) target = 1; else 
			if( item._proto._itemType == itemType.avatarCot ) target = 2; else 
			if( item._proto._itemType == itemType.avatarPan ) target = 3; else 
			if( item._proto._itemType == itemType.avatarFot ) target = 4; else 
			if( item._proto._itemType == itemType.avatarGlv ) target = 5; else 
			if( item._proto._itemType == itemType.avatarRing ) target = 6; else
			if( item._proto._itemType == itemType.avatarWep ) target = 7;
			
			if( target != -1 )
			{
				bool equip = false;
				// The item is equipped if it beats an equipped item of the same type, or else if
				// the saved ID for its part is 0.
				if (createChar == false) equip = ItemListCompare(item, true, true);
				if (equip == false)
				{
					if (target == 0 && SaveData._HED_id == 0) equip = true;
					else if (target == 1 && SaveData._HAR_id == 0) equip = true;
					else if (target == 2 && SaveData._COT_id == 0) equip = true;
					else if (target == 3 && SaveData._PAN_id == 0) equip = true;
					else if (target == 4 && SaveData._FOT_id == 0) equip = true;
					else if (target == 5 && SaveData._GLV_id == 0) equip = true;
					else if (target == 6 && SaveData._RIN_id == 0) equip = true;
					else if (target == 7 && SaveData._WEP_id == 0) equip = true;
				}
				if (equip || createChar)
				{
					c._avatar_equip[ target ] = item._parent != null ? item._parent._itemID : item._itemID;
					item._isEquip = true;
					// Saving, sending and chat happen only when the saved ID changes, so
					// re-equipping the same item does nothing visible.
					if ( createChar == false
						&& !( target == 0 && SaveData._HED_id == c._avatar_equip[ target ] )
						&& !( target == 1 && SaveData._HAR_id == c._avatar_equip[ target ] )
						&& !( target == 2 && SaveData._COT_id == c._avatar_equip[ target ] )
						&& !( target == 3 && SaveData._PAN_id == c._avatar_equip[ target ] )
						&& !( target == 4 && SaveData._FOT_id == c._avatar_equip[ target ] )
						&& !( target == 5 && SaveData._GLV_id == c._avatar_equip[ target ] )
						&& !( target == 6 && SaveData._RIN_id == c._avatar_equip[ target ] )
						&& !( target == 7 && SaveData._WEP_id == c._avatar_equip[ target ] ) )
					{
						if( target == 0 ) SaveData._HED_id = c._avatar_equip[ target ];
						if( target == 1 ) SaveData._HAR_id = c._avatar_equip[ target ];
						if( target == 2 ) SaveData._COT_id = c._avatar_equip[ target ];
						if( target == 3 ) SaveData._PAN_id = c._avatar_equip[ target ];
						if( target == 4 ) SaveData._FOT_id = c._avatar_equip[ target ];
						if( target == 5 ) SaveData._GLV_id = c._avatar_equip[ target ];
						if( target == 6 ) SaveData._RIN_id = c._avatar_equip[ target ];
						if( target == 7 ) SaveData._WEP_id = c._avatar_equip[ target ];
						
						// Outside the lobby the game avatar is rebuilt and the change goes out
						// through the local player. In the lobby a direct avatar-equip message is
						// sent instead.
						if (scene_lobby._this == null) {
							if (SceneGame._game != null && _localPlayer != null) {
								charBase p = SceneGame.GetChar(_localPlayer._id);
								SceneGame._game.SetAvater(p);
							}
							_localPlayer.SendAvaterEquipChangeInfo();
						} else {
							SendAvatarEquip(target, c._avatar_equip[ target ]);
						}
						AddChat(chatType.SystemEquip, string.Format(LanguageManager.getText("item_equip"), item._itemName), true);
					}
				}
			}
		}
		else if( (item._proto._itemType & itemType.item) != 0 ) // 사용 아이템.
		{
			// Returns if a usable item of the same type is already in either quick slot.
			if (SaveData._ITEM01_id != 0)
			{
				itemData eitem = GetItem(SaveData._ITEM01_id);
				if (eitem != null && item._proto._itemType == eitem._proto._itemType) return;
			}
			if (SaveData._ITEM02_id != 0)
			{
				itemData eitem = GetItem(SaveData._ITEM02_id);
				if (eitem != null && item._proto._itemType == eitem._proto._itemType) return;
			}
			// Same-type items have already returned, so ItemCompare can succeed here only when
			// GetItem returns null for the slot. Slot 0 is tried before slot 1, and if both hold
			// other items nothing is assigned.
			int target = -1;
			if (target == -1)
			{
				itemData compItem = GetItem(SaveData._ITEM01_id);
				if (ItemCompare(item, compItem, true, true) == true)
				{
					target = 0;
				}
				else
				{
					if (compItem != null && item._protoID == compItem._protoID) return;
				}
			}
			if (target == -1)
			{
				itemData compItem = GetItem(SaveData._ITEM02_id);
				if (ItemCompare(item, compItem, true, true) == true)
				{
					target = 1;
				}
				else
				{
					if (compItem != null && item._protoID == compItem._protoID) return;
				}			
			}
			if (target != -1)
			{
				// Quick slot indices are shared across groups: 0-1 for usable items, 3-5 for
				// skills and 6 for the satellite.
				c._quick_slot[ target ] = item._parent != null ? item._parent._itemID : item._itemID;
				bool changed = false;
				if (target == 0 && SaveData._ITEM01_id != c._quick_slot[ target ])
				{
					SaveData._ITEM01_id = c._quick_slot[ target ];
					changed = true;
				}
				if (target == 1 && SaveData._ITEM02_id != c._quick_slot[ target ])
				{
					SaveData._ITEM02_id = c._quick_slot[ target ];
					changed = true;
				}
				if (target == 2 && SaveData._ITEM03_id != c._quick_slot[ target ])
				{
					SaveData._ITEM03_id = c._quick_slot[ target ];
					changed = true;
				}
				if (changed && createChar == false)
				{
					SendQuickSlot( target , c._quick_slot[ target ] );
					AddChat(chatType.SystemEquip, string.Format(LanguageManager.getText("item_equip"), item._itemName), true);
				}
			}
		}
		else if( (item._proto._itemType & itemType.skill) != 0 
			&& item._proto._itemType != itemType.passive1 
			&& item._proto._itemType != itemType.passive2 
			&& item._proto._itemType != itemType.passive3
			&& item._proto._itemType != itemType.passive4
			&& item._proto._itemType != itemType.passive5
			)
		{
			// Passive skill types were excluded above. The item takes the first of SKILL01 to
			// SKILL03 that it beats or finds empty. If it first meets its own proto in a slot, it
			// stops there, so one proto does not fill two skill slots.
			int target = -1;
			if (target == -1)
			{
				itemData compItem = GetItem(SaveData._SKILL01_id);
				if (ItemCompare(item, compItem, true, true) == true)
				{
					target = 3;
				}
				else
				{
					if (compItem != null && item._protoID == compItem._protoID) return;
				}
			}
			if (target == -1)
			{
				itemData compItem = GetItem(SaveData._SKILL02_id);
				if (ItemCompare(item, compItem, true, true) == true)
				{
					target = 4;
				}
				else
				{
					if (compItem != null && item._protoID == compItem._protoID) return;
				}
			}
			if (target == -1)
			{
				itemData compItem = GetItem(SaveData._SKILL03_id);
				if (ItemCompare(item, compItem, true, true) == true)
				{
					target = 5;
				}
				else
				{
					if (compItem != null && item._protoID == compItem._protoID) return;
				}
			}
			if (target != -1)
			{
				c._quick_slot[ target ] = item._parent != null ? item._parent._itemID : item._itemID;
				bool changed = false;
				if (target == 3 && SaveData._SKILL01_id != c._quick_slot[ target ])
				{
					SaveData._SKILL01_id = c._quick_slot[ target ];
					changed = true;
				}
				if (target == 4 && SaveData._SKILL02_id != c._quick_slot[ target ])
				{
					SaveData._SKILL02_id = c._quick_slot[ target ];
					changed = true;
				}
				if (target == 5 && SaveData._SKILL03_id != c._quick_slot[ target ])
				{
					SaveData._SKILL03_id = c._quick_slot[ target ];
					changed = true;
				}
				// Skill changes are sent to the server without a chat message.
				if (changed && createChar == false)
				{
					SendQuickSlot( target , c._quick_slot[ target ] );
				}
			}
		}
		else if( (item._proto._itemType & itemType.satellite) != 0 )
		{
			// Only the first satellite slot is checked, so target ends as 6 or stays -1.
			int target = -1;
			if (target == -1)
			{
				itemData compItem = GetItem(SaveData._SAT01_id);
				if (ItemCompare(item, compItem, true, true) == true)
				{
					target = 6;
				}
				else
				{
					if (compItem != null && item._protoID == compItem._protoID) return;
				}
			}
			if (target != -1)
			{
				c._quick_slot[ target ] = item._parent != null ? item._parent._itemID : item._itemID;
				bool changed = false;
				if (target == 6 && SaveData._SAT01_id != c._quick_slot[ target ])
				{
					SaveData._SAT01_id = c._quick_slot[ target ];
					changed = true;
				}
				if (target == 7 && SaveData._SAT02_id != c._quick_slot[ target ])
				{
					SaveData._SAT02_id = c._quick_slot[ target ];
					changed = true;
				}
				if (changed)
				{
					if (createChar == false)
					{
						SendQuickSlot( target , c._quick_slot[ target ] );
						AddChat(chatType.SystemEquip, string.Format(LanguageManager.getText("item_equip"), item._itemName), true);
					}
					
					// The displayed satellites are refreshed from both saved slots, even during
					// character creation. A slot with no item gives proto ID 0 and level 0, and
					// _exValue1 supplies the level.
					if (SceneGame._game != null && _localPlayer != null) {
						charBase p = SceneGame.GetChar(_localPlayer._id);
						if (p != null) {
							if (target == 6 || target == 7) {
								
								itemData itemLv1 = GetItem (SaveData._SAT01_id);
								itemData itemLv2 = GetItem (SaveData._SAT02_id);
								
								p._playerInfo._equipSatellitePID1 = itemLv1 != null ? itemLv1._protoID : 0;
								p._playerInfo._equipSatelliteLv1 = itemLv1 != null ? itemLv1._exValue1 : 0;
								p._playerInfo._equipSatellitePID2 = itemLv2 != null ? itemLv2._protoID : 0;
								p._playerInfo._equipSatelliteLv2 = itemLv2 != null ? itemLv2._exValue1 : 0;
								
								p.SetSatellite (p._playerInfo._equipSatellitePID1, p._playerInfo._equipSatelliteLv1,
								                p._playerInfo._equipSatellitePID2, p._playerInfo._equipSatelliteLv2,
								                itemLv1, itemLv2);
								
							}
						}
					}
				}
			}
		}
	}
	
}
