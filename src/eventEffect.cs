/*
 * A serializable pair of an arrival flag and an effect reference.
 */
using System;

[Serializable]
public class eventEffect
{
	public bool					_moveArrival;		// 目的地に着いたか

	public effect				_createObject;
}
