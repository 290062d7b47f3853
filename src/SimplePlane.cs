/// <summary>
/// Builds a one-unit square quad in the local XZ plane at startup by adding a MeshFilter and
/// MeshRenderer, plus a MeshCollider when _Collider is set, then applies the material, texture and
/// render queue. SetTexture and SetRenderQueue store a value and also push it to the renderer's
/// material once a renderer exists. In the editor the quad's triangles are outlined as gizmos,
/// faintly normally and solid when selected.
/// </summary>
public class SimplePlane : UnityEngine.MonoBehaviour
{
  protected UnityEngine.MeshFilter _meshFilter;
  protected UnityEngine.MeshRenderer _meshRenderer;
  protected UnityEngine.MeshCollider _meshCollider;
  [System.NonSerialized()]
  public UnityEngine.Mesh _mesh;
  public bool _Collider;
  public bool _Inv;
  public UnityEngine.Material _Mtrl;
  public UnityEngine.Texture _Texture;
  public int _RenderQueue;
  /// <summary>
  /// Corners at plus or minus 0.5 on X and Z with Y at 0, shared by every instance; the UVs below
  /// map u to X and v to Z.
  /// </summary>
  protected static UnityEngine.Vector3[] _vertex = new UnityEngine.Vector3[]{new UnityEngine.Vector3(-0.5f, 0f, -0.5f), new UnityEngine.Vector3(0.5f, 0f, -0.5f), new UnityEngine.Vector3(-0.5f, 0f, 0.5f), new UnityEngine.Vector3(0.5f, 0f, 0.5f)};
  protected static UnityEngine.Vector2[] _uv = new UnityEngine.Vector2[]{new UnityEngine.Vector2(0f, 0f), new UnityEngine.Vector2(1f, 0f), new UnityEngine.Vector2(0f, 1f), new UnityEngine.Vector2(1f, 1f)};
  /// <summary>
  /// Triangles (0,2,1) and (2,3,1) are wound clockwise as seen from +Y, so the quad faces up; _Inv
  /// swaps in gu._face instead.
  /// </summary>
  protected static int[] _face = new int[]{0, 2, 1, 2, 3, 1};
  public void SetTexture(UnityEngine.Texture Texture)
  {
    this._Texture = Texture;
    // Before Start has added a renderer the value is only stored, and Init_SimplePlane applies it
    // later if a material is set.
    if (this.renderer)
    {
      this.renderer.material.mainTexture = Texture;
    }
  }

  public void SetRenderQueue(int RenderQueue)
  {
    this._RenderQueue = RenderQueue;
    if (this.renderer)
    {
      this.renderer.material.renderQueue = RenderQueue;
    }
  }

  public void Init_SimplePlane()
  {
    this._meshFilter = this.gameObject.AddComponent<UnityEngine.MeshFilter>();
    this._meshRenderer = this.gameObject.AddComponent<UnityEngine.MeshRenderer>();
    this._meshRenderer.castShadows = this._meshRenderer.receiveShadows = false;
    this._mesh = this._meshFilter.mesh;
    // Cleared first so the new vertex array never meets stale triangle indices.
    this._mesh.Clear();
    this._mesh.vertices = SimplePlane._vertex;
    this._mesh.uv = SimplePlane._uv;
    this._mesh.triangles = this._Inv ? gu._face : SimplePlane._face;
    this._meshRenderer.material = this._Mtrl;
    // Texture and queue are applied only when a material was given.
    if (this._Mtrl != null)
    {
      this._meshRenderer.material.mainTexture = this._Texture;
      this._meshRenderer.material.renderQueue = this._RenderQueue;
    }
    if (this._Collider)
    {
      this._meshCollider = this.gameObject.AddComponent<UnityEngine.MeshCollider>();
      // The collider uses the filter's mesh, so raycasts hit the same quad that is drawn.
      this._meshCollider.sharedMesh = this._meshFilter.sharedMesh;
    }
    return;
  }

  public void Start()
  {
    this.Init_SimplePlane();
    // With neither material nor texture the object is deactivated, after Init has already added
    // its components.
    if (this._Mtrl == null && this._Texture == null)
    {
      this.gameObject.SetActive(false);
    }
    return;
  }

  private void OnDrawGizmos()
  {
    UnityEngine.Gizmos.color = new UnityEngine.Color(1f, 1f, 1f, 0.2f);
    int index = 0;
    // Triangle count is the index array length over 3, which is 2 for the default array.
    int count = this._Inv ? gu._face.Length / 3 : SimplePlane._face.Length / 3;
    while (index < count)
    {
      // Each corner is taken to world space through the transform, then all three edges are drawn,
      // so the shared diagonal appears too.
      UnityEngine.Vector3 from = this.transform.localToWorldMatrix.MultiplyPoint(SimplePlane._vertex[this._Inv ? gu._face[index * 3] : SimplePlane._face[index * 3]]), to = this.transform.localToWorldMatrix.MultiplyPoint(SimplePlane._vertex[this._Inv ? gu._face[index * 3 + 1] : SimplePlane._face[index * 3 + 1]]), to2 = this.transform.localToWorldMatrix.MultiplyPoint(SimplePlane._vertex[this._Inv ? gu._face[index * 3 + 2] : SimplePlane._face[index * 3 + 2]]);
      UnityEngine.Gizmos.DrawLine(from, to);
      UnityEngine.Gizmos.DrawLine(from, to2);
      UnityEngine.Gizmos.DrawLine(to, to2);
      index++;
    }
    return;
  }

  private void OnDrawGizmosSelected()
  {
    // Same outline at full alpha while the object is selected.
    UnityEngine.Gizmos.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
    int index = 0;
    int count = this._Inv ? gu._face.Length / 3 : SimplePlane._face.Length / 3;
    while (index < count)
    {
      UnityEngine.Vector3 from = this.transform.localToWorldMatrix.MultiplyPoint(SimplePlane._vertex[this._Inv ? gu._face[index * 3] : SimplePlane._face[index * 3]]), to = this.transform.localToWorldMatrix.MultiplyPoint(SimplePlane._vertex[this._Inv ? gu._face[index * 3 + 1] : SimplePlane._face[index * 3 + 1]]), to2 = this.transform.localToWorldMatrix.MultiplyPoint(SimplePlane._vertex[this._Inv ? gu._face[index * 3 + 2] : SimplePlane._face[index * 3 + 2]]);
      UnityEngine.Gizmos.DrawLine(from, to);
      UnityEngine.Gizmos.DrawLine(from, to2);
      UnityEngine.Gizmos.DrawLine(to, to2);
      index++;
    }
    return;
  }
}
