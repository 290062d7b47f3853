// Stand-in for Unity's engine: UnityEngine.TextMesh (a 3D text component; the scripts use it only as a marker
// object, by its name and transform).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
	}
}
