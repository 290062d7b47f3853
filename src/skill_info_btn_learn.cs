/*
 * Drives the learn button of a type 20 skill_info panel. Start reads the bound skill_slot_btn's
 * level entry to choose the layout and the texture resolution types, then records the default
 * textures. Each LateUpdate picks an enabled look, a locked look or a status look from the player
 * level, the button's learned and able flags and the level entry, places itself from the parent's
 * _xr, and on release takes the static _lockButton, checks requirements with DeductSkillPoint and
 * sends the level request. DrawButton draws either the normal button or a status texture with a
 * number sprite.
 */
using UnityEngine;
public class skill_info_btn_learn : BtnBasePressAnim
{
	[System.NonSerialized]
	public skill_info	_parent;
	/// <summary>
	/// Position after Start; LateUpdate adds the parent offsets to it every frame, so they never
	/// build up.
	/// </summary>
	private Rect		_orgPosSize;
	/// <summary>
	/// Vertical centre of the status texture: 30, or 39 when no level requirement applies, then
	/// UI-scaled.
	/// </summary>
	private float		_y = 30;
	/// <summary>
	/// Default textures are kept so the enabled look can be restored and so LateUpdate can tell
	/// whether the message button has been applied yet.
	/// </summary>
	private Texture		_defTexture1;
	private Texture		_defTexture2;
	private Texture		_defTexture3;
	private Texture		_defTexture4;
	/// <summary>
	/// Status texture chosen in LateUpdate; null makes DrawButton fall back to the normal button
	/// drawing.
	/// </summary>
	private texResolution _texR;
	private bool		_learned;
	private bool		_able;
	private skill_slot_btn _btn;
	public TextEffectEleBtn	_msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}
	
	public void Start()
	{
		// If _Parent is not set, the skill_info component on the transform parent is used.
		_parent = (skill_info) _Parent;
		if (_parent == null)
			_parent = transform.parent.GetComponent<skill_info>();
		_btn = (skill_slot_btn) _parent._btn;
		skillLevel sl = _btn._parent._item._skillLevel[_btn._idx];
		// Without a level entry, or with a required level of 1 or less, the second resolution type
		// is dropped; otherwise it becomes the first.
		if (sl == null || sl._needLevel <= 1)
		{
			_texResType2 = texResType.none;
		}
		else
		{
			_texResType1 = _texResType2;
			_texResType2 = texResType.none;
		}
		_msgButton.Init(this);
		if (sl == null || sl._needLevel <= 1)
		{
			_PosSize.y = 0;
			_y = 39;
		}
		
		// _PosSize.x holds a distance from the right screen edge, for example 200 on a 1280 wide
		// screen becomes 1080.
		_PosSize.x = UIElement._screenW - _PosSize.x;
		// Moved down one and a half parent heights, for example 150 for a parent 100 high.
		_PosSize.y += _parent._PosSize.height + _parent._PosSize.height * 0.5f;
		Init_BtnBasePressAnim(false);
		_orgPosSize = _PosSize;
		_defTexture1 = _Texture1;
		_defTexture2 = _Texture2;
		_defTexture3 = _Texture3;
		_defTexture4 = _Texture4;

		if (SetCurUIScale())
		{
			_y = GetUIScale(_y);
		}
	}

	void LateUpdate()
	{
		// _msgButton.Make is tried only while the default textures are in place; when it succeeds,
		// the button is re-initialised and the new textures become the defaults.
		if (_Texture1 == _defTexture1 && _msgButton.Make(this, false))
		{
			Init_BtnBasePressAnim(false);
			_defTexture1 = _Texture1;
			_defTexture2 = _Texture2;
			_defTexture3 = _Texture3;
			_defTexture4 = _Texture4;
		}
		if (_deferredDrawCount > 0)
			return;
		
		WaitResponse();

		// While another button holds the lock, this one shows state E and skips all further logic,
		// unless it is in state D.
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
			SetDrawBtnStat(BtnStat.BtnStat_E);
			return;
		}

		skill_slot_btn		ssb = (skill_slot_btn) _parent._btn;
		
		_learned = ssb._learned;
		_able = ssb._able;
		
		if (netPeer._this.GetCurCharData() != null)
		{
			int		playerLev = netPeer._this.GetCurCharData()._level;
			// Locked: no level entry, a required level above the player's, or a skill that is
			// neither learned nor able; the button shows the slot's default texture and resizes to
			// it.
			if (_parent._skillLevel == null || _parent._skillLevel._needLevel > playerLev || (!ssb._learned && !ssb._able))
			{
				_Enable = false;
				
					_texR = ssb._texR1;
				if (_Texture1 != ssb._defTexture1)
				{
					_Texture1 = ssb._defTexture1;
					_Texture2 = ssb._defTexture1;
					_Texture3 = ssb._defTexture1;
					_Texture4 = ssb._defTexture1;

					_PosSize.width = (float)_Texture1.width;
					_PosSize.height = (float)_Texture1.height;
				}
			}
			
			else if (ssb._learned || !ssb._able)
			{
					_texR = null;
				if (!ssb._learned || !_parent._sWin._skillInfoAnim || ssb._idx == 5)
				{
					_Enable = false;
					
						_texR = ssb._texR3;
					if (_Texture1 != ssb._TextureE1)
					{
						_Texture1 = ssb._TextureE1;
						_Texture2 = ssb._TextureE1;
						_Texture3 = ssb._TextureE1;
						_Texture4 = ssb._TextureE1;

						_PosSize.width = (float)_Texture1.width;
						_PosSize.height = (float)_Texture1.height;
					}
				}
				else
					_Enable = false;
			}

			else
			{
				// Able and not yet learned: the button is enabled with its own default textures.
				_Enable = true;

				if (_Texture1 != _defTexture1)
				{
					_Texture1 = _defTexture1;
					_Texture2 = _defTexture2;
					_Texture3 = _defTexture3;
					_Texture4 = _defTexture4;

					_PosSize.width = (float)_Texture1.width;
					_PosSize.height = (float)_Texture1.height;
				}
			}
		}

		// Drawn ten layers below the parent panel.
		SetLayer(_parent.GetCurLayer() - 10);
		_PosSize.x = _orgPosSize.x;
		_PosSize.y = _orgPosSize.y;
		// Follows the parent's slide horizontally and is lifted by the parent's height.
		_PosSize.x += _parent._xr;
		_PosSize.y += -_parent._CurPS.height;
		
		SetCurPS(ref _CurPS, _PosSize);
		
		// A release with no lock held takes the lock, which stays taken until the button becomes
		// disabled.
		if (_lockButton == null && _BtnStat == BtnStat.BtnStat_R1)
		{
			_lockButton = this;
			if (ssb._able)
			{
				itemData	item = ssb._parent._itemData;
				// The slot button's type (1 to 4) is sent as the kind of level to raise.
				byte		skillLevel = (byte) ssb._type;				
				
				if (DeductSkillPoint(item, skillLevel))
				{
					// A new upgrade effect starts only if none is running; the effect timer is
					// reset to 5 in either case.
					if (item._upgrading == 0 && item._levelEffectTime == 0)
					{
						item._updateAlpha = 0;
						item._upgAdvTime1 = Random.value * 0.5f;
						item._upgAdvTime2 = item._upgAdvTime1 + 0.5f;
						item._upgRot1 = Random.Range(0, 360);
						item._upgRot2 = Random.Range(0, 360);
					}
					item._levelEffectTime = 5;
					netPeer._this.SendSkillLevel(item._itemID, skillLevel);
				}
				else
				{
					UIManagerGame._this.CreateWin_GotoStore(7900, "#gotoStore_msg12", UIManagerGame._this._winSkill);
				}
			}
			
		}
		
		// Releasing the lock when disabled, for example after the slot's flags change, lets any
		// button accept input again.
		if (!_Enable && _lockButton == this)
			_lockButton = null;
		
		SetDrawBtnStat(!_Enable || _lockButton == this ? BtnStat.BtnStat_E: BtnStat.BtnStat_N);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
	
	public override void DrawButton()
	{
		// When disabled outside the slide animation, the colour is forced to white.
		if (!_Enable && !_parent._sWin._skillInfoAnim)
			_curColor = gu._colorWhite;
		if (!_learned && !_able)
		{
			gu._setMtrlUI = gu._mtrlUI_Monotone;
			gu._setMtrlUI.SetFloat("_Luminosity", _curColor.r);
		}
		if (_Enable || _texR == null)
		{
			base.DrawButton();
		}
		else
		{
			// The status texture is centred on the button horizontally, then moved by the parent's
			// _statX and _statY.
			float		x = (_CurPS.x + _CurPS.width * 0.5f - _texR._tw * 0.5f) + _parent._statX;
			float		y = _y - _texR._th * 0.5f + _parent._statY;
			gu.DrawTexture(_texR, x, y, _curColor, true, _UsingViewport);

			float		nX, nY;
			if (_btn._parent._item._itemType == itemType.skill)
			{
				nX = _parent._sWin._nX;
				nY = _parent._sWin._nY;
			}
			else
			{
				nX = _parent._sWin._ndX;
				nY = _parent._sWin._ndY;
			}
			int		i = _btn._idx;
			// Type 3 buttons at index 2 and 4 use number sprites 0 and 1; all others use their own
			// index.
			if (_btn._type == 3 && i == 2)
				i = 0;
			else if (_btn._type == 3 && i == 4)
				i = 1;
			gu.DrawTexture(_parent._sWin._skill_n[i], x + nX, y + nY, 1, _curColor, true, _UsingViewport, false);
		}
		if (!_learned && !_able)
		{
			gu._setMtrlUI = null;
		}
	}
	
	/// <summary>
	/// Changes no stored values: it works on local copies of the item's three levels and returns
	/// true only when the requested kind would advance under the level, point, gold and cash
	/// requirements.
	/// </summary>
	private bool DeductSkillPoint(itemData item, byte skillLevel)
	{
		charData pcd = netPeer._this.GetCurCharData();
		
		int level1 = 0, level2 = 0, level3 = 0;
		item.GetSkillExValue(ref level1, ref level2, ref level3);
		int sl1 = level1, sl2 = level2, sl3 = level3;
		
		if (skillLevel == 0)
		{
			// Kind 0 resets all three, so it returns true only when at least one level was above
			// 0.
			level3 = level2 = level1 = 0;
		}
		
		else if (skillLevel == 1)
		{
			if (level1 >= item._proto._skillLevel.Length)
				return false;
			
			// The scan starts at the current level and stops at the first entry with a passive1
			// value; for example, with level1 at 2 and entry 2 qualifying and affordable, level1
			// becomes 3.
			for (int i = level1, iend = item._proto._skillLevel.Length; i < iend; i++)
			{
				if (item._proto._skillLevel[i]._damage_passive1 != 0)
				{
					if (pcd._level < item._proto._skillLevel[i]._needLevel)
						return false;
					
					if (pcd._skillPoint < item._proto._skillLevel[i]._dPoint
					    || netPeer._this._gold < item._proto._skillLevel[i]._dGold
					    || netPeer._this._cash < item._proto._skillLevel[i]._dCash)
						return false;
					
					level1 = i + 1;
					break;
				}
			}
		}
		
		else if (skillLevel == 2)
		{
			if (level2 >= item._proto._skillLevel.Length)
				return false;
			
			for (int i = level2, iend = item._proto._skillLevel.Length; i < iend; i++)
			{
				if (item._proto._skillLevel[i]._mp != 0)
				{
					if (pcd._level < item._proto._skillLevel[i]._needLevel)
						return false;
					
					if (pcd._skillPoint < item._proto._skillLevel[i]._mPoint
					    || netPeer._this._gold < item._proto._skillLevel[i]._mGold
					    || netPeer._this._cash < item._proto._skillLevel[i]._mCash)
						return false;
					
					level2 = i + 1;
					break;
				}
			}
		}
		
		else if (skillLevel == 3 || skillLevel == 4)
		{
			// A kind 3 request needs an entry with _level above 1, a kind 4 request one above 0;
			// if no entry qualifies, the levels stay unchanged and the result is false.
			if (level3 >= item._proto._skillLevel.Length)
				return false;
			
			for (int i = level3, iend = item._proto._skillLevel.Length; i < iend; i++)
			{
				if ((skillLevel == 3 && item._proto._skillLevel[i]._level > 1)	// 원래 레벨 1 바로위 레벨 2부터 강화가 가능했는데 skillLevel의 0은 예약된 상태이니 전제조건을 최상레벨이 1이상인것으로 조건
					|| (skillLevel == 4 && item._proto._skillLevel[i]._level > 0))
				{
					if (pcd._level < item._proto._skillLevel[i]._needLevel)
						return false;
					
					if (pcd._skillPoint < item._proto._skillLevel[i]._lPoint
					    || netPeer._this._gold < item._proto._skillLevel[i]._lGold
					    || netPeer._this._cash < item._proto._skillLevel[i]._lCash)
						return false;
					
					level3 = i + 1;
					break;
				}
			}
		}
		
		else
			return false;
		
		if (sl1 == level1 && sl2 == level2 && sl3 == level3) // no skill level changed
			return false;
		
		return true;
	}
}
