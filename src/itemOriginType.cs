/*
 * Four item origins numbered 0 to 3, with normal as 0.
 */
using UnityEngine;

public enum itemOriginType
{
	normal			= 0,
	raid			= 1,
	deathStruggle		= 2,
	pvp				= 3,
};
