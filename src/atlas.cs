/*
 * On Awake, disables this component and deactivates its whole GameObject.
 */
using UnityEngine;
using SmoothMoves;

public class atlas : TextureFunctionMonoBehaviour {
	void Awake() {
		enabled = false;
		gameObject.SetActive(false);
	}
}
