/*
 * A next-frame button with a TextEffectEleBtn label. Start saves the design rectangle, sets up the
 * label and the base button, then for BG-ratio element types rescales position and size from the
 * 1280x720 reference to the current screen. Update rebuilds the press animation whenever the label
 * is remade.
 */
using UnityEngine;

public class btn_nextFrameText : btn_nextFrame {
	public TextEffectEleBtn _msgButton;


	public override bool Close(bool sort) {
		// The label is destroyed before the base close.
		_msgButton.Destroy();
		return base.Close(sort);
	}



	private void Start() {
		// The rectangle is copied before base.Start so the scaling below starts from design
		// coordinates.
		Rect pos = _PosSize;
		_msgButton.Init(this);
		base.Start();

		if (_eleType == frameEleType.BGRatio || _eleType == frameEleType.BGRatio2) {
			float s = 1f;
			float zs = 1f;
			float w = 1f;

			// Start()에서 크기 또는 위치 조정에 대한 코드입니다.
			if (UIElement._screenW != 1280f || UIElement._screenH != 720f) {
				if (!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio) {
					s = 0.82f;
				}
				else if (UIElement._screenRatio >= 0.65625f) {
					s = 0.9f;
				}
				// Example: for a screen ratio of 0.75 with s 0.9, zs = 0.75/0.5625*0.9 = 1.2. At
				// the 1280x720 reference, all factors stay 1.
				zs = UIElement._screenRatio / (720f / 1280f) * s;
				w = UIElement._screenH / 720f * s;
			}
			_PosSize.x = pos.x * w + UIElement._screenCX;
			if (_eleType == frameEleType.BGRatio) {
				// BGRatio scales Y by the height factor w; BGRatio2 uses zs instead.
				_PosSize.y = pos.y * w + UIElement._screenCY;
			}
			else {
				_PosSize.y = pos.y * zs + UIElement._screenCY;
			}
			_PosSize.width *= zs;
			_PosSize.height *= zs;
		}
	   
		// 이 부분은.. Y 방향에 대한 조정을 한다.
		else if (_eleType == frameEleType.BGRatioY) {
			float s = 1f;
			float zs = 1f;
			float w = 1f;
			if (UIElement._screenW != 1280f || UIElement._screenH != 720f) {
				if (!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio) {
					s = 0.82f;
				}
				else if (UIElement._screenRatio >= 0.65625f) {
					s = 0.9f;
				}
				zs = UIElement._screenRatio / (720f / 1280f) * s;
				w = UIElement._screenH / 720f * s;
			}
			// BGRatioY moves only Y, anchored at 1.1 times the screen centre; X is left as
			// designed.
			_PosSize.y = pos.y * w + UIElement._screenCY * 1.1f;
			_PosSize.width *= zs;
			_PosSize.height *= zs;
		}
	}


	private void Update() {
		bool bChanged = false;
		if (_msgButton.Make(this, false)) {
			bChanged = true;
		}
		// When Make reports a change, the press animation is set up again to match the new label.
		if (bChanged) {
			Init_BtnBasePressAnim(false);
		}
		base.Update();
	}
}
