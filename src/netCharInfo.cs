/*
 * Synchronizes one game character over Photon. Send methods quantize the character's angle,
 * position, velocity, HP, death, attacks, NPC moves and targets, and structure actions into
 * byte-keyed Hashtables and raise them as events. The matching Recv methods decode the same keys
 * into the RecvAction and moveRigidEle fields shared with the character. Static methods handle
 * appearance and rebirth, where the receiver may not have a character yet. Every receiver of a
 * packet carrying key 5 calls SetManageID first to settle which client manages the character. On
 * receive, deferred NPC and structure commands are replaced only by a newer execution time.
 */
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Key numbers are shared by each send and receive pair: 4 character id, 5 managed id, 6 command, 7
/// send time, 8 execute time, 11 angle, 13 to 15 position, 16 to 18 velocity, 22 attack hash code,
/// 23 attack id, 26 target id. Receivers unbox with exact casts, so each key must be added with the
/// same type its reader casts to (short, int or byte); a different boxed type makes the cast throw.
/// </summary>
public class netCharInfo
{
    /// <summary>
    /// The character this instance sends for and applies received state to; every Recv instance
    /// method returns early when it is null.
    /// </summary>
    public charBase _obj;
    /// <summary>
    /// Taken from _obj in the constructor; holds the deferred NPC command slots, the NPC move queue
    /// and the last received attack id written below.
    /// </summary>
    public moveRigidEle _moveRigid;
    /// <summary>
    /// Server time of this instance's latest send, set by every Send instance method that gets past
    /// its guards except SendCharPosDir; it stays 0 until then, which keeps SetManageID's timing
    /// branch from adopting an incoming id before this client has sent anything.
    /// </summary>
    public int _sendActionTimeMS = 0;
    /// <summary>
    /// Read once from _moveRigid._rAction in the constructor and written by most methods here.
    /// </summary>
    public RecvAction _rAction;

    /// <summary>
    /// _moveRigid and _rAction stay null when obj has no _moveRigid; methods that use them need
    /// such an obj, and only RecvCharDeath checks for the null case.
    /// </summary>
    public
    netCharInfo(charBase obj)
    {
        _obj = obj;

        if (obj._moveRigid != null)
        {
            _moveRigid = _obj._moveRigid;
            _rAction = _moveRigid._rAction;
        }
    }

    /// <summary>
    /// Returns the execute time unchanged; every receiver that stores a deferred or queued time
    /// passes it through here, so received times are used as sent.
    /// </summary>
    int
    GetExeTimeMS(int exeTimeMS)
    {
        return exeTimeMS;
    }

    /// <summary>
    /// Reconciles _obj._managedID with the managed id a remote client sent in key 5. A negative
    /// short (high bit set), or the local player's own id, is taken at once as a marked id.
    /// Otherwise, for characters not force-attacking and not IsSelectObj (or a player that is
    /// paused or not responding), a change is considered only when this client has sent before and
    /// the packet was sent after its last send.
    /// </summary>
    void
    SetManageID(Hashtable recv, int recvSendTime)
    {
        // Key 5 must hold a short. Example: (short)0x8005 is negative, so maID & 0x8000 is nonzero
        // and the first branch stores 5 with int.MinValue or'ed in.
        short              maID = (short)recv[(byte)5];

        if (((maID & 0x8000) != 0) ||
            (_obj.IsPlayer() &&
             _obj._charID == (maID & 0x7fff)))
        {
            // The int's sign bit marks the id while the low 15 bits keep the id itself.
            _obj._managedID = (maID & 0x7fff) | int.MinValue;
        }
        else if (_obj.IsForceAttack() == false &&
                 (_obj.IsSelectObj() == false ||
                  (_obj.IsPlayer() &&
                   _obj._playerInfo != null &&
                   (_obj._playerInfo._appPause ||
                    _obj.IsNoResponse(0)))))
        {
            // Example: last send at 5000 and a packet sent at 5100 passes; a packet sent at 4900,
            // or any packet before this client's first send, leaves the id alone.
            if (_sendActionTimeMS > 0 && recvSendTime > _sendActionTimeMS)
            {
                // While the game master manages the character, an incoming id other than the
                // master's is ignored.
                if (_obj.IsManaged() &&
                    netPeer._gameMasterID == _obj.GetManagedID() &&
                    netPeer._gameMasterID != maID)
                {
                    // skip
                }
                else if (_obj.IsManaged() &&
                         netPeer._gameMasterID == maID)
                {
                    // An incoming id equal to the game master's is adopted when the character is
                    // managed.
                    _obj._managedID = netPeer._gameMasterID;
                }
                else if (_obj.GetManagedID() > maID)
                {
                    // Otherwise the smaller id wins: if GetManagedID() returns 7 and key 5 holds
                    // 3, the id becomes 3; a 9 changes nothing.
                    _obj._managedID = maID;
                }
            }
        }
    }

    /// <summary>
    /// Static send of a character's appearance. Non-rebirth packets go only to dstActors and need
    /// at least one; rebirth packets need no actor list and go reliably, uncached, to every
    /// receiver. Nothing is sent without a peer or before the local player is ready for the stage.
    /// </summary>
    public static void
    SendCharInfo(bool rebirth, int id, Vector3 pos, float angle,
                 int curContinue, int[] dstActors)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false ||
            (rebirth == false && (dstActors == null || dstActors.Length < 1)))
        {
            return;
        }

        Hashtable          h;

        h = new Hashtable();

        // Quantized to shorts by gu; RecvCharInfo decodes them with the matching ToFloat calls.
        h.Add((byte)4, (short)id);
        h.Add((byte)11, gu.ToShortAngle(angle));
        h.Add((byte)13, gu.ToShortPosition(pos.x));
        h.Add((byte)14, gu.ToShortPosition(pos.y));
        h.Add((byte)15, gu.ToShortPosition(pos.z));
        // The byte cast keeps only the low 8 bits: 356 arrives as 100, the value receivers test
        // for.
        h.Add((byte)31, (byte)curContinue);

        if (rebirth)
        {
            gameRebirth_win._rebirthBtnPressed = 1;

            // ReceiverGroup.All includes the sending client as well as the others in the room.
            netPeer._this.OpRaiseEvent(
                (byte)netPropertyCode.CharRebirth,
                h,
                true,
                (byte)0,
                ExitGames.Client.Photon.Lite.EventCaching.DoNotCache,
                ExitGames.Client.Photon.Lite.ReceiverGroup.All,
                true);
        }
        else
        {
            // Appearance without rebirth goes only to the listed actors.
            netPeer._this.OpRaiseEvent_InStage(
                (byte)netPropertyCode.CharAppear,
                true,
                (byte)0,
                h,
                dstActors);
        }
    }

    /// <summary>
    /// Builds a character from a rebirth or appearance packet: decodes keys 31, 11 and 13 to 15,
    /// asks the app manager to create it with the sender's class, level and name, then sets avatar
    /// parts and satellites. For the local player's own id on rebirth it replaces the controlled
    /// player; a rebirth with continue value 100 starts from partial HP and MP; in team PVP zones
    /// characters from the other half of the user list get team 3.
    /// </summary>
    public static void
    RecvCharInfo(netPlayer recvPlayer, bool rebirth,
                 int id, Hashtable recv)
    {
        // Outside a game scene the packet is dropped.
        if (SceneGame._game == null)
        {
            return;
        }

        byte               curContinue;
        float              angle;
        Vector3            pos;

        curContinue = (byte)recv[(byte)31];
        angle = gu.ToFloatAngle((short)recv[(byte)11]);
        pos = new Vector3(gu.ToFloatPosition((short)recv[(byte)13]),
                          gu.ToFloatPosition((short)recv[(byte)14]),
                          gu.ToFloatPosition((short)recv[(byte)15]));

        // The last argument is true only when curContinue is 100.
        charBase           co = SceneGame._game._appManager.CharAppear(
            true,
            id,
            recvPlayer.GetClass(),
            recvPlayer.GetLevel(),
            recvPlayer.GetName(),
            pos,
            angle,
            rebirth,
            (curContinue == 100) ? true : false);
        // When CharAppear returns null nothing else is applied.
        if (co == null)
        {
            return;
        }

        SceneControl._control.SetAvaterParts(co, recvPlayer._equipAvatarParts, false);
        co.SetSatellite(
            recvPlayer._equipSatellitePID1,
            recvPlayer._equipSatelliteLv1,
            recvPlayer._equipSatellitePID2,
            recvPlayer._equipSatelliteLv2,
            null, null);

        // When the reborn character is the local player's, the new object becomes the controlled
        // player, and game, control and drag state are pointed at it before Recv_PlayerRebirth
        // runs.
        if (rebirth &&
            netPeer._localPlayer._id == id)
        {
            if (SceneGame._game._appManager._myPlayer != null)
            {
                // The old object is destroyed before _myPlayer is overwritten with co.
                SceneGame._game._appManager._myPlayer.CharDestroy();
            }
            co._stat1.SetLevel(recvPlayer.GetLevel(), true, true);
            SceneGame._game._appManager._myPlayer = co;
            SceneGame._game.SetPlayer(co);
            game_control._this._condition.SetChar(co);
            SceneGame._game.ResetDragPos();
            SceneGame._game._appManager.Recv_PlayerRebirth();
        }

        // A rebirth with continue value 100 calls SetCurHPMP for any character, not only the local
        // one.
        if (rebirth &&
            curContinue == 100)
        {
            co._stat1.SetCurHPMP(0.25f, 0.5f);

            if (netPeer._localPlayer._id == id)
            {
                // Only the local player keeps the resulting ratios; a ratio of exactly 1 is stored
                // as -1, while 0.25 is stored as 0.25.
                netPeer._localPlayer._pRatioHP = (co._stat1._curRatioHP != 1f) ? co._stat1._curRatioHP : -1f;
                netPeer._localPlayer._pRatioMP = (co._stat1._curRatioMP != 1f) ? co._stat1._curRatioMP : -1f;
            }
        }

        // Either team PVP flag bit enables the half split of _userIdx.
        if (SceneGame._game._appManager._protoZone != null &&
            (SceneGame._game._appManager._protoZone._zoneType & (zoneType.PVPTeam | zoneType.PVPTeamFree)) != 0)
        {
            bool           first = false;
            // Half of the zone's maximum users: _maxUser 8 gives 4, so slots 0 to 3 form one half
            // and 4 upward the other; 7 gives 3.
            int            partyCount = SceneGame._game._appManager._protoZone._maxUser >> 1;

            // first becomes true when the local player's id sits in the upper half.
            for (int i = partyCount, cu = netPeer._userIdx.Length; i < cu; i++)
            {
                if (netPeer._localPlayer._id == netPeer._userIdx[i])
                {
                    first = true;
                    break;
                }
            }

            // Local player in the lower half: characters from the upper half get team 3. Example:
            // partyCount 4, local id at slot 1, co at slot 6 gets team 3, co at slot 2 keeps its
            // team.
            if (first == false)
            {
                for (int i = partyCount, cu = netPeer._userIdx.Length; i < cu; i++)
                {
                    if (co._charID == netPeer._userIdx[i])
                    {
                        co._stat1._team = 3;
                        break;
                    }
                }
            }
            else
            {
                // Local player in the upper half: characters from the lower half get team 3, so
                // team 3 is given only to characters in the half the local player is not in.
                for (int i = 0; i < partyCount; i++)
                {
                    if (co._charID == netPeer._userIdx[i])
                    {
                        co._stat1._team = 3;
                        break;
                    }
                }
            }
        }
    }

    // for not-packed protocol - CharRebirthSolo
    public static void
    SendCharRebirthSolo(int id, Vector3 pos, float angle,
                        int curContinue)
    {
        // Carries the same keys as SendCharInfo's rebirth packet, but as a custom operation built
        // from a Dictionary<byte, object> with opType.CharRebirth, and with no peer or stage-ready
        // check.
        System.Collections.Generic.Dictionary<byte, object>   h;

        h = new System.Collections.Generic.Dictionary<byte, object>();

        h[4] = (short)id;
        h[11] = gu.ToShortAngle(angle);
        h[13] = gu.ToShortPosition(pos.x);
        h[14] = gu.ToShortPosition(pos.y);
        h[15] = gu.ToShortPosition(pos.z);
        h[31] = (byte)curContinue;

        // Set before the operation is sent, as in SendCharInfo's rebirth path.
        gameRebirth_win._rebirthBtnPressed = 1;

        netPeer._this.OpCustom(
            (byte)opType.CharRebirth,
            h,
            true,
            true);
    }

    // for not-packed protocol - CharRebirthSolo
    public static void
    RecvCharRebirthSolo(netPlayer recvPlayer, int id,
                        OperationResponse recv)
    {
        // Rebuilds the player from an OperationResponse carrying SendCharRebirthSolo's keys.
        // Unlike RecvCharInfo it always passes rebirth true and always installs the result as the
        // local player without comparing ids; it sets no satellites, no continue-100 HP and MP and
        // no PVP team, and hands the object to recvPlayer.SetMyCharBase where RecvCharInfo calls
        // SceneGame.SetPlayer.
        if (SceneGame._game == null)
        {
            return;
        }

        byte               curContinue;
        float              angle;
        Vector3            pos;

        // OperationResponse is indexed by byte parameter code, so the same exact casts apply as on
        // the Hashtable path.
        curContinue = (byte)recv[31];
        angle = gu.ToFloatAngle((short)recv[11]);
        pos = new Vector3(
            gu.ToFloatPosition((short)recv[13]),
            gu.ToFloatPosition((short)recv[14]),
            gu.ToFloatPosition((short)recv[15]));

        charBase           co = SceneGame._game._appManager.CharAppear(
            true,
            id,
            recvPlayer.GetClass(),
            recvPlayer.GetLevel(),
            recvPlayer.GetName(),
            pos,
            angle,
            true,
            (curContinue == 100) ? true : false);
        // Without a new character the current player object is kept.
        if (co == null)
        {
            return;
        }

        SceneControl._control.SetAvaterParts(co, recvPlayer._equipAvatarParts, false);

        if (SceneGame._game._appManager._myPlayer != null)
        {
            SceneGame._game._appManager._myPlayer.CharDestroy();
        }
        co._stat1.SetLevel(recvPlayer.GetLevel(), true, true);
        SceneGame._game._appManager._myPlayer = co;
        // _myPlayer is co at this point.
        recvPlayer.SetMyCharBase(SceneGame._game._appManager._myPlayer);
        game_control._this._condition.SetChar(co);
        SceneGame._game.ResetDragPos();
        SceneGame._game._appManager.Recv_PlayerRebirth();
    }

    /// <summary>
    /// Sends the transform's angle and position, with no time or velocity, to the listed actors,
    /// reliable by default. It does not update _sendActionTimeMS, so it has no effect on
    /// SetManageID's timing check.
    /// </summary>
    public void
    SendCharPosDir(int[] dstActors,
                   bool sendReliable = true)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false ||
            dstActors == null || dstActors.Length < 1)
        {
            return;
        }

        Hashtable          h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)11, gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, gu.ToShortPosition(_obj.transform.position.x));
        h.Add((byte)14, gu.ToShortPosition(_obj.transform.position.y));
        h.Add((byte)15, gu.ToShortPosition(_obj.transform.position.z));

        netPeer._this.OpRaiseEvent_InStage(
            (byte)netPropertyCode.CharPosDir,
            sendReliable,
            (byte)0,
            h,
            dstActors);
    }

    /// <summary>
    /// Snaps the character to a received angle and position, with no interpolation and no ownership
    /// check.
    /// </summary>
    public void
    RecvCharPosDir(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        _rAction._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        _rAction._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        _rAction._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);

        // Angle, forward vector and rotation are set together so later movement starts from the
        // new facing.
        _moveRigid._curAngle = _rAction._angle;
        gu._tmpQ = Quaternion.Euler(0f, _moveRigid._curAngle, 0);
        _moveRigid._curVecAngle = gu._tmpQ * gu._v3forward;
        _obj.transform.rotation = gu._tmpQ;
        // The chain assigns right to left: _pos goes into _posI, _posC and _posPC and then the
        // transform, so target and actual position match.
        _obj.transform.position = (_rAction._posPC = _rAction._posC = _rAction._posI = _rAction._pos);
    }

    /// <summary>
    /// Sends a movement command unreliably, then applies it to the local RecvAction the way
    /// RecvCharMove does on other clients, so both sides work from the same quantized values.
    /// </summary>
    public void
    SendCharMove(byte cmd, Vector3 v)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        // Stored before packing so key 7 and SetManageID's gate use the same time.
        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;
        short              a, b, c, d, e, f, g;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS);// send time
        h.Add((byte)6, cmd);
        h.Add((byte)11, a = gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, b = gu.ToShortPosition(_obj.transform.position.x));
        h.Add((byte)14, c = gu.ToShortPosition(_obj.transform.position.y));
        h.Add((byte)15, d = gu.ToShortPosition(_obj.transform.position.z));
        h.Add((byte)16, e = gu.ToShortVelocity(v.x));
        h.Add((byte)17, f = gu.ToShortVelocity(v.y));
        h.Add((byte)18, g = gu.ToShortVelocity(v.z));

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.CharMove,
            false,
            0,
            h);

        // Commands 1 and 5 get timeout 1; 11 is sent as 11 but stored as 1 with timeout 2, the
        // same rewrite RecvCharMove makes; other commands keep the old timeout.
        _rAction._cmd = cmd;
        if (_rAction._cmd == 1 ||
            _rAction._cmd == 5)
        {
            _rAction._timeOut = 1f;
        }
        if (_rAction._cmd == 11)
        {
            _rAction._timeOut = 2f;
            _rAction._cmd = 1;
        }
        // The shorts a to g are decoded back instead of using the raw floats, so the local state
        // carries the same rounding receivers get.
        _rAction._angle = gu.ToFloatAngle(a);
        _rAction._pos.x = gu.ToFloatPosition(b);
        _rAction._pos.y = gu.ToFloatPosition(c);
        _rAction._pos.z = gu.ToFloatPosition(d);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        // _posPC keeps the unrounded transform position while _pos, _posI and _posC hold the
        // decoded one.
        _rAction._posPC = _obj.transform.position;
        _rAction._v_t.x = gu.ToFloatVelocity(e);
        _rAction._v_t.y = gu.ToFloatVelocity(f);
        _rAction._v_t.z = gu.ToFloatVelocity(g);

        // A move clears the current target object.
        _obj._targetObj = null;

        // _recvCharMoveTime only moves forward; an earlier time never lowers it.
        if (_moveRigid._recvCharMoveTime < _sendActionTimeMS)
        {
            _moveRigid._recvCharMoveTime = _sendActionTimeMS;
        }
    }

    /// <summary>
    /// Applies a remote movement command. Ownership is reconciled first; then, except for the two
    /// F9_2x commands, the packet is dropped while attack actions are queued or while the current
    /// command is 100 or more, such as 101 from RecvCharAttack.
    /// </summary>
    public void
    RecvCharMove(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        // Stamped for every packet that reaches here, including ones dropped below.
        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        byte               cmd = (byte)recv[(byte)6];
        int                recvSendTime = (int)recv[(byte)7];

        // Runs before any drop, so even a discarded move can change the managed id.
        SetManageID(recv, recvSendTime);

        if (cmd == (byte)moveRigidEle.ActionCMD.F9_20_totCM_airD_heavyLR ||
            cmd == (byte)moveRigidEle.ActionCMD.F9_21_totCM_airD_heavyUD)
        {
            // Runs before _rAction receives this packet's values.
            _moveRigid.LittleCorrectPos(0.02f);
        }
        else
        {
            // A queued attack action takes priority over a plain move.
            if (_moveRigid._listRActionAttack.Count > 0)
            {
                return;
            }

            // Commands of 100 and up are not replaced by moves.
            if (_rAction._cmd >= 100)
            {
                return;
            }
        }

        // Same command mapping as SendCharMove: 1 and 5 get timeout 1, 11 becomes 1 with timeout
        // 2.
        _rAction._cmd = cmd;
        if (_rAction._cmd == 1 ||
            _rAction._cmd == 5)
        {
            _rAction._timeOut = 1f;
        }
        if (_rAction._cmd == 11)
        {
            _rAction._timeOut = 2f;
            _rAction._cmd = 1;
        }
        _rAction._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        _rAction._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        _rAction._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        _rAction._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;
        _rAction._v_t.x = gu.ToFloatVelocity((short)recv[(byte)16]);
        _rAction._v_t.y = gu.ToFloatVelocity((short)recv[(byte)17]);
        _rAction._v_t.z = gu.ToFloatVelocity((short)recv[(byte)18]);

        _obj._targetObj = null;

        // Uses the sender's send time, not local time, and only moves forward.
        if (_moveRigid._recvCharMoveTime < recvSendTime)
        {
            _moveRigid._recvCharMoveTime = recvSendTime;
        }
    }

    /// <summary>
    /// Sends current HP unreliably, only when other ids are in the stage. RecvCharHP unboxes key 10
    /// as float, so the value added must be a boxed float.
    /// </summary>
    public void
    SendCharHP()
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false ||
            netPeer._this._otherIdInStage == null || netPeer._this._otherIdInStage.Length < 1)
        {
            return;
        }

        // Updated although the packet has no time key, so it still moves SetManageID's gate.
        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)10, _obj._stat1._curHP);

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.CharHP,
            false,
            0,
            h);
    }

    /// <summary>
    /// Applies remote HP through RecvSetDmgAniHP; the local player's own character is skipped, so
    /// its HP is never set from this packet.
    /// </summary>
    public void
    RecvCharHP(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        // Stamped even when the HP is ignored below.
        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        if (netPeer._localPlayer._id != _obj._charID)
        {
            _obj._stat1.RecvSetDmgAniHP((float)recv[(byte)10]);
        }
    }

    /// <summary>
    /// Reports this character's death reliably to every receiver, the sender included. Attacker
    /// details travel only when a collision is given and its attacker has a _moveRigid; otherwise
    /// key 26 is 0. Key 36 is added only for a nonzero _RItemID.
    /// </summary>
    public void
    SendCharDeath(coll coll,
                  Vector3 dir)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;

        h = new Hashtable();

        // Key 3 carries the proto id; RecvCharDeath does not read it.
        h.Add((byte)3, (short)_obj._protoID);
        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)11, gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, gu.ToShortPosition(_obj.transform.position.x));
        h.Add((byte)14, gu.ToShortPosition(_obj.transform.position.y));
        h.Add((byte)15, gu.ToShortPosition(_obj.transform.position.z));
        if (coll != null &&
            coll._att._obj._moveRigid != null)
        {
            // RecvCharDeath looks this id up to replay the killing hit.
            h.Add((byte)26, (short)coll._att._obj._charID);
            h.Add((byte)22, coll._att._hashCode);
            // The attacker's last sent attack id.
            h.Add((byte)23, (short)coll._att._obj._moveRigid._curSendAttackID);
            h.Add((byte)24, (byte)coll._tPos);
            h.Add((byte)25, coll._att._isCritical);
            h.Add((byte)16, gu.ToShortVelocity(dir.x));
            h.Add((byte)17, gu.ToShortVelocity(dir.y));
            h.Add((byte)18, gu.ToShortVelocity(dir.z));
            h.Add((byte)19, gu.ToShortPosition(coll._ePos.x));
            h.Add((byte)20, gu.ToShortPosition(coll._ePos.y));
            h.Add((byte)21, gu.ToShortPosition(coll._ePos.z));
        }
        else
        {
            // 0 means no attacker: the receiver skips the hit replay and calls SetCharDeath.
            h.Add((byte)26, (short)0);
        }
        if (_obj._RItemID != 0)
        {
            h.Add((byte)36, _obj._RItemID);
        }

        netPeer._this.OpRaiseEvent(
            (byte)netPropertyCode.CharDeath,
            h,
            true,
            (byte)0,
            ExitGames.Client.Photon.Lite.EventCaching.DoNotCache,
            ExitGames.Client.Photon.Lite.ReceiverGroup.All,
            true);
    }

    /// <summary>
    /// Kills the character locally, with the position passed in pos rather than read from keys 13
    /// to 15. When the attacker exists locally and its action hash is known, the death is replayed
    /// as damage from that attack through RecvSetDamage; in every other case SetCharDeath is called
    /// directly.
    /// </summary>
    public void
    RecvCharDeath(Hashtable recv, Vector3 pos)
    {
        if (_obj == null)
        {
            return;
        }

        // Without a RecvAction the character dies at once with no hit replay.
        if (_rAction == null)
        {
            _obj.SetCharDeath(true, null, gu._v3zero);
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;
        _rAction._timeOut = float.MaxValue;

        // Unmanaged characters get HP 0 and CharReshow; managed ones keep their HP here.
        if (_obj.IsManaged() == false)
        {
            _obj._stat1._curHP = 0f;
            _obj.CharReshow();
        }
        _rAction._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        _rAction._pos = pos;
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;
        // Key 26 of 0 means no attacker.
        _obj._targetID = (short)recv[(byte)26];
        if (_obj._targetID == 0)
        {
            _obj._targetObj = null;
        }
        else
        {
            _obj._targetObj = SceneGame.GetChar(_obj._targetID); // hit char
        }
        // A missing key 22 reads as null from Photon's Hashtable, which is the case when the
        // sender had no attacker.
        if (_obj._targetObj != null && recv[(byte)22] != null)
        {
            // receive only last attack protocol

            _rAction._actHC = (int)recv[(byte)22];
            attAction          att;
            // The hash is looked up on the attacker's attack manager, not on the dying
            // character's.
            att = _obj._targetObj._attMgr.FindActionHashCode(_rAction._actHC);

            if (att != null)
            {
                _rAction._actID = (short)recv[(byte)23];
                _rAction._attCR = (byte)recv[(byte)25];
                // Key 24 arrives as a byte and widens to int.
                int              tPos = (byte)recv[(byte)24];
                Vector3          v, ePos;
                v.x = gu.ToFloatVelocity((short)recv[(byte)16]);
                v.y = gu.ToFloatVelocity((short)recv[(byte)17]);
                v.z = gu.ToFloatVelocity((short)recv[(byte)18]);
                ePos.x = gu.ToFloatPosition((short)recv[(byte)19]);
                ePos.y = gu.ToFloatPosition((short)recv[(byte)20]);
                ePos.z = gu.ToFloatPosition((short)recv[(byte)21]);

                // A new coll is built from the attacker's action and its current attack id; the
                // received velocity and hit position feed the damage reaction.
                _obj._dmg.RecvSetDamage(new coll(att, tPos, att._curAttID, gu._v3zero), ePos, v, true, false);
            }
            else
            {
                // Attacker found but its action unknown here: plain death.
                _obj.SetCharDeath(true, null, gu._v3zero);
            }
        }
        else
        {
            // No attacker, or SceneGame.GetChar found none.
            _obj.SetCharDeath(true, null, gu._v3zero);
        }
    }

    /// <summary>
    /// Sends an NPC path step unreliably and queues the same step locally on _listRActionNPCMove,
    /// to run deltaMS after the current server time.
    /// </summary>
    public void
    SendNpcPathMove(Vector3 to, int deltaMS)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        // Any positive _appDeltaTime skips both the send and the local queue entry.
        if (netPeer._appDeltaTime > 0f)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;
        short              a, b, c, d, e, f, g;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)11, a = gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, b = gu.ToShortPosition(_obj.transform.position.x));
        h.Add((byte)14, c = gu.ToShortPosition(_obj.transform.position.y));
        h.Add((byte)15, d = gu.ToShortPosition(_obj.transform.position.z));
        // The target vector rides in velocity keys 16 to 18 and is quantized with ToShortVelocity,
        // so it is limited to that encoding's range.
        h.Add((byte)16, e = gu.ToShortVelocity(to.x));
        h.Add((byte)17, f = gu.ToShortVelocity(to.y));
        h.Add((byte)18, g = gu.ToShortVelocity(to.z));

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.NPCPathMove,
            false,
            0,
            h);

        RecvAction         ra;

        ra = new RecvAction();

        // Command 31 with timeout 2, the same entry RecvNPCPathMove builds.
        ra._cmd = 31;
        ra._timeOut = 2;
        ra._angle = gu.ToFloatAngle(a);
        ra._pos.x = gu.ToFloatPosition(b);
        ra._pos.y = gu.ToFloatPosition(c);
        ra._pos.z = gu.ToFloatPosition(d);
        ra._posI = ra._pos;
        ra._posC = ra._pos;
        ra._posPC = _obj.transform.position;
        ra._v_t.x = gu.ToFloatVelocity(e);
        ra._v_t.y = gu.ToFloatVelocity(f);
        ra._v_t.z = gu.ToFloatVelocity(g);
        // With _serverTimeMS 10000 and deltaMS 200 this gives 10200. Receivers use send time plus
        // 200, which matches only when deltaMS is 200.
        ra._exeTimeMS = deltaMS + netPeer._serverTimeMS;

        // Appended to the list; the shared _rAction is left as it is.
        _moveRigid._listRActionNPCMove.Add(ra);
    }

    /// <summary>
    /// Queues a remote path step as command 31 to run 200 ms after the sender's send time; every
    /// packet is appended with no check against earlier entries.
    /// </summary>
    public void
    RecvNPCPathMove(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];
        // Example: sent at 10000, runs at 10200.
        int                exeTimeMS = recvSendTime + 200;

        SetManageID(recv, recvSendTime);

        RecvAction         ra;

        ra = new RecvAction();

        ra._cmd = 31;
        ra._timeOut = 2;
        ra._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        ra._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        ra._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        ra._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);
        ra._posI = ra._pos;
        ra._posC = ra._pos;
        ra._posPC = _obj.transform.position;
        ra._v_t.x = gu.ToFloatVelocity((short)recv[(byte)16]);
        ra._v_t.y = gu.ToFloatVelocity((short)recv[(byte)17]);
        ra._v_t.z = gu.ToFloatVelocity((short)recv[(byte)18]);
        ra._exeTimeMS = GetExeTimeMS(exeTimeMS);

        _moveRigid._listRActionNPCMove.Add(ra);
    }

    /// <summary>
    /// Like SendNpcPathMove but with command 1, and the position sent is first corrected by
    /// NpcMoveCorrectPos.
    /// </summary>
    public void
    SendNpcMove(Vector3 v, int deltaMS)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        if (netPeer._appDeltaTime > 0f)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        // deltaMS is converted to seconds for the correction, 200 giving 0.2; the corrected
        // position, not the transform, is sent and queued, while _posPC keeps the transform
        // position.
        Vector3            sendPos = _moveRigid.NpcMoveCorrectPos(v, false, (float)deltaMS * 0.001f);

        Hashtable          h;
        short              a, b, c, d, e, f, g;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)11, a = gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, b = gu.ToShortPosition(sendPos.x));
        h.Add((byte)14, c = gu.ToShortPosition(sendPos.y));
        h.Add((byte)15, d = gu.ToShortPosition(sendPos.z));
        h.Add((byte)16, e = gu.ToShortVelocity(v.x));
        h.Add((byte)17, f = gu.ToShortVelocity(v.y));
        h.Add((byte)18, g = gu.ToShortVelocity(v.z));

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.NPCMove,
            false,
            0,
            h);

        RecvAction         ra;

        ra = new RecvAction();

        ra._cmd = 1;
        ra._timeOut = 2;
        ra._angle = gu.ToFloatAngle(a);
        ra._pos.x = gu.ToFloatPosition(b);
        ra._pos.y = gu.ToFloatPosition(c);
        ra._pos.z = gu.ToFloatPosition(d);
        ra._posI = ra._pos;
        ra._posC = ra._pos;
        ra._posPC = _obj.transform.position;
        ra._v_t.x = gu.ToFloatVelocity(e);
        ra._v_t.y = gu.ToFloatVelocity(f);
        ra._v_t.z = gu.ToFloatVelocity(g);
        // Same schedule as SendNpcPathMove: current server time plus deltaMS.
        ra._exeTimeMS = deltaMS + netPeer._serverTimeMS;

        _moveRigid._listRActionNPCMove.Add(ra);
    }

    /// <summary>
    /// Remote counterpart of SendNpcMove: command 1 with the same 200 ms schedule as
    /// RecvNPCPathMove.
    /// </summary>
    public void
    RecvNPCMove(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];
        int                exeTimeMS = recvSendTime + 200;

        SetManageID(recv, recvSendTime);

        RecvAction         ra;

        ra = new RecvAction();

        ra._cmd = 1;
        ra._timeOut = 2;
        ra._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        ra._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        ra._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        ra._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);
        ra._posI = ra._pos;
        ra._posC = ra._pos;
        ra._posPC = _obj.transform.position;
        ra._v_t.x = gu.ToFloatVelocity((short)recv[(byte)16]);
        ra._v_t.y = gu.ToFloatVelocity((short)recv[(byte)17]);
        ra._v_t.z = gu.ToFloatVelocity((short)recv[(byte)18]);
        ra._exeTimeMS = GetExeTimeMS(exeTimeMS);

        _moveRigid._listRActionNPCMove.Add(ra);
    }

    /// <summary>
    /// Sends an NPC's target choice with its execute time in key 8, then mirrors the quantized
    /// position into _rAction and updates the deferred target slot as RecvNpcTarget does on other
    /// clients.
    /// </summary>
    public void
    SendNpcTarget(int targetID, byte cmd, int timeMS)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        if (netPeer._appDeltaTime > 0f)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;
        short              a, b, c, d;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)6, cmd);
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)11, a = gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, b = gu.ToShortPosition(_obj.transform.position.x));
        h.Add((byte)14, c = gu.ToShortPosition(_obj.transform.position.y));
        h.Add((byte)15, d = gu.ToShortPosition(_obj.transform.position.z));
        h.Add((byte)26, (short)targetID);
        h.Add((byte)8, timeMS); // command execute time

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.NpcTarget,
            false,
            0,
            h);

        _rAction._angle = gu.ToFloatAngle(a);
        _rAction._pos.x = gu.ToFloatPosition(b);
        _rAction._pos.y = gu.ToFloatPosition(c);
        _rAction._pos.z = gu.ToFloatPosition(d);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;

        // Only a later execute time replaces the stored target: stored 3000 and timeMS 3200
        // replaces it; 3000 again or 2800 is ignored.
        if (_moveRigid._deferredRecvTargetTime < timeMS)
        {
            _moveRigid._deferredRecvTargetCmd = cmd;
            _moveRigid._deferredRecvTargetID = targetID;
            _moveRigid._deferredRecvTargetTime = timeMS;
        }
    }

    /// <summary>
    /// Position is always updated, but the deferred target only when key 8 is newer than the stored
    /// time; the command and target id are read only in that case.
    /// </summary>
    public void
    RecvNpcTarget(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];

        SetManageID(recv, recvSendTime);

        _rAction._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        _rAction._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        _rAction._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        _rAction._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;

        int                recvExeTimeMS = (int)recv[(byte)8];

        if (_moveRigid._deferredRecvTargetTime < recvExeTimeMS)
        {
            _moveRigid._deferredRecvTargetCmd = (byte)recv[(byte)6];
            _moveRigid._deferredRecvTargetID = (short)recv[(byte)26];
            _moveRigid._deferredRecvTargetTime = GetExeTimeMS(recvExeTimeMS);
        }
    }

    /// <summary>
    /// Sends only the attack hash code and execute time, with no position; the local deferred slot
    /// follows the same newer-time rule as RecvNpcAttAction.
    /// </summary>
    public void
    SendNpcAttAction(int hashCode, int timeMS)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        if (netPeer._appDeltaTime > 0f)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)22, hashCode);
        h.Add((byte)8, timeMS); // command execute time

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.NpcAttAction,
            false,
            0,
            h);

        if (_moveRigid._deferredRecvAttActTime < timeMS)
        {
            _moveRigid._deferredRecvAttActHC = hashCode;
            _moveRigid._deferredRecvAttActTime = timeMS;
        }
    }

    /// <summary>
    /// Stores a remote NPC attack action hash when its execute time is newer than the stored one.
    /// </summary>
    public void
    RecvNpcAttAction(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];

        SetManageID(recv, recvSendTime);

        int                recvExeTimeMS = (int)recv[(byte)8];

        if (_moveRigid._deferredRecvAttActTime < recvExeTimeMS)
        {
            _moveRigid._deferredRecvAttActHC = (int)recv[(byte)22];
            _moveRigid._deferredRecvAttActTime = GetExeTimeMS(recvExeTimeMS);
        }
    }

    /// <summary>
    /// The caller chooses reliability, while the other NPC sends here are unreliable. Besides the
    /// deferred hash, attack id and target, the current position is mirrored into _rAction.
    /// </summary>
    public void
    SendNpcAttack(bool reliable, int hashCode, int attID, int targetID, int timeMS)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        if (netPeer._appDeltaTime > 0f)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;
        short              a, b, c, d;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)22, hashCode);
        h.Add((byte)23, (short)attID);
        h.Add((byte)26, (short)targetID);
        h.Add((byte)8, timeMS); // command execute time
        h.Add((byte)11, a = gu.ToShortAngle(_obj.transform.rotation.eulerAngles.y));
        h.Add((byte)13, b = gu.ToShortPosition(_obj.transform.position.x));
        h.Add((byte)14, c = gu.ToShortPosition(_obj.transform.position.y));
        h.Add((byte)15, d = gu.ToShortPosition(_obj.transform.position.z));

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.NpcAttack,
            reliable ? true : false,
            0,
            h);

        _rAction._angle = gu.ToFloatAngle(a);
        _rAction._pos.x = gu.ToFloatPosition(b);
        _rAction._pos.y = gu.ToFloatPosition(c);
        _rAction._pos.z = gu.ToFloatPosition(d);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;

        // Same newer-time rule as the other deferred slots.
        if (_moveRigid._deferredRecvAttackTime < timeMS)
        {
            _moveRigid._deferredRecvAttackHC = hashCode;
            _moveRigid._deferredRecvAttackID = attID;
            _moveRigid._deferredRecvAttackTID = targetID;
            _moveRigid._deferredRecvAttackTime = timeMS;
        }
    }

    /// <summary>
    /// Updates position and, when key 8 is newer than the stored time, the deferred hash, attack id
    /// and target.
    /// </summary>
    public void
    RecvNpcAttack(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];

        SetManageID(recv, recvSendTime);

        _rAction._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        _rAction._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        _rAction._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        _rAction._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;

        int                recvExeTimeMS = (int)recv[(byte)8];

        if (_moveRigid._deferredRecvAttackTime < recvExeTimeMS)
        {
            _moveRigid._deferredRecvAttackHC = (int)recv[(byte)22];
            _moveRigid._deferredRecvAttackID = (short)recv[(byte)23];
            _moveRigid._deferredRecvAttackTID = (short)recv[(byte)26];
            _moveRigid._deferredRecvAttackTime = GetExeTimeMS(recvExeTimeMS);
        }
    }

    /// <summary>
    /// Sends a player attack with angle, shoot angle, position and velocity taken from the
    /// arguments rather than the transform, only when other ids are in the stage; the local
    /// _rAction command is reset to 0 before sending.
    /// </summary>
    public void
    SendCharAttack(bool reliable, int hashCode, int attID, int targetID, byte isCritical,
                   float angle, float shootAng, Vector3 p, Vector3 v)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false ||
            netPeer._this._otherIdInStage == null || netPeer._this._otherIdInStage.Length < 1)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;
        _rAction._cmd = 0;

        Hashtable          h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)22, hashCode);
        h.Add((byte)23, (short)attID);
        h.Add((byte)26, (short)targetID);
        h.Add((byte)25, isCritical);
        h.Add((byte)11, gu.ToShortAngle(angle));
        // Key 12 appears only in this packet; RecvCharAttack stores it as _curShootAngle.
        h.Add((byte)12, gu.ToShortAngle(shootAng));
        h.Add((byte)13, gu.ToShortPosition(p.x));
        h.Add((byte)14, gu.ToShortPosition(p.y));
        h.Add((byte)15, gu.ToShortPosition(p.z));
        h.Add((byte)16, gu.ToShortVelocity(v.x));
        h.Add((byte)17, gu.ToShortVelocity(v.y));
        h.Add((byte)18, gu.ToShortVelocity(v.z));

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.CharAttack,
            reliable ? true : false,
            0,
            h);
    }

    /// <summary>
    /// Decides how a remote attack plays here. After ownership and decoding it sets _rAction._cmd
    /// to 0 to ignore, 101 to start the attack, or F9_4_spin when a player is too far from the
    /// attack position; the first matching case in the chain below wins. Because the applied attack
    /// id is recorded, a repeated id only adjusts facing and position.
    /// </summary>
    public void
    RecvCharAttack(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];

        SetManageID(recv, recvSendTime);

        _rAction._actHC = (int)recv[(byte)22];
        attAction          att;
        // Looked up on this character's own attack manager; an unknown hash clears the command and
        // ends handling.
        att = _obj._attMgr.FindActionHashCode(_rAction._actHC);
        if (att == null)
        {
            _rAction._cmd = 0;
            return;
        }

        _rAction._actID = (short)recv[(byte)23];
        _rAction._attCR = (byte)recv[(byte)25];
        _rAction._angle = gu.ToFloatAngle((short)recv[(byte)11]);
        // Shoot angle goes straight to _moveRigid, before any case below is chosen.
        _moveRigid._curShootAngle = gu.ToFloatAngle((short)recv[(byte)12]);
        _rAction._pos.x = gu.ToFloatPosition((short)recv[(byte)13]);
        _rAction._pos.y = gu.ToFloatPosition((short)recv[(byte)14]);
        _rAction._pos.z = gu.ToFloatPosition((short)recv[(byte)15]);
        _rAction._posI = _rAction._pos;
        _rAction._posC = _rAction._pos;
        _rAction._posPC = _obj.transform.position;
        _rAction._v_t.x = gu.ToFloatVelocity((short)recv[(byte)16]);
        _rAction._v_t.y = gu.ToFloatVelocity((short)recv[(byte)17]);
        _rAction._v_t.z = gu.ToFloatVelocity((short)recv[(byte)18]);

        _obj._targetID = (short)recv[(byte)26];
        if (_obj._targetID == 0)
        {
            _obj._targetObj = null;
        }
        else
        {
            _obj._targetObj = SceneGame.GetChar(_obj._targetID);
        }

        // Preset to 101 for attacks with a movable time or for unreliable, not-immediate ones; the
        // chain below may overwrite it.
        if (att._movableTime != 0f ||
            (att._reliableSend == false && att.IsRecvImmApply() == false))
        {
            // Cancel
            _rAction._cmd = 101;
        }

        // For an unreliable, not-immediate attack that is the forced attack or already applied,
        // only facing is snapped and the position corrected slightly.
        if (att._reliableSend == false &&
            att.IsRecvImmApply() == false)
        {
            // no delayed command
            if (att.GetID() == _obj._forceAttID ||
                _moveRigid._curRecvAttackID == _rAction._actID)
            {
                _moveRigid._curAngle = _rAction._angle;
                gu._tmpQ = Quaternion.Euler(0f, _rAction._angle, 0);
                _moveRigid._curVecAngle = gu._tmpQ * gu._v3forward;
                _obj.transform.rotation = gu._tmpQ;
                _moveRigid.LittleCorrectPos(0.025f);
            }
        }

        // Horizontal gap between received and current position, y ignored. sqrMagnitude above 1
        // means over 1 unit apart: offsets 0.8 and 0.7 give 0.64 + 0.49 = 1.13, which counts as
        // far.
        Vector3            delta = _rAction._posI - _obj.transform.position;
        delta.y = 0f;

        // Unreliable, not-immediate attacks are ignored while a damage animation plays.
        if (att._reliableSend == false &&
            att.IsRecvImmApply() == false &&
            _obj._isDmgAnimPlay)
        {
            _rAction._cmd = 0;
        }
        else if (_obj.IsSelectObj())
        {
            // When IsSelectObj() is true the attack is ignored.
            _rAction._cmd = 0;
        }
        else if (att._reliableSend == false &&
                 att.IsRecvImmApply() == false &&
                 (att._combo == false ||
                  (att._combo &&
                   (att._parentAction == null || att._parentAction._isPlay == false))) &&
                 _obj.IsPlayer() && delta.sqrMagnitude > 1f)
        {
            // A player over 1 unit off, outside a playing combo parent, spins instead of
            // attacking.
            _rAction._cmd = (byte)moveRigidEle.ActionCMD.F9_4_spin;
        }
        else if (att.GetID() != _obj._forceAttID &&
                 _moveRigid._curRecvAttackID != _rAction._actID)
        {
            // Only an attack id not seen before, and not the forced attack, starts here; recording
            // it in _curRecvAttackID makes a resent packet with the same id skip this branch.
            bool           enable = true;

            _rAction._cmd = 101;

            _moveRigid._curRecvAttackID = _rAction._actID;
            _moveRigid._curRecvAttackCR = _rAction._attCR; // critical

            if (att._air)
            {
                // Air attacks start only when not grounded and _airJump is set; otherwise the
                // command is cleared.
                if (_moveRigid._grounded || _moveRigid._airJump == false)
                {
                    enable = false;
                }
            }

            if (enable)
            {
                // Here is that the char direction should be adjusted on the time that the player command key is pressed (or char move stop - 80/81)
                // server recv command key input time (= char move stop time) is later than then time that the player command key is pressed
                // So this is the adjust moment.
                // The adjustment position at the time the server command is executed is different from the player expectation position.

                _moveRigid._reliableDelayedID = 0;
                // 2 marks a reliable attack, 1 an unreliable one.
                att._recvAttack = (att._reliableSend ? 2 : 1);
                att._isCritical = _rAction._attCR;
                _moveRigid._curAngle = _rAction._angle;
                gu._tmpQ = Quaternion.Euler(0f, _rAction._angle, 0);
                _moveRigid._curVecAngle = gu._tmpQ * gu._v3forward;
                _obj.transform.rotation = gu._tmpQ;
                // Jump attacks take the received velocity as jump velocity and drop the current
                // one.
                if ((att._type & AttackType.Jump) != 0)
                {
                    _moveRigid._jumpVel = _rAction._v_t;
                    _moveRigid._curVelocity = gu._v3zero;
                }

                // Unreliable, not-immediate attacks correct position gently; others move straight
                // to the received position.
                if (att._reliableSend == false &&
                    att.IsRecvImmApply() == false)
                {
                    _moveRigid.LittleCorrectPos(0.15f);
                }
                else
                {
                    _obj.transform.position = _rAction._posI;
                }
            }
            else
            {
                _rAction._cmd = 0;
            }
        }
    }

    /// <summary>
    /// Sends a satellite attack unreliably with the slot index in key 27, only when other ids are
    /// in the stage.
    /// </summary>
    public void
    SendSatelliteAttack(int satelliteIdx, int attID, int targetID)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false ||
            netPeer._this._otherIdInStage == null || netPeer._this._otherIdInStage.Length < 1)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)27, (byte)satelliteIdx);
        h.Add((byte)23, (short)attID);
        h.Add((byte)26, (short)targetID);

        netPeer._this.OpRaiseEvent_InStageO(
            (byte)netPropertyCode.SatelAttack,
            false,
            0,
            h);
    }

    /// <summary>
    /// Records attack and target for one satellite slot.
    /// </summary>
    public void
    RecvSatelliteAttack(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int                recvSendTime = (int)recv[(byte)7];

        SetManageID(recv, recvSendTime);

        int                satelliteIdx = (byte)recv[(byte)27];
        int                actID = (short)recv[(byte)23];

        // Out-of-range slots are dropped.
        if (satelliteIdx >= _obj._recvSatelliteAttID.Length ||
            satelliteIdx >= _obj._recvSatelliteTargetID.Length)
        {
            return;
        }

        // A packet repeating the slot's current attack id changes nothing, not even the target.
        if (_obj._recvSatelliteAttID[satelliteIdx] != actID)
        {
            _obj._recvSatelliteAttID[satelliteIdx] = actID;
            _obj._recvSatelliteTargetID[satelliteIdx] = (short)recv[(byte)26];
        }
    }

    /// <summary>
    /// Sends a structure action reliably to the other clients only, so the local structure is
    /// updated here directly. Returns true after a local update (cmd 1, 2 or 3); any other cmd is
    /// still sent but returns false, and false is also returned without sending when there is no
    /// peer or the stage is not ready.
    /// </summary>
    public bool
    SendObjAction(byte cmd, byte value, int timeMS, bool onStart = false)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return false;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable          h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)7, _sendActionTimeMS); // send time
        // Command 3 carries no execute time; RecvObjAction returns for 3 before reading key 8, so
        // the two must stay in step.
        if (cmd != 3)
        {
            h.Add((byte)8, timeMS); // command execute time
        }
        h.Add((byte)6, cmd);
        h.Add((byte)9, value);

        // only send command
        netPeer._this.OpRaiseEvent(
            (byte)netPropertyCode.ObjAction,
            h,
            true,
            (byte)0,
            ExitGames.Client.Photon.Lite.EventCaching.DoNotCache,
            ExitGames.Client.Photon.Lite.ReceiverGroup.Others,
            true);

        // Locally, commands 1 and 2 overwrite the deferred slot with no newer-time check, unlike
        // the receiver.
        if (cmd == 1 || cmd == 2)// active, charge
        {
            (_obj._structure)._deferredObjActionCmd = cmd;
            (_obj._structure)._deferredObjActionValue = value;
            (_obj._structure)._deferredObjActionTime = timeMS;

            return true;
        }
        else if (cmd == 3)// target
        {
            // Value 1 raises and 2 lowers _inCount; other values leave it. The cast requires
            // _structure to be a movableStru.
            if (value == 1)
            {
                ((movableStru)(_obj._structure))._inCount++;
            }
            else if (value == 2)
            {
                ((movableStru)(_obj._structure))._inCount--;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies a remote structure action without touching _rAction or the managed id.
    /// </summary>
    public void
    RecvObjAction(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        byte               cmd = (byte)recv[(byte)6];
        byte               value = (byte)recv[(byte)9];

        // Applied at once with no time check; this return must come before reading key 8, which
        // cmd 3 packets lack.
        if (cmd == 3) // immediately update only state
        {
            if (value == 1)
            {
                ((movableStru)(_obj._structure))._inCount++;
            }
            else if (value == 2)
            {
                ((movableStru)(_obj._structure))._inCount--;
            }

            return;
        }

        // Read for every command other than 3; only 1 and 2 use it.
        int                recvExeTimeMS = (int)recv[(byte)8];

        // update command execute time
        if (cmd == 1 || cmd == 2)// active, charge
        {
            // Only a newer execute time replaces the stored action; a charge (2) first turns the
            // trigger on.
            if (_obj != null &&
                _obj._structure != null &&
                (_obj._structure)._deferredObjActionTime < recvExeTimeMS)
            {
                // charge time check and gauge control  ------------------------------------------
                if (cmd == 2)
                {
                    ((movableStru)(_obj._structure)).TriggerOn(true);
                }
                // charge time check and gauge control  ------------------------------------------

                (_obj._structure)._deferredObjActionCmd = cmd;
                (_obj._structure)._deferredObjActionValue = value;
                (_obj._structure)._deferredObjActionTime = GetExeTimeMS(recvExeTimeMS);
            }
        }
    }

    /// <summary>
    /// Sends an event action position reliably to the other clients only; the sender stores the
    /// deferred event locally under the same newer-time rule RecvObjEventAction uses.
    /// </summary>
    public void
    SendObjEventAction(byte pos, int timeMS)
    {
        if (netPeer.GetPeer() == null || netPeer._localPlayer._readyStage == false)
        {
            return;
        }

        _sendActionTimeMS = netPeer._serverTimeMS;

        Hashtable       h;

        h = new Hashtable();

        h.Add((byte)4, (short)_obj._charID);
        h.Add((byte)5, _obj.ShortManagedID());
        h.Add((byte)7, _sendActionTimeMS); // send time
        h.Add((byte)8, timeMS); // command execute time
        h.Add((byte)28, pos);

        netPeer._this.OpRaiseEvent(
            (byte)netPropertyCode.ObjEventAction,
            h,
            true,
            (byte)0,
            ExitGames.Client.Photon.Lite.EventCaching.DoNotCache,
            ExitGames.Client.Photon.Lite.ReceiverGroup.Others,
            true);

        if (_moveRigid._deferredRecvEvtActionTime < timeMS)
        {
            _moveRigid._deferredRecvEvtActionPos = pos;
            _moveRigid._deferredRecvEvtActionTime = timeMS;
        }
    }

    /// <summary>
    /// Stores a remote event action position when its execute time is newer than the stored one.
    /// </summary>
    public void
    RecvObjEventAction(Hashtable recv)
    {
        if (_obj == null)
        {
            return;
        }

        _rAction._recvActTimeMS = netPeer._serverTimeMS;

        int             recvSendTime = (int)recv[(byte)7];
        int             recvExeTimeMS;

        // Ownership is reconciled before the deferred slot is updated.
        SetManageID(recv, recvSendTime);

        byte            pos = (byte)recv[(byte)28];

        recvExeTimeMS = (int)recv[(byte)8];

        if (_moveRigid._deferredRecvEvtActionTime < recvExeTimeMS)
        {
            _moveRigid._deferredRecvEvtActionPos = pos;
            _moveRigid._deferredRecvEvtActionTime = GetExeTimeMS(recvExeTimeMS);
        }
    }
}
