/*
 * Runs the countdown window that offers a rebirth or a continue for cash. Update builds the cost
 * message texture when the window becomes visible and frees it when hidden or on a device reset.
 * Each frame DrawItem decides whether the countdown is held, draws and decrements it, and once it
 * runs out ends the match and closes the info window. Start turns the inspector offsets into
 * screen positions and hides the volume controls, first fading out other windows if any are open.
 */
using UnityEngine;

public class gameRebirth_win : WinBaseGUI
{
	/// <summary>
	/// Shared hold time: while it is 0 or still ahead of gu._uiTime, DrawItem keeps the countdown
	/// reset to full.
	/// </summary>
	public new static float		_stRebirthUITime	= 0;
	/// <summary>
	/// Start sets 0, which lets the countdown run; -1 holds it at full.
	/// </summary>
	public static int			_rebirthBtnPressed	= 0;

	public float				_countX				= 0f;
	public float				_countY				= 0f;
	public float				_msgY				= 0;
	
	[System.NonSerialized]
	public float				_count				= 10.9f;
	[System.NonSerialized]
	public bool					_canNotContinue		= false;
	[System.NonSerialized]
	public int					_curContinue		= 0;
	[System.NonSerialized]
	public int					_needCash			= 0;
	[System.NonSerialized]
	public int					_type				= 0;	//	0:부활	1:계속하기

	bool						_wasCreated			= false;
	public	TextEffectEleRT		_msgRT;

	public void Destroy()
	{
		_wasCreated = false;
		_msgRT.Destroy();
	}
	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}
	
	void UnnecessaryWinClose()
	{
		UIManagerGame._this.UnnecessaryWinClose();

		uim._this.ControlBtnHideVolumeDown(false, false);
	}

	//----------------------------------------
	void Start() 
	{
		//---------------------------------
		Init_WinBaseGUI(true, true);

		//---------------------------------
		SetDrawFunc(DrawItem);

		_rebirthBtnPressed = 0;

		// Offsets become absolute positions: with _screenH 1080, _msgY 100 and _UIscale 1, the
		// message sits at y 980.
		_countX	= UIElement._screenCX + _countX;
		_countY = UIElement._screenCY * 0.5f + _countY;
		_msgY	= UIElement._screenH - _msgY * UIElement._UIscale;

		//---------------------------------
		if(UIManagerGame._this.IsUnnecessaryWin() == true)
		{
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, null, new fadeWin.FadeOutFunc(UnnecessaryWinClose), 6f);
		}
		else
		{
			uim._this.ControlBtnHideVolumeDown(false, false);
		}
	}

	//----------------------------------------
	public override void CloseWin()
	{
		_CloseWin();
		
		uim._this.ControlBtnShowVolumeUp(false, false);
	}

	//----------------------------------------
	void Update()
	{	
		// Freeing the texture here makes the next visible frame rebuild it.
		if((_Show == false && _wasCreated == true) || uim._resetDependentDevice == true)
		{
			_wasCreated = false;
			if(_msgRT._text.Length > 0)		_msgRT.Destroy();
		}

		if(_Show == true && _wasCreated == false)
		{
			_wasCreated = true;
			// The key ends in _type, and _needCash is the format argument.
			_msgRT._text = string.Format(LanguageManager.getText("btn_rebirth_msg"+_type, true), _needCash);
			if(_msgRT._text.Length > 0)		makeTextEffect.Make(gameObject, _msgRT);
		}
		
		if(_deferredDrawCount > 0) return;
	}

	//----------------------------------------
	public void DrawItem(bool Draw)
	{
		if(Draw == false) return;
		
		bool bShow	= false;
		if(_stRebirthUITime == 0 || _stRebirthUITime > gu._uiTime)	bShow = true;

		if(bShow == false)
		{
			foreach(netPlayer np in netPeer._this._players.Values)
			{
				if(np._readyStage && SceneGame.GetChar(np._id))
				{
					bShow = true;
					break;
				}
			}
		}

		//already choiced
		if(bShow == false)
		{
			if(_rebirthBtnPressed == -1)		bShow = true;
		}
		
		if(bShow == false)
		{
			if(_count > 0)
			{
				UIManagerGame _uiGame = UIManagerGame._this;
				_uiGame.DrawNumber(_uiGame._num02, gu.NumToStr((int)_count, false), _countX, _countY, _uiGame._num02ax, 10, 0, _CurColor, _UsingViewport);
			}

			if(_rebirthBtnPressed == 0 && _count != int.MinValue)
			{
				// Time stops only in a solo mode while disconnected.
				if(netPeer._soloGamePlayMode == -1 || netPeer._status != ClientStatus._disconnected)	_count -= gu._uiDeltaTime;

				if(_count < 0)
				{
					// A solo game ends at once; in a shared game the master client sends the end
					// once, and other clients send it only 2 seconds past zero.
					if(netPeer._status == ClientStatus._inGame2)
					{
						if(netPeer._soloPlay == true)							netPeer._this.SendGameEndSolo();
						else if(netPeer._this.IsMasterClientPlayer(null))
						{
							_count = int.MinValue;
							netPeer._this.SendGameEnd();
						}
						else if(_count < -2f)//just in case
						{
							_count = int.MinValue;
							netPeer._this.SendGameEnd();
						}
					}

					if(UIManagerGame._this != null && UIManagerGame._this._winInfo != null)
					{
						UIManagerGame._this._winInfo.CloseWin();
					}
				}
			}
		}
		else
		{
			_count = 10.9f;
		}
		
		if(_canNotContinue == false)
		{
			// Azure when the cash covers _needCash, light red when it does not.
			gu.DrawTextureC(_msgRT._rt, UIElement._screenCX, _msgY, 1f, netPeer._this._cash >= _needCash ? gu._colorAzure : gu._colorLRed, true, _UsingViewport);
		}
	}
}
