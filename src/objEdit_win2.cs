/*
 * Shows a mesh button that floats above a SimplePlaneObj at its menu height and, when pressed,
 * hands that object to ScenePlant for editing; Start records the window in _this, and OnDestroy
 * clears it only if it still points here.
 */
using UnityEngine;
using System;

public class objEdit_win2 : WinBaseMesh
{
	public static objEdit_win2	_this;
	[NonSerialized]
	public SimplePlaneObj		_obj;

	void Start()
	{
		_this = this;

		Init_WinBase(true, false);
		ShowBtnTexture(false);

		SetMeshEx(SceneControl._control._pixelScale);

		if(_obj != null)
		{
			UpdatePos(_obj.GetPos(), _obj._proto._menuHeight);
		}
	}
	void OnDestroy()
	{
		if(_this != this) return;
		_this = null;
	}

	public void UpdatePos(Vector3 pos, float height)
	{
		pos.y += height;
		UpdateMeshPos(pos, SceneControl._control._camRot);
	}

	public override void ButtonUpdateEd()
	{
		if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1)
		{
			ScenePlant._plant._editObj = _obj;
			ScenePlant._plant._pressScrBtn = true;
			SceneControl._control._CamMoveZoom.ClrRangeIgnTime();	// if no delay, recv multiple button event when click simultaneously
			// Forcing BtnStat_R2 moves the state out of the three handled ones, so this block does
			// not run again for it.
			if(SceneControl._control._CamMoveZoom._MoveThreshold == 2) _BtnStat = BtnStat.BtnStat_R2;
		}
	}
}
