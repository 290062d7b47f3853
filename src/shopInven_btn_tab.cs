using UnityEngine;

/// <summary>
/// Tab of the plant map's side shop (shopInven_win); pressing it shows its list through
/// shopInven_win.Press_Tab. Its position is relative to the panel, so it slides with it.
/// </summary>
public class shopInven_btn_tab : BtnBasePressAnim
{
	protected shopInven_win _parent;

	public TextEffectEleBtn _msgButton1;

	public override bool Close(bool sort)
	{
		_msgButton1.Destroy();
		return base.Close(sort);
	}

	// Use this for initialization
	void Start()
	{
		_msgButton1.Init(this);

		Init_BtnBasePressAnim();

		_parent = (shopInven_win)_Parent;
	}

	// LateUpdate is called once per frame
	public void LateUpdate()
	{
		if (_msgButton1.Make(this, false))
			Init_BtnBasePressAnim();

		if (_deferredDrawCount > 0)
			return;

		if (BtnBase._lockButton == null)
		{
			if (_BtnStat == BtnStat.BtnStat_P1)
			{
				Pressed();
			}
		}
		else if (BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D && _BtnStat != BtnStat.BtnStat_P2)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		ShowBtnTexture(_press != 0);
		AnimButton();
	}

	/// <summary>
	/// Holds the tab pressed and shows its list; the window releases the other tabs.
	/// </summary>
	public void Pressed()
	{
		SetCoStat(BtnStat.BtnStat_P2);
		if (_parent)
			_parent.Press_Tab(this);
	}
}
