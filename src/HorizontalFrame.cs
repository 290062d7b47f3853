using UnityEngine;

/// <summary>
/// One lobby frame: a bar across the top of the screen and one across the bottom, each with a
/// background bar behind it, between which the frame's buttons and items stand. scene_lobby holds
/// one per frameType and moves between them with Show and Hide.
///
/// IsShow() is 1 while the frame is coming in or in, -1 while it is going out and 0 when it is
/// out; IsHid() turns true when a Hide has finished (or ImmHide put it out) and stays so until
/// the next Show.
/// Showing takes two steps of 1 / (2 * _fadeSpeed) seconds each: the bars slide in from the
/// screen edges, then the items fade in. Hiding runs the other way: the items fade out, then the
/// bars slide out. A Show while hiding (or a Hide while showing) turns back from where it is.
///
/// The frames tell the lobby how far they are through the statics, which Clear empties before the
/// frames update each frame and each frame's Update raises:
/// - _fadeAdv1: how far in the frames are, both steps together (0 out, 1 in, 0.5 bars in);
/// - _fadeAdv2: how far in the items are (it falls from where it was when a Hide came mid-show);
/// - _fadeAdv3: how far out a hiding frame's items still have to go (1 when the hide starts, 0
///   when the items are gone);
/// - _fadeIn3: how far in the items of a hiding frame were when its hide started, so a caller can
///   tell a frame hidden mid-show (use _fadeAdv2) from one hidden when in (use _fadeAdv3);
/// - _drawConvexFrame, _drawFadeType2: a frame that is in or moving has _convex, _fadeType2.
/// </summary>
[System.Serializable]
public class HorizontalFrame
{
	public static float		_fadeAdv1;
	public static float		_fadeAdv2;
	public static float		_fadeAdv3;
	public static float		_fadeIn3;
	public static bool		_drawConvexFrame;
	public static bool		_drawFadeType2;

	public HorizontalBar3	_top;
	public HorizontalBar3	_bottom;
	public HorizontalBar3	_topBG;
	public HorizontalBar3	_bottomBG;
	/// <summary>
	/// Index of this frame's background object in scene_lobby._bg, or -1 for none.
	/// </summary>
	public int				_bgIdx = -1;
	/// <summary>
	/// Each step of the show and of the hide takes 1 / (2 * _fadeSpeed) seconds.
	/// </summary>
	public float			_fadeSpeed = 2.5f;
	/// <summary>
	/// The lobby backdrop takes the convex colour while this frame is in (scene_lobby).
	/// </summary>
	public bool				_convex;
	/// <summary>
	/// The lobby backdrop is drawn over the windows while this frame is in (scene_lobby).
	/// </summary>
	public bool				_fadeType2;

	/// <summary>
	/// Seconds since the frame was shown; it stands still while the frame goes out.
	/// </summary>
	[System.NonSerialized]
	public float			_advTime;
	[System.NonSerialized]
	public bool				_hid;
	/// <summary>
	/// Offsets of the top bars (0 when in, minus the bar's height when out) and screen y of the
	/// bottom edge of the bottom bars (the screen height when in, below it when out), for the
	/// frame's buttons to move with.
	/// </summary>
	[System.NonSerialized]
	public float			_slide_t;
	[System.NonSerialized]
	public float			_slide_tBG;
	[System.NonSerialized]
	public float			_slide_b;
	[System.NonSerialized]
	public float			_slide_bBG;

	int						_show;
	float					_frameAdv;
	float					_itemAdv;
	float					_hideItemAdv;
	bool					_parentShow = true;
	bool					_bgOn;

	/// <summary>
	/// Empties the statics before the frames update.
	/// </summary>
	public static void Clear()
	{
		_fadeAdv1 = 0f;
		_fadeAdv2 = 0f;
		_fadeAdv3 = 0f;
		_fadeIn3 = 0f;
		_drawConvexFrame = false;
		_drawFadeType2 = false;
	}

	public void Init()
	{
		_top.Init();
		_bottom.Init();
		_topBG.Init();
		_bottomBG.Init();

		SetSlide();
	}

	/// <summary>
	/// Puts the frame out at once and lets go of its bar textures.
	/// </summary>
	public void Destroy()
	{
		_show = 0;
		_frameAdv = 0f;
		_itemAdv = 0f;

		Release(_top);
		Release(_bottom);
		Release(_topBG);
		Release(_bottomBG);
	}

	public int IsShow()
	{
		return _show;
	}

	public bool IsHid()
	{
		return _hid;
	}

	public void Show()
	{
		if(_show == 1)	return;

		if(_show == 0)
		{
			_advTime = 0f;
			_frameAdv = 0f;
			_itemAdv = 0f;
		}
		_show = 1;
		_hid = false;
	}

	public void Hide()
	{
		if(_show != 1)	return;

		_show = -1;
		_hideItemAdv = _itemAdv;
	}

	/// <summary>
	/// Puts the frame out at once, as a finished Hide does.
	/// </summary>
	public void ImmHide()
	{
		_show = 0;
		_frameAdv = 0f;
		_itemAdv = 0f;
		_hid = true;

		SetSlide();
	}

	/// <summary>
	/// The lobby is shown or hidden as a whole (scene_lobby.SetShow). Returns the index of the
	/// background this frame needs on, or -1 when it needs none; the lobby switches the
	/// backgrounds itself.
	/// </summary>
	public int SetParentShow(bool show)
	{
		_parentShow = show;
		_bgOn = show && _show != 0 && _bgIdx != -1;

		return _bgOn ? _bgIdx : -1;
	}

	/// <summary>
	/// Moves the frame on by one frame's time, keeps its background in owner (the lobby's _bg) on
	/// while it is in or moving and the lobby is shown, and raises the statics.
	/// </summary>
	public void Update(GameObject owner)
	{
		float step = gu._uiDeltaTime * _fadeSpeed * 2f;

		if(_show == 1)
		{
			_advTime += gu._uiDeltaTime;

			// The bars come in first; what is left of the step goes to the items.
			_frameAdv += step;
			if(_frameAdv > 1f)
			{
				_itemAdv += _frameAdv - 1f;
				_frameAdv = 1f;
				if(_itemAdv > 1f)	_itemAdv = 1f;
			}
		}
		else if(_show == -1)
		{
			// The items go out first; what is left of the step goes to the bars.
			_itemAdv -= step;
			if(_itemAdv < 0f)
			{
				_frameAdv += _itemAdv;
				_itemAdv = 0f;
				if(_frameAdv <= 0f)
				{
					_frameAdv = 0f;
					_show = 0;
					_hid = true;
				}
			}
		}

		SetSlide();

		bool bgOn = _parentShow && _show != 0 && _bgIdx != -1;
		if(bgOn != _bgOn)
		{
			_bgOn = bgOn;
			GameObject bg = owner.GetComponent<scene_lobby>()._bg[_bgIdx];
			if(bg != null)	bg.SetActive(bgOn);
		}

		if(_show == 0)	return;

		float adv1 = (_frameAdv + _itemAdv) * 0.5f;
		if(_fadeAdv1 < adv1)		_fadeAdv1 = adv1;
		if(_fadeAdv2 < _itemAdv)	_fadeAdv2 = _itemAdv;
		if(_show == -1)
		{
			float adv3 = _hideItemAdv > 0f ? _itemAdv / _hideItemAdv : 0f;
			if(_fadeAdv3 < adv3)		_fadeAdv3 = adv3;
			if(_fadeIn3 < _hideItemAdv)	_fadeIn3 = _hideItemAdv;
		}
		if(_convex)		_drawConvexFrame = true;
		if(_fadeType2)	_drawFadeType2 = true;
	}

	/// <summary>
	/// Draws the bars across the width w, the bottom ones up from h, the backgrounds first.
	/// </summary>
	public void Draw(bool Draw, float w, float h, Color color, bool viewport)
	{
		if(!Draw || _show == 0)	return;

		float bottom = h - UIElement._screenH;

		_topBG.Draw(_slide_tBG, 0f, w, color, true, viewport);
		_bottomBG.Draw(_slide_bBG + bottom - BarHeight(_bottomBG), 0f, w, color, true, viewport);
		_top.Draw(_slide_t, 0f, w, color, true, viewport);
		_bottom.Draw(_slide_b + bottom - BarHeight(_bottom), 0f, w, color, true, viewport);
	}

	void SetSlide()
	{
		float adv = gu.LerpSin(_frameAdv);

		_slide_t = -(1f - adv) * BarHeight(_top);
		_slide_tBG = -(1f - adv) * BarHeight(_topBG);
		_slide_b = UIElement._screenH + (1f - adv) * BarHeight(_bottom);
		_slide_bBG = UIElement._screenH + (1f - adv) * BarHeight(_bottomBG);
	}

	static void Release(HorizontalBar3 bar)
	{
		bar._texL = bar._texC = bar._texR = null;
		bar._oTexL = bar._oTexC = bar._oTexR = null;
		bar._texRL = bar._texRC = bar._texRR = null;
	}

	static float BarHeight(HorizontalBar3 bar)
	{
		float h = 0f;
		if(bar._texRL != null)		h = bar._texRL._th;
		else if(bar._texL != null)	h = bar._texL.height;
		if(bar._texRC != null)		h = Mathf.Max(h, bar._texRC._th);
		else if(bar._texC != null)	h = Mathf.Max(h, bar._texC.height);
		if(bar._texRR != null)		h = Mathf.Max(h, bar._texRR._th);
		else if(bar._texR != null)	h = Mathf.Max(h, bar._texR.height);
		return h;
	}
}
