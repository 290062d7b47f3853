/*
 * Confirm button on the character creation screen that checks the typed name and chosen class,
 * then asks the server to create the character. Each Update first decides whether the glow effect
 * should run. It then walks a chain of checks: slot count, gold and cash for class IDs 1 to 3 once
 * a character exists, name length, allowed letters, and a repeat of the last submitted name. The
 * first failing check marks the button disabled and, on a release, shows its error popup. A
 * release that passes stores the name, repeats the cost, tutorial and name checks, and calls
 * SendCreateChar, locking the window only if this button still holds the lock.
 */
using UnityEngine;

public class btn_charCreate_create : BtnBasePressAnimFlash
{
	/// <summary>
	/// Names shorter than two characters are refused in both the precheck and the submit path.
	/// </summary>
	const int _nameMinLength = 2;

	btn_lobbyText _btnName;

	/// <summary>
	/// Holds the button's third texture as captured at Start and after each label rebuild; it is
	/// written back to _Texture3 whenever the button is shown as usable.
	/// </summary>
	Texture _saveTexture;

	/// <summary>
	/// The last name submitted; typing the same name again is refused with its own popup.
	/// </summary>
	string _createName;
	bool _isPressed;

	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	/// <summary>
	/// Popup close callback: clearing _isPressed returns the button to its enabled look.
	/// </summary>
	public void UnpressButton()
	{
		_isPressed = false;
	}

	/// <summary>
	/// Outside a Korean system language every name passes. Otherwise each character must be one of
	/// - = + * # ! ., an ASCII digit or letter, or a Hangul syllable in U+AC00 to U+D7A3. A single
	/// other character fails the whole name, and an empty name passes.
	/// </summary>
	bool IsHangleName(string name)
	{
		if (Application.systemLanguage != SystemLanguage.Korean)
			return true;

		for (int i = 0, len = name.Length; i < len; i++)
		{
			if (name[i] == '-' || name[i] == '=' || name[i] == '+' || name[i] == '*'	|| name[i] == '#' || name[i] == '!' || name[i] == '.')
				continue;
			if (name[i] >= '0' && name[i] <= '9')
				continue;
			if ((name[i] >= 'A' && name[i] <= 'Z') || (name[i] >= 'a' && name[i] <= 'z'))
				continue;
			if (name[i] >= 0xac00 && name[i] <= 0xd7a3)
				continue;

			return false;
		}
		return true;
	}
	
	void Start()
	{
		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);

		_saveTexture = _Texture3;
		_btnName = scene_lobby._this._btn_charName;
	}

	void Update()
	{
		// 버튼 대기열 약속
		if(_msgButton.Make(this))
		{
			Init_BtnBasePressAnim(false);
			_saveTexture = _Texture3;
		}

		if (_deferredDrawCount > 0)
			return;

		WaitResponse();

		// 다른 버튼에 가려짐
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}


		// The glow is wanted only when no other button holds the lock, no popup is open, a name of
		// at least two characters is typed and a class is chosen.
		if ((_lockButton != null && _lockButton != this)
			|| UIManagerGame._this._messagePopup != null
			|| _btnName == null || string.IsNullOrEmpty(_btnName._text) || _btnName._text.Length < _nameMinLength
			|| scene_lobby._this._charCreateClassID == 0)
		{
			if (_effEnable)
			{
				// Switching off waits until the effect time is below 0.1 or above 1, so it only
				// stops outside that window.
				if(_effMtrl._advTime < .1f || _effMtrl._advTime > 1f)
					_effEnable = false;
			}
		}
		else
		{
			if (_effEnable == false)
			{
				_effEnable = true;
				_effMtrl.Rewind(_stTime);
			}
		}

		bool disableButton = false;

		if (_lockButton != this && netPeer._this != null && scene_lobby._this != null)
		{
			// A login result of 255 skips every check below, leaving disableButton false.
			if(netPeer._this != null && netPeer._this._resultLogin == 255)
			{
				_Texture3 = _saveTexture;
			}
			else
			if(netPeer._this._listCharData.Count >= 2)
			{
				disableButton = true;
				if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
				{
					_isPressed = true;
					// The lock is cleared rather than taken, and _isPressed keeps the button drawn
					// as disabled until the popup calls UnpressButton.
					_lockButton = null;

					UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err5", true, false, UnpressButton,
						null, false, false, true, false);
				}
			}
			else
			if (netPeer._this._charNum > 0 && scene_lobby._this._charCreateClassID == 1
				&& (netPeer._this._gold < gProto._this._class1Gold || netPeer._this._cash < gProto._this._class1Cash))
			{
				disableButton = true;
				if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
				{
					_isPressed = true;
					_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@btn_upgrade_needGold", true, false, UnpressButton,
						null, false, false, true, false);
				}
			}
			else
			if (netPeer._this._charNum > 0 && scene_lobby._this._charCreateClassID == 2
				&& (netPeer._this._gold < gProto._this._class2Gold || netPeer._this._cash < gProto._this._class2Cash))
			{
				disableButton = true;
				if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
				{
					_isPressed = true;
					_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@btn_upgrade_needGold", true, false, UnpressButton,
						null, false, false, true, false);
				}
			}
			else
			if (netPeer._this._charNum > 0 && scene_lobby._this._charCreateClassID == 3
				&& (netPeer._this._gold < gProto._this._class3Gold || netPeer._this._cash < gProto._this._class3Cash))
			{
				disableButton = true;
				if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
				{
					_isPressed = true;
					_lockButton = null;

					UIManagerGame._this.CreateWin_MessagePopup(false, "@btn_upgrade_needGold", true, false, UnpressButton,
						null, false, false, true, false);
				}
			}
			else
			if (!(netPeer._this._listCharData.Count != 0 && netPeer._this._tutorialClass == 0 && netPeer._this._tutorialStep != 0 && netPeer._this._tutorialStep != 2))
			{
				if (_btnName == null || string.IsNullOrEmpty(_btnName._text) || _btnName._text.Length < _nameMinLength
					|| scene_lobby._this._charCreateClassID == 0)
				{
					disableButton = true;
					if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
					{
						_isPressed = true;
						_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err3", true, false, UnpressButton,
							null, false, false, true, false);
					}
				}
				else if (_btnName != null && IsHangleName(_btnName._text) == false)
				{
					disableButton = true;
					if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
					{
						_isPressed = true;
						_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err4", true, false, UnpressButton,
							null, false, false, true, false);
					}
				}
				else if (_btnName == null || _createName == _btnName._text)
				{
					disableButton = true;
					if (_Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
					{
						_isPressed = true;
						_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err2", true, false, UnpressButton,
							null, false, false, true, false);
					}
				}
				else
				{
					_Texture3 = _saveTexture;
				}
			}
		}

		// disableButton is false only when every check above passed or was skipped.
		if (disableButton == false && _Enable && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;
			_lockButton = this;

			// The name is recorded before the checks below, so if one of them stops this attempt,
			// the same name is later refused as a repeat.
			_createName = _btnName._text;

			if (netPeer._this._charNum > 0 && scene_lobby._this._charCreateClassID == 1
				&& (netPeer._this._gold < gProto._this._class1Gold || netPeer._this._cash < gProto._this._class1Cash))
			{
				_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@btn_upgrade_needGold", true, false, UnpressButton,
						null, false, false, true, false);
			}
			else if (netPeer._this._charNum > 0 && scene_lobby._this._charCreateClassID == 2
				&& (netPeer._this._gold < gProto._this._class2Gold || netPeer._this._cash < gProto._this._class2Cash))
			{
				_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@btn_upgrade_needGold", true, false, UnpressButton,
						null, false, false, true, false);
			}
			else if (netPeer._this._charNum > 0 && scene_lobby._this._charCreateClassID == 3
				&& (netPeer._this._gold < gProto._this._class3Gold || netPeer._this._cash < gProto._this._class3Cash))
			{
				_lockButton = null;

						UIManagerGame._this.CreateWin_MessagePopup(false, "@btn_upgrade_needGold", true, false, UnpressButton,
						null, false, false, true, false);
			}
			else
			if (netPeer._this._listCharData.Count != 0 && netPeer._this._tutorialClass == 0 && netPeer._this._tutorialStep != 0 && netPeer._this._tutorialStep != 2)
			{
				_lockButton = null;

				UIManagerGame._this.CreateWin_MessagePopup(false, "튜토리얼을 완료해야 생성할 수 있습니다.", true, false, UnpressButton,
					null, false, false, true, false);
			}
			else if (_btnName._text.Length < _nameMinLength)
			{
				_lockButton = null;

				UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err3", true, false, UnpressButton,
					null, false, false, true, false);
			}
			else if (IsHangleName(_btnName._text) == false)
			{
				_lockButton = null;

				UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err4", true, false, UnpressButton,
					null, false, false, true, false);
			}
			else if (!netPeer._this.SendCreateChar(_createName, scene_lobby._this._charCreateClassID))
			{
				_lockButton = null;

				UIManagerGame._this.CreateWin_MessagePopup(false, "@createChar_err4", true, false, UnpressButton,
					null, false, false, true, false);
			}

			// Every failing branch above clears the lock, so LockWin runs only after
			// SendCreateChar returns true.
			if (_lockButton != null)
				LockWin();
		}

		// Draws disabled while this button holds the lock, or while a popup is waiting to call
		// UnpressButton.
		SetDrawBtnStat((_lockButton == this || _isPressed)? BtnStat.BtnStat_D : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
