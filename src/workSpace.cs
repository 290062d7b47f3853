/*
 * Hides the plane if it has no material or texture, and records in _r the world XZ rectangle
 * spanned by vertices 0 and 3.
 */
using UnityEngine;

public class workSpace : SimplePlane {
	public Rect _r = new Rect();

	public void Start()
	{
		Init_SimplePlane();
		if ( !_Mtrl && !_Texture )
		{
			gameObject.SetActive( false );
		}

		Vector3 l = transform.localToWorldMatrix.MultiplyPoint(_vertex[0]);
		Vector3 r = transform.localToWorldMatrix.MultiplyPoint(_vertex[3]);
		_r.xMin = l.x;
		_r.yMin = l.z;
		_r.xMax = r.x;
		_r.yMax = r.z;
	}
}
