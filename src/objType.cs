/*
 * _player to _nstru are single bits, and select, ai, iconGroup (also 0x06) and neutral are ORs of
 * them.
 */
using UnityEngine;

public enum objType
{
	_none		= 0,

	_player		= 0x01,
	_mob		= 0x02,
	_boss		= 0x04,
	_item		= 0x08,
	_stru		= 0x10,
	_nstru		= 0x20,
	select		= 0x07,
	ai			= 0x06,
	iconGroup	= 0x06, // mob | boss

	neutral		= 0x38,
};
