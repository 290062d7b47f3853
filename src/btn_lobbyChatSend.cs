/*
 * Chat send button placed right of a btn_lobbyText; a release in a shown frame sends that field's
 * text.
 */
using UnityEngine;

public class btn_lobbyChatSend : BtnLobbyBaseAnim
{
	public btn_lobbyText _inp;

	void Start ()
    {
		_DrawType = BtnDrawType.NotDraw;

		Init_BtnLobbyBaseAnim();
    }
	
	void Update ()
    {
		if (_inp != null) {
			// Repositioned every frame to sit at the input's right edge on the same row, so an
			// input at x 100 with width 200 puts the button at x 300.
			_PosSize.x = _inp._PosSize.x + _inp._PosSize.width;
			_PosSize.y = _inp._PosSize.y;
		}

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

				_inp.SendChatData();
			}

			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);
		}

		if (_frame.IsShow() == 0) // 윈도우가 열리지 않았을 때는 스테이터스 표시 갱신은 하지 않게 한다.
			return;

		_animTRS.Update(Quaternion.identity, 1.0f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();
	}
}
