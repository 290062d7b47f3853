using UnityEngine;

/// <summary>
/// Press-anim button with a shine that sweeps over it: a uvAnim on the same object drives the
/// flash material (_flashTex reflected over the button texture), restarting after _stTime each
/// time the effect has stopped. Without a uvAnim there is no shine.
/// </summary>
public class BtnBasePressAnimFlash : BtnBasePressAnim
{
	public float			_flashIntensity = 1f;	// brightness of the shine
	public float			_stTime = 0.6f;			// wait before the shine starts, in seconds
	public Texture			_flashTex;
	public bundleEleName	_flashTexName;

	[System.NonSerialized]
	public bool				_effEnable;				// shine on; false skips it
	[System.NonSerialized]
	public uvAnim			_effMtrl;
	protected Material		_material;
	protected float			_saveLoop;				// authored loop of the uvAnim, put back after a press

	void Awake()
	{
		_effMtrl = GetComponent<uvAnim>();
		if (_effMtrl == null)
			return;

		// load by web or resources folder by flag
		if (_isBundleLoad || _flashTex == null)
		{
			if (_flashTexName != null && _flashTexName.IsValid())
			{
				_flashTex = (Texture)wwwManager.Load(_flashTexName.GetBundle(_defBundle), _flashTexName._name, wwwLoadType.Texture);
			}
		}
		_material = new Material(shaderManager._shader[(int)shaderType.UI_flash]);
		_material.SetTexture("_ReflTex", _flashTex);
		_material.SetFloat("_mul", _flashIntensity);

		// The uvAnim runs on UI time and stays off until LateUpdate rewinds it.
		_effMtrl._material = _material;
		_effMtrl._useUITime = true;
		_effMtrl.enabled = false;
		_effEnable = true;
		_saveLoop = _effMtrl._loop;
	}

	// Subclasses that have their own LateUpdate call this one first.
	public void LateUpdate()
	{
		if (!_effEnable)
			return;

		// The shine is drawn over the released texture; it is set again after a device reset.
		if (_material.mainTexture == null || uim._resetDependentDevice)
			_material.mainTexture = _Texture1;
		if (!_effMtrl.enabled)
			_effMtrl.Rewind(_stTime);
		// While held the shine runs out once instead of looping.
		if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
			_effMtrl._loop = 0f;
		else
			_effMtrl._loop = _saveLoop;
	}

	// Does not change _flashIntensity, so callers can fade from it.
	public void SetFlashIntensity(float intensity)
	{
		if (_material != null)
			_material.SetFloat("_mul", intensity);
	}

	public override void DrawButton()
	{
		if (_PosSize.width == 0f)
			return;

		DrawBtnBasePressAnim();

		if (_effEnable)
		{
			// With _ignPress the shine goes off while the button is held.
			if (_ignPress)
			{
				if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
				{
					_curColor.a = 0f;
					_effMtrl.enabled = false;
				}
			}
			// One sweep lasts until _advTime reaches 1; it is drawn on the pressed rect.
			if (_effMtrl._advTime < 1f)
			{
				gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
				if (gu._tmpC.a >= gu._lowestAlpha)
				{
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}
	}
}
