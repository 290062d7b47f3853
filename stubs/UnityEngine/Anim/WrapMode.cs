// Stand-in for Unity's engine: UnityEngine.WrapMode (how an animation treats time beyond its clip).
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
