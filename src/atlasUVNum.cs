/*
 * Default is 0, uv1 is 1 and uv2 is set to 3, leaving 2 unnamed.
 */
using UnityEngine;

public enum atlasUVNum { Default, uv1, uv2 = 3 };
