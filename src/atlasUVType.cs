/*
 * Four UV modes, numbered 0 to 3 in declaration order with Default first.
 */
using UnityEngine;

public enum atlasUVType { Default, Uinside1, Vinside1, UVinside1 };
