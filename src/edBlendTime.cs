/*
 * Four blend durations, from edNone at 0 through edSmoothL at 3.
 */
using UnityEngine;

public enum edBlendTime
{
	edNone		= 0,
	edSmoothS	= 1,
	edSmoothM	= 2,
	edSmoothL	= 3
};
