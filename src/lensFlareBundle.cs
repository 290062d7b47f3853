/*
 * Awake, when _isBundleLoad is set, swaps the sibling LensFlare's flare for one wwwManager loads.
 */
using UnityEngine;

public class lensFlareBundle : MonoBehaviour {
	public bool _isBundleLoad;
	public string _bundle;
	public string _base;
	
	void Awake() {
		if (_isBundleLoad) {
			LensFlare lFlare = GetComponent<LensFlare>();
			lFlare.flare = (Flare)wwwManager.Load(_bundle, _base, wwwLoadType.Flare);
		}
	}
}
