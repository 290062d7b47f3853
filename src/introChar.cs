/*
 * Turns the scene into a scripted solo tutorial. On the first update after the peer is
 * initialized, it backs up the player's character list, item list and equipped and quick-slot ids.
 * It then replaces them with one character and a fresh item set built from the Inspector fields,
 * and binds the scene's player to that character. Each frame it completes dash, zoom, timed-wait
 * and counter guide steps before handing over to the base guide loop. On destroy it writes the
 * backed-up ids and lists back.
 */
using System.Collections.Generic;
using UnityEngine;

public class introChar : introGuide
{
	/// <summary>
	/// Holds the live instance from Awake until OnDestroy, then null.
	/// </summary>
	public static introChar _isRunning;

	/// <summary>
	/// Only 1 enables the proximity event and counter checks. These index _eventObj up to 5: 0
	/// gates the event, 1 is the trigger point, and 2 and 4 are the objects whose attacks
	/// SetCounter accepts, moved onto 3 and 5.
	/// </summary>
	public int _eventType;
	public eventFlag _setEventFlag;
	public GameObject[] _eventObj;
	/// <summary>
	/// Set when the proximity event fires, so it fires once per instance.
	/// </summary>
	private bool _setEvent;

	public int _classID;
	public int _level;

	/// <summary>
	/// Each pair gives the prototype id and count of an item FirstUpdate creates; a protoID of 0
	/// leaves that slot empty.
	/// </summary>
	public int _HAR_protoID; public int _HAR_count;
	public int _COT_protoID; public int _COT_count;
	public int _PAN_protoID; public int _PAN_count;
	public int _FOT_protoID; public int _FOT_count;
	public int _GLV_protoID; public int _GLV_count;
	public int _RIN_protoID; public int _RIN_count;
	public int _WEP_protoID; public int _WEP_count;

	public int _SKILL01_protoID; public int _SKILL01_count;
	public int _SKILL02_protoID; public int _SKILL02_count;
	public int _SKILL03_protoID; public int _SKILL03_count;

	public int _ITEM01_protoID; public int _ITEM01_count;
	public int _ITEM02_protoID; public int _ITEM02_count;
	public int _ITEM03_protoID; public int _ITEM03_count;

	public int _SAT01_protoID; public int _SAT01_count;
	public int _SAT02_protoID; public int _SAT02_count;

	/// <summary>
	/// Fraction of max HP the player starts with; below 1, FirstUpdate deals the rest as damage.
	/// </summary>
	public float _hpRatio = 1;

	List<charData> _saveListCharData = new List<charData>();
	List<itemData> _saveListItemData = new List<itemData>();

	/// <summary>
	/// SaveData ids as they were before FirstUpdate overwrote them; OnDestroy writes them back.
	/// </summary>
	long
	_save_HAR_id,
	_save_COT_id,
	_save_PAN_id,
	_save_FOT_id,
	_save_GLV_id,
	_save_RIN_id,
	_save_WEP_id,
	_save_ITEM01_id,
	_save_ITEM02_id,
	_save_ITEM03_id,
	_save_SKILL01_id,
	_save_SKILL02_id,
	_save_SKILL03_id,
	_save_SAT01_id,
	_save_SAT02_id;

	/// <summary>
	/// Accepts a counter only from _eventObj[2] or [4], while the current step still waits for one
	/// (_checkCounter -1, set by Start from the "counter" keyword). The first qualifying call sets
	/// it to 1, which lets the base Update open the step's window, and starts a 15 second wait;
	/// later calls return false.
	/// </summary>
	public bool SetCounter(coll c)
	{
		if (_eventType != 1) return false;
		if (c._att._obj.gameObject != _eventObj[2] &&
			c._att._obj.gameObject != _eventObj[4])
		{
			return false;
		}

		if (_guideCurIdx != -1 && c._att._isPlay && !c._att._obj.IsPlayer() && c._att._obj.IsManaged())
		{
			// The attack must be inside the window just before it lands: with _preStart 0.5 and
			// _start 0.8, times in (0.4, 0.8) count.
			if (c._curTime > c._preStart - 0.1f && c._curTime < c._start)
			{
				if (_guideMessage[_guideCurIdx]._checkCounter == -1)
				{
					_guideMessage[_guideCurIdx]._checkCounter = 1;
					_guideMessage[_guideCurIdx]._checkWaitTime = 15f;
					return true;
				}
			}
		}

		return false;
	}

	void Awake()
	{
		// Runs before any Update, so the id 1 is in place when FirstUpdate creates the character
		// with it.
		_isRunning = this;
		netPeer._gameMasterID = 1;
		netPeer._soloGamePlayMode = -1;
	}

	void Update()
	{
		if (scene_loading.GetProgress() > 0) return; // @SceneChange
		// FirstUpdate guards itself, so this does its work once.
		if (netPeer._this != null && netPeer._this._init)
		{
			FirstUpdate();
		}

		if ((_guideCurIdx != -1) &&
			(SceneGame._game != null) &&
			(SceneGame._game._selectChar != null) &&
			(SceneGame._game._selectChar._moveRigid != null)
		){
			// _time is float.MaxValue only after the base Update has opened this step's window; a
			// dash or back-step after that completes the step.
			if (_guideMessage[_guideCurIdx]._time == float.MaxValue && _guideMessage[_guideCurIdx]._checkDash && !_guideMessage[_guideCurIdx]._waitComplete &&
				(SceneGame._game._selectChar._moveRigid._curAtt != null))
			{
				if (SceneGame._game._selectChar._moveRigid._curAtt._gameBtn == AttackButton.Dash ||
					SceneGame._game._selectChar._moveRigid._curAtt._gameBtn == AttackButton.Back)
				{
					_guideMessage[_guideCurIdx]._waitComplete = true;
				}
			}
		}

		// Completes a zoom step once the current distance ratio is more than 0.045 below the
		// default (1.0 against 0.95 passes), closing the open guide window.
		if ((_guideCurIdx != -1) &&
			(SceneGame._game != null) &&
			(SceneGame._game._selectChar != null) &&
			(SceneGame._game._selectChar._moveRigid != null) &&
			(_guideMessage[_guideCurIdx]._checkZoom != 0) &&
			!_guideMessage[_guideCurIdx]._waitComplete &&
			(SceneGame._game._CamMoveZoom._zoomDefRatio - SceneGame._game._CamMoveZoom._CameraCurDistRatio) > 0.045f &&
			UIManagerGame._this._winGuide != null
		) {
			UIManagerGame._this._winGuide._complete = true;
			UIManagerGame._this._winGuide.CloseWin();
		}

		// When the player comes within 2.6 units of _eventObj[1], raises _setEventFlag and moves
		// objects 2 and 4 to the positions of 3 and 5.
		if (!_setEvent && _eventType == 1 && _eventObj[0].activeSelf)
		{
			gu._tmpV3 = SceneGame._game._selectChar.transform.position - _eventObj[1].transform.position;
			if (gu._tmpV3.sqrMagnitude < 2.6f*2.6f)
			{
				SceneControl._control.SetEventFlag(ref _setEventFlag, true);
				_setEvent = true;
				_eventObj[2].transform.position = _eventObj[3].transform.position;
				_eventObj[4].transform.position = _eventObj[5].transform.position;
			}
		}

		// Counts down the wait started by SetCounter. On expiry the time is pinned to
		// float.MinValue, which the base Update reads to show the timeout message instead of the
		// completion message.
		if (_guideCurIdx != -1 && _guideMessage[_guideCurIdx]._showFocus && _guideMessage[_guideCurIdx]._checkWaitTime > 0)
		{
			_guideMessage[_guideCurIdx]._checkWaitTime -= gu._uiDeltaTime;
			if (_guideMessage[_guideCurIdx]._checkWaitTime < 0)
			{
				_guideMessage[_guideCurIdx]._checkWaitTime = float.MinValue;
				_guideMessage[_guideCurIdx]._waitComplete = true;
				if (_guideMessage[_guideCurIdx]._checkZoom != 0 && UIManagerGame._this._winGuide != null) UIManagerGame._this._winGuide.CloseWin();
			}
		}

		// Runs last, so the base step logic sees completions set this frame.
		base.Update();
	}

	/// <summary>
	/// Depends on FirstUpdate having filled the backups.
	/// </summary>
	void OnDestroy()
	{
		if (netPeer._this != null)
		{
			// Chained assignment writes each saved id into both this character's slot and
			// SaveData, before the lists below are replaced.
			charData charData = netPeer._this.GetCurCharData();
			if (charData != null)
			{
				SaveData._HAR_id = charData._avatar_equip[(int)eAvatarEquip.HAR] = _save_HAR_id;
				SaveData._COT_id = charData._avatar_equip[(int)eAvatarEquip.COT] = _save_COT_id;
				SaveData._PAN_id = charData._avatar_equip[(int)eAvatarEquip.PAN] = _save_PAN_id;
				SaveData._FOT_id = charData._avatar_equip[(int)eAvatarEquip.FOT] = _save_FOT_id;
				SaveData._GLV_id = charData._avatar_equip[(int)eAvatarEquip.GLV] = _save_GLV_id;
				SaveData._RIN_id = charData._avatar_equip[(int)eAvatarEquip.RIN] = _save_RIN_id;
				SaveData._WEP_id = charData._avatar_equip[(int)eAvatarEquip.WEP] = _save_WEP_id;

				SaveData._ITEM01_id = charData._quick_slot[(int)eQuickSlot.ITEM_1] = _save_ITEM01_id;
				SaveData._ITEM02_id = charData._quick_slot[(int)eQuickSlot.ITEM_2] = _save_ITEM02_id;
				SaveData._ITEM03_id = charData._quick_slot[(int)eQuickSlot.ITEM_3] = _save_ITEM03_id;
				SaveData._SKILL01_id = charData._quick_slot[(int)eQuickSlot.SKILL_1] = _save_SKILL01_id;
				SaveData._SKILL02_id = charData._quick_slot[(int)eQuickSlot.SKILL_2] = _save_SKILL02_id;
				SaveData._SKILL03_id = charData._quick_slot[(int)eQuickSlot.SKILL_3] = _save_SKILL03_id;
				SaveData._SAT01_id = charData._quick_slot[(int)eQuickSlot.SATELLITE_1] = _save_SAT01_id;
				SaveData._SAT02_id = charData._quick_slot[(int)eQuickSlot.SATELLITE_2] = _save_SAT02_id;
			}

			// revert
			netPeer._this._chooseCharIdx = _saveChooseCharIdx;
			netPeer._this._listCharData.Clear();
			netPeer._this._listItemData.Clear();
			foreach (var v in _saveListCharData)
			{
				netPeer._this._listCharData.Add(v);
			}
			foreach (var v in _saveListItemData)
			{
				netPeer._this._listItemData.Add(v);
			}
			_saveListCharData.Clear();
			_saveListItemData.Clear();
		}

		_isRunning = null;
	}

	bool _firstUpdate2;
	int _saveChooseCharIdx;

	/// <summary>
	/// Runs once per instance unless imm is true. The new character is named after the first
	/// existing character, or "noname" when there is none, and becomes the only entry at index 0.
	/// </summary>
	public void FirstUpdate(bool imm = false)
	{
		if (!imm && _firstUpdate2) return;
		_firstUpdate2 = true;

		// backup
		_saveChooseCharIdx = netPeer._this._chooseCharIdx;
		_saveListCharData.Clear();
		_saveListItemData.Clear();
		foreach (var v in netPeer._this._listCharData)
		{
			_saveListCharData.Add(v);
		}
		foreach (var v in netPeer._this._listItemData)
		{
			_saveListItemData.Add(v);
		}
		_save_HAR_id = SaveData._HAR_id;
		_save_COT_id = SaveData._COT_id;
		_save_PAN_id = SaveData._PAN_id;
		_save_FOT_id = SaveData._FOT_id;
		_save_GLV_id = SaveData._GLV_id;
		_save_RIN_id = SaveData._RIN_id;
		_save_WEP_id = SaveData._WEP_id;

		_save_ITEM01_id = SaveData._ITEM01_id;
		_save_ITEM02_id = SaveData._ITEM02_id;
		_save_ITEM03_id = SaveData._ITEM03_id;
		_save_SKILL01_id = SaveData._SKILL01_id;
		_save_SKILL02_id = SaveData._SKILL02_id;
		_save_SKILL03_id = SaveData._SKILL03_id;
		_save_SAT01_id = SaveData._SAT01_id;
		_save_SAT02_id = SaveData._SAT02_id;

		netPeer._soloPlay = true;
		netPeer._status = ClientStatus._inGame2;

		string szName;
		if (netPeer._this._listCharData.Count > 0)
		{
			szName = netPeer._this._listCharData[0]._name;
		}
		else
		{
			szName = "noname";
		}
		netPeer._this._listCharData.Clear();
		netPeer._this._chooseCharIdx = 0;
		// The class id and level are cast to byte, so values above 255 wrap.
		netPeer._this._listCharData.Add(new charData(netPeer._gameMasterID, (byte)_classID, szName, (byte)_level));

		charData pl = netPeer._this.GetCurCharData();

		// item clear
		netPeer._this._listItemData.Clear();
		// Items get consecutive negative ids in slot order, starting at -1, and an id is used only
		// when a slot is filled. With only HAR and WEP set, HAR gets -1 and WEP -2. A skipped slot
		// leaves its SaveData id and character slot unwritten.
		int itemID = -1;

		if (_HAR_protoID != 0)
		{
			// Counts are cast to short, so values above 32767 wrap.
			netPeer._this._listItemData.Add(new itemData(_HAR_protoID, itemID, (short)_HAR_count));
			SaveData._HAR_id = pl._avatar_equip[(int)eAvatarEquip.HAR] = itemID;
			--itemID;
		}
		if (_COT_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_COT_protoID, itemID, (short)_COT_count));
			SaveData._COT_id = pl._avatar_equip[(int)eAvatarEquip.COT] = itemID;
			--itemID;
		}
		if (_PAN_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_PAN_protoID, itemID, (short)_PAN_count));
			SaveData._PAN_id = pl._avatar_equip[(int)eAvatarEquip.PAN] = itemID;
			--itemID;
		}
		if (_FOT_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_FOT_protoID, itemID, (short)_FOT_count));
			SaveData._FOT_id = pl._avatar_equip[(int)eAvatarEquip.FOT] = itemID;
			--itemID;
		}
		if (_GLV_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_GLV_protoID, itemID, (short)_GLV_count));
			SaveData._GLV_id = pl._avatar_equip[(int)eAvatarEquip.GLV] = itemID;
			--itemID;
		}
		if (_RIN_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_RIN_protoID, itemID, (short)_RIN_count));
			SaveData._RIN_id = pl._avatar_equip[(int)eAvatarEquip.RIN] = itemID;
			--itemID;
		}
		if (_WEP_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_WEP_protoID, itemID, (short)_WEP_count));
			SaveData._WEP_id = pl._avatar_equip[(int)eAvatarEquip.WEP] = itemID;
			--itemID;
		}


		if (_ITEM01_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_ITEM01_protoID, itemID, (short)_ITEM01_count));
			SaveData._ITEM01_id = pl._quick_slot[(int)eQuickSlot.ITEM_1] = itemID;
			--itemID;
		}
		if (_ITEM02_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_ITEM02_protoID, itemID, (short)_ITEM02_count));
			SaveData._ITEM02_id = pl._quick_slot[(int)eQuickSlot.ITEM_2] = itemID;
			--itemID;
		}
		if (_ITEM03_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_ITEM03_protoID, itemID, (short)_ITEM03_count));
			SaveData._ITEM03_id = pl._quick_slot[(int)eQuickSlot.ITEM_3] = itemID;
			--itemID;
		}


		if (_SKILL01_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_SKILL01_protoID, itemID, (short)_SKILL01_count));
			SaveData._SKILL01_id = pl._quick_slot[(int)eQuickSlot.SKILL_1] = itemID;
			--itemID;
		}
		if (_SKILL02_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_SKILL02_protoID, itemID, (short)_SKILL02_count));
			SaveData._SKILL02_id = pl._quick_slot[(int)eQuickSlot.SKILL_2] = itemID;
			--itemID;
		}
		if (_SKILL03_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_SKILL03_protoID, itemID, (short)_SKILL03_count));
			SaveData._SKILL03_id = pl._quick_slot[(int)eQuickSlot.SKILL_3] = itemID;
			--itemID;
		}


		if (_SAT01_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_SAT01_protoID, itemID, (short)_SAT01_count));
			SaveData._SAT01_id = pl._quick_slot[(int)eQuickSlot.SATELLITE_1] = itemID;
			--itemID;
		}
		if (_SAT02_protoID != 0)
		{
			netPeer._this._listItemData.Add(new itemData(_SAT02_protoID, itemID, (short)_SAT02_count));
			SaveData._SAT02_id = pl._quick_slot[(int)eQuickSlot.SATELLITE_2] = itemID;
			--itemID;
		}

		// Rebuilds the proto item list from scratch. Only the last AddItemList call passes 1, so
		// three items give flags 0, 0, 1.
		gProto._this.DeleteItemListAll();
		itemData.ResetAll(netPeer._this._listItemData);
		itemData.SetAllParent(pl._id, netPeer._this._listItemData);
		for (int i = 0, max = netPeer._this._listItemData.Count; i < max; ++i)
		{
			gProto._this.AddItemList(pl, netPeer._this._listItemData[i], i == max-1 ? 1 : 0);
		}

		gProto._this.DeleteMissionListAll();


		// player
		charBase o = null;
		// Without a game or app manager, o stays null and no local player is created.
		if (SceneGame._game != null && SceneGame._game._appManager)
		{
			o = SceneGame._game._appManager._myPlayer;
		}

		SceneControl._control.SetAvater(o, SceneGame._game != null && SceneGame._game._appManager._myPlayer != null ? SceneGame._game._appManager._myPlayer : null);
		game_control._this._condition.SetChar(o);

		netPeer._localPlayer = null;
		if (o != null)
		{
			// Mental starts at three times max MP, for example 150 for a max MP of 50.
			netPeer._localPlayer = new netPlayer(SceneGame._game._appManager._myPlayer._charID, szName, true);
			netPeer._localPlayer._mental = o._stat1._maxMP * 3;
			netPeer._localPlayer.SetMyCharBase(o);
		}

		// use healpack
		if (_hpRatio < 1 && o != null)
		{
			// With max HP 1000 and _hpRatio 0.4, 600 damage is dealt.
			o._stat1.SetDamageValue(o._stat1._maxHP - o._stat1._maxHP * _hpRatio, 0, false);
			o._stat1._decSpeedHP = 10000;
		}
	}
}
