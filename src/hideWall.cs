/*
 * Hides the listed walls while the camera looks roughly along this object's Y-rotated forward (dot
 * 0.3 or more), and shows them otherwise, calling SetActive only when the state flips.
 */
using UnityEngine;

public class hideWall : MonoBehaviour
{
  public GameObject[] _wall;
  bool _show = true;
  void LateUpdate()
  {
    if(uim._this != null && uim._this.GetCamera() == null) return;
    Vector3 dir = Quaternion.Euler(0, transform.eulerAngles.y, 0) * gu._v3forward;
    if(Vector3.Dot(CameraBase._camDir, dir) < 0.3f)
    {
      if(!_show)
      {
        _show = true;
        foreach(GameObject o in _wall)
          if(o != null) o.SetActive(true);
      }
    }
    else
    {
      if(_show)
      {
        _show = false;
        foreach(GameObject o in _wall)
          if(o != null) o.SetActive(false);
      }
    }
  }
}
