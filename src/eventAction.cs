using UnityEngine;
using System;

/// <summary>
/// A scripted step of a stage event, set in the inspector on an appGroup (run while the group is
/// on stage) or on a character (run once enforced: at start, by a spoken line, or by the network):
/// after _startTime seconds the character walks to _moveTo____, and _actionTime seconds after it
/// arrives it plays the attack action _actionName. The times count down to 0, which marks the part
/// as done; setup raises a 0 start or action time to gu._floatEpsilon so that part still runs once.
/// </summary>
[System.Serializable]
public class eventAction
{
	public charBase		_obj;					// the character an appGroup's action drives
	public bool			_enforce;				// a character's action runs only while this is set

	public float		_startTime;				// seconds before the action starts

	public Transform	_moveTo____;			// where the character walks to, or none
	public string		_moveToName = "";		// the reference object (appManager.GetReferenceObj) to walk to
	public float		_speedOfMoveTo = 1.0f;

	public bool			_action____;			// plays an action after the walk
	public string		_actionName = "";		// the attAction to enforce
	public float		_actionTime;			// seconds from arriving to the action

	bool			_moving;

	public eventAction()
	{
	}

	public eventAction(eventAction src)
	{
		_obj			= src._obj;
		_enforce		= src._enforce;
		_startTime		= src._startTime;
		_moveTo____		= src._moveTo____;
		_moveToName		= src._moveToName;
		_speedOfMoveTo	= src._speedOfMoveTo;
		_action____		= src._action____;
		_actionName		= src._actionName;
		_actionTime		= src._actionTime;
		_moving			= src._moving;
	}

	/// <summary>
	/// Looks up the walk target by name among the stage's reference objects; an action kept in a
	/// prefab cannot hold a scene object, so it is linked when it is about to run.
	/// </summary>
	public void SetLinkGameObject()
	{
		if (_moveToName != null && _moveToName.Length > 0)
		{
			Transform reference = SceneGame._game._appManager.GetReferenceObj(_moveToName);
			if (reference != null)
			{
				_moveTo____ = reference;
			}
		}
	}

	/// <summary>
	/// Runs the action for one frame on obj, timed by the fixed step of obj when called from its
	/// FixedUpdate, otherwise by the frame time. Returns true while the action is still under way
	/// (waiting, walking or waiting to act), so the actions after it wait; false once it is done,
	/// when it also clears _enforce.
	/// </summary>
	public bool Update(charBase obj, bool fixedUpdate)
	{
		float dTime = fixedUpdate ? obj.getFixedDeltaTime() : gu._deltaTime;

		if (_startTime > 0)
		{
			_startTime -= dTime;
			if (_startTime > 0)
			{
				return true;
			}
			_startTime = 0;

			if (_moveTo____ != null)
			{
				obj.TraceTargetPos(_moveTo____.position, _speedOfMoveTo, true, true);
				_moving = true;
			}
		}

		if (_moving)
		{
			// The character's own movement walks the path; NavMoveStop ends it on arrival.
			if (obj._navMoveType != 0)
			{
				return true;
			}
			_moving = false;
		}

		if (_actionTime > 0)
		{
			_actionTime -= dTime;
			if (_actionTime > 0)
			{
				return true;
			}
			_actionTime = 0;

			if (_action____)
			{
				obj.EnforceAction(_actionName);
			}
		}

		_enforce = false;
		return false;
	}
}
