/*
 * Runs a character-creation preview: it swaps the main camera lighting for this scene's ambient,
 * fog and skybox settings, spawns one class prefab dressed in starting avatar parts, and eases a
 * child camera into place. InitScene first tears down any earlier preview through DestroyScene,
 * then builds the first class with CharCreate(0). LateUpdate drives the camera ease and a short
 * timer that closes and then recreates the lobby's creation window while the creation panel is
 * shown. Awake must run before any preview so the camera's resting position is known.
 */
using UnityEngine;
using System;

public class sceneCreateChar : MonoBehaviour
{
	public Color		_ambient;
	public bool		_fog;
	public FogMode 	_fogMode = FogMode.ExponentialSquared;
	public Color 	_fogColor = gu._colorWhite;
	public float 	_fogDensity = 0.01f;
	public float 	_fogStartDistance = 10f;
	public float 	_fogEndDistance = 100f;
	public Material _skybox;

	public Light[] _lights;

	public Vector3 	_charPos;
	public Vector3 	_charRot;
	CameraBase		_camBase;
	[NonSerialized] public charBase _charBase;
	Vector3 _camOrg, _camSt, _camDst;
	float _charCreateTime;
	bool _firstCamAction;

	bool _init = false;

	/// <summary>
	/// Undoes InitScene at most once per init, because the _init flag makes later calls return
	/// early.
	/// </summary>
	public void DestroyScene()
	{
		if ( _init == false )
			return;
		_init = false;

		uim._this.MainCameraLightEnable();

		CharDestroy();

		if ( scene_lobby._this._winCharCreate != null )	scene_lobby._this._winCharCreate.CloseWinImm();
	}

	void Awake()
	{
		// The camera's local position at Awake is the rest point that every preview returns to.
		_camBase = GetComponentInChildren<CameraBase>();
		_camOrg = _camBase.transform.localPosition;
	}

	// Use this for initialization
	public void InitScene()
	{
		// After this call _init is always false, so a second InitScene rebuilds the scene instead
		// of stacking a second one on top.
		DestroyScene();

		if ( _init == true )
			return;
		_init = true;

		uim._this.MainCameraLightDisable( _ambient, _fog, _fogColor, _fogDensity, _fogEndDistance, _fogMode, _fogStartDistance, _skybox );

		foreach ( Light light in _lights )
			light.shadows = SaveData._optShadow == 2 ? LightShadows.Soft : LightShadows.None;

		foreach ( btn_charCreate btn in scene_lobby._this._createBtn )
			btn.Init();

		CharCreate( 0 );
	}
	
	public void CharDestroy()
	{
		// DestroyImmediate removes the model at once, not at the end of the frame.
		DestroyImmediate( _charBase.gameObject );
		_charBase = null;
	}

	public void CharCreate( int charIdx )
	{
		// charIdx indexes the prefab name table, and charIdx + 1 is the class matched against
		// avatar protos, so index 0 is class 1.
		GameObject obj = (GameObject)Instantiate( SceneBase.ResourcesLoad( SceneControl._control._prefabCharName[charIdx], resLoadType.GameObject ));
		obj.transform.parent				= transform;
		obj.transform.localPosition		= gu._v3zero;
		obj.transform.localRotation		= Quaternion.Euler( _charRot );
		_charBase = obj.GetComponent<charBase>();

		if ( _charBase != null )
		{
			_charBase._invenView = true;

			// Slots 0 to 7 follow the order of the eight searches below. A slot stays 0 when no
			// provided proto of that type matches the class.
			long[] parts = new long[8];

			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				// The first proto in list order with a positive _provide wins.
				if ( proto._itemType == itemType.avatarHed && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[0] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarHar && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[1] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarCot && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[2] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarPan && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[3] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarFot && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[4] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarGlv && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[5] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarRing && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[6] = proto._protoID;
					break;
				}
			}
			foreach ( protoItem proto in gProto._this._protoAvatar )
			{
				if ( proto._itemType == itemType.avatarWep && (charIdx + 1) == proto._class && 0 < proto._provide )
				{
					parts[7] = proto._protoID;
					break;
				}
			}
			SceneControl._control.SetAvaterParts( _charBase, parts, false );
		}

		_firstCamAction = true;
		// The camera starts 0.25 higher and 0.25 further back than rest. For example, rest
		// (0,1,-3) starts at (0,1.25,-3.25), and LateUpdate pulls it back to _camDst, which equals
		// the rest point.
		_camDst = _camSt = _camOrg;
		_camSt.y += 0.25f;
		_camSt.z -= 0.25f;
		_camBase.transform.localPosition = _camSt;

		scene_lobby._this._charCreateClassID = charIdx + 1;
		scene_lobby._this._createBtn[charIdx].Pressed();
		scene_lobby._this._createCharRot.Set( this );

		// With a 0.4 s timer, the window is asked to close after 0.1 s, once the timer drops below
		// 0.3, and is recreated once it passes 0.
		_charCreateTime = 0.4f;
	}

	void LateUpdate()
	{
		if ( _firstCamAction == true )
		{
			// Moves the camera toward _camDst each frame through gu.CurVector3Ratio, scaled by the
			// frame delta.
			_camBase.transform.localPosition = gu.CurVector3Ratio( _camBase.transform.localPosition, _camDst, 5f, gu._deltaTime, 0.001f );
		}

		if ( _charCreateTime > 0f )
		{
			_charCreateTime -= gu._deltaTime;

			if ( _charCreateTime < 0.3f && scene_lobby._this != null && scene_lobby._this._charCreate.IsShow() == 1 )
			{	if ( scene_lobby._this._winCharCreate != null )
				{	if ( scene_lobby._this._winCharCreate._IsStClose == false )
				        scene_lobby._this._winCharCreate.CloseWin();
				}
			}

			if ( _charCreateTime < 0f )
			{
				// Clamping to 0 stops the countdown, so the window is recreated only once per
				// CharCreate.
				_charCreateTime = 0f;
				if ( scene_lobby._this && scene_lobby._this._charCreate.IsShow() == 1 )
					scene_lobby._this.CreateWin_CharCreate();
			}
		}

		// Separately from the timer, any creation window is closed whenever the creation panel is
		// not shown.
		if ( scene_lobby._this != null && scene_lobby._this._charCreate.IsShow() != 1 && scene_lobby._this._winCharCreate != null )
		{	scene_lobby._this._winCharCreate.CloseWin();
		}
	}
}
