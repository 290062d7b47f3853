/*
 * A mesh version of the same test button, with the same animTRS motion and press handling. Its
 * mesh is repositioned each frame, with alpha scaled by bgManager's _btnAlpha.
 */
using UnityEngine;

public class test_BtnMeshAtlas : BtnBaseMesh
{
    public animTRS _animTRS;

    Vector3 _pos;
    Quaternion _dir;

    void Start () {
		Init_BtnBaseMeshEx(ScenePlant._plant._pixelScale, ScenePlant._plant._camRot);
		_animTRS.Init(false);
        _pos = transform.position;
        _dir = Quaternion.Euler(0, 0, Random.value * 360.0f);
    }

	public void CloseWin()
	{
		if (_IsStClose)
			return;
		
		Close(false);
	}

	public override void ButtonUpdateEd()
	{
		if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1)
		{
			ScenePlant._plant._CamMoveZoom.ClrRangeIgnTime();
			if (ScenePlant._plant._CamMoveZoom._MoveThreshold == 2)
				_BtnStat = BtnStat.BtnStat_R2;
		}
	}

	void LateUpdate () {
		_animTRS.Update(ScenePlant._plant._camRot, 1, gu._uiDeltaTime);
		_animTRS.ApplyRotScale(transform, ScenePlant._plant._camRot, false);
		transform.position = _pos + (_dir * _animTRS._dstPos);

		// With no bgManager the factor is 1; while it is 0 the button is invisible and a release
		// does not close it.
		float parentAlpha = (bgManager._this != null ? bgManager._this._btnAlpha : 1);
		_CurColor.a = _Color.a * parentAlpha;
		UpdateMeshPos(transform.position, ScenePlant._plant._camRot);

		if (parentAlpha != 0 && _BtnStat == BtnStat.BtnStat_R1)
			CloseWin();
    }
}
