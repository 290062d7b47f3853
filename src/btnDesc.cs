/*
 * Serializable settings for one button: description text, type, flags, position and text anchor.
 */
using System;
using UnityEngine;

[Serializable]
public class btnDesc
{
	public string _desc;
	public int _type;
	public bool _onlyEnabled;
	public bool _exclusive;
	public bool _absCoord;
	public bool _viewport;
	public float _x;
	public float _y;
	public TextAnchor _descTA = TextAnchor.MiddleCenter;
	
}
