/*
 * The first mission tab, which also owns a top and a bottom frame bar spanning the screen, plus
 * two text textures. When a text texture is built, it replaces whichever left, centre or right
 * frame texture matches the text's background texture, so the label appears inside the bar. DrawBG
 * paints both bars, with the bottom bar placed just under the parent window, and then the parent's
 * window items. DrawBG is only installed when the top bar has a left texture.
 */
using UnityEngine;

public class mission_btn_tab_first : mission_btn_tab
{
	public	HorizontalBar3	_frmTop;
	public	HorizontalBar3	_frmBottom;
	private	bool			_wasCreated1;
	private	bool			_wasCreated2;
	public TextEffectEleRT	_msgRT1;
	public TextEffectEleRT	_msgRT2;
	
	public void Destroy()
	{
		_wasCreated1 = false;
		_wasCreated2 = false;
		_msgRT1.Destroy();
		_msgRT2.Destroy();
	}
	public override bool Close(bool sort){Destroy();return base.Close(sort);}

	// Use this for initialization
	void Start ()
	{
		_frmTop.Init();
		_frmBottom.Init();
		Init();
		if(_frmTop._texL != null)
		{
			SetDrawStFunc(DrawBG);
		}
	}
	
	void Update()
	{
		// A texture is released when the tab is hidden or when uim._resetDependentDevice is set,
		// and rebuilt on the next frame the tab is shown.
		if(!_Show && _wasCreated1 && _msgRT1._text.Length > 0 || uim._resetDependentDevice)
		{
			_wasCreated1 = false;
			_msgRT1.Destroy();
		}
		if(_Show && !_wasCreated1 && _msgRT1._text.Length > 0)
		{
			_wasCreated1 = true;
			makeTextEffect.Make(gameObject, _msgRT1);
			
			if(_msgRT1._rt != null && _msgRT1._texBG != null)
			{
				// The match uses the _oTex fields rather than the _tex fields being replaced, so a
				// rebuilt texture lands in the same slot again.
				if(_frmTop._oTexC == _msgRT1._texBG)
				{
					_frmTop._texC = _msgRT1._rt;
				}
				else if(_frmTop._oTexL == _msgRT1._texBG)
				{
					_frmTop._texL = _msgRT1._rt;
				}
				else if(_frmTop._oTexR == _msgRT1._texBG)
				{
					_frmTop._texR = _msgRT1._rt;
				}
			}
		}
		
		if(!_Show && _wasCreated2 && _msgRT2._text.Length > 0 || uim._resetDependentDevice)
		{
			_wasCreated2 = false;
			_msgRT2.Destroy();
		}
		if(_Show && !_wasCreated2 && _msgRT2._text.Length > 0)
		{
			_wasCreated2 = true;
			makeTextEffect.Make(gameObject, _msgRT2);
			
			if(_msgRT2._rt != null && _msgRT2._texBG != null)
			{
				if(_frmBottom._oTexC == _msgRT2._texBG)
				{
					_frmBottom._texC = _msgRT2._rt;
				}
				else if(_frmBottom._oTexL == _msgRT2._texBG)
				{
					_frmBottom._texL = _msgRT2._rt;
				}
				else if(_frmBottom._oTexR == _msgRT2._texBG)
				{
					_frmBottom._texR = _msgRT2._rt;
				}
			}
		}
		if(_deferredDrawCount > 0)
		{
			return;
		}
		
		AnimButton();
	}
 
	private void DrawBG(bool Draw)
	{
		if(!Draw){return;}
	
		_frmTop.Draw(0.0f, 0.0f, UIElement._screenW, _CurColor);
		_frmBottom.Draw(_parent._CurPS.y + _parent._CurPS.height, 0.0f, UIElement._screenW, _CurColor, false);
		
		// The parent window's items are drawn from inside this tab's draw-start step.
		_parent.DrawWinItem(Draw);
	}
}
