/*
 * Two rank slots: rank1 is 0 and rank2 is 1.
 */
using UnityEngine;

public enum rankSlotType
{
	rank1 = 0,
	rank2,
};
