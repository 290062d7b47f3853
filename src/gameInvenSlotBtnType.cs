/*
 * Each member is a single bit from 0x01 to 0x20, so combinations stay distinct; for example,
 * equip|sell is 0x11.
 */
using UnityEngine;

public enum gameInvenSlotBtnType
{
	equip		= 0x01,
	unequip		= 0x02,
	use			= 0x04,
	buy			= 0x08,
	sell		= 0x10,
	upgrade		= 0x20,
};
