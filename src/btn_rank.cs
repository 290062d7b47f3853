/*
 * Opens the rank window in two steps. A release takes the global lock and sends a rank request.
 * Update then polls netPeer._reqMyRank, and when it reaches 2 starts a black fade whose callback,
 * FadeOut, releases the lock and creates the rank window. Press states reset while the frame is
 * faded or a sub-button is pressed.
 */
using UnityEngine;

public class btn_rank : BtnLobbyBaseAnim
{
	public TextEffectEleBtn _msgButton;

	void Start ()
	{
		SetCurUIScale();
		// _PosSize holds offsets from the right and bottom screen edges. For example, x = 100 at
		// scale 1.5 on a 1920-wide screen places the button at 1770.
		_PosSize.x = UIElement._screenW - _PosSize.x * _CurUIScale;
		_PosSize.y = UIElement._screenH - _PosSize.y * _CurUIScale;

		_msgButton.Init(this);
		Init_BtnLobbyBaseAnim();
	}
	
	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void FadeOut()
	{
		BtnBase._lockButton = null;

		scene_lobby._this.CreateWin_Rank();
	}

	void Update ()
	{
		if (_msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
		}

		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1)
		{
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}

		foreach (var btn in _pressedSub)
		{
			if (btn._isPressed)
			{
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}

		if (netPeer._this != null && netPeer._this._reqMyRank == 2)
		{
			// Clearing the flag makes the fade start once per response.
			netPeer._this._reqMyRank = 0;

			// rank
			// 순위 정보가 넘어옴(2)

			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, FadeOut, 6f);
		}


		if (_BtnStat != BtnStat.BtnStat_D)
		{
			if (BtnBase._lockButton == null && _frame.IsShow() != 0 && _Enable && _BtnStat == BtnStat.BtnStat_R1)
			{
				BtnBase._lockButton = this;

				// rank
				// 순위 정보 가져오기(1)
				netPeer._this.SendReqMyRank();
				LockWin(); // lock 때문에 삭제하면 안됨
			}

			SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);
		}

		// Animation and drawing steps are skipped while the frame is hidden.
		if (_frame.IsShow() == 0) return;

		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
    }
}
