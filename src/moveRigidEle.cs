/*
 * Moves one character each physics tick and keeps it in step with the network. Start binds the
 * mover to a charBase and creates the matching AI. After that, UpdateVelocity runs every tick and
 * first applies received and deferred commands through ProcessRecvMoveActionPacket and
 * ProcessRecvCorrectPos. It then runs the AI, finds ground with an overlap sphere and down
 * raycasts, and writes rigidbody velocity and rotation. Locally managed bodies send throttled move
 * and attack packets; remote bodies steer toward the positions held in _rAction. Start must run
 * first, because it sets _obj and, in networked mode, _rAction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class moveRigidEle {

    // Movement commands (RecvAction._cmd) named by number: 4 walks to the sent position, 20 and 21
    // (heavy air-down damage) always apply and stop path finding (see MoveActionType).
    public enum ActionCMD { F9_4_spin = 4, F9_20_totCM_airD_heavyLR = 20, F9_21_totCM_airD_heavyUD = 21 };

    /// <summary>
    /// Five-degree yaw nudge. Whenever the current heading and the target direction are more than
    /// _rotOpposite degrees apart, the heading is rotated by this first, so the following Slerp
    /// between nearly opposite vectors turns to a fixed side.
    /// </summary>
    static Quaternion _rotOppositeCorr = Quaternion.Euler(0f, 5f, 0f);

    private const float _rotOpposite = 175f;
    /// <summary>
    /// Milliseconds added to server time to schedule mob attacks. It is also the window a queued
    /// NPC move must exceed past _recvCharMoveTime before it is accepted.
    /// </summary>
    public  const int _deferredMS = 200;
    public  const int _deferredNStruMS = 300;
    public  const float _deferredTime = 0.2f;
    public  const int _attackPosCorrect = 0;

    public  const float _moveUpdatePeriod1 = 0.1f;
    public  const float _moveUpdatePeriod2 = 0.2f;
    public  const float _moveUpdatePeriod3 = 0.2f;
    public  const float _stopUpdatePeriod = 0.2f;
    public  const float _attUpdatePeriod = 0.2f;

    /// <summary>
    /// Send-throttle periods in seconds. Each timer adds netPeer._fixedDeltaScaleTime every frame
    /// and fires once it exceeds its period while the matching netPeer tick flag is set. Period1
    /// covers direction changes, Period2 steady movement, Period3 damage or action-move velocity,
    /// stop covers standing still, and att covers repeated attack packets.
    /// </summary>
    public  const float _STmoveUpdatePeriod1 = 0.05f;
    public  const float _STmoveUpdatePeriod2 = 0.1f;
    public  const float _STmoveUpdatePeriod3 = 0.1f;
    public  const float _STstopUpdatePeriod = 0.1f;
    public  const float _STattUpdatePeriod = 0.1f;

    /// <summary>
    /// Boost factor for _movementDir whenever the remote body sits more than 0.25 units from its
    /// corrected position (squared distance 0.0625), so the body closes the gap.
    /// </summary>
    private const float _moveCorrectSpeed = 1.18f;
    /// <summary>
    /// Downward speed subtracted from vertical velocity. While airborne it grows by _gInc each
    /// frame.
    /// </summary>
    private const float _gravityForce = 2.5f;
    /// <summary>
    /// Ceiling for the per-frame gravity growth _gInc.
    /// </summary>
    private const float _gravityInc = 0.2f;
    /// <summary>
    /// Radius of the ground overlap sphere. It also sets the lower bound of the turn-time divisor
    /// in Start and the step size for LittleCorrectPos.
    /// </summary>
    private const float _footTriggerRadius = 0.15f;

    /// <summary>
    /// Once the body has dropped more than this below its highest airborne point, leg animation is
    /// released and a Fall action may be forced.
    /// </summary>
    private const float _fallActHeight = 0.7f;
    /// <summary>
    /// If the landing point is more than this below _groundPos, Land_02 is chosen.
    /// </summary>
    private const float _landActHeight = 2.5f;

    /// <summary>
    /// Airborne turn rate. Once vertical speed is below -5 the factor is (vy + 5) × _incFallRot,
    /// capped by _limitFallRot. For vy = -10 that gives 0.1; for vy = -20 it gives 0.3, which is
    /// capped to 0.2.
    /// </summary>
    private const float _incFallRot = -0.02f;
    private const float _limitFallRot = 0.2f;

    /// <summary>
    /// Static scratch result shared by every instance's raycasts. Read it only right after the
    /// raycast that filled it.
    /// </summary>
    public  static  RaycastHit  _hitInfo;

    public  charBase            _obj;
    public  climbingAction      _climb;
    public  attActionManager    _attMgr;
    public  attAction           _curAtt;

    /// <summary>
    /// Per-frame gravity increment. SetGround sets it to 0.2, which equals _gravityInc, and
    /// DmgFloat sets it to 0 so it ramps back up by dTime.
    /// </summary>
    private float _gInc;
    /// <summary>
    /// True while the heavy "pinned" mass and drag are applied. Using the flag keeps the rigidbody
    /// settings from being rewritten every frame.
    /// </summary>
    private bool _massWhenStop;

    /// <summary>
    /// Counts UpdateVelocity calls that passed the early exits. The first counted call does nothing
    /// else.
    /// </summary>
    public  int _frame;

    public  float       _curGravity;
    /// <summary>
    /// Rate for the velocity Lerp (1 / _velocityChangeTime). float.MaxValue means velocity snaps to
    /// its target instantly.
    /// </summary>
    public  float       _velChange;
    /// <summary>
    /// Turn rate used as the Slerp speed for the heading.
    /// </summary>
    public  float       _rotChange;
    /// <summary>
    /// Horizontal heading vector. _curAngle is its signed yaw in degrees, negative when the heading
    /// has a negative x.
    /// </summary>
    public  Vector3     _curVecAngle;
    public  float       _prevAngle;
    public  float       _curAngle;
    /// <summary>
    /// Smoothed velocity that is finally written to the rigidbody.
    /// </summary>
    public  Vector3     _curVelocity;
    /// <summary>
    /// Surface normal from the probe ray cast ahead in the direction of movement.
    /// </summary>
    public  Vector3     _groundNormal;
    /// <summary>
    /// _groundPos is the last grounded position. _unGroundPos rises with the body while airborne,
    /// so it holds the highest point of the current airborne stretch.
    /// </summary>
    public  Vector3     _groundPos;
    public  Vector3     _unGroundPos;
    public  bool        _airJump;
    /// <summary>
    /// Height where an air attack began. Falling more than 5 below it makes the attack try to stop.
    /// </summary>
    public  float       _airAttackY;
    public  float       _airTime;
    public  float       _fallTime;
    /// <summary>
    /// Desired move direction. It can be longer than one after the _moveCorrectSpeed boost or the
    /// doubling used by pursuit.
    /// </summary>
    public  Vector3     _movementDir;
    public  Vector3     _facingDir;
    /// <summary>
    /// When set, overrides _facingDir at the start of every UpdateVelocity.
    /// </summary>
    public  Vector3     _npcLookDir;
    /// <summary>
    /// Horizontal velocity carried through a jump. It is also sent as the attack direction for Jump
    /// attacks.
    /// </summary>
    public  Vector3     _jumpVel;
    /// <summary>
    /// Facing held while an attack runs without a target. It is cleared once input or received
    /// velocity appears.
    /// </summary>
    public  Vector3     _noTargetVec;

    public  bool        _grounded = true;
    /// <summary>
    /// Floor normal smoothed toward the detected ground normal. It tilts the final velocity so
    /// movement follows slopes.
    /// </summary>
    public  Vector3     _curFloorNormal = gu._v3up;

    /// <summary>
    /// Move-send timers. A _moveUpdateTime1 of float.MaxValue marks that no direction-change streak
    /// is running, which makes the next direction change send at once.
    /// </summary>
    private float       _moveUpdateTime1;
    private float       _moveUpdateTime2;
    private float       _moveUpdateTime3;
    private float       _stopUpdateTime;
    private float       _attUpdateTime;

    /// <summary>
    /// Last position and rotation sent while stopped. Sending zeroVector again is skipped unless
    /// one of them changes.
    /// </summary>
    private Vector3     _oldPos;
    private Quaternion  _oldRot;
    private Quaternion  _curRot;

    /// <summary>
    /// Set after a zeroVector send. While it is set, one zeroVectorFinal send is still owed once
    /// the body stays still.
    /// </summary>
    private bool        _stop;

    /// <summary>
    /// Hysteresis flag. It is set when a remote body is more than 3 units from its received
    /// position (squared distance 9) and cleared only once it is within 0.5 (squared distance
    /// 0.25). While set, the body sits on an ignore layer.
    /// </summary>
    public  bool        _posCorrIgnChar;

    /// <summary>
    /// Makes the next SendMoveActionPacket send regardless of its timers. That call always clears
    /// it at the end.
    /// </summary>
    public  bool        _nowMoveUpdate;

    /// <summary>
    /// Attack serial that cycles through 1 to 999. It is combined with the local player id to form
    /// unique attack IDs.
    /// </summary>
    private int         _attackGenId;

    /// <summary>
    /// State of the attack most recently sent. SendAttActionPacket2 resends it until its timer
    /// stops.
    /// </summary>
    public  int         _curSendAttTarID;
    public  int         _curSendAttackHC;
    public  int         _curSendAttackID;
    public  byte        _curSendAttackCR;
    private Vector3     _curSendAttackPos;
    private Vector3     _curSendAttackDir;
    private float       _curSendAttackAngle;
    public  float       _curShootAngle;

    /// <summary>
    /// Scheduled execution time and remaining resend count for a mob attack.
    /// SendAttActionPacketMob2 counts the resends down from 2.
    /// </summary>
    public  int         _deferredSendAttackTime;
    public  int         _deferredSendAttackCount;

    /// <summary>
    /// Deferred received attack. A nonzero HC marks it pending, and UpdateVelocity applies it once
    /// netPeer._serverTimeMS reaches the stored time.
    /// </summary>
    public  int         _deferredRecvAttackHC;
    public  int         _deferredRecvAttackID;
    public  byte        _deferredRecvAttackCR;
    public  int         _deferredRecvAttackTID;
    public  int         _deferredRecvAttackTime;

    /// <summary>
    /// Deferred target change. A nonzero ID marks it pending, so a deferred change to target 0
    /// never fires.
    /// </summary>
    public  byte        _deferredRecvTargetCmd;
    public  int         _deferredRecvTargetID;
    public  int         _deferredRecvTargetTime;

    public  int         _deferredRecvAttActTime;
    public  int         _deferredRecvAttActHC;

    /// <summary>
    /// One-based slot in _obj._eventAction; 0 means nothing is pending.
    /// </summary>
    public  byte        _deferredRecvEvtActionPos;
    public  int         _deferredRecvEvtActionTime;

    /// <summary>
    /// A queued NPC move is copied into _rAction only if its execution time is more than
    /// _deferredMS past this value.
    /// </summary>
    public  int         _recvCharMoveTime;
    /// <summary>
    /// ID of the last received attack applied. A deferred attack carrying the same ID is not
    /// started again.
    /// </summary>
    public  int         _curRecvAttackID;
    public  byte        _curRecvAttackCR;
    public  int         _reliableDelayedID;

    /// <summary>
    /// Requests a single HP send from the tail of UpdateVelocity.
    /// </summary>
    public  bool        _sendCurHP;

    /// <summary>
    /// Set for remote bodies by the heavy damage commands 20 and 21. While set,
    /// ProcessRecvCorrectPos drives the body toward _rAction._posI.
    /// </summary>
    private bool        _correctPos;

    /// <summary>
    /// Squared gap between the body and _rAction._posC. Above 0.0625 it triggers the catch-up
    /// boost.
    /// </summary>
    public  float       _cBodySqrtMagnitude;

    public  mobAI       _mobAI;
    public  playerAI    _playerAI;

    /// <summary>
    /// Command currently applied from the network: command number, timeout, target positions,
    /// received velocity and angle.
    /// </summary>
    public  RecvAction  _rAction;

    /// <summary>
    /// Network receive queues. Only the front entry is handled per frame, and deferred entries wait
    /// for their execution time.
    /// </summary>
    public  List<RecvAction>     _listRActionNPCMove   = new List<RecvAction>();
    public  List<RecvAction>     _listRActionAttack    = new List<RecvAction>();

    /// <summary>
    /// The sentinel x of float.MaxValue never equals a real direction, so the next moving frame
    /// counts as a direction change and is sent.
    /// </summary>
    private Vector3     _oldDirVector = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

    public  ActionMove  _actionMove = new ActionMove();

    /// <summary>
    /// Binds this mover to its character and caches rates derived from _velocityChangeTime. Call it
    /// before UpdateVelocity.
    /// </summary>
    public void Start(charBase obj) {
        _obj = obj;
        _climb  = _obj._climb;
        _attMgr = _obj._attMgr;

        // Example: a _velocityChangeTime of 0.5 gives 2 per second. Zero or a negative value gives
        // float.MaxValue, which UpdateVelocity treats as snapping velocity instantly.
        _velChange = (_obj._velocityChangeTime > 0f) ? 1f / _obj._velocityChangeTime : float.MaxValue;
        // Turn time is floored at _footTriggerRadius. A time of 0.1 gives 1 / 0.15 ≈ 6.67, while
        // 0.5 gives 2.
        _rotChange = 1f / ((_obj._velocityChangeTime > _footTriggerRadius) ? _obj._velocityChangeTime : _footTriggerRadius);
        _curVecAngle = _obj.transform.rotation * gu._v3forward;

        // Players get a playerAI and AI mobs a mobAI; other characters get neither. UpdateVelocity
        // runs whichever one exists.
        if (_obj.IsPlayer())
            _playerAI = new playerAI(obj);
        else if (_obj.IsAIMob())
            _mobAI = new mobAI(obj);

        // Receive state exists only in networked mode (mode 0). In solo modes _rAction stays null,
        // and ProcessRecvCorrectPos returns early when it is null.
        if (netPeer._soloGamePlayMode == 0) {
            _rAction = new RecvAction(_obj);

            _listRActionNPCMove = new List<RecvAction>();
        }
    }

    /// <summary>
    /// Picks the top speed for moving in direction rotVelocity while heading curVecAngle. asq is
    /// the angle between them scaled to 0..1. A forward/backward value is produced with gu.Lerp at
    /// asq, then a second gu.Lerp starts from the sideways speed with factor |asq − 0.5| × 2. That
    /// factor is 1 at 0° and 180° and 0 at 90°. The result is scaled by _moveSpeed.
    /// </summary>
    private float GetForwardBackwardSpeed(Vector3  curVecAngle, Vector3  rotVelocity) {
        float asq   = Vector3.Angle(curVecAngle, rotVelocity) / 180f;
        float curFB = gu.Lerp(_obj._maxForwardSpd, _obj._maxBackwardSpd, asq);
        float curLR = gu.Lerp(_obj._maxSidewaysSpd, curFB, Mathf.Abs(asq - 0.5f) * 2f);
        return curLR * _obj._moveSpeed;
    }

    /// <summary>
    /// Resets all airborne state on landing. _curGravity starts at 2.5, the same value as
    /// _gravityForce, so a grounded body still gets a downward push.
    /// </summary>
    public void SetGround() {
        _grounded           = true;
        _curGravity         = 2.5f;
        _airJump            = false;
        _airTime            = 0f;
        _fallTime           = 0f;
        _groundPos          = _obj.transform.position;
        _unGroundPos        = _groundPos;
        _gInc               = 0.2f;
    }

    /// <summary>
    /// Nudges the body toward _rAction._posI by exactly c, and only when the target is farther than
    /// c. Fall-type maps double the step and fall back to the original step. Example with c = 0.15
    /// on a fall map: the step becomes 0.3. At distance 0.2 the 0.3 step fails, and the 0.15 step
    /// succeeds.
    /// </summary>
    public void LittleCorrectPos(float c) {
        if (SceneGame._game._fallTypeMap)
            c *= 2f;
        Vector3 toTar = _rAction._posI - _obj.transform.position;
        if (toTar.sqrMagnitude > c * c)
            _obj.transform.position += toTar.normalized * c;
        else if (SceneGame._game._fallTypeMap) {
            c *= 0.5f;
            if (toTar.sqrMagnitude > c * c)
                _obj.transform.position += toTar.normalized * c;
        }
    }

    /// <summary>
    /// Predicts the next position without changing any state. A copy of the heading is turned
    /// toward vel, the speed for that heading is looked up, and position + vel × dTime × speed is
    /// returned.
    /// </summary>
    public Vector3 NpcMoveCorrectPos(Vector3 vel, bool isActionMove, float dTime) {
        Vector3 curVecAngle = _curVecAngle;
        if (Vector3.Angle(curVecAngle, vel) > _rotOpposite)
            curVecAngle = _rotOppositeCorr * curVecAngle;
        // The turn is four times faster while an attack move drives the body.
        curVecAngle = Vector3.Slerp(curVecAngle, vel, dTime * _rotChange * ((isActionMove && _actionMove._isAttMove) ? 4 : 1));
        float curSpeed = GetForwardBackwardSpeed(curVecAngle, vel);
        Vector3 dPos = vel * dTime * curSpeed;
        return _obj.transform.position + dPos;
    }

    /// <summary>
    /// Runs one tick for this character. It handles received and deferred commands, AI, ground
    /// detection, gravity and slope velocity, foot supports, leg IK, rotation, and outgoing sync.
    /// Every path ends at __sendHP.
    /// </summary>
    public void UpdateVelocity(float dTime) {
        if (SceneGame._game == null) return;
        // Networked play only simulates while in game or disconnected.
        if (netPeer.IsEnabled() && netPeer._status != ClientStatus._inGame2 && netPeer._status != ClientStatus._disconnected) return;
        if (_obj._invenView) return;

        // The first counted frame only increments the counter.
        _frame++;
        if (_frame <= 1) return;

        // Without a rigidbody nothing moves; only the HP send can still happen.
        if (_obj.rigidbody == null) goto __sendHP;
        bool instk = _obj.rigidbody.isKinematic;

        // Kinematic neutral objects skip movement entirely.
        if (instk && (_obj._proto._objType & objType.neutral) != 0) goto __sendHP;

        _prevAngle = _curAngle;

        if (_npcLookDir != gu._v3zero)
            _facingDir = _npcLookDir;

        // The forced attack direction is refreshed only when no damage animation is playing.
        bool isForceAtt     = (_obj._isDmgAnimPlay ? false : _obj.UpdateForceAttackDir());
        // Action moves, forced attacks and death clear the input direction, so only the animation
        // or the attack drives the body this frame.
        bool isActionMove   = _actionMove.Update(dTime);
        if (isActionMove || isForceAtt || _obj._isDeath)
            _movementDir = gu._v3zero;
        _curAtt = (_attMgr != null ? _attMgr.FindAction(_obj._forceAttID) : null);

        // Received move commands fill _movementDir and _facingDir for remote bodies before the AI
        // and navigation read them. Event-action movement bypasses this.
        if (!_obj.IsEventActionMoving())
            ProcessRecvMoveActionPacket(isForceAtt, isActionMove, dTime);

        // A deferred attack action goes to the mob AI once server time reaches its stamp. The
        // pending HC is cleared even when there is no mobAI.
        if (_deferredRecvAttActHC != 0 && _deferredRecvAttActTime <= netPeer._serverTimeMS) {
            if (_mobAI != null)
                _mobAI._recvSetAttack = _obj._attMgr.FindActionHashCode(_deferredRecvAttActHC);
            _deferredRecvAttActHC = 0;
        }

        // A deferred target switch sets the command with no timeout and resolves the target object
        // by ID, with 0 clearing it.
        if (_deferredRecvTargetID != 0 && _deferredRecvTargetTime <= netPeer._serverTimeMS) {
            _rAction._cmd           = _deferredRecvTargetCmd;
            _rAction._timeOut       = float.MaxValue;
            _obj._targetID          = _deferredRecvTargetID;
            if (_obj._targetID == 0)
                _obj._targetObj = null;
            else
                _obj._targetObj = SceneGame.GetChar(_obj._targetID);
            _deferredRecvTargetID   = 0;
        }

        // The slot is stored one-based, so pos − 1 indexes _eventAction. The pending slot is
        // cleared whether or not the entry exists.
        if (_deferredRecvEvtActionPos != 0 && _deferredRecvEvtActionTime <= netPeer._serverTimeMS) {
            eventAction eventAct = _obj._eventAction[_deferredRecvEvtActionPos - 1];
            if (eventAct != null) {
                eventAct.SetLinkGameObject();
                eventAct._enforce = true;
                eventAct = new eventAction(eventAct);
            }
            _deferredRecvEvtActionPos = 0;
        }

        // A deferred attack starts only if the action exists, is not already the forced action,
        // and carries an ID different from the last applied one. Navigation stops first.
        if (_deferredRecvAttackHC != 0 && _deferredRecvAttackTime <= netPeer._serverTimeMS) {
            attAction act = _obj._attMgr.FindActionHashCode(_deferredRecvAttackHC);
            if (act != null && act.GetID() != _obj._forceAttID && _curRecvAttackID != _deferredRecvAttackID) {
                _obj.NavMoveStop();
                _curRecvAttackID    = _deferredRecvAttackID;
                _curRecvAttackCR    = _deferredRecvAttackCR;

                // _recvAttack is set to 2 for reliable actions and 1 otherwise.
                act._recvAttack     = act._reliableSend ? 2 : 1;
                act._isCritical     = _deferredRecvAttackCR;
                _rAction._actHC     = _deferredRecvAttackHC;
                _rAction._actID     = _deferredRecvAttackID;
                _rAction._attCR     = _deferredRecvAttackCR;
                _obj._targetID      = _deferredRecvAttackTID;
                if (_obj._targetID == 0)
                    _obj._targetObj = null;
                else
                    _obj._targetObj = SceneGame.GetChar(_obj._targetID);

                // A small step toward the received position keeps the attack near where the sender
                // performed it.
                LittleCorrectPos(_footTriggerRadius);
            }
        }

        // AI acts only on update ticks, outside the boss-appearance camera, and while not
        // disconnected. A remote player without its own AI who fails the no-response checks is
        // taken over: the local player becomes its manager and all its directions are cleared.
        if (netPeer._updateTick && !charBase._bossAppearCamera && netPeer._status != ClientStatus._disconnected) {
                 if (_playerAI != null) _playerAI.Act(_curAtt, isForceAtt, isActionMove, netPeer._daltaUpdateTick);
            else if (_mobAI    != null) _mobAI   .Act(_curAtt, isForceAtt, isActionMove, netPeer._daltaUpdateTick);
            else if (_obj._playerInfo != null && _obj._playerInfo._readyStage && !_obj.IsManaged()) {
                if (netPeer._localPlayer != null && netPeer._localPlayer._id == netPeer._gameMasterID && _obj.IsNoResponse(0) || _obj.IsNoResponse(1)) {
                    if (_obj._charID != netPeer._localPlayer._id) {
                        _obj._managedID  = netPeer._localPlayer._id;
                        _facingDir       = 
                        _movementDir     =
                        _obj._inputDir   =gu._v3zero;
                    }
                }
            }
        }

        // Navigation steering runs only when neither an attack nor an action move controls
        // movement.
        if (!isForceAtt && !isActionMove && !_obj._isDeath) _obj.NavMoveTo(false);

        // controlLocked becomes the leg-IK flag. allowGrounding is set when the forward probe
        // finds a steep rise ahead, and it later cancels horizontal velocity.
        bool controlLocked      = true;
        bool controlLegAni      = true;
        bool allowGrounding     = false;
        // Angular velocity is cleared so that only this code rotates the body.
        if (!instk)
            _obj.rigidbody.angularVelocity  = gu._v3zero;

        // _grounded is cleared here and re-established by the ground check, except in air mode.
        // wasGrounded detects the landing frame.
        bool wasGrounded        = _grounded;
        if (!_obj._airMode)
            _grounded           = false;
        // _curRot collects every rotation decision of the frame. It is applied after __skip.
        _curRot  = _obj.transform.rotation;

        // Update Velocity
        if (_obj._targetObj != null && _obj._navMoveType < 1 && ((_obj.IsManaged() && _obj._inputDir != gu._v3zero) || (!_obj.IsManaged() && _rAction._v_t != gu._v3zero) || _noTargetVec == gu._v3zero)) {
            if (_obj.IsPlayer() && _obj._isDmgAnimPlay)
                _obj._targetObj = null;
            else if (_obj._dmg != null && _obj._targetObj != null && _obj._targetFollowTime > 0f && (!_obj._isDmgAnimPlay || isForceAtt)) {
                Vector3 followDir  = _obj._targetObj.transform.position - _obj.transform.position;
                if (followDir.sqrMagnitude > 0.25f) {
                    _facingDir         = followDir;
                    _facingDir.y       = 0f;
                    _curRot            = Quaternion.LookRotation(_facingDir);
                    _obj._forceAttDir  = _facingDir;
                }
            }
        }
        else
        if ((_obj.IsManaged() && _obj._inputDir != gu._v3zero) || (!_obj.IsManaged() && _rAction._v_t != gu._v3zero) || _curAtt == null || _curAtt._advTime > 0.25f) {
            _noTargetVec = gu._v3zero;
        }
        else
        if (_noTargetVec != gu._v3zero) {
            _facingDir         = _noTargetVec;
            _facingDir.y       = 0f;
            _curRot            = Quaternion.LookRotation(_facingDir);
            _obj._forceAttDir  = _facingDir;
        }

        // The follow timer counts down; float.MaxValue means it never expires. Expiry, a missing
        // target or a dead target clears both the timer and the held facing.
        if (_obj._targetFollowTime > 0f && _obj._targetFollowTime != float.MaxValue) {
            _obj._targetFollowTime -= dTime;
            if (_obj._targetFollowTime < 0f || _obj._targetObj == null || _obj._targetObj._isDeath) {
                _noTargetVec = gu._v3zero;
                _obj._targetFollowTime = 0f;
            }
        }
        // In networked non-solo play, a player with no follow time keeps no target.
        if (!netPeer._soloPlay && netPeer._soloGamePlayMode == 0 && _obj._targetFollowTime == 0f && _obj.IsPlayer())
            _obj._targetObj = null;

        // Raycast Down for ObjTerrain creation delay.
        if (!isActionMove && _obj._airMode && !_obj._isDeath) {
            gu._tmpV3 = _obj.transform.position;
            gu._tmpV3 += _curRot * gu._v3forward;
            gu._tmpV3.y += 4f;
            if (Physics.Raycast(gu._tmpV3, gu._v3down, out _hitInfo, float.MaxValue, 67112961))  {
                Vector3 ADpos = _hitInfo.point - _obj.transform.position;
                if (ADpos.y > 0f)
                    ADpos.y *= 5f;
                else
                    ADpos.y *= .25f;
                _movementDir.y = ADpos.y;
                _movementDir.Normalize();
            }
        }

        // The action-move offset is rotated into the facing; otherwise the input direction is
        // scaled by _charSpeed.
        Vector3 vel  = (isActionMove ? (_curRot * _actionMove._cur) : (_movementDir * _obj._charSpeed));
        if (charBase._bossAppearCamera) vel = gu._v3zero;
        if (_obj._isPlayingDieAnim == 1 || _obj._isDmgStun) _curVelocity = vel = gu._v3zero;

        // The correction may replace vel and set isActionMove, so the code below treats vel as
        // final.
        if (!_obj.IsEventActionMoving())
            ProcessRecvCorrectPos(ref vel, isForceAtt, ref isActionMove, dTime);

        // Horizontal part of the velocity, used for slope probing and speed lookup.
        Vector3 velXZ = vel;
        velXZ.y = 0f;

        if (_climb) _climb.TriggerClimbingStartEnd(_curAtt);

        // check ground
        ObjLayer                hitLayer = ObjLayer.Default;
        Vector3                 hitNormal = gu._v3up;
        // Ground is searched only before any airtime or once the body has started falling, so the
        // rising part of a jump cannot land.
        if (_airTime == 0f || _fallTime > 0f) {
            Collider[]  hitColliders = Physics.OverlapSphere(_obj.transform.position, _footTriggerRadius, 69745665);
            foreach (Collider hitCollider in hitColliders) {
                // Triggers, the body itself and ignore layers are skipped. Bodies not on the char
                // or obj layer cannot stand on characters or objects.
                if (hitCollider == null || hitCollider.isTrigger || _obj.gameObject == hitCollider.gameObject)
                    continue;
                if (hitCollider.gameObject.layer == (int)ObjLayer._ign_char || hitCollider.gameObject.layer == (int)ObjLayer._ign_obj)
                    continue;
                    
                if (_obj.gameObject.layer != (int)ObjLayer._char && _obj.gameObject.layer != (int)ObjLayer._obj && (hitCollider.gameObject.layer == (int)ObjLayer._char || hitCollider.gameObject.layer == (int)ObjLayer._obj))
                    continue;

                // A probe ray from 0.5 above reaches 1 unit down. A surface whose normal y is at
                // or below 0.573 (about 55°) on movable structures, or 0.707 (45°) elsewhere, is
                // too steep. It ends the action move and is not used as ground.
                Vector3 __pos = _obj.transform.position;
                __pos.y += 0.5f;
                    
                if (Physics.Raycast(__pos, gu._v3down, out _hitInfo, 1f, 69210113)) {
                    if (hitCollider.gameObject.layer == (int)ObjLayer._movableStru) {
                        if (_hitInfo.normal.y <= 0.573f) {
                            // SetGround 무시, End
                            _actionMove.SetEnd();
                            continue;
                        }
                    }
                    else {
                        if (_hitInfo.normal.y <= 0.707f) {
                            // SetGround 무시, End
                            _actionMove.SetEnd();
                            continue;
                        }
                    }
                }

                // When moving faster than 0.1, a second ray 0.2 ahead records _groundNormal. If
                // that surface faces against the movement (90° or more), a walkable one (normal y
                // above 0.707) becomes the velocity tilt normal, and a steeper one sets
                // allowGrounding.
                if (velXZ != gu._v3zero && velXZ.sqrMagnitude > 0.1f * 0.1f) {
                    Vector3 mDir = _movementDir.normalized;
                    __pos.x += mDir.x * 0.2f;
                    __pos.z += mDir.z * 0.2f;
                    if (Physics.Raycast(__pos, gu._v3down, out _hitInfo, 1f, 69210113)) {
                        _groundNormal = _hitInfo.normal;
                        Vector3 _vel  = _hitInfo.normal;
                        _vel.y = 0f;
                        if (_vel != gu._v3zero && Vector3.Angle(mDir, _vel) >= 90f) {
                            if (_hitInfo.normal.y > .707f)
                                hitNormal = _hitInfo.normal;
                            else
                                allowGrounding = true;
                        }
                    }
                }

                // Landing frame. The attack's own follow-up action wins. Otherwise a drop of more
                // than _landActHeight plays Land_02, or Land_01 if type 8 is playing. Managed
                // bodies lose their jump carry, and all air attacks stop.
                if (!wasGrounded) {
                    if (_curAtt && _curAtt._landNextAction != null && _curAtt._landNextAction.Length > 0)
                        _curAtt = _obj.EnforceAction(_curAtt._landNextAction);
                    else {
                        if (_landActHeight < _groundPos.y - _obj.transform.position.y)
                            _curAtt = _obj.EnforceAction(AttackType.Land_02);
                        else if (_attMgr != null && _attMgr.IsTypePlaying(8))
                            _curAtt = _obj.EnforceAction(AttackType.Land_01);
                    }

                    if (_obj.IsManaged())
                        _jumpVel = gu._v3zero;
                    if (_attMgr != null) _attMgr.AirTypeAllStop();
                }
                // After landing, the default layer is restored with radius 0.1. This waits while
                // an attack still has collision-ignore time.
                if (!_obj._isDeath && (_obj._forceAttID == 0 || (_curAtt != null && _curAtt._advIgnCharCollTime == 0))) {
                    if (_obj.gameObject.layer != _obj._defLayer) {
                        _obj._curRadius = 0.1f;
                        _obj.gameObject.layer = _obj._defLayer;
                    }
                }

                // The first accepted collider decides the ground layer and ends the search.
                hitLayer = (ObjLayer)hitCollider.gameObject.layer;
                SetGround();
                break;
            }
        }
        if (_obj._isDmgStiff) vel = gu._v3zero;
        // Structures count as grounded and skip the physics write. An idle body grounded on a
        // movable structure (normal y above 0.5) rides its foot support by copying its velocity,
        // yaw and position. The support is created when it is missing.
        if (_obj._proto._objType == objType._nstru || (_obj._proto._objType == objType._stru && _obj.rigidbody.isKinematic)) {
            _grounded = true;
        }
        else if (hitLayer == ObjLayer._movableStru && _groundNormal.y > 0.5f && !isActionMove && _grounded && _movementDir == gu._v3zero && _facingDir == gu._v3zero && _obj._inputDir == gu._v3zero) {
            _jumpVel = gu._v3zero;
            _curVelocity = gu._v3zero;
            if (_obj._footSupport != null) {
                                  _obj.rigidbody.velocity        = _obj._footSupport.rigidbody.velocity;
               _obj.rigidbody.angularVelocity = _obj._footSupport.rigidbody.angularVelocity;
               _obj.transform.rotation        = Quaternion.Euler(0f, _obj._footSupport.transform.rotation.eulerAngles.y, 0f);
               _obj.transform.position        = _obj._footSupport.transform.position;
            _curVecAngle = _obj.transform.rotation * gu._v3forward;
                      _curAngle  = Vector3.Angle(gu._v3forward, _curVecAngle);
            }
            else
                SceneGame._game.InstantiateFootSupport(_obj);
        }
        else {
            // Away from a movable structure, any foot support is destroyed.
            if (_obj._footSupport != null)
                UnityEngine.Object.DestroyImmediate(_obj._footSupport);

            // Set Velocity zero
            if (!isActionMove && _grounded && _movementDir == gu._v3zero && _facingDir == gu._v3zero && _obj.rigidbody.velocity == gu._v3zero)
                goto __skip;

            // A managed living body dies on a die-area floor or below the first _PosDir entry by
            // more than 10, or more than 50 on fall maps.
            if (!_obj._isDeath && _obj.IsManaged() && ((_grounded && hitLayer == ObjLayer._die_area) || (!SceneGame._game._fallTypeMap && _obj.transform.position.y - SceneGame._game._appManager._PosDir[0].y < -10f) || (SceneGame._game._fallTypeMap && _obj.transform.position.y - SceneGame._game._appManager._PosDir[0].y < -50f))) {
                if (_obj.IsManaged())
                    _obj.ManagedCharDeath(true);
                else
                    _obj.CharHide();
            }
            // While a climbing action runs, the body counts as grounded with zero gravity. It is
            // pushed against the opposite of the body's collision normal.
            if (_climb) {
                _climb._isGround = _grounded;
                if (_climb._isClimbingAction) {
                    if (!_obj._isDeath && (_obj._forceAttID == 0 || (_curAtt != null && _curAtt._advIgnCharCollTime == 0))) {
                        if (_obj.gameObject.layer != _obj._defLayer) {
                            _obj._curRadius = 0.2f;
                            _obj.gameObject.layer = _obj._defLayer;
                        }
                    }
                    _grounded           = true;
                    _curGravity         = 0f;
                    _airJump            = false;
                    _airTime            = 0f;
                    _fallTime           = 0f;
                    _groundPos          = _obj.transform.position;
                    _unGroundPos        = _groundPos;
                    _gInc               = _gravityInc;
                    hitNormal           = -_climb._onCollBodyNormal;
                }
            }

            // Airborne bookkeeping: flags an air jump while action 4 plays, raises _unGroundPos to
            // the peak, and accumulates airtime.
            if (!_grounded) {
                if (_obj.IsPlayAction(_curAtt, 4)) _airJump = true;
                if (_unGroundPos.y < _obj.transform.position.y) _unGroundPos = _obj.transform.position;
                _airTime += dTime;
            }

            // forceComplete marks vel as already final, so heading-based speed scaling is skipped.
            bool forceComplete = false;
            if (isActionMove) {
                forceComplete = true;
                // For the first 0.5 s of a JumpY move, the action supplies the vertical speed and
                // gravity restarts at _gravityForce. Afterwards, being grounded while the
                // rigidbody moves downward ends the move.
                if (_actionMove._moveType == AttMoveType.JumpY) {
                    if (_actionMove._advTime < .5f) {
                        _curVelocity.y = vel.y;
                        _curGravity = _gravityForce;
                    }
                    else if (_grounded) {
                        Vector3 rigVel = _obj.rigidbody.velocity;
                        if (rigVel.y < 0f)
                            _actionMove.SetEnd();
                    }
                }
                else if (_actionMove._moveType == AttMoveType.DmgFloat) {
                    if (_actionMove._advTime < .5f) {
                        _curVelocity.y = vel.y;
                        _curGravity = 1.25f;
                        _gInc = 0f;
                    }
                    else if (_grounded) {
                        Vector3 rigVel = _obj.rigidbody.velocity;
                        if (rigVel.y < 0f)
                            _actionMove.SetEnd();
                    }
                }
            }
            else if (isForceAtt) {
                forceComplete = true;
                vel = gu._v3zero;
                if (_grounded && _jumpVel != gu._v3zero && _obj.IsManaged() && _attMgr != null && !_attMgr.IsTypePlaying(12))
                    _jumpVel = _obj._inputDir * GetForwardBackwardSpeed(_curVecAngle, _obj._inputDir);
            }
            // Each airborne frame outside air mode adds _gInc to gravity, and _gInc climbs by
            // dTime up to _gravityInc. After SetGround that gives 2.5, 2.7, 2.9 and so on.
            if (!_grounded) {
                if (!_obj._airMode) {
                    _curGravity += _gInc;
                    if (_gInc < _gravityInc)
                        _gInc += 1f * dTime;
                    else
                        _gInc = _gravityInc;
                }
                // Fall time counts only while net vertical speed (vel.y − gravity) is negative.
                if (vel.y - _curGravity < 0f)
                    _fallTime += dTime;
                // Once the body has fallen more than _fallActHeight below its peak, leg animation
                // is released. Fall is forced unless an air attack is running: one more than 5
                // below _airAttackY is asked to stop, and Fall follows only if that stop fails.
                if (_unGroundPos.y - _obj.transform.position.y > _fallActHeight) {
                    controlLegAni   = false;

                    bool    actAir  = false;
                    if (_curAtt == null || !_curAtt._air)
                        actAir = true;
                    else
                    if (_curAtt != null && _curAtt._air && _airAttackY - _obj.transform.position.y > 5f) {
                            actAir = (_curAtt.AttackStop(true, true) ? false : true);
                    }

                    if (actAir && !_obj._isDmgAnimPlay && _attMgr != null && !_attMgr.IsAttackTypePlaying(false) && !_attMgr.IsAirTypePlaying())
                            _curAtt = _obj.EnforceAction(AttackType.Fall);
                }
            }
            // Climbing start and end are updated unless action 6158 plays. Enforced climbing skips
            // the velocity write.
            if (_climb) {
                if (!_obj.IsPlayAction(_curAtt, 6198))
                    _climb.SetClimbingStartEnd(dTime);
                if (_climb._enforceStClimbing) goto __skip;
            }

            // Velocity is written only for non-kinematic bodies and only when no climb is
            // beginning or in progress.
            if (!instk) {

                Vector3 forceDir;
                // Turn target, in order: the climbing wall normal (speed doubled), nothing during
                // an air attack, the horizontal velocity when there is no facing, and otherwise
                // the flattened facing.
                if (_climb == null || _climb._climbingSetType <= 0) { //-1:enforce ClimbingEndTrigger / 0:enforce End / 1:Begining / 2: ing
                    if (_climb && _climb._isClimbingAction) {
                        forceDir = _climb._onCollBodyNormal;
                        vel *= 2f;
                        forceComplete = true;
                    } else
                    if (!isActionMove && _curAtt && _curAtt._air) {
                        forceDir = gu._v3zero;
                    } else
                    if (!isActionMove && _facingDir.x == 0f && _facingDir.z == 0f) {
                        forceDir = velXZ;
                    } else {
                        forceDir = _facingDir;
                        forceDir.y = 0f;
                    }

                    if (forceDir.x != 0f || forceDir.z != 0f) {
                        Vector3  curVecAngle = _curVecAngle;
                        if (Vector3.Angle(curVecAngle, forceDir) > _rotOpposite)
                            curVecAngle = _rotOppositeCorr * curVecAngle;

                        // Grounded bodies turn only if they are players, are following a target,
                        // or have no attack. Airborne bodies turn only while falling faster than
                        // 5, at the reduced rate set by the fall constants.
                        if (!_obj._isDmgStiff) {
                            if (_grounded) {
                                if (_obj.IsPlayer() || _obj._targetFollowTime > 0f || _curAtt == null)
                                    _curVecAngle = Vector3.Slerp(curVecAngle, forceDir, dTime * _rotChange * ((isActionMove && _actionMove._isAttMove) ? 4 : 1) * _obj._charSpeed);
                            }
                            else {
                                float fallRotLimit = 0f;
                                if (_obj.rigidbody.velocity.y < 0f)
                                    fallRotLimit = _obj.rigidbody.velocity.y + 5f;
                                if (fallRotLimit < 0f) {
                                    fallRotLimit *= _incFallRot;
                                    if (fallRotLimit > _limitFallRot)
                                        fallRotLimit = _limitFallRot;
                                    _curVecAngle = Vector3.Slerp(curVecAngle, forceDir, dTime * _rotChange * fallRotLimit * _obj._charSpeed);
                                }
                            }
                        }

                        // A grounded jump snaps the heading straight to the turn target.
                        if (_grounded && _curAtt != null && _curAtt._type == AttackType.Jump) {
                            _curVecAngle = forceDir;
                            _curAngle = Vector3.Angle(gu._v3forward, _curVecAngle);
                            if (_curVecAngle.x < 0f)
                                _curAngle = -_curAngle;
                            _curRot = Quaternion.Euler(0f, _curAngle, 0f);
                        }
                        else {
                        // A remote body in a grounded, non-movable reliable or immediate attack
                        // stops and snaps to the received angle, keeping the attack aligned with
                        // the sender.
                        if (!_obj.IsManaged() && _grounded && _curAtt != null && _curAtt._movableTime == 0f && (_curAtt._reliableSend || _curAtt.IsRecvImmApply())) {
                            _curVelocity = gu._v3zero;
                            _prevAngle = _curAngle = _rAction._angle;
                            gu._tmpQ = Quaternion.Euler(0f, _curAngle, 0f);
                            _curVecAngle = gu._tmpQ * gu._v3forward;
                            _obj.transform.rotation = _curRot = gu._tmpQ;
                        }
                        else {
                            // Vector3.Angle has no sign, so the sign comes from x. A heading of
                            // (-1, 0, 0) gives 90, which becomes -90.
                            _curAngle = Vector3.Angle(gu._v3forward, _curVecAngle);
                            if (_curVecAngle.x < 0f)
                                _curAngle = -_curAngle;
                            _curRot = Quaternion.Euler(0f, _curAngle, 0f);
                        }
                        }
                    }
                    // Speed is applied from the angle between heading and movement. Managed bodies
                    // store the result as jump carry. allowGrounding removes the horizontal part
                    // so the body cannot climb a steep rise.
                    if (!forceComplete) {
                        float curSpeed = GetForwardBackwardSpeed(_curVecAngle, velXZ);
                        vel *= curSpeed;
                        if (_obj.IsManaged())
                            _jumpVel = vel;
                        if (allowGrounding) {
                            vel.x = 0f;
                            vel.z = 0f;
                        }
                    }
                    else if (_actionMove._moveType == AttMoveType.JumpY) {
                        // Maintain XZ-plane direction
                        vel.x = _jumpVel.x * .8f;
                        vel.z = _jumpVel.z * .8f;
                        if (vel.x != 0f || vel.z != 0f) {
                            _curVecAngle = vel;
                            _curVecAngle.y = 0f;
                            _curAngle = Vector3.Angle(gu._v3forward, _curVecAngle);
                            if (_curVecAngle.x < 0f) _curAngle = -_curAngle;
                            _curRot = Quaternion.Euler(0f, _curAngle, 0f);
                        }
                    }

                    // The Lerp rate is _velChange while a target velocity exists and 0.55 ×
                    // _velChange while stopping. With a rate of 2 and dTime 0.02 the factors are
                    // 0.04 and 0.022.
                    if (_curVelocity != gu._v3zero || vel != gu._v3zero || !_grounded || isActionMove) {
                        if (isActionMove || _velChange == float.MaxValue)
                            _curVelocity = vel;
                        else
                            _curVelocity = gu.Lerp(_curVelocity, vel, dTime * ((vel != gu._v3zero) ? _velChange : (_velChange * 0.55f)));
                        
                        if (_velChange == float.MaxValue)
                            _curFloorNormal = hitNormal;
                        else
                            _curFloorNormal = Vector3.Slerp(_curFloorNormal, hitNormal, dTime * _velChange);

                        // The downward push is gravity. When grounded on non-character ground and
                        // moving below speed 3 (squared 9), it is scaled by speed × 0.2 with a
                        // floor of 0.1. Gravity 2.5 at speed 1 gives 0.5; at speed 0.1 it gives
                        // 0.05, raised to 0.1.
                        float      slipLimit = _curGravity;
                        if (_grounded && hitLayer != ObjLayer._char && hitLayer != ObjLayer._obj && (_curVelocity.x != 0f || _curVelocity.z != 0f) && _curVelocity.sqrMagnitude < 9f) {
                            float sqrt = _curVelocity.magnitude;
                            slipLimit *= sqrt * 0.2f;
                            if (slipLimit < 0.1f)
                                slipLimit = 0.1f;
                        }
                        gu._tmpV3.x = _curVelocity.x;
                        gu._tmpV3.y = _curVelocity.y - slipLimit;
                        gu._tmpV3.z = _curVelocity.z;
                        // The time scale is applied, then the result is clamped to length 10
                        // (squared 100).
                        if (gu._timeScale != 1f)
                            gu._tmpV3 *= gu._timeScale;
                        if (gu._tmpV3.sqrMagnitude > 100f)
                            gu._tmpV3 = gu._tmpV3.normalized * 10f;
                        // On nearly flat floors (normal y above 0.95) the velocity is used as is.
                        // Otherwise it is rotated from up onto the floor normal, so motion follows
                        // the slope.
                        if (_curFloorNormal.y > 0.95f)
                            _obj.rigidbody.velocity = gu._tmpV3 * _obj._charSpdStiff;
                        else
                            _obj.rigidbody.velocity = Quaternion.FromToRotation(gu._v3up, _curFloorNormal) * gu._tmpV3 * _obj._charSpdStiff;
                    }
                }
            }

            // Mass and drag return to normal while airborne, in an action move, on a character or
            // object, more than 0.02 off _groundPos height, or moving faster than 0.2 (squared
            // 0.04). Otherwise the body is pinned with 5× mass and drag 1000. A dead body on a
            // slope with normal y below 0.98 is always pinned.
            if ((!_grounded || _groundNormal.y >= 0.98f || !_obj._isDeath)
             && (!_grounded || isActionMove
                     || hitLayer == ObjLayer._char
                     || hitLayer == ObjLayer._obj
                     || Mathf.Abs(_groundPos.y - _obj.transform.position.y) > 0.02f
                     || ((_curVelocity != gu._v3zero && _curVelocity.sqrMagnitude > 0.04f)))) {
                if (_massWhenStop) {
                    _massWhenStop             = false;
                    _obj.rigidbody.mass	     = _obj._defMass;
                    _obj.rigidbody.drag       = 0f;

                }
            }
            else if (!_massWhenStop) {
                _massWhenStop             = true;
                _obj.rigidbody.mass	     = _obj._defMass * 5;
                _obj.rigidbody.drag       = 1000f;
            }

            // Leg animation is turned off while airborne in action 6158, while climbing, and for a
            // dead body whose die weight is not positive.
            if (!_grounded && _obj.IsPlayAction(_curAtt, 6158)) controlLegAni = false;

            if (_obj._legAni != null) {
                if (controlLegAni)
                    if (_climb && _climb._isPlay) controlLegAni = false;

                if (controlLegAni && _obj._isDeath) 
                    if (_obj._dmg != null && _obj._dmg._dieWeight <= 0f) controlLegAni = false;
                if (controlLegAni != _obj._legAni.enabled)
                    _obj._legAni.enabled = controlLegAni;

                // IK stays on unless leg animation is active and action 512 plays. When it
                // switches off, the transform is reset and LateUpdate runs once.
                if (controlLegAni && controlLocked && _obj.IsPlayAction(_curAtt, 512)) controlLocked = false;
                if (controlLocked != _obj._legAni._useIK) {
                    if (!controlLocked && _obj._legAni._useIK) {
                        _obj._legAni._tr.Reset(_obj.transform);
                        _obj._legAni.LateUpdate();
                    }
                    _obj._legAni._useIK = controlLocked;
                }
            }
        }

        // At normal time scale the rotation is set directly. In slow motion it moves toward the
        // target by timeScale × 0.1 per frame.
        __skip:
        // Update Rotation
        if (!instk && _curRot != _obj.transform.rotation) {
            if (gu._timeScale >= 1f)
                _obj.transform.rotation = _curRot;
            else
                _obj.transform.rotation = Quaternion.Slerp(_obj.transform.rotation, _curRot, gu._timeScale * 0.1f);
        }

        // Remote bodies far from their received position switch to an ignore layer until they are
        // close again. That lets them pass through others while catching up.
        if (!_obj.IsManaged()) {
            if (_rAction != null) {
                Vector3 sqrt = _rAction._pos - _obj.transform.position;
                float cBodySqrtMagnitude = sqrt.sqrMagnitude;
                if ((_posCorrIgnChar && cBodySqrtMagnitude >  0.25f)
                ||                      cBodySqrtMagnitude >  9f) {
                     _posCorrIgnChar = true;
                }
                else _posCorrIgnChar = false;

                if (_posCorrIgnChar) {
                    if (_obj._defLayer == (int)ObjLayer._char)
                        _obj.gameObject.layer = ((int)ObjLayer._ign_char);
                    else
                        _obj.gameObject.layer = ((int)ObjLayer._ign_obj);
                }
                else if (_obj.gameObject.layer != _obj._defLayer && !_obj._isDeath && (_obj._forceAttID == 0 || (_curAtt != null && _curAtt._advIgnCharCollTime == 0))) {
                    if (_obj.gameObject.layer != _obj._defLayer) {
                        _obj._curRadius = 0.2f;
                        _obj.gameObject.layer = _obj._defLayer;
                    }
                }
            }
        }
        else {
            // Managed bodies send sync packets in networked mode unless they are moving in an
            // event action.
            if (netPeer._soloGamePlayMode == 0 && !_obj.IsEventActionMoving()) {
                // A waiting mob primes the timer to its period, so it is past due once the wait
                // ends.
                if (_mobAI != null && _mobAI._actionWaiting != 0f)
                    _moveUpdateTime3 = _STmoveUpdatePeriod3;
                else if (!_obj.IsPlayer() && ((!isForceAtt && isActionMove) || _obj._isDmgNoAnim)) {
                    _moveUpdateTime3 += netPeer._fixedDeltaScaleTime;        // Tick Sync. Sec.
                    if (netPeer._updateTick02 && _moveUpdateTime3 > _STmoveUpdatePeriod3) {
                        _moveUpdateTime3 = 0f;
                        if (_obj._isDmgAnimPlay || _obj._isDmgNoAnim) {
                            _obj._isDmgNoAnim = false;
                            if (_obj._ignDmgAction == ignDmgAction.None || _obj._ignDmgAction == ignDmgAction.ForcedDmgAction) {
                                _obj._netInfo.SendCharMove((byte)MoveActionType.dmgAnimVel, _curRot * _actionMove._cur);
                                if (_mobAI != null) _mobAI.ResetAllUpdateTime();
                            } else
                                _moveUpdateTime3 = _STmoveUpdatePeriod3;
                        }
                        else {
                            _obj._netInfo.SendCharMove((byte)MoveActionType.correctVector, vel);
                            if (_mobAI != null) _mobAI.ResetAllUpdateTime();
                        }
                    }
                }
                else
                    _moveUpdateTime3 = _STmoveUpdatePeriod3;

                // Players and selected managed mobs resend the current attack. Select objects send
                // movement.
                if (_curAtt != null) {
                    if (_obj.IsPlayer() || _obj.IsSelectManagedMob()) SendAttActionPacket2(_curAtt, isForceAtt);
                }
                if (_obj.IsSelectObj())             SendMoveActionPacket(hitLayer, isForceAtt, isActionMove);
            }
        }

        // Collision-ignore time counts down; float.MaxValue means it never ends. When it runs out
        // the default layer returns with radius 0.2.
        if (!_obj._isDeath && _curAtt != null && _curAtt._advIgnCharCollTime > 0 && _curAtt._advIgnCharCollTime != float.MaxValue) {
            _curAtt._advIgnCharCollTime -= dTime;
            if (_curAtt._advIgnCharCollTime < 0) {
                _curAtt._advIgnCharCollTime = 0;
                if (_obj.gameObject.layer != _obj._defLayer) {
                    _obj._curRadius = 0.2f;
                    _obj.gameObject.layer = _obj._defLayer;
                }
            }
        }

    // A flagged HP send waits for a frame whose action send matches the current server time or for
    // tick05, then fires once.
    __sendHP:
        if (netPeer._soloGamePlayMode == 0 && _sendCurHP) {
            if (_obj._netInfo._sendActionTimeMS == netPeer._serverTimeMS || netPeer._updateTick05) {
                _sendCurHP = false;
                _obj._netInfo.SendCharHP();
            }         
        }
    }

    /// <summary>
    /// Sends the first packet for a new attack and records what SendAttActionPacket2 resends. The
    /// ID is the serial plus localId × 1000, so serial 5 for player 7 gives 7005. The serial wraps
    /// from 999 back to 1.
    /// </summary>
    public void SendAttActionPacket1(attAction act, int targetID, byte isCritical, bool bullet) {
        if (_obj._isDeath) return;
        if (!_obj.IsManaged() || (act._type & AttackType.SendData) == 0 || netPeer._localPlayer == null) return;
        _curSendAttackHC        = act._hashCode;
        _attackGenId = (_attackGenId + 1 >= 1000) ? 1 : (_attackGenId + 1);
        _curSendAttackID        = _attackGenId;
        _curSendAttackID       += netPeer._localPlayer._id * 1000;
        _curSendAttTarID        = targetID;
        _curSendAttackCR        = isCritical;
        _curSendAttackPos       = _obj.transform.position;
        _curSendAttackAngle     = _obj.transform.rotation.eulerAngles.y;
        // A reliable attack starts the timer at −0.1, so its single resend comes one period later.
        // An unreliable one starts at 0.1, already at the period, so it resends on the next
        // tick02.
        if (act._reliableSend)   _attUpdateTime = -_STattUpdatePeriod;
        else                    _attUpdateTime = _STattUpdatePeriod;
        // Forces the next movement send to count as a direction change.
        _oldDirVector.x = float.MaxValue;

        // Direction priority: jump carry for Jump, then input, then the held no-target facing
        // (which also drops the target ID), then the body's current yaw.
        if (act._type == AttackType.Jump)    _curSendAttackDir = _jumpVel;
        else if (_obj._inputDir != gu._v3zero) _curSendAttackDir = _obj._inputDir;
        else if (_noTargetVec != gu._v3zero) { _curSendAttackDir = _noTargetVec; _curSendAttTarID = 0; }
        else                        _curSendAttackDir = Quaternion.Euler(0f, _obj.transform.rotation.eulerAngles.y, 0f) * gu._v3forward;

        if (bullet) _curShootAngle = Quaternion.LookRotation(_curSendAttackDir).eulerAngles.y;
        else        _curShootAngle = 0f;

        _obj._netInfo.SendCharAttack(act._reliableSend, _curSendAttackHC, _curSendAttackID, _curSendAttTarID, _curSendAttackCR, _curSendAttackAngle, _curShootAngle, _curSendAttackPos, _curSendAttackDir);
    }

    /// <summary>
    /// Repeats the current attack while a forced attack runs and IsForceAttackDir(0.8f) holds. It
    /// also resets the movement-send state, so movement resends after the attack. Reliable attacks
    /// stop after one resend, with the timer set to float.MaxValue; unreliable ones repeat every
    /// period.
    /// </summary>
    public void SendAttActionPacket2(attAction act, bool isForceAtt) {
        if (_obj._isDeath) return;
        if (!isForceAtt) return;
        if (!_obj.IsForceAttackDir(0.8f)) return;
        _oldDirVector.x = float.MaxValue;
        _oldPos.x = float.MaxValue;
        _stop = false;
        if (_attUpdateTime != float.MaxValue) {
            _attUpdateTime += netPeer._fixedDeltaScaleTime;        // Tick Sync. Sec.
            if (netPeer._updateTick02 && _attUpdateTime > _STattUpdatePeriod) {
                if (act._reliableSend) _attUpdateTime = float.MaxValue;
                else                  _attUpdateTime = 0f;

                Vector3 sendDir;
                if (act._type == AttackType.Jump) {
                    sendDir = _jumpVel;
                } else if (_movementDir != gu._v3zero) {
                    sendDir = _movementDir;
                } else {
                    sendDir = Quaternion.Euler(0f, _curRot.eulerAngles.y, 0f) * gu._v3forward;
                }
                // Payload: actions without immediate apply send the live position and rotation.
                // Movable immediate ones send the original position with the live rotation and
                // direction. The rest resend the original snapshot.
                if (!act.IsRecvImmApply())
                    _obj._netInfo.SendCharAttack(false, _curSendAttackHC, _curSendAttackID, _curSendAttTarID, _curSendAttackCR, _curRot.eulerAngles.y, _curShootAngle, _obj.transform.position, sendDir);
                else if (act._movableTime != 0f)
                    _obj._netInfo.SendCharAttack(false, _curSendAttackHC, _curSendAttackID, _curSendAttTarID, _curSendAttackCR, _curRot.eulerAngles.y, _curShootAngle, _curSendAttackPos, sendDir);
                else
                    _obj._netInfo.SendCharAttack(false, _curSendAttackHC, _curSendAttackID, _curSendAttTarID, _curSendAttackCR, _curSendAttackAngle, _curShootAngle, _curSendAttackPos, _curSendAttackDir);
            }
        }
    }

    /// <summary>
    /// Schedules a mob attack _deferredMS ahead of server time and sends it. Two resends with the
    /// same execution time follow through SendAttActionPacketMob2.
    /// </summary>
    public void SendAttActionPacketMob1(attAction act, int targetID) {
        if (_obj._isDeath) return;
        if (!_obj.IsManaged() || (act._type & AttackType.SendData) == 0 || netPeer._localPlayer == null) return;
        _curSendAttackHC        = act._hashCode;

        _attackGenId = (_attackGenId + 1 >= 1000) ? 1 : (_attackGenId + 1);
        _curSendAttackID        = _attackGenId;
        _curSendAttackID       += netPeer._localPlayer._id * 1000;
        _curSendAttTarID        = targetID;
        _attUpdateTime          = 0f;
        _deferredSendAttackTime = netPeer._serverTimeMS + _deferredMS;
        _deferredSendAttackCount= 2;

        _obj._netInfo.SendNpcAttack(act._reliableSend, _curSendAttackHC, _curSendAttackID, _curSendAttTarID, _deferredSendAttackTime);
    }

    /// <summary>
    /// Resends the scheduled mob attack every Period1 on tick01 until the count of 2 runs out.
    /// </summary>
    public void SendAttActionPacketMob2() {
        if (_obj._isDeath) return;

        if (_deferredSendAttackCount <= 0) return;
        if (_attUpdateTime != float.MaxValue) {
            _attUpdateTime += netPeer._fixedDeltaScaleTime;        // Tick Sync. Sec.
            if (netPeer._updateTick01 && _attUpdateTime > _STmoveUpdatePeriod1) {
                _attUpdateTime = 0f;
                _deferredSendAttackCount--;
                _obj._netInfo.SendNpcAttack(false, _curSendAttackHC, _curSendAttackID, _curSendAttTarID, _deferredSendAttackTime);        
            }
        }
    }

    /// <summary>
    /// Throttles movement sends across three states. When the direction changes, it sends every
    /// Period1, immediately if no streak was running. While moving steadily it sends every Period2.
    /// When stopped it sends zeroVector when position or rotation changed, then a single
    /// zeroVectorFinal once still. The movableStru variants are used on movable structures.
    /// </summary>
    public void SendMoveActionPacket(ObjLayer groundLayer, bool isForceAtt, bool isActionMove) {
        if (netPeer._soloGamePlayMode != 0) return;
        if (netPeer._localPlayer == null || !netPeer._localPlayer._readyStage) return;

        if (_obj._isDeath) return;
        if (!_obj.IsManaged() || isForceAtt || isActionMove)
            return;

        if (_oldDirVector != _movementDir && _movementDir != gu._v3zero) {
            // Priming the stop timer makes the first stopped check send at once.
            _stopUpdateTime = 10000f;
            _moveUpdateTime2  = 0;
            if (_moveUpdateTime1 == float.MaxValue) _nowMoveUpdate = true;
            _moveUpdateTime1 += netPeer._fixedDeltaScaleTime;          // Tick Sync. Sec.
            if (netPeer._updateTick01 && _moveUpdateTime1 > _STmoveUpdatePeriod1 || _nowMoveUpdate) {
                _moveUpdateTime1 = 0f;
                _oldDirVector = _movementDir;
                _obj._netInfo.SendCharMove(groundLayer != ObjLayer._movableStru ? (byte)MoveActionType.Vector
                                                                                : (byte)MoveActionType.movableStruVector, _movementDir);
            }
        }
        else if (_movementDir != gu._v3zero) {
            _moveUpdateTime1 = float.MaxValue;
            _moveUpdateTime2 += netPeer._fixedDeltaScaleTime;          // Tick Sync. Sec.
            if (netPeer._updateTick02 && _moveUpdateTime2 > _STmoveUpdatePeriod2 || _nowMoveUpdate) {
                _moveUpdateTime2 = 0f;
                _obj._netInfo.SendCharMove(groundLayer != ObjLayer._movableStru ? (byte)MoveActionType.Vector
                                                                                : (byte)MoveActionType.movableStruVector, _movementDir);
            }
        }
        else if (_movementDir == gu._v3zero) {
            _oldDirVector.x   = float.MaxValue;
            _moveUpdateTime1 = float.MaxValue;
            _stopUpdateTime += netPeer._fixedDeltaScaleTime;           // Tick Sync. Sec.
            if (netPeer._updateTick02 && _stopUpdateTime > _STstopUpdatePeriod || _nowMoveUpdate) {
                _stopUpdateTime = 0f;
                if (_oldPos != _obj.transform.position || _oldRot != _curRot) { // Damage에 의한 Force rot를 동기화(value = 0) 패킷으로 처리해주기 위해.
                    _stop = true;
                    _oldRot = _curRot;
                    _oldPos = _obj.transform.position;
                    _obj._netInfo.SendCharMove(groundLayer != ObjLayer._movableStru ? (byte)MoveActionType.zeroVector
                                                                                    : (byte)MoveActionType.movableStruZeroVector, _movementDir);
                } else if (_stop || _nowMoveUpdate) {
                    _stop = false;
                    _obj._netInfo.SendCharMove(groundLayer != ObjLayer._movableStru ? (byte)MoveActionType.zeroVectorFinal
                                                                                    : (byte)MoveActionType.movableStruZeroVectorFinal, _movementDir);
                }
            }
        }
        _nowMoveUpdate = false;
    }

    /// <summary>
    /// Turns received commands into _movementDir and _facingDir for this frame. Commands 100 and
    /// 101 queued in _listRActionAttack take priority over the command in _rAction.
    /// </summary>
    public void ProcessRecvMoveActionPacket(bool isForceAtt, bool isActionMove, float dTime) {
        
        if (netPeer._soloGamePlayMode != 0) return;
        if (netPeer._localPlayer == null || !netPeer._localPlayer._readyStage) return;
        if (_mobAI != null && _mobAI._actionWaiting != 0f) return;
        if (!_obj.IsPlayer() && SceneGame._game._appManager._isEndGame != 0) return;
        if (_obj._isDeath || _obj._proto._objType == objType._nstru) return;

        // The front NPC move is consumed once due. Its data is copied only if it is newer than
        // _recvCharMoveTime by more than _deferredMS; otherwise it is discarded.
        if (_listRActionNPCMove.Count > 0 && _listRActionNPCMove[0]._exeTimeMS <= netPeer._serverTimeMS) {
            if (_recvCharMoveTime + _deferredMS < _listRActionNPCMove[0]._exeTimeMS) {
                _rAction._cmd                   = _listRActionNPCMove[0]._cmd;
                _rAction._timeOut               = _listRActionNPCMove[0]._timeOut;
                _rAction._actHC                 = _listRActionNPCMove[0]._actHC;
                _rAction._actID                 = _listRActionNPCMove[0]._actID;
                _rAction._attCR                 = _listRActionNPCMove[0]._attCR;
                _rAction._angle                 = _listRActionNPCMove[0]._angle;
                _rAction._pos                   = _listRActionNPCMove[0]._pos;
                _rAction._posI                  = _listRActionNPCMove[0]._posI;
                _rAction._posC                  = _listRActionNPCMove[0]._posC;
                _rAction._posPC                 = _listRActionNPCMove[0]._posPC;
                _rAction._v_t                   = _listRActionNPCMove[0]._v_t;
            }
            _listRActionNPCMove.RemoveAt(0);
        }


        if (!_obj.IsPlayer() && !_obj.IsManaged() && _rAction._cmd == 0 && !_obj._isDmgAnimPlay && !isForceAtt) { // 몬스터 및 NPC 휴식패킷.
            _rAction._cmd = 3;                                                               // 플레이어 클라이언트 중 비동기화 틱 수행 후 쐐기 된다.
        }


        // 서버에서 send하는 편법코드(좌상단 이동시 몰려오는 현상 방지)
        if (_mobAI != null && _mobAI._actionWaiting == 0f && _mobAI._actionType >= 10 && _mobAI._actionType < 20) {
            _rAction._cmd = 12;
        }

        // On fall maps, outside commands 11, 12 and 31, a remote body teleports to the received
        // position. This happens when the gap, with height weighted 2.5×, exceeds 5 and the
        // horizontal gap exceeds 0.5. (3, 0, 4) gives squared 25 and stays put; (4, 0, 4) gives 32
        // and snaps.
        if (SceneGame._game._fallTypeMap && !_obj.IsManaged()) {
            if (_curAtt == null || !_curAtt._ignCorrfallTypeMap) {
                if (_rAction._cmd != 11 && _rAction._cmd != 12 && _rAction._cmd != 31) {
                    Vector3 difPos = _rAction._pos - _obj.transform.position;
                    difPos.y *= 2.5f;
                    if (difPos.sqrMagnitude > 25f) {
                        gu._tmpV2.x = difPos.x;
                        gu._tmpV2.y = difPos.z;
                        if (gu._tmpV2.sqrMagnitude > 0.25f) {
                            _obj.NavMoveStop();
                            _obj.transform.position         =
                            _rAction._posPC = _rAction._posC = _rAction._pos;
                            _movementDir = _facingDir = _curVelocity = gu._v3zero;
                            _obj.CharReshow();
                        }
                    }
                }
            }
        }

        // _posC moves with the body, so the gap between them stays at the value it had when _posC
        // and _posPC were last set. A mob with an external target disables the catch-up boost.
        _rAction._posC += _obj.transform.position - _rAction._posPC;
        _rAction._posPC = _obj.transform.position;
        _cBodySqrtMagnitude = (_rAction._posC - _obj.transform.position).sqrMagnitude;
        if (_obj._mobTargetExtID != 0)
            _cBodySqrtMagnitude = 0f;

        // Attack Animation (or something) correct Destination
        if (_listRActionAttack.Count > 0) {
            if (_listRActionAttack[0]._cmd == 100) {
                if (_obj._isDmgAnimPlay && _obj.IsPlayer()) { _listRActionAttack.RemoveAt(0); return; }
                else {
                    _listRActionAttack[0]._timeOut -= netPeer._fixedDeltaScaleTime;
                    Vector3 tmpV3  = _listRActionAttack[0]._posI - _obj.transform.position;
                    float   cSqrt  = tmpV3.sqrMagnitude;
                    if (_listRActionAttack[0]._timeOut < 0f || cSqrt < 0.0625f) {
                        _curAtt             = _attMgr.FindActionHashCode(_listRActionAttack[0]._actHC);
                        _curAtt._recvAttack = (_curAtt._reliableSend ? 2 : 1);
                        _curAtt._isCritical = _listRActionAttack[0]._attCR;
                                  _curAngle = _listRActionAttack[0]._angle;
                        gu._tmpQ = Quaternion.Euler(0f, _curAngle, 0f);
                        _curVecAngle = gu._tmpQ * gu._v3forward;
                        _obj.transform.rotation = gu._tmpQ;
                        // Jump attacks take the received carry and restart velocity smoothing.
                        if ((_curAtt._type & AttackType.Jump) != 0) {
                            _jumpVel = _listRActionAttack[0]._v_t;
                            _curVelocity = gu._v3zero;
                        }
                        if (_curAtt._reliableSend || _curAtt.IsRecvImmApply()) {
                            _obj.transform.position = _listRActionAttack[0]._posI;
                        }
                    }
                    else {
                        _obj._inputDir = _movementDir = _facingDir = gu._v3zero;
                        _movementDir = tmpV3.normalized;
                        if (cSqrt < 0.25f)  _facingDir = Quaternion.Euler(0f, _rAction._angle, 0f) * gu._v3forward;
                        if (_cBodySqrtMagnitude > 0.0625f)
                            _movementDir *= _moveCorrectSpeed;
                        return;
                    }
                }
            }
            else if (_listRActionAttack[0]._cmd == 101) {
                if (!_obj._isDmgAnimPlay || !_obj.IsPlayer()) {
                      _curAngle = _listRActionAttack[0]._angle;
                    gu._tmpQ = Quaternion.Euler(0f, _curAngle, 0f);
                    _curVecAngle = gu._tmpQ * gu._v3forward;
                    if (_curAtt != null && (_curAtt._type & AttackType.Jump) != 0) {
                        _obj.transform.rotation = gu._tmpQ;
                        _jumpVel       = _listRActionAttack[0]._v_t;
                        _movementDir   = gu._v3zero;
                        _facingDir     = gu._v3zero;
                        _curVelocity   = gu._v3zero;
                    } else {
                        _movementDir   = gu._v3zero;
                        _facingDir     = _listRActionAttack[0]._v_t;
                    }
                }
            }
            // Every path except an unfinished command 100 consumes the entry and ends processing.
            _listRActionAttack.RemoveAt(0);
            return;
        }
        else if (_rAction._cmd == 101) {
            _rAction._cmd = 0;
                  _curAngle = _rAction._angle;
            gu._tmpQ = Quaternion.Euler(0f, _curAngle, 0f);
            _curVecAngle = gu._tmpQ * gu._v3forward;
            if (_curAtt != null && (_curAtt._type & AttackType.Jump) != 0) {
                _obj.transform.rotation = gu._tmpQ;
                _jumpVel       = _rAction._v_t;
                _movementDir   = gu._v3zero;
                _facingDir     = gu._v3zero;
                _curVelocity   = gu._v3zero;
            } else {
                _movementDir   = gu._v3zero;
                _facingDir     = _rAction._v_t;
            }
        }
        else if (_obj.IsSelectObj()) {}
        else if (isForceAtt) _obj._setHeadlook = false;
        else if (!isForceAtt && !_grounded) _obj._setHeadlook = false;
        else if ((_rAction._cmd >= 1 && _rAction._cmd <= 7) || _rAction._cmd == 11 || _rAction._cmd == 12 || _rAction._cmd == 31)  {
            bool eBodyCalc = false;
            Vector3 ePosI     = gu._v3zero;
            float   sqrtIpos  = 0f;
            // A remote player snaps to _posI when more than 15 away, or more than 3 away with the
            // ray toward it blocked within radius + 0.5.
            if (_obj.IsPlayer() && !_obj.IsManaged()) {
                ePosI    = _obj.transform.position - _rAction._posI;
                sqrtIpos = ePosI.sqrMagnitude;
                if (sqrtIpos > 15f * 15f || (sqrtIpos > 3f * 3f && Physics.Raycast(_obj.transform.position, -ePosI, out _hitInfo, _obj._radius + 0.5f, 67108864)))
                    _obj.transform.position = _rAction._posI;
               eBodyCalc = true;
            }

            // Command 31 navigates: beyond 2 units it traces to _v_t, and closer it traces to _pos
            // with _v_t. If navigation fails the command becomes 255, and the positions collapse
            // to _v_t.
            if (_rAction._cmd == 31) {
                int navState = 0;
                if (!eBodyCalc) {
                    ePosI = _obj.transform.position - _rAction._posI;
                    sqrtIpos = ePosI.sqrMagnitude;
                    eBodyCalc = true;
                }
                if (sqrtIpos > 2f * 2f) {
                    navState = -1;
                    _obj.TraceTargetPos(_rAction._v_t, _obj._AIWanderSpeed);
                } else {
                    navState = 1;
                    _obj.TraceTargetPos(_rAction._pos, _rAction._v_t, _obj._AIWanderSpeed);
                }

                if (_obj.NavMoveTo(true) == false) {
                    navState = 0;
                    _rAction._cmd = 255;
                    _rAction._posC = _rAction._posPC = _rAction._pos = _rAction._v_t;
                }

                // While grounded, far-trace mode only boosts. Near mode predicts one step, adds
                // the pull DirFix toward _posI, and advances _posI by the step. A correction that
                // reverses direction (more than 89°) stops the body.
                if (_grounded == true && navState == -1) {
                    if (_cBodySqrtMagnitude > 0.0625f)
                        _movementDir *= _moveCorrectSpeed;
                } else if (_grounded == true && navState == 1) {
                    Vector3  ToLeaderDir    = _movementDir;
                    Vector3  curVecAngle    = _curVecAngle;
                    if (Vector3.Angle(curVecAngle, ToLeaderDir) > _rotOpposite)
                        curVecAngle = _rotOppositeCorr * curVecAngle;
                    curVecAngle             = Vector3.Slerp(curVecAngle, ToLeaderDir, dTime * _rotChange * ((isActionMove && _actionMove._isAttMove) ? 4 : 1));
                    float curSpeed          = GetForwardBackwardSpeed(curVecAngle, ToLeaderDir);
                    Vector3 nextPos         = ToLeaderDir * dTime * curSpeed ;
                    Vector3 nextPos2        = _obj.transform.position + nextPos;
                    Vector3 DirFix          = _rAction._posI - nextPos2;
                    _rAction._posI         += nextPos;
                    _movementDir            = ToLeaderDir + DirFix;
                    if (Vector3.Angle(_movementDir, ToLeaderDir) > 89f) _movementDir = gu._v3zero;
                    else if (_cBodySqrtMagnitude > 0.0625f) _movementDir *= _moveCorrectSpeed;
                }
            }
            else {
                // Commands 11 and 12 with a target: a mob attacking within 3000 ms of its last
                // action traces, snapping to _pos when more than 5 away. ActNearTarget or
                // ActReturnToHome may then take over and return.
                if (_rAction._cmd == 11 || _rAction._cmd == 12) {
                    if (_obj._targetObj != null) {
                        int _navState = 0;
                        if (_obj._mobActionType == actionType.attack && !_obj.IsManaged() && _obj._netInfo._rAction._recvActTimeMS + 3000 > netPeer._serverTimeMS) {
                            if (!eBodyCalc) {
                                ePosI    = _obj.transform.position - _rAction._posI;
                                sqrtIpos = ePosI.sqrMagnitude;
                                eBodyCalc = true;
                            }
                            if (sqrtIpos > 25f) {
                                _obj.transform.position = _rAction._pos;
                                _navState = -1;
                                _obj.TraceTargetPos(_rAction._v_t, _obj._AIWanderSpeed);
                            } 
                            else {
                                _navState = 1;
                                _obj.TraceTargetPos(_rAction._pos, _rAction._v_t, _obj._AIWanderSpeed);
                            }
                        }

                        if (_rAction._cmd == 11) {
                            if (_mobAI != null && _mobAI.ActNearTarget(isActionMove, dTime))
                                return;
                        } else if (_rAction._cmd == 12) {
                            if (_mobAI != null && _mobAI.ActReturnToHome(isActionMove, dTime))
                                return;
                        }

                        // The pursuit step is the same as for command 31. Far mode also snaps yaw,
                        // rotation and position to the received values; near mode doubles the
                        // direction.
                        if (_navState != 0 && _grounded == true && _navState != 0) {
                            Vector3  ToLeaderDir    = _movementDir;
                            Vector3  curVecAngle    = _curVecAngle;
                            if (Vector3.Angle(curVecAngle, ToLeaderDir) > _rotOpposite)
                                curVecAngle = _rotOppositeCorr * curVecAngle;
                            curVecAngle             = Vector3.Slerp(curVecAngle, ToLeaderDir, dTime * _rotChange * ((isActionMove && _actionMove._isAttMove) ? 4 : 1));
                            float curSpeed          = GetForwardBackwardSpeed(curVecAngle, ToLeaderDir);
                            Vector3 nextPos         = ToLeaderDir * dTime * curSpeed ;
                            Vector3 nextPos2        = _obj.transform.position + nextPos;
                            Vector3 DirFix          = _rAction._posI - nextPos2;
                            _rAction._posI         += nextPos;
                            _movementDir            = ToLeaderDir + DirFix;
                            if (Vector3.Angle(_movementDir, ToLeaderDir) > 89f) _movementDir = gu._v3zero;
                            else if (_navState == -1) {
                                _curVecAngle = _movementDir.normalized;
                                _curAngle = Vector3.Angle(gu._v3forward, _curVecAngle);
                                if (_curVecAngle.x < 0f)
                                    _curAngle = -_curAngle;
                                _curRot = Quaternion.Euler(0f, _curAngle, 0f);
                                _obj.transform.rotation = Quaternion.LookRotation(_movementDir);
                                _obj.transform.position = _rAction._pos;
                                if (_cBodySqrtMagnitude > 0.0625f) _movementDir *= _moveCorrectSpeed;
                            } else {
                                _movementDir *= 2f;
                            }
                        }
                        goto __next;
                    }
                }
                // No target: head look is turned on for commands 1 and 5, and commands 11 and 12
                // fall back to command 4, a walk to _pos.
                _facingDir = gu._v3zero;
                if (_rAction._cmd == 1 || _rAction._cmd ==5) _obj._setHeadlook = true;
                if (_rAction._cmd == 11 || _rAction._cmd == 12) _rAction._cmd = 4;
            }
            __next:
            if (_rAction._cmd == 31 || (_obj._navMoveType > 0 && (_rAction._cmd == 11 || _rAction._cmd == 12))) {
                _facingDir = gu._v3zero;
            }
            else if (_rAction._cmd == 1 || _rAction._cmd == 5 || _rAction._cmd == 11 || _rAction._cmd == 12) {
                Vector3  curVecAngle    = _curVecAngle;
                if (Vector3.Angle(curVecAngle, _rAction._v_t) > _rotOpposite)
                    curVecAngle = _rotOppositeCorr * curVecAngle;
                curVecAngle             = Vector3.Slerp(curVecAngle, _rAction._v_t, dTime * _rotChange * ((isActionMove && _actionMove._isAttMove) ? 4 : 1));
                float curSpeed          = GetForwardBackwardSpeed(curVecAngle, _rAction._v_t);
                Vector3 nextPos         = _rAction._v_t * dTime * curSpeed ;
                Vector3 nextPos2        = _obj.transform.position + nextPos;
                Vector3 DirFix          = _rAction._posI - nextPos2;
                _rAction._posI         += nextPos;
                _movementDir            = _rAction._v_t + DirFix;
                if (_movementDir.sqrMagnitude > 1f) _movementDir.Normalize();
                if (_cBodySqrtMagnitude > 0.0625f) _movementDir *= _moveCorrectSpeed;
                _rAction._timeOut -= netPeer._fixedDeltaScaleTime;
                if (_rAction._timeOut < 0f) {
                    _movementDir = gu._v3zero;
                    _rAction._cmd = 0;
                }
            }
            else if (_rAction._cmd == 6 || _rAction._cmd == 7) {
                bool toRecvPos = _rAction._cmd == 7;
                _rAction._cmd = 0;
                _curAngle = _rAction._angle; 
                gu._tmpQ = Quaternion.Euler(0f, _curAngle, 0f);
                _curVecAngle = gu._tmpQ * gu._v3forward;
                _facingDir = gu._v3zero;
                Vector3 tmpPos;
                if (toRecvPos)          tmpPos = _rAction._pos - _obj.transform.position;
                else                    tmpPos = _rAction._posI - _obj.transform.position; 
                if (tmpPos.sqrMagnitude > 0.25f) _obj.transform.position = _rAction._pos;
            }
            else if (_rAction._cmd > 1 && _rAction._cmd < 255) {
                Vector3 toWaypoint;
                if (_rAction._cmd == 3 || _rAction._cmd == 4) toWaypoint = _rAction._pos - _obj.transform.position;
                else                                      toWaypoint = _rAction._posI - _obj.transform.position;
                float sqrToWaypoint = toWaypoint.sqrMagnitude;
                if (_rAction._cmd == 3) {
                    _obj._setHeadlook = false;
                    _rAction._posC = _rAction._posPC = _rAction._pos;
                }
                if (sqrToWaypoint < 0.1f * 0.1f) {
                    _movementDir = gu._v3zero;
                    _obj._forceAttDir = gu._v3zero;
                    _facingDir = Quaternion.Euler(0f, _rAction._angle, 0f) * gu._v3forward;
                    _rAction._cmd = 0;
                } else {
                // * 근처에서 Y축으로 미쳐날뛰는 현상으로 인해 계산법을 수정.
                    if (sqrToWaypoint < 0.09f && Vector3.Angle(toWaypoint, _rAction._v_t) > 45f) {
                        _movementDir = gu._v3zero;
                        _obj._forceAttDir = gu._v3zero;
                        _facingDir = Quaternion.Euler(0f, _rAction._angle, 0f) * gu._v3forward;
                        _rAction._cmd = 0;
                    } else {
                        // Beyond one unit the direction is normalized; inside it the raw offset is
                        // used, so speed tapers near the waypoint. Within 0.5 the body faces the
                        // final angle, except for command 4.
                        _movementDir = (sqrToWaypoint > 1f) ? toWaypoint.normalized : toWaypoint;

                        if (_rAction._cmd != 4 && sqrToWaypoint < 0.25f)
                            _facingDir = Quaternion.Euler(0f, _rAction._angle, 0f) * gu._v3forward;
                        else
                            _facingDir = gu._v3zero;
                        if (_cBodySqrtMagnitude > 0.0625f) _movementDir *= _moveCorrectSpeed;
                    }
                }
            }
        }
        else if (!_obj.IsSelectObj()) {
            _movementDir = gu._v3zero;
            _rAction._posC = _rAction._posPC = _rAction._pos;
        }
        else{
            _movementDir = gu._v3zero;
        }
    }

    /// <summary>
    /// Heavy damage commands 20 and 21 stop navigation and mark remote bodies for correction. While
    /// the mark holds and _charSpeed is below 1.1, a gap over 0.25 gives setVel = _v_t + gap × 3,
    /// clamped to length 2. The rotation snaps to the received angle, and isActionMove makes the
    /// caller treat setVel as final. A gap of 1 with _v_t at gu._v3zero gives 3, clamped to 2.
    /// </summary>
    private void ProcessRecvCorrectPos(ref Vector3 setVel, bool isForceAtt, ref bool isActionMove, float dTime) {
        if (_obj._isDeath || _rAction == null) return;

        if (_rAction._cmd == 20 || _rAction._cmd == 21) {
            _obj.NavMoveStop();
            _movementDir = gu._v3zero;
            _rAction._cmd = 0;
            if (!_obj.IsManaged()) _correctPos = true;
        }
        // Managed bodies are never corrected from received data.
        if (_obj.IsManaged()) {
            _correctPos = false;
            return;
        }

        if (_correctPos && !isForceAtt && _obj._charSpeed < 1.1f) { //charSpeed값과 같거나 큰경우에는, 어쨌든 이동은 해야하니 패스.
            Vector3 difference  = _rAction._posI - _obj.transform.position;
            if (difference.sqrMagnitude > 0.0625f) {
                _rAction._cmd = 0;
                isActionMove = true;
                Vector3  curVecAngle    = _curVecAngle;
                if (Vector3.Angle(curVecAngle, _rAction._v_t) > _rotOpposite)
                    curVecAngle = _rotOppositeCorr * curVecAngle;
                curVecAngle    = Vector3.Slerp(curVecAngle, _rAction._v_t, dTime * _rotChange * ((isActionMove && _actionMove._isAttMove) ? 4 : 1) * 1.5f);
                setVel         = _rAction._v_t + difference * 3f;
                if (setVel.sqrMagnitude > 4f)
                    setVel = setVel.normalized * 2f;
                _curAngle = _rAction._angle;
                gu._tmpQ = Quaternion.Euler(0f, _curAngle, 0f);
                _curVecAngle  = gu._tmpQ * gu._v3forward;
                _facingDir    = _curVecAngle;
                _obj.transform.rotation = gu._tmpQ;
            } else
                _correctPos = false;
        }
    }

    // posUpd(position Update)을 false로 하면, 적합한 경로를 즉시 계산하지 않고
    // 기존 경로가 NULL이 아니면, 기존 경로의 Corner[0]을 리턴하는 원리이다.
    public bool NavMoveTarget(Vector3 toPos, float speed, bool now, bool posUpd, bool navAppDec = true) {
        _obj.TraceTargetPos(toPos, speed, now, posUpd, navAppDec);
        if (_obj.NavMoveTo(true) == false) 
            return false;
        return true;
    }

    /// <summary>
    /// Rejects a null or dead target, and a selectable one that has not appeared or is not
    /// grounded. On rejection navigation stops, movement is cleared and false is returned.
    /// Otherwise it aims at the target's _navTarget when one exists.
    /// </summary>
    public bool NavMoveTarget(charBase target, float speed, bool now, bool posUpd, bool navAppDec = true) {
        if (target == null || target._isDeath || ((target._proto._objType & objType.select) != 0 && (!target._isAppear || !target._moveRigid._grounded))) {
            _obj.NavMoveStop();
            _movementDir = gu._v3zero;
            return false;
        }
        return NavMoveTarget(((target._navTarget != null) ? target._navTarget.transform.position : target.transform.position), speed, now, posUpd, navAppDec);
    }

}
