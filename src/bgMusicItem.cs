/*
 * Fade-in tracks use 1–4 and plain tracks 101–104, while _none and the stop and volume members
 * take zero and negative values.
 */
using UnityEngine;

public enum bgMusicItem
{
	musicFadeIn_01	= 1,
	musicFadeIn_02	= 2,
	musicFadeIn_03	= 3,
	musicFadeIn_04	= 4,

	music_01		= 101,
	music_02		= 102,
	music_03		= 103,
	music_04		= 104,

	_none			= 0,
	_stopFadeOut	= -1,
	_stop			= -2,
	_volumeDown		= -3,
};
