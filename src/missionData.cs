/*
 * Holds one mission entry together with the static logic that builds, advances and rewards the
 * mission list. ReloadAll rebuilds the list for a character from the mission protos, filtering by
 * level, class and prior missions, and calls CalcComplete on each entry. CalcComplete marks
 * entries ready to claim and keeps one bit per mission in SaveData._mission_field, so the new icon
 * is raised once per mission. MissionUpdate turns game events into new progress totals and sends
 * them to the server instead of writing them locally. Reward applies a granted reward to the local
 * totals and shows a popup whose confirmation sets _rewardUICorrect.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class missionData
{
    /// <summary>
    /// The last mission whose reward popup was shown. Each reward branch sets it except an unknown
    /// item, which goes straight to RewardOk.
    /// </summary>
    public static missionData _rewardItem;
    /// <summary>
    /// Set true by RewardOk when a reward popup is confirmed or when no popup is shown; nothing
    /// here sets it back to false.
    /// </summary>
    public static bool _rewardUICorrect;

    public short _missionID;
    public short _protoID;
    public protoMission _proto; // _missionID가 없을경우 guideMission인경우 읽을수 있게 _proto 를 따로 가지고 있는다.
    public int _isComplete; // 0 : not complete, 1 : complete , -1 : recv, 2 : after recv
    /// <summary>
    /// Set to float.MaxValue by CalcComplete the first time this mission becomes claimable.
    /// </summary>
    public float _recvCreate;
    public float _recvUpdate;

    /// <summary>
    /// Leaves _missionID at 0 and _isComplete at 0, which means not complete.
    /// </summary>
    public missionData(int protoID)
    {
        _protoID = (short)protoID;
        _proto = gProto._this.GetProtoMission(protoID, true);
    }
    public missionData(short missionID, short protoID)
    {
        _missionID = missionID;
        _protoID = protoID;
        _proto = gProto._this.GetProtoMission(protoID, true);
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

    // 사용자의 미션 퀘스트를 셋팅한다.
    public static void ReloadAll(charData c, List<missionData> listMissionData)
    {
        // Rebuilds listMissionData in proto order; a null character leaves the list untouched. The
        // bitfield is copied first so that changes made through CalcComplete can be detected and
        // saved once at the end.
        if (c == null) { return; }

        long[] saveData = new long[SaveData._mission_field.Length];
        for (int i = 0,max = saveData.Length; i < max; ++i)
            saveData[i] = SaveData._mission_field[i];

        listMissionData.Clear();
        foreach (protoMission proto in gProto._this._protoMission)
        {
            // 퀘스트 정보에서 가이드 퀘스트로 등록된 것이고 미션 미션 ID를 가진녀석으로.
            if (proto._regMission && proto._id != 0)
            {
                // 완료를 했는지 체크를 한다.
                bool isComplete = c.IsMissionComplete(proto._id);

                // A mission the character has already completed skips the level, class and
                // prior-mission filters and is always listed.
                if (isComplete == false)
                {
                    // 제한 레벨, 제한 직업을 체크한다. 완료한 퀘스트만 나와야되기 때문에 맨처음 체크한다.
                    if (c._level < proto._limitLV) { continue; }
                    if (proto._class != 0 && c._class != proto._class) { continue; }

                    // 이전 미션이 있으면 이전 미션들이 완료된 녀석만 보여준다.
                    if (proto._priorID != 0 && proto._showCompletedPrior)
                        if (c.IsMissionComplete(gProto._this.GetProtoMission(proto._priorID, true)._id) == false)
                            continue;
                }

                // The proto's _id becomes _missionID, so ClientSavedMissionAbleComplete uses that
                // id as the bit index.
                missionData item = new missionData((short)proto._id, (short)proto._protoID);

                item._isComplete = (isComplete ? 1 : 0);
                // 신규 퀘스트인경우만 표시를 한다.
                if (proto._protoID >= 1000 && proto._protoID < 2000) // newMission
                {
                    // Only protoIDs 1000, 1010, 1020, 1030 and 1040 get a timer. Any other id in
                    // this range keeps failTime 0 and ends in state 0.
                    int failTime = 0;
                    int maxMil = 0;
                    if (proto._protoID == 1000)
                    {
                        failTime = netPeer._daily1Time;
                        maxMil = 21600000;
                    }
                    else if (proto._protoID == 1010)
                    {
                        failTime = netPeer._daily2Time;
                        maxMil = 86400000;
                    }
                    else if (proto._protoID == 1020)
                    {
                        failTime = netPeer._daily3Time;
                        maxMil = 86400000;
                    }
                    else if (proto._protoID == 1030)
                    {
                        failTime = netPeer._daily4Time;
                        maxMil = 86400000;
                    }
                    else if (proto._protoID == 1040)
                    {
                        failTime = netPeer._daily5Time;
                        maxMil = 86400000;
                    }

                    // The remaining time is the server timestamp minus the current tick in
                    // milliseconds, capped just below maxMil, cut to whole seconds and never
                    // negative. Example: failTime 5,000,000 and tick 1,000,000 give 4000 s, so the
                    // entry gets state 2. A gap of 30,000,000 with maxMil 21,600,000 is cut to
                    // 21,599 s.
                    int time;
                    if (failTime != 0)
                    {
                        time = failTime - netPeer._sysTickCount; // 밀리세컨드
                        if (time >= maxMil) { time = maxMil - 1; } // 혹시 모르니 이렇게 한번 거른다.
                        time /= 1000;
                        if (time < 0) { time = 0; }
                    }
                    else { time = 0; }

                    if (time <= 0)
                        item._isComplete = 0;
                    else
                        item._isComplete = 2; // 신규 퀘스트 0:안됨, 2:표시
                } // if (proto._protoID >= 1000 && proto._protoID < 2000) // newMission

                // CalcComplete also returns early for state 2, so only entries in state 0 are
                // actually checked.
                if (item._isComplete != 1) // 완료하지 않은 아이템만 체크하기.
                    CalcComplete(c, item);

                listMissionData.Add(item);

            } // if (proto._regMission)
        } // foreach (protoMission proto in gProto._this._protoMission)

        // 신규퀘스트를 받았다가 포기하고 다시받을경우 달라진게 있으면 저장한다.
        for (int i = 0, max = saveData.Length; i < max; ++i)
            if (saveData[i] != SaveData._mission_field[i])
            {
                // Saves at most once, and only when some 64-bit word changed, for example when
                // CalcComplete set a new bit or cleared the word of a new mission.
                SaveData.Save(false, false);
                break;
            }
    } // ReloadAll

    /// <summary>
    /// Treats _mission_field as a bitset of 64 missions per long, with ids starting at 1. It
    /// returns true only the first time an id's bit is set, setting the bit as it goes. It returns
    /// false when the bit is already set or the id lies beyond the bitset. Example: id 64 maps to
    /// word 0, bit 63, and id 65 maps to word 1, bit 0.
    /// </summary>
    private static bool ClientSavedMissionAbleComplete(int id)
    {
        if (id > 64 * SaveData._mission_field.Length) { return false; }

        int idx = (id - 1) >> 6; // 2^6 = 64
        int bit = (id - 1) & 63;
        if ((SaveData._mission_field[idx] & (1L << (bit))) != 0L) { return false; }
        SaveData._mission_field[idx] |= (1L << (bit & 63));
        return true;
    }

    /// <summary>
    /// Rechecks every entry in the network peer's mission list against the current character.
    /// Entries already at state 1 or 2 are left alone by CalcComplete.
    /// </summary>
    public static void MissionUpdateAll()
    {
        foreach (missionData item in netPeer._this._listMissionData)
            CalcComplete(netPeer._this.GetCurCharData(), item);
    }

    /// <summary>
    /// Examines only entries in state 0 or -1, and sets each to -1 once its requirement holds.
    /// Level missions compare the character level with _requireValue1. Other missions compare the
    /// character's stored progress with _requireValue2, and are skipped when the character has no
    /// slot for the mission.
    /// </summary>
    public static void CalcComplete(charData c, missionData item)
    {
        if (c == null) { return; }

        if (item._isComplete >= 1) { return; }

        if (item._proto._missionType == missionType.levelUp)
        {
            int requireValue = item._proto._requireValue1;
            if (c._level >= requireValue)
            {
                // 레벨업을 했으니 퀘스트를 완료시킨다.
                item._isComplete = -1;

                // Because of the bit check, the new icon and _recvCreate are raised once per
                // mission, even though the entry stays at -1 and can be checked again.
                if (ClientSavedMissionAbleComplete(item._missionID))
                {
                    item._recvCreate = float.MaxValue;
                    mission_win.ShowNewIconOnTab(item);
                }
            }
        }
        else
        {
            int myIdx = c.GetMissionIdx(item._missionID);
            if (myIdx == -1) { return; }

            // 완료가 가능한지 체크한다.
            if (c._mission_curV[myIdx] >= item._proto._requireValue2) // _mission_curV[myIdx] : 내 현재값
            {
                item._isComplete = -1;

                if (item._protoID >= 1000 && item._protoID < 2000) // newMission
                {
                    // For missions 1000 to 1999 the whole 64-bit word holding this mission's bit
                    // is cleared first, so the check below sets the bit again and raises the icon
                    // on every new completion. This also clears the bits of the other missions in
                    // that word; for example, _id 70 clears word 1, which covers ids 65 to 128.
                    int idx = (item._proto._id - 1) >> 6; // 2^6 = 64
                    SaveData._mission_field[idx] = 0;
                }

                if (ClientSavedMissionAbleComplete(item._missionID))
                {
                    item._recvCreate = float.MaxValue;
                    mission_win.ShowNewIconOnTab(item);
                }
            } // if (c._mission_curV[myIdx] >= item._proto._requireValue2)
        } // else // if (item._proto._missionType == missionType.levelUp)
    } // CalcComplete

    /*
    미션퀘스트중 필요한것이 있으면 체크해준다.

    아이템을 먹는다.
    게임에서 한명을 죽여준다.
    퀘스트 10개의 아이템을 모았다.
    */
    public static void MissionUpdate(missionType type, itemData itemData, int id, int value1 = 0, float value2 = 0, int count = 0)
    {
        // Packed items and their mission requirement are both compared at one tenth, so item id
        // 12345 becomes 1234 and matches a requirement of 12340. Kill ids are rounded down to a
        // multiple of 10, so 1237 counts as 1230.
        bool pack = false;
        if (itemData != null && itemData._proto._pack)
        {
            id /= 10;
            pack = true;
        }

        if (type == missionType.kill)
        {
            id /= 10;
            id *= 10;
        }

        // Walks gProto's progress-mission list, not the network peer's list. A continue in any
        // check below skips only the current mission.
        foreach (missionData item in gProto._this._progressMission)
        {
            // A requirement of 0 accepts any id. For rank missions a nonzero _requireValue1 is
            // both the id filter here and the minimum rank value checked below.
            int requireValue = item._proto._requireValue1;
            if (requireValue != 0 && pack)
                requireValue /= 10;

            // 퀘스트와 관련된 order를 받았을경우
            if (type == item._proto._missionType)
            {
                // 퀘스트 중에 체크를 해야하나 아이템 타입은 맞으나 ID가 맞지 않을 경우 처리 하지 않는다.
                if (requireValue == 0 || id == requireValue)
                {
                    // 완료가 되지 않았을 경우
                    if (item._isComplete == 0)
                    {
                        // Only entries still in state 0, whose prior mission (if there is one) is
                        // complete, are advanced.
                        charData c = netPeer._this.GetCurCharData();

                        if (c == null) { continue; }

                        // 이전 퀘스트가 없다면
                        if (item._proto._priorID == 0 || c.IsMissionComplete(gProto._this.GetProtoMission(item._proto._priorID, true)._id))
                        {
                            // 퀘스트 타입이 goldGet, cashGet만 미션ID가 달라진다.
                            int value = 0;
                            // The increment depends on the mission type. Currency-style missions
                            // add value1. Zone missions add 1 unless value1 exceeds _requireValue3
                            // or value2 exceeds _requireValue4, where those limits are set. Rank
                            // missions add 1 only when value1 reaches _requireValue1. Every other
                            // type adds count, or else the item's stack count, or else 1.
                            if (item._proto._missionType == missionType.goldGet || item._proto._missionType == missionType.cashGet || item._proto._missionType == missionType.coinGet || item._proto._missionType == missionType.skillPointGet)
                            {
                                value = value1;
                            }
                            else if (item._proto._missionType == missionType.zone || item._proto._missionType == missionType.zoneMulti || item._proto._missionType == missionType.zoneRaid)
                            {
                                // 퀘스트를 위한 조건을 비교하고 fail처리를 한다.
                                if (item._proto._requireValue3 != 0 && value1 > item._proto._requireValue3) { continue; }
                                if (item._proto._requireValue4 > 0 && value2 > item._proto._requireValue4) { continue; }
                                value = 1;
                            }
                            else if (item._proto._missionType == missionType.rank1 || item._proto._missionType == missionType.rank2)
                            {
                                // 퀘스트를 위한 조건을 비교하고 fail처리를 한다.
                                if (item._proto._requireValue1 != 0 && value1 < item._proto._requireValue1) { continue; }
                                value = 1;
                            }
                            else
                            {
                                if (count != 0)
                                {
                                    value = count;
                                }
                                else
                                {
                                    value = itemData != null ? itemData._proto._count : 1;
                                }
                            }
                            // The total sent is absolute: the stored progress plus the increment,
                            // and a counter still at 0 also gets _startValue2. Example: stored 3
                            // and count 2 send 5; stored 0, start value 5 and increment 1 send 6.
                            // With no slot (-1), only the increment is sent.
                            int myIdx = c.GetEmptyMissionIdx(item._missionID);
                            if (myIdx != -1)
                            {
                                value += c._mission_curV[myIdx];

                                if (c._mission_curV[myIdx] == 0)
                                {
                                    value += item._proto._startValue2;
                                }
                            }

                            netPeer._this.SendMissionValue(item._missionID, value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the reward to the matching local total, remembers the mission and shows a localized
    /// popup built from the reward text key, the mission name key "m" + protoID and the amount;
    /// confirming the popup calls RewardOk. The info window is refreshed only while the mission
    /// window is open, and never for exp or item rewards.
    /// </summary>
    public static void Reward(missionData item, int reward)
    {
        if (item._proto._rewardType == itemRewardType.gold)
        {
            netPeer._this._gold += reward;
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_gold"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);

            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
        }
        else if (item._proto._rewardType == itemRewardType.cash)
        {
            netPeer._this._cash += reward;
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_cash"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);

            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
        }
        else if (item._proto._rewardType == itemRewardType.coin)
        {
            // Coins and the three counters below are shorts, so the reward is truncated to short.
            // Reaching the threshold (6 here, then 3, 5 and 3 below) resets the matching netPeer
            // timer to 0.
            netPeer._this._coin += (short)reward;
            if (netPeer._this._coin >= 6) { netPeer._curCoinTime = 0; }
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_coin"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);

            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
            netPeer._this.CancelPrepareAcidPush(false);
        }
        else if (item._proto._rewardType == itemRewardType.intoDS)
        {
            netPeer._this._intoDS += (short)reward;
            if (netPeer._this._intoDS >= 3) { netPeer._curDSTime = 0; }
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_ds"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);

            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
        }
        else if (item._proto._rewardType == itemRewardType.intoIW)
        {
            netPeer._this._intoIW += (short)reward;
            if (netPeer._this._intoIW >= 5) { netPeer._curIWTime = 0; }
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_IW"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);

            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
        }
        else if (item._proto._rewardType == itemRewardType.intoMP)
        {
            netPeer._this._intoMP += (short)reward;
            if (netPeer._this._intoMP >= 3) { netPeer._curMPTime = 0; }
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_MP"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);

            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
        }
        else if (item._proto._rewardType == itemRewardType.skillPoint)
        {
            // Skill points are a byte, so the reward is truncated to byte; this branch requires a
            // current character.
            netPeer._this.GetCurCharData()._skillPoint += (byte)reward;
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_skillPoint"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);
            if (UIManagerGame._this._winMission != null)
            {
                info_win.SetUpdate();
            }
        }
        else if (item._proto._rewardType == itemRewardType.exp)
        {
            netPeer._this.GetCurCharData()._exp += reward;
            _rewardItem = item;
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_exp"), LanguageManager.getText("m" + item._proto._protoID), reward), true, false, RewardOk, null);
        }
        else if (item._proto._rewardType == itemRewardType.item)
        {
            // An unknown item id shows no popup and leaves _rewardItem unchanged.
            protoItem protoItem = gProto._this.GetProtoItem(reward);

            if (protoItem == null) // 아이템이 없으면 스킵
            {
                RewardOk();
                return;
            }

            _rewardItem = item;
            int id = protoItem._protoID;
            // For item-type protos the text key is the id rounded down to a multiple of 10, so
            // 50123 uses the text of 50120.
            if ((protoItem._itemType & itemType.item) != 0)
            {
                id /= 10;
                id *= 10;
            }
            UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("mission_reward_item"), LanguageManager.getText("m" + item._proto._protoID), LanguageManager.getText(id.ToString())), true, false, RewardOk, null);
        }
        else
        {
            // Unhandled reward types still call RewardOk, so _rewardUICorrect is set without a
            // popup.
            RewardOk();
        }
    }
    private static void RewardOk()
    {
        _rewardUICorrect = true;
    }
} // public class missionData
