/*
 * Adds a flashing overlay to a next-frame button. The overlay uses a material built from
 * shaderManager._shader[81] with _flashTex as its reflection texture, animated by a uvAnim
 * component on the same object. Awake builds the material and scales the new-icon offsets.
 * LateUpdate follows frame visibility, rewinds the effect when it appears, stops looping while
 * pressed, and decides whether the event or shop button is hidden. DrawButton fades the button in
 * over half a second (_showSpeed 2), draws the overlay tinted by the uvAnim colour, and draws a
 * countdown new-icon for the game-notice button.
 */
using UnityEngine;

public class btn_nextFrameFlash : btn_nextFrame {
	public Texture _flashTex;
	public bundleEleName _flashTexName;
	public float _flashIntensity = 1f;
	public float _newIconAX;
	public float _newIconAY;

	[System.NonSerialized]
	public bool _effEnable;
	public float _stTime = 0.6f;

	protected Texture _mainTexture;
	protected Material _material;
	/// <summary>
	/// Without a uvAnim, InitFlash returns early and _effEnable stays false, so LateUpdate does
	/// nothing and the overlay is never drawn.
	/// </summary>
	protected uvAnim _effMtrl;
	/// <summary>
	/// 1 means fading in, -1 fading out, 0 steady, and 2 means the overlay is finished for good
	/// after a press on a non-looping effect.
	/// </summary>
	protected int _showDir;
	protected float _showAdv;
	protected float _showSpeed = 2f;
	protected float _saveLoop;



	private void Awake() {
		InitFlash();
		if (_newIconAX != 0f || _newIconAY != 0f) {
			if (SetCurUIScale()) {
				_newIconAX = GetUIScale(_newIconAX);
				_newIconAY = GetUIScale(_newIconAY);
			}
		}
	}
	public void InitFlash() {
		_effMtrl = GetComponent<uvAnim>();
		if (_effMtrl == null) {
			return;
		}
		// load by web or resources folder by flag
		if( _isBundleLoad || _flashTex == null)
		{
			if(_flashTexName != null && _flashTexName.IsValid())
			{
				_flashTex = wwwManager.Load( _flashTexName.GetBundle(_defBundle), _flashTexName._name ,wwwLoadType.Texture) as Texture;
			}
		}

		_material = new Material(shaderManager._shader[81]);
		_material.SetTexture("_ReflTex", _flashTex);
		_material.SetFloat("_mul", _flashIntensity);
		_effMtrl._material = _material;
		_effMtrl._useUITime = true;
		_effMtrl.enabled = false;
		_effEnable = true;
		// The loop value is saved so it can be restored after a press sets it to zero.
		_saveLoop = _effMtrl._loop;
	}

	private void OnDestroy()
	{
		_material = null;
	}

	public void LateUpdate()
	{
		if (!_effEnable) {
			return;
		}
		WaitResponse();
		// While another button holds the lock, this one is greyed out (E) unless it is already
		// disabled.
		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D) {
			_BtnStat = BtnStat.BtnStat_E;
		}
		// Once _showDir is 2, a visible frame no longer restarts the fade-in or the effect.
		if (_showDir != 2 && _frame.IsShow() > 0) {
			_showDir = 1;
			_setHide = false;
			// The main texture is assigned again after a device reset.
			if (_material.mainTexture == null || uim._resetDependentDevice) {
				_material.mainTexture = _mainTexture != null ? _mainTexture : _Texture1;
			}
			if (!_effMtrl.enabled) {
				_effMtrl.Rewind(_stTime);
			}
			if (_BtnStat == BtnStat.BtnStat_P1 ||
				_BtnStat == BtnStat.BtnStat_P2) {
				_effMtrl._loop = 0f;
			}
			else {
				_effMtrl._loop = _saveLoop;
			}
		}
		else if (_frame.IsShow() == 0) {
			_showDir = 0;
			_setHide = true;
			if (_effMtrl.enabled) {
				_effMtrl.enabled = false;
				_material.mainTexture = null;
			}
		}

		// The event button shows only with a shop event, an exec count of at least 1 and level 10
		// or more. The shop button hides in exactly that case, as well as during the tutorial or
		// while _btn_gameEvent is shown.
		if (_type == LobbyBtnType._event && !_setHide) {
			if (netPeer._this == null ||
				!netPeer._this.IsShopEvent() ||
				netPeer._this._exec_count < 1 ||
				netPeer._this.GetCurCharData()._level < 10) {
				_setHide = true;
			}
		}

		if (_type == LobbyBtnType._shop && !_setHide) {
			if (scene_lobby._this._btn_gameEvent._Show ||
				(netPeer._this != null && netPeer._this._tutorialStep != 0)) {
				_setHide = true;
			}
			else if (netPeer._this != null &&
				netPeer._this.IsShopEvent() &&
				netPeer._this._exec_count >= 1 &&
				netPeer._this.GetCurCharData()._level >= 10) {
				_setHide = true;
			}
		}
	}


	public override void DrawButton() {
		if (_PosSize.width == 0f) {
			return;
		}
		if (_showDir == 1) {
			_showAdv += gu._uiDeltaTime * _showSpeed;
			if (_showAdv > 1f) {
				_showDir = 0;
				_showAdv = 1f;
			}
			// Example: _showAdv rises by 2 per second, so the alpha multiplier goes from 0 to 1 in
			// 0.5 seconds.
			_curColor.a *= _showAdv;
		}
		else if (_showDir == -1) {
			_showAdv -= gu._uiDeltaTime * _showSpeed;
			if (_showAdv < 0f) {
				_showDir = 0;
				_showAdv = 0f;
				_setHide = true;
				_effMtrl.enabled = false;
			}
			_curColor.a *= _showAdv;
		}
		if (_showAdv <= 0f) {
			return;
		}


		DrawBtnBasePressAnim();
		if (_effEnable) {
			// With _ignPress, a press hides the overlay. A non-looping effect (_saveLoop 0) ends
			// for good; a looping one is only switched off.
			if (_ignPress) {
				if (_BtnStat == BtnStat.BtnStat_P1 ||
					_BtnStat == BtnStat.BtnStat_P2 ||
					_BtnStat == BtnStat.BtnStat_P3) {

					_curColor.a = 0f;
					if (_saveLoop == 0f) {
						_showDir = 2;
					}
					else {
						_effMtrl.enabled = false;
					}
				}
			}
			if (!_effMtrl.enabled) {
				_curColor.a = 0f;
			}
			// The overlay is drawn only while the uvAnim time is below 1 and the combined alpha
			// reaches gu._lowestAlpha.
			if (_showDir != 2 && _effMtrl._advTime < 1f) {
				gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
				if (gu._tmpC.a >= gu._lowestAlpha) {
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}
		if (_type == LobbyBtnType._noticeGame && scene_lobby._this._showNoticeNewIcon != 0f) {
			// float.MaxValue marks a new notice; the first draw turns it into a deadline 43200
			// seconds after now.
			if (scene_lobby._this._showNoticeNewIcon == float.MaxValue) {
				scene_lobby._this._showNoticeNewIcon = gu._uiTime + 43200f; //12시간
			}
			float fSecond = scene_lobby._this._showNoticeNewIcon - gu._uiTime;
			if (fSecond > 0f) {
				UIManagerGame._this.DrawNewIcon(false, gu.ps_.x + _newIconAX, gu.ps_.y + _newIconAY, fSecond, _CurColor * _curColor, _UsingViewport);
			}
			else {
				// Once the deadline has passed, zero stops the icon from being drawn.
				scene_lobby._this._showNoticeNewIcon = 0f;
			}
		}
	}
}
