using UnityEngine;

/// <summary>
/// Shakes the device for a hit or a reward, only while the vibration option (SaveData._optVIB) is
/// on. Unity's Handheld.Vibrate has no length, so ms, the length the callers ask for, is not used.
/// </summary>
public static class vibrate
{
	public static void Vibrate(int ms)
	{
		if (SaveData._optVIB)
			Handheld.Vibrate();
	}
}
