using UnityEngine;
using System;

/// <summary>
/// A character standing on the plant map. ScenePlant picks it through its collider child (layer
/// 10) and, on a click, asks for its status window; the window opens from LateUpdate once no other
/// status window is running, as SimplePlaneObj does for objects.
/// </summary>
public class charObj : MonoBehaviour
{
	[NonSerialized] public ScenePlant	_scene;
	[NonSerialized] public fieldChar	_field;

	[NonSerialized] public statChar_win	_statBtn;
	[NonSerialized] public bool			_deferredCreateStatBtn = false;

	/// <summary>
	/// Binds the character to its field entry: it goes under the scene's character group and faces
	/// left when the field says so.
	/// </summary>
	public void SetRootObj(fieldChar fChar)
	{
		_scene = ScenePlant._plant;
		_field = fChar;
		transform.parent = _scene._charGroup;

		if (_field._left)
		{
			Vector3 scale = transform.localScale;
			scale.x = -scale.x;
			transform.localScale = scale;
		}
	}

	public void CreateStatBtn()
	{
		if (_statBtn != null)
		{
			_deferredCreateStatBtn = true;
		}
		else
		{
			_statBtn = (statChar_win)Instantiate(_scene._prefabStatChar);
			_statBtn._char = this;
		}
	}

	public void DestoryStatBtn()
	{
		_deferredCreateStatBtn = false;
		if (_statBtn != null && !_statBtn._IsStClose) _statBtn.CloseWin();
	}

	void LateUpdate()
	{
		if (_scene == null)
		{
			return;
		}

		// An open window cancels any pending request.
		if (_statBtn != null) _deferredCreateStatBtn = false;
		if (_deferredCreateStatBtn && _statBtn == null && _scene._selChar == this)
		{
			if (!stat_win._isRunning)
			{
				_deferredCreateStatBtn = false;
				CreateStatBtn();
			}
			else
			{
				// While another status window runs, the request waits and that window is told
				// that one is pending.
				stat_win._pileUp = true;
			}
		}
	}

	void OnDestroy()
	{
		// The window reads this character every frame, so it closes with it.
		DestoryStatBtn();
	}
}
