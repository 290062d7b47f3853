/*
 * Swaps the meshes and animation clips of an object for those of a prefab loaded from an asset
 * bundle. Awake either queues the prefab name with bundleLoader while a preload copy is being
 * made, or calls Init when _awakeLoad is set. Otherwise bundleLoader calls Init on every instance
 * once its bundles are loaded.
 */
using UnityEngine;

public class meshBundle : MonoBehaviour {
	public bool _awakeLoad;
	public bool _applyType2;
	public string _bundle;
	public string _base;

	bool _isInit;
	
	void Awake() {
		if (bundleLoader._isPreLoad) {
			// Uses _preLoadBundle only when _bundle equals gu._strEmpty and a preload bundle is
			// set.
			string strBundle = _bundle != gu._strEmpty || bundleLoader._preLoadBundle == null ? _bundle : bundleLoader._preLoadBundle;
			bundleLoader.AddPreLoadName(new bundleEleName { _bundle = _bundle , _name = _base }, strBundle, wwwLoadType.gameObject);

			enabled = false; return;
		}
		if (_awakeLoad) Init(_bundle);
		enabled = false;
	}
	public void Init(string defBundle) {
		// Runs once. _isInit is set before the load, so a failed load is not retried.
		if (_isInit) return; _isInit = true;

		string strBundle = (_bundle != null && _bundle.Length > 0) ? _bundle : defBundle;
		
		// original.
		MeshCollider[] collider1Com = GetComponentsInChildren<MeshCollider>(true);
		MeshFilter[] meshFilter1Com = GetComponentsInChildren<MeshFilter>(true);
		Animation[] animation1Com = GetComponentsInChildren<Animation>(true);
		
		// copy.
		GameObject go = (GameObject)wwwManager.Load(strBundle, _base, wwwLoadType.gameObject);
		if (go != null) {
			GameObject obj = (GameObject)Instantiate(go, new Vector3(0f,100f,0f), gu._qIdentity);
			MeshCollider[] collider2Com = obj.GetComponentsInChildren<MeshCollider>(true);
			MeshFilter[] meshFilter2Com = obj.GetComponentsInChildren<MeshFilter>(true);
			Animation[] animation2Com = obj.GetComponentsInChildren<Animation>(true);
			obj.SetActive(false);
			// Default mode pairs components by index, so both hierarchies must hold matching
			// components in the same order. Type 2 matches meshes by object name, where the first
			// match wins, but animations are still paired by index.
			if (!_applyType2) {
				if (collider1Com != null) for (int i=0, cCount=collider2Com.Length; i<cCount; i++) collider1Com[i].sharedMesh = collider2Com[i].sharedMesh;
				if (meshFilter1Com != null) for (int i=0, cCount=meshFilter2Com.Length; i<cCount; i++) meshFilter1Com[i].sharedMesh = meshFilter2Com[i].sharedMesh;
				if (animation1Com != null) for (int i=0, cCount=animation2Com.Length; i<cCount; i++) {
					// Each clip is added under its own name, made the default clip and played.
					animation1Com[i].AddClip(animation2Com[i].clip, animation2Com[i].clip.name);
					animation1Com[i].clip = animation2Com[i].clip;
					animation1Com[i].Play();
				}
			} else {
				foreach (MeshCollider _collider1Com in collider1Com) {
					foreach (MeshCollider _collider2Com in collider2Com) {
						if (_collider1Com.name == _collider2Com.name) { _collider1Com.sharedMesh = _collider2Com.sharedMesh; break; }
					}
				}
				foreach (MeshFilter _meshFilter1Com in meshFilter1Com) {
					foreach (MeshFilter _meshFilter2Com in meshFilter2Com) {
						if (_meshFilter1Com.name == _meshFilter2Com.name) { _meshFilter1Com.sharedMesh = _meshFilter2Com.sharedMesh; break; }
					}
				}
				if (animation1Com != null) for (int i=0, cCount=animation1Com.Length; i<cCount; i++) {
					animation1Com[i].AddClip(animation2Com[i].clip, animation2Com[i].clip.name);
					animation1Com[i].clip = animation2Com[i].clip;
					animation1Com[i].Play();
				}
			}
			DestroyImmediate(obj);
		}
	}
}
