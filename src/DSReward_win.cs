/*
 * Reward window shown after a game, listing the rewards held by netPeer. Start loads the icon
 * background, scales layout values for the current UI scale, registers the callbacks, and appends
 * an itemData to netPeer's _resultRewardItem for each positive gold, cash, coin, skill point,
 * honor, DS or IW count. LateUpdate builds a title and one text render target per reward once that
 * list is non-empty. Each draw, DrawSt installs a GUI matrix centred on the window and moves
 * _CurPS to minus half its size; DrawItem draws relative to that and then restores both, so the
 * two must run in that order.
 */
using UnityEngine;


public class DSReward_win : WinBaseGUI
{
	public Texture	_iconBG;
	public bundleEleName	_iconBGName;
	public int		_titleFontSize = 24;
	public float	_titleX;
	public float	_titleY;
	public float	_itemScale = 0.5f;
	public float	_itemY;
	public int		_fontSize = 22;
	public float	_textY;
	public float	_itemInterval = 15.0f;
	public float	_textInterval = 20.0f;
	
	[System.NonSerialized]
	public slotItem_DSList_btn	_btn;
	[System.NonSerialized]
	public int		_level;
	
	private protoItem[]	_protoItem;
	private float		_advScale;
	private float		_saveCurX, _saveCurY;
	private bool		_wasCreated;
	private TextEffectEleRT[]	_msgRT;
	private TextEffectEleRT		_msgRTtitle;

	
	public void Destroy()
	{
		if (_msgRT != null) {
			foreach (TextEffectEleRT msg in _msgRT) {
				msg.Destroy();
			}
		}
		_msgRT = null;
		
		if (_msgRTtitle != null)
			_msgRTtitle.Destroy();
		_msgRTtitle = null;
	}
	
	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}
	
	
	private void Start()
	{
		if (_isBundleLoad || _iconBG == null) {
			if (_iconBGName != null && _iconBGName.IsValid()) {
				_iconBG = (Texture)wwwManager.Load(_iconBGName.GetBundle(_defBundle), _iconBGName._name, wwwLoadType.Texture);
			}
		}
		// Layout values are scaled only when SetCurUIScale returns true: _itemScale is multiplied
		// by _CurUIScale, while distances go through GetUIScale.
		if (SetCurUIScale()) {
			_itemScale = _CurUIScale * _itemScale;
			_titleX = GetUIScale(_titleX);
			_titleY = GetUIScale(_titleY);
			_itemY = GetUIScale(_itemY);
			_textY = GetUIScale(_textY);
			_itemInterval = GetUIScale(_itemInterval);
			_textInterval = GetUIScale(_textInterval);
		}
		Init_WinBaseGUI(true, true);
		SetCloseFunc(CloseWinImmFunc);
		SetDrawStFunc(DrawSt);
		SetDrawFunc(DrawItem);
		BtnBase.UnlockButton();
		
		if (netPeer._this._resultRewardGold > 0) {
			// Each reward gets a fixed proto ID and a display name. Gold, cash, skill points and
			// honor put the count first, while coin, DS and IW use the label, "x" and then the
			// count.
			itemData item = new itemData(0, 0, 5010, (short)netPeer._this._resultRewardGold, 0, 0, 0);
			item.LoadImage();
			item._itemName = item._count + UIManagerGame._this._s_gold;
			netPeer._this._resultRewardItem.Add(item);
		}

		if (netPeer._this._resultRewardCash > 0) {
			itemData item = new itemData(0, 0, 5011, (short)netPeer._this._resultRewardCash, 0, 0, 0);
			item.LoadImage();
			item._itemName = item._count + UIManagerGame._this._s_cash;
			netPeer._this._resultRewardItem.Add(item);
		}

		if (netPeer._this._resultRewardCoin > 0) {
			itemData item = new itemData(0, 0, 5012, (short)netPeer._this._resultRewardCoin, 0, 0, 0);
			item.LoadImage();
			item._itemName = UIManagerGame._this._s_coin + "x" + item._count;
			netPeer._this._resultRewardItem.Add(item);
		}

		if (netPeer._this._resultRewardSkillPoint > 0) {
			itemData item = new itemData(0, 0, 8000, (short)netPeer._this._resultRewardSkillPoint, 0, 0, 0);
			item.LoadImage();
			item._itemName = item._count + UIManagerGame._this._s_skillPoint;
			netPeer._this._resultRewardItem.Add(item);
		}
		
		if (netPeer._this._resultRewardHonor > 0) {
			itemData item = new itemData(0, 0, 5013, (short)netPeer._this._resultRewardHonor, 0, 0, 0);
			item.LoadImage();
			item._itemName = item._count + UIManagerGame._this._s_honor;
			netPeer._this._resultRewardItem.Add(item);
		}

		if (netPeer._this._resultRewardDS > 0) {
			itemData item = new itemData(0, 0, 5014, (short)netPeer._this._resultRewardDS, 0, 0, 0);
			item.LoadImage();
			item._itemName = UIManagerGame._this._s_ds + "x" + item._count;
			netPeer._this._resultRewardItem.Add(item);
		}
	
		if (netPeer._this._resultRewardIW > 0) {
			itemData item = new itemData(0, 0, 5015, (short)netPeer._this._resultRewardIW, 0, 0, 0);
			item.LoadImage();
			item._itemName = UIManagerGame._this._s_iw + "x" + item._count;
			netPeer._this._resultRewardItem.Add(item);
		}
	}
	
	public override void CloseWin()
	{
		_CloseWin();

		BtnBase._lockButton = null;
		// _btn must be assigned by whoever opens the window, since it is unpressed here.
		_btn.UnpressButton();
	}

	private void CloseWinImmFunc()
	{
		netPeer._this.ResetReward(-1);
	}

	public void LateUpdate()
	{
		// After a device reset the render targets are destroyed and the flag cleared, so the block
		// below rebuilds them.
		if (uim._resetDependentDevice) {
			_wasCreated = false;
			Destroy();
		}
		
		// This block is built once, and only when there is at least one reward; both arrays follow
		// the list order that DrawItem uses.
		if (!_wasCreated && netPeer._this._resultRewardItem.Count > 0) {
			_wasCreated = true;
			
			_msgRTtitle = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize = _titleFontSize;
			_msgRTtitle._text = string.Format(LanguageManager.getText("14_gameDS_Reward"), _level);
			makeTextEffect.Make(gameObject, _msgRTtitle);

			_msgRT = new TextEffectEleRT[netPeer._this._resultRewardItem.Count];
			_protoItem = new protoItem[netPeer._this._resultRewardItem.Count];
			for (int i = 0, cnt = netPeer._this._resultRewardItem.Count; i < cnt; i++) {
				_protoItem[i] = gProto._this.GetProtoItem(netPeer._this._resultRewardItem[i]._protoID);
				_msgRT[i] = new TextEffectEleRT();
				_msgRT[i]._fontShadow = fontShadow.Shadow;
				// Honor text uses _s_honor2, unlike the _s_honor used for the item name; rewards
				// without a currency type show localised text keyed by proto ID.
				if (_protoItem[i]._rewardType == itemRewardType.honor) {
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count + UIManagerGame._this._s_honor2;
				} else if (_protoItem[i]._rewardType == itemRewardType.gold) {
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count + UIManagerGame._this._s_gold;
				} else if (_protoItem[i]._rewardType == itemRewardType.cash) {
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count + UIManagerGame._this._s_cash;
				} else if (_protoItem[i]._rewardType == itemRewardType.skillPoint) {
					_msgRT[i]._text = netPeer._this._resultRewardItem[i]._count + UIManagerGame._this._s_skillPoint;
				} else {
					_msgRT[i]._text = LanguageManager.getText(_protoItem[i]._protoID.ToString());
				}
				bool	is2Line = false;
				if (_msgRT[i]._text.IndexOf('\n') != -1)
					is2Line = true;
				// Only a single one-line reward keeps full size; otherwise text is 85%, so a
				// _fontSize of 22 becomes 18 after truncation.
				_msgRT[i]._fontSize = (netPeer._this._resultRewardItem.Count == 1 && is2Line == false) ? _fontSize : (int)(_fontSize * 0.85f);
				makeTextEffect.Make(gameObject, _msgRT[i]);
			}
		}
		
		if (_deferredDrawCount > 0)
			return;
	}
	
	public void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		// The scale grows over a quarter second and is eased by gu.LerpSin before use.
		if (_advScale < 1.0f) {
			_advScale += gu._uiDeltaTime * 4;
			if (_advScale > 1.0f)
				_advScale = 1.0f;
		}
		float advSin = gu.LerpSin(_advScale);

		float	cx = Mathf.Round(_CurPS.width * 0.5f);
		float	cy = Mathf.Round(_CurPS.height * 0.5f);
		float	x, y;

		// background
		float	advX1 = 0.0f, advY1 = 0.0f;
		float	advX2 = 0.0f, advY2 = 0.0f;
		float	advY3 = 0.0f;
		int		cnt;
		cnt = netPeer._this._resultRewardItem.Count;
		// Icons step diagonally and texts vertically, centred on the middle entry. With three
		// rewards and intervals 15 and 20, icons sit at x offsets +15, 0, -15 with y offsets -15,
		// 0, +15, and texts at y -20, 0, +20.
		if (cnt > 1) {
			advX1 = _itemInterval * (cnt - 1) * 0.5f;
			advY1 = -advX1;
			advY3 = _textInterval * (cnt - 1) * -0.5f;
		}
		for (int i = 0, loop = netPeer._this._resultRewardItem.Count; i < loop; i++) {
			x = Mathf.Round(gu.ScaleAxis(_CurPS.x, cx + advX1, cx, advSin));
			y = gu.ScaleAxis(_CurPS.y, _itemY + advY1, cy, advSin);
			// The proto image is drawn over the shared background at the same point and scale.
			gu.DrawTextureC(_iconBG, x, y, advSin * _itemScale, _CurColor, true, _UsingViewport);
			gu.DrawTextureC(_protoItem[i]._img, x, y, advSin * _itemScale, _CurColor, true, _UsingViewport);
			advX1 -= _itemInterval;
			advY1 += _itemInterval;
		}
		
		for (int i = 0, loop = netPeer._this._resultRewardItem.Count; i < loop; i++) {
			x = Mathf.Round(gu.ScaleAxis(_CurPS.x, cx, cx, advSin));
			y = gu.ScaleAxis(_CurPS.y, _textY + advY3, cy, advSin);
			gu.DrawTextureC(_msgRT[i]._rt, x, y, advSin, _CurColor, true, _UsingViewport);
			advY3 += _textInterval;
		}

		if (_msgRTtitle != null && _msgRTtitle._rt != null)
			gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1.0f, _CurColor, true, _UsingViewport);

		// Undoes DrawSt by resetting to the identity matrix and restoring the _CurPS origin saved
		// there.
		GUI.matrix = Matrix4x4.identity;
		_CurPS.x = _saveCurX;
		_CurPS.y = _saveCurY;
	}

	private void DrawSt(bool Draw)
	{
		if (!Draw)
			return;

		float	rw = _CurPS.width * 0.5f;
		float	rh = _CurPS.height * 0.5f;

		gu._tmpV3.x = _CurPS.x + rw;
		gu._tmpV3.y = _CurPS.y + rh;
		gu._tmpV3.z = 0.0f;
		// The window scales from 0.9 to 1.0 about its centre as _FadeAlpha rises.
		GUI.matrix = Matrix4x4.TRS( gu._tmpV3, gu._qIdentity, gu._v3one * Mathf.Lerp(0.9f, 1.0f, gu.LerpSin(_FadeAlpha)) );

		_saveCurX = _CurPS.x;
		_saveCurY = _CurPS.y;
		// With _CurPS at minus half its size, anything drawn at _CurPS lands centred on the matrix
		// translation.
		_CurPS.x = -rw;
		_CurPS.y = -rh;
	}
}
