/*
 * A side button that slides in from the right edge of the area left of the parent's split. On
 * release it opens or closes the disassembly window. Update ties it to that window: while the
 * window is open on a tab other than 1 or 2, the button is forced to slide in and is drawn
 * pressed, and once the window is gone it slides out. SetShow picks the direction and whether the
 * slide restarts. Update then advances _advTime toward 1 and turns it into a horizontal offset.
 */
using UnityEngine;

public class gameInven_btn_disasm : BtnBasePressAnim
{
	public float _speed = 1;

	bool _dir = true;
	int _curTab = 1;

	public float _newIconAX;
	public float _newIconAY;

	float _orgX;
	float _advTime;
	float _r;
	bool _oPressed;//call 버튼을 상황에 따라선 누를수 없어서 임시로 설정

	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	public void SetShow(int curTab, bool show, bool pressed)
	{
		if(!pressed && _dir == show)
			return;

		// Hiding a button that is already hiding is ignored even when pressed, so the slide-out is
		// not replayed.
		if(!_dir && !show)
			return;
		
		_dir = show;
		// 0 restarts the slide and 1 jumps to its end. The second clause reads the previous
		// _curTab before it is overwritten: pressed with curTab 3 gives 0, and not pressed always
		// gives 1.
		_advTime = (pressed && (curTab == 0 || curTab == 3)) || (pressed && _curTab != 1 && _curTab != 2) ? 0 : 1;
		_curTab = curTab;
	}

						// Use this for initialization
	void Start()
	{
		_msgButton.Init(this);

		Init_BtnBasePressAnim();
		_PosSize.x = UIElement._screenW - ((gameInven_win)_Parent)._splitW;
		// _orgX is the resting x that the slide offset in Update is subtracted from.
		_orgX = _PosSize.x;
		
		if(SetCurUIScale())
		{
			_newIconAX = GetUIScale(_newIconAX);
			_newIconAY = GetUIScale(_newIconAY);
		}

		SetDrawFunc(DrawItem);
	}
	
						// Update is called once per frame
	void Update()
	{
		// An open window that is already closing counts as closed.
		bool call = (UIManagerGame._this._winInvenDisasm != null && UIManagerGame._this._winInvenDisasm._IsStClose == false);
		if(call)
		{
			if(_curTab == 1 || _curTab == 2)
			{
				_oPressed = false;
			}
			else
			{
				_oPressed = true;
				if(!_Show)
					SetShow(_curTab, true, true);
			}
		}
		
		if(!call && _curTab != 1 && _curTab != 2)
			SetShow(_curTab, false, true);

		// 애니메이션
		if(_dir)
		{
			_Show = true;
			_r = gu.LerpSin(_advTime);
		}
		else
		{
			// When hiding and the slide has finished, the button disappears and the forced pressed
			// look is dropped.
			if(_advTime == 1)
			{
				_Show = false;
				_oPressed = false;
			}
			else
			{
				_Show = true;
				_r = gu.LerpSin(1 - _advTime);
			}
		}
		
		// At _r 0 the button sits at _orgX, and at _r 1 it is moved left by its full current
		// width.
		_PosSize.x = _orgX - _r * _CurPS.width;

		if(_advTime < 1)
		{
			_advTime += gu._uiDeltaTime * _speed;
			if(_advTime > 1)
				_advTime = 1;
		}
	}
	
						// LateUpdate is called once per frame
	void LateUpdate()
	{
		if(_msgButton.Make(this, false))
			Init_BtnBasePressAnim();

		if (!IsShow())
			return;
		
		if(_BtnStat == BtnStat.BtnStat_P1)
		{
			//누르는 순간
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}

		if(BtnBase._lockButton != _Parent && _BtnStat == BtnStat.BtnStat_R1)
		{
			//누르고 있다가 놓을때
			if (UIManagerGame._this._winInvenDisasm != null)
			{
				UIManagerGame._this.DestroyWin_InvenDisasm();
			}
			else
			{
				UIManagerGame._this.CreateWin_InvenDisasm(null);
			}
		}
		
		// Drawn disabled while the parent holds the lock, while forced pressed, or while the
		// disassembly window is open and not closing.
		SetDrawBtnStat((BtnBase._lockButton == _Parent || _oPressed ||
			(UIManagerGame._this._winInvenDisasm != null && UIManagerGame._this._winInvenDisasm._IsStClose == false)) ?
			BtnStat.BtnStat_D : BtnStat.BtnStat_N);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
	
	public void DrawItem(bool Draw)
	{
		if(!Draw)
			return;
	}
}
