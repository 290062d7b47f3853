using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// One character of the account, as the server sends it in the character list (op 28, one reply
/// per character). netPeer keeps them in _listCharData; the lobby, the inventory and the stat
/// windows read the current one through netPeer.GetCurCharData().
/// </summary>
public class charData
{
    /// <summary>
    /// _mission_curI / _mission_curV hold the missions in progress: slot i carries mission id
    /// _mission_curI[i] (0 = free slot) with its current value _mission_curV[i].
    /// </summary>
    public const int _missionCurCount = 30;

    public long _id;
    public byte _class;
    public string _name;
    public byte _level;
    public int _exp;            // total exp, compared with _protoExp._stExp/_totalExp
    public short _skillPoint;
    public int _honor;

    public long[] _avatar_equip = new long[8];  // item ids: head, hair, coat, pants, foot, glove, ring, weapon
    public long[] _quick_slot = new long[8];    // item ids: item 1-3, skill 1-3, satellite 1-2
    public long[] _zone_field = new long[4];    // 21 zones per long, 3 bits each (cleared level)
    public long[] _mission_field = new long[4]; // 64 missions per long, one bit each (complete)
    public int[] _mission_curI = new int[_missionCurCount];
    public int[] _mission_curV = new int[_missionCurCount];
    public int _ds_cur;

    public protoExp _protoExp;
    public protoLevel _protoLevel;

    /// <summary>
    /// Reads one character row of the op 28 reply. Key numbers are OpKey._charList_*; each value
    /// must come with the exact type it is cast to here. A mission slot (keys 43-62 and 67-76) is
    /// one long: the mission id in the high 32 bits and its value in the low 32 bits.
    /// </summary>
    public charData(OperationResponse op)
    {
        _id = (long)op[(byte)OpKey._charList_id];
        _class = (byte)op[(byte)OpKey._charList_class];
        _name = (string)op[(byte)OpKey._charList_name];
        _level = (byte)op[(byte)OpKey._charList_level];
        _exp = (int)op[(byte)OpKey._charList_exp];
        _skillPoint = (short)op[(byte)OpKey._charList_skillPoint];
        _honor = (int)op[(byte)OpKey._charList_honor];

        for (int i = 0; i < 8; i++)
        {
            _avatar_equip[i] = (long)op[(byte)((int)OpKey._charList_avatarEquip1 + i)];
            _quick_slot[i] = (long)op[(byte)((int)OpKey._charList_quickslot1 + i)];
        }
        for (int i = 0; i < 4; i++)
        {
            _zone_field[i] = (long)op[(byte)((int)OpKey._charList_zone_field_1 + i)];
            _mission_field[i] = (long)op[(byte)((int)OpKey._charList_mission_field_1 + i)];
        }
        // Slots 1-20 are keys 43-62, slots 21-30 keys 67-76 (63-66 belong to other values).
        for (int i = 0; i < _missionCurCount; i++)
        {
            int key = i < 20 ? (int)OpKey._charList_mission_cur_1 + i : (int)OpKey._charList_mission_cur_21 + i - 20;
            long cur = (long)op[(byte)key];
            _mission_curI[i] = (int)(cur >> 32);
            _mission_curV[i] = (int)cur;
        }
        _ds_cur = (int)op[(byte)OpKey._charList_ds_cur];

        SetProto();
    }

    /// <summary>
    /// A local character (the tutorial's lent character): empty slots, no mission progress, and
    /// the exp at the start of its level.
    /// </summary>
    public charData(long id, byte classID, string name, byte level)
    {
        _id = id;
        _class = classID;
        _name = name;
        _level = level;

        SetProto();
        _exp = _protoExp._stExp;
    }

    private void SetProto()
    {
        _protoExp = gProto._this.GetProtoExp(_level);
        _protoLevel = gProto._this.GetProtoLevel(_level, _class);
    }

    public void LevelUp()
    {
        _level++;
        SetProto();
        // The current character's level-up missions finish at the level they ask for.
        missionData.MissionUpdateAll();
    }

    /// <summary>
    /// Highest cleared level of zone icon id (1-based), 0 when never cleared. Same layout as
    /// netPeer.SendZoneComplete: 21 zones per long, 3 bits each.
    /// </summary>
    public int GetZoneIconInfo(int id)
    {
        if (id < 1 || id > 21 * _zone_field.Length)
            return 0;

        int idx = (id - 1) / 21;
        int idx2 = ((id - 1) % 21) * 3;
        return (int)((_zone_field[idx] >> idx2) & 7);
    }

    /// <summary>
    /// Bit (id - 1) of _mission_field, as netPeer.SendMissionComplete sets it.
    /// </summary>
    public bool IsMissionComplete(int id)
    {
        if (id < 1 || id > 64 * _mission_field.Length)
            return false;

        int idx = (id - 1) >> 6;
        int idx2 = (id - 1) & 63;
        return (_mission_field[idx] & (1L << idx2)) != 0;
    }

    /// <summary>
    /// Slot of mission id among the missions in progress, or -1.
    /// </summary>
    public int GetMissionIdx(int id)
    {
        for (int i = 0; i < _mission_curI.Length; i++)
        {
            if (_mission_curI[i] == id)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Slot of mission id; when it has none yet, the first free slot; -1 when all are taken.
    /// </summary>
    public int GetEmptyMissionIdx(int id)
    {
        int idx = GetMissionIdx(id);
        if (idx != -1)
            return idx;

        return GetMissionIdx(0);
    }

    /// <summary>
    /// Takes the item out of every equipment and quick slot of this character that holds its id,
    /// and out of the saved slot ids that mirror them.
    /// </summary>
    public void ClearSlot(itemData item)
    {
        long id = item._itemID;

        for (int i = 0; i < _avatar_equip.Length; i++)
        {
            if (_avatar_equip[i] == id)
                _avatar_equip[i] = 0;
        }
        for (int i = 0; i < _quick_slot.Length; i++)
        {
            if (_quick_slot[i] == id)
                _quick_slot[i] = 0;
        }

        if (SaveData._HED_id == id) SaveData._HED_id = 0;
        if (SaveData._HAR_id == id) SaveData._HAR_id = 0;
        if (SaveData._COT_id == id) SaveData._COT_id = 0;
        if (SaveData._PAN_id == id) SaveData._PAN_id = 0;
        if (SaveData._FOT_id == id) SaveData._FOT_id = 0;
        if (SaveData._GLV_id == id) SaveData._GLV_id = 0;
        if (SaveData._RIN_id == id) SaveData._RIN_id = 0;
        if (SaveData._WEP_id == id) SaveData._WEP_id = 0;
        if (SaveData._ITEM01_id == id) SaveData._ITEM01_id = 0;
        if (SaveData._ITEM02_id == id) SaveData._ITEM02_id = 0;
        if (SaveData._ITEM03_id == id) SaveData._ITEM03_id = 0;
        if (SaveData._SKILL01_id == id) SaveData._SKILL01_id = 0;
        if (SaveData._SKILL02_id == id) SaveData._SKILL02_id = 0;
        if (SaveData._SKILL03_id == id) SaveData._SKILL03_id = 0;
        if (SaveData._SAT01_id == id) SaveData._SAT01_id = 0;
        if (SaveData._SAT02_id == id) SaveData._SAT02_id = 0;
    }
}
