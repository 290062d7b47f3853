/*
 * Three phases sit in separate hundreds. Each base is followed by its -ing member at +1 and its
 * Complete member at +2.
 */
using UnityEngine;

public enum fieldObjAction
{
	none		= 0,
	
	create		= 100,
	creating	= 101,
	createComplete	= 102,
	
	upgrade		= 200,
	upgrading	= 201,
	upgradeComplete	= 202,
	
	produce		= 300,
	producing	= 301,
	produceComplete	= 302,
};
