using UnityEngine;

/// <summary>
/// Item button of a btn_slideList row in the plant scene, of the slider band of btnType:
/// slide_shop opens the shop, slide_editMode starts edit mode (the main rows fold away and the
/// edit row comes out), edit_confirm keeps the edits and leaves edit mode. With _close the row
/// folds after the tap.
/// </summary>
public class btn_slideItem : BtnBasePressAnim
{
	public float	_slideX;				// how far the item moves out of its list button
	public bool		_close = true;			// fold the row after the tap
	public animTRS	_animTRS;
	public btnType	_type;

	Rect			_SavePS;

	void Start()
	{
		Init_BtnBasePressAnim(false);
		_animTRS.Init(false);

		// For centered buttons the slide distance includes half the width.
		if (_AlignX == UIPosAlign.Center) _slideX += _PosSize.width * 0.5f;
	}

	public override bool DrawButtonSt()
	{
		_SavePS = _CurPS;
		_animTRS.SetGUIMatrix(transform, ref _CurPS);
		return true;
	}

	public override void DrawButtonEd()
	{
		_CurPS = _SavePS;
		_animTRS.ResetGUIMatrix();
	}

	void Update()
	{
		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0) return;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		// No confirm while the object being placed overlaps another (as btn_slideItem2 does).
		if (_type == btnType.edit_confirm && ScenePlant._plant._collision)
			SetDrawBtnStat(BtnStat.BtnStat_D);
		else
		{
			if (_Enable && _Show && _BtnStat == BtnStat.BtnStat_R1)
				Execute();
			SetDrawBtnStat(BtnStat.BtnStat_N);
		}

		AnimButton();
	}

	void Execute()
	{
		ScenePlant plant = ScenePlant._plant;

		if (_type == btnType.slide_shop)
		{
			UIManagerGame._this.CreateWin_Shop();
		}
		else if (_type == btnType.slide_editMode)
		{
			plant._editMode = true;
			if (plant._slideListMain != null)	{ plant._slideListMain.Show(false, false); }
			if (plant._slideListFriend != null)	{ plant._slideListFriend.Show(false, false); }
			if (plant._slideListEdit != null)	{ plant._slideListEdit.Show(true, true); }
			return;
		}
		else if (_type == btnType.edit_confirm)
		{
			plant._field.Edit_Confirm();
			plant._editMode = false;
			plant._editObj = null;
			if (plant._slideListEdit != null)	{ plant._slideListEdit.Show(false, false); }
			if (plant._slideListMain != null)	{ plant._slideListMain.Show(true, false); }
			if (plant._slideListFriend != null)	{ plant._slideListFriend.Show(true, false); }
			return;
		}

		if (_close && _Parent != null)
			((btn_slideList)_Parent)._showItem = false;
	}

	void OnGUI()
	{
		DrawBtnGUI();
	}
}
