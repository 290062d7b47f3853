/*
 * Three penalty kinds: none is 0, def is 1 and destroy is 2.
 */
using UnityEngine;

public enum penaltyType
{
	none	= 0,
	def		= 1,
	destroy	= 2
};
