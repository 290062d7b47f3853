/*
 * Lobby button that opens the mission window behind a fade to black and draws a new-mission icon
 * on itself. A release sets _isPressed and starts a fade-out whose completion calls
 * ExecuteMission, which clears the press and opens the window. DrawItem is registered in Start as
 * the draw callback and reads the shared mission_win._showMissionNewIcon. In that field, 0 means
 * no icon, float.MaxValue means show with the timer not yet started, and any other value is the
 * deadline in UI time.
 */
using UnityEngine;

public class btn_char_mission : BtnLobbyBaseAnim
{
	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		_msgButton.Init(this);
		Init_BtnLobbyBaseAnim();
		SetDrawFunc(DrawItem);
	}

	void ExecuteMission()
	{
		// Cleared before the window opens, so the button draws as enabled and can be pressed again
		// afterwards.
		_isPressed = false;
		PressRelease();

		UIManagerGame._this.CreateWin_Mission();
	}

	void Update()
	{
		if (netPeer._this == null)
			return;

		// 버튼 대기열 약속
		if (_msgButton.Make(this))
		{
			Init_BtnBasePressAnim(false);
		}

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

		// 세팅 되어있는 전투지역에서 준비가 되어있는 상태인 경우 해당 버튼은 비활성화
		if (_frameType == frameType.InGameRoom && netPeer._this._readyBtn && !netPeer._this.IsMasterClientPlayer())
		{
			_BtnStat = BtnStat.BtnStat_D;
		}

		if (_BtnStat != BtnStat.BtnStat_D)
		{
			if (_isPressed == false && _frame.IsShow() != 0 && _Enable
				&& _BtnStat == BtnStat.BtnStat_R1)
			{
				if (_BtnStat == BtnStat.BtnStat_P1 && mission_win._showMissionNewIcon > gu._uiTime + .5f)
				{
					mission_win._showMissionNewIcon = gu._uiTime + .5f;
				}
				_isPressed = true;
				UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, ExecuteMission, 6f);
			}
			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_D : BtnStat.BtnStat_E);
		}

		if (_frame.IsShow() == 0)
			return;

		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}

	public void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		if (mission_win._showMissionNewIcon != 0)
		{
			// On first draw the pending marker becomes a deadline half a day (43200 seconds) of UI
			// time ahead.
			if (mission_win._showMissionNewIcon == float.MaxValue)
				mission_win._showMissionNewIcon = gu._uiTime + (60f * 60f * 24f * 0.5f);

			// v is the time left; once it reaches zero the field is reset to 0 and the icon stops
			// being drawn.
			float v = mission_win._showMissionNewIcon - gu._uiTime;
			if (v > 0)
			{
				UIManagerGame._this.DrawNewIcon(false, gu.ps_.x, gu.ps_.y, v, _CurColor * _curColor, _UsingViewport);
			}
			else
				mission_win._showMissionNewIcon = 0;
		}
	}
}
