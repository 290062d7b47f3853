/*
 * Tab button that frames the inventory panel with a top and a bottom bar and lays up to three text
 * effects over those bars. Update creates each text effect while the tab is shown and destroys it
 * when the tab hides or the device is reset. Once an effect exists, its rendered texture replaces
 * whichever frame slot (center, left or right) still holds that effect's background texture.
 * DrawBG is installed as the draw callback only when the top bar has a left texture after Init; it
 * draws the parent's visible slot windows, then the two bars and the third tab.
 */
using UnityEngine;

public class gameInven_btn_tab_first : gameInven_btn_tab
{
	public HorizontalBar3	_frmTop;
	public HorizontalBar3	_frmBottom;
	public gameInven_btn_tab	_tab3;

	bool			_wasCreated1 = false;
	bool			_wasCreated2 = false;
	bool			_wasCreated4 = false;
	public TextEffectEleRT		_msgRT1;
	public TextEffectEleRT		_msgRT2;
	public TextEffectEleRT		_msgRT4;


	/// <summary>
	/// Clears all three created flags so the next shown Update rebuilds every text effect from
	/// scratch.
	/// </summary>
	public void Destroy()
	{
		_wasCreated1 = false;
		_wasCreated2 = false;
		_wasCreated4 = false;
		_msgRT1.Destroy();
		_msgRT2.Destroy();
		_msgRT4.Destroy();
	}

	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		_frmTop.Init();
		_frmBottom.Init();
		Init();

		if(_frmTop._texL != null)
		{
			SetDrawStFunc( new DrawStFunc(DrawBG) );
		}
	}

	void Update()
	{
		// A device reset destroys the effect even while shown; the next block then sees the flag
		// cleared and rebuilds it in the same frame.
		if((_Show == false && _wasCreated1 == true && _msgRT1._text.Length > 0) || uim._resetDependentDevice == true)
		{
			_wasCreated1 = false;
			_msgRT1.Destroy();
		}

		if(_Show == true && _wasCreated1 == false && _msgRT1._text.Length > 0)
		{
			_wasCreated1 = true;
			makeTextEffect.Make(this.gameObject, _msgRT1);
			// The swap matches by reference against the bar's original textures, so only a slot
			// still set up with this effect's background is replaced.
			if(_msgRT1._rt != null && _msgRT1._texBG != null)
			{
				if(_frmTop._oTexC == _msgRT1._texBG)
					_frmTop._texC = _msgRT1._rt;
				else if(_frmTop._oTexL == _msgRT1._texBG)
					_frmTop._texL = _msgRT1._rt;
				else if(_frmTop._oTexR == _msgRT1._texBG)
					_frmTop._texR = _msgRT1._rt;
			}
		}

		if((_Show == false && _wasCreated2 == true && _msgRT2._text.Length > 0) || uim._resetDependentDevice == true)
		{
			_wasCreated2 = false;
			_msgRT2.Destroy();
		}

		if(_Show == true && _wasCreated2 == false && _msgRT2._text.Length > 0)
		{
			_wasCreated2 = true;
			makeTextEffect.Make(this.gameObject, _msgRT2);
			// The second and fourth effects both target the bottom bar; if they share a background
			// texture, the fourth one's texture wins.
			if(_msgRT2._rt != null && _msgRT2._texBG != null)
			{
				if(_frmBottom._oTexC == _msgRT2._texBG)
					_frmBottom._texC = _msgRT2._rt;
				else if(_frmBottom._oTexL == _msgRT2._texBG)
					_frmBottom._texL = _msgRT2._rt;
				else if(_frmBottom._oTexR == _msgRT2._texBG)
					_frmBottom._texR = _msgRT2._rt;
			}
		}

		if((_Show == false && _wasCreated4 == true && _msgRT4._text.Length > 0) || uim._resetDependentDevice == true)
		{
			_wasCreated4 = false;
			_msgRT4.Destroy();
		}

		if(_Show == true && _wasCreated4 == false && _msgRT4._text.Length > 0)
		{
			_wasCreated4 = true;
			makeTextEffect.Make(this.gameObject, _msgRT4);
			if(_msgRT4._rt != null && _msgRT4._texBG != null)
			{
				if(_frmBottom._oTexC == _msgRT4._texBG)
					_frmBottom._texC = _msgRT4._rt;
				else if(_frmBottom._oTexL == _msgRT4._texBG)
					_frmBottom._texL = _msgRT4._rt;
				else if(_frmBottom._oTexR == _msgRT4._texBG)
					_frmBottom._texR = _msgRT4._rt;
			}
		}

		// Button animation is paused while deferred drawing is still pending.
		if(_deferredDrawCount > 0)
			return;

		AnimButton();
	}

	void DrawBG(bool Draw)
	{
		// Slot windows get the Draw flag even when it is false, so they can react before the early
		// return below skips the frames.
		if(_parent._slotInven.IsShow() == true)
			_parent._slotInven.DrawWinItem(Draw);
		if(_parent._slotSkill.IsShow() == true)
			_parent._slotSkill.DrawWinItem(Draw);
		if(_parent._slotStore.IsShow() == true)
			_parent._slotStore.DrawWinItem(Draw);

		if(Draw == false)
			return;

		_frmTop.Draw(0, UIElement._screenW - _parent._splitW, UIElement._screenW, _CurColor, true, false);
		// The bottom bar sits just below the parent's current rectangle, spanning the same
		// right-hand split as the top bar.
		_frmBottom.Draw(_parent._CurPS.y + _parent._CurPS.height, UIElement._screenW - _parent._splitW, UIElement._screenW, _CurColor, false, false);

		if(_tab3._press != 1.0f)
			gu.DrawTexture(_tab3._Texture1, _tab3._CurPS.x, _tab3._CurPS.y, gu._colorWhite, _tab3._Alphablend, false);
	}
}
