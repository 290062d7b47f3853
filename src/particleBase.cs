/*
 * Runs a spawned particle effect. Awake computes its lifetime, and Init applies owner, bone
 * offset, size, delay and follow settings. Each LateUpdate counts the lifetime down, tracks the
 * bone, and stops emission when the owner is hit again or dies. It also fades out effects whose
 * owner or target is gone and keeps camera-aligned effects placed around their start point.
 * Bone-attached effects raise the owner's _bipActiveCount and lower it when their lifetime
 * destroys them.
 */
using UnityEngine;

public class particleBase : MonoBehaviour
{
	public ParticleSystem	_ps;

	public bool				_isBundleLoad;
	public bool				_isAnimatorBundle;
	public string			_defBundle;

	public float			_addLifeTime;
	public bool				_childMesh;
	public bool				_ignDamage;
	public float			_destroySpeed;

	public Renderer[]		_disable;

	[System.NonSerialized]
	public charBase			_obj;

	private float			_speed = 1.0f;
	private float			_destroyAlpha = 1.0f;

	private Transform		_bone;

	private Vector3			_pos;
	private float			_lifeTime;
	private bool			_boneChild;
	private bool			_isTarget;
	private GameObject		_target;

	[System.NonSerialized]
	public int				_iValue;

	private bool			_IsDmbObjChild;
	private int				_curdmgCount;

	public Vector3			_cameraAlignPos;
	private bool			_isCameraAlign;
	private Vector3			_savePos;

	//-------------------------------------------------

	void Awake()
	{
		// During preloading the component only reports its bundle name and disables itself.
		if(bundleLoader._isPreLoad)
		{
			bundleLoader._preLoadBundle = _defBundle;
			enabled = false;
			return;
		}

		if(_ps == null)
			_ps = GetComponent<ParticleSystem>();

		// A looping system with no extra lifetime never expires (float.MaxValue). Otherwise the
		// lifetime is duration + start lifetime + _addLifeTime, for example 2 + 1 + 0.5 = 3.5.
		_lifeTime = (_ps.loop && _addLifeTime == 0.0f) ? float.MaxValue : (_ps.duration + _ps.startLifetime + _addLifeTime);

		// Any non-zero _cameraAlignPos turns on camera alignment around the spawn position.
		if(_cameraAlignPos != gu._v3zero)
		{
			_isCameraAlign	= true;
			_savePos		= transform.position;
		}

		if(_isBundleLoad == true)
		{
			mtrlBundle[] comps = GetComponentsInChildren<mtrlBundle>();
			foreach(mtrlBundle t in comps)
			{
				t.Init(_defBundle, true);
			}

			if(_isAnimatorBundle == true)
			{
				animatorBundle[] comps1 = GetComponentsInChildren<animatorBundle>();
				foreach(animatorBundle t in comps1)
				{
					t.Init(_defBundle);
				}
			}
		}
	}

	/// <summary>
	/// Places the effect 1.5 times the owner's centre height above its origin and parents it to the
	/// owner.
	/// </summary>
	public void InitHeal(charBase obj)
	{
		_obj			= obj;
		gu._tmpV3		= obj.transform.position;
		gu._tmpV3.y		+= obj._centerPos.y * 1.5f;
		transform.position = gu._tmpV3;
		transform.parent= obj.transform;
	}

	/// <summary>
	/// obj must not be null, because its damage count is read at once. scale.x multiplies the start
	/// size of the root system, or of every nested system when children exist; 0 and 1 leave the
	/// size unchanged. scale.y delays the start, as startDelay for a lone system or as a negative
	/// playback time on each nested system. The damage count snapshot lets emission stop on the
	/// next hit when objChild is set.
	/// </summary>
	public void Init(charBase obj, Transform bone, Vector3 pos, bool localDir, bool follow, Vector3 scale, float speed, bool objChild, bool boneChild, int iValue, GameObject target = null)
	{
		_obj		= obj;
		_bone		= bone;
		_pos		= pos;
		_speed		= speed;

		_IsDmbObjChild
					= objChild;
		_curdmgCount= _obj._dmgCount;

		_boneChild	= boneChild;
		if(_boneChild == true)
			_obj._bipActiveCount++;

		_target		= target;
		if(_target != null)
			 _isTarget = true;

		_iValue		= iValue;
		if(scale.x != 0.0f && scale.x != 1.0f)
		{
			if(transform.childCount == 0)
			{
				_ps.startSize = _ps.startSize * scale.x;
			}
			else
			{
				ParticleSystem[] comps = GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem t in comps)
				{
					t.startSize = t.startSize * scale.x;

					if(scale.y != 0.0f)
						t.time		 = -scale.y;
				}
			}
		}
		else if(scale.y != 0.0f)
		{
			if(transform.childCount == 0)
			{
				_ps.startDelay		 = scale.y;
			}
			else
			{
				ParticleSystem[] comps = GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem t in comps)
				{
					t.time		 = -scale.y;
				}
			}
		}

		if(option_win._disableEffect2 && _disable.Length > 0)
		{
			foreach(Renderer r in _disable) r.enabled = false;
		}

		// Following without a bone reparents the effect to the owner. When localDir is false, the
		// prefab's local rotation is kept and pos becomes the local offset.
		if(follow && bone == null && obj != null)
		{
			if(localDir == false)
			{
				gu._tmpQ = transform.localRotation;
				transform.parent = obj.transform;
				transform.localPosition	= pos;
				transform.localRotation	= gu._tmpQ;
			}
			else
			{
				transform.parent = obj.transform;
			}
		}

		if(_childMesh == true)
		{
			effectMesh1 m = GetComponentInChildren<effectMesh1>();
			if(m != null) m.Init(_obj, pos, localDir, follow, bone, speed, true);
		}
	}

	/// <summary>
	/// Also caps any finite remaining lifetime at 1 so the effect is destroyed soon afterwards.
	/// </summary>
	public void Stop()
	{
		_IsDmbObjChild = false;
		_ps.enableEmission = false;

		if(_lifeTime != float.MaxValue && _lifeTime > 1.0f)
			_lifeTime = 1.0f;
	}

	void LateUpdate()
	{
		// Lifetime drains at _speed times the frame time. Above speed 1, emission stops once the
		// remaining lifetime falls below _speed, and the object is destroyed at -1. For example,
		// at speed 2 emission stops below 2.
		if(_lifeTime != float.MaxValue)
		{
			_lifeTime -= gu._deltaTime * _speed;
			if(_speed > 1.0f)
			{
				if(_lifeTime < _speed)
				{
					_IsDmbObjChild = false;
					_ps.enableEmission = false;
				}

				if(_lifeTime < -1.0f)
				{
					DestroyImmediate(gameObject);

					if(_boneChild == true && _obj != null)
						_obj._bipActiveCount--;

					return;
				}
			}
			else if(_lifeTime < 0.0f)
			{
				DestroyImmediate(gameObject);

				if(_boneChild == true && _obj != null)
					_obj._bipActiveCount--;

				return;
			}
		}

		if(_bone != null)
			gameObject.transform.position = _bone.position + _pos;

		if(_ignDamage == false)
		{
			if(_IsDmbObjChild && _obj != null)
			{
				if(_curdmgCount != _obj._dmgCount || _obj._isDeath == true)
				{
					_IsDmbObjChild = false;
					_ps.enableEmission = false;
				}
			}
		}

		// While the owner is gone or dead, or a required target is missing or inactive, the tint
		// colour and _destroyAlpha drop by _destroySpeed per second. At speed 2 the effect is
		// destroyed after about 0.5 s.
		if(_destroySpeed > 0.0f && _destroyAlpha > 0.0f)
		{
			if(_obj == null || _obj._isDeath == true || (_isTarget == true && (_target == null || _target.activeSelf == false)))
			{
				float value		= gu._deltaTime * _destroySpeed;
				_destroyAlpha  -= value;

				if(_destroyAlpha > 1.0f / 255.0f)
				{
					foreach(Material m in _ps.renderer.materials)
					{
						gu._tmpC = m.GetColor("_TintColor");
						gu._tmpC.r -= value;
						gu._tmpC.g -= value;
						gu._tmpC.b -= value;
						gu._tmpC.a -= value;
						m.SetColor("_TintColor", gu._tmpC);
					}
				}
				else
				{
					_destroyAlpha = 0.0f;
					DestroyImmediate(gameObject);
				}
			}
		}

		// The offset is rotated by the main camera's rotation, so the effect keeps its placement
		// relative to the view.
		if(_isCameraAlign == true && Camera.main != null)
		{
			transform.position = _savePos + Camera.main.transform.rotation * _cameraAlignPos;
		}
	}
}
