/*
 * Each frame, turns this object to face the camera returned by uim._this.GetCamera(), using the
 * chosen axis, rotated by that camera, as its up direction.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour {
    public enum Axis
    {
        up,down,left,right,forward,back
    }
    public bool _reverse;
    public Axis _axis;
    public Vector3 GetAxis(Axis refAxis)
    {
        // Axis.up and any unlisted value fall through to world up.
        switch (refAxis)
        {
            case Axis.down: return Vector3.down;
            case Axis.forward: return Vector3.forward;
            case Axis.back: return Vector3.back;
            case Axis.left: return Vector3.left;
            case Axis.right: return Vector3.right;
        }
        return Vector3.up;
    }
	// Update is called once per frame
	void Update () {
        if (uim._this == null || uim._this.GetCamera() == null) return;
        // The target point lies one unit along the camera's back vector, so the object's forward
        // points toward the camera; with _reverse it points the way the camera looks.
        Vector3 relativePos = transform.position + uim._this.GetCamera().transform.rotation * (_reverse?Vector3.forward:Vector3.back);
        Vector3 axis = uim._this.GetCamera().transform.rotation * GetAxis(_axis);
        transform.LookAt(relativePos,axis);
	}
}
