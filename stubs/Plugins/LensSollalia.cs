// Stand-in for the lens-flare effect asset: LensSollalia (the flare on an object) and Sollalia (the flare's data).
// Sollalia is an asset loaded from a bundle. They keep their values and draw nothing.
using UnityEngine;

public class LensSollalia : MonoBehaviour
{
	public float brightness;
	public Sollalia sollalia;
}

public class Sollalia : ScriptableObject
{
}
