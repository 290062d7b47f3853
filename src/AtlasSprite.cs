/*
 * Turns a named atlas entry into a ready-to-draw sprite element. AtlasName holds the serialized
 * lookup: texture name, atlas, optional material, UV-set flags and scale. Its static Init
 * overloads either find the entry by name or first resolve a resolution-dependent entry through
 * TextureResolutionManager, then fill an AtlasSpriteEle. AtlasSpriteEle keeps the atlas index, the
 * trimmed UV rectangle, the pixel size and four texture coordinates. Its SetPS methods hand these
 * to meshSprite.SetPS, which places the quad. SetEle instead builds a standalone centred Mesh of
 * its own.
 */
using SmoothMoves;
using UnityEngine;

[System.Serializable]
public class AtlasName {
  public atlasUVType _uvType;
  public string _name;
  public TextureAtlas _atlas;
  public Material _mtrl; // 使用するマテリアル:nullでアトラスのデフォルトを使用
  public atlasUVNum _uvNum = atlasUVNum.Default; // アトラスUVのセット数:0:デフォルト設定を使用
  [HideInInspector]
  public float _scale = 1.0f;  // テクスチャーダウンサイジングの一部の推奨値として

  /// <summary>
  /// Compares _name with the atlas texture names, ignoring case, and builds the element from the
  /// first match's GUID. When nothing matches it returns false and leaves tEle untouched.
  /// </summary>
  public static bool Init(AtlasName info, ref AtlasSpriteEle tEle) {
    for (int i = 0, Count = info._atlas.textureNames.Count; i < Count; i++) {
      if (string.Compare(info._name, info._atlas.textureNames[i], true) == 0) {
        tEle = new AtlasSpriteEle();
        tEle.SetSprite(info._atlas, info._atlas.textureGUIDs[i], info._uvType, info._mtrl, info._uvNum, info._scale);
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Allocates one slot per entry and stops at the first name that fails. The entries after that
  /// one stay null, and the method returns false.
  /// </summary>
  public static bool Init(AtlasName[] atlasInfo, ref AtlasSpriteEle[] tEle) {
    tEle = new AtlasSpriteEle[atlasInfo.Length];
    for (int i = 0, Count = atlasInfo.Length; i < Count; i++) {
      AtlasName info = atlasInfo[i];
      if (Init(info, ref tEle[i]) == false) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Picks the atlas entry registered for the given UI size and scale. Returns false if there is
  /// none; otherwise returns the result of initializing from that entry.
  /// </summary>
  public static bool Init(atlasResType Info, ref AtlasSpriteEle tEle, UIScrSize curUIsize, float UIRscale) {
    atlasResolution atlasRes = TextureResolutionManager.GetAtlasRes(Info, curUIsize, UIRscale);
    if (atlasRes == null) return false;
    return Init(atlasRes._atlas, ref tEle);
  }
  /// <summary>
  /// Same lookup as above, but uses the current global UI size and scale held by UIElement.
  /// </summary>
  public static bool Init(atlasResType Info, ref AtlasSpriteEle tEle) {
    atlasResolution atlasRes = TextureResolutionManager.GetAtlasRes(Info, UIElement._UIsize, UIElement._UIRscale);
    if (atlasRes == null) return false;
    return Init(atlasRes._atlas, ref tEle);
  }

  /// <summary>
  /// Has the same stop-at-first-failure behaviour as the AtlasName array overload.
  /// </summary>
  public static bool Init(atlasResType[] atlasInfo, ref AtlasSpriteEle[] tEle) {
    tEle = new AtlasSpriteEle[atlasInfo.Length];
    for (int i = 0, Count = atlasInfo.Length; i < Count; i++) {
      if (Init(atlasInfo[i], ref tEle[i]) == false) return false;
    }
    return true;
  }
}

/// <summary>
/// Per-sprite cache: the atlas index, the trimmed UV rectangle and the pixel size (_invWidth is
/// 1/_width). It also holds four texture coordinates ordered top-left, top-right, bottom-left,
/// bottom-right, matching the vertex order meshSprite writes.
/// </summary>
public class AtlasSpriteEle {
  public Mesh _mesh;  // nullならTextureAtlasから生成する
  public TextureAtlas _atlas;
  public Material _mtrl; // 使用するマテリアル デフォルトは操作しない
  public atlasUVNum _uvNum;
  public int _idx;
  public float _width, _invWidth;
  public float _height;
  public Rect _uv;
  public bool _firstUpdate;
  public float _ox;
  public float _oy;
  public float _ow;
  public float _oh = float.MaxValue;
  public Vector3[] _vtx = new Vector3[4]; // 頂点
  public Vector2[] _tex = new Vector2[4]; // UV

  public void SetEle(TextureAtlas atlas, string guid, float scale, atlasUVType uvType, atlasUVNum uvNum) {
    _atlas = atlas; // アトラス参照
    _mtrl = atlas.material;
    // The UV-set flags are kept only when the atlas material exists; otherwise they fall back to
    // Default.
    _uvNum = _mtrl != null ? uvNum : atlasUVNum.Default;

    _idx = atlas.GetTextureIndex(guid); // UV取得
    _uv = atlas.uvs[_idx];

    // Pulls the rectangle in by one texel on each side. With a 1024-pixel-wide texture, x grows by
    // 1/1024 and width shrinks by 2/1024, so a 128-pixel sprite becomes 126.
    if ((uvType & atlasUVType.Uinside1) != 0) {
      float p = 1.0f / atlas.material.mainTexture.width;
      _uv.x += p;
      _uv.width -= p + p;
    }
    if ((uvType & atlasUVType.Vinside1) != 0) {
      float p = 1.0f / atlas.material.mainTexture.height;
      _uv.y += p;
      _uv.height -= p + p;
    }

    // Pixel size of the trimmed region: a uv width of 0.125 on a 1024 texture gives 128.
    _width = _uv.width * (float)atlas.material.mainTexture.width;
    _invWidth = 1.0f / _width;
    _height = _uv.height * (float)atlas.material.mainTexture.height;

    _tex[0].x = _uv.x;
    _tex[0].y = _uv.yMax;
    _tex[1].x = _uv.xMax;
    _tex[1].y = _tex[0].y;
    _tex[2].x = _tex[0].x;
    _tex[2].y = _uv.y;
    _tex[3].x = _tex[1].x;
    _tex[3].y = _tex[2].y;

    // 頂点座標
    float w = _uv.width * atlas.material.mainTexture.width * scale;
    // w and h are the pixel size times scale; the quad below is centred on the origin before any
    // pivot shift.
    float h = _uv.height * atlas.material.mainTexture.height * scale;

    // --- デフォルトの描画矩形
    _vtx[1].x = +w * 0.5f;
    _vtx[1].y = +h * 0.5f;
    _vtx[0].x = -_vtx[1].x;
    _vtx[0].y = _vtx[1].y;
    _vtx[2].x = _vtx[0].x;
    _vtx[2].y = -_vtx[1].y;
    _vtx[3].x = _vtx[1].x;
    _vtx[3].y = _vtx[2].y;

    // スプライト生成時にTextureAtlas.DefaultSize != 0でTextureAtlas.TexturePivotOffsetの補正をかける
    if (atlas.defaultPivotOffsets[_idx] != Vector2.zero) for (int i = 0; i < 4; i++) {
        // The pivot offset is a fraction of the quad size: an offset of (0.5, 0) with w = 100
        // moves all four vertices 50 to the left.
        _vtx[i].x -= atlas.defaultPivotOffsets[_idx].x * w;
        _vtx[i].y -= atlas.defaultPivotOffsets[_idx].y * h;
      }


    // Uses the shared triangle list gu._face, which relies on the vertex order set above.
    _mesh = new Mesh();
    _mesh.vertices = _vtx;
    _mesh.uv = _tex;
    _mesh.triangles = gu._face;
  }

  public void SetSprite(TextureAtlas atlas, int idx, atlasUVType uvType, Material mtrl, atlasUVNum uvNum, float scale) {
    _atlas = atlas; // アトラス参照
    // A supplied material replaces the atlas one. The UV-set flags are honoured only in that case;
    // otherwise they are Default.
    _mtrl = mtrl != null ? mtrl : atlas.material;
    _uvNum = mtrl != null ? uvNum : atlasUVNum.Default;

    _idx = idx;
    _uv = atlas.uvs[_idx];

    if ((uvType & atlasUVType.Uinside1) != 0) {
      float p = 1.0f / atlas.material.mainTexture.width;
      _uv.x += p;
      _uv.width -= p + p;
    }
    if ((uvType & atlasUVType.Vinside1) != 0) {
      float p = 1.0f / atlas.material.mainTexture.height;
      _uv.y += p;
      _uv.height -= p + p;
    }

    // A non-unit scale rounds to whole pixels: a 128-pixel region at scale 0.75 gives 96. At scale
    // 1 the unrounded size is kept.
    if (scale != 1f) {
      _width = Mathf.Round(_uv.width * atlas.material.mainTexture.width * scale);
      _height = Mathf.Round(_uv.height * atlas.material.mainTexture.height * scale);
    }
    else {
      _width = _uv.width * atlas.material.mainTexture.width;
      _height = _uv.height * atlas.material.mainTexture.height;
    }

    _invWidth = 1.0f / _width;

    _tex[0].x = _uv.x;
    _tex[0].y = _uv.yMax;
    _tex[1].x = _uv.xMax;
    _tex[1].y = _tex[0].y;
    _tex[2].x = _tex[0].x;
    _tex[2].y = _uv.y;
    _tex[3].x = _tex[1].x;
    _tex[3].y = _tex[2].y;
  }

  public void SetSprite(TextureAtlas atlas, string guid, atlasUVType uvType, Material mtrl, atlasUVNum uvNum, float scale) {
    // Resolves the GUID to an atlas index and defers to the index overload.
    SetSprite(atlas, atlas.GetTextureIndex(guid), uvType, mtrl, uvNum, scale);
  }


  // スプライト描画用
  public void SetPS(SpriteGameObject sprObj, int order, float x, float y, Color color, bool floor = false) {
    // Nearly transparent colours (alpha under 1/255) deactivate the whole sprite object instead of
    // drawing. Otherwise the quad is drawn at the element's own pixel size.
    if (color.a < 1f / 255f) {
      sprObj.SetActive(false);
      return;
    }

    sprObj._meshSprite.SetPS(this, order, x, y, _width, _height, color, floor);
  }

  /// <summary>
  /// The caller-supplied size, optional UV override and forceUpdate pass straight to meshSprite,
  /// which rebuilds UVs and material when forceUpdate is set.
  /// </summary>
  public void SetPS(SpriteGameObject sprObj, int order, float x, float y, float w, float h, Color color, bool floor = false, Vector2[] uv = null, bool forceUpdate = false) {
    if (color.a < 1f / 255f) {
      sprObj.SetActive(false);
      return;
    }

    sprObj._meshSprite.SetPS(this, order, x, y, w, h, color, floor, uv, forceUpdate);
  }
}
