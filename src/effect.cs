using UnityEngine;

/// <summary>
/// One effect an action, a hit, a death or a trap shows (attAction._effect, coll._attEffect,
/// dmgEffEle, struBase._effect): what it is (_type: a particle effect, a child effect, a bullet,
/// a mesh effect, a camera quake, ...), the prefab it is made from, when it starts after the
/// action (_time, seconds at speed 1), and where: at _pos and _rot from the character (turned
/// with it when _localDir is set) or from _bone. _scale, _speed and _iValue go to the effect
/// object (particleBase.Init: x scales the particle size, y delays it). The callers place it
/// through effManager.effect.
/// </summary>
[System.Serializable]
public class effect
{
	public objectType		_type;
	public float			_time;

	public GameObject		_prefabObj;
	/// <summary>
	/// The prefab by name, in the "effect" bundle unless it names its own; loaded once, when
	/// _prefabObj is not set.
	/// </summary>
	public bundleEleName	_prefabName;

	public Transform		_bone;
	public bool				_boneFollow;
	public bool				_ignBoneDir;
	public bool				_localDir;
	public Vector3			_pos;
	/// <summary>
	/// Euler angles of the effect, from the character or the bone.
	/// </summary>
	public Vector3			_rot;
	public Vector3			_scale;
	public float			_speed = 1f;
	public int				_iValue;
	public float			_fValue;

	/// <summary>
	/// A hit effect with this flag is shown once per attack, however many targets the attack
	/// hits; _curAttID remembers the attack it was last shown for.
	/// </summary>
	public bool				_AttHitOnce;
	[System.NonSerialized]
	public int				_curAttID;
	/// <summary>
	/// Hit effect turned to the front or back of the attacker, after the side the target is on.
	/// </summary>
	public bool				_alignFrontBack;
	/// <summary>
	/// Hit effect placed from the attacker (as an action effect is) instead of at the hit point.
	/// </summary>
	public bool				_dmgForwardDir;
	/// <summary>
	/// Blood: not shown for a hit that does no damage.
	/// </summary>
	public bool				_dmgBlood;

	public GameObject GetPrefabObj()
	{
		if( _prefabObj == null && _prefabName != null && _prefabName.IsValid() )
			_prefabObj = (GameObject)wwwManager.Load( _prefabName.GetBundle( "effect" ), _prefabName._name, wwwLoadType.gameObject );
		return _prefabObj;
	}

	public Quaternion GetRot()
	{
		return Quaternion.Euler( _rot );
	}
}
