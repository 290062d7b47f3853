// Stand-in for the Android native plug-in (settings): AndroidNativeSettings, the plug-in's settings asset.
// It holds nothing the scripts read; Instance is always there, as the plug-in makes one when the project has none.
using UnityEngine;

public class AndroidNativeSettings : ScriptableObject
{
	static AndroidNativeSettings s_instance;

	public static AndroidNativeSettings Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AndroidNativeSettings();
				s_instance.name = "AndroidNativeSettings";
			}
			return s_instance;
		}
	}
}
