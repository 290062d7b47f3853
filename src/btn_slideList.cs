using UnityEngine;

/// <summary>
/// Button of the plant scene (ScenePlant) that unfolds a row of item buttons: its children
/// btn_slideItem and btn_slideItem2 slide out by their _slideX while _showItem is set and back
/// under it when it is cleared. A tap on it folds or unfolds the row; a tap elsewhere on the
/// scene folds it (ScenePlant clears _showItem). Show swaps the lists when edit mode starts or
/// ends.
/// </summary>
public class btn_slideList : BtnBasePressAnim
{
	public float	_slideSpeed		= 4f;			// unfold progress per second

	[System.NonSerialized]
	public bool		_showItem;						// the row is (being) unfolded

	float			_slideAdv;						// 0 folded .. 1 unfolded
	btn_slideItem[]	_items1;
	btn_slideItem2[]	_items2;
	float[]			_itemX1;
	float[]			_itemX2;

	void Start()
	{
		Init_BtnBasePressAnim(false);
	}

	// Taken on the first Update, once the items have run their own Start (which scales their rect
	// and their slide).
	void FindItems()
	{
		_items1 = GetComponentsInChildren<btn_slideItem>(true);
		_items2 = GetComponentsInChildren<btn_slideItem2>(true);
		_itemX1 = new float[_items1.Length];
		_itemX2 = new float[_items2.Length];
		// The folded place of each item is its authored one.
		for (int i = 0; i < _items1.Length; i++)
			_itemX1[i] = _items1[i]._PosSize.x;
		for (int i = 0; i < _items2.Length; i++)
			_itemX2[i] = _items2[i]._PosSize.x;
	}

	/// <summary>
	/// Shows or hides the list button; showItem unfolds its row. A hidden list folds at once.
	/// </summary>
	public void Show(bool show, bool showItem)
	{
		_Show = show;
		_showItem = show && showItem;
		if (!show)
			_slideAdv = 0f;
		if (_items1 != null)
			SlideItems();
	}

	void Update()
	{
		if (_deferredDrawCount > 0)
			return;
		if (_items1 == null)
			FindItems();

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		if (_Show && _Enable && _BtnStat == BtnStat.BtnStat_R1)
			_showItem = !_showItem;

		if (_showItem)
		{
			_slideAdv += gu._uiDeltaTime * _slideSpeed;
			if (_slideAdv > 1f)
				_slideAdv = 1f;
		}
		else
		{
			_slideAdv -= gu._uiDeltaTime * _slideSpeed;
			if (_slideAdv < 0f)
				_slideAdv = 0f;
		}
		SlideItems();

		// Drawn pressed while the row is unfolded.
		SetDrawBtnStat(_showItem ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_N);
		AnimButton();
	}

	// Items are seen while the row is out, and take taps only once it is fully out.
	void SlideItems()
	{
		float adv = gu.LerpSin(_slideAdv);
		for (int i = 0; i < _items1.Length; i++)
		{
			if (_items1[i] != null)
				SlideItem(_items1[i], _itemX1[i] + _items1[i]._slideX * adv);
		}
		for (int i = 0; i < _items2.Length; i++)
		{
			if (_items2[i] != null)
				SlideItem(_items2[i], _itemX2[i] + _items2[i]._slideX * adv);
		}
	}

	void SlideItem(BtnBase item, float x)
	{
		item._PosSize.x = x;
		item._Show = _Show && _slideAdv > 0f;
		item._Enable = _slideAdv >= 1f;
	}

	void OnGUI()
	{
		DrawBtnGUI();
	}
}
