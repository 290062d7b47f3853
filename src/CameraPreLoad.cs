/*
 * Draws every renderer under the app manager once, spread over frames in batches. Awake gathers
 * the renderers after spawning one instance of each item prefab, so those are included too.
 * OnPostRender then works through the list until _complete is set.
 */
using UnityEngine;

public class CameraPreLoad : MonoBehaviour {
  [System.NonSerialized]
  public bool _complete = false; // 読込完了
  Renderer[] _renderers; // レンダラ一覧
  int _rCur; // 現在のインデックス
  int _rCount; // カウント

  void OnPostRender() {
    if (_complete || _renderers == null) return;

    // Draws at most 30 renderers per frame, walking from the last array entry back to the first;
    // each material slot is drawn with pass 0.
    for (int i = 0; i < 30; i++) {
      if (_rCur >= _rCount) {
        _complete = true;
        return;
      }

      // 描画
      int idx = _rCount - _rCur - 1;
      if (_renderers[idx] != null && _renderers[idx].materials != null) {
        for (int m = 0, mCount = _renderers[idx].materials.Length; m < mCount; m++) {
          _renderers[idx].materials[m].SetPass(0);
          _renderers[idx].Render(m);
        }
      }

      _rCur++;
    }
  }

  void Awake() {
    // SceneGame参照後
    if (SceneGame._game == null || SceneGame._game._appManager == null) return;

    // ユーザーインターフェイス
    if (UIManagerGame._this != null) {
      gu._tmpV3 = gu._v3zero;
      gu._tmpV3.y = 100f;

      // アイテム系
      foreach (itemBase o in UIManagerGame._this._prefabItemObj) {
        itemBase o2 = Instantiate(o, gu._tmpV3, gu._qIdentity) as itemBase;
        o2.InitPreLoad();
        o2.transform.parent = SceneGame._game._appManager.transform;
      }
    }

    // 残りはレンダラ
    _renderers = SceneGame._game._appManager.GetComponentsInChildren<Renderer>(true);
    _rCount = _renderers.Length;
    // With nothing to draw, the work counts as done at once. If SceneGame is not ready, Awake
    // returns early, _renderers stays null and _complete never becomes true.
    if (_rCount == 0) _complete = true;
  }
}
