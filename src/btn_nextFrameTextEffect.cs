/*
 * Adds a GameObject effect centred on the button, shown only while the frame is visible and grown
 * up to 1.25 times its size with the press ratio. Awake saves the effect's original scale. Update
 * refreshes the label and calls btn_nextFrame's Update through the cast. It then places and scales
 * the effect each frame by UIElement._UIscale.
 */
using UnityEngine;

public class btn_nextFrameTextEffect : btn_nextFrameTextFlash {
	public GameObject _eff;
	public Vector2 _effPos;

	protected Vector3 _effOrgScale;
	protected bool _effActive;

	public void Init() {
		// A disabled component skips effect activation and base setup.
		if (!enabled) {
			return;
		}
		if (_eff != null) {
			_eff.gameObject.SetActive(_effActive);
		}
		Init_BtnLobbyBaseAnim();
	}

	private void Awake() {
		InitFlash();
		if (_eff != null) {
			_eff.gameObject.SetActive(_effActive);
			// The original scale is kept so that each frame's UI scaling starts from it instead of
			// compounding.
			_effOrgScale = _eff.transform.localScale;
		}
	}

	private void Start() {
		_msgButton.Init(this);
		Init();
		_orgNextFrameType = _nextFrameType;
	}

	private void Update() {
		bool bChanged = false;
		if (_msgButton.Make(this, false)) {
			bChanged = true;
		}
		if (bChanged) {
			Init_BtnBasePressAnim(false);
		}
		((btn_nextFrame)this).Update();
		if (_frame.IsShow() == 0) {
			// When the frame is hidden, the press values are reset and the effect is switched off
			// once.
			if (_effActive) {
				_effActive = false;
				_press = 0f;
				_pressRatio = 0f;
				_eff.gameObject.SetActive(_effActive);
			}
			return;
		}
		else if (_eff != null) {
			if (!_effActive) {
				_effActive = true;
				_eff.gameObject.SetActive(_effActive);
			}
			if (_effActive) {
				SetCurPS(ref _CurPS, _PosSize);
				gu._tmpV3.x = _effPos.x * UIElement._UIscale + _CurPS.x + _CurPS.width * 0.5f;
				// Y is negated because UI coordinates grow downward while world Y grows upward.
				gu._tmpV3.y = -(_effPos.y * UIElement._UIscale + _CurPS.y + _CurPS.height * 0.5f);
				gu._tmpV3.z = 0f;
				_eff.transform.position = gu._tmpV3;
				_eff.transform.localScale = _effOrgScale * UIElement._UIscale;
				gu._tmpV3 = _eff.transform.localScale;
				// Example: a press ratio of 0.5 gives 1.125 times the UI-scaled size.
				Vector3 v = gu._tmpV3 * 1.25f;
				_eff.transform.localScale = Vector3.Lerp(gu._tmpV3, v, _pressRatio);
			}
		}
	}
}
