/*
 * Slides a full-height help panel in from the right edge of the screen, and out again when closed,
 * moving a camera offset along with it. Start hides some control buttons and finds the child
 * gamehelp_slot. Update lowers _slide from 1, which is off-screen, until the panel just fits.
 * After CloseWin it raises _slide back to 1 and then closes the window. The slot's scroll position
 * is saved in the static _prevScroll on closing and restored on the first Update that runs after
 * deferred drawing ends.
 */
using UnityEngine;

public	class gamehelp_win : WinBaseGUI
{
	public	static int		_width = 370;
	public	static Vector2	_prevScroll;

	public	float			_speed = 2;
	private	float			_slide = 1;
	private	float			_prevSlide = -1;
	/// <summary>
	/// -1 while sliding in, 0 once fully open, and 1 while sliding out.
	/// </summary>
	private	int				_setClose = -1;

	private	bool			_firstUpdate;

	[System.NonSerialized]
	public	gamehelp_slot	_gamehelp_slot;
	[System.NonSerialized]
	public					bool _hideGameUI;



	void Awake()
	{
		_PosSize.x = UIElement._screenW - _width;
		_PosSize.y = 0;
		_PosSize.width = _width;
		_PosSize.height = UIElement._screenH;
	}

	void Start ()
	{
		Init_WinBaseGUI(true, true);
		uim._this.ControlBtnHideVolumeDown(true, true);
		_gamehelp_slot = GetComponentInChildren<gamehelp_slot>();

		ScenePlant.SetCloseObjBtn();
	}

	public	override void CloseWin()
	{
		// Once the slide-out has started, repeat calls do nothing.
		if (_setClose == 1)
			return;
		_setClose = 1;
		if (_gamehelp_slot != null)
		{
			_prevScroll.x = _gamehelp_slot._SmoothPosSize.x;
			_prevScroll.y = _gamehelp_slot._SmoothPosSize.y;
		}

		uim._this.ControlBtnShowVolumeUp(false, true);
	}
	public	void	ImmCloseWin()		//Scene UI button function by call.
	{
		if (_gamehelp_slot != null)
		{
			_prevScroll.x = _gamehelp_slot._SmoothPosSize.x;
			_prevScroll.y = _gamehelp_slot._SmoothPosSize.y;
		}
		// Skips the animation: the window jumps off-screen and the camera offset resets at once.
		_PosSize.x = UIElement._screenW;
		SceneControl._control._CamMoveZoom._gamehelp_slidePos.x = 0;
		PosUpdateChild();
		_CloseWin();
	}

	void	Update()
	{
		if (_deferredDrawCount > 0)
			return;	//进入一次即可，不能有continue，不然，不会载图去。

		//一些Scene里的图，被自己更改过参数了，所以，需要恢复过来。
		if (_firstUpdate == false)
		{
			_firstUpdate = true;
			if (_gamehelp_slot != null)
			{
				_gamehelp_slot._SmoothPosSize.x = _gamehelp_slot._SmoothScrollH = _prevScroll.x;
				_gamehelp_slot._SmoothPosSize.y = _gamehelp_slot._SmoothScrollV = _prevScroll.y;
			}
		}

		if (_setClose == -1)
		{
			_slide -= gu._uiDeltaTime * _speed;
			float minSlide = 1 - _width / UIElement._screenW;
			if (_slide < minSlide)
			{
				_slide = minSlide;
				_setClose = 0;
			}

			if (_slide != _prevSlide)
			{
				_prevSlide = _slide;
				// For example, with a screen 1480 wide, a _slide of 0.75 puts the panel's left
				// edge at 1110.
				_PosSize.x = UIElement._screenW * _slide;
				if (SceneControl._control != null && SceneControl._control._CamMoveZoom != null)
				{
					SceneControl._control._CamMoveZoom._firstUpdate = false;
					// The offset runs from 0 when the panel is hidden to 1 when _slide is 0.75.
					SceneControl._control._CamMoveZoom._gamehelp_slidePos.x = (1 - _slide) * 4;
				}
				PosUpdateChild();
			}
		}
		else
		if(_setClose == 1)
		{
			_slide += gu._uiDeltaTime * _speed;
			if (_slide > 1)
				_slide = 1;
			if (_slide != _prevSlide)
			{
				_prevSlide = _slide;
				_PosSize.x = UIElement._screenW * _slide;
				if (SceneControl._control != null && SceneControl._control._CamMoveZoom != null)
				{
					SceneControl._control._CamMoveZoom._firstUpdate = false;
					SceneControl._control._CamMoveZoom._gamehelp_slidePos.x = (1 - _slide) * 4;
				}
				PosUpdateChild();
				// _CloseWin runs once, because after _slide reaches 1 it equals _prevSlide and
				// this branch is not entered again.
				if (_slide == 1)
					_CloseWin();
			}
		}
	}// function end.
}// class end.
