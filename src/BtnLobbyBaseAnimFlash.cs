/*
 * Adds a flash overlay to a lobby button, driven by a sibling uvAnim and a material built in
 * Awake. LateUpdate follows the frame's visibility through _showDir: 1 fades in, a negative value
 * fades out, 2 is halted after a press, and 0 is idle. DrawButton fades the button by _showAdv and
 * draws the flash on top while the animation is still running.
 */
using UnityEngine;


public class BtnLobbyBaseAnimFlash : BtnLobbyBaseAnim
{
	public float			_flashIntensity = 1.0f;
	public float			_stTime = 0.6f;
	public Texture			_flashTex;
	public bundleEleName	_flashTexName;
	public bool				_effOffBtnShow;
	
	protected bool			_effEnable;
	protected Material		_material;
	protected uvAnim		_effMtrl;
	protected int			_showDir;
	protected float			_showAdv;
	protected float			_saveLoop;
	
	
	private void Awake()
	{
		_effMtrl = GetComponent<uvAnim>();
		// Without a uvAnim, _effEnable stays false and no flash is drawn.
		if (_effMtrl == null)
			return;
		
		if (_isBundleLoad || _flashTex == null) {
			if (_flashTexName != null && _flashTexName.IsValid()) {
				_flashTex = (Texture)wwwManager.Load(_flashTexName.GetBundle(_defBundle), _flashTexName._name, wwwLoadType.Texture);
			}
		}
		_material = new Material(shaderManager._shader[81]);
		_material.SetTexture("_ReflTex", _flashTex);
		_material.SetFloat("_mul", _flashIntensity);
		
		_effMtrl._material = _material;
		_effMtrl._useUITime = true;
		_effMtrl.enabled = false;
		_effEnable = true;
		
		_saveLoop = _effMtrl._loop;
	}
	
	private void OnDestroy()
	{
		_material = null;
	}
	
	public void LateUpdate()
	{
		if (!_effEnable && !_effOffBtnShow)
			return;
		
		if (_showDir != 2 && _frame.IsShow() > 0) {
			_showDir = 1;
			_setHide = false;
			if (!_effEnable)
				return;
			if (_material.mainTexture == null || uim._resetDependentDevice)
				_material.mainTexture = _Texture1;
			if (!_effMtrl.enabled)
				_effMtrl.Rewind(_stTime);
			
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2) {
				// Looping stops while pressed, and the saved loop value returns on release.
				_effMtrl._loop = 0;
			} else {
				_effMtrl._loop = _saveLoop;
			}
		} else if (_frame.IsShow() == 0) {
			_showDir = 0;
			_showAdv = 0.0f;
			_setHide = true;
			if (_effEnable && _effMtrl.enabled) {
				_effMtrl.enabled = false;
				_material.mainTexture = null;
			}
		}
	}
	
	public override void DrawButton()
	{
		if (_PosSize.width == 0)
			return;
		
		DrawBtnBasePressAnim();
		
		if (_showDir > 0) {
			// Fades take half a second either way.
			_showAdv += gu._uiDeltaTime * 2;
			if (_showAdv > 1.0f) {
				_showDir = 0;
				_showAdv = 1.0f;
			}
			_curColor.a *= _showAdv;
		} else if (_showDir < 0) {
			_showAdv -= gu._uiDeltaTime * 2;
			if (_showAdv < 0.0f) {
				_showDir = 0;
				_showAdv = 0.0f;
				
				_setHide = true;
				_effMtrl.enabled = false;
			}
			_curColor.a *= _showAdv;
		}
		
		if (_showAdv <= 0.0f)
			return;
		
		if (_effEnable) {
			// 클릭시 할당
			// 처음부터 loop을 꺼버리면 spectrum문양(_EffColor)도 안나옴.
			if (_ignPress) {
				if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3) {
					_curColor.a = 0;
					if (_saveLoop == 0) {
						// A non-looping effect halts at state 2, which LateUpdate then leaves in
						// place; a looping one is simply switched off.
						_showDir = 2;
					} else {
						_effMtrl.enabled = false;
					}
				}
			}
			
			// The flash is drawn only while _advTime is below 1, tinted by the button, fade and
			// effect colours; tints under 1/255 alpha are skipped.
			if (_showDir != 2 && _effMtrl._advTime < 1.0f) {
				gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
				if (gu._tmpC.a >= 1.0f/255.0f) {
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}
	}
}
