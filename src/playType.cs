/*
 * solo and multi are separate bits, and both is their OR, 0x06.
 */
using UnityEngine;

public enum playType
{
	def			= 0,
	solo		= 0x02,
	multi		= 0x04,
	both		= 0x06
}
