/*
 * Waiting indicator window that spawns a bone animation and draws it through its own GUI camera.
 * It closes itself once a new network receive time appears or the peer disconnects. It survives
 * scene loads until CloseWinImm removes it from that list and destroys the animation and camera.
 */
using UnityEngine;
using System;

public class waitingMessage : WinBaseGUI {
    public SmoothMoves.BoneAnimation _prefabWait;

	[NonSerialized]
	public bool		_forcedWait;	// 강제
	
	private SmoothMoves.BoneAnimation	_wait;

	private Camera	_GUICamera;
	private GameObject	_GUICameraHolder;
	private int		_recvTimeMS	= 0;
	private Color _saveColor;

    public waitingMessage() 
    { 
    }

	public void CreateGUICamera()
	{
		// Only one camera is created, and it copies the main UI camera's orthographic size and
		// position so both line up.
		if (_GUICamera != null) return;

		uim._this.CreateUICamera("cameraWaitingExclusive", ObjLayer._waitingExclusive, -4f, ref _GUICamera, ref _GUICameraHolder);
		_GUICamera.orthographicSize = uim._this.GetUICamera().orthographicSize;
		_GUICamera.transform.position = uim._this.GetUICamera().transform.position;
	}
	
	public void DestroyGUICamera() 
	{
		if (_GUICamera == null) return;

		DestroyImmediate(_GUICameraHolder);
	}

	public override void CloseWinImm() 
	{
		SceneBase.RemoveListDontDestroy(gameObject);	// 무조건 지울 것.

		DestroyImmediate(_wait.gameObject);
		
		DestroyGUICamera();
		
		base.CloseWinImm(); 
	}

	void Awake()
	{
		CreateGUICamera();

		_wait = Instantiate(_prefabWait) as SmoothMoves.BoneAnimation;
	}

	// Use this for initialization
	void Start () {
		Init_WinBaseGUI(true, true);
		_FadeWait = 0.2f;
		
		_PosSize.x = UIElement._screenCX;
		_PosSize.y = UIElement._screenCY;

		SetDrawFunc(new BtnBase.DrawFunc(DrawMsg));

		// The animation moves to layer 27 and sits at the screen center in world units, with y
		// negative, scaled by _UIscale.
		_wait.gameObject.layer = 27;
		gu._tmpV3.x = 0.5f * UIElement._screenW;
		gu._tmpV3.y = -0.5f * UIElement._screenH;
		gu._tmpV3.z = 0f;
		
		_wait.transform.position = gu._tmpV3;
		_wait.transform.localScale = this.transform.localScale*UIElement._UIscale;

		// Receive time seen at opening; LateUpdate closes the window once it changes.
		_recvTimeMS = netPeer._recvTimeMS;

		SceneBase.DontDestroyOnLoad(gameObject);
    }

	void LateUpdate()
    {
		if (_deferredDrawCount > 0) return;

		// A forced wait ignores new messages unless a message popup is up.
		if (_forcedWait == false || UIManagerGame._this._messagePopup != null)
			if (_recvTimeMS != netPeer._recvTimeMS || netPeer._status == ClientStatus._disconnected) CloseWin();

		// Between here and DrawMsg the window's color carries 40% of its alpha. DrawMsg puts the
		// saved color back before tinting the animation's materials.
		_saveColor = _CurColor;
		_CurColor.a *= 0.4f;
	}

	void DrawMsg(bool Draw)
	{
	    if (Draw == false) return;

		_CurColor = _saveColor;

		if (_wait != null) foreach (Material material in _wait.renderer.materials) material.color = _CurColor;
		if (_GUICamera != null) _GUICamera.Render();
	}
}
