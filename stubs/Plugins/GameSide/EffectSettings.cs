// Stand-in for the effects asset pack: EffectSettings, the settings of a shot effect.
// It keeps its target, direction and the satellite that fired it, and moves nothing. Built with the game's scripts
// (src/Game.csproj), as it names the game's satelliteBase.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
	public GameObject Target;
	public satelliteBase _satellite;
	public Vector3 _shootDir;
	public Vector3 _targetAddPos;
}
