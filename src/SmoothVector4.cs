using UnityEngine;

/// <summary>
/// Eases four values (a button's x, y, width and height, or its two scroll values) toward a
/// target. set gives the target and the current values; Update1 moves the current values toward
/// the target by the share _speed x deltaTime (gu.AdvDamping) and returns them, snapping to the
/// target once they are within one unit of it or once a frame is long enough to cover the whole
/// way.
/// </summary>
public class SmoothVector4
{
	public float	_speed;
	Vector4			_set;
	Vector4			_cur;

	public SmoothVector4( float speed )
	{
		_speed = speed;
	}

	public void set( Vector4 set, Vector4 cur )
	{
		_set = set;
		_cur = cur;
	}

	public Vector4 Update1( float deltaTime )
	{
		float percentOfNew = 0f;
		float percentOfOld = 0f;
		bool inside = gu.AdvDamping( deltaTime, _speed, ref percentOfNew, ref percentOfOld );
		gu.SetVector4Ratio( inside, ref _cur, _set, percentOfOld, percentOfNew, 1f );
		return _cur;
	}
}
