using UnityEngine;

/// <summary>
/// HUD button that opens and closes the in-game chat window (chat_win). game_control makes both;
/// the result windows hide the button while they are up (SetShow), and arriving on a stage closes
/// the window (netPeer.Events.cs, ShowChatWin).
/// </summary>
public class btn_chat : BtnBasePressAnim
{
	[System.NonSerialized]
	public chat_win		_chatWin;

	public void Init(GameObject parent, chat_win chatWin)
	{
		if (parent != null)
			transform.parent = parent.transform;
		_chatWin = chatWin;

		Init_BtnBasePressAnim(true);
	}

	/// <summary>
	/// Shows or hides the button; a hidden button closes the window, which it alone can open again.
	/// </summary>
	public void SetShow(bool show)
	{
		_Show = show;
		if (!show)
			ShowChatWin(false, true);
	}

	/// <summary>
	/// Opens or closes the chat window; imm skips the window's fade.
	/// </summary>
	public void ShowChatWin(bool show, bool imm)
	{
		if (_chatWin != null)
			_chatWin.Open(show, imm);
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		bool open = _chatWin != null && _chatWin._open;
		if (_Enable && _BtnStat == BtnStat.BtnStat_R1)
		{
			open = !open;
			ShowChatWin(open, false);
		}

		// Drawn pressed for as long as the window is open.
		SetDrawBtnStat(open ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_N);

		AnimButton();
	}

	void OnGUI()
	{
		DrawBtnGUI();
	}
}
