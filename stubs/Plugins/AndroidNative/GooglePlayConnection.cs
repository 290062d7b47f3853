// Stand-in for the Android native plug-in (Play Games sign-in): GooglePlayConnection, GooglePlayConnectionResult, GP_ConnectionResultCode.
// The player is never signed in: State starts DISCONNECTED and Connect never connects. Connect goes CONNECTING, and on a
// later frame the attempt ends as the plug-in reports a connection that ends without signing in: the state goes back
// to DISCONNECTED and ActionPlayerDisconnected is raised; no connection result is reported.
// Why this form: googlePlay.cs answers any failed ActionConnectionResultReceived other than
// SERVICE_VERSION_UPDATE_REQUIRED with an error popup and an immediate Connect(), so reporting a failure would loop
// (a popup each time) for ever, and SERVICE_VERSION_UPDATE_REQUIRED would be a false reason. Staying silently in
// CONNECTING or DISCONNECTED would leave the lobby waiting for ever at its connect frame when the saved login type is
// Google (scene_lobby.cs waits for googlePlay._curGoogleLoginStep == 1). ActionPlayerDisconnected lets the game go on:
// outside the account frame it clears the Google login type (the lobby then goes on to the ordinary login), and on the
// account frame it releases the Google button.
using System;
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	static GPConnectionState s_state = GPConnectionState.STATE_DISCONNECTED;

	// Never raised: no connection result is reported, and no player ever connects (see the top of the file).
#pragma warning disable 0067
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerConnected;
#pragma warning restore 0067
	public static event Action ActionPlayerDisconnected;

	// The frame Connect was called in, while the attempt is pending; -1 when none is.
	int m_connectFrame = -1;

	public static GPConnectionState State
	{
		get { return s_state; }
	}

	public void Connect()
	{
		if (s_state == GPConnectionState.STATE_CONNECTED || s_state == GPConnectionState.STATE_CONNECTING)
			return;
		Debug.Log("GooglePlayConnection: Connect (no sign-in on this machine)");
		s_state = GPConnectionState.STATE_CONNECTING;
		m_connectFrame = Time.frameCount;
	}

	void Update()
	{
		if (m_connectFrame < 0 || m_connectFrame >= Time.frameCount)
			return;
		m_connectFrame = -1;
		s_state = GPConnectionState.STATE_DISCONNECTED;
		if (ActionPlayerDisconnected != null)
			ActionPlayerDisconnected();
	}

	// An attempt still pending ends with the plug-in's object.
	void OnDestroy()
	{
		if (s_state == GPConnectionState.STATE_CONNECTING)
			s_state = GPConnectionState.STATE_DISCONNECTED;
	}
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;

	public bool IsSuccess
	{
		get { return code == GP_ConnectionResultCode.SUCCESS; }
	}
}

// Google Play services' ConnectionResult codes (the ones the scripts name).
public enum GP_ConnectionResultCode
{
	SUCCESS = 0,
	SERVICE_VERSION_UPDATE_REQUIRED = 2
}
