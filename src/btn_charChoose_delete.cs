/*
 * Lobby button that opens the character delete window, only while the character scene reports the
 * selection as deletable. Its alpha eases toward 1 or 0 at _fadeSpeed per second depending on that
 * state, multiplied with the frame fade.
 */
using UnityEngine;

public class btn_charChoose_delete : BtnLobbyBaseAnim
{
	public TextEffectEleBtn _msgButton;

	float _alpha;
	public float _fadeSpeed = 4;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		_msgButton.Init(this);
		Init_BtnLobbyBaseAnim();
	}

	void Update()
	{
		if (netPeer._this == null)
			return;

		// 버튼 대기열 약속
		if(_msgButton.Make(this))
		{
			Init_BtnBasePressAnim(false);
		}

		// While the frame is nearly faded out or hidden, pending press and release states are
		// cleared, so a click during the fade does nothing.
		if (HorizontalFrame._fadeAdv2 < .1f || _frame.IsShow() == -1)
		{
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}

		// 다른 버튼에 가려짐
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		
		// 다음 단계로 넘어가기 버튼의 경우 딜리트 할수있는 상태일 때 작동
		if (_lockButton != this && scene_lobby._this._sceneChar.IsDeleteable() && _BtnStat != BtnStat.BtnStat_D)
		{
			if (_isPressed == false && _frame.IsShow() != 0 && _Enable
				&& _BtnStat == BtnStat.BtnStat_R1)
			{
				_isPressed = true;
				// _isPressed is never cleared in this class, so the delete window opens once and
				// the button then draws as disabled.
				scene_lobby._this.CreateWin_CharDelete(this);
			}
			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_E);
		}
		
		if (_frame.IsShow() == 0)
			return;

		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);
		
		AnimButton();

		_curColor.a *= HorizontalFrame._fadeAdv2;
		if (!scene_lobby._this._sceneChar.IsDeleteable())
		{
			// At the default speed of 4, a full fade between 0 and 1 takes a quarter second.
			_alpha -= gu._uiDeltaTime * _fadeSpeed;
			if (_alpha < 0)
				_alpha = 0;
		}
		else
		{
			_alpha += gu._uiDeltaTime * _fadeSpeed;
			if (_alpha > 1)
				_alpha = 1;
		}
		_curColor.a *= _alpha;

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
