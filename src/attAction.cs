/*
 * Runs one configurable attack or action of a character: deciding whether to start it, playing it,
 * fading it out and chaining into follow-up actions. ActionUpdate is the per-frame driver. It
 * starts the action from a fresh button press, a received command held in _recvAttack, or an
 * enforce flag. On start it spends MP, rolls the critical byte, plays the clip and registers
 * collisions, effects and sounds under a new swing ID. It then blends weights, stops on clip end
 * or damage, and links queued follow-ups through their _prevAttack. Init must run before any
 * update, since it resolves the clip, blend times and the _nextAction links by name among the
 * character's _attMgr actions. State is shared with the owning charBase and with sibling actions,
 * whose press latches, _prevPId and _prevAttack this code rewrites.
 */
using UnityEngine;
using System.Collections.Generic;

public class attAction : MonoBehaviour
{
    /// <summary>
    /// Read only as the 1.2 s target-follow time of the _1200ms auto-target setting; item pickup
    /// uses _sqrtGetItemDist, which equals this value squared (1.2 × 1.2 = 1.44).
    /// </summary>
    private const float _getItemDist = 1.2f;
    /// <summary>
    /// Passed to itemBase.GetNearItem when a local GetItem action looks for an item to pick up.
    /// </summary>
    private const float _sqrtGetItemDist = 1.44f;
    /// <summary>
    /// Passed as the spacing to GetEnemy before a pickup; it also scales action-move progress into
    /// the leg weight of actions with a negative _legWeight, where a progress of 0.4 × 1.25 gives
    /// 0.5.
    /// </summary>
    private const float _getItemEnemySpace = 1.25f;
    /// <summary>
    /// Start blend of stTick actions, and also the margin past a follow-up's scaled _stTime after
    /// which a button still held counts as a fresh press while queueing.
    /// </summary>
    private const float _continuePresseDelay = 0.05f;

    #region ATT_VARIABLE
    /// <summary>
    /// Guards Init so that the ID allocation, next-action linking and effect spawning happen once,
    /// whether Init is reached from Awake or from ActionUpdate.
    /// </summary>
    bool            _init;

    public AttackType _type = AttackType.Attack;
    /// <summary>
    /// Owning character, found on this object or its parent by Init, or by Awake under preloading;
    /// nearly every method dereferences it.
    /// </summary>
    [System.NonSerialized]
    public charBase _obj;
    /// <summary>
    /// Created by Init only for actions that have triggers, otherwise null; AttackStop empties it.
    /// </summary>
    [System.NonSerialized]
    public List<int> _dmgID;
    /// <summary>
    /// Taken from the character in Init; holds the grounded, air and jump state that the start
    /// rules and facing updates read and write.
    /// </summary>
    moveRigidEle    _moveRigid;
    public bool     _combo = true;
    public bool     _reliableSend;
    public bool     _recvImmApply;
    public bool     _ignCorrfallTypeMap;
    public bool     _setRndSeed;
    public bool     _air;
    /// <summary>
    /// Set when an air action starts, whether local or received, and cleared at the top of
    /// ActionUpdate once the character is grounded; the local air path refuses to start again while
    /// it is set.
    /// </summary>
    bool            _airExec;
    /// <summary>
    /// 0 keeps the character's default layer. -1 means the clip length minus 0.2 s, -2 means no
    /// end, and any other value means seconds. All except -2 are scaled by _attSpeed into
    /// _advIgnCharCollTime.
    /// </summary>
    public float    _ignCharCollTime;
    [System.NonSerialized]
    public float    _advIgnCharCollTime;
    public AnimationBlendMode _blendMode;
    /// <summary>
    /// Start blend in seconds, mapped by Init from _stBlendDuration; it sets how quickly
    /// _stAnimWeight climbs to 1 and the window that the damage stop compares _advTime against.
    /// </summary>
    float           _stBlendTime;
    public stBlendTime _stBlendDuration = stBlendTime.stSmoothS;

    // animation
    public Animation _attAnim;
    public bundleEleName _attAnimName;
    public AnimationClip _animClip;
    public WrapMode _wrapMode = WrapMode.Once;
    public cameraEffect _camEffect;
    /// <summary>
    /// Chooses _targetFollowTime when the action starts. None skips the nearest-enemy search, and
    /// for the Dash and Back buttons it turns the character along _inputDash instead.
    /// </summary>
    public autoTargetType _autoTarget = autoTargetType._100ms;
    public float    _useMP;

    public AttackButton _gameBtn;
    /// <summary>
    /// Damage multiplier for the first GetAttackValue, which returns 0 when it is 0 or less; Start
    /// multiplies it, together with _attAirWeight, by the character's _attackForce.
    /// </summary>
    public float    _attWeight = 1f;
    public float    _attAirWeight = 1f;
    public float    _AIAttackHP = 1f;
    public float    _AIAttackForceHP;
    public ignDmgAction _ignTarDmgAction;
    public float    _AIForceDistRate = 1f;
    public float    _AIAttackBackWalk;
    public float    _AIAttackMeterN;
    public float    _AIAttackRate = 1f;
    public float    _AIAttackMeterF = 3f;
    public float    _AIAttackAdd = 5f;
    public float    _AIAttackRndAdd = 5f;
    [System.NonSerialized]
    public float    _AIAttackAddRate;
    /// <summary>
    /// Squared AI ranges filled by Init from _AIAttackMeterF: with the default 3, (3 × 0.8)² = 5.76
    /// and (3 × 3)² = 81.
    /// </summary>
    [System.NonSerialized]
    public float    _attackSqrtMeter;
    [System.NonSerialized]
    public float    _attackX3SqrtMeter;
    public float    _legWeight;
    public float    _attInterval;
    public float    _attSpeed = 1f;
    public float    _extValue;
    /// <summary>
    /// 1 / _attSpeed, set in Start; a zero _attSpeed yields infinity, since float division raises
    /// no exception.
    /// </summary>
    [System.NonSerialized]
    public float    _attInvSpeed;

    // Char Speed
    [System.NonSerialized]
    public float    _attCSpeed;
    /// <summary>
    /// 1 / _attCSpeed. Effect and sound delays and the follow time are multiplied by it, so at
    /// _attCSpeed 2 an effect set at 0.5 s fires at 0.25 s.
    /// </summary>
    [System.NonSerialized]
    public float    _attCInvSpeed;
    /// <summary>
    /// Last character speeds seen by ActionUpdate; the -1 starting value makes the first update
    /// recompute _attCSpeed.
    /// </summary>
    float           _prevCharSpeed = -1f;
    float           _prevAttSpeed;

    public edBlendTime _retBlendDuration = edBlendTime.edSmoothL;
    /// <summary>
    /// End blend in seconds, mapped from _retBlendDuration; at 0, the action stops on the frame its
    /// clip ends instead of fading.
    /// </summary>
    float           _retBlendTime;
    bool            _retBlend;
    /// <summary>
    /// Fade-out weight, set to 2 when the clip ends and lowered by 2 / _retBlendTime per second of
    /// scaled time. The clip keeps full weight until the value drops under 1 and follows it from
    /// there to 0, where the action stops: with 0.2 s, that is 0.1 s held and then 0.1 s fading.
    /// </summary>
    float           _retAnimWeight;

    public AttMoveType _moveType = AttMoveType.Dec;
    public float    _moveWeight = 1f;
    public float    _moveDuration = 0.5f;
    public Vector3  _moveTo = new Vector3(0f, 0f, 3f);
    public bool     _moveStiff;
    public float    _moveStart;
    public float    _movableTime = 0.1f;
    public float    _afterMovableTime = 0.2f;
    public StiffTime _attStiff = StiffTime.TimeM;
    public bool     _attCollLight = true;
    /// <summary>
    /// Passed to SetForceAttack. The values -1 and -10 pass unchanged; any other value shrinks with
    /// the player count for bosses in multiplayer.
    /// </summary>
    public float    _attKeepStTime = -1f;
    public float    _attKeepEdTime;

    [System.NonSerialized]
    public AniMoveData _footMoveData;
    /// <summary>
    /// Action name that the character is made to run when this action ends; AttackStop ignores
    /// names shorter than two characters.
    /// </summary>
    public string   _endNextAction;
    public string   _landNextAction;  // land분기.

    // action sound & effect.
    public sound[]  _sound;
    public effect[] _effect;
    public collType[] _trigger;
    public nextAttAction[] _nextAtt;
    /// <summary>
    /// Index-for-index resolution of _nextAtt by action name, built in Init; entries that have no
    /// matching action on the character stay null, and every loop skips them.
    /// </summary>
    attAction[]    _nextAction;

    public bool _checkSkillLevel;
    /// <summary>
    /// True when either list is non-empty; a start shows _showObj and hides _hideObj, and
    /// AttackStop reverses both.
    /// </summary>
    bool _thereShowObj;
    public GameObject[] _showObj;
    public GameObject[] _hideObj;

    /// <summary>
    /// Set by the Init of any action that lists this one as a follow-up; with several such parents,
    /// the last one initialised wins. IsRecvImmApply treats this action as live while that parent
    /// plays.
    /// </summary>
    [System.NonSerialized]
    public attAction _parentAction;
    /// <summary>
    /// 0 marks a local action. A positive value is a received command to run: 1 also forces
    /// non-combo rules, and 2 skips the local start tests. -1 marks a received command that has
    /// already started, and -2 holds a command until the character is grounded and idle.
    /// </summary>
    [System.NonSerialized]
    public int      _recvAttack;
    /// <summary>
    /// Multiplies the clip weight. After SetDmg it falls from 1 at 10 × speed per second, and the
    /// action stops once it goes below 0.
    /// </summary>
    float           _dmgAnimWeight = 1f;
    [System.NonSerialized]
    public bool     _isPlay;
    [System.NonSerialized]
    public bool     _setPlay;
    /// <summary>
    /// 1 asks the next update to start the damage fade, and that update turns it into -1 after
    /// calling StopEle; 0 means no damage fade.
    /// </summary>
    [System.NonSerialized]
    public int      _setDmgAnimWeight;
    [System.NonSerialized]
    public bool     _isRunCurCombo;

    public delegate void EndFunc();
    public EndFunc _EndFunc;

    /// <summary>
    /// Filled by Init from _name with the polynomial hash described there.
    /// </summary>
    [System.NonSerialized]
    public int      _hashCode;
    /// <summary>
    /// Queued predecessor, cleared and re-set each frame by the playing parent while its follow-up
    /// window allows it. A non-null value lets this action start as a combo step, and for mask-6148
    /// types it also counts as a press.
    /// </summary>
    [System.NonSerialized]
    public attAction _prevAttack;
    /// <summary>
    /// When nonzero, the next start adopts this character ID as its target instead of searching,
    /// then resets it to 0.
    /// </summary>
    [System.NonSerialized]
    public int      _setTargetID;

    /// <summary>
    /// 255 marks a critical hit. Any other nonzero value is the roll that GetAttackValue tests
    /// against a level-based threshold, and 0 skips that test.
    /// </summary>
    [System.NonSerialized]
    public byte _isCritical;
    /// <summary>
    /// Grows by frame time while a follow-up window condition holds; AttackStop resets it to 0.
    /// </summary>
    [System.NonSerialized]
    public float _nextInpAdvTime;
    [System.NonSerialized]
    public float _advTime;
    [System.NonSerialized]
    public float _prevTime;

    /// <summary>
    /// -1 until Awake caches the component's enabled flag as 1 or 0. GetEnabled and ActionUpdate
    /// read this cached value, because Start switches the component itself off.
    /// </summary>
    int         _enabled = -1;
    /// <summary>
    /// Press latch that survives across frames until the action starts, fails its skill or MP test,
    /// or another action clears it.
    /// </summary>
    bool        _isPressedKey;
    /// <summary>
    /// gu._time of the last start; a new start waits until _attInterval seconds have passed since
    /// it.
    /// </summary>
    float           _execTime;
    float           _stAnimWeight;
    float           _durAnimWeight;
    int         _id;
    /// <summary>
    /// Static counter shared by every action; Init hands each instance the next value as its ID.
    /// </summary>
    public static int _genID = 1;
    /// <summary>
    /// Button press ID this action last consumed; a button counts as newly pressed only while its
    /// _attBtn value is nonzero and differs from this. AttackStop zeroes it on every action of the
    /// character.
    /// </summary>
    private int         _prevPId;
    itemData    _curSkillItem;
    /// <summary>
    /// Static counter for swings; each start takes the next value as _curAttID, which keys its
    /// collisions, effects and sounds.
    /// </summary>
    public static int _genAttID = 1;
    [System.NonSerialized]
    public int      _curAttID;
    public string   _name;
    public int      _skillLevel;
    public float    _noTargetDir;
    #endregion

    public Animation GetAnim() { return _obj.animation; }

    /// <summary>
    /// Position at which Init spawns a player's mesh effects once, with attack ID 0.
    /// </summary>
    private static Vector3 _effectPreLoadPos = new Vector3(0, 100f, 100f);

    public void SetEndFunc(EndFunc Func)
    {
        _EndFunc = Func;
    }

    public int GetID()
    {
        return _id;
    }
    /// <summary>
    /// Returns the live Behaviour.enabled only before Awake has cached it; after Start turns the
    /// component off, the cached value still reports the configured state.
    /// </summary>
    public bool GetEnabled()
    {
        if (_enabled == -1)
            return enabled;
        return _enabled == 1 ? true : false;
    }

    public itemData GetSkillItem()
    {
        return _curSkillItem;
    }

    /// <summary>
    /// _advTime is measured in speed-scaled seconds, so at speed 2 a 0.2 s start blend lasts 0.1 s
    /// of real time.
    /// </summary>
    public bool IsStDuration()
    {
        // 에니메이션 블랜드중이다.
        if (_advTime < _stBlendTime)
            return true;
        return false;
    }

    /// <summary>
    /// True once gu._time is strictly past the last start plus _attInterval; with interval 0.5 and
    /// a start at 10.0, it turns true after 10.5.
    /// </summary>
    public bool IsExeableAction()
    {
        if (gu._time > _execTime + _attInterval)
            return true;
        return false;
    }

    /// <summary>
    /// True when immediate apply is on and the action is either non-combo, or combo and being
    /// played by itself or by its parent.
    /// </summary>
    public bool IsRecvImmApply()
    {
        // 서버에서 패킷 받는다.
        if (_recvImmApply)
        {
            if (!_combo || (_combo && (_isPlay || (_parentAction != null && _parentAction._isPlay))))
                return true;
        }
        return false;
    }

    #region GET_ATTACK_VALUE
    /// <summary>
    /// Computes the damage of one hit. The weight is multiplied by the air weight when the victim
    /// is in air mode and by 1 plus the skill's attPointMul bonus, then gated by the critical byte.
    /// The result is weight × strength + attack points − 30% of the victim's total dex, floored at
    /// 1.
    /// </summary>
    public static float GetAttackValue(charBase dmgObj, attAction att)
    {
        charBase attCh = att._obj;

        float attrValue = att._attWeight;
        if (attrValue <= 0f)
            return 0f;

        if (dmgObj._airMode)
            attrValue *= att._attAirWeight;

        // A skill bonus of 0.2 multiplies the weight by 1.2; there is no bonus when no skill item
        // was active at start.
        if (att._curSkillItem != null)
            attrValue *= 1f + att._curSkillItem.GetSkillDamage(statType.attPointMul);

        if (att._isCritical == 255)
            attrValue *= 1.5f; // 치명타 1.5배
        else if (att._isCritical > 0)
        { // 이건 보스던전이 아닐때만 사용
            // The level test runs when there is no _protoZone, or when the zone level is 5 or
            // more.
            if (SceneGame._game._appManager._protoZone == null || SceneGame._game._appManager._curZoneLevel >= 5)
            {
                // Worked example: victim level 10 and attacker level 8 give 2, then +5 = 7, then
                // ×2 = 14. That is shifted right by 2 for mobs (giving 3) or by 1 otherwise
                // (giving 7), then clamped to 1..35. Gaps of -4 or less skip the test.
                int critical = dmgObj._stat1._level - att._obj._stat1._level;
                if (critical > -4)
                {
                    critical += 5;
                    critical *= 2;
                    critical >>= dmgObj._proto._objType == objType._mob ? 2 : 1;
                    if (critical < 1) critical = 1;
                    if (critical > 35) critical = 35;
                    // Even and odd victim IDs test opposite ends of the roll. For even IDs the
                    // damage is 0 when the threshold exceeds the roll; for odd IDs it is 0 when
                    // the roll exceeds 100 minus the threshold. Rolls from ActionUpdate stay
                    // within 10..90, so a threshold of 3 passes both.
                    if ((dmgObj._charID & 1) == 0)
                    {
                        if (critical > att._isCritical)
                            return 0f;
                    }
                    else
                    {
                        if (100 - critical < att._isCritical)
                            return 0f;
                    }
                }
            }
        }

        // Worked example: weight 1.5, strength 20, attack points 10 and victim dex totalling 30
        // give 30 + 10 − 9 = 31.
        float damage = (attrValue * attCh._stat1._curStr + attCh._stat1._attPoint) - (dmgObj._stat1._baseDex + dmgObj._stat1._dex) * 0.3f;
        if (damage < 1f)
            damage = 1f;
        return damage;
    }

    /// <summary>
    /// Takes an external multiplier in place of the action's weights, skill bonus and critical
    /// byte. The defence is multiplied as well: strength 20, attack points 10, dex 30 and a
    /// multiplier of 2 give (30 − 9) × 2 = 42, floored at 1.
    /// </summary>
    public static float GetAttackValue(charBase dmgObj, attAction att, float damage)
    {
        charBase attCh = att._obj;

        // total DMG
        damage = (attCh._stat1._curStr + attCh._stat1._attPoint - (dmgObj._stat1._baseDex + dmgObj._stat1._dex) * 0.3f) * damage;
        if (damage < 1f)
            damage = 1f;
        return damage;
    }
    #endregion

    /// <summary>
    /// Hit notification: a started action queues the damage fade for ActionUpdate, while one that
    /// has not started drops its latched press and its combo flag.
    /// </summary>
    public void SetDmg()
    {
        if (_setPlay)
            _setDmgAnimWeight = 1;
        else
        {
            _setDmgAnimWeight = 0;
            _isRunCurCombo = false;
            _isPressedKey = false;
        }
    }

    /// <summary>
    /// Plays the clip additively on a high layer over the base motion and cross-fades the base to
    /// _locomotion_02. Without a clip, or with a speed of 0 or less, only _setPlay is set, so
    /// ActionUpdate still runs the stop logic.
    /// </summary>
    void StartAdditiveAnim()
    {
        _setPlay = true;
        if (_animClip == null || _attCSpeed <= 0f)
            return;

        if (_stBlendTime != 0f)
        {
            // The weight ramp lasts half the start blend: a 0.2 s blend reaches full weight after
            // 0.1 s at speed 1. Without a blend the clip starts at full weight.
            _durAnimWeight = _stBlendTime * 0.5f;
            _stAnimWeight = 0f;
        }
        else
        {
            _durAnimWeight = 0f;
            _stAnimWeight = 1f;
        }

        AnimationState state = GetAnim()[_animClip.name];
        state.blendMode = AnimationBlendMode.Additive;
        state.enabled = true;
        state.layer = 130;
        state.wrapMode = _wrapMode;
        state.speed = _attCSpeed;
        state.weight = _stAnimWeight;
        // Starts one frame in, for example 1/30 s for a 30 fps clip, rather than at 0.
        state.time = 1.0f / _animClip.frameRate;

        GetAnim().CrossFade(charBase._locomotion_02, _stBlendTime);
    }

    /// <summary>
    /// Same set-up as the additive start, but it uses the normal blend on a lower layer and
    /// cross-fades to the clip itself. The state weight is left to CrossFade until ActionUpdate
    /// overwrites it each frame.
    /// </summary>
    void StartBlendAnim()
    {
        _setPlay = true;
        if (_animClip == null || _attCSpeed <= 0f)
            return;

        if (_stBlendTime != 0f)
        {
            _durAnimWeight = _stBlendTime * 0.5f;
            _stAnimWeight = 0f;
        }
        else
        {
            _durAnimWeight = 0f;
            _stAnimWeight = 1f;
        }

        AnimationState state = GetAnim()[_animClip.name];
        state.blendMode = AnimationBlendMode.Blend;
        state.enabled = true;
        state.layer = 120;
        state.wrapMode = _wrapMode;
        state.speed = _attCSpeed;
        state.time = 1.0f / _animClip.frameRate;

        // attack은 cross & mixing 적용가능.
        GetAnim().CrossFade(_animClip.name, _stBlendTime);
    }

    /// <summary>
    /// Caches the enabled flag and whether show/hide lists exist. Under bundle preloading it only
    /// registers the clip, the sounds and the effect prefabs for loading, and it does not call Init
    /// here; otherwise it initialises immediately.
    /// </summary>
    void Awake()
    {
        _enabled = enabled ? 1 : 0;
        if (_showObj.Length > 0 || _hideObj.Length > 0)
        {
            _thereShowObj = true;
        }

        if (bundleLoader._isPreLoad)
        {
            _obj = GetComponent<charBase>();
            if (_obj == null && transform.parent)
                _obj = transform.parent.GetComponent<charBase>();

            if (_obj._isAnimBundleLoad && _attAnimName != null && _attAnimName.IsValid())
                bundleLoader.AddPreLoadName(_attAnimName, _obj._defBundle, wwwLoadType.AnimationClip);

            foreach (sound s in _sound)
            {
                if (s._soundName.IsValid())
                    bundleLoader.AddPreLoadName(s._soundName, _obj._defSndBundle, wwwLoadType.AudioClip);
            }

            for (int i = 0, cnt = _effect.Length; i < cnt; i++)
            {
                if (_effect[i]._type == objectType.inactive || _effect[i]._type == objectType.quake || _effect[i]._type == objectType.quakePlayer)
                    continue;

                bundleLoader.AddPreLoadObject(_effect[i].GetPrefabObj());
            }
        }
        else
            Init();
    }

    /// <summary>
    /// Applies the character's attack force to both damage weights, except for bullet-mode
    /// characters, and derives the playback speed: character speed 1.2 × _attSpeed 1.5 = 1.8,
    /// further multiplied by the character's attack speed when the type is outside mask 60.
    /// Disabling the component stops Unity's own callbacks; ActionUpdate does not depend on
    /// enabled.
    /// </summary>
    void Start()
    {
        if (!_obj._bulletMode && _obj._attackForce != 1f)
        {
            _attWeight *= _obj._attackForce;
            _attAirWeight *= _obj._attackForce;
        }

        _attCSpeed = _obj._charSpeed * _attSpeed;
        if ((_type & (AttackType)60) == 0)
            _attCSpeed *= _obj._attSpeed;
        _attInvSpeed = 1f / _attSpeed;
        _attCInvSpeed = 1f / _attCSpeed;

        enabled = false;
    }

    /// <summary>
    /// One-time set-up. Next-action linking searches _obj._attMgr._attAction, so that array must
    /// already be filled when this runs.
    /// </summary>
    void Init()
    {
        if (_init)
            return;
        _init = true;

        _obj = GetComponent<charBase>();
        if (_obj == null && transform.parent)
            _obj = transform.parent.GetComponent<charBase>();

        _moveRigid = _obj._moveRigid;
        _id = _genID++;
        // The hash goes to the other clients (attacks, deaths), so every process must compute the same one; the
        // runtime's string hash differs from process to process.
        _hashCode = 0;
        // For "ab" this gives 0 × 31 + 97 = 97, then 97 × 31 + 98 = 3105; long names overflow and
        // wrap in C#'s default unchecked int arithmetic.
        foreach (char c in _name)
            _hashCode = _hashCode * 31 + c;

        // Only the used trigger with the earliest _collStart gets a _preStart; on ties, the first
        // one found keeps it.
        if (_trigger.Length > 0)
        {
            _dmgID = new List<int>();

            // 시점을 찾는다.
            int preInd = -1;
            float beginT = float.MaxValue;
            for (int i = 0, cnt = _trigger.Length; i < cnt; i++)
            {
                if (_trigger[i]._use && beginT > _trigger[i]._collStart)
                {
                    preInd = i;
                    beginT = _trigger[i]._collStart;
                }
            }

            if (preInd != -1)
            {
                // 충돌 체크는 0.1초 이전부터
                _trigger[preInd]._preStart = _trigger[preInd]._collStart - 0.1f;
                if (_trigger[preInd]._preStart < 0f)
                    _trigger[preInd]._preStart = 0f;
            }
        }

        // Enum values not matched below leave _stBlendTime at its default of 0.
        if (_stBlendDuration == stBlendTime.stNone)
            _stBlendTime = 0f;
        else if (_stBlendDuration == stBlendTime.stTick)
            _stBlendTime = _continuePresseDelay;
        else if (_stBlendDuration == stBlendTime.stSmoothS)
            _stBlendTime = 0.1f;
        else if (_stBlendDuration == stBlendTime.stSmoothM)
            _stBlendTime = 0.2f;
        else if (_stBlendDuration == stBlendTime.stSmoothL)
            _stBlendTime = 0.4f;

        if (_retBlendDuration == edBlendTime.edNone)
            _retBlendTime = 0f;
        else if (_retBlendDuration == edBlendTime.edSmoothS)
            _retBlendTime = 0.1f;
        else if (_retBlendDuration == edBlendTime.edSmoothM)
            _retBlendTime = 0.2f;
        else if (_retBlendDuration == edBlendTime.edSmoothL)
            _retBlendTime = 0.4f;

        _attackSqrtMeter = _AIAttackMeterF * 0.8f;
        _attackSqrtMeter *= _attackSqrtMeter;
        _attackX3SqrtMeter = _AIAttackMeterF * 3;
        _attackX3SqrtMeter *= _attackX3SqrtMeter;

        // Without bundle animations the inline Animation's clip is used; otherwise the clip is
        // loaded from the bundle that GetBundle returns for the character's default bundle.
        if (!_obj._isAnimBundleLoad && _attAnim != null)
            _animClip = _attAnim.clip;
        else if (_attAnimName != null && _attAnimName.IsValid())
            _animClip = (AnimationClip)wwwManager.Load(_attAnimName.GetBundle(_obj._defBundle), _attAnimName._name, wwwLoadType.AnimationClip);

        // The clip is handed to the character's animation before any start.
        _obj.SetAnimation(_animClip, WrapMode.Once);

        // Foot-move data for AniMove types is looked up by clip name. When the lookup fails, a log
        // line is written and _footMoveData stays null, and ActionMove later receives that null.
        if (_moveType == AttMoveType.AniMove || _moveType == AttMoveType.AniMoveT)
        {
            if (!_obj._isAnimBundleLoad && _attAnim != null)
                _footMoveData = gProto._this.GetFootMoveData(_attAnim.name);
            else if (_attAnimName != null && _attAnimName.IsValid())
                _footMoveData = gProto._this.GetFootMoveData(_attAnimName._name);

            // Logging uses _attAnim.name when set, else the bundle clip name.
            if (_footMoveData == null)
                Debug.Log((_attAnim != null ? _attAnim.name : (_attAnimName != null ? _attAnimName._name : "")) + " footMove를 찾을 수 없습니다.");
        }

        if (_nextAtt != null && _nextAtt.Length > 0)
        {
            _nextAction = new attAction[_nextAtt.Length];
            int cnt = _nextAction.Length;
            for (int i = 0; i < cnt; i++)
            {
                // Linear search by _name; the first match wins and gets this action as its parent.
                for (int j = 0, cnt1 = _obj._attMgr._attAction.Length; j < cnt1; j++)
                {
                    if (_nextAtt[i]._action == _obj._attMgr._attAction[j]._name)
                    {
                        _nextAction[i] = _obj._attMgr._attAction[j];
                        _obj._attMgr._attAction[j]._parentAction = this;
                        break;
                    }
                }
            }
            // Skill-level checks apply to actions without follow-ups, and to those whose
            // follow-ups are exactly "dash" followed by "back".
            if (cnt == 2 && _nextAtt[0]._action == "dash" && _nextAtt[1]._action == "back")
                _checkSkillLevel = true;
        }
        else
        {
            _checkSkillLevel = true;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // For player characters, effectMesh1 and effectMeshChild1 effects are spawned once at
            // the far position.
            if (_obj.IsPlayer())
            {
                for (int i = 0, cnt = _effect.Length; i < cnt; i++)
                {
                    if (_effect[i]._type != objectType.effectMesh1 && _effect[i]._type != objectType.effectMeshChild1)
                        continue;
                    effManager.effect(_obj, 0, _effect[i]._type, 0f, _effect[i].GetPrefabObj(), null, false, false, false, _effectPreLoadPos, gu._qIdentity, gu._v3one, 10f, 0, 0f, false);
                }
            }
        }

        foreach (sound s in _sound)
            s.Init(_obj._defSndBundle);
    }

    /// <summary>
    /// Removes everything registered under the current swing ID; for a structure of type 1 the
    /// collisions are kept.
    /// </summary>
    public void StopEle()
    {
        if (_obj._structure == null || _obj._structure._type != 1) {
            collManager.Delete(_curAttID);
        }
        effManager.Delete(_curAttID);
        sndManager.Delete(_curAttID);
    }

    /// <summary>
    /// Resets all per-swing state and reverses show/hide. It returns true only when endAnim chains
    /// into another action: _endNextAction, or Fall for a Jump action ending in the air outside a
    /// damage animation.
    /// </summary>
    public bool AttackStop(bool endAnim, bool forcedAnimStop)
    {
        _isRunCurCombo = false;
        _setPlay = false;
        _isPlay = false;
        _isPressedKey = false;
        _advTime = 0f;
        _prevTime = 0f;
        _retAnimWeight = 0f;
        _setDmgAnimWeight = 0;
        _dmgAnimWeight = 1f;
        _recvAttack = 0;
        _nextInpAdvTime = 0f;

        if (_dmgID != null)
            _dmgID.Clear();

        if (_combo) 
        {
            // A finished combo step with no follow-ups increments the character's _attBtnID entry
            // for its button.
            if (_gameBtn != AttackButton.None && _nextAction == null)
                _obj._attBtnID[(int)_gameBtn]++;
        }

        // With every _prevPId at 0, the next nonzero button value counts as a fresh press for all
        // of the character's actions.
        foreach ( attAction i in _obj._attMgr._attAction )
            i._prevPId = 0;
        
        // Follow-ups lose their queued link, so none of them starts as a combo step after this one
        // ends.
        if (_nextAction != null)
        {
            for (int i = 0, cnt = _nextAction.Length; i < cnt; i++)
            {
                if (_nextAction[i] != null)
                {
                    _nextAction[i]._prevAttack = null;
                }
            }
        }

        // 강제적으로 정지한다.
        if (forcedAnimStop && GetAnim() != null && _animClip != null)
        {
            GetAnim().Stop(_animClip.name);
        }

        if (_thereShowObj)
        {
            foreach (GameObject go in _showObj)
                go.SetActive(false);
            foreach (GameObject go in _hideObj)
                go.SetActive(true);
        }

        // end.
        if (endAnim)
        {
            if (_EndFunc != null)
                _EndFunc();
            if (_endNextAction != null && _endNextAction.Length > 1)
            {
                _obj.EnforceAction(_endNextAction);
                return true;
            }
            else if (!_obj._isDmgAnimPlay && _type == AttackType.Jump && !_moveRigid._grounded)
            {
                _obj.EnforceAction(AttackType.Fall);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passes when the character's skill level for this button equals _skillLevel; an action at
    /// level 3 also accepts a skill at level 4.
    /// </summary>
    bool IsAbleSkillLevel()
    {
        int cLevel = _obj._attSkill[(int)_gameBtn].GetSkillLevel(true);

        if (cLevel == _skillLevel)
            return true;
        if (cLevel == 4 && cLevel - 1 == _skillLevel)
            return true;

        return false;
    }

    /// <summary>
    /// Returns 0 when there is no button or no skill item; ActionUpdate multiplies the result by
    /// _useMP.
    /// </summary>
    public float GetSkillMP()
    {
        if (_gameBtn != AttackButton.None && _obj._attSkill[(int)_gameBtn] != null)
            return _obj._attSkill[(int)_gameBtn].GetSkillMP();
        return 0f;
    }

    /// <summary>
    /// Only non-air Skill actions of a managed character are tested. They fail when MP is short,
    /// or, for non-combo skills, while the item's _curCoolTime is below the large constant; every
    /// other action passes.
    /// </summary>
    public bool IsAbleNextSkill( float useMP )
    {
        if (_type == AttackType.Skill && !_air && _obj.IsManaged())
        {
            if (!_obj._stat1.UsableMP(useMP) || (!_combo && _gameBtn != AttackButton.None && _obj._attSkill[(int)_gameBtn] != null && _obj._attSkill[(int)_gameBtn]._curCoolTime < 1.7014117e+38f))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Per-frame driver with three stages: deciding whether to start, blending and stop checks, and
    /// follow-up queueing. enforce bypasses the boss-camera pause, the press and MP tests and the
    /// _actEnforceTime gate.
    /// </summary>
    public void ActionUpdate(bool enforce)
    {
        if (_enabled == 0)
            return;

        if (!enforce && charBase._bossAppearCamera)
            return;

        // If Init has not yet found a character, it is retried here; without one the update does
        // nothing.
        if (_obj == null)
        {
            if (!_init)
                Init();
            if (_obj == null)
                return;
        }

        // Parked command: once grounded, and with no damage animation or attack playing, it runs
        // as enforced and _actEnforceTime is zeroed. If the character is busy, _actEnforceTime
        // becomes MaxValue and the update continues. Enforced calls and airborne characters
        // return.
        if (_recvAttack == -2)
        {
            if (!enforce && _moveRigid._grounded)
            {
                if (!_obj._isDmgAnimPlay && !_obj._attMgr.IsAttackTypePlaying(true))
                {
                    _recvAttack = 0;
                    enforce = true;
                    _obj._actEnforceTime = 0f;
                }
                else
                    _obj._actEnforceTime = float.MaxValue;
            }
            else
                return;
        }

        // Skips actions that have not been set playing, have _recvAttack of -1, 0 or 1 and are not
        // enforced, while the character's _actEnforceTime is nonzero.
        if (!enforce && _recvAttack > -2 && _recvAttack < 2 && !_setPlay && _obj._actEnforceTime != 0f)
            return;

        #region action exec
        // Same speed rule as Start, recomputed only when either character speed changes.
        if (_prevCharSpeed != _obj._charSpeed || _prevAttSpeed != _obj._attSpeed)
        {
            _prevCharSpeed = _obj._charSpeed;
            _prevAttSpeed = _obj._attSpeed;
            _attCSpeed = _obj._charSpeed * _attSpeed;
            if ((_type & (AttackType)60) == 0)
                _attCSpeed *= _obj._attSpeed;
            _attCInvSpeed = 1f / _attCSpeed;
        }

        // Set only on the frame the action starts; it holds off the return blend, the damage fade
        // and the weight stop for that frame.
        bool isRunCoolCombo = false;
        bool combo = _combo;
        if (_airExec && _moveRigid._grounded)
            _airExec = false;

        // A press is fresh when the button value is nonzero and differs from _prevPId. A latched
        // press, or a queued predecessor for mask-6148 types, also counts.
        bool isPressedKey = false;
        if (_gameBtn != AttackButton.None && _obj._attBtn[(int)_gameBtn] != 0 && _obj._attBtn[(int)_gameBtn] != _prevPId)
            isPressedKey = true;
        if (_isPressedKey || (((_type & (AttackType)6148) != 0) && _prevAttack != null))
            isPressedKey = true;

        float useMP = _useMP * GetSkillMP();
        // Non-combo skill actions with a level and level checking drop the press when the button
        // holds no skill or its level fails IsAbleSkillLevel.
        if (isPressedKey && _gameBtn != AttackButton.None && !_combo && _checkSkillLevel && _skillLevel > 0)
        {
            if (!_obj.IsAttSkill(_gameBtn) || !IsAbleSkillLevel())
            {
                _isPressedKey = false;
                isPressedKey = false;
            }
        }

        // Dead characters and actions still within their interval do not start, but the blending
        // below still runs for them.
        if (!_obj._isDeath && gu._time >= _execTime + _attInterval)
        {
            // Received or enforced commands always qualify; otherwise the character must be
            // managed, and air actions also need affordable MP.
            bool isExec = (_recvAttack > 0 || enforce || (_obj.IsManaged() && (!_air || _obj._stat1.UsableMP(useMP))));

            // A local start needs a fresh press, no running combo flag and no climbing action. It
            // also needs either no damage animation, or a player who is not stunned, with a light
            // damage type within its first 0.25 s, starting a mask-6148 type.
            if (isExec && (_recvAttack > 0 || enforce || (!(_obj._climb != null && _obj._climb._isClimbingAction) && 
                                                          (isPressedKey && !_isRunCurCombo) && 
                                                          (!_obj._isDmgAnimPlay
                                                         || (_obj.IsPlayer() && !_obj._isDmgStun && (_obj._dmgAnimType == 0 || _obj._dmgAnimType == DmgType.Uppercut || _obj._dmgAnimType == DmgType.Left || _obj._dmgAnimType == DmgType.Right) && ((_type & (AttackType)6148) != 0 && _obj._dmgAnimTime < 0.25f))))))
            {
                // The press ID is consumed now, so a button held down does not retrigger the
                // action.
                if (_gameBtn != AttackButton.None)
                    _prevPId = _obj._attBtn[(int)_gameBtn];
                // A playing action of type 16 is stopped if this action starts.
                attAction otherTypePlaying = _obj._attMgr.IsTypePlaying(16);
                bool exec = false;
                // Local start rules; received commands with value 2 and enforced calls skip them.
                if (_recvAttack != 2 && !enforce)
                {
                    if (!_air && _moveRigid._grounded)
                    {
                        if (_recvAttack == 1)
                            combo = false;

                        // On the ground the action starts if a type-16 action is playing, if it is
                        // non-combo with no forced attack on the character, or if its queued
                        // predecessor differs from the character's last one.
                        if (otherTypePlaying != null || 
                                (!combo && _obj._forceAttID == 0) ||
                                ((_prevAttack != null) && (_prevAttack != _obj._prevAttAction)))
                            exec = true;
                    }
                    else if (_air && !_moveRigid._grounded)
                    {
                        // Same MP and cooldown rule as IsAbleNextSkill, applied here before an air
                        // start.
                        bool skillBlocked = _type == AttackType.Skill && _obj.IsManaged() && (!_obj._stat1.UsableMP(useMP) || (!_combo && _gameBtn != AttackButton.None && _obj._attSkill[(int)_gameBtn] != null && _obj._attSkill[(int)_gameBtn]._curCoolTime < 1.7014117e+38f));

                        // An air start needs: no previous air start this jump, _airJump set, more
                        // than 0.15 s airborne, less than 0.2 s falling, and no attack playing. It
                        // stops other air types and records the starting height.
                        if (!skillBlocked && !_airExec && _moveRigid._airJump && _moveRigid._airTime > 0.15f && _moveRigid._fallTime < 0.2f && !_obj._attMgr.IsAttackTypePlaying(true))
                        {
                            _obj._attMgr.AirTypeAllStop(false);
                            _moveRigid._airAttackY = transform.position.y;
                            _airExec = true;
                            exec = true;
                        }
                    }

                    // A non-combo mask-6148 action that did not start, with its button held and no
                    // mask-7164 action playing, latches the press so it can start on a later
                    // frame.
                    if (!exec && !combo && (_type & (AttackType)6148) != 0 && _gameBtn != AttackButton.None && _obj.IsPressedBtn(_gameBtn) && _obj._attMgr.IsTypePlaying(7164) == null)
                    {
                        if (!_air || (_moveRigid._grounded && !_airExec && _moveRigid._airJump && !_obj._attMgr.IsAttackTypePlaying(true)))
                            _isPressedKey = true;
                    }
                }

                if (_recvAttack > 0 || enforce || exec)
                {
                    bool exec1 = false;
                    // OpenDoor runs only from a received value of 2 or from enforce; other types
                    // pass this test whenever a start was granted.
                    if (_recvAttack == 2 || enforce || _type != AttackType.OpenDoor)
                        exec1 = true;

                    // A received air command records the height and stops other air types, as a
                    // local air start does.
                    if (_air && !_airExec && _recvAttack == 2 && exec1)
                    {
                        _obj._attMgr.AirTypeAllStop(false);
                        _moveRigid._airAttackY = transform.position.y;
                        _airExec = true;
                    }

                    if (SceneGame._game._selectChar == _obj || SceneGame._game._appManager._myPlayer == _obj)
                    {
                        if (_obj.IsManaged())
                        {
                            // Outside solo play, GetItem starts only when an unpicked item lies
                            // within the squared range and no enemy is near, and it picks that
                            // item up; in solo play it never starts.
                            if (_type == AttackType.GetItem)
                            {
                                exec1 = false;
                                if (!netPeer._soloPlay)
                                {
                                    itemBase item = itemBase.GetNearItem(_obj, _sqrtGetItemDist);
                                    if (item != null && !item._isPickUp && SceneGame._game.GetEnemy(_obj, _obj.transform.position, _obj._radius, _getItemEnemySpace, false) == null)
                                    {
                                        exec1 = true;
                                        item.Pickup();
                                    }
                                }
                            }
                            else if (_type == AttackType.SpeedUP)
                            {
                                exec1 = true;
                                _obj.SetSpeedUp(_attCSpeed, _extValue);
                            }
                        }
                    }

                    // Failing the MP or cooldown test cancels the start and clears every latched
                    // press on the character.
                    if (!IsAbleNextSkill(useMP))
                    {
                        exec1 = false;
                        foreach (attAction i in _obj._attMgr._attAction)
                            i._isPressedKey = false;

                        // When _attBtnIMM is set for this button, the running combo predecessor is
                        // force-stopped and the first idle Not action is triggered, at most once
                        // per 0.8 s of gu._time.
                        if (_obj._attBtnIMM[(int)_gameBtn])
                        {
                            // 쿨타임중에 대쉬키를 누르면 Idle로 보낸다.
                            foreach (attAction i in _obj._attMgr._attAction)
                            {
                                i._isPressedKey = false;
                                if (i._type == AttackType.Not && !i._setPlay)
                                {
                                    if (_combo && _prevAttack != null)
                                    {
                                        _prevAttack.StopEle();
                                        _prevAttack.AttackStop(false, true);
                                    }

                                    if (_obj._notActionTime < gu._time)
                                    {
                                        _obj._notActionTime = gu._time + 0.8f;
                                        _obj.EnforceAction(AttackType.Not);
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    if (exec1)
                    {
                        // MP is deducted only for local starts; received and enforced ones run
                        // without paying, and a failed deduction cancels the start.
                        if (_recvAttack > 0 || enforce || (_obj.IsManaged() && _obj._stat1.UseMP(useMP)))
                        {
                            _obj._prevAttAction = _prevAttack;
                            // 점프중 공격이라면 타 공격 member를 초기화 한다.
                            if (_recvAttack == 0 && _type == AttackType.Jump)
                            {
                                // A jump with no velocity, or one started while an attack plays,
                                // gets 80% of max forward speed along the input direction.
                                if (_moveRigid._jumpVel == gu._v3zero || _obj._attMgr.IsAttackTypePlaying(false))
                                    _moveRigid._jumpVel = _obj._inputDir * _obj._maxForwardSpd * 0.8f;
                            }

                            // The predecessor stops without forcing its clip off, while the
                            // type-16 action is stopped with a forced clip stop.
                            if (_prevAttack != null)
                            {
                                _prevAttack.StopEle();
                                _prevAttack.AttackStop(false, false);
                            }

                            if (otherTypePlaying != null)
                                otherTypePlaying.AttackStop(false, true);

                            isRunCoolCombo = true;
                            // A new swing ID; StopEle later removes what is registered under it.
                            _curAttID = _genAttID++;
                            _isRunCurCombo = true;
                            _retBlend = true;
                            _retAnimWeight = 0f;
                            _advTime = 0f;
                            _prevTime = 0f;
                            _execTime = gu._time;
                            _isPressedKey = false;
                            if (_noTargetDir != 0f)
                            {
                                _moveRigid._noTargetVec = Quaternion.Euler(0f, _noTargetDir, 0f) * _moveRigid._curVecAngle;
                            }

                            // The critical byte is rolled only for local starts; received ones
                            // keep their existing _isCritical.
                            if (_recvAttack == 0)
                            {
                                _isCritical = 0;
                                // Players get a critical with chance _critical. Otherwise an
                                // accuracy of 1 or more gives 0, and lower accuracy rolls in [10 +
                                // 40 × accuracy, 100 minus that]: accuracy 0.25 gives 20..80.
                                // Unity's integer Random.Range excludes the upper bound, hence the
                                // + 1.
                                if (_obj._playerInfo != null)
                                {
                                    if (_obj._playerInfo._critical > Random.value)
                                        _isCritical = 255;

                                    if (_isCritical != 255)
                                    {
                                        if (_obj._playerInfo._attAccuracy >= 1f)
                                            _isCritical = 0;
                                        else
                                        {
                                            int percent = 10;
                                            percent += (int)((40 * _obj._playerInfo._attAccuracy));
                                            _isCritical = (percent == 0) ? (byte)0 : (byte)Random.Range(percent, 100 - percent + 1);
                                        }
                                    }
                                }
                                else if (SceneGame._game._appManager._myPlayer != null)
                                {
                                    // Non-players facing my player: gap = own level − my player's
                                    // level, which must exceed -2. Add 3, double for bosses,
                                    // square, shift right by 3 for mobs (by 1 otherwise), and
                                    // compare with a 0..99 roll. At equal levels a mob gets 9 >> 3
                                    // = 1 (1%) and a boss 36 >> 1 = 18 (18%). Non-criticals roll
                                    // 10..90.
                                    int critical = _obj._stat1._level - SceneGame._game._appManager._myPlayer._stat1._level;
                                    if (critical > -2)
                                    {
                                        critical += 3;
                                        if (_obj._proto._objType == objType._boss)
                                            critical *= 2;
                                        critical *= critical;
                                        critical >>= (_obj._proto._objType == objType._mob ? 3 : 1);
                                        if (critical > Random.Range(0, 100))
                                            _isCritical = 255;
                                    }

                                    if (_isCritical != 255)
                                    {
                                        int percent = 10;
                                        _isCritical = (byte)Random.Range(percent, 100 - percent + 1);
                                    }
                                }
                            }

                            // A non-combo start drops the latched presses of the combo actions.
                            if (!_combo)
                            {
                                foreach (attAction i in _obj._attMgr._attAction)
                                {
                                    if (i._combo)
                                        i._isPressedKey = false;
                                }
                            }

                            if (_gameBtn != AttackButton.None && _obj.IsAttSkill(_gameBtn))
                            {
                                _curSkillItem = _obj._attSkill[(int)_gameBtn];

                                // Non-combo skills restart their cooldown at the full _coolTime,
                                // or at 35% of it for level-4 air actions.
                                if (!_combo)
                                {
                                    _curSkillItem._setCoolTime = _curSkillItem._coolTime;
                                    if (_air && _skillLevel == 4)
                                        _curSkillItem._setCoolTime *= 0.35f;
                                }

                                if (!_combo)
                                {
                                    _curSkillItem._curCoolTime = 0;
                                }
                            }

                            _obj.CelarAttBtn(true);

                            _obj._countDmgCrossFade = 3;
                            // A received command moves to -1 so that it starts only once.
                            if (_recvAttack > 0)
                                _recvAttack = -1;

                            // In multiplayer, a Jump of a character that is not both managed and
                            // selected is snapped to the ground.
                            if (netPeer._soloGamePlayMode == 0 && _type == AttackType.Jump)
                            {
                                if (!_obj.IsManaged() || !_obj.IsSelectObj())
                                    _moveRigid.SetGround();
                            }

                            // 무적시간 조정.
                            if (_ignCharCollTime != 0f)
                            {
                                if (_obj._defLayer == 10)
                                    _obj.gameObject.layer = 13;
                                else
                                    _obj.gameObject.layer = 19;
                                // Worked example for -1: a 1.2 s clip at _attSpeed 1 gives 1.0 s.
                                if (_ignCharCollTime == -1f)
                                    _advIgnCharCollTime = (_animClip.length - 0.2f) * _attSpeed;
                                else if (_ignCharCollTime == -2f)
                                    _advIgnCharCollTime = float.MaxValue;
                                else
                                    _advIgnCharCollTime = _ignCharCollTime * _attSpeed;
                            }
                            else
                                _obj.gameObject.layer = _obj._defLayer;

                            float dur = _attKeepStTime;
                            // 일단 보스의 경우만 제정의 한다.
                            if (netPeer._soloGamePlayMode == 0 && dur != -1f && dur != -10f && _obj._proto._objType == objType._boss)
                            {
                                // Worked example: a 2 s keep time with 3 players becomes 1.26 s;
                                // with 5 players it becomes 0.8 s.
                                int pCnt = netPeer._this._players.Count;
                                if (pCnt == 2)
                                    dur *= 0.82f;
                                else if (pCnt == 3)
                                    dur *= 0.63f;
                                else if (pCnt >= 4)
                                    dur *= 0.4f;
                            }

                            _obj.SetForceAttack(_animClip, GetID(), _movableTime, _afterMovableTime, dur, _attKeepEdTime, _attCInvSpeed);

                            if (_blendMode == AnimationBlendMode.Blend)
                                StartBlendAnim();
                            else if (_blendMode == AnimationBlendMode.Additive)
                                StartAdditiveAnim();

                            if (_thereShowObj)
                            {
                                foreach (GameObject go in _showObj)
                                    go.SetActive(true);
                                foreach (GameObject go in _hideObj)
                                    go.SetActive(false);
                            }

                            // Movement runs when the action has a move duration or a move type
                            // other than Dec.
                            if (_moveDuration > 0f || _moveType != AttMoveType.Dec)
                            {
                                _obj.ActionMove(_moveTo, _moveStart, _moveDuration, _moveType, _moveStiff, _footMoveData, _attSpeed, _moveWeight, true);
                            }

                            // Each used trigger registers with collManager under this action and
                            // its trigger index.
                            for (int i = 0, cnt = _trigger.Length; i < cnt; i++)
                            {
                                if (_trigger[i]._use)
                                    collManager.coll(this, i, gu._v3zero);
                            }

                            // Becomes true when any effect is a bullet, and is reported in the
                            // attack packet.
                            bool quakeBullet = false;
                            for (int i = 0, cnt = _effect.Length; i < cnt; i++)
                            {
                                effManager.effect(_obj, _curAttID, _effect[i]._type, _effect[i]._time * _attCInvSpeed, _effect[i].GetPrefabObj(), _effect[i]._bone, _effect[i]._localDir, _effect[i]._ignBoneDir, _effect[i]._boneFollow, _effect[i]._pos, _effect[i].GetRot(), _effect[i]._scale, _effect[i]._speed, _effect[i]._iValue, _effect[i]._fValue, true);
                                if (_effect[i]._type == objectType.bullet)
                                    quakeBullet = true;
                            }

                            for (int i = 0, cnt = _sound.Length; i < cnt; i++)
                                sndManager.sound(_obj, _curAttID, _sound[i]._time * _attCInvSpeed, _sound[i]._sound, _sound[i]._volume);

                            // Attack, Skill and LevelUP starts halt navigation movement.
                            if (_type == AttackType.Attack || _type == AttackType.Skill || _type == AttackType.LevelUP)
                                _obj.NavMoveStop();

                            // target 바꾼다.
                            if (_setTargetID != 0)
                            {
                                _obj._targetObj = SceneGame.GetChar(_setTargetID);
                                if (_obj._targetObj != null)
                                    _obj._targetID = _setTargetID;
                                _setTargetID = 0;
                            }
                            else if (SceneGame._game._selectChar == _obj || SceneGame._game._appManager._myPlayer == _obj)
                            {
                                if (_obj.IsManaged())
                                {
                                    // Local managed characters clear their target and search again
                                    // unless auto-targeting is None.
                                    _obj._targetObj = null;
                                    _obj._targetID = 0;
                                    if (_autoTarget != autoTargetType.None)
                                    {
                                        // 클라이언트를 가지고 있는놈에게 한해서 자리 찾기.
                                        _obj._targetObj = SceneGame._game.FindNearestEnemy(_obj, 36f, SceneGame._game._padMove != 0 ? 60f : 180f, 0.0166666675f, _obj._targetID, _air);
                                        // The second search, with its own parameters chosen from
                                        // pad state, runs only when the first finds nothing.
                                        if (_obj._targetObj == null)
                                        {
                                            _obj._targetObj = SceneGame._game.FindNearestEnemy(_obj, SceneGame._game._padMovePress ? 16f : 25 * 25, SceneGame._game._padMovePress ? 120f : 180f, 0.00833333377f, _obj._targetID, _air);
                                        }

                                        // A combo action that costs no MP drops an air-mode target
                                        // when the attacker stands less than the target's
                                        // _airModeHeight above it.
                                        if (_combo && useMP <= 0f && _obj._targetObj != null && _obj._targetObj._airMode && _obj._targetObj._airModeHeight != 0f)
                                        {
                                            if (_obj.transform.position.y - _obj._targetObj.transform.position.y < _obj._targetObj._airModeHeight)
                                                _obj._targetObj = null;
                                        }
                                    }
                                }
                            }

                            if (_obj._targetObj != null)
                                _obj._targetID = _obj._targetObj._charID;

                            // Follow limit = clip length minus 0.5 s, in action time; without a
                            // clip there is no limit (MaxValue).
                            float time = _animClip != null ? (_animClip.length - 0.5f) * _attCInvSpeed : float.MaxValue;
                            if (_autoTarget == autoTargetType._100ms)
                                _obj._targetFollowTime = 0.1f;
                            else if (_autoTarget == autoTargetType._200ms)
                                _obj._targetFollowTime = 0.2f;
                            else if (_autoTarget == autoTargetType._300ms)
                                _obj._targetFollowTime = 0.3f;
                            else if (_autoTarget == autoTargetType._500ms)
                                _obj._targetFollowTime = 0.5f;
                            else if (_autoTarget == autoTargetType._800ms)
                                _obj._targetFollowTime = 0.8f;
                            else if (_autoTarget == autoTargetType._1000ms)
                                _obj._targetFollowTime = 1f;
                            else if (_autoTarget == autoTargetType._1200ms)
                                _obj._targetFollowTime = _getItemDist;
                            else if (_autoTarget == autoTargetType._1500ms)
                                _obj._targetFollowTime = 1.5f;
                            else if (_autoTarget == autoTargetType._2000ms)
                                _obj._targetFollowTime = 2f;
                            else if (_autoTarget == autoTargetType.None || _autoTarget == autoTargetType.JumpAttack)
                                _obj._targetFollowTime = 0f;
                            else
                                _obj._targetFollowTime = time;

                            // Worked example: a 1.0 s clip at speed 1 gives a limit of 0.5, and a
                            // 1.5 s follow time raises it to 0.75 and is then capped to 0.75.
                            // Limits of 1 s or more stay as they are.
                            if (time < 1f && time < _obj._targetFollowTime * 0.5f)
                                time = _obj._targetFollowTime * 0.5f;
                            if (_obj._targetFollowTime > time)
                                _obj._targetFollowTime = time;

                            // JumpAttack turns the character toward its target and re-aims a
                            // nonzero jump velocity while keeping its speed. Vector3.Angle is
                            // unsigned, so a negative x flips the yaw to the left.
                            if (_autoTarget == autoTargetType.JumpAttack && _obj._targetObj != null)
                            {
                                _moveRigid._facingDir = _obj._inputDir = (_obj._targetObj.transform.position - _obj.transform.position).normalized;
                                _moveRigid._curVecAngle = _obj._inputDir;
                                _moveRigid._curAngle = Vector3.Angle(gu._v3forward, _moveRigid._curVecAngle);
                                if (_moveRigid._curVecAngle.x < 0f)
                                    _moveRigid._curAngle = -_moveRigid._curAngle;
                                _obj.transform.rotation = Quaternion.Euler(0f, _moveRigid._curAngle, 0f);
                                if (_moveRigid._jumpVel != gu._v3zero)
                                {
                                    _moveRigid._jumpVel = _obj._inputDir * _moveRigid._jumpVel.magnitude;
                                }
                            }

                            // Without auto-targeting, Dash faces along _inputDash and Back faces
                            // the opposite way.
                            if (_autoTarget == autoTargetType.None && _gameBtn == AttackButton.Dash)
                            {
                                _moveRigid._facingDir = _obj._inputDir = _obj._inputDash;
                                _moveRigid._curVecAngle = _obj._inputDir;
                                _moveRigid._curAngle = Vector3.Angle(gu._v3forward, _moveRigid._curVecAngle);
                                if (_moveRigid._curVecAngle.x < 0f)
                                    _moveRigid._curAngle = -_moveRigid._curAngle;
                                _obj.transform.rotation = Quaternion.Euler(0f, _moveRigid._curAngle, 0f);
                            }
                            else if (_autoTarget == autoTargetType.None && _gameBtn == AttackButton.Back)
                            {
                                _moveRigid._facingDir = _obj._inputDir = -_obj._inputDash;
                                _moveRigid._curVecAngle = _obj._inputDir;
                                _moveRigid._curAngle = Vector3.Angle(gu._v3forward, _moveRigid._curVecAngle);
                                if (_moveRigid._curVecAngle.x < 0f)
                                    _moveRigid._curAngle = -_moveRigid._curAngle;
                                _obj.transform.rotation = Quaternion.Euler(0f, _moveRigid._curAngle, 0f);
                            }

                            // Camera effects apply only to the selected, managed character; the
                            // time-stop kinds freeze the time scale only in solo modes and
                            // otherwise only zoom.
                            if (_camEffect != cameraEffect.None && SceneGame._game._selectChar == _obj && _obj.IsManaged())
                            {
                                if (_camEffect == cameraEffect.Zoom1)
                                {
                                    SceneGame._game._CamMoveZoom._firstUpdate = false;
                                    SceneGame._game._CamMoveZoom._CameraDistRatio = 0.15f;
                                    SceneGame._game._cameraEffectDuration = 0.5f;
                                    SceneGame._game._cameraEffectTimeScale = false;
                                }
                                else if (_camEffect == cameraEffect.Zoom2)
                                {
                                    SceneGame._game._CamMoveZoom._firstUpdate = false;
                                    SceneGame._game._CamMoveZoom._CameraDistRatio = 0.2f;
                                    SceneGame._game._cameraEffectDuration = 1f;
                                    SceneGame._game._cameraEffectTimeScale = false;
                                }
                                else if (_camEffect == cameraEffect.Zoom3)
                                {
                                    SceneGame._game._CamMoveZoom._firstUpdate = false;
                                    SceneGame._game._CamMoveZoom._CameraDistRatio = 0.25f;
                                    SceneGame._game._cameraEffectDuration = 1.5f;
                                    SceneGame._game._cameraEffectTimeScale = false;
                                }
                                else if (_camEffect == cameraEffect.ZoomTimeStop || _camEffect == cameraEffect.ZoomTimeStopTargetDir)
                                {
                                    SceneGame._game._CamMoveZoom._firstUpdate = false;
                                    SceneGame._game._CamMoveZoom._CameraDistRatio = 0.15f;
                                    SceneGame._game._cameraEffectDuration = 0.9f;
                                    if (netPeer._soloPlay || netPeer._soloGamePlayMode != 0)
                                    {
                                        SceneGame._game._cameraEffectTimeScale = true;
                                        gu.SetTimeScale(0f, 9f, false);
                                    }
                                    else
                                    {
                                        SceneGame._game._cameraEffectTimeScale = false;
                                    }
                                    if (_camEffect == cameraEffect.ZoomTimeStopTargetDir && _obj._targetObj != null)
                                    {
                                        gu._tmpV3 = _obj._targetObj.transform.position - _obj.transform.position;
                                        _moveRigid._facingDir = _obj._inputDir = gu._tmpV3.normalized;
                                        _moveRigid._curVecAngle = _obj._inputDir;
                                        _moveRigid._curAngle = Vector3.Angle(gu._v3forward, _moveRigid._curVecAngle);
                                        if (_moveRigid._curVecAngle.x < 0f)
                                            _moveRigid._curAngle = -_moveRigid._curAngle;
                                        _obj.transform.rotation = Quaternion.Euler(0f, _moveRigid._curAngle, 0f);
                                    }
                                }
                                else if (_camEffect == cameraEffect.Directly1)
                                {
                                    SceneGame._game._cameraEffectDuration = 0.5f;
                                    SceneGame._game._cameraEffectTimeScale = false;
                                }
                                else if (_camEffect == cameraEffect.Directly2)
                                {
                                    SceneGame._game._cameraEffectDuration = 1f;
                                    SceneGame._game._cameraEffectTimeScale = false;
                                }
                                else if (_camEffect == cameraEffect.Directly3)
                                {
                                    SceneGame._game._cameraEffectDuration = 1.5f;
                                    SceneGame._game._cameraEffectTimeScale = false;
                                }
                            }

                            // Only local multiplayer starts of non-bullet players or selected
                            // managed mobs are sent, carrying the target ID (0 when there is
                            // none), the critical byte and the bullet flag.
                            if (netPeer._soloGamePlayMode == 0 && _recvAttack == 0 && !_obj._bulletMode)
                            {
                                if (_obj.IsPlayer() || _obj.IsSelectManagedMob())
                                    _moveRigid.SendAttActionPacket1(this, _obj._targetObj != null ? _obj._targetID : 0, _isCritical, quakeBullet);
                            }

                            if (_moveRigid != null && _moveRigid._mobAI != null)
                            {
                                _moveRigid._mobAI.SetAttack();
                            }

                            if (_moveRigid != null && _moveRigid._playerAI != null)
                            {
                                _moveRigid._playerAI.SetAIAttack(this);
                            }

                            if (netPeer._soloGamePlayMode == 0 && _setRndSeed)
                            {
                                // A managed character seeds from the attack ID it sends, and any
                                // other character seeds from the ID it received.
                                int sed = _obj.IsManaged() ? _obj._moveRigid._curSendAttackID : _obj._moveRigid._curRecvAttackID;
                                Random.seed = sed;
                            }
                        }
                    }
                }
            }
        }

        // Type-1 structures without a clip count as playing and skip blending and queueing.
        if (_setPlay && _animClip == null && _obj._structure != null && _obj._structure._type == 1)
        {
            _isPlay = _setPlay = true;
            return;
        }

        // _isPlay follows the Animation component, so it turns false as soon as the clip stops.
        _isPlay = _setPlay && _animClip != null &&  GetAnim().IsPlaying(_animClip.name);
        #endregion

        float elapsedTime = _obj.getDeltaTime();

        #region blend exec
        float playAnimWeight = 1f;
        // Worked example: with a 0.2 s start blend (_durAnimWeight 0.1), speed 1 and 0.02 s
        // frames, the weight rises by 0.2 per frame and reaches 1 in 5 frames. Without a blend the
        // weight starts at 1, so this block is skipped.
        if (elapsedTime > 0f && _setPlay && _stAnimWeight < 1f)
        {
            _stAnimWeight += elapsedTime * _attCSpeed * (1f / _durAnimWeight);
            if (_stAnimWeight > 1f)
                _stAnimWeight = 1f;
            playAnimWeight = _stAnimWeight;
        }

        if (elapsedTime > 0f && !isRunCoolCombo && !_obj._bulletMode && _retBlend)
        {
            // The return blend begins when there is no clip, or, for ground actions other than
            // Fall, when the clip is no longer playing by the _retBlendTime measure.
            if (_animClip == null || (!_air && _type != AttackType.Fall && !_obj.IsPlaying(_isPlay, _animClip.name, _retBlendTime)))
            {
                _retBlend = false;
                if (_blendMode == AnimationBlendMode.Additive)
                    GetAnim().CrossFade(charBase._locomotion_def, _retBlendTime);
                // A fade needs a positive end blend and a type other than Jump; otherwise the
                // action stops at once, with a forced clip stop only for ClimbStEd.
                if (_retBlendTime > 0f && _type != AttackType.Jump)
                    _retAnimWeight = 2f;
                else
                {
                    StopEle();
                    AttackStop(true,  _type == AttackType.ClimbStEd);
                }
            }
        }

        if (elapsedTime > 0f && _retAnimWeight > 0f)
        {
            _retAnimWeight -= elapsedTime * _attCSpeed / (_retBlendTime * 0.5f);
            if (_retAnimWeight > 0f)
            {
                if (_retAnimWeight < 1f)
                    playAnimWeight = _retAnimWeight;
            }
            else
            {
                StopEle();
                AttackStop(true, false);
            }
        }

        // DMG. end Check.
        if (elapsedTime > 0f && !isRunCoolCombo && _setPlay && _setDmgAnimWeight != 0)
        {
            // The first fade frame removes the swing's collisions, effects and sounds; -1 keeps
            // this step from repeating.
            if (_setDmgAnimWeight == 1)
            {
                _setDmgAnimWeight = -1;
                StopEle();
            }

            // At speed 1 and time scale 1 the weight falls by 10 per second, so the fade lasts
            // about 0.1 s.
            _dmgAnimWeight -= elapsedTime * _attCSpeed * 10f * gu._timeScale;
            if (_dmgAnimWeight < 0f)
            {
                // The clip is forced off only while _advTime is still within twice the start
                // blend.
                AttackStop(false, (_advTime > _stBlendTime * 2f) ? false : true);
            }
        }

        if (_setPlay)
        {
            if (_animClip != null)
            {
                // The applied weight is the start or return blend weight multiplied by the damage
                // fade.
                GetAnim()[_animClip.name].weight = playAnimWeight * _dmgAnimWeight;

                // Playback speed follows _charSpdStiff, and the character's attack speed applies
                // only outside mask 60, as in Start.
                if ( (_type & (AttackType)60) == 0 )
                    GetAnim()[_animClip.name].speed = _obj._charSpdStiff * _attSpeed * _obj._attSpeed;
                else
                    GetAnim()[_animClip.name].speed = _obj._charSpdStiff * _attSpeed;
            }

            // With foot IK active, leg weight mirrors the clip weight during a damage fade. A
            // non-negative _legWeight leaves 1 − w × (1 − _legWeight) to the legs; a negative one
            // scales by move progress instead.
            if (_blendMode == AnimationBlendMode.Blend && _obj._legAni != null && _obj._legAni.useIK && _legWeight != 1f)
            {
                if (_dmgAnimWeight < 1f)
                    _obj._legWeight = 1f - (playAnimWeight * _dmgAnimWeight);
                else if (_legWeight >= 0f)
                    _obj._legWeight = 1f - (playAnimWeight * _dmgAnimWeight * (1f - _legWeight));
                else
                {
                    // Worked example: _legWeight -0.8, progress 0.4 → la 0.5, so at weight 1 the
                    // legs get 1 − 0.5 × 0.8 = 0.6.
                    float la = _moveRigid._actionMove._advValue * _getItemEnemySpace;
                    if (la > 1)
                        la = 1;
                    _obj._legWeight = 1f - (playAnimWeight * _dmgAnimWeight * la * -_legWeight);
                }
            }

            // Outside a start frame, a weight of 0 or a negative damage fade ends the action with
            // its clip forced off.
            if (!isRunCoolCombo && (playAnimWeight <= 0f || _dmgAnimWeight < 0f))
                AttackStop(false, true);
        }
        #endregion

        // _prevTime keeps the previous frame's _advTime; _advTime advances by frame time ×
        // _attCSpeed.
        _prevTime = _advTime;
        if (elapsedTime > 0f)
            _advTime += elapsedTime * _attCSpeed;

        #region action queinig
        // Follow-ups are queued only while the character's _forceAttID matches this action's ID.
        if (_setPlay && _nextAction != null && _obj._forceAttID == GetID())
        {
            if (SceneGame._game._selectChar == _obj || SceneGame._game._appManager._myPlayer == _obj)
            {
                if (_obj.IsManaged())
                {
                    bool found = false;
                    int cnt = _nextAction.Length;
                    for (int i = 0; i < cnt; i++)
                    {
                        if (_nextAction[i] != null && _nextAction[i]._isPressedKey)
                        {
                            found = true;
                            break;
                        }
                    }

                    // If no follow-up is latched yet, each one whose button shows a fresh press
                    // ID, or has been held past its scaled _stTime plus 0.05 s, is latched,
                    // provided its skill level is high enough.
                    if (!found)
                    {
                        for (int i = 0; i < cnt; i++)
                        {
                            if (_nextAction[i] != null)
                            {
                                if (_nextAction[i]._isPressedKey)
                                    break;
                                if (_obj._attBtn[(int)_nextAction[i]._gameBtn] != 0)
                                {
                                    if (_obj._attBtn[(int)_nextAction[i]._gameBtn] != _prevPId || (_advTime >= _nextAtt[i]._stTime * _obj._invAttSpeed + _continuePresseDelay))
                                    {
                                        if (!_obj.IsAttSkill(_nextAction[i]._gameBtn) || _obj._attSkill[(int)_nextAction[i]._gameBtn].GetSkillLevel(false) >= _nextAction[i]._skillLevel)
                                            _nextAction[i]._isPressedKey = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every follow-up's link is cleared and rebuilt each frame, so a link lasts only while
            // its conditions hold.
            bool _av = false;
            int cnt1 = _nextAction.Length;
            for (int i = 0; i < cnt1; i++)
            {
                if (_nextAction[i] != null)
                {
                    _nextAction[i]._prevAttack = null;
                    float st = _nextAtt[i]._stTime * _obj._invAttSpeed;
                    // && binds before || here, so either the first three tests together or
                    // _advTime >= st alone add the frame time to _nextInpAdvTime.
                    if (!_av && _nextInpAdvTime != float.MaxValue && _nextAction[i]._recvAttack != 0 || (_advTime >= st))
                    {
                        _av = true;
                        _nextInpAdvTime += elapsedTime;
                    }

                    // A received follow-up is linked at once; a pressed one is linked from its
                    // scaled _stTime until _stTime + _duration, or with no end when _duration is
                    // -1. In either case it must pass its own MP and cooldown test.
                    if (_nextAction[i]._recvAttack != 0 || (_advTime >= st && _nextAction[i]._isPressedKey && (_nextAtt[i]._duration == -1f || _advTime <= _nextAtt[i]._stTime + _nextAtt[i]._duration)))
                    {
                        if (_nextAction[i].IsAbleNextSkill(_nextAction[i]._useMP * _nextAction[i].GetSkillMP()))
                            _nextAction[i]._prevAttack = this;
                    }
                }
            }
        }
        #endregion
        
    }
}
