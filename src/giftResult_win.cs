/*
 * Shows the rewards from a result as icons with labels, under a localized title. Start turns each
 * positive reward counter on netPeer into an itemData entry and appends it to the shared
 * _resultRewardItem list. When that list has entries, LateUpdate builds the title texture and one
 * label texture for each item, once. DrawSt sets a GUI matrix that scales around the window center
 * with the fade and moves _CurPS so the center is at the origin. DrawItem draws inside that frame
 * and then restores the matrix and _CurPS. Closing resets the rewards through the close callback,
 * and CloseWin shows the choose-character frame.
 */
using UnityEngine;

public class giftResult_win : WinBaseGUI
{
	public Texture		_iconBG;
	protoItem[]			_protoItem;

    public bundleEleName    _iconBGName;
    
	public int			_titleFontSize	= 24;
	public int			_fontSize		= 22;
	
	public float		_titleX;
	public float		_titleY;
	public float		_itemScale		= 0.5f;
	public float		_itemInterval	= 15;
	public float		_itemY;
	public float		_textInterval	= 20;
	public float		_textY;
	
	/// <summary>
	/// _advScale runs from 0 to 1 for the pop-in. _saveCurX and _saveCurY keep the real _CurPS
	/// origin from DrawSt until DrawItem restores it.
	/// </summary>
	float				_advScale;
	float				_saveCurX;
	float				_saveCurY;
	
	bool					_wasCreated;
	TextEffectEleRT[]	_msgRT;
	TextEffectEleRT		_msgRTtitle;
	#region Build/Destroy
	public void Destroy()
	{
        if (_msgRT			!= null) foreach (TextEffectEleRT ele in _msgRT) ele.Destroy();
        							_msgRT			 = null;
		if (_msgRTtitle		!= null) _msgRTtitle.Destroy();
									_msgRTtitle		 = null;
	}
	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}
	#endregion
	#region Start
	void Start()
	{
		// The icon background is loaded from its bundle when bundle loading is requested or none
		// was assigned, and only if the name is valid.
		if (_isBundleLoad || _iconBG == null)
		{
            if (_iconBGName != null && _iconBGName.IsValid())
                _iconBG = (Texture)wwwManager.Load(_iconBGName.GetBundle(_defBundle), _iconBGName._name, wwwLoadType.Texture);
		}
        
        if (SetCurUIScale())
        {
            // _itemScale is multiplied by _CurUIScale directly, while the offsets are converted
            // through GetUIScale.
            _itemScale		= _CurUIScale * _itemScale;
            _titleX			= GetUIScale(_titleX);
            _titleY			= GetUIScale(_titleY);
            _itemY			= GetUIScale(_itemY);
            _textY			= GetUIScale(_textY);
            _itemInterval	= GetUIScale(_itemInterval);
            _textInterval	= GetUIScale(_textInterval);
        }
        
		Init_WinBaseGUI();
		SetCloseFunc(CloseWinImmFunc);
		
		SetDrawStFunc(DrawSt);
		SetDrawFunc(DrawItem);

        BtnBase.UnlockButton();

		// Counts are narrowed to short for itemData, so counters above 32767 do not keep their
		// value.
		if (netPeer._this._resultRewardGold > 0)
		{
			itemData tid = new itemData(0, 0, 5010, (short)netPeer._this._resultRewardGold, 0, 0, 0, 0, 0,0,0,0, true);
			tid.LoadImage();
			
			// Gold, cash, skill point and honor names are the count followed by the label, for
			// example 300 and _s_gold. Coin, DS and IW instead read as the label, then "x", then
			// the count.
			tid._itemName = tid._count + UIManagerGame._this._s_gold;
			netPeer._this._resultRewardItem.Add(tid);
		}
		
		if (netPeer._this._resultRewardCash > 0)
		{
			itemData tid = new itemData(0, 0, 5011, (short)netPeer._this._resultRewardCash, 0, 0, 0, 0, 0,0,0,0, true);	
			tid.LoadImage();
			
			tid._itemName = tid._count + UIManagerGame._this._s_cash;
			netPeer._this._resultRewardItem.Add(tid);
		}
		if (netPeer._this._resultRewardCoin > 0)
		{
			itemData tid = new itemData(0, 0, 5012, (short)netPeer._this._resultRewardCoin, 0, 0, 0, 0, 0,0,0,0, true);
			tid.LoadImage();
			
			tid._itemName = UIManagerGame._this._s_coin + "x" + tid._count;
			netPeer._this._resultRewardItem.Add(tid);
		}
		if (netPeer._this._resultRewardSkillPoint > 0)
		{
			itemData tid = new itemData(0, 0, 8000, (short)netPeer._this._resultRewardSkillPoint, 0, 0, 0, 0, 0,0,0,0, true);
			tid.LoadImage();
			
			tid._itemName = tid._count + UIManagerGame._this._s_skillPoint;
			netPeer._this._resultRewardItem.Add(tid);
		}

		if (netPeer._this._resultRewardHonor > 0)
		{
			itemData tid = new itemData(0, 0, 5013, (short)netPeer._this._resultRewardHonor, 0, 0, 0, 0, 0,0,0,0, true);
			tid.LoadImage();
			
			tid._itemName = tid._count + UIManagerGame._this._s_honor;
			netPeer._this._resultRewardItem.Add(tid);
		}

        if (netPeer._this._resultRewardDS > 0)
        {
            itemData tid = new itemData(0, 0, 5014, (short)netPeer._this._resultRewardDS, 0, 0, 0, 0, 0,0,0,0, true);
            tid.LoadImage();
			
            tid._itemName = UIManagerGame._this._s_ds + "x" + tid._count;
            netPeer._this._resultRewardItem.Add(tid);
        }

        if (netPeer._this._resultRewardIW > 0)
        {
            itemData tid = new itemData(0, 0, 5015, (short)netPeer._this._resultRewardIW, 0, 0, 0, 0, 0,0,0,0, true);
            tid.LoadImage();
			
            tid._itemName = UIManagerGame._this._s_iw + "x" + tid._count;
            netPeer._this._resultRewardItem.Add(tid);
        }
	}
	public override void CloseWin()
	{
		_CloseWin();
		
		// The choose-character frame is shown only when netPeer exists.
		if (netPeer._this != null)
			netPeer._this.ShowChooseCharFrame();
	}
	void CloseWinImmFunc()
	{
		// This runs through SetCloseFunc and clears the reward data that Start appended to.
		netPeer._this.ResetReward();
	}
	#endregion
	#region Update
	public void LateUpdate()
	{
        if (uim._resetDependentDevice)
        {
            _wasCreated = false;
            Destroy();
        }
        
		// The texts are built once the list has entries, and built again after a device reset.
		if (!_wasCreated && netPeer._this._resultRewardItem.Count > 0)
        {
            _wasCreated = true;

			_msgRTtitle             = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize   = _titleFontSize;
			_msgRTtitle._text       = LanguageManager.getText("12_title_dailyNotice");
			makeTextEffect.Make(gameObject, _msgRTtitle);

			_msgRT					= new TextEffectEleRT[netPeer._this._resultRewardItem.Count];
			_protoItem				= new protoItem[netPeer._this._resultRewardItem.Count];

			for (int i = 0, imax = netPeer._this._resultRewardItem.Count; i < imax; i++)
			{
				_protoItem[i] = gProto._this.GetProtoItem(netPeer._this._resultRewardItem[i]._protoID);
				_msgRT[i] = new TextEffectEleRT();	
                _msgRT[i]._fontShadow = fontShadow.Shadow;

				// Label text depends on the reward type. Types other than the four listed use the
				// localized text keyed by the proto ID.
				if (_protoItem[i]._rewardType == itemRewardType.gold) 
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count +  UIManagerGame._this._s_gold;
				else if (_protoItem[i]._rewardType == itemRewardType.cash)
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count + UIManagerGame._this._s_cash;
				else if (_protoItem[i]._rewardType == itemRewardType.skillPoint)
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count + UIManagerGame._this._s_skillPoint;
				else if (_protoItem[i]._rewardType == itemRewardType.coin)
					_msgRT[i]._text = UIManagerGame._this._s_coin + "x" + netPeer._this._resultRewardItem[i]._count;
				else
				{
					// A count above 1 adds a second line, for example the localized name, then a
					// newline, then "x3".
					if (netPeer._this._resultRewardItem[i]._count > 1)
					_msgRT[i]._text = LanguageManager.getText("" + _protoItem[i]._protoID) + "\nx" + netPeer._this._resultRewardItem[i]._count;
					else
					_msgRT[i]._text = LanguageManager.getText("" + _protoItem[i]._protoID);
				}

				bool isEnter = false;
				if (_msgRT[i]._text.IndexOf('\n') != -1) isEnter = true;
                // The full _fontSize is used only when there is exactly one item and its text fits
                // on one line. Otherwise the size is 85%, so 22 becomes (int)18.7, which is 18.
                _msgRT[i]._fontSize = netPeer._this._resultRewardItem.Count == 1 && isEnter == false ? _fontSize : (int)(0.85f * _fontSize);
				
				makeTextEffect.Make(gameObject, _msgRT[i]);
			}
        }
		
		if (_deferredDrawCount > 0) return;
	}
    public void DrawItem(bool Draw)
    {
        if (Draw == false) return;

        if (_advScale < 1.0f)
        {
            // The value grows by 4 per second and is clamped at 1, so the pop-in takes 0.25 s.
            // Nothing shown here resets it.
            _advScale	+= gu._uiDeltaTime * 4.0f;
            if (_advScale > 1.0f)
                _advScale	= 1.0f;
        }
		
		float advScale	= gu.LerpSin(_advScale);
		
		float w			= Mathf.Round(_CurPS.width  * 0.5f);
		float h			= Mathf.Round(_CurPS.height * 0.5f);
		
		float x;
		float y;
		
		float xInterval	= 0.0f;
		float yInterval	= 0.0f;
		float textY		= 0.0f;
		
		int i, imax = netPeer._this._resultRewardItem.Count;
		
		// Icons lie on a diagonal and the labels are stacked around the center. With 3 items and
		// an interval of 15, the x offsets are +15, 0, -15 and the y offsets are -15, 0, +15. With
		// a _textInterval of 20, the label offsets are -20, 0, +20.
		if (imax > 1)
		{
			xInterval	= _itemInterval * (imax - 1) * 0.5f;
		    yInterval	= -xInterval;
		    textY		= _textInterval * (imax - 1) * -0.5f;
		}
		
		for (i = 0, imax = netPeer._this._resultRewardItem.Count; i < imax; i++)
		{
			// Positions go through gu.ScaleAxis with advScale, so icons and labels follow the
			// pop-in.
			x = Mathf.Round(gu.ScaleAxis(_CurPS.x, w + xInterval, w, advScale));
			y = gu.ScaleAxis(_CurPS.y, _itemY + yInterval, h, advScale);
			
			// The icon background is drawn first, at the same position and scale, so the item
			// image sits on top of it.
			gu.DrawTextureC(_iconBG,         x, y, advScale * _itemScale, _CurColor);
			gu.DrawTextureC(_protoItem[i]._img, x, y, advScale * _itemScale, _CurColor);
			
			xInterval	-= _itemInterval;
			yInterval	+= _itemInterval;
		}
		
		for (i = 0, imax = netPeer._this._resultRewardItem.Count; i < imax; i++)
		{
			x = Mathf.Round(gu.ScaleAxis(_CurPS.x, w, w, advScale));
			y = gu.ScaleAxis(_CurPS.y, _textY + textY, h, advScale);
			gu.DrawTextureC(_msgRT[i]._rt, x, y, advScale, _CurColor);
			
			textY		+= _textInterval;
		}
		
		if (_msgRTtitle != null && _msgRTtitle._rt != null)
        {
            gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1.0f, _CurColor);
        }
		
		// This resets the matrix that DrawSt set and puts back the real _CurPS, so code after
		// drawing sees the true position.
		GUI.matrix = Matrix4x4.identity;

        _CurPS.x		= _saveCurX;
        _CurPS.y		= _saveCurY;
    }
	void DrawSt(bool Draw)
	{
        if (Draw == false) return;
		
		float w = _CurPS.width	 * 0.5f;
		float h = _CurPS.height	 * 0.5f;
		
		gu._tmpV3.x = _CurPS.x + w;
		gu._tmpV3.y = _CurPS.y + h;
		gu._tmpV3.z = 0.0f;
		
		// The window scales from 0.9 to 1 as _FadeAlpha rises, around its center.
		GUI.matrix	= Matrix4x4.TRS(gu._tmpV3, gu._qIdentity, gu._v3one * Mathf.Lerp(0.9f, 1.0f, gu.LerpSin(_FadeAlpha)));
		
		_saveCurX		= _CurPS.x;
		_saveCurY		= _CurPS.y;

        // With _CurPS centered on the origin, the matrix translation places all offsets correctly
        // while the window scales.
        _CurPS.x		= -w;
        _CurPS.y		= -h;
	}
	#endregion
}
