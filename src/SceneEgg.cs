/*
 * Swaps the scene ambient light for _ambient on wake, and puts the saved colour back when Destroy
 * is called.
 */
using UnityEngine;
using System;

public class sceneEgg : MonoBehaviour
{
	public	Color			_ambient;

	[NonSerialized]
	public	egg_win			_parent;						// reference parent

	private	Color			_saveAmbient;

	private void Awake()
	{
		_saveAmbient = RenderSettings.ambientLight;
		RenderSettings.ambientLight = _ambient;
	}

	public void Destroy()
	{
		RenderSettings.ambientLight = _saveAmbient;
	}
}
