using UnityEngine;
using System;
using System.Collections.Generic;

//=============================================================================
// Camera base class
// Sits on a game camera: switches it on and off, keeps its default field of
// view, gives the direction it looks along the ground, and turns its flare
// and bloom effects on as the shader option allows.
//=============================================================================
public class CameraBase : MonoBehaviour
{
	public static Vector3	_camDir			= Vector3.forward;	// look direction of the camera that is on, on the ground plane
	static List<CameraBase>	_listCamera		= new List<CameraBase>();

	public Behaviour		_flare;						// lens flare effect of the camera
	public Behaviour		_bloom;							// bloom image effect of the camera

	[NonSerialized]
	public float			_defFOV;						// field of view the camera started with
	Rect					_defRect;						// viewport the camera started with

	//=========================================================================
	// Awake / Start / OnDestroy
	//=========================================================================
	void Awake()
	{
		_listCamera.Add(this);

		_defFOV = camera.fieldOfView;
		_defRect = camera.rect;
	}
	void Start()
	{
		SetFlareEnable();
		SetBloomEnable();
	}
	void OnDestroy()
	{
		_listCamera.Remove(this);
	}

	//=========================================================================
	// Look direction (hideWall shows the walls that face it)
	//=========================================================================
	void LateUpdate()
	{
		if (IsOn())
			_camDir = Quaternion.Euler(0f, transform.eulerAngles.y, 0f) * gu._v3forward;
	}

	//=========================================================================
	// On / Off
	//=========================================================================
	public bool IsOn()		{ return camera.enabled; }
	public void On()		{ camera.enabled = true; }
	public void Off()		{ camera.enabled = false; }

	//=========================================================================
	// After text has been rendered into a texture, the camera gets back the
	// viewport it started with
	//=========================================================================
	public void SetRTCorrection()
	{
		camera.rect = _defRect;
	}

	//=========================================================================
	// Effects by the shader option: flare from level 1 (it needs _support2),
	// bloom from level 2 (an image effect: it needs _support3)
	//=========================================================================
	public static void SetFlareEnableAll()
	{
		foreach (CameraBase cam in _listCamera)
			cam.SetFlareEnable();
	}
	public static void SetBloomEnableAll()
	{
		foreach (CameraBase cam in _listCamera)
			cam.SetBloomEnable();
	}
	void SetFlareEnable()
	{
		if (_flare != null)
			_flare.enabled = option_win._support2 && SaveData._optShader >= 1;
	}
	void SetBloomEnable()
	{
		if (_bloom != null)
			_bloom.enabled = option_win._support3 && SaveData._optShader >= 2;
	}
}
