/*
 * Acts as one persistent hub for the game's UI. Awake registers the first instance in a static and
 * keeps it across scene loads. Start resolves textures, atlas sprites, audio clips and
 * screen-scaled layout values. Update reloads localized strings, animates the shared badge blink
 * and turns Escape taps into closing the topmost window or opening the game menu. Most CreateWin_
 * methods instantiate a window prefab into a matching field that also acts as the open flag. The
 * rest draws bitmap numbers, HP bars and edge icons and spawns drops and popups, passing scratch
 * values through gu._tmpC and gu._tmpV3.
 */
using UnityEngine;

public class UIManagerGame : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to run Awake. It is cleared in OnDestroy only by that same
	/// instance, so a second copy neither replaces nor clears it.
	/// </summary>
	public static UIManagerGame	_this = null;
	/// <summary>
	/// When true, Start reloads every texture and audio clip that has a valid bundle name, even if
	/// one is already assigned in the inspector. When false, a bundle load only fills slots left
	/// empty.
	/// </summary>
	public bool				_isBundleLoad = false;
	/// <summary>
	/// Default bundle handed to bundleEleName.GetBundle for the textures and the effect icon
	/// images; _defSoundBundle plays the same role for the audio clips.
	/// </summary>
	public string			_defBundle = null;
	public string			_defSoundBundle = null;

	/// <summary>
	/// Both chat font sizes are rewritten in place in Start through gu.GetUIScale, so after Start
	/// they hold scaled values. Running that scaling a second time on the same object would scale
	/// them twice.
	/// </summary>
	public int				_fontSizeChat;
	public int				_fontSizeChat2;

	public spriteNumber		_sprNumDmg;
	public spriteNumber		_sprNumExp, _sprNumGold;

	public Color			_dissolveEmissionColor;

	public Texture			_texDissolvePattern;
	public Texture			_texMatCapBody, _texMatCapMetal, _white, _gradeLevelTex, _iconBGTex, _iconLimitBGTex, _iconTextBGTex;

	/// <summary>
	/// Bundle names matching the textures above one for one. Start uses a name only when its
	/// texture slot is empty or _isBundleLoad is set, and only when the name reports IsValid.
	/// </summary>
	public bundleEleName	_texDissolvePatternName;
	public bundleEleName	_texMatCapBodyName, _texMatCapMetalName, _whiteName, _gradeLevelTexName, _iconBGTexName, _iconLimitBGTexName, _iconTextBGTexName;

	// Win
	public WinBase			_prefabFadeWin;		// 일반페이드
	/// <summary>
	/// Refers only to the most recent fade window. Every CreateWin_FadeIn or CreateWin_FadeOut call
	/// overwrites it, so an earlier fade still running can no longer be reached through this field.
	/// </summary>
	[System.NonSerialized]
	public fadeWin			_fadeWin;

	public BGBase			_prefabBG;			// 일반

	public WinBase			_prefabMessagePopup;	// 메시지 팝업 윈도우
	/// <summary>
	/// Each prefab field pairs with a non-serialized instance field like this one. Most CreateWin_
	/// methods instantiate only while the instance field tests false. Under Unity object rules that
	/// covers both null and a destroyed window, so one copy is tracked per field and the field
	/// doubles as the open flag read by CloseWin and IsUnnecessaryWin.
	/// </summary>
	[System.NonSerialized]
	public messagePopup		_messagePopup;

	public WinBase			_prefabWaitingMessage;
	[System.NonSerialized]
	public waitingMessage	_waitingMessage;

	public WinBase			_prefabGameMenu;	// 게임메뉴
	[System.NonSerialized]
	public gamemenu_win		_winGameMenu;
	
	public WinBase			_prefabMessage;	// 서버 정검 공지창
	/// <summary>
	/// Holds the same window class as the game menu; CreateWin_wwwMessage sets _messageType to true
	/// on the copy it creates.
	/// </summary>
	[System.NonSerialized]
	public gamemenu_win		_winMessage;

	/// <summary>
	/// Has no instance field: CreateWin_GameQuit instantiates this prefab on every call, with no
	/// check for a copy already open.
	/// </summary>
	public WinBase			_prefabGameQuit;	// 게임 종료
	
	public WinBase			_prefabReTry;		// 재도전
	/// <summary>
	/// Private, unlike the other window fields, so only CreateWin_ReTry reads it, to refuse a
	/// second retry window.
	/// </summary>
	[System.NonSerialized]
	private reTry_win		_reTryWin;

	public WinBase			_prefabGuide;		// 초기화 가이드
	[System.NonSerialized]
	public guide_win		_winGuide;

	public WinBase			_prefabGameHelp;	// 게임 도움말
	[System.NonSerialized]
	public gamehelp_win		_winGameHelp;

	public WinBase			_prefabGameInven;	// 게임 인벤선택
	[System.NonSerialized]
	public gameInven_win	_winGameInven;	

	public WinBase			_prefabGameStoreBuy;	// 상점 구매 확인
	[System.NonSerialized]
	public gameStoreBuy_win	_winGameStoreBuy;

	public WinBase			_prefabGameInvenSell;	// 아이템 판매 확인
	[System.NonSerialized]
	public gameInvenSell_win	_winGameInvenSell;

	public WinBase			_prefabGotoStore;	// 상점 이동 확인
	[System.NonSerialized]
	public gotoStore_win		_winGotoStore;

	public WinBase			_prefabNeedGem;	// 젬 부족
	[System.NonSerialized]
	public needGem_win		_winNeedGem;

	public WinBase			_prefabInvenUpgrade;	// 인벤 : 강화, 조합
	[System.NonSerialized]
	public upgrade_win		_winInvenUpgrade;

	public WinBase			_prefabInvenDisasm;	// 인벤 : 분해
	[System.NonSerialized]
	public gameInvenDisasm_win		_winInvenDisasm;

	public WinBase			_prefabInvenGacha;		// 인벤 : 가챠
	[System.NonSerialized]
	public gacha_win		_winInvenGacha;

	public WinBase			_prefabEgg;				// 가챠 부화기
	[System.NonSerialized]
	public egg_win			_winEgg;

	public WinBase			_prefabGameRebirth;		// 게임 부활
	[System.NonSerialized]
	public gameRebirth_win		_winGameRebirth;

	public WinBase			_prefabGameResult;		// 게임결과
	[System.NonSerialized]
	public gameResult_win	_winGameResult;

	public WinBase			_prefabGameResultItem;	// 게임결과: 아이템 획득
	[System.NonSerialized]
	public gameResultItem_win	_winGameResultItem;

	public WinBase			_prefabMission;		// 미션
	[System.NonSerialized]
	public mission_win		_winMission;

	public WinBase			_prefabSkill;		// 치장
	[System.NonSerialized]
	public skill_win		_winSkill;

	public WinBase			_prefabOption;		// 기능
	[System.NonSerialized]
	public option_win		_winOption;

	public WinBase			_prefabInfo;		// 충전
	[System.NonSerialized]
	public info_win			_winInfo;

	public WinBase			_prefabHelp;		// 도움말
	[System.NonSerialized]
	public help_win			_winHelp;

	public WinBase			_prefabCoupon;		// 쿠폰
	[System.NonSerialized]
	public coupon_win			_winCoupon;

	public WinBase			_prefabEvent1;			// 이벤트 안내창
	public WinBase			_prefabEvent2;			// 이벤트 안내창
	public WinBase			_prefabEvent3;			// 이벤트 안내창
	[System.NonSerialized]
	public event_win		_winEvent1;
	[System.NonSerialized]
	public event_win		_winEvent2;
	[System.NonSerialized]
	public event_win		_winEvent3;

	public WinBase			_prefabItemDetail1;		// 아이템 정보 텍스트창
	[System.NonSerialized]
	public itemDetail_win	_winItemDetail1;
	public WinBase			_prefabItemDetail2;		// 아이템 정보 텍스트창
	[System.NonSerialized]
	public itemDetail_win	_winItemDetail2;
	public WinBase			_prefabItemDetailIcon;	// 아이템 정보 아이콘창
	[System.NonSerialized]
	public itemDetailIcon_win	_winItemDetailIcon;

	/// <summary>
	/// Test switch. When true, Start skips every resource lookup, bundle load, atlas setup and UI
	/// scaling. Update then lets the S key open the shop, or close it when it is not fading.
	/// </summary>
	public bool				_testSNG = false;

	public WinBase			_prefabShop;		// 상점창
	[System.NonSerialized]
	public shopInven_win	_winShop;
	
	public WinBase			_prefabNotEnough;		// 부족
	[System.NonSerialized]
	public notEnough_win	_winNotEnough;

	public int				_DefFontSize = 17;

	// color
	public Color			_bgColorConvex;
	public Color			_bgColorConcave;
	public Color			_bgColorInven;
	public Color			_bgColorMission;
	public Color			_bgColorSkill;
	public Color			_bgColorRank;

	// transition
	public AnimationCurve	_curveThunder;
	public AnimationCurve	_curveInBlack;
	public AnimationCurve	_curveOutBlack;

	// indicator
	public dmgImage[]		_dmgMob, _dmgNpc, _dmgBoss;
	/// <summary>
	/// _dmgMob, _dmgNpc and _dmgBoss hold one bar image per stacked HP division, resolved to atlas
	/// sprites in Start. These rects give the bar's offset and size inside its background and are
	/// rescaled in place in Start. UpdateDamage adds x and y to the background position and
	/// multiplies width by the HP ratio.
	/// </summary>
	public Rect				_dmgMobBarRect, _dmgBossBarRect;

	public dmgImage[]		_char1HP, _char2HP;
	/// <summary>
	/// Same layout role as the rects above for class 1 and class 2 player bars, chosen by
	/// _stat1._class in UpdateDamage; also rescaled once in Start.
	/// </summary>
	public Rect				_char1HPRect, _char2HPRect;

	public float			_oCharNameY2;
	public float			_oCharLevelX2, _oCharLevelY1, _oCharLevelY2;

	// Satellite
	public int[]			_prefabSatelliteProto;
	/// <summary>
	/// Parallel to _prefabSatelliteProto. GetPrefabSatellite finds a proto ID's index in that array
	/// and loads the name at the same index, so both arrays must keep the same length and order.
	/// </summary>
	public string[]			_prefabSatelliteName;

	// object
	[System.NonSerialized]
	public shadowCircle		_prefabShadowC;
	public wayNavi[]		_prefabDoorIcon;
	public wayNavi			_prefabGroupIcon;
	public wayNavi			_prefabTalkIcon;

	// 캐릭터
	public TextEffectEle		_charNameBase1, _charNameBase2;
	private AtlasSpriteEle		_white_atlas;
	/// <summary>
	/// Atlas elements filled in Start from fixed atlasResType values. UpdateCharIcon chooses the
	/// class and HP-ring variants by class and team: O for team 1 or less, E above that. The D
	/// variant is drawn as the trailing ring.
	/// </summary>
	private AtlasSpriteEle		_iconChar_atlas, _iconClass1_atlas, _iconClass2_atlas, _iconHP1O_atlas, _iconHP1E_atlas, _iconHP1D_atlas, _iconHP2O_atlas, _iconHP2E_atlas, _iconHP2D_atlas;
	private AtlasSpriteEle		_iconMob_atlas, _iconBoss_atlas, _iconStru_atlas, _iconFar_atlas;
	private AtlasSpriteEle		_iconStat01_atlas, _iconStat02_atlas;
	/// <summary>
	/// Minimum distance kept between a direction icon and the screen edge. UpdateCharIcon uses
	/// _iconCorner1 and UpdatePlayerIcon _iconCorner2 whenever half the icon height plus 2 is
	/// smaller. Start rescales both.
	/// </summary>
	private float				_iconCorner1, _iconCorner2;

	// 숫자
	[System.NonSerialized]
	public texResolution[]		_num01;
	/// <summary>
	/// Number glyph tables filled in Start from consecutive texResType values: _num01, _num04 and
	/// _num05 get 17 entries, _num02 only 10. DrawNumber maps digits to 0 to 9 and punctuation to
	/// 10 to 16, skipping any index at or past the array length, so a 10-entry table draws digits
	/// only.
	/// </summary>
	[System.NonSerialized]
	public texResolution[]		_num02;
	[System.NonSerialized]
	public texResolution[]		_num04;
	[System.NonSerialized]
	public texResolution[]		_num05;
	
	public int					_num01ax;
	public int					_num02ax;
	public int					_num04ax;
	public int					_num05ax;
	
	/// <summary>
	/// Three-piece bars stored in left, center, right order, which DrawIndicator(texResolution[])
	/// relies on when it reads indices 0, 1 and 2.
	/// </summary>
	[System.NonSerialized]
	public texResolution[]		_barG;
	[System.NonSerialized]
	public texResolution[]		_barB;

	/// <summary>
	/// Both _num03_info and _level_info list ten atlas types starting at atlasResType.num_s02_0.
	/// Start turns each list into the matching AtlasSpriteEle array used by DrawNumber03 and
	/// DrawNumberLevel.
	/// </summary>
	[System.NonSerialized]
	public atlasResType[]		_num03_info;
	/// <summary>
	/// Gap added after each glyph by DrawNumber03. It is rescaled once in Start, as _levelax is for
	/// DrawNumberLevel.
	/// </summary>
	public int					_num03ax;
	[System.NonSerialized]
	public AtlasSpriteEle[]		_num03_atlas;

	[System.NonSerialized]
	public atlasResType[]		_level_info;
	public int					_levelax;
	[System.NonSerialized]
	public AtlasSpriteEle[]		_level_atlas;

	/// <summary>
	/// Texture pairs for the new and updated item badges. DrawNewIcon draws both members of a pair
	/// at the same spot with complementary alphas.
	/// </summary>
	[System.NonSerialized]
	public texResolution		_newIconItem1, _newIconItem2, _updIconItem1, _updIconItem2;
	/// <summary>
	/// Grows by gu._uiDeltaTime2 on every Update and is never reset; it feeds the sine that drives
	/// both badge alphas.
	/// </summary>
	float						_iconAdvTime;
	/// <summary>
	/// _iconAlpha1 is |sin(t·π/2)|·1.8, so it runs from 0 to 1.8 and repeats every 2 units of t.
	/// _iconAlpha2 = 1 - _iconAlpha1 runs from 1 down to -0.8. At t = 0.5, sin(π/4) ≈ 0.707 gives
	/// about 1.27 and -0.27.
	/// </summary>
	[System.NonSerialized]
	public float				_iconAlpha1, _iconAlpha2;

	public popupMessage	_prefabStartMessage;
	public popupMessage	_prefabClearMessage;
	public popupMessage	_prefabPickUp1Message;
	public popupMessage	_prefabPickUp2Message;
	public popupMessage	_prefabCompleteMessage;
	public popupMessage	_prefabRankMessage;
	public popupMessage1	_prefabBossMessage;
	public popupMessage2	_prefabDialogMessage;
	/// <summary>
	/// Set only by the CreateWin_DialogMessage overload that takes two characters; the other
	/// overload returns its window without storing it.
	/// </summary>
	[System.NonSerialized]
	public popupMessage2	_dialogMessage;
	public popupEffect	_prefabLevelUpMessage;

	public GameObject		_prefabItemEffect;
	public itemBase[]		_prefabItemObj;

	// Upgrade Item Objects
	public GameObject[]		_prefabItemUpgradeObj;
	public float[]			_gachaItemObjAY;

	// particle effect
	public particleBase[]	_prefabParticleEffect;

	// audio
	private AudioSource[]	_audio;
	/// <summary>
	/// Indexed in step with _audio, which Awake collects from every child AudioSource including
	/// inactive ones. Start loads clip i from _audioName[i], so this array needs at least as many
	/// entries as there are child sources.
	/// </summary>
	public bundleEleName[]	_audioName;

	/// <summary>
	/// Time of the last Escape key-down. Update sets it to float.MaxValue once a hold passes 0.5,
	/// so the later release does not count as a tap. After a tap it is reset to 0.
	/// </summary>
	private float 			_escPressTime;

	// grade tex
	[System.NonSerialized]
	public texResolution[]	_texGrade;
	[System.NonSerialized]
	public texResolution[]	_texGradeBG;
	/// <summary>
	/// One scale per grade texture, 0.45 divided by that texture's width; a 64-wide grade texture
	/// gets 0.45/64 ≈ 0.00703.
	/// </summary>
	[System.NonSerialized]
	public float[]			_texGradeScale;

	// arrow interval step
	public float			_upgradeIconStep;
	public float			_upgradeIconScale;

	public float			_upgradeIconX;
	public float			_upgradeIconY;

	// effect
	public effectIconBG		_effectNew;
	public effectIconBG		_effectSkill;

	/// <summary>
	/// False until the first Update, which then fills all _s_ strings. Update refills them again on
	/// any frame where uim._resetDependentDevice is set.
	/// </summary>
	private bool			_loadString = false;
	// game string
	[System.NonSerialized]
	public string		_s_title, _s_gold, _s_cash, _s_coin, _s_ds, _s_iw, _s_mp, _s_coupon, _s_inven;
	[System.NonSerialized]
	public string		_s_skillPoint, _s_honor, _s_honor2;
	/// <summary>
	/// Four entries each, filled in Update from the item_1 to item_4 and item_prefix1 to
	/// item_prefix4 keys.
	/// </summary>
	[System.NonSerialized]
	public string[]		_s_item_grade = new string[4], _s_item_prefix = new string[4];
	[System.NonSerialized]
	public string		_s_item_04, _s_item_05, _s_item_05_2, _s_item_05_3, _s_item_05_4, _s_item_07, _s_item_08, _s_item_09, _s_item_10, _s_item_11, _s_item_detail_add;
	/// <summary>
	/// Unlike the other _s_ fields, this array holds language keys rather than translated text, and
	/// Update does not fill it; index 0 is null.
	/// </summary>
	[System.NonSerialized]
	public string[]		_s_stat = new string[] {
		null,
		"item_detail_a4", "item_detail_a5", "item_detail_a1",
		"item_detail_a6", "item_detail_a7", "item_detail_a8", "item_detail_a3",
		"item_detail_a10", "item_detail_a11", "item_detail_a9", "item_detail_a2", "item_detail_a12",
		"item_detail_a13", "item_detail_a14", "item_detail_a15"
	};

	/// <summary>
	/// Plays only while SaveData._optEFS is on. The enum value indexes _audio directly, so the
	/// UI_Sound order has to match the order of the child AudioSources found in Awake.
	/// </summary>
	public void AudioPlay(UI_Sound idx)
	{
		if(SaveData._optEFS)
			_audio[(int)idx].Play();
	}

	/// <summary>
	/// Only the first instance registers itself. A later copy returns early, leaving _audio unset
	/// and the object not kept across loads. The registered one is handed to
	/// SceneBase.DontDestroyOnLoad, which OnDestroy pairs with RemoveListDontDestroy.
	/// </summary>
	void Awake()
	{
		if(_this != null) return;

		_audio = GetComponentsInChildren<AudioSource>(true);

		_this = this;
		SceneBase.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// One-time setup, all inside the _testSNG check. It looks up resolution-aware textures, loads
	/// missing or forced textures from bundles, resolves atlas sprites, rescales layout values and
	/// finally loads audio clips. Rescaled values are stored back into the same fields, so later
	/// code reads them already scaled.
	/// </summary>
	void Start()
	{
		if(!_testSNG){
		_newIconItem1 = TextureResolutionManager.GetTexRes(texResType.iconNew1);
		_newIconItem2 = TextureResolutionManager.GetTexRes(texResType.iconNew2);
		_updIconItem1 = TextureResolutionManager.GetTexRes(texResType.iconUpd1);
		_updIconItem2 = TextureResolutionManager.GetTexRes(texResType.iconUpd1);

		_texGrade = new texResolution[4];
		_texGrade[0] = TextureResolutionManager.GetTexRes(texResType.grade_1);
		_texGrade[1] = TextureResolutionManager.GetTexRes(texResType.grade_2);
		_texGrade[2] = TextureResolutionManager.GetTexRes(texResType.grade_3);
		_texGrade[3] = TextureResolutionManager.GetTexRes(texResType.grade_4);
		
		_texGradeBG = new texResolution[4];
		_texGradeBG[0] = TextureResolutionManager.GetTexRes(texResType.grade_bg_1);
		_texGradeBG[1] = TextureResolutionManager.GetTexRes(texResType.grade_bg_2);
		_texGradeBG[2] = TextureResolutionManager.GetTexRes(texResType.grade_bg_3);
		_texGradeBG[3] = TextureResolutionManager.GetTexRes(texResType.grade_bg_4);

		_texGradeScale = new float[_texGrade.Length];
		for(int lp = 0, cnt = _texGradeScale.Length; lp < cnt; lp++){
			_texGradeScale[lp] = (1f / _texGrade[lp]._tw) * 0.45f;
		}

		_barG = new texResolution[3];
		_barG[0] = TextureResolutionManager.GetTexRes(texResType.bar_s07_l);
		_barG[1] = TextureResolutionManager.GetTexRes(texResType.bar_s07_c);
		_barG[2] = TextureResolutionManager.GetTexRes(texResType.bar_s07_r);

		_barB = new texResolution[3];
		_barB[0] = TextureResolutionManager.GetTexRes(texResType.bar_s08_l);
		_barB[1] = TextureResolutionManager.GetTexRes(texResType.bar_s08_c);
		_barB[2] = TextureResolutionManager.GetTexRes(texResType.bar_s08_r);

		// Each table is filled from consecutive texResType members starting at a _0 member, so
		// those members must stay contiguous in the enum. _num01 reads the num_s02 range and
		// _num02 the num_s01 range.
		_num01 = new texResolution[17];
		_num02 = new texResolution[10];
		_num04 = new texResolution[17];
		_num05 = new texResolution[17];
		
		for(int lp = 0, cnt = _num01.Length; lp < cnt; lp++){
			_num01[lp] = TextureResolutionManager.GetTexRes((texResType)((int)texResType.num_s02_0 + lp));
		}
		
		for(int lp = 0, cnt = _num02.Length; lp < cnt; lp++){
			_num02[lp] = TextureResolutionManager.GetTexRes((texResType)((int)texResType.num_s01_0 + lp));
		}
		
		for(int lp = 0, cnt = _num04.Length; lp < cnt; lp++){
			_num04[lp] = TextureResolutionManager.GetTexRes((texResType)((int)texResType.num_s03_0 + lp));
		}
		
		for(int lp = 0, cnt = _num05.Length; lp < cnt; lp++){
			_num05[lp] = TextureResolutionManager.GetTexRes((texResType)((int)texResType.num_s05_0 + lp));
		}

		_num03_info = new atlasResType[10];
		_level_info = new atlasResType[10];

		for(int lp = 0, cnt = _num03_info.Length; lp < cnt; lp++){
			_num03_info[lp] = (atlasResType)((int)atlasResType.num_s02_0 + lp);
		}

		for(int lp = 0, cnt = _level_info.Length; lp < cnt; lp++){
			_level_info[lp] = (atlasResType)((int)atlasResType.num_s02_0 + lp);
		}

		// Same rule for each of the eight textures. The texture loads from the bundle when
		// _isBundleLoad forces it or the inspector left the slot empty, and only if the name
		// exists and IsValid. Otherwise the inspector value, possibly null, is kept. The result is
		// cast to Texture, so the named asset must be one.
		if(_isBundleLoad || _texDissolvePattern == null){
			if(_texDissolvePatternName != null && _texDissolvePatternName.IsValid())
				_texDissolvePattern = (Texture)wwwManager.Load(_texDissolvePatternName.GetBundle(_defBundle), _texDissolvePatternName._name, wwwLoadType.Texture);
		}
		
		if(_isBundleLoad || _texMatCapBody == null){
			if(_texMatCapBodyName != null && _texMatCapBodyName.IsValid())
				_texMatCapBody = (Texture)wwwManager.Load(_texMatCapBodyName.GetBundle(_defBundle), _texMatCapBodyName._name, wwwLoadType.Texture);
		}
		
		if(_isBundleLoad || _texMatCapMetal == null){
			if(_texMatCapMetalName != null && _texMatCapMetalName.IsValid())
				_texMatCapMetal = (Texture)wwwManager.Load(_texMatCapMetalName.GetBundle(_defBundle), _texMatCapMetalName._name, wwwLoadType.Texture);
		}
		
		if(_isBundleLoad || _white == null){
			if(_whiteName != null && _whiteName.IsValid())
				_white = (Texture)wwwManager.Load(_whiteName.GetBundle(_defBundle), _whiteName._name, wwwLoadType.Texture);
		}
		
		if(_isBundleLoad || _gradeLevelTex == null){
			if(_gradeLevelTexName != null && _gradeLevelTexName.IsValid())
				_gradeLevelTex = (Texture)wwwManager.Load(_gradeLevelTexName.GetBundle(_defBundle), _gradeLevelTexName._name, wwwLoadType.Texture);
		}

		if(_isBundleLoad || _iconBGTex == null){
			if(_iconBGTexName != null && _iconBGTexName.IsValid())
				_iconBGTex = (Texture)wwwManager.Load(_iconBGTexName.GetBundle(_defBundle), _iconBGTexName._name, wwwLoadType.Texture);
		}

		if(_isBundleLoad || _iconLimitBGTex == null){
			if(_iconLimitBGTexName != null && _iconLimitBGTexName.IsValid())
				_iconLimitBGTex = (Texture)wwwManager.Load(_iconLimitBGTexName.GetBundle(_defBundle), _iconLimitBGTexName._name, wwwLoadType.Texture);
		}

		if(_isBundleLoad || _iconTextBGTex == null){
			if(_iconTextBGTexName != null && _iconTextBGTexName.IsValid())
				_iconTextBGTex = (Texture)wwwManager.Load(_iconTextBGTexName.GetBundle(_defBundle), _iconTextBGTexName._name, wwwLoadType.Texture);
		}

		// The two effect icon backgrounds load their own images with the same force flag and
		// default bundle.
		_effectNew.LoadImage(_isBundleLoad, _defBundle);
		_effectSkill.LoadImage(_isBundleLoad, _defBundle);

		// For every bar image set, the background and bar atlas names are resolved into the sprite
		// elements stored beside them; UpdateDamage later reads only those _atlas fields.
		for(int lp = 0, cnt = _dmgMob.Length; lp < cnt; lp++){
			AtlasName.Init(_dmgMob[lp]._dmgBG, ref _dmgMob[lp]._dmgBG_atlas);
			AtlasName.Init(_dmgMob[lp]._dmgBar, ref _dmgMob[lp]._dmgBar_atlas);
		}

		for(int lp = 0, cnt = _dmgNpc.Length; lp < cnt; lp++){
			AtlasName.Init(_dmgNpc[lp]._dmgBG, ref _dmgNpc[lp]._dmgBG_atlas);
			AtlasName.Init(_dmgNpc[lp]._dmgBar, ref _dmgNpc[lp]._dmgBar_atlas);
		}

		for(int lp = 0, cnt = _dmgBoss.Length; lp < cnt; lp++){
			AtlasName.Init(_dmgBoss[lp]._dmgBG, ref _dmgBoss[lp]._dmgBG_atlas);
			AtlasName.Init(_dmgBoss[lp]._dmgBar, ref _dmgBoss[lp]._dmgBar_atlas);
		}

		for(int lp = 0, cnt = _char1HP.Length; lp < cnt; lp++){
			AtlasName.Init(_char1HP[lp]._dmgBG, ref _char1HP[lp]._dmgBG_atlas);
			AtlasName.Init(_char1HP[lp]._dmgBar, ref _char1HP[lp]._dmgBar_atlas);
		}

		for(int lp = 0, cnt = _char2HP.Length; lp < cnt; lp++){
			AtlasName.Init(_char2HP[lp]._dmgBG, ref _char2HP[lp]._dmgBG_atlas);
			AtlasName.Init(_char2HP[lp]._dmgBar, ref _char2HP[lp]._dmgBar_atlas);
		}

		// The dmg_flash sprite is the white segment that UpdateDamage stretches between the
		// current HP and the trailing HP.
		AtlasName.Init(atlasResType.dmg_flash, ref _white_atlas);

		// 캐릭터
		AtlasName.Init(atlasResType.icon_char, ref _iconChar_atlas);
		AtlasName.Init(atlasResType.icon_class1, ref _iconClass1_atlas);
		AtlasName.Init(atlasResType.icon_class2, ref _iconClass2_atlas);
		AtlasName.Init(atlasResType.icon_HP1O, ref _iconHP1O_atlas);
		AtlasName.Init(atlasResType.icon_HP1E, ref _iconHP1E_atlas);
		AtlasName.Init(atlasResType.icon_HP1D, ref _iconHP1D_atlas);
		AtlasName.Init(atlasResType.icon_HP2O, ref _iconHP2O_atlas);
		AtlasName.Init(atlasResType.icon_HP2E, ref _iconHP2E_atlas);
		AtlasName.Init(atlasResType.icon_HP2D, ref _iconHP2D_atlas);
		AtlasName.Init(atlasResType.icon_mob, ref _iconMob_atlas);
		AtlasName.Init(atlasResType.icon_boss, ref _iconBoss_atlas);
		AtlasName.Init(atlasResType.icon_stru, ref _iconStru_atlas);
		AtlasName.Init(atlasResType.icon_far, ref _iconFar_atlas);

		// 상태표시
		AtlasName.Init(atlasResType.icon_appPause, ref _iconStat01_atlas);
		AtlasName.Init(atlasResType.icon_badConnect, ref _iconStat02_atlas);

		// 숫자
		AtlasName.Init(_num03_info, ref _num03_atlas);
		AtlasName.Init(_level_info, ref _level_atlas);

		// Layout values are overwritten with their UI-scaled values, so Start running again on the
		// same object would compound the scale.
		_fontSizeChat = gu.GetUIScale(_fontSizeChat);
		_fontSizeChat2 = gu.GetUIScale(_fontSizeChat2);
		_dmgMobBarRect.x = gu.GetUIScale(_dmgMobBarRect.x);
		_dmgMobBarRect.y = gu.GetUIScale(_dmgMobBarRect.y);
		_dmgMobBarRect.width = gu.GetUIScale(_dmgMobBarRect.width);
		_dmgMobBarRect.height = gu.GetUIScale(_dmgMobBarRect.height);
		_dmgBossBarRect.x = gu.GetUIScale(_dmgBossBarRect.x);
		_dmgBossBarRect.y = gu.GetUIScale(_dmgBossBarRect.y);
		_dmgBossBarRect.width = gu.GetUIScale(_dmgBossBarRect.width);
		_dmgBossBarRect.height = gu.GetUIScale(_dmgBossBarRect.height);
		_char1HPRect.x = gu.GetUIScale(_char1HPRect.x);
		_char1HPRect.y = gu.GetUIScale(_char1HPRect.y);
		_char1HPRect.width = gu.GetUIScale(_char1HPRect.width);
		_char1HPRect.height = gu.GetUIScale(_char1HPRect.height);
		_char2HPRect.x = gu.GetUIScale(_char2HPRect.x);
		_char2HPRect.y = gu.GetUIScale(_char2HPRect.y);
		_char2HPRect.width = gu.GetUIScale(_char2HPRect.width);
		_char2HPRect.height = gu.GetUIScale(_char2HPRect.height);

		_iconCorner1 = gu.GetUIScale(_iconCorner1);
		_iconCorner2 = gu.GetUIScale(_iconCorner2);

		_oCharNameY2 = gu.GetUIScale(_oCharNameY2);
		_oCharLevelX2 = gu.GetUIScale(_oCharLevelX2);
		_oCharLevelY1 = gu.GetUIScale(_oCharLevelY1);
		_oCharLevelY2 = gu.GetUIScale(_oCharLevelY2);

		_num03ax = gu.GetUIScale(_num03ax);
		_levelax = gu.GetUIScale(_levelax);

		// audio
		if(_audioName != null && _audioName.Length > 0){
			for(int lp = 0, cnt = _audio.Length; lp < cnt; lp++){
				if(_isBundleLoad || _audio[lp].clip == null){
					if(_audioName[lp] != null && _audioName[lp].IsValid())
						_audio[lp].clip = (AudioClip)wwwManager.Load(_audioName[lp].GetBundle(_defSoundBundle), _audioName[lp]._name, wwwLoadType.AudioClip);
				}
			}
		}
		} // Is TestSNG?
	}

	/// <summary>
	/// Only the registered instance clears _this and leaves SceneBase's keep-alive list; destroying
	/// a duplicate copy changes nothing.
	/// </summary>
	void OnDestroy()
	{
		if(_this != this) return;
	
		_this = null;

		SceneBase.RemoveListDontDestroy(gameObject);
	}

	/// <summary>
	/// Runs every frame. It refreshes localized strings when needed, decodes Escape into a tap or a
	/// hold, and on a tap closes or opens windows.
	/// </summary>
	void Update()
	{
		// Load Strings
		if(!_loadString || uim._resetDependentDevice){
			// The flag is set before loading, so the strings are fetched once. While
			// uim._resetDependentDevice is set, they are fetched again on every such frame.
			_loadString = true;
			_s_title = LanguageManager.getText("title");
			_s_gold = LanguageManager.getText("gold");
			_s_cash = LanguageManager.getText("cash");
			_s_coin = LanguageManager.getText("coin");
			_s_ds = LanguageManager.getText("ds");
			_s_iw = LanguageManager.getText("iw");
			_s_mp = LanguageManager.getText("mp");
			_s_coupon = LanguageManager.getText("coupon");
			_s_inven = LanguageManager.getText("inven");

			_s_skillPoint = LanguageManager.getText("skillPoint");

			_s_honor = LanguageManager.getText("honor");
			_s_honor2 = LanguageManager.getText("honor2");

			_s_item_grade[0] = LanguageManager.getText("item_1");
			_s_item_grade[1] = LanguageManager.getText("item_2");
			_s_item_grade[2] = LanguageManager.getText("item_3");
			_s_item_grade[3] = LanguageManager.getText("item_4");

			_s_item_prefix[0] = LanguageManager.getText("item_prefix1");
			_s_item_prefix[1] = LanguageManager.getText("item_prefix2");
			_s_item_prefix[2] = LanguageManager.getText("item_prefix3");
			_s_item_prefix[3] = LanguageManager.getText("item_prefix4");

			_s_item_04 = LanguageManager.getText("inven_item_04");
			_s_item_05 = LanguageManager.getText("inven_item_05");
			_s_item_05_2 = LanguageManager.getText("inven_item_05_2");
			_s_item_05_3 = LanguageManager.getText("inven_item_05_3");
			_s_item_05_4 = LanguageManager.getText("inven_item_05_4");
			_s_item_07 = LanguageManager.getText("inven_item_07");
			_s_item_08 = LanguageManager.getText("inven_item_08");
			_s_item_09 = LanguageManager.getText("inven_item_09");
			_s_item_10 = LanguageManager.getText("inven_item_10");
			_s_item_11 = LanguageManager.getText("inven_item_11");

			_s_item_detail_add = LanguageManager.getText("item_detail_add");
		}

		_iconAdvTime += gu._uiDeltaTime2;
		_iconAlpha1 = Mathf.Sin(_iconAdvTime * Mathf.PI * 0.5f) * 1.8f;
		if(_iconAlpha1 < 0f){
			_iconAlpha1 = -_iconAlpha1;
		}
		_iconAlpha2 = 1f - _iconAlpha1;

		// 0 means no action, 1 a tap released within 0.5 of gu._uiTime, and -1 a hold past 0.5;
		// only 1 is acted on below.
		int	pressTouch = 0;

		// 키 점검
		if(gu._touchCount <= 0){
			// Key checks run only with no touches. Key down at 10.0 stores 10.0; a release at 10.3
			// gives 0.3 ≤ 0.5, so it is a tap and the time resets to 0. Held until 10.6 instead,
			// the hold test fires, giving -1 and float.MaxValue. The later release then fails the
			// float.MaxValue test and produces no tap.
			if(Input.GetKeyDown(KeyCode.Escape))
				_escPressTime = gu._uiTime;
			if(gu._uiTime - _escPressTime > 0.5f && Input.GetKey(KeyCode.Escape)){
				pressTouch = -1;
				_escPressTime = float.MaxValue;
			}

			if(_escPressTime != float.MaxValue && gu._uiTime - _escPressTime <= 0.5f && Input.GetKeyUp(KeyCode.Escape)){
				pressTouch = 1;
				_escPressTime = 0f;
			}
		}

		// 씬 로딩 상태가 아니고 터치중이 아닐때
		if(scene_loading._this == null && gu.NumTouchCount() <= 0){
			// esc 누를때
			if(pressTouch == 1){
				// Taps act only when no scene is loading and no touch is active. While a button
				// waits for a reply or a waiting message is up, a tap acts only if the waiting
				// message exists. It then opens the game menu when none is open, or else closes
				// the topmost window. A locked button that does not ignore waiting shows the
				// waiting message instead.
				if(BtnBase._stillWaiting || _waitingMessage != null){
					if(_waitingMessage != null){
						if(_winGameMenu == null)
							CreateWin_GameMenu();
						else
							CloseWin(true);
					}
				}else if(BtnBase._lockButton != null && !BtnBase._lockBtn_ignWaiting){
					CreateWin_WaitingMessage();
				}else{
					// An open guide window that is not already closing swallows the tap entirely.
					if(_winGuide == null || _winGuide._IsStClose){
						// When CloseWin finds nothing to close, the tap opens the game menu
						// instead, except in the lobby while its notice is shown.
						bool	flag = CloseWin(true);
	
						// gameMenu 창열기
						if(!flag && _prefabGameMenu){
							if(scene_lobby._this == null || !scene_lobby._this._isShowNotice){
								if(!_winGameMenu)
									CreateWin_GameMenu();
							}
						}
					}
				}
			}
		}

		// Shop toggle for test builds. An open shop closes only when it is not mid-fade, so
		// presses during a fade are ignored.
		if(_testSNG && Input.GetKeyDown(KeyCode.S) && gu.NumTouchCount() <= 0){ 
			if(_winShop == null)
				CreateWin_Shop();
			else if(_winShop._FadeCross == fadeWin.FADE_MODE.None){
				_winShop.CloseWin();
			}
		}
	}

	/// <summary>
	/// Closes at most one window per call, walking a fixed priority list from the option window
	/// down to the result screen's stage selector. Windows still fading are skipped. Returns true
	/// when a window took the call, which tells Update not to open the game menu. Reordering
	/// entries changes which window Escape closes first.
	/// </summary>
	public bool CloseWin(bool pressEsc = false)
	{
		// 옵션창
		if(_winOption != null && _winOption._FadeCross == fadeWin.FADE_MODE.None){
			_winOption.CloseWin();
			return true;
		}
	
		// 게임메뉴창
		if(_winGameMenu != null && _winGameMenu._FadeCross == fadeWin.FADE_MODE.None){
			_winGameMenu.SetCloseWin(true);
			return true;
		}

		// 도움말창
		if(_winHelp != null && _winHelp._FadeCross == fadeWin.FADE_MODE.None){
			_winHelp.CloseWin();
			return true;
		}

		// 쿠폰창
		if(_winCoupon != null && _winCoupon._FadeCross == fadeWin.FADE_MODE.None){
			_winCoupon.CloseWin();
			return true;
		}

		// 메세지창
		if(_messagePopup != null && _messagePopup._FadeCross == fadeWin.FADE_MODE.None){
			_messagePopup.SetDestroy();
			return true;
		}

		// 가챠,부화창 화면
		if(_winInvenGacha != null && _winInvenGacha._FadeCross == fadeWin.FADE_MODE.None){
			// With pressEsc the gacha window stays open but still reports true. Escape is
			// swallowed there: windows below it stay open and no game menu appears.
			if(!pressEsc)
				_winInvenGacha.CloseWinFadeOut();
			return true;
		}

		// 캐릭터 삭제 화면
		if(scene_lobby._this != null && scene_lobby._this._winCharDelete != null && scene_lobby._this._winCharDelete._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winCharDelete.CloseWin();
			return true;
		}

		// 유저정보
		if(scene_lobby._this != null && scene_lobby._this._winUserInfo != null && scene_lobby._this._winUserInfo._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winUserInfo.CloseWin();
			return true;
		}

		// 게임실명제확인
		if(scene_lobby._this != null && scene_lobby._this._winGameNameList != null && scene_lobby._this._winGameNameList._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winGameNameList.CloseWin();
			return true;
		}

		// 웹뷰 창
		if(scene_lobby._this != null && scene_lobby._this._winWebView != null && scene_lobby._this._winWebView._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winWebView.CloseWin();
			return true;
		}

		// 선물함 결과창
		if(scene_lobby._this != null && scene_lobby._this._winGiftResult != null && scene_lobby._this._winGiftResult._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winGiftResult.CloseWin();
			return true;
		}

		// 드림유닛 결과창
		if(scene_lobby._this != null && scene_lobby._this._winDSReward != null && scene_lobby._this._winDSReward._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winDSReward.CloseWin();
			return true;
		}

		// 캐릭터 화면
		if(scene_lobby._this != null && scene_lobby._this._winCharView != null && scene_lobby._this._winCharView._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winCharView.CloseWinFadeOut();
			return true;
		}

		// 랭킹
		if(scene_lobby._this != null && scene_lobby._this._winRank != null && scene_lobby._this._winRank._FadeCross == fadeWin.FADE_MODE.None){
			scene_lobby._this._winRank.CloseWinFadeOut();
			return true;
		}

		// 이벤트 알림창
		if(_winEvent1 != null && _winEvent1._FadeCross == fadeWin.FADE_MODE.None){
			_winEvent1.CloseWin();
			return true;
		}

		if(_winEvent2 != null && _winEvent2._FadeCross == fadeWin.FADE_MODE.None){
			_winEvent2.CloseWin();
			return true;
		}

		if(_winEvent3 != null && _winEvent3._FadeCross == fadeWin.FADE_MODE.None){
			_winEvent3.CloseWin();
			return true;
		}

		// Item Detail 1
		if(_winItemDetail1 != null && _winItemDetail1._FadeCross == fadeWin.FADE_MODE.None){
			DestroyWin_ItemDetail1();
			DestroyWin_ItemDetail2();
			DestroyWin_ItemDetailIcon();
			return true;
		}

		// Item Detail 2
		if(_winItemDetail2 != null && _winItemDetail2._FadeCross == fadeWin.FADE_MODE.None){
			DestroyWin_ItemDetail1();
			DestroyWin_ItemDetail2();
			DestroyWin_ItemDetailIcon();
			return true;
		}

		// 인벤: 강화, 조합창
		if(_winInvenUpgrade != null && _winInvenUpgrade._FadeCross == fadeWin.FADE_MODE.None){
			_winInvenUpgrade.CloseWinFadeOut();
			return true;
		}

		// 인벤: 분해창
		if(_winInvenDisasm != null && _winInvenDisasm._FadeCross == fadeWin.FADE_MODE.None){
			DestroyWin_InvenDisasm();
			return true;
		}

		// Egg창
		if(_winEgg != null && _winEgg._FadeCross == fadeWin.FADE_MODE.None){
			_winEgg.CloseWinFadeOut();
			return true;
		}

		// game store buy창
		if(_winGameStoreBuy != null  && _winGameStoreBuy._FadeCross == fadeWin.FADE_MODE.None){
			_winGameStoreBuy.CloseWin();
			return true;
		}

		// game inven sell창
		if(_winGameInvenSell != null  && _winGameInvenSell._FadeCross == fadeWin.FADE_MODE.None){
			_winGameInvenSell.CloseWin();
			return true;
		}

		// goto Store창
		if(_winGotoStore != null && _winGotoStore._FadeCross == fadeWin.FADE_MODE.None){
			_winGotoStore.CloseWin();
			return true;
		}

		// needGem창
		if(_winNeedGem != null && _winNeedGem._FadeCross == fadeWin.FADE_MODE.None){
			_winNeedGem.CloseWin();
			return true;
		}

		// 스킬창
		if(_winSkill != null && _winSkill._FadeCross == fadeWin.FADE_MODE.None){
			_winSkill.CloseWinFadeOut();
			return true;
		}

		// 인벤토리창
		if(_winGameInven != null && _winGameInven._FadeCross == fadeWin.FADE_MODE.None){
			_winGameInven.CloseWinFadeOut();
			return true;
		}

		// 미션창
		if(_winMission != null && _winMission._FadeCross == fadeWin.FADE_MODE.None){
			_winMission.CloseWinFadeOut();
			return true;
		}

		// 상점창
		if(_winShop != null && _winShop._FadeCross == fadeWin.FADE_MODE.None){
			_winShop.CloseWin();
			return true;
		}

		// 도움말창
		if(_winGameHelp != null && _winGameHelp._FadeCross == fadeWin.FADE_MODE.None){
			_winGameHelp.CloseWin();
			return true;
		}

		// 게임결과창 : 스테이지 선택
		if(_winGameResult != null && _winGameResult._zoneSelWin != null
			&& _winGameResult._zoneSelWin._FadeCross == fadeWin.FADE_MODE.None){
			// Only the stage-select child of the result window is closed here; CloseWin never
			// closes the result window itself.
			_winGameResult._zoneSelWin.CloseWin();
			return true;
		}

		return	false;
	}

	/// <summary>
	/// Needs SceneControl._control: the damage, experience and gold number sprites are built with
	/// its pixel scale and camera rotation.
	/// </summary>
	public void CreateGameObject()
	{
		_sprNumDmg.CreateNumberObject(SceneControl._control._pixelScale, SceneControl._control._camRot);
		_sprNumExp.CreateNumberObject(SceneControl._control._pixelScale, SceneControl._control._camRot);
		_sprNumGold.CreateNumberObject(SceneControl._control._pixelScale, SceneControl._control._camRot);
	}

	/// <summary>
	/// Reports whether any of eight windows, or the lobby character view, exists, whatever its fade
	/// state. UnnecessaryWinClose closes the same set, so an entry added to one belongs in the
	/// other.
	/// </summary>
	public bool  IsUnnecessaryWin()
	{
		if(_winGameHelp != null)
			return true;

		if(_winInvenUpgrade != null)
			return true;

		if(_winInvenDisasm != null)
			return true;

		if(_winGameInven != null)
			return true;

		if(_winMission != null)
			return true;

		if(_winOption != null)
			return true;

		if(_winGameMenu != null)
			return true;

		if(_winHelp != null)
			return true;

		if(scene_lobby._this != null && scene_lobby._this._winCharView != null)
			return true;

		return false;
	}

	/// <summary>
	/// Unlike CloseWin, closes every listed window in one call and ignores fade state. The
	/// character view is closed through scene_lobby's own CloseWin.
	/// </summary>
	public void UnnecessaryWinClose()
	{
		if(_winGameHelp != null)
			_winGameHelp.CloseWin();

		if(_winInvenUpgrade != null)
			_winInvenUpgrade.CloseWin();

		if(_winInvenDisasm != null)
			_winInvenDisasm.CloseWin();

		if(_winGameInven != null)
			_winGameInven.CloseWin();

		if(_winMission != null)
			_winMission.CloseWin();

		if(_winOption != null)
			_winOption.CloseWin();

		if(_winGameMenu != null)
			_winGameMenu.CloseWin();

		if(_winHelp != null)
			_winHelp.CloseWin();

		if(scene_lobby._this != null && scene_lobby._this._winCharView != null)
			scene_lobby._this.CloseWin();
	}

	/// <summary>
	/// Returns null when no fade prefab is assigned. Otherwise it makes a new fade, stores it in
	/// _fadeWin, passes color, duration and layer on to fadeWin and returns it.
	/// </summary>
	public fadeWin CreateWin_FadeIn(Color color, UILayer Layer, float fadeTime = 5.5f)
	{
		if(!_prefabFadeWin) return null;
		_fadeWin = (fadeWin)Instantiate(_prefabFadeWin);
		_fadeWin.FadeIn(color, fadeTime, Layer);
		return _fadeWin;
	}

	/// <summary>
	/// The FadeOut overloads differ only in what they pass on: a window to notify, a callback, or
	/// both.
	/// </summary>
	public fadeWin CreateWin_FadeOut(Color color, UILayer Layer, WinBase called, float fadeTime = 6f)
	{
		if(!_prefabFadeWin) return null;
		_fadeWin = (fadeWin)Instantiate(_prefabFadeWin);
		_fadeWin.FadeOut(color, fadeTime, Layer, called);
		return _fadeWin;
	}
	public fadeWin CreateWin_FadeOut(Color color, UILayer Layer, fadeWin.FadeOutFunc FadeOutFunc, float fadeTime = 6f)
	{
		if(!_prefabFadeWin) return null;
		_fadeWin = (fadeWin)Instantiate(_prefabFadeWin);
		_fadeWin.FadeOut(color, fadeTime, Layer, FadeOutFunc);
		return _fadeWin;
	}
	public fadeWin CreateWin_FadeOut(Color color, UILayer Layer, WinBase called, fadeWin.FadeOutFunc FadeOutFunc, float fadeTime = 6f)
	{
		if(!_prefabFadeWin) return null;
		_fadeWin = (fadeWin)Instantiate(_prefabFadeWin);
		_fadeWin.FadeOut(color, fadeTime, Layer, called, FadeOutFunc);
		return _fadeWin;
	}

	/// <summary>
	/// Backgrounds are not tracked: each call makes a new one and only the caller holds the
	/// reference.
	/// </summary>
	public BtnBase CreateWin_BG(UILayer Layer, bool waitResponse)
	{
		if(!_prefabBG) return null;
		BGBase	 bgBase = (BGBase)Instantiate(_prefabBG);
		bgBase._Layer = Layer;
		bgBase._waitResponse = waitResponse;
		return bgBase;
	}

	/// <summary>
	/// The window test uses Unity's object truth check, which is false for null and for a destroyed
	/// window, so a menu that has closed can be created again.
	/// </summary>
	public void CreateWin_GameMenu()
	{
		if(_winGameMenu || _prefabGameMenu == null) return;
		_winGameMenu = (gamemenu_win)Instantiate(_prefabGameMenu);
	}

	public void CreateWin_wwwMessage()
	{
		if(_winMessage || _prefabMessage == null) return;
		_winMessage = (gamemenu_win)Instantiate(_prefabMessage);
		_winMessage._messageType = true;
	}

	public void CreateWin_GameQuit()
	{
		if(!_prefabGameQuit) return;
		Instantiate(_prefabGameQuit);
	}

	public void CreateWin_ReTry(int type)
	{
		if(_reTryWin || _prefabReTry == null) return;
		_reTryWin = (reTry_win)Instantiate(_prefabReTry);
		_reTryWin._type = type;
	}

	public void CreateWin_Guide(guideElement ele, introGuide parent, BtnBase focusBtn = null, float focusWaitTime = 0f, bool focusPressRelease = true, float focusScale = 1.5f, float ax = 0, float ay = 0)
	{
		// A guide that is already closing (_IsStClose) may be replaced; the field then points at
		// the new guide while the old one finishes. _Transp is copied only when an element is
		// given.
		if((_winGuide && !_winGuide._IsStClose) || _prefabGuide == null) return;
		_winGuide = (guide_win)Instantiate(_prefabGuide);
		_winGuide._element = ele;
		if(ele != null)
			_winGuide._Transp = ele._transp;
		_winGuide._parent = parent;
		_winGuide._focusBtn = focusBtn;
		_winGuide._ax = ax;
		_winGuide._ay = ay;
		_winGuide._focusWaitTime = focusWaitTime;
		_winGuide._focusScale = focusScale;
		_winGuide._focusPressRelease = focusPressRelease;
	}

	public void CreateWin_GameHelp()
	{
		if(_winGameHelp || _prefabGameHelp == null) return;
		_winGameHelp = (gamehelp_win)Instantiate(_prefabGameHelp);
	}

	public void CreateWin_GameInven(int idx = -1, int protoID = 0)
	{
		if(_winGameInven || _prefabGameInven == null) return;
		_winGameInven = (gameInven_win)Instantiate(_prefabGameInven);
		// Fields are set right after Instantiate, which in Unity runs Awake at once but Start
		// later, so the window sees them from Start on. The slot is stored one higher than idx:
		// the default -1 becomes 0, and idx 2 becomes 3.
		_winGameInven._setSlot = idx + 1;
		_winGameInven._setProtoID = protoID;
	}

	public void CreateWin_GameStoreBuy(itemData item)
	{
		if(_winGameStoreBuy || _prefabGameStoreBuy == null) return;
		_winGameStoreBuy = (gameStoreBuy_win)Instantiate(_prefabGameStoreBuy);
		_winGameStoreBuy._item = item;
	}

	public void CreateWin_GameInvenSell(itemData item)
	{
		if(_winGameInvenSell || _prefabGameInvenSell == null) return;
		_winGameInvenSell = (gameInvenSell_win)Instantiate(_prefabGameInvenSell);
		_winGameInvenSell._item = item;
	}

	public void CreateWin_GotoStore(int protoID, string need, WinBase call = null)
	{
		if(_winGotoStore || _prefabGotoStore == null) return;
		_winGotoStore = (gotoStore_win)Instantiate(_prefabGotoStore);
		_winGotoStore._protoID = protoID;
		_winGotoStore._need = need;
		_winGotoStore._call = call;
	}

	public void CreateWin_NeedGem(int needGem, string need, BtnBase call = null, int callType = 0)
	{
		if(_winNeedGem || _prefabNeedGem == null) return;
		_winNeedGem = (needGem_win)Instantiate(_prefabNeedGem);
		_winNeedGem._needGem = needGem;
		_winNeedGem._need = need;
		_winNeedGem._call = call;
		_winNeedGem._callType = callType;
	}

	public void CreateWin_InvenUpgrade(itemData item, gameInven_slot_btn btn)
	{
		if(_winInvenUpgrade || _prefabInvenUpgrade == null) return;
		_winInvenUpgrade = (upgrade_win)Instantiate(_prefabInvenUpgrade);
		_winInvenUpgrade._item = item;
		_winInvenUpgrade._invenBtn = btn;
	}

	/// <summary>
	/// Returns false only when the disassemble window rejects the item. If the window is open,
	/// AddItem decides when an item is given, and the call returns true when none is. If it is
	/// closed, a new window is made and any item added. With no prefab it returns true and makes
	/// nothing.
	/// </summary>
	public bool CreateWin_InvenDisasm(itemData item = null)
	{
		if(item != null && _winInvenDisasm != null && !_winInvenDisasm.AddItem(item)) return false;
		if(_winInvenDisasm || _prefabInvenDisasm == null) return true;
		_winInvenDisasm = (gameInvenDisasm_win)Instantiate(_prefabInvenDisasm);
		if(item != null && !_winInvenDisasm.AddItem(item)) return false;
		return true;
	}

	public bool DestroyWin_InvenDisasm()
	{
		if(_winInvenDisasm != null){
			_winInvenDisasm.CloseWin();
			return true;
		}
		return false;
	}

	public void CreateWin_InvenGacha(itemData item, gameInven_slot_btn btn)
	{
		if(_winInvenGacha || _prefabInvenGacha == null) return;
		_winInvenGacha = (gacha_win)Instantiate(_prefabInvenGacha);
		_winInvenGacha._item = item;
		_winInvenGacha._invenBtn = btn;
	}

	public void CreateWin_Egg()
	{
		if(_winEgg || _prefabEgg == null) return;
		_winEgg = (egg_win)Instantiate(_prefabEgg);
	}

	/// <summary>
	/// Refuses unless a game scene with an app manager exists. DS and IW zones get type 2 or 3, 2
	/// minus the continues used, and a fixed cost from gProto. Every other zone gets type 1 and a
	/// cost from the row for its zone level.
	/// </summary>
	public void CreateWin_GameRebirth(zoneType zoneType)
	{
		if(_winGameRebirth || _prefabGameRebirth == null || SceneGame._game == null || SceneGame._game._appManager == null) return;

		_winGameRebirth = (gameRebirth_win)Instantiate(_prefabGameRebirth);

		// 던전, IW
		if(zoneType == global::zoneType.DS){
			_winGameRebirth._type = 2;
			_winGameRebirth._curContinue = 2 - SceneGame._game._appManager._continueNumber;
			_winGameRebirth._needCash = gProto._this._DSContinueCash;
		}
		else if(zoneType == global::zoneType.IW){
			_winGameRebirth._type = 3;
			_winGameRebirth._curContinue = 2 - SceneGame._game._appManager._continueNumber;
			_winGameRebirth._needCash = gProto._this._IWContinueCash;
		}
		// 보스
		else{
			_winGameRebirth._type = 1;
			// Each ten zone levels share a cost row, clamped to the last row. Level 37 gives row
			// 3, which becomes row 2 if the table has only three rows.
			int	zIdx = SceneGame._game._appManager._curZoneLevel / 10;
			if(zIdx >= gProto._this._continueNeedCash.Length)
				zIdx = gProto._this._continueNeedCash.Length - 1;
			_winGameRebirth._curContinue = 3 - SceneGame._game._appManager._continueNumber;
			_winGameRebirth._needCash = gProto._this._continueNeedCash[zIdx]._1;
			// The cost column follows the remaining count: _2 when exactly 1 remains, _3 when more
			// do, and _1 otherwise. _continueNumber 1 gives 3 - 1 = 2 remaining and column _3;
			// _continueNumber 2 gives 1 and column _2.
			if(_winGameRebirth._curContinue == 1)
				_winGameRebirth._needCash = gProto._this._continueNeedCash[zIdx]._2;
			else if(_winGameRebirth._curContinue > 1)
				_winGameRebirth._needCash = gProto._this._continueNeedCash[zIdx]._3;
		}

		// True when _continueNumber is zero or below.
		_winGameRebirth._canNotContinue = (SceneGame._game._appManager._continueNumber > 0 ? false : true);

		// When continuing is possible but netPeer's cash is below the cost, the info window is
		// toggled, provided it exists and _isShow is not 1.
		if(!_winGameRebirth._canNotContinue && netPeer._this._cash < _winGameRebirth._needCash
			&& info_win._this != null && info_win._isShow != 1){
			info_win._this.Toggle();
		}
	}

	public void CreateWin_GameResult()
	{
		if(_winGameResult || _prefabGameResult == null) return;
		_winGameResult= (gameResult_win)Instantiate(_prefabGameResult);
	}

	public void CreateWin_GameResultItem()
	{
		if(_winGameResultItem || _prefabGameResultItem == null) return;
		_winGameResultItem = (gameResultItem_win)Instantiate(_prefabGameResultItem);
	}

	public void CreateWin_Mission()
	{
		if(_winMission || _prefabMission == null) return;
		_winMission = (mission_win)Instantiate(_prefabMission);
	}

	public void CreateWin_Skill(itemData item = null)
	{
		if(_winSkill || _prefabSkill == null) return;
		_winSkill = (skill_win)Instantiate(_prefabSkill);
		_winSkill._goSkill = item;
	}

	public void CreateWin_Option()
	{
		if(_winOption || _prefabOption == null) return;
		_winOption = (option_win)Instantiate(_prefabOption);
	}

	public void CreateWin_Info()
	{
		if(_winInfo || _prefabInfo == null) return;
		_winInfo = (info_win)Instantiate(_prefabInfo);
	}

	public void CreateWin_Help()
	{
		if(_winHelp || _prefabHelp == null) return;
		// In the lobby, help opens only while the lobby frame is hidden; outside the lobby there
		// is no such condition.
		if(scene_lobby._this != null && !scene_lobby._this.IsHideFrame()) return;
		_winHelp = (help_win)Instantiate(_prefabHelp);
	}

	public void CreateWin_Coupon(int type, BtnBase btn)
	{
		if(_winCoupon || _prefabCoupon == null) return;
		_winCoupon = (coupon_win)Instantiate(_prefabCoupon);
		_winCoupon._type = type;
		_winCoupon._btn = btn;
	}

	public void CreateWin_Event1(btn_nextFrame btn, gameInven_btn_event btn2 = null)
	{
		if(_winEvent1 || _prefabEvent1 == null) return;
		_winEvent1 = (event_win)Instantiate(_prefabEvent1);
		_winEvent1._btn = btn;
		_winEvent1._btn2 = btn2;
	}

	public void CreateWin_Event2(btn_nextFrame btn, gameInven_btn_event btn2 = null)
	{
		if(_winEvent2 || _prefabEvent2 == null) return;
		_winEvent2 = (event_win)Instantiate(_prefabEvent2);
		_winEvent2._btn = btn;
		_winEvent2._btn2 = btn2;
	}

	public void CreateWin_Event3(btn_nextFrame btn, gameInven_btn_event btn2 = null)
	{
		if(_winEvent3 || _prefabEvent3 == null) return;
		_winEvent3 = (event_win)Instantiate(_prefabEvent3);
		_winEvent3._btn = btn;
		_winEvent3._btn2 = btn2;
	}

	/// <summary>
	/// At most one event window opens. Shop event 3 is checked first, then 2, then 1, and nothing
	/// opens when none is active.
	/// </summary>
	public void CreateWin_Event(btn_nextFrame btn, gameInven_btn_event btn2 = null)
	{
		if(netPeer._this.IsShopEvent(3))
			CreateWin_Event3(btn, btn2);
		else{
			if(netPeer._this.IsShopEvent(2))
				CreateWin_Event2(btn, btn2);
			else{
				if(netPeer._this.IsShopEvent(1))
					CreateWin_Event1(btn, btn2);
			}
		}
	}

	/// <summary>
	/// Each call instantiates a new window without checking for an open one, and the field refers
	/// to the newest; the same holds for the two detail methods below. The background prefab is
	/// swapped only when one is passed.
	/// </summary>
	public void CreateWin_ItemDetail1(BtnBase call, itemData item, int type, BtnBase prefabBG = null)
	{
		if(_prefabItemDetail1 == null) return;
		_winItemDetail1 = (itemDetail_win)Instantiate(_prefabItemDetail1);
		_winItemDetail1._item = item;
		_winItemDetail1._call = call;
		_winItemDetail1._type = type;
		if(prefabBG != null){
			_winItemDetail1._prefabBG = prefabBG;
		}
	}

	public void CreateWin_ItemDetail2(BtnBase call, itemData item, int type, BtnBase prefabBG = null)
	{
		if(_prefabItemDetail2 == null) return;
		_winItemDetail2 = (itemDetail_win)Instantiate(_prefabItemDetail2);
		_winItemDetail2._item = item;
		_winItemDetail2._call = call;
		_winItemDetail2._type = type;

		if(prefabBG != null)
			_winItemDetail2._prefabBG = prefabBG;
	}

	public void CreateWin_ItemDetailIcon(BtnBase call, int type)
	{
		if(_prefabItemDetailIcon == null) return;
		_winItemDetailIcon = (itemDetailIcon_win)Instantiate(_prefabItemDetailIcon);
		_winItemDetailIcon._call = call;
		_winItemDetailIcon._type = type;
	}

	public bool DestroyWin_ItemDetail1()
	{
		if(_winItemDetail1 != null){
			_winItemDetail1.CloseWin();
			return	true;
		}
		return	false;
	}

	public bool DestroyWin_ItemDetail2()
	{
		if(_winItemDetail2 != null){
			_winItemDetail2.CloseWin();
			return	true;
		}
		return	false;
	}

	public bool DestroyWin_ItemDetailIcon()
	{
		if(_winItemDetailIcon != null){
			_winItemDetailIcon.CloseWin();
			return	true;
		}
		return	false;
	}

	public void CreateWin_Shop()
	{
		if(_winShop || _prefabShop == null) return;
		_winShop = (shopInven_win)Instantiate(_prefabShop);
	}

	public void CreateWin_NotEnough()
	{
		if(_winNotEnough || _prefabNotEnough == null) return;
		_winNotEnough = (notEnough_win)Instantiate(_prefabNotEnough);
	}

	/// <summary>
	/// gu._uiTime of the last popup call, starting at -1. With prevClose, a second call at the same
	/// time value while a popup exists returns before anything is logged, so within one frame only
	/// the first message shows.
	/// </summary>
	private float				_messagePopupExeTime = -1;
	/// <summary>
	/// Builds a message popup, first closing the previous one when prevClose is set and logging the
	/// text to netPeer when regMsg is set. With prevClose false and a popup that is not closing,
	/// the text is still logged but no new popup is made. Every popup created also closes all item
	/// detail windows.
	/// </summary>
	public void CreateWin_MessagePopup(bool regMsg, string text, bool frm, bool unLinkBG = false, messagePopup.CloseStartFunc closeStartFunc = null, messagePopup.ClosedFunc closedFunc = null, bool prevClose = true, bool waitTime = false, bool pressImm = true, bool disconnect = false)
	{
		if(_prefabMessagePopup == null) return;

		if(prevClose && _messagePopupExeTime == gu._uiTime && _messagePopup != null) return;
		_messagePopupExeTime = gu._uiTime;

		// 이전꺼 닫기
		if(prevClose && _messagePopup != null)
			_messagePopup._CloseWin();

		// 메세지 로그 남기기
		if(regMsg && scene_lobby._this != null && !netPeer._this._sendGameStart){	// keyword : gamestart
			// 게임구조 창이기때문에(인벤토리 창이거나 미션 창이거나 캐릭생성창이거나 파밍로비등)
			if(_winGameInven != null || _winSkill != null || _winMission != null || scene_lobby._this._winCharView != null || scene_lobby._this._winRank != null
				|| scene_lobby._curFrameType == frameType.CharCreate || scene_lobby._curFrameType == frameType.CharChoose
				|| scene_lobby._curFrameType == frameType.GameTypeSelect || scene_lobby._curFrameType == frameType.ZoneSelect || scene_lobby._curFrameType == frameType.GameCreate || scene_lobby._curFrameType == frameType.GameCreate2 || scene_lobby._curFrameType == frameType.SingleGameType
				|| scene_lobby._curFrameType == frameType.GameDS || scene_lobby._curFrameType == frameType.GameIW){
				// No logging while the lobby is in a pre-game state. Before the game-start request
				// is sent, an open inventory, skill, mission, character view or rank window, or
				// any of the listed setup frames, suppresses the log.
				regMsg = false;
			}
		}
		// If the text is a language key that LanguageManager knows, the translated data is logged,
		// otherwise the raw text.
		if(regMsg && netPeer._this != null){
			languageData data = LanguageManager.GetData(text);
			if(data == null)
				netPeer._this.Message(text);
			else
				netPeer._this.Message(data._data);
		}

		// 닫는 중일 때
		if(!prevClose && _messagePopup != null && !_messagePopup._IsStClose) return;

		_messagePopup = (messagePopup)Instantiate(_prefabMessagePopup);
		_messagePopup.ShowBtnTexture(frm);

		if(unLinkBG)
			_messagePopup.DisconnectAction();

		_messagePopup._pressImm = pressImm;
		_messagePopup._disconnect = disconnect;

		_messagePopup.SetText(text);
		_messagePopup.SetCloseStartFunc(closeStartFunc);
		_messagePopup.SetClosedFunc(closedFunc, waitTime);

		DestroyWin_ItemDetail1();
		DestroyWin_ItemDetail2();
		DestroyWin_ItemDetailIcon();
	}

	public void CreateWin_WaitingMessage(bool forcedWait = false)
	{
		if(_waitingMessage || _prefabWaitingMessage == null) return;
		_waitingMessage = (waitingMessage)Instantiate(_prefabWaitingMessage);
		_waitingMessage._forcedWait = forcedWait;
	}

	public bool DestroyWin_WaitingMessage()
	{
		if(_waitingMessage != null){
			_waitingMessage.CloseWin();
			return	true;
		}
		return	false;
	}

	/// <summary>
	/// Instantiate places the copy at the prefab's own position. The code saves that position,
	/// parents the copy, then writes it back as localPosition, so the prefab position becomes an
	/// offset from the parent. idx must be inside _prefabItemUpgradeObj.
	/// </summary>
	public GameObject Create_UpgradeItemObj(GameObject parent, int idx)
	{
		GameObject	obj = (GameObject)Instantiate(_prefabItemUpgradeObj[idx]);
		gu._tmpV3 = obj.transform.position;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = gu._tmpV3;
		return	obj;
	}

	/// <summary>
	/// A negative idx is chosen from the item type. HP maps to 0 and MP to 1. Head, hair, foot and
	/// glove map to 2; weapons of class 1, 2, 3 to 4, 3, 5; coat and panty to 6. Cash, skill
	/// points, rings and materials map to 7, gold to 9, and anything else to 8. A non-negative idx
	/// is used as given.
	/// </summary>
	public GameObject Create_UpgradeItemObj(GameObject parent, protoItem pItem, int idx = -1)
	{
		if(idx < 0){
			if(pItem._itemType == itemType.itemHP)
				idx = 0;	// hp
			else if(pItem._itemType == itemType.itemMP)
				idx = 1;	// mp
			else if(pItem._itemType == itemType.gold)
				idx = 9;	// 골드
			else if(pItem._itemType == itemType.cash)
				idx = 7;	// 젬
			else if(pItem._itemType == itemType.skillPoint)
				idx = 7;	// 젬
			else if(pItem._itemType == itemType.avatarCot)
				idx = 6;	// CoT
			else if(pItem._itemType == itemType.avatarPan)
				idx = 6;	// Panty
			else if(pItem._itemType == itemType.avatarHed)
				idx = 2;	// Head
			else if(pItem._itemType == itemType.avatarHar)
				idx = 2;	// Hair
			else if(pItem._itemType == itemType.avatarFot)
				idx = 2;	// Foot
			else if(pItem._itemType == itemType.avatarGlv)
				idx = 2;	// Glove
			else if(pItem._itemType == itemType.avatarRing)
				idx = 7;	// Ring
			else if(pItem._itemType == itemType.material)
				idx = 7;	// Material
			else if(pItem._itemType == itemType.avatarWep && pItem._class == 1)
				idx = 4;	// MA
			else if(pItem._itemType == itemType.avatarWep && pItem._class == 2)
				idx = 3;	// DA
			else if(pItem._itemType == itemType.avatarWep && pItem._class == 3)
				idx = 5;	// SA
			else
				idx = 8;	// 그외
		}

		if(idx >= 0)
			return Create_UpgradeItemObj(parent, idx);
		return	null;
	}

	/// <summary>
	/// Uses the same type table as Create_UpgradeItemObj but indexes _prefabItemObj, and maps proto
	/// IDs 100, 101 and 102 to 10, 11 and 12. Those ID tests come after the type tests, so they
	/// apply only when no type matched. pItem is fetched by rItem's item ID when not given.
	/// </summary>
	public void Create_dropItem(int attID, protoRItem rItem, int dropID, Vector3 pos, Quaternion q, float force, int idx = -1, protoItem pItem = null)
	{
		if(pItem == null)
			pItem = gProto._this.GetProtoItem(rItem._itemID);

		if(idx < 0){
			if(pItem._itemType == itemType.itemHP)
				idx = 0;	// hp
			else if(pItem._itemType == itemType.itemMP)
				idx = 1;	// mp
			else if(pItem._itemType == itemType.gold)
				idx = 9;	// 골드
			else if(pItem._itemType == itemType.cash)
				idx = 7;	// 젬
			else if(pItem._itemType == itemType.skillPoint)
				idx = 7;	// 젬
			else if(pItem._itemType == itemType.avatarCot)
				idx = 6;	// CoT
			else if(pItem._itemType == itemType.avatarPan)
				idx = 6;	// Panty
			else if(pItem._itemType == itemType.avatarHed)
				idx = 2;	// Head
			else if(pItem._itemType == itemType.avatarHar)
				idx = 2;	// Hair
			else if(pItem._itemType == itemType.avatarFot)
				idx = 2;	// Foot
			else if(pItem._itemType == itemType.avatarGlv)
				idx = 2;	// Glove
			else if(pItem._itemType == itemType.avatarRing)
				idx = 7;	// Ring
			else if(pItem._itemType == itemType.material)
				idx = 7;	// Material
			else if(pItem._itemType == itemType.avatarWep && pItem._class == 1)
				idx = 4;	// MA
			else if(pItem._itemType == itemType.avatarWep && pItem._class == 2)
				idx = 3;	// DA
			else if(pItem._itemType == itemType.avatarWep && pItem._class == 3)
				idx = 5;	// SA
			else if(pItem._protoID == 100)
				idx = 10;	// 보물상자
			else if(pItem._protoID == 101)
				idx = 11;	// 힐하트
			else if(pItem._protoID == 102)
				idx = 12;	// IW_doll
			else
				idx = 8;	// 그외
		}

		// The item spawns at pos with rotation q; Init then receives the dropper ID, drop ID,
		// reward entry, rotation and launch force.
		itemBase obj = (itemBase)Instantiate(_prefabItemObj[idx], pos, q);
		obj.Init(attID, dropID, rItem, q, force);
	}

	/// <summary>
	/// Unpacks drops from packed ints. Bits 24 to 31, read with an unsigned shift, index the reward
	/// list for RItemID; bits 16 to 23 are the drop ID. For 0x032A0000 that gives index 3 and drop
	/// ID 42. pos is raised by 0.3 first.
	/// </summary>
	public void Create_dropItem(int attID, Vector3 pos, short RItemID, int[] dropItem, int count)
	{
		pos.y += 0.3f;
		int	dropProb = (dropItem[0] >> 16) & 0xff;
		// The generator is seeded from the first entry's drop ID, so the same input always
		// produces the same headings and forces.
		System.Random	rand = new System.Random(dropProb);
		if(count == 1){
			protoRItemA rItemA = gProto._this.GetRewardItem((RItemType)RItemID);
			if(rItemA != null){
				int	itemIdx = (int)((uint)dropItem[0] >> 24);
				if(itemIdx < rItemA._item.Length){
					protoRItem	rItem = rItemA._item[itemIdx];
					if(rItem != null){
						protoItem pItem = gProto._this.GetProtoItem(rItem._itemID);

						// A single drop gets a random heading. Items with the itemHP bit, or type
						// 0, also get a force of 10 to 13; all others get force 0.
						if((pItem._itemType & itemType.itemHP) != 0 || pItem._itemType == 0){
							Create_dropItem(attID, rItem, dropProb, pos,
								Quaternion.Euler(0, (float)rand.NextDouble() * 360, 0), 10f + 3f * (float)rand.NextDouble(), -1, pItem);
						}else{
							Create_dropItem(attID, rItem, dropProb, pos,
								Quaternion.Euler(0, (float)rand.NextDouble() * 360, 0), 0f, -1, pItem);
						}
					}
				}
			}
		}
		else{
			// Several drops are spread around a circle. Each entry draws a random free slot,
			// marked in the chkIdx bit mask; a taken slot redraws without advancing lp. NextDouble
			// is below 1, so cIdx stays within 0 to count-1.
			int		chkIdx = 0;
			float	sAngle = (float)rand.NextDouble() * 360;
			float	bAngle = 360f / count;
			float	oAngle = 360f / (count + 2);

			for(int lp = 0; lp < count;){
				var r = (float)rand.NextDouble();
				int	cIdx = (int)(r * count);
				int	cIdx2 = 1 << cIdx;
				if((chkIdx & cIdx2) != 0) continue;	// 추첨됨
				chkIdx |= cIdx2;
				// Heading = slot × 360/count, plus a random offset below 360/(count+2), plus a
				// shared random start. With count 4, slot 2 gives 180 plus 0 to 60 plus the start,
				// and v = 5 + 2 + 0 to 4, so a force of 7 to 11.
				r = bAngle * cIdx + (float)rand.NextDouble() * oAngle + sAngle;

				protoRItemA rItemA = gProto._this.GetRewardItem((RItemType)RItemID);
				if(rItemA != null){
					int	itemIdx = (int)((uint)dropItem[lp] >> 24);
					if(itemIdx < rItemA._item.Length){
						protoRItem	rItem = rItemA._item[itemIdx];
						if(rItem != null){
							int dp = ((dropItem[lp] >> 16) & 0xff);
							float	v = 5f + count * 0.5f + (float)rand.NextDouble() * count;
							Create_dropItem(attID, rItem, dp, pos, Quaternion.Euler(0, r, 0), v);
						}
					}
				}
				// lp advances even when the reward lookup fails, so each packed entry is processed
				// once and each slot is used once.
				lp++;
			}
		}
	}

	/// <summary>
	/// Linear search. On a match the prefab is loaded by name through SceneBase.ResourcesLoad on
	/// every call; an unknown proto ID returns null.
	/// </summary>
	public satellite GetPrefabSatellite(int protoID)
	{
		for(int lp = 0, cnt = _prefabSatelliteProto.Length; lp < cnt; lp++){
			if(protoID == _prefabSatelliteProto[lp])
				return (satellite)SceneBase.ResourcesLoad(_prefabSatelliteName[lp], resLoadType.satellite);
		}
		return	null;
	}

	/// <summary>
	/// Stops the character's infection state before spawning the heal particle from the prefab at
	/// idx, which InitHeal binds to the character.
	/// </summary>
	public void Create_ParticleHealEffect(int idx, charBase obj)
	{
		obj.InfectionStop();
		particleBase	pb = (particleBase)Instantiate(_prefabParticleEffect[idx]);
		pb.InitHeal(obj);
	}

	/// <summary>
	/// The popup helpers below share a pattern: return null when their prefab is unassigned,
	/// otherwise instantiate and Init at the given screen point with scale 1 or the caller's scale.
	/// </summary>
	public popupMessage CreateWin_StartMessage(float x, float y, string message)
	{
		if(_prefabStartMessage == null) return null;
		popupMessage	pMsg = (popupMessage)Instantiate(_prefabStartMessage);
		pMsg.Init(x, y, message, 1f);
		return	pMsg;
	}

	public popupMessage CreateWin_ClearMessage(float x, float y, string message)
	{
		if(_prefabClearMessage == null) return null;
		popupMessage	pMsg = (popupMessage)Instantiate(_prefabClearMessage);
		pMsg.Init(x, y, message, 1f);
		return	pMsg;
	}

	public popupMessage CreateWin_Pickup1Message(float x, float y, string message, float scale)
	{
		if(_prefabPickUp1Message == null) return null;
		popupMessage	pMsg = (popupMessage)Instantiate(_prefabPickUp1Message);
		pMsg.Init(x, y, message, scale);
		return	pMsg;
	}

	public popupMessage CreateWin_Pickup2Message(float x, float y, string message, float scale)
	{
		if(_prefabPickUp2Message == null) return null;
		popupMessage	pMsg = (popupMessage)Instantiate(_prefabPickUp2Message);
		pMsg.Init(x, y, message, scale);
		return	pMsg;
	}

	public popupMessage CreateWin_CompleteMessage(float x, float y, string message, float scale = 1f)
	{
		if(_prefabCompleteMessage == null) return null;
		popupMessage	pMsg = (popupMessage)Instantiate(_prefabCompleteMessage);
		pMsg.Init(x, y, message, scale);
		return	pMsg;
	}

	public popupMessage CreateWin_RankMessage(float x, float y, string message)
	{
		if(_prefabPickUp2Message == null) return null;
		popupMessage	pMsg = (popupMessage)Instantiate(_prefabRankMessage);
		pMsg.Init(x, y, message, 1f);
		return	pMsg;
	}

	public popupMessage1 CreateWin_BossMessage(float x, float y, string message)
	{
		if(_prefabPickUp2Message == null) return null;
		popupMessage1	pMsg = (popupMessage1)Instantiate(_prefabBossMessage);
		pMsg.Init(x, y, message, 1f);
		return	pMsg;
	}

	/// <summary>
	/// Unless enforce is set, live dialogs are checked first. The first type-1 dialog found takes
	/// the new lines through Close1 and null is returned; type-2 dialogs met before it are closed.
	/// A new dialog reads tobj._curTalkMsg, so tobj must not be null, and is stored in
	/// _dialogMessage.
	/// </summary>
	public popupMessage2 CreateWin_DialogMessage(charBase obj, charBase tobj, int idx, bool autoStep, eventFlag setEvtFlag, bool enforce)
	{
		if(_prefabDialogMessage == null) return null;

		if(!enforce){
			popupMessage2[]	dlg = FindObjectsOfType(typeof(popupMessage2)) as popupMessage2[];
			foreach(var pp in dlg){
				if(pp._type == 1){
					pp.Close1(obj, tobj, idx, setEvtFlag);
					return	null;
				}else if(pp._type == 2)
					pp.Close();
			}
		}

		_dialogMessage = (popupMessage2)Instantiate(_prefabDialogMessage);
		_dialogMessage.Init(obj, tobj, idx, tobj._curTalkMsg, autoStep, setEvtFlag, UILayer.keepLayer);
		return	_dialogMessage;
	}

	/// <summary>
	/// A live type-2 dialog absorbs the request through Close2 and null is returned. Otherwise a
	/// new dialog is created with msgID, two fixed numeric arguments and setLayer, and returned
	/// without being stored.
	/// </summary>
	public popupMessage2 CreateWin_DialogMessage(charBase obj, int idx, string msgID, eventFlag setEvtFlag = eventFlag.none, bool enforce = false, UILayer setLayer = UILayer.keepLayer)
	{
		if(_prefabDialogMessage == null) return null;

		if(!enforce){
			popupMessage2[]	dlg = FindObjectsOfType(typeof(popupMessage2)) as popupMessage2[];
			foreach(var pp in dlg){
				if(pp._type == 2){
					pp.Close2(obj, idx, msgID, setEvtFlag);
					return	null;
				}
			}
		}

		popupMessage2	pKey = (popupMessage2)Instantiate(_prefabDialogMessage);
		pKey.Init(obj, idx, msgID, 30175, 30160, setEvtFlag, setLayer);
		return	pKey;
	}

	public popupEffect CreateWin_LevelupMessage(float x, float y)
	{
		if(_prefabLevelUpMessage == null) return null;
		popupEffect	pMsg = (popupEffect)Instantiate(_prefabLevelUpMessage);
		pMsg.Init(x, y);
		return	pMsg;
	}

	/// <summary>
	/// The shadow prefab is loaded from resources on first use and cached in _prefabShadowC, so
	/// later calls only instantiate.
	/// </summary>
	public shadowCircle CreateShadowCircle()
	{
		if(!_prefabShadowC)
			_prefabShadowC = (shadowCircle)SceneBase.ResourcesLoad("prefab/shadowCircle", resLoadType.shadowCircle);
		return	(shadowCircle)Instantiate(_prefabShadowC);
	}

	/// <summary>
	/// st fades the badge in over the first half unit of t: t = 0.2 gives 0.4, and anything past
	/// 0.5 gives 1. Both textures of the pair draw at the same spot, scaled by _iconAlpha1 and
	/// _iconAlpha2 from Update, which cross-fades them.
	/// </summary>
	public void DrawNewIcon(bool upd, float x, float y, float t, Color color, bool viewport)
	{
		gu._setMtrlUI = null;
		float	st = t > 0.5f ? 1f : (t * 2f);
		gu._tmpC = color;
		gu._tmpC.a = color.a * st * _iconAlpha1;
		gu.DrawTexture(upd ? _updIconItem1 : _newIconItem1, x, y, gu._tmpC, true, viewport);
		gu._tmpC.a = color.a * st * _iconAlpha2;
		gu.DrawTexture(upd ? _updIconItem2 : _newIconItem2, x, y, gu._tmpC, true, viewport);
	}

	/// <summary>
	/// Draws the left fraction r of the bar with immediate-mode GUI, cropping rather than
	/// stretching. Screen width and texture coordinates are both scaled by r, so a 200-wide bar at
	/// r 0.25 is 50 pixels showing UV 0 to 0.25. Nothing draws for r ≤ 0 or alpha under one 8-bit
	/// step, and r above 1 is clamped.
	/// </summary>
	public void DrawIndicator(Texture bar, float x, float y, float r, Color color)
	{
		if(r <= 0 || color.a < (1f/255f)) return;
		if(r > 1f)	r = 1f;

		Rect	dRect = new Rect(x, y, bar.width * r, bar.height);
		Rect	sRect = new Rect(0, 0, r, 1);
		if(color != gu._colorWhite) GUI.color = color;
		GUI.DrawTextureWithTexCoords(dRect, bar, sRect);
		if(color != gu._colorWhite) GUI.color = gu._colorWhite;
	}

	/// <summary>
	/// Same as the Texture overload, with width, height and texture taken from a texResolution.
	/// </summary>
	public void DrawIndicator(texResolution bar, float x, float y, float r, Color color)
	{
		if(r <= 0 || color.a < (1f/255f)) return;
		if(r > 1f)	r = 1f;

		Rect	dRect = new Rect(x, y, bar._tw * r, bar._th);
		Rect	sRect = new Rect(0, 0, r, 1);
		if(color != gu._colorWhite) GUI.color = color;
		GUI.DrawTextureWithTexCoords(dRect, bar._texture, sRect);
		if(color != gu._colorWhite) GUI.color = gu._colorWhite;
	}

	/// <summary>
	/// pos is the full bar length; the middle gets r of what remains after both caps. With pos 100,
	/// caps 8 each and r 0.5, the middle is 42 wide at x + 8 and the right cap sits at x + 50. A
	/// zero-width middle is skipped but the caps always draw, and indices 0 to 2 must exist.
	/// </summary>
	public void DrawIndicator(texResolution[] bar, float x, float y, float r, float pos, Color color, bool viewPort)
	{
		if(r <= 0 || color.a < (1f/255f) || bar == null || bar.Length == 0) return;
		if(r > 1f)	r = 1f;
	
		pos -= bar[0]._tw + bar[2]._tw;
		float w = r * pos;
		if(w < 0)	w = 0;

		Rect	barLeft = new Rect(x, y, bar[0]._tw, bar[0]._th);
		Rect	barCent = new Rect(x + barLeft.width, y, w, bar[1]._th);
		Rect	barRight = new Rect(x + barLeft.width + w, y, bar[2]._tw, bar[2]._th);

		if(w > 0)
			gu.DrawTexture(bar[1]._texture, barCent, color, true, viewPort);
		gu.DrawTexture(bar[0]._texture, barLeft, color, true, viewPort);
		gu.DrawTexture(bar[2]._texture, barRight, color, true, viewPort);
	}

	/// <summary>
	/// Sprite version of the three-piece bar. Each drawn piece takes sprObj[curSpr] and advances
	/// curSpr, using 2 slots at width 0 and 3 otherwise.
	/// </summary>
	public void RegIndicator(SpriteGameObject[] sprObj, AtlasSpriteEle[] bar, int order, float x, float y, float r, float pos, Color color, ref int curSpr)
	{
		if(r <= 0 || color.a < (1f/255f)) return;
		if(r > 1f)	r = 1f;

		pos -= bar[0]._width + bar[2]._width;
		float w = r * pos;
		if(w < 0)	w = 0;

		if(w > 0)
			bar[1].SetPS(sprObj[curSpr++], order, x + bar[0]._width, y, w, bar[1]._height, color);
		bar[0].SetPS(sprObj[curSpr++], order, x, y, color);
		bar[2].SetPS(sprObj[curSpr++], order, x + bar[0]._width + w, y, color);
	}

	public void RegIndicator(SpriteGameObject[] sprObj, AtlasSpriteEle[] bar, AtlasSpriteEle[] barS, int order, float x, float y, float r, float pos, Color color, ref int curSpr)
	{
		if(r <= 0 || color.a < (1f/255f)) return;

		// 조금만 갔을때부터 찰랑거림을 표현하자
		float	r2 = (1f / pos);
		// r is lifted so a small value still shows: r' = r(1 - 4/pos) + 4/pos. With pos 100, r 0.1
		// becomes 0.136 and w = 13.6, while r 1 stays 1.
		float	r3 = r2 * 4f;
		r *= (1f-r3);
		r += r3;

		if(r > 1f)	r = 1f;

		float w = r * pos;
		if(w < 0)	w = 0;

		float	b1 = bar[0]._width;
		float	b3 = bar[2]._width;

		// 새로만든 indicator 의 길이가 bar1(left)의 width 보다 작으면 짧은 이미지를 표시한다
		if(w < b1 - 2){
			// Short bars use ready-made sprites from barS, which needs six entries. Under b1 - 2
			// it uses entry 5, under b1 entry 4, and under b1 + 3 entry 3. Up to b1 + b3 the bar
			// is built from entry 0, a row of entry 1 fillers and entry 2 at the end.
			barS[5].SetPS(sprObj[curSpr++], order, x, y, color);
		}else if(w < b1){
			barS[4].SetPS(sprObj[curSpr++], order, x, y, color);
		}else if(w < b1 + 3){
			barS[3].SetPS(sprObj[curSpr++], order, x, y, color);
		}else if(w < b1 + b3){
			barS[0].SetPS(sprObj[curSpr++], order, x, y, color);
			float	p = x - b3 - 1 + (r * pos);
			int	x1 = (int)x;
			int	x2 = (int)(p + 0.5f);
			// x1 is incremented once and then by 2 before each test, so fillers start at (int)x +
			// 3 and step by 2 while below the rounded end: x 10 with x2 25 places them at 13, 15
			// and so on up to 23.
			for(x1++; (x1 += 2) < x2; )
				barS[1].SetPS(sprObj[curSpr++], order, x1, y, color);
			barS[2].SetPS(sprObj[curSpr++], order, p, y, color);
		}else{
			// Past the short range the lift for the caps is taken back out of r, r - (b1 +
			// b3)/pos, and the plain three-piece version draws the bar.
			r -= (b1 * r2);
			r -= (b3 * r2);
			RegIndicator(sprObj, bar, order, x, y, r, pos, color, ref curSpr);
		}
	}

	/// <summary>
	/// Returns the width DrawNumber would advance for str. A space adds space·scale; every mapped
	/// glyph adds its width·scale plus aw·scale. Digits map by char - 48, ',' to 10, '+' and 'K' to
	/// 11, '-' and 'L' to 12, 'm' to 13, '/' and ':' to 14, '(' to 15 and ')' to 16. Indices past
	/// the table add nothing; "12" with 10-wide glyphs, aw 2 and scale 1 gives 24.
	/// </summary>
	public float CalcNumberWidth(texResolution[] texR, string str, float aw, float space, float scale)
	{
		if(str == null) return 0;

		int strLen = str.Length;
		if(strLen == 0) return 0;

		int	num = texR.Length;
		float	curX = 0;

		aw *= scale;
		space *= scale;
		for(int lp = 0; lp < strLen; lp++){
			int	idx = str[lp];
			if(idx == 32){
				curX += space;
				continue;
			}
					
			switch(idx){
				case	44:			idx = 10;	break;	// ','
				case	43:			idx = 11;	break;	// '+'
				case	'K':		idx = 11;	break;
				case	45:			idx = 12;	break;	// '-'
				case	'L':		idx = 12;	break;
				case	'm':		idx = 13;	break;
				case	47:			idx = 14;	break;	// '/'
				case	':':		idx = 14;	break;
				case	40:			idx = 15;	break;	// '('
				case	41:			idx = 16;	break;	// ')'
				default:			idx -= 48;	break;
			}

			if(idx >= num) continue;
			curX += texR[idx]._tw * scale + aw;
		}

		return	curX;
	}

	/// <summary>
	/// align 0 centers, -1 right-aligns, and any other value draws from x. For the first two, a
	/// pre-pass adds aw and then moves x left by half or all of each glyph plus aw. Right-aligned
	/// "12" at x 100 with 10-wide glyphs and aw 2 goes 102, 90, 78. The digits then draw at 78 and
	/// 90, the second ending at 100.
	/// </summary>
	public void DrawNumber(texResolution[] texR, string str, float x, float y, float aw, float space, float scale, int align, Color color, bool viewport, bool corr = false)
	{
		if(str == null || color.a < (1f/255f)) return;

		int strLen = str.Length;
		if(strLen == 0) return;

		int	num = texR.Length;
		aw *= scale;
		space *= scale;
		// corr truncates aw, space and each advance to whole pixels, and is also passed on to
		// gu.DrawTexture.
		if(corr){
			aw = (int)aw;
			space = (int)space;
		}

		if(align == 0 || align == -1){
			x += aw;
			for(int lp = 0; lp < strLen; lp++){
				int	idx = str[lp];
				if(idx == 32){
					x -= space;
					continue;
				}
					
				switch(idx){
					case	44:			idx = 10;	break;	// ','
					case	43:			idx = 11;	break;	// '+'
					case	'K':		idx = 11;	break;
					case	45:			idx = 12;	break;	// '-'
					case	'L':		idx = 12;	break;
					case	'm':		idx = 13;	break;
					case	47:			idx = 14;	break;	// '/'
					case	':':		idx = 14;	break;
					case	's':		idx = 15;	break;
					case	40:			idx = 15;	break;	// '('
					case	'h':		idx = 16;	break;
					case	41:			idx = 16;	break;	// ')'
					default:			idx -= 48;	break;
				}

				if(idx >= num) continue;
				if(align == 0)
					x -= (texR[idx]._tw * scale) * 0.5f + aw;
				else
					x -= texR[idx]._tw * scale + aw;
			}
		}

		for(int lp = 0; lp < strLen; lp++){
			int	idx = str[lp];
			if(idx == 32){
				x += space;
				continue;
			}
					
			switch(idx){
				case	44:			idx = 10;	break;	// ','
				case	43:			idx = 11;	break;	// '+'
				case	'K':		idx = 11;	break;
				case	45:			idx = 12;	break;	// '-'
				case	'L':		idx = 12;	break;
				case	'm':		idx = 13;	break;
				case	47:			idx = 14;	break;	// '/'
				case	':':		idx = 14;	break;
				case	's':		idx = 15;	break;
				case	40:			idx = 15;	break;	// '('
				case	'h':		idx = 16;	break;
				case	41:			idx = 16;	break;	// ')'
				default:			idx -= 48;	break;
			}

			if(idx >= num) continue;
			gu.DrawTexture(texR[idx], x, y, scale, color, true, viewport, corr);
			if(!corr)	x += texR[idx]._tw * scale + aw;
			else		x += (int)(texR[idx]._tw * scale + aw);
		}
	}

	public void DrawNumber(texResolution[] texR, string str, float x, float y, float aw, float space, int align, Color color, bool viewport, bool corr = false)
	{
		DrawNumber(texR, str, x, y, aw, space, 1, align, color, viewport, corr);
	}

	/// <summary>
	/// Atlas version. Each glyph goes to the next sprite object, centered vertically on y, and is
	/// skipped once the atlas index is out of range or sprObj is used up. A fully transparent color
	/// hides every sprite in sprObj, not only those from curSpr on. str must not be null.
	/// </summary>
	public void DrawNumber(AtlasSpriteEle[] atlas, SpriteGameObject[] sprObj, ref int curSpr, int order, string str, float x, float y, float aw, float space, float scale, Color color, int align, bool corr = false)
	{
		if(color.a < (1f/255f)){
			foreach(var x2 in sprObj)
				x2.SetActive(false);
			return;
		}

		aw *= scale;
		space *= scale;

		int	strLen = str.Length;
		if(align == 0 || align == -1){
			x += aw;
			for(int lp = 0; lp < strLen; lp++){
				int	idx = str[lp];
				if(idx == 32){
					x -= space;
					continue;
				}
					
				switch(idx){
					case	44:			idx = 10;	break;	// ','
					case	43:			idx = 11;	break;	// '+'
					case	'K':		idx = 11;	break;
					case	45:			idx = 12;	break;	// '-'
					case	'L':		idx = 12;	break;
					case	'm':		idx = 13;	break;
					case	47:			idx = 14;	break;	// '/'
					case	':':		idx = 14;	break;
					case	40:			idx = 15;	break;	// '('
					case	41:			idx = 16;	break;	// ')'
					default:			idx -= 48;	break;
				}

				if(align == 0)
					x -= atlas[idx]._width * scale * 0.5f + aw;
				else
					x -= atlas[idx]._width * scale  + aw;
			}
		}

		for(int lp = 0; lp < strLen; lp++){
			int	idx = str[lp];
			if(idx == 32){
				x += space;
				continue;
			}
					
			switch(idx){
				case	44:			idx = 10;	break;	// ','
				case	43:			idx = 11;	break;	// '+'
				case	'K':		idx = 11;	break;
				case	45:			idx = 12;	break;	// '-'
				case	'L':		idx = 12;	break;
				case	'm':		idx = 13;	break;
				case	47:			idx = 14;	break;	// '/'
				case	':':		idx = 14;	break;
				case	40:			idx = 15;	break;	// '('
				case	41:			idx = 16;	break;	// ')'
				default:			idx -= 48;	break;
			}

			if(idx >= atlas.Length || curSpr >= sprObj.Length) continue;
			atlas[idx].SetPS(sprObj[curSpr++], order, x, y - atlas[idx]._height * scale * 0.5f, atlas[idx]._width * scale, atlas[idx]._height * scale, color, corr);
			x += atlas[idx]._width * scale + aw;
		}
	}

	/// <summary>
	/// Draws with the _num03 atlas, its scaled gap _num03ax and a space width of 0; DrawNumberLevel
	/// does the same with the level atlas and _levelax.
	/// </summary>
	public void DrawNumber03(SpriteGameObject[] sprObj, ref int curSpr, int order, string str, float x, float y, float scale, Color color, int align, bool corr = false)
	{
		DrawNumber(_num03_atlas, sprObj, ref curSpr, order, str, x, y, _num03ax, 0, scale, color, align, corr);
	}

	public void DrawNumberLevel(SpriteGameObject[] sprObj, ref int curSpr, int order, string str, float x, float y, float scale, Color color, int align, bool corr = false)
	{
		DrawNumber(_level_atlas, sprObj, ref curSpr, order, str, x, y, _levelax, 0, scale, color, align, corr);
	}

	/// <summary>
	/// Starts both display timers at 1.5. Mob bars always show; boss and player bars get the bar
	/// timer only after death. Characters shown in the inventory view are ignored.
	/// </summary>
	public void ShowDamageTime(charBase obj)
	{
		if(obj._invenView) return;
		if(obj._dmgBar == UI_Indicate.MobDamage){
			obj._showCurDmg = 1.5f;
			obj._showDmgBar = 1.5f;
		}
		else if(obj._dmgBar == UI_Indicate.BossDamage){
			obj._showCurDmg = 1.5f;
			if(obj._isDeath) obj._showDmgBar = 1.5f;
		}
		else if(obj._dmgBar == UI_Indicate.CharDamage){
			obj._showCurDmg = 1.5f;
			if(obj._isDeath) obj._showDmgBar = 1.5f;
		}
	}

	// Indicator (damage, boss, char)
	public void UpdateDamage(charBase obj, float x, float y, bool hide)
	{
		// Mob bars use the NPC image set for team 1 and the mob set otherwise; bosses use their
		// own set, and players the set for class 1 or 2. Players of other classes draw nothing.
		if(obj._dmgBar == UI_Indicate.MobDamage)
			UpdateDamage(obj, x, y, hide, obj._stat1._team == 1 ? _dmgNpc : _dmgMob, _dmgMobBarRect);
		else if(obj._dmgBar == UI_Indicate.BossDamage)
			UpdateDamage(obj, x, y, hide, _dmgBoss, _dmgBossBarRect);
		else if(obj._dmgBar == UI_Indicate.CharDamage){
			if(obj._stat1._class == 1)		UpdateDamage(obj, x, y, hide, _char1HP, _char1HPRect);
			else if(obj._stat1._class == 2)	UpdateDamage(obj, x, y, hide, _char2HP, _char2HPRect);
		}
	}

	/// <summary>
	/// Draws one HP bar with three sprites: _dmgObj1 the background, _dmgObj2 the current HP and
	/// _dmgObj3 a white segment for HP just lost. It also advances the fade timers. All three hide
	/// when the UI camera is off, the timer has run out, or the character is hidden or invisible.
	/// </summary>
	public void UpdateDamage(charBase obj, float x, float y, bool hide, dmgImage[] dmgImg, Rect dmgRect)
	{
		stat_1	stat = obj._stat1;

		if(!uim._this.GetCamera().IsOn()){
			obj._dmgObj1.SetActive(false);
			obj._dmgObj2.SetActive(false);
			obj._dmgObj3.SetActive(false);
		}else{
			// Advances the smoothed HP with rate 0.2 for bosses and players and 0.4 for mobs. A
			// reported change restarts the lost-HP flash at full strength.
			bool	bChanged = obj._stat1.GetSmoothHP(obj.getDeltaTime(), obj._dmgBar != UI_Indicate.MobDamage ? 0.2f : 0.4f);

			if(obj._showDmgBar <= 0){
				obj._dmgObj1.SetActive(false);
				obj._dmgObj2.SetActive(false);
				obj._dmgObj3.SetActive(false);
			}else if(hide || !obj.IsVisible()){
				obj._dmgObj1.SetActive(false);
  	   			obj._dmgObj2.SetActive(false);
				obj._dmgObj3.SetActive(false);
			}else{
				if(bChanged)
					obj._showCurDmg = 1f;	// 값이 바뀌었을때 이전값 보여주기 시간

				int	num = dmgImg.Length;
				AtlasSpriteEle	bg = dmgImg[0]._dmgBG_atlas;
				AtlasSpriteEle	bar = dmgImg[0]._dmgBar_atlas;
				// For stacked bars, the last HP division uses the last image, the one before it
				// the second to last, and every other division the first. With three images and
				// _divHP 5, _divCurHP 4 picks image 2, 3 picks image 1, and 0 to 2 pick image 0.
				if(dmgImg.Length > 1 && stat._divCurHP >= stat._divHP - 1){
					bg =  dmgImg[num - 1]._dmgBG_atlas;
					bar = dmgImg[num - 1]._dmgBar_atlas;
				}else if(dmgImg.Length > 2 && stat._divCurHP >= stat._divHP - 2){
					bg =  dmgImg[num - 2]._dmgBG_atlas;
					bar = dmgImg[num - 2]._dmgBar_atlas;
				}

				// x moves so the background is centered on it, then snaps to a whole pixel.
				x -= bg._width * 0.5f;
				x = (int)x;

				// 상대방한테 맞을때 duration 문제 해결
				if(obj._showDmgBar != float.MaxValue && obj._showDmgBar >= 10000){
					// Timer values from 10000 up run a separate fade-in. Alpha is twice the amount
					// past 10000, capped at 1, and the timer counts up. Above 10001 it becomes
					// float.MaxValue, which the normal branch never decreases, so the bar stays
					// visible; 10000.25 gives alpha 0.5.
					obj._showDmgAlpha = obj._showDmgBar - 10000;
					obj._showDmgAlpha = obj._showDmgAlpha > 0.5f ? 1 : obj._showDmgAlpha * 2;
					obj._showDmgBar += obj.getDeltaTime();
					if(obj._showDmgBar > 10001)
						obj._showDmgBar = float.MaxValue;
				}else{
					// While the displayed HP is still above the real ratio, the timer is held at
					// 0.4 or more. Alpha stays 1 above 0.2 and is timer × 5 below it. The timer
					// drops by half the character's delta time and stops at 0.
					if(obj._showDmgBar < 0.4f && stat._curRatioHP > stat._ratioHP)
						obj._showDmgBar = 0.4f;
					obj._showDmgAlpha = obj._showDmgBar > 0.2f ? 1 : obj._showDmgBar * 5f;

					if(obj._showDmgBar != float.MaxValue){
						obj._showDmgBar -= obj.getDeltaTime() * 0.5f;
						if(obj._showDmgBar < 0)
							obj._showDmgBar = 0;	// float.Maxvalue 체크 생략되게
					}
				}

				gu._tmpC = gu._colorWhite;
				gu._tmpC.a = obj._showDmgAlpha;
				bg.SetPS(obj._dmgObj1, 1, x, y, gu._tmpC);
				
				x += dmgRect.x;
				y += dmgRect.y;
				// The current HP width is _curAniHP2 times the rect width, truncated to whole
				// pixels.
				float	_bw1 = stat._curAniHP2 * dmgRect.width;
				_bw1 = (int)_bw1;

				// In type 1, the white segment runs from the current width to _curAniHP1 and
				// vanishes, resetting the type and timer, once _curAniHP1 no longer exceeds
				// _curAniHP2. Otherwise it spans _curAniHP2 to _curAniHP3 and fades with
				// _showCurDmg, which drops by 3 times the delta time.
				if(stat._curAniHPType == 1){
					if(stat._curAniHP1 > stat._curAniHP2)
						_white_atlas.SetPS(obj._dmgObj3, 3, x + _bw1, y, (stat._curAniHP1 * dmgRect.width - _bw1), dmgRect.height, gu._tmpC);
					else{
						stat._curAniHPType = 0;	// none
						obj._showCurDmg = 0;
						obj._dmgObj3.SetActive(false);
					}
				}else{
					if(obj._showCurDmg > 0){
						gu._tmpC.a *= obj._showCurDmg < 1f ? obj._showCurDmg : 1;
						float	_bw2 = stat._curAniHP3 * dmgRect.width - stat._curAniHP2 * dmgRect.width;
						_white_atlas.SetPS(obj._dmgObj3, 3, x + _bw1, y, _bw2, dmgRect.height, gu._tmpC);

						obj._showCurDmg -= obj.getDeltaTime() * 3f;
						if(obj._showCurDmg < 0)
							obj._showCurDmg = 0;
					}else{
						obj._dmgObj3.SetActive(false);
					}
				}

				gu._tmpC.a = obj._showDmgAlpha;
				bar.SetPS(obj._dmgObj2, 2, x, y, _bw1, dmgRect.height, gu._tmpC);
				return;
			}
		}

		// With the bar hidden, player bars still run the same timers and reset the lost-HP state,
		// because UpdatePlayerIcon reads _showDmgBar, _showDmgAlpha and _showCurDmg even while no
		// bar is drawn.
		if(obj._dmgBar == UI_Indicate.CharDamage){
			// 상대방한테 맞을때 duration 문제 해결
			if(obj._showDmgBar != float.MaxValue && obj._showDmgBar >= 10000){
				obj._showDmgAlpha = obj._showDmgBar - 10000;
				obj._showDmgAlpha = obj._showDmgAlpha > 0.5f ? 1 : obj._showDmgAlpha * 2;
				obj._showDmgBar += obj.getDeltaTime();
				if(obj._showDmgBar > 10001)
					obj._showDmgBar = float.MaxValue;
			}else{
				if(obj._showDmgBar < 0.4f && stat._curRatioHP > stat._ratioHP)
					obj._showDmgBar = 0.4f;
				obj._showDmgAlpha = obj._showDmgBar > 0.2f ? 1 : obj._showDmgBar * 5f;

				if(obj._showDmgBar != float.MaxValue){
					obj._showDmgBar -= obj.getDeltaTime() * 0.5f;
					if(obj._showDmgBar < 0)
						obj._showDmgBar = 0;	// float.Maxvalue 체크 생략되게
				}
			}

			if(stat._curAniHPType == 1){
				if(stat._curAniHP1 > stat._curAniHP2){
				}else{
					stat._curAniHPType = 0;	// none
					obj._showCurDmg = 0;
				}
			}else{
				if(obj._showCurDmg > 0){
					obj._showCurDmg -= obj.getDeltaTime() * 3f;
					if(obj._showCurDmg < 0)
						obj._showCurDmg = 0;
				}
			}
		}
	}

	// charIcon (char, boss, mob, stru)
	public void UpdateCharIcon(charBase obj, float x, float y, bool hide, int iconFar)
	{
		// iconFar 1 or 2 routes to the left or right group navigator. Mobs above team 1 get the
		// mob icon and the rest the structure icon; bosses and structures get their own. Players
		// with a damage bar get the class HP-ring icon, other players the plain icon.
		if(obj._invenView) return;

		if(iconFar != 0){
			if(iconFar == 1)
				UpdateCharIconSM(obj, SceneGame._game._groupNaviL, x, y, hide, true);
			else if(iconFar == 2)
				UpdateCharIconSM(obj, SceneGame._game._groupNaviR, x, y, hide, true);
		}else if(obj._proto._objType == objType._mob){
			if(obj._stat1._team > 1)
				UpdateCharIcon(obj, x, y, hide, _iconMob_atlas);
			else
				UpdateCharIcon(obj, x, y, hide, _iconStru_atlas);
		}else if(obj._proto._objType == objType._boss){
			UpdateCharIcon(obj, x, y, hide, _iconBoss_atlas);
		}else if(obj._proto._objType == objType._player){
			if(obj._dmgBar == UI_Indicate.CharDamage){
				if(obj._stat1._team <= 1){
					if(obj._stat1._class == 1)
						UpdatePlayerIcon(obj, x, y, hide, _iconClass1_atlas, _iconHP1O_atlas, _iconHP1D_atlas);
					else if(obj._stat1._class == 2)
						UpdatePlayerIcon(obj, x, y, hide, _iconClass2_atlas, _iconHP2O_atlas, _iconHP2D_atlas);
				}else{
					if(obj._stat1._class == 1)
						UpdatePlayerIcon(obj, x, y, hide, _iconClass1_atlas, _iconHP1E_atlas, _iconHP1D_atlas);
					else if(obj._stat1._class == 2)
						UpdatePlayerIcon(obj, x, y, hide, _iconClass2_atlas, _iconHP2E_atlas, _iconHP2D_atlas);
				}
			}else
				UpdateCharIcon(obj, x, y, hide, _iconChar_atlas);
		}else if(obj._proto._objType == objType._stru){
			UpdateCharIcon(obj, x, y, hide, _iconStru_atlas);
		}else if(obj._proto._objType == objType._nstru && obj._structure != null && !obj._structure._sleep && obj._structure._showIcon){
			// An exit structure's icon is forced hidden while the game has ended, enemies remain,
			// or its hide event flag is set, so it shows only once every enemy is gone.
			if(!hide){
				// 다 죽으면 출구 보여주기
				if(SceneGame._game._appManager._isEndGame != 0 || SceneGame._game.GetEnemyCount() != 0 ||
					(obj._structure._chkHideIconFlag != 0 && SceneControl._control.ChkEventFlag(obj._structure._chkHideIconFlag)))	// 해당 이벤트 완료시 숨기기
					hide = true;
			}
			UpdateCharIconSM(obj, obj._iconNavi, x, y, hide, false);
		}
	}

	/// <summary>
	/// Edge indicator for an off-screen character. The icon fades in at 4 times the delta time
	/// while the character is alive, not hidden and beyond the screen by more than cmp. It fades
	/// out otherwise and is hidden at alpha 0.
	/// </summary>
	public void UpdateCharIcon(charBase obj, float x, float y, bool hide, AtlasSpriteEle atlas)
	{
		if(!uim._this.GetCamera().IsOn()){
			obj._iconObj.SetActive(false);
			return;
		}

		float	sw = UIElement._screenW * uim._this._camRect.width;
		float	sh = UIElement._screenH * uim._this._camRect.height;
		float	atW = atlas._width * 0.5f;
		float	atH = atlas._height * 0.5f;
		float	cmp = atH + 2;
		if(cmp < _iconCorner1) cmp = _iconCorner1;

		if(!hide && !obj._isDeath && (x + cmp < 0 || x - cmp > sw || y + cmp < 0 || y - cmp > sh)){
			if(obj._navIconAlpha < 1f){
				obj._navIconAlpha += obj.getDeltaTime() * 4f;
				if(obj._navIconAlpha > 1f)
					obj._navIconAlpha = 1f;
			}
		}else{
			if(obj._navIconAlpha > 0){
				obj._navIconAlpha -= obj.getDeltaTime() * 4f;
				if(obj._navIconAlpha < 0f)
					obj._navIconAlpha = 0f;
			}
		}

		if(obj._navIconAlpha <= 0){
			obj._iconObj.SetActive(false);
			return;
		}

		float	cx = UIElement._screenCX;
		float	cy = UIElement._screenCY;
		// Projects the direction from screen center onto the edge, with y growing downward. The
		// angle from up is folded into 0 to 90. d3 is where the ray meets the top or bottom edge,
		// or the target's own row when that is nearer; past cx, the side edge is used. For 800×600
		// and target (1400, 0): angle ≈ 73.3 and d3 ≈ 1000, so the side branch gives nx 800 and ny
		// 300 - 120 = 180.
		float	angle = Vector2.Angle(Vector2.up, new Vector2((x - cx), (y - cy)));
		if(angle > 90f)
			angle = 180f - angle;
		float	angle3 = 90 - angle;
		float	nx, ny;
		float	b = Mathf.Abs(y - cy);
		float	s = cy;
		if(cy > b) s = b;
		float	d3 = s / Mathf.Tan(angle3 * Mathf.Deg2Rad);
		if(d3 < cx){
			if(x < cx)
				d3 = -d3;
			nx = cx + d3;
			ny = 0;
			if(s != cy)	// b
				ny = y;
			else if(y > cy)
				ny = sh;
		}else{
			angle = 90f - angle;
			angle3 = 90 - angle;
			b = Mathf.Abs(x - cx);
			s = cx;
			if(cx > b) s = b;
			d3 = s / Mathf.Tan(angle3 * Mathf.Deg2Rad);
			if(y < cy)
				d3 = -d3;
			nx = 0;
			if(s != cx)	// b
				nx = x;
			else if(x > cx)
				nx = sw;
			ny = cy + d3;
		}

		// Clamping by cmp keeps the whole icon on screen; SetPS then offsets by half the icon's
		// size so nx, ny is its center.
		if(nx < cmp)	nx = cmp;
		else if(nx > (sw - cmp))	nx = sw - cmp;
		if(ny < cmp)	ny = cmp;
		else if(ny > (sh - cmp))	ny = sh - cmp;

		gu._tmpC = gu._colorWhite;
		gu._tmpC.a = obj._navIconAlpha;
		atlas.SetPS(obj._iconObj, 100, nx - atW, ny - atH, gu._tmpC);
	}

	/// <summary>
	/// Player version that draws a name, a level and an HP ring over the class icon, and nothing
	/// until the name render texture exists. When the camera is off or the bar timer has run out,
	/// every part hides and _camDisabled is set. The next call only clears that flag, so drawing
	/// resumes one call later.
	/// </summary>
	public void UpdatePlayerIcon(charBase obj, float x, float y, bool hide, AtlasSpriteEle atlas, AtlasSpriteEle atlasHP, AtlasSpriteEle atlasHPD)
	{
		oPlayerInfo	dParam = obj._oPlayerDraw;
		if(dParam._nameRT._rt == null || !dParam._nameRT._rt.IsCreated()) return;

		if(!uim._this.GetCamera().IsOn() || obj._showDmgBar <= 0){
			dParam._camDisabled = true;
			obj._iconObj.SetActive(false);
			dParam._statHP.SetActive(false);
			dParam._statHPD.SetActive(false);
			dParam._statName.SetActive(false);
			for(int lp = 0, cnt = dParam._statLV.Length; lp < cnt; lp++)
				dParam._statLV[lp].SetActive(false);
			return;
		}

		if(dParam._camDisabled){
			dParam._camDisabled = false;
			return;
		}

		// Each player gets a block of ten sort orders, 200 + index × 10, and every drawn part
		// takes the next one; index 3 starts at 230.
		int	order = SceneGame._game.GetCharDisplaySortIdx(obj._charID);
		order = 200 + order * 10;

		float	sw = UIElement._screenW * uim._this._camRect.width;
		float	sh = UIElement._screenH * uim._this._camRect.height;
		float	atW = atlas._width * 0.5f;
		float	atH = atlas._height * 0.5f;
		float	cmp = atH + 2;
		if(cmp < _iconCorner2) cmp = _iconCorner2;

		if(!hide && !obj._isDeath && (x + cmp < 0 || x - cmp > sw || y + cmp < 0 || y - cmp > sh)){
			if(obj._navIconAlpha < 1f){
				obj._navIconAlpha += obj.getDeltaTime() * 4f;
				if(obj._navIconAlpha > 1f)
					obj._navIconAlpha = 1f;
			}
		}else{
			if(obj._navIconAlpha > 0){
				obj._navIconAlpha -= obj.getDeltaTime() * 4f;
				if(obj._navIconAlpha < 0f)
					obj._navIconAlpha = 0f;
			}
		}

		// For a character out of view, the icon alpha follows the bar timer, capped at 1. A dead
		// character that is off-screen or out of view uses the bar alpha instead.
		if(!obj.IsVisible() && obj._showDmgBar != float.MaxValue){
			obj._navIconAlpha = obj._showDmgBar;
			if(obj._navIconAlpha > 1f)
				obj._navIconAlpha = 1f;
		}

		// 죽어있을때
		if(obj._isDeath){
			if(!obj.IsVisible() || (obj._sCX < 0 || obj._sCX >= UIElement._screenW || obj._sCY < 0 || obj._sCY >= UIElement._screenH))
				obj._navIconAlpha = obj._showDmgAlpha;
		}

		// Unlike UpdateCharIcon, this does not return at zero alpha, so the name and level below
		// can still draw.
		if(obj._navIconAlpha <= 0){
			obj._iconObj.SetActive(false);
			dParam._statHP.SetActive(false);
			dParam._statHPD.SetActive(false);
		}

		float	cx = UIElement._screenCX;
		float	cy = UIElement._screenCY;
		float	angle = Vector2.Angle(Vector2.up, new Vector2((x - cx), (y - cy)));
		if(angle > 90f)
			angle = 180f - angle;
		float	angle3 = 90 - angle;
		float	nx, ny;
		float	b = Mathf.Abs(y - cy);
		float	s = cy;
		if(cy > b) s = b;
		float	d3 = s / Mathf.Tan(angle3 * Mathf.Deg2Rad);
		if(d3 < cx){
			if(x < cx)
				d3 = -d3;
			nx = cx + d3;
			ny = 0;
			if(s != cy)	// b
				ny = y;
			else if(y > cy)
				ny = sh;
		}else{
			angle = 90f - angle;
			angle3 = 90 - angle;
			b = Mathf.Abs(x - cx);
			s = cx;
			if(cx > b) s = b;
			d3 = s / Mathf.Tan(angle3 * Mathf.Deg2Rad);
			if(y < cy)
				d3 = -d3;
			nx = 0;
			if(s != cx)	// b
				nx = x;
			else if(x > cx)
				nx = sw;
			ny = cy + d3;
		}

		if(nx < cmp)	nx = cmp;
		else if(nx > (sw - cmp))	nx = sw - cmp;
		if(ny < cmp)	ny = cmp;
		else if(ny > (sh - cmp))	ny = sh - cmp;

		gu._tmpC = gu._colorWhite;
		gu._tmpC.a = obj._navIconAlpha;
		if(obj._navIconAlpha > 0){
			atlas.SetPS(obj._iconObj, order++, nx - atW, ny - atH, gu._tmpC, false);
		}

		stat_1	stat = obj._stat1;
		// Rings are drawn by setting the material's _CoolTimeValue to 1 minus an HP ratio. The
		// trailing ring uses _curAniHP1 in type 1, or else _curAniHP3 faded by _showCurDmg, and
		// the shared alpha is restored afterwards. The main ring uses _curAniHP2.
		if(stat._curAniHPType == 1){
			if(obj._navIconAlpha > 0 && stat._curAniHP1 > 0 && stat._curAniHP1 > stat._curAniHP2){
				atlasHPD.SetPS(dParam._statHPD, order++, nx - atW, ny - atH, gu._tmpC, false);
				dParam._statHPD.renderer.material.SetFloat("_CoolTimeValue", 1 - stat._curAniHP1);
			}else{
				dParam._statHPD.SetActive(false);
			}
		}else{
			if(obj._navIconAlpha > 0 && stat._curAniHP3 > 0 && obj._showCurDmg > 0){
				gu._tmpC.a *= obj._showCurDmg < 1f ? obj._showCurDmg : 1;
				atlasHPD.SetPS(dParam._statHPD, order++, nx - atW, ny - atH, gu._tmpC, false);
				dParam._statHPD.renderer.material.SetFloat("_CoolTimeValue", 1 - stat._curAniHP3);
				gu._tmpC.a = obj._navIconAlpha;
			}else{
				dParam._statHPD.SetActive(false);
			}
		}

		if(obj._navIconAlpha > 0 && stat._curAniHP2 > 0){
			atlasHP.SetPS(dParam._statHP, order++, nx - atW, ny - atH, gu._tmpC, false);
			dParam._statHP.renderer.material.SetFloat("_CoolTimeValue", 1 - stat._curAniHP2);
		}else{
			dParam._statHP.SetActive(false);
		}

		// ltp moves the icon from the edge onto the character. It grows when the character is
		// visible and the icon has faded to 0.3 or less, or when it lies dead on screen. _curPos
		// then rises by 5 times the UI delta, eased by gu.LerpSinI, and nx, ny lerp toward _sX,
		// _sY; otherwise _curPos drops straight to 0.
		float	ltp = 0;
		if(obj.IsVisible() && (obj._navIconAlpha <= 0.3f || obj._isDeath && (obj._sCX >= 0 && obj._sCX < UIElement._screenW && obj._sCY >= 0 && obj._sCY < UIElement._screenH))){
			if(dParam._curPos < 1f){
				dParam._curPos += gu._uiDeltaTime2 * 5f;
				if(dParam._curPos > 1f)
					dParam._curPos = 1f;
				ltp = gu.LerpSinI(dParam._curPos);
			}else
				ltp = 1f;
		}else
			dParam._curPos = 0;

		if(ltp > 0){
			nx = Mathf.Lerp(nx, obj._sX, ltp);
			ny = Mathf.Lerp(ny, obj._sY, ltp);
		}

		// Name and level draw only when the final point is on screen. Their alpha is the icon
		// alpha when hidden and the bar alpha when dead or on screen. Otherwise it is 1, or the
		// bar timer when that is below 1.
		if(nx >= 0 && nx < UIElement._screenW && ny >= 0 && ny < UIElement._screenH){
			if(hide)
				gu._tmpC.a = obj._navIconAlpha;
			else{
				if(obj._isDeath || (obj.IsVisible() && obj._sCX >= 0 && obj._sCX < UIElement._screenW && obj._sCY >= 0 && obj._sCY < UIElement._screenH))
					gu._tmpC.a = obj._showDmgAlpha;
				else if(!obj._isDeath){
					gu._tmpC.a = 1f;
					if(obj._showDmgBar < 1f)
						gu._tmpC.a = obj._showDmgBar;
				}
			}

			dParam._statName._meshSprite.SetPS(gu._mtrlUI1, dParam._nameRT._rt, order++, nx - Mathf.Lerp(dParam._nameX1, dParam._nameX2, ltp), -(ny + Mathf.Lerp(dParam._nameY1, dParam._nameY2, ltp)), dParam._nameRT._rt.width, dParam._nameRT._rt.height, gu._tmpC, false);

			// 렙 바뀌어도 텍스처 바꾸는거 말고 숫자만 바꾸는거로 수정
			int	curSpr = 0;
			// Level digits use scale 0.42 and the level atlas. They are centered (align 0) while
			// the icon moves and right-aligned (align -1) once ltp reaches 1, with offsets lerped
			// by the same ltp.
			DrawNumberLevel(dParam._statLV, ref curSpr, order++, obj._stat1._level.ToString(), nx - Mathf.Lerp(dParam._levelX1, dParam._levelX2, ltp), ny + Mathf.Lerp(dParam._levelY1, dParam._levelY2, ltp), 0.42f, gu._tmpC, ltp != 1 ? 0 : -1);
		}
	}

	/// <summary>
	/// Moves a wayNavi object instead of a sprite. With smooth, the navigator gets the character
	/// and, when not hidden, _showSmooth 1, which skips the color write below. type 0 fades like
	/// UpdateCharIcon. type 1 is a talk icon that fades out when no unshown talk message is
	/// pending, or when the character is alive, not hidden and off-screen. Other types show without
	/// fading.
	/// </summary>
	public void UpdateCharIconSM(charBase obj, wayNavi iconNavi, float x, float y, bool hide, bool smooth, int type = 0)
	{
		if(smooth){
			iconNavi._obj = obj;
			if(!hide)	iconNavi._showSmooth = 1;
		}

		if(!uim._this.GetCamera().IsOn()){
			iconNavi.SetShow(false, false);
			return;
		}

		float	sw = UIElement._screenW * uim._this._camRect.width;
		float	sh = UIElement._screenH * uim._this._camRect.height;
		// cmp is the navigator's _iconPos times UIElement._UIscale and serves as the off-screen
		// margin and edge clamp.
		float	cmp = iconNavi._iconPos * UIElement._UIscale;
		if(type == 0){
			if(!hide && !obj._isDeath && (x + cmp < 0 || x - cmp > sw || y + cmp < 0 || y - cmp > sh)){
				if(obj._navIconAlpha < 1f){
					obj._navIconAlpha += obj.getDeltaTime() * 4f;
					if(obj._navIconAlpha > 1f)
						obj._navIconAlpha = 1f;
				}
			}else{
				if(obj._navIconAlpha > 0){
					obj._navIconAlpha -= obj.getDeltaTime() * 4f;
					if(obj._navIconAlpha < 0f)
						obj._navIconAlpha = 0f;
				}
			}

			if(obj._navIconAlpha <= 0){
				iconNavi.SetShow(false, false);
				return;
			}
		}else if(type == 1){
			if(obj._curTalkMsg == null || obj._curTalkMsg._isShow || obj._curTalkMsg._event != charMessageType.talk
				|| (!hide && !obj._isDeath && (x + cmp < 0 || x - cmp > sw || y + cmp < 0 || y - cmp > sh))){
				if(obj._talkIconAlpha > 0){
					obj._talkIconAlpha -= obj.getDeltaTime() * 4f;
					if(obj._talkIconAlpha < 0f)
						obj._talkIconAlpha = 0f;
				}
			}else{
				if(obj._talkIconAlpha < 1f){
					obj._talkIconAlpha += obj.getDeltaTime() * 4f;
					if(obj._talkIconAlpha > 1f)
						obj._talkIconAlpha = 1f;
				}
			}

			if(obj._talkIconAlpha <= 0){
				iconNavi.SetShow(false, false);
				return;
			}
		}

		float	cx = UIElement._screenCX;
		float	cy = UIElement._screenCY;
		float	angle = Vector2.Angle(Vector2.up, new Vector2((x - cx), (y - cy)));
		if(angle > 90f)
			angle = 180f - angle;
		float	angle3 = 90 - angle;
		float	nx, ny;
		float	b = Mathf.Abs(y - cy);
		float	s = cy;
		if(cy > b) s = b;
		float	d3 = s / Mathf.Tan(angle3 * Mathf.Deg2Rad);
		if(d3 < cx){
			if(x < cx)
				d3 = -d3;
			nx = cx + d3;
			ny = 0;
			if(s != cy)	// b
				ny = y;
			else if(y > cy)
				ny = sh;
		}else{
			angle = 90f - angle;
			angle3 = 90 - angle;
			b = Mathf.Abs(x - cx);
			s = cx;
			if(cx > b) s = b;
			d3 = s / Mathf.Tan(angle3 * Mathf.Deg2Rad);
			if(y < cy)
				d3 = -d3;
			nx = 0;
			if(s != cx)	// b
				nx = x;
			else if(x > cx)
				nx = sw;
			ny = cy + d3;
		}

		if(nx < cmp)	nx = cmp;
		else if(nx > (sw - cmp))	nx = sw - cmp;
		if(ny < cmp)	ny = cmp;
		else if(ny > (sh - cmp))	ny = sh - cmp;

		// The navigator is placed in world space with y negated and z fixed at -300.
		gu._tmpV3.x = nx;
		gu._tmpV3.y = -ny;
		gu._tmpV3.z = -300f;
		iconNavi.transform.position = gu._tmpV3;

		// When _showSmooth is 0, the alpha of the chosen fade value is written to the color of
		// every material on the navigator.
		if(iconNavi._showSmooth == 0){
			gu._tmpC = gu._colorWhite;
			if(type == 0)
				gu._tmpC.a = obj._navIconAlpha;
			else if(type == 1)
				gu._tmpC.a = obj._talkIconAlpha;
			foreach(var m in iconNavi.renderer.materials)
				m.color = gu._tmpC;
		}

		iconNavi.SetShow(true, false);
	}

	/// <summary>
	/// Status mark above a character: stat 1 uses the app-pause icon and stat 2 the bad-connection
	/// icon, drawn at order 400, centered horizontally with the bottom at y. Other stat values
	/// leave _statObj as it was. An invisible character or a camera that is off hides it.
	/// </summary>
	public void UpdateCharStat(charBase obj, float x, float y, int stat, Color color)
	{
		if(!obj.IsVisible() || !uim._this.GetCamera().IsOn()){
			obj._statObj.SetActive(false);
			return;
		}
		if(stat == 1){
			_iconStat01_atlas.SetPS(obj._statObj, 400, x - _iconStat01_atlas._width * 0.5f, y - _iconStat01_atlas._height, color, true);
		}else if(stat == 2){
			_iconStat02_atlas.SetPS(obj._statObj, 400, x - _iconStat02_atlas._width * 0.5f, y - _iconStat02_atlas._height, color, true);
		}
	}
}
