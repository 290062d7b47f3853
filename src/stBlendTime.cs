/*
 * Five blend durations from stNone at 0 to stSmoothL at 4, adding stTick at 1.
 */
using UnityEngine;

public enum stBlendTime
{
	stNone		= 0,
	stTick		= 1,
	stSmoothS	= 2,
	stSmoothM	= 3,
	stSmoothL	= 4
};
