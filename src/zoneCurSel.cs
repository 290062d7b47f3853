/*
 * Fades the object's materials in from transparent black to white and then holds. After _app is
 * set to 1, it fades them out and destroys the object.
 */
using UnityEngine;

public class zoneCurSel : MonoBehaviour {
	[System.NonSerialized]
	public int _app = 0;
	float _advTime;

	void Start()
	{
		// Applies the first fade step and render queue before the first frame is drawn.
		LateUpdate();
	}

	void LateUpdate () {
		if (_app == 0)
		{
			_advTime += gu._uiDeltaTime * 5;
			foreach (Material m in renderer.materials)
				m.color = gu._colorWhite * _advTime;

			if (_advTime > 1)
				_app = -1;
		}
		else if (_app == 1)
		{
			_advTime -= gu._uiDeltaTime * 5;
			foreach (Material m in renderer.materials)
				m.color = gu._colorWhite * _advTime;
			if (_advTime < 0)
			{
				DestroyImmediate(gameObject);
				return;
			}
		}

		foreach (Material m in renderer.materials)
			m.renderQueue = 5001;
	}
}
