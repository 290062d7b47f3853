using UnityEngine;
using System;

/// <summary>
/// Lets a character climb walls of the climbing layers. A grounded character pushing into such a
/// wall (one standing up, met within _wallDist of its body) grabs it: the climb action
/// (AttackType.ClimbStEd) plays while the body turns to the wall (_climbingSetType 1, the body held
/// by the climb). Then it climbs under the normal movement, with the wall as its floor
/// (moveRigidEle: no gravity, the wall's normal as floor normal, facing the wall), so pushing into
/// the wall moves it up (_climbingSetType 0). When the wall ends at its top, the climb action plays
/// again while the body is carried up over the edge (_climbingSetType 2, held by the climb), and
/// the climb ends there (_climbingSetType -1 until the feet are on the ground again). A hit, a
/// jump or a fall lets go of the wall, and so does walking away from it with the feet on the
/// ground.
/// _climbingSetType: -1 ended at a top, 0 free (or climbing under the movement), 1 grabbing,
/// 2 climbing over the top.
/// </summary>
public class climbingAction : MonoBehaviour
{
	public int				_climbLayerMask = 1 << (int)ObjLayer._char_wall;
	public float			_wallDist = 0.5f;
	public float			_startTime = 0.3f;
	public float			_endTime = 0.5f;
	public float			_endHeight = 1f;
	public float			_endForward = 0.6f;

	[NonSerialized]
	public bool				_isClimbingAction;
	[NonSerialized]
	public bool				_isPlay;
	/// <summary>
	/// Flat direction from the body into the wall.
	/// </summary>
	[NonSerialized]
	public Vector3			_onCollBodyNormal;
	/// <summary>
	/// The feet touch the ground (moveRigidEle sets it each step).
	/// </summary>
	[NonSerialized]
	public bool				_isGround;
	[NonSerialized]
	public int				_climbingSetType;
	/// <summary>
	/// The climb holds the body: moveRigidEle leaves it alone for the step.
	/// </summary>
	[NonSerialized]
	public bool				_enforceStClimbing;

	charBase				_obj;
	float					_advTime;
	Vector3					_endFrom;
	Vector3					_endTo;

	void Awake()
	{
		_obj = GetComponent<charBase>();
		if( _obj == null && transform.parent )
			_obj = transform.parent.GetComponent<charBase>();
	}

	/// <summary>
	/// Called each step with the character's current action: a hit, a jump, a fall or death lets
	/// go of the wall.
	/// </summary>
	public void TriggerClimbingStartEnd( attAction curAtt )
	{
		if( !_isClimbingAction || _obj == null )
			return;

		if( _obj._isDeath || _obj._isDmgAnimPlay )
		{
			Release( 0 );
			return;
		}
		if( curAtt != null && curAtt._isPlay && ( curAtt._type & ( AttackType.Jump | AttackType.Fall ) ) != 0 )
			Release( 0 );
	}

	/// <summary>
	/// Called each step while the character plays no attack: catches a wall, and runs the grab
	/// and the climb over the top.
	/// </summary>
	public void SetClimbingStartEnd( float dTime )
	{
		if( _obj == null || _obj._isDeath )
			return;

		if( _climbingSetType == 1 )
		{
			_advTime += dTime;
			FaceWall();
			if( _advTime >= _startTime )
			{
				_climbingSetType = 0;
				_enforceStClimbing = false;
			}
			return;
		}

		if( _climbingSetType == 2 )
		{
			_advTime += dTime;
			float t = _endTime > 0f ? _advTime / _endTime : 1f;
			if( t > 1f )
				t = 1f;
			_obj.transform.position = Vector3.Lerp( _endFrom, _endTo, t );
			if( t >= 1f )
				Release( -1 );
			return;
		}

		if( _isClimbingAction )
		{
			RaycastHit hit;
			if( !FindWall( _onCollBodyNormal, out hit ) )
			{
				// The wall has ended: over the top.
				_climbingSetType = 2;
				_enforceStClimbing = true;
				_advTime = 0f;
				_endFrom = _obj.transform.position;
				_endTo = _endFrom + gu._v3up * _endHeight + _onCollBodyNormal * _endForward;
				StopBody();
				PlayClimbAction();
				return;
			}
			_onCollBodyNormal = FlatInto( hit.normal );

			// Walking away from the wall with the feet on the ground lets go.
			if( _isGround && _obj._inputDir != gu._v3zero && Vector3.Dot( _obj._inputDir, _onCollBodyNormal ) < 0f )
				Release( 0 );
			return;
		}

		if( _climbingSetType == -1 )
		{
			if( !_isGround )
				return;
			_climbingSetType = 0;
		}

		if( !_isGround || _obj._inputDir == gu._v3zero )
			return;

		RaycastHit wall;
		if( !FindWall( _obj._inputDir, out wall ) )
			return;
		// Only a standing wall faced nearly head on is climbed.
		if( Mathf.Abs( wall.normal.y ) > 0.5f || Vector3.Dot( _obj._inputDir.normalized, wall.normal ) > -0.7f )
			return;

		_onCollBodyNormal = FlatInto( wall.normal );
		_isClimbingAction = true;
		_isPlay = true;
		_climbingSetType = 1;
		_enforceStClimbing = true;
		_advTime = 0f;
		StopBody();
		PlayClimbAction();
	}

	/// <summary>
	/// A wall of the climbing layers within _wallDist of the body, in direction dir, at the body's
	/// centre height.
	/// </summary>
	bool FindWall( Vector3 dir, out RaycastHit hit )
	{
		dir.y = 0f;
		gu._tmpV3 = _obj.transform.position;
		gu._tmpV3.y += _obj._centerPos.y;
		return Physics.Raycast( gu._tmpV3, dir.normalized, out hit, _obj._radius + _wallDist, _climbLayerMask );
	}

	static Vector3 FlatInto( Vector3 normal )
	{
		normal.y = 0f;
		return -normal.normalized;
	}

	void FaceWall()
	{
		if( _onCollBodyNormal == gu._v3zero )
			return;
		_obj.transform.rotation = Quaternion.LookRotation( _onCollBodyNormal );
		if( _obj._moveRigid != null )
		{
			_obj._moveRigid._facingDir = _obj._moveRigid._curVecAngle = _onCollBodyNormal;
			_obj._moveRigid._curAngle = _obj.transform.rotation.eulerAngles.y;
		}
	}

	void StopBody()
	{
		if( _obj.rigidbody != null )
			_obj.rigidbody.velocity = gu._v3zero;
	}

	void PlayClimbAction()
	{
		if( _obj._attMgr == null )
			return;
		attAction act = _obj._attMgr.FindAction( AttackType.ClimbStEd );
		if( act != null )
			_obj.EnforceAction( act );
	}

	void Release( int setType )
	{
		_isClimbingAction = false;
		_isPlay = false;
		_enforceStClimbing = false;
		_climbingSetType = setType;
	}
}
