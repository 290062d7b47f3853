/*
 * Sets the scene ambient light on wake and spawns one pull sphere under this object; Destroy
 * restores the saved light and resets the time scale.
 */
using UnityEngine;
using System;

public class sceneGacha : MonoBehaviour
{
	public	Color			_ambient;
	public	gachaCenterAxis[]	_prefabSphere;						// 0 : 1 pull, 1 : 3 pull

	[NonSerialized]
	public	gacha_win		_parent;							// reference parent

	private	Color			_saveAmbient;

	private void Awake()
	{
		_saveAmbient = RenderSettings.ambientLight;
		RenderSettings.ambientLight = _ambient;

		CreateSphere();
	}

	public void Destroy()
	{
		RenderSettings.ambientLight = _saveAmbient;

		gu.ResetTimeScale();
	}

	public void CreateSphere()
	{
		// A _gachaCount of 1 picks prefab 0; every other count, 0 included, picks prefab 1.
		gachaCenterAxis	sphere = (gachaCenterAxis)GameObject.Instantiate(_prefabSphere[netPeer._this._gachaCount == 1 ? 0 : 1]);
		sphere.transform.parent = transform;
	}
}
