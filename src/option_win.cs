/*
 * Implements the options window. Awake turns the saved settings in SaveData into selector indices,
 * DrawItem draws the labels and a highlight on the chosen quality step, and CloseWin writes the
 * indices back, applies the shader and shadow levels, updates music and push registration, then
 * saves. Update creates the text render textures while the window is shown and releases them when
 * it hides or the device is reset. GetSystemInfo probes the hardware once per process and caches
 * the processor count, capability tiers, a GPU family, tablet detection, the default quality and
 * the distortion level in static fields.
 */
using UnityEngine;
using System;

public class option_win : WinBaseGUI
{
	public const int	_lessSysMem = 768;
	/// <summary>
	/// Set at the start of GetSystemInfo so later calls return at once and the cached values are
	/// never probed again.
	/// </summary>
	public static bool	_info;
	public static gpuType	_deviceType;
	public static string	_deviceVer;
	public static int	_processorCount;
	/// <summary>
	/// Set in GetSystemInfo: 0 for single-core devices or the adreno305un type, 2 for the GPU types
	/// listed there, and 1 for any other device with two or more processors.
	/// </summary>
	public static byte	_supportDistort;
	public static bool	_tablet;
	public static bool	_typeTextRT2;
	public static bool	_disableEffect2;
	public	float	_titleX;
	public	float	_titleY;
	public	float	_qtX;
	public	float	_qtY;
	public	float	_q1X;
	public	float	_q2X;
	public	float	_q3X;
	public	float	_q4X;
	public	float	_qY;
	public	float	_qAY;
	public	float	_qdX;
	public	float	_qdY;
	public	float	_langTX;
	public	float	_langTY;
	public	float	_langX;
	public	float	_langY;
	public	float	_bgmX;
	public	float	_bgmY;
	public	float	_efsX;
	public	float	_efsY;
	public	float	_vibX;
	public	float	_vibY;
	public	float	_pushX;
	public	float	_pushY;
	public	option_btn_slide	_dpad;
	/// <summary>
	/// Quality selector index, 0 to 3; DrawItem places the highlight at _q1X through _q4X by this
	/// value.
	/// </summary>
	[NonSerialized][HideInInspector] public int _qSet = 0;
	/// <summary>
	/// The previous selection and its fading alpha let DrawItem cross-fade the highlight from the
	/// old option to the new one.
	/// </summary>
	[NonSerialized][HideInInspector] public int _qSetPrev;
	[NonSerialized][HideInInspector] public float _qSetPrevAlpha = 0f;
	/// <summary>
	/// D-pad slider step, derived from SaveData._dPad in Awake.
	/// </summary>
	[NonSerialized][HideInInspector] public int _qSet2 = 0;
	/// <summary>
	/// Each toggle uses 0 for on and 1 for off, matching the conversions in Awake and CloseWin.
	/// </summary>
	[NonSerialized][HideInInspector] public int _qBgm = 0;
	[NonSerialized][HideInInspector] public int _qEfs = 0;
	[NonSerialized][HideInInspector] public int _qVib = 0;
	[NonSerialized][HideInInspector] public int _qPush = 0;
	public int	_fontSize = 22;
	public int	_fontSize2 = 18;
	private texResolution _cTex;
	/// <summary>
	/// Holds the exclusive button that Update takes away while the window is open, so CloseWin can
	/// put it back.
	/// </summary>
	private BtnBase _saveExclusiveButton;
	/// <summary>
	/// Highlight fade-in alpha; DrawItem raises it toward 1 at 3 per second.
	/// </summary>
	[NonSerialized][HideInInspector] public float _qSetAlpha = 1f;
	/// <summary>
	/// True while the text render textures exist, so Update builds and frees them only once per
	/// show or hide.
	/// </summary>
	private bool _wasCreated;
	public TextEffectEleRT _msgRT_title;
	public TextEffectEleRT _msgRT_language;
	public TextEffectEleRT _msgRT_text_1;
	public TextEffectEleRT _msgRT_text_1_1;
	public TextEffectEleRT _msgRT_text_1_2;
	public TextEffectEleRT _msgRT_text_1_3;
	public TextEffectEleRT _msgRT_text_1_4;
	public TextEffectEleRT _msgRT_text_2;
	public TextEffectEleRT _msgRT_text_3;
	public TextEffectEleRT _msgRT_text_5;
	public TextEffectEleRT _msgRT_text_6;
	public TextEffectEleRT _msgRT_text_4;
	public TextEffectEleRT _msgRT_text_d;

	/// <summary>
	/// Cumulative capability tiers: each one also requires the one before it, so a false tier makes
	/// every higher tier false.
	/// </summary>
	public static bool _support1 = true;
	public static bool _support2 = true;
	public static bool _support3 = true;
	public static bool _support4 = true;

	/// <summary>
	/// Default quality step; GetSystemInfo lowers it to 0, 1 or 2 for some GPU families and leaves
	/// it at 3 for the rest.
	/// </summary>
	public static int _qSetDef = 3;

	/// <summary>
	/// Releases every text texture; Update, Close and device reset all go through here.
	/// </summary>
	void DestroyRT()
	{
		_msgRT_language.Destroy();
		_msgRT_title.Destroy();
		_msgRT_text_1.Destroy();
		_msgRT_text_1_1.Destroy();
		_msgRT_text_1_2.Destroy();
		_msgRT_text_1_3.Destroy();
		_msgRT_text_1_4.Destroy();
		_msgRT_text_2.Destroy();
		_msgRT_text_3.Destroy();
		_msgRT_text_5.Destroy();
		_msgRT_text_6.Destroy();
		_msgRT_text_4.Destroy();
		_msgRT_text_d.Destroy();
	}
	
	void Update()
	{
		// && binds tighter than ||, so a device reset frees the textures even while shown;
		// clearing _wasCreated lets the next block rebuild them in the same frame.
		if(!_Show && _wasCreated || uim._resetDependentDevice){
			_wasCreated = false;
			DestroyRT();
		}
		if(_Show && !_wasCreated){
			_wasCreated = true;
			makeTextEffect.Make(base.gameObject, _msgRT_language);
			makeTextEffect.Make(base.gameObject, _msgRT_title);
			makeTextEffect.Make(base.gameObject, _msgRT_text_1);
			makeTextEffect.Make(base.gameObject, _msgRT_text_1_1);
			makeTextEffect.Make(base.gameObject, _msgRT_text_1_2);
			makeTextEffect.Make(base.gameObject, _msgRT_text_1_3);
			makeTextEffect.Make(base.gameObject, _msgRT_text_1_4);
			makeTextEffect.Make(base.gameObject, _msgRT_text_2);
			makeTextEffect.Make(base.gameObject, _msgRT_text_3);
			makeTextEffect.Make(base.gameObject, _msgRT_text_5);
			makeTextEffect.Make(base.gameObject, _msgRT_text_6);
			makeTextEffect.Make(base.gameObject, _msgRT_text_4);
			makeTextEffect.Make(base.gameObject, _msgRT_text_d);
		}
		// While the window is not closing, any exclusive button that gets set is stashed and
		// cleared so it cannot capture input; only the last one stashed is restored.
		if(!_IsStClose){
			if(BtnBase._exclusiveButton != null){
				_saveExclusiveButton = BtnBase._exclusiveButton;
				BtnBase._exclusiveButton = null;
			}
		}
	}
	
	//.self
	public override bool Close(bool sort)
	{
		// Frees the textures before the base close, since Update will not run again to do it.
		DestroyRT();
		return base.Close(sort);
	}
	
	//.self
	public override void CloseWin()
	{
		_CloseWin();
		
		// 보기장치
		int type = 0;
		if(_qSet == 1) type = 1;
		else if(_qSet >= 2) type = 2;
		objVisible.SetShaderLevelAll(type, false);
		
		// Shadow level from _qSet: 0 gives 0, 1 or 2 give 1, and 3 gives 2; so _qSet 2 means
		// shader level 2 with shadow level 1.
		int type2 = 0;
		if(_qSet == 1 || _qSet == 2) type2 = 1;
		else if(_qSet >= 3) type2 = 2;
		uim._this.SetShadowType(type2, false);
		
		// 옵션 / 배경음악
		SaveData._optBGM = (_qBgm == 0) ? true : false;
		if(bgMusic._this != null) bgMusic._this.BgmOnOff();
		
		// 옵션 / 이펙트사운드
		bool bef = SaveData._optEFS;
		SaveData._optEFS = (_qEfs == 0) ? true : false;
		
		// 옵션 / 조작진동
		SaveData._optVIB = (_qVib == 0) ? true : false;
		
		// 옵션 / 푸시알림
		bool befPush = SaveData._optPush;
		SaveData._optPush = (_qPush == 0) ? true : false;
		if(befPush != SaveData._optPush){
			if(SaveData._optPush){
				// 푸시아이디 보내기
				if(netPeer._status >= ClientStatus._connectSuccess){
					netPeer._this.SendAddPushID();
				}
			}
			else{
				// 푸시 지우기
				if(netPeer._status >= ClientStatus._connectSuccess){
					netPeer._this.SendDeletePushID();
				}
				// 현재 통지중인 푸시 없애기
				if(SA_Singleton<AndroidNotificationManager>.Instance != null){
					SA_Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
				}
			}
		}
		
		if(bef != SaveData._optEFS){
			SceneGame.ChangeEFS();
		}
		
		// Gives back the exclusive button that Update took away while the window was open.
		if(_saveExclusiveButton != null){
			BtnBase._exclusiveButton = _saveExclusiveButton;
		}
		
		// If the game was paused, the time scale goes back to 1.
		if(gu._setPause){
			gu.SetTimeScale(1f, 8f, true);
		}
		
		// Saves only after every SaveData option above has been updated, so all changes are
		// written together.
		SaveData.Save();
		// Shows the volume controls again, undoing the hide done in Start.
		uim._this.ControlBtnShowVolumeUp(false, true);
	}
	
	//.self
	void Awake()
	{
		GetSystemInfo();
		_cTex = TextureResolutionManager.GetTexRes(texResType.btn_s25_02);
		
		// Shadow level 2 takes precedence and gives step 3; otherwise shader level 2 gives 2,
		// shader level 1 gives 1, and anything else gives 0.
		if(SaveData._optShadow == 2){
			_qSet = 3;
		}
		else if(SaveData._optShader == 2){
			_qSet = 2;
		}
		else if(SaveData._optShader == 1){
			_qSet = 1;
		}
		else{
			_qSet = 0;
		}
		// Starting with the previous step equal to the current one, and its alpha at 0, means no
		// fade-out is drawn on first show.
		_qSetPrev = _qSet;
		
		// Maps _dPad from a 0 to 64 range onto slider steps, rounding to the nearest: _dPad 32
		// with _numInt 5 gives 32/64*4 = 2, plus 0.5, truncated to 2.
		_qSet2 = (int)(SaveData._dPad / 64f * (_dpad._numInt - 1) + 0.5f);
		
		_qBgm = (SaveData._optBGM == true) ? 0 : 1;
		_qEfs = (SaveData._optEFS == true) ? 0 : 1;
		_qVib = (SaveData._optVIB == true) ? 0 : 1;
		_qPush = (SaveData._optPush == true) ? 0 : 1;
	}

	//.self
	void Start()
	{
		// Sets the window fade speed before base initialisation.
		_fadeSpeed = 3f;
		// Layout values are scaled once here, only when SetCurUIScale reports a scale, and are
		// used already scaled in DrawItem.
		if(SetCurUIScale()){
			_fontSize = GetUIScale(_fontSize);
			_fontSize2 = GetUIScale(_fontSize2);

			_titleX = GetUIScale(_titleX);
			_titleY = GetUIScale(_titleY);
			_qtX = GetUIScale(_qtX);
			_qtY = GetUIScale(_qtY);
			_q1X = GetUIScale(_q1X);
			_q2X = GetUIScale(_q2X);
			_q3X = GetUIScale(_q3X);
			_q4X = GetUIScale(_q4X);
			_qY = GetUIScale(_qY);
			_qAY = GetUIScale(_qAY);
			_qdX = GetUIScale(_qdX);
			_qdY = GetUIScale(_qdY);
			_langTX = GetUIScale(_langTX);
			_langTY = GetUIScale(_langTY);
			_langX = GetUIScale(_langX);
			_langY = GetUIScale(_langY);
			_bgmX = GetUIScale(_bgmX);
			_bgmY = GetUIScale(_bgmY);
			_efsX = GetUIScale(_efsX);
			_efsY = GetUIScale(_efsY);
			_vibX = GetUIScale(_vibX);
			_vibY = GetUIScale(_vibY);
			_pushX = GetUIScale(_pushX);
			_pushY = GetUIScale(_pushY);
		}
		Init_WinBaseGUI();
		SetDrawFunc(new DrawFunc(DrawItem));
		// Hides the volume controls while the window is open.
		uim._this.ControlBtnHideVolumeDown(true, true);
	}

	public static void GetSystemInfo()
	{
		if(_info) return;
		
		_info = true;
		_processorCount = SystemInfo.processorCount;
		
		// Shader level 20 or more is the base tier; the second tier also needs more than one
		// processor, and the next two add image effect, render texture and shadow support.
		_support1 = (SystemInfo.graphicsShaderLevel >= 20);
		_support2 = _support1 && (_processorCount > 1);
		_support3 = _support2 && SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures;
		_support4 = _support3 && SystemInfo.supportsShadows;
		
		// Classification matches substrings of the lower-cased device name, and the first branch
		// that matches wins; _deviceVer takes the last space-separated word of the name.
		string devname = SystemInfo.graphicsDeviceName.ToLower();
		_deviceVer = null;
		if(devname.Contains("adreno")){
			_deviceType = gpuType.adreno320eu;
			string[] dver = devname.Split(' ');
			if(dver != null) _deviceVer = dver[dver.Length - 1];
			// Listed older models get default quality 1 and the adreno305un type, 305 or 320 keep
			// adreno320eu with default 2, and any other model becomes adreno320G.
			if(devname.Contains("130") || devname.Contains("200") ||
				devname.Contains("205") || devname.Contains("220") ||
				devname.Contains("225")){
				_qSetDef = 1;
				_deviceType = gpuType.adreno305un;
			}
			else if(devname.Contains("305") || devname.Contains("320")){
				_qSetDef = 2;
			}
			else{
				_deviceType = gpuType.adreno320G;
			}
		}
		else if(devname.Contains("mali")){
			_deviceType = gpuType.mali;
			// Checks run in order, so a name containing "55" is classed mali55 even if it also
			// contains a later pattern.
			if(devname.Contains("55")){
				_deviceType = gpuType.mali55;
			}
			else if(devname.Contains("200")){
				_deviceType = gpuType.mali200;
			}
			else if(devname.Contains("300")){
				_deviceType = gpuType.mali300;
			}
			else if(devname.Contains("400mp") || devname.Contains("400 mp")){
				_deviceType = gpuType.mali4xx;
			}
			else if(devname.Contains("450mp") || devname.Contains("450 mp")){
				_deviceType = gpuType.mali4xx;
			}
			else if(devname.Contains("400")){
				_deviceType = gpuType.mali4xx;
			}
			else if(devname.Contains("t6")){
				_deviceType = gpuType.mali6xx;
			}
			else if(devname.Contains("t7")){
				_deviceType = gpuType.mali7xx;
			}
			else{
				_deviceType = gpuType.mali7G;
			}
			// Default quality is lowered only for the older types; the 6xx, 7xx and other types
			// keep the current _qSetDef.
			if(_deviceType == gpuType.mali55){
				_qSetDef = 0;
			}
			else if(_deviceType == gpuType.mali200 || _deviceType == gpuType.mali300){
				_qSetDef = 1;
			}
			else if(_deviceType == gpuType.mali4xx){
				_qSetDef = 2;
			}
		}
		else if(devname.Contains("tegra")){
			_deviceType = gpuType.tegra;
			string[] dver = devname.Split(' ');
			if(dver != null) _deviceVer = dver[dver.Length - 1];
		}
		else if(devname.Contains("powervr")){
			_deviceType = gpuType.powerVR;
			string[] dver = devname.Split(' ');
			if(dver != null) _deviceVer = dver[dver.Length - 1];
			// These PowerVR models also set _typeTextRT2, which later sets _disableEffect2 and
			// keeps plain powerVR out of distortion level 2.
			if(devname.Contains("520") || devname.Contains("530") || devname.Contains("531")){
				_qSetDef = 1;
				_typeTextRT2 = true;
			}
			else if(devname.Contains("535") || devname.Contains("540") ||
				devname.Contains("543") || devname.Contains("544") ||
				devname.Contains("545")){
				_qSetDef = 2;
				_typeTextRT2 = true;
			}
			else if(devname.Contains("554")){ 
				_deviceType = gpuType.powerVR554;
			}
			else{
				_deviceType = gpuType.powerVR554G;
			}
		}
		else if(devname.Contains("apple")){
			_deviceType = gpuType.apple;
		}
		else{
			_deviceType = gpuType.undef;
		}
		
		// A tablet is a screen whose diagonal is over 6.9 inches; 1920x1200 at 320 dpi gives 6 by
		// 3.75 inches, about 7.08, so tablet. A dpi of 0 leaves it false.
		_tablet = false;
		if(Screen.dpi > 0f){
			float width = Screen.width / Screen.dpi;
			float height = Screen.height / Screen.dpi;
			float diagonal = Mathf.Sqrt(width * width + height * height);
			if(diagonal > 6.9f) _tablet = true;
		}
		
		// _disableEffect2 is only ever set here, never cleared.
		if(_typeTextRT2 || // powerVR52x, 53x, 54x
			_deviceType == gpuType.adreno320eu || // Adreno320는 기능은 풍부함 (Adreno305 이하로는 disable)
			_deviceType == gpuType.mali ||
			_deviceType == gpuType.mali55 ||
			_deviceType == gpuType.mali200 ||
			_deviceType == gpuType.mali300 ||
			_deviceType == gpuType.mali4xx ||
			_deviceType == gpuType.mali6xx ||
			_deviceType == gpuType.mali7xx ||
			_deviceType == gpuType.powerVR ||
			_deviceType == gpuType.powerVR554){
			_disableEffect2 = true;
		}
		
		// null device
		if(_processorCount == 1 || _deviceType == gpuType.adreno305un){
			_supportDistort = 0;
		}
		// use distort shader
		else if(_processorCount >= 2){
			if(_deviceType == gpuType.adreno320eu ||
				_deviceType == gpuType.adreno320G ||
				_deviceType == gpuType.mali ||
				_deviceType == gpuType.mali55 ||
				_deviceType == gpuType.mali200 ||
				_deviceType == gpuType.mali300 ||
				_deviceType == gpuType.mali4xx ||
				_deviceType == gpuType.mali6xx ||
				_deviceType == gpuType.mali7xx ||
				_deviceType == gpuType.mali7G ||
				_deviceType == gpuType.tegra ||
				_deviceType == gpuType.apple ||
				_deviceType == gpuType.powerVR554 ||
				_deviceType == gpuType.powerVR554G || (_deviceType == gpuType.powerVR && !_typeTextRT2)){
				_supportDistort = 2;
			}
			else{
				_supportDistort = 1;
			}
		}
	}
	
	/// <summary>
	/// Scales a rim brightness value on the mali6xx and mali7xx types: objects whose name contains
	/// "HAR" get 20 percent and others 60 percent, so v 1 becomes 0.2 or 0.6. Other devices get v
	/// back. Depends on GetSystemInfo having run first.
	/// </summary>
	public static float RimBrightValue(GameObject obj, float v)
	{
		// mali-t6xx에서 밝은 장소로 이동시 RimLit의 팽창하거나 껐다 켜지는 현상이 발생된다.
		// (그래픽 카드가 무슨 고성능이라고 화면을 다 밝게해도 RimLit이 보이는 것은 아닌 듯 하다)
		// 이펙트들은 완전 바닥까지 어두운 곳이 없기때문에 약화시켰다.
		if(_deviceType == gpuType.mali6xx ||
			_deviceType == gpuType.mali7xx){
			if(obj.name.Contains("HAR")){
				return v * 0.2f;
			}
			return v * 0.6f;
		}
		return v;
	}

	//.self
	void DrawItem(bool Draw)
	{
		if(!Draw) return;
		gu.DrawTextureC(this, _msgRT_title._rt, _titleX, _titleY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_1._rt, _qtX, _qtY, 1f, _CurColor, true, _UsingViewport);
		// qualityStep is the highest supported option; options above it are drawn grayed, so with
		// _support3 false the step is 1 and options three and four are gray.
		int  qualityStep = 3;
		if(!_support2) qualityStep = 0;
		else if(!_support3) qualityStep = 1;
		else if(!_support4) qualityStep = 2;
		gu.DrawTextureC(this, _msgRT_text_1_1._rt, _q1X, _qY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_1_2._rt, _q2X, _qY, 1f, (qualityStep >= 1) ? _CurColor : _CurColor * gu._colorGray, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_1_3._rt, _q3X, _qY, 1f, (qualityStep >= 2) ? _CurColor : _CurColor * gu._colorGray, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_1_4._rt, _q4X, _qY, 1f, (qualityStep >= 3) ? _CurColor : _CurColor * gu._colorGray, true, _UsingViewport);

		gu.DrawTextureC(this, _msgRT_text_2._rt, _bgmX, _bgmY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_3._rt, _efsX, _efsY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_5._rt, _vibX, _vibY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_6._rt, _pushX, _pushY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_text_d._rt, _qdX, _qdY, 1f, _CurColor, true, _UsingViewport);
		
		gu.DrawTextureC(this, _msgRT_text_4._rt, _langTX, _langTY, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC(this, _msgRT_language._rt, _langX, _langY, 1f, _CurColor, true, _UsingViewport);

		// The highlight fades in at 3 per second, about a third of a second from 0.
		if(_qSetAlpha < 1f){
			_qSetAlpha += gu._uiDeltaTime * 3f;
			if(_qSetAlpha > 1f) _qSetAlpha = 1f;
		}
		
		gu._tmpC = _CurColor;
		// Alpha becomes a*a*_qSetAlpha, so a window alpha of 0.5 gives the highlight 0.25.
		gu._tmpC.a *= _CurColor.a * _qSetAlpha;
		if(_qSet == 0){
			gu.DrawTextureC(this, _cTex, _q1X, _qAY, gu._tmpC, true, _UsingViewport);
		}
		if(_qSet == 1){
			gu.DrawTextureC(this, _cTex, _q2X, _qAY, gu._tmpC, true, _UsingViewport);
		}
		if(_qSet == 2){
			gu.DrawTextureC(this, _cTex, _q3X, _qAY, gu._tmpC, true, _UsingViewport);
		}
		if(_qSet == 3){
			gu.DrawTextureC(this, _cTex, _q4X, _qAY, gu._tmpC, true, _UsingViewport);
		}

		// The old highlight fades out at 12 per second, four times faster than the new one fades
		// in.
		if(_qSetPrevAlpha > 0f){
			_qSetPrevAlpha -= gu._uiDeltaTime * 12f;
			if(_qSetPrevAlpha < 0f) _qSetPrevAlpha = 0f;
			gu._tmpC = _CurColor;
			gu._tmpC.a *= _CurColor.a * _qSetPrevAlpha;
			if(_qSetPrev == 0){
				gu.DrawTextureC(this, _cTex, _q1X, _qAY, gu._tmpC, true, _UsingViewport);
			}
			if(_qSetPrev == 1){
				gu.DrawTextureC(this, _cTex, _q2X, _qAY, gu._tmpC, true, _UsingViewport);
			}
			if(_qSetPrev == 2){
				gu.DrawTextureC(this, _cTex, _q3X, _qAY, gu._tmpC, true, _UsingViewport);
			}
			if(_qSetPrev == 3){
				gu.DrawTextureC(this, _cTex, _q4X, _qAY, gu._tmpC, true, _UsingViewport);
			}
		}
	}
	
	//.self
	void OnGUI()
	{
		// Naming the control before drawing and focusing it after lets keyboard focus follow when
		// this window owns the focus button.
		if(BtnBase._FocusButton == GetRoot()){
			GUI.SetNextControlName(this.name);
		}
		DrawWinGUI();
		if(BtnBase._FocusButton == GetRoot()){
			GUI.FocusControl(this.name);
		}
	}
}
