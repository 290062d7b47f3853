/*
 * Draws a currency bar showing coins with a refill timer, gold and gems, and slides it between a
 * collapsed and an expanded layout. The static _isShow holds the layout: -1 collapsed, 1 expanded,
 * and 0 turns off press-to-toggle. A press or Toggle starts a fade-out, and when it ends Update
 * flips _isShow, Init swaps the rect, textures and add buttons, and a fade-in starts; fade
 * progress drives a vertical slide. In the expanded layout Update rebuilds texts and layout only
 * when netPeer values change, and DrawItem draws them.
 */
using UnityEngine;
using System;
using CmdPacket;

public class info_win : WinBase
{
	/// <summary>
	/// Used as both fade-out and fade-in speed, so it sets how fast the bar slides.
	/// </summary>
	private const float _slideSpeed = 4.0f;

	public static info_win _this = null;
	/// <summary>
	/// Static, so it is shared by every instance and can be read by the static SetUpdate.
	/// </summary>
	public static int _isShow = -1;

	public float _textY = 0.0f;
	public int _fontSize = 22;

	public info_btn	_acidAdd;
	public info_btn	_goldAdd;
	public info_btn	_gemAdd;

	public AnimationCurve   _curveUpd;

	public texResType		_texResTypeE1;
	public texResType		_texResTypeE2;
	public texResType		_texResTypeE3;
	public texResType		_texResTypeE4;
	public texResType		_texResTypeUpd;

	/// <summary>
	/// Expanded-layout texture resolutions; their textures are cached into _TextureE1-4 in Start.
	/// </summary>
	texResolution	_texRE1;
	texResolution	_texRE2;
	texResolution	_texRE3;
	texResolution	_texRE4;

	[NonSerialized]
	public BtnBase	 _pressedButton  = null;
	[NonSerialized]
	public texResolution	_texGet;

	texResolution	_texRU;

	Texture		_TextureE1;
	Texture		_TextureE2;
	Texture		_TextureE3;
	Texture		_TextureE4;

	/// <summary>
	/// Captured right after Init_WinBase so Init can restore the collapsed look.
	/// </summary>
	Texture		_TextureOrg1;
	Texture		_TextureOrg2;
	Texture		_TextureOrg3;
	Texture		_TextureOrg4;

	/// <summary>
	/// _orgPosSize1 is the collapsed rect taken after Init_WinBase; _orgPosSize2 is the expanded
	/// rect taken from the serialized rect before it.
	/// </summary>
	Rect		_orgPosSize1;
	Rect		_orgPosSize2;

	bool		_isPressed		= false;
	bool		_update			= false;
	float		_updAdvTime		= 0.0f;
	[NonSerialized]
	public float _mono			= float.MaxValue;

	public float _x			= 0;
	public float _y			= 0;
	public float _ya		= 0;
	public float _aw		= 0;

	public float _x1		= 0;
	public float _y1		= 0;
	public float _x2		= 0;
	public float _y2		= 0;
	public float _x3		= 0;
	public float _y3		= 0;

	public float _iconW		= 0.0f;
	public float _space		= 0.0f;
	float		_startX		= 0.0f;
	float		_w11		= 0.0f;
	float		_w12		= 0.0f;
	float		_w2			= 0.0f;
	float		_w3			= 0.0f;
	/// <summary>
	/// Inset removed from each side of the expanded hit area; never below _wsDef once texts are
	/// laid out.
	/// </summary>
	float		_ws			= 0.0f;
	float		_wsDef		= 30.0f;

	string		_msg11		= null;
	string		_msg12		= null;
	string		_msg2		= null;
	string		_msg3		= null;

	long		_oGold		= 0;
	int			_oCash		= 0;
	/// <summary>
	/// Starts at int.MinValue so the first expanded Update always rebuilds texts; Init resets it on
	/// expanding for the same reason.
	/// </summary>
	int			_oCoin		= int.MinValue;
	int			_coinTime	= 0;
	int			_oCoinTime	= 0;

	public static void SetUpdate()
	{
		// The highlight flash is drawn only in the collapsed layout, so requests in any other
		// state are dropped.
		if(null == _this || _isShow != -1)
			return;

		_this._update   = true;
		_this._updAdvTime = 0.0f;
	}

	void Awake()
	{
		_this = this;
	}

	void OnDestroy()
	{
		// Another instance being destroyed must not clear the reference to the live one.
		if(_this != this)
			return;
		
		_this = null;
        SceneBase.RemoveListDontDestroy(gameObject);
	}

	// Use this for initialization
	new void Start () {

		// Design values are scaled once here, before Update uses them for layout.
		if(SetCurUIScale()) 
		{
			_fontSize = GetUIScale(_fontSize);
			_textY = GetUIScale(_textY);
			_x = GetUIScale(_x);
			_y = GetUIScale(_y);
			_ya = GetUIScale(_ya);
			_aw = GetUIScale(_aw);

			_x1 = GetUIScale(_x1);
			_y1 = GetUIScale(_y1);
			_x2 = GetUIScale(_x2);
			_y2 = GetUIScale(_y2);
			_x3 = GetUIScale(_x3);
			_y3 = GetUIScale(_y3);

			_iconW = GetUIScale(_iconW);
			_space = GetUIScale(_space);
			_wsDef = GetUIScale(_wsDef);
		}
		
		_fadeSpeed = _slideSpeed;
		_orgPosSize2 = _PosSize;
		Init_WinBase(true, false);
		SetDrawFunc(DrawItem);
		
		_orgPosSize1 = _PosSize;
		_TextureOrg1 = _Texture1;
		_TextureOrg2 = _Texture2;
		_TextureOrg3 = _Texture3;
		_TextureOrg4 = _Texture4;

		_texRE1 = TextureResolutionManager.GetTexRes(_texResTypeE1);
		_texRE2 = TextureResolutionManager.GetTexRes(_texResTypeE2);
		_texRE3 = TextureResolutionManager.GetTexRes(_texResTypeE3);
		_texRE4 = TextureResolutionManager.GetTexRes(_texResTypeE4);

		_texRU = TextureResolutionManager.GetTexRes(_texResTypeUpd);
		_texGet = TextureResolutionManager.GetTexRes(texResType.icon_s_get);

		SetOrgPS(ref _orgPosSize2, _SizeT, _texRE1, _texRE2, _texRE3, _texRE4, _ignPosScale);

		if(_texRE1 != null)
			_TextureE1 = _texRE1._texture;
		
		if(_texRE2 != null)
			_TextureE2 = _texRE2._texture;
		
		if(_texRE3 != null)
			_TextureE3 = _texRE3._texture;
		
		if(_texRE4 != null)
			_TextureE4 = _texRE4._texture;

		// Init needs the captured rects and textures above, so it must run last.
		Init();
		
		// The bar survives scene loads; OnDestroy removes it from SceneBase's list.
		SceneBase.DontDestroyOnLoad(gameObject);
	}

	void Init()
	{
		// With _isShow 0, the current layout is left as it is.
		if(_isShow == -1)
		{
			_PosSize   = _orgPosSize1;
			_Texture1  = _TextureOrg1;
			_Texture2  = _TextureOrg2;
			_Texture3  = _TextureOrg3;
			_Texture4  = _TextureOrg4;
			_acidAdd._Show	= _goldAdd._Show = _gemAdd._Show = false;
		}
		else if(_isShow == 1)
		{
			_PosSize   = _orgPosSize2;
			_Texture1  = _TextureE1;
			_Texture2  = _TextureE2;
			_Texture3  = _TextureE3;
			_Texture4  = _TextureE4;
			_acidAdd._Show	= _goldAdd._Show = _gemAdd._Show = true;
			_oCoin = int.MinValue;
		}
	}

	/// <summary>
	/// Only starts the fade-out; the layout flips in Update once the fade ends.
	/// </summary>
	public void Toggle()
	{
		_isPressed = true;
		SetFadeOut(_fadeSpeed, false);
	}

	public override bool IsInside(HitType type, float x, float y, bool ign = false)
	{
		if(_isShow == 1)
		{
			if(!ign)
			{
				if(false == IsShow() || false == _Enable)
					return false;
			}
			
			if(type == HitType.HitType_YInv)
				y = UIElement.YInv(y);
			
			// Example: _CurPS.x 100, width 400, _ws 30 accepts x from 130 up to but not including
			// 470.
			if(x >= _CurPS.x + _ws &&  y >= _CurPS.y &&
			   x < _CurPS.x + _CurPS.width - _ws && y < _CurPS.y + _CurPS.height)
				return true;
			
			return false;
		}
		
		return base.IsInside(type, x, y, ign);
	}

	// Update is called once per frame
	void Update () {
		
		if(_isShow == 1)
		{
			// Remaining milliseconds to the next coin, capped at 599999 and turned into seconds,
			// so minutes stay under 10: 125000 ms gives 125 s, shown as "+02:05".
			_coinTime = 0;
			if(netPeer._curCoinTime != 0)
			{
				_coinTime = netPeer._curCoinTime - netPeer._sysTickCount;
				if(_coinTime >= 600000)
					_coinTime = 599999;
				_coinTime /= 1000;
			}
			else
				_coinTime = 0;
			
			if(netPeer._this != null)
			{
				if(_oCoinTime != _coinTime || _oCoin != netPeer._this._coin ||
				   _oGold != netPeer._this._gold || _oCash != netPeer._this._cash)
				{
					_oCoinTime = _coinTime;
					_oCoin = netPeer._this._coin;
					_oGold = netPeer._this._gold;
					_oCash = netPeer._this._cash;
					// With no timer and more than 6 coins the text is 6 plus the surplus, e.g. 9
					// coins gives "(+3)"; exactly 6 shows only the count; otherwise the count plus
					// the countdown.
					if(_coinTime == 0 && netPeer._this._coin - 6 > 0)
					{
						_msg11 = gu.NumToStr(6.0f, true);
						_msg12 = "(+" + (netPeer._this._coin - 6) + ")";
					}
					else if(_coinTime == 0 && netPeer._this._coin == 6)
					{
						_msg11 = netPeer._this._coin.ToString();
						_msg12 = gu._strEmpty;
					}
					else
					{
						_msg11 = netPeer._this._coin.ToString();
						_msg12 = string.Format("+{0:00}:{1:00}", _coinTime / 60, _coinTime % 60);
					}
                    // Below 1000 the number is shown plain; from 1000 on a group separator is
                    // added, e.g. 12345 as "12,345".
                    _msg2 = (netPeer._this._gold < 1000) ? netPeer._this._gold.ToString() : netPeer._this._gold.ToString("#,#");
					_msg3 = gu.NumToStr((float)netPeer._this._cash, true);
					_w11 = UIManagerGame._this.CalcNumberWidth(UIManagerGame._this._num05, _msg11, 
					                                          UIManagerGame._this._num05ax, 0.0f, 1.0f);
					// The suffix is measured at _tabletUIScale with no timer and at 0.7 for the
					// countdown.
					_w12 = UIManagerGame._this.CalcNumberWidth(UIManagerGame._this._num05, _msg12, 
					                                          UIManagerGame._this._num05ax, 0.0f, (_coinTime == 0)?_tabletUIScale:0.7f);
					_w2 = UIManagerGame._this.CalcNumberWidth(UIManagerGame._this._num05, _msg2, 
					                                         UIManagerGame._this._num05ax, 0.0f, 1.0f);
					_w3 = UIManagerGame._this.CalcNumberWidth(UIManagerGame._this._num05, _msg3, 
					                                         UIManagerGame._this._num05ax, 0.0f, 1.0f);
					
					// If the texts plus icon, spacing and _aw need more than the rect, the window
					// widens and the excess becomes _ws; width 400 and pw 460 give _ws 60.
					float pw     = _iconW * 0.5f + _w11 + _w12 + _w2 + _w3 + _space + _space + _aw;
					if(pw > _PosSize.width)
					{
						_ws			= pw - _PosSize.width;
						_PosSize.width = pw;
						SetCurPS(ref _CurPS, _PosSize);
					}
					if(_ws < _wsDef)
						_ws = _wsDef;
					
					// iw centres icon and texts in the window; _startX is where the first text
					// begins, right after the icon.
					float iw = _x + _CurPS.width * 0.5f - _iconW * 0.5f - (_w11+_w12+_w2+_w3+_space+_space)*0.5f;
					_startX = _x + _CurPS.x + iw + _iconW;
					
					// Each add button sits after its text group, offset by its own _x/_y design
					// values.
					_acidAdd._PosSize.x	= _x1 + iw;
					_acidAdd._PosSize.y = _y + _y1;
					_goldAdd._PosSize.x	= _x2 + iw + _w11+_w12+_space;
					_goldAdd._PosSize.y	= _y + _y2;
					_gemAdd._PosSize.x  = _x3 + iw + _w11+_w12+_w2+_space+_space;
					_gemAdd._PosSize.y = _y + _y3;
					UpdateChild(true);
					_acidAdd.ButtonUpdate_PosColor();
					_goldAdd.ButtonUpdate_PosColor();
					_gemAdd.ButtonUpdate_PosColor();
				}
			}
		}
		
		// In character-select, lobby and game states, or while the game inventory is open, _mono
		// falls at 2 per second toward 0; otherwise it rises toward 1.
		if(scene_loading._this == null && (netPeer._status == ClientStatus._chooseCharSuccess ||
                                           netPeer._status == ClientStatus._tryJoinLobby ||
                                           netPeer._status == ClientStatus._inLobby ||
                                           netPeer._status == ClientStatus._tryCreateGame ||
                                           netPeer._status == ClientStatus._tryJoinGame ||
                                           netPeer._status == ClientStatus._gameCreate ||
                                           netPeer._status == ClientStatus._gameTypeSelect ||
                                           netPeer._status == ClientStatus._mapSelect ||
                                           netPeer._status == ClientStatus._inGame1 ||
                                           netPeer._status == ClientStatus._singleGameType ||
                                           netPeer._status == ClientStatus._gameDS ||
                                           netPeer._status == ClientStatus._gameIW ||
                                           (UIManagerGame._this._winGameInven != null && !UIManagerGame._this._winGameInven._IsStClose)))
		{
			if(_mono == float.MaxValue)
			{
				_mono = 0.0f;
			}
			else if(_mono > 0.0f)
			{
				_mono -= gu._uiDeltaTime * 2.0f;
				if(_mono < 0.0f)
					_mono = 0.0f;
			}
		}
		else
		{
			if(_mono == float.MaxValue)
			{
				_mono = 1.0f;
			}
			else if(_mono < 1.0f)
			{
				_mono += gu._uiDeltaTime * 2.0f;
				if(_mono > 1.0f)
					_mono = 1.0f;
			}
		}
		// _Transp is set only when _mono has fully reached 0.
		_Transp = _mono>0.0f ? false : true;
		
		// A press starts a single fade-out; _isPressed stops it restarting every frame.
		if(_isShow != 0 && !_isPressed && _BtnStat == BtnStat.BtnStat_P1)
		{
			_isPressed = true;
			SetFadeOut(_fadeSpeed, false);
		}
		
		// Once the fade-out is over, the layout flips and fades back in.
		if(_isShow != 0 && _isPressed && _FadeCross == FadeType.None)
		{
			_isPressed = false;
			if(_isShow == 1) _isShow = -1;
			else if(_isShow == -1) _isShow = 1;
			Init();
			SetFadeIn(_fadeSpeed);
		}
		
		// The window is offset by up to its own height: height*(1-LerpSin(adv)) in Alpha fades,
		// height*LerpSinI(adv) in IAlpha fades.
		if(_FadeCross == FadeType.Alpha)
		{
			_IsTransform = true;
			_Transform.SetTRS(new Vector3(0.0f, _CurPS.height * (1.0f - gu.LerpSin(_FadeAdv)), 0.0f),
			                  gu._qIdentity, gu._v3one);
		}
		else if(_FadeCross == FadeType.IAlpha)
		{
			_IsTransform = true;
			_Transform.SetTRS(new Vector3(0.0f, _CurPS.height * gu.LerpSinI(_FadeAdv), 0.0f),
			                  gu._qIdentity, gu._v3one);
		}
		
		SetDrawBtnStat(_isPressed?BtnStat.BtnStat_P1:BtnStat.BtnStat_N);
	}

	public void OnGUI()
	{
		if(!_Show || _ParentHide || _CurColor.a <= 0.0f)
            return;

		// Drawing happens only for repaint and layout events.
		if(Event.current.type != EventType.repaint && Event.current.type != EventType.layout)
            return;
		
		float orgAlpha = _CurColor.a;
		// Maps alpha 0-1 onto 0.4-1, so 0.5 draws at 0.7; the real alpha is restored after
		// drawing.
		_CurColor.a = Mathf.Lerp(0.4f, 1.0f, orgAlpha);
		
		DrawWinGUI();
		_CurColor.a = orgAlpha;
	}

	public void DrawItem(bool Draw)
	{
		if(!Draw)
			return;
		
		if (netPeer._this == null)
			return;
		
		if(_isShow == 1)
		{
			UIManagerGame._this.DrawNumber(UIManagerGame._this._num05, _msg11, _startX, _CurPS.y + _y, 
			                           UIManagerGame._this._num05ax, 0.0f, 1.0f, 1, _CurColor * gu._colorGreen, 
			                           _UsingViewport, false);
			// The suffix is drawn green at _tabletUIScale with 6 or more coins, else gray at 0.7.
			if(netPeer._this._coin - 6 >= 0)
				UIManagerGame._this.DrawNumber(UIManagerGame._this._num05, _msg12, 
				                           _startX + _w11, _CurPS.y + _ya,
				                           UIManagerGame._this._num05ax, 0.0f, _tabletUIScale, 1, _CurColor * gu._colorGreen, 
				                           _UsingViewport, false);
			else
				UIManagerGame._this.DrawNumber(UIManagerGame._this._num05, _msg12, 
				                           _startX + _w11, _CurPS.y + _ya,
				                           UIManagerGame._this._num05ax, 0.0f, 0.7f, 1, _CurColor * gu._colorBGray, 
				                           _UsingViewport, false);
			UIManagerGame._this.DrawNumber(UIManagerGame._this._num05, _msg2, 
			                           _startX + _w11 + _w12 + _space, _CurPS.y + _y,
			                           UIManagerGame._this._num05ax, 0.0f, 1.0f, 1, _CurColor * gu._colorGold, 
			                           _UsingViewport, false);
			UIManagerGame._this.DrawNumber(UIManagerGame._this._num05, _msg3, 
			                           _startX + _w11 + _w12 + _w2 + _space + _space, _CurPS.y + _y,
			                           UIManagerGame._this._num05ax, 0.0f, 1.0f, 1, _CurColor * gu._colorGem, 
			                           _UsingViewport, false);
		}
		else if(_update)
		{
			// The flash lasts one second of UI time; the curve value tints an additive material
			// from black to white.
			_updAdvTime += gu._uiDeltaTime;
			if(_updAdvTime > 1.0f)
			{
				_updAdvTime = 0.0f;
				_update = false;
			}
			else
			{
				float a = _curveUpd.Evaluate(_updAdvTime);
                gu._setMtrlUI = gu._mtrlUI_Additive;
                gu._setMtrlUI.SetVector("_TintColor", Color.Lerp(gu._colorBlack, gu._colorWhite, a));
				gu.DrawTexture(_texRU, _CurPS.x, _CurPS.y, _CurColor, true, _UsingViewport);
                // Cleared so later UI draws do not use the additive material.
                gu._setMtrlUI = null;
			}
		}
	}
}
