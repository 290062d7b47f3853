/*
 * Each LateUpdate samples _alphaCurve at an advancing time, scales it by _amplify and writes it to
 * the material float named _setFloat.
 */
using UnityEngine;

public class mtrlAdvFloat : MonoBehaviour {
	public particleBase		_partBase;
	public bool				_lowestDisable = true;

	public float			_speed;
	public float			_destroySpeed;
	public float			_amplify;
	public AnimationCurve	_alphaCurve;
	public string			_setFloat;

	private float	_advTime;
	private float	_destroyAdv;
	private bool	_endbled	= true;

	//------------------------------------------------
	void LateUpdate () {
		float a = _alphaCurve.Evaluate( _advTime ) * _amplify;

		// Once the particle's _obj is gone, the value fades by _destroySpeed and is clamped at
		// zero.
		if ( _partBase != null && _partBase._obj == null ) {
			_destroyAdv += gu._deltaTime * _destroySpeed;
			a -= _destroyAdv * _amplify;
			if ( a < 0f ) a = 0f;
		}

		gameObject.renderer.material.SetFloat( _setFloat, a );
		_advTime += gu._deltaTime * _speed;

		if ( false != _lowestDisable ) {
			// Values at or below two 8-bit steps (about 0.0078) hide the renderer, and _endbled
			// skips redundant toggles.
			const float _LOWEST_VALUE = ( 1f / 255f ) * 2f;
			if ( a > _LOWEST_VALUE ) {
				if ( false == _endbled ) gameObject.renderer.enabled = _endbled = true;
			} else {
				if ( false != _endbled ) gameObject.renderer.enabled = _endbled = false;
			}
		}
	}
}
