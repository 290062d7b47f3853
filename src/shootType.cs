/*
 * bullet and bullet_ignW are 1 and 2, and explosion_ignW follows explosion as 12.
 */
using UnityEngine;

public enum shootType
{
	none = 0,
	bullet,
	bullet_ignW,
	explosion = 11,
	explosion_ignW,
	destroy = 20,
	add = 30
}
