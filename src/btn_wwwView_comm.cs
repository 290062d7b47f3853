/*
 * Web view button that preloads the cafe URL once on release and animates its own appearance.
 * LateUpdate fades its alpha in, then copies the parent's fade type and alpha. It also builds
 * _winTransform, which scales the button about its center from 0.5 to 1 with the fade. DrawButton
 * applies that matrix around the base drawing.
 */
using UnityEngine;

public class btn_wwwView_comm : BtnBasePressAnim
{
	[System.NonSerialized]
	public bool _isPressed;
	/// <summary>
	/// Starting at -3 and rising 4 per second, the added offset reaches 1 after one second of UI
	/// time.
	/// </summary>
	float		_advAlpha = -3f;

	wwwView_win	_parent;

	[System.NonSerialized]
	public Matrix4x4 _winTransform;
	Vector3	_v;

	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start ()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);
		_parent = (wwwView_win)_Parent;
	}
	
	void LateUpdate ()
	{
		if (_msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
		}

		if (_deferredDrawCount > 0)
			return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (_isPressed == false && _BtnStat == BtnStat.BtnStat_R1 && wwwView_win._cafeURL != null)
		{
			_isPressed = true;

			_parent.wwwPreLoad(wwwView_win._cafeURL);
		}

		SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);

		if (_advAlpha < 1f)
		{
			_advAlpha += gu._uiDeltaTime * 4f;
			if (_advAlpha > 1f) _advAlpha = 1f;
			_FadeCross = FadeType.Alpha;
			_CurColor.a += _advAlpha;
		}
		else
		{
			_FadeCross = _parent._FadeCross;
			_CurColor.a = _parent._CurColor.a;
		}

		float adv = _CurColor.a;
		if (adv > 1f) adv = 1f;

		if (adv > 0f && _FadeCross == FadeType.Alpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;

			// Scale is lerped between 0.5 and 1 through LerpSin of the clamped alpha.
			_v = gu._v3one * Mathf.Lerp(0.5f, 1f, gu.LerpSin(adv));
			_v.z = 1f;

			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			// The rectangle is centered on the matrix origin; the translation in _winTransform
			// moves it back to the button's center.
			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			// Squaring alpha steepens the fade; for example, 0.5 becomes 0.25.
			_CurColor.a *= _CurColor.a;
		}
		else if (_FadeCross == FadeType.IAlpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;

			_v = gu._v3one * Mathf.Lerp(0.5f, 1f, gu.LerpSinI(adv));
			_v.z = 1f;

			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			_CurColor.a *= _CurColor.a;
		}
		else
		{
			// With no alpha fade, the matrix is reset to identity.
			_winTransform = Matrix4x4.identity;
		}
}

	public override void DrawButton()
	{
		// The matrix is reset after drawing so that later GUI calls are not scaled.
		GUI.matrix = _winTransform;
		base.DrawButton();
		GUI.matrix = Matrix4x4.identity;
	}
}
