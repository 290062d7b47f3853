using UnityEngine;

/// <summary>
/// Step slider of the options window (option_win._dpad): the size of the virtual pad. It has
/// _numInt steps; dragging along it picks the nearest step into option_win._qSet2 and writes it
/// into SaveData._dPad on its 0-64 scale, which the pad (padMove) reads at once. option_win reads
/// the step back from SaveData._dPad when it opens and saves on close.
/// </summary>
public class option_btn_slide : BtnBasePressAnim
{
	public int		_numInt		= 5;		// number of steps
	public Texture	_texKnob;				// knob drawn on the chosen step

	option_win		_parent;

	void Start()
	{
		Init_BtnBasePressAnim(false);
		_parent = (option_win)_Parent;
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0 || _parent == null)
			return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		if (_Enable && _numInt > 1 && _CurPS.width > 0 &&
			(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1))
		{
			// The finger's place along the bar gives the nearest step.
			float ratio = Mathf.Clamp01((_TouchPos.x - _CurPS.x) / _CurPS.width);
			int step = (int)(ratio * (_numInt - 1) + 0.5f);
			if (step != _parent._qSet2)
			{
				_parent._qSet2 = step;
				// The inverse of option_win's read: step 2 of 5 gives 32.
				SaveData._dPad = (byte)(step * 64f / (_numInt - 1) + 0.5f);
			}
		}

		SetDrawBtnStat(BtnStat.BtnStat_N);
		AnimButton();
	}

	public override void DrawButton()
	{
		DrawBtnBasePressAnim();

		if (_texKnob == null || _parent == null || _numInt <= 1)
			return;

		float x = _CurPS.width * _parent._qSet2 / (_numInt - 1);
		gu.DrawTextureC(this, _texKnob, x, _CurPS.height * 0.5f, _curColor, true, _UsingViewport);
	}
}
