using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One item: an item the player owns (netPeer._listItemData, from the item list op 38 and the
/// new items of op 30 and 36; op 33 changes its count), an entry of the store or an inventory
/// header (gProto), or a display copy (rewards, dice, pick-ups). The static data is _proto, the
/// protoItem of _protoID.
///
/// Stacks: items of one pack proto (_proto._pack) are linked to the first stack of that proto
/// through _parent (SetAllParent). The parent stands for the group: it is the one listed, drawn
/// and put in slots, its _count adds the children's own counts (_oCount), and it holds the
/// group's cool time and equip flag.
///
/// Cool time (_curCoolTime): 0 up to _setCoolTime while cooling; float.MaxValue when ready and
/// not yet shown (the quick slot button pulses, then sets float.MaxValue * 0.5f); float.MinValue
/// while a use waits for the server's reply.
/// </summary>
public class itemData
{
    /// <summary>
    /// Speed of the quick slot's grey fade when the item cools down or cannot be used (1 / 0.2 s).
    /// </summary>
    public const float _ctEffectSpeed = 5f;

    private static int _innerIDCount;
    private static float[] _ability = new float[(int)statType.buy + 1];

    public protoItem _proto;
    public int _protoID;
    public long _itemID;
    public long _charID;        // 0 = not bound to a character
    public int _count;          // count shown: the own count plus the children's
    public int _oCount;         // own count, as the server keeps it
    public byte _provide;
    public byte _oProvide;
    public byte _strengthen;    // upgrade step: index into _proto._upgrade
    public short _exValue1;     // equipment: stat 1 bonus; satellite: level; skill: learned levels (GetSkillExValue)
    public float _exValue2;     // stat 2 bonus
    public float _exValue3;     // stat 3 bonus
    public float _exValue4;     // stat 4 bonus
    public byte _upgrading;     // 0 none; 1 or 11 upgrading; 2 upgrading with the extra cost
    public float _uprgadeRate;  // 0..1 progress of the running upgrade
    public itemData _parent;
    public bool _isEquip;
    public bool _invenHide;     // hidden in the inventory lists (a folded title bar and its group)
    public int _innerID;        // creation order, the last sort key

    public string _itemName;    // loaded by Update
    public string _itemNameEx;
    public bool _mItemName;     // the name has more than one line
    public bool _mItemNameEx;
    public string _strLevel;    // level drawn on the icon, null = none

    public float _coolTime;     // cool time of the item (a skill's after its learned levels)
    public float _setCoolTime;  // cool time of the running cooldown
    public float _curCoolTime;
    public float _boostCoolTime;    // seconds the cooldown still runs at double speed
    public float _ctEffecTime = _ctEffectSpeed;

    // Icon effects (drawn by gu.drawGameItem): new/updated glow, upgrade glow, background glow.
    public float _recvCreate;
    public float _recvUpdate;
    public float _updateAlpha;
    public float _upgradeAlpha;
    public float _levelEffectTime;
    public float _newAdvTime1;
    public float _newAdvTime2;
    public int _newRot1;
    public int _newRot2;
    public float _upgAdvTime1;
    public float _upgAdvTime2;
    public int _upgRot1;
    public int _upgRot2;
    public float _bgAdvTime1;
    public float _bgAdvTime2;
    public int _bgRot1;
    public int _bgRot2;

    /// <summary>
    /// A store entry, an inventory header or a placeholder: owned by nobody, count 0.
    /// </summary>
    public itemData(int protoID, bool invenHide)
    {
        _protoID = protoID;
        _invenHide = invenHide;
        Init();
    }

    /// <summary>
    /// A local item (the tutorial's lent items).
    /// </summary>
    public itemData(int protoID, long itemID, short count)
    {
        _protoID = protoID;
        _itemID = itemID;
        _count = _oCount = count;
        Init();
    }

    /// <summary>
    /// An item in the order of the server's item keys (op 38: 9 id, 10 character, 11 proto, 14
    /// count, 15 provide, 16 strengthen, 17-20 exValue1-4, 22 upgrading, 23 upgrade rate).
    /// </summary>
    public itemData(long itemID, long charID, int protoID, short count, byte provide = 0, byte strengthen = 0, short exValue1 = 0,
        float exValue2 = 0f, float exValue3 = 0f, float exValue4 = 0f, byte upgrading = 0, float upgradeRate = 0f, bool invenHide = false)
    {
        _itemID = itemID;
        _charID = charID;
        _protoID = protoID;
        _count = _oCount = count;
        _provide = _oProvide = provide;
        _strengthen = strengthen;
        _exValue1 = exValue1;
        _exValue2 = exValue2;
        _exValue3 = exValue3;
        _exValue4 = exValue4;
        _upgrading = upgrading;
        _uprgadeRate = upgradeRate;
        _invenHide = invenHide;
        Init();
    }

    private void Init()
    {
        _innerID = ++_innerIDCount;
        _proto = gProto._this.GetProtoItem(_protoID);
        _curCoolTime = float.MaxValue;

        // The two background glow layers run half a cycle apart.
        _bgAdvTime1 = Random.value * 0.5f;
        _bgAdvTime2 = _bgAdvTime1 + 0.5f;
        _bgRot1 = Random.Range(0, 360);
        _bgRot2 = Random.Range(0, 360);

        if (_proto == null)
            return;

        _coolTime = _setCoolTime = _proto._coolTime;
        if ((_proto._itemType & itemType.skill) != 0)
            SkillExValue();
    }

    public void LoadImage()
    {
        if (_proto != null)
            _proto.LoadImage();
    }

    public void FreeImage()
    {
        if (_proto != null)
            _proto.FreeImage();
    }

    public bool IsEquip()
    {
        return _parent != null ? _parent._isEquip : _isEquip;
    }

    //============================ skill ============================

    /// <summary>
    /// Learned steps of the three tracks of a skill, packed in _exValue1 four bits each: bits 0-3
    /// the damage track, 4-7 the mp track, 8-11 the level track. A value n means the track's
    /// last learned step is _proto._skillLevel[n - 1]; 0 = nothing learned.
    /// </summary>
    public void GetSkillExValue(ref int dLevel, ref int mLevel, ref int lLevel)
    {
        dLevel = _exValue1 & 0xf;
        mLevel = (_exValue1 >> 4) & 0xf;
        lLevel = (_exValue1 >> 8) & 0xf;
    }

    private skillLevel GetSkillLevelData(int level)
    {
        if (level < 1 || level > _proto._skillLevel.Length)
            return null;
        return _proto._skillLevel[level - 1];
    }

    /// <summary>
    /// Derives the values of the learned steps after _exValue1 has changed: the cool time (the
    /// mp track of an active skill shortens it) and the level drawn on the icon (the highest
    /// track, as the skill window shows it).
    /// </summary>
    public void SkillExValue()
    {
        int d = 0, m = 0, l = 0;
        GetSkillExValue(ref d, ref m, ref l);

        _coolTime = _proto._coolTime;
        if (_proto._itemType == itemType.skill)
        {
            skillLevel sl = GetSkillLevelData(m);
            if (sl != null && sl._coolTime_passive2 > 0f)
                _coolTime *= sl._coolTime_passive2;
        }
        _setCoolTime = _coolTime;

        int cur = Mathf.Max(d, Mathf.Max(m, l));
        if (cur > _proto._skillLevel.Length)
            cur = _proto._skillLevel.Length;
        _strLevel = cur == 0 ? null : cur.ToString();
    }

    /// <summary>
    /// Level of the skill's action (attAction._skillLevel): the level reached on the level
    /// track, 1 before any. With join, a skill whose damage or mp track has reached step 2 plays
    /// at least level 2, as the skill window's join gauge shows.
    /// </summary>
    public int GetSkillLevel(bool join = true)
    {
        int d = 0, m = 0, l = 0;
        GetSkillExValue(ref d, ref m, ref l);

        skillLevel sl = GetSkillLevelData(l);
        int level = (sl != null && sl._level > 0) ? sl._level : 1;
        if (join && level < 2 && (d >= 2 || m >= 2))
            level = 2;
        return level;
    }

    /// <summary>
    /// Factor on the MP cost of the skill's actions (the mp track), 1 before any.
    /// </summary>
    public float GetSkillMP()
    {
        int d = 0, m = 0, l = 0;
        GetSkillExValue(ref d, ref m, ref l);

        skillLevel sl = GetSkillLevelData(m);
        return (sl != null && sl._mp > 0f) ? sl._mp : 1f;
    }

    /// <summary>
    /// Value the damage track adds to stat: an active skill adds _damage_passive1 to its attack
    /// (attPointMul); a passive skill adds _damage_passive1 to its first stat and
    /// _coolTime_passive2 to its second.
    /// </summary>
    public float GetSkillDamage(statType stat)
    {
        int d = 0, m = 0, l = 0;
        GetSkillExValue(ref d, ref m, ref l);

        skillLevel sl = GetSkillLevelData(d);
        if (sl == null)
            return 0f;

        if (_proto._itemType == itemType.skill)
            return stat == statType.attPointMul ? sl._damage_passive1 : 0f;
        if (stat == _proto._stat1)
            return sl._damage_passive1;
        if (stat == _proto._stat2)
            return sl._coolTime_passive2;
        return 0f;
    }

    //============================ ability ============================

    /// <summary>
    /// True when the item grants stat: value is the proto's value for it, extra what the item
    /// adds (upgrade bonus, or for a skill its learned damage track).
    /// </summary>
    public static bool GetItemAbility(itemData item, statType stat, ref float value, ref float extra)
    {
        protoItem p = item._proto;
        if (p == null || stat == statType.none)
            return false;

        bool skill = (p._itemType & itemType.skill) != 0;
        if (p._stat1 == stat)
        {
            value = p._value1;
            // A satellite's _exValue1 is its level, not a bonus.
            extra = skill ? item.GetSkillDamage(stat) : (p._itemType & itemType.satellite) != 0 ? 0f : item._exValue1;
            return true;
        }
        if (p._stat2 == stat)
        {
            value = p._value2;
            extra = skill ? item.GetSkillDamage(stat) : item._exValue2;
            return true;
        }
        if (p._stat3 == stat)
        {
            value = p._value3;
            extra = item._exValue3;
            return true;
        }
        if (p._stat4 == stat)
        {
            value = p._value4;
            extra = item._exValue4;
            return true;
        }
        return false;
    }

    private bool IsAbilityItem(int classID, long charID)
    {
        return _proto != null && (_proto._class == 0 || _proto._class == classID) && (_charID == 0 || _charID == charID);
    }

    private void AddAbility(float[] ability)
    {
        AddAbility(ability, _proto._stat1);
        AddAbility(ability, _proto._stat2);
        AddAbility(ability, _proto._stat3);
        AddAbility(ability, _proto._stat4);
    }

    private void AddAbility(float[] ability, statType stat)
    {
        float value = 0f, extra = 0f;
        if (GetItemAbility(this, stat, ref value, ref extra))
            ability[(int)stat] += value + extra;
    }

    private static bool SetValue(ref float v, float newValue)
    {
        if (v == newValue)
            return false;
        v = newValue;
        return true;
    }

    /// <summary>
    /// The local player's stats from the current character and the parts it wears.
    /// </summary>
    public static bool SetAbility(netPlayer player)
    {
        charData c = netPeer._this.GetCurCharData();
        if (c == null)
            return false;

        return SetAbility(c._class, c._level, player._equipAvatarParts,
            ref player._physical, ref player._mental, ref player._attPoint, ref player._dex, ref player._moveSpeed, ref player._attSpeed,
            ref player._critical, ref player._attAccuracy, ref player._freeze, ref player._infection, ref player._luck, ref player._caLevel);
    }

    /// <summary>
    /// Stats that the worn parts (item ids in equipParts) and the owned passive skills of a
    /// character of classID and level give. physical, mental, attPoint and dex are what is added
    /// to the level's base values; critical and accuracy are chances; the other five are factors
    /// (1 = unchanged). A multiplier stat (physicalMul, ...) adds that share of the level's base
    /// value. Returns true when any value changed.
    /// </summary>
    public static bool SetAbility(int classID, int level, long[] equipParts,
        ref float physical, ref float mental, ref float attPoint, ref float dex, ref float moveSpeed, ref float attSpeed,
        ref float critical, ref float accuracy, ref float freeze, ref float infection, ref float luck, ref int caLevel)
    {
        float[] a = _ability;
        System.Array.Clear(a, 0, a.Length);
        a[(int)statType.moveSpeed] = 1f;
        a[(int)statType.attSpeed] = 1f;
        a[(int)statType.freeze] = 1f;
        a[(int)statType.infection] = 1f;
        a[(int)statType.luck] = 1f;

        charData c = netPeer._this.GetCurCharData();
        long charID = c != null ? c._id : 0;

        for (int i = 0; i < equipParts.Length; i++)
        {
            itemData item = netPeer._this.GetItem(equipParts[i], true);
            if (item != null && item.IsAbilityItem(classID, charID))
                item.AddAbility(a);
        }

        // A passive skill works as soon as it is owned.
        foreach (itemData item in netPeer._this._listItemData)
        {
            if (item._parent == null && item._proto != null && (item._proto._itemType & itemType.skill) != 0 &&
                item._proto._itemType != itemType.skill && item.IsAbilityItem(classID, charID))
                item.AddAbility(a);
        }

        protoLevel pl = gProto._this.GetProtoLevel(level, classID);
        if (pl != null)
        {
            a[(int)statType.physical] += pl._baseHP * a[(int)statType.physicalMul];
            a[(int)statType.mental] += pl._baseMP * a[(int)statType.mentalMul];
            a[(int)statType.dex] += pl._baseDex * a[(int)statType.dexMul];

            protoMob pm = gProto._this.GetProtoMob(classID);
            if (pm != null)
                a[(int)statType.attPoint] += pm._attackWeight * pl._baseStr * a[(int)statType.attPointMul];
        }

        bool changed = false;
        changed |= SetValue(ref physical, a[(int)statType.physical]);
        changed |= SetValue(ref mental, a[(int)statType.mental]);
        changed |= SetValue(ref attPoint, a[(int)statType.attPoint]);
        changed |= SetValue(ref dex, a[(int)statType.dex]);
        changed |= SetValue(ref moveSpeed, a[(int)statType.moveSpeed]);
        changed |= SetValue(ref attSpeed, a[(int)statType.attSpeed]);
        changed |= SetValue(ref critical, a[(int)statType.critical]);
        changed |= SetValue(ref accuracy, a[(int)statType.attAccuracy]);
        changed |= SetValue(ref freeze, a[(int)statType.freeze]);
        changed |= SetValue(ref infection, a[(int)statType.infection]);
        changed |= SetValue(ref luck, a[(int)statType.luck]);
        if (caLevel != level)
        {
            caLevel = level;
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// Compares with another item of the same type by the stats either grants: 1 when this one
    /// is better on every stat that differs, -1 when worse on every one, int.MinValue when better
    /// on some and worse on others. Equal stats fall back to the grade, then the upgrade step (0
    /// when those are equal too). int.MaxValue: the two cannot be compared.
    /// </summary>
    public int Compare(itemData item)
    {
        if (item == null || _proto == null || item._proto == null || _proto._itemType != item._proto._itemType)
            return int.MaxValue;

        int better = 0, worse = 0;
        statType[] stats = { _proto._stat1, _proto._stat2, _proto._stat3, _proto._stat4,
            item._proto._stat1, item._proto._stat2, item._proto._stat3, item._proto._stat4 };
        for (int i = 0; i < stats.Length; i++)
        {
            // Each stat once, even when both items list it.
            if (stats[i] == statType.none || System.Array.IndexOf(stats, stats[i]) < i)
                continue;

            float v1 = 0f, e1 = 0f, v2 = 0f, e2 = 0f;
            GetItemAbility(this, stats[i], ref v1, ref e1);
            GetItemAbility(item, stats[i], ref v2, ref e2);
            if (v1 + e1 > v2 + e2)
                better++;
            else if (v1 + e1 < v2 + e2)
                worse++;
        }

        if (better > 0 && worse > 0)
            return int.MinValue;
        if (better > 0)
            return 1;
        if (worse > 0)
            return -1;

        if (_proto._itemGrade != item._proto._itemGrade)
            return _proto._itemGrade > item._proto._itemGrade ? 1 : -1;
        if (_strengthen != item._strengthen)
            return _strengthen > item._strengthen ? 1 : -1;
        return 0;
    }

    //============================ update ============================

    /// <summary>
    /// Per frame: loads the name once the language pack is there, runs the cool time, the
    /// upgrade progress and the icon effects.
    /// </summary>
    public void Update()
    {
        if (_proto == null)
            return;

        if (_itemName == null && LanguageManager._packLoaded)
        {
            _itemName = LanguageManager.getText(_protoID.ToString(), true);
            _mItemName = _itemName.IndexOf('\n') != -1;
            _itemNameEx = LanguageManager.getText(_protoID + "_ex", false);
            _mItemNameEx = _itemNameEx != null && _itemNameEx.IndexOf('\n') != -1;
        }

        // Cooling: counts up in game time to _setCoolTime, then ready.
        if (_curCoolTime < float.MaxValue * 0.5f && _curCoolTime != float.MinValue)
        {
            float dt = gu._deltaTime;
            if (_boostCoolTime > 0f)
            {
                float boost = _boostCoolTime < dt ? _boostCoolTime : dt;
                _boostCoolTime -= boost;
                dt += boost;
            }
            _curCoolTime += dt;
            if (_curCoolTime >= _setCoolTime)
            {
                _curCoolTime = float.MaxValue;
                _boostCoolTime = 0f;
            }
        }

        // Upgrading: the rate reaches exactly 1 after the step's upgrading time.
        if (_upgrading != 0 && _uprgadeRate < 1f && _strengthen < _proto._upgrade.Length)
        {
            int time = _proto._upgrade[_strengthen]._upgradingTime;
            _uprgadeRate = time > 0 ? _uprgadeRate + gu._uiDeltaTime / time : 1f;
            if (_uprgadeRate > 1f)
                _uprgadeRate = 1f;
        }

        if (_levelEffectTime > 0f)
        {
            _levelEffectTime -= gu._uiDeltaTime;
            if (_levelEffectTime < 0f)
                _levelEffectTime = 0f;
        }

        UIManagerGame uim = UIManagerGame._this;
        if (uim == null)
            return;

        if (_recvCreate > 0f || _recvUpdate > 0f)
            AdvEffect(uim._effectNew, ref _newAdvTime1, ref _newAdvTime2, ref _newRot1, ref _newRot2);

        if ((_upgrading != 0 || _levelEffectTime > 0f || _upgradeAlpha > 0f) && uim._winGameInven != null)
            AdvEffect(uim._winGameInven._effectUpgrade, ref _upgAdvTime1, ref _upgAdvTime2, ref _upgRot1, ref _upgRot2);

        if ((_proto._itemType & itemType.skill) != 0)
            AdvEffect(uim._effectSkill, ref _bgAdvTime1, ref _bgAdvTime2, ref _bgRot1, ref _bgRot2);
        else if (uim._winGameInven != null && (_proto._itemType & (itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing | itemType.avatarWep)) != 0)
            AdvEffect(uim._winGameInven._effectGrade[(int)_proto._itemGrade], ref _bgAdvTime1, ref _bgAdvTime2, ref _bgRot1, ref _bgRot2);
    }

    /// <summary>
    /// Two glow layers: each phase wraps within 0..1 and takes a new random rotation on each wrap.
    /// </summary>
    private static void AdvEffect(effectIconBG ef, ref float advTime1, ref float advTime2, ref int rot1, ref int rot2)
    {
        float f = gu._uiDeltaTime * ef._speed;
        advTime1 += f;
        if (advTime1 > 1f)
        {
            advTime1 -= 1f;
            rot1 = Random.Range(0, 360);
        }
        advTime2 += f;
        if (advTime2 > 1f)
        {
            advTime2 -= 1f;
            rot2 = Random.Range(0, 360);
        }
    }

    //============================ lists ============================

    public static void UpdateAll(List<itemData> list)
    {
        for (int i = 0, iMax = list.Count; i < iMax; i++)
            list[i].Update();
    }

    /// <summary>
    /// Every item ready: no cooldown runs (a new game, a rebirth, a level-up).
    /// </summary>
    public static void ResetCoolTime(List<itemData> list)
    {
        foreach (itemData item in list)
        {
            item._curCoolTime = float.MaxValue;
            item._boostCoolTime = 0f;
        }
    }

    /// <summary>
    /// Undoes the stacks: no parents, each count its own.
    /// </summary>
    public static void ResetAll(List<itemData> list)
    {
        foreach (itemData item in list)
        {
            item._parent = null;
            item._count = item._oCount;
        }
    }

    /// <summary>
    /// Links each pack item that has no parent yet to the first earlier stack of its proto that
    /// character charID may use, and adds its own count to that parent. Items already linked
    /// stay as they are, so it can run again after each new item.
    /// </summary>
    public static void SetAllParent(long charID, List<itemData> list)
    {
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            itemData item = list[i];
            if (item._parent != null || item._proto == null || !item._proto._pack)
                continue;
            if (item._charID != 0 && item._charID != charID)
                continue;

            for (int j = 0; j < i; j++)
            {
                itemData p = list[j];
                if (p._parent == null && p._protoID == item._protoID && (p._charID == 0 || p._charID == charID))
                {
                    item._parent = p;
                    p._count += item._oCount;
                    break;
                }
            }
        }
    }
}
