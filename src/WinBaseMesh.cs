using UnityEngine;
using System;

//=============================================================================
// Mesh window base class
// A window shown as a quad in the 3D scene, facing the camera, above a world
// position; it takes touches where that position falls on the screen.
//=============================================================================
public class WinBaseMesh : WinBase
{
	float				_meshScale;			// world units per screen pixel

	//=========================================================================
	// Build the window's quad: the window size in pixels times scale, centred
	//=========================================================================
	public void SetMeshEx(float scale)
	{
		_meshScale = scale;
		_DrawType = BtnDrawType.Mesh;

		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>();

		float w = _PosSize.width * _meshScale * 0.5f;
		float h = _PosSize.height * _meshScale * 0.5f;

		Mesh mesh = filter.mesh;
		mesh.Clear();
		mesh.vertices = new Vector3[] {
			new Vector3(-w, -h, 0f), new Vector3(-w, h, 0f), new Vector3(w, h, 0f), new Vector3(w, -h, 0f) };
		mesh.uv = new Vector2[] {
			new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
	}

	//=========================================================================
	// Put the quad at a world position, turned as rot (the camera's rotation),
	// and the window's touch area where that position is on the screen
	//=========================================================================
	public void UpdateMeshPos(Vector3 pos, Quaternion rot)
	{
		transform.position = pos;
		transform.rotation = rot;

		Camera cam = Camera.main;
		if (cam == null)
			return;
		Vector3 sp = cam.WorldToScreenPoint(pos);
		// screen y runs up; the window's runs down
		SetPos(HitType.HitType_YInv, sp.x, sp.y, UIPosAlign.LeftTop, UIPosAlign.LeftTop, true);
	}
}
