/*
 * Fires an attack on a timer or on a trigger. LateUpdate accumulates the character's delta time
 * into _startTime, spawns an alert prefab once _alertTime passes, and at _shootTime forces the
 * named attack, optionally spawning a projectile effect aimed at _target. With _enable true it
 * repeats every _shootTime; otherwise it fires only after SetShoot arms a single shot. A positive
 * interval adds further collision checks offset by _addPos times the shot count.
 */
using UnityEngine;

public class attShoot : MonoBehaviour
{
    public bool _enable = true;
    public float _awakeTime;
    public string _attName;
    public float _alertTime;
    public float _shootTime;
    public float _startTime;
    public GameObject _prefabAlert;
    public Vector3 _alertPos;
    public GameObject _target;
    public EffectSettings _prefabShoot;
    public Vector3 _shootPos;
    public Vector3 _shootDir;
    public int _numCreate;
    public float _intervalTime;
    public Vector3 _addPos;
    [System.NonSerialized]
    public charBase _obj;
    private bool _alert;
    private attAction _attack;
    private bool _isShoot;
    private int _curShootCount;
    private float _advTime;
    private int _isTrig;
    private float _trigCheckTime;

    private EffectSettings _shoot;

    public void SetShoot()
    {
        if (_enable == true)
        {
            return;
        }

        // A call within 0.1 seconds of the previous one only refreshes the timestamp, so rapid
        // repeated calls keep being refused.
        if (gu._uiTime - _trigCheckTime < 0.1f)
        {
            _trigCheckTime = gu._uiTime;
            return;
        }

        _trigCheckTime = gu._uiTime;

        _startTime = 0.0f;
        // 1 means armed. LateUpdate advances it to 2 and jumps the clock to _shootTime minus
        // _awakeTime. Example: shootTime 3 and awakeTime 0.5 start the clock at 2.5, so the shot
        // fires half a second later.
        _isTrig = 1;
    }

    void Start()
    {
        _obj = GetComponent<charBase>();

        if (_obj == null)
        {
            if (transform.parent)
            {
                _obj = transform.parent.GetComponent<charBase>();
            }
        }

        // The attack is looked up by name through the owning character's action manager.
        _attack = _obj._attMgr.FindAction(_attName);

        if (_prefabShoot == null)
        {
            if (_target == null)
            {
                // Without a projectile the character itself becomes the target, so the active
                // checks below follow the character.
                _target = _obj.gameObject;
            }
        }
    }

    void LateUpdate()
    {
        if (SceneGame._game == null || SceneGame._game._appManager == null || SceneGame._game._appManager._isEndGame == 1 || SceneGame._game._appManager._setSleepTrap == true)
        {
            return;
        }

        if (_enable == true || _isTrig > 0)
        {
            _startTime += _obj.getDeltaTime();

            if (_isTrig == 1)
            {
                _isTrig++;
                _startTime = _shootTime - _awakeTime;
            }
        }

        if (_alert == false && _startTime >= _alertTime && _target != null && _target.activeSelf)
        {
            _alert = true;

            // Alerts are throttled to one per 0.1 seconds per character, shared across all its
            // attShoot components.
            if (gu._uiTime - _obj._attShootAlertChkTime > 0.1f)
            {
                _obj._attShootAlertChkTime = gu._uiTime;
                if (_prefabAlert != null)
                {
                    Object.Instantiate(_prefabAlert, transform.position + transform.rotation * _alertPos, transform.rotation);
                }
            }
        }

        if (_startTime >= _shootTime && _target != null && _target.activeSelf)
        {
            _alert = false;
            if (_enable == true)
            {
                // Repeating mode keeps any overshoot. One-shot mode parks the clock at the float
                // minimum so it cannot reach _shootTime again until SetShoot resets it.
                _startTime -= _shootTime;
            }
            else
            {
                _startTime = float.MinValue;
            }

            _obj.EnforceAction(_attack);

            _isShoot = true;
            _advTime = 0.0f;
            _curShootCount = 0;

            if (_prefabShoot != null)
            {
                _shoot = (EffectSettings)Object.Instantiate(_prefabShoot, transform.position + transform.rotation * _shootPos, gu._qIdentity);
                _shoot.Target = _target;
                _shoot._shootDir = transform.rotation * _shootDir;
                particleBase pb = _shoot.GetComponent<particleBase>();

                pb.Init(_obj, null, gu._v3zero, false, false, gu._v3zero, 1.0f, false, false, 0, _target);
            }
        }

        if (_isShoot && _intervalTime > 0.0f && _prefabShoot != null)
        {
            _advTime += _obj.getDeltaTime();

            // Example: an interval of 0.2 with _numCreate 3 gives collisions at _addPos times 1, 2
            // and 3, then stops.
            if (_advTime > _intervalTime)
            {
                _advTime -= _intervalTime;
                _curShootCount++;

                if (_curShootCount >= _numCreate)
                {
                    _isShoot = false;
                }

                collManager.coll(_attack, 0, _addPos * _curShootCount);
            }
        }
    }
}
