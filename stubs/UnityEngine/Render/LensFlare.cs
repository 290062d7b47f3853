// Stand-in for Unity's engine: UnityEngine.LensFlare (the flare on an object) and Flare (the flare's data, an
// asset loaded from a bundle). They keep their values and draw nothing.
namespace UnityEngine
{
	public sealed class LensFlare : Behaviour
	{
		public float brightness;
		public Flare flare;
	}

	public sealed class Flare : Object
	{
	}
}
