/*
 * Renders one glyph of a pop-up as a camera-facing mesh. It is re-attached under a spriteNumberP
 * parent while shown and returned to the scene's dummy object when that parent finishes. _enable
 * marks it busy for the spawner's pool scan.
 */
using UnityEngine;

public class spriteNumberC : MonoBehaviour {

	[System.NonSerialized] public bool _enable;
	spriteNumber _sprNum;
	spriteNumberP _parent;
	MeshFilter _meshFilter;
	MeshRenderer _meshRenderer;

	int _idx;
	Color _oc = gu._colorWhite;

	void Start () {
		_meshFilter = gameObject.AddComponent<MeshFilter>();
		_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		_meshRenderer.castShadows = _meshRenderer.receiveShadows = false;

		// Initial mesh only; Init overwrites its vertices and UVs and relies on Start having
		// already added these components.
		_meshFilter.mesh = _sprNum._data[0]._mesh;
		transform.rotation = SceneControl._control._camRot;
		transform.parent = SceneBase._base._dummyObj.transform;
	}
	public void Init(spriteNumber sprNum) {
		_sprNum = sprNum;
	}
	public void Init( spriteNumberP parent, Vector3 pos, int idx) {
		_parent = parent;
		transform.parent = parent.transform;
		transform.localPosition = pos;

		_idx = idx;
		_meshFilter.mesh.vertices = _sprNum._data[idx]._vtx;
		_meshFilter.mesh.uv = _sprNum._data[idx]._tex;
		_meshRenderer.sharedMaterial = _sprNum._data[idx]._mtrl;
		// _oc caches the last colour pushed, so the material is only touched when the parent's
		// colour changes, including its fading alpha.
		if(_oc != _parent._color) {
			_oc = _parent._color;
			_meshRenderer.material.color = _parent._color;
		}

		_enable = true;
		gameObject.SetActive(true);
	}

	void LateUpdate () {
		if(!_enable) {
			gameObject.SetActive(false);
		}

		if(_parent == null || _parent._enable == false) {
			_enable = false;
			if(SceneBase._base != null) {
				transform.parent = SceneBase._base._dummyObj.transform;
			}
			return;
		}

		transform.localScale = _parent._scale;
		if(_oc != _parent._color) {
			_oc = _parent._color;
			if(_oc != gu._colorWhite) {
				_meshRenderer.material.color = _parent._color;
			}else {
				_meshRenderer.sharedMaterial = _sprNum._data[_idx]._mtrl;
			}
		}
	}
}
