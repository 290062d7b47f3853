/*
 * Animates one pop-up over a normalised time from 0 to 1. Each frame it scales itself and sets its
 * colour alpha from the spawner's curves, and it can follow a linked character before releasing
 * it. Its glyph children copy _scale and _color from it and free themselves once _enable turns
 * false.
 */
using UnityEngine;

public class spriteNumberP : MonoBehaviour {

	[System.NonSerialized] public spriteNumber _sprNum;
	[System.NonSerialized] public bool _enable;

	[System.NonSerialized] public Color _color;
	[System.NonSerialized] public Vector3 _scale;
	Vector3 _scaleG;
	float _scaleV;

	[System.NonSerialized] public Vector3 _pos;
	Vector3 _orgPos;
	float _speed;
	float _advTime;

	[System.NonSerialized] public charBase _linkObj;
	float _linkTime;
	float _linkDec;
	bool _useLinkDec;

	void Start() {
		transform.parent = SceneBase._base._dummyObj.transform;
	}
	public void Init( spriteNumber sprNum, charBase linkObj, float linkTime, Vector3 pos, float scaleV, float speed, Color color) {
		_sprNum = sprNum;
		_scale = gu._v3one;
		_scaleG = gu._v3one;
		_scaleV = scaleV;
		_advTime = 0;
		_speed = speed;

		_color = color;
		_color.a = 0;

		_linkObj = linkObj;
		_linkTime = _linkObj == null ? 0 : linkTime;
		// A negative linkTime follows for its magnitude and then eases off via _linkDec instead of
		// detaching at once.
		if(_linkTime < 0) {
			_linkTime = -linkTime;
			_useLinkDec = true;
		}
		_linkDec = 0;

		_orgPos = _pos = pos;
		if(_sprNum._usePosY && _linkObj != null) {
			_orgPos.y += _linkObj.transform.position.y;
		}

		_enable = true;
		gameObject.SetActive(true);
	}

	void Update () {
		if(!_enable) {
			gameObject.SetActive(false);
			return;
		}

		// Lifetime is 1 / _speed seconds; a speed of 2 ends the pop-up after 0.5 s.
		_advTime += gu._deltaTime * _speed;
		if(_advTime > 1.0f) {
			_enable = false;
			return;
		}
		float a = _sprNum._curveScale.Evaluate(_advTime);
		_scale.x = _scale.y = a * _scaleV;
		// Own scale blends from _scaleP * _scaleV toward 1: with _scaleP 0.5, _scaleV 1 and a
		// curve value of 0.4, it is 0.5 + 0.4 * 0.5 = 0.7.
		a *= 1.0f - _sprNum._scaleP * _scaleV;
		_scaleG.x = _scaleG.y = _sprNum._scaleP * _scaleV;
		_scaleG.x += a;
		_scaleG.y += a;
		transform.localScale = _scaleG;
		_color.a = _sprNum._curveAlpha.Evaluate(_advTime);

		if(_linkDec > 0) {
			// Ease-off lasts 0.25 s with _usePosY and 0.0625 s without; squaring _linkDec makes
			// the pull fade quickly.
			_linkDec -= gu._deltaTime * (_sprNum._usePosY ? 4 : 16);
			if(_linkDec < 0) {
				_linkDec = 0;
				_linkObj = null;
			}
		}
		if(_sprNum._usePosY) {
			if(_linkObj != null) {
				if(_linkDec == 0) {
					_pos = _linkObj.transform.position;
				}else {
					_pos += (_linkObj.transform.position - _pos) * _linkDec * _linkDec;
				}
			}
			_pos.y = _orgPos.y + _sprNum._posP * _sprNum._curvePosY.Evaluate(_advTime);
			transform.position = _pos;
		}else if(_linkObj != null) {
			if(_linkDec == 0) {
				transform.position = _linkObj.transform.position + _orgPos;
			}else {
				_pos += (_linkObj.transform.position + _orgPos - _pos) * _linkDec * _linkDec;
				transform.position = _pos;
			}
		}

		if(_linkTime > 0) {
			_linkTime -= gu._deltaTime;
			if(_linkTime < 0) {
				_linkTime = 0;
				if(_useLinkDec && _linkObj != null) {
					_linkDec = 1.0f;
					if(!_sprNum._usePosY) {
						_pos = _linkObj.transform.position + _orgPos;
					}
				}else {
					_linkTime = 0;
					_linkObj = null;
				}
			}
		}
	}
}
