/*
 * A single scene-wide MonoBehaviour that builds the orthographic UI and GUI cameras, feeds screen
 * sizes into UIElement, keeps a global volume with timed fades, and switches lights, fog and
 * shadows. Awake destroys every other uim, calls Init_UIBase, and instantiates optional prefabs
 * unless a bundleLoader already loads them. Start calls Init only when no bundleLoader was found.
 * Update turns language, resolution and refocus requests into one-frame reset flags and re-aims
 * the cameras when the screen changes. Fades are driven by the _audioListenerVolumeFade state,
 * which AudioListener_Update advances by accumulated delta time.
 */
using UnityEngine;

public class uim : MonoBehaviour
{
	/// <summary>
	/// Fade speed used by the control hide/show helpers, in volume units per second of accumulated
	/// ui delta time; at 1.0 a fade from 1.0 to the default floor 0.5 takes about half a second.
	/// </summary>
	public const float	_audioDefFadeSpeed				=		1.0f;
	
	/// <summary>
	/// Set in Init_UIBase and cleared in OnDestroy only while it still points at the instance being
	/// destroyed.
	/// </summary>
	public static uim	_this							=		null;
	/// <summary>
	/// Highest SystemInfo.graphicsShaderLevel seen so far; Init_UIBase only ever raises it.
	/// </summary>
	public static int	_graphicsShaderLevel			=		0;

	/// <summary>
	/// -1 means no request; any other value is cast to languageType, loaded in the next Update, and
	/// then reset to -1.
	/// </summary>
	public static int	_setLanguageType				=		-1;

	private static bool	_setScreenResolution			=		false;
	/// <summary>
	/// True only during the Update that consumed a ScreenSetResolution request with updateUI set.
	/// </summary>
	public  static bool	_changedScreenResolution		=		false;
	/// <summary>
	/// Raised in Update by a language load, a resolution change or a pending refocus; at the start
	/// of the next Update it is copied into _resetDependentDeviceLate and cleared, so Late is true
	/// exactly one frame after.
	/// </summary>
	public static bool	_resetDependentDevice			=		false;
	public static bool	_resetDependentDeviceLate		=		false;

	/// <summary>
	/// When set, a fade-out ends by pausing the AudioListener at volume 0, and fade-in requests are
	/// ignored until ResetAudio clears it.
	/// </summary>
	private static bool	_audioStop						=		false;
	/// <summary>
	/// The value GetVolume and GetEFSVolume return; SetVolume keeps the value it replaces in
	/// _prevBaseVolume.
	/// </summary>
	public static float	_setBaseVolume					=		1.0f;
	public static float	_prevBaseVolume					=		1.0f;

	private Camera		_UICamera						=		null;
	private GameObject	_UICameraHolder					=		null;
	private Camera		_GUICamera						=		null;
	private GameObject	_GUICameraHolder				=		null;
	/// <summary>
	/// True from PreLoadCamera_Create until CameraPreLoad reports completion; while true,
	/// PreLoadCamera_Update dereferences _cameraPreLoad.
	/// </summary>
	private bool		_usePreLoad						=		false;
	private Camera		_PreLoadCamera					=		null;
	private GameObject	_PreLoadCameraHolder			=		null;
	private CameraPreLoad _cameraPreLoad				=		null;
	
	private CameraBase	_CameraBase						=		null;
	private AudioListener _audioListener				=		null;
	/// <summary>
	/// 1 fades down toward _audioListenerMinVolume, -1 fades up toward _audioListenerVolume, 0 is
	/// idle.
	/// </summary>
	private int			_audioListenerVolumeFade		=		0;
	/// <summary>
	/// Level a fade-in returns to; captured from the current volume when a fade-out starts from
	/// idle.
	/// </summary>
	private float		_audioListenerVolume			=		1.0f;
	private float		_audioListenerMinVolume			=		0.5f;
	public  float		_audioListenerFadeSpeed			=		2.0f;
	/// <summary>
	/// When true, AudioListener_Update moves the listener by the negated zoom transform's local
	/// position.
	/// </summary>
	public	bool		_audioListenerPosUpdate			=		true;

	private Transform	_CameraZoom						=		null;
	public GameObject	_CameraRoot						=		null;
	public GameObject	_EditCameraRoot					=		null;

	[System.NonSerialized] public Rect				_camRect						;

	/// <summary>
	/// While above zero, GUICamera_DrawOnGUI renders only when called with imm set.
	/// </summary>
	[System.NonSerialized] public	int				_topMostGUICount				=		0;
	/// <summary>
	/// Reset every Update so the GUI camera is rendered at most once per frame.
	/// </summary>
	private bool		_guiCamRendered					=		false;

	public dirtyLensEffect	_dmgEffect								;

	public	bool		_loadProtoObj					=		false;
	public	bool		_loadNetObj						=		false;
	public	bool		_loadUIManagerGame				=		false;
	public	GameObject	_loadPrefabGame					=		null;

	/// <summary>
	/// 2 while an upgrade or gacha window exists, 1 for inventory or mission, 0 otherwise;
	/// recomputed in Update only while UIManagerGame exists.
	/// </summary>
	[System.NonSerialized] public int				_fullScreenType					=		0;

	/// <summary>
	/// Found in Awake, read by Start to decide whether to call Init, then dropped.
	/// </summary>
	private bundleLoader _bundleLoader					=		null;
	
	/// <summary>
	/// Basis size copied into UIElement by Init_UIBase together with its reciprocals.
	/// </summary>
	public int			_setScreenBasisW				=		800;		// tablet
	public int			_setScreenBasisH				=		480;		// tablet

	/// <summary>
	/// Delta time collected across skipped AudioListener_Update calls, so fades stay time-based
	/// when calls are throttled.
	/// </summary>
	private float		_dTimeUpdate					=		0.0f;
	/// <summary>
	/// Starts at -1 so the first call raises it to 0 and is skipped.
	/// </summary>
	private int			_skipUpdate						=		-1;

	/// <summary>
	/// Nesting counters: controls stay hidden and volume stays lowered until each matching show/up
	/// call brings them back to zero.
	/// </summary>
	private int			_controlBtnHide					=		0;
	private int			_volumeDown						=		0;

	/// <summary>
	/// Directional lights captured by Init; the light and shadow methods iterate it, so Init must
	/// run first.
	/// </summary>
	private Light[]		_lights							=		null;

	public Camera GetUICamera()
	{
		return _UICamera;
	}

	public CameraBase GetCamera()
	{
		return _CameraBase;
	}

	/// <summary>
	/// Always requests fullscreen; with updateUI false, Update raises no reset flags for this
	/// change.
	/// </summary>
	public static void	ScreenSetResolution( int width, int height, bool updateUI = true )
	{
		Screen.SetResolution( width, height, true );
		_setScreenResolution = updateUI;
	}

	public static void SetVolume( float volume )
	{
		_prevBaseVolume = _setBaseVolume;
		_setBaseVolume = volume;
	}

	public static float GetVolume()
	{
		return _setBaseVolume;
	}

	public static float GetEFSVolume()
	{
		return _setBaseVolume;
	}

	/// <summary>
	/// Restores full volume and unpauses listening; clearing _audioStop lets later fade-ins
	/// through, but a fade already in progress is left running.
	/// </summary>
	public static void ResetAudio()
	{
		SetVolume( 1.0f );

		AudioListener.pause = false;
		_audioStop = false;
	}

	/// <summary>
	/// Does nothing while _audioStop is set; otherwise raises the volume toward
	/// _audioListenerVolume at the given speed.
	/// </summary>
	public void SetAudioListenerVolumeFadeIn( float speed )
	{
		if (_audioStop){
			return;
		}
		_audioListenerFadeSpeed = speed;
		_audioListenerVolumeFade = -1;
	}

	/// <summary>
	/// The restore level is captured only from idle, so a fade-out that interrupts a half-finished
	/// fade-in keeps the original target; passing -1 for min keeps the previous floor.
	/// </summary>
	public void SetAudioListenerVolumeFadeOut( float min, float speed, bool audioStop = true )
	{
		_audioListenerFadeSpeed = speed;
		_audioStop = audioStop;
		if ( _audioListenerVolumeFade == 0 ) _audioListenerVolume = GetVolume();
		if ( min != -1.0f ) _audioListenerMinVolume = min;
		_audioListenerVolumeFade = 1;
	}

	/// <summary>
	/// First call (counter at or below zero) hides the controls and starts a non-stopping fade-out;
	/// nested calls only count, except that a nested call with hide2 false calls SetHide2(false).
	/// Example: two hides then one show leaves the counter at 1 and the controls hidden.
	/// </summary>
	public void ControlBtnHideVolumeDown( bool hide2 = true, bool vol = true )
	{
		if ( game_control._this != null ){
			if ( _controlBtnHide <= 0 ){
				game_control._this.SetHide( true, hide2 );
			} else if ( ! hide2 ){
				game_control._this.SetHide2( hide2 );
			}
		}
		if ( vol && _volumeDown <= 0 ) SetAudioListenerVolumeFadeOut( -1.0f, _audioDefFadeSpeed, false );

		_controlBtnHide++;
		if ( vol ) _volumeDown++;
	}

	/// <summary>
	/// force sets the counters to 1 so this decrement reaches zero whatever the nesting depth;
	/// without force, extra calls push the counters below zero, and the next hide still behaves as
	/// a first call.
	/// </summary>
	public void ControlBtnShowVolumeUp( bool force = false, bool vol = true )
	{
		if ( force ){
			_controlBtnHide = 1;
			if ( vol ) _volumeDown = 1;
		}

		_controlBtnHide--;
		if ( vol ) _volumeDown--;
		if ( _controlBtnHide <= 0 && game_control._this != null ){
			game_control._this.SetHide( false, false );
		}
		if ( vol && _volumeDown <= 0 ) SetAudioListenerVolumeFadeIn( _audioDefFadeSpeed );
	}

	/// <summary>
	/// Same counting as ControlBtnShowVolumeUp, applied to the volume counter only.
	/// </summary>
	public void VolumeUp( bool force = false )
	{
		if ( force ) _volumeDown = 1;
		_volumeDown--;
		if ( _volumeDown <= 0 ) SetAudioListenerVolumeFadeIn( _audioDefFadeSpeed );
	}

	/// <summary>
	/// Drops all nesting and fades back in, unless _audioStop blocks the fade-in.
	/// </summary>
	public void SetDefaultControlVolume()
	{
		_controlBtnHide = 0;
		_volumeDown = 0;
		SetAudioListenerVolumeFadeIn( _audioDefFadeSpeed );
	}

	/// <summary>
	/// The camera draws only the given layer, clears nothing so it paints over lower-depth cameras,
	/// and its near/far planes of -1000/1000 take in objects on both sides of its z position.
	/// </summary>
	public void CreateUICamera( string name, ObjLayer layer, float depth, ref Camera camera, ref GameObject cameraHolder )
	{
		cameraHolder = new GameObject();
		cameraHolder.transform.parent = gameObject.transform;
		cameraHolder.AddComponent<Camera>();

		camera = cameraHolder.camera;
		camera.name = name;
		camera.gameObject.layer = (int)layer;
		camera.cullingMask = 1 << (int)layer;
		camera.clearFlags = CameraClearFlags.Nothing;
		camera.nearClipPlane = -1000.0f;
	    camera.farClipPlane = 1000.0f;
		camera.depth = depth;
		camera.useOcclusionCulling = false;
		camera.rect = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
		camera.orthographic = true;
		camera.renderingPath = RenderingPath.VertexLit;
	}

	/// <summary>
	/// Created at most once and kept inactive so it isn't drawn automatically; GUICamera_DrawOnGUI
	/// renders it explicitly. It copies the UI camera's size and position, so _UICamera must
	/// already exist.
	/// </summary>
	public void CreateGUICamera()
	{
		if ( _GUICamera != null ) return;
		CreateUICamera( "cameraGUI", ObjLayer._GUI, -3.0f, ref _GUICamera, ref _GUICameraHolder );
		_GUICameraHolder.SetActive(false);
		_GUICamera.orthographicSize = _UICamera.orthographicSize;
		_GUICamera.transform.position = _UICamera.transform.position;
	}

	/// <summary>
	/// After the holder is destroyed, _GUICamera compares equal to null under Unity's equality,
	/// which lets CreateGUICamera build it again.
	/// </summary>
	public void DestroyGUICamera()
	{
		if ( _GUICamera == null ) return;
		DestroyImmediate( _GUICameraHolder );
	}

	/// <summary>
	/// Objects off the GUI layer, or on layers below LayerTop, are registered in SceneBase's draw
	/// list; GUI-layer objects at LayerTop or above get a topMostGUI component that holds the draw
	/// function instead. Any GUI-layer object makes sure the GUI camera exists.
	/// </summary>
	public void SetGUILayer( GameObject gameObject, UILayer layer, ref GUIDrawType GUIDraw, GUIDrawType.GUIDraw GUIDrawFunc, ObjLayer objLayer )
	{
		int lyr = gameObject.layer;
		if ( lyr != (int)ObjLayer._GUI || (int)layer < (int)UILayer.LayerTop ) {
			SceneBase.AddGUIDraw( layer, ref GUIDraw, GUIDrawFunc, objLayer, true );
			chat_win._setGUIDraw++;
		} else {
			topMostGUI borderCtrl = (topMostGUI)gameObject.AddComponent( "topMostGUI" );
			borderCtrl._GUIDraw = GUIDrawFunc;
			borderCtrl._UILayer = layer;
		}

		if ( lyr == (int)ObjLayer._GUI ){
			CreateGUICamera();
		}
	}

	/// <summary>
	/// The GUI camera is torn down once SceneBase reports no GUI-layer draws left.
	/// </summary>
	public void RemoveGUILayer( GUIDrawType Func )
	{
		SceneBase.RemoveGUIDraw( Func );

		if ( ! SceneBase.IsListGUIDraw_GUILayer() ){
			DestroyGUICamera();
		}
	}

	/// <summary>
	/// Skipped when Draw is false or this frame already rendered; while topmost GUIs exist, only an
	/// immediate call renders.
	/// </summary>
	public void GUICamera_DrawOnGUI( bool Draw, bool imm = false )
	{
		if ( ! Draw || _guiCamRendered ) return;
		if ( ! imm && _topMostGUICount > 0 ) return;
		_guiCamRendered = true;

		_GUICamera.Render();
	}

	/// <summary>
	/// Cameras are created only on the first call; CameraBase, the listener and the zoom transform
	/// are looked up under _CameraRoot and stay null without it.
	/// </summary>
	public void Init_UIBase( float w, float h )
	{
		// 인스턴스 초기화.
		_this = this;

		// check graphics.
		if ( _graphicsShaderLevel < SystemInfo.graphicsShaderLevel ) _graphicsShaderLevel = SystemInfo.graphicsShaderLevel;

		if ( _UICameraHolder == null ) CreateUICamera( "cameraUI", ObjLayer._ui, 100.0f, ref _UICamera, ref _UICameraHolder );
		if ( SceneBase.IsListGUIDraw_GUILayer() ) CreateGUICamera();

		_CameraBase = ( _CameraRoot ? _CameraRoot.GetComponentInChildren<CameraBase>() : null );
		_audioListener = ( _CameraRoot ? _CameraRoot.GetComponentInChildren<AudioListener>() : null );
		_CameraZoom = ( _CameraBase ? _CameraBase.transform.parent : null );

		// set screen values.
		UIElement._orgScreenW = w;
		UIElement._orgScreenH = h;
		UIElement._screenBasisW = _setScreenBasisW;
		UIElement._screenBasisH = _setScreenBasisH;
		// Reciprocals let callers multiply instead of divide; with the default 800x480 they are
		// 0.00125 and about 0.00208.
		UIElement._screenBasisIW = 1.0f / UIElement._screenBasisW;
		UIElement._screenBasisIH = 1.0f / UIElement._screenBasisH;

		// The real screen size is taken only the first time, while it is still 0; the original
		// size is overwritten on every call.
		if ( UIElement._realScreenW == 0.0f ){
			UIElement._realScreenW = w;
			UIElement._realScreenH = h;
		}
		UIElement.SetScreenRatio( false );
		UIElement._tabletSize = option_win._tablet;
	}

	/// <summary>
	/// Recomputes the screen ratio with the true argument on regaining focus.
	/// </summary>
	void OnApplicationFocus( bool focus ){
		if ( focus ){
			UIElement.SetScreenRatio( true );
		}
	}

	void Awake()
	{
		// "uim" 유일성 보장. 만일 데이터가 있으면 제거.
		uim[] ui = FindObjectsOfType(typeof(uim)) as uim[];
		// Whole GameObjects of any other uim are destroyed immediately, before Init_UIBase points
		// _this at this one.
		for ( int i=0, cnt=ui.Length; i<cnt; i++ ){
			if ( ui[i] != this ) {
				DestroyImmediate(ui[i].gameObject);
				ui[i] = null;
			}
		}

		// 초기화.
		Init_UIBase( Screen.width, Screen.height );
		
		_bundleLoader = FindObjectOfType(typeof(bundleLoader)) as bundleLoader;
		// Without a bundleLoader, the game utilities are initialised here.
		if ( _bundleLoader == null ){
			gu.Init_GameUtil( true, true );
		}

        // Each optional prefab is created only when its flag is set, no instance exists yet, and
        // no bundleLoader is loading it; with a bundleLoader present, the created manager or
        // prefab starts inactive.
        if ( _bundleLoader == null || ! _bundleLoader._loadProtoObj ) {
		    if ( _loadProtoObj && gProto._this == null ){
			    Instantiate( SceneBase.ResourcesLoad( "_gProto", resLoadType.GameObject, 1 ) );
		    }
        }
        if ( _bundleLoader == null || ! _bundleLoader._loadNetObj ) {
		    if ( _loadNetObj && netPeer._this == null ){
			    Instantiate( SceneBase.ResourcesLoad( "_gNet", resLoadType.GameObject, 1 ) );
		    }
        }
        if ( _bundleLoader == null || ! _bundleLoader._loadUIManagerGame ) {
		    if ( _loadUIManagerGame && UIManagerGame._this == null ){
			    UIManagerGame uiManagerGame = (UIManagerGame)Instantiate( (UIManagerGame)SceneBase.ResourcesLoad( "_gManagerGame", resLoadType.UIManagerGame, 0 ) );
                if ( _bundleLoader != null ) {
                    uiManagerGame.gameObject.SetActive( false );
                }
		    }
        }
		if ( _loadPrefabGame != null ){
			GameObject go = (GameObject)Instantiate( _loadPrefabGame );
            if ( _bundleLoader != null ) {
                go.SetActive( false );
            }
		}

		// Places the UI camera from the screen values Init_UIBase just set.
		UICamera_Update();
	}

	void OnDestroy()
	{
		// Keeps a duplicate being destroyed from clearing the surviving instance's reference.
		if ( _this != this) return;
		_this = null;
	}

	void Start()
	{
		// With a bundleLoader found in Awake, Init is not called here.
		if ( _bundleLoader == null ) Init();

		_bundleLoader = null;
	}

	public void Init()
	{
		AudioListener_Update();
		// Captures the directional lights returned by Light.GetLights for the lighting and shadow
		// methods.
		_lights = Light.GetLights( LightType.Directional, 0 );
	}

	void Update()
	{
		// The order below matters: flags from the previous frame move into the Late flag before
		// this frame's requests raise new ones.
		gu.Update();

		_resetDependentDeviceLate = false;
		if ( _resetDependentDevice ) _resetDependentDeviceLate = true;
		_resetDependentDevice = false;

		if ( _setLanguageType != -1 ){
			LanguageManager.LoadLanguageFile( (languageType)_setLanguageType );
			_setLanguageType = -1;
			_resetDependentDevice = true;
		}

		_changedScreenResolution = false;
		if ( _setScreenResolution ){
			_setScreenResolution = false;
			_resetDependentDevice = true;
			_changedScreenResolution = true;
		}

		// A pending refocus also raises the reset flag and clears the text-effect cache, counting
		// down once per frame.
		if ( ! _resetDependentDevice ) _resetDependentDevice = ( gu._reFocus > 0 ? true : false );
		if ( gu._reFocus > 0 ){
			makeTextEffect.RemoveAllCache();
			gu._reFocus--;
		}

		if ( Camera.main != null ) _camRect = Camera.main.rect;

		UIElement.SetScreenRatio( false );
		// The UI and GUI cameras are re-aimed only when UIElement reports a screen change.
		if ( UIElement.IsScreenChange() ){
			UICamera_Update();
		}
		
		_guiCamRendered = false;

		PreLoadCamera_Update();

		// Windows checked first win: an upgrade or gacha window gives 2 even when inventory is
		// also open.
		if ( UIManagerGame._this != null ){
			if ( UIManagerGame._this._winInvenUpgrade != null || UIManagerGame._this._winInvenGacha != null ){
				_fullScreenType = 2;
			} else if ( UIManagerGame._this._winGameInven != null || UIManagerGame._this._winMission != null ){
				_fullScreenType = 1;
			} else {
				_fullScreenType = 0;
			}
		}
	}

	/// <summary>
	/// The orthographic size is half the view height, so with the camera at y = -_screenCY the view
	/// spans y from -2*_screenCY up to 0; for _screenCY 240 that is -480 to 0.
	/// </summary>
	public void UICamera_Update()
	{
		_UICamera.orthographicSize = UIElement._screenCY;
		_UICamera.transform.position = new Vector3( UIElement._screenCX, -( UIElement._screenCY ), 0.0f );
		if ( _GUICamera != null ){
			_GUICamera.orthographicSize = _UICamera.orthographicSize;
			_GUICamera.transform.position = _UICamera.transform.position;
		}
	}

	/// <summary>
	/// Perspective camera 500 units above the origin looking straight down with a 100-degree field
	/// of view, drawing the main camera's layers at depth -2; _CameraBase must be set.
	/// </summary>
	public void PreLoadCamera_Create()
	{
		_usePreLoad = true;
		_PreLoadCamera = null;
		_PreLoadCameraHolder = null;

		_PreLoadCameraHolder = new GameObject();
		_PreLoadCameraHolder.transform.parent = gameObject.transform;
		_PreLoadCameraHolder.transform.position = new Vector3( 0.0f, 500.0f, 0.0f );
		_PreLoadCameraHolder.transform.localRotation = Quaternion.Euler( 90.0f, 0.0f, 0.0f );
		_PreLoadCameraHolder.AddComponent<Camera>();

		_cameraPreLoad = _PreLoadCameraHolder.AddComponent<CameraPreLoad>();
		_PreLoadCamera = _PreLoadCameraHolder.camera;
		_PreLoadCamera.name = "_cameraPreLoad";
		_PreLoadCamera.clearFlags = CameraClearFlags.Nothing;
		_PreLoadCamera.cullingMask = _CameraBase.camera.cullingMask;
		_PreLoadCamera.fieldOfView = 100.0f;
		_PreLoadCamera.depth = -2.0f;
		_PreLoadCamera.useOcclusionCulling = false;
		_PreLoadCamera.nearClipPlane = 1.0f;
	    _PreLoadCamera.farClipPlane = 1000.0f;
		_PreLoadCamera.rect = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
		_PreLoadCamera.renderingPath = RenderingPath.VertexLit;
	}

	public void PreLoadCamera_Update()
	{
		// Once the preload reports completion, its camera is destroyed, then unused assets are
		// unloaded and a full garbage collection is forced.
		if ( _usePreLoad && _cameraPreLoad._complete ){
			_usePreLoad = false;
			Destroy( _PreLoadCameraHolder );

			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}
	}

	public void AudioListener_Update()
	{
		_dTimeUpdate += gu._uiDeltaTime;
		_skipUpdate++;
		// Calls are skipped on a cycle by frame rate: below 30 fps the counter runs 0..4, skipping
		// one call in five; below 45 it runs 0..2, one in three; otherwise 0..1, every other call.
		// Without SceneBase._base nothing is skipped.
		if ( SceneBase._base != null ){
			if ( SceneBase._base._fps < 30.0f ){
				if ( _skipUpdate > 4.0f ) _skipUpdate = 0;
				if ( _skipUpdate == 0 ) return;
			} else if ( SceneBase._base._fps < 45.0f ){
				if ( _skipUpdate > 2 ) _skipUpdate = 0;
				if ( _skipUpdate == 0 ) return;
			} else {
				if ( _skipUpdate > 1 ) _skipUpdate = 0;
				if ( _skipUpdate == 0 ) return;
			}
		}

		float dTime = _dTimeUpdate;
		_dTimeUpdate = 0;

		if ( _audioListener && _audioListenerPosUpdate ){
			_audioListener.transform.localPosition = -_CameraZoom.localPosition;
		}

		// Example: volume 1.0, speed 1.0, dTime 0.1 gives 0.9; on reaching the 0.5 floor the
		// volume clamps there and the fade stops, or with _audioStop drops to 0 and the listener
		// pauses.
		if ( _audioListenerVolumeFade == 1 ){
			float curVal = GetVolume() - dTime * _audioListenerFadeSpeed;
			if ( _audioStop && curVal <= _audioListenerMinVolume ){
				_audioListenerVolumeFade = 0;
				SetVolume( 0.0f );
				AudioListener.pause = true;
			} else {
				if ( curVal <= _audioListenerMinVolume ){
					curVal = _audioListenerMinVolume;
					_audioListenerVolumeFade = 0;
				}
				SetVolume( curVal );
			}
		} else if ( _audioListenerVolumeFade == -1 ){
			// Example: 0.5 + 0.1 * 1.0 = 0.6, rising each call until clamped at
			// _audioListenerVolume, where the fade ends.
			float curVal = GetVolume() + dTime * _audioListenerFadeSpeed;
			if ( curVal >= _audioListenerVolume ){
				curVal = _audioListenerVolume;
				_audioListenerVolumeFade = 0;
			}
			SetVolume( curVal );
		}
	}

	/// <summary>
	/// A fullscreen window switches the scene camera off and closing it switches it back on; both
	/// refresh buttons.
	/// </summary>
	public void FullScreenWindow( bool FullScreen )
	{
		if ( GetCamera() != null ){
			if ( FullScreen ){
				GetCamera().Off();
			} else {
				GetCamera().On();
			}
		}

		BtnBase.AButtonUpdate( false );
	}

	/// <summary>
	/// Needs GetCamera to be non-null; sets ambient, hides the directional lights and applies the
	/// given fog and skybox.
	/// </summary>
	public void MainCameraLightDisable( Color newAmbient, bool fog, Color fogColor, float fogDensity, float fogEndDistance,
											FogMode fogMode, float fogStartDistance, Material skybox )
	{
		GetCamera().Off();
		gu.SetAmbient( newAmbient, (int)SaveData._optShader );
		foreach ( Light lit in _lights ){
			if ( lit != null ) lit.gameObject.SetActive(false);
		}
		RenderSettings.fog				= fog;
		RenderSettings.fogColor			= fogColor;
		RenderSettings.fogDensity		= fogDensity;
		RenderSettings.fogEndDistance	= fogEndDistance;
		RenderSettings.fogMode			= fogMode;
		RenderSettings.fogStartDistance	= fogStartDistance;
		RenderSettings.skybox			= skybox;

		BtnBase.AButtonUpdate( false );
	}

	/// <summary>
	/// Restores the scene's ambient and fixed fog values: fog off, linear, black, density 0.01,
	/// range 0 to 300, and no skybox.
	/// </summary>
	public void MainCameraLightEnable()
	{
		GetCamera().On();
		gu.SetAmbient( SceneBase._base._ambientLight, (int)SaveData._optShader );
		foreach ( Light lit in _lights ){
			if ( lit != null ) lit.gameObject.SetActive(true);
		}

		RenderSettings.fog				= false;
		RenderSettings.fogMode			= FogMode.Linear;
		RenderSettings.fogColor			= gu._colorBlack;
		RenderSettings.fogDensity		= 0.01f;
		RenderSettings.fogStartDistance	= 0.0f;
		RenderSettings.fogEndDistance	= 300.0f;
		RenderSettings.skybox			= null;

		BtnBase.AButtonUpdate( false );
	}

	/// <summary>
	/// Same camera, ambient and light switching as the two methods above, leaving fog and skybox
	/// untouched.
	/// </summary>
	public void MainCameraLightDisable( bool disable, Color newAmbient )
	{
		if ( disable ){
			GetCamera().Off();
			gu.SetAmbient( newAmbient, (int)SaveData._optShader );
			foreach ( Light lit in _lights ){
				if ( lit != null ) lit.gameObject.SetActive(false);
			}
		} else {
			GetCamera().On();
			gu.SetAmbient( SceneBase._base._ambientLight, (int)SaveData._optShader );
			foreach ( Light lit in _lights ){
				if ( lit != null ) lit.gameObject.SetActive(true);
			}
		}

		BtnBase.AButtonUpdate( false );
	}

	public void SetShadowType( int shadow, bool enforced )
	{
		// Unchanged values are ignored unless enforced; only 2 gives soft light shadows, and every
		// other value turns them off.
		if ( ! enforced && SaveData._optShadow == (byte)shadow ){
			return;
		}

		SaveData._optShadow = (byte)shadow;
		foreach ( Light lit in _lights ){
			if ( lit != null ) lit.shadows = ( (byte)SaveData._optShadow == 2 ? LightShadows.Soft : LightShadows.None );
		}

		// Lobby and inventory preview lights are updated only while their scenes are active.
		if ( scene_lobby._this != null ){
			if ( scene_lobby._this._sceneChar.gameObject.activeSelf ){
				foreach ( Light lit in scene_lobby._this._sceneChar._lights ){
					if ( lit != null ) lit.shadows = ( (byte)SaveData._optShadow == 2 ? LightShadows.Soft : LightShadows.None );
				}
			}
			if ( scene_lobby._this._sceneCreate.gameObject.activeSelf ){
				foreach ( Light lit in scene_lobby._this._sceneCreate._lights ){
					if ( lit != null ) lit.shadows = ( (byte)SaveData._optShadow == 2 ? LightShadows.Soft : LightShadows.None );
				}
			}
		}
		if ( UIManagerGame._this != null && UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven._sceneInven.gameObject.activeSelf ){
			foreach ( Light lit in UIManagerGame._this._winGameInven._sceneInven._lights ){
				if ( lit != null ) lit.shadows = ( (byte)SaveData._optShadow == 2 ? LightShadows.Soft : LightShadows.None );
			}
		}

		// Circle shadows apply for values 0 or 1 when option_win._support1 is set: 1 gives them to
		// every appeared character, 0 only to the player and removes them from others; lobby and
		// inventory previews always get them here.
		if ( (byte)SaveData._optShadow <= 1 && option_win._support1 ){
			foreach ( charBase chb in SceneGame._listChar ){
				if ( ! chb._isAppear ) continue;
				if ( (byte)SaveData._optShadow == 1 || ( (byte)SaveData._optShadow == 0 && chb.IsPlayer() ) ){
					chb.CreateShadowCircle();
				} else {
					chb.DestroyShadowCircle();
				}
			}
			
			if ( scene_lobby._this != null ){
				if ( scene_lobby._this._sceneChar._char != null ){
					foreach ( chooseChar ch in scene_lobby._this._sceneChar._char ){
						if ( ch._charBase != null ) ch._charBase.CreateShadowCircle();
					}
				}
				if ( scene_lobby._this._sceneCreate._charBase != null ){
					scene_lobby._this._sceneCreate._charBase.CreateShadowCircle();
				}
			}
			if ( UIManagerGame._this != null && UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven._sceneInven._charBase != null ){
				UIManagerGame._this._winGameInven._sceneInven._charBase.CreateShadowCircle();
			}
		} else {
			// Soft shadows or no circle support: circle shadows are removed from every character
			// and preview.
			foreach ( charBase chb in SceneGame._listChar ){
				chb.DestroyShadowCircle();
			}
			if ( scene_lobby._this != null ){
				if ( scene_lobby._this._sceneChar._char != null ){
					foreach ( chooseChar ch in scene_lobby._this._sceneChar._char ){
						if ( ch._charBase != null ) ch._charBase.DestroyShadowCircle();
					}
				}
				if ( scene_lobby._this._sceneCreate._charBase != null ){
					scene_lobby._this._sceneCreate._charBase.DestroyShadowCircle();
				}
			}
			if ( UIManagerGame._this != null && UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven._sceneInven._charBase != null ){
				UIManagerGame._this._winGameInven._sceneInven._charBase.DestroyShadowCircle();
			}
		}
	}
}
