/*
 * Two mission slot states: progress is 0 and complete is 1.
 */
using UnityEngine;

public enum missionSlotType
{
	progress	= 0,
	complete	= 1,
};
