/*
 * Plays one of several animation clips on a structure's charBase so that its rigidbody follows an
 * animated bone, timed against the network server clock. A clip starts when a deferred object
 * action comes due in FixedUpdate. That action is stored locally in solo modes and sent through
 * _obj._netInfo otherwise. Each physics step samples the clip, turns the bone's change into
 * rigidbody velocity and angular velocity, and at clip end snaps the transform to the final bone
 * pose. The clip then loops or ends; ending can destroy _obj and the _extDestroy objects.
 * TriggerOn wakes the structure and switches its trigger children.
 */
using UnityEngine;

public class movableStru : struBase
{
    /// <summary>
    /// This is the index of the clip to play on the first physics step, scheduled 300 ms ahead of
    /// server time; -1 means none.
    /// </summary>
    public int _playOnStart = -1;
    public float _speed = 1.0f;
    public bool _setDestroy;
    public charBase _obj;
    public Transform _bone;
    public AnimationClip[] _animClip;
    public bundleEleName[] _animDmgName;
    public GameObject[] _extDestroy;
    public bool _animInv;

    private int _curAnim = -1;
    [System.NonSerialized] public int _lastAnim = -1;

    private float _advTime = 0;
    bool _orgSleep;
    [System.NonSerialized] public int _inCount;
    bool _curLoopAni = false;


    void Awake()
    {
        // Each bundle name replaces the matching _animClip entry, so _animClip must be at least as
        // long as _animDmgName.
        if(_obj._isAnimBundleLoad)
        {
            for(int i = 0, max = _animDmgName.Length; i < max; i++)
            {
                _animClip[i] = null;
                _animClip[i] = (AnimationClip)(wwwManager.Load(_animDmgName[i].GetBundle(_obj._defBundle), _animDmgName[i]._name, wwwLoadType.AnimationClip));
            }
        }
    }


    [System.NonSerialized] public bool _triggerOn;
    /// <summary>
    /// Turning on wakes the structure, restores looping from _loopAni and activates every trigger
    /// under _obj, inactive ones included. Turning off stops looping only for structures that
    /// started asleep, deactivates the triggers and leaves _sleep as it is.
    /// </summary>
    public void TriggerOn(bool on)
    {
        _triggerOn = on;

        if(on)
        {
            _sleep = false;
            _curLoopAni = _loopAni;

            trigger[] trigArray = _obj.GetComponentsInChildren<trigger>(true);
            foreach(trigger obj in trigArray)
            {
                obj.gameObject.SetActive(true);
            }
        }
        else
        {
            if(_orgSleep)
            {
                _curLoopAni = false;
            }

            trigger[] trigArray = _obj.GetComponentsInChildren<trigger>(true);
            foreach(trigger obj in trigArray)
            {
                obj.gameObject.SetActive(false);
            }
        }
    }


    int _loopInc;
    int _lengthMS;
    int _deferredTimeMS;
    /// <summary>
    /// Refuses while a clip runs. The start time is the requested time plus _startTime in
    /// milliseconds, so 5000 with _startTime 0.5 gives 5500. It returns true only after destroying
    /// for a missing clip with _setDestroy set.
    /// </summary>
    bool Play(int idx, int timeMS)
    {
        if(_curAnim != -1)
            return false;

        _deferredTimeMS = timeMS;
        if(_startTime > 0)
            _deferredTimeMS += (int)(_startTime * 1000);

        _advTime = 0;
        _curAnim = idx;
        _lastAnim = _curAnim;

        if(_animClip[_curAnim] == null)
        {
            if(_setDestroy)
            {
    			_obj.SetDestroy(float.MaxValue, true, false);
                foreach(GameObject Obj in _extDestroy)
                {
                    charBase obj = Obj.GetComponent<charBase>();
                    if(obj != null)
                        obj.SetDestroy(float.MaxValue, true, true);
                    else
                        DestroyImmediate(Obj);
                }

				return true;
    		}
        }
        else if(!_loopAni)
        {
            // Looping clips keep the length Start derived from _loopTime; one-shot clips use the
            // clip's own length.
            _lengthMS = (int)(_animClip[_curAnim].length * 1000);
        }

        _runCount++;
        return false;
    }


    void Start()
    {
        // Claims _obj's structure slot only when it is free, marking this as a movable structure.
        if(_obj._structure == null)
        {
            _type = (byte)MultiAreaType.Movable;
            _obj._structure = this;
        }

        _curLoopAni = _loopAni;
		_orgSleep = _sleep;
        if(_loopAni)
            _lengthMS = (int)(_loopTime * 1000);

        _orgPos = transform.localPosition;
        _orgRot = transform.localRotation;

        // Awake structures not linked to an external character trigger their appear group at once.
        if(!_sleep && _obj._extCharID == 0)
            _obj.GameTriggerOn(_obj._appGroup, true);

        if(_obj._structure != null && _showIcon)
            SceneGame.CreateWayNavi(_obj, UIManagerGame._this._prefabDoorIcon[(int)_showIconType], ref _obj._iconNavi);
    }


    Vector3 _orgPos;
    Quaternion _orgRot;
    Vector3 _oldPos;
    Quaternion _oldRot;
    void FixedUpdate()
    {
        // Structures that start asleep do nothing until TriggerOn clears _sleep.
        if(_sleep && _orgSleep)
            return;

        // The action fires once server time reaches it; when Play returns true, the step ends with
        // the command still set.
        if(_deferredObjActionCmd != 0 && _deferredObjActionTime <= netPeer._serverTimeMS)
        {
            if(Play(_deferredObjActionValue, _deferredObjActionTime))
                return;

            _deferredObjActionCmd = 0;
        }

        if(_playOnStart >= 0)
        {
            // Mode 0 sends the action through the network; other modes store it as if it had been
            // received.
            if(netPeer._soloGamePlayMode == 0)
                _obj._netInfo.SendObjAction(2, (byte)_playOnStart, netPeer._serverTimeMS + 300, true);
            else
            {
                _deferredObjActionCmd = 2;
                _deferredObjActionValue = (byte)_playOnStart;
                _deferredObjActionTime = netPeer._serverTimeMS + 300;
            }

            _playOnStart = -1;
        }

        if(_curAnim == -1)
            return;

        // _firstStartTime is added once, to the first clip started after it is set.
        if(_firstStartTime != 0 && _deferredTimeMS != 0)
        {
            _deferredTimeMS += (int)(_firstStartTime * 1000);
            _firstStartTime = 0;
        }

        // Waits until server time reaches the clip's start.
        if(_deferredTimeMS == 0 || _deferredTimeMS > netPeer._serverTimeMS)
            return;

        if(rigidbody == null)
            return;

        if(_curAnim == -1)
        {
            rigidbody.velocity = gu._v3zero;
            rigidbody.angularVelocity = gu._v3zero;
            return;
        }


        _oldPos = _bone.transform.localPosition;
        _oldRot = _bone.transform.rotation;

        // currMS and endMS bound the current loop pass, stretched by 1/_speed. With start 10000,
        // _lengthMS 2000, _speed 2 and _loopInc 1, they are 11000 and 12000; at server time 11500,
        // time is 2*0.001*500 = 1.0 s into the clip.
        int currMS = _deferredTimeMS + (int)((1 / _speed) * _lengthMS * _loopInc);
        int endMS = _deferredTimeMS + (int)((1 / _speed) * _lengthMS * (_loopInc + 1));
        float time = _speed * 0.001f * (netPeer._serverTimeMS - currMS);

        // The sampled time advances by physics steps, separately from the server-time position in
        // time.
        _advTime += _speed * Time.fixedDeltaTime;
        _obj.gameObject.SampleAnimation(_animClip[_curAnim], _advTime);

        // The bone's local displacement this step is rotated into world space by _obj's rotation
        // and multiplied by the reciprocal of gu._curFixedUpdate.
        rigidbody.velocity = _obj.transform.rotation * (_bone.transform.localPosition - _oldPos);
        rigidbody.velocity *= (1 / gu._curFixedUpdate);

        Vector3 newEuler = _bone.transform.rotation.eulerAngles;
        Vector3 oldEuler = _oldRot.eulerAngles;
        // DeltaAngle keeps wraparound small, so a change from 359 to 1 degree counts as +2, not
        // -358.
        Vector3 deltaEuler = new Vector3(Mathf.DeltaAngle(oldEuler.x, newEuler.x), Mathf.DeltaAngle(oldEuler.y, newEuler.y), Mathf.DeltaAngle(oldEuler.z, newEuler.z));
        rigidbody.angularVelocity = _obj.transform.rotation * deltaEuler * gu._curFixedRate * 1.05f;

        if(_animInv)
        {
            rigidbody.velocity = -rigidbody.velocity;
            rigidbody.angularVelocity = -rigidbody.angularVelocity;
        }

        // If the server-time position is past the clip but the sampled time lags by more than 0.2
        // s, only _loopInc advances. Otherwise the transform takes the bone pose plus the original
        // offset, inverted when _animInv is set, and the rigidbody stops.
        if(time > _animClip[_curAnim].length)
        {
            if(_advTime < _animClip[_curAnim].length - 0.2f)
            {
                _loopInc++;
                return;
            }

            if(!_animInv)
            {
                transform.localPosition = _bone.transform.localPosition + _orgPos;
                if(_bone.transform.localRotation != gu._qIdentity || _orgRot != gu._qIdentity)
                    transform.localRotation = _bone.transform.localRotation * _orgRot;
            }
            else
            {
                transform.localPosition = -_bone.transform.localPosition + _orgPos;
                if(_bone.transform.localRotation != gu._qIdentity || _orgRot != gu._qIdentity)
                    transform.localRotation = Quaternion.Inverse(_bone.transform.localRotation) * _orgRot;
            }

            rigidbody.velocity = gu._v3zero;
            rigidbody.angularVelocity = gu._v3zero;

            // A non-looping clip clears its state so that Play accepts the next action.
            if(!_curLoopAni)
            {
                _advTime = 0;
                _loopInc = 0;
                _curAnim = -1;
                _isRun = false;

                if(_setDestroy)
                {
        			_obj.SetDestroy(float.MaxValue, true, true);
                    foreach(GameObject Obj in _extDestroy)
                    {
                        charBase obj = Obj.GetComponent<charBase>();
                        if(obj != null)
                            obj.SetDestroy(float.MaxValue, true, true);
                        else
                            DestroyImmediate(Obj);
                    }
        		}
            }
        }

        // A looping clip restarts its sampled time once server time passes the end of the current
        // pass.
        if(_curLoopAni && netPeer._serverTimeMS > endMS)
        {
            _advTime = 0;
            _loopInc++;
        }
    }
}
