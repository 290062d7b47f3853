/*
 * Fades a renderer's material color in step with HorizontalFrame._fadeAdv1 and hides the renderer
 * while the fade is near zero.
 */
using UnityEngine;

// 색상 페이드
public class lobby_colorFadeAdv : MonoBehaviour
{
	public string _colorName = "_TintColor";

	Color _orgColor;
	Color _oColor;

	// Use this for initialization
	void Start ()
	{
		// The original color is kept as the full-fade target, and the object starts clear and
		// hidden.
		_orgColor = renderer.material.GetColor(_colorName);
		renderer.material.SetColor(_colorName,gu._colorClear);

		_enabled = false;
		gameObject.renderer.enabled = false;
	}

	bool _enabled = false;

	// Run
	void Update()
	{
		// The fade is doubled, so _fadeAdv1 0.25 gives half the original color; below 1/255 the
		// renderer is turned off.
		float _fade = HorizontalFrame._fadeAdv1*2.0f;
		if (_fade < 1.0f/255.0f)
		{
			if (_enabled)
			{
				_enabled = false;
				gameObject.renderer.enabled = false;
			}
		}
		else
		{
			if (!_enabled)
			{
				_enabled = true;
				gameObject.renderer.enabled = true;
			}

			Color oCol = _orgColor * _fade;
			// The material is updated only when the color changes.
			if (oCol != _oColor)
			{
				// 색이 바뀝니다
				_oColor = oCol;
				renderer.material.SetColor(_colorName,oCol);
			}
		}
	}
}
