using UnityEngine;

/// <summary>
/// One banner of the notice window's list (wwwView_slot): its image, with its text over it. A
/// tap opens what the banner leads to and keeps the banner pressed until that is closed
/// (wwwView_win.CloseWebView and coupon_win.CloseWin release it through ClearCoStat_Item):
/// - "coupon" as the address opens the coupon window;
/// - an app banner whose app is not installed yet opens its store page and is watched by
///   scene_lobby.CheckInstallApp; once the app is installed, a tap claims the install reward;
/// - any other address opens in the web view (wwwView_win.wwwPreLoad).
/// </summary>
public class wwwView_slot_item : ItemBtnBase
{
	public const string _couponURL = "coupon";

	public float	_pressDepth		= 2;
	public float	_animSpeed		= 1;
	public Color	_defColor		= gu._colorWhite;
	public Color	_pressColor		= gu._colorGray;

	[System.NonSerialized]
	public wwwView_slot	_parent;
	[System.NonSerialized]
	public banner_item	_banner;

	private Color	_curColor		= gu._colorWhite;
	private float	_px;
	private float	_py;

	public override void Start()
	{
		if (_initItemBtnBase)
			return;
		_initItemBtnBase = true;

		Init_ItemBtnBase(true);
		_underWindow = true;
		_ignUpdateCurPS = true;

		if (SetCurUIScale())
			_pressDepth = GetUIScale(_pressDepth);

		_parent = (wwwView_slot)_Parent;
	}

	public override void SetItem(object obj)
	{
		_banner = (banner_item)obj;
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0)
			return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		// Only one banner is held pressed at a time.
		if (_BtnStat == BtnStat.BtnStat_P1 && _parent)
			_parent.ClearCoStat_Item(this);

		if (_Enable && _BtnStat == BtnStat.BtnStat_R1 && _banner != null)
			Open();

		float adv = gu._uiDeltaTime * _animSpeed * 25;
		BtnStat stat = GetDrawBtnStat();
		if (stat == BtnStat.BtnStat_P1 || stat == BtnStat.BtnStat_P2)
		{
			_px += adv;
			if (_px > _pressDepth)
				_px = _pressDepth;
		}
		else
		{
			_px -= adv;
			if (_px < 0)
				_px = 0;
		}
		_py = _px;

		// The ends are set exactly, so no rounding is left over at rest.
		if (_pressDepth <= 0 || _px == 0)
			_curColor = _defColor;
		else if (_px == _pressDepth)
			_curColor = _pressColor;
		else
			_curColor = Color.Lerp(_defColor, _pressColor, _px / _pressDepth);
	}

	void Open()
	{
		if (_banner._url == _couponURL)
		{
			SetCoStat(BtnStat.BtnStat_P1);
			UIManagerGame._this.CreateWin_Coupon(1, this);
			return;
		}

		if (_banner._package != null)
		{
			if (_banner._installOk)
			{
				// Ids 200-299 are the install rewards: id 200 is bit 1 of the install bits.
				if (_banner._id >= 200 && _banner._id < 300)
					netPeer._this.SendInstallEvent(_banner._id - 199, true);
				return;
			}

			if (wwwView_win._installApp == null)
				wwwView_win._installApp = new System.Collections.Generic.List<banner_item>();
			if (!wwwView_win._installApp.Contains(_banner))
				wwwView_win._installApp.Add(_banner);

			// The store page leaves the game; CheckInstallApp sees the app once the player is back.
			if (_banner._url != null)
			{
				SceneGame._setOpenURL = _banner._url;
				SceneGame.OpenURL();
			}
			return;
		}

		if (_banner._url != null && _banner._url.Length > 0)
		{
			SetCoStat(BtnStat.BtnStat_P1);
			_parent._win.wwwPreLoad(_banner._url);
		}
	}

	public override void DrawItem(bool Draw)
	{
		if (!Draw || _banner == null)
			return;

		if (_banner._img != null)
			gu.DrawTexture(this, _banner._img, _px, _py, _CurPS.width - _px * 2, _CurPS.height - _py * 2, _curColor, true, _UsingViewport);

		if (_banner._text != null && _banner._text.Length > 0)
		{
			gu._tmpR = _CurPS;
			gu._tmpC = _curColor * _CurColor;
			int size = GetScaledFontSize(_banner._fontSize);
			if (_banner._fontShadow == fontShadow.Default)
				gu.DrawText(_banner._text, gu._tmpR, _banner._tx, _banner._ty, size, _banner._textAlign, gu._tmpC, _banner._fontType, _banner._fontStyle, false);
			else
				gu.DrawTextShadow(_banner._text, gu._tmpR, _banner._tx, _banner._ty, size, _banner._textAlign, gu._tmpC, false, false, false, _banner._fontStyle);
		}

		// An installed app's banner is marked with the window's "install complete" text.
		if (_banner._package != null && _banner._installOk && _parent._win._msgRTinstall != null && _parent._win._msgRTinstall._rt != null)
			gu.DrawTextureC(this, _parent._win._msgRTinstall._rt, _CurPS.width * 0.5f, _CurPS.height * 0.5f, _curColor, true, _UsingViewport);
	}
}
