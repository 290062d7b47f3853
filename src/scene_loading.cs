using UnityEngine;

/// <summary>
/// Loading scene, the scene "scene_loading". Every zone is entered through it, and every return to
/// the lobby that is not immediate. Create loads this scene and the instance then covers the screen,
/// closes what it replaces and loads the target scene additively. The loaded scene reports that it
/// is set up through SetEndLoadAdditive (scene_lobby when it starts, netPeer when our own arrival
/// on the stage comes back, SceneGame for solo play and the tutorial); without the network the
/// loading ends by itself once the scene has loaded. Then the loading fades out and closes.
/// </summary>
public class scene_loading : SceneBase
{
	public static scene_loading _this;

	/// <summary>
	/// Progress states, as in scene_firstLoading: 1 from Create until the loaded scene has called
	/// SetEndLoadAdditive, -1 after that, -2 while the loading closes, and 0 once it has closed (or
	/// when nothing loads).
	/// </summary>
	private static int _Progress;
	public static int GetProgress()
	{
		return _Progress;
	}
	// True from Create until the loading scene has closed.
	public static bool IsLoading()
	{
		return _Progress != 0;
	}
	public static void SetEndLoadAdditive()
	{
		// The call has no effect when no instance exists.
		if (!_this)   return;

		_Progress = -1;
	}

	// What the next loading scene loads, handed from Create to its Awake.
	private static string _nextSceneName;
	private static WinBase _nextWin;
	private static bool _nextDisable;

	/// <summary>
	/// Loads the scene of a zone level. The loading scene comes on top of the current one (loaded
	/// additively); win is the window it replaces (the lobby or game scene, whose objects the caller
	/// has gathered, or the fade left over the screen) and is closed once the loading covers the
	/// screen. disable is netPeer._disable: with no network, no stage arrival ends the loading.
	/// </summary>
	public static void Create(WinBase win, int zoneProtoID, bool disable = false)
	{
		protoZone zone = gProto._this.GetProtoZone(zoneProtoID);

		_nextSceneName = zone.GetSceneName(zoneProtoID);
		_nextWin = win;
		_nextDisable = disable;

		_Progress = 1;
		Application.LoadLevelAdditiveAsync("scene_loading");
	}

	/// <summary>
	/// Loads a scene by name (the lobby, on the way back from a game). The loading scene replaces
	/// everything but the objects kept across loads, and then loads that scene additively.
	/// </summary>
	public static void Create(string sceneName)
	{
		_nextSceneName = sceneName;
		_nextWin = null;
		_nextDisable = false;

		_Progress = 1;
		Application.LoadLevel("scene_loading");
	}

	/// <summary>
	/// Goes back to the lobby at once, with no loading screen: the lobby scene replaces everything
	/// but the objects kept across loads, a loading scene included.
	/// </summary>
	public static void LoadLobby()
	{
		_Progress = 0;
		Application.LoadLevel("scene_lobby");
	}

	/// <summary>
	/// After progress reaches -1 and the scene has loaded, closing waits at least 4 frames and
	/// 0.25 s of UI time with the screen still covered.
	/// </summary>
	private int _CloseCountDown = 4;
	private float _CloseCountTime = 0.25f;

	private string _sceneName;
	private WinBase _win;
	private bool _disable;

	// etc
	private bool _SetLoading;
	private bool _SetClose;
	private float _curProgress;

	private AsyncOperation _AsyncLoad;

	// BG
	public Texture _texBG;

	// Bar: _vBar.x is the margin on each side, _vBar.y the offset of the bar's top from the bottom.
	public Texture _barB;
	public Texture _barF;
	public Vector2 _vBar;

	// Awake
	private void Awake()
	{
		_this = this;

		_sceneName = _nextSceneName;
		_win = _nextWin;
		_disable = _nextDisable;
		_nextWin = null;

		SetCloseFunc(CloseWinImmFunc);

		Awake_SceneBase(false, false);
		_GUIDrawBase = this;

		_fadeSpeed = 2.0f;

		_Progress = 1;
		StartProgress();
	}

	// Start
	private void Start()
	{
		Init_SceneBase();

		// GUI Setting
		_DrawType = BtnDrawType.GUI;
		_PosSize.x = 0.0f;
		_PosSize.y = 0.0f;
		_PosSize.width = Screen.width;
		_PosSize.height = Screen.height;
	}

	// LateUpdate
	private void LateUpdate()
	{
		// A loading scene that a newer one has replaced only finishes its close.
		if (_this != this) return;

		// Once the fade-in covers the screen, the window it replaces is closed, and so is the fade
		// that the zone select left over the screen for the load.
		if (!_SetLoading && _FadeCross == 0)
		{
			_SetLoading = true;

			if (_win) _win.CloseWin();
			if (netPeer._this != null && netPeer._this._fadeOutLoadGame != null)
			{
				if (netPeer._this._fadeOutLoadGame != _win) netPeer._this._fadeOutLoadGame.CloseWin();
				netPeer._this._fadeOutLoadGame = null;
			}
		}

		// The scene loads once the window it replaces is gone.
		if (_SetLoading && _AsyncLoad == null && !_win)
		{
			_AsyncLoad = Application.LoadLevelAdditiveAsync(_sceneName);
		}

		if (_AsyncLoad == null || !_AsyncLoad.isDone) return;

		// Without the network nothing reports the stage arrival, so the load itself ends the loading.
		if (_disable && _Progress == 1)
		{
			_Progress = -1;
		}

		if (!_SetClose && _Progress == -1)
		{
			_CloseCountDown --;
			_CloseCountTime -= gu._uiDeltaTime;

			if (_CloseCountDown <= 0 && _CloseCountTime <= 0f)
			{
				_SetClose = true;

				_Progress = -2;

				CloseWin();
			}
		}
	}

	// CloseWin : Imm
	private void CloseWinImmFunc()
	{
		if (_this != this) return;

		_Progress = 0;
		StopProgress();
	}

	// OnDestroy
	private void OnDestroy()
	{
		if (_GUIDrawBase == this) _GUIDrawBase = null;

		if (_this != this)   return;

		// A loading scene that goes with a level load, before its close, ends the loading too.
		_this = null;
		_Progress = 0;
	}

	// Draw Do Not Delete!!
	private void OnGUI()
	{
		if (!_Show) return;

		GUIDrawSceneBase();
	}

	// DrawButton
	public override void DrawButton()
	{
		gu.DrawTexture(_texBG, new Rect(0.0f, 0.0f, _PosSize.width, _PosSize.height), _CurColor, true, _UsingViewport);

		base.DrawButton();

		// The bar eases towards the load's progress, and is full once the load has ended.
		float rate = 0.0f;
		if (_AsyncLoad != null) rate = _AsyncLoad.progress;
		if (_Progress < 0) rate = 1.0f;
		_curProgress = Mathf.Lerp(_curProgress, rate, 0.5f);

		float w = _PosSize.width - _vBar.x * 2f;
		float y = _PosSize.height - _vBar.y;
		DrawIndicator(_barB, _vBar.x, y, w);
		DrawIndicator(_barF, _vBar.x, y, _curProgress * w);
	}

	// Draw Indicator
	private void DrawIndicator(Texture bar, float x, float y, float width)
	{
		if (!bar) return;
		if (width <= 0.0f) return;

		gu.DrawTexture(bar, new Rect(x, y, width, bar.height), _CurColor, true, _UsingViewport);
	}
}
