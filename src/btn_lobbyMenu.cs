/*
 * Lobby menu button that opens the game menu window on release. While its frame shows, it stays
 * drawn pressed for as long as the menu or option window is open.
 */
using UnityEngine;

public class btn_lobbyMenu : BtnLobbyBaseAnim
{
	void Update ()
    {
		// 상태 확인
		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1) {
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}
		foreach (BtnLobbyBaseAnim btn in _pressedSub) {
			if (btn._isPressed) {
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}
		if (_BtnStat != BtnStat.BtnStat_D) {
			if (_frame.IsShow() != 0 && _Enable &&
				(_BtnStat == BtnStat.BtnStat_R1)) {

				UIManagerGame._this.CreateWin_GameMenu();
			}

			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);
		}

		if (_frame.IsShow() == 0) // 윈도우가 열리지 않았을 때는 스테이터스 표시 갱신은 하지 않게 한다.
			return;

		// Overrides the draw state set above: pressed while either window exists and is not
		// closing, normal otherwise.
		if ((UIManagerGame._this._winGameMenu && (UIManagerGame._this._winGameMenu._IsStClose == false)) ||
			(UIManagerGame._this._winOption && (UIManagerGame._this._winOption._IsStClose == false))) {
			SetDrawBtnStat(BtnStat.BtnStat_P2);
		}
		else {
			SetDrawBtnStat(BtnStat.BtnStat_N);
		}

		_animTRS.Update(Quaternion.identity, 1.0f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();
	}
}
