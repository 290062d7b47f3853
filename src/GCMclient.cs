/*
 * Registers the device with the Google Cloud Messaging service and starts push notifications, only
 * when both service singletons exist.
 */
using UnityEngine;

public class GCMclient
{
    public static void Init()
    {
        //Send RGID
        if(GoogleCloudMessageService.Instance != null && AndroidNativeSettings.Instance != null) 
        {
            GoogleCloudMessageService.Instance.RgisterDevice();
            GoogleCloudMessageService.Instance.InitPushNotifications();
        }
    }
} // public class GCMclient
