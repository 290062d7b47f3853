/*
 * Runs the reward pick after a game, one card per entry of netPeer._this._diceItem in a centred
 * row. Update steps a state machine in _process: 0 drops the cards in one after another, 1 gathers
 * them to the centre, 2 spreads them out, 3 fades in the prompt, 4 waits until a card sets _posId
 * and reveals the pick, 5 shows the result text with retry and give-up, 6 starts a retry by hiding
 * the picked card and flipping the rest, and 7 fades the text before returning to 1. Card buttons
 * read _process, _posId, _setBackFace, _aniSpeed and the curves; RecvSelect moves the received
 * item under the picked card.
 */
using UnityEngine;

public class gameResultItem_win : WinBaseGUI
{
	/// <summary>
	/// Multiplies every timer here and in the card buttons.
	/// </summary>
	public	float					_aniSpeed			= 1f;

	public	Texture					_backFace			= null;
	public	Texture					_flashEffect		= null;
	public	Texture					_bg					= null;

	/// <summary>
	/// Used in Start to load the textures when bundle loading is on or the texture is unset.
	/// </summary>
	public	bundleEleName			_backFaceName		= null;
	public	bundleEleName			_flashEffectName	= null;
	public	bundleEleName			_bgName				= null;
	/// <summary>
	/// Horizontal card scale over flip progress 0 to 1; _flash gives the flash alpha.
	/// </summary>
	public	AnimationCurve			_flap				= null;
	public	AnimationCurve			_flash				= null;

	public	gameResultItem_reTry	_btn1				= null;
	public	gameResultItem_giveUp	_btn2				= null;

	/// <summary>
	/// Card pool; only the first _itemCount entries are used, and step 2 shifts a discarded card
	/// out of that range.
	/// </summary>
	public	gameResultItem_btn[]	_btn				= null;

	/// <summary>
	/// Fractions of screen height until Start scales them: card row, intro start height and
	/// background centre.
	/// </summary>
	public float					_y					= 0;
	public float					_y2					= 0;
	public float					_y3					= 0;
	/// <summary>
	/// Slot width by card count, read at _itemCount-1, so it needs one entry per possible count.
	/// </summary>
	public float[]					_space				= null;

	[System.NonSerialized]
	public bool						_setBackFace		= true;
	/// <summary>
	/// Intro timers staggered by 0.3: at speed 1 card 0 appears on the first frame and card 4 after
	/// 1.2 s; the fixed length caps the intro at five cards.
	/// </summary>
	float[]							_advBtn				= new float[5]{0f, -0.3f, -0.6f, -0.9f, -1.2f};
	[System.NonSerialized]
	public int						_posId				= 0;
	[System.NonSerialized]
	public int						_process			= 0;
	/// <summary>
	/// Starts at float.MinValue so step 0 cannot end before the last card appears and sets it to 0.
	/// </summary>
	float							_advTime			= float.MinValue;
	float							_advText			= 0;
	float							_s					= 0;
	float							_sx					= 0;
	int								_itemCount			= 0;
	/// <summary>
	/// Set on the first retry so step 2 knows to drop the discarded card.
	/// </summary>
	bool							_setRetry			= false;
	[System.NonSerialized]
	public int						_select				= 0;
	int								_oSelect			= 0;

	/// <summary>
	/// 1 shows the prompt text, 2 the result text.
	/// </summary>
	int								_curText			= 1;
	Color							_textColor			= gu._colorWhite;
	
	bool							_wasCreated			= false;
	public	TextEffectEleRT			_msgRT1;
	public	TextEffectEleRT			_msgRT2;

	public void Destroy()
	{
		_wasCreated	= false;
		_msgRT1.Destroy();
		_msgRT2.Destroy();
	}
	public override bool Close(bool sort)
	{
		Destroy();

		return base.Close(sort);
	}
	
	/// <summary>
	/// Snapshot of the network reward results kept while the window is hidden.
	/// </summary>
	int						_saveResultRewardCount		= 0;
	int						_saveResultRewardCur		= 0;
	int						_saveResultRewardType		= 0;
	int						_saveResultRewardGold		= 0;
	int						_saveResultRewardCash		= 0;
	int						_saveResultRewardCoin		= 0;
	int						_saveResultRewardSkillPoint	= 0;
	int						_saveResultRewardHonor		= 0;
	int						_saveResultRewardDS			= 0;
	int						_saveResultRewardIW			= 0;
	
	System.Collections.Generic.List<itemData>	_saveResultRewardItem = new System.Collections.Generic.List<itemData>();
	/// <summary>
	/// Hiding copies the reward results out of netPeer and marks the count int.MinValue; showing
	/// writes them back, so a show with no earlier hide writes back zeros and an empty list.
	/// </summary>
	public void SetShow(bool show)
	{
		if(show == false)
		{
			_saveResultRewardCount		= netPeer._this._resultRewardCount;
			_saveResultRewardCur		= netPeer._this._resultRewardCur;
			_saveResultRewardType		= netPeer._this._resultRewardType;
			_saveResultRewardGold		= netPeer._this._resultRewardGold;
			_saveResultRewardCash		= netPeer._this._resultRewardCash;
			_saveResultRewardCoin		= netPeer._this._resultRewardCoin;
			_saveResultRewardSkillPoint	= netPeer._this._resultRewardSkillPoint;
			_saveResultRewardHonor		= netPeer._this._resultRewardHonor;
			_saveResultRewardDS			= netPeer._this._resultRewardDS;
			_saveResultRewardIW			= netPeer._this._resultRewardIW;
			
			_saveResultRewardItem.Clear();
			foreach(itemData data in netPeer._this._resultRewardItem)
			{
				_saveResultRewardItem.Add(data);
			}

			netPeer._this._resultRewardCount = int.MinValue;
		}
		else
		{
			netPeer._this._resultRewardCount		= _saveResultRewardCount;
			netPeer._this._resultRewardCur			= _saveResultRewardCur;
			netPeer._this._resultRewardType			= _saveResultRewardType;
			netPeer._this._resultRewardGold			= _saveResultRewardGold;
			netPeer._this._resultRewardCash			= _saveResultRewardCash;
			netPeer._this._resultRewardCoin			= _saveResultRewardCoin;
			netPeer._this._resultRewardSkillPoint	= _saveResultRewardSkillPoint;
			netPeer._this._resultRewardHonor		= _saveResultRewardHonor;
			netPeer._this._resultRewardDS			= _saveResultRewardDS;
			netPeer._this._resultRewardIW			= _saveResultRewardIW;
			
			netPeer._this._resultRewardItem.Clear();
			foreach(itemData data in _saveResultRewardItem)
			{
				netPeer._this._resultRewardItem.Add(data);
			}
		}

		//---------------------------------
		_Show 				= show;
		if(_BG != null)		_BG._Show = show;

		if(game_control._this != null && game_control._this._chatBtn != null)
		{
			game_control._this._chatBtn.SetShow(show);
		}
	}
	/// <summary>
	/// Restarts the flip on every visible card; each takes the new face when its flip passes
	/// halfway.
	/// </summary>
	public void SetBackFace(bool setBackFace)
	{
		for(int i = 0; i < _itemCount; i++)
		{
			if(_btn[i]._setHide == false)		_btn[i]._advFlap = 0;
		}

		_setBackFace = setBackFace;
	}
	public void RecvSelect(int protoID, int count)
	{
		//--------------------------------		
		int			lockBtnId	= -1;
		// The card holding the button lock is the one released; it gets the slower flash.
		for(int i = 0; i < _itemCount; i++)
		{
			if(_btn[i] == BtnBase._lockButton)
			{
				lockBtnId = i;
				_btn[i]._setFlash = 2;
				break;
			}
		}

		//--------------------------------
		if(lockBtnId != -1)
		{
			//shuffle
			for(int i = 0; i < _itemCount; i++)
			{
				// Each pass swaps slot 0 with a random visible card, and a hidden draw repeats the
				// pass; the int Random.Range excludes _itemCount.
				int rand = Random.Range(0, _itemCount);

				if(_btn[rand]._setHide == true)
				{
					i --;
					continue;
				}
				
				itemData	n		= _btn[0]._item;
				_btn[0]._item		= _btn[rand]._item;
				_btn[rand]._item	= n;
			}

			//swap
			int		loopCount = 0;
			// Swaps random visible cards with slot 0 until the locked card holds an item matching
			// protoID, directly or by pack id, and count; after 101 swaps it stops with whatever
			// it has.
			while(true)
			{
				int rand = Random.Range(0, _itemCount);

				if(_btn[rand]._setHide == true)	continue;

				itemData	n		= _btn[0]._item;
				_btn[0]._item		= _btn[rand]._item;
				_btn[rand]._item	= n;

				if((_btn[lockBtnId]._item._protoID == protoID ||
					_btn[lockBtnId]._item._proto._packID == protoID) && 
					(_btn[lockBtnId]._item._count == count))
				{
					break;
				}
				
				loopCount ++;
				if(loopCount > 100)	break;	//잘못된 UDP packet으로 인해 item 흐트러질 경우 돌아감 방지
			}

			//--------------------------------
			// 내 result 에 기록
			if(netPeer._this._resultRewardCount == int.MinValue)	netPeer._this._resultRewardCount = 0;
			// The count may still hold the int.MinValue marker from SetShow, which the line above
			// resets to 0 first.
			netPeer._this._resultRewardCount ++;
			
			//rebirth item 이 하나라도 있다면 추가
			if(protoID == 5010)
			{
				netPeer._this._resultRewardItem.Add(new itemData(0, 0, (short)protoID, (short)count, 0, 0, 0, 0f, 0f, 0f, 0, 0f, true));
			}
			//다른 보상 타입들은 그냥 보여주기만 할꺼다
		}

		//=====================================
		SetBackFace(false);

		// Runs whether or not a locked card was found: cards flip face up and the lock is
		// released.
		BtnBase.UnlockButton();
		BtnBase.UnLockWin();
	}
	//----------------------------------------
	void UnnecessaryWinClose()
	{
		UIManagerGame._this.UnnecessaryWinClose();

		uim._this.ControlBtnHideVolumeDown(false, false);
	}

	//----------------------------------------
	void Start()
	{
		if(_isBundleLoad == true || _backFace == null)
		{
			if(_backFaceName != null && _backFaceName.IsValid() == true)	_backFace		= wwwManager.Load(_backFaceName.GetBundle(_defBundle), _backFaceName._name, wwwLoadType.Texture) as Texture;
		}
		//---------------------------------
		if(_isBundleLoad == true || _flashEffect == null)
		{
			if(_flashEffectName != null && _flashEffectName.IsValid() == true)	_flashEffect	= wwwManager.Load(_flashEffectName.GetBundle(_defBundle), _flashEffectName._name, wwwLoadType.Texture) as Texture;
		}
		//---------------------------------
		if(_isBundleLoad == true || _bg == null)
		{
			if(_bgName != null && _bgName.IsValid() == true)				_bg				= wwwManager.Load(_bgName.GetBundle(_defBundle), _bgName._name, wwwLoadType.Texture) as Texture;
		}

		//---------------------------------
		if(SetCurUIScale() == true)
		{
			for(int i = 0, iEnd = _space.Length; i < iEnd; i++)		_space[i] = GetUIScale(_space[i]);
		}

		_y = UIElement._screenH*_y;
		_y2 = UIElement._screenH*_y2;

		//네비게이션 바 로 인한 보정
		if(UIElement._screenRatio >= _tabletUIRatio)
		{
			// On tablet-ratio screens the background moves up: _y3 0.5 on a 1080-high screen gives
			// 486 instead of 540.
			_y3 *= 0.9f;
		}

		_y3 = UIElement._screenH*_y3;

		//---------------------------------
		Init_WinBaseGUI(true, false);

		//---------------------------------
		SetCloseFunc(CloseWinImmFunc);
		SetDrawStFunc(DrawSt);
		SetWinDrawFunc(DrawWinItem);
		
		//---------------------------------
		if(UIManagerGame._this.IsUnnecessaryWin() == true)
		{
			// Other open windows fade out first; otherwise the volume controls hide at once.
			UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, null, new fadeWin.FadeOutFunc(UnnecessaryWinClose), 6f);
		}
		else
		{
			uim._this.ControlBtnHideVolumeDown(false, false);
		}

		//-----------------------------------
		_itemCount = netPeer._this._diceItem.Count;
		// With 3 cards _s is _space[2]; for _s 200 and _screenCX 960, _sx is 660 and card i is
		// centred in the slot starting at 660 + 200i.
		_s		= _space[_itemCount-1];
		_sx		= UIElement._screenCX - (_s*_itemCount*0.5f);

		//-----------------------------------
		//init
		for(int i = 0, iEnd = _btn.Length; i < iEnd; i++)
		{
			// Every pooled card starts inactive; step 0 turns on the used ones.
			_btn[i].gameObject.SetActive(false);
			_btn[i]._Show = false;
		}

		//active
		for(int i = 0; i < _itemCount; i++)
		{
			_btn[i]._item			= netPeer._this._diceItem[i];
			_btn[i]._item.LoadImage();

			//강화아이템이라면 최대 강화치를 보여준다.
			if(_btn[i]._item._proto._itemGrade != 0)
			{
				// Upgradeable items show their top strengthen level, the length of the upgrade
				// table.
				_btn[i]._item._strengthen = (byte)_btn[i]._item._proto._upgrade.Length;
			}
		}
		
		//-----------------------------------
		bgMusic._this.AudPlay(2, true, true, false);
	}

	//----------------------------------------
	void Update()
	{	
		//----------------------------------------
		if(uim._this.GetCamera() == null)	return;

		//============================================
		//representative of dependent device
		if((_Show == false && _wasCreated == true) || uim._resetDependentDevice == true)
		{
			_wasCreated = false;

			if(_msgRT1._text.Length > 0)		_msgRT1.Destroy();
			if(_msgRT2._text.Length > 0)		_msgRT2.Destroy();
		}
		
		if(_Show == true && _wasCreated == false)
		{
			_wasCreated = true;

			_msgRT1._text			= LanguageManager.getText("msg_resultItem1", true);
			_msgRT2._text			= LanguageManager.getText("msg_resultItem2", true);

			if(_msgRT1._text.Length > 0)		makeTextEffect.Make(gameObject, _msgRT1);
			if(_msgRT2._text.Length > 0)		makeTextEffect.Make(gameObject, _msgRT2);
		}

		if(_deferredDrawCount > 0)	return;

		//============================================
		for(int i = 0; i < _itemCount; i++)
		{
			// Cards are reset to their row slots each frame; the steps below override x or y while
			// animating.
			_btn[i]._CurPS.x = _sx + (_s*i) + ((_s-_btn[i]._CurPS.width)*0.5f);
			_btn[i]._CurPS.y = _y;
		}
		
		//============================================
		//intro anim
		//============================================
		if(_process == 0)
		{
			for(int i = 0; i < _itemCount; i++)
			{
				_advBtn[i] += gu._uiDeltaTime*_aniSpeed;
				if(_advBtn[i] > 0.0f)
				{
					if(_btn[i]._Show == false)
					{
						_btn[i].gameObject.SetActive(true);
						_btn[i]._Show = true;
						
						_btn[i].SetFadeIn(2f);
						
						if(i == _itemCount-1)	_advTime = 0.0f;
					}
				}
			}

			for(int i = 0; i < _itemCount; i++)
			{
				if(_btn[i]._Show == true && _btn[i]._setHide == false)
				{
					_btn[i]._CurPS.y = Mathf.Lerp(_y2, _y, gu.LerpSin(_advBtn[i]));
				}
			}

			_advTime += gu._uiDeltaTime*_aniSpeed;
			// Step 0 ends 1.4 time units after the last card appears.
			if(_advTime > (1.00f+0.20f+0.20f))
			{
				_process = 1;
				_advTime = 0;
			}
		}
		//============================================
		//move to center
		//============================================
		else if(_process == 1)
		{
			for(int i = 0; i < _itemCount; i++)
			{
				if(_btn[i]._setHide == false)
				{
					// Cards slide from their slot to the centre in a third of a second at speed 1.
					_btn[i]._CurPS.x = Mathf.Lerp(_sx + (_s*i) + ((_s-_btn[i]._CurPS.width)*0.5f), UIElement._screenCX - (_btn[i]._CurPS.width*0.5f), gu.LerpSinI(_advTime));
				}
			}

			_advTime += gu._uiDeltaTime*_aniSpeed*3f;
			if(_advTime > 1.0f)
			{
				_process = 2;
				_advTime = 0;

				for(int i = 0; i < _itemCount; i++)
				{
					if(_btn[i]._setHide == false)	_btn[i]._setFlash = 1;
				}
			}
		}
		//============================================
		//reorder
		//============================================
		else if(_process == 2)
		{
			// After a retry the discarded card is removed once: the count drops, later cards shift
			// down and spacing is recomputed.
			if(_select == _oSelect && _setRetry == true)
			{
				_select ++;
				_itemCount --;

				for(int i = 0; i <= _itemCount; i++)
				{
					if(_btn[i]._posId == _posId)
					{
						for(int j = i; j < _itemCount; j++)
						{
							_btn[j] = _btn[j+1];
						}
					}
				}
				
				_s				= _space[_itemCount-1];
				_sx				= UIElement._screenCX - (_s*_itemCount*0.5f);
				// Clearing the pick lets the cards take input again.
				_posId			= 0;
			}

			for(int i = 0; i < _itemCount; i++)
			{
				_btn[i]._CurPS.x = Mathf.Lerp(UIElement._screenCX - (_btn[i]._CurPS.width*0.5f), _sx + (_s*i) + ((_s-_btn[i]._CurPS.width)*0.5f), gu.LerpSinI(_advTime));
			}

			_advTime += gu._uiDeltaTime*_aniSpeed*3f;
			if(_advTime > 1.0f)
			{
				_process = 3;
				_advTime = 0;
			}
		}
		//============================================
		//message on, watting for select
		//============================================
		else if(_process == 3)
		{
			_advTime	+= gu._uiDeltaTime*_aniSpeed*2f;

			_curText	= 1;
			_advText	+= gu._uiDeltaTime*_aniSpeed*5f;
			if(_advText > 1f)	_advText = 1f;

			// After half a second at speed 1 with no pick yet, visible cards start their effect,
			// rewound 0.2 apart.
			if(_advTime > 1.0f)
			{
				_process = 4;
				_advTime = 0;

				if(_posId == 0)
				{
					for(int i = 0; i < _itemCount; i++)
					{
						if(_btn[i]._setHide == false)
						{
							_btn[i].SetFlashIntensity(2f);
							_btn[i]._effMtrl.Rewind(0.2f*i);
							_btn[i]._effEnable = true;
						}
					}
				}
			}
		}
		//============================================
		//spread to base, select state
		//============================================
		else if(_process == 4)
		{
			// Waits here until a card records its id in _posId.
			if(_posId != 0)
			{
				_oSelect	= _select;
				_advTime	+= gu._uiDeltaTime*_aniSpeed*1.5f;
				_advText	-= gu._uiDeltaTime*_aniSpeed*5f;
				if(_advText < 0f)	_advText = 0f;
				
				if(_advTime > 1.0f)
				{
					for(int i = 0; i < _itemCount; i++)
					{
						_btn[i]._advFlap = 1;
						// The picked card gets intensity 3.5, the others _tabletUIScale.
						_btn[i].SetFlashIntensity(_btn[i]._posId == _posId ? 3.5f : _tabletUIScale);
						_btn[i]._effMtrl.Rewind(0.2f*i);
						_btn[i]._effEnable = true;
					}
					
					_process = 5;
					_advTime = 0;

					// Retry is offered only while more than two cards remain; otherwise give-up
					// alone fades in, centred.
					if(_itemCount > 2)
					{
						_btn1.SetFadeIn(5f);
						_btn2.SetFadeIn(5f);

						_btn1._isPressed	= false;
						_btn1._effEnable	= true;
						_btn1._effMtrl.Rewind(_btn1._stTime);
					}
					else
					{
						_btn2._PosSize.x	= UIElement._screenCX;
						_btn2.SetFadeIn(5f);
					}
				}
			}
		}
		//============================================
		//already selected
		//============================================
		else if(_process == 5)
		{
			_curText	= 2;
			_advText	+= gu._uiDeltaTime*_aniSpeed*5f;
			if(_advText > 1f)	_advText = 1f;
		}
		//============================================
		//retry
		//============================================
		else if(_process == 6)
		{
			_setRetry = true;

			//-----------------------------------
			for(int i = 0; i < _itemCount; i++)
			{
				if(_posId == _btn[i]._posId)
				{
					// Hides the picked card; SetBackFace then flips the rest face down for the
					// next draw.
					_btn[i]._setHide		= true;
					break;
				}
			}

			//-----------------------------------
			_btn1.SetFadeOut(5f, false);
			_btn2.SetFadeOut(5f, false);

			//-----------------------------------
			_process					= 7;
			
			SetBackFace(true);
		}
		//============================================
		//swap item name
		//============================================
		else if(_process == 7)
		{
			//-----------------------------------
			_advText	-= gu._uiDeltaTime*_aniSpeed*5f;
			if(_advText < 0f)	_advText = 0f;
			//-----------------------------------
			_advTime	+= gu._uiDeltaTime*_aniSpeed*2f;
			if(_advTime > 1.0f)
			{
				// Back to step 1, leading to the removal in step 2.
				_process		= 1;
				_advTime		= 0;
			}
		}
	}
	
	public override void CloseWin()
	{
		_CloseWin();
	}
	//----------------------------------------
	void CloseWinImmFunc()
	{
		// Closing opens the game result window.
		UIManagerGame._this.CreateWin_GameResult();
	}

	//----------------------------------------
	void DrawSt(bool Draw)
	{
		if(Draw == false)	return;
		
		//----------------------------------------
		gu.DrawTextureC(_bg, UIElement._screenCX, _y3, _CurUIScale*_tabletUIScale, _CurColor, true, _UsingViewport);
	}
	//----------------------------------------
	void DrawWinItem(bool Draw)
	{
		if(Draw == false)	return;

		//============================================
		if(_advText > 0.003921569f)
		{
			_textColor.a = _advText;

			// Text sits at 16% of screen height, alpha from _advText times the window colour.
			gu.DrawTextureC((_curText == 1) ? _msgRT1._rt : _msgRT2._rt, UIElement._screenCX, UIElement._screenH*0.16f, 1f, _textColor*_CurColor, true, _UsingViewport);
		}
	}
}
