/*
 * Each PerInc or PerDec member's value is its signed percent, so _75PerDec is -75 and _150PerInc
 * is 150. Zero is -1 and Normal is 0, which fall outside that pattern.
 */
using UnityEngine;

public enum perTable
{
	Normal					= 0,
	Zero					= -1,
	_10PerInc				= 10,
	_20PerInc				= 20,
	_30PerInc				= 30,
	_40PerInc				= 40,
	_50PerInc				= 50,
	_75PerInc				= 75,
	_100PerInc				= 100,
	_150PerInc				= 150,
	_200PerInc				= 200,
	_10PerDec				= -10,
	_20PerDec				= -20,
	_30PerDec				= -30,
	_40PerDec				= -40,
	_50PerDec				= -50,
	_75PerDec				= -75,
	_100PerDec				= -100,
	_150PerDec				= -150,
	_200PerDec				= -200,
};
