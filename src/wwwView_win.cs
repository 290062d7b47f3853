/*
 * Shows a full-screen notice window. It fetches a notice text file, turns its entries into banner
 * descriptions and loads each banner image. Links open either in an embedded UniWebView or through
 * SceneGame.OpenURL. Static state (_bannerParam, _banner, _message, _cafeURL, _isNoticeLoading) is
 * shared by every instance and lasts until Clear runs from CloseWinImm. Start adds built-in
 * banners, then wwwPreLoad runs LoadNotice, which parses the file and loads banners one index
 * after another, trying the UIRes2 bundle until a banner is not found there and then using the
 * network. Update passes each finished banner to _slot and shows the web view when the fade
 * starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class wwwView_win : WinBaseGUI {
	/// <summary>
	/// Replaced by the second line of a fetched notice file unless that line reads "null".
	/// </summary>
	public static string _cafeURL = "https://www.facebook.com/examplegamepage";

	/// <summary>
	/// Set by wwwPreLoad when it loads data and reset only by Clear, so another data load before
	/// the window closes returns at once.
	/// </summary>
	public static bool _isNoticeLoading;
	/// <summary>
	/// Filled by LoadNotice with every line after a "#message.on" entry, each followed by a
	/// newline.
	/// </summary>
	public static string _message;
	/// <summary>
	/// Banner descriptions in load order: built-in ones from Start come first, then entries parsed
	/// from the notice file; the loading chain walks the list by index.
	/// </summary>
	public static List<banner_param> _bannerParam;
	/// <summary>
	/// Loaded banners; AddBanner hands each one to _slot once, using its _load flag.
	/// </summary>
	public static List<banner_item> _banner;
	public static List<banner_item> _installApp;

	/// <summary>
	/// Embedded browser created by wwwPreLoad(url); at most one exists at a time, and CloseWebView
	/// destroys it.
	/// </summary>
	private UniWebView _webViewObject;

	[System.NonSerialized]
	public bool _isWebViewShow;

	[System.NonSerialized]
	public bool _gameNoticeType;

	public btn_wwwView_comm _comm;
	public wwwView_slot _slot;

	public string _title;
	public int _titleFontSize = 24;
	public float _titleX;
	public float _titleY;
	public Texture _texFGTex;
	public bundleEleName _texFGTexName;
	public Texture _texBGTex;
	public bundleEleName _texBGTexName;
	/// <summary>
	/// Offsets added to the web view area in Start, scaled like the title position.
	/// </summary>
	public Rect _bound;
	public Rect _bound_IOS;
	public Rect _bound_IPAD;

	/// <summary>
	/// Web view edge insets, handed over as y, x, height and width by InsetsForScreenOreitation.
	/// </summary>
	private Rect _baseBound;
	private texResolution _top;
	private texResolution _bottom;
	/// <summary>
	/// 0 when not opened over game type selection, -1 when opened there and waiting for the fade, 1
	/// once the lobby has been hidden.
	/// </summary>
	private int _IsGameTypeSelect;
	/// <summary>
	/// Cleared on a device reset so that Update rebuilds the text effects.
	/// </summary>
	private bool _wasCreated;
	private TextEffectEleRT[] _msgRT;
	private TextEffectEleRT _msgRTtitle;
	[System.NonSerialized]
	public TextEffectEleRT _msgRTinstall;

	//===========================================>>
	public void Destroy() {
		if (_msgRT != null) {
			foreach (TextEffectEleRT gb in _msgRT)
				gb.Destroy();
			_msgRT = null;
		}

		if (_msgRTtitle != null) {
			_msgRTtitle.Destroy();
			_msgRTtitle = null;
		}

		if (_msgRTinstall != null) {
			_msgRTinstall.Destroy();
			_msgRTinstall = null;
		}
	}

	public override bool Close(bool sort) {
		Destroy();
		return base.Close(sort);
	}

	//===========================================>>
	public static void Clear() {
		if (_bannerParam != null) {
			for (int i = _bannerParam.Count - 1; i >= 0; i--)
				_bannerParam[i] = null;
			_bannerParam.Clear();
			_bannerParam = null;
		}

		if (_banner != null) {
			for (int i = _banner.Count - 1; i >= 0; i--)
				_banner[i] = null;
			_banner.Clear();
			_banner = null;
		}

		_isNoticeLoading = false;
	}

	/// <summary>
	/// With loadData the call is ignored while a load is running, and the lists are created only if
	/// missing, so built-in banners already in _bannerParam are kept. Without loadData only the
	/// message and link are read, with no guard.
	/// </summary>
	public static void wwwPreLoad(BtnBase call, string path, string name, bool loadData = true, bool firstExec = false) {
		if (loadData) {
			if (_isNoticeLoading)
				return;

			_isNoticeLoading = true;

			if (_bannerParam == null)
				_bannerParam = new List<banner_param>();

			if (_banner == null)
				_banner = new List<banner_item>();
		}

		call.StartCoroutine(LoadNotice(call, path, name, loadData, firstExec));
	}

	/// <summary>
	/// Links to either netPeer page or to the host tested below, and every link when
	/// option_win._typeTextRT2 is set, open through SceneGame.OpenURL. Other links load into a
	/// hidden UniWebView that Update shows when the fade starts.
	/// </summary>
	public void wwwPreLoad(string url) {
		if (url == netPeer._this._uPage ||
			url == netPeer._this._rPage ||
            url.ToLower().Contains("www.facebook.com/")) {
			_isWebViewShow = true;
			SceneGame._setOpenURL = url;
			SceneGame.OpenURL();
		} else {
            //===>>
            if (option_win._typeTextRT2) {
				_isWebViewShow = true;
				SceneGame._setOpenURL = url;
				SceneGame.OpenURL();
            }
            else {
                // A second link is ignored while a view already exists.
                if (_webViewObject != null)
                    return;

                _webViewObject = new GameObject("WebViewObject").AddComponent<UniWebView>();
                _webViewObject.Hide();
                _webViewObject.url = url;

                _webViewObject.OnWebViewShouldClose += OnWebViewShouldClose;
                _webViewObject.Load();
            }
		}
	}

	private static IEnumerator LoadNotice(BtnBase call, string path, string name, bool loadData, bool firstExec) {
		// -1 marks the notice path as unconfirmed; 1, set after a success, stops later failures
		// from switching paths.
		if (scene_lobby._this._connectNoticePath != 1)
			scene_lobby._this._connectNoticePath = -1;
		
		bool retry = false;
		WWW www;

		while (true) {
			www = new WWW(path + name);
			yield return www;

			if (www.isDone && www.error != null) {
				www.Dispose();
				www = null;

				// After a failure the path swaps between _noticePath1 and _noticePath2 and the
				// loop retries once; a second failure leaves the loop without parsing anything.
				if (scene_lobby._this._connectNoticePath != 1){
					scene_lobby._this._noticePath = (scene_lobby._this._noticePath == scene_lobby._this._noticePath1) ? scene_lobby._this._noticePath2 : scene_lobby._this._noticePath1;
					path = scene_lobby._this._noticePath;
				}

				if (!retry){
					retry = true;
					continue;
				}

			} else if (www.isDone && www.error == null) {
				// The first text line is not read; the second holds a link, and each later line is
				// one entry with fields separated by spaces.
				scene_lobby._this._connectNoticePath = 1;

				_message = gu._strEmpty;
				string[] s = www.text.Split('\n');

				if (s[1].Length > 0) {
					string[] s2 = s[1].Split('\r');
					if (s2[0] != "null")
						_cafeURL = s2[0];
				}
	
				int n = s.Length;
				for (int i = 2; i < n; i++) {
					// Skips empty lines, lines without a '.', and lines that start with "//".
					if (s[i].Length == 0 || s[i].Split('.').Length < 2 || (s[i][0] == '/' && s[i][1] == '/'))
						continue;

					// Strips a trailing carriage return before the fields are split.
					string[] s2 = s[i].Split('\r');
					string[] s3 = s2[0].Split(' ');

					if (loadData) {
						// message
						if (s3[0] == "#message.on") {
							i++;
							while (i < n) {
								_message += s[i] + "\n";
								i++;
							}
							break;
						}
						else if (s3[0] == "#message.off") {
							break;
						}

						banner_param newItemP = new banner_param();

						newItemP._path = path;
						// Fields are id, image name and link; a first field that is not a number
						// makes Convert.ToInt32 throw.
						newItemP._id = System.Convert.ToInt32(s3[0]);
						newItemP._name = s3[1];
						newItemP._url = s3[2];

						// With five or more fields the fourth is the package and the fifth the
						// platform; with exactly four the fourth is the platform and there is no
						// package. For "7 a.png x android" the platform is android.
						if (s3.Length > 4) {
							newItemP._package = s3.Length >= 4 ? s3[3] : null;
							newItemP._platform = s3.Length >= 5 ? s3[4] : null;
						} else if (s3.Length == 4) {
							newItemP._package = null;
							newItemP._platform = s3[3];
						}
	
						// Ids 200 to 299 each map to a bit of netPeer._this._install: id 203 gives
						// j = 4, then 1 << 3 = 8. Entries in this range are only tested here, and
						// this branch does not add them.
						if (newItemP._id >= 200 && newItemP._id < 300) {
							int j = (int)((newItemP._id - 200) + 1);
							j = (1 << (j - 1));
							if ((netPeer._this._install & j) == 0 && newItemP._package != null && ((newItemP._platform != null && newItemP._platform == "android") || (newItemP._platform != null && newItemP._platform == "google") || (newItemP._platform != null && newItemP._platform == "ios")))
								continue;
						} else {
							// Entries for android or google, and those with no or another
							// platform, are kept; ios entries are dropped.
							if (newItemP._platform != null && newItemP._platform == "android") {
								_bannerParam.Add(newItemP);
							} else
							if (newItemP._platform != null && newItemP._platform == "google") {
								_bannerParam.Add(newItemP);
							} else
							if (newItemP._platform != null && newItemP._platform == "ios") {
							} else {
								_bannerParam.Add(newItemP);
							}
						}
					} else {
						// message
						if (s3[0] == "#message.on") {
							i++;
							while (i < n) {
								_message += s[i] + "\n";
								i++;
							}
							break;
						}
						else if (s3[0] == "#message.off") {
							break;
						}

						// Without loadData nothing from an entry is stored; only the message
						// markers above have an effect.
						int ID = System.Convert.ToInt32(s3[0]);
						string package = s3.Length >= 4 ? s3[3] : null;
						string platform = s3.Length >= 5 ? s3[4] : null;

						if (ID >= 200 && ID < 300) {
							int j = (int)((ID - 200) + 1);
							j = (1 << (j - 1));
							if ((netPeer._this._install & j) == 0 && package != null && ((platform != null && platform == "android") || (platform != null && platform == "google") || (platform != null && platform == "ios"))) {
								continue;
							}
						}
					}
				}

				// Starts the chain at index 0: LoadBanner2 tries the bundle, and when it cannot,
				// LoadBanner fetches over the network.
				if(loadData && _bannerParam.Count > 0) {
					if(!LoadBanner2(call, 0, _bannerParam[0]))
						call.StartCoroutine(LoadBanner(call, 0, _bannerParam[0]));
				}
			} else {
				Debug.Log(path + name +" 공지 데이타를 읽지 못하였습니다.");
			}

			break;
		}

		if(www != null){
			www.Dispose();
			www = null;
		}
	}

	/// <summary>
	/// Returns false for a path starting with "http" in any case, when UIRes2 is not loaded, or
	/// when the texture is missing, so the caller falls back to LoadBanner. The name loses its
	/// folder and extension: "notice/notice_def_128.png" becomes "notice_def_128". On success it
	/// recurses to the next index, so a run of bundled banners loads in one call.
	/// </summary>
	private static bool LoadBanner2(BtnBase call, int pos, banner_param p) {
		if (string.Compare(p._path, 0, "http", 0, 4, true) == 0)
			return false;

		if(wwwManager.IsLoaded("UIRes2")) {
			banner_item newItem = new banner_item();

			string ss = p._name;
			int n = ss.LastIndexOf('/');
			if (n != -1) {
				n++;
				ss = ss.Substring(n, ss.Length - n);
			}
			n = ss.LastIndexOf('.');
			if (n != -1) {
				n++;
				ss = ss.Substring(0, n-1);
			}

			newItem._img = (Texture)wwwManager.Load("UIRes2", ss, wwwLoadType.Texture);
			if(newItem._img == null)
				return false;

			newItem._id = p._id;
			newItem._url = p._url;
			newItem._package = p._package;
			// A zero offset stays zero; any other value is scaled to the UI.
			newItem._tx = p._tx == 0f ? 0f : gu.GetUIScale(p._tx);
			newItem._ty = p._ty == 0f ? 0f : gu.GetUIScale(p._ty);
			newItem._text = p._text;
			newItem._fontSize = p._fontSize;
			newItem._fontType = p._fontType;
			newItem._fontStyle = p._fontStyle;
			newItem._fontShadow = p._fontShadow;
			newItem._textAlign = p._textAlign;
			newItem._installOk = p._installOk;

			if(_banner != null)
				_banner.Add(newItem);

			pos++;
			// banner
			if(_bannerParam != null && _bannerParam.Count > pos) {
				if(!LoadBanner2(call, pos, _bannerParam[pos]))
					call.StartCoroutine(LoadBanner(call, pos, _bannerParam[pos]));
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Loads one banner over the network and then starts itself for the next index, so once the
	/// chain reaches the network every later banner is fetched this way. A failed banner is logged
	/// and skipped without ending the chain.
	/// </summary>
	private static IEnumerator LoadBanner(BtnBase call, int pos, banner_param p) {
		WWW www = new WWW(p._path + p._name);
		yield return www;

		if (www.isDone && www.error == null) {
			banner_item newItem = new banner_item();

			newItem._id = p._id;
			newItem._img = www.texture;
			newItem._url = p._url;
			newItem._package = p._package;
			newItem._tx = p._tx == 0f ? 0f : gu.GetUIScale(p._tx);
			newItem._ty = p._ty == 0f ? 0f : gu.GetUIScale(p._ty);
			newItem._text = p._text;
			newItem._fontSize = p._fontSize;
			newItem._fontType = p._fontType;
			newItem._fontStyle = p._fontStyle;
			newItem._fontShadow = p._fontShadow;
			newItem._textAlign = p._textAlign;
			newItem._installOk = p._installOk;

			if(_banner != null)
				_banner.Add(newItem);
		} else {
			Debug.Log(p._path + p._name +" 읽기 실패.");
		}

		www.Dispose();
		www = null;
		pos++;

		// banner
		if(_bannerParam != null && _bannerParam.Count > pos) {
			call.StartCoroutine(LoadBanner(call, pos, _bannerParam[pos]));
		}
	}

	//===========================================>>
	private void Awake() {
		// Textures come from the bundle when bundle loading is on or when none is assigned in the
		// inspector.
		if (_isBundleLoad || _texFGTex == null) {
			if (_texFGTexName != null && _texFGTexName.IsValid())
				_texFGTex = (Texture)wwwManager.Load(_texFGTexName.GetBundle(_defBundle), _texFGTexName._name, wwwLoadType.Texture);
		}

		if (_isBundleLoad || _texBGTex == null) {
			if (_texBGTexName != null && _texBGTexName.IsValid())
				_texBGTex = (Texture)wwwManager.Load(_texBGTexName.GetBundle(_defBundle), _texBGTexName._name, wwwLoadType.Texture);
		}

		if (SetCurUIScale()) {
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
		}

		// Stored width and height are margins from the right and bottom edges; this turns them
		// into sizes, e.g. screen 1280, x 40 and width 40 give 1200.
		_PosSize.width = (UIElement._screenW - _PosSize.width) - _PosSize.x;
		_PosSize.height = (UIElement._screenH - _PosSize.height) -  _PosSize.y;
		_top = TextureResolutionManager.GetTexRes(texResType.win_s06_t);
		_bottom = TextureResolutionManager.GetTexRes(texResType.win_s06_b);
	}

	private void Start() {
		Init_WinBaseGUI(true);
		SetDrawFunc(DrawItem);

		if (SetCurUIScale()) {
			_titleX = GetUIScale(_titleX);
			_titleY = GetUIScale(_titleY);
			_bound.x = GetUIScale(_bound.x);
			_bound.y = GetUIScale(_bound.y);
			_bound.width = GetUIScale(_bound.width);
			_bound.height = GetUIScale(_bound.height);
		}

		// Builds the web view area the same way, adds the _bound offsets, then rescales it from
		// the UI screen size to the real screen when the two differ.
		_baseBound = _CurPS;
		_baseBound.width = (UIElement._screenW - _baseBound.width) - _baseBound.x;
		_baseBound.height = (UIElement._screenH - _baseBound.height) - _baseBound.y;
		_baseBound.x += _bound.x;
		_baseBound.y += _bound.y;
		_baseBound.width += _bound.width;
		_baseBound.height += _bound.height;

		if (UIElement._realScreenW != Screen.width) {
			float j = UIElement._realScreenW / Screen.width;
			_baseBound.x *= j;
			_baseBound.width *= j;
		}
		if (UIElement._realScreenH != Screen.height) {
			float j = UIElement._realScreenH / Screen.height;
			_baseBound.y *= j;
			_baseBound.height *= j;
		}

		// Only in this case is the notice file fetched at the end of Start, and Update hides the
		// lobby once the fade starts.
		if (scene_lobby._this != null && scene_lobby._curFrameType == frameType.GameTypeSelect)
			_IsGameTypeSelect = -1;

		uim._this.ControlBtnHideVolumeDown();

		// Built-in banners use ids 100 to 103 and images from the streaming path, and they sit
		// ahead of any parsed entries.
		if (_gameNoticeType == true && netPeer._this._lowMinorVersion == true) {
			banner_param item1 = new banner_param();
			item1._path = gu._streamingPath;
			item1._id = 100;
			item1._name = "notice/notice_def_128.png";
			item1._url = netPeer._this._uPage;
			item1._fontSize = 20;
			item1._fontType = fontType.Default;
			item1._fontStyle = FontStyle.Italic;
			item1._fontShadow = fontShadow.Shadow;
			item1._textAlign = TextAnchor.MiddleCenter;
			item1._text = LanguageManager.getText("notice_update");

			if (_bannerParam == null)
				_bannerParam = new List<banner_param>();
			_bannerParam.Add(item1);
		}

		if (_gameNoticeType == true && netPeer._this.IsShopEvent((int)eventListType.EventList_Event) == true) {
			// j picks the event: 3 for super, 2 for gift, otherwise 1. j = 1 puts no number in the
			// image name, and the text key is notice_event_01, 02 or 03.
			int j = 1;
			if(netPeer._this.IsShopEvent((int)eventListType.EventList_Super) == true)
				j = 3;
			else if(netPeer._this.IsShopEvent((int)eventListType.EventList_Gift) == true)
				j = 2;

			banner_param item1 = new banner_param();
			item1._path = gu._streamingPath;
			item1._id = 101;
			item1._name = string.Format("notice/notice_event{0}_128.png", (j == 1 ? gu._strEmpty : j.ToString()));
			item1._url = null;
			item1._fontSize = 20;
			item1._fontType = fontType.Default;
			item1._fontStyle = FontStyle.Italic;
			item1._fontShadow = fontShadow.Shadow;
			item1._textAlign = TextAnchor.MiddleCenter;
			item1._text = LanguageManager.getText("notice_event_" + j.ToString("D2"));

			if (_bannerParam == null)
				_bannerParam = new List<banner_param>();
			_bannerParam.Add(item1);
		}

		if(_gameNoticeType == true && netPeer._this.GetCurCharData() != null) {
			// Rounds the level up to a multiple of ten: level 15 gives (14 / 10) + 1 = 2, then 20,
			// so tips notice_lv20_tip_01 onward are read until one is missing or ten are added.
			int lvNum = ((netPeer._this.GetCurCharData()._level - 1) / 10) + 1;
			lvNum *= 10;
			int tipNum = 1;
			string name = "notice_lv" + lvNum.ToString() + "_tip_" + tipNum.ToString("D2");
			languageData dat = LanguageManager.getData(name, false);

			while (dat != null) {
				banner_param item1 = new banner_param();

				item1._path = gu._streamingPath;
				item1._id = 102;
				// A language entry with font size 99 selects the default image; any other value
				// picks a two-digit image, e.g. 5 gives notice_05_128.png.
				item1._name = "notice/notice_" + (dat._fontSize == 99 ? "def" : dat._fontSize.ToString("D2")) + "_128.png";
				item1._url = LanguageManager.getText(name + "_url", false);
				item1._fontSize = 20;
				item1._fontType = fontType.Default;
				item1._fontStyle = FontStyle.Italic;
				item1._fontShadow = fontShadow.Shadow;
				item1._textAlign = TextAnchor.MiddleCenter;
				item1._text = dat._data;

				if (_bannerParam == null)
					_bannerParam = new List<banner_param>();
				_bannerParam.Add(item1);
				
				tipNum++;
				if(tipNum > 10)
					break;
				name = "notice_lv" + lvNum.ToString() + "_tip_" + tipNum.ToString("D2");
				dat = LanguageManager.getData(name, false);
			}
		}

		if(_gameNoticeType == true) {
			string name = "notice_preReg";
			languageData dat = LanguageManager.getData(name, false);
			if(dat != null) {
				banner_param item1 = new banner_param();

				item1._path = gu._streamingPath;
				item1._id = 103;
				item1._name = "notice/notice_pre_128.png";
				item1._url = null;
				item1._fontSize = 20;
				item1._fontType = fontType.Default;
				item1._fontStyle = FontStyle.Italic;
				item1._fontShadow = fontShadow.Shadow;
				item1._textAlign = TextAnchor.MiddleCenter;
				item1._text = dat._data;

				if (_bannerParam == null)
					_bannerParam = new List<banner_param>();
				_bannerParam.Add(item1);
			}
		}

		// Korean uses notice_kr_game.txt; every other language uses notice_en_game.txt.
		if(_IsGameTypeSelect != 0) {
			if ((int)LanguageManager._currentLanguage == (int)languageType.Korean)
				wwwPreLoad(this, scene_lobby._this._noticePath, "notice_kr_game.txt");
			else
				wwwPreLoad(this, scene_lobby._this._noticePath, "notice_en_game.txt");
		}
	}

	//===========================================>>
	public bool CloseWebView() {
		// Returns whether a link was open, which lets CloseWin close only the link on the first
		// call.
		bool ok = _isWebViewShow;

		if(_webViewObject != null)
			DestroyImmediate(_webViewObject);

		_isWebViewShow = false;
		_comm._isPressed = false;
		_slot.ClearCoStat_Item();

		if(scene_lobby._this != null) {
			scene_lobby._this._btn_joinNotice._isPressed = false;
			scene_lobby._this._btn_gameNotice._isPressed = false;
		}

		return ok;
	}

	public override void CloseWin() {
		if(_IsGameTypeSelect != 0) {
			scene_lobby._this._Show = true;
			scene_lobby._this._sceneChar._camBase.On();
		}

		// While a link was open only the link closes; otherwise the window closes and unused
		// assets and memory are released.
		if (CloseWebView() == true)
			return;

		base.CloseWin();
		uim._this.ControlBtnShowVolumeUp();

		Resources.UnloadUnusedAssets ();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}
	
	public override void CloseWinImm() {
		if(_IsGameTypeSelect != 0) {
			// An installed-app banner with a package and _installOk sets the lobby's
			// _showNoticeNewIcon to float.MaxValue.
			if(_installApp != null) {
				foreach(banner_item it in _installApp) {
					if (it._package != null && it._installOk == true) {
						scene_lobby._this._showNoticeNewIcon = float.MaxValue;
						break;
					}
				}
			}

			_IsGameTypeSelect = 0;
		}

		Clear();

		// The lobby stops showing notices once every notice has been shown.
		if(scene_lobby._this != null &&
			scene_lobby._this._setNotice >= scene_lobby._this._numNotice)
			scene_lobby._this._isShowNotice = false;

		_CloseWinImm();
	}

	//===========================================>>
	private void Update() {

		AddBanner();

		// After a device reset the text effects are released here and rebuilt in the block below
		// on this same frame.
		if(uim._resetDependentDevice) {
			_wasCreated = false;
			Destroy();
		}

		if(_wasCreated == false) {
			_wasCreated = true;

			_msgRTtitle = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize = _titleFontSize;
			_msgRTtitle._texFG = _texFGTex;
			_msgRTtitle._text = LanguageManager.getText(_title);
			makeTextEffect.Make(gameObject, _msgRTtitle);

			_msgRTinstall = new TextEffectEleRT();
			_msgRTinstall._fontStyle = FontStyle.Italic;
			_msgRTinstall._fontShadow = fontShadow.Shadow;
			_msgRTinstall._fontSize = 44;
			_msgRTinstall._text = LanguageManager.getText("install_complete");
			makeTextEffect.Make(gameObject, _msgRTinstall);
		}

		// The lobby is hidden and its camera turned off only when the window's fade starts, not
		// when it opens.
		if (_IsGameTypeSelect == -1 && _FadeCross == CrossStat.START) {
			_IsGameTypeSelect = 1;

			scene_lobby._this._Show = false;
			scene_lobby._this._sceneChar._camBase.Off();
		}

		if (_webViewObject != null) {
			// The hidden web view is shown once, when the fade starts, using the edge insets from
			// _baseBound.
			if(_FadeCross == CrossStat.START && _isWebViewShow == false) {
				_isWebViewShow = true;

				_webViewObject.backButtonEnable = true;
				_webViewObject.SetShowSpinnerWhenLoading(false);
				_webViewObject.InsetsForScreenOreitation += InsetsForScreenOreitation;
				_webViewObject.Show();
			}

			if (_isWebViewShow && _webViewObject == null) {
				if (!_IsStClose)
					CloseWin();
			}
		}
	}

	public void AddBanner() {
		if(_banner != null) {
			for(int i = 0, n = _banner.Count; i < n; i++) {
				if(_banner[i]._load)
					continue;

				_banner[i]._load = true;
				_slot.AddItem(_banner[i]);
			}
		}
	}

	public void DrawItem(bool Draw) {
		if (Draw == false)
			return;

		// The background fills the space between the top and bottom strips, which are drawn at the
		// screen's top and bottom edges.
		gu.DrawTexture(_texBGTex, 0, _top._th, UIElement._screenW, UIElement._screenH - _bottom._th - _top._th, _CurColor, true, _UsingViewport);
		gu.DrawTexture(_top._texture, 0, 0, UIElement._screenW, _top._th, _CurColor, true, _UsingViewport);
		gu.DrawTexture(_bottom._texture, 0, UIElement._screenH - _bottom._th, UIElement._screenW, _bottom._th, _CurColor, true, _UsingViewport);

		if (_blendType != uiBlendType.Normal)
		    gu._setMtrlUI = null;

		// The title is drawn at the window position plus _titleX and _titleY.
		if (_msgRTtitle != null && _msgRTtitle._rt != null)
			gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1, _CurColor, true, _UsingViewport);
	}

	//===========================================>>
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		return new UniWebViewEdgeInsets((int)_baseBound.y, (int)_baseBound.x,
										(int)_baseBound.height, (int)_baseBound.width);
	}

	/// <summary>
	/// Closes only this window's own view and returns true for it; any other view gets false.
	/// </summary>
	private bool OnWebViewShouldClose(UniWebView webView) {
		if (webView == _webViewObject) {
			CloseWebView();
			return true;
		}
		return false;
	}
}
