using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hit volume of an attack: a sphere of _radius at _pos from the attacker (turned with it), or
/// from _transform (a bone of the attacker) when that is set, that hits for _collDuration seconds
/// from its start. The settings are an attack's trigger (attAction._trigger, a collType); a live
/// volume (collManager.coll) copies them from the trigger it is made from, and the damage code
/// reads them from it: the damage kind and knock-back (_dmgType, _collForce, _collWeight, the
/// direction flags, _collDuration also as the knock-back time), the status it infects, the hit
/// effects and sounds.
/// Each step the volume's clock runs on the attacker's clock; from its start it tests the
/// characters of the other teams, and each one it touches gets the hit (dmgAction.SetDamage)
/// once for the attack (its damage id goes into the attack's _dmgID, and comes out again when the
/// volume ends, so the attack's next volume can hit it again). A bullet hits one character and
/// ends. The first volume of an attack opens 0.1 s early (_preStart); a touch in that window does
/// no damage but lets the tutorial count a counter (introChar.SetCounter).
/// </summary>
[System.Serializable]
public class coll
{
	[System.Serializable]
	public class dmgEffTypeEle
	{
		public dmgEffType	_type;
		/// <summary>
		/// The effect is placed at this bone of the hit character instead of at the hit point.
		/// </summary>
		public Transform	_bone;
		public float		_time;
	}

	[System.Serializable]
	public class dmgSndTypeEle
	{
		public dmgSndType	_type;
		public float		_time;
		public float		_volume;
	}

	// volume
	public Transform		_transform;
	public Vector3			_pos;
	public float			_radius = 0.5f;
	public float			_collDuration = 0.1f;
	public shootType		_shootType;

	// damage
	public DmgType			_dmgType;
	public float			_collForce;
	public float			_collWeight = 1f;
	public bool				_dmgForwardDir;
	public bool				_dmgBackDir;
	public bool				_dmgFollowDir;

	public InfectionType	_infection;
	public float			_infectForce;
	public float			_infectDuration;
	public float			_infectTick;

	// effects and sounds on the hit character
	public bool				_effPosBone;
	public bool				_effDirBone;
	public dmgEffTypeEle[]	_dmgEffType	= new dmgEffTypeEle[0];
	public dmgSndTypeEle[]	_dmgSndType	= new dmgSndTypeEle[0];
	public effect[]			_attEffect	= new effect[0];
	public sound[]			_attSound	= new sound[0];

	/// <summary>
	/// Set on the first trigger of an attack by attAction: where, on the trigger's clock, its
	/// volume opens (0.1 s before _collStart). On a live volume, the same point on its clock.
	/// </summary>
	[System.NonSerialized]
	public float			_preStart;

	// live volume
	[System.NonSerialized]
	public attAction		_att;
	[System.NonSerialized]
	public int				_tPos;
	[System.NonSerialized]
	public int				_attID;
	[System.NonSerialized]
	public Vector3			_addPos;
	[System.NonSerialized]
	public float			_curTime;
	[System.NonSerialized]
	public float			_start;
	[System.NonSerialized]
	public float			_end;
	/// <summary>
	/// The volume's centre in the world, and the way it moved in the last step.
	/// </summary>
	[System.NonSerialized]
	public Vector3			_ePos;
	[System.NonSerialized]
	public Vector3			_ePosDir;

	[System.NonSerialized]
	public bool				_isEnd;

	bool					_setPos;
	List<int>				_hitID;

	public coll()
	{
	}

	/// <summary>
	/// A live volume of att's trigger tPos, for the attack run attID, moved by addPos (in the
	/// attacker's turn) from the trigger's place. Its times are on the attacker's clock at the
	/// attack's speed.
	/// </summary>
	public coll( attAction att, int tPos, int attID, Vector3 addPos )
	{
		_att	= att;
		_tPos	= tPos;
		_attID	= attID;
		_addPos	= addPos;

		collType t = att._trigger[tPos];
		_transform		= t._transform;
		_pos			= t._pos;
		_radius			= t._radius;
		_collDuration	= t._collDuration;
		_shootType		= t._shootType;
		_dmgType		= t._dmgType;
		_collForce		= t._collForce;
		_collWeight		= t._collWeight;
		_dmgForwardDir	= t._dmgForwardDir;
		_dmgBackDir		= t._dmgBackDir;
		_dmgFollowDir	= t._dmgFollowDir;
		_infection		= t._infection;
		_infectForce	= t._infectForce;
		_infectDuration	= t._infectDuration;
		_infectTick		= t._infectTick;
		_effPosBone		= t._effPosBone;
		_effDirBone		= t._effDirBone;
		_dmgEffType		= t._dmgEffType;
		_dmgSndType		= t._dmgSndType;
		_attEffect		= t._attEffect;
		_attSound		= t._attSound;

		float invSpeed = att._attCInvSpeed;
		_start	= t._collStart * invSpeed;
		_end	= _start + t._collDuration * invSpeed;
		// Only the first trigger has an early window: attAction leaves _preStart at 0 on the
		// others, while on the first it is 0.1 s before the start (or 0 for a start under 0.1 s).
		if( t._preStart > 0f || t._collStart < 0.1f )
			_preStart = t._preStart * invSpeed;
		else
			_preStart = _start;

		UpdatePos();
	}

	/// <summary>
	/// One step of the volume; false once it has ended.
	/// </summary>
	public bool Update( bool fixedUpdate )
	{
		if( _att == null || _att._obj == null )
			return false;
		charBase obj = _att._obj;
		// A volume ends with its attacker's death, with a new run of its attack (which starts its
		// own volumes and its own list of hit characters), and when its structure goes to sleep
		// (a trap turned off).
		if( obj._isDeath || _att._curAttID != _attID || ( obj._structure != null && obj._structure._sleep ) )
			return false;

		float deltaTime = fixedUpdate ? obj.getFixedDeltaTime() : obj.getDeltaTime();
		_curTime += deltaTime * obj._charSpdStiff;
		if( _curTime > _end )
			return false;
		if( _curTime < _preStart )
			return true;

		UpdatePos();
		if( SceneGame._game == null )
			return true;

		bool counter = _curTime < _start;
		List<charBase> list = SceneGame._listChar;
		for( int i = 0, cnt = list.Count; i < cnt; i++ )
		{
			charBase o = list[i];
			if( !IsTouch( o ) )
				continue;

			if( counter )
			{
				if( introChar._isRunning && o.IsPlayer() )
					introChar._isRunning.SetCounter( this );
				continue;
			}

			int id = o._dmg.GetID();
			if( _att._dmgID.Contains( id ) )
				continue;
			_att._dmgID.Add( id );
			if( _hitID == null )
				_hitID = new List<int>();
			_hitID.Add( id );

			// An event that keeps the character in its action lets it take the hit without
			// breaking off.
			o._dmg.SetDamage( this, o._collider, o._eventIgnDmg == 1 );

			trapStru trap = obj._structure as trapStru;
			if( trap != null )
				trap.OnDamageEffect( o );

			if( _isEnd || _shootType == shootType.bullet || _shootType == shootType.bullet_ignW )
				return false;
			// SetDamage may have changed the list of characters, so its length is read again.
			cnt = list.Count;
		}
		return true;
	}

	/// <summary>
	/// Gives back the damage ids this volume put in the attack's list.
	/// </summary>
	public void End()
	{
		_isEnd = true;
		if( _hitID == null )
			return;
		foreach( int id in _hitID )
			_att._dmgID.Remove( id );
		_hitID = null;
	}

	void UpdatePos()
	{
		charBase obj = _att._obj;
		Quaternion rot = obj.transform.rotation;
		Vector3 pos = ( _transform != null ? _transform.position : obj.transform.position ) + rot * ( _pos + _addPos );

		_ePosDir = _setPos ? pos - _ePos : gu._v3zero;
		_ePos = pos;
		_setPos = true;
	}

	/// <summary>
	/// A shown character of another team, not lying dead nor on a layer that lets attacks pass
	/// (an invulnerable or lying character), whose body (a capsule of its radius from its feet to
	/// twice its centre height) the sphere reaches.
	/// </summary>
	bool IsTouch( charBase o )
	{
		charBase obj = _att._obj;
		if( o == obj || !o._isAppear || o._isDieLie || o._dmg == null || o._collider == null )
			return false;
		if( o._stat1._team == PV3Team.Neutral || o._stat1._team == obj._stat1._team )
			return false;
		int layer = o.gameObject.layer;
		if( layer != (int)ObjLayer._char && layer != (int)ObjLayer._obj && layer != (int)ObjLayer._obj_air )
			return false;

		Vector3 d = o.transform.position - _ePos;
		float bottom = d.y;
		d.y = 0f;
		float r = _radius + o._radius;
		if( d.sqrMagnitude > r * r )
			return false;
		// bottom is the feet's height over the centre of the sphere.
		if( bottom > _radius || bottom + o._centerPos.y * 2f < -_radius )
			return false;
		return true;
	}
}
