/*
 * A tab button of the inventory window. Init places it relative to the screen and the parent's
 * split, and Start calls Init. When pressed, the tab tells the parent through Press_Tab. It draws
 * a new-item badge timed by its own entry in gameInven_win._showNewIcon, selected by _idx. The
 * press, Pressed and DrawItem all shorten or expire that same entry.
 */
using UnityEngine;

public class gameInven_btn_tab : BtnBasePressAnim
{
	public bool _rightAlign;
	public bool _bottomAlign;
	public int _idx;
	public float _newIconX;
	public float _newIconY;
	public float _newIconAX;
	public float _newIconAY;
	
	protected gameInven_win _parent;

	public TextEffectEleBtn _msgButton1;
	public TextEffectEleBtn _msgButton2;

	public override bool Close(bool sort)
	{
		_msgButton1.Destroy();
		_msgButton2.Destroy();
		return base.Close(sort);
	}

	public void Init()
	{
		_msgButton1.Init(this);
		_msgButton2.Init(this);

		_Parent = null;
		if (transform.parent)
		{
			_Parent = transform.parent.gameObject.GetComponent<UIElement>();
		}
		_parent = (gameInven_win)_Parent;
		
		// Left-aligned tabs are offset from the split edge. Right-aligned tabs measure x in from
		// the right edge: with screen 1280 and x 100, they sit at 1180.
		if(!_rightAlign)
			_PosSize.x = UIElement._screenW - _parent._splitW + _PosSize.x;
		else
			_PosSize.x = UIElement._screenW - _PosSize.x;
		
		if(_bottomAlign)
			_PosSize.y = UIElement._screenH - _PosSize.y;
		
		Init_BtnBasePressAnim();
		
		if(SetCurUIScale())
		{
			_newIconX = GetUIScale(_newIconX);
			_newIconY = GetUIScale(_newIconY);
			_newIconAX = GetUIScale(_newIconAX);
			_newIconAY = GetUIScale(_newIconAY);
		}
		
		SetDrawFunc(DrawItem);
	}

	// Use this for initialization
	void Start()
	{
		Init();
	}
	
						// LateUpdate is called once per frame
	public void LateUpdate()
	{
		bool makeMsg = false;
		if (_msgButton1.Make(this, false))
			makeMsg = true;
		if (_msgButton2.Make(this, false))
			makeMsg = true;

		if(makeMsg)
			Init_BtnBasePressAnim();

		if (_deferredDrawCount > 0)
			return;

		// A press is acted on only when no button holds the lock. Another button's lock puts this
		// tab into the E state unless it is disabled or held.
		if(BtnBase._lockButton == null)
		{
			if(_BtnStat == BtnStat.BtnStat_P1)
			{
				//누르는 순간
				UIManagerGame._this.DestroyWin_ItemDetail1();
				UIManagerGame._this.DestroyWin_ItemDetail2();
				UIManagerGame._this.DestroyWin_ItemDetailIcon();
			}
			
			if(_BtnStat == BtnStat.BtnStat_P1)
			{
				Pressed(true, true);
			}
		}
		else if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D && _BtnStat != BtnStat.BtnStat_P2)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		
		// Touching a tab with a pending badge (float.MaxValue) turns it into a 3 second countdown.
		if((_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2) && gameInven_win._showNewIcon[_idx] == float.MaxValue)	// new
			gameInven_win._showNewIcon[_idx] = gu._uiTime + 3;

		// The button texture shows only while the press depth is non-zero.
		ShowBtnTexture(_press == 0 ? false : true);
		AnimButton();
	}

	public void Pressed(bool anim, bool pressed)
	{
		SetCoStat(BtnStat.BtnStat_P2);
		if(_parent)
			_parent.Press_Tab(this, pressed);
		// A badge with more than 0.5 s left is cut to 0.5 s; a pending badge is left as it is.
		if(gameInven_win._showNewIcon[_idx] != float.MaxValue && gameInven_win._showNewIcon[_idx] - gu._uiTime > 0.5f)
			gameInven_win._showNewIcon[_idx] = gu._uiTime + 0.5f;

		// Without animation, the tab snaps straight to its full press depth.
		if(!anim)
		{
			_press = _pressDepth;
			_pressRatio = 1;
		}
	}

	void DrawItem(bool Draw)
	{
		if(!Draw)
			return;
		
		if(gameInven_win._showNewIcon[_idx] != 0)
		{
			if(gameInven_win._showNewIcon[_idx] == float.MaxValue)
				gameInven_win._showNewIcon[_idx] = gu._uiTime + 12 * 60 * 60;

			float newIconTime = gameInven_win._showNewIcon[_idx] - gu._uiTime;

			if(newIconTime > 0)
				UIManagerGame._this.DrawNewIcon(false, _CurPS.x + _newIconX + _newIconAX * _pressRatio, _CurPS.y + _newIconY + _newIconAY * _pressRatio, newIconTime,
				_CurColor * _curColor, _UsingViewport);
			else
				gameInven_win._showNewIcon[_idx] = 0;
		}
	}
}
