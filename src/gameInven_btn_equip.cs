/*
 * An equipment slot button that mirrors one saved slot id in SaveData, chosen by _type. It draws
 * the equipped item, starts drag-outs and opens the item detail window. Update polls that id every
 * frame and reloads _equipItem when it differs from _oldID. Avatar slots also flag the parent for
 * an avatar rebuild, and satellite slots refresh the inventory scene's satellites. Equip and
 * UnEquip write the id back, rebuild the avatar and save. Drag state is shared through the parent
 * gameInven_win (_dragItem, _dragBtn, _dragDir, _dragPos, _curEquip), which DrawItem also reads.
 */
using UnityEngine;

public class gameInven_btn_equip : BtnBase
{
	public itemType _type;
	public bool _rightAlign;

	/// <summary>
	/// Item being dragged over this slot. It is drawn only while this slot is the parent's
	/// _curEquip and _dragDir is neither 0 nor 3.
	/// </summary>
	[System.NonSerialized] public itemData _dragInItem;
	[System.NonSerialized] public itemData _equipItem;
	/// <summary>
	/// Set when a release opens the detail window, and keeps the icon drawn pressed until
	/// PressRelease.
	/// </summary>
	[System.NonSerialized] public bool _isPressed;

	Vector2 _stDragPos;
	gameInven_win _parent;
	bool _firstUpdate;
	
	/// <summary>
	/// Saved id last loaded into _equipItem, used to detect changes to SaveData.
	/// </summary>
	long _oldID;

	/// <summary>
	/// Looks the id up and optionally marks the item equipped. If no item is found, the caller's id
	/// is zeroed through ref, so passing a SaveData field clears that saved slot.
	/// </summary>
	itemData GetItemData(ref long itemId, bool setEquip)
	{
		itemData item = netPeer._this.GetItem(itemId, true);
		if (item != null)
		{
			if (setEquip)
				item._isEquip = true;
			return item;
		}
		itemId = 0;
		return null;
	}

	public void PressRelease()
	{
		_isPressed = false;
	}

	// Use this for initialization
	void Start()
	{
		if(SetCurUIScale())
		{
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
		}

		// Right-aligned slots skip the standard rect update, because Update computes _CurPS
		// itself.
		_ignUpdateCurPS = _rightAlign;
		Init_BtnBase();
		SetDrawFunc(DrawItem);
	}
	
						// Update is called once per frame
	void Update()
	{
		// _parent is resolved on the first Update. If _Parent gives null, it falls back to the
		// gameInven_win on the transform parent.
		if (!_firstUpdate)
		{
			_firstUpdate = true;
			_parent = (gameInven_win)_Parent;
			if (_parent == null)
			{
				_parent = transform.parent.GetComponent<gameInven_win>();
			}
		}
		// When the equipped item is used up, _oldID is reset to 0. The matching block below then
		// reloads the slot if its saved id is non-zero.
		if (_equipItem != null && _equipItem._count <= 0)
		{
			_oldID = 0;
		}

		// Each block fires only for its own _type, and only when the saved id differs. Because
		// _oldID is set before the lookup, a missing id 57 zeroes _HED_id while _oldID stays 57.
		// The next frame then sees 0 != 57 and settles on _oldID 0.
		if(_type == itemType.avatarHed && _oldID != SaveData._HED_id)// 장비에 변화가 발생하면
		{
			_parent._setAvatar=true;
			_oldID = SaveData._HED_id;
			_equipItem = GetItemData(ref SaveData._HED_id, true);
		}
		if(_type == itemType.avatarHar && _oldID != SaveData._HAR_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._HAR_id;
			_equipItem = GetItemData(ref SaveData._HAR_id, true);
		}
		if(_type == itemType.avatarCot && _oldID != SaveData._COT_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._COT_id;
			_equipItem = GetItemData(ref SaveData._COT_id, true);
		}
		if(_type == itemType.avatarPan && _oldID != SaveData._PAN_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._PAN_id;
			_equipItem = GetItemData(ref SaveData._PAN_id, true);
		}
		if(_type == itemType.avatarFot && _oldID != SaveData._FOT_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._FOT_id;
			_equipItem = GetItemData(ref SaveData._FOT_id, true);
		}
		if(_type == itemType.avatarGlv && _oldID != SaveData._GLV_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._GLV_id;
			_equipItem = GetItemData(ref SaveData._GLV_id, true);
		}
		if(_type == itemType.avatarRing && _oldID != SaveData._RIN_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._RIN_id;
			_equipItem = GetItemData(ref SaveData._RIN_id, true);
		}
		if(_type == itemType.avatarWep && _oldID != SaveData._WEP_id)
		{
			_parent._setAvatar=true;
			_oldID = SaveData._WEP_id;
			_equipItem = GetItemData(ref SaveData._WEP_id, true);
		}

		// Consumable and skill slots reload the item but do not flag an avatar rebuild.
		if(_type == itemType.item && _oldID != SaveData._ITEM01_id)
		{
			_oldID = SaveData._ITEM01_id;
			_equipItem = GetItemData(ref SaveData._ITEM01_id, true);
		}
		if(_type == itemType.itemHP && _oldID != SaveData._ITEM02_id)
		{
			_oldID = SaveData._ITEM02_id;
			_equipItem = GetItemData(ref SaveData._ITEM02_id, true);
		}
		if(_type == itemType.itemMP && _oldID != SaveData._ITEM03_id)
		{
			_oldID = SaveData._ITEM03_id;
			_equipItem = GetItemData(ref SaveData._ITEM03_id, true);
		}
		if(_type == itemType.skill && _oldID != SaveData._SKILL01_id)
		{
			_oldID = SaveData._SKILL01_id;
			_equipItem = GetItemData(ref SaveData._SKILL01_id, true);
		}
		if(_type == itemType.passive1 && _oldID != SaveData._SKILL02_id)
		{
			_oldID = SaveData._SKILL02_id;
			_equipItem = GetItemData(ref SaveData._SKILL02_id, true);
		}
		if(_type == itemType.passive2 && _oldID != SaveData._SKILL03_id)
		{
			_oldID = SaveData._SKILL03_id;
			_equipItem = GetItemData(ref SaveData._SKILL03_id, true);
		}
		if(_type == itemType.satellite && _oldID != SaveData._SAT01_id)
		{
			_oldID = SaveData._SAT01_id;
			_equipItem = GetItemData(ref SaveData._SAT01_id, true);
			
			if (_parent != null && (_parent._sceneInven != null))
			{
				// The class is 1-based, so class 1 gives index 0. The debug index is used when
				// there is no current character data.
				int charIdx = netPeer._this.GetCurCharData() != null ? netPeer._this.GetCurCharData()._class-1 : netPeer._this._debugChooseCharIdx;
				// Both satellites are passed every time, so changing either slot refreshes the
				// pair.
				_parent._sceneInven._charBase.SetSatelliteInven(_parent._sceneInven, true, charIdx, 0, 0, 0, 0, netPeer._this.GetItem(SaveData._SAT01_id, true), netPeer._this.GetItem(SaveData._SAT02_id, true));
			}
		}
		if(_type == itemType.satellite2 && _oldID != SaveData._SAT02_id)
		{
			_oldID = SaveData._SAT02_id;
			_equipItem = GetItemData(ref SaveData._SAT02_id, true);
			
			if (_parent != null && (_parent._sceneInven != null))
			{
				int charIdx = netPeer._this.GetCurCharData() != null ? netPeer._this.GetCurCharData()._class - 1 : netPeer._this._debugChooseCharIdx;
				_parent._sceneInven._charBase.SetSatelliteInven(_parent._sceneInven, true, charIdx, 0, 0, 0, 0, netPeer._this.GetItem(SaveData._SAT01_id, true), netPeer._this.GetItem(SaveData._SAT02_id, true));
			}
		}
		if (_rightAlign)
		{
			SetCurPS(ref _CurPS, _PosSize);
			// Example: screen 1280, _CurPS.width 80, x 10, scale 1, split 400, width 80 gives
			// 1280-80-10-400+40 = 830.
			_CurPS.x = UIElement._screenW - _CurPS.width - _PosSize.x * UIElement._UIscale - _parent._splitW + _PosSize.width * 0.5f;
		}
	}
	
	public void DrawItem(bool Draw)
	{
		if(!Draw)
			return;

		// && binds tighter than ||, so the first test is "this slot is being dragged out (_dragDir
		// 2)". The rest means the slot holds an item and is pressed or marked pressed.
		if(_parent._dragBtn == this && _parent._dragDir == 2 ||
			(_equipItem != null &&
			(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _isPressed)))
		{
			ShowBtnTexture(false);

			// While the parent has a _curEquip slot, its item is drawn here at full size, or this
			// slot's own item if it has none.
			if(_parent._curEquip)
			{
				if(_parent._curEquip._equipItem != null)
					gu.DrawGameItem(itemDrawType.Equip, statType.none, _parent._curEquip._equipItem, _CurPS.x, _CurPS.y, _CurPS.width, _CurPS.height, gu._colorWhiteAH, true, _UsingViewport);
				else
					gu.DrawGameItem(itemDrawType.Equip, statType.none, _equipItem, _CurPS.x, _CurPS.y, _CurPS.width, _CurPS.height, gu._colorWhiteAH, true, _UsingViewport);
			}
			else
			{
				// Pressed look: with depth 4 on an 80x80 slot, the icon is drawn at x+4, y+4 and
				// is 72x72.
				gu.DrawGameItem(itemDrawType.Equip, statType.none, _equipItem,
					_CurPS.x + _parent._iconPressDepth, _CurPS.y + _parent._iconPressDepth, _CurPS.width - _parent._iconPressDepth * 2, _CurPS.height - _parent._iconPressDepth * 2,
					_parent._equipPressColor, true, _UsingViewport);
			}
		}
		else if(_dragInItem != null && _parent._curEquip == this && _parent._dragDir != 0 && _parent._dragDir != 3)
		{
			ShowBtnTexture(false);
			gu.DrawGameItem(itemDrawType.Equip, statType.none, _dragInItem,
				_CurPS.x + _parent._iconPressDepth, _CurPS.y + _parent._iconPressDepth, _CurPS.width - _parent._iconPressDepth * 2, _CurPS.height - _parent._iconPressDepth * 2,
				_parent._equipPressColor, true, _UsingViewport);
		}
		else if(_equipItem != null)
		{
			ShowBtnTexture(false);
			gu.DrawGameItem(itemDrawType.Equip, statType.none, _equipItem,
				_CurPS.x, _CurPS.y, _CurPS.width, _CurPS.height,
				gu._colorWhite, true, _UsingViewport);
		}
		else//정말 아무것도 없을때만 기본 아이콘 그림
			ShowBtnTexture(true);
	}
	
	void LateUpdate()
	{
		// Input is skipped while drawing is deferred.
		if (_deferredDrawCount > 0)
			return;

		// Another button holding the lock puts this one into the E state unless it is disabled.
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;
		
		if(_BtnStat == BtnStat.BtnStat_P1)
		{
			//누르는 순간
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
		if (_equipItem != null)
		{
			gameInven_win parent = (gameInven_win)_Parent;

			if (_BtnStat == BtnStat.BtnStat_P2)
			{
				float sx = _TouchStPos.x;
				// The touch start is converted with YInv so it can be compared against the slot's
				// absolute rect (root + viewport + own rect).
				float sy = UIElement.YInv(_TouchStPos.y);
				float ux = GetRoot()._CurPS.x + _Viewport.x + _CurPS.x;
				float uy = GetRoot()._CurPS.y + _Viewport.y + _CurPS.y;
				float uwidth = _CurPS.width;
				float uheight = _CurPS.height;
				if (sx > ux && sx < ux + uwidth && sy > uy && sy < uy + uheight)
				{
					Vector2 drag = _TouchPos - _TouchStPos;
					// A drag starts only when the touch starts inside the slot and moves more than
					// 20 px; the squared length is compared with 400. For example, (15,15) gives
					// 450 and starts a drag.
					if (drag.sqrMagnitude > 20 * 20)
					{
						parent._dragItem = _equipItem;
						parent._dragBtn = this;
						parent._dragDir = 2;

						// Grab offset of the touch start inside the icon, in touch coordinates.
						_stDragPos.x = _TouchPos.x - drag.x - ux;
						_stDragPos.y = _TouchPos.y - drag.y - UIElement.YInv(uy);

						// The offset is scaled to the drag icon's size. With offset 40 in an
						// 80-wide slot, scale 1 and a 128-wide image, it becomes 64.
						_stDragPos.x = _stDragPos.x * parent._iconDragScale * _equipItem._proto._img.width / _CurPS.width;
						_stDragPos.y = _stDragPos.y * parent._iconDragScale * _equipItem._proto._img.height / _CurPS.height;

						UIManagerGame._this.DestroyWin_ItemDetail1();
						UIManagerGame._this.DestroyWin_ItemDetail2();
						UIManagerGame._this.DestroyWin_ItemDetailIcon();
					}
				}
			}

			if (parent._dragBtn == this && parent._dragItem == _equipItem)
			{
				// While this slot owns the drag, the dragged icon follows the touch minus the grab
				// offset, so it keeps the same point under the finger.
				parent._dragPos = _TouchPos - _stDragPos;
				parent._dragPos.y = UIElement.YInv(parent._dragPos.y);
				parent._dragCursorPos = _TouchPos;
			}
			else if (_BtnStat == BtnStat.BtnStat_R1)
			{
				//누르고 있다가 놓을때
				if (UIManagerGame._this._winItemDetail1 == null || UIManagerGame._this._winItemDetail1._item != _equipItem)
				{
					_isPressed = true;
					UIManagerGame._this._winItemDetail1 = null;
					UIManagerGame._this.CreateWin_ItemDetail1(this, _equipItem, 1);
					if (UIManagerGame._this._winItemDetail2 != null)
					{
						UIManagerGame._this.CreateWin_ItemDetailIcon(this, 1);
					}
				}
				else if (UIManagerGame._this._winItemDetail1 != null)
				{
					UIManagerGame._this._winItemDetail1._refresh = true;
				}
			}
		}
	}
	
	public void Equip(itemData item)
	{
		// A null item routes to UnEquip, then returns once _equipItem is null.
		if (item == null)
		{
			UnEquip();
		}
		_equipItem = item;
		if (item == null)
			return;
		_equipItem._isEquip = true;

		// The item id is written to the single SaveData field that matches _type.
		if (_type == itemType.avatarHed)
			SaveData._HED_id = _equipItem._itemID;
		if (_type == itemType.avatarHar)
			SaveData._HAR_id = _equipItem._itemID;
		if (_type == itemType.avatarCot)
			SaveData._COT_id = _equipItem._itemID;
		if (_type == itemType.avatarPan)
			SaveData._PAN_id = _equipItem._itemID;
		if (_type == itemType.avatarFot)
			SaveData._FOT_id = _equipItem._itemID;
		if (_type == itemType.avatarGlv)
			SaveData._GLV_id = _equipItem._itemID;
		if (_type == itemType.avatarRing)
			SaveData._RIN_id = _equipItem._itemID;
		if (_type == itemType.avatarWep)
			SaveData._WEP_id = _equipItem._itemID;
		
		if (_type == itemType.item)
			SaveData._ITEM01_id = _equipItem._itemID;
		if (_type == itemType.itemHP)
			SaveData._ITEM02_id = _equipItem._itemID;
		if (_type == itemType.itemMP)
			SaveData._ITEM03_id = _equipItem._itemID;
		if (_type == itemType.skill)
			SaveData._SKILL01_id = _equipItem._itemID;
		if (_type == itemType.passive1)
			SaveData._SKILL02_id = _equipItem._itemID;
		if (_type == itemType.passive2)
			SaveData._SKILL03_id = _equipItem._itemID;
		if (_type == itemType.satellite)
			SaveData._SAT01_id = _equipItem._itemID;
		if (_type == itemType.satellite2)
			SaveData._SAT02_id = _equipItem._itemID;

		// This needs _parent, which is set on the first Update, and its _sceneInven. The game
		// player is passed only when a game scene and player exist.
		SceneControl._control.SetAvater(_parent._sceneInven._charBase, (SceneGame._game != null && SceneGame._game._appManager._myPlayer != null) ? SceneGame._game._appManager._myPlayer : null);
		// Saved data is written only when _soloGamePlayMode is -1.
		if (netPeer._soloGamePlayMode == -1)
			SaveData.Save();
	}
	
	public void UnEquip()
	{
		// Does nothing on an empty slot, so the SaveData field is not touched.
		if (_equipItem == null)
			return;
		
		if (_type == itemType.avatarHed)
			SaveData._HED_id = 0;
		if (_type == itemType.avatarHar)
			SaveData._HAR_id = 0;
		if (_type == itemType.avatarCot)
			SaveData._COT_id = 0;
		if (_type == itemType.avatarPan)
			SaveData._PAN_id = 0;
		if (_type == itemType.avatarFot)
			SaveData._FOT_id = 0;
		if (_type == itemType.avatarGlv)
			SaveData._GLV_id = 0;
		if (_type == itemType.avatarRing)
			SaveData._RIN_id = 0;
		if (_type == itemType.avatarWep)
			SaveData._WEP_id = 0;
		
		if (_type == itemType.item)
			SaveData._ITEM01_id = 0;
		if (_type == itemType.itemHP)
			SaveData._ITEM02_id = 0;
		if (_type == itemType.itemMP)
			SaveData._ITEM03_id = 0;
		if (_type == itemType.skill)
			SaveData._SKILL01_id = 0;
		if (_type == itemType.passive1)
			SaveData._SKILL02_id = 0;
		if (_type == itemType.passive2)
			SaveData._SKILL03_id = 0;
		if (_type == itemType.satellite)
			SaveData._SAT01_id = 0;
		if (_type == itemType.satellite2)
			SaveData._SAT02_id = 0;

		//나를 None 장비로 바꾸고 아바타 갱신
		_equipItem._isEquip = false;
		_equipItem = null;

		SceneControl._control.SetAvater(_parent._sceneInven._charBase, (SceneGame._game != null && SceneGame._game._appManager._myPlayer != null) ? SceneGame._game._appManager._myPlayer : null);
		if (netPeer._soloGamePlayMode == -1)
			SaveData.Save();
	}
}
