/*
 * Each frame reads the on-screen pad and writes movement input into the selected character:
 * _inputDir and _setHeadlook on the character, and _movementDir and _facingDir on its _moveRigid.
 * Characters that are not managed get no pad input, and in solo modes with no local player their
 * movement is stopped. Throw damage animations block movement. The movement direction is zeroed
 * while disconnected or while _actEnforceTime is nonzero.
 */
using UnityEngine;

public class moveController : MonoBehaviour
{
    public padMove _movePad;
    public float _walkMultiplier =.5f;
    public bool _setLookDirection = true;

    void SetLookDirection (charBase obj)
    {
        if(Camera.main == null)
            return;

        if(obj._moveRigid == null)
            return;

        // The pad's x/y is taken in the camera's view plane and rotated from the camera's backward
        // axis onto the character's up axis.
        Vector3 direction = new Vector3(_movePad._MoveForce.x, _movePad._MoveForce.y, 0);

		direction = Camera.main.transform.rotation * direction;
		Quaternion rotFromCam = Quaternion.FromToRotation(Camera.main.transform.forward * -1, obj.transform.up);
		direction = rotFromCam * direction;

        obj._moveRigid._facingDir = direction;
    }


    void Update ()
    {
        charBase obj = SceneGame._game._selectChar;

        if(obj == null || obj._moveRigid == null || obj._isMoveTo > 0 || obj._isWaiting || !obj.gameObject.activeInHierarchy)
            return;

        if(!obj.IsManaged())
        {
            if(netPeer._soloGamePlayMode >= 0 && netPeer._localPlayer == null)
            {
                obj.NavMoveStop();
                obj._setHeadlook = false;
                obj._moveRigid._movementDir = obj._inputDir = gu._v3zero;
            }
            return;
        }

        if(_movePad._BtnStat == BtnStat.BtnStat_P1 || _movePad._BtnStat == BtnStat.BtnStat_P2)
        {
            obj.NavMoveStop();
            obj._moveRigid._movementDir = gu._v3zero;
        }


        // Pad y maps to world z on the ground plane.
        Vector3 movementDir = new Vector3(_movePad._MoveForce.x, 0, _movePad._MoveForce.y);

        if(obj._dmgAnimType == DmgType.Throw || obj._dmgAnimType == DmgType.ThrowF || obj._dmgAnimType == DmgType.ThrowFB)
            movementDir = gu._v3zero;

        // Only lengths above 1 are clamped: (0.6,0,0.8) stays, (1,0,1) becomes about
        // (0.707,0,0.707).
        if(movementDir != gu._v3zero && movementDir.sqrMagnitude > 1)
            movementDir = movementDir.normalized;

        if(movementDir != gu._v3zero && netPeer._status != ClientStatus._disconnected)
        {
            obj._setHeadlook = true;
            obj._inputDir = movementDir.normalized;
        }
        else
        {
            obj._setHeadlook = false;
            obj._inputDir = gu._v3zero;
        }

        if(_setLookDirection)
            SetLookDirection(obj);

        obj._moveRigid._movementDir = obj._actEnforceTime == 0 && netPeer._status != ClientStatus._disconnected ? movementDir : gu._v3zero;
    }
}
