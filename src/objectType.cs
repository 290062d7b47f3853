/*
 * Ten kinds numbered 0 to 9, while inactive takes Int32.MaxValue, above all of them.
 */
using System;

public enum objectType {
	effect,
	bullet,
	quake,
	effectChild,
	effectDistort,
	quakePlayer,
	effectMesh1,
	effectMeshChild1,
	actor,
	guidedWeapon,

	inactive = Int32.MaxValue
};
