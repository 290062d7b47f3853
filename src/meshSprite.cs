/*
 * Draws one screen-space quad on a GameObject, using the MeshFilter and MeshRenderer that Init
 * adds. Both SetPS overloads hide the renderer for nearly transparent colours, rebuild the four
 * vertices from a top-left position and size, and set depth from the draw order. _atlasChanged
 * marks that UVs, triangles and material are already in place. While it is false (first call,
 * uim._resetDependentDeviceLate set, or a different atlas), the full setup runs; otherwise only
 * vertices and colour change. The atlas overload also skips everything but colour when the atlas
 * and rectangle match the last call.
 */
using UnityEngine;

public class meshSprite {
  public GameObject _obj;
  public MeshFilter _meshFilter;
  public MeshRenderer _meshRenderer;
  public bool _useMtrlEx = false; // 赤ブリンク

  bool _active = false;
  bool _enable = false;
  float _ox;
  float _oy;
  float _ow;
  float _oh = float.MaxValue;
  AtlasSpriteEle _oAtlas;
  bool _atlasChanged;
  Vector3[] _vtx = new Vector3[4];
  Color _oc = gu._colorWhite;

  public void Init(GameObject obj, Transform parent) {
    _obj = obj;
    _obj.layer = 8;
    _active = obj.activeInHierarchy;
    _enable = true;

    if (parent != null) {
      _obj.transform.parent = parent;
    }

    _meshFilter = obj.AddComponent<MeshFilter>();
    _meshRenderer = obj.AddComponent<MeshRenderer>() as MeshRenderer;

    _meshRenderer.castShadows = _meshRenderer.receiveShadows = false;
  }

  public void SetActive(bool active) {
    if (_active == active) return;
    _active = active;
    if (active == false && _meshFilter.mesh.vertices.Length == 0) {
      _meshFilter.mesh.vertices = _vtx;
    }
    _obj.SetActive(active);
  }

  public void SetRendererEnable(bool enable) {
    if (_enable == enable) return;
    _enable = enable;
    _meshRenderer.enabled = enable;
  }

  public void SetPS(Material mtrl, Texture tex, int order, float x, float y, float w, float h, Color color, bool floor) {
    if (color.a < 1f / 255f) {
      SetRendererEnable(false);
      return;
    }
    SetRendererEnable(true);
    SetActive(true);

    if (uim._resetDependentDeviceLate) _atlasChanged = false;

    // Off touch devices, x and y move by half a pixel and sizes round to whole pixels: w = 99.6
    // becomes 100.
    if (!gu._IsTouchDevice) {
      x += 0.5f;
      w += 0.5f;	w = (int)w;
      y += 0.5f;
      h += 0.5f;	h = (int)h;
    }

    // 矩形更新
    _vtx[1].x = x + w;
    // Corner 0 is top-left at (x, y), 1 top-right, 2 bottom-left, 3 bottom-right, going down by h.
    // This order matches gu._face and the atlas texture coordinates.
    _vtx[0].x = x;
    _vtx[2].x = _vtx[0].x;
    _vtx[3].x = _vtx[1].x;
    _vtx[1].y = y;
    _vtx[2].y = y - h;
    _vtx[0].y = _vtx[1].y;
    _vtx[3].y = _vtx[2].y;

    // Ｚ軸による描画順の制御
    gu._tmpV3 = gu._v3zero;
    // Order 5 puts the object at z = -5. x and y stay zero because the vertices carry the
    // placement.
    gu._tmpV3.z -= order;
    _obj.transform.position = gu._tmpV3;


    // アトラス情報更新
    if (_atlasChanged) {
      _meshFilter.mesh.vertices = _vtx;
      _meshFilter.mesh.triangles = gu._face;

      // カラー
      if (_oc != color) {
        _oc = color;
        if (color != gu._colorWhite) {
          // Only non-white colours are written, so white leaves the material colour as it was.
          _meshRenderer.material.color = color;
        }
      }
    } else {
      _atlasChanged = true;

      _meshFilter.mesh.vertices = _vtx;
      _meshFilter.mesh.uv = gu._uv;
      _meshFilter.mesh.triangles = gu._face;
      _meshRenderer.material = mtrl;
      _meshRenderer.material.mainTexture = tex;


      // カラー
      if (_oc != color || color != gu._colorWhite) {
        _oc = color;
        if (color != gu._colorWhite) {
          _meshRenderer.material.color = color;
        }
      }
    }
  }
  // マテリアルのデフォルト状態を使用するのでマテリアル情報は渡さない。SpriteGameObject用
  public void SetPS(AtlasSpriteEle atlas, int order, float x, float y, float w, float h, Color color, bool floor, Vector2[] uv = null, bool forceUpdate = false) {
    if (color.a < 1f / 255f) {
      SetRendererEnable(false);
      return;
    }
    SetRendererEnable(true);
    SetActive(true);

    // A change of atlas, or the uim reset flag, forces the full setup below.
    if (uim._resetDependentDeviceLate || _oAtlas != atlas) _atlasChanged = false;

    if (floor) {
      // Casting truncates toward zero: -2.7 becomes -2.
      x = (int)x;
      y = (int)y;
      w = (int)w;
      h = (int)h;
    }

    // Same atlas and rectangle as the last call, so only the colour is touched.
    if (_atlasChanged && _oAtlas == atlas && _ox == x && _oy == y && _ow == w && _oh == h) {
      // カラー
      if (_oc != color || color != gu._colorWhite) {
        _oc = color;
        if (color != gu._colorWhite) {
          _meshRenderer.material.color = color;
        }
        else if (_useMtrlEx == false) {
          // Going back to white restores the atlas's shared material in place of the per-renderer
          // copy that setting material.color creates, unless _useMtrlEx keeps the current one.
          _meshRenderer.sharedMaterial = atlas._mtrl;
        }
      }
    }
    else {

      // The cache stores the caller's values before y is negated and before pixel snapping.
      _oAtlas = atlas;
      _ox = x;
      _oy = y;
      _ow = w;
      _oh = h;
      // Callers pass y growing downward; negating it gives the upward y that the vertices use.
      y = -y;

      // UITextureのサイズはcenterタイプで、窓Graの位置がセンターではない為
      // LayParts内のイメージサイズ定義は常に右を＋に原点を”左上“にしている
      // ここでは”中央”に補正する為マイナスをかける
      if (!gu._IsTouchDevice) {
        x += 0.5f;
        w += 0.5f;	w = (int)w;
        y += 0.5f;
        h += 0.5f;	h = (int)h;
      }

      // 矩形更新
      _vtx[1].x = x + w;
      _vtx[0].x = x;
      _vtx[2].x = _vtx[0].x;
      _vtx[3].x = _vtx[1].x;
      _vtx[1].y = y;
      _vtx[2].y = y - h;
      _vtx[0].y = _vtx[1].y;
      _vtx[3].y = _vtx[2].y;

      // Ｚ軸による描画順の制御
      gu._tmpV3 = gu._v3zero;
      gu._tmpV3.z -= order;
      _obj.transform.position = gu._tmpV3;


      // アトラス情報更新
      if (_atlasChanged && (forceUpdate == false)) {
        // Already set up and not forced, so only the moved vertices are uploaded.
        _meshFilter.mesh.vertices = _vtx;


        // カラー
        if (_oc != color) {
          _oc = color;
          if (color != gu._colorWhite) {
            _meshRenderer.material.color = color;
          }
          else if (_useMtrlEx == false) {
            _meshRenderer.sharedMaterial = atlas._mtrl;
          }
        }
      }
      else {
        _atlasChanged = true;

        _meshRenderer.sharedMaterial = atlas._mtrl;

        _meshFilter.mesh.vertices = _vtx;
        // A caller-supplied UV array overrides the atlas corners.
        _meshFilter.mesh.uv = uv == null ? atlas._tex : uv;
        _meshFilter.mesh.triangles = gu._face;

        // The extra UV channels are filled with gu._uv when the element's flags ask for them;
        // Default skips both.
        if (atlas._uvNum != atlasUVNum.Default) {
          if ((atlas._uvNum & atlasUVNum.uv1) != 0) _meshFilter.mesh.uv1 = gu._uv;
          if ((atlas._uvNum & atlasUVNum.uv2) != 0) _meshFilter.mesh.uv2 = gu._uv;
        }

        // カラー
        if (_oc != color || color != gu._colorWhite) {
          _oc = color;
          if (color != gu._colorWhite) {
            _meshRenderer.material.color = color;
          }
          else if (_useMtrlEx == false) {
            _meshRenderer.sharedMaterial = atlas._mtrl;
          }
        }
      }
    }
  }
}
