/*
 * Slide-menu button for the plant editor. Update disables an undo button when there is no undo
 * data and a confirm button while there is a collision. Otherwise it latches _isPressed on release
 * or when _execute is set from outside. LateUpdate runs the undo for buttons whose _close is false
 * and clears the latch. Escape with no touches cancels a latched press. DrawButtonSt and
 * DrawButtonEd wrap drawing in the animTRS GUI matrix.
 */
using UnityEngine;

public class btn_slideItem2 : BtnBasePressAnim
{
	public const float _hideSpeed = 1.2f;

	public float _slideX;
	public bool _close = true;
	public animTRS _animTRS;

	public btnType _type;

	[System.NonSerialized]
	public bool _execute;

	bool _isPressed;

	Rect _SavePS;

	void Start ()
	{
		Init_BtnBasePressAnim(false);
		_animTRS.Init(false);

		// A centered button slides half its width further; for example, a width of 200 adds 100.
		if (_AlignX == UIPosAlign.Center) _slideX += _PosSize.width * 0.5f;
	}

	public override bool DrawButtonSt()
	{
		// _CurPS is saved because SetGUIMatrix changes it by reference; DrawButtonEd restores it.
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
		if(_type == btnType.edit_undo && !ScenePlant._plant._undo.IsUndoData())
		{
			SetDrawBtnStat(BtnStat.BtnStat_D);
		}
		else if(_type == btnType.edit_confirm && ScenePlant._plant._collision)
		{
			SetDrawBtnStat(BtnStat.BtnStat_D);
		}
		else
		{
			if(_execute || _isPressed == false)
			{
				if(_Enable)
				{
					if (_execute || _BtnStat == BtnStat.BtnStat_R1)
					{
						_isPressed = true;
					}
				}
			}

			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_E);
		}

		_animTRS.Update(Quaternion.identity, 1f - _press / _pressDepth, gu._uiDeltaTime);
	}

	void LateUpdate ()
	{
		if (_deferredDrawCount > 0) return;

		if (_isPressed && Input.GetKeyDown(KeyCode.Escape) && gu._touchCount <= 0) _isPressed = false;

		if (_isPressed)
		{
			if (_close == false)
			{
				if(_type == btnType.edit_undo)
				{
					ScenePlant._plant._undo.Edit_Undo();
				}

				_isPressed = false;
				_execute = false;
			}
			else if (_isPressed && _Show == false)
			{
			}
		}

		AnimButton();
	}

	void OnGUI()
	{
		DrawBtnGUI();
	}
}
