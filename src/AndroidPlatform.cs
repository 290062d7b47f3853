/*
 * Checks through Unity's Java bridge whether an Android package with a given name is installed. It
 * asks the current activity's PackageManager for every installed package and compares each
 * packageName with the requested one.
 */
using UnityEngine;

public class AndroidPlatform
{
	public static bool IsAppInstalled(string bundleID)
	{
		// Null or empty names return false before any Java bridge call is made.
		if (bundleID == null || bundleID.Length == 0)
		{
			return false;
		}
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject @static = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject androidJavaObject = @static.Call<AndroidJavaObject>("getPackageManager", new object[0]);
		AndroidJavaObject androidJavaObject2 = androidJavaObject.Call<AndroidJavaObject>("getInstalledPackages", new object[]
		{
			0
		});
		// The list size is fetched again on every pass, and the scan stops at the first exact
		// match.
		for (int i = 0; i < androidJavaObject2.Call<int>("size", new object[0]); i++)
		{
			AndroidJavaObject androidJavaObject3 = androidJavaObject2.Call<AndroidJavaObject>("get", new object[]
			{
				i
			});
			if (androidJavaObject3.Get<string>("packageName") == bundleID)
			{
				return true;
			}
		}
		return false;
	}
}
