/*
 * Drives one game character (player, mob, boss, structure, or bullet) through its whole life.
 * Awake builds the components and Start finishes the setup once the prototype and zone are known.
 * Update runs the frame timers: waiting, death, delayed exp and item delivery, destruction,
 * dissolve and tint. FixedUpdate runs stiffness, status effects and the forced-attack clock, and
 * LateUpdate projects icons and status marks to screen space. Movement requests from SetMoveTo or
 * TraceTargetPos fill shared navigation state that NavMoveTo or LinearMoveTo consume each step,
 * and NavMoveStop advances to the next path leg.
 */
using System;
using UnityEngine;
using MonoExtension;

public class charBase : MonoBehaviour
{
	/// <summary>
	/// Squared camera distances used by CheckLegUpdate. They are compared against _camSqrtMagnitude
	/// from IconUpdate, so no square root is taken: a character 14 units away (196) passes the 225
	/// test but not the 144 one.
	/// </summary>
	const float				_legUpdateDistSqrt1 = 12.0f * 12.0f;
	const float				_legUpdateDistSqrt2 = 15.0f * 15.0f;
	/// <summary>
	/// Mob footsteps sound only when the squared rigidbody speed is above this, that is, a speed
	/// above about 0.2.
	/// </summary>
	const float				_mobFootSndThreshold = 0.040000003f;
    const float             _navMoveThreshold = 3.0f;
	/// <summary>
	/// Period, in fixed steps, of the countdown in FixedUpdate. CheckLegUpdate forces an update on
	/// the step where the countdown is zero.
	/// </summary>
	const int				_forceUpdateTick = 15;

    /// <summary>
    /// Shared by all characters. When set, LateUpdate hides every character icon and passes the
    /// flag to UpdateDamage.
    /// </summary>
    public static bool      _bossAppearCamera = false;
    public static string    _locomotion_sys = "LocomotionSystem";
    public static string    _locomotion_def = "locomotion";
	public static string	_locomotion_02 = "lcm_02";
    /// <summary>
    /// Static counter shared by all instances. Awake gives each player the raw value and each other
    /// character 32000 plus the value, and bumps the counter every time.
    /// </summary>
    public static int       _genID = 1;
    public bool             _isBundleLoad;
	public bool				_isAnimBundleLoad;
    public string           _defBundle;
    public string           _defSndBundle;
    public string           _fbxName;
    public int              _protoID;
    public RLevelType       _dropLevel;
    public RItemType        _dropItem;
	/// <summary>
	/// Filled in Start from _dropLevel, or from _dropItem when no drop level is set.
	/// </summary>
	[NonSerialized] public short _RItemID;
	public perTable			_addAttackFreq;
	public perTable			_addAttackForce;
	public perTable			_addSpeed;
	/// <summary>
	/// Computed in Start from _addAttackForce, with a separate table lookup in zones of type DS.
	/// </summary>
	[NonSerialized] public float		_attackForce;
	[NonSerialized] public float     _speedAdd;
	public int				_addLevel;
    public float            _appTime;
    public AppearEndEvent   _endEvent;
    public extCharID        _extCharID;
    public actionType       _mobActionType = actionType.wander;
    /// <summary>
    /// A positive value makes Awake switch off particles, trails and lens flares so a waiting mob
    /// shows no effects.
    /// </summary>
    public float            _mobActionWaiting;
    public extCharID        _mobTargetExtID;
    public GameObject       _mobPathObj;
    public string           _mobPathObjName;
    public bool             _createDissolveChar = true;
    public bool             _destroyDissolveChar = true;
    public bool             _finishBlowEffect;
    private bool            _finishBlowDmgColor;
    /// <summary>
    /// Used by SetDestroy when the character does not leave its group. A negative value first hides
    /// the character, then its absolute value becomes the destroy delay.
    /// </summary>
    public float            _destroyDissolveTime;
    /// <summary>
    /// Counts down to zero in Update once the character is dead.
    /// </summary>
    public float            _destroyOtherMobTime = 1.0f;

	public actionParam[]	_attParam;
    public charMessage[]    _charMessage;
    public charMessage[]    _charMessage2;
    public eventAction[]    _eventAction;

    public float            _charSpeed = 1.0f;
    [NonSerialized]public float _moveSpeed = 1.0f;
    [NonSerialized]public float _attSpeed = 1.0f;
    /// <summary>
    /// Reciprocal of _attSpeed, recomputed in Awake only when the speed differs from 1.
    /// ButtonKeepPressing uses it to shorten or lengthen the repeat interval for a held button.
    /// </summary>
    [NonSerialized]public float _invAttSpeed = 1.0f;
    [NonSerialized]public float _legWeight = 1.0f;
    /// <summary>
    /// The next arrays are indexed by (int)AttackButton and hold 14 slots each.
    /// </summary>
    [NonSerialized]public int[] _autoBtn = new int[14];
    [NonSerialized]public int[] _attBtn = new int[14];
    /// <summary>
    /// Per-button press counter, raised on immediate presses. SetAttBtn copies it into _attBtn, so
    /// a nonzero _attBtn entry marks a pending press.
    /// </summary>
    [NonSerialized]public int[] _attBtnID = new int[14];
    [NonSerialized]public bool[] _attBtnIMM = new bool[14];
    [NonSerialized]public itemData[] _attSkill = new itemData[14];
    [NonSerialized]public charMessage _curTalkMsg;

    [NonSerialized]public int       _charID;
    [NonSerialized]public int       _managedID;
    [NonSerialized]public netPlayer _playerInfo;
    [NonSerialized]public int       _countDmgCrossFade = 3;
    [NonSerialized]public objVisible[] _RenderEle;
    [NonSerialized]public ParticleSystem[] _particles;
    [NonSerialized]public TrailRenderer[] _trails;
    [NonSerialized]public lensFlareCtrl[] _lensFlares;
    
    [NonSerialized]public float _defMass;
    [NonSerialized]public float _dmgMass;
    [NonSerialized]public attAction _prevAttAction;
    [NonSerialized]public int   _forceAttID;
    [NonSerialized]public Vector3 _orgPos;
    [NonSerialized]public int   _defLayer;
    [NonSerialized]public idlewalk _idlewalk;
    [NonSerialized]public float _notActionTime;
    /// <summary>
    /// Per-character clocks: _cTime and _dTime advance in Update and freeze while stiff; _fcTime
    /// and _fdTime do the same in FixedUpdate.
    /// </summary>
    float                       _cTime;
    float                       _dTime;
    float                       _fcTime;
    float                       _fdTime;
    /// <summary>
    /// Seconds since SetForceAttack. It advances in FixedUpdate only while the character is not
    /// stiff, and it is compared against the time marks below.
    /// </summary>
    float                       _forceAttAdvTime;
    float                       _attTime;
    float                       _forceAttMovableTime;
    float                       _forceAttAfterMovableTime;
    float                       _forceAttKeepTime;
    float                       _forceAttKeepEdTime;
    /// <summary>
    /// Stays -1 until Start seeds it, so CheckLegUpdate's zero test cannot fire before then.
    /// </summary>
    int                         _curForceUpdateTick = -1;
    [NonSerialized]public bool  _forceIgnDmg;
    [NonSerialized]public Vector3 _forceAttDir;
    [NonSerialized]public int   _targetID;
    [NonSerialized]public charBase _targetObj;
    [NonSerialized]public float _targetFollowTime;
    [NonSerialized]public bool  _init;
    [NonSerialized]public bool  _isAppear;
    [NonSerialized]public bool  _isRebirth;
    [NonSerialized]public bool  _invenView;

    /// <summary>
    /// Counts down in FixedUpdate. While it is nonzero, SetCharDeath still runs on a character that
    /// is already dead.
    /// </summary>
    [NonSerialized]public float _invincibleTime;
    [NonSerialized]public bool  _isDmgStiff;
    [NonSerialized]public float _charSpdStiff;
    /// <summary>
    /// _stiff freezes the character's clocks; _collstiff is a separate, sometimes longer, countdown
    /// kept alongside it.
    /// </summary>
    [NonSerialized]public float _stiff;
    [NonSerialized]public float _collstiff;
    [NonSerialized]public bool  _isCurStiff;

    [NonSerialized]public Vector3 _inputDir;
    [NonSerialized]public Vector3 _inputDash;
    [NonSerialized]public SpriteGameObject _iconObj;
    [NonSerialized]public SpriteGameObject _statObj;
    [NonSerialized]public SpriteGameObject _dmgObj1;
    [NonSerialized]public SpriteGameObject _dmgObj2;
    [NonSerialized]public SpriteGameObject _dmgObj3;
    [NonSerialized]public UI_Indicate _dmgBar;
    [NonSerialized]public float _showDmgBar;
    [NonSerialized]public float _showCurDmg;
    [NonSerialized]public float _showDmgAlpha;
    [NonSerialized]public oPlayerInfo _oPlayerDraw;
    
    [NonSerialized]public LegAnimator _legAni;
    [NonSerialized]public attActionManager _attMgr;
    [NonSerialized]public dmgAction _dmg;
    [NonSerialized]public climbingAction _climb;
    [NonSerialized]public AudioSource[] _aud;
    [NonSerialized]public float[] _audOrgVol;
    /// <summary>
    /// float.MaxValue means no fade. SetCharDeath sets 1 and Update lowers it by 0.7 per second, so
    /// the fade lasts about 1.43 seconds before the sources are stopped.
    /// </summary>
    float                       _audFadeOut = float.MaxValue;
    
    [NonSerialized]public bool  _isDmgAnimPlay;
    [NonSerialized]public DmgType _dmgAnimType;
    [NonSerialized]public float _dmgAnimTime;
    [NonSerialized]public bool  _isDmgNoAnim;
    [NonSerialized]public int   _dmgCount;
    [NonSerialized]public int   _eventIgnDmg;
    [NonSerialized]public float _actEnforceTime;
    /// <summary>
    /// Counter read by IsVisible; only a positive value counts as visible.
    /// </summary>
    [NonSerialized]public int   _visible = 0;

    public moveRigidEle _moveRigid;
    public float    _maxForwardSpd = 3.0f;
    public float    _maxBackwardSpd = 1.0f;
    public float    _maxSidewaysSpd = 2.0f;
    public float    _velocityChangeTime = 0.2f;

    public int      _divHP;
    public AudioClip[] _soundFootStep;
    public bundleEleName[] _soundFootStepName;
    public float    _soundFootMaxVolume = 1.0f;
    /// <summary>
    /// Time before which a new player footstep is checked for sharp turning.
    /// </summary>
    float           _soundFootForceUpdateTime;

    public Transform _bipRoot;

	public Transform _statPos;

    public Transform _navTarget;
    public string   _navTargetName;
	public float _shadowC_Scale = 1.0f;

    [NonSerialized]public shadowCircle _shadowC;

    satellite       _satellite1;
    satellite       _satellite2;
    /// <summary>
    /// Last satellite prototype and level applied. SetSatellite and SetSatelliteInven rebuild a
    /// satellite only when one of these changes.
    /// </summary>
    int             _SAT01_prevPID;
    int             _SAT01_prevLv;
    int             _SAT02_prevPID;
    int             _SAT02_prevLv;

	public float		_satelliteY = 2.0f;
	/// <summary>
	/// Two slots, one per satellite index (0 and 1).
	/// </summary>
	[NonSerialized]public int[]		_recvSatelliteAttID = new int[2];
	[NonSerialized]public int[]		_recvSatelliteTargetID = new int[2];

    public bool     _headlookUse;
    public Transform _headlookNeck;
    public Transform _headlookHead;
    public Vector3  _headLookVector = gu._v3forward;
    public Vector3  _headUpVector = gu._v3up;
    public float    _headlookRotMul = 0.5f;
    public float    _headlookRotSpd = 5.0f;
    HeadLookController _headlookControl;
    [NonSerialized]public bool _setHeadlook;

    public bool     _airMode;
    public float    _airModeHeight;
    public bool     _bulletMode;

    public bool     _npcAI;
    public float    _pressingAttackTick = 0.1f;
	public float	_AIApproachMeter = 5.0f;
	public float	_AIWanderSpeed = 1.0f;
	public float	_AIWanderRndAdd = 2.0f;
	public float	_AITimeDefForceSpeed = 1.0f;
	public float	_AITimeForceSpeed1 = 1.0f;
	public float	_AITimeForceSpeed2 = 1.0f;
	public ignDmgAction _ignDmgAction;
    public float    _AITimeForceHP1;
    public float    _AITimeForceHP2;
    Color           _aroundColor;
    Color           _curColor;
    Color           _dmgColor;
    float           _dmgColorTime;
    /// <summary>
    /// _dissolveDir states: 0 none, 1 fading out, -1 fading in, 2 fully faded out with renderers
    /// off. _dissolveAmount is the signed progress that DissolveUpdate moves.
    /// </summary>
    [NonSerialized]public float _dissolveAmount;
    [NonSerialized]public int _dissolveDir;
    /// <summary>
    /// Shared hit record reused by every raycast in this class.
    /// </summary>
    RaycastHit      _aColorRayHit;
    /// <summary>
    /// Dissolve rate per second. Start recomputes it from the collider size and mass.
    /// </summary>
    float           _dissolveSpeed = 0.5f;
    /// <summary>
    /// Speed-up multiplier and its remaining time. UpdateSpeedUp eases _charSpeed back to 1 over
    /// the last second.
    /// </summary>
    float           _speedUpSpd = 1.0f;
    float           _speedUpTime;
    /// <summary>
    /// HP and MP status effects: per-step fraction of the maximum, remaining time, tint interval,
    /// tint progress, and (HP only) a fixed damage that replaces the fraction when it is positive.
    /// </summary>
    float           _infectHPDegree;
    float           _infectHPTime;
    float           _infectHPTick;
    float           _infectHPCurTick;
    float           _infectHPCRatio;
    float           _infectDamage;
    float           _infectMPDegree;
    float           _infectMPTime;
    float           _infectMPTick;
    float           _infectMPCurTick;
    float           _infectMPCRatio;
    float           _stunTime;
    [NonSerialized]public bool _isDmgStun;
    /// <summary>
    /// Move-to state: 0 idle, -1 waiting before the first leg, n of 1 or more for the 1-based index
    /// of the current leg in _moveTo.
    /// </summary>
    [NonSerialized]public int _isMoveTo;
    Vector3[]       _moveTo;
    float           _speedOfMoveTo;
    [NonSerialized]public bool  _isWaiting;
    /// <summary>
    /// Records that SetMoveTo set the waiting flag, so Update can clear it once the path is done.
    /// </summary>
    bool            _setWaiting;
    float           _playerStWaitingTime;
    float           _playerEdWaitingTime;
    float           _playerStWaitingAngle;
    float           _playerEdWaitingAngle;

    public netCharInfo _netInfo;

    [NonSerialized]public GameObject _footSupport;

    [NonSerialized]public appGroup _appGroup;
    [NonSerialized]public protoMob _proto;
    [NonSerialized]public stat_1 _stat1 = new stat_1();
    [NonSerialized]public CapsuleCollider _collider;
    [NonSerialized]public Vector3 _centerPos;
    [NonSerialized]public float _radius;
    [NonSerialized]public float _height1;
    [NonSerialized]public float _height2;
    [NonSerialized]public float _sX;
    [NonSerialized]public float _sY;
    [NonSerialized]public float _sCX;
    [NonSerialized]public float _sCY;
    [NonSerialized]public bool  _isDeath;
    [NonSerialized]public int   _isPlayingDieAnim;
    [NonSerialized]public bool  _isDieLie;
    [NonSerialized]public float _deathAlpha = 1.0f;
    /// <summary>
    /// float.MaxValue means not scheduled, and float.MinValue means already fired. The exp and item
    /// timers below use the same markers, and RecvExp and RecvDropItem buffer data while their
    /// timer is not MinValue.
    /// </summary>
    [NonSerialized]public float _destroyTime = float.MaxValue;
    float                       _destroyExpTime = float.MaxValue;
    float                       _destroyItemTime = float.MaxValue;
    [NonSerialized]public float _navIconAlpha;
    [NonSerialized]public float _talkIconAlpha;
    [NonSerialized]public struBase _structure;
    [NonSerialized]public GameObject _onTrigger;
    [NonSerialized]public wayNavi _iconNavi;
    wayNavi                     _iconTalk;
    [NonSerialized]public bool _doorEffectReset;
    [NonSerialized]public float _curRadius;
    [NonSerialized]public Vector3 _camDist;
    [NonSerialized]public float _camSqrtMagnitude;
    bool _hideChar;
    bool _hideIcon;
    [NonSerialized]public Vector3 _posIcon;
    /// <summary>
    /// True when something under _bipRoot (particles, trails, flares or a weapon renderer) must
    /// stay active, so the root is never switched off.
    /// </summary>
    bool _rendererInBip;
    bool _isBipActive;
    /// <summary>
    /// While positive, Update keeps _bipRoot active. At zero the root is switched off unless
    /// _rendererInBip holds it.
    /// </summary>
    [NonSerialized]public int _bipActiveCount;
    GameObject _pointLightHolder;
    Light _pointLight;
    float _pointLightTime;
    float _pointLightExecTime;
    /// <summary>
    /// Local offset of the hit light when the hit point is close to the character.
    /// </summary>
    static Vector3  _pointLightPos = new Vector3(0, 1.2f, 0.4f);
    [NonSerialized]public float _attShootAlertChkTime;
	/// <summary>
	/// Navigation mode: 0 idle, 1 or 2 walking the nav path corners, -1 moving in a straight line
	/// to _oldNavTargetPos.
	/// </summary>
	[NonSerialized]public int _navMoveType;
    float _navMoveSpeed;
    /// <summary>
    /// Index of the nav path corner currently being approached.
    /// </summary>
    int _navPathIdx;
    bool _navAppDec;
    NavMeshPath _navPath;
    float _traceTargetTick;
    /// <summary>
    /// Last traced target. An x of float.MaxValue marks that there is none, which disables the
    /// small-change skip in TraceTargetPos.
    /// </summary>
    Vector3 _oldNavTargetPos;
    /// <summary>
    /// Stops NavMoveTo from running twice in the same fixed step unless it is forced.
    /// </summary>
    float _oldNavMoveTime;
    int _expDataSolo;
    int[] _expData;
    int[] _dropItemData;
    int _dropItemCount;
    int _dropItemAttID;
    short _recvRItemID;
    float _setLevelUpMessageTime;

    public bool IsVisible() {
        if (_visible <= 0)
            return false;
        return true;
    }

    public float getTime() {
        return _cTime;
    }

    public float getDeltaTime() {
        return _dTime;
    }

    public float getFixedTime() {
        return _fcTime;
    }

    public float getFixedDeltaTime() {
        return _fdTime;
    }

    /// <summary>
    /// Legacy Animation component accessor used by all clip lookups in this class.
    /// </summary>
    public Animation GetAnim()
    {
        return animation;
    }

    /// <summary>
    /// True while a forced attack is active and has not yet reached the point after which movement
    /// is free again. For example, with a 2 s clip, invSpd 1 and afterMovableTime 0.5 the cutoff is
    /// 1.5, so this holds for the first 1.5 s.
    /// </summary>
    public bool IsForceAttack() {
        if (_forceAttID != 0 && _forceAttAdvTime < _forceAttAfterMovableTime) {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Same test with the cutoff scaled by v. In the example above, v 0.5 limits it to the first
	/// 0.75 s.
	/// </summary>
	public bool IsForceAttack(float v) {
		if (_forceAttID != 0 && _forceAttAdvTime < _forceAttAfterMovableTime * v) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// Any pending event-action damage ignore forces true. Otherwise the keep window runs from
    /// _forceAttKeepTime until _forceAttKeepEdTime before the clip ends, or to the end when that is
    /// zero; a start of -1 turns the window off. Clip 2 s, start 0.3, end 0.5 gives true from 0.3
    /// to 1.5.
    /// </summary>
    public bool IsKeepForceAttack() {
        if (_eventIgnDmg > 0)
            return true;
        if (_forceAttID != 0 && _forceAttKeepTime != -1 && _forceAttAdvTime >= _forceAttKeepTime) {
            if (_forceAttKeepEdTime == 0 || _forceAttAdvTime <= (_attTime - _forceAttKeepEdTime))
                return true;
        }
        return false;
    }

    public void SetHeadLookEnable(bool enable) {
        if (_headlookControl == null)
            return;
        _headlookControl.SetEnable(enable);
    }

    /// <summary>
    /// Ignored while disconnected or for slot -1. An immediate press bumps the slot counter. The
    /// press and its skill are recorded only when no damage-decreasing action move is running, so
    /// presses made during that move are dropped.
    /// </summary>
    public void SetAttBtn(AttackButton att, bool imm = true, itemData s = null) {
        if (netPeer._status == ClientStatus._disconnected)
            return;
        int attID = (int)att;
        if (attID == -1)
            return;
        _attBtnIMM[attID] = imm;
        if (imm)
            _attBtnID[attID]++;
        if (att != AttackButton.None) {
            if (_moveRigid == null || !_moveRigid._actionMove._use || _moveRigid._actionMove._moveType != AttMoveType.DecDamage) {
                _attBtn[attID] = _attBtnID[attID];
                _attSkill[attID] = s;
            }
        }
    }

    /// <summary>
    /// all false clears only the Attack slot and leaves the skill slots pending.
    /// </summary>
    public void CelarAttBtn(bool all = true) {
        for (int i = 0, iend = _attBtn.Length; i < iend; i++) {
            if (all || i == (int)AttackButton.Attack)
                _attBtn[i] = 0;
        }
    }

    public bool IsAttSkill(AttackButton gameBtn) {
        if (gameBtn != AttackButton.None && _attSkill[(int)gameBtn] != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A press counts only if a skill item is bound to the slot as well.
    /// </summary>
    public bool IsPressedBtn(AttackButton gameBtn) {
        if (gameBtn != AttackButton.None && _attBtn[(int)gameBtn] != 0 && _attSkill[(int)gameBtn] != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Red flash. Update lowers the time by 10 per second, so 0.8 lasts 0.08 s. The first call
    /// after a finish-blow death gets 1.6, and the flag keeps later calls at 0.8.
    /// </summary>
    public void SetDmgColor() {
        _dmgColor = gu._colorRed10x;
        _dmgColorTime = (_isDeath && _finishBlowEffect && !_finishBlowDmgColor) ? 1.6f : 0.8f;
        if (_isDeath && _finishBlowEffect)
            _finishBlowDmgColor = true;
    }

    /// <summary>
    /// A positive damage gets a long red flash (2.2, about 0.22 s); zero or negative damage gets a
    /// shorter white one.
    /// </summary>
    public void SetDmgColor(float damage) {
        if (damage > 0) {
            _dmgColor = gu._colorRed10x;
            _dmgColorTime = 2.2f;
        }
        else {
            _dmgColor = gu._colorWhite10x;
            _dmgColorTime = 1.3f;
        }
    }

    /// <summary>
    /// Applies the multiplier at once and adds the time to whatever remains. For players the whole
    /// total is divided by _infection: 1 s remaining plus 2 s with infection 2 gives 1.5 s.
    /// </summary>
    public void SetSpeedUp(float speed, float time) {
        _speedUpSpd = speed;
        _charSpeed = _speedUpSpd;
        _speedUpTime += time;
        if (_playerInfo != null) {
            _speedUpTime *= 1.0f / _playerInfo._infection;
        }
    }

    /// <summary>
    /// Degree and time add to any running effect, while the tick and fixed damage are replaced.
    /// Setting the ratio to 1 starts a red tint pulse in Update.
    /// </summary>
    public void SetInfectionHP(float d, float time, float tick, float damage) {
        _infectHPDegree = _infectHPDegree + d;
        _infectHPTime = _infectHPTime + time;
        if (_playerInfo != null) {
            _infectHPTime *= 1.0f / _playerInfo._infection;
        }
        _infectHPTick = tick;
        _infectHPCRatio = 1.0f;
        _infectDamage = damage;
    }

    public void SetInfectionMP(float d, float time, float tick) {
        _infectMPDegree = _infectMPDegree + d;
        _infectMPTime = _infectMPTime + time;
        if (_playerInfo != null) {
            _infectMPTime *= 1.0f / _playerInfo._infection;
        }
        _infectMPTick = tick;
        _infectMPCRatio = 1.0f;
    }

    /// <summary>
    /// Nonpositive times are ignored. Otherwise time accumulates and, for players, is divided by
    /// _infection as in SetSpeedUp.
    /// </summary>
    public void SetStun(float time) {
        if (time <= 0.0f)
            return;
        _isDmgStun = true;
        _stunTime += time;
        if (_playerInfo != null) {
            _stunTime *= 1.0f / _playerInfo._infection;
        }
    }
	
	/// <summary>
	/// Forwards to the rigid-body mover and does nothing for characters without one.
	/// </summary>
	public void ActionMove(Vector3 to, float start, float duration, 
		AttMoveType moveType, bool moveStiff, AniMoveData footMoveData = null,
		float attSpeed = 1f,
		float moveWeight = 1f, bool isAttMove = false) {
		if (_moveRigid != null)
			_moveRigid._actionMove.Set(this, to, start, duration, 
				moveType, moveStiff, footMoveData, attSpeed,moveWeight, isAttMove);
	}
	
	/// <summary>
	/// Reports a playing clip as finished once it is within `time` seconds of its end.
	/// </summary>
	public bool IsPlaying(bool isPlaying, string AnimName, float time) {
		if (isPlaying && GetAnim()[AnimName].time >= GetAnim()[AnimName].length - time) {
			return false;
		}
		return isPlaying;
	}
	
	/// <summary>
	/// Runs one forced update of the action right away and hands the action back.
	/// </summary>
	public attAction EnforceAction(attAction act) {
		if (act != null) {
			act.ActionUpdate(true);
		}
		return act;
	}
	
    public attAction EnforceAction(string name)
    {
        if (_attMgr != null)
			return EnforceAction(_attMgr.FindAction(name));
        return null;
    }
	
    /// <summary>
    /// Stores the target ID on the action before forcing it to run.
    /// </summary>
    public attAction EnforceAction(string name, int attID)
    {
        if (_attMgr == null)
			return null;
		attAction ak = _attMgr.FindAction(name);
		if (ak != null) {
			ak._setTargetID = attID;
			EnforceAction(_attMgr.FindAction(name));
		}
        return null;
    }
	
    public attAction EnforceAction(AttackType type)
    {
        if (_attMgr != null)
			return EnforceAction(_attMgr.FindAction(type));
        return null;
    }
	
    /// <summary>
    /// type is a bit mask over AttackType; any shared bit of a playing action matches.
    /// </summary>
    public bool IsPlayAction(attAction act, int type) {
        if (act != null && (act._type & (AttackType)type) != 0 && act._isPlay)
            return true;
        return false;
    }

    /// <summary>
    /// IsManaged also counts a character as managed while one of these moves runs.
    /// </summary>
    public bool IsEventActionMoving()	//	사운드를 위한 판단
	{
        if (_eventAction == null)
            return false;
        foreach (eventAction e in _eventAction) {
            if (e._enforce) {
                if (e._moveTo____ != null)
                    return true;
            }
        }
		return false;
    }
    
    /// <summary>
    /// Both times zero is a no-op. A negative w1 gives a start delay of |w1| without the waiting
    /// flag. Input, movement and facing are cleared so the character stops where it stands.
    /// </summary>
    public void SetPlayerWaiting(float w1, float w2, float a1, float a2) {
        if (w1 == 0 && w2 == 0)
            return;
        _isWaiting = (w1 < 0) ? false : true;
        _playerStWaitingTime = w1 > 0 ? w1 : -w1;
        _playerEdWaitingTime = w2;
        _playerStWaitingAngle = a1;
        _playerEdWaitingAngle = a2;
        _inputDir = _moveRigid._movementDir = _moveRigid._facingDir = gu._v3zero;
    }

    /// <summary>
    /// Masks off the sign bit so the ID is never negative.
    /// </summary>
    public int GetManagedID() {
        return (_managedID & int.MaxValue);
    }

    public bool IsPlayer() {
        if (_proto._objType == objType._player)
            return true;
        return false;
    }

    /// <summary>
    /// True for a non-player that is the selected character and is managed here.
    /// </summary>
    public bool IsSelectManagedMob() {  // 타겟찾기, 미니맵
        if (SceneGame._game != null && !IsPlayer() && SceneGame._game._selectChar == this && IsManaged()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for the selected player, or for a selected mob managed here.
    /// </summary>
    public bool IsSelectObj() { //	로컬노드, 미니맵
        if ((SceneGame._game != null && SceneGame._game._selectChar == this && IsPlayer()) || IsSelectManagedMob()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Bit test, so any object type carrying the ai bit counts.
    /// </summary>
    public bool IsAIMob() {//	미니맵, 몹공격타겟, 안개꼈을때 확률표시, 필살기타깃
        if ((_proto._objType & objType.ai) != 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds to the session total first. While the character's exp timer has not fired (it starts at
    /// float.MaxValue), the amount is stored for Update to apply. With no character, or once the
    /// timer has fired, it goes to the current character data and a number appears over the local
    /// player.
    /// </summary>
    public static void RecvExp(charBase c, int exp) {
		netPeer._this._getExp += exp;
        if (c != null && c._destroyExpTime != float.MinValue) {
            c._expDataSolo = exp;
            return;
        }
        charBase player = SceneGame.GetChar(netPeer._localPlayer._id);
        netPeer._this.GetCurCharData()._exp += exp;
        if (player != null) {
            UIManagerGame._this._sprNumExp.CreateNumber(player, -0.2f, 1.0f, 0.2f, exp, 0);
        }
    }

    /// <summary>
    /// Each slot lines up with netPeer._this._actorIdInGame, and all-zero arrays are dropped. Only
    /// the local player's share goes into the session total. Delivery is deferred like the
    /// single-value form; otherwise each actor gets a number, full size for the local player and
    /// 0.75 for others.
    /// </summary>
    public static void RecvExp(charBase c, int[] exp) {
        if (netPeer._localPlayer == null)
            return;
        bool allZero = true;
        foreach (int expData in exp) {
            if (expData != 0) {
                allZero = false;
                break;
            }
        }
        if (allZero)
            return;

        for (int i = 0, iend = exp.Length; i < iend; i++) {
            if (exp[i] == 0)
                continue;
            if (netPeer._this._actorIdInGame[i] == netPeer._localPlayer._id) {
                netPeer._this._getExp += exp[i];
                break;
            }
        }

        if (c != null && c._destroyExpTime != float.MinValue) {
            c._expData = exp;
            return;
        }
        for (int i = 0, iend = exp.Length; i < iend; i++) {
            if (exp[i] == 0)
                continue;
            charBase player = SceneGame.GetChar(netPeer._this._actorIdInGame[i]);
            float size = 0.75f;
            if (netPeer._this._actorIdInGame[i] == netPeer._localPlayer._id) {
                size = 1.0f;
                netPeer._this.GetCurCharData()._exp += exp[i];
            }
            if (player != null) {
                UIManagerGame._this._sprNumExp.CreateNumber(player, -0.2f, size, 0.2f, exp[i], 0);
            }
        }
    }

    /// <summary>
    /// Buffered on the character until its item timer fires, so the drop then appears at the
    /// character's position. With no character, or once the timer has fired, the drop is created at
    /// recvPos right away.
    /// </summary>
    public static void RecvDropItem(charBase c, int attID, short RItemID, int[] dropItem, int count, Vector3 recvPos) {
        if (c != null && c._destroyItemTime != float.MinValue) {
            c._dropItemAttID = attID;
            c._recvRItemID = RItemID;
            c._dropItemData = dropItem;
            c._dropItemCount = count;
            return;
        }
        UIManagerGame._this.Create_dropItem(attID, recvPos, RItemID, dropItem, count);
    }
    
    /// <summary>
    /// Handles a first press (P1), or a held press (P2) once updateTick passes _pressingAttackTick
    /// * _invAttSpeed. For example, 0.1 with attack speed 2 repeats every 0.05 s. Nothing happens
    /// during a move-to. Returns true only when the press was handled outside waiting.
    /// </summary>
    public bool ButtonKeepPressing(BtnStat bStat, AttackButton type, charBase npc, bool itemType, itemData equipItemSkill, itemData[] equipItemSkills, ref float updateTick) {
        if (_isMoveTo > 0)
            return false;

        if (bStat == BtnStat.BtnStat_P1 || (bStat == BtnStat.BtnStat_P2 && updateTick > _pressingAttackTick * _invAttSpeed)) {
            // While waiting, only Attack does anything: it advances a manual dialog or starts talk
            // with the nearby npc. No attack counter is raised.
            if (_isWaiting) {
                if (type == AttackButton.Attack) {
                    if (bStat == BtnStat.BtnStat_P1 && UIManagerGame._this._dialogMessage != null && !UIManagerGame._this._dialogMessage._autoStep) {
                        if (UIManagerGame._this._dialogMessage.NextOrClose()) {
                        		SetAttBtn(type, bStat == BtnStat.BtnStat_P1 ? true : false, null);
                        }
                    }
                    else if (bStat == BtnStat.BtnStat_P1 && npc != null) {
                        charMessage.ShowMessage(npc, charMessageType.talk, this);
                    }
                    if (npc != null) {
                        _targetObj = npc;
                    }
                }
            }
            else {
                if (bStat == BtnStat.BtnStat_P1 && type != AttackButton.None)
                    _attBtnID[(int)type]++;
                // Restarts the hold timer so the next repeat waits a full interval.
                updateTick = 0.0f;
                if (type == AttackButton.Attack) {
                    if (bStat == BtnStat.BtnStat_P1 && UIManagerGame._this._dialogMessage != null && !UIManagerGame._this._dialogMessage._autoStep) {
                        if (UIManagerGame._this._dialogMessage.NextOrClose()) {
                            SetAttBtn(type, bStat == BtnStat.BtnStat_P1 ? true : false, null);
                        }
                    }
                    else if (bStat == BtnStat.BtnStat_P1 && npc != null) {
                        charMessage.ShowMessage(npc, charMessageType.talk, this);
                    }
                    else if (npc == null) {
                        SetAttBtn(type, bStat == BtnStat.BtnStat_P1 ? true : false, null);
                    }
                    if (npc != null) {
                        _targetObj = npc;
                    }
                }
                else if (equipItemSkill != null) {
                    if (itemType) {
                        if (equipItemSkill != null)
                            netPeer._localPlayer.SendUseItem(equipItemSkill);
                    }
                    else if (!_isDmgAnimPlay) {
                        SetAttBtn(equipItemSkill._proto._skillName, bStat == BtnStat.BtnStat_P1 ? true : false, equipItemSkill);
                    }
                }
                else if (equipItemSkills != null) {
                    // Skill buttons S01 to S03 map to slots 3 to 5 of the skill list; other
                    // buttons find no slot and do nothing.
                    int skillIdx = -1;
                    if (type == AttackButton.S01)
                        skillIdx = 3;
                    else if (type == AttackButton.S02)
                        skillIdx = 4;
                    else if (type == AttackButton.S03)
                        skillIdx = 5;
                    if (skillIdx != -1 && equipItemSkills[skillIdx] != null) {
                        if (itemType) {
                            if (equipItemSkills[skillIdx] != null) {
                                netPeer._localPlayer.SendUseItem(equipItemSkills[skillIdx]);
                            }
                        }
                        else if (!_isDmgAnimPlay) {
                            SetAttBtn(equipItemSkills[skillIdx]._proto._skillName, bStat == BtnStat.BtnStat_P1 ? true : false, equipItemSkills[skillIdx]);
                        }
                    }
                }
                else if (!IsPlayer() || netPeer._this._disable) {
                    if (!_isDmgAnimPlay) {
                        SetAttBtn(type, bStat == BtnStat.BtnStat_P1 ? true : false, null);
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the transforms' current positions, so later motion of those objects does not change
    /// the path. A null transform abandons the call before _isMoveTo is set.
    /// </summary>
    public void SetMoveTo(Transform[] m, float s, float w1, bool waiting, bool navAppDec = true) {
        if (m == null || m.Length == 0)
            return;
        _moveTo = new Vector3[m.Length];
        for (int i = 0, iend = _moveTo.Length; i < iend; i++) {
            if (m[i] == null)
                return;
        }
        for (int i = 0, iend = _moveTo.Length; i < iend; i++) {
            _moveTo[i] = m[i].position;
        }
        // A nonzero w1 sets the state to -1, a pending start that Update turns into the first leg
        // after the wait; otherwise the path starts at leg 1.
        _isMoveTo = (w1 == 0) ? 1 : -1;
        _speedOfMoveTo = s;
        // Only a zero wait starts moving now; any other wait leaves the first leg to Update.
        if (w1 == 0) {
            _inputDir = _moveRigid._movementDir = _moveRigid._facingDir = gu._v3zero;
            TraceTargetPos(_moveTo[_isMoveTo - 1], _speedOfMoveTo, true, true, navAppDec);
        }
        // _setWaiting lets Update clear the waiting flag once the path has ended.
        _setWaiting = _isWaiting = waiting;
    }

    /// <summary>
    /// Structure type 1 is passed to trapStru and type 2 to movableStru; other types and
    /// non-structures do nothing.
    /// </summary>
    public void GameTriggerOn(appGroup appGroup, bool on) {
        if (_structure != null) {
            if (_structure._type == 1) {
                ((trapStru)_structure).TriggerOn(on);
            }
            else if (_structure._type == 2) {
                ((movableStru)_structure).TriggerOn(on);
            }
        }
    }

    /// <summary>
    /// For the local character this queues the level-up window, which Update opens after 1 s, and
    /// reports an achievement every ten levels from 10 to 60. Every character gets its LevelUP
    /// action marked with -2, three seconds of invincibility, and an item cooldown reset.
    /// </summary>
    public void RecvLevelUp (bool myChar) {
		_stat1.SetLevel(_stat1._level++, true, true);
        if (myChar) {
            _setLevelUpMessageTime = 1.0f;
			if (SaveData.GetGoogleLoginType()) {
				if (_stat1._level == 10) {
					googlePlay.reportAchievement ("achievement_1");
				} else if (_stat1._level == 20) {
					googlePlay.reportAchievement ("achievement_2");
				} else if (_stat1._level == 30) {
					googlePlay.reportAchievement ("achievement_3");
				} else if (_stat1._level == 40) {
					googlePlay.reportAchievement ("achievement_4");
				} else if (_stat1._level == 50) {
					googlePlay.reportAchievement ("achievement_5");
				} else if (_stat1._level == 60) {
					googlePlay.reportAchievement ("achievement_6");
				}

			}
        }
        attAction levelup = _attMgr.FindAction (AttackType.LevelUP);
        if (levelup != null) {
            levelup._recvAttack = -2;
        }
        _invincibleTime = 3.0f;
        itemData.ResetCoolTime (netPeer._this._listItemData);
    }
    
    /// <summary>
    /// Solo modes never report this. Otherwise both the remote action data and, for players, the
    /// player record must be stale for `delay`.
    /// </summary>
    public bool IsNoResponse(int delay) {
        if (netPeer._soloGamePlayMode != 0)
            return false;
        bool objNoRes = false;
        if (_moveRigid._rAction != null)
            objNoRes = _moveRigid._rAction.IsObjNoResponse(delay);
        if (objNoRes && _playerInfo != null) {
            if (!_playerInfo.IsPlayerNoResponse(delay))
                objNoRes = false;
        }
        return objNoRes;
    }

    /// <summary>
    /// Activates the character and hides the bip root when nothing needs it. The game master
    /// becomes the managing ID. A skipped group removes the character at once, because SetDestroy
    /// with float.MaxValue destroys immediately. Solo class 1 drops the second message set, and
    /// class 2 replaces the first set with it.
    /// </summary>
    public void SetAppear(appGroup g) {
        gameObject.SetActive(true);
        if (!_rendererInBip && _bipRoot != null && _bipActiveCount <= 0)
            _bipRoot.gameObject.SetActive(false);
        _isAppear = true;
        _appGroup = g;
        _managedID = netPeer._gameMasterID;
        if (_moveRigid != null && _moveRigid._rAction != null)
            _moveRigid._rAction._recvActTimeMS = netPeer._serverTimeMS;
        if (g != null && g._skip) {
            SetDestroy(float.MaxValue, true, false);
        }
        if (_appGroup != null && _appGroup._soloClass != 0) {
            if (_appGroup._soloClass == 1)
                _charMessage2 = null;
            else if (_appGroup._soloClass == 2) {
                _charMessage = null;
                _charMessage = _charMessage2;
            }
        }
        // Per-action overrides from the prefab, where float.MinValue (or int.MinValue for the
        // enum) means keep the action's own value. The array is cleared afterwards so the
        // overrides apply once.
        if (_attParam != null) {
            foreach (actionParam ap in _attParam) {
                attAction ac = _attMgr.FindAction(ap._attName);
                if (ac != null) {
                    if (ap._attWeight != float.MinValue)
                        ac._attWeight = ap._attWeight;
                    if (ap._attAirWeight != float.MinValue)
                        ac._attAirWeight = ap._attAirWeight;
                    if (ap._attSpeed != float.MinValue)
                        ac._attSpeed = ap._attSpeed;
                    if (ap._AIAttackHP != float.MinValue)
                        ac._AIAttackHP = ap._AIAttackHP;
                    if (ap._AIAttackForceHP != float.MinValue)
                        ac._AIAttackForceHP = ap._AIAttackForceHP;
                    if (ap._AIForceDistRate != float.MinValue)
                        ac._AIForceDistRate = ap._AIForceDistRate;
                    if (ap._ignTarDmgAction != (ignDmgAction)int.MinValue)
                        ac._ignTarDmgAction = ap._ignTarDmgAction;
                    if (ap._AIAttackRate != float.MinValue)
                        ac._AIAttackRate = ap._AIAttackRate;
                    if (ap._AIAttackBackWalk != float.MinValue)
                        ac._AIAttackBackWalk = ap._AIAttackBackWalk;
                    if (ap._AIAttackMeterN != float.MinValue)
                        ac._AIAttackMeterN = ap._AIAttackMeterN;
                    if (ap._AIAttackMeterF != float.MinValue)
                        ac._AIAttackMeterF = ap._AIAttackMeterF;
                    if (ap._AIAttackAdd != float.MinValue)
                        ac._AIAttackAdd = ap._AIAttackAdd;
                    if (ap._AIAttackRndAdd != float.MinValue)
                        ac._AIAttackRndAdd = ap._AIAttackRndAdd;
                }
            }
            _attParam = null;
        }
        // Named references are resolved through the app manager, and the names are cleared
        // afterwards so this runs only on the first appearance.
        if (_mobPathObjName.Length > 0) {
            Transform reference = SceneGame._game._appManager.GetReferenceObj(_mobPathObjName);
            if (reference != null)
                _mobPathObj = reference.gameObject;
        }
        if (_navTargetName.Length > 0) {
            Transform reference = SceneGame._game._appManager.GetReferenceObj(_navTargetName);
            if (reference != null)
                _navTarget = reference;
        }
        _mobPathObjName = null;
        _navTargetName = null;
        // An empty message list becomes null. Otherwise an exec count of 0 means unlimited, and a
        // talk icon is created.
        if (_charMessage.Length == 0)   {
            _charMessage = null;
        }
        else {
            foreach (charMessage m in _charMessage) {
                if (m._execCount == 0)
                    m._execCount = int.MaxValue;
            }
            SceneGame.CreateWayNavi(this, UIManagerGame._this._prefabTalkIcon, ref _iconTalk);
        }
    }

    /// <summary>
    /// Not created for bullets, characters without a rigid mover, characters that already have one,
    /// or a zero scale.
    /// </summary>
    public void CreateShadowCircle() {
        if (_bulletMode || _moveRigid == null || _shadowC != null || _shadowC_Scale == 0)
            return;
        _shadowC = UIManagerGame._this.CreateShadowCircle();
        _shadowC.Init(this, SceneBase._base._dummyObj.transform);
    }

    public void DestroyShadowCircle() {
        if (_shadowC == null)
            return;
        DestroyImmediate(_shadowC.gameObject);
        _shadowC = null;
    }

    /// <summary>
    /// Guarded by _hideChar, so repeated calls do nothing until CharReshow.
    /// </summary>
    public void CharHide() {
        if (_hideChar)
            return;
        _hideChar = true;
        foreach (objVisible o in _RenderEle) {
            o._renderer.enabled = false;
        }
        foreach (lensFlareCtrl o in _lensFlares) {
            o.Hide(true);
        }
    }

    public void CharReshow() {
        if (!_hideChar)
            return;
        _hideChar = false;
        foreach (objVisible o in _RenderEle) {
            o._renderer.enabled = true;
        }
        foreach (lensFlareCtrl o in _lensFlares) {
            o.Hide(false);
        }
    }

    public void SetLensFlareHighLight() {
        foreach (lensFlareCtrl o in _lensFlares) {
            o.SetHighLight();
        }
    }

    /// <summary>
    /// Full-screen type 2 gives 0 and type 1 gives -1 before anything else. Visible or selected
    /// characters give 1. Otherwise -1 is returned when the screen is moving at over 30 fps, when
    /// the camera move-zoom threshold is 2 within 15 units, or on this character's tick step above
    /// 45 fps within 12 units; anything else gives 0.
    /// </summary>
    public int CheckLegUpdate() {
        if (uim._this._fullScreenType == 2)
            return 0;
        if (uim._this._fullScreenType == 1)
            return -1;
        if (IsVisible()) {
            return 1;
        }
        if (IsSelectObj()) {
            return 1;
        }
        if (SceneControl._control == null)
			return 0;
        if (SceneBase._base._fps > 30 && SceneControl._control._screenMoveUpdateCount > 0) {
            return -1;
        }
        if (SceneControl._control._CamMoveZoom != null && SceneControl._control._CamMoveZoom._MoveThreshold == 2 && _camSqrtMagnitude < _legUpdateDistSqrt2) {
            return -1;
        }
        if (_curForceUpdateTick == 0 && SceneBase._base._fps > 45 && _camSqrtMagnitude < _legUpdateDistSqrt1) {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Solo modes manage everything. Online, a character counts as managed if it is the local
    /// player, is managed by the local player, or is running an event-action move.
    /// </summary>
    public bool IsManaged() {
        if (netPeer._soloGamePlayMode != 0) {
            return true;
        }
        if (netPeer._localPlayer != null) {
            if (_charID == netPeer._localPlayer._id) {
                return true;
            }
            if (GetManagedID() == netPeer._localPlayer._id) {
                return true;
            }
            if (IsEventActionMoving()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Bit 15 flags a selected managed mob: ID 5 when selected becomes 0x8005.
    /// </summary>
    public short ShortManagedID() {
        short sMID = (short)GetManagedID();
        if (IsSelectManagedMob())
            sMID |= unchecked((short)0x8000);
        return sMID;
    }

    /// <summary>
    /// Skipped when effect sounds are off, when there are no clips, when the character is hidden,
    /// or during a forced attack. For players, a step within 0.4 s of the previous one is dropped
    /// while turning by more than 10 degrees.
    /// </summary>
    public void OnFootStrike() {
        if (!SaveData._optEFS)
            return;
        if (_soundFootStep.Length < 1)
            return;
        if (!IsVisible())
            return;
        if (IsForceAttack())
            return;

        if(IsPlayer()) {
            if (_soundFootForceUpdateTime > getTime()) {
                float f = _moveRigid._prevAngle - _moveRigid._curAngle;
                if (f < -10.0f || f > 10.0f)
                    return;
            }
            _soundFootForceUpdateTime = getTime() + 0.4f;
            // Volume follows speed relative to forward maximum: below 0.25 is silent, and 0.6
            // gives (0.6 - 0.2) * 1.25 = 0.5 of the maximum, capped at the maximum.
            float v = rigidbody.velocity.magnitude / _maxForwardSpd;
            if (v < 0.25f)
                return;
            v -= 0.2f;
            v *= _soundFootMaxVolume * 1.25f;
            if (v > _soundFootMaxVolume)
                v = _soundFootMaxVolume;
            AudioSource.PlayClipAtPoint(_soundFootStep[UnityEngine.Random.Range(0, _soundFootStep.Length)], transform.position, v * uim.GetEFSVolume());
        }
        else {
            if (rigidbody.velocity.sqrMagnitude > _mobFootSndThreshold) {
                AudioSource.PlayClipAtPoint(_soundFootStep[UnityEngine.Random.Range(0, _soundFootStep.Length)], transform.position, _soundFootMaxVolume * uim.GetEFSVolume());
            }
        }
    }
    
    /// <summary>
    /// Resets navigation and forgets the last target. During a SetMoveTo path it moves to the next
    /// leg; the final leg always decelerates. With 3 legs the state goes 1, 2, 3 and then back to
    /// 0.
    /// </summary>
    public void NavMoveStop() {
        if (_navMoveType == 0)
            return;
        _navMoveType = 0;
        _navMoveSpeed = 1;
        _traceTargetTick = 0;
        _oldNavTargetPos.x = float.MaxValue;
        if (_moveRigid != null)
            _moveRigid._movementDir = gu._v3zero;
        if (_isMoveTo > 0) {
            _isMoveTo++;
            if (_isMoveTo <= _moveTo.Length) {
				_inputDir = _moveRigid._movementDir = _moveRigid._facingDir = gu._v3zero;
                TraceTargetPos(_moveTo[_isMoveTo - 1], _speedOfMoveTo, true, true, _isMoveTo == _moveTo.Length ? true : _navAppDec);
            }
            else {
                _isMoveTo = 0;
            }
        }
    }

    /// <summary>
    /// w carries the yaw. Off air mode, the position is snapped to the ground by a ray cast down
    /// from 2 units above, and the raw position is kept if nothing is hit.
    /// </summary>
    public void SetPlayerPosDir(Vector4 PosDir) {
        if(_airMode)
            transform.position = (Vector3)PosDir;
        else {
            PosDir.y += 2.0f;
            if (Physics.Raycast(PosDir, gu._v3down, out _aColorRayHit, 100.0f, 69210113)) {
                transform.position = _aColorRayHit.point;
            }
            else {
                transform.position = (Vector3)PosDir;
            }
        }
        _moveRigid._curAngle = PosDir.w;
        gu._tmpQ = Quaternion.Euler(0.0f, _moveRigid._curAngle, 0.0f);
        _moveRigid._curVecAngle = gu._tmpQ * gu._v3forward;
        transform.rotation = gu._tmpQ;
    }

    /// <summary>
    /// Maps the stiff kind to a freeze time; the Dmg kinds also mark damage stiffness. Players
    /// divide the time by _freeze, so freeze 2 halves it. The "2" variants keep collision stiffness
    /// 0.1 s longer.
    /// </summary>
    public void SetStiff(StiffTime stiff, bool attLight = false, coll coll = null) {
        if (stiff == StiffTime.None || stiff == StiffTime.None2) {
            _isDmgStiff = false;
            _stiff = 0.0f;
        }
        else if (stiff == StiffTime.Tick || stiff == StiffTime.Tick2) {
            _isDmgStiff = false;
            _stiff = 0.03f;
        }
        else if (stiff == StiffTime.TimeS || stiff == StiffTime.TimeS2) {
            _isDmgStiff = false;
            _stiff = 0.06f;
        }
        else if (stiff == StiffTime.TimeM || stiff == StiffTime.TimeM2) {
            _isDmgStiff = false;
            _stiff = 0.12f;
        }
        else if (stiff == StiffTime.TimeL || stiff == StiffTime.TimeL2) {
            _isDmgStiff = false;
            _stiff = 0.15f;
        }
        else if (stiff == StiffTime.DmgStiff1) {
            _isDmgStiff = true;
            _stiff = 0.1f;
        }
        else if (stiff == StiffTime.DmgStiff2) {
            _isDmgStiff = true;
            _stiff = 0.12f;
        }
        else if (stiff == StiffTime.DmgStiff3) {
            _isDmgStiff = true;
            _stiff = 0.15f;
        }
        else if (stiff == StiffTime.DmgTime) {
            _isDmgStiff = true;
            _stiff = 0.0625f;
        }
        
        if (_playerInfo != null && _stiff > 0.0f && _playerInfo._freeze != 1) {
            _stiff *= 1.0f / _playerInfo._freeze;
        }
        _collstiff = _stiff;
        if (stiff == StiffTime.None2 || stiff == StiffTime.Tick2 || stiff == StiffTime.TimeS2 || stiff == StiffTime.TimeM2 || stiff == StiffTime.TimeL2) {
            _collstiff += 0.1f;
        }
        // The hit light shows for the selected character at shader option 2 or higher, at most
        // once per UI frame. It lasts at least 1/30 s, and its range is four times the hit radius
        // (minimum 4). It sits at the local offset when the hit is within 2 units, otherwise at
        // the hit point.
        if (attLight && SaveData._optShader >= 2 && IsSelectObj() && _pointLightHolder != null && coll != null && _pointLightExecTime != gu._uiTime) {
            _pointLightExecTime = gu._uiTime;
            _pointLightTime = _stiff > 0.033333335f ? _stiff : 0.033333335f;
            _pointLight.range = coll._radius > 1 ? coll._radius * 4.0f : 4.0f;
            _pointLightHolder.SetActive(true);
            if ((transform.position - coll._ePos).sqrMagnitude < 4.0f)
                _pointLightHolder.transform.localPosition = _pointLightPos;
            else
                _pointLightHolder.transform.position = coll._ePos;
        }
    }

    /// <summary>
    /// Collision stiffness decays on its own. While _stiff stays positive, speed stiffness is
    /// zeroed, which also pauses the forced-attack clock in FixedUpdate, and true is returned. 0.12
    /// s at 0.02 s steps lasts about six steps.
    /// </summary>
    public bool UpdateStiff(float dTime) {
        _isCurStiff = false;
        if (_collstiff > 0.0f) {
            _collstiff -= dTime;
            if (_collstiff < 0.0f)
                _collstiff = 0.0f;
        }
        if (_stiff <= 0.0f)
            return _isCurStiff;

        _stiff -= dTime;
        if (_stiff > 0.0f) {
            _charSpdStiff = 0.0f;
            _isCurStiff = true;
        }
        else {
            _stiff = 0.0f;
            _isDmgStiff = false;
        }

        return _isCurStiff;
    }

    /// <summary>
    /// Full effect until the last second, then _charSpeed eases back to 1: multiplier 0.5 with 0.5
    /// s left gives 0.75. Lerp clamps, so a negative remainder yields exactly 1 before the reset.
    /// </summary>
    public void UpdateSpeedUp(float dTime) {
        if (_speedUpTime <= 0.0f)
            return;
        _speedUpTime -= dTime;
        if (_speedUpTime < 1.0f) {
            _charSpeed = Mathf.Lerp(1.0f, _speedUpSpd, _speedUpTime);
            if (_speedUpTime < 0.0f) {
                _speedUpSpd = 1.0f;
                _speedUpTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// The interval only restarts the red tint; damage goes to SetDamageValue on every fixed step.
    /// That is the fixed damage if positive, otherwise max HP times degree, so 1000 HP at 0.001
    /// passes 1 per step.
    /// </summary>
    public void UpdateInfectionHP(float dTime) {
        if (_infectHPTime <= 0.0f)
            return;
        _infectHPCurTick += dTime;
        if (_infectHPCurTick > _infectHPTick) {
            _infectHPCurTick -= _infectHPTick;
            _infectHPCRatio = 1.0f;
        }
        if (_stat1.SetDamageValue(_infectDamage > 0 ? _infectDamage : _stat1._maxHP * _infectHPDegree, 0.0f, true)) {
        }

        _infectHPTime -= dTime;
        if (_infectHPTime < 0.0f) {
            _infectHPDegree = 0.0f;
            _infectHPTime = 0.0f;
        }
    }

    /// <summary>
    /// Drains MP by a fraction of the maximum each fixed step and copies the ratio into the
    /// displayed ratio so the bar follows at once.
    /// </summary>
    public void UpdateInfectionMP(float dTime) {
        if (_infectMPTime <= 0.0f)
            return;
        _infectMPCurTick += dTime;
        if (_infectMPCurTick > _infectMPTick) {
            _infectMPCurTick -= _infectMPTick;
            _infectMPCRatio = 1.0f;
        }
        _stat1.UseMP(_stat1._maxMP * _infectMPDegree);
        _stat1._curRatioMP = _stat1._ratioMP;

        _infectMPTime -= dTime;
        if (_infectMPTime < 0.0f) {
            _infectMPDegree = 0.0f;
            _infectMPTime = 0.0f;
        }
    }

    public void UpdateStun(float dTime) {
        if (_stunTime <= 0.0f)
            return;
        _stunTime -= dTime;
        if (_stunTime < 0.0f) {
            _isDmgStun = false;
            _stunTime = 0.0f;
        }
    }

    /// <summary>
    /// Effects with 0.2 s or less left do not count.
    /// </summary>
    public bool IsInfected() {
        if (_speedUpTime > 0.2f || _infectHPTime > 0.2f || _infectMPTime > 0.2f || _stunTime > 0.2f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends all status effects at once and stops child particle effects whose _iValue is 1.
    /// </summary>
    public void InfectionStop() {
        if (_speedUpTime > 0.0f) {
            _charSpeed = 1.0f;
            _speedUpTime = 0.0f;
        }
        if (_infectHPTime > 0.0f) {
            _infectHPDegree = 0.0f;
            _infectHPTime = 0.0f;
        }
        if (_infectMPTime > 0.0f) {
            _infectMPDegree = 0.0f;
            _infectMPTime = 0.0f;
        }
        if (_stunTime > 0.0f) {
            _isDmgStun = false;
            _stunTime = 0.0f;
        }
        particleBase[] p = GetComponentsInChildren<particleBase>();
        foreach (particleBase o in p) {
            if (o._iValue == 1)
                o.Stop();
        }
    }

    /// <summary>
    /// attKeepStTime of -1 or 0 and up is a normal keep window (-1 turns it off). -10 ignores
    /// damage from the start. Any other negative value ignores damage and starts the window at its
    /// absolute value.
    /// </summary>
    public void SetForceAttack(AnimationClip anim, int id, float movableTime, float afterMovableTime, float attKeepStTime, float attKeepEdTime, float invSpd) {
        if (anim == null || _moveRigid == null)
            return;
        _forceAttID = id;
        _forceAttAdvTime = 0.0f;
        _forceAttDir = _moveRigid._facingDir;
        _attTime = GetAnim()[anim.name].length;
        if (attKeepStTime == -1 || attKeepStTime >= 0) {
            _forceIgnDmg = false;
            _forceAttKeepTime = attKeepStTime;
            _forceAttKeepEdTime = attKeepEdTime;
        }
        else if (attKeepStTime == -10) {
            _forceIgnDmg = true;
            _forceAttKeepTime = 0.0f;
            _forceAttKeepEdTime = attKeepEdTime;
        }
        else {
            _forceIgnDmg = true;
            _forceAttKeepTime = -attKeepStTime;
            _forceAttKeepEdTime = attKeepEdTime;
        }
        // -1 makes the whole speed-scaled clip movable. For afterMovableTime, -1 zeroes both
        // marks; otherwise the free point is clip * invSpd minus it, so 2 s * 0.5 - 0.2 = 0.8.
        if (movableTime == -1)
            _forceAttMovableTime = _attTime * invSpd;
        else
            _forceAttMovableTime = movableTime;
        if (afterMovableTime == -1) {
            _forceAttMovableTime = 0.0f;
            _forceAttAfterMovableTime = 0.0f;
        }
        else
            _forceAttAfterMovableTime = _attTime * invSpd - afterMovableTime;
    }

    /// <summary>
    /// Before the movable mark the locked direction follows input; after it the last direction
    /// stays. Both the facing and the movement of the mover are overridden while the attack holds.
    /// </summary>
    public bool UpdateForceAttackDir() {
        if (IsForceAttack()) {
            if (_forceAttAdvTime < _forceAttMovableTime) {
                _forceAttDir = _inputDir;
            }
            _moveRigid._facingDir = _forceAttDir;
            _moveRigid._movementDir = _forceAttDir;
            return true;
        }
        return false;
    }

    public bool IsForceAttackDir(float at) {
        if (_forceAttAdvTime < _forceAttMovableTime + at) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the count from the scene animations, or from the names when there are none. A
    /// bundle-loaded character falls back to the scene clip when the name is empty or invalid.
    /// Other characters use the scene clip when present, otherwise they load from the bundle.
    /// </summary>
    public void SetAnimClips(ref AnimationClip[] dst, Animation[] src, bundleEleName[] srcName) {//	어택이나 ANIM 트리그
        int n = src.Length;
        if (n == 0)
            n = srcName.Length;
        dst = new AnimationClip[n];
        for (int i = 0; i < n; i++) {
            if (_isAnimBundleLoad && srcName != null) {
                if(srcName.Length == 0 || srcName[i].IsValid() == false) {
                    if(src[i] != null) {
                        dst[i] = src[i].clip;
                        continue;
                    }
                }
            }
            if (!_isAnimBundleLoad && src[i] != null) {
                dst[i] = src[i].clip;
            }
            else if(srcName != null && srcName.Length > 0 && srcName[i].IsValid()){
                dst[i] = wwwManager.Load(srcName[i].GetBundle(_defBundle), srcName[i]._name, wwwLoadType.AnimationClip) as AnimationClip;
            }
        }
    }
    
    /// <summary>
    /// Layer 100 puts these clips above lower animation layers when blending.
    /// </summary>
    public void SetAnimation(AnimationClip anim, WrapMode wrapMode) {
        if (anim == null) {
            return;
        }
        GetAnim().AddClip(anim, anim.name);
        GetAnim()[anim.name].wrapMode = wrapMode;
        GetAnim()[anim.name].layer = 100;
    }
    
    public void SetAnimations(AnimationClip[] anims, WrapMode wrapMode) {
        foreach (AnimationClip c in anims) {
            SetAnimation(c, wrapMode);
        }
    }
    
    /// <summary>
    /// Walks the whole subtree; every child whose name contains str is deactivated, and the search
    /// continues inside it.
    /// </summary>
    public void InactiveTransform(string str, Transform p, bool active) {
        int n = p.childCount;
        for (int i = 0; i < n; i++) {
            Transform c = p.GetChild(i);
            if (c.name.Contains(str)) {
                c.gameObject.SetActive(false);
                InactiveTransform(str, c, false);
            }
            else
                InactiveTransform(str, c, true);
        }
    }
    
    /// <summary>
    /// Brings the shadow circle back with the character.
    /// </summary>
    void OnEnable() {
        if (_shadowC != null)
            _shadowC.gameObject.SetActive(true);
    }

    /// <summary>
    /// The prototype is only looked up when missing. Stats use the zone level plus addLevel, or 1
    /// plus addLevel without a zone. Zone level index 1 or higher raises the default AI force speed
    /// by 10% or 25%, which Start later turns into a reciprocal.
    /// </summary>
    public void SetProto(int protoID, int addLevel, string name) {  // 번들 비동기로 할 때 경우에 따라 사용.
        if (gProto._this != null) {
            if (_proto == null)
                _proto = gProto._this.GetProtoMob(protoID);
            if (_proto != null && SceneGame._game != null) {
                if (SceneGame._game._appManager != null && SceneGame._game._appManager._protoZone != null) {
                    _stat1.Set(this, SceneGame._game._appManager._curZoneLevel + addLevel);
                }
                else {
                    _stat1.Set(this, 1 + addLevel);
                }
				if (SceneGame._game._appManager._curZoneLevelIdx == 1) {
					_AITimeDefForceSpeed *= 1.1f;
				}
				else if (SceneGame._game._appManager._curZoneLevelIdx > 1) {
					_AITimeDefForceSpeed *= 1.25f;
				}
            }
        }
    }

    /// <summary>
    /// Created only for players in Awake. The culling mask covers layers 10 and 11, the layers
    /// Start gives to players and mobs.
    /// </summary>
    private void CreateHitLight() {
        _pointLightHolder = new GameObject();
        _pointLightHolder.name = "_pL";
        _pointLightHolder.transform.parent = gameObject.transform;
        _pointLight = _pointLightHolder.AddComponent<Light>();
        _pointLight.type = LightType.Point;
        _pointLight.intensity = 5.0f;
        _pointLight.color = new Color(10, 1, 1, 5);
        _pointLight.shadows = LightShadows.None;
        _pointLight.renderMode = LightRenderMode.ForcePixel;
        _pointLight.cullingMask = (1 << 10) | (1 << 11);
        _pointLightHolder.SetActive(false);
    }

    /// <summary>
    /// For the local character, missing items come from the saved satellite slots. An item
    /// overrides the passed prototype and level. On any change the old satellite is detached and a
    /// new one created; an unchanged prototype and level just refresh the level.
    /// </summary>
    public void SetSatellite(int protoID1, int level1, int protoID2, int level2, itemData item1 = null, itemData item2 = null) {

        if (netPeer._localPlayer == null)
            return;
        if (netPeer._localPlayer._id == _charID) {
            if (item1 == null)
                item1 = netPeer._this.GetItem(SaveData._SAT01_id, true);
            if (item2 == null)
                item2 = netPeer._this.GetItem(SaveData._SAT02_id, true);
        }
        if (item1 != null) {
            protoID1 = item1._protoID;
            level1 = item1._exValue1;
        }
        if (item2 != null) {
            protoID2 = item2._protoID;
            level2 = item2._exValue1;
        }

        if (protoID1 != _SAT01_prevPID || level1 != _SAT01_prevLv) {
            if (_SAT01_prevPID != 0 && _satellite1 != null)
                _satellite1._obj = null;
            _SAT01_prevPID = protoID1;
            _SAT01_prevLv = level1;
            if (protoID1 != 0) {		//	진동 기능을 위해 항상 생성
                _satellite1 = Instantiate(UIManagerGame._this.GetPrefabSatellite(protoID1)) as satellite;
                _satellite1._obj = this;
                _satellite1._idx = 0;
                _satellite1._item = item1;
                _satellite1._level = level1;
            }
        }
        else if (protoID1 != 0) {		//	진동 기능을 위해 항상 생성
            _satellite1.ChangeLevel(level1);
        }
        if (protoID2 != _SAT02_prevPID || level2 != _SAT02_prevLv) {
            if (_SAT02_prevPID != 0 && _satellite2 != null)
                _satellite2._obj = null;
            _SAT02_prevPID = protoID2;
            _SAT02_prevLv = level2;
            if (protoID2 != 0) {		//	진동 기능을 위해 항상 생성
                _satellite2 = Instantiate(UIManagerGame._this.GetPrefabSatellite(protoID2)) as satellite;
                _satellite2._obj = this;
                _satellite2._idx = 1;
                _satellite2._item = item2;
                _satellite2._level = level2;
            }
        }
        else if (protoID2 != 0) {		//	진동 기능을 위해 항상 생성
            _satellite2.ChangeLevel(level2);
        }
    }

    /// <summary>
    /// Inventory-screen variant: the old satellite's inventory view is torn down and the new one is
    /// placed in the given scene.
    /// </summary>
    public void SetSatelliteInven(sceneInven scene, bool inven, int charIdx, int protoID1, int level1, int protoID2, int level2, itemData item1 = null, itemData item2 = null) {
        if (item1 != null) {
            protoID1 = item1._protoID;
            level1 = item1._exValue1;
        }
        if (item2 != null) {
            protoID2 = item2._protoID;
            level2 = item2._exValue1;
        }

        if (protoID1 != _SAT01_prevPID || level1 != _SAT01_prevLv) {
            if (_satellite1 != null)
                _satellite1.DestroyInvenView();
            _SAT01_prevPID = protoID1;
            _SAT01_prevLv = level1;
            if (protoID1 != 0) {		//	진동 기능을 위해 항상 생성
                _satellite1 = Instantiate(UIManagerGame._this.GetPrefabSatellite(protoID1)) as satellite;
                _satellite1._obj = this;
                _satellite1._idx = 0;
                _satellite1._item = item1;
                _satellite1._level = level1;
                _satellite1.SetInvenView(scene, inven, charIdx);
            }
        }
        else if (protoID1 != 0) {		//	진동 기능을 위해 항상 생성
            _satellite1.ChangeLevel(level1);
        }
        if (protoID2 != _SAT02_prevPID || level2 != _SAT02_prevLv) {
            if (_satellite2 != null)
                _satellite2.DestroyInvenView();
            _SAT02_prevPID = protoID2;
            _SAT02_prevLv = level2;
            if (protoID2 != 0) {		//	진동 기능을 위해 항상 생성
                _satellite2 = Instantiate(UIManagerGame._this.GetPrefabSatellite(protoID2)) as satellite;
                _satellite2._obj = this;
                _satellite2._idx = 1;
                _satellite2._item = item2;
                _satellite2._level = level2;
                _satellite2.SetInvenView(scene, inven, charIdx);
            }
        }
        else if (protoID2 != 0) {		//	진동 기능을 위해 항상 생성
            _satellite2.ChangeLevel(level2);
        }
    }

	private void Awake() {
        if(_defSndBundle.Length < 1 && _defBundle.Length > 0)
            _defSndBundle = _defBundle;
        // An intercept ID set on the app manager replaces the prefab's prototype.
        if (appManager._appInterceptProtoID != int.MinValue) {
            _protoID = appManager._appInterceptProtoID;
        }
        // In preload mode the character only registers its bundle and footstep sounds, then
        // disables itself, so Start and Update never run.
        if (bundleLoader._isPreLoad) {
            bundleLoader._preLoadBundle = _defBundle;
            if (_soundFootStepName != null) {
                foreach (bundleEleName be in _soundFootStepName) {
                    if (be.IsValid()) {
                        bundleLoader.AddPreLoadName(be, _defSndBundle, wwwLoadType.AudioClip);
                    }
                }
            }
            enabled = false;
            return;
        }
        
		_attParam = null;
		
        // Bundle-loaded characters first bind child materials and load their footstep clips from
        // the sound bundle.
        if (_isBundleLoad) {
            mtrlBundle[] msLst = GetComponentsInChildren<mtrlBundle>();
            foreach (mtrlBundle ms in msLst) {
                ms.Init(_defBundle, true);
            }
            if (_soundFootStepName != null) {
                for (int i = 0, iend = _soundFootStepName.Length; i < iend; i++) {
                    if (_soundFootStepName[i].IsValid()) {
                        _soundFootStep[i] = wwwManager.Load(_soundFootStepName[i].GetBundle(_defSndBundle), _soundFootStepName[i]._name, wwwLoadType.AudioClip) as AudioClip;
                    }
                }
            }
        }
        // Bullets and players go through SetProto, so their stats are set here; other characters
        // get stats in Start.
        if (!_bulletMode) {
			_proto = gProto._this.GetProtoMob(_protoID);
        }
        else {
            SetProto(_protoID, _addLevel, null);
        }
        if (IsPlayer()) {
            SetProto(_protoID, _addLevel, null);
        }
        if (!_bulletMode) {
			moveRigid rigid = GetComponent<moveRigid>();
			
            // Physical types get a moveRigid component, added when the prefab lacks one, together
            // with a fresh moveRigidEle.
            if (_proto._objType == objType._player || _proto._objType == objType._mob || _proto._objType == objType._boss || _proto._objType == objType._stru) {
                if (rigid == null) {
                    rigid = gameObject.AddComponent<moveRigid>();
                }
				_moveRigid = new moveRigidEle();
            }
            
			_navAppDec = true;
            // A nonzero type lets NavMoveStop pass its guard and reset all navigation fields.
            _navMoveType = 1;
            NavMoveStop();
            
            if (rigidbody != null)
                _defMass = rigidbody.mass;
            
            Animation animation = GetComponent<Animation>();
            if (_proto._objType == objType._player || _proto._objType == objType._mob || _proto._objType == objType._boss || _proto._objType == objType._stru) {
                if (animation == null)
                    animation = gameObject.AddComponent<Animation>();
            }
            // Items animate only when rendered; other characters animate even off-screen.
            if (animation != null) {
                animation.playAutomatically = false;
                if (_proto._objType != objType._item)
                    animation.cullingType = AnimationCullingType.AlwaysAnimate;
                else
                    animation.cullingType = AnimationCullingType.BasedOnRenderers;
            }
            
            // Under the bip root, particle and trail objects are forced active, and other
            // renderers are hidden unless their name contains C_WEP. Particles and C_WEP renderers
            // set _rendererInBip so the root stays on.
            if (_bipRoot != null) {
                Renderer[] _RenderEleT = _bipRoot.GetComponentsInChildren<Renderer>(true);
                foreach (Renderer o in _RenderEleT) {
                    ParticleSystem p = o.gameObject.GetComponent<ParticleSystem>();
                    if (p != null) {
                        if (!p.gameObject.activeInHierarchy)
                            p.gameObject.SetActive(true);
                        _rendererInBip = true;
                    }
                    else {
                        TrailRenderer t = o.gameObject.GetComponent<TrailRenderer>();
                        if (t != null) {
                            if (!t.gameObject.activeInHierarchy)
                                t.gameObject.SetActive(true);
                        }
                        else if (!o.gameObject.name.Contains("C_WEP")) {
                            o.gameObject.SetActive(false);
                        }
                        else {
                            _rendererInBip = true;
                        }
                    }
                }
            }
            
            _legAni = GetComponent<LegAnimator>();
            _climb = GetComponentInChildren<climbingAction>();
            // Bodies over mass 2 use half their mass, others 1, stored as a reciprocal: mass 10
            // gives 0.2 and mass 1.5 gives 1.
            _dmgMass = _defMass > 2.0f ? _defMass * 0.5f : 1.0f;
            _dmgMass = 1.0f / _dmgMass;

            if (_proto._objType == objType._boss) {
                _finishBlowEffect = true;
            }

            // The speed table scales both movement and attack speed.
            if (!_invenView) {
                _speedAdd = gu.GetPerTable(_addSpeed);
                _moveSpeed *= _speedAdd;
                _attSpeed *= _speedAdd;
                if (_attSpeed != 1) {
                    _invAttSpeed = 1.0f / _attSpeed;
                }
            }

            if (IsPlayer()) {
                CreateHitLight();
            }
        }
        _attMgr = GetComponent<attActionManager>();
        if (_attMgr == null) {
            if (_proto._objType == objType._player || _proto._objType == objType._mob || _proto._objType == objType._boss || GetComponentInChildren<attAction>() != null)
                _attMgr = gameObject.AddComponent<attActionManager>();
        }
        // Every active renderer gets an objVisible helper, except particle renderers on bullets.
        // _RenderEle then collects them all for tinting, hiding and shader swaps.
        Renderer[] rendererList = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in rendererList) {
            if (renderer.gameObject.activeSelf) {
                ParticleSystem p = renderer.gameObject.GetComponent<ParticleSystem>();
                if (!_bulletMode || p == null) {
                    objVisible oV = renderer.gameObject.AddComponent<objVisible>();
                    oV.Init(this, p);
                }
            }
        }
        _RenderEle = GetComponentsInChildren<objVisible>();
        
        _particles = GetComponentsInChildren<ParticleSystem>();
        if (_mobActionWaiting > 0) {
            foreach (ParticleSystem particle in _particles) {
                particle.gameObject.SetActive(false);
            }
        }
        _trails = GetComponentsInChildren<TrailRenderer>();
        // Trails or lens flares also keep the bip root active.
        if(_trails.Length > 0) {
            _rendererInBip = true;
        }
        if (_mobActionWaiting > 0) {
            foreach (TrailRenderer trail in _trails) {
                if (trail.enabled) {
                    trail.enabled = false;
                    trail.gameObject.SetActive(false);
                }
            }
        }
        _lensFlares = GetComponentsInChildren<lensFlareCtrl>();
        if(_lensFlares.Length > 0) {
            _rendererInBip = true;
        }
        if (_mobActionWaiting > 0) {
            foreach (lensFlareCtrl lens in _lensFlares)	{
                if (lens.enabled) {
                    lens.Off(true);
                    lens.gameObject.SetActive(false);
                }
            }
        }

        _dmg = GetComponentInChildren<dmgAction>();
        _aud = GetComponentsInChildren<AudioSource>();
        if (_aud.Length > 0) {
            _audOrgVol = new float[_aud.Length];
            for (int i = 0, iend = _aud.Length; i < iend; i++) {
                // -1 marks a disabled source that Start will turn off. With effect sounds off,
                // enabled sources start muted while their volume is kept for ChangeEFS.
                _audOrgVol[i] = _aud[i].enabled ? _aud[i].volume : -1.0f;
                if (_audOrgVol[i] != -1 && !SaveData._optEFS) {
                    _aud[i].volume = 0;
                }
            }
        }

        if (_eventAction.Length == 0) {
            _eventAction = null;
        }
        else {
            // Zero start and action times are replaced by gu._floatEpsilon.
            foreach (eventAction e in _eventAction) {
                if (e._startTime == 0)
                    e._startTime = gu._floatEpsilon;
                if (e._action____) {
                    if(e._actionTime == 0)
                        e._actionTime = gu._floatEpsilon;
                }
            }
        }

        // Characters without an ID get one here: a mob created when the counter is 5 becomes
        // 32005.
        if (_charID == 0) {
            if (IsPlayer()) {
                _charID = _genID++;
            }
            else {
                _charID = 32000 + _genID++;
            }
        }

        SceneGame.AddCharList(this);
        // Root-level non-players appear at once when the app manager is not creating actors
        // itself.
        if (SceneGame._game != null && !SceneGame._game._appManager._isCreateActor && !IsPlayer() && gameObject.transform.parent == null) {
            SetAppear(null);
        }
        _defLayer = gameObject.layer;
        _collider = GetComponent<CapsuleCollider>();
        if (_collider != null) {
            // The full radius is kept before Start shrinks the collider.
            _radius = _collider.radius;
        }
	}

	private void Start() {
        // Runs once even if Start is called by hand as well.
        if (_init)
            return;
        _init = true;
        if (!IsPlayer() && !_bulletMode)
            SetProto(_protoID, _addLevel, null);
        
        // The AI time force speeds become reciprocals scaled by the attack frequency. 1.25 becomes
        // 0.8, and a per-stage value of 2 becomes 0.5 * 0.8 = 0.4.
        if (!_invenView) {
            if (SceneGame._game._appManager != null && SceneGame._game._appManager._protoZone != null && SceneGame._game._appManager._protoZone._zoneType == zoneType.DS) {
                _attackForce = gu.GetPerTableDS(_addAttackForce);
            }
            else {
                _attackForce = gu.GetPerTable(_addAttackForce);
            }
			float attFreq = gu.GetPerTable(_addAttackFreq, true);
            if (_AITimeDefForceSpeed != 1) {
                _AITimeDefForceSpeed = 1.0f / _AITimeDefForceSpeed;
            }
			_AITimeDefForceSpeed *= attFreq;
            if (_AITimeForceSpeed1 != 1) {
                _AITimeForceSpeed1 = 1.0f / _AITimeForceSpeed1;
            }
            if (_AITimeForceSpeed2 != 1) {
                _AITimeForceSpeed2 = 1.0f / _AITimeForceSpeed2;
            }
            if (_AITimeDefForceSpeed != 1) {
                _AITimeForceSpeed1 *= _AITimeDefForceSpeed;
                _AITimeForceSpeed2 *= _AITimeDefForceSpeed;
            }
        }

        // A drop level takes precedence over a single drop item.
        if (_dropLevel != 0) {
            _RItemID = (short)_dropLevel;
        }
        else if (_dropItem != 0) {
            _RItemID = (short)_dropItem;
        }
		
        if (!_bulletMode) {
            // Ground characters other than structures and players are dropped onto layer 12 by a
            // ray from 2 units above.
            if (!_airMode && (_proto._objType & (objType._stru | objType._nstru)) == 0 && _proto._objType != objType._player) {
                gu._tmpV3 = transform.position;
                gu._tmpV3.y += 2;
                if (Physics.Raycast(gu._tmpV3, gu._v3down, out _aColorRayHit, 100, 1 << 12)) {
                    transform.position = _aColorRayHit.point;
                }
            }
            _charSpdStiff = _charSpeed;
            _orgPos = transform.position;
            
            int sL = gameObject.layer;
            if (sL != 0) {
                // Players move to layer 10.
                if (_proto._objType == objType._player && sL != 10) {
                    gameObject.layer = 10;
                }
                else if (_proto._objType == objType._mob || _proto._objType == objType._boss || _proto._objType == objType._stru) {   //  layer 11 최적화되니까 다시 계산 안함.
                    if ((sL & 31) == 0 && sL != 10) {
                        gameObject.layer = 11;  //  최적화 안하고 항상 제어.
                    }
                }
                // Non-neutral air characters move to layer 23.
                if ((_proto._objType & objType.neutral) == 0 && _airMode) {
                    gameObject.layer = 23;
                }
            }
            
            // The collider starts at radius 0.1, and FixedUpdate grows it back to _radius. The
            // icon heights sit at 1.7 and 1.85 times the center height.
            if (_collider != null) {
                _centerPos = _collider.center;
                _curRadius = 0.1f;
                _collider.radius = _curRadius;
                _height1 = _centerPos.y + _centerPos.y * 0.7f;
                _height2 = _centerPos.y + _centerPos.y * 0.85f;
                
                if (_proto._objType == objType._player) {
                    _dissolveSpeed = 0.2f;
                }
                else {
                    // Dissolve speed comes from the shrunken collider and the mass: height 2 and
                    // mass 1 give 1/(0.1*2*20) + 0.1 = 0.35. It is capped at 0.25 for bosses and 1
                    // for others.
                    _dissolveSpeed = 1.0f / (_collider.radius * _collider.height * 20.0f) + 1.0f / _defMass * 0.1f;
                    if (_proto._objType == objType._boss && _dissolveSpeed > 0.25f)
                        _dissolveSpeed = 0.25f;
                    else if (_dissolveSpeed > 1.0f)
                        _dissolveSpeed = 1.0f;
                    if (_eventAction != null && _eventAction[0]._enforce && _eventAction[0]._action____ && _eventAction[0]._startTime == 0 && _eventAction[0]._actionName != null) {
                        _dissolveSpeed *= 2.0f;
                    }
                }
            }
            else {
                // Box colliders supply the center and radius instead, rotated into world
                // orientation.
                BoxCollider boxCollider = GetComponent<BoxCollider>();
                if (boxCollider != null) {
                    _centerPos = transform.rotation * boxCollider.center;
                    _radius = _centerPos.x;
                    _curRadius = _radius;
                    _height1 = _centerPos.y + _centerPos.y * 0.7f;
                    _height2 = _centerPos.y + _centerPos.y * 0.85f;
                }
            }
            
            if (_moveRigid != null) {
                _moveRigid.Start(this);	//	IsManaged() 때문에.
            }
            
            // Spreads characters over different tick steps: ID 7 gives 15 + (7 % 15) * 3 = 36
            // steps before the first forced update.
            _curForceUpdateTick = _forceUpdateTick + _charID % _forceUpdateTick * 3;
            
            // Network state exists only in online, non-solo play and only for physical character
            // types.
            if (netPeer._soloGamePlayMode == 0 && netPeer.IsEnabled()) {
                if (_proto._objType == objType._player || _proto._objType == objType._mob || _proto._objType == objType._boss
                    || _proto._objType == objType._stru || _proto._objType == objType._nstru) {
                    _netInfo = new netCharInfo(this);
                }
            }
            
            if (!_rendererInBip && _bipRoot != null && _bipActiveCount <= 0)
                _bipRoot.gameObject.SetActive(false);
        }

        if (!_invenView) {
            if (_headlookUse) {
                _headlookControl = new HeadLookController(this, _headlookNeck, _headlookHead, _headLookVector, _headUpVector, _headlookRotMul, _headlookRotSpd);
            }
            
            for (int i = 0, iend = _aud.Length; i < iend; i++) {
                if (_audOrgVol[i] == -1)
                    _aud[i].enabled = false;
            }
            
            // Characters spawned after the first 10 app-manager ticks, or while the manager is
            // inactive, fade in.
            if (_createDissolveChar && SceneGame._game != null && SceneGame._game._appManager != null) {
                if (SceneGame._game._appManager._tickCount > 10 || !SceneGame._game._appManager.gameObject.activeInHierarchy) {
                    SetDissolve(-2);
                }
            }
            
            // Character bars stay up indefinitely and boss bars for 10000 s.
            if (_dmgBar == UI_Indicate.CharDamage) {
                _showDmgBar = float.MaxValue;
            }
            else if(_dmgBar == UI_Indicate.BossDamage) {
                _showDmgBar = 10000.0f;
            }
            // Three damage-number sprites are created per character with a bar and removed in
            // OnDestroy.
            if (_dmgBar == UI_Indicate.MobDamage || _dmgBar == UI_Indicate.BossDamage || _dmgBar == UI_Indicate.CharDamage) {
                GameObject g = new GameObject("D1");
                GameObject z = new GameObject("D2");
                GameObject a = new GameObject("D3");
                _dmgObj1 = g.AddComponent<SpriteGameObject>();
                _dmgObj2 = z.AddComponent<SpriteGameObject>();
                _dmgObj3 = a.AddComponent<SpriteGameObject>();
                _dmgObj1.Init(SceneBase._base._dummyObj.transform);
                _dmgObj2.Init(SceneBase._base._dummyObj.transform);
                _dmgObj3.Init(SceneBase._base._dummyObj.transform);
            }

            GameObject iconHolder = new GameObject("I");
            _iconObj = iconHolder.AddComponent<SpriteGameObject>();
            _iconObj.Init(SceneBase._base._dummyObj.transform);
            
            /* 이름표 */
            
            if (_dmgBar == UI_Indicate.CharDamage) {
                iconHolder = new GameObject("IS");
                _statObj = iconHolder.AddComponent<SpriteGameObject>();
                _statObj.Init(SceneBase._base._dummyObj.transform);
                
                if (_stat1._class == 1) {
                    _oPlayerDraw = new oPlayerInfo();
                    _oPlayerDraw.Init(this, UIManagerGame._this._charNameBase1);
                }
                else if (_stat1._class == 2) {
                    _oPlayerDraw = new oPlayerInfo();
                    _oPlayerDraw.Init(this, UIManagerGame._this._charNameBase2);
                }
            }
            
            /* 이름표 */
            
            //  몹 AI
            if (_npcAI && !_bulletMode && !IsAIMob()) {
                _moveRigid._mobAI = new mobAI(this);
            }

            //  투사체 행동체계
            if (_bulletMode && SceneGame._game != null && SceneGame._game._appManager != null) {
                EnforceAction(AttackType.Attack);
            }

            // Path actions take their origin from the path object, and the app manager object
            // stands for the local player.
            if (_mobActionType >= actionType.path_sleep && _mobActionType < actionType._mobPathEnd && _mobPathObj != null) {
                if (SceneGame._game != null && SceneGame._game._appManager != null && _mobPathObj == SceneGame._game._appManager.gameObject) {
                    _mobPathObj = SceneGame._game._appManager._myPlayer.gameObject;
                }
                _orgPos = _mobPathObj.transform.position;
                _mobPathObj = null;
            }
            
            //  이벤트 액션 (무적 액션)
            if (_eventAction != null) {
                // Enforced event actions get a first non-fixed update; the first one that reports
                // true ends the pass.
                foreach (eventAction e in _eventAction) {
                    if (e._enforce) {
                        if (e.Update(this, false))
                            break;
                    }
                }
            }
            
            if (IsPlayer() && _moveRigid != null && netPeer._soloGamePlayMode == 0) {
                //  게임 중에 생성된 캐릭터 격퇴당해서 죽을때 메시지 안보내는 것 제어하기 위해.
                _netInfo._moveRigid = _moveRigid;
                _netInfo._rAction = _moveRigid._rAction;	//	이동 로컬에서 패킷 조각 날라가도 자동으로 싱크를 맞추기 위해.
                // Seeds the remote action with the current pose and zero velocity so sync starts
                // from where the player stands.
                _netInfo._rAction._cmd = 3;
                _netInfo._rAction._recvActTimeMS = netPeer._serverTimeMS;
                _netInfo._rAction._angle = transform.eulerAngles.y;
                _netInfo._rAction._pos = transform.position;
                _netInfo._rAction._posI = _netInfo._rAction._pos;
                _netInfo._rAction._posC = _netInfo._rAction._pos;
                _netInfo._rAction._posPC = _netInfo._rAction._pos;
                _netInfo._rAction._v_t = gu._v3zero;
            }
        }
        else {
            SceneGame.DeleteCharList(this);
            _headlookUse = false;
            _createDissolveChar = false;
            if (_legAni != null) {
                _legAni.useIK = false;
            }
            attAction[] a = GetComponentsInChildren<attAction>(true);
            foreach (attAction o in a) {
                if (o.gameObject.activeInHierarchy)
                    o.gameObject.SetActive(false);
            }
            
            SetMatCapShader(true, true);
        }
        if (!_bulletMode) {
            // The shadow circle follows the shadow option: everyone at 1, only players at 0.
            if (option_win._support1) {
                if (SaveData._optShadow == 1 || (SaveData._optShadow == 0 && IsPlayer()))
                    CreateShadowCircle();
            }
        }
	}

    /// <summary>
    /// Returns early only for a character already dead with no invincibility left. Otherwise it
    /// fades the audio, plays the finish-blow die sound, shows the damage bar and death message,
    /// and on dieAnim sends -1 to SetDamageValue and plays the default die animation. It then
    /// leaves the group and flushes any buffered drop.
    /// </summary>
    public void SetCharDeath(bool dieAnim, coll coll, Vector3 dir) {
        if (_invincibleTime == 0.0f && _isDeath)
            return ;
        _isDeath = true;
        _airMode = false;
        _audFadeOut = 1.0f;
        if (_finishBlowEffect && SaveData._optEFS && _dmg._damageAnim != null && _dmg._damageAnim._animDie != null) {
            sndEle.Play(this, _dmg._sound.GetSound(dmgSndType.TypeDie), coll != null ? 1.0f : 0.4f);
        }
        if (_dmgBar != UI_Indicate.None) {
            if ((_proto._objType & objType.select) != 0 || _showCurDmg > 0.0f) {
                UIManagerGame._this.ShowDamageTime(this);
            }
        }
        charMessage.ShowMessage(this, charMessageType.death, null);
        if (dieAnim) {
            _stat1.SetDamageValue(-1.0f, 0.0f, true);
            if (_dmg != null) {
                _dmg.DefDieAnim();
            }
        }
		if (_appGroup != null)
			_appGroup.DisApp(this, SceneGame._game);
        if (_destroyItemTime != float.MinValue) {
            _destroyItemTime = float.MinValue;
            if (_dropItemCount > 0) {
                UIManagerGame._this.Create_dropItem(_dropItemAttID, transform.position, _recvRItemID, _dropItemData, _dropItemCount);
                _dropItemCount = 0;
            }
        }
    }

    /// <summary>
    /// Each mode decides who reports a death. The tutorial drops item 5010 locally, once for a mob
    /// and 3 or 4 times for a boss. Solo modes report to the server. An immediate death is sent
    /// only by the game master, and otherwise only a character managed here dies and reports.
    /// Unmanaged online characters are left untouched.
    /// </summary>
    public void ManagedCharDeath(bool dieAnim, coll coll = null, Vector3 dir = default(Vector3), bool imm = false) {
        if (_isDeath)
            return;
        if (introChar._isRunning) {
            SetCharDeath(dieAnim, coll, dir);
            if (coll != null) {
                if (_proto._objType == objType._mob) {
                    protoRItem pRItem2 = new protoRItem();
                    pRItem2._excl = true;
                    pRItem2._itemID = 5010;
                    pRItem2._itemNum = 1;
                    pRItem2._itemPer = 1.0f;
                    float vy = 0;
                    gu._tmpV3 = transform.position;
                    gu._tmpV3.y += 0.3f;
                    UIManagerGame._this.Create_dropItem(coll._att._obj._charID, pRItem2, pRItem2._itemID, gu._tmpV3, Quaternion.Euler(0, UnityEngine.Random.value * 360f, 0), vy, UnityEngine.Random.Range(-5, 10), null);
                }
                else if (_proto._objType == objType._boss) {
                    protoRItem pRItem = new protoRItem();
                    pRItem._excl = true;
                    pRItem._itemID = 5010;
                    pRItem._itemNum = 1;
                    pRItem._itemPer = 1.0f;
                    int j = 0;
                    int k = _divHP == 1 ? 3 : 4;     //  체력분리체에서 보스 돈 드랍
                    for (; j < k; j++) {
                        float vy = 6.5f + UnityEngine.Random.value * 3;
                        gu._tmpV3 = transform.position;
                        gu._tmpV3.y += 0.3f;
                        UIManagerGame._this.Create_dropItem(coll._att._obj._charID, pRItem, pRItem._itemID, gu._tmpV3, Quaternion.Euler(0, UnityEngine.Random.value * 360f, 0), vy, UnityEngine.Random.Range(-5, 10), null);
                    }
                }
            }
        }
        else if (netPeer._soloPlay) {
            SetCharDeath(dieAnim, coll, dir);
            if (netPeer.IsEnabled()) {
                if (coll != null) {
                    missionData.MissionUpdate(missionType.kill, null, _protoID, 0, 0, 0);
                }
                netPeer._this.SendCharDeathSolo(this, coll != null ? coll._att._obj._charID : 0);
            }
        }
        else if (netPeer._soloGamePlayMode != 0) {
            SetCharDeath(dieAnim, coll, dir);
            if (netPeer._soloGamePlayMode == GameMode.Solo) {
                if (coll != null) {
                    missionData.MissionUpdate(missionType.kill, null, _protoID, 0, 0, 0);
                }
                netPeer._this.SendCharDeath(this, coll != null ? coll._att._obj._charID : 0);
            }
        }
        else if (imm) {     //  자기 관리몹 death 로 보내기
            SetCharDeath(dieAnim, coll, dir);
            if (netPeer._gameMasterID == netPeer._localPlayer._id && _netInfo != null) {
                _netInfo.SendCharDeath(coll, dir);
            }
        }
        else if (IsManaged()) {
            SetCharDeath(dieAnim, coll, dir);
            if (coll != null) {
                missionData.MissionUpdate(missionType.kill, null, _protoID, 0, 0, 0);
            }
            _netInfo.SendCharDeath(coll, dir);
        }
    }

    /// <summary>
    /// Structures still on layer 0 move to layer 11.
    /// </summary>
    public void SetDestroyStructLayer() {
        if((_proto._objType & (objType._stru | objType._nstru)) != 0 && gameObject.layer == 0) {
            gameObject.layer = 11;      //  결정체 최적화
        }
    }

    /// <summary>
    /// Without a prototype the character only leaves its group and is destroyed if no timer is
    /// running. Otherwise playing particles stop emitting.
    /// </summary>
    public void SetDestroy(float destroyTime, bool disApp = true, bool dieSound = false) {
        if (_proto == null) {
			if (disApp && _appGroup != null)
				_appGroup.DisApp(this, SceneGame._game);
            if (_destroyTime == float.MaxValue)
                CharDestroy();
            return;
        }
        SetDestroyStructLayer();
        float maxParticleTime = 0;
        foreach (ParticleSystem p in _particles) {
            if (p.isPlaying) {
                p.enableEmission = false;
                float t = p.duration - p.time;     //  +/- 꼬임, startLifeTime
                if (maxParticleTime < t)
                    maxParticleTime = t;
            }
        }
        // A zero delay with particles still playing waits for the longest remaining duration, at
        // least 1 s if flares exist: 0.7 s left with flares gives 1.0. The body is hidden, moved
        // to layer 9 and made kinematic meanwhile.
        if (destroyTime == 0.0f && maxParticleTime > 0.0f) {
            if (maxParticleTime < 1.0f && _lensFlares.Length > 0)
                maxParticleTime = 1.0f;
            destroyTime = maxParticleTime;
            gameObject.layer = 9;
            if (rigidbody != null)
                rigidbody.isKinematic = true;
            _hideChar = true;
            foreach (objVisible o in _RenderEle) {
                o._renderer.enabled = false;
            }
        }
        if (destroyTime == 0.0f && _lensFlares.Length > 0) {
            destroyTime = 1.0f;             //  락온표시가 길게 나와서 곂치므로 있으면 1초 고정.
            gameObject.layer = 9;
            if (rigidbody != null)
                rigidbody.isKinematic = true;
            if (_dmg.IsDieClip()) {
                _hideChar = true;
                foreach (objVisible o in _RenderEle) {
                    o._renderer.enabled = false;
                }
            }
        }

        _isDeath = true;
        _airMode = false;
        _destroyTime = destroyTime;

        if (!disApp && _destroyTime != float.MaxValue && _destroyDissolveTime != 0.0f) {    //	보스는 트리거에 연결됨,	이펙트도 잘 사라짐
            if (_destroyDissolveTime < 0) {  //  갤럭티코 뚜껑
                _destroyDissolveTime = -_destroyDissolveTime;
                CharHide();
            }
            _destroyTime = _destroyDissolveTime;  //  후에 _particles.length 로 시간 계산.
        }
        // Exp is delivered 0.1 s and items 0.55 s after this call, unless the item timer already
        // fired.
        _destroyExpTime = 0.1f;
        if (_destroyItemTime != float.MinValue)
            _destroyItemTime = 0.55f;

        foreach (objVisible o in _RenderEle) {
            o.SetParticleEmit(-1);
        }
        foreach (TrailRenderer o in _trails) {
            o.enabled = false;
        }
        foreach (lensFlareCtrl o in _lensFlares) {
            o.SetEnd();
        }

        if (dieSound && !_finishBlowEffect) {
            if (SaveData._optEFS && _dmg != null && _dmg._damageAnim != null && _dmg._damageAnim._animDie != null) {
                sndEle.Play(this, _dmg._sound.GetSound(dmgSndType.TypeDie), 1.0f);
            }
        }
        // Leaving the group also suppresses the die animation.
        if (disApp && _dmg != null) {
            _dmg._dieNoPlay = true;
        }
        if (_dmgBar != UI_Indicate.None) {
            if ((_proto._objType & objType.select) != 0 || _showCurDmg > 0.0f) {
                UIManagerGame._this.ShowDamageTime(this);
            }
        }
		if (disApp && _appGroup != null)
			_appGroup.DisApp(this, SceneGame._game);
        
        // float.MaxValue means no delay, so the object is destroyed right now.
        if (_destroyTime == float.MaxValue) {
            CharDestroy();
        }
    }

    /// <summary>
    /// Removes the screen-space sprites, markers and shadow created in Start, which are not
    /// children of this object.
    /// </summary>
    private void OnDestroy()
    {
        SceneGame.DeleteCharList(this);
        _moveRigid = null;
        _stat1 = null;
        _netInfo = null;
        _headlookControl = null;

        if (_iconObj != null)
            DestroyImmediate(_iconObj.gameObject);
        if (_statObj != null)
            DestroyImmediate(_statObj.gameObject);
        if (_dmgObj1 != null)
            DestroyImmediate(_dmgObj1.gameObject);
        if (_dmgObj2 != null)
            DestroyImmediate(_dmgObj2.gameObject);
        if (_dmgObj3 != null)
            DestroyImmediate(_dmgObj3.gameObject);
        if (_footSupport != null)
            DestroyImmediate(_footSupport);
        if (_oPlayerDraw != null)
            _oPlayerDraw.Destroy();
        DestroyShadowCircle();
        SceneGame.DestroyWayNavi(ref _iconNavi);
        SceneGame.DestroyWayNavi(ref _iconTalk);
    }

    public void CharDestroy() {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Reapplies each source's original volume after the sound option changes, taking any death
    /// fade into account; muted or disabled sources get 0.
    /// </summary>
    public void ChangeEFS() {
        for (int i = 0, iend = _aud.Length; i < iend; i++) {
            _aud[i].volume = _audOrgVol[i];
            if (_audOrgVol[i] != -1 && SaveData._optEFS) {
				_aud[i].volume = _audOrgVol[i] * (_audFadeOut != float.MaxValue ? _audFadeOut : 1.0f);
            }
            else {
                _aud[i].volume = 0;
            }
        }
    }

    void Update() {
        if (SceneBase._base == null)
            return;
        // Stiffness freezes this character's own clock for the frame.
        _dTime = _isCurStiff ? 0 : gu._deltaTime;
        _cTime += _dTime;

        // While the fade is running, volume follows it; at zero each enabled source is stopped and
        // the fade marker reset.
        if (_audFadeOut != float.MaxValue) {
            _audFadeOut -= _dTime * 0.7f;
            if (_audFadeOut > 0) {
                for (int i = 0, iend = _aud.Length; i < iend; i++) {
                    if (_audOrgVol[i] != -1 && SaveData._optEFS) {
                        _aud[i].volume = _audOrgVol[i] * _audFadeOut;
                    }
                }
            }
            else {
                _audFadeOut = float.MaxValue;
                for (int i = 0, iend = _aud.Length; i < iend; i++) {
                    if (_audOrgVol[i] != -1) {
                        _aud[i].Stop();
                    }
                }
            }
        }

        // Start wait: facing is held at the given angle, and when the time runs out a pending
        // SetMoveTo path starts its first leg. The end wait runs only after the path is finished.
        if (_playerStWaitingTime > 0) {
            if (_playerStWaitingAngle != 0)
                _moveRigid._facingDir = Quaternion.AngleAxis(_playerStWaitingAngle, gu._v3up) * gu._v3forward;
            _playerStWaitingTime -= _dTime;
            if (_playerStWaitingTime < 0.0f) {
                _playerStWaitingTime = 0.0f;
                _isWaiting = (_playerEdWaitingTime == 0) ? false : true;
                if (_isMoveTo == -1) {
                    _isMoveTo = 1;
                    TraceTargetPos(_moveTo[_isMoveTo - 1], _speedOfMoveTo, true, false, _navAppDec);
                }
            }
        }
        else if (_isWaiting && _isMoveTo == 0 && _playerStWaitingTime == 0 && _playerEdWaitingTime > 0) {
            if (_playerEdWaitingAngle != 0)
                _moveRigid._facingDir = Quaternion.AngleAxis(_playerEdWaitingAngle, gu._v3up) * gu._v3forward;
            _playerEdWaitingTime -= _dTime;
            if (_playerEdWaitingTime < 0.0f) {
                _playerEdWaitingTime = 0.0f;
                _isWaiting = false;
            }
        }
        else if (_setWaiting && _isWaiting && _isMoveTo == 0) {
            _setWaiting = _isWaiting = false;
        }

        if (!_bulletMode) {
            _legWeight = 1.0f;
            if (_actEnforceTime > 0.0f) {
                _actEnforceTime -= getDeltaTime();
                if (_actEnforceTime < 0) _actEnforceTime = 0.0f;
            }

            _stat1.Update(_dTime);

            // The bip root is switched on while _bipActiveCount is positive, and off again when
            // nothing else needs it.
            if (_isBipActive && !_rendererInBip && _bipRoot != null && _bipActiveCount <= 0) {    //	미사일, lensflare, trail, particle 없음.
                _isBipActive = false;
                _bipRoot.gameObject.SetActive(false);
            }
            else if (_bipActiveCount > 0 && !_isBipActive) {
                _isBipActive = true;
                _bipRoot.gameObject.SetActive(true);
            }
            
            // Head look turns off below 40 fps, on death, during first-keep or air attacks, when
            // no animation plays, or while climbing.
            if (_headlookUse) {
                bool sH = false;
                                    if (SceneBase._base._fps < 40) sH = true;
                if (!sH)            sH = _isDeath;
                if (!sH)            sH = _attMgr.IsTypePlaying(playerKeepAttType.First) == null ? false : true;
                if (!sH)            sH = _attMgr.IsAirTypePlaying() == null ? false : true;
                if (!sH)            sH = !animation.isPlaying;
                if (!sH && _climb != null)   sH = _climb._isPlay;

                if (sH)             SetHeadLookEnable(false);
                else                SetHeadLookEnable(true);
            }
            
            if (_isDeath) {
                // Death alpha drops by 1.5 per second, reaching 0 after about 0.67 s. The local
                // player then gets the rebirth UI, or tutorial rebirth while the intro runs.
                _deathAlpha -= gu._deltaTime * 1.5f; if (_deathAlpha < 0) _deathAlpha = 0;
                if (IsPlayer() || (netPeer._localPlayer != null && _charID == netPeer._localPlayer._id)) {
                    if (introChar._isRunning) {
                        SceneGame._game._appManager.TutorialPlayerRebirth(this.name);
                        return;
                    }
                    gameRebirth_win._stRebirthUITime = gu._uiTime + 0.5f;
                    if (netPeer._localPlayer == null || _charID == netPeer._localPlayer._id)
                        SceneGame._game._appManager.SetPlayerRebirthInfo(this);
                }

                if (_destroyOtherMobTime > 0.0f) {
                    _destroyOtherMobTime -= _dTime;
                    if (_destroyOtherMobTime < 0.0f) {
                        _destroyOtherMobTime = 0.0f;
                    }
                }
            }

            // Delivers exp buffered by RecvExp when the timer expires: the solo amount to the
            // local player, or each actor's share with a number over living actors.
            if (_destroyExpTime != float.MaxValue && _destroyExpTime != float.MinValue) {
                _destroyExpTime -= getDeltaTime();
                if (_destroyExpTime <= 0.0f) {
                    _destroyExpTime = float.MinValue;

                    if (netPeer._soloPlay) {
                        if (netPeer._localPlayer != null && _expDataSolo > 0) {
                            charBase player = SceneGame.GetChar(netPeer._localPlayer._id);
                            netPeer._this.GetCurCharData()._exp += _expDataSolo;
                            if (player != null && !player._isDeath) {
                                UIManagerGame._this._sprNumExp.CreateNumber(player, -0.2f, 1.0f, 0.2f, _expDataSolo, 0);
                            }
                        }
                    }
                    else if (_expData != null) {
                        for (int i = 0, iend = _expData.Length; i < iend; i++) {
                            if (_expData[i] == 0)
                                continue;
                            if (i >= netPeer._this._actorIdInGame.Length)
                                break;
                            charBase player = SceneGame.GetChar(netPeer._this._actorIdInGame[i]);
                            float size = 0.75f;
                            if (netPeer._localPlayer != null && netPeer._this._actorIdInGame[i] == netPeer._localPlayer._id) {
                                size = 1.0f;
                                netPeer._this.GetCurCharData()._exp += _expData[i];
                            }
                            if (player != null && !player._isDeath) {
                                UIManagerGame._this._sprNumExp.CreateNumber(player, -0.2f, size, 0.2f, _expData[i], 0);
                            }
                        }
                    }
                }
            }
            // Creates the buffered drop at the current position when the item timer expires.
            if (_destroyItemTime != float.MaxValue && _destroyItemTime != float.MinValue) {
                _destroyItemTime -= getDeltaTime();
                if (_destroyItemTime <= 0.0f) {
                    _destroyItemTime = float.MinValue;
                    if (_dropItemCount > 0) {
                        UIManagerGame._this.Create_dropItem(_dropItemAttID, transform.position, _recvRItemID, _dropItemData, _dropItemCount);
                        _dropItemCount = 0;
                    }
                }
            }
            if (_oPlayerDraw != null)
                _oPlayerDraw.Update();
            // Opens the level-up window once the 1 s delay from RecvLevelUp has passed.
            if (_setLevelUpMessageTime != 0) {
                _setLevelUpMessageTime -= gu._deltaTime;
                if (_setLevelUpMessageTime < 0) {
                    _setLevelUpMessageTime = 0;
                    UIManagerGame._this.CreateWin_LevelupMessage(10000, 30170);
                }
            }
        }

        // When the destroy timer expires the character starts dissolving out, or is destroyed at
        // once if dissolve is off.
        if (_destroyTime != float.MaxValue && _destroyTime != float.MinValue) {
            _destroyTime -= getDeltaTime();
            if (_destroyTime <= 0.0f) {
                _destroyTime = float.MinValue;
                if (_destroyDissolveChar) {
                    SetDissolve(1);
                }
                else {
                    CharDestroy();
                    return ;
                }
            }
        }
        // A dead character that has fully dissolved is destroyed.
        if (_isDeath && _dissolveDir == 2) {
            CharDestroy();
            return ;
        }

        if (SceneGame._game != null) {
            // Samples the ground texture under the character on layer 22, brightened 2.1 times and
            // fully opaque, as the base tint.
            if (Physics.Raycast(transform.position, gu._v3down, out _aColorRayHit, 100, 1 << 22)) {
                aroundColor a = _aColorRayHit.transform.gameObject.GetComponent<aroundColor>();
                _aroundColor = a._aroundColorTex.GetPixelBilinear(_aColorRayHit.textureCoord.x, _aColorRayHit.textureCoord.y) * 2.1f;
                _aroundColor.a = 1.0f;
            }
            else {
                _aroundColor = gu._colorWhite;
            }
        }
        else {
            _aroundColor = gu._colorWhite;
        }

        _curColor = _aroundColor;
        // The damage flash blends in, then decays 10 per second.
        if (_dmgColorTime > 0.0f) {
            _curColor = Color.Lerp(_curColor, _dmgColor, gu.LerpSin(_dmgColorTime));
            _dmgColorTime -= gu._deltaTime * 10;
            if (_dmgColorTime < 0.0f)
                _dmgColorTime = 0.0f;
        }

        // Slowed characters turn purple by the square of their speed: speed 0.5 keeps only 0.25 of
        // the normal tint.
        if (_speedUpTime > 0 && _speedUpSpd < 1)
            _curColor = Color.Lerp(gu._colorPurple, _curColor, _charSpeed * _charSpeed);

        // Infection tints pulse red or blue and fade over half a second.
        if (_infectHPCRatio > 0) {
            _curColor = Color.Lerp(_curColor, gu._colorRed, gu.LerpSin(_infectHPCRatio));
            _infectHPCRatio -= gu._deltaTime * 2;
        }
        if (_infectMPCRatio > 0) {
            _curColor = Color.Lerp(_curColor, gu._colorBlue, gu.LerpSin(_infectMPCRatio));
            _infectMPCRatio -= gu._deltaTime * 2;
        }
        DissolveUpdate();
        ColoredUpdate();
        
        // When the hit light's time runs out it is switched off once, and float.MinValue marks it
        // as already off.
        if (_pointLightHolder != null) {
            if (_pointLightTime > 0) {
                _pointLightTime -= _dTime;
            }
            else if (_pointLightTime != float.MinValue) {
                _pointLightTime = float.MinValue;
                _pointLightHolder.SetActive(false);
            }
        }
       
        if (!_invenView && SceneGame._game != null) {
            // On stages with a black direction, structures take the stage background color.
            if (SceneGame._game._stageInfo._blackDir != 0 && (_proto._objType & (objType._stru | objType._nstru)) != 0) {
                foreach (objVisible o in _RenderEle) {
                    foreach (Material m in o._renderer.materials) {
                        m.color = SceneGame._game._stageInfo._bgColor;
                    }
                }
            }
        }
        
        charMessage.ShowMessage(this, charMessageType.appear, null);
        
        if (!_bulletMode) {
            IconUpdate();
            // A double tap sends the followed, living, grounded character to the touched point,
            // along a nav path from corner 0 or in a straight line without a nav mesh. This
            // happens only when the move pad is not being pressed.
            if(SceneGame._game != null && SceneGame._game._IsDClickTouch && UIManagerGame._this._winGameResult == null && !_airMode && !_isDeath && SceneGame._game._followerObj == this.gameObject && SceneGame._game._moveControl._movePad._BtnStat != BtnStat.BtnStat_P1 && SceneGame._game._moveControl._movePad._BtnStat != BtnStat.BtnStat_P2) {
                _targetID = 0;
                _targetObj = null;
                _navAppDec = true;
                _navMoveType = 2;
                _navPathIdx = 0;
                if (SceneGame._game._navMeshMap) {
                    if (_navPath == null)
                        _navPath = new NavMeshPath();
                    NavMesh.CalculatePath(transform.position, SceneGame._game._DClickTouchPos, NavMesh.AllAreas, _navPath);
                }
                else {
                    _navMoveType = -1;
                    _navMoveSpeed = 1;
                    _oldNavTargetPos = SceneGame._game._DClickTouchPos;
                }
            }
        }
    }

    void FixedUpdate() {
        // Fixed-step clock, stiffness and status effects are handled here, apart from the frame
        // timers in Update.
        float dTime = Time.fixedDeltaTime;
        
        _charSpdStiff = _charSpeed;
        _fdTime = dTime;
        // While stiff the step time becomes zero, so the timers below, and the event actions, hold
        // their state.
        if (UpdateStiff(_fdTime)) {
            _fdTime = 0.0f;     //  각종 시간이 docoll 등을 그대로 실행함. 냉각처리.
        }
        _fcTime += _fdTime;

        if (!_bulletMode) {
            UpdateSpeedUp(_fdTime);
            UpdateInfectionHP(_fdTime);
            UpdateInfectionMP(_fdTime);
            UpdateStun(_fdTime);
        }

        if (_invincibleTime > 0) {
            _invincibleTime -= _fdTime;
            if (_invincibleTime < 0) {
                _invincibleTime = 0.0f;
            }
        }
        
        if (_eventAction != null) {
            foreach (eventAction e in _eventAction) {
                if (e._enforce) {
                    if (e.Update(this, true))
                        break;
                }
            }
        }
        if (!_bulletMode) {
            // The collider grows back 2 units per second times the time scale: radius 0.5 takes
            // 0.2 s from 0.1.
            if (_curRadius < _radius && _collider != null) {
                _curRadius += dTime * 2.0f * gu._timeScale;
                if (_curRadius > _radius)
                    _curRadius = _radius;
                _collider.radius = _curRadius;
                _collider.height = _collider.height;
            }
            // The forced-attack clock advances only on steps that are not stiff.
            if (_forceAttID != 0 && _charSpdStiff != 0)
                _forceAttAdvTime += _fdTime;
            // The countdown reaches zero once every 15 steps and is then reloaded.
            if (_curForceUpdateTick == 0)
                _curForceUpdateTick = _forceUpdateTick;
            _curForceUpdateTick--;
        }
    }
    
    /// <summary>
    /// Records the icon position and squared camera distance that CheckLegUpdate and LateUpdate
    /// read. With icon grouping, AI characters on teams above 1 that are farther than 8.5 units are
    /// hidden and counted per side of the camera, and the farthest on each side is remembered.
    /// </summary>
    void IconUpdate() {
        if (_bulletMode || uim._this._CameraRoot == null)
            return;
        
        _posIcon = transform.position;
        _posIcon += _centerPos;
        _camDist = (_posIcon - uim._this._CameraRoot.transform.position);
        _camSqrtMagnitude = _camDist.sqrMagnitude;
        
        if (SceneGame._game != null && SceneGame._game._enableIconGroup && (_proto._objType & objType.ai) != 0 && _stat1._team > 1) {
            _hideIcon = false;
            if (_camSqrtMagnitude > 8.5f * 8.5f) {
                if (_camDist.x < 0) {
                    SceneGame._hideIconCnt1++;
                    _hideIcon = true;
                    if (SceneGame._findHideIcon1 < _camSqrtMagnitude) {
                        SceneGame._findHideIcon1 = _camSqrtMagnitude;
                        SceneGame._hideIconGroup1 = this;
                    }
                }
                else {
                    SceneGame._hideIconCnt2++;
                    _hideIcon = true;
                    if (SceneGame._findHideIcon2 < _camSqrtMagnitude) {
                        SceneGame._findHideIcon2 = _camSqrtMagnitude;
                        SceneGame._hideIconGroup2 = this;
                    }
                }
            }
        }
    }
    
	/// <summary>
	/// Draws nothing for bullets or inventory previews.
	/// </summary>
	private void LateUpdate() {
        if (SceneGame._game == null || Camera.main == null)
            return;
        if (_bulletMode || _invenView)
            return;

        if (IsVisible() && _headlookControl != null) {
            _headlookControl.HeadLook_LateUpdate();
        }

        int blackSubMode = 0;
        // The farthest grouped character on each side keeps its icon, marked with the side when it
        // stands for more than one.
        if (SceneGame._game != null && SceneGame._game._enableIconGroup && (_proto._objType & objType.ai) != 0 && _stat1._team > 1) {
            if (SceneGame._hideIconGroup1 == this) {
                _hideIcon = false;
                if (SceneGame._hideIconCnt1 > 1) {
                    blackSubMode = 1;
                }
            }
            if (SceneGame._hideIconGroup2 == this) {
                _hideIcon = false;
                if (SceneGame._hideIconCnt2 > 1) {
                    blackSubMode = 2;
                }
            }
        }
        // Off-screen characters farther than 10 units have their icon pulled to 10 units from the
        // camera in their direction.
        if (!IsVisible() && _camSqrtMagnitude > 10.0f * 10.0f) {
            _posIcon = uim._this._CameraRoot.transform.position + _camDist.normalized * 10;
        }
        gu._tmpV3 = Camera.main.WorldToScreenPoint(_posIcon);
        _sCX = gu._tmpV3.x;
        _sCY = UIElement.YInv(gu._tmpV3.y);
		
        if (IsVisible()) {
            gu._tmpV3 = Camera.main.WorldToScreenPoint(_statPos != null ? _statPos.position : transform.position);
            _sX = gu._tmpV3.x;
            _sY = UIElement.YInv(gu._tmpV3.y);
        }

        // Remote players that are paused (state 1) or not responding (state 2) get a status mark
        // above the head, faded by death alpha or dissolve.
        if (_playerInfo != null && netPeer._localPlayer != null) {
            if ((_playerInfo._appPause && _charID != netPeer._localPlayer._id) || (_playerInfo.IsPlayerNoResponse(1) && _charID != netPeer._localPlayer._id)) {
                //    교차로 인식 불가
                if (IsVisible()) {
                    gu._tmpV3 = transform.position;
                    gu._tmpV3.y += _height2;
                    gu._tmpV3 = Camera.main.WorldToScreenPoint(gu._tmpV3);
                    gu._tmpV3.y = UIElement.YInv(gu._tmpV3.y);
                    gu._tmpC = gu._colorWhite;
                    if (_isDeath) {
                        gu._tmpC.a = _deathAlpha;
                    }
                    else if (_dissolveDir == 1) {
                        gu._tmpC.a = 1.0f + _dissolveAmount * 3;
                    }
                }
                int iconState = 2;
                if (_playerInfo._appPause)
                    iconState = 1;
                UIManagerGame._this.UpdateCharStat(this, gu._tmpV3.x, gu._tmpV3.y, iconState, gu._tmpC);
            }
            else if (_statObj != null) {
                _statObj.SetActive(false);
            }
        }
        UIManagerGame._this.UpdateDamage(this, _sX, _sY, _bossAppearCamera);
        
        // Icons hide when the character, the boss camera or the app manager says so, otherwise per
        // grouping.
        bool hI = (_hideChar || _bossAppearCamera || SceneGame._game._appManager._hideIcon) ? true : _hideIcon;
        UIManagerGame._this.UpdateCharIcon(this, _sCX, _sCY, hI, blackSubMode);
        // The talk icon sits above the main icon, at 1.25 times the screen gap between the icon
        // and the status point.
        if(_iconTalk != null)
            UIManagerGame._this.UpdateCharIconSM(this, _iconTalk, _sCX, _sCY + (_sCY - _sY) * 1.25f, hI, false, 1);
    }
    
    /// <summary>
    /// Labels visible characters with ID, name and managed ID on repaint events only, with the font
    /// at 13 times the UI scale, rounded.
    /// </summary>
    public void GUIDraw() {
        if (_bulletMode)
            return ;
        if (!IsVisible())
            return;
        if (Event.current.type != EventType.Layout && Event.current.type != EventType.Repaint) {
            return;
        }
        bool _layout = false;
        if (Event.current.type == EventType.Repaint) {
            _layout = true;
        }
        if (!_layout) {
            return;
        }
        
        int fontSz = (int)(UIElement._UIscale * 13 + 0.5f);
        gu._FontStyle.fontSize = fontSz;
        gu._FontStyle.alignment = TextAnchor.MiddleCenter;
        gu._FontStyle.normal.textColor = gu._colorAzure;
        if (netPeer._this != null)
            if (netPeer.IsEnabled() || !IsPlayer()) {
            gu.DrawText(
                new Rect(
				_sCX, 
				_sY - 30f,
				0, 0),
            _charID + " " + base.name + " " + (_managedID & int.MaxValue));
		}
    }

    /// <summary>
    /// Damage ends fall-type air attacks unless the attack is kept, then tells the action manager.
    /// </summary>
    public void SetDmg(bool keepAtt, bool damage) {
        if( !_isDeath && damage)   //  charAction -> ShowCurDamage audio 접근시 항상 오류 발생 charAction depth -> companion depth 오류
            UIManagerGame._this.ShowDamageTime(this);
        if (!keepAtt && _attMgr != null && _attMgr.IsFallTypePlaying()) {
            _attMgr.AirTypeAllStop();
        }
        if (_attMgr != null)
            _attMgr.SetDmg(keepAtt);
	}

    /// <summary>
    /// -1 is ignored when nothing is dissolving. -2 forces a fade-in from a negative start (-0.5,
    /// or -0.3 for bosses). Fading in from the fully hidden state re-enables renderers, and
    /// particle emission is off only while fading out.
    /// </summary>
    public void SetDissolve(int dissolveDir) {
        if (_dissolveDir == 0 && dissolveDir == -1)
            return ;

        if( dissolveDir == -2 ) {
            dissolveDir = -1;
            _dissolveAmount = _proto._objType != objType._boss ? -0.5f : -0.3f;
        }
        if (_dissolveDir == 2 && dissolveDir == -1) {
            foreach (objVisible o in _RenderEle) {
                o._renderer.enabled = true;
            }
        }
        foreach (objVisible o in _RenderEle) {
            o.SetParticleEmit(dissolveDir == 1 ? 0 : 1);
        }
        _dissolveDir = dissolveDir;
        if (uim._graphicsShaderLevel >= 20) {
            foreach (objVisible o in _RenderEle) {
                o.Default2DissolveShader();
            }
        }
    }

    /// <summary>
    /// Visible amount is 0.65 + sin(0.9) * progress, about 0.65 + 0.78 * progress. Fading out ends
    /// below 0.22, at progress about -0.55: roughly 1.6 s at speed 0.35. Fading in ends once
    /// progress is positive and restores the default shaders.
    /// </summary>
    void DissolveUpdate() {
        if (_dissolveDir != 1 && _dissolveDir != -1)
            return;
        if (_dissolveDir == 1)
            _dissolveAmount -= gu._deltaTime * _dissolveSpeed;
        if (_dissolveDir == -1)
            _dissolveAmount += gu._deltaTime * _dissolveSpeed;
        float _dissolveAmountR = 0.65f + Mathf.Sin(0.9f) * _dissolveAmount;
        if (uim._graphicsShaderLevel >= 20) {
            foreach (objVisible o in _RenderEle) {
                o.UpdateDissolve(_curColor, _dissolveAmountR);
            }
        }

        if (_dissolveDir == 1 && _dissolveAmountR < 0.22f) {
            _dissolveDir = 2;
            foreach (objVisible o in _RenderEle) {
                o._renderer.enabled = false;
            }
        }
        if (_dissolveDir == -1 && _dissolveAmountR > 0.65000004f) {
            _dissolveDir = 0;
            _dissolveAmount = 0.0f;
            if (uim._graphicsShaderLevel >= 20) {
                foreach (objVisible o in _RenderEle) {
                    o.Dissolve2DefaultShader();
                }
            }
        }
    }

    /// <summary>
    /// Only runs when no dissolve is active. Pure white restores the default shaders; partial alpha
    /// uses the alpha shader; any other color uses the colored shader.
    /// </summary>
    void ColoredUpdate() {
        if (uim._graphicsShaderLevel < 20)
            return;
        if (_dissolveDir != 0)
            return;

        if (_curColor == gu._colorWhite) {
            foreach (objVisible o in _RenderEle) {
                o.Alphad2DefaultShader();
                o.Colored2DefaultShader();
            }
            return;
        }
        if (_curColor.a < 1.0f) {
            foreach (objVisible o in _RenderEle) {
                o.Default2AlphadShader();
            }
            foreach (objVisible o in _RenderEle) {
                o.UpdateAlpha(_curColor);
            }
        }
        else {
            foreach (objVisible o in _RenderEle) {
                o.Default2ColoredShader();
            }
            foreach (objVisible o in _RenderEle) {
                o.UpdateColored(_curColor);
            }
        }
    }
    
    /// <summary>
    /// Swaps every renderer to or from the matcap shader on capable hardware.
    /// </summary>
    public void SetMatCapShader(bool set, bool inactive) {
        if (uim._graphicsShaderLevel < 20)
            return;

        if (set) {
            foreach (objVisible o in _RenderEle) {
                o.Default2MatCapShader(inactive);
            }
        }
        else {
            foreach (objVisible o in _RenderEle) {
                o.MatCap2DefaultShader(inactive);
            }
        }
    }
    
    /// <summary>
    /// Throttled to once every 0.5 s unless now is set. The target is also skipped when it moved
    /// less than 1 unit, unless posUpd is set.
    /// </summary>
    public void TraceTargetPos(Vector3 fromPos, Vector3 toPos, float moveSpeed, bool now = false, bool posUpd = false, bool navAppDec = true) {
        if (!now && _traceTargetTick > gu._time)
            return ;
        _traceTargetTick = gu._time + 0.5f;
        if (_oldNavTargetPos.x != float.MaxValue && !posUpd) {
            if ((_oldNavTargetPos - toPos).sqrMagnitude < 1.0f)
                return ;
        }
        _oldNavTargetPos = toPos;

        Vector3 dist = fromPos - toPos;
        // A target within half a unit of height and 3 units of distance, with nothing hit by a
        // short ray toward it, is approached in a straight line, except on fall-type maps.
        if (dist.y > -0.5f && dist.y < 0.5f) {
            fromPos.y += 0.25f;
            if (!SceneGame._game._fallTypeMap && dist.sqrMagnitude < 3.0f * 3.0f && !Physics.Raycast(fromPos, -dist.normalized, 3, 67110913)) {
                _navAppDec = navAppDec;
                _navMoveType = -1;
                _navMoveSpeed = moveSpeed;
                _oldNavTargetPos = toPos;
                return ;
            }
            fromPos.y -= 0.25f;
        }
        _navAppDec = navAppDec;
        _navMoveType = 1;
        _navMoveSpeed = moveSpeed;
        _navPathIdx = 1;
		
        // Tries a nav path from the current spot, then from points one unit around the facing; if
        // every try fails, navigation stops. A first corner within 0.5 units horizontally of the
        // second is skipped when there are more than two.
        if (SceneGame._game._navMeshMap) {
            if (_navPath == null)
                _navPath = new NavMeshPath();
            if (!NavMesh.CalculatePath(fromPos, toPos, NavMesh.AllAreas, _navPath)
                && !NavMesh.CalculatePath(fromPos, toPos, NavMesh.AllAreas, _navPath)
                && !NavMesh.CalculatePath(fromPos + transform.rotation * gu._v3forward, toPos, NavMesh.AllAreas, _navPath)
                && !NavMesh.CalculatePath(fromPos + transform.rotation * gu._v3left, toPos, NavMesh.AllAreas, _navPath)
                && !NavMesh.CalculatePath(fromPos + transform.rotation * gu._v3right, toPos, NavMesh.AllAreas, _navPath)
                && !NavMesh.CalculatePath(fromPos + transform.rotation * gu._v3back, toPos, NavMesh.AllAreas, _navPath)) {
                NavMoveStop();
                return ;
            }
            if (_navPath.corners.Length > 1) {
                dist = _navPath.corners[0] - _navPath.corners[1];
                dist.y = 0;
                if (_navPath.corners.Length > 2 && dist.sqrMagnitude < 0.5f * 0.5f) {
                    _navPathIdx = 2;
                }
            }
        }
        else {
            // Without a nav mesh the move goes straight at speed 1.
            _navAppDec = navAppDec;
            _navMoveType = -1;
            _navMoveSpeed = 1;
            _oldNavTargetPos = toPos;

        }
    }

    public void TraceTargetPos(Vector3 toPos, float moveSpeed, bool now = false, bool posUpd = false, bool navAppDec = true) {
        TraceTargetPos(transform.position, toPos, moveSpeed, now, posUpd, navAppDec);
    }

    /// <summary>
    /// A zero arrival radius defaults to 5% of full forward speed, widened by the height gap:
    /// speeds 1, 1, 3 with a 0.5 gap give 0.65. Inside it the move stops and false is returned.
    /// </summary>
    public bool LinearMoveTo(Vector3 to, float r2, float speed) {
        gu._tmpV3 = to - transform.position;
		if (r2 == 0) {
			r2 = _charSpeed * _moveSpeed * _maxForwardSpd * 0.05f;
		}
        float r = r2 + Mathf.Abs(gu._tmpV3.y);
        r *= r;
        float dist = gu._tmpV3.sqrMagnitude;
        if (dist > r) {
            gu._tmpV3.y = 0;
            // Within one unit at full speed the raw offset is kept, so steps shrink near the
            // target.
            if (speed < 1.0f || dist > 1.0f)
                gu._tmpV3.Normalize();
            // Within 2 units speed scales by half the distance: 1.5 units gives 0.75. It never
            // drops below half the nav speed, and there is a floor of 0.15 when the nav speed is
            // above 0.5.
            if (dist < 2.0f * 2.0f) {
                if (dist > 1.0f)
                    dist = Mathf.Sqrt(dist);
                speed *= dist * 0.5f;
                if (speed < _navMoveSpeed * 0.5f) {
                    speed = _navMoveSpeed * 0.5f;
                }
            }
            if (_navMoveSpeed > 0.5f && speed < 0.15f) {
                speed = 0.15f;
            }
            _moveRigid._movementDir = gu._tmpV3 * speed;
            if (_moveRigid._movementDir.sqrMagnitude < 0.010000001f) {
                _moveRigid._movementDir = gu._v3zero;
            }
            return true;
        }
        else {
            NavMoveStop();
        }
        return false;
    }

    /// <summary>
    /// Non-players stop moving once the game ends. Straight-line mode goes to LinearMoveTo; path
    /// mode steers at the current corner.
    /// </summary>
    public bool NavMoveTo(bool enforce) {
        if (!IsPlayer() && SceneGame._game._appManager._isEndGame != 0) {
            return false;
        }
        if (_navMoveType == 0)
            return false;
        if (!enforce && _oldNavMoveTime == _fcTime) {
            return false;
        }
        
        _oldNavMoveTime = _fcTime;
        float dist, speed = _navMoveSpeed;
		float r2 = _charSpeed * _moveSpeed * _maxForwardSpd * 0.05f;
        if (_navMoveType == -1) {
            return LinearMoveTo(_oldNavTargetPos, r2, speed);
        }
        if (_navPath == null || _navPath.corners.Length < _navPathIdx + 1) {
            NavMoveStop();
            return false;
        }
        gu._tmpV3 = _navPath.corners[_navPathIdx] - transform.position;
        float rA = r2 + Mathf.Abs(gu._tmpV3.y);
        rA *= rA;
        float r = _radius * 2;
        r *= r;
        
        dist = gu._tmpV3.sqrMagnitude;
        // Middle corners count as reached within twice the radius, the last one within the arrival
        // radius; passing the last corner stops navigation.
        if (_navPathIdx < _navPath.corners.Length - 1 && dist < r || _navPathIdx == _navPath.corners.Length - 1 && dist < rA) {
            _navPathIdx++;
            if (_navPathIdx < _navPath.corners.Length) {
                gu._tmpV3 = _navPath.corners[_navPathIdx] - transform.position;
                dist = gu._tmpV3.sqrMagnitude;
            }
            else {
                NavMoveStop();
                return false;
            }
        }
        gu._tmpV3.y = 0;
        if (speed < 1.0f || dist > 1.0f)
            gu._tmpV3.Normalize();
        // Deceleration applies only on the final corner and only when it was requested.
        if (_navAppDec && _navPathIdx + 1 == _navPath.corners.Length && dist < 2.0f * 2.0f) {
            if (dist > 1.0f)
                dist = Mathf.Sqrt(dist);
            speed *= dist * 0.5f;
            if (speed < _navMoveSpeed * 0.5f) {
                speed = _navMoveSpeed * 0.5f;
            }
        }
        if (_navMoveSpeed > 0.5f && speed < 0.15f) {
            speed = 0.15f;
        }
        _moveRigid._movementDir = gu._tmpV3 * speed;
        if (_moveRigid._movementDir.sqrMagnitude < 0.010000001f) {
            _moveRigid._movementDir = gu._v3zero;
        }
        return true;
    }

}
