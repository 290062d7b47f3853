/*
 * Renders and handles the button of one daily-gift slot, using the rewards and child index of its
 * parent slotItem_giftList. Start scales the layout values, compares the slot index with the
 * current day taken from netPeer._daily_gift, and scrolls the list to today's slot. LateUpdate
 * builds one text element per reward plus a day label, holds past days pressed and future days
 * disabled, and sends the daily-gift request when today's button is released. DrawButton places
 * the texts and item icons around the button centre. Destroy, called from Close and after a device
 * reset, destroys the text elements.
 */
using UnityEngine;

public class slotItem_giftList_btn : btn_nextFrameFlash
{
	public float _itemY, _itemY2;
	public float _textY, _textY2;
	public float _dayY, _dayY2;
	public float _speed				= 1;
	public float _itemScale			= 0.5f;
	public float _itemScale2		= 0.5f;
	public int   _fontSize 			= 22;
	public float _itemInterval 		= 15;
	public float _textInterval 		= 20;
	public Color _textColor;
	public Color _dayBGColor;
	
	private		int					_stat;
	
	private		slotItem_giftList	_parent;
	private		Rect				_btnPS;
	private		protoRItem[]		_itemReward;
	private		protoItem[]			_protoItem;
	private		TextEffectEleRT[]	_msgRT;
	/// <summary>
	/// _wasCreated records that the text elements exist; it is cleared on a device reset so
	/// LateUpdate rebuilds them.
	/// </summary>
	private		bool				_sendPacket, _wasCreated;
	
	public void	Destroy()
	{
		if( _msgRT != null )
		{
			foreach( TextEffectEleRT r in _msgRT )
				r.Destroy();
		}
		
		_msgRT		= null;
	}
	
	public override bool	Close(bool sort)
	{
		Destroy();
		
		return base.Close(sort);
	}
	
	void	Awake()
	{
		InitFlash();
		
		_showSpeed		= 8;
	}

	void			Start()
	{
		Init_BtnLobbyBaseAnim();
		_orgNextFrameType			= _nextFrameType;
		
		_parent				= (slotItem_giftList)_Parent;
		
		// Offsets and scales are overwritten in place, and only when SetCurUIScale reports a
		// change or _s1 is not 1.
		if( SetCurUIScale() || _s1 != 1 )
		{
			_itemScale		= _CurUIScale * _itemScale;
			_itemScale2		= _CurUIScale * _itemScale2;
			
			_itemY			= GetUIScale(_itemY * _s1);
			_itemY2			= GetUIScale(_itemY2 * _s1);
			_textY			= GetUIScale(_textY * _s1);
			_textY2			= GetUIScale(_textY2 * _s1);
			_dayY			= GetUIScale(_dayY * _s1);
			_dayY2			= GetUIScale(_dayY2 * _s1);
			
			_itemInterval 	= GetUIScale(_itemInterval * _s1);
			_textInterval 	= GetUIScale(_textInterval * _s1);
		}
		
		// The low seven bits plus one give the current day, e.g. 130 & 127 = 2, so day 3, which is
		// capped at the number of gift prototypes.
		int		day		= (netPeer._this._daily_gift & 127) + 1;
        if( day > gProto._this._protoDailyGift.Length )
            day = gProto._this._protoDailyGift.Length;
		
		// Earlier slots get state -1, gray colour and _Texture3 for every button image; later
		// slots get state 1; the slot matching the day scrolls into view.
		if( _parent.GetChildID() < day )
		{
			_stat = -1;
			_Color	= gu._colorGray;

			_Texture1 = _Texture2 = _Texture4 = _Texture3;
		}
		else
		if( _parent.GetChildID() > day )		_stat = 1;
		else
		{
			// dx is the distance from the list's centre to the slot centre, viewport offset
			// included, capped at _LimitScrollH; the negated value is set as both the scroll
			// target and the current smooth position.
			float	dx = _parent._PosSize.x + _parent._Viewport.x + _parent._PosSize.width * 0.5f;
					dx -= _parent._parent._PosSize.x + _parent._parent._PosSize.width * 0.5f;
			
					if( dx > _parent._parent._LimitScrollH )
						dx = _parent._parent._LimitScrollH;
						
			_parent._parent._SmoothScrollH = _parent._parent._SmoothPosSize.x = -dx;
		}
	}
	
	public void	LateUpdate()
	{
		if (uim._resetDependentDevice)
		{
			_wasCreated = false;
			Destroy();
		}
		
		if (!_wasCreated)
		{
			_itemReward = _parent._gift._itemReward;
			// With no rewards nothing is built and _msgRT stays null; DrawButton then draws only the button.
			if (_itemReward.Length > 0)
			{
				_wasCreated = true;
				
				// The extra last entry holds the day label, which DrawButton reads at
				// _msgRT.Length - 1.
				_msgRT		= new TextEffectEleRT[_itemReward.Length + 1];
				_protoItem = new protoItem[_itemReward.Length];
				for (int i = 0, j = _itemReward.Length; i < j; i++)
				{
					_protoItem[i] = gProto._this.GetProtoItem(_itemReward[i]._itemID);
					_protoItem[i].LoadImage();
					
					_msgRT[i]				= new TextEffectEleRT();
					_msgRT[i]._fontShadow 	= fontShadow.Glow;
					
					if (_itemReward[i]._itemPer >= 1)
					{
						//	지급 확률 100%
						if (_protoItem[i]._rewardType == itemRewardType.gold)
							_msgRT[i]._text		= _itemReward[i]._itemNum + UIManagerGame._this._s_gold;
						else
							if (_protoItem[i]._rewardType == itemRewardType.cash)
								_msgRT[i]._text = _itemReward[i]._itemNum + UIManagerGame._this._s_cash;
						else
							if (_protoItem[i]._rewardType == itemRewardType.skillPoint)
								_msgRT[i]._text = _itemReward[i]._itemNum + UIManagerGame._this._s_skillPoint;
						else
							if (_protoItem[i]._rewardType == itemRewardType.coin)
								_msgRT[i]._text = UIManagerGame._this._s_coin + "\nx" + _itemReward[i]._itemNum;
						else
						{
							if (_itemReward[i]._itemNum > 1)
								_msgRT[i]._text = LanguageManager.getText(_protoItem[i]._protoID.ToString(), true) + "\nx" + _itemReward[i]._itemNum;
							else
								_msgRT[i]._text = LanguageManager.getText(_protoItem[i]._protoID.ToString(), true);
						}
						
						bool	enter = false;
						if (_msgRT[i]._text.IndexOf('\n') != -1) enter = true;
						
						// One reward on a single line keeps _fontSize; otherwise 85% is used, e.g.
						// 22 becomes 18.
						_msgRT[i]._fontSize			= _itemReward.Length == 1 && !enter ? _fontSize : (int)(0.85f * _fontSize);
					}
					else
					{
						//	지급 확률 100% 미만
						string		comment = "(" + scene_lobby._this._s_obtainPercent + ":" + _itemReward[i]._itemPer + ")";
						
						if (_protoItem[i]._rewardType == itemRewardType.gold)
							_msgRT[i]._text = comment + _itemReward[i]._itemNum + UIManagerGame._this._s_gold;
						else
							if (_protoItem[i]._rewardType == itemRewardType.cash)
								_msgRT[i]._text = comment + _itemReward[i]._itemNum + UIManagerGame._this._s_cash;
						else
							if (_protoItem[i]._rewardType == itemRewardType.skillPoint)
								_msgRT[i]._text = comment + _itemReward[i]._itemNum + UIManagerGame._this._s_skillPoint;
						else
							if (_protoItem[i]._rewardType == itemRewardType.coin)
								_msgRT[i]._text = comment + _itemReward[i]._itemNum + UIManagerGame._this._s_coin;
						else
						{
							if (_itemReward[i]._itemNum > 1)
								_msgRT[i]._text = comment + LanguageManager.getText(_protoItem[i]._protoID.ToString(), true) + "\nx" + _itemReward[i]._itemNum;
							else
								_msgRT[i]._text = comment + LanguageManager.getText(_protoItem[i]._protoID.ToString(), true);
						}
						
						// Half plus an eighth of the base size, e.g. 22 >> 1 = 11 and 22 >> 3 = 2,
						// giving 13.
						_msgRT[i]._fontSize 		= (_fontSize >> 1) + (_fontSize >> 3);
					}
					
					_msgRT[i]._fgColor			= _textColor;
					_msgRT[i]._bgColor			= _dayBGColor;
					
					makeTextEffect.Make(gameObject, _msgRT[i]);
				}
				
				TextEffectEleRT		dayMsg = new TextEffectEleRT();
									dayMsg._fontShadow	= fontShadow.Glow;
									dayMsg._fontSize	= 20;
									dayMsg._text		= string.Format(LanguageManager.getText("lobby_day", true), _parent.GetChildID());
									dayMsg._fgColor		= _textColor;
									dayMsg._bgColor		= _dayBGColor;
				makeTextEffect.Make(gameObject, dayMsg);
				_msgRT[_msgRT.Length - 1] = dayMsg;
			}
		}
		
		// Past days stay pressed at full depth and future days stay disabled, both without the
		// effect; only today's button reacts to a release.
		if( _stat == -1 )
		{
			SetCoStat(BtnStat.BtnStat_P2);
			_press			= _pressDepth;
			_effEnable		= false;
		}
		else
		if( _stat == 1 )
		{
			SetCoStat(BtnStat.BtnStat_D);
			_effEnable		= false;
		}
		else
		if( BtnBase._lockButton != this &&
			_BtnStat == BtnStat.BtnStat_R1 )
		{
			// Taking the lock makes the check fail on later frames, so the request is sent once.
			BtnBase._lockButton		= this;
			_sendPacket				= true;

			netPeer._this.SendReqDailyGift();
		}
		
		// While the frame shows, the effect animation runs and loops except when pressed; when the
		// frame is fully hidden the effect stops and its texture is released.
		if( _showDir != 2 && _frame.IsShow() > 0 )
		{
			_showDir	= 1;
			_setHide	= false;
			
			if( _material.mainTexture == null || uim._resetDependentDevice )
			_material.mainTexture = _Texture1;
			
			if( !_effMtrl.enabled ) _effMtrl.Rewind(_stTime);
			
			if( _BtnStat == BtnStat.BtnStat_P1 || 
				_BtnStat == BtnStat.BtnStat_P2 )
						_effMtrl._loop	= 0;
			else		_effMtrl._loop = _saveLoop;
		}
		else
		if( _frame.IsShow() == 0 )
		{
			_showDir	= 0;
			_showAdv	= 0;
			_setHide	= true;
			
			if( _effMtrl.enabled )
			{
				_effMtrl.enabled			= false;
				_material.mainTexture		= null;
			}
		}
					
		// A pending request stops the effect from looping.
		if( BtnBase._lockButton == this || _sendPacket )
		_effMtrl._loop						= 0;
	}
	
	public override bool	DrawButtonSt(){ return true; }
	public override void	DrawButtonEd(){}
	
	public override void	DrawButton()
	{
		if( _PosSize.width == 0 ) return;
		
		DrawBtnBasePressAnim();
		
		// A day without rewards has no texts or icons to draw.
		if( _msgRT == null ) return;
		
		_btnPS					= gu.ps_;
		_curColor.r				*= 1.25f;
		_curColor.g				*= 1.25f;
		_curColor.b				*= 1.25f;
		
		// svRatio is the width of the press-animated rect against the current rect and scales
		// every position and size below.
		float				svRatio		= _btnPS.width / _CurPS.width;
		float				centerX		= Mathf.Round (_CurPS.width * 0.5f);
		float				centerY		= Mathf.Round(_CurPS.height * 0.5f);
		
		float				x, y;
		float				x2			= 0;
		float				y2			= 0;
		float				t2			= 0;
		
		int					itemRewardLen = _itemReward.Length;
		// With n rewards the offsets centre the group, e.g. n = 3 and _itemInterval 15 gives item
		// x offsets 15, 0, -15 and y offsets -15, 0, 15, and _textInterval 20 gives text offsets
		// -20, 0, 20.
		if (itemRewardLen > 1)
		{
			x2					= _itemInterval * (itemRewardLen - 1) * 0.5f;
			y2					= -x2;
			t2 					= _textInterval * (itemRewardLen - 1) * -0.5f;
		}
		
		x						= gu.ScaleAxis (_CurPS.x, centerX, centerX, svRatio);
		
		//	text
		for (int i = 0, j = _itemReward.Length; i < j; i++)
		{
			// Past 0.3 press ratio the pressed offsets are used and the text is drawn at 85% size.
			if (_pressRatio > 0.3f)
				gu.DrawTextureC(_msgRT[i]._rt, x, _CurPS.y + _textY2 + t2,
						svRatio * 0.85f, _curColor * _CurColor, true, _UsingViewport, true);
			else
				gu.DrawTextureC(_msgRT[i]._rt, x, _CurPS.y + _textY + t2,
						svRatio, _curColor * _CurColor, true, _UsingViewport, true);
			
			t2					+= _textInterval;
		}
		
		// t2 has stepped past the last reward text, so the day label sits one interval below it,
		// e.g. at 40 for three rewards.
		if (_pressRatio > 0.3f)
			gu.DrawTextureC(_msgRT[_msgRT.Length - 1]._rt, x, _CurPS.y + _dayY2 + t2,
					svRatio * 0.85f, _curColor * _CurColor, true, _UsingViewport, true);
		else
			gu.DrawTextureC(_msgRT[_msgRT.Length - 1]._rt, x, _CurPS.y + _dayY + t2,
					svRatio, _curColor * _CurColor, true, _UsingViewport, true);
		
		//	item
		gu._setMtrlUI			= null;
		
		for (int i = 0, j = _itemReward.Length; i < j; i++)
		{
			x					= gu.ScaleAxis (_CurPS.x, centerX + x2, centerX, svRatio);
			
			if (_pressRatio > 0.3f)
			{
				y				= gu.ScaleAxis (_CurPS.y, _itemY2 + y2, centerY, svRatio);
				
				gu.DrawTextureC(_protoItem[i]._img, x, y,
						svRatio * _itemScale2, _curColor * _CurColor, true, _UsingViewport, true);
			}
			else
			{
				y				= gu.ScaleAxis (_CurPS.y, _itemY + y2, centerY, svRatio);
				
				gu.DrawTextureC(_protoItem[i]._img, x, y,
						svRatio * _itemScale, _curColor * _CurColor, true, _UsingViewport, true);
			}
			
			x2					-= _itemInterval;
			y2					+= _itemInterval;
		}
		
		if( _effEnable )
		{
			if( _ignPress )
			if( _BtnStat == BtnStat.BtnStat_P1 ||
			    _BtnStat == BtnStat.BtnStat_P2 ||
			    _BtnStat == BtnStat.BtnStat_P3 )
			{
				_curColor.a		= 0;
				
				if( _saveLoop == 0 )	_showDir = 2;
				else					_effMtrl.enabled = false;
			}
			
			if( _showDir != 2 && _effMtrl._advTime < 1 )
			{
				gu._tmpC				= _CurColor * _curColor * _effMtrl._curColor;
				// A nearly transparent overlay, below 1/255 alpha, is not drawn at all.
				if( gu._tmpC.a < 1f / 255 ) return;
				
				_material.SetVector(	_effMtrl._colorName,
										gu._tmpC);
				
				gu.drawTexture(_material.mainTexture, _btnPS, _material);
			}
		}
	}
}
