using UnityEngine;

/// <summary>
/// Button that stands in the world of the farm scene instead of on the GUI: the mesh on its object
/// (or a bone animation) shows it, and its touch rect follows the object on the screen. The mesh is
/// sized in screen pixels times _pixelScale, the world size of one pixel at the menu distance.
/// </summary>
public class BtnBaseMesh : BtnBase
{
	protected float		_pixelScale;		// world size of one screen pixel at the menu distance
	protected Renderer	_meshRenderer;		// renderer of the object, tinted by _CurColor

	// Mesh button: an unset width or height of the touch rect takes the size of the object's mesh
	// on the screen. The object faces the camera (camRot).
	public void Init_BtnBaseMeshEx(float pixelScale, Quaternion camRot)
	{
		_pixelScale = pixelScale;
		Init_BtnBase(false);
		_DrawType = BtnDrawType.Mesh;
		transform.rotation = camRot;
		_meshRenderer = GetComponent<Renderer>();

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter != null && meshFilter.mesh != null && (_PosSize.width <= 0f || _PosSize.height <= 0f))
		{
			Vector3[] vtx = meshFilter.mesh.vertices;
			if (vtx.Length > 0)
			{
				float minX = vtx[0].x, maxX = vtx[0].x;
				float minY = vtx[0].y, maxY = vtx[0].y;
				for (int i = 1; i < vtx.Length; i++)
				{
					minX = Mathf.Min(minX, vtx[i].x);
					maxX = Mathf.Max(maxX, vtx[i].x);
					minY = Mathf.Min(minY, vtx[i].y);
					maxY = Mathf.Max(maxY, vtx[i].y);
				}
				// For example a mesh 0.7 wide at a pixel scale of 0.007 is 100 pixels wide.
				Vector3 scale = transform.lossyScale;
				if (_PosSize.width <= 0f)
					_PosSize.width = (maxX - minX) * Mathf.Abs(scale.x) / pixelScale;
				if (_PosSize.height <= 0f)
					_PosSize.height = (maxY - minY) * Mathf.Abs(scale.y) / pixelScale;
			}
		}
	}

	// Bone animation button: the touch is tested by a ray against the collider of the root bone,
	// which moves with the animation. The object faces the camera (camRot).
	public void Init_BtnBaseBoneAnim(Quaternion camRot, GameObject root)
	{
		_ColliderObj = new GameObject[] { root };
		Init_BtnBase(false);
		_DrawType = BtnDrawType.Mesh;
		transform.rotation = camRot;
		_meshRenderer = GetComponent<Renderer>();
	}

	// Moves the object to pos and makes its touch rect the screen rect of a camera-facing quad of
	// the button's pixel size there (the size at the menu distance, larger nearer the camera).
	// The object's own rotation is left as it is; its renderer takes _CurColor.
	public void UpdateMeshPos(Vector3 pos, Quaternion camRot)
	{
		transform.position = pos;

		float hw = _PosSize.width * _pixelScale * 0.5f;
		float hh = _PosSize.height * _pixelScale * 0.5f;
		Camera cam = Camera.main;
		Vector3 p1 = cam.WorldToScreenPoint(pos + camRot * new Vector3(-hw, hh, 0f));
		Vector3 p2 = cam.WorldToScreenPoint(pos + camRot * new Vector3(hw, -hh, 0f));
		// Screen y runs up from the bottom; the GUI's runs down from the top.
		float y1 = YInv(p1.y);
		float y2 = YInv(p2.y);
		_CurPS.x = Mathf.Min(p1.x, p2.x);
		_CurPS.y = Mathf.Min(y1, y2);
		_CurPS.width = Mathf.Abs(p2.x - p1.x);
		_CurPS.height = Mathf.Abs(y2 - y1);
		// The rect is set here, not from _PosSize.
		_ignUpdateCurPS = true;

		if (_meshRenderer != null)
			_meshRenderer.material.color = _CurColor;
	}
}
