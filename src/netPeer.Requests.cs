/*
 * Builds and sends the client's requests to the game server, and updates the local state that each
 * request depends on. Server operations go through OpCustom as a byte operation code plus a
 * byte-keyed Dictionary. Room events go through OpRaiseEvent with a Photon Hashtable, sometimes
 * aimed at a given actor list or at ReceiverGroup.All. Many senders first set _status, reset
 * reward or list state, or cut local counters, so later response handling finds the client in the
 * expected phase. The Use* helpers charge solo-zone entry costs locally and restart refill timers;
 * SendGameStartSolo calls them right before it asks the server to start the zone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.Lite;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class netPeer : UnityEngine.MonoBehaviour  ,ExitGames.Client.Photon.IPhotonPeerListener

{
    public bool SendHeartBeat()
    {//3
        // Sends operation 3 with no parameters; the last two flags are true,true like most calls
        // here, while the reconnect, save and apply requests pass true,false.
        return OpCustom((byte)3, null, false, true);
    }

    public bool SendChat(byte type, string chat)
    {//66

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = type;
        Dict[2] = chat;
        return OpCustom(66, Dict, false, true);
    }

    /// <summary>
    /// Coroutine that lets the old peer stay connected for half a second before it is disconnected,
    /// so a reconnection request can be sent first.
    /// </summary>
    public IEnumerator DelayedDisconnect(LitePeer reconPeer)
    {
        yield return new WaitForSeconds(0.5f);
        reconPeer.Disconnect();
    }
    public bool SendReconnection()
    {
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        // The peer ID saved earlier is the only parameter the server gets to find the session to
        // restore.
        Dict[1] = _savePeerID;
        if (_reconPeer != null)
        {
            // 기존 접속을 끊지 않으면 금방 다시 DisConnect 를 하는 상황이 왔을때 복원실패 된다.
            StartCoroutine(DelayedDisconnect(_reconPeer));
            // Clearing the field after scheduling stops a later reconnection attempt from
            // scheduling the same old peer a second time.
            _reconPeer = null;
        }
        // Resets the retry counter so each explicit reconnection starts counting from zero.
        _reconTry = 0;
        _AlreadyDisconnectPopup = true; // 복원시 자신이 끊을때도 DisconnectPopup 이 보이지 않도록 
        return OpCustom((byte)13, Dict, true,false);
    }
    public bool SendSavePeer()
    {
        // The current account ID is copied to _saveID before the null check, so a null account
        // also clears any saved ID and sends nothing.
        _saveID = _accountID;
        if (_saveID == null)
            return false;

        _AlreadyDisconnectPopup = true; // 보관시 자신이 끊을때도 DisconnectPopup 이 보이지 않도록
        return OpCustom((byte)18, null, true, false);
    }
    public bool SendApplyPeer()
    {
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        // Restoring a saved peer is keyed by the account ID under key 1, while saving sends no
        // parameters at all.
        Dict[1] = _accountID;
        _AlreadyDisconnectPopup = true; // 복원시 자신이 끊을때도 DisconnectPopup 이 보이지 않도록 
        return OpCustom((byte)19, Dict, true, false);
    }

    public bool SendCreateAccount(string id, string pw, bool chkID, out int error)
    {
        // error stays 0 for every outcome except a badly formed ID, where it becomes 1, so callers
        // can tell a validation failure from a send failure.
        error = 0;

        // The ID is trimmed on both sides and then stripped of null and CR characters; the
        // password below only gets the null/CR pass, so its spaces are kept.
        id = gu.CutStringLRSpace(id);
        id = gu.CutStringNullCR(id);

        if (chkID && !gu.IsCorrectIDString(id))
        {
            error = 1;
            return false;
        }

        pw = gu.CutStringNullCR(pw);

        // Status and local player are reset before the send, so the account-creation response is
        // handled as a fresh session.
        _status = ClientStatus._tryCreateAccount;
        _localPlayer = null;
        _debugQuickJoin = false;
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[2] = id;
        Dict[3] = pw;
        Dict[4] = (byte)0;
        // The push registration ID is added under key 5 only when one exists and the push option
        // is on; otherwise key 5 is left out entirely.
        if (GCM_RegID().Length > 0 && SaveData._optPush)
            Dict[5] = GCM_RegID(); // push
        Dict[6] = DateTime.Now.Ticks;
        // The country value is sent once and then cleared, so a later account creation sends key 7
        // only if _country is set again; SendLogin keeps it.
        if (_country != null)
        {
            Dict[7] = _country;
            _country = null;
        }
        // The cleaned ID and password are kept locally, which is what SendApplyPeer and
        // SendSavePeer later read through _accountID.
        _accountID = id;
        _accountPW = pw;

        return OpCustom((byte)21, Dict, true, true);
    }

    public bool SendLogin(bool sendGcmID, string id, string pw, byte dupType, bool chkID, out int error, int serverID = 0)
    {
        error = 0;
        // A login already in progress blocks a second one; these early exits return false with
        // error still 0.
        if (_status == ClientStatus._tryLogin)
            return false;
        if (id == null || id.Length == 0)
            return false;
        if (pw == null || pw.Length == 0)
            return false;

        id = gu.CutStringNullCR(id);
        if (chkID && !gu.IsCorrectIDString(id))
        {
            error = 1;
            return false;
        }
        pw = gu.CutStringNullCR(pw);

        _status = ClientStatus._tryLogin;

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[2] = id;
        Dict[3] = pw;
        Dict[8] = (Byte)0;
        // Key 4 is always present: the push ID when all three conditions hold, otherwise
        // gu._strEmpty, unlike account creation which drops the key.
        Dict[4] = sendGcmID && GCM_RegID() != null && SaveData._optPush ? GCM_RegID() : gu._strEmpty;
        Dict[5] = dupType;
        if (sendGcmID)
            Dict[33] = DateTime.Now.Ticks;

        if (_country != null)
        {
            Dict[7] = _country;
        }

        // The default serverID of 0 means key 6 is left out, so the server picks its own target.
        if (serverID != 0)
            Dict[6] = serverID;

        _accountID = id;
        _accountPW = pw;
        // Login item progress starts at 0 of -1, so response handling can tell the item count has
        // not arrived yet.
        _login_curItem = 0;
        _login_numItem = -1;
        return OpCustom((byte)22, Dict, true, true);
    }

    #region GooglePurchase
    public bool SendItemStep(int step, string name, GooglePurchaseTemplate purchase = null)
    {//65
        // Step 1 forces a full garbage collection and waits for finalizers before the purchase
        // flow starts; any other step that equals _threadUpdateTime resets the in-app reward state
        // instead.
        if (step == 1)
        {
            // 가비지 컬렉션
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        else if(_threadUpdateTime == step)
        {
            ResetReward(ResetType.InApp);
        }

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();

        Dict[1] = (byte)step;

        // Without a purchase record only the name goes under key 2; with one, key 2 holds the SKU
        // and keys 3 to 5 carry the order, payload and signature.
        if (purchase == null)
        {
            Dict[2] = name;
        }
        else
        {
            Dict[2] = purchase.SKU;
            Dict[3] = purchase.orderId;
            Dict[4] = purchase.developerPayload;
            Dict[5] = purchase.signature;
        }

        return OpCustom((byte)65, Dict, true, true);
    }

    public bool SendItemStep(int step, string name, string sku, string orderId, string developerPayload, string signature)
    {//65
        if (step == 1)
        {
            // 가비지 컬렉션
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        else if (_threadUpdateTime == step)
        {
            ResetReward(ResetType.InApp);
        }

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();

        Dict[1] = (byte)step;

        // Key 2 is assigned the name here and then assigned the SKU on the next statement, so the
        // value sent under key 2 is always the SKU.
        if (name != null)
        {
            Dict[2] = name;
        }
        
        Dict[2] = sku;
        Dict[3] = orderId;
        Dict[4] = developerPayload;
        Dict[5] = signature;

        return OpCustom((byte)65, Dict, true, true);
    }
    #endregion

    public bool SendAddPushID()
    {
        // Push registration and removal are both skipped, returning false, when there is no
        // registration ID or it is empty.
        string regID = GCM_RegID();
        if (regID == null || regID.Length == 0)
            return false;

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = regID;

        // Adding a push ID also sends the current local time in ticks; removal sends the ID alone.
        Dict[2] = DateTime.Now.Ticks;

        return OpCustom((byte)67, Dict, true, true);
    }

    public bool SendDeletePushID()
    {
        string regID = GCM_RegID();
        if (regID == null || regID.Length == 0)
            return false;

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = regID;

        return OpCustom((byte)68, Dict, true, true);
    }

    public bool SendCouponEvent(byte type, int key)
    {//69

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = type;
        Dict[2] = key;

        return OpCustom((byte)69, Dict, true, true);
    }

    public bool SendInstallEvent(int key, bool first)
    {//72
        // Subtraction binds tighter than the shift, so this is 1 << (key - 1): key 1 gives bit 1,
        // key 3 gives 4, key 5 gives 16.
        key = 1 << key - 1;

        // _install is a bitmask of events already reported; a set bit makes the call return false
        // without sending, so each event key is sent at most once per value of _install.
        if ((_install & key) != 0) // 이미 보냈음
            return false;

        // The bit is set before the send, so a failed send still marks the event as reported.
        _install |= key;
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = key;
        Dict[2] = first ? (byte)1 : (byte)0;

        return OpCustom((byte)72, Dict, true, true);
    }

    public bool SendCharStat()
    {
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        // The four base stats are narrowed to short; the seven derived stats are sent with
        // whatever types the player fields have.
        Dict[1] = (short)_localPlayer._physical;
        Dict[2] = (short)_localPlayer._mental;
        Dict[3] = (short)_localPlayer._attPoint;
        Dict[4] = (short)_localPlayer._dex;
        Dict[5] = _localPlayer._moveSpeed;
        Dict[6] = _localPlayer._attSpeed;
        Dict[7] = _localPlayer._critical;
        Dict[8] = _localPlayer._attAccuracy;
        Dict[9] = _localPlayer._freeze;
        Dict[10] = _localPlayer._infection;
        Dict[11] = _localPlayer._luck;
        // Keys 12 to 19 carry the avatar proto IDs of equip slots 0 to 7, each narrowed to short.
        for (int i = 0; i < 8; i++)
            Dict[(byte)(12 + i)] = (short)_localPlayer.GetEquipAvatarProtoID(i);

        //애완 견
        short equip_tty = 0;
        // Only satellite proto IDs 8310 and 8320 with levels 0 to 2 give a code, 10 to 12 or 20 to
        // 22; any other ID or level sends 0 under key 20.
        if (_localPlayer._equipSatellitePID1 == 8310)
        {
            if (_localPlayer._equipSatelliteLv1 == 0)
                equip_tty = 10;
            else if (_localPlayer._equipSatelliteLv1 == 1)
                equip_tty = 11;
            else if (_localPlayer._equipSatelliteLv1 == 2)
                equip_tty = 12;
        }
        else if (_localPlayer._equipSatellitePID1 == 8320)
        {
            if (_localPlayer._equipSatelliteLv1 == 0)
                equip_tty = 20;
            else if (_localPlayer._equipSatelliteLv1 == 1)
                equip_tty = 21;
            else if (_localPlayer._equipSatelliteLv1 == 2)
                equip_tty = 22;
        }
        Dict[(byte)(20)] = (short)equip_tty; //무게추 펫

        return OpCustom((byte)74, Dict, true, true);
    }

    public bool SendOtherCharStat(string name, long charId = 0)
    {
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        // The character ID is always sent; the name is added under key 3 only when the ID is 0, so
        // a lookup by ID needs no name.
        Dict[2] = (long)charId;

        if(charId == 0) Dict[3] = name;
        return OpCustom((byte)73, Dict, true, true);
    }
    public bool SendOtherCharStat2(int actorID)
    {//49
        // Event 49 is raised with the given actor as the only entry of the target list.
        return OpRaiseEvent((byte)49, null, true, 0, new int[] { actorID });
    }

    public bool SendTutorialStep(byte step, byte Class = 0xff)
    {
        _tutorialStep = step;
        // 0xff means no class; any other value is ORed into the accumulated class mask, so bits
        // set by earlier calls stay set. For example, mask 0x01 plus Class 0x04 gives 0x05.
        if (Class != 0xff)
            _tutorialClass |= Class;

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = _tutorialStep;
        Dict[2] = _tutorialClass;

        return OpCustom((byte)57, Dict, true, true);
    }

    public bool SendEventID(byte id)
    {//58
        // The event ID is stored locally before the send, so it reflects the last request whether
        // or not the send succeeds.
        _eventId = id;

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = id;

        return OpCustom((byte)58, Dict, true, true);
    }
    
    public bool SendReqDailyGift()
    {//59
        // Bit 0x80 of _daily_gift marks a gift that can be claimed; without it nothing is sent.
        // The bit is cleared before sending, e.g. 0x85 becomes 0x05, so a second call returns
        // false.
        if ((_daily_gift & 0x80) == 0)
            return false;

        _daily_gift &= 0x7f;
        ResetReward(ResetType.DailyGift);
        return OpCustom((byte)59, null, true, true);
    }

    public bool SendReqGetCoin()
    {//48
        return OpCustom((byte)(48), null, true, true);
    }

    public bool SendReqGetDS()
    {//49
        return OpCustom((byte)(49), null, true, true);
    }

    public bool SendReqGetIW()
    {
        return OpCustom((byte)(50), null, true, true);
    }

    public bool SendReqGetMP()
    {//71
        return OpCustom((byte)71, null, true, true);
    }

    public bool SendReqMyRank()
    {//60
        // The pending flag is raised before the request, so response handling can tell the rank
        // data was asked for.
        _reqMyRank = 1;
        return OpCustom((byte)60, null, true, true);
    }

    public bool SendReqRankList(int rankType)
    {//61
        // Only rank types 1 and 2 set a pending flag, but any type is sent: the opcode is 60 +
        // rankType, so type 1 sends 61 and type 2 sends 62.
        if (rankType == 1)
            _reqRank1List = 1; // gold
        if (rankType == 2)
            _reqRank2List = 1;// cash
        return OpCustom((byte)(61 + rankType - 1), null, true, true);
    }

    public bool SendCreateChar(string name, int classId)
    {//25
        // Refuses a second create while gu._time still holds the value recorded by the last
        // attempt, so repeated taps in the same time step send only one request.
        if (_charCreateTime == gu._time) {
			return false;
		}
        _charCreateTime = gu._time;

        // Status, chosen index and the item and mission lists are reset before the name check, so
        // an invalid name still leaves them cleared while returning false.
        _status = ClientStatus._tryCreateChar;
        _chooseCharIdx = -1;
        gProto._this.DeleteItemListAll();
        gProto._this.DeleteMissionListAll();

        name = gu.CutStringLRSpace(name);
        name = gu.CutStringNullCR(name);
        if (!gu.IsCorrectNameString(name))
            return false;
        
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[2] = name;
        Dict[3] = (byte)classId;
        return OpCustom((byte)25, Dict, true, true);
    }

    public bool SendDeleteChar(int deleteIdx)
    {//26
        _status = ClientStatus._tryDeleteChar;
        _chooseCharIdx = -1;
        gProto._this.DeleteItemListAll();
        gProto._this.DeleteMissionListAll();

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        // The character index is narrowed to a byte, so only indices 0 to 255 can be sent as
        // given.
        Dict[2] = (byte)deleteIdx;
        return OpCustom((byte)26, Dict, true, true);
    }

    public bool SendChooseChar(int chooseIdx)
    {//29
        _status = ClientStatus._tryChooseChar;
        _chooseCharIdx = chooseIdx;
        // Marks the character's stats as stale, so the next solo start or stage load sends
        // SendCharStat first.
        _statUpdate = true;
        gProto._this.DeleteItemListAll();

        // Parent 값을 설정해야함

        itemData.ResetAll(_listItemData);
        // Items are reset and given the chosen character as parent before they are added back;
        // GetCurCharData must already resolve to that character.
        itemData.SetAllParent(GetCurCharData()._id, _listItemData);

        for (int i = 0, iMax = _listItemData.Count; i < iMax; i++) // add를 계속하면 로딩에 시간이 오래 걸림
            gProto._this.AddItemList(GetCurCharData(), _listItemData[i], i == iMax - 1 ? 1 : 0);

        gProto._this.DeleteMissionListAll();
        // Mission images are freed before the missions are reloaded for the chosen character and
        // added back with the same last-entry flag.
        foreach(missionData md in _listMissionData)
            md.FreeImage();
        missionData.ReloadAll(GetCurCharData(), _listMissionData);
        for (int i = 0, iMax = _listMissionData.Count; i < iMax; i++) //add를 계속하면 로딩에 시간이 오래 걸림
        {
            gProto._this.AddMissionList(_listMissionData[i], i == iMax - 1 ? 1 : 0);
        }

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = (byte)chooseIdx;
        return OpCustom((byte)29, Dict, true, true);
    }

    public bool SendCreateItem(int protoId)
    {//30
        protoItem pitem = gProto._this.GetProtoItem(protoId);

        if (pitem == null)
        {
            return false;
        }

        // 윈도우 오브 골드
        charData chaData = GetCurCharData();
        // Without a current character the price checks are skipped and the request is sent.
        if (chaData == null)
        { }
        else
        {
            // If gold or cash is short for this level, the buy window is closed and a store window
            // opens instead; the method returns true without sending operation 30.
            if (_gold < pitem.GetBuyPrice(chaData._level))
            {
                if (UIManagerGame._this._winGameStoreBuy != null)
                {
                    UIManagerGame._this._winGameStoreBuy.CloseWin();
                }
                UIManagerGame._this.CreateWin_GotoStore(9300, "#gotoStore_msg13");
                return true;
            }
            if (_cash < pitem.GetCashBuyPrice(chaData._level))
            {
                if (UIManagerGame._this._winGameStoreBuy != null)
                {
                    UIManagerGame._this._winGameStoreBuy.CloseWin();
                }
                UIManagerGame._this.CreateWin_GotoStore(9400, "#gotoStore_msg14");
                return true;
            }
        }


        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[11] = (short)protoId;
        return OpCustom((byte)30, Dict, true, true);
    }

    public bool SendDeleteItem(long id)
    {//31
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        // Item operations put the item key under key 9; skill and upgrade requests below add one
        // more byte value under keys 21 and 22.
        Dict[9] = id; //param0 = item key , param8 = char key
        return OpCustom((byte)31, Dict, true, true);
    }

    public bool SendDisasmItem(long id1, long id2, long id3, long id4, long id5)
    {//32
        // Disassembly reward state is reset before the five item keys go under keys 28 to 32.
        ResetReward(ResetType.Disasm);
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[28] = id1;
        Dict[29] = id2;
        Dict[30] = id3;
        Dict[31] = id4;
        Dict[32] = id5;
        return OpCustom((byte)32, Dict, true, true);
    }

    public bool SendSkillLevel(long id, byte skillLevel)
    {//34
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[9] = id;
        Dict[21] = skillLevel;
        return OpCustom((byte)34, Dict, true, true);
    }

    public bool SendUpgradeItem(long id, byte upgrading)
    {//35
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[9] = id;
        Dict[22] = upgrading;
        return OpCustom((byte)35, Dict, true, true);
    }

    public bool SendUseItem(long id)
    {//36
        // Use and solo pickup are refused with false while introChar._isRunning is set.
        if (introChar._isRunning)
            return false;
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[9] = id;
        return OpCustom((byte)36, Dict, true, true);
    }
    public bool SendPickUpItem(int dropId)
    {//29
        Hashtable h = new Hashtable();
        // The drop ID is narrowed to a byte, so 300 would be sent as 44; the solo variant below
        // does the same under key 12.
        h.Add((byte)12, (byte)(int)dropId);
        return OpRaiseEvent((byte)29, h, true, 0); // 주워서.. 뿌리자..
    }
    public bool SendPickUpItemSolo(int dropId)
    {//55
        if (introChar._isRunning)
            return false;

        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[12] = (byte)(int)dropId;
        return OpCustom((byte)55, Dict, true, true);
    }

    public bool SendCharBan(int charID)
    {//34
        // Ban requests only go out in _inGame1, while the event-flag and end-group events below
        // only go out in _inGame2; otherwise they return false.
        if (_status != ClientStatus._inGame1)
            return false;

        Hashtable h = new Hashtable();

        h.Add((byte)4, (short)charID);
        // Raised to ReceiverGroup.All, with the character ID narrowed to short under key 4.
        return OpRaiseEvent((byte)34, h, true, 0, ReceiverGroup.All);
    }

    public bool SendEventFlag(eventFlag flag)
    {//46
        if (_status != ClientStatus._inGame2)
            return false;

        Hashtable h = new Hashtable();
        h.Add((byte)29, (byte)(int)flag);
        return OpRaiseEvent((byte)46, h, true, 0);
    }

    public bool SendEndGroupEvent(int groupID)
    {//47
        if (_status != ClientStatus._inGame2)
            return false;

        Hashtable h = new Hashtable();
        h.Add((byte)30, (byte)groupID);
        return OpRaiseEvent((byte)47, h, true, 0);
    }

    public void SendJoinLobby()
    {//225
        // Entering the lobby clears solo mode and the cached room list before the join, so the
        // list is rebuilt from the new lobby's data.
        _status = ClientStatus._tryJoinLobby;
        _soloPlay = false;
        _gameRoomList.Clear();
        OpJoin(_lobbyName, null, true);
    }

    public bool SendJoinFromLobby(bool create, string gameName, string password, int maxUser, int zoneID,
        int paramA, int paramB, int paramC)
    {//255
        _status = ClientStatus._tryJoinGame;
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();

        // The join carries the lobby name, the room name, the create flag, the password and the
        // zone under the keys the join operation reads; the room name is also kept in _gameName.
        Dict[242] = _lobbyName;

        Dict[255] = gameName;
        _gameName = gameName;
        Dict[2] = create;
        Dict[3] = password;
        Dict[5] = (short)zoneID;

        charData chaData = GetCurCharData();
        // Name, class and level of the current character go in a nested Hashtable under key 249;
        // GetCurCharData must return a character here.
        Hashtable h = new Hashtable();
        h.Add((byte)1, chaData._name);
        h.Add((byte)2, chaData._class);
        h.Add((byte)3, chaData._level);
        Dict[249] = h;

        Dict[250] = (bool)true;

        return OpCustom(255, Dict, true, true);
    }

    public void SendLeaveRoom()
    {
        // Status changes to _tryLeaveGame only when a local player exists; Reset runs after
        // OpLeave in every case.
        if (_localPlayer != null)
            _status = ClientStatus._tryLeaveGame;
        OpLeave(null, true);
        Reset();
    }

    public bool SendReqClientInfo(byte tick)
    {//17
        // Setting the collect timer to 1.0 starts the wait for client-info replies to the tick
        // sent under key 1.
        _checkGameMasterCollectTime = 1.0f;
        Hashtable h = new Hashtable();
        h.Add((byte)1, tick);
        return OpRaiseEvent((byte)17, h, true, 0);
    }

    public bool SendGetClientInfo()
    {//18
        Hashtable h = new Hashtable();
        // The reply echoes the local player's check tick along with its latency/score/fps value,
        // and passes false where most events pass true.
        h.Add((byte)1, _localPlayer._checkTick);
        h.Add((byte)2, _localPlayer._netLatency_systemScoreFps);
        return OpRaiseEvent((byte)18, h, false, 0);
    }

    public bool SendSetGameMasterClient(int actorID, byte action)
    {//19
        Hashtable h = new Hashtable();
        h.Add((byte)1, (int)actorID);
        h.Add((byte)2, action);
        return OpRaiseEvent((byte)19, h, true, 0);
    }

    public bool SendAppPause(bool pause, int id = 0)
    {//20, 21
        // Any solo play mode other than the default returns true without raising an event, so
        // callers treat it as sent.
        if (_soloGamePlayMode != default(SoloGamePlayMode))
            return true;

        if (id == 0)
            return OpRaiseEvent((byte)(pause ? 20 : 21), null, true, 0);
        else return OpRaiseEvent((byte)(pause ? 20 : 21), null, true, 0, new int[] { id });
    }

    public bool SendPlayerAliveSignal()
    {//48
        return OpRaiseEvent((byte)48, null, false, 0);
    }

    public bool SendGameChooseZone(short zoneID)
    {//15
        Hashtable h = new Hashtable();
        h.Add((byte)1, zoneID);
        return OpRaiseEvent((byte)15, h, true, 0);
    }

    public bool SendGameReady(bool ready, int id)
    {//9
        if (_localPlayer == null)
            return false;

        // The local ready flag is set before sending, so it changes even if the event fails.
        _localPlayer._readyGame = ready;
        Hashtable h = new Hashtable();
        h.Add((byte)1, ready);
        if (id == 0)
            return OpRaiseEvent((byte)9, h, true, 0);
        else return OpRaiseEvent((byte)9, h, true, 0, new int[] { id });
    }

    public bool SendCharSlot()
    {//10
        if (_localPlayer == null)
            return false;
        Hashtable h = new Hashtable();
        // Exactly four slot values are sent, _userIdx[0] to _userIdx[3], so the array needs at
        // least four entries.
        h.Add((byte)1, _userIdx[0]);
        h.Add((byte)2, _userIdx[1]);
        h.Add((byte)3, _userIdx[2]);
        h.Add((byte)4, _userIdx[3]);
        return OpRaiseEvent((byte)10, h, true, 0);
    }

    public bool SendGameStart()
    {//11
        // The flag is set before the send and is set again by SendGameStartSolo.
        _sendGameStart = true;
        return OpRaiseEvent((byte)11, null, true, 0, ReceiverGroup.All);
    }

    public int GetNeedCoin(int zoneId) //60 ~ 69
    {
        // Returns the coin cost of the zone level whose key is the zone ID itself; the zone proto
        // must exist for the ID.
        protoZone proto = gProto._this.GetProtoZone(zoneId);
        // 첫번째 층의 필요코인
        return proto.GetLevel(zoneId)._needCoin;
    }

    public bool UseCoin(int zoneId)
    {
        int needCoin = GetNeedCoin(zoneId);  // 코인의 갯수인 모양
        // A balance equal to the cost takes the else branch: coins go to 0 and SetPrepareAcidPush
        // runs. A shortfall is clamped to 0 the same way.
        if (_coin > needCoin)
        {
            _coin -= (short)needCoin;
        }
        else
        {
            _coin = 0;
            SetPrepareAcidPush();
        }

        // Restarts the refill timer only when this use drops the count from at least 6 to below 6.
        // Coins 7 minus 3 gives 4, so the timer resets; 4 minus 3 gives 1, and 1 + 3 is below 6,
        // so it is kept.
        if (_coin + needCoin >= 6 && _coin < 6)
        {
            // +200 은 사용했던 코인의 생산시간 때문이다.
            _curCoinTime = _sysTickCount + (_make1CoinTime + 200);
        }

        return true;
    }

    public bool UseIntoDS()
    {
        int needIntoDS = 1;  // 코인의 갯수인 모양
        // With two or more entries one is used. With exactly one the count goes to 0 at no cost.
        // With none, _DSNeedCash is charged, clamped so cash never goes below 0.
        if (_intoDS > needIntoDS)
        {
            _intoDS -= (short)needIntoDS;
        }
        else
        {
            if (_intoDS == 0)
            {
                _cash -= gProto._this._DSNeedCash;
                if (_cash < 0)
                    _cash = 0;
            }
            _intoDS = 0;
        }

        // Same crossing rule as coins with a threshold of 3: going from 3 or more to below 3
        // restarts the timer with a fixed interval.
        if (_intoDS + needIntoDS >= 3 && _intoDS < 3)
        {
            // +200 은 사용했던 코인의 생산시간 때문이다.
            _curDSTime = _sysTickCount + (1800000 + 200);
        }

        return true;
    }

    public bool UseIntoIW()
    {
        int needIntoIW = 1;  // 코인의 갯수인 모양
        // Same rule as the DS entry, but charged with _IWNeedCash and using a threshold of 5 and
        // the _make1IWTime interval.
        if (_intoIW > needIntoIW)
        {
            _intoIW -= (short)needIntoIW;
        }
        else
        {
            if (_intoIW == 0)
            {
                _cash -= gProto._this._IWNeedCash;
                if (_cash < 0)
                    _cash = 0;
            }
            _intoIW = 0;
        }

        if (_intoIW + needIntoIW >= 5 && _intoIW < 5)
        {
            // +200 은 사용했던 코인의 생산시간 때문이다.
            _curIWTime = _sysTickCount + (_make1IWTime + 200);
        }

        return true;
    }

    public bool UseIntoMP()
    {

        int needIntoMP = 1;  // 코인의 갯수인 모양


        if (_intoMP > needIntoMP)
        {
            _intoMP -= (short)needIntoMP;
        }
        else
        {
            // With no entries left, the MP entry is paid in coins with the same clamp,
            // SetPrepareAcidPush call and 6-coin timer rule as UseCoin.
            if (_intoMP == 0)
            {
                int _MPNeedCoin = (short)gProto._this._MPNeedCoin;
                if (_coin > _MPNeedCoin)
                {
                    _coin -= (short)_MPNeedCoin;
                }
                else
                {
                    _coin = 0;
                    SetPrepareAcidPush();
                }

                if (_coin + _MPNeedCoin >= 6 && _coin < 6)
                {
                    // +200 은 사용했던 코인의 생산시간 때문이다.
                    _curCoinTime = _sysTickCount + (_make1CoinTime + 200);
                }
            }

            _intoMP = 0;

        }
        // The MP refill timer follows the threshold-3 rule of the DS entry.
        if (_intoMP + needIntoMP >= 3 && _intoMP < 3)
        {
            // +200 은 사용했던 코인의 생산시간 때문이다.
            _curMPTime = _sysTickCount + (1800000 + 200);
        }

        return true;
    }



    public bool SendGameStartSolo(int zoneId, bool immStartSolo)
    {//51
        // Solo start runs with no server round trip first: status, stat push, flags and the local
        // player are all set up before operation 51 is sent.
        _status = ClientStatus._inGame2;
        if (_statUpdate)
        {
            _statUpdate = false;
            SendCharStat();
        }

        _soloPlay = true;
        _immStartSolo = immStartSolo;
        _soloGamePlayMode = SoloGamePlayMode.None;

        // The seed keeps the low 8 bits of the tick count, so it is always 0 to 255.
        _rndSeed = _sysTickCount & 0xff;

        // 이미 해서 의미 없지만 게임을 플레이 하지 않았을 때 0을 설정하기 위해서 남겨둔다.
        _getGold = 0;
        _getExp = 0;
        _resultScore = 0;
        _resultHonor = 0;

        _localPlayer = null;
        // The solo local player is created with actor ID 1 and the current character's name, and
        // the actor list is emptied because no other actors exist.
        _localPlayer = new netPlayer(1, GetCurCharData()._name, true);
        _localPlayer._readyStage = true;

        _isGameStart = true;
        _isStageAllLoad = true;
        _sendGameStart = true;
        _loadingTime = 0.0f;

        _diceItem.Clear();
        _pickItem.Clear();
        ResetReward(ResetType.Game);
        _actorIdInGame = new int[0];


        protoZone zonedata = gProto._this.GetProtoZone(zoneId);
        // Entry is charged by zone type: DS and IW zones use their own counters, every other type
        // uses the zone's coin cost. The cost is taken before the send, so a false return leaves
        // it spent.
        if (zonedata._zoneType == zoneType.DS)
        {
            UseIntoDS();
        }
        else if (zonedata._zoneType == zoneType.IW)
        {
            UseIntoIW();
        }
        else
        {
            UseCoin(zoneId);
        }

        _curZoneProtoID = zoneId;
        Dictionary<byte, System.Object> Dict = new Dictionary<byte, System.Object>();
        Dict[1] = (short)zoneId;
        return OpCustom((byte)51, Dict, true, true);
    }

    public bool SendGameStageLoadOk()
    {//12x
        // Needs a peer in the Connected state; pending character stats are sent first so the
        // server has them before the stage-load event.
        if ((_peer == null) || ((ExitGames.Client.Photon.PhotonPeer)_peer).PeerState != PeerStateValue.Connected)
            return false;

		if (_statUpdate) {
			_statUpdate = false;
			SendCharStat();
		}

		Hashtable h = new Hashtable();
        // The game start time in milliseconds goes to every actor under key 1.
        h.Add((byte)1, _gameStartTimeMS);
        return OpRaiseEvent((byte)12, h, true, 0, ReceiverGroup.All);
    }

    public bool SendGameEnd()
    {//13
        if (_peer == null)
            return false;
        return OpRaiseEvent((byte)13, null, true, 0, ReceiverGroup.All);
    }

    public bool SendSelRewardItem()
    {//16
        if (_localPlayer == null)
            return false;
        // The local player's selection flag is set before event 16 is raised; without a local
        // player nothing is sent.
        _localPlayer._selRewardItem = true;
        return OpRaiseEvent((byte)16, null, true, 0);
    }

    public bool SendGameZoneReset(int nextZoneID)
    {//14
        if (_peer == null)
            return false;
        Hashtable h = new Hashtable();
        // The next zone ID is narrowed to short and raised to all actors.
        h.Add((byte)1, (short)nextZoneID);
        return OpRaiseEvent((byte)14, h, true, 0, ReceiverGroup.All);
    }

    public bool SendGameEndSolo()
    {//52
        // A second call while status is already _goMapSelect returns false without sending, which
        // stops a repeat end request.
        if (_status == ClientStatus._goMapSelect)
            return false;

        // DS and IW zones both set _gameDS; every other zone goes to map selection. A debug quick
        // step of -2 then overrides this to game-type selection and resets the step.
        if (SceneGame._game._appManager._protoZone._zoneType == zoneType.DS)
        {
            _status = ClientStatus._gameDS;
        }
        else if (SceneGame._game._appManager._protoZone._zoneType == zoneType.IW)
        {
            _status = ClientStatus._gameDS;
        }else {
            _status = ClientStatus._goMapSelect;
        }

        if (_debugQuickStep == -2)
        {
            _debugQuickStep = 0;
            _status = ClientStatus._gameTypeSelect;
        }
        // Status is already changed when a missing peer returns false here; Reset and the
        // end-scene flag are only applied when a request is actually sent.
        if (_peer == null)
            return false;
        Reset();
        _sceneLoad_EndGame = true;
        return OpCustom((byte)52, null, true, true);
    }
}
