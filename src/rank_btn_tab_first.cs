/*
 * First ranking tab, which also draws full-width top and bottom frame bars behind the window.
 * Update builds up to three text render textures while shown and their text is non-empty, and
 * frees them when hidden or on device reset. Each texture replaces the frame piece (left, center
 * or right) whose original texture matches its background: _msgRT1 goes on the top bar, _msgRT2
 * and _msgRT3 on the bottom bar. DrawBG is installed only when the top bar has a left texture, and
 * draws both bars before the parent window's items.
 */
using UnityEngine;

public class rank_btn_tab_first : rank_btn_tab
{
	public HorizontalBar3		_frmTop;
	public HorizontalBar3		_frmBottom;

	bool		_wasCreated1;
	bool		_wasCreated2;
	bool		_wasCreated3;

	public TextEffectEleRT _msgRT1;
	public TextEffectEleRT _msgRT2;
	public TextEffectEleRT _msgRT3;

	public void Destroy()
	{
		_wasCreated1 = false;
		_wasCreated2 = false;
		_wasCreated3 = false;

		_msgRT1.Destroy();
		_msgRT2.Destroy();
		_msgRT3.Destroy();
	}
	
	//.self
	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}
	
	//.self
	void Start()
	{
		_frmTop.Init();
		_frmBottom.Init();
		Init();
		if(_frmTop._texL != null){
			SetDrawStFunc(new DrawStFunc(DrawBG));
		}
	}
	
	//.self
	void Update()
	{
		/////////////////////////////////////
		// 항목1 - LegendLeaguePlate
		if(!_Show && _wasCreated1 && _msgRT1._text.Length > 0 || uim._resetDependentDevice){
			_wasCreated1 = false;
			_msgRT1.Destroy();
		}
		if(_Show && !_wasCreated1 && _msgRT1._text.Length > 0){
			_wasCreated1 = true;
			makeTextEffect.Make(base.gameObject, _msgRT1);
			if(_msgRT1._rt != null && _msgRT1._texBG != null){
				// Matching uses the original _oTex textures, so the replacement still finds its
				// piece after _tex has already been swapped.
				if(_frmTop._oTexC == _msgRT1._texBG){
					_frmTop._texC = _msgRT1._rt;
				}
				else if(_frmTop._oTexL == _msgRT1._texBG){
					_frmTop._texL = _msgRT1._rt;
				}
				else if(_frmTop._oTexR == _msgRT1._texBG){
					_frmTop._texR = _msgRT1._rt;
				}
			}
		}

		/////////////////////////////////////
		// 항목2 - GlobalLeaguePlate
		if(!_Show && _wasCreated2 && _msgRT2._text.Length > 0 || uim._resetDependentDevice){
			_wasCreated2 = false;
			_msgRT2.Destroy();
		}
		if(_Show && !_wasCreated2 && _msgRT2._text.Length > 0){
			_wasCreated2 = true;
			makeTextEffect.Make(base.gameObject, _msgRT2);
			if(_msgRT2._rt != null && _msgRT2._texBG != null){
				if(_frmBottom._oTexC == _msgRT2._texBG){
					_frmBottom._texC = _msgRT2._rt;
				}
				else if(_frmBottom._oTexL == _msgRT2._texBG){
					_frmBottom._texL = _msgRT2._rt;
				}
				else if(_frmBottom._oTexR == _msgRT2._texBG){
					_frmBottom._texR = _msgRT2._rt;
				}
			}
		}

		/////////////////////////////////////
		// 항목3 - RankBar
		if(!_Show && _wasCreated3 && _msgRT3._text.Length > 0 || uim._resetDependentDevice){
			_wasCreated3 = false;
			_msgRT3.Destroy();
		}
		if(_Show && !_wasCreated3 && _msgRT3._text.Length > 0){
			_wasCreated3 = true;
			makeTextEffect.Make(base.gameObject, _msgRT3);
			if(_msgRT3._rt != null && _msgRT3._texBG != null){
				// _msgRT3 is applied after _msgRT2, so if both match the same piece, its texture
				// is the one kept.
				if(_frmBottom._oTexC == _msgRT3._texBG){
					_frmBottom._texC = _msgRT3._rt;
				}
				else if(_frmBottom._oTexL == _msgRT3._texBG){
					_frmBottom._texL = _msgRT3._rt;
				}
				else if(_frmBottom._oTexR == _msgRT3._texBG){
					_frmBottom._texR = _msgRT3._rt;
				}
			}
		}

		if(_deferredDrawCount > 0) return;
		AnimButton();
	}

	void DrawBG(bool Draw)
	{
		if(!Draw) return;
		_frmTop.Draw(0f, 0f, UIElement._screenW, _CurColor);
		// The bottom bar is placed at the parent window's bottom edge, its top plus its height.
		_frmBottom.Draw(_parent._CurPS.y + _parent._CurPS.height, 0f, UIElement._screenW, _CurColor, false);
		_parent.DrawWinItem(Draw);
	}
}
