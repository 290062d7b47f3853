using UnityEngine;
using System;

/// <summary>
/// A looping (or one-shot) move, turn and scale over time, set in the inspector: each track is a
/// list of keys spread evenly over _time seconds, blended by its blendType (None turns the track
/// off). Buttons play it on the GUI matrix (SetGUIMatrix / ResetGUIMatrix around their drawing);
/// plant-map objects apply it to their transform (ApplyRotScale and _dstPos), and read the normalised
/// time that Update returns to pick their frame.
/// </summary>
[System.Serializable]
public class animTRS
{
	public float		_time = 1f;			// seconds for one pass over the keys
	public bool			_loop = true;		// otherwise the animation stops on its last key

	public blendType	_blendPos;
	public Vector3[]	_pos = new Vector3[0];		// offsets
	public blendType	_blendRot;
	public Vector3[]	_rot = new Vector3[0];		// Euler angles in degrees
	public blendType	_blendScale;
	public Vector3[]	_scale = new Vector3[0];	// scale factors

	[NonSerialized] public Vector3		_dstPos = Vector3.zero;
	[NonSerialized] public Quaternion	_dstRot = Quaternion.identity;
	[NonSerialized] public Vector3		_dstScale = Vector3.one;

	float		_curTime;
	bool		_play;
	Matrix4x4	_saveMatrix;

	/// <summary>
	/// Rewinds to the start. The clock runs when a track is on, or when runTime asks for it (an
	/// object whose frames follow the normalised time even without a track).
	/// </summary>
	public void Init(bool runTime)
	{
		_curTime = 0;
		_play = runTime || IsTrack(_pos, _blendPos) || IsTrack(_rot, _blendRot) || IsTrack(_scale, _blendScale);

		_dstPos = Vector3.zero;
		_dstRot = Quaternion.identity;
		_dstScale = Vector3.one;
	}

	/// <summary>
	/// Advances the clock and samples the tracks. weight scales the result from rest (no move, no
	/// turn, scale 1) at 0 to the full animation at 1, so a pressed button holds still; the offset
	/// is turned by rot into the caller's space. Returns the normalised time, 0 to 1.
	/// </summary>
	public float Update(Quaternion rot, float weight, float deltaTime)
	{
		if (!_play)
		{
			return 0;
		}

		_curTime += deltaTime;
		if (_curTime >= _time)
		{
			_curTime = _loop ? _curTime % _time : _time;
		}
		float t = _curTime / _time;

		if (IsTrack(_pos, _blendPos))
		{
			_dstPos = rot * (Sample(_pos, _blendPos, t) * weight);
		}
		if (IsTrack(_rot, _blendRot))
		{
			_dstRot = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(Sample(_rot, _blendRot, t)), weight);
		}
		if (IsTrack(_scale, _blendScale))
		{
			_dstScale = Vector3.Lerp(Vector3.one, Sample(_scale, _blendScale, t), weight);
		}
		return t;
	}

	/// <summary>
	/// Turns the transform to rot and then by the animated turn, mirrored for a flipped sprite,
	/// and scales it.
	/// </summary>
	public void ApplyRotScale(Transform tr, Quaternion rot, bool hFlip)
	{
		if (hFlip)
		{
			// Mirroring along x keeps a turn about x and reverses the turns about y and z.
			tr.rotation = rot * new Quaternion(_dstRot.x, -_dstRot.y, -_dstRot.z, _dstRot.w);
		}
		else
		{
			tr.rotation = rot * _dstRot;
		}
		tr.localScale = _dstScale;
	}

	/// <summary>
	/// Moves, turns and scales the GUI about the centre of the rect, which becomes a rect of the
	/// same size centred on the origin; the transform's own rotation and scale are applied too.
	/// ResetGUIMatrix puts the previous matrix back, and the caller restores the rect.
	/// </summary>
	public void SetGUIMatrix(Transform tr, ref Rect ps)
	{
		_saveMatrix = GUI.matrix;

		Vector3 pivot = new Vector3(ps.x + ps.width * 0.5f + _dstPos.x, ps.y + ps.height * 0.5f + _dstPos.y, 0);
		GUI.matrix = _saveMatrix * Matrix4x4.TRS(pivot, tr.localRotation * _dstRot, Vector3.Scale(tr.localScale, _dstScale));

		ps.x = -ps.width * 0.5f;
		ps.y = -ps.height * 0.5f;
	}

	public void ResetGUIMatrix()
	{
		GUI.matrix = _saveMatrix;
	}

	static bool IsTrack(Vector3[] keys, blendType blend)
	{
		return keys.Length > 0 && blend != blendType.None;
	}

	/// <summary>
	/// The value of the keys at normalised time t. Normal holds each key until the next, Linear
	/// blends straight between them, CatmullRom passes a smooth curve through them. A looping
	/// track blends from its last key back to its first.
	/// </summary>
	Vector3 Sample(Vector3[] keys, blendType blend, float t)
	{
		int n = keys.Length;
		if (n == 1)
		{
			return keys[0];
		}
		if (!_loop && t >= 1f)
		{
			return keys[n - 1];
		}

		int segs = _loop ? n : n - 1;
		float f = t * segs;
		int i = (int)f;
		if (i >= segs)
		{
			i = segs - 1;
		}
		f -= i;

		Vector3 p1 = keys[i];
		Vector3 p2 = keys[(i + 1) % n];
		if (blend == blendType.Normal)
		{
			return p1;
		}
		if (blend == blendType.Linear)
		{
			return Vector3.Lerp(p1, p2, f);
		}

		Vector3 p0 = _loop ? keys[(i - 1 + n) % n] : keys[Mathf.Max(i - 1, 0)];
		Vector3 p3 = _loop ? keys[(i + 2) % n] : keys[Mathf.Min(i + 2, n - 1)];
		float f2 = f * f;
		float f3 = f2 * f;
		return 0.5f * ((2f * p1) + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f2 + (3f * p1 - p0 - 3f * p2 + p3) * f3);
	}
}
