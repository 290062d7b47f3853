/*
 * Four inventory views numbered 0 to 3, with charstat first.
 */
using UnityEngine;

public enum gameInvenType
{
	charstat	= 0,
	inven		= 1,
	skill		= 2,
	shop		= 3,
};
