/*
 * A flash button with three labels and a background texture, which becomes the main texture of the
 * flash material. When SaveData.GetGoogleLoginGameCenterType() is true and the destination is
 * Account, the flash starts at once (_stTime float.MinValue). Hit tests then use a plain rectangle
 * shrunk by a scaled margin instead of the base test.
 */
using UnityEngine;

public class btn_nextFrameText3Flash : btn_nextFrameFlash {
	public Texture _flashBGTexture;
	public bundleEleName _flashBGTextureName;
	public TextEffectEleBtn _msgButton1;
	public TextEffectEleBtn _msgButton2;
	public TextEffectEleBtn _msgButton3;
	public override bool Close(bool sort) {
		_msgButton1.Destroy();
		_msgButton2.Destroy();
		_msgButton3.Destroy();
		return base.Close(sort);
	}
	private void Start() {
		if (_isBundleLoad || _flashBGTexture == null) {
			if (_flashBGTextureName != null && _flashBGTextureName.IsValid()) {
				_flashBGTexture = wwwManager.Load(_flashBGTextureName.GetBundle(_defBundle), _flashBGTextureName._name, wwwLoadType.Texture) as Texture;
			}
		}
		_msgButton1.Init(this);
		_msgButton2.Init(this);
		_msgButton3.Init(this);
		// Set before base.Start, so LateUpdate uses this texture instead of _Texture1.
		_mainTexture = _flashBGTexture;
		if (SaveData.GetGoogleLoginGameCenterType()) {
			if (_nextFrameType == frameType.Account) {
				_stTime = float.MinValue;
				SetCurUIScale();
				// The negative margin shrinks the hit rectangle by 10 scaled units on every side.
				_insideB = -10f * _CurUIScale;
				_Circle = -30f * _CurUIScale;
			}
		}
		base.Start();
	}
	public override bool IsInside(HitType type, float x, float y, bool ign) {
		if (SaveData.GetGoogleLoginGameCenterType()) {
			if (_nextFrameType == frameType.Account) {
				if (!ign) {
					if (!IsShow() || !_Enable) {
						return false;
					}
				}
				if (type == HitType.HitType_YInv) {
					// Hits given in inverted Y are converted before the rectangle test.
					y = UIElement.YInv(y);
				}
				if (x >= _CurPS.x - _insideB && y >= _CurPS.y - _insideB && x < _CurPS.x + _CurPS.width + _insideB && y < _CurPS.y + _CurPS.height + _insideB) {
					return true;
				}
				return false;
			}
		}
		return base.IsInside(type, x, y, ign);
	}
	private void Update() {
		bool bChanged = false;
		if (_msgButton1.Make(this, false)) {
			bChanged = true;
		}
		if (_msgButton2.Make(this, false)) {
			bChanged = true;
		}
		if (_msgButton3.Make(this, false)) {
			bChanged = true;
		}
		// Any of the three labels changing sets up the press animation again.
		if (bChanged) {
			Init_BtnBasePressAnim(false);
		}
		base.Update();
	}
}
