/*
 * A test button on a bone-animated object. It moves around its start position along an animTRS
 * offset turned by a random angle about Z, and closes when its state reaches R1.
 */
using UnityEngine;

[RequireComponent (typeof(SmoothMoves.BoneAnimation))]
public class test_BtnBoneAnim : BtnBaseMesh
{
    public animTRS _animTRS;

    Vector3 _pos;
    Quaternion _dir;

    void Start () {
		Init_BtnBaseBoneAnim(ScenePlant._plant._camRot, transform.FindChild("Root").gameObject);
		_animTRS.Init(false);
        _pos = transform.position;
        _dir = Quaternion.Euler(0, 0, Random.value * 360.0f);

        gameObject.layer = 0; // 충돌 체크를 제거..
    }

	public void CloseWin()
	{
		if (_IsStClose)
			return;
		
		Close(false);
	}

	public override void ButtonUpdateEd()
	{
		// Press or release states clear the camera's ignore time. When the camera move threshold
		// is 2, the state becomes R2, so LateUpdate's R1 check no longer closes the button.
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

        if (_BtnStat != BtnStat.BtnStat_E && _BtnStat != BtnStat.BtnStat_O && _BtnStat != BtnStat.BtnStat_N)
        {
            Debug.Log(_BtnStat);
        }

		if (_BtnStat == BtnStat.BtnStat_R1)
			CloseWin();
    }
}
