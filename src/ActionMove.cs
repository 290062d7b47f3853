/*
 * Drives one timed displacement for a character. Set turns a duration into a normalized 0 to 1
 * progress clock and fixes a movement vector. Each Update call advances that clock by frame time,
 * scaled by the character's attack speed or stiffness, and computes _cur from a curve chosen by
 * the move type. The value from the previous frame is kept in _prev. _use marks the slot as
 * active, and SetEnd forces completion. Set must run before Update, because Update reads _obj.
 */
using UnityEngine;

public class ActionMove
{
    /// <summary>
    /// AniMove types ignore the movement passed to Set and use this shared forward vector scaled by
    /// 15.
    /// </summary>
    public static Vector3 _aniMoveVelocity = gu._v3forward * 15.0f;

    public charBase _obj;
    public bool _use;
    public AttMoveType _moveType;
    public bool _moveStiff;
    public AniMoveData _footMoveData;
    public bool _isAttMove;
    public float _start;
    public float _speed;
    public float _attSpeed;
    public float _moveWeight;
    public float _advTime;
    public float _advValue;
    public Vector3 _movement;
    public Vector3 _cur;
    public Vector3 _prev;

    public void Set(charBase obj, Vector3 movement, float start, float duration, AttMoveType moveType, bool moveStiff, AniMoveData footMoveData, float attSpeed, float moveWeight, bool isAttMove)
    {
        // With foot-move data the passed duration is replaced by one derived from the sample
        // count: 16 samples give 1.0 second. Otherwise a negative duration is mirrored to
        // positive.
        if (footMoveData != null)
        {
            // 0.0625f : fps == 16
            duration = 0.0625f * footMoveData._zValue.Length;
        }
        else if (duration < 0.0f)
        {
            duration = -duration;
        }

        _obj = obj;
        _use = true;
        _moveType = moveType;
        if (moveType == AttMoveType.Stop)
        {
            // A Stop move has no delay, so IsEnd becomes true as soon as Update sets progress to
            // 1.
            _start = 0.0f;
        }
        else
        {
            _start = start;
        }
        _isAttMove = isAttMove;
        _footMoveData = footMoveData;
        _moveStiff = moveStiff;
        // _speed is normalized progress per second. A duration of 0.5 gives 2.0, so progress
        // reaches 1 after half a second. A zero duration gives 10, which ends the move in 0.1
        // second.
        _speed = duration > 0.0f ? 1.0f / duration : 10.0f;
        _attSpeed = attSpeed;
        _moveWeight = moveWeight;
        _advTime = 0.0f;

        if (moveType == AttMoveType.AniMove || moveType == AttMoveType.AniMoveT)
        {
            _movement = _aniMoveVelocity;
        }
        else
        {
            _movement = movement;
        }

        _cur = gu._v3zero;
        _prev = _cur;
    }

    public void SetEnd()
    {
        _advTime = 1.0f;
        _start = 0.0f;
        _moveType = AttMoveType.Stop;
    }

    public bool IsEnd()
    {
        // _start is a delay in the same normalized units. With _start 0.2, the move ends once
        // _advTime reaches 1.2.
        if (_advTime - _start >= 1.0f)
        {
            return true;
        }

        return false;
    }

    public bool Update(float dTime)
    {
        if (!_use)
        {
            return false;
        }

        // Stop outputs no movement and frees the slot on its first update.
        if (_moveType == AttMoveType.Stop)
        {
            _advTime = 1.0f;
            _cur = gu._v3zero;

            if (IsEnd())
            {
                _use = false;
            }

            return true;
        }

        if (!_moveStiff)
        {
            // Converts seconds into progress. Attack moves also scale by the character's live
            // attack speed, and stiff moves also scale by its stiffness factor.
            dTime = (_isAttMove ? dTime * _obj._attSpeed : dTime) * _speed;
        }
        else
        {
            dTime = (_isAttMove ? dTime * _obj._attSpeed : dTime) * _speed * _obj._charSpdStiff;
        }

        // A zero or negative scaled step, for example when attack speed is 0, leaves progress
        // unchanged and outputs nothing this frame.
        if (dTime <= 0.0f)
        {
            _advValue = 0.0f;
            _cur = gu._v3zero;
            return true;
        }

        if (_speed != 0.0f)
        {
            _advTime += dTime;

            // Still inside the start delay, so no displacement is produced yet.
            if (_advTime < _start)
            {
                _cur = gu._v3zero;
                return _use;
            }
        }

        // _use is cleared here, but this frame still computes the final value before returning
        // false.
        if (IsEnd())
        {
            _use = false;
        }

        _prev = _cur;

        float time = _advTime - _start;

        if (time >= 1.0f)
        {
            // Clamps progress so the last frame yields exactly the full movement times weight,
            // whatever the curve.
            _advTime = 1.0f + _start;
            _advValue = 1.0f;
            _cur = _movement * _moveWeight;
        }
        else if (_moveType == AttMoveType.Acc || _moveType == AttMoveType.AccT)
        {
            // Eases in. At time 0.5 the value is sin(pi/4), about 0.707.
            _advValue = Mathf.Sin(time * Mathf.PI * 0.5f);
            _cur = _movement * _advValue * _moveWeight;
        }
        else if (_moveType == AttMoveType.Dec || _moveType == AttMoveType.DecT || _moveType == AttMoveType.DecDmg)
        {
            // Starts at full value and falls to 0 as time reaches 1.
            _advValue = 1.0f - Mathf.Sin(time * Mathf.PI * 0.5f);
            _cur = _movement * _advValue * _moveWeight;
        }
        else if (_moveType == AttMoveType.DecDamage)
        {
            // Compresses the decay into the first fifth of the move. Time 0.1 gives newTime 0.5
            // and a value of about 0.293; from time 0.2 onward the value is 0.
            float newTime = time * 5.0f;

            if (newTime > 1.0f)
            {
                newTime = 1.0f;
            }

            _advValue = 1.0f - Mathf.Sin(newTime * Mathf.PI * 0.5f);
            _cur = _movement * _advValue * _moveWeight;
        }
        else if (_moveType == AttMoveType.JumpY)
        {
            _advValue = 1.0f;
            // Only y is written, so x and z keep their previous values, and _moveWeight is not
            // applied.
            _cur.y = _movement.y * (1.0f - Mathf.Sin(time * Mathf.PI * 0.5f));

            if (_obj._charSpeed < 0.75f)
            {
                _cur.y = _cur.y * 1.25f;
            }
        }
        else if (_moveType == AttMoveType.DmgFloat)
        {
            _advValue = 1.0f;
            // Horizontal motion grows linearly with time while the vertical part decays along the
            // sine curve.
            _cur.x = _movement.x * time * _moveWeight;
            _cur.z = _movement.z * time * _moveWeight;
            _cur.y = _movement.y * (1.0f - Mathf.Sin(time * Mathf.PI * 0.5f));
        }
        else if (_moveType == AttMoveType.HS || _moveType == AttMoveType.HST)
        {
            // Rises and falls: peaks at time 0.5 and returns to 0 at time 1.
            _advValue = Mathf.Sin(time * Mathf.PI);
            _cur = _movement * _advValue * _moveWeight;
        }
        else if (_moveType == AttMoveType.UnChange || _moveType == AttMoveType.UnChangeT)
        {
            _advValue = 1.0f;
            // Grows linearly with progress.
            _cur = _movement * time * _moveWeight;
        }
        else if (_moveType == AttMoveType.AniMove || _moveType == AttMoveType.AniMoveT)
        {
            // Samples the foot curve at time scaled by _attSpeed, or uses that scaled time
            // directly when there is no data. _attSpeed is then applied a second time to the
            // vector.
            _advValue = _footMoveData != null ? _footMoveData.GetZValue(time * _attSpeed) : (time * _attSpeed);
            _cur = _movement * _advValue * _attSpeed * _moveWeight;
        }

        // 전방향 잡기
        if (_obj._targetObj != null)
        {
            // The T variants turn the character toward its target on every frame they run.
            if (_moveType == AttMoveType.DecT || _moveType == AttMoveType.AccT || _moveType == AttMoveType.UnChangeT || _moveType == AttMoveType.HST || _moveType == AttMoveType.AniMoveT)
            {
                Vector3 tv = _obj._targetObj.transform.position - _obj.transform.position;
                _obj._moveRigid._facingDir = tv.normalized;
            }
        }

        if (_isAttMove)
        {
            _cur = _cur * _obj._attSpeed;
        }

        // Scales the result by the inverse time scale whenever it differs from 1.
        if (gu._invTimeScale != 1.0f)
        {
            _cur = _cur * gu._invTimeScale;
        }

        return _use;
    }
}
