using UnityEngine;
using System;

/// <summary>
/// Harvest button that floats above a crop on the plant map, drawn as a quad in the scene like
/// the edit window. SimplePlaneObj moves it with the object every frame and closes it in edit
/// mode; a release on it harvests, which closes it. _obj must be set before Start.
/// </summary>
public class harvest_btn : WinBaseMesh
{
	[NonSerialized]
	public SimplePlaneObj	_obj;

	void Start()
	{
		// Sorted in at once: the button has no child buttons that would bring it into the list.
		Init_WinBase(true, true);

		// ScenePlant's button types band this as the harvest window.
		_btnType = btnType.harvest_win;

		SetMeshEx(SceneControl._control._pixelScale);

		if (_obj != null)
		{
			UpdatePos(_obj.GetPos(), _obj._proto._menuHeight);
		}
	}

	public void UpdatePos(Vector3 pos, float height)
	{
		// Stands at the prototype's menu height above the object's base.
		pos.y += height;
		UpdateMeshPos(pos, SceneControl._control._camRot);
	}

	public override void ButtonUpdateEd()
	{
		if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1)
		{
			// A touch on the button is a screen button's, so the plant map does not pick or
			// deselect under it.
			ScenePlant._plant._pressScrBtn = true;
			SceneControl._control._CamMoveZoom.ClrRangeIgnTime();
		}

		if (_BtnStat == BtnStat.BtnStat_R1)
		{
			// Harvested: the button goes away.
			CloseWin();
		}
	}
}
