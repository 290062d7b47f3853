using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The effects of the stage: actions, hits, deaths and traps queue them here with a delay, and
/// the fixed-rate step (beforeMoveManager) makes each one when its delay has passed: a particle
/// prefab placed at the character, its bone or a world point, a child effect that moves with
/// the character, a shot aimed at the target, a mesh effect, or a camera quake. Effects are
/// tagged with the id of the attack that made them (0 for none); when that attack stops, the
/// ones that have not appeared yet are dropped (Delete), as sndManager drops its sounds.
/// </summary>
public class effManager
{
	/// <summary>
	/// Id for an effect made for another character (a trap's hit effect shown on the one it hit):
	/// no attack id is ever this value, so no Delete removes it.
	/// </summary>
	public const int EFF_TYPE_CLONE = -1;

	public static List<effEle> _effEle = new List<effEle>();

	static float _quakeTime;
	static float _quakePower;
	static Vector3 _quakeOffset;
	/// <summary>
	/// The shake draws from its own generator: UnityEngine.Random is seeded per attack so that
	/// the peers roll alike, and a quake seen on one screen only must not take numbers from it.
	/// </summary>
	static System.Random _quakeRnd = new System.Random();

	/// <summary>
	/// Queues an effect. time is the delay in seconds on the owner's clock. With setPos, pos and
	/// rot are taken from the character when the effect appears (turned with it when localDir is
	/// set); otherwise they are world values. With a bone, pos is an offset from the bone, and
	/// boneFollow keeps the effect on the bone (or on the character) while it lives.
	/// </summary>
	public static effEle effect( charBase obj, int id, objectType type, float time, GameObject prefab, Transform bone, bool localDir, bool ignBoneDir, bool boneFollow,
								Vector3 pos, Quaternion rot, Vector3 scale, float speed, int iValue, float fValue, bool setPos = false )
	{
		if( type == objectType.inactive )
			return null;

		effEle ele = new effEle( obj, id, type, time, prefab, bone, localDir, ignBoneDir, boneFollow, pos, rot, scale, speed, iValue, fValue, setPos );
		// An effect without delay appears at once rather than a step later.
		if( time > 0f || !ele.Update( true ) )
			_effEle.Add( ele );
		return ele;
	}

	public static void Start()
	{
		_effEle.Clear();
		_quakeTime = 0f;
		_quakeOffset = gu._v3zero;
	}

	public static void Update( bool fixedUpdate )
	{
		// Iterates backwards so RemoveAt doesn't skip the next entry.
		for( int i = _effEle.Count - 1; i >= 0; i-- )
		{
			effEle ele = _effEle[i];
			if( ele.Update( fixedUpdate ) )
				_effEle.RemoveAt( i );
		}

		UpdateQuake( fixedUpdate ? Time.fixedDeltaTime : Time.deltaTime );
	}

	public static void Delete( int id )
	{
		for( int i = _effEle.Count - 1; i >= 0; i-- )
		{
			effEle ele = _effEle[i];
			if( ele._id == id )
				_effEle.RemoveAt( i );
		}
	}

	/// <summary>
	/// Shakes the camera by up to power metres (0.15 when not given) for time seconds (0.3 when
	/// not given); a stronger or longer quake replaces a weaker one. A quake effect gives the power
	/// in _fValue and the time in milliseconds in _iValue.
	/// </summary>
	public static void Quake( float power, float time )
	{
		if( power <= 0f )
			power = 0.15f;
		if( time <= 0f )
			time = 0.3f;
		if( power > _quakePower || _quakeTime <= 0f )
			_quakePower = power;
		if( time > _quakeTime )
			_quakeTime = time;
	}

	/// <summary>
	/// Each step the camera root is put back by the last offset and moved by a new one, smaller
	/// as the quake runs out; the camera's own follow then eases it on.
	/// </summary>
	static void UpdateQuake( float deltaTime )
	{
		if( _quakeTime <= 0f && _quakeOffset == gu._v3zero )
			return;
		if( uim._this == null || uim._this._CameraRoot == null )
		{
			_quakeTime = 0f;
			_quakeOffset = gu._v3zero;
			return;
		}

		Transform root = uim._this._CameraRoot.transform;
		root.position -= _quakeOffset;
		_quakeOffset = gu._v3zero;

		if( _quakeTime > 0f )
		{
			_quakeTime -= deltaTime;
			if( _quakeTime > 0f )
			{
				float power = _quakePower * Mathf.Min( 1f, _quakeTime * 5f );
				_quakeOffset.x = (float)( _quakeRnd.NextDouble() * 2.0 - 1.0 ) * power;
				_quakeOffset.y = (float)( _quakeRnd.NextDouble() * 2.0 - 1.0 ) * power;
				_quakeOffset.z = (float)( _quakeRnd.NextDouble() * 2.0 - 1.0 ) * power;
				root.position += _quakeOffset;
			}
		}
	}
}
