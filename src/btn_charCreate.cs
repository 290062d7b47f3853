/*
 * Class-pick buttons on the character creation screen, all held in scene_lobby's _createBtn list.
 * A release on the button with _idx 2 opens a message popup. Any other button fades the map out,
 * closes the creation window, and once the fade completes rebuilds the preview character for its
 * _idx and fades back in. _isPressed blocks repeat presses. _isPressed2 marks the selected button
 * and drives its optional effect, which is placed on the button and shrinks as the press ratio
 * grows.
 */
using UnityEngine;

public class btn_charCreate : BtnLobbyBaseAnim
{
	public int _idx;

	public uvAnim _eff;
	public Vector2  _effPos;
	Vector3 _effOrgScale;
	float _alpha;
	bool _effActive;

	[System.NonSerialized]
	public bool _isPressed2;

	public float _fadeSpeed = 4;



	/// <summary>
	/// Clears both flags on every create button, not only this one, then releases the button lock;
	/// it is passed as the popup's close callback.
	/// </summary>
	public void UnpressButton()
	{
		foreach (btn_charCreate iter in scene_lobby._this._createBtn)
		{
			iter._isPressed = false;
			iter._isPressed2 = false;
		}
		UnlockButton();
	}

	/// <summary>
	/// Resets every button's flags before swapping the preview character, so no button stays marked
	/// as selected.
	/// </summary>
	public void CompleteFadeOut()
	{
		foreach (btn_charCreate iter in scene_lobby._this._createBtn)
		{
			iter._isPressed = false;
			iter._isPressed2 = false;
		}

		scene_lobby._this._sceneCreate.CharDestroy();
		scene_lobby._this._sceneCreate.CharCreate(_idx);

		UIManagerGame._this.CreateWin_FadeIn(scene_lobby._mapFadeColor, UILayer.Layer02, 7f);
	}

	public void Init()
	{
		if (!enabled)
			return;

		_isPressed = _isPressed2 = false;
		_alpha = 0;

		if (_eff != null)
		{
			// Matches the effect's visibility to _effActive and zeroes its alpha, so it fades in
			// again.
			_eff.gameObject.SetActive(_effActive);
			_eff._alpha = 0;
		}

		Init_BtnLobbyBaseAnim();
	}

	/// <summary>
	/// Marks this button as selected; resetting _alpha restarts the effect fade-in.
	/// </summary>
	public void Pressed()
	{
		_isPressed = _isPressed2 = true;
		_alpha = 0;
	}

	void Awake ()
	{
		if (_eff != null)
		{
			_eff.gameObject.SetActive(_effActive);
			// The original scale is captured once, so later scaling by _UIscale does not compound
			// from frame to frame.
			_effOrgScale = _eff.transform.localScale;
		}
	}

	void Start()
	{
		Init();
	}

	void LateUpdate()
	{
		if(!_init)
		{
			return;
		}

		if (netPeer._this == null)
			return;

		if (HorizontalFrame._fadeAdv2 < .1f || _frame.IsShow() == -1)
		{
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}

		WaitResponse();

		// 다른 버튼에 가려짐
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		if (_lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			if (_isPressed == false && _frame.IsShow() != 0 && _Enable
				&& _BtnStat == BtnStat.BtnStat_R1)
			{
				if (_idx == 2)
				{
					_isPressed = true;

					UIManagerGame._this.CreateWin_MessagePopup(false, "#charCreate_name_3", true, false, UnpressButton,
						null, true, false, true, false);
				}
				else
				{
					_isPressed = true;

					UIManagerGame._this.CreateWin_FadeOut(scene_lobby._mapFadeColor, UILayer.Layer02, CompleteFadeOut, 8f);

					if (scene_lobby._this._winCharCreate != null)
						scene_lobby._this._winCharCreate.CloseWin();
				}
			}
			// A selected button keeps drawing as enabled even though _isPressed is set.
			if (_isPressed2)
				SetDrawBtnStat(BtnStat.BtnStat_E);
			else
				SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_E);
		}

		if (_frame.IsShow() == 0)
		{
			if (_effActive)
			{
				_effActive = false;
				_eff.gameObject.SetActive(_effActive);
			}
			return;
		}

		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();
		_curColor.a *= HorizontalFrame._fadeAdv2;

		if (_eff != null)
		{
			_alpha += gu._uiDeltaTime *_fadeSpeed;
			if (_alpha > 1)
				_alpha = 1;
			// _alpha is also multiplied by the frame fade each frame, so during a fade it is
			// pulled down before the next increment.
			_alpha *= HorizontalFrame._fadeAdv2;
			if (_effActive != _isPressed2)
			{
				_effActive = _isPressed2;
				_eff.gameObject.SetActive(_effActive);
			}
			if (_effActive)
			{
				SetCurPS(ref _CurPS, _PosSize);

		        // Places the effect at the button center plus _effPos scaled by _UIscale; for
		        // example, _effPos (10, 0) at scale 2 sits 20 units right of center.
		        gu._tmpV3.x = _effPos.x * _UIscale + _CurPS.x + _CurPS.width * .5f;
		        gu._tmpV3.y = -(_effPos.y * _UIscale + _CurPS.y + _CurPS.height * .5f);
		        gu._tmpV3.z = 0;

				_eff.transform.position = gu._tmpV3;
				_eff.transform.localScale = _effOrgScale * _UIscale;

				gu._tmpV3 = _eff.transform.localScale;
				// vec1 is 70% of the current scale; at _pressRatio 1 the effect reaches that size.
				Vector3 vec1 = gu._tmpV3 * .7f;
				// While _alpha is 0, the effect keeps its last alpha and its full scale.
				if (_alpha > 0)
				{
					_eff._alpha = _curColor.a * _alpha;
					_eff.transform.localScale = Vector3.Lerp(gu._tmpV3, vec1, _pressRatio);
				}
			}
		}
	}
}
