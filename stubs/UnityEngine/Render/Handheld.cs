// Stand-in for Unity's engine: UnityEngine.Handheld (no vibrator here: Vibrate logs).
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate");
		}
	}
}
