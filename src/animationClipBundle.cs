/*
 * Puts an animation clip from an asset bundle on this object's Animation component. Awake either
 * queues the clip with bundleLoader for preloading or, when _awakeLoad is set, loads it at once
 * via Init. Either way the component then disables itself, so later loading happens only through
 * Init.
 */
using UnityEngine;

public class animationClipBundle : MonoBehaviour {
	public bool		_awakeLoad;
	public string	_bundle;
	public string	_anim;
	public bool		_playAutomatically;
	public AnimationCullingType _cullingType;

	public bool		_clipType = true;

	void Awake() {
		if (bundleLoader._isPreLoad)
		{
			// The preload bundle name is used only when _bundle equals gu._strEmpty and a preload
			// bundle exists; the queued element still records the raw _bundle.
			string bundle = (_bundle != gu._strEmpty || bundleLoader._preLoadBundle == null) ? _bundle : bundleLoader._preLoadBundle;
			bundleEleName n = new bundleEleName();
			n._bundle = _bundle;
			n._name = _anim;
			if (_clipType)
				bundleLoader.AddPreLoadName(n, bundle, wwwLoadType.AnimationClip);
			else
				bundleLoader.AddPreLoadName(n, bundle, wwwLoadType.Animation);

			enabled = false;
			return;
		}

		if (_awakeLoad)
			Init(_bundle);

		enabled = false;
	}

	public void Init(string defBundle) {
		Animation a = gameObject.GetComponent<Animation>();

		string bundle = (_bundle != null && _bundle.Length > 0) ? _bundle : defBundle;
		if (_clipType)
		{
			a.clip = (AnimationClip)wwwManager.Load(bundle, _anim, wwwLoadType.AnimationClip);
		}
		else
		{
			// With _clipType off, the loaded asset is an Animation and only its default clip is
			// taken.
			a.clip = ((Animation)wwwManager.Load(bundle, _anim, wwwLoadType.Animation)).clip;
		}

		a.AddClip(a.clip, a.clip.name);
		a.playAutomatically = _playAutomatically;
		a.cullingType = _cullingType;
		if (_playAutomatically)
			a.Play();
	}
}
