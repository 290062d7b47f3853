using UnityEngine;

public class lensSollaliaBundle : MonoBehaviour {
	public bool _isBundleLoad;
	public string _bundle;
	public string _base;
	
	/// <summary>
	/// With _isBundleLoad set, a LensSollalia component must be present.
	/// </summary>
	void Awake() {
		if (_isBundleLoad) {
			LensSollalia lSollalia = GetComponent<LensSollalia>();
			lSollalia.sollalia = (Sollalia)wwwManager.Load(_bundle, _base, wwwLoadType.Sollalia);
		}
	}
}
