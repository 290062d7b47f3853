using UnityEngine;

/// <summary>
/// One effect queued in effManager: who asked for it, the attack it belongs to (_id), what and
/// where, and the time left before it appears. The delay runs on the owner's clock scaled by
/// its _charSpdStiff, as sndEle's does, so a slowed or stiffened character also delays its
/// effects. An entry leaves the list once its effect has appeared; the effect object then lives
/// on its own (particleBase, effectMesh1).
/// </summary>
public class effEle
{
	public charBase		_obj;
	public int			_id;
	public objectType	_type;
	public float		_time;
	public GameObject	_prefab;
	public Transform	_bone;
	public bool			_localDir;
	public bool			_ignBoneDir;
	public bool			_boneFollow;
	public Vector3		_pos;
	public Quaternion	_rot;
	public Vector3		_scale;
	public float		_speed;
	public int			_iValue;
	public float		_fValue;
	public bool			_setPos;

	public effEle( charBase obj, int id, objectType type, float time, GameObject prefab, Transform bone, bool localDir, bool ignBoneDir, bool boneFollow,
					Vector3 pos, Quaternion rot, Vector3 scale, float speed, int iValue, float fValue, bool setPos )
	{
		_obj		= obj;
		_id			= id;
		_type		= type;
		_time		= time;
		_prefab		= prefab;
		_bone		= bone;
		_localDir	= localDir;
		_ignBoneDir	= ignBoneDir;
		_boneFollow	= boneFollow;
		_pos		= pos;
		_rot		= rot;
		_scale		= scale;
		_speed		= speed;
		_iValue		= iValue;
		_fValue		= fValue;
		_setPos		= setPos;
	}

	/// <summary>
	/// True when the entry is done and can leave the list.
	/// </summary>
	public bool Update( bool fixedUpdate )
	{
		// An effect whose owner is gone is dropped before it appears.
		if( _obj == null )
			return true;

		float deltaTime = fixedUpdate ? _obj.getFixedDeltaTime() : _obj.getDeltaTime();
		_time -= deltaTime * _obj._charSpdStiff;
		if( _time > 0f )
			return false;

		Create();
		return true;
	}

	void Create()
	{
		Quaternion objRot = _obj.transform.rotation;
		bool turn = _localDir && _type != objectType.bullet;

		// With setPos the position and turn are taken from the character as it is now; otherwise
		// the caller gave them in the world. A bone's position is always taken now.
		Vector3 pos = _pos;
		Quaternion rot = _rot;
		if( _setPos )
		{
			if( turn )
			{
				pos = objRot * pos;
				rot = objRot * rot;
			}
			if( _bone == null )
				pos += _obj.transform.position;
		}
		if( _bone != null )
		{
			pos += _bone.position;
			if( !_ignBoneDir )
				rot = _bone.rotation * _rot;
		}

		if( _type == objectType.quake || _type == objectType.quakePlayer )
		{
			// quakePlayer shakes the camera only for the character the camera is on.
			if( _type == objectType.quake || _obj.IsSelectObj() )
				effManager.Quake( _fValue, _iValue * 0.001f );
			return;
		}

		if( _prefab == null )
			return;

		GameObject effObj = (GameObject)Object.Instantiate( _prefab, pos, rot );

		// Effects of an attack stop when their owner is hit.
		bool objChild = _id > 0;
		bool boneChild = _bone != null && _boneFollow;
		Transform bone = _boneFollow ? _bone : null;
		// particleBase keeps a bone effect at the bone plus this offset, and places an effect that
		// follows the character at this offset from it.
		Vector3 offset = pos - ( _bone != null ? _bone.position : _obj.transform.position );
		if( _setPos && _bone == null && !turn )
			offset = _pos;

		if( _type == objectType.effectChild )
			effObj.transform.parent = _obj.transform;

		if( _type == objectType.effectMesh1 || _type == objectType.effectMeshChild1 )
		{
			// The child kind always moves with the character.
			effectMesh1 mesh = effObj.GetComponentInChildren<effectMesh1>();
			if( mesh != null )
				mesh.Init( _obj, offset, _localDir, _boneFollow || _type == objectType.effectMeshChild1, bone, _speed, false );
			return;
		}

		GameObject target = null;
		if( _type == objectType.bullet || _type == objectType.guidedWeapon )
		{
			EffectSettings shot = effObj.GetComponent<EffectSettings>();
			if( _type == objectType.bullet )
			{
				if( _obj._targetObj != null )
					target = _obj._targetObj.gameObject;
			}
			else if( SceneGame._game != null )
			{
				// A guided weapon looks for its own target around where it starts, within _fValue
				// metres (12 when not given, as the drones' shots do).
				charBase enemy = SceneGame._game.GetEnemyGuidedWeapon( _obj, pos, _fValue > 0f ? _fValue : 12f, true );
				if( enemy != null )
					target = enemy.gameObject;
			}
			if( shot != null )
			{
				shot.Target = target;
				shot._shootDir = rot * gu._v3forward;
			}
		}

		particleBase particle = effObj.GetComponent<particleBase>();
		if( particle != null )
			particle.Init( _obj, bone, offset, _localDir, _boneFollow, _scale, _speed, objChild && _type != objectType.bullet && _type != objectType.guidedWeapon, boneChild, _iValue, target );
	}
}
