using UnityEngine;

/// <summary>
/// Tab of the skill window (_idx 0 active skills, 1 passive skills). Pressing it shows its list
/// through skill_win.Press_Tab and opens that list's summary panel; it carries a timed "new" badge
/// from skill_win._showNewIcon.
/// </summary>
public class skill_btn_tab : BtnBasePressAnim
{
	public bool				_rightAlign = false;
	public bool				_bottomAlign;
	public int				_idx;

	public float			_newIconX = 0.0f;
	public float			_newIconY = 0.0f;
	public float			_newIconAX = 0.0f;
	public float			_newIconAY = 0.0f;
	protected skill_win		_parent;
	public TextEffectEleBtn	_msgButton1;
	public TextEffectEleBtn	_msgButton2;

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
		if(transform.parent)
		{
			_Parent = transform.parent.gameObject.GetComponent<UIElement>();
		}
		_parent = (skill_win)_Parent;

		// Right or bottom aligned tabs measure their offset from the far screen edge.
		if(_rightAlign)
		{
			_PosSize.x = UIElement._screenW - _PosSize.x;
		}
		if(_bottomAlign)
		{
			_PosSize.y = UIElement._screenH - _PosSize.y;
		}

		Init_BtnBasePressAnim();

		// New-icon offsets are scaled only when a UI scale applies, and only here, so Init must
		// not run twice on one object.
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

	public void LateUpdate()
	{
		bool make = false;
		if(_msgButton1.Make(this))
		{
			make = true;
		}
		if(_msgButton2.Make(this))
		{
			make = true;
		}
		if(make)
		{
			Init_BtnBasePressAnim();
		}
		if(_deferredDrawCount > 0)
		{
			return;
		}
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D && _BtnStat != BtnStat.BtnStat_P2)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}
		// A press by the player also opens the summary panel of the tab's list (type 1 active,
		// 2 passive), once for as long as the tab stays the focused button.
		if(_BtnStat == BtnStat.BtnStat_P1)
		{
			Pressed(true);

			if(_parent && skill_slot_item._pressedBtn != this)
			{
				_parent.CreateWin_skillInfo(_idx + 1, this);
				skill_slot_item._pressedBtn = this;
			}
		}

		// _showNewIcon holds the time the "new" icon hides: float.MaxValue means not yet started,
		// 0 means finished. A pressed tab with an unstarted icon keeps it 3 more seconds.
		if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
		{
			if(skill_win._showNewIcon[_idx] == float.MaxValue)
			{
				skill_win._showNewIcon[_idx] = gu._uiTime + 3f;
			}
		}

		ShowBtnTexture(_press != 0.0f);

		AnimButton();
	}

	public void Pressed(bool anim)
	{
		SetCoStat(BtnStat.BtnStat_P2);
		if(_parent)
		{
			_parent.Press_Tab(this);
		}

		// Selecting a tab shortens any remaining icon time to at most 0.5 seconds.
		if(skill_win._showNewIcon[_idx] != float.MaxValue &&
			(skill_win._showNewIcon[_idx] - gu._uiTime) > 0.5f)
		{
			skill_win._showNewIcon[_idx] = gu._uiTime + 0.5f;
		}

		// Without animation the tab jumps straight to its fully pressed depth.
		if(!anim)
		{
			_press = _pressDepth;
			_pressRatio = 1f;
		}
	}

	private void DrawItem(bool Draw)
	{
		if(!Draw){return;}

		if(skill_win._showNewIcon[_idx] != 0.0f)
		{
			// An unstarted icon on first draw gets a 12 hour lifetime, 43200 seconds.
			if(skill_win._showNewIcon[_idx] == float.MaxValue)
			{
				skill_win._showNewIcon[_idx] = gu._uiTime + (12.0f * 60.0f * 60.0f);
			}
			// Once expired the entry is set to 0 and never drawn again.
			float max = skill_win._showNewIcon[_idx] - gu._uiTime;
			if(max > 0.0f)
			{
				UIManagerGame._this.DrawNewIcon(false, _CurPS.x + _newIconX + _newIconAX * _pressRatio
												, _CurPS.y + _newIconY + _newIconAY * _pressRatio
												, max
												, _CurColor * _curColor
												, _UsingViewport);
			}
			else
			{
				skill_win._showNewIcon[_idx] = 0.0f;
			}
		}
	}
}
