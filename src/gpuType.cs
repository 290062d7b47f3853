/*
 * GPU vendors occupy hundreds: Adreno 100s, Mali 200s, Tegra 300, PowerVR 400s and Apple 500, with
 * undef at 0. Adreno has no family-wide member, so its first model takes 100.
 */
using UnityEngine;

public enum gpuType
{
	undef	= 0,
	adreno320eu				= 100,
	adreno305un				= 101,
	adreno320G				= 102,
	mali					= 200,
	mali55					= 201,
	mali200					= 202,
	mali300					= 203,
	mali4xx					= 204,
	mali6xx					= 205,
	mali7xx					= 206,
	mali7G					= 207,
	tegra					= 300,
	powerVR					= 400,
	powerVR554				= 401,
	powerVR554G				= 402,
	apple					= 500
};
