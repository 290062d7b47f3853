/*
 * Holds a scene structure's settings: whether an icon is shown and which door icon, loop and start
 * timing for its animation, and its effects. Fields marked NonSerialized are run-time state that
 * Unity does not save with the object.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

// ---------------------------------------------------------------------------
// struBase
public class struBase : MonoBehaviour
{
	public enum iconType {door1,door2};
	public bool _showIcon;
	public struBase.iconType _showIconType;
	[NonSerialized]public int _type;
	public eventFlag _chkHideIconFlag;
	public bool _loopAni;
	public float _loopTime;
	public float _startTime;
	public float _firstStartTime;
	public float _sqrtNavOrderMeter;
	public bool _sleep = true;	// 뭔가 숨기기가됨
	public effect[] _effect;
	[NonSerialized]public bool _isRun;
	[NonSerialized]public byte _deferredObjActionCmd;
	[NonSerialized]public byte _deferredObjActionValue;
	[NonSerialized]public int _deferredObjActionTime;
	[NonSerialized]public int _runCount;
}
