/*
 * Component wrapper that gives a GameObject its own meshSprite quad and forwards activation to it.
 */
using UnityEngine;

public class SpriteGameObject : MonoBehaviour {
  public meshSprite _meshSprite = new meshSprite();

  public void Init(Transform parent) {
    _meshSprite.Init(gameObject, parent);
  }

  public void SetActive(bool active) {
    _meshSprite.SetActive(active);
  }
}
