/*
 * Adds picking support to a scene object. It toggles the renderers on itself and its direct
 * children, and switches an attached Rigidbody to kinematic while picked. It also keeps a
 * two-frame countdown that each Update refreshes while SceneGame reports this object as picked.
 */
using UnityEngine;

public class PickBase : MonoBehaviour {
  bool _RenderObj = true;
  public bool _SetPickColor;
  public Color _PickColor = new Color(0.5f, 0.5f, 0.5f, 1);
  int _SetPick;
  bool _IsRigidbody;
  protected bool _IsPicking;

  public bool IsRenderObj() { return _RenderObj; }
  public void RenderObj(bool renderobj) {
    _RenderObj = renderobj;

    if (renderer)
      renderer.enabled = _RenderObj;

    // Iterating a Transform visits direct children only, not deeper descendants.
    foreach (Transform child in transform) {
      if (child.gameObject.renderer)
        child.gameObject.renderer.enabled = _RenderObj;
    }
  }

  public void SetPickColor() { if (_SetPickColor) _SetPick = 2; }

  public void StartPick() { _IsPicking = true; EnableKinematic(); }
  public void EndPick() { _IsPicking = false; DisableKinematic(); }

  public void EnableKinematic() {
    // _IsRigidbody is only set in Start, so calls made before that do nothing.
    if (_IsRigidbody && !rigidbody.isKinematic) {
      rigidbody.isKinematic = true;
    }
  }
  public void DisableKinematic() {
    if (_IsRigidbody && rigidbody.isKinematic) {
      rigidbody.isKinematic = false;
    }
  }

  public void Init_PickBase() {
    if (gameObject.GetComponent(typeof(Rigidbody)))
      _IsRigidbody = true;
  }

  public void Update_PickBase() {
    if (SceneGame._game != null && gameObject == SceneGame._game.GetPickObj()) {
      SetPickColor();
    }

    if (_SetPickColor && _SetPick > 0) {
      _SetPick--;
    }
  }

  void Start() { Init_PickBase(); }
  void Update() { Update_PickBase(); }
}
