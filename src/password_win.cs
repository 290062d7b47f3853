/*
 * Password prompt opened from a lobby game slot: EnterGame sends a lobby join request with the
 * typed password for the slot's room and locks the windows, and CloseWin hands the button lock
 * back to that slot if a join was sent. LateUpdate builds the message text texture when the window
 * becomes visible and frees it on hide or device reset, and DrawItem paints that texture at the
 * scaled offset.
 */
using UnityEngine;

public class password_win : WinBaseGUI
{
	public		btn_input				_password;
	[System.NonSerialized]
	public		slotItem_gameList		_call;
	public		float					_msgX, _msgY;

	bool						_wasCreated;
	public TextEffectEleRT		_msgRT;

	public void Destroy()
	{
		_wasCreated			= false;
		_msgRT.Destroy();
	}
	public override bool Close(bool sort)
	{
		Destroy();
		// super
		return base.Close(sort);
	}

	public bool EnterGame()
	{
		if(_password._text.Length == 0) return false;
		
		// The value 2 marks the slot as having sent a join; CloseWin checks for it before
		// resetting the flag to 0.
		_call._IsPressedPassword		= 2;
		netPeer._this.SendJoinFromLobby(false, _call._gameRoom._nameId, _password._text, 0, _call._gameRoom._zoneId, 0, 0, 0);
		BtnBase.LockWin();
		return true;
	}
	// Use this for initialization
	void Start()
	{
		Init_WinBaseGUI(true, true);

		// for effect event
		SetDrawFunc(DrawItem);

		if(SetCurUIScale())
		{
			_msgX				= GetUIScale(_msgX);
			_msgY				= GetUIScale(_msgY);
		}
	}
	public override void CloseWin()
	{
		if(_call != null)
		{
			if(_call._IsPressedPassword == 2) BtnBase._lockButton = _call;
			_call._IsPressedPassword= 0;
		}
		// super
		base.CloseWin();
	}
	// Update is called once per frame
	void LateUpdate()
	{
		if((!_Show && _wasCreated) || uim._resetDependentDevice)
		{
			_wasCreated				= false;
			if(_msgRT._text.Length > 0) _msgRT.Destroy();
		}

		if(_Show && !_wasCreated)
		{
			_wasCreated				= true;
			_msgRT._text			= "#password_win_msg";
			_msgRT._bgColor			= gu._colorBlack;
			if(_msgRT._text.Length > 0) makeTextEffect.Make(gameObject, _msgRT);
		}
	}
	void DrawItem(bool Draw)
	{
		if(!Draw) return;
		gu.DrawTextureC(this, _msgRT._rt, _msgX, _msgY, 1.0f, _CurColor);
	}
}
