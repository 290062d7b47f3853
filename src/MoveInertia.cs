/*
 * Turns a drag on a BtnBase into a coasting motion. While the button is pressed, Update records up
 * to _tmax recent touch points with their time gaps. On release it averages the steps into a
 * velocity, _dpos. CalcDecelerate then adds that velocity to the button's touch position each
 * frame and decays it. Until the speed falls to one unit or less, it reports the button as still
 * held.
 */
using UnityEngine;

public class MoveInertia
{
	public	int		_tmax = 4;
	public	int		_cur;
	public	bool	_stop;
	public	bool	_inertia;
	public	bool	_full;
	TracePoint[]	_trace;
	public	float	_time, _otime;
	public	Vector2	_prevpos, _dpos;
	public float _dec;
	public float _min, _max;
	public	int		_limitCount;

	public MoveInertia(int sLevel, float min, float max)
	{
		_trace = new TracePoint[_tmax];
		_min = min;
		_max = max;

		// Sets the decay factor per step: sLevel 2 keeps 96% of the speed, while sLevel 10 keeps
		// only 70%.
		if(sLevel == 0)		_dec = 0.87f;
		else if(sLevel == 1)	_dec = 0.90f;
		else if(sLevel == 2)	_dec = 0.96f;
		else if(sLevel == 10)	_dec = 0.7f;
	}

	public void Stop()			{ _stop = true; }
	public void StopInertia()	{ _inertia = false; }

	public void Limit()
	{
		// Arms a one-shot boost: on the next step the velocity triples (capped at _max), after
		// which decay becomes much stronger.
		if(_limitCount == 0)	_limitCount = 1;
	}

	public void InertiaStop()
	{
		_dpos.x = 0;
		_dpos.y = 0;
		for(int i=0; i<_tmax; ++i)	_trace[i].clear();
	}

	public bool IsBusy()
	{
		// Coasting needs at least two recorded points (_cur >= 1).
		if(_inertia == false || (_inertia && _cur < 1))
		{
			StopInertia();
			return false;
		}
		return true;
	}

	public bool Update(BtnBase Btn, bool stopInertia, float time, float dtime)
	{
		if(Btn._PressSt)
		{
			_stop = false;
			_inertia = false;
			_full = false;
			_time = time;
			_otime = time;
			_prevpos.x = -1;
			_prevpos.y = -1;
			_dpos.x = 0;
			_dpos.y = 0;
			_limitCount = 0;

			if(_dpos.sqrMagnitude < 1.0f)
			{
				// _cur starts at -1 so the first move is stored at index 0.
				_cur = -1;
				for(int i=0; i<_tmax; ++i)	_trace[i].clear();
			}
		}

		if(_stop == false && Btn._IsPress && _prevpos != Btn._TouchPos)
		{
			_cur++;
			if(_cur > _tmax-1)
			{
				_full = true;
				_cur = _tmax-1;
			}

			_otime = _time;
			_time = time;

			if(_full)
			{
				// Once the trace is full, older points shift down so the newest always sits at the
				// last index.
				for(int i=1; i<=_cur; ++i)	_trace[i-1].copy(_trace[i]);
			}

			_trace[_cur].set(Btn._TouchPos, _time - _otime);

			_prevpos = Btn._TouchPos;
		}

		if(_stop == false && Btn._PressEd)
		{
			_otime = _time;
			_time = time;
			_trace[_cur]._d = _time - _otime;

			// Only a release within 0.1 s of the last move starts coasting. The steps are summed
			// and divided by the point count: points at 0, 10, 20, 30 give 30 / 4 = 7.5, and times
			// 0.85 that is 6.375.
			if(_trace[_cur]._d < 0.1f)
			{
				_dpos.x = _dpos.y = 0.0f;
				for(int i=1; i<=_cur; ++i)	_dpos += _trace[i]._p - _trace[i-1]._p;
				if(_cur > 0)	_dpos /= (float)(_cur + 1);

				float len = _dpos.magnitude * 0.85f;

				if(_cur == 1)	len *= 0.7f;

				if(len > _min)
				{
					_inertia = true;
					if(len > _max)	len = _max;
					_dpos.Normalize();
					_dpos *= len;
				}
			}
		}

		return CalcDecelerate(stopInertia, ref Btn._TouchPos, ref Btn._IsPress, ref Btn._PressEd, dtime);
	}

	public bool CalcDecelerate(bool stopInertia, ref Vector2 TouchPos, ref bool Press, ref bool PressEd, float deltaTime)
	{
		if(IsBusy() == false || stopInertia)
		{
			StopInertia();
			return false;
		}

		if(_stop)	return false;

		if(_dpos.sqrMagnitude > 1.0f)
		{
			if(_limitCount == 1)
			{
				_dpos *= 3.0f;
				if((_dpos).sqrMagnitude > _max * _max)
				{
					_dpos.Normalize();
					_dpos *= _max;
				}
			}

			TouchPos += _dpos;

			if(deltaTime > 1.0f)	deltaTime = 1.0f;

			if(_limitCount <= 1)
			{
				_dpos *= (1.0f - deltaTime) * _dec;
			}
			else
			{
				// With dt 0.016 and _dec 0.9, normal decay multiplies the speed by about 0.886.
				// After a limit boost, s is 0.46 and the factor drops to about 0.41.
				float s = 1.0f - deltaTime * 5.0f;
				s *= 0.5f;

				if(s < 0.0f)	s = 0.0f;
				_dpos *= (1.0f - deltaTime) * _dec * s;
			}

			if(_limitCount > 0)	_limitCount++;

			// Keeps the button reading as held while it moves. When the speed runs out, PressEd is
			// set so the caller sees a release.
			Press = true;
			PressEd = false;

			return true;
		}
		else
		{
			_inertia = false;
			PressEd = true;
		}
		return false;
	}

	struct TracePoint
	{
		public	Vector2	_p;
		public	float	_d;

		public void clear()
		{
			_p.x = 0;
			_p.y = 0;
			_d = 0;
		}

		public void set(Vector2 p, float d)
		{
			_p = p;
			_d = d;
		}

		public void copy(TracePoint org)
		{
			_p = org._p;
			_d = org._d;
		}
	}
};
