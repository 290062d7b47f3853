//------------------------------------
// bundlePriority
//------------------------------------
public enum bundlePriority
{
	always			= 0,
	precede			= 1,
	actorAlways		= 2,
	actor			= 100,
	actorDepend		= 101,
	zone			= 200,
	zoneDepend 		= 201,
	actorZoneDepend = 300,
	/// <summary>
	/// notUsed is -1, below every other value, including always at 0.
	/// </summary>
	notUsed			= -1,
}
