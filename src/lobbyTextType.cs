/*
 * Three lobby text-input kinds numbered 0 to 2, with Default first.
 */
using UnityEngine;

public enum lobbyTextType
{
	Default	= 0,
	ChatInp	= 1,
	MultiLineInp	= 2,
};
