/*
 * Wraps a Google Play connection plugin for sign-in and achievements, keeping shared state in
 * static fields. GoogleAccountConnect registers the three connection callbacks, then either
 * connects or, if already connected, runs the connected handler directly. The connected handler
 * records the Google login type and step 1. The disconnect handler either clears the saved login
 * or, after the achievements screen was opened, fades out, reconnects Google and the game's
 * network peer and reloads the lobby. The achievement methods pass ids straight to the plugin's
 * GooglePlayManager singleton.
 */
using UnityEngine;

public class googlePlay
{
	/// <summary>
	/// Holds 0 while signed out; OnPlayerConnected sets it to 1 and OnPlayerDisconnected resets it
	/// to 0.
	/// </summary>
	public static int _curGoogleLoginStep = 0;

	/// <summary>
	/// Set by ShowAchievementsUI and read on disconnect to choose the fade-and-reconnect path over
	/// clearing the saved login.
	/// </summary>
	public static bool _isGoogleAchievementsUI;

	/// <summary>
	/// Cleared by each GoogleAccountConnect call, so each request gets one retry.
	/// </summary>
	static bool _isConnectRetried;

	public googlePlay()
	{
	}
	
	static void onActionConnectionResultReceived(GooglePlayConnectionResult r)
	{
		if(!r.IsSuccess)
		{
			UIManagerGame._this.DestroyWin_WaitingMessage();

			if(r.code == GP_ConnectionResultCode.SERVICE_VERSION_UPDATE_REQUIRED)
			{
				UIManagerGame._this.CreateWin_MessagePopup(false,
														   LanguageManager.getText("sys_google_e1", true),
														   true, false, null, null, true, false, true, false);
			}
			else
			{
				UIManagerGame._this.CreateWin_MessagePopup(false,
														   LanguageManager.getText("sys_google_e2", true),
														   true, false, null, null, true, false, true, false);
				
				// Any failure other than a required service update retries the connection once per connect request.
				if(!_isConnectRetried)
				{
					_isConnectRetried = true;
					SA_Singleton<GooglePlayConnection>.Instance.Connect();
				}
			}
		}
	}
	


	public static void GoogleAccountConnect()
	{
		_isConnectRetried = false;

		// Removing before adding keeps each handler subscribed once even after repeated calls;
		// otherwise every callback would fire once per earlier call.
		GooglePlayConnection.ActionConnectionResultReceived -= onActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;

		GooglePlayConnection.ActionConnectionResultReceived+= onActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;

		// An existing session raises no new connected event, so the handler is called here
		// instead.
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			OnPlayerConnected();
		}
		else
		{
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	static void OnPlayerConnected()
	{
		if(scene_lobby._curFrameType == frameType.Account)
		{
			scene_lobby._this._googleAccount.Connected();
		}

		SaveData._loginType = 2;
		_curGoogleLoginStep = 1;
	}

	static void OnPlayerDisconnected()
	{
		if(scene_lobby._curFrameType == frameType.Account)
		{
			scene_lobby._this._googleAccount._isPressed = false;
		}

		if(_isGoogleAchievementsUI)
		{
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer,
				                                  Achievements_Disconnect, 6);
			
			// Connect starts immediately, while Achievements_Disconnect runs only once the fade
			// reports back.
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
		else if(scene_lobby._curFrameType != frameType.Account)
		{
			// Outside the account frame a disconnect discards the saved login: type 0 with empty
			// id and password.
			SaveData._loginType = 0;
			SaveData._id = gu._strEmpty;
			SaveData._pw = gu._strEmpty;

			if(scene_lobby._this != null)
			{
				scene_lobby._this._btn_LoginConnect.SetNamePassword();
			}
		}

		_curGoogleLoginStep = 0;
	}

	static void Achievements_Disconnect()
	{
		// Cleared before GoogleAccountConnect so a later disconnect takes the login-clearing path
		// instead of fading again.
		_isGoogleAchievementsUI = false;

		GoogleAccountConnect();
		
		_curGoogleLoginStep = 0;
		
		netPeer._this._AlreadyDisconnectPopup = true;
		
		netPeer._this.Disconnect();
		
		Object.DestroyImmediate(netPeer._this.gameObject);
		
		scene_firstLoading.LoadLevel_SceneLobby(true);
		
		netPeer._this._isExceptionOnConnect = true;
		netPeer._this.TryConnect(true);
	}

	public static void ShowAchievementsUI()
	{
		_isGoogleAchievementsUI = true;
		SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
	}

	public static void ResetAllAchievements()
	{
		SA_Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
	}

	public static void ResetAchievement(string achievementId)
	{
		SA_Singleton<GooglePlayManager>.Instance.ResetAchievement(achievementId);
	}

	public static void reportAchievement(string achievementId)
	{
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievement(achievementId);
	}

	public static void revealAchievement(string achievementId)
	{
		SA_Singleton<GooglePlayManager>.Instance.RevealAchievement(achievementId);
	}

	public static void IncrementAchievement(string achievementId, int steps)
	{
		SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievementId, steps);
	}
}
