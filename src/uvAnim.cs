/*
 * Animates a material's texture offset, texture scale and tint color by evaluating AnimationCurves
 * at an advancing time. Start takes the renderer's material if none is set. It enables offset or
 * scale only when a curve's keys differ in value, and color only when the two colors differ.
 * LateUpdate advances the time, wraps it at _loop and writes only the enabled properties. Init
 * links a character whose speed stiffness can drive the clock, and Rewind restarts it.
 */
using UnityEngine;

public class uvAnim : MonoBehaviour {
	public string				_texName = "_MainTex";
	public string				_colorName = "_TintColor";
	public AnimationCurve		_offsetX;
	public AnimationCurve		_offsetY;
	public AnimationCurve		_scaleX;
	public AnimationCurve		_scaleY;
	public AnimationCurve		_colorCurve;
	public Color				_color;
	public Color				_toColor;
	public float				_speed;
	/// <summary>
	/// Wrap period in curve time; zero or less means no wrapping.
	/// </summary>
	public float				_loop;

	[System.NonSerialized]
	public Material				_material;
	[System.NonSerialized]
	public float				_advTime;
	[System.NonSerialized]
	public float				_alpha = 1f;
	[System.NonSerialized]
	public bool					_useUITime;
	
	charBase					_obj;
	bool						_followStiff;
	bool						_useOffset;
	bool						_useScale;
	bool						_useColor;
	[System.NonSerialized]
	public Color				_curColor;
	Color						_oColor;

	void Start () {
		if(_material == null && this.renderer != null) {
			_material = this.renderer.material;
		}

		// MaxValue marks the first key as unread. Any later key that differs sets the flag, so
		// keys 0, 0, 0.5 enable offsets while a single key or equal keys do not. Y is checked only
		// when X is constant.
		float def = float.MaxValue;
		for(int i=0,imax=_offsetX.length;i<imax;i++) {
			if(def == float.MaxValue) {
				def = _offsetX.keys[i].value;
			}
			else if(def != _offsetX.keys[i].value) {
				_useOffset = true;
				break;
			}
		}
		if(!_useOffset) {
			def = float.MaxValue;
			for(int i=0,imax=_offsetY.length;i<imax;i++) {
				if(def == float.MaxValue) {
					def = _offsetY.keys[i].value;
				}
				else if(def != _offsetY.keys[i].value) {
					_useOffset = true;
					break;
				}
			}
		}
		def = float.MaxValue;
		for(int i=0,imax=_scaleX.length;i<imax;i++) {
			if(def == float.MaxValue) {
				def = _scaleX.keys[i].value;
			}
			else if(def != _scaleX.keys[i].value) {
				_useScale = true;
				break;
			}
		}
		if(!_useScale) {
			def = float.MaxValue;
			for(int i=0,imax=_scaleY.length;i<imax;i++) {
				if(def == float.MaxValue) {
					def = _scaleY.keys[i].value;
				}
				else if(def != _scaleY.keys[i].value) {
					_useScale = true;
					break;
				}
			}
		}

		if(_color != _toColor) {
			_useColor = true;
		}
	}

	public void Init(charBase obj, bool followStiff) {
		_obj = obj;
		_followStiff = followStiff;
	}

	public void Rewind(float stTime) {
		this.enabled = true;
		// A negative start delays the curves; with stTime 0.2 they reach time 0 after 0.2 divided
		// by _speed seconds.
		_advTime = -stTime;
	}


	void LateUpdate () {
		// The character's own clock is used only when its stiffness differs from 1.
		if(_followStiff && _obj != null && _obj._charSpdStiff != 1f) {
			_advTime += _obj.getDeltaTime() * _obj._charSpdStiff * _speed;
		}
		else {
			_advTime += (_useUITime ? gu._uiDeltaTime2 : gu._deltaTime) * _speed;
		}
		// Subtracted once per frame, e.g. loop 2 and time 2.1 gives 0.1.
		if(_loop > 0 && _advTime >= _loop) {
			_advTime -= _loop;
		}

		if(_useOffset) {
			gu._tmpV2.x = _offsetX.Evaluate(_advTime);
			gu._tmpV2.y = _offsetY.Evaluate(_advTime);
			_material.SetTextureOffset(_texName, gu._tmpV2);
		}
		if(_useScale) {
			gu._tmpV2.x = _scaleX.Evaluate(_advTime);
			gu._tmpV2.y = _scaleY.Evaluate(_advTime);
			_material.SetTextureScale(_texName, gu._tmpV2);
		}

		_curColor = _useColor ? Color.Lerp(_color, _toColor, _colorCurve.Evaluate(_advTime)) : _color;
		_curColor.a *= _alpha;
		// The color is sent only when changed; _oColor starts as the default color, so the first
		// differing color is always written.
		if(_curColor != _oColor) {
			_oColor = _curColor;
			_material.SetVector(_colorName, _curColor);
		}
	}
}
