/*
 * Loads a runtime animator controller from an asset bundle onto this object's Animator and copies
 * the root-motion, update and culling settings to it. Awake either queues the controller with
 * bundleLoader for preloading or, when _awakeLoad is set, loads it now. It then disables the
 * component.
 */
using UnityEngine;

public class animatorBundle : MonoBehaviour {
	public bool _awakeLoad;
	public string				_bundle;
	public string				_base;
	public string				_avater;
	public bool					_applyRootMotion;
	public AnimatorUpdateMode	_updateMode;
	public AnimatorCullingMode	_cullingMode;

	void Awake() {
		if (bundleLoader._isPreLoad)
		{
			string bundle = (_bundle != gu._strEmpty || bundleLoader._preLoadBundle == null) ? _bundle : bundleLoader._preLoadBundle;
			bundleLoader.AddPreLoadName( new bundleEleName() { _bundle = _bundle, _name = _base }, bundle, wwwLoadType.AnimatorController );

			enabled = false;
			return;
		}

		if (_awakeLoad)
			Init(_bundle);

		enabled = false;
	}

	public void Init(string defBundle) {
		Animator a = gameObject.GetComponent<Animator>();

		// With no _base, the GameObject's own name is the controller asset name to load.
		string anim = (_base != null && _base.Length > 0) ? _base : name;
		string bundle = (_bundle != null && _bundle.Length > 0) ? _bundle : defBundle;

		a.runtimeAnimatorController = (RuntimeAnimatorController)wwwManager.Load(bundle, anim, wwwLoadType.AnimatorController);
		a.applyRootMotion = _applyRootMotion;
		a.updateMode = _updateMode;
		a.cullingMode = _cullingMode;
	}
}
