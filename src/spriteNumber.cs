/*
 * Spawns floating number pop-ups from pools. CreateNumberObject builds per-glyph data from the
 * atlas and pre-creates spriteNumberP parents and spriteNumberC children. Each CreateNumber call
 * then claims one free parent for the string and one free child per visible character. Children
 * read _data through their back-reference, and parents read the curves and tuning fields each
 * frame. CreateNumberObject must run before CreateNumber, since only it builds the pools and
 * _data.
 */
using UnityEngine;

public class spriteNumber : MonoBehaviour {

	public const float _dmgFollowTime = -0.1f;
	public const float _expFollowTime = -0.2f;
	public const float _goldFollowTime = 0;

	public const float _expOtherScale = 0.75f;
	public const float _goldOtherScale = 0.8f;

	public string _atlasBundleName = "atlas_ui_01";

	public AnimationCurve _curveAlpha;
	public AnimationCurve _curveScale;
	public AnimationCurve _curvePosY;
	public bool _usePosY;

	public int _numSpr;
	public Color _color1;
	public Color _color2;
	public float _scale;
	public float _speed;
	public float _aw;
	public float _space;
	public float _scaleP;		//SubScale
	public float _posP;

	float _ahw;
	[System.NonSerialized] public AtlasSpriteEle[] _data;
	spriteNumberP[] _sprNumP;			// object count
	spriteNumberC[] _sprNumC;			// object count * object length
	float _zOrder;
	Vector3 _zOrderV;

	public void Edit_Reset() {
		_curveAlpha = AnimationCurve.Linear(0, 0,1, 1);
		_curveScale = AnimationCurve.Linear(0, 0,1, 1);
		_curvePosY = AnimationCurve.Linear(0, 0,1, 0);
	}
	public void Edit_Align() {
		Keyframe[] keyFrame = new Keyframe[_curveAlpha.keys.Length];
		for(int i = 0, iEnd = keyFrame.Length ; i < iEnd ; i++) {
			keyFrame[i] = _curveAlpha.keys[i];
			// Rounds non-negative values to the nearest 0.05: a time of 0.37 gives (int)7.9 = 7,
			// so 0.35.
			keyFrame[i].time = (int)(keyFrame[i].time * 20 + 0.5f) * 0.05f;
			keyFrame[i].value = (int)(keyFrame[i].value * 20 + 0.5f) * 0.05f;
		}
		_curveAlpha = new AnimationCurve(keyFrame);

		keyFrame = new Keyframe[_curveScale.keys.Length];
		for(int i = 0, iEnd = keyFrame.Length ; i < iEnd ; i++) {
			keyFrame[i] = _curveScale.keys[i];
			keyFrame[i].time = (int)(keyFrame[i].time * 20 + 0.5f) * 0.05f;
			keyFrame[i].value = (int)(keyFrame[i].value * 20 + 0.5f) * 0.05f;
		}
		_curveScale = new AnimationCurve(keyFrame);

		keyFrame = new Keyframe[_curvePosY.keys.Length];
		for(int i = 0, iEnd = keyFrame.Length ; i < iEnd ; i++) {
			keyFrame[i] = _curvePosY.keys[i];
			keyFrame[i].time = (int)(keyFrame[i].time * 20 + 0.5f) * 0.05f;
			keyFrame[i].value = (int)(keyFrame[i].value * 20 + 0.5f) * 0.05f;
		}
		_curvePosY = new AnimationCurve(keyFrame);
	}

	void Start() {
		// Only the spawner is deactivated; the pooled objects are separate root GameObjects, so
		// they keep running.
		gameObject.SetActive(false);
	}
	public void CreateNumberObject( float pixelScale, Quaternion camRot) {
		atlas atl = GetComponent<atlas>();
		if(atl == null) {
			return;
		}
		SmoothMoves.TextureAtlas texAtlas = TextureResolutionManager._this.GetAtlas(_atlasBundleName);
		
		_data = new AtlasSpriteEle[atl.textureSelectList.Count];
		for( int i = 0; i < atl.textureSelectList.Count; ++i) {
			SmoothMoves.TextureSelect ts = atl.textureSelectList[i];
			if(ts.atlas == null) ts.atlas = texAtlas;
			
			_data[i] = new AtlasSpriteEle();
			_data[i].SetEle( ts.atlas, ts.textureGUID, pixelScale * _scale, atlasUVType.Default, atlasUVNum.Default);
			// Glyph width is the UV width times the texture width times 0.0078125; CreateNumber
			// uses it for every horizontal step.
			_data[i]._width = _data[i]._uv.width * 0.0078125f *  ts.atlas.material.mainTexture.width;
		}

		_ahw = _aw * 0.5f;
		// Direction along which _zOrder pushes each new pop-up, so overlapping ones are separated
		// in depth.
		_zOrderV = camRot * gu._v3forward;

		_sprNumP = null;
		_sprNumP = new spriteNumberP[_numSpr];
		_sprNumC = null;
		_sprNumC = new spriteNumberC[_numSpr * 4];			// max num is 4
		for(int i = 0, iEnd = _sprNumP.Length ; i < iEnd ; i++) {
			GameObject go = new GameObject("N");
			_sprNumP[i] = go.AddComponent<spriteNumberP>();
		}

		for(int i = 0, iEnd = _sprNumC.Length ; i < iEnd ; i++) {
			GameObject go = new GameObject("V");
			_sprNumC[i] = go.AddComponent<spriteNumberC>();
			_sprNumC[i].Init(this);
		}
	}

	/// <summary>
	/// Align 0 centres the string on pos, -1 shifts it to the left of pos, and other values start
	/// at pos. Each character becomes an index into _data, so only digits, spaces and the commented
	/// symbols may appear.
	/// </summary>
	public void CreateNumber( charBase linkObj, float linkTime, Vector3 pos, float scaleV, string strNum, int align, bool useColor2) {
		if(uim._this.GetCamera().IsOn() == false) {
			return;
		}
		int strNumLength = strNum.Length;

		bool isFull = false;
		spriteNumberP sprNumParent = null;
		// Takes the first free parent but keeps scanning, so isFull tells whether any pop-up is
		// still active.
		for(int i = 0, iEnd = _sprNumP.Length ; i < iEnd ; i++) {
			if(_sprNumP[i]._enable) {
				isFull = true;
				continue;
			}
			if(sprNumParent == null) {
				_sprNumP[i].Init( this, linkTime != 0 ? linkObj : null, linkTime, pos, scaleV, _speed, useColor2 ? _color2 : _color1);
				sprNumParent = _sprNumP[i];
			}
		}
		if(sprNumParent == null) {
			return;
		}

		// The world position now lives in the parent; from here pos is the glyph offset local to
		// that parent.
		pos = gu._v3zero;
		// Successive calls step the depth offset down by 0.01; once it passes -0.1, or when no
		// pop-up is alive, it restarts at 0.
		if(isFull == false || _zOrder < _dmgFollowTime) {
			_zOrder = 0;
		}
		pos = _zOrderV * _zOrder;
		_zOrder -= 0.01f;

		// First pass finds the start x: one glyph of width 0.5 with _aw 0.1, scaleV 1 and align 0
		// starts at 0.05 - 0.30 = -0.25, and the second pass then centres it at 0.05.
		if(align == 0 || align == -1) {
			pos.x += _ahw * scaleV;
			for(int i = 0 ; i < strNumLength ; i++) {
				int num = (int)strNum[i];
				if(num == 32) {
					pos.x -= _space * scaleV;
					continue;
				}else if(num == 44) {		// ','
					num = 10;
				}else if(num == 43) {		// '+'
					num = 11;
				}else if(num == 45) {		// '-'
					num = 12;
				}else if(num == 109) {		// 'm'
					num = 13;
				}else if(num == 37) {		// '%'
					num = 14;
				}else if(num == 40) {		// '('
					num = 15;
				}else if(num == 41) {		// ')'
					num = 16;
				}else {
					num -= 48;
				}

				if(align == 0) {
					pos.x -= (_data[num]._width * 0.5f + _ahw) * scaleV;
				}else {
					pos.x -= (_data[num]._width + _ahw) * scaleV;
				}
			}
		}

		for(int i = 0 ; i < strNumLength ; i++) {
			int num = (int)strNum[i];
			if(num == 32) {
				pos.x += _space * scaleV;
				continue;
			}else if(num == 44) {		// ','
				num = 10;
			}else if(num == 43) {		// '+'
				num = 11;
			}else if(num == 45) {		// '-'
				num = 12;
			}else if(num == 109) {		// 'm'
				num = 13;
			}else if(num == 37) {		// '%'
				num = 14;
			}else if(num == 40) {		// '('
				num = 15;
			}else if(num == 41) {		// ')'
				num = 16;
			}else {
				num -= 48;
			}

			bool isSet = false;
			for(int j = 0, jEnd = _sprNumC.Length ; j < jEnd ; j++) {
				if(_sprNumC[j]._enable){
					continue;
				}
				// Advances by half the glyph width plus half the gap on each side of the child's
				// centre.
				float ax = (_data[num]._width * 0.5f + _ahw) * scaleV;
				pos.x += ax;
				_sprNumC[j].Init( sprNumParent, pos, num);
				pos.x += ax;
				isSet = true;
				break;
			}
			// Child pool exhausted: the remaining characters are not shown.
			if(!isSet) {
				return;
			}
		}
	}
	public void CreateNumber( charBase linkObj, float linkTime, Vector3 pos, float scaleV, int num, int align = 0, bool useColor2 = false) {
		if(uim._this.GetCamera().IsOn() == false) {
			return;
		}
		CreateNumber( linkObj, linkTime, pos, scaleV, gu.NumToStr((float)num), align, useColor2);
	}
	public void CreateNumber( charBase obj, float linkTime, float scaleV, float ay, string strNum, int align = 0) {
		if(uim._this.GetCamera().IsOn() == false) {
			return;
		}
		// Height is capped at 2, so with _height1 3 and ay 0.3 the number starts 2.3 up.
		float f = obj._height1 > 2.0f ? 2.0f : obj._height1;
		Vector3 pos = linkTime != 0 ? gu._v3zero : obj.transform.position;
		pos.y += f + ay;
		// Each pop-up already on obj at the same spot pushes the new one up by ay * scaleV and
		// shrinks it by 0.15, repeating until the spot is free.
		if(ay != 0) {
			bool isOverlap = true;
			while(isOverlap) {
				isOverlap = false;
				foreach(spriteNumberP s in _sprNumP)
				{
					if(s._linkObj == obj && s._pos == pos) {
						pos.y += ay * scaleV;
						scaleV -= 0.15f;
						isOverlap = true;
						break;
					}
				}
			}
		}
		CreateNumber( linkTime != 0 ? obj : null, linkTime, pos, scaleV, strNum, align, (obj._proto._team == 1 ? true : false));
	}
	public void CreateNumber( charBase obj, float linkTime, float scaleV, float ay, int num, int align) {
		if(uim._this.GetCamera().IsOn() == false) {
			return;
		}
		CreateNumber(obj, linkTime, scaleV, ay, gu.NumToStr((float)num), align);
	}
}
