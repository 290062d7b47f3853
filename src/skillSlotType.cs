/*
 * Two skill slot kinds: attack is 0 and defence is 1.
 */
using UnityEngine;

public enum skillSlotType
{
	attack	= 0,
	defence	= 1,
};
