using UnityEngine;

/// <summary>
/// A mesh effect (a slash, a ring, a trail shape): it lives _lifeTime seconds at speed 1, and
/// over that life its renderers' colour alpha follows _alpha and its scale follows _scale (both
/// read at the share of the life gone, 0 to 1; a curve without keys leaves the value alone).
/// Made on its own (effManager) it follows its bone or its character as asked and removes
/// itself at the end; as part of a particle effect (particleBase) it is placed and removed with
/// that effect and only hides at the end of its own life.
/// </summary>
public class effectMesh1 : MonoBehaviour
{
	public float			_lifeTime = 1f;
	public AnimationCurve	_alpha;
	public AnimationCurve	_scale;
	public string			_colorName = "_TintColor";

	[System.NonSerialized]
	public charBase			_obj;

	private Transform		_bone;
	private Vector3			_pos;
	private float			_speed = 1f;
	private bool			_inParticle;
	private float			_advTime;

	private Vector3			_orgScale;
	private Renderer[]		_renderers;
	private Color[]			_orgColor;

	//-------------------------------------------------

	void Awake()
	{
		_orgScale	= transform.localScale;
		_renderers	= GetComponentsInChildren<Renderer>();
		_orgColor	= new Color[_renderers.Length];
		for( int i = 0; i < _renderers.Length; i++ )
			_orgColor[i] = _renderers[i].material.GetColor( _colorName );
	}

	/// <summary>
	/// pos is the offset from the bone, or from the character when it follows the character;
	/// speed scales how fast the life runs. inParticle marks a mesh that is part of a particle
	/// effect.
	/// </summary>
	public void Init( charBase obj, Vector3 pos, bool localDir, bool follow, Transform bone, float speed, bool inParticle )
	{
		_obj		= obj;
		_pos		= pos;
		_bone		= bone;
		_speed		= speed;
		_inParticle	= inParticle;
		_advTime	= 0f;

		if( inParticle )
			return;

		// Without a bone, a following mesh rides on the character; with localDir it keeps the
		// place and turn it was made with, otherwise it sits at the offset with its own turn.
		if( follow && bone == null && obj != null )
		{
			if( localDir == false )
			{
				gu._tmpQ = transform.localRotation;
				transform.parent = obj.transform;
				transform.localPosition = pos;
				transform.localRotation = gu._tmpQ;
			}
			else
			{
				transform.parent = obj.transform;
			}
		}
	}

	void LateUpdate()
	{
		_advTime += gu._deltaTime * _speed;
		if( _advTime >= _lifeTime )
		{
			if( _inParticle )
			{
				foreach( Renderer r in _renderers )
					r.enabled = false;
				enabled = false;
			}
			else
			{
				DestroyImmediate( gameObject );
			}
			return;
		}

		if( _bone != null )
			transform.position = _bone.position + _pos;

		float t = _lifeTime > 0f ? _advTime / _lifeTime : 1f;
		if( _alpha != null && _alpha.length > 0 )
		{
			float a = _alpha.Evaluate( t );
			for( int i = 0; i < _renderers.Length; i++ )
			{
				gu._tmpC = _orgColor[i];
				gu._tmpC.a *= a;
				_renderers[i].material.SetColor( _colorName, gu._tmpC );
			}
		}
		if( _scale != null && _scale.length > 0 )
			transform.localScale = _orgScale * _scale.Evaluate( t );
	}
}
