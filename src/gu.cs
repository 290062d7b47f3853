/*
 * Static helpers shared across a Unity client, working as one global state bag. They cover
 * fixed-point short conversions, shared colors and scratch values, per-frame time keeping, touch
 * and mouse polling, immediate-mode texture and text drawing, item icon rendering, curve
 * interpolation, damping, string checks and number formatting. Init_GameUtil runs once first: it
 * creates the UI materials from shaderManager shaders and sets the streaming paths. Update is then
 * called each frame to ease the time scale, advance the clocks and poll touches into _touch, which
 * GetTouch(int, ...) reads back. The draw calls share the static rect ps_, the vector v4_,
 * _FontStyle and the _setMtrlUI selection, so a value one call leaves behind is seen by the next.
 */
using UnityEngine;

public class gu
{
	// wire value unit
	public const double _invHundredNano = 0.0000001;
	/// <summary>
	/// Text shadow offset as a fraction of font size: DrawTextShadow shifts the shadow by 0.125
	/// times fontSize, e.g. 32 gives 4 pixels, with a 2-pixel floor.
	/// </summary>
	private const float  _shadowPos      = 0.125f;
	/// <summary>
	/// Half the shadow ratio, used by DrawTextShadowH: a 24-point font gives 1.5, which the 2-pixel
	/// floor raises to 2.
	/// </summary>
	private const float  _shadowPosH     = 0.0625f;
	/// <summary>
	/// One 8-bit alpha step, about 0.0039; every Draw* entry point returns early when the final
	/// alpha falls below it, so nearly invisible draws cost nothing.
	/// </summary>
	public const float  _lowestAlpha    = 1.0f / 255.0f;
    public const float  _defFixedFrameRate = 60.0f;
    public const float  _lowFixedFrameRate = 40.0f;
	/// <summary>
	/// 1/60 s, about 0.01667, is the reference physics step; _curFixedRate is measured against it,
	/// and the low rate gives a 0.025 s step.
	/// </summary>
	public const float  _defFixedUpdate = 1.0f / _defFixedFrameRate;
	public const float  _lowFixedUpdate = 1.0f / _lowFixedFrameRate;

	// wire short position unit
	private const  float _fiexd256   = 128.0f;
	/// <summary>
	/// Positions travel as shorts scaled by 128, so the representable range is about plus or minus
	/// 256 units in steps of 1/128; ToShortPosition(1.5f) gives 192.
	/// </summary>
	private const  float _fiexdI256  = 1.0f / _fiexd256;

	// wire short velocity unit
	private const  float _fiexd32    = 1024.0f;
	/// <summary>
	/// Velocities are scaled by 1024, giving about plus or minus 32 units in steps of 1/1024;
	/// ToShortVelocity(0.5f) gives 512.
	/// </summary>
	private const  float _fiexdI32   = 1.0f / _fiexd32;

	// wire short angle unit
	private const  float _fiexd512   = 64.0f;
	/// <summary>
	/// Angles are scaled by 64, giving about plus or minus 512 in steps of 1/64; ToShortAngle(90f)
	/// gives 5760.
	/// </summary>
	private const  float _fiexdI512  = 1.0f / _fiexd512;

    // screen info
    public static bool  _IsTouchDevice  = false;

	// common value - important
	public static string		_strEmpty		= string.Empty;
	public static float		_floatEpsilon	= 0.0001f;
	public static Quaternion	_qIdentity		= Quaternion.identity;
	/// <summary>
	/// Both streaming paths stay null until Init_GameUtil fills them with the streaming assets
	/// folder plus a trailing slash.
	/// </summary>
	public static string		_streamingPath	= null;
	public static string		_streamingPathBundle = null;
	
	// common value - not important
	public static Quaternion _tmpQ;
	public static Vector2	_tmpV2   = Vector2.zero;
	public static Vector3	_tmpV3   = Vector3.zero;
	public static string 	_tmpS;
	public static Color 	_tmpC    = Color.clear;
	public static Color 	_ambientLight;
	
	public static Vector2	_v2one    	= Vector2.one;
	public static Vector2	_v2zero   	= Vector2.zero;
	public static Vector3	_v3up		= Vector3.up;
	public static Vector3	_v3down		= Vector3.down;
	public static Vector3	_v3left		= Vector3.left;
	public static Vector3	_v3right	= Vector3.right;
	public static Vector3	_v3forward	= Vector3.forward;
	public static Vector3	_v3back		= Vector3.back;
	public static Vector3	_v3one		= Vector3.one;
	public static Vector3   _v3zero		= Vector3.zero;
	public static Vector4   _v4zzzo		= new Vector4 (0, 0, 0, 1);
	
	public static Rect		_tmpR      = new Rect(0, 0, 0, 0);
	public static Rect		_rectZero  = new Rect(0, 0, 0, 0);
	public static int		_touchCount = 0;
	public static bool		_inaccuracyTouch = false;
	public static bool		_singleTouchMode = false;

	public static int		_reFocus = 0;
	public static bool      _ImmInput = false;
	public static bool		_setPause = false;
	public static bool		_paused = false;

	public static Color		_colorClear    = Color.clear;
	public static Color		_colorWhite    = Color.white;
	public static Color		_colorBlack    = Color.black;
	public static Color		_colorRed      = Color.red;
	public static Color		_colorBlue     = Color.blue;
	public static Color		_colorGreen     = Color.green;

	public static Color		_colorGray     = Color.gray;
	public static Color		_colorDisable  = new Color(0.6f, 0.6f, 0.6f, 1f);
	public static Color		_colorLGray    = new Color(0.8f, 0.8f, 0.8f, 1);
	public static Color		_colorBGray    = new Color(0.83f, 0.83f, 0.83f, 1f);
	
	/// <summary>
	/// Components above 1 let a tinted draw brighten the texture instead of only darkening it, when
	/// the shader passes them through.
	/// </summary>
	public static Color		_colorWhite10x = new Color(10f, 10f, 10f, 10f);
	public static Color		_colorRed10x   = new Color(10f, 0f, 0f, 10f);
	public static Color		_colorLRed     = new Color(1f, 0.25f, 0.15f, 1f);
	public static Color		_colorWhiteAH  = new Color(1f, 1f, 1f, 0.5f);
	public static Color		_colorWhiteA0  = new Color(1f, 1f, 1f, 0f);
	public static Color		_colorBlackAH  = new Color(0f, 0f, 0f, 0.5f);

	public static Color		_colorAzure    = new Color(0f, 1f, 1f, 1f);
	public static Color		_colorLAzure   = new Color(0.2f, 1f, 1f, 1f);
	public static Color		_colorPurple   = new Color(1f, 0f, 1f, 1f);
	public static Color		_colorGold     = new Color(1f, 0.85f, 0.05f, 1f);
	public static Color		_colorGem      = new Color(1f, 0.6f, 1f, 1f);
	public static Color		_colorCoin     = new Color(0f, 1f, 0f, 1f);
	public static Color		_colorDS       = new Color(0f, 1f, 0f, 1f);
	public static Color		_colorIW       = new Color(0f, 1f, 0f, 1f);
	public static Color 	_colorStoreValue = new Color(0.85f, 1f, 1f, 1f);
	
	public static Color		_colorChat10    = new Color(0.2f, 1f, 1f, 1f);
	public static Color		_colorChat11    = new Color(0.5f, 1f, 1f, 1f);
	public static Color		_colorChat20    = new Color(0.2f, 1f, 0.2f, 1f);
	public static Color		_colorChat21    = new Color(0.5f, 1f, 0.5f, 1f);
	
	/// <summary>
	/// Brightness multipliers for SetAmbient, indexed by its idx argument; only 0 to 2 exist, and
	/// any other index throws.
	/// </summary>
	public static Color[]  _ambientMul	 = 
	{
		new Color(1.15f, 1.15f, 1.15f, 1),
		new Color(1.15f, 1.15f, 1.15f, 1),
		new Color(0.95f, 0.95f, 0.95f, 1),
	};
	
	public static float	_mipMapBias 		= -0.2f;
	/// <summary>
	/// Lowest fingerId seen on the first touch slot, used as the base for the touch IDs handed out;
	/// int.MaxValue means not yet seen, and OnApplicationPause restores that value.
	/// </summary>
	public static int	_touchFirstID		= int.MaxValue;

    /// <summary>
    /// _timeScale is the eased value applied to Time.timeScale, and _invTimeScale is its
    /// reciprocal, used to turn scaled deltas back into real time.
    /// </summary>
    public static float	_timeScale = 1f;
    public static float	_invTimeScale = 1f;
	/// <summary>
	/// Target that Update eases _timeScale toward; it is set through SetTimeScale and
	/// ResetTimeScale.
	/// </summary>
	private static float	_setTimeScale = 1f;
	public static float	_setTimeScaleSpeed = 1f;

	/// <summary>
	/// Ten slots are allocated, but GetTouch() fills at most the first four each frame; slots past
	/// the current count keep older data.
	/// </summary>
	public static Touch[] 	_touch = new Touch[10];

	public static int	_updateFrameInc = 0;
	/// <summary>
	/// Latch that makes Init_GameUtil run its body only on the first call.
	/// </summary>
	private static bool	_firstUpdate = false;

	/// <summary>
	/// Other code writes the wanted physics step here; Update copies it into Time.fixedDeltaTime
	/// and recomputes _curFixedRate only when the two differ.
	/// </summary>
	public static float	_curFixedUpdate = _defFixedUpdate;
	public static float	_curFixedRate = 1.0f;
	
	public static bool _slowUIAnim = false;

	public static float _time;
	public static float _deltaTime;

	/// <summary>
	/// Sliding window of the last four frame deltas; Update derives Time.maximumDeltaTime from it
	/// once the window is full.
	/// </summary>
	public static float[] _deltaAveBuf = new float[4];
	public static int _deltaAveCur = 0;
	/// <summary>
	/// UI clock built from real (unscaled) frame time, capped at 0.5 s per frame; it stops
	/// advancing while the time scale is not positive.
	/// </summary>
	public static float _uiTime;
	public static float _uiDeltaTime;
	
	/// <summary>
	/// Second UI clock that uses the raw frame delta while a pause is latched, so effects drawn
	/// with it keep animating during a pause.
	/// </summary>
	public static float _uiTime2;
	public static float _uiDeltaTime2;

	
	/// <summary>
	/// Corner UVs and the index list for one quad: the four corners are split into triangles 0-1-2
	/// and 2-1-3.
	/// </summary>
	public static Vector2[]  _uv = {
		new Vector2(0,1), new Vector2(1,1),
		new Vector2(0,0), new Vector2(1,0),
	};
	public static int[] _face = {
		0, 1, 2, 2, 1, 3,
	};
    public static NavMeshHit _closestEdge;

    /// <summary>
    /// One style object is shared by every text draw; DrawText and TextInput overwrite its size,
    /// color, alignment and font per call and restore only the font.
    /// </summary>
    public static GUIStyle _FontStyle = new GUIStyle();
	public static Font _defFont  = null;
	public static Font _font2 = null;
	public static Font _font3 = null;
	public static float _defFontScale = 1.0f;
	public static float _font2Scale = 1.0f;
	public static float _font3Scale = 1.0f;
	/// <summary>
	/// Per-font position offsets added when a text call passes corrPos; setting _font2Ax or
	/// _font3Ax to float.MaxValue turns the matching font off, and those texts fall back to the
	/// default font.
	/// </summary>
	public static float _defFontAx = 0;
	public static float _defFontAy = 0;
	public static float _defFontEAx = 0;
	public static float _defFontEAy = 0;
	public static float _font2Ax = 0;
	public static float _font2Ay = 0;
	public static float _font2EAx = 0;
	public static float _font2EAy = 0;
	public static float _font3Ax = 0;
	public static float _font3Ay = 0;
	public static float _font3EAx = 0;
	public static float _font3EAy = 0;
	
	/// <summary>
	/// When non-null, drawTexture renders every texture through this material; whoever sets it must
	/// put it back, or all later draws keep using it.
	/// </summary>
	public static Material _setMtrlUI = null;
	
	public static Material _mtrlUI1 = null;
	public static Material _mtrlUI2 = null;
	public static Material _mtrlUI_Additive = null;
	public static Material _mtrlUI_Monotone = null;
	public static Material _mtrlMesh_Monotone = null;
	public static Material _mtrlUI_MonotoneBlend = null;
	
	public static Material _mtrlUI_coolTimeGUI = null;
	public static Material _mtrlUI_Light = null;
	public static Material _mtrlUI_Detail = null;
	public static Material _mtrlUI_LightDetail = null;
	public static Material _mtrlUI_LightBlend = null;
	public static Material _mtrlUI_IconEffect = null;

    /// <summary>
    /// Shared scratch rect filled by the positioned draw helpers before they call drawTexture;
    /// TextInput also overwrites it for its shadow.
    /// </summary>
    public static Rect ps_ = new Rect ();
	public static Vector4 v4_ = new Vector4 ();

	public static int	   _upgradeBoost = 0;
	public static bool     _itemEffect = false;
	/// <summary>
	/// Shared phase (0 to 1) and random rotation of the two layers of the upgrade-end glow; the
	/// second phase starts half a cycle ahead so the two layers never peak together.
	/// </summary>
	public static float	   _itemEffectNewAdvTime1 = 0;
	public static float	   _itemEffectNewAdvTime2 = 0.5f;
	public static float	   _itemEffectNewRot1 = 0;
	public static float	   _itemEffectNewRot2 = 0;

	/// <summary>
	/// Background loading priority saved by Init_GameUtil before anything changes it.
	/// </summary>
	public static ThreadPriority _orgPriority;
	public static ThreadPriority _loadPriority = ThreadPriority.High;

	/// <summary>
	/// Out slots that drawGameItem passes to itemData.GetItemAbility for the stat line.
	/// </summary>
	public static float _v1;
	public static float _v2;
	
	/// <summary>
	/// Float to short by scaling and a cast that truncates toward zero, so ToShortPosition(0.004f)
	/// gives 0; the matching ToFloat method multiplies by the reciprocal.
	/// </summary>
	public static short ToShortPosition (float f) { return (short)(_fiexd256 * f); }
	public static float ToFloatPosition (short s) { return _fiexdI256 * s; }

	public static short ToShortVelocity (float f) { return (short)(_fiexd32 * f); }
	public static float ToFloatVelocity (short s) { return _fiexdI32 * s; }

	public static short ToShortAngle (float f) { return (short)(_fiexd512 * f); }
	public static float ToFloatAngle (short s) { return _fiexdI512 * s; }

	/// <summary>
	/// Reads the int as unsigned: non-negative values come back unchanged, and negative ones are
	/// reduced by 0x7fffffff, e.g. int.MinValue becomes 1 and -2 becomes int.MaxValue.
	/// </summary>
	public static int Tick (int time)
	{
		uint nowTick = (uint)time;
		if (nowTick > 0x7fffffff)
			nowTick -= 0x7fffffff;
		
		return (int)nowTick;
	}

	/// <summary>
	/// Returns the elapsed ticks when time1 is not earlier than time2, e.g. (100, 40) gives 60;
	/// when time1 is earlier, as in (40, 100), it returns a fixed 30 instead of a negative value.
	/// </summary>
	public static int TickInterval(int time1, int time2)
	{
		if ( time1 >= time2 )
			return time1 - time2;

		return 30;
	}

	/// <summary>
	/// Depth-first, pre-order search that tests the node itself before its children and returns the
	/// first match or null. The test compares only the first name.Length characters, so a child
	/// named "Body_01" matches "Body". The comparison is culture-sensitive.
	/// </summary>
	public static Transform FindChild(Transform target, string name)
	{
		if (string.Compare (target.name, 0, name, 0, name.Length) == 0)
			return target;
		
		int i = 0;
		int len = target.childCount;
		for (; i < len; i++)
		{
			Transform t = FindChild(target.GetChild(i), name);
			if( t != null )
				return t;
		}
		
		return null;
	}

	/// <summary>
	/// Sets the scene ambient light to the stored base color times the table factor, e.g. a base of
	/// 0.4 grey with idx 0 gives 0.46 grey.
	/// </summary>
	public static void SetAmbient (int idx)
	{
		RenderSettings.ambientLight = _ambientLight * _ambientMul[idx];
	}

	/// <summary>
	/// Stores the base color first so later SetAmbient(idx) calls can switch the multiplier without
	/// passing the color again.
	/// </summary>
	public static void SetAmbient (Color ambientLight, int idx)
	{
		_ambientLight = ambientLight;
		SetAmbient (idx);
	}
	
	/// <summary>
	/// Snaps to normal speed at once, skipping the easing in Update, and clears both the pause
	/// latch and the paused flag.
	/// </summary>
	public static void ResetTimeScale ()
	{
		_paused = _setPause = false;
		_setTimeScaleSpeed = 1;
		float f = 1;
		_timeScale	   = f;
		_setTimeScale  = f;
        _invTimeScale  = f;
		
		Time.timeScale = f;
	}

	/// <summary>
	/// Only records a target and an easing speed; Update moves the real time scale toward it over
	/// the following frames. While a pause is latched, any request without pause set is ignored, so
	/// only another pause request or ResetTimeScale can change the target. A zero target becomes
	/// _floatEpsilon, which keeps _timeScale positive and _invTimeScale finite.
	/// </summary>
	public static void SetTimeScale (float timeScale, float timeScaleSpeed, bool pause = false)
	{
		if (!pause)
		{
			if (_setPause)
				return;
		}
		else
		{
			if( timeScale == 0f )
				_setPause = true;
		}

		if (timeScale == 0f)
			timeScale = _floatEpsilon;

		_setTimeScale = timeScale;
		_setTimeScaleSpeed = timeScaleSpeed;
	}

	#region GameUtil
	/// <summary>
	/// One-time setup; later calls return at once. shaderManager._shader has to be filled before
	/// this runs, because each missing UI material is built from it. Each material gets DontSave,
	/// so scene saves ignore it and it survives scene loads.
	/// </summary>
	public static void Init_GameUtil (bool runBackGnd, bool neverSleep)
	{
        if( _firstUpdate )
			return;
		
		_firstUpdate = true;
		// Compiles every loaded shader variant up front, so the first use of a material does not
		// stall a frame.
		Shader.WarmupAllShaders ();
		
		_orgPriority = Application.backgroundLoadingPriority;

		if( _mtrlUI1 == null )
		{
			_mtrlUI1 = new Material (shaderManager._shader[(int)shaderType.UI1]);
			_mtrlUI1.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI2 == null )
		{
			_mtrlUI2 = new Material (shaderManager._shader[(int)shaderType.UI2_UnlitTexture]);
			_mtrlUI2.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_Additive == null )
		{
			_mtrlUI_Additive = new Material (shaderManager._shader[(int)shaderType.Particles_Additive]);
			_mtrlUI_Additive.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_Monotone == null )
		{
			_mtrlUI_Monotone = new Material (shaderManager._shader[(int)shaderType.UI_Monotone]);
			_mtrlUI_Monotone.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlMesh_Monotone == null )
		{
			_mtrlMesh_Monotone = new Material (shaderManager._shader[(int)shaderType.Mesh_Monotone]);
			_mtrlMesh_Monotone.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_MonotoneBlend == null )
		{
			_mtrlUI_MonotoneBlend = new Material (shaderManager._shader[(int)shaderType.UI_MonotoneBlend]);
			_mtrlUI_MonotoneBlend.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_coolTimeGUI == null )
		{
			_mtrlUI_coolTimeGUI = new Material (shaderManager._shader[(int)shaderType.UI_coolTimeGUI]);
			_mtrlUI_coolTimeGUI.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_Light == null )
		{
			_mtrlUI_Light = new Material (shaderManager._shader[(int)shaderType.UI_Light]);
			_mtrlUI_Light.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_Detail == null )
		{
			_mtrlUI_Detail = new Material (shaderManager._shader[(int)shaderType.UI_Detail]);
			_mtrlUI_Detail.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_LightDetail == null )
		{
			_mtrlUI_LightDetail = new Material (shaderManager._shader[(int)shaderType.UI_LightDetail]);
			_mtrlUI_LightDetail.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_LightBlend == null )
		{
			_mtrlUI_LightBlend = new Material (shaderManager._shader[(int)shaderType.UI_LightBlend]);
			_mtrlUI_LightBlend.hideFlags = HideFlags.DontSave;
		}

		if( _mtrlUI_IconEffect == null )
		{
			_mtrlUI_IconEffect = new Material (shaderManager._shader[(int)shaderType.UI_IconEffect]);
			_mtrlUI_IconEffect.hideFlags = HideFlags.DontSave;
		}
		
		// The shared style draws text only, never an image.
		_FontStyle.imagePosition = ImagePosition.TextOnly;

        if (runBackGnd)
            Application.runInBackground = true;

        if (neverSleep)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Set unconditionally, so after setup the mouse branches in NumTouchCount and both
        // GetTouch methods are skipped unless other code clears the flag.
        _IsTouchDevice = true;    // for mobile

        DClick.SetSensitivity();

		_streamingPath = Application.streamingAssetsPath + "/";
		// The bundle path adds the "Android/" subfolder to the streaming path.
		_streamingPathBundle = _streamingPath + "Android/";
    }
	
	/// <summary>
	/// Per-frame step, in this order: sync the physics step, ease the time scale, update the delta
	/// window, advance the clocks, advance the shared upgrade-end glow, and poll touches. It must
	/// run before the frame's drawing so that the clocks and the touch state are current.
	/// </summary>
	public static void Update ()
	{
		_updateFrameInc++;

		// _curFixedRate is 1/60 divided by the current step. For example, _lowFixedUpdate at 40 Hz
		// gives about 0.667.
		if (Time.fixedDeltaTime != _curFixedUpdate)
		{
			Time.fixedDeltaTime  = _curFixedUpdate;
			_curFixedRate = _defFixedUpdate / _curFixedUpdate;
		}

		// Easing runs only while the target differs from the current value. The frame delta is
		// divided by the current scale to recover real seconds, so slowed time does not slow the
		// easing itself. Example: delta 0.0083 at scale 0.5 gives 0.0167, and with speed 1 the
		// value moves 1.67% of the way toward the target.
		if( _setTimeScale != _timeScale )
		{
			float f = 1f;
			if( _timeScale > 0f ) f = Time.deltaTime * (1f / _timeScale);

			float speed = f * _setTimeScaleSpeed;
			// A floor keeps the easing from stalling when both the delta and the speed are tiny.
			if (speed < 0.001f) speed = 0.001f;
			_timeScale = Mathf.Lerp(_timeScale, _setTimeScale, speed);
			
			// Snaps to the target once within 0.001 above it or 0.01 below it, so the Lerp never
			// hangs on an endless tail. Reaching a target above _floatEpsilon also releases the
			// pause latch.
			float ftmp = _timeScale - _setTimeScale;
			if (ftmp == 0 || (ftmp > 0 && ftmp < 0.001f) || (ftmp < 0f && ftmp > -0.01f))
			{
				_timeScale = _setTimeScale;
				if (_setPause && _setTimeScale > _floatEpsilon)
					_setPause = false;
			}
			
			Time.timeScale = _timeScale;
	        _invTimeScale = 1 / _timeScale;
			// Scales below 0.002 count as paused, which covers the _floatEpsilon target used for a
			// pause.
			if( _timeScale < 0.002f )
				_paused = true;
			else
				_paused = false;
		}

		// delta ave
		int _deltaAveLen1 = _deltaAveBuf.Length - 1;
		// The window fills for four frames, then shifts left and writes the newest delta into the
		// last slot. The sum of all four slots is multiplied by 1/3, e.g. four 0.016 deltas give
		// 0.0213. That figure, divided by the time scale, becomes Time.maximumDeltaTime.
		if (_deltaAveCur == _deltaAveLen1)
		{
			for (int i = 1; i <= _deltaAveCur; i++)
				_deltaAveBuf[i - 1] = _deltaAveBuf[i];
		}
		_deltaAveBuf[_deltaAveCur] = Time.deltaTime;
		if (_deltaAveCur < _deltaAveLen1)
			_deltaAveCur++;
		else
		{
			float ave = 0;
			for (int i = 0; i <= _deltaAveCur; i++)
				ave += _deltaAveBuf[i];
			ave *= (1f / _deltaAveLen1);
			Time.maximumDeltaTime = ave * _invTimeScale;
		}
		
		// _time adds up scaled game time. _uiDeltaTime undoes the scaling, e.g. a delta of 0.008
		// at scale 0.5 becomes 0.016, and is capped at 0.5 s so a hitch cannot make UI animations
		// jump.
		_deltaTime = Time.deltaTime;
		_time += _deltaTime;

		if (_timeScale > 0f)
		{
			_uiDeltaTime = _deltaTime * _invTimeScale;
			if (_uiDeltaTime > 0.5f) _uiDeltaTime = 0.5f;
			_uiTime += _uiDeltaTime;
		}

		// While paused, the second clock uses the raw delta, because undoing the near-zero scale
		// would inflate it.
		_uiDeltaTime2 = _setPause ? _deltaTime : _uiDeltaTime;
		_uiTime2 += _uiDeltaTime2;

		// drawGameItem raises _itemEffect in each frame it draws an upgrade-end material, and it
		// is cleared here. The shared glow phases therefore advance only in the frame after such a
		// draw. Each phase wraps past 1 and then picks a new whole-degree rotation from 0 to 359.
		if (_itemEffect)
		{
			_itemEffect = false;
			float f = _uiDeltaTime * UIManagerGame._this._effectNew._speed;
			_itemEffectNewAdvTime1 += f;
			if (_itemEffectNewAdvTime1 > 1)
			{
				_itemEffectNewAdvTime1 -= 1;
				_itemEffectNewRot1 = Random.Range(0, 360);
			}
			_itemEffectNewAdvTime2 += f;
			if (_itemEffectNewAdvTime2 > 1)
			{
				_itemEffectNewAdvTime2 -= 1;
				_itemEffectNewRot2 = Random.Range(0, 360);
			}
		}

        GetTouch ();
    }

	/// <summary>
	/// Forgets the first finger ID so touch IDs restart from 1 after resuming; a pause also sets
	/// _reFocus to 2.
	/// </summary>
	public static void OnApplicationPause (bool paused)
	{
		_touchFirstID = int.MaxValue;
		if (paused) _reFocus = 2;
	}

	/// <summary>
	/// Scales by the UI factor and rounds with Mathf.Round, which sends .5 to the even neighbour,
	/// e.g. 1.5 times 3 gives 4.5 and then 4. The int overload adds 0.5 and truncates, so the same
	/// input gives 5.
	/// </summary>
	public static float GetUIScale (float v)
	{
		return Mathf.Round(UIElement._UIscale * v);
	}

	public static int GetUIScale (int v)
	{
		return (int)(UIElement._UIscale * v + 0.5f);
	}
	
	/// <summary>
	/// On touch devices this is the platform touch count. Otherwise each of the three mouse buttons
	/// that is held or released this frame counts once, so the result ranges from 0 to 3.
	/// </summary>
	public static int NumTouchCount ()
	{
		if( _IsTouchDevice )
			return Input.touchCount;

		int i = 0;
		if (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0)) i++;
		if (Input.GetMouseButton (1) || Input.GetMouseButtonUp (1)) i++;
		if (Input.GetMouseButton (2) || Input.GetMouseButtonUp (2)) i++;
		
		return i;
	}

	/// <summary>
	/// Copies up to four touches into _touch. The first slot's fingerId lowers _touchFirstID
	/// whenever it is smaller. _inaccuracyTouch is raised when any fingerId is more than 10 above
	/// that base. _singleTouchMode works for one call only: it clamps the count to 1 and is then
	/// cleared, so callers must set it again each frame.
	/// </summary>
	public static void GetTouch ()
	{
		_touchCount = NumTouchCount();
		if (_IsTouchDevice)
		{
			if (_touchCount > 4) _touchCount = 4;
			
			int i = 0;
			_inaccuracyTouch = false;
			for (; i < _touchCount; i++)
			{
				_touch[i] = Input.GetTouch (i);
				if (i == 0 && _touchFirstID > _touch[i].fingerId)
						_touchFirstID = _touch[i].fingerId;
				if (_touch[i].fingerId - _touchFirstID > 10)
				{
					_inaccuracyTouch = true;
				}
			}
		}

		if (_singleTouchMode)
		{
			if (_touchCount > 0)
				_touchCount = 1;
		}
		_singleTouchMode = false;
	}

	/// <summary>
	/// Reads one touch after GetTouch() has run; tIdx should be below _touchCount, because higher
	/// slots hold older data. Touch IDs are rebased, so with a base of 3, fingerId 5 gives tID 3.
	/// For the mouse, tIdx is the button number: 3 or more leaves the outputs untouched, and a
	/// button with no state gives tP -1 and tID 0.
	/// </summary>
	public static void GetTouch (int tIdx, ref Vector2 tPos, ref int tP, ref int tID)
	{
		if (_IsTouchDevice)
		{
			tPos.x = _touch[tIdx].position.x;
			tPos.y = _touch[tIdx].position.y;
			tID = _touch[tIdx].fingerId - _touchFirstID + 1;
	        tP = (int)_touch[tIdx].phase;
		}
		else
		{
			if (tIdx > 2)
				return;

			tPos.x = Input.mousePosition.x;
			tPos.y = Input.mousePosition.y;
			tID = tIdx + 1;
			
			tP = -1;
			if (Input.GetMouseButtonDown (tIdx)) tP = (int)TouchPhase.Began;
			else if (Input.GetMouseButtonUp (tIdx)) tP = (int)TouchPhase.Ended;
			else if (Input.GetMouseButton (tIdx)) tP = (int)TouchPhase.Stationary;
			if (tP == -1) tID = 0;
		}
    }

	/// <summary>
	/// Maps a phase onto button flags. It only ever sets flags to true, so the caller must clear
	/// Press, PressSt and PressEd beforehand. Values outside the listed phases, such as the mouse's
	/// -1, return false and change nothing.
	/// </summary>
	public static bool Touch2BtnStat (int tP, ref bool Press, ref bool PressSt, ref bool PressEd)
	{
        switch (tP)
		{
		case (int)TouchPhase.Began:
	            Press = PressSt = true;
	            return true;

		case (int)TouchPhase.Moved:
	        case (int)TouchPhase.Stationary:
	            Press = true;
	            return true;
		
		case (int)TouchPhase.Ended:
	        case (int)TouchPhase.Canceled:
	            PressEd = true;
	            return true;
		}
		
        return false;
    }
	
	/// <summary>
	/// Layers step down by 1000, from -1000 for Layer01 to -16000 for Layer16, then -17000 for
	/// LayerTop and -18000 for LayerDebug; any other value gives 0.
	/// </summary>
	public static int	  GetLayer (UILayer Layer)
	{
		switch (Layer)
		{
		case (UILayer.Layer01): return (-1000);
		case (UILayer.Layer02): return (-2000);
		case (UILayer.Layer03): return (-3000);
		case (UILayer.Layer04): return (-4000);
		case (UILayer.Layer05): return (-5000);
		case (UILayer.Layer06): return (-6000);
		case (UILayer.Layer07): return (-7000);
		case (UILayer.Layer08): return (-8000);
		case (UILayer.Layer09): return (-9000);
		
		case (UILayer.Layer10): return (-10000);
		case (UILayer.Layer11): return (-11000);
		case (UILayer.Layer12): return (-12000);
		case (UILayer.Layer13): return (-13000);
		case (UILayer.Layer14): return (-14000);
		case (UILayer.Layer15): return (-15000);
		case (UILayer.Layer16): return (-16000);
		
		case (UILayer.LayerTop):   return (-17000);
		
		case (UILayer.LayerDebug): return (-18000);
		}
		return (0);
	}

	/// <summary>
	/// The sublayer's integer value times 16 is subtracted, e.g. Layer02 with a sublayer whose
	/// value is 3 gives -2000 - 48 = -2048. Sublayer values up to 62 stay inside one layer's
	/// 1000-wide band.
	/// </summary>
	public static int	  GetLayer (UILayer Layer, UILayer SubLayer)
	{
		return(GetLayer(Layer) - ((int)SubLayer << 4));
	}

	/// <summary>
	/// Scales x about pivot cx by s and then shifts by px, e.g. px 10, x 50, cx 40 and s 2 give 10
	/// + 40 + 20 = 70.
	/// </summary>
	public static float ScaleAxis (float px, float x, float cx, float s)
	{
		if (x == cx) return px + cx;

		return px + cx + ((x - cx) * s);
	}

	/// <summary>
	/// Selects a blend material into _setMtrlUI and binds its textures; None changes nothing. For
	/// any other type not listed, the alpha texture is bound to whatever _setMtrlUI already holds.
	/// The caller must set _setMtrlUI back to null after drawing, or every later draw keeps
	/// blending.
	/// </summary>
	public static void SetUIBlendType (uiBlendType blendType, Texture texBlend, Texture texLightMap, Texture texDetailMap, float x, float y, float tile, float tx, float ty)
	{
		if (blendType != uiBlendType.None)
		{
			if (blendType == uiBlendType.Light)
			{
				_setMtrlUI = _mtrlUI_Light;
				_setMtrlUI.SetTexture("_LightTex", texLightMap);
			}
			else if (blendType == uiBlendType.Detail)
			{
				_setMtrlUI = _mtrlUI_Detail;
				_setMtrlUI.SetTexture("_DetailTex", texDetailMap);
				// _posMul holds the draw offset in inverse screen units plus the detail tiling
				// scaled by the screen ratios, so the detail pattern keeps its aspect across
				// resolutions.
				v4_.x = (x + tx) * UIElement._screenIW;
				v4_.y = (y + ty) * UIElement._screenIH;
				v4_.z = tile * UIElement._screenRatioW;
				v4_.w = v4_.z * UIElement._screenRatio; 
				_setMtrlUI.SetVector("_posMul", v4_);
			}
			else if (blendType == uiBlendType.LightDetail)
			{
				_setMtrlUI = _mtrlUI_LightDetail;
				_setMtrlUI.SetTexture("_LightTex", texLightMap);
				_setMtrlUI.SetTexture("_DetailTex", texDetailMap);
				v4_.x = (x + tx) * UIElement._screenIW;
				v4_.y = (y + ty) * UIElement._screenIH;
				v4_.z = tile * UIElement._screenRatioW;
				v4_.w = v4_.z * UIElement._screenRatio;
				_setMtrlUI.SetVector("_posMul", v4_);
			}

			_setMtrlUI.SetTexture("_AlphaTex", texBlend);
		}
	}
	
	/// <summary>
	/// Null textures are skipped, so callers can pass images that are still loading.
	/// </summary>
	public static void drawTexture (Texture img, Rect r, Material mtrl)
	{
		if (img == null)
			return;

		Graphics.DrawTexture (r, img, mtrl);
	}

	/// <summary>
	/// Three routes: a selected material gets the tint written into its color; viewport mode draws
	/// through GUI.DrawTexture with a temporary GUI.color; otherwise _mtrlUI1 is used for blended
	/// or tinted draws and _mtrlUI2 for plain opaque ones.
	/// </summary>
	public static void drawTexture (Texture img, Rect r, Color color, bool alpha, bool viewport)
	{
		if (img == null)
			return;

		if (_setMtrlUI != null)
		{
			_setMtrlUI.color = color;
			drawTexture (img, r, _setMtrlUI);
		}
		else if (viewport)
		{
			bool changecolor = false;
			// GUI.color is touched only when the tint is not white, and is restored to white
			// afterward so later GUI draws are not tinted.
			if (color != _colorWhite)
			{
				changecolor = true;
				GUI.color = color;
			}
			GUI.DrawTexture (r, img, ScaleMode.StretchToFill, alpha);
			if (changecolor)
				GUI.color = _colorWhite;
		}
		else
		{
			if (alpha || color != _colorWhite)
			{
				_mtrlUI1.color = color;
				drawTexture (img, r, _mtrlUI1);
			}
			else
				drawTexture (img, r, _mtrlUI2);
		}
	}
	
	/// <summary>
	/// Every public texture helper culls almost fully transparent colors before doing any layout
	/// work.
	/// </summary>
	public static void DrawTexture (Texture img, Rect r, Color color, bool alpha, bool viewport)
	{
		if (color.a < _lowestAlpha)
			return;
		
		drawTexture (img, r, color, alpha, viewport);
	}

	/// <summary>
	/// The rect is written into the shared ps_ instead of a new Rect; the result is consumed at
	/// once by drawTexture.
	/// </summary>
	public static void DrawTexture (Texture img, float x, float y, float w, float h, Color color, bool alpha, bool viewport)
	{
		if (color.a < _lowestAlpha)
			return;
		
		ps_.x = x;
		ps_.y = y;
		ps_.width  = w;
		ps_.height = h;

		drawTexture (img, ps_, color, alpha, viewport);
	}
	
	public static void DrawTexture (Texture img, float x, float y, Color color, bool alpha, bool viewport)
	{
		if (color.a < _lowestAlpha)
			return;

		ps_.x = x;
		ps_.y = y;
		ps_.width  = img.width;
		ps_.height = img.height;

		drawTexture (img, ps_, color, alpha, viewport);
	}
	
	/// <summary>
	/// Uses the texResolution's stored _tw and _th as the draw size instead of the texture's pixel
	/// size.
	/// </summary>
	public static void DrawTexture (texResolution texR, float x, float y, Color color, bool alpha, bool viewport)
	{
		if (color.a < _lowestAlpha)
			return;

		ps_.x = x;
		ps_.y = y;
		ps_.width  = texR._tw;
		ps_.height = texR._th;

		drawTexture (texR._texture, ps_, color, alpha, viewport);
	}

	/// <summary>
	/// A scale of exactly 1 uses the texture size as is. With corr set, a scaled size is truncated
	/// to whole pixels, e.g. s 1.5 and width 45 give 67 rather than 67.5, which keeps edges on
	/// pixel boundaries.
	/// </summary>
	public static void DrawTexture (Texture img, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
	{
		if (color.a < _lowestAlpha)
			return;
		
		ps_.x = x;
		ps_.y = y;
		
		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = (int)(s * img.width);
				ps_.height = (int)(s * img.height);
			}
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = s * img.width;
				ps_.height = s * img.height;
			}
		}

		drawTexture (img, ps_, color, alpha, viewport);
	}
	
	public static void DrawTexture (texResolution texR, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
	{
		if (color.a < _lowestAlpha)
			return;
		
		ps_.x = x;
		ps_.y = y;
		
		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = texR._tw;
				ps_.height = texR._th;
			}
			else
			{
				ps_.width  = (int)(s * texR._tw);
				ps_.height = (int)(s * texR._th);
			}
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = texR._tw;
				ps_.height = texR._th;
			}
			else
			{
				ps_.width  = s * texR._tw;
				ps_.height = s * texR._th;
			}
		}

		drawTexture (texR._texture, ps_, color, alpha, viewport);
	}
	
	/// <summary>
	/// The color is multiplied component by component by the button's current color before the
	/// alpha test, so a fading button fades its parts; positions are relative to btn._CurPS.
	/// </summary>
	public static void DrawTexture (BtnBase btn, Texture img, float x, float y, float w, float h, Color color, bool alpha, bool viewport)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;
		
		ps_.x = btn._CurPS.x + x;
		ps_.y = btn._CurPS.y + y;
		ps_.width  = w;
		ps_.height = h;
		
		drawTexture (img, ps_, color, alpha, viewport);
	}
	
	/// <summary>
	/// Draws at the texture's own pixel size, relative to the button.
	/// </summary>
	public static void DrawTexture (BtnBase btn, Texture img, float x, float y, Color color, bool alpha, bool viewport)
	{
		DrawTexture (btn, img, x, y, img.width, img.height, color, alpha, viewport);
	}

	/// <summary>
	/// Centers the texture on (x, y). With corr set, the half size is truncated too, e.g. width 67
	/// gives an offset of 33, so the rect starts on a whole pixel when x is whole.
	/// </summary>
	public static void DrawTextureC (Texture img, float x, float y, float s, Color color, bool alpha = true, bool viewport = false, bool corr = false)
	{
		if (color.a < _lowestAlpha)
			return;

		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = (int)(s * img.width);
				ps_.height = (int)(s * img.height);
			}
			
			ps_.x = x - (int)(ps_.width * 0.5f);
			ps_.y = y - (int)(ps_.height * 0.5f);
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = s * img.width;
				ps_.height = s * img.height;
			}
			
			ps_.x = x - ps_.width * 0.5f;
			ps_.y = y - ps_.height * 0.5f;
		}

		drawTexture (img, ps_, color, alpha, viewport);
	}
	
	public static void DrawTextureC (texResolution texR, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
	{
		if (color.a < _lowestAlpha)
			return;

		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = texR._tw;
				ps_.height = texR._th;
			}
			else
			{
				ps_.width  = (int)(s * texR._tw);
				ps_.height = (int)(s * texR._th);
			}
			
			ps_.x = x - (int)(ps_.width * 0.5f);
			ps_.y = y - (int)(ps_.height * 0.5f);
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = texR._tw;
				ps_.height = texR._th;
			}
			else
			{
				ps_.width  = s * texR._tw;
				ps_.height = s * texR._th;
			}
			
			ps_.x = x - ps_.width * 0.5f;
			ps_.y = y - ps_.height * 0.5f;
		}
		
		drawTexture (texR._texture, ps_, color, alpha, viewport);
	}
	
	public static void DrawTexture (BtnBase btn, Texture img, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;

		ps_.x = btn._CurPS.x + x;
		ps_.y = btn._CurPS.y + y;
		
		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = (int)(s * img.width);
				ps_.height = (int)(s * img.height);
			}
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = s * img.width;
				ps_.height = s * img.height;
			}
		}

		drawTexture (img, ps_, color, alpha, viewport);
	}

	/// <summary>
	/// Centers on the button-relative point at the texture's native size, with no scale argument.
	/// </summary>
	public static void DrawTextureC (BtnBase btn, Texture img, float x, float y, Color color, bool alpha, bool viewport, bool corr = false)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;

		ps_.width  = img.width;
		ps_.height = img.height;
		
		if (corr)
		{
			ps_.x = btn._CurPS.x + x - (int)(ps_.width * 0.5f);
			ps_.y = btn._CurPS.y + y - (int)(ps_.height * 0.5f);
		}
		else
		{
			ps_.x = btn._CurPS.x + x - ps_.width * 0.5f;
			ps_.y = btn._CurPS.y + y - ps_.height * 0.5f;
		}
		
		drawTexture (img, ps_, color, alpha, viewport);
	}

	public static void DrawTextureC (BtnBase btn, texResolution texR, float x, float y, Color color, bool alpha, bool viewport, bool corr = false)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;
		
		ps_.width  = texR._tw;
		ps_.height = texR._th;
		
		if (corr)
		{
			ps_.x = btn._CurPS.x + x - (int)(ps_.width * 0.5f);
			ps_.y = btn._CurPS.y + y - (int)(ps_.height * 0.5f);
		}
		else
		{
			ps_.x = btn._CurPS.x + x - ps_.width * 0.5f;
			ps_.y = btn._CurPS.y + y - ps_.height * 0.5f;
		}
		
		drawTexture (texR._texture, ps_, color, alpha, viewport);
	}

	public static void DrawTextureC (BtnBase btn, Texture img, float x, float y, float s, Color color, bool alpha = true, bool viewport = false, bool corr = false)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;

		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = (int)(s * img.width);
				ps_.height = (int)(s * img.height);
			}
			
			ps_.x = btn._CurPS.x + x - (int)(ps_.width * 0.5f);
			ps_.y = btn._CurPS.y + y - (int)(ps_.height * 0.5f);
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = s * img.width;
				ps_.height = s * img.height;
			}
			
			ps_.x = btn._CurPS.x + x - ps_.width * 0.5f;
			ps_.y = btn._CurPS.y + y - ps_.height * 0.5f;
		}
		
		drawTexture (img, ps_, color, alpha, viewport);
	}

	public static void DrawTextureC (BtnBase btn, texResolution texR, float x, float y, float s, Color color, bool alpha = true, bool viewport = false, bool corr = false)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;

		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = texR._tw;
				ps_.height = texR._th;
			}
			else
			{
				ps_.width  = (int)(s * texR._tw);
				ps_.height = (int)(s * texR._th);
			}
			
			ps_.x = btn._CurPS.x + x - (int)(ps_.width * 0.5f);
			ps_.y = btn._CurPS.y + y - (int)(ps_.height * 0.5f);
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = texR._tw;
				ps_.height = texR._th;
			}
			else
			{
				ps_.width  = s * texR._tw;
				ps_.height = s * texR._th;
			}
			
			ps_.x = btn._CurPS.x + x - ps_.width * 0.5f;
			ps_.y = btn._CurPS.y + y - ps_.height * 0.5f;
		}

		drawTexture (texR._texture, ps_, color, alpha, viewport);
	}
	
	/// <summary>
	/// Covers the whole button rect shifted by a on both axes without resizing, e.g. for a pressed
	/// offset.
	/// </summary>
	public static void DrawTextureBtn (BtnBase btn, Texture img, float a, Color color, bool alpha, bool viewport)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;

		ps_.x = btn._CurPS.x + a;
		ps_.y = btn._CurPS.y + a;
		ps_.width  = btn._CurPS.width;
		ps_.height = btn._CurPS.height;

		drawTexture (img, ps_, color, alpha, viewport);
	}

	/// <summary>
	/// Insets the button rect by a (times s horizontally) on each side. Example: a 100x40 button at
	/// the origin with a 5 and s 2 gives x 10, y 5, width 80 and height 30; a negative a grows the
	/// rect.
	/// </summary>
	public static void DrawTextureBtn (BtnBase btn, Texture img, float a, float s, Color color, bool alpha, bool viewport)
	{
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;

		ps_.x = btn._CurPS.x + a * s;
		ps_.y = btn._CurPS.y + a;
		a *= -2f;
		ps_.width  = btn._CurPS.width + a * s;
		ps_.height = btn._CurPS.height + a;

		drawTexture (img, ps_, color, alpha, viewport);
	}

	public static void DrawText (Rect r, string msg)
	{
		// Draws with the shared style in its normal state, with no hover, active, on or focus
		// flags.
		_FontStyle.Draw (r, msg, false, false, false, false);
	}

	/// <summary>
	/// Picks the font, scales the size, applies the style and draws. ps is a copy, so the offsets
	/// and the default height never reach the caller's rect. A zero height becomes 1.5 times the
	/// final size, e.g. 20 gives 30.
	/// </summary>
	public static void DrawText (string Text, Rect ps, float x, float y, int fontSize, TextAnchor alignment, Color color, fontType fontType, FontStyle fontStyle, bool richText = false, bool corrPos = false)
	{
		if (color.a < _lowestAlpha)
			return;
		
		bool changeFont = false;
		// Fonts 2 and 3 apply only when their offset is not float.MaxValue; otherwise the text
		// falls back to the default branch.
		if (fontType == fontType.type2 && _font2Ax != float.MaxValue)
		{
			changeFont = true;
			if (corrPos)
			{
				x += _font2Ax;
				y += _font2Ay;
			}
			if (_font2Scale != 1)
				fontSize = (int)(_font2Scale * fontSize);
			_FontStyle.font = _font2;
		}
		else if (fontType == fontType.type3 && _font3Ax != float.MaxValue)
		{
			changeFont = true;
			if (corrPos)
			{
				x += _font3Ax;
				y += _font3Ay;
			}
			if (_font3Scale != 1)
				fontSize = (int)(_font3Scale * fontSize);
			_FontStyle.font = _font3;
		}
		else
		{
			if (corrPos)
			{
				x += _defFontAx;
				y += _defFontAy;
			}
			// The default branch never sets _FontStyle.font; it relies on the font restore at the
			// end of earlier calls having left _defFont in place.
			fontSize = (int)(_defFontScale * fontSize);
		}
		
		_FontStyle.fontSize = fontSize;
		_FontStyle.alignment = alignment;
		_FontStyle.normal.textColor = color;
		_FontStyle.fontStyle = fontStyle;
		_FontStyle.richText = richText;
		
		bool changecolor = false;
		if (color != _colorWhite)
		{
			changecolor = true;
			GUI.color = color;
		}
		
		ps.x += x;
		ps.y += y;
		if (ps.height == 0)
			ps.height = fontSize + (fontSize >> 1);
		DrawText (ps, Text);
		
		if (changecolor)
			GUI.color = _colorWhite;
		// Only an alternate font is put back, so the shared style always ends the call on
		// _defFont.
		if (changeFont)
			_FontStyle.font = _defFont;
	}
	
	public static void DrawText (string Text, Rect ps, float x, float y, int fontSize, TextAnchor alignment, Color color, bool corrPos = false, FontStyle style = FontStyle.Normal)
	{
		DrawText (Text, ps, x, y, fontSize, alignment, color, fontType.Default, style, false, corrPos);
	}

	/// <summary>
	/// The shadow's alpha is multiplied by the text's alpha so both fade together. The offset is
	/// 0.125 times the size with a 2-pixel floor, e.g. size 30 gives 3.75, or 3 with corr set. The
	/// shadow is drawn first so the text lands on top.
	/// </summary>
	public static void DrawTextShadow (string Text, Rect ps, float x, float y, int fontSize, TextAnchor alignment, Color color, Color shadowColor, bool corrPos = false, bool corr = false, bool richText = false, FontStyle style = FontStyle.Normal)
	{
		shadowColor.a *= color.a;
		float f = _shadowPos * fontSize;
		if (f < 2f) f = 2f;
		if (corr) f = (int)f;
		DrawText (Text, ps, x + f, y + f, fontSize, alignment, shadowColor, fontType.Default, style, richText, corrPos);
		DrawText (Text, ps, x, y, fontSize, alignment, color, fontType.Default, style, richText, corrPos);
	}
	
	public static void DrawTextShadow (string Text, Rect ps, float x, float y, int fontSize, TextAnchor alignment, Color color, bool corrPos = false, bool corr = false, bool richText = false, FontStyle style = FontStyle.Normal)
	{
		// The default shadow is black times the text color: RGB 0 with the text's alpha. The
		// overload then multiplies that alpha by the text alpha again, so text at 0.5 alpha gets a
		// shadow at 0.25.
		DrawTextShadow (Text, ps, x, y, fontSize, alignment, color, _colorBlack * color, corrPos, corr, richText, style);
	}

	/// <summary>
	/// Same as DrawTextShadow but with half the offset; both offsets share the 2-pixel floor.
	/// </summary>
	public static void DrawTextShadowH (string Text, Rect ps, float x, float y, int fontSize, TextAnchor alignment, Color color, Color shadowColor, bool corrPos = false, bool corr = false, bool richText = false, FontStyle style = FontStyle.Normal)
	{
		shadowColor.a *= color.a;
		float f = _shadowPosH * fontSize;
		if (f < 2f) f = 2f;
		if (corr) f = (int)f;
		DrawText (Text, ps, x + f, y + f, fontSize, alignment, shadowColor, fontType.Default, style, richText, corrPos);
		DrawText (Text, ps, x, y, fontSize, alignment, color, fontType.Default, style, richText, corrPos);
	}
	/// <summary>
	/// Default black shadow with the same squared alpha as the full-offset version.
	/// </summary>
	public static void DrawTextShadowH (string Text, Rect ps, float x, float y, int fontSize, TextAnchor alignment, Color color, bool corrPos = false, bool corr = false, bool richText = false, FontStyle style = FontStyle.Normal)
	{
		DrawTextShadowH (Text, ps, x, y, fontSize, alignment, color, _colorBlack * color, corrPos, corr, richText, style);
	}

	/// <summary>
	/// With Enable set, an IMGUI text or password field edits Text through the ref, limited to max
	/// characters. With only Draw set, the text is drawn read-only. The shadow appears only when
	/// Draw and shadow are both set. Font selection and restoring follow DrawText.
	/// </summary>
	public static void TextInput (bool Draw, bool Enable, Rect ps, float x, float y, int fontSize, int max, 
	                              bool password, ref string Text, 
	                              TextAnchor alignment, Color color, fontType fontType, FontStyle fontStyle, bool shadow, bool richText, bool corrPos = false)
	{
		bool changeFont = false;
		if (fontType == fontType.type2 && _font2Ax != float.MaxValue)
		{
			changeFont = true;
			if (corrPos)
			{
				x += _font2Ax;
				y += _font2Ay;
			}
			if (_font2Scale != 1)
				fontSize = (int)(_font2Scale * fontSize);
			_FontStyle.font = _font2;
		}
		else if (fontType == fontType.type3 && _font3Ax != float.MaxValue)
		{
			changeFont = true;
			if (corrPos)
			{
				x += _font3Ax;
				y += _font3Ay;
			}
			if (_font3Scale != 1)
				fontSize = (int)(_font3Scale * fontSize);
			_FontStyle.font = _font3;
		}
		else
		{
			if (corrPos)
			{
				x += _defFontAx;
				y += _defFontAy;
			}
			// Unlike DrawText, the default font size is left unchanged when its scale is exactly
			// 1; the result is the same either way.
			if (_defFontScale != 1)
				fontSize = (int)(_defFontScale * fontSize);
		}

		_FontStyle.fontSize = fontSize;
		_FontStyle.alignment = alignment;
		_FontStyle.normal.textColor = color;
		_FontStyle.fontStyle = fontStyle;
		_FontStyle.richText = richText;
		
		bool changecolor = false;
		if (color != _colorWhite)
		{
			changecolor = true;
			GUI.color = color;
		}
		
		if (!password)
		{
			if (Draw && shadow)
			{
				float f = _shadowPos * fontSize;
				if (f < 2f) f = 2f;
				// The shadow rect is copied into the shared ps_, which overwrites whatever an
				// earlier draw left there.
				ps_ = ps; ps_.x += f; ps_.y += f;

				_FontStyle.normal.textColor = _colorBlack * color;
				DrawText (ps_, Text);
				_FontStyle.normal.textColor = color;
			}

			if (Enable)
				Text = GUI.TextField (ps, Text, max, _FontStyle);
			else if (Draw)
				DrawText (ps, Text);
		}
		else
		{
			// Password text is never drawn in the clear: a string of '*' with the same length
			// stands in for it. When a shadow was drawn, the mask built for it is reused for the
			// main draw.
			char[] cs = null;
			string ss = null;
			if (Draw && shadow)
			{
				float f = _shadowPos * fontSize;
				if (f < 2f) f = 2f;
				ps_ = ps; ps_.x += f; ps_.y += f;

				cs = new char[Text.Length];
				for (int i = 0, m = cs.Length; i < m; i++)
					cs[i] = '*';
				ss = new string (cs);

				_FontStyle.normal.textColor = _colorBlack * color;
				DrawText (ps_, new string (cs));
				_FontStyle.normal.textColor = color;
			}

			if (Enable)
				Text = GUI.PasswordField (ps, Text, '*', max, _FontStyle);
			else if (Draw)
			{
				if (!shadow)
				{
					cs = new char[Text.Length];
					for (int i = 0, m = cs.Length; i < m; i++)
						cs[i] = '*';
					ss = new string (cs);
				}
				DrawText (ps, ss);
			}
		}

		if (changecolor)
			GUI.color = _colorWhite;
		if (changeFont)
			_FontStyle.font = _defFont;
	}
	
	/// <summary>
	/// Draws an item icon in layers: effect backgrounds, the plain background when no effect was
	/// drawn, the image, names, level, reward or price text, grade bar, material count, restriction
	/// overlay and stat line. Each effect pass saves _setMtrlUI, switches to the icon-effect
	/// material and restores it. The item's _upgradeAlpha, _updateAlpha and new-item timers change
	/// as a side effect, so the icon animates only while it is being drawn.
	/// </summary>
	public static void drawGameItem (itemDrawType type, statType stat, itemData item, Rect r, Color color, bool alpha, bool viewport, bool corr = false, bool disableTextColor = false)
	{
		if (item._parent != null)
			item = item._parent;

		UIManagerGame uiMgr = UIManagerGame._this;
		// Layout values below are in the item image's pixel units and are multiplied by this
		// factor. If _imgInvWidth were 1/200 and the rect 100 wide, the factor would be 0.5, and a
		// font size of 25 would become 12.
		float	invWidth = r.width * item._proto._imgInvWidth;
		bool	alreadyEffectIconBG = false;
		Material orgMtrlUI = _setMtrlUI;

		if (type == itemDrawType.Stat)
		{
			// Stat views dim the icon to 80% brightness but keep its alpha.
			color.r *= 0.8f;
			color.g *= 0.8f;
			color.b *= 0.8f;
		}
		
		// Icon BG
		if (type != itemDrawType.Upgrade2)
		{
			// The upgrade glow fades in at one unit per second of _uiDeltaTime2 while upgrading or
			// while a level effect is running, fades out otherwise, and stays clamped to 0 to 1.
			if ((item._upgrading != 0 || item._levelEffectTime > 0f || item._upgradeAlpha > 0f))
			{
				if (item._upgrading != 0 || item._levelEffectTime > 0f)
				{
					item._upgradeAlpha += _uiDeltaTime2;
					if (item._upgradeAlpha > 1f) item._upgradeAlpha = 1f;
				}
				else
				{
					item._upgradeAlpha -= _uiDeltaTime2;
					if (item._upgradeAlpha < 0f) item._upgradeAlpha = 0f;
				}
			}

			// The skill background effect needs the inventory or skill window open and runs only
			// while the upgrade glow is not fully shown. Items whose type is exactly skill use
			// _tex1; skill items with other flags combined use _tex2.
			if (item._upgradeAlpha < 1f && (item._proto._itemType & itemType.skill) != 0)
			{
				if (uiMgr._winGameInven != null || uiMgr._winSkill != null)
				{
					Color effectColor = _colorWhite;
					effectIconBG ef = uiMgr._effectSkill;

					effectColor.a = ef._alpha.Evaluate(item._bgAdvTime1);
					_mtrlUI_IconEffect.SetColor("_EffectColor1", effectColor);
					_mtrlUI_IconEffect.SetTexture("_EffectTex1", item._proto._itemType == itemType.skill ? ef._tex1 : ef._tex2);
					_mtrlUI_IconEffect.SetFloat("_EffectTexScale1", ef._scale.Evaluate(item._bgAdvTime1));
					_mtrlUI_IconEffect.SetFloat("_EffectTexRot1", item._bgRot1);
	
					effectColor.a = ef._alpha.Evaluate(item._bgAdvTime2);
					_mtrlUI_IconEffect.SetColor("_EffectColor2", effectColor);
					_mtrlUI_IconEffect.SetTexture("_EffectTex2", item._proto._itemType == itemType.skill ? ef._tex1 : ef._tex2);
					_mtrlUI_IconEffect.SetFloat("_EffectTexScale2", ef._scale.Evaluate(item._bgAdvTime2));
					_mtrlUI_IconEffect.SetFloat("_EffectTexRot2", item._bgRot2);
	
					_mtrlUI_IconEffect.SetFloat("_rW", 1f);
					_setMtrlUI = _mtrlUI_IconEffect;
					drawTexture (uiMgr._iconBGTex, r, color, alpha, viewport);
	
					alreadyEffectIconBG = true;
					_setMtrlUI = orgMtrlUI;
				}
			}
			// The equipment effect is chosen by item grade and is skipped when the skill effect
			// was already drawn.
			if (!alreadyEffectIconBG && item._upgradeAlpha < 1f && (item._proto._itemType & itemType.equip) != 0 && uiMgr._winGameInven != null)
			{
				Color effectColor = _colorWhite;
				effectIconBG ef = uiMgr._winGameInven._effectGrade[(int)item._proto._itemGrade];
				effectColor.a = ef._alpha.Evaluate(item._bgAdvTime1);
				_mtrlUI_IconEffect.SetColor("_EffectColor1", effectColor);
				_mtrlUI_IconEffect.SetTexture("_EffectTex1", ef._tex1);
				_mtrlUI_IconEffect.SetFloat("_EffectTexScale1", ef._scale.Evaluate(item._bgAdvTime1));
				_mtrlUI_IconEffect.SetFloat("_EffectTexRot1", item._bgRot1);

				effectColor.a = ef._alpha.Evaluate(item._bgAdvTime2);
				_mtrlUI_IconEffect.SetColor("_EffectColor2", effectColor);
				_mtrlUI_IconEffect.SetTexture("_EffectTex2", ef._tex1);
				_mtrlUI_IconEffect.SetFloat("_EffectTexScale2", ef._scale.Evaluate(item._bgAdvTime2));
				_mtrlUI_IconEffect.SetFloat("_EffectTexRot2", item._bgRot2);

				_mtrlUI_IconEffect.SetFloat("_rW", 1f);
				_setMtrlUI = _mtrlUI_IconEffect;
				drawTexture (uiMgr._iconBGTex, r, color, alpha, viewport);

				alreadyEffectIconBG = true;
				_setMtrlUI = orgMtrlUI;
			}

			// For materials, the upgrade-end glow uses the global phases shared by all icons
			// rather than per-item ones. Raising _itemEffect asks Update to advance those phases.
			if (type == itemDrawType.UpgradeEnd)
			{
				if ((item._proto._itemType & itemType.material) != 0)
				{
					_itemEffect = true;
					Color effectColor = _colorWhite;
					effectIconBG ef = uiMgr._effectNew;
					
					effectColor.a = ef._alpha.Evaluate(_itemEffectNewAdvTime1);
					_mtrlUI_IconEffect.SetColor("_EffectColor1", effectColor);
					_mtrlUI_IconEffect.SetTexture("_EffectTex1", ef._tex1);
					_mtrlUI_IconEffect.SetFloat("_EffectTexScale1", ef._scale.Evaluate(_itemEffectNewAdvTime1));
					_mtrlUI_IconEffect.SetFloat("_EffectTexRot1", _itemEffectNewRot1);
					
					effectColor.a = ef._alpha.Evaluate(_itemEffectNewAdvTime2);
					_mtrlUI_IconEffect.SetColor("_EffectColor2", effectColor);
					_mtrlUI_IconEffect.SetTexture("_EffectTex2", ef._tex1);
					_mtrlUI_IconEffect.SetFloat("_EffectTexScale2", ef._scale.Evaluate(_itemEffectNewAdvTime2));
					_mtrlUI_IconEffect.SetFloat("_EffectTexRot2", _itemEffectNewRot2);
					
					_mtrlUI_IconEffect.SetFloat("_rW", 1f);
					_setMtrlUI = _mtrlUI_IconEffect;
					effectColor = color;
					// When an earlier pass already drew a background, this one is faded by
					// _updateAlpha so the layers blend instead of stacking at full strength.
					if (alreadyEffectIconBG)
						effectColor.a *= item._updateAlpha;
					drawTexture (uiMgr._iconBGTex, r, effectColor, alpha, viewport);

					alreadyEffectIconBG = true;
					_setMtrlUI = orgMtrlUI;
				}
			}
			else
			{
				if (item._upgradeAlpha < 1f)
				{
					// new item
					if (item._recvCreate > 0f || item._recvUpdate > 0f)
					{
						// float.MaxValue marks a freshly flagged item and is replaced by a
						// deadline 60 UI-seconds ahead; _defFixedFrameRate's value is reused as
						// seconds. Plain icons start fully shown, while other views fade in over
						// one second. The effect phases start at random, half a cycle apart.
						if (item._recvCreate > 0f)
						{
							if (item._recvCreate == float.MaxValue)
							{
								item._recvCreate = _uiTime + _defFixedFrameRate;
								item._updateAlpha = type == itemDrawType.Icon ? 1 : 0;
								item._newAdvTime1 = UnityEngine.Random.value * 0.5f;
								item._newAdvTime2 = item._newAdvTime1 + 0.5f;
								item._newRot1 = UnityEngine.Random.Range(0, 360);
								item._newRot2 = UnityEngine.Random.Range(0, 360);
							}
							item._updateAlpha += _uiDeltaTime2;
							if (item._updateAlpha > 1f) item._updateAlpha = 1f;
							// Over the last second before the deadline the alpha equals the time
							// left, e.g. deadline 160 at _uiTime 159.4 gives 0.6. Once past the
							// deadline both flags return to 0 and the badge stops.
							float f = item._recvCreate - _uiTime;
							if (f < 1f)
							{
								item._updateAlpha = f;
								if (f < 0)
								{
									item._recvCreate = 0f;
									item._recvUpdate = 0f;
								}
							}
						}
						else if (item._recvUpdate > 0f)
						{
							if (item._recvUpdate == float.MaxValue)
							{
								item._recvUpdate = _uiTime + _defFixedFrameRate;
								item._updateAlpha = type == itemDrawType.Icon ? 1 : 0;
								item._newAdvTime1 = UnityEngine.Random.value * 0.5f;
								item._newAdvTime2 = item._newAdvTime1 + 0.5f;
								item._newRot1 = UnityEngine.Random.Range(0, 360);
								item._newRot2 = UnityEngine.Random.Range(0, 360);
							}
							item._updateAlpha += _uiDeltaTime2;
							if (item._updateAlpha > 1f) item._updateAlpha = 1f;
							float f = item._recvUpdate - _uiTime;
							if (f < 1f)
							{
								item._updateAlpha = f;
								if (f < 0)
								{
									item._recvCreate = 0f;
									item._recvUpdate = 0f;
								}
							}
						}

						if (item._updateAlpha > _lowestAlpha)
						{
							// While the badge is partly faded, the plain background goes
							// underneath so the icon is never left without one.
							if (!alreadyEffectIconBG && item._updateAlpha < 1f)
								drawTexture (uiMgr._iconBGTex, r, color, alpha, viewport);
							
							Color effectColor = _colorWhite;
							effectIconBG ef = uiMgr._effectNew;
							
							effectColor.a = ef._alpha.Evaluate(item._newAdvTime1) * item._updateAlpha;
							_mtrlUI_IconEffect.SetColor("_EffectColor1", effectColor);
							// New items, or any item when the inventory is closed, use the
							// standard effect texture; updated items in the inventory use its
							// update icon texture.
							_mtrlUI_IconEffect.SetTexture("_EffectTex1", item._recvCreate > 0 || uiMgr._winGameInven == null ? ef._tex1 : uiMgr._winGameInven._iconUpdateTex);
							_mtrlUI_IconEffect.SetFloat("_EffectTexScale1", ef._scale.Evaluate(item._newAdvTime1));
							_mtrlUI_IconEffect.SetFloat("_EffectTexRot1", item._newRot1);
							
							effectColor.a = ef._alpha.Evaluate(item._newAdvTime2) * item._updateAlpha;
							_mtrlUI_IconEffect.SetColor("_EffectColor2", effectColor);
							_mtrlUI_IconEffect.SetTexture("_EffectTex2", item._recvCreate > 0 || uiMgr._winGameInven == null ? ef._tex1 : uiMgr._winGameInven._iconUpdateTex);
							_mtrlUI_IconEffect.SetFloat("_EffectTexScale2", ef._scale.Evaluate(item._newAdvTime2));
							_mtrlUI_IconEffect.SetFloat("_EffectTexRot2", item._newRot2);
							
							_mtrlUI_IconEffect.SetFloat("_rW", 1f);
							_setMtrlUI = _mtrlUI_IconEffect;
							effectColor = color;
							if (alreadyEffectIconBG)
								effectColor.a *= item._updateAlpha;
							drawTexture (uiMgr._iconBGTex, r, effectColor, alpha, viewport);
							
							alreadyEffectIconBG = true;
							_setMtrlUI = orgMtrlUI;
						}
					}
				}
			}

			// The upgrade glow needs the inventory window open and is faded by _upgradeAlpha.
			if (item._upgrading != 0 || item._levelEffectTime > 0f || item._upgradeAlpha > 0f)
			{
				if (item._upgradeAlpha > _lowestAlpha && uiMgr._winGameInven != null)
				{
					if (!alreadyEffectIconBG && item._upgradeAlpha < 1f)
						drawTexture (uiMgr._iconBGTex, r, color, alpha, viewport);
					
					Color effectColor = _colorWhite;
					effectIconBG ef = uiMgr._winGameInven._effectUpgrade;
					
					effectColor.a = ef._alpha.Evaluate(item._upgAdvTime1);
					_mtrlUI_IconEffect.SetColor("_EffectColor1", effectColor);
					_mtrlUI_IconEffect.SetTexture("_EffectTex1", ef._tex1);
					_mtrlUI_IconEffect.SetFloat("_EffectTexScale1", ef._scale.Evaluate(item._upgAdvTime1));
					_mtrlUI_IconEffect.SetFloat("_EffectTexRot1", item._upgRot1);
					
					effectColor.a = ef._alpha.Evaluate(item._upgAdvTime2);
					_mtrlUI_IconEffect.SetColor("_EffectColor2", effectColor);
					_mtrlUI_IconEffect.SetTexture("_EffectTex2", ef._tex1);
					_mtrlUI_IconEffect.SetFloat("_EffectTexScale2", ef._scale.Evaluate(item._upgAdvTime2));
					_mtrlUI_IconEffect.SetFloat("_EffectTexRot2", item._upgRot2);
					
					_mtrlUI_IconEffect.SetFloat("_rW", 1f);
					_setMtrlUI = _mtrlUI_IconEffect;
					effectColor = color;
					effectColor.a *= item._upgradeAlpha;
					drawTexture (uiMgr._iconBGTex, r, effectColor, alpha, viewport);
					
					alreadyEffectIconBG = true;
					_setMtrlUI = orgMtrlUI;
				}
			}
		}

		// The plain background is drawn only when no effect pass drew one.
		if (!alreadyEffectIconBG)
			drawTexture (uiMgr._iconBGTex, r, color, alpha, viewport);
		
		drawTexture (item._proto._img, r, color, alpha, viewport);

		// Name
		if (type != itemDrawType.Icon)
		{
			// Names are skipped for bare icons, and for reward views of supply boxes or cash
			// items. Shop items and non-gacha supply boxes get a text banner behind the name.
			if ((type != itemDrawType.Reward && type != itemDrawType.MissionReward) || (item._proto._itemType & (itemType.supplyBox | itemType.cash)) == 0)
			{
				if (type == itemDrawType.Shop || (item._proto._itemType == itemType.supplyBox && item._proto._rewardType != itemRewardType.gacha))
					drawTexture(uiMgr._iconTextBGTex, r, color, alpha, viewport);
				
				DrawTextShadow (item._itemName, r, 0f, (int)(invWidth * 8), item._mItemName ? (int)(invWidth * 22) : (int)(invWidth * 25), 
					TextAnchor.UpperCenter, color * _colorWhite, false, corr);
			}
		}

		if (type != itemDrawType.Icon)
		{
			if ((type != itemDrawType.Reward && type != itemDrawType.MissionReward) || (item._proto._itemType & (itemType.supplyBox | itemType.cash)) == 0)
			{
				if (item._itemNameEx != null)
				{
					// The secondary name sits 8 units above the bottom edge in azure, with the
					// same smaller-font choice as the main name.
					DrawTextShadow (item._itemNameEx, r, 0f, (int)(invWidth * -8), item._mItemNameEx ? (int)(invWidth * 22) : (int)(invWidth * 25), 
						TextAnchor.LowerCenter, _colorAzure, false, corr);
				}
			}
		}
		
		// Level
		if (type != itemDrawType.Shop && item._strLevel != null)
		{
			// The level number is anchored at (172, 135.5) in image units; with corr set, y is
			// rounded half up to a whole pixel.
			float x = r.x + invWidth * 172;
			float y = r.y + invWidth * 135.5f;
			if (corr) y = (int)(y + 0.5f);
			
			uiMgr.DrawNumber(uiMgr._num01, item._strLevel, x, y, (float)uiMgr._num01ax, 0f, invWidth * UIElement._UIscaleInv * 1.5f, -1, color, viewport, false);
		}
		
		// Price
		if (type == itemDrawType.Reward || type == itemDrawType.MissionReward || 
		    (item._proto._itemType == itemType.supplyBox && item._proto._rewardType != itemRewardType.gacha))
		{
			// Reward price labels are checked in order and only the first match draws; gold is
			// tested before the cash reward types. disableTextColor keeps the caller's color
			// instead of the currency tint.
			if (item._proto._itemType == itemType.gold || item._proto._rewardType == itemRewardType.gold)
				DrawTextShadow (item._count + uiMgr._s_gold, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, disableTextColor ? color : color * _colorGold, false);
			else if (((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.cash))
				DrawTextShadow (item._count + uiMgr._s_cash, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, disableTextColor ? color : color * _colorGem, false);
			else if (((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.coin))
				DrawTextShadow (uiMgr._s_coin + " x" + item._count, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, disableTextColor ? color : color * _colorCoin, false);
			else if (((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.intoDS))
				DrawTextShadow (uiMgr._s_ds + " x" + item._count, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, disableTextColor ? color : color * _colorDS, false);
			else if (((item._proto._itemType == itemType.cash || item._proto._itemType == itemType.supplyBox) && item._proto._rewardType == itemRewardType.intoIW))
				DrawTextShadow (uiMgr._s_iw + " x" + item._count, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, disableTextColor ? color : color * _colorIW, false);
			else if (item._proto._itemType == itemType.supplyBox && item._proto._rewardType == itemRewardType.coupon)
				DrawTextShadow (uiMgr._s_coupon, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, disableTextColor ? color : color * _colorAzure, false);
			else if (item._proto._itemType == itemType.skillPoint || item._proto._rewardType == itemRewardType.skillPoint)
				DrawTextShadow (item._count + uiMgr._s_skillPoint, r, 0f, (int)(invWidth * -15), (int)(invWidth * 30), TextAnchor.LowerCenter, color, false);
		}
		
		// Grade
		if ((item._proto._itemType & itemType.equip) != 0)
		{
			// The number of upgrade steps decides the grade display. Items with none draw the full
			// grade texture. Others draw the grade background, then, once strengthened and with at
			// least two steps, the grade texture through the cool-time material so that only part
			// of it shows.
			int level = item._proto._upgrade.Length;

			float x = r.x + invWidth * 100;
			float y = (int)(r.y + invWidth * 94f);
			if (level == 0)
			{
				DrawTexture (uiMgr._texGrade[(int)item._proto._itemGrade], x, y, r.width  * uiMgr._texGradeScale[(int)item._proto._itemGrade], color, true, viewport, corr);
			}
			else
			{
				DrawTexture (uiMgr._texGradeBG[(int)item._proto._itemGrade], x, y, r.width  * uiMgr._texGradeScale[(int)item._proto._itemGrade], color, true, viewport, corr);
				if (item._strengthen > 0 && level > 1)
				{
					// The step index is clamped to the last step. If that step is marked _elevate,
					// the divisor drops by one. Example: 5 steps with strengthen 2 on a plain step
					// gives a cool-time value of 1 - 2/5 = 0.6.
					if (item._proto._upgrade[item._strengthen < level ? item._strengthen : level - 1]._elevate)
						level--;
					
					_setMtrlUI = _mtrlUI_coolTimeGUI;
					_setMtrlUI.SetTexture("_CoolTimeTex", uiMgr._gradeLevelTex);
					_setMtrlUI.SetFloat("_CoolTimeValue", 1.0f - (float)item._strengthen / (float)level);
					DrawTexture (uiMgr._texGrade[(int)item._proto._itemGrade], x, y, r.width  * uiMgr._texGradeScale[(int)item._proto._itemGrade], color, true, viewport, corr);
				}
			}
			
			// Restored here because the cool-time branch left its material selected.
			_setMtrlUI = orgMtrlUI;
		}

		// Material Count
		if (type != itemDrawType.Shop && (item._proto._itemType & itemType.material) != 0)
		{
			// Counts show for material stacks other than 1, and always in the upgrade views. The
			// upgrade-end view shows x2 when _upgradeBoost is 2 and x1 otherwise. The other views
			// show the prototype count for buy stats and the item's own count for the rest.
			if (item._count != 1 || type == itemDrawType.Upgrade2 || type == itemDrawType.UpgradeEnd)
			{
				if (type == itemDrawType.UpgradeEnd)
				{
					DrawTextShadow ("x" + (_upgradeBoost == 2 ? 2 : 1), r, 0, 0, (int)(invWidth * 50), TextAnchor.MiddleCenter, color * (type == itemDrawType.Upgrade2 ? _colorWhite : _colorAzure), false, corr);
				}
				else if (item._provide > 0 && item._provide == item._count)
				{
					DrawTextShadow ("x" + (stat == statType.buy ? item._proto._count : item._count), r, 0, 0, (int)(invWidth * 50), TextAnchor.MiddleCenter, color * (type == itemDrawType.Upgrade2 ? _colorWhite : _colorAzure), false, corr);
				}
				else if (item._provide <= 0)
					DrawTextShadow ("x"+(stat == statType.buy ? item._proto._count : item._count), r, 0, 0, (int)(invWidth * 50), TextAnchor.MiddleCenter, color * (type == itemDrawType.Upgrade2 ? _colorWhite : _colorAzure), false, corr);
				else
				{
					DrawTextShadow ("x"+(stat == statType.buy ? item._proto._count : item._count), r, 0, 0, (int)(invWidth * 50), TextAnchor.MiddleCenter, color * (type == itemDrawType.Upgrade2 ? _colorWhite : _colorAzure), false, corr);
				}
			}
		}
		
		if (type == itemDrawType.MissionReward)
		{
			// Mission rewards get a 60% limit overlay; the alpha is saved and restored because
			// later layers reuse color.
			float a = color.a;
			color.a *= 0.6f;
			drawTexture (uiMgr._iconLimitBGTex, r, color, alpha, viewport);
			color.a = a;
		}
		else if( type != itemDrawType.Equip && type != itemDrawType.Shop && type != itemDrawType.Reward && type != itemDrawType.Upgrade2 && netPeer._this != null)
		{
			{
				// A class restriction (a non-zero class that differs from the current character's)
				// takes priority over a level requirement; either one dims the icon and prints its
				// reason in red.
				charData ucdf = netPeer._this.GetCurCharData();
				if (ucdf != null && item._proto._class != 0 && item._proto._class != netPeer._this.GetCurCharData()._class)
				{
					drawTexture (uiMgr._iconLimitBGTex, r, color, alpha, viewport);
					DrawTextShadow (uiMgr._s_item_11, r, 0, 0, (int)(invWidth * 19), TextAnchor.MiddleCenter, color * _colorRed, false, corr);
				}
				else if (ucdf != null && item._proto._limitLV > 1 && ucdf._level < item._proto._limitLV)
				{
					drawTexture (uiMgr._iconLimitBGTex, r, color, alpha, viewport);
					DrawTextShadow (string.Format(uiMgr._s_item_04, item._proto._limitLV), r, 0, 0, (int)(invWidth * 18), TextAnchor.MiddleCenter, color * _colorRed, false, corr);
				}
			}
		}
		else if (type == itemDrawType.Shop && netPeer._this != null)
		{
			// Shop prices start 320 image units to the right. The first line starts at 14 when
			// both gold and cash prices exist and at 24 otherwise, and each price drawn moves the
			// next line down.
			charData ucdf = netPeer._this.GetCurCharData();
			if (ucdf != null)
			{
				float n = invWidth * 320;
				float o = item._proto.GetBuyPrice(ucdf._level) > 0 && item._proto.GetCashBuyPrice(ucdf._level) > 0 ? invWidth * 14 : invWidth * 24;

				if (item._proto.GetBuyPayment() > 0)
				{
					// A payment item with event text shows that text in italics above the payment
					// label; otherwise only the label is shown.
					string evt = item._proto.GetBuyPaymentEvent();
					if (evt.Length == 0)
						DrawTextShadow (item._proto.GetBuyPaymentText(), r, n, (int)o, (int)(invWidth * 35), TextAnchor.UpperCenter, color * _colorAzure, false, corr);
					else
					{
						float evtoffset = invWidth * 19;
						float txtoffset = invWidth * 22;
						
						DrawTextShadow (evt, r, n, (int)(o - evtoffset), (int)(invWidth * 36), TextAnchor.UpperCenter, color * _colorWhite, false, corr, false, FontStyle.Italic);
						DrawTextShadow (item._proto.GetBuyPaymentText(), r, n, (int)(o + txtoffset), (int)(invWidth * 33), TextAnchor.UpperCenter, color * _colorAzure, false, corr);
					}
				}
				else
				{
					if (item._proto.GetBuyPrice(ucdf._level) > 0)
					{
						DrawTextShadow (string.Format(uiMgr._s_item_07, NumToStr(item._proto.GetBuyPrice(ucdf._level))), r, n, (int)o, (int)(invWidth * 30), TextAnchor.UpperCenter, color * _colorGold, false, corr);
						o += invWidth * 30;
					}

					if (item._proto.GetCashBuyPrice(ucdf._level) > 0)
					{
						DrawTextShadow (string.Format(uiMgr._s_item_08, NumToStr(item._proto.GetCashBuyPrice(ucdf._level))), r, n, (int)o, (int)(invWidth * 33), TextAnchor.UpperCenter, color * _colorGem, false, corr);
						o += invWidth * 34;
					}
				}

				// The level requirement is grey when the current character meets it and red when
				// it does not.
				if (item._proto._limitLV > 1)
					DrawTextShadow (string.Format(uiMgr._s_item_09, item._proto._limitLV), r, n, (int)o, (int)(invWidth * 16), TextAnchor.UpperCenter, color * (ucdf._level >= item._proto._limitLV ? _colorBGray : _colorRed), false);

				if ((item._proto._itemType & itemType.material) != 0 && item._proto._count > 0)
					DrawTextShadow ("x" + item._proto._count, r, invWidth * -10, invWidth * -5, (int)(invWidth * 44), TextAnchor.LowerRight, color * _colorStoreValue, false, corr);
			}
		}

		// Stat views ask itemData for the item's ability values through the shared _v1 and _v2
		// slots and print them formatted for that stat.
		if (type == itemDrawType.Stat)
		{
			itemData.GetItemAbility (item, stat, ref _v1, ref _v2);
			DrawTextShadow (ItemNumToStr (stat, "+{0}", _v1, _v2, true), r, 0, (int)invWidth * 14, (int)(invWidth * 36), TextAnchor.MiddleCenter, _colorWhite, false);
		}
	}
	
	/// <summary>
	/// Redirects to the parent item and skips transparent draws and items without an image, then
	/// hands the rect to drawGameItem through ps_.
	/// </summary>
	public static void DrawGameItem (itemDrawType type, statType stat, itemData item, float x, float y, float w, float h, Color color, bool alpha, bool viewport, bool corr = false, bool disableTextColor = false)
	{
		if (item._parent != null)
			item = item._parent;

		if (color.a < _lowestAlpha)
			return;
		
		if (item._proto._img == null)
			return;
		
		ps_.x = x;
		ps_.y = y;
		ps_.width = w;
		ps_.height = h;

		drawGameItem (type, stat, item, ps_, color, alpha, viewport, corr, disableTextColor);
	}

	public static void DrawGameItem (itemDrawType type, statType stat, itemData item, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false, bool disableTextColor = false)
	{
		if (item._parent != null)
			item = item._parent;

		Texture img = item._proto._img;
		if (img == null)
			return;
		// The size follows the item image scaled by s; with corr set, it is truncated to whole
		// pixels before the rect is built.
		float w = s * img.width;
		float h = s * img.height;
		if (corr)
		{
			w = (int)w;
			h = (int)h;
		}
		
		DrawGameItem (type, stat, item, x, y, w, h, color, alpha, viewport, corr, disableTextColor);
	}
	
	/// <summary>
	/// Places the item relative to the button, after tinting by the button color; scaling follows
	/// the DrawTexture rules for s == 1 and corr.
	/// </summary>
	public static void DrawGameItem (itemDrawType type, statType stat, BtnBase btn, itemData item, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false, bool disableTextColor = false)
	{
		if (item._parent != null)
			item = item._parent;
		
		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;
		
		Texture img = item._proto._img;
		
		if (img == null)
			return;

		ps_.x = btn._CurPS.x + x;
		ps_.y = btn._CurPS.y + y;

		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = (int)(s * img.width);
				ps_.height = (int)(s * img.height);
			}
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = s * img.width;
				ps_.height = s * img.height;
			}
		}

		drawGameItem (type, stat, item, ps_, color, alpha, viewport, corr, disableTextColor);
	}

	/// <summary>
	/// Centers the scaled item on the button-relative point; with corr set, the half size is
	/// truncated as in DrawTextureC.
	/// </summary>
	public static void DrawGameItemC (itemDrawType type, statType stat, BtnBase btn, itemData item, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false, bool disableTextColor = false)
	{
		if (item._parent != null)
			item = item._parent;

		color = color * btn._CurColor;
		
		if (color.a < _lowestAlpha)
			return;
		
		Texture img = item._proto._img;
		if (img == null)
			return;
		
		if (corr)
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = (int)(s * img.width);
				ps_.height = (int)(s * img.height);
			}
			ps_.x = btn._CurPS.x + x - (int)(ps_.width * 0.5f);
			ps_.y = btn._CurPS.y + y - (int)(ps_.height * 0.5f);
		}
		else
		{
			if (s == 1f)
			{
				ps_.width  = img.width;
				ps_.height = img.height;
			}
			else
			{
				ps_.width  = s * img.width;
				ps_.height = s * img.height;
			}
			ps_.x = btn._CurPS.x + x - ps_.width * 0.5f;
			ps_.y = btn._CurPS.y + y - ps_.height * 0.5f;
		}

		drawGameItem (type, stat, item, ps_, color, alpha, viewport, corr, disableTextColor);
	}

	static string _richTag = "</";
	static string _richSizeSt = "<size=";
	static string _richSizeEd = ">";

	/// <summary>
	/// Treats a string as rich text when it holds a closing tag "&lt;/", so opening tags alone are
	/// not detected.
	/// </summary>
	public static bool IsRichText (string src)
	{
		return src.Contains (_richTag);
	}

	/// <summary>
	/// Rebuilds the string, multiplying the number after each "&lt;size=" by scale and truncating
	/// the result. Example: "&lt;size=20&gt;Hi&lt;/size&gt;" at 1.5 gives
	/// "&lt;size=30&gt;Hi&lt;/size&gt;". A number that does not parse makes Convert.ToInt32 throw.
	/// An input with no tag comes back with its text unchanged.
	/// </summary>
	public static string SetRichTextSize (string src, float scale)
	{
		string dst = null;
		while (true)
		{
			int pos1 = src.IndexOf (_richSizeSt);
			if (pos1 == -1)
			{
				dst += src;
				break;
			}
			pos1 += _richSizeSt.Length;
			char[] chrs = src.ToCharArray ();
			if (dst == null)
				dst = new string (chrs, 0, pos1);
			else
				dst += new string (chrs, 0, pos1);
			src = new string (chrs, pos1, src.Length - pos1);
			
			int pos2 = src.IndexOf (_richSizeEd);
			if (pos2 != -1)
			{
				chrs = src.ToCharArray ();
				string temp = new string (chrs, 0, pos2);
				src = new string (chrs, temp.Length, src.Length - temp.Length);
				int size = System.Convert.ToInt32 (temp);
				size = (int)(scale * size);
				dst += size.ToString ();
			}
		}
		return dst;
	}

	/// <summary>
	/// Evaluates a Bezier curve of any degree in Bernstein form. Each point's weight is C(Q, NV) *
	/// Pos^NV * (1-Pos)^(Q-NV). Beta tracks Pos^NV, and N starts at (1-Pos)^Q and is divided by
	/// (1-Pos) on each step. The inner loop builds the binomial by alternating multiplies and
	/// divides so the numbers stay small. Example: three points at Pos 0.5 get weights 0.25, 0.5
	/// and 0.25.
	/// </summary>
	public static Vector3 GetBezier (Vector3[] Points, float Pos)
	{
		int NC, NV, NP, TN;
		float Alpha, Beta, N;
		
		int Q = Points.Length - 1; // Q = N
		Vector3 Out = Vector3.zero;
		
		// Pos 1 returns the last point directly, since the weight update divides by 1 - Pos.
		if (Pos == 1)
			return (Points[Q]);
		
		Beta  = 1;
		N     = Mathf.Pow (1-Pos, Q);
		for (NV=0; NV<=Q; NV++)
		{
			NC = Q;
			NP = NV;
			TN = Q - NV;
			Alpha = Beta * N;
			
			Beta = Beta * Pos;
			N    = N    / (1-Pos);
			
			while (NC >= 1)
			{
				Alpha *= NC;
				NC--;
				
				if (NP > 1)
				{
					Alpha /= NP;
					NP--;
				}
				
				if (TN > 1)
				{
					Alpha /= TN;
					TN--;
				}
			}
			
			Out += Points[NV] * Alpha;
		}
		return (Out);
	}

	/// <summary>
	/// Uniform Catmull-Rom segment between p1 and p2: t 0 gives p1 and t 1 gives p2, while p0 and
	/// p3 only shape the tangents.
	/// </summary>
	public static Vector3 CatMullRomSpline (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2.0f * p1) + (-p0 + p2) * t + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * t2 + (-p0 + 3.0f * p1 - 3.0f * p2 + p3) * t3);
	}

	public static Vector3 GetCatmullRom (Vector3[] pV, float fCurPos)
	{
		// The position is clamped to 0 to 1 across the whole point list. Example: five points at
		// 0.6 give segment 2 (points 1, 2, 3, 4) with local t 0.4. Out-of-range neighbour indices
		// are clamped, so at 1 every index lands on the last point and that point is returned.
		if (fCurPos < 0f)
			fCurPos = 0f;
		
		if (fCurPos > 1f)
			fCurPos = 1f;
		
		int Lengh = pV.Length - 1;
		int SegPos =  (int)(fCurPos * Lengh);
		
		int A = SegPos - 1;
		if (A < 0)
			A = 0;
		
		int B = SegPos;
		
		int C = SegPos + 1;
		if (C > Lengh)
			C = Lengh;
		
		int D = SegPos + 2;
		if (D > Lengh)
			D = Lengh;
		
		float SegT = fCurPos * Lengh - SegPos;
		
		return CatMullRomSpline (pV[A], pV[B], pV[C], pV[D], SegT);
	}
	
	public static Vector3 GetCatmullRom (MonoBehaviour[] pV, float fCurPos)
	{
		// Same path math as the Vector3 version, using each behaviour's transform position as a
		// control point.
		if (fCurPos < 0f)
			fCurPos = 0f;
		
		if (fCurPos > 1f)
			fCurPos = 1f;
		
		int Lengh = pV.Length - 1;
		int SegPos =  (int)(fCurPos * Lengh);
		
		int A = SegPos - 1;
		if (A < 0)
			A = 0;
		
		int B = SegPos;
		
		int C = SegPos + 1;
		if (C > Lengh)
			C = Lengh;
		
		int D = SegPos + 2;
		if (D > Lengh)
			D = Lengh;
		
		float SegT = fCurPos * Lengh - SegPos;
		
		return CatMullRomSpline (pV[A].transform.position, pV[B].transform.position, pV[C].transform.position, pV[D].transform.position, SegT);
	}

	// only linear
	
	public static float GetLinear (float[] pV, float fCurPos)
	{
		// Linear interpolation across the whole array. Example: [0, 10, 20] at 0.75 gives segment
		// 1 with t 0.5, which is 15; at 1 both indices clamp to the last value.
		if (fCurPos < 0f)
			fCurPos = 0f;
		
		if (fCurPos > 1f)
			fCurPos = 1f;
		
		int Lengh = pV.Length - 1;
		int SegPos =  (int)(fCurPos * Lengh);
		
		int A = SegPos;
		
		int B = SegPos + 1;
		if (B > Lengh)
			B = Lengh;
		
		float SegT = fCurPos * Lengh - SegPos;
		
		return Mathf.Lerp (pV[A], pV[B], SegT);
	}
	
	public static Vector3 GetLinear (Vector3[] pV, float fCurPos)
	{
		if (fCurPos < 0f)
			fCurPos = 0f;
		
		if (fCurPos > 1f)
			fCurPos = 1f;
		
		int Lengh = pV.Length - 1;
		int SegPos =  (int)(fCurPos * Lengh);
		
		int A = SegPos;
		
		int B = SegPos + 1;
		if (B > Lengh)
			B = Lengh;
		
		float SegT = fCurPos * Lengh - SegPos;
		
		return Vector3.Lerp (pV[A], pV[B], SegT);
	}
	
	/// <summary>
	/// Moves r part of the way to max, by the fraction dTime, then adds a fixed amount, e.g. r 0,
	/// max 1, dTime 0.1 and add 0.05 give 0.15. Once r reaches max it stops changing. r itself may
	/// overshoot, but the returned value is clamped to 0 to max.
	/// </summary>
	public static float UILerp (ref float r, float add, float max, float dTime)
	{
		if (r >= max)
			return r;
		
		r = Mathf.Lerp (r, max, dTime) + add;
		
		float f = r;
		if (f < 0f) f = 0f;
		if (f > max) f = max;
		
		return f;
	}

	/// <summary>
	/// Sine ease-out over 0 to 1, clamped at both ends, e.g. 0.5 gives about 0.707.
	/// </summary>
	public static float LerpSin (float r)
	{
		if (r <= 0)
		{
			r = 0;
			return r;
		}
		if (r >= 1)
		{
			r = 1;
			return r;
		}
		
		return Mathf.Sin (r * Mathf.PI * 0.5f);
	}
	
	public static float LerpSinI (float r)
	{
		// Mirrored ease-in: 0.5 gives 1 - 0.707, about 0.293.
		r = 1f - LerpSin (1f - r);
		return r;
	}

	/// <summary>
	/// Lerps unless from is within l of to, in which case it snaps to to; with the default l of 0,
	/// the snap happens only on an exact match. Example: from 1.005, to 1, l 0.01 returns 1.
	/// </summary>
	public static float Lerp (float from, float to, float t, float l = 0f)
	{
		float d = from - to;
		if (d > l || d < -l)
			return Mathf.Lerp (from, to, t);
		
		return to;
	}
	
	public static Vector3 Lerp (Vector3 from, Vector3 to, float t, float l = 0f)
	{
		float _dx = from.x - to.x;
		float _dy = from.y - to.y;
		float _dz = from.z - to.z;
		float _nl = -l;
		
		// One axis outside the dead zone is enough to keep lerping all three axes.
		if (_dx > l || _dx < _nl ||
			_dy > l || _dy < _nl ||
			_dz > l || _dz < _nl)
			return Vector3.Lerp (from, to, t);
		
		return to;
	}

	/// <summary>
	/// Turns elapsed time times speed into new and old blend weights. Once the product reaches 1,
	/// it returns false and leaves the weights as they were, which the callers treat as a snap.
	/// </summary>
	public static bool AdvDamping (float ElapsedTime, float Speed, ref float PercentOfNew, ref float PercentOfOld)
	{
		float Per = ElapsedTime * Speed;
		if (Per < 1f)
		{
			PercentOfNew = Per;
			PercentOfOld = 1f - PercentOfNew;
			return (true);
		}
		return (false);
	}

	public static bool SetFloatRatio (bool Inside, ref float F1, float F2, float PercentOfOld, float PercentOfNew, float Boundary)
	{
		// Blends only when inside the window and farther apart than Boundary; otherwise it snaps
		// F1 to F2. The return value tells whether movement is still under way.
		if (Inside && Mathf.Abs (F1-F2) > Boundary)
		{
			F1      =  F1 * PercentOfOld + F2 * PercentOfNew;
			return(true);
		}
		
		F1 = F2;
		return(false);
	}
	
	public static bool SetVector3Ratio (bool Inside, ref Vector3 V1, Vector3 V2, float PercentOfOld, float PercentOfNew, float Boundary)
	{
		if (Inside)
		{
			// Any single axis beyond Boundary keeps the whole vector blending.
			if (Mathf.Abs(V1.x-V2.x) > Boundary || Mathf.Abs(V1.y-V2.y) > Boundary || Mathf.Abs(V1.z-V2.z) > Boundary)
			{
				V1 = V1 * PercentOfOld + V2 * PercentOfNew;
				return(true);
			}
		}
		
		V1 = V2;
		return(false);
	}
	
	public static bool SetVector4Ratio (bool Inside, ref Vector4 V1, Vector4 V2, float PercentOfOld, float PercentOfNew, float Boundary)
	{
		if (Inside)
		{
			// The four-component version also checks w before deciding to blend or snap.
			if (Mathf.Abs(V1.x-V2.x) > Boundary || Mathf.Abs(V1.y-V2.y) > Boundary || Mathf.Abs(V1.z-V2.z) > Boundary || Mathf.Abs(V1.w-V2.w) > Boundary)
			{
				V1 = V1 * PercentOfOld + V2 * PercentOfNew;
				return(true);
			}
		}
		
		V1 = V2;
		return(false);
	}

    public static float CurFloatRatio (float cur, float set, float speed, float deltaTime, float close = 0.001f)
    {
        // Frame-rate dependent damping step. Example: cur 0, set 10, speed 5 and delta 0.02 give
        // weights 0.1 and 0.9, so the result is 1. A delta large enough that speed times delta
        // reaches 1 snaps to set.
        float PercentOfNew = 0;
        float PercentOfOld = 0;
        bool Inside = AdvDamping (deltaTime, speed, ref PercentOfNew, ref PercentOfOld);

        float F1 = cur;
        SetFloatRatio (Inside, ref F1, set, PercentOfOld, PercentOfNew, close);
		
        return F1;
    }

    public static Vector3 CurVector3Ratio (Vector3 cur, Vector3 set, float speed, float deltaTime, float close = 0.001f)
    {
        // Vector form of CurFloatRatio: it snaps once every axis is within close or once speed
        // times delta reaches 1.
        float PercentOfNew = 0;
        float PercentOfOld = 0;
        bool Inside = AdvDamping (deltaTime, speed, ref PercentOfNew, ref PercentOfOld);

        Vector3 V1 = cur;
        SetVector3Ratio (Inside, ref V1, set, PercentOfOld, PercentOfNew, close);

        return V1;
    }

    public static float Move (float cur, float set, float speed, float deltaTime)
    {
        // Constant-rate approach that only steps upward, e.g. cur 0, set 10, speed 5 and delta 0.1
        // give 0.5. When set is below cur, or within one step, the value jumps straight to set.
        float f = set - cur;
        if (f > speed * deltaTime)
        {
            cur += speed * deltaTime;
        }
        else
        {
            cur = set;
        }

        return cur;
    }

	public static Vector3 Move (Vector3 cur, Vector3 set, float speed, float deltaTime)
    {
        // Steps a fixed distance toward set along the direction to it, and lands exactly on set
        // once it is within one step.
        Vector3 f = set - cur;
		float r = speed * deltaTime;
		if (f.sqrMagnitude > r * r)
        {
			cur += f.normalized * speed * deltaTime;
        }
        else
        {
            cur = set;
        }

        return cur;
    }

	public static float SmoothMove (float cur, float set, float speed, float deltaTime, float lim)
	{
		// Exponential approach with an optional cap on the upward step per second; lim 0 turns the
		// cap off. Example: cur 0, set 100, speed 10, delta 0.1 and lim 50 give a Lerp to 100,
		// capped at a step of 5.
		float f = Mathf.Lerp (cur, set, speed * deltaTime);
		float d = f - cur;
		if (lim != 0 && d > lim * deltaTime)
		{
			cur += lim * deltaTime;
		}
		else
		{
			cur = f;
		}
		return cur;
	}

	public static Vector3 SmoothMove (Vector3 cur, Vector3 set, float speed, float deltaTime, float lim)
	{
		// Caps the step's length rather than each axis, so the direction is kept while the speed
		// is limited.
		Vector3 f = Vector3.Lerp (cur, set, speed * deltaTime);
		Vector3 d = f - cur;
		float r = lim * deltaTime;
		if (lim != 0 && d.sqrMagnitude > r * r)
		{
			cur += d.normalized * lim * deltaTime;
		}
		else
		{
			cur = f;
		}
		return cur;
	}
	
	/// <summary>
	/// Keeps the text before the first NUL or newline, e.g. "abc\ndef" gives "abc". A null input
	/// returns null, and a string with neither character is returned as is.
	/// </summary>
	public static string CutStringNullCR (string s)
	{
		if (s == null) return (null);
		
		int Index = -1;
		int i=0, Len = s.Length;
		for (; i<Len; i++) if (s[i] == 0 || s[i] == '\n') break;
		
		if (i < Len) Index = i;
		
		if (Index != -1) return (new string (s.ToCharArray (), 0, Index));
		else return (s);
	}

    /// <summary>
    /// Trims only plain spaces, not tabs or newlines. Example: "  ab " sets st to 1 and ed to 4,
    /// which yields "ab"; an all-space string yields an empty one. The leading scan stops before
    /// the last character, so the trailing scan handles that character.
    /// </summary>
    public static string CutStringLRSpace(string str)
    {
        int len = str.Length;
        int st = -1, ed = len;

        for (int i = 0; i < len - 1; i++)
        {
            if (str[i] != ' ') break;
            st = i;
        }

        for (int i = len - 1; i >= 0; i--)
        {
            if (str[i] != ' ') break;
            ed = i;
        }

        if (ed != len || st != -1)
        {
            st++;
            str = new string(str.ToCharArray (), st, ed > st ? ed - st : 0);
        }
        return str;
    }

    /// <summary>
    /// Accepts ASCII letters and digits plus the listed punctuation; any other character, including
    /// a space or a non-ASCII letter, fails. An empty string passes.
    /// </summary>
    public static bool IsCorrectIDString(string s)
    {
        int i = 0, j = s.Length;
        for (; i < j; i++)
        {
            char c = s[i];
            if (c >= '0' && c <= '9') continue;
            if (c >= 'A' && c <= 'Z') continue;
            if (c >= 'a' && c <= 'z') continue;
            if (c == '@' ||
                c == '.' ||
                c == '-' ||
                c == '+' ||
                c == '=' ||
                c == '(' ||
                c == ')' ||
                c == '<' ||
                c == '>' ||
                c == '[' ||
                c == ']' ||
				c == '_'
                )
                continue;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike the ID check, any Unicode letter or digit passes, while '@', '+' and '_' fail. An
    /// empty string passes.
    /// </summary>
    public static bool IsCorrectNameString(string s)
    {
        int i = 0, j = s.Length;
        for (; i < j; i++)
        {
            char c = s[i];
            if (char.IsLetterOrDigit(c))
                continue;
			if (c == '.' ||
				c == '-' ||
				c == '=' ||
				c == '(' ||
				c == ')' ||
				c == '<' ||
				c == '>' ||
				c == '[' ||
				c == ']'
				)
				continue;
			return false;
        }
        return true;
    }

	/// <summary>
	/// Null and empty strings fail. char.IsNumber also accepts Unicode number characters beyond
	/// 0-9, while a sign or a decimal point fails.
	/// </summary>
	public static bool IsNumeric (string value)
	{
		if (value == null || value == _strEmpty)
			return false;

		string str = value;
		int i = 0, j = str.Length;
		char c;
		for (; i < j; i++)
		{
			c = str[i];
			if (!char.IsNumber (c))
				return false;
		}
		return true;
	}

	public static string NumToPercent (float v, bool zeroP1 = true)
	{
		// Takes a fraction, keeps tenths of a percent by truncation and formats one decimal, e.g.
		// 0.1234 gives 123 and then "12.3%". A result of zero shows as "0.1%" unless zeroP1 is
		// false.
		v = (int)(v * 1000 + _floatEpsilon);
		v *= 0.1f;
		
		if (v == 0f) return zeroP1 ? "0.1%" : "0.0%";

		return string.Format ("{0:F1}%", v);
	}

	public static string NumToStr (float v, bool comma = true)
	{
		// Group separators appear only above 999, e.g. 12345 gives "12,345"; negative values are
		// never grouped. The separator follows the current culture.
		return v == 0 ? "0" : comma && v > 999 ? v.ToString ("#,#") : v.ToString ();
	}
	
	public static string NumToStrI (int v, bool comma = true)
	{
		return v == 0 ? "0" : comma && v > 999 ? v.ToString ("#,#") : v.ToString ();
	}
	
	public static string NumToStr (int v1, int v2, bool comma = true)
	{
		// Formats a pair as "a / b" with the same grouping rule as NumToStr.
		string s1 = v1 == 0 ? "0" : comma && v1 > 999 ? v1.ToString ("#,#") : v1.ToString ();
		string s2 = v2 == 0 ? "0" : comma && v2 > 999 ? v2.ToString ("#,#") : v2.ToString ();
		return s1 + " / " + s2;
	}
	
	public static string NumToStr (long v1, long v2, bool comma = true)
	{
		string s1 = v1 == 0 ? "0" : comma && v1 > 999 ? v1.ToString ("#,#") : v1.ToString ();
		string s2 = v2 == 0 ? "0" : comma && v2 > 999 ? v2.ToString ("#,#") : v2.ToString ();
		return s1 + " / " + s2;
	}
	
	public static string ItemNumToStr (statType stat, string s, float v, float e = 0, bool lf = false, string sign = null)
	{
		// The four flat stats show the total and the bonus as whole numbers, e.g. v 10 and e 3
		// give "13(+3)", or "13\n (+3)" with lf set. A sign prefix is added only to a positive
		// total. Other stats print the combined value as a percent through NumToPercent. Either
		// result is placed into the string returned by LanguageManager.getText for s.
		if (stat == statType.physical || stat == statType.mental || stat == statType.attPoint || stat == statType.dex)
		{
			float fv = (int)(v + e  + _floatEpsilon);
			float fe = (int)(v + e - v  + _floatEpsilon);
			if (fv > 0 && fe != 0)
				return string.Format (LanguageManager.getText(s, true), (string.Format(e > 0 ? (lf ? "{0}\n (+{1})" : "{0}(+{1})") : (lf ? "{0}\n ({1})" : "{0}({1})"), fv <= 0 || sign == null ? fv.ToString () : sign + fv.ToString (), fe)));
			else
				return string.Format (LanguageManager.getText(s, true), (fv <= 0 || sign == null ? fv.ToString () : sign + fv.ToString ()));
		}
		else
		{
			if (v > 0 && e != 0)
				return string.Format (LanguageManager.getText(s, true), NumToPercent(v + e));
			else
				return string.Format (LanguageManager.getText(s, true), NumToPercent(v));
		}
	}
	#endregion GameUtil
	
	/// <summary>
	/// Maps a table entry to a multiplier: increases give 1 plus the percent, e.g. _50PerInc gives
	/// 1.5, and decreases give the reciprocal, e.g. _50PerDec gives 1/1.5. inv swaps the two. Zero
	/// gives 1, and an unlisted value gives 0, or float.MaxValue when inverted.
	/// </summary>
	public static float GetPerTable (perTable p, bool inv = false)
	{
		if (p == 0) return 1;

		if (p == perTable._10PerInc ) return (inv ? (1f / 1.1f) : 1.1f   );
		if (p == perTable._20PerInc ) return (inv ? (1f / 1.2f) : 1.2f   );
		if (p == perTable._30PerInc ) return (inv ? (1f / 1.3f) : 1.3f   );
		if (p == perTable._40PerInc ) return (inv ? (1f / 1.4f) : 1.4f   );
		if (p == perTable._50PerInc ) return (inv ? (1f / 1.5f) : 1.5f   );
		if (p == perTable._75PerInc ) return (inv ? (1f / 1.75f): 1.75f  );
		if (p == perTable._100PerInc) return (inv ? (1f / 2.0f) : 2.0f   );
		if (p == perTable._150PerInc) return (inv ? (1f / 2.5f) : 2.5f   );
		if (p == perTable._200PerInc) return (inv ? (1f / 3.0f) : 3.0f   );
		
		if (p == perTable._10PerDec ) return (inv ? 1.1f     : (1f / 1.1f));
		if (p == perTable._20PerDec ) return (inv ? 1.2f     : (1f / 1.2f));
		if (p == perTable._30PerDec ) return (inv ? 1.3f     : (1f / 1.3f));
		if (p == perTable._40PerDec ) return (inv ? 1.4f     : (1f / 1.4f));
		if (p == perTable._50PerDec ) return (inv ? 1.5f     : (1f / 1.5f));
		if (p == perTable._75PerDec ) return (inv ? 1.75f    : (1f / 1.75f));
		if (p == perTable._100PerDec) return (inv ? 2.0f     : (1f / 2.0f));
		if (p == perTable._150PerDec) return (inv ? 2.5f     : (1f / 2.5f));
		if (p == perTable._200PerDec) return (inv ? 3.0f     : (1f / 3.0f));
		
		return (inv ? float.MaxValue: 0f);
	}
	
	/// <summary>
	/// Same mapping over a gentler table, e.g. _100PerInc gives 1.5 here instead of 2, and
	/// _100PerDec gives 1/1.3; zero and unlisted values follow GetPerTable.
	/// </summary>
	public static float GetPerTableDS (perTable p, bool inv = false)
	{
		if (p == 0) return 1;
		
		if (p == perTable._10PerInc ) return (inv ? (1f / 1.05f) : 1.05f  );
		if (p == perTable._20PerInc ) return (inv ? (1f / 1.1f ) : 1.1f   );
		if (p == perTable._30PerInc ) return (inv ? (1f / 1.15f) : 1.15f  );
		if (p == perTable._40PerInc ) return (inv ? (1f / 1.2f ) : 1.2f   );
		if (p == perTable._50PerInc ) return (inv ? (1f / 1.3f ) : 1.3f   );
		if (p == perTable._75PerInc ) return (inv ? (1f / 1.4f ) : 1.4f   );
		if (p == perTable._100PerInc) return (inv ? (1f / 1.5f ) : 1.5f   );
		if (p == perTable._150PerInc) return (inv ? (1f / 1.7f ) : 1.7f   );
		if (p == perTable._200PerInc) return (inv ? (1f / 2.0f ) : 2.0f   );
		
		if (p == perTable._10PerDec ) return (inv ? 1.03f     : (1f / 1.03f));
		if (p == perTable._20PerDec ) return (inv ? 1.05f     : (1f / 1.05f));
		if (p == perTable._30PerDec ) return (inv ? 1.1f      : (1f / 1.1f));
		if (p == perTable._40PerDec ) return (inv ? 1.15f     : (1f / 1.15f));
		if (p == perTable._50PerDec ) return (inv ? 1.2f      : (1f / 1.2f));
		if (p == perTable._75PerDec ) return (inv ? 1.25f     : (1f / 1.25f));
		if (p == perTable._100PerDec) return (inv ? 1.3f      : (1f / 1.3f));
		if (p == perTable._150PerDec) return (inv ? 1.4f      : (1f / 1.4f));
		if (p == perTable._200PerDec) return (inv ? 1.5f      : (1f / 1.5f));
		
		return (inv ? float.MaxValue: 0f);
	}
}
