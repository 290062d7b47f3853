/*
 * Single-bit flags: none is 0x00, upgrade is 0x01, and undef01 to undef04 take 0x02 to 0x10.
 */
using UnityEngine;

public enum shopSlotBtnType
{
	none		= 0x00,
	upgrade		= 0x01,
	undef01		= 0x02,
	undef02		= 0x04,
	undef03		= 0x08,
	undef04		= 0x10,
};
