/*
 * Steps through the guide messages in order. Once the scene, frame, inventory and tutorial-step
 * gates pass, the current message's window opens after its delay while its event flag holds. When
 * the message is marked complete and its end flag holds, a completion or timeout message is shown
 * and Next moves on. Start turns the "dash", "counter" and "zoom" keywords into check flags that a
 * subclass acts on; End reports a lobby tutorial step and deactivates the object.
 */
using System;
using UnityEngine;

public class introGuide : MonoBehaviour
{
	public bool _guideDisable;
	public bool _invenGuide;
	public int _setLobbyTutorialStep;

	[NonSerialized]
	public int _guideCurIdx;
	public guideElement[] _guideMessage;

	[NonSerialized]
	public bool _enableDash;
	public frameType _enableFrameType = frameType.None;

	bool _firstUpdate;
	protected float _advTime;
	protected float _guideAdvTime;

	/// <summary>
	/// Going past the last message sets -1, which stops all step processing.
	/// </summary>
	public void Next()
	{
		_guideCurIdx++;
		if (_guideCurIdx >= _guideMessage.Length)
		{
			_guideCurIdx = -1;
		}
		_guideAdvTime = 0;
	}
	/// <summary>
	/// Step 1 reports 10 only when the tutorial class is 0, step 2 reports 0, and any other value
	/// reports nothing.
	/// </summary>
	public void End()
	{
		if (_setLobbyTutorialStep == 1)
		{
			if (netPeer._this._tutorialClass == 0)
			{
				netPeer._this.SendTutorialStep(10);
			}
		}
		else if (_setLobbyTutorialStep == 2)
		{
			netPeer._this.SendTutorialStep(0);
		}
		gameObject.SetActive(false);
	}

	public void Start()
	{
		_guideDisable = false;
		// With messages present, _guideCurIdx keeps its default 0, so the first message is
		// current.
		if (_guideMessage.Length == 0)
		{
			_guideCurIdx = -1;
		}
		else
		{
			foreach (var v in _guideMessage)
			{
				// A matched keyword is replaced by null and turned into its check flag.
				if (v._btnName2.Length > 0)
				{
					if (v._btnName2 == "dash")
					{
						v._btnName2 = null;
						v._checkDash = true;
					}
					else if (v._btnName2 == "counter")
					{
						v._btnName2 = null;
						v._checkCounter = -1;
					}
					else if (v._btnName2 == "zoom")
					{
						v._btnName2 = null;
						v._checkZoom = -1;
					}
				}
			}
		}
	}

	public void Update()
	{
		if (scene_loading.GetProgress() > 0) return;

		if (_enableFrameType != frameType.None)
		{
			if (_enableFrameType != scene_lobby._curFrameType) return;
		}

		if (_invenGuide && !UIManagerGame._this._winGameInven) return;

		// Waits until the server's tutorial step matches this guide. 0, 10 and 11 always run, and
		// so does any guide while the peer is disabled; with no peer no guide runs.
		if (netPeer._this == null || (!netPeer._this._disable &&
			_setLobbyTutorialStep != 0 &&
			_setLobbyTutorialStep != 10 &&
			_setLobbyTutorialStep != 11 &&
			_setLobbyTutorialStep != netPeer._this._tutorialStep)
		) {
			return;
		}

		if (!_firstUpdate)
		{
			_firstUpdate = true;
			if (_invenGuide && info_win._this != null && info_win._isShow != -1)
			{
				info_win._this.Toggle();
			}
		}

		_advTime += gu._deltaTime;
		_guideAdvTime += gu._uiDeltaTime2;

		if (!_guideDisable && _guideMessage != null && _guideCurIdx != -1)
		{
			if (_guideMessage[_guideCurIdx]._waitComplete && SceneControl._control != null && SceneControl._control.ChkEventFlag(_guideMessage[_guideCurIdx]._chkEndEvtFlag))
			{
				_guideMessage[_guideCurIdx]._waitCompleteTime -= gu._uiDeltaTime;
				if (_guideMessage[_guideCurIdx]._waitCompleteTime < 0)
				{
					_guideMessage[_guideCurIdx]._waitComplete = false;
					if (_guideMessage[_guideCurIdx]._setEvtFlag != eventFlag.none && SceneControl._control != null)
					{
						SceneControl._control.SetEventFlag(ref _guideMessage[_guideCurIdx]._setEvtFlag);
					}
					if (_guideMessage[_guideCurIdx]._checkWaitTime == float.MinValue)
					{
						if (_guideMessage[_guideCurIdx]._timeOutMessage.Length > 0)
						{
							UIManagerGame._this.CreateWin_CompleteMessage(10000, 30160, LanguageManager.GetText(_guideMessage[_guideCurIdx]._timeOutMessage));
						}
					}
					else
					{
						if (_guideMessage[_guideCurIdx]._completeMessage.Length > 0)
						{
							UIManagerGame._this.CreateWin_CompleteMessage(10000, 30160, LanguageManager.GetText(_guideMessage[_guideCurIdx]._completeMessage));
						}
					}
					Next();
				}
			}

			// Rechecks the index, since Next may have just set it to -1.
			if (_guideCurIdx >= 0 && SceneControl._control != null && SceneControl._control.ChkEventFlag(_guideMessage[_guideCurIdx]._chkEvtFlag))
			{
				// Opens the window once, after _time seconds; float.MaxValue stops it reopening
				// and tells the subclass the window is up. A counter step stays hidden while
				// _checkCounter is -1.
				if (_guideMessage[_guideCurIdx]._checkCounter >= 0 && _guideAdvTime > _guideMessage[_guideCurIdx]._time)
				{
					_guideMessage[_guideCurIdx]._time = float.MaxValue;
					UIManagerGame._this.CreateWin_Guide(_guideMessage[_guideCurIdx], this, null);
				}
			}
			else
			{
				// The delay restarts whenever the flag drops.
				_guideAdvTime = 0;
			}
		}
	}
}
