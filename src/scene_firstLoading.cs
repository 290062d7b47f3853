/*
 * Shows the loading screen after the download. It takes its background, logo and progress-bar
 * textures from the "title" bundle when that bundle is loaded and draws them scaled to the screen.
 * It then either loads scene_lobby additively in the background or waits for a bundle loader. The
 * static _Progress tells other code which stage the scene is in. Once SetEndLoadAdditive moves it
 * to -1, LateUpdate counts down frames and time before closing. It then either saves the
 * downloaded flag or fades to black and restarts scene_first for a re-download.
 */
using UnityEngine;
using System.Collections;

public class scene_firstLoading : SceneBase
{
	public static scene_firstLoading _this;
	
	private static int _Progress;
	/// <summary>
	/// _Progress is 1 while loading, -1 after SetEndLoadAdditive, -2 once closing starts, and 0
	/// after CloseWinImmFunc.
	/// </summary>
	public static int GetProgress()
	{
		return _Progress;
	}
	/// <summary>
	/// Ignored when no instance exists; otherwise -1 starts the close countdown in LateUpdate and
	/// stops DrawItem's animation.
	/// </summary>
	public static void SetEndLoadAdditive()
	{
	    if (!_this)   return;
		
		_Progress = -1;
	}

	/// <summary>
	/// Closing needs both at least four LateUpdate calls and 0.25 seconds of UI time after
	/// _Progress reaches -1. Example: at 60 fps the count reaches 0 after 4 frames, but the time
	/// needs about 15 frames, so the time decides.
	/// </summary>
	private int _CloseCountDown = 4;
	private float _CloseCountTime = 0.25f;
	/// <summary>
	/// Reduced by DrawItem; until it reaches 0, DrawItem draws nothing and the close countdown does
	/// not run.
	/// </summary>
	private float _startNotDrawTime = 1f;
	private float _curProgress;
	
	// etc
	private bool _SetLoading;
	private bool _SetClose;
	
	private AsyncOperation _AsyncLoad;

	// Flare
	private float _flareEnd;
	
	// UI Scale
	private	float _UIScale128;
	
	// etc
	private bool _dontDestroyCam;

	public bundleLoader _bundleLoader;
	 
	// Loading Animation
	private int _curAni;
	private float _curTime;
	public Texture[] _aniTex;
	public popupEffect _prefabLoading;
	private popupEffect _loadingEffect;
	
	// BG
	private float _r1;
	private float _r2;
	private float _cx;
	private float _cy;
	public Texture _texBG;
	public Texture _texName;
	public Texture _texChar;
	public Texture _texMark;
	public Texture _texAge;
	public Vector2 _vName;
	public Vector2 _vChar;
	public Vector2 _vMark;
	public Vector2 _vAge;
	
	// Bar
	public Texture _barB;
	public Texture _barF1;
	public Texture _barF2;
	public Vector2 _vBar;
	
	// etc
	public GameObject _cameraBG;
	
	// BundleName	
	public bundleEleName _texBGName;
	public bundleEleName _texNameName;
	public bundleEleName _texCharName;
	public bundleEleName _texMarkName;
	public bundleEleName _texAgeName;
	public bundleEleName _barBName;
	public bundleEleName _barF1Name;
	public bundleEleName _barF2Name;

	// Fadle Win
	public WinBase _prefabFadeWin;
	[System.NonSerialized] public fadeWin _fadeWin;
	private fadeWin CreateWin_FadeOut(Color color, UILayer Layer, fadeWin.FadeOutFunc FadeOutFunc, float fadeTime = 6f)
	{
		if (!_prefabFadeWin) return null;
		
		_fadeWin = (fadeWin)Instantiate(_prefabFadeWin);
		_fadeWin.FadeOut(color, fadeTime, Layer, FadeOutFunc);
		return _fadeWin;
	}
	
	// Awake
	private void Awake()
	{
		_this = this;
		
		SetCloseFunc(CloseWinImmFunc);
	    
	    Awake_SceneBase(false, false);
		_GUIDrawBase = this;
		
		SetDrawFunc(DrawItem);
		
		_fadeSpeed = 2.0f;
		
		_Progress = 1;
		StartProgress(250);
		
		// Texture Load
		if (wwwManager.IsLoaded("title")) 
		{
			// Each texture is replaced from its bundle when bundle loading is on or no texture was
			// assigned, and only if its bundle name is valid. Nothing here runs unless the "title"
			// bundle is loaded.
			if (_isBundleLoad || _texBG == null)
			{
				if (_texBGName != null && _texBGName.IsValid()) 
				{
					_texBG = (Texture)wwwManager.Load(_texBGName.GetBundle(_defBundle), _texBGName._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _texName == null)
			{
				if (_texNameName != null && _texNameName.IsValid()) 
				{
					_texName = (Texture)wwwManager.Load(_texNameName.GetBundle(_defBundle), _texNameName._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _texChar == null)
			{
				if (_texCharName != null && _texCharName.IsValid()) 
				{
					_texChar = (Texture)wwwManager.Load(_texCharName.GetBundle(_defBundle), _texCharName._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _texMark == null)
			{
				if (_texMarkName != null && _texMarkName.IsValid()) 
				{
					_texMark = (Texture)wwwManager.Load(_texMarkName.GetBundle(_defBundle), _texMarkName._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _texAge == null)
			{
				if (_texAgeName != null && _texAgeName.IsValid()) 
				{
					_texAge = (Texture)wwwManager.Load(_texAgeName.GetBundle(_defBundle), _texAgeName._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _barB == null)
			{
				if (_barBName != null && _barBName.IsValid()) 
				{
					_barB = (Texture)wwwManager.Load(_barBName.GetBundle(_defBundle), _barBName._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _barF1 == null)
			{
				if (_barF1Name != null && _barF1Name.IsValid()) 
				{
					_barF1 = (Texture)wwwManager.Load(_barF1Name.GetBundle(_defBundle), _barF1Name._name, wwwLoadType.Texture); 
				}
			}
			if (_isBundleLoad || _barF2 == null)
			{
				if (_barF2Name != null && _barF2Name.IsValid()) 
				{
					_barF2 = (Texture)wwwManager.Load(_barF2Name.GetBundle(_defBundle), _barF2Name._name, wwwLoadType.Texture); 
				}
			}
		}
		
		// The slower fixed step lasts while loading; closing sets it back to 1/60.
		gu._curFixedUpdate = 0.025f;
	}

	// Start
	private void Start()
	{
		Init_SceneBase();

		// GUI Setting
		_DrawType = BtnDrawType.GUI;
		// Clearing _texAge here, after Awake may have loaded it, makes DrawButton skip that
		// texture.
		_texAge = null;
		_PosSize.x = 0.0f;
		_PosSize.y = 0.0f;
		_PosSize.width = (float)Screen.width;
		_PosSize.height = (float)Screen.height;
				
		// BG
		_cx = _PosSize.x + _PosSize.width * 0.5f;
		_cy = _PosSize.y + _PosSize.height * 0.5f;
		// _r1 fits the background to the screen width; _r2 grows for screens taller than 16:9,
		// capped at 1.2. Example: 1280x800 gives 0.625/0.5625 ≈ 1.11; 1024x768 gives 1.33, capped
		// to 1.2.
		_r1 = Screen.width / (0.5f + _texBG.width);
		_r2 = ((float)Screen.height / (float)Screen.width) / (9.0f/16.0f);
		// Only the cap is conditional; the multiplication by _r1 always runs.
		if (_r2 > 1.2f) _r2 = 1.2f; _r2 *= _r1;
		
		// Adding the bar's own height keeps the whole bar above the bottom edge once the offset is
		// turned into a top-based y below.
		_vBar.y += _barB.height;
		
		// x offsets use the UI scale, while the name and character y offsets follow the screen
		// height ratio.
		if (SetCurUIScale())
		{
			_vName.x = GetUIScale(_vName.x);
			_vName.y = Mathf.Round(_vName.y * UIElement._screenRatioH);
			
			_vChar.x = GetUIScale(_vChar.x);
			_vChar.y = Mathf.Round(_vChar.y * UIElement._screenRatioH);
			
			_vMark.x = GetUIScale(_vMark.x);
			_vMark.y = GetUIScale(_vMark.y);
			
			_vAge.x = GetUIScale(_vAge.x);
			_vAge.y = GetUIScale(_vAge.y);
			
			_vBar.x = GetUIScale(_vBar.x);
			_vBar.y = GetUIScale(_vBar.y);
		}
		
		// Mark and bar offsets are distances from the bottom edge; these lines turn them into
		// top-based y values.
		_vMark.y = _PosSize.height - _vMark.y;
		_vBar.y = _PosSize.height - _vBar.y;
		
		// Example: a UI scale of 1 gives 0.625, which sets the bar height and how far the bar head
		// grows.
		_UIScale128 = _CurUIScale * 80.0f / 128.0f;
	}

	// LateUpdate
	private void LateUpdate()
	{
		// Bundle Load
		if (_bundleLoader == null)
		{
			// Starts the additive lobby load once, and only after the fade has finished.
			if (!_SetLoading && _FadeCross == 0) // FadeOut 다 끝나면 Load, Bundle 1st Level 은 4fr 걸림. Texture & Prefab 이 사용 될 수 있기 때문에.
			{
				_SetLoading = true;
				StartCoroutine(AsyncLoading());
			}
		}
		else 
		{
			// BundleLoader IgnoreDependencies Bundle Download Complete
			if (_bundleLoader._ignDependObjects && _pRate == float.MinValue && _FadeCross == 0)
			{
				_pRate = 0.0f;
				_bundleLoader.Init();
			}
		}
		
		if (!_SetClose)
		{
			{
				// wwwManager._gotoDownLoad skips the countdown and closes at once.
				if ((_CloseCountDown <= 0 && _CloseCountTime <= 0f) || wwwManager._gotoDownLoad)
				{
					_SetClose = true;
					
					_Progress = -2;
					
					gu._curFixedUpdate = 1.0f / 60.0f;
					if(gu._orgPriority != gu._loadPriority) 
					{
						Application.backgroundLoadingPriority = gu._orgPriority;
					}

					if (!wwwManager._gotoDownLoad)
					{
						CloseWin();
						
						// The downloaded flag is saved only when it changes.
						if(!SaveData._isDownload) 
						{
							SaveData._isDownload = true;
							SaveData.Save(false, false);
						}
					}
					else
					{
						// tmp dest for oom
						if (_bundleLoader != null)
						{
							// The bundle loader is switched off before the fade; when the fade
							// ends, CloseWinImmFunc unloads the bundles and restarts scene_first.
							_bundleLoader.gameObject.SetActive(false);
						}
						
						CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, CloseWinImmFunc, _fadeSpeed);
					}
				}
			}
		}
		
		if (_Progress == -1)
		{
			// The countdown starts only after the initial no-draw delay has passed.
			if(_startNotDrawTime <= 0) {
				_CloseCountDown --;
				_CloseCountTime -= gu._uiDeltaTime;
			}
		}
	}

	// CloseWin : Imm
	private void CloseWinImmFunc() 
	{
		// Called at the end of the fade and registered in Awake as the scene's close function.
		_Progress = 0;
		StopProgress();
		
		if (wwwManager._gotoDownLoad)
		{
			_dontDestroyCam = true;
			SaveData._isDownload = false;
			
			// A re-download unloads every bundle before scene_first restarts the download flow;
			// the normal path releases only the "title" bundle.
			wwwManager.UnLoadBundleAll(true);
			
			Application.LoadLevel("scene_first");
		}
		else
		{
			wwwManager.UnLoadBundle("title");
		}
	}

	// OnDestroy
	private void OnDestroy()
	{
		// _cameraBG survives only when a flow leaving this scene has set _dontDestroyCam.
		if (_cameraBG != null && !_dontDestroyCam) DestroyImmediate(_cameraBG);
		
		_GUIDrawBase = null;
		
        if (_this != this)   return;
		
		_this = null;
	}
	
	// LoadLobbyScene
	public static void LoadLevel_SceneLobby(bool imm)
	{
		// The immediate path keeps the background camera for the lobby load; the other path
		// creates a loading scene for scene_lobby.
		if (imm)
		{
			if (_this != null)
			{
				_this._dontDestroyCam = true;
			}
			
			scene_loading.LoadLobby();
		}
		else
		{
			scene_loading.Create("scene_lobby");
		}
	}
	
	// LoadLevelAdditiveAsync	
	private IEnumerator AsyncLoading() 
	{
		if(gu._orgPriority != gu._loadPriority) 
		{
			// The loading priority raised here is set back to gu._orgPriority when the scene
			// closes.
			Application.backgroundLoadingPriority = gu._loadPriority;
		}
					
		_AsyncLoad = Application.LoadLevelAdditiveAsync("scene_lobby");
		yield return _AsyncLoad;
	}
	
	// Draw Item
	// BackGround : Default Texture
	public void DrawItem(bool Draw)
	{
		if (!Draw) return;

		_startNotDrawTime -= gu._uiDeltaTime;
		// Nothing is drawn during the first second; after _Progress reaches -1 the loading effect
		// is closed instead.
		if (_startNotDrawTime > 0.0f) return;

		if (_Progress <= -1)
		{
			if (_loadingEffect != null) _loadingEffect.Close();
			return;
		}

		// Loading Animation
		_curTime += gu._uiDeltaTime;
		// The animation advances one texture every half second and wraps to 0; with an empty array
		// it stays at 0 and nothing is drawn.
		if (_curTime > 0.5f)
		{
			_curTime = 0;
			_curAni ++;
			if (_curAni >= _aniTex.Length)
			{
				_curAni = 0;
			}
		}

		if (_aniTex.Length > 0)
		{
			// Centres the current texture 60 units from the left and from the bottom of the UI
			// screen.
			float x = 60.0f - _aniTex[_curAni].width * 0.5f;
			float y = UIElement._screenH - 60.0f - _aniTex[_curAni].height * 0.5f;
			gu.DrawTexture(_aniTex[_curAni], x, y, _CurColor, true, _UsingViewport);
		}
		
		// The effect is created once and closed by the check above when _Progress drops to -1 or
		// lower.
		if (_loadingEffect == null && _prefabLoading != null) 
		{
			_loadingEffect = (popupEffect)Instantiate(_prefabLoading);
			_loadingEffect.Init2(65.0f, 440.0f);
		}
	}
	
	 	// Draw Indicator 
	public void DrawIndicator(Texture bar, float  x, float y,  float r,  float pos, float scale, Color color, bool viewPort)
	{
		// Draws nothing for a zero or negative ratio, a nearly transparent color or a missing
		// texture. r is capped at 1 and multiplied by pos, the full bar width, so r 0.5 with pos
		// 600 draws a 300-wide strip.
		if (r <= 0) return;
		if (color.a < 1.0f / 255.0f) return;
		if (!bar) return;

		if (r > 1.0f) r = 1.0f;
		float width = r * pos; 
		if (width < 0.0f) width = 0.0f;
			
		Rect posV = new Rect(x, y, width, bar.height * scale);
		gu.DrawTexture(bar, posV, color, true, viewPort);
	}
	
	// Draw Indicator 
	public void DrawIndicator(Texture bar, Texture barP, float  x, float y,  float r,  float pos, float scale, Color color, bool viewPort)
	{
		if (r <= 0) return;
		if (color.a < 1.0f / 255.0f) return;
		if (!bar) return;

		if (r > 1.0f) r = 1.0f;
		float width = r * pos; 
		if (width < 0.0f) width = 0.0f;
		
		Rect posV = new Rect(x, y, width, bar.height * scale);
		
		if (width > 0.0f)
		{
			gu.DrawTexture(bar, posV, color, true, viewPort);
		}
		
		// A full bar fades the head out at 5 per second. Otherwise it fades back in to 1, and
		// after that the caller's alpha is used unchanged.
		if (r >= 1.0f)
		{
			_flareEnd -= gu._uiDeltaTime * 5f;
			if (_flareEnd < 0.0f) _flareEnd = 0.0f;
			color.a = _flareEnd;
		}
		else
		{
			if (_flareEnd < 1.0f)
			{
				_flareEnd += gu._uiDeltaTime * 5f;
				if (_flareEnd > 1.0f) _flareEnd = 1.0f;
				color.a = _flareEnd;
			}
		}

		// The head texture is centred on the filled edge and grown on every side by _curForce ×
		// _UIScale128.
		Rect posVF = new Rect(x + width, y, barP.width * scale, barP.height * scale);
		posVF.x -= posVF.width * 0.5f;
		float f = _curForce * _UIScale128;
		posVF.x -= f;
		posVF.y -= f;
		posVF.width += f * 2f;
		posVF.height += f * 2f;
		
		gu.DrawTexture(barP, posVF, color, true, viewPort);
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
		if (_dontDestroyCam) return;
		
		gu.DrawTextureC(_texBG, _cx, _cy, _r1, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(_texChar, _vChar.x, _vChar.y, _r2, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(_texName, _vName.x, _vName.y, _r2, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(_texMark, _vMark.x, _vMark.y, _r2, _CurColor, true, _UsingViewport);
		
		if (_texAge != null)
		{
			gu.DrawTextureC(_texAge, _vAge.x, _vAge.y, _r1, _CurColor, true, _UsingViewport);
		}
		
		base.DrawButton();

		long curLen = 0;
		long maxLen = 0;
		if (_bundleLoader != null)
		{
			bool complete = _bundleLoader.GetProgress(ref curLen, ref maxLen);
			// Bundle progress fills the first half: complete gives 0.5, 30 of 60 bytes gives 0.25,
			// and a total of 0 gives 0.
			_curProgress = complete ? 1.0f : maxLen != 0 ? (float)((double)curLen / (double)maxLen) : 0.0f;
			_curProgress *= 0.5f;
		}
		
		// The bar appears once loading has started, either through _pRate leaving float.MinValue
		// or through the async lobby load.
		if (_pRate != float.MinValue || _AsyncLoad != null) 
		{
			float w = _CurPS.width - _vBar.x * 2;
			DrawIndicator(_barB, _vBar.x, _vBar.y, 1.0f, w, _UIScale128, _CurColor, _UsingViewport);
								
			// tmp keeps _pRate from before this frame's update, so the bar follows async progress
			// one frame late; _pRate only ever rises.
			float tmp = _pRate;
			if (_AsyncLoad != null && _AsyncLoad.progress > _pRate)
			{
				_pRate = _AsyncLoad.progress;
			}
					
			if (tmp > 0.01f) 
			{
				// Mathf.Lerp clamps its factor, so while closing the factor 4 jumps straight to
				// tmp; otherwise half of the gap is closed each frame. With a bundle loader,
				// _curProgress was reset from it above, so each frame starts from the bundle
				// value.
				_curProgress = Mathf.Lerp(_curProgress, tmp, (_SetClose) ? 0.5f * 8f : 0.5f);
				if (_curProgress > tmp) _curProgress = tmp;
				// Scaling by 1.05 means progress of about 0.953 or more already fills the bar and
				// fades out its head.
				DrawIndicator(_barF1, _barF2, _vBar.x, _vBar.y, _curProgress * 1.05f, w, _UIScale128, _CurColor, _UsingViewport);
			}
		}
	}
}
