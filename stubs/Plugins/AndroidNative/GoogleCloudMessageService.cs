// Stand-in for the Android native plug-in (GCM push): GoogleCloudMessageService.
// This machine registers with no push service: the registration id is empty (never null), and no push message arrives.
using UnityEngine;

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	public string registrationId
	{
		get { return ""; }
	}

	public void RgisterDevice()
	{
		Debug.Log("GoogleCloudMessageService: RgisterDevice (no push service on this machine: empty registration id)");
	}

	public void InitPushNotifications()
	{
	}
}
