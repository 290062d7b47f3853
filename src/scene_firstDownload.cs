/*
 * Runs the first-time asset download and only then hands over to the title or restarts the flow.
 * Awake fixes orientation, resolution and quality, loads the save data, and starts the bundle
 * loader directly when data is already downloaded. Otherwise LateUpdate waits two frames and warns
 * when the device is not on a local network. Once that warning is gone and fades have finished, it
 * starts the download behind an asset-load window. LateUpdate also decides when to leave, using
 * the shared SaveData._isDownload and wwwManager._gotoDownLoad flags.
 */
using UnityEngine;

public class scene_firstDownload : SceneBase
{
	public static scene_firstDownload _this;

	// etc
	private bool _SetClose;

	public bundleDownload _bundleDown;
	public bundleLoader _bundleLoader;
	public bool _downScreen;
	public bool _downSample;
	private int _frameInc;

	// ReTry Win
	public WinBase _prefabReTry;
	private reTry_win _reTryWin;
	/// <summary>
	/// Opens at most one retry window; a call while one exists, or with no prefab assigned, does
	/// nothing. LateUpdate passes 1 for the Escape key.
	/// </summary>
	public void CreateWin_ReTry(int type)
	{
		if (_reTryWin || !_prefabReTry) return;
		
		_reTryWin = (reTry_win)Instantiate(_prefabReTry);
		_reTryWin._type = type;
	}
	
	// AssetLoad Win
	public WinBase _prefabAssetLoad;
	private assetLoad_win _assetLoadWin;
	/// <summary>
	/// Same one-window guard as the retry window; the new window gets this scene as its _scene.
	/// </summary>
	public void CreateWin_AssetLoad()
	{
		if (_assetLoadWin || !_prefabAssetLoad) return;
		
		_assetLoadWin = (assetLoad_win)Instantiate(_prefabAssetLoad);
		_assetLoadWin._scene = this;
	}

	// Wifi Win
	public WinBase _prefabWifi;
	private wifi_win _wifiWin;
	public void CreateWin_Wifi()
	{
		if (_wifiWin || !_prefabWifi) return; 
		
		_wifiWin = (wifi_win)Instantiate(_prefabWifi);
	}

	// FadeWin (FadeOut Textrue)
	public WinBase _prefabFadeWin;
	[System.NonSerialized] public fadeWin _fadeWin;
	/// <summary>
	/// Has no duplicate guard: each call instantiates another fade window and overwrites _fadeWin.
	/// Returns null when no prefab is assigned.
	/// </summary>
	public fadeWin CreateWin_FadeOut(Color color, UILayer Layer, fadeWin.FadeOutFunc FadeOutFunc, float fadeTime = 6f)
	{
		if (!_prefabFadeWin) return null;
		
		_fadeWin = (fadeWin)Instantiate(_prefabFadeWin);
		_fadeWin.FadeOut(color, fadeTime, Layer, FadeOutFunc);
		return _fadeWin;
	}

	// Awake
	private void Init()
	{
		// GLES2 의 522 가는 고해상도에서 세로 안깨짐, 가로 틀어짐 기종만 해상도 다운 시킨다.
		UIElement._realScreenW = Screen.width;
		UIElement._realScreenH = Screen.height;

		// width follows the resolution requested below rather than rereading Screen.width, so the
		// quality check at the end sees the lowered width.
		int width = Screen.width;
		// Limits auto-rotation to the two landscape orientations.
		if (Screen.orientation != ScreenOrientation.AutoRotation)
		{
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		
		if (_downScreen)
		{
			option_win.GetSystemInfo();
			// Each branch that lowers resolution maps four exact screen sizes to smaller ones on
			// non-tablets and leaves any other size alone. Example: a 1920x1080 phone here is set
			// to 1280x720 and width becomes 1280.
			if (option_win._deviceType == gpuType.adreno320eu && !option_win._tablet && option_win._deviceVer != null)
			{
				if (Screen.width == 2560 && Screen.height == 1440)
				{
					uim.ScreenSetResolution(1920, 1080);
					width = 1920;
				}
				else if (Screen.width == 1920 && Screen.height == 1080)
				{
					uim.ScreenSetResolution(1280, 720);
					width = 1280;
				}
				else if (Screen.width == 1280 && Screen.height == 736)
				{
					uim.ScreenSetResolution(800, 460);
					width = 800;
				}
				else if (Screen.width == 1280 && Screen.height == 720)
				{
					uim.ScreenSetResolution(800, 450);
					width = 800;
				}
			}
			else if (option_win._deviceType == gpuType.powerVR && !option_win._tablet && option_win._deviceVer != null &&
					 (option_win._deviceVer == "520" || option_win._deviceVer == "sgx520" ||
					 option_win._deviceVer == "530" || option_win._deviceVer == "sgx530" ||
					 option_win._deviceVer == "531" || option_win._deviceVer == "sgx531" ||
					 option_win._deviceVer == "535" || option_win._deviceVer == "sgx535" ||
					 option_win._deviceVer == "540" || option_win._deviceVer == "sgx540" ||
					 option_win._deviceVer == "545" || option_win._deviceVer == "sgx545" ||
					 option_win._deviceVer == "543" || option_win._deviceVer == "sgx543" ||
					 option_win._deviceVer == "543mp" || option_win._deviceVer == "sgx543mp" ||
					 option_win._deviceVer == "544" || option_win._deviceVer == "sgx544" ||
					 option_win._deviceVer == "544mp" || option_win._deviceVer == "sgx544mp") )
			{
				if (Screen.width == 2560 && Screen.height == 1440)
				{
					uim.ScreenSetResolution(1920, 1080);
					width = 1920;
				}
				else if (Screen.width == 1920 && Screen.height == 1080)
				{
					uim.ScreenSetResolution(1280, 720);
					width = 1280;
				}
				else if (Screen.width == 1280 && Screen.height == 736)
				{
					uim.ScreenSetResolution(800, 460);
					width = 800;
				}
				else if (Screen.width == 1280 && Screen.height == 720)
				{
					uim.ScreenSetResolution(800, 450);
					width = 800;
				}
    		}
			else if (option_win._deviceType == gpuType.mali && !option_win._tablet && option_win._deviceVer != null)
			{
			}
			else if (option_win._deviceType == gpuType.undef && !option_win._tablet)
			{
				if (Screen.width == 2560 && Screen.height == 1440)
				{
					uim.ScreenSetResolution(1920, 1080);
					width = 1920;
				}
				else if (Screen.width == 1920 && Screen.height == 1080)
				{
					uim.ScreenSetResolution(1280, 720);
					width = 1280;
				}
				else if (Screen.width == 1280 && Screen.height == 736)
				{
					uim.ScreenSetResolution(800, 460);
					width = 800;
				}
				else if (Screen.width == 1280 && Screen.height == 720)
				{
					uim.ScreenSetResolution(800, 450);
					width = 800;
				}
			}
		}
		
		if (_downSample)
		{
	        // Example: 512 MB of memory, or a width lowered to 800, gives quality level 1. A
	        // 1280-wide device with 1 GB gives level 0, which is set only when not already active.
	        if (SystemInfo.systemMemorySize < 768 || width < 1024)
	        {
	            QualitySettings.SetQualityLevel(1, true);
	        }
	        else
	        {
	            if (QualitySettings.GetQualityLevel() != 0)
	            {
	                QualitySettings.SetQualityLevel(0, true);
	            }
	        }
		}
	}
	
	// Awake
	private void Awake()
	{
		_this = this;
		
		Init();
		SetCloseFunc(CloseWinImmFunc);
		    
	    Awake_SceneBase(false, false);
		_GUIDrawBase = this;
		
		_fadeSpeed = 8.0f;
				
		gu._curFixedUpdate = 0.025f;

		// 저장데이터 "_isDownload" 로드
		SaveData.Load();
		// With data already downloaded and no re-download requested, the fade-in is skipped and
		// the bundle loader starts now, but only if it reports _ignDependObjects.
		if (SaveData._isDownload && !wwwManager._gotoDownLoad)
		{
			_FadeIn = false;
			
			if (_bundleLoader != null && _bundleLoader._ignDependObjects) 
			{
				_bundleLoader.gameObject.SetActive(true);
				_bundleLoader.Init();
			}
		}
	}

	// Start
	private void Start()
	{
		Init_SceneBase();

		// GUI Setting
		_DrawType = BtnDrawType.GUI;
		_PosSize.x = 0.0f;
		_PosSize.y = 0.0f;
		_PosSize.width = (float)Screen.width;
		_PosSize.height = (float)Screen.height;

		// Without a download component the scene goes straight to the title and disables itself so
		// LateUpdate stops running.
		if (_bundleDown == null)
		{			
			Application.LoadLevel("scene_title");
			enabled = false;
		}
	}

	// LateUpdate
	private void LateUpdate()
	{
		// 취소 키 처리
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CreateWin_ReTry(1); // BackKey
		}
		
		if (!SaveData._isDownload)
		{
			// 2 frame 대기 (초기화 구동)
			_frameInc ++;
			// Wifi Win
			if (_frameInc == 2)
			{
				// Any connection other than a local network, including none, opens the Wifi
				// warning once, on the second frame.
				if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
				{
					CreateWin_Wifi();
				}
			}
			
			// DownLoad Bundle of List - 1frame 이상 (초기화 비동기 구동)
			if (_frameInc >= 2 && _bundleDown != null && _bundleDown._ignDependObjects && _pRate == float.MinValue)
			{
				// Waits until the Wifi window was never opened or is closing.
				if ( (_wifiWin == null || _wifiWin._IsStClose) ) // Not Wifi Win (Close)
				{
					// "AssetLoad Win" Start
					if (_assetLoadWin == null && _FadeCross == 0) // FadeOut 끝난후 Asset Load 가 안됨, 강제종료. 다시기기는 해상도 변경후 복구가 안돼어서 처리했음.
					{
						CreateWin_AssetLoad();
						
						_pRate = 0.0f;
						_bundleDown.Init();
					}
				}
			}
		}

		// 종료 처리
		if (!_SetClose)
		{
			// Leaving is only considered when there is no bundle loader to wait for, or a
			// re-download is requested.
			if (_bundleLoader == null || wwwManager._gotoDownLoad)
			{
				// 다운로드가 완전히 끝났을시.
				if (SaveData._isDownload ||
					(_assetLoadWin != null && _assetLoadWin._IsStClose && _assetLoadWin.GetFadeAdv() > 0.5f)) // AssetLoad 완료하고 설치
				{
					_SetClose = true;
					
					// Undoes the 0.025 fixed step set in Awake and restores the original
					// background loading priority.
					gu._curFixedUpdate = 1.0f / 60.0f;
					if(gu._orgPriority != gu._loadPriority) 
					{
						Application.backgroundLoadingPriority = gu._orgPriority;
					}

					// The normal path goes through CloseWin, for which Awake registered
					// CloseWinImmFunc. On a re-download the flag is cleared and scene_first
					// restarts the flow.
					if (!wwwManager._gotoDownLoad)
					{
						CloseWin();
					}
					else
					{
						SaveData._isDownload = false;
						Application.LoadLevel("scene_first");
					}
				}
			}
		}
	}

	// CloseWinImmFunc
	private void CloseWinImmFunc()
	{
		Application.LoadLevel("scene_title");
	}

	// OnDestroy
	private void OnDestroy()
	{
		_GUIDrawBase = null;
        // Another instance may already own _this; it is cleared only while it still refers to this
        // one.
        if (_this != this)   return;
		
		_this = null;
	}

	// OnGUI
	private void OnGUI()
	{
		if (!_Show) return; 
		
		// The scene draws its GUI only while nothing has been downloaded.
		if (!SaveData._isDownload)
		{
			GUIDrawSceneBase();
		}
	}
}
