/*
 * Base for stat windows at the bottom edge that slide up when shown and down when closed. Static
 * fields shared by all instances count the open windows and hold _statObjShowAdv. That shared
 * value drops toward 0 while a window slides in and rises back to 1 after the last one has hidden.
 * UpdateWin drives this each frame and starts closing the window when the plant scene enters edit
 * mode or another object is clicked.
 */
using UnityEngine;

public class stat_win : WinBaseGUI
{
	public const float _speed = 5.0f;
	public const float _hideRatio = 1.5f;

	public static int _thisObjCount;
	public static bool _isRunning;
	public static bool _pileUp;
	Rect _orgPosSize;

    [System.NonSerialized]
    public bool _setClose;

    [System.NonSerialized]
	public bool _SetHide;
	[System.NonSerialized]
	public float _HideAdv = 1;

	public static float _statObjShowAdv = 1;

    public static void Reset()
    {
        _statObjShowAdv = 1;
        _thisObjCount = 0;
        _isRunning = false;
        _pileUp = false;
    }

    /// <summary>
    /// Decrements the shared count at once, before the slide-out ends, so the last closing window
    /// sees 0 and can restore _statObjShowAdv.
    /// </summary>
    public void SetClose()
	{
		_thisObjCount--;
		_setClose = true;
		_SetHide = true;
    }
	
	public void Init_StatWin()
	{
		Init_WinBaseGUI(true, true);
		_BG._Transp = true;
		
		_PosSize.x = UIElement._screenCX;
		_PosSize.y = UIElement._screenH;

		// _orgPosSize keeps the shown position; the window starts one height lower, matching
		// _HideAdv 1.
		_orgPosSize = _PosSize;
		_PosSize.y = _orgPosSize.y + _PosSize.height;

		_thisObjCount++;
		_isRunning = true;
    }

    public override void CloseWin()
	{
		if (_IsStClose)
			return;
		
		_CloseWin();

		if (_thisObjCount == 0)
			_isRunning = false;
	}

	public void UpdateWin(GameObject obj)
	{
		if (!_setClose)
		{
			if (ScenePlant._plant._editMode || (ScenePlant._plant._clicked && obj != ScenePlant._plant._selGameObject))
			{
				// 하나의 win만 유지 하자...
				if (ScenePlant._plant._selGameObject == null)
				{
					_pileUp = false;
					ScenePlant._plant._selectZone = null;
					ScenePlant._plant.DeleteSelectZoneIcon();
				}

				SetClose();
			}
		}

		if (_SetHide)
		{
			_HideAdv += gu._uiDeltaTime * _speed;
			if (_HideAdv > _hideRatio)
				_HideAdv = _hideRatio;

			if (_HideAdv == _hideRatio && _thisObjCount == 0 && !_pileUp)
			{
				_statObjShowAdv += gu._uiDeltaTime * _speed * 2;

				if (_statObjShowAdv > 1)
					_statObjShowAdv = 1;
			}
		}
		else
		{
			if (_HideAdv > 0)
			{
				_HideAdv -= gu._uiDeltaTime * _speed;
				if (_HideAdv < 0)
					_HideAdv = 0;

				if (_thisObjCount <= 1 && !_pileUp)
				{
					_statObjShowAdv -= gu._uiDeltaTime * _speed * 2;
					if (_statObjShowAdv < 0)
						_statObjShowAdv = 0;
				}
			}
			else
			{
				_pileUp = false;
			}
		}

		// _HideAdv 0 is fully shown, above 1 is hidden, and 1.5 (_hideRatio) is the end; at _speed
		// 5, hiding from 0 takes 0.3 s.
		_PosSize.y = _orgPosSize.y + (_HideAdv * _PosSize.height);
		if (!_Enable || _HideAdv > 1)
			_Show = false;
		else
			_Show = true;

		if (_SetHide)
		{
			if (_HideAdv == _hideRatio)
			{
				// CloseWin waits until the window is fully hidden and, unless piled up, the shared
				// value is back at 1.
				if (_pileUp || _statObjShowAdv == 1)
				{
					if (_setClose)
					{
						CloseWin();
					}
				}
			}
		}
    }
}
