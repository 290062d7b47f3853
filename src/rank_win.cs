/*
 * A full-screen ranking window with tab buttons and two rank_slot lists. Awake loads or scales
 * layout values and fetches the insignia and class textures that rows read. Start hides the lobby
 * and plant scenes, swaps the camera background and shows the slot for the current tab. Update
 * builds the player's own rank texts, drives both slots' loading after a first-frame setup, and
 * applies tab changes queued by Press_Tab. Closing restores the background and, unless the
 * inventory is open, the hidden scenes.
 */
using UnityEngine;

public class rank_win : WinBaseGUI
{
	/// <summary>
	/// When set, rank_slot rows are added in batches from each slot's Update.
	/// </summary>
	public		static bool	_deferredLoad = false;

	public const float _loadingInterval = 0.0f;
	public const int _loadingCount = 5;
	public const int _hideTabLoadCount = 10;

	public		static	float	_showRankNewIcon = 0;
	public		static	float[]		_showNewIcon = new float[3];
	/// <summary>
	/// The flag is raised to float.MaxValue only when there is no lobby or the lobby has no rank
	/// window.
	/// </summary>
	public		static void ShowNewIconOnTab( rankData item ){
		if (scene_lobby._this == null || scene_lobby._this._winRank == null) 
			_showRankNewIcon = float.MaxValue;
	}

	private	rank_btn_tab[]		_tabs;
	
	public	int		_fontSize1;
	public	int		_fontSize2;
	public	int		_fontSize3;
	public	float	_textPosX;
	public	float	_scorePosX;

	public	float	_textShadowX1;
	public	float	_textShadowY1;
	public	float	_textShadowX2;
	public	float	_textShadowY2;
	public	float	_textShadowX3;
	public	float	_textShadowY3;
	
	public	float	_textGoldX;
	public	float	_textGoldY;
	
	public	Texture	_solidBG;
	public	Texture	_itemBlend;

	public	bundleEleName	_solidBGName;
	public	bundleEleName	_itemBlendName;

	public	float	_solidH1;
	public	float	_solidH2;
	public	float	_solidH3;
	public	float	_solidH4;

	public	float	_iconAX;
	public	float	_iconAY;
	public	float	_classAX;

	public	float	_arrowP;
	[System.NonSerialized]
	public	texResolution	_texArrowU;
	[System.NonSerialized]
	public	texResolution	_texArrowD;

	[System.NonSerialized]
	public	texResolution[] _insignia;
	public	float[]		_itemAY;
	public	int[]		_itemFont;
	[System.NonSerialized]
	public	texResolution[] _texClass;
	public	Vector2[]	_levelPos;
	public	Vector2[]	_riseFallPos;

	public	float[]		_classScale;
	[System.NonSerialized]
	public  float       _rankY1;
	[System.NonSerialized]
	public  float       _rankY2;
	public	float		_itemScaleLessTen = 0.7f;
	
	[System.NonSerialized]
	public long	[] _equipAvatarParts = new long[ 8 ];
	
	public	rank_slot	_rank1;
	public	rank_slot	_rank2;

	private bool _firstUpdate;
	
	void Awake()
	{
		// A texture is loaded from its bundle when bundle loading is on or none was assigned, and
		// only if its name is valid.
		if( _isBundleLoad || _solidBG == null )
		{
			if( _solidBGName != null && _solidBGName.IsValid() )
				_solidBG = (Texture) wwwManager.Load( _solidBGName.GetBundle( _defBundle ), _solidBGName._name, wwwLoadType.Texture );
		}
		if( _isBundleLoad || _itemBlend == null )
		{
			if( _itemBlendName != null && _itemBlendName.IsValid() )
				_itemBlend = (Texture) wwwManager.Load( _itemBlendName.GetBundle( _defBundle ), _itemBlendName._name, wwwLoadType.Texture );
		}
		
		// The window covers the whole screen. Its size comes from the screen and is not passed
		// through GetUIScale.
		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH;
		if( SetCurUIScale() )
		{
			_fontSize1 = GetUIScale( _fontSize1 );
			_fontSize2 = GetUIScale( _fontSize2 );
			_fontSize3 = GetUIScale( _fontSize3 );

			_textShadowX1 = GetUIScale( _textShadowX1 );
			_textShadowY1 = GetUIScale( _textShadowY1 );
			_textShadowX2 = GetUIScale( _textShadowX2 );
			_textShadowY2 = GetUIScale( _textShadowY2 );
			_textShadowX3 = GetUIScale( _textShadowX3 );
			_textShadowY3 = GetUIScale( _textShadowY3 );
			
			_textGoldX = GetUIScale( _textGoldX );
			_textGoldY = GetUIScale( _textGoldY );
			
			_solidH1 = GetUIScale( _solidH1 );
			_solidH2 = GetUIScale( _solidH2 );
			_solidH3 = GetUIScale( _solidH3 );
			_solidH4 = GetUIScale( _solidH4 );
			
			_iconAX = GetUIScale( _iconAX );
			_iconAY = GetUIScale( _iconAY );
			_classAX = GetUIScale( _classAX );
			
			_arrowP = GetUIScale ( _arrowP );
			
			for (int i=0; i<_itemAY.Length; i++)
				_itemAY [i] = GetUIScale ( _itemAY [i] );
			for (int i=0; i<_itemFont.Length; i++)
				_itemFont [i] = GetUIScale ( _itemFont [i] );
			for (int i=0; i<_levelPos.Length; i++) {
				_levelPos [i].x = GetUIScale ( _levelPos [i].x );
				_levelPos [i].y = GetUIScale ( _levelPos [i].y );
			}
			for (int i=0; i<_riseFallPos.Length; i++) {
				_riseFallPos [i].x = GetUIScale ( _riseFallPos [i].x );
				_riseFallPos [i].y = GetUIScale ( _riseFallPos [i].y );
			}
		}
		// Rank numbers are lifted by half the height of the first _num02 glyph, truncated to an
		// integer. For ranks 10 and beyond the height is first scaled by _itemScaleLessTen, so a
		// 40-pixel glyph gives -20, or -14 at 0.7.
		_rankY1 = (int)(UIManagerGame._this._num02[0]._th * -0.5f);
		_rankY2 = (int)(_itemScaleLessTen * UIManagerGame._this._num02[0]._th *  -0.5f);
		_texArrowU = TextureResolutionManager.GetTexRes (texResType.iconArrowUP);
		_texArrowD = TextureResolutionManager.GetTexRes (texResType.iconArrowDN);
		_insignia = new texResolution[3];
		_insignia [0] = TextureResolutionManager.GetTexRes (texResType.iconTop1);
		_insignia [1] = TextureResolutionManager.GetTexRes (texResType.iconTop2);
		_insignia [2] = TextureResolutionManager.GetTexRes (texResType.iconTop3);
		// Class icons are indexed by _class - 1, and slots 0 and 1 are set here.
		_texClass = new texResolution[4];
		_texClass [0] = TextureResolutionManager.GetTexRes(texResType.iconClass1_1);
		_texClass [1] = TextureResolutionManager.GetTexRes(texResType.iconClass2_1);
		
		SetDrawStFunc (new DrawStFunc (DrawBGItem));
		
		UIManagerGame._this.CreateWin_FadeIn( gu._colorBlack, UILayer.keepLayer, 2.5f );
		
		_showRankNewIcon = 0;
	}

	void	Start(){
		Init_WinBaseGUI (false, true);

		uim._this.ControlBtnHideVolumeDown(true, true);
		if(scene_lobby._this != null) scene_lobby._this.SetShow( false );
		if(ScenePlant._plant != null) ScenePlant._plant.SetShow( false );
		
		_tabs = (rank_btn_tab[])GetComponentsInChildren<rank_btn_tab>();
		
		_saveColor = Camera.main.backgroundColor;
		Camera.main.backgroundColor = UIManagerGame._this._bgColorRank;
		
		// Both slots start hidden, and only the one for tab 1 or 2 is shown. Tab 0 shows neither
		// list and draws the background item instead.
		_rank1._Show = _rank2._Show = false;
		if( _curTab == 1 ){
			_rank1._Show = true;
		}else if( _curTab == 2 ){
			_rank2._Show = true;
		}
		
		_drawItem = _curTab == 0 ? true : false;

	}
	
	private int _curTab;
	private bool _changeTab = false;
	
	/// <summary>
	/// Runs once, on the first frame after deferred drawing ends.
	/// </summary>
	void FirstUpdate()
	{
		// pay window close
		if( UIManagerGame._this._winGameResult != null )
			UIManagerGame._this._winGameResult.SetShow( false );

		BtnBase.AButtonSetLayerAndSort ();
		
		_rank1._Show = _rank2._Show = true;
		BtnBase.AButtonUpdate( false );
		
		_tabs[ _curTab ].Pressed( false );
		
		UpdateChild( false );
	}

	bool _loadString;
	string	_s_my1;
	string	_s_my2;
	void Update(){

		// Rank texts are built once and again after a device reset. Rank 0 uses rank_msg_5 and
		// ranks 1 to 3 have their own texts. Any other rank is formatted into rank_msg_4, so rank
		// 7 becomes that text with 7 inserted.
		if( !_loadString || uim._resetDependentDevice ){
			_loadString = true;

			if( netPeer._this._myRank1 == 0 ) _s_my1 = LanguageManager.getText( "rank_msg_5", true );
			else if( netPeer._this._myRank1 == 1 ) _s_my1 = LanguageManager.getText( "rank_msg_1", true );
			else if( netPeer._this._myRank1 == 2 ) _s_my1 = LanguageManager.getText( "rank_msg_2", true );
			else if( netPeer._this._myRank1 == 3 ) _s_my1 = LanguageManager.getText( "rank_msg_3", true );
			else _s_my1 = string.Format( LanguageManager.getText( "rank_msg_4", true ), netPeer._this._myRank1 );

			if( netPeer._this._myRank2 == 0 ) _s_my2 = LanguageManager.getText( "rank_msg_5", true );
			else if( netPeer._this._myRank2 == 1 ) _s_my2 = LanguageManager.getText( "rank_msg_1", true );
			else if( netPeer._this._myRank2 == 2 ) _s_my2 = LanguageManager.getText( "rank_msg_2", true );
			else if( netPeer._this._myRank2 == 3 ) _s_my2 = LanguageManager.getText( "rank_msg_3", true );
			else _s_my2 = string.Format( LanguageManager.getText( "rank_msg_4", true ), netPeer._this._myRank2 );
			
		}
		// skip the first frame drawing in scrollable window.
		if( _deferredDrawCount > 0 )
			return;


		// Slot loading is driven from the second handled frame onward; the first runs FirstUpdate
		// instead.
		if( !_firstUpdate ){
			_firstUpdate = true;
			FirstUpdate();
		}else{
			_rank1.Update();
			_rank2.Update();
		}

		// While the window is open, any help window is marked to hide the game UI and closed at
		// once.
		if( !_IsStClose && (_deferredDrawCount == 0) ){
			if( UIManagerGame._this._winGameHelp ){
				UIManagerGame._this._winGameHelp._hideGameUI = true;
				UIManagerGame._this._winGameHelp.ImmCloseWin();
			}
		}
		
		// A tab change from Press_Tab is applied here. Slot objects are activated to match their
		// _Show flags, then buttons are re-sorted, children repositioned and buttons updated.
		if( _changeTab ){
			_changeTab = false;
			
			_rank1.SetActiveRecursively( _rank1._Show );
			_rank2.SetActiveRecursively( _rank2._Show );
			
			BtnBase.AButtonSetLayerAndSort();
			PosUpdateChild();
			BtnBase.AButtonUpdate( false );
		}
	}
	
	void LateUpdate()
	{
	}
	
	public override void CloseWinImm()
	{
		Camera.main.backgroundColor = _saveColor;

		base.CloseWinImm ();
	}
	
	public override void CloseWin()
	{
		_CloseWin();
		
		// Scenes and volume controls come back only when no inventory window is open. If a result
		// window exists, it is shown again and the volume raised instead of the control buttons.
		if (UIManagerGame._this._winGameInven == null) {
			if (scene_lobby._this != null)
				scene_lobby._this.SetShow (true);
			if (ScenePlant._plant != null)
				ScenePlant._plant.SetShow (true);
			if (UIManagerGame._this._winGameResult != null) {
				UIManagerGame._this._winGameResult.SetShow (true);
				uim._this.VolumeUp (true);
			} else {
				uim._this.ControlBtnShowVolumeUp (true, true);
			}
		}
		
		// Closing also frees unused assets and forces a full garbage collection, waiting for
		// finalizers.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}
	
	private void FadeOutEnd()
	{
		UIManagerGame._this.CreateWin_FadeIn( gu._colorBlack, UILayer.keepLayer, 5.5f );
	}
	
	public void CloseWinFadeOut()
	{
		UIManagerGame._this.CreateWin_FadeOut ( gu._colorBlack, UILayer.keepLayer, this, FadeOutEnd, 6.0f );
	}
	
	public void Press_Tab( rank_btn_tab press )
	{
		// Every other tab is reset to normal. The pressed tab's index becomes _curTab, or -1 if it
		// is not among _tabs.
		foreach( rank_btn_tab curBtn in _tabs ){
			if( curBtn != press ){
				curBtn.SetCoStat( BtnStat.BtnStat_N );
				curBtn.ButtonUpdate( true );
			}
		}

		int tabIndex = -1;
		for (int i = 0, count = _tabs.Length; i < count; ++i ) {
			if( _tabs[i] == press ) {
				tabIndex = i;
				break;
			}
		}
		_curTab = tabIndex;
		
		// Both slots stop hiding, and only the chosen list is marked shown with its scroll bar
		// visible. Activation waits for the next Update.
		_rank1.StopHide ();
		_rank2.StopHide ();
		if (_curTab == 1) {
			_rank1._Show = true;
			_rank1.GetComponent<ScrollBarBase> ().ShowScrollBar ();
		} else if (_curTab == 2) {
			_rank2._Show = true;
			_rank2.GetComponent<ScrollBarBase> ().ShowScrollBar ();
		}
		
		_changeTab = true;
	}
	
	
	private bool	_drawItem;
	private Color	_saveColor;
	
	void DrawBGItem( bool Draw )
	{
		if( Draw == false ){
			return;
		}
		
		// The background panel and the two own-rank texts are drawn only while tab 0 is current.
		if( _drawItem == false )
			return;
		
		// draw start
		if( Draw && _blendType != uiBlendType.None )
		{
			if( _blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail )
			{
				if( _detailSpdX != 0 ) _detailTileX -= gu._uiDeltaTime * _detailSpdX;
				if( _detailSpdY != 0 ) _detailTileY += gu._uiDeltaTime * _detailSpdY;
			}
			
			gu.SetUIBlendType( _blendType, _texBlend, _texLightMap, _texDetailMap, _CurPS.x, _CurPS.y, _detailTileS, _detailTileX, _detailTileY );
		}
		
		// draw bgItem : texture blend
		gu.DrawTexture( this, _solidBG, _rank1._CurPS.x, _rank1._CurPS.y, 
		               _rank1._CurPS.width, _rank1._CurPS.height, _CurColor, false, _UsingViewport );
		
		// draw end
		if( Draw && _blendType != uiBlendType.None ){
			gu._setMtrlUI = null;
		}

		// The window rect is split in half. The first rank text is centered in the left half, and
		// the second in the right after x is shifted by one half width.
		gu._tmpR = _CurPS;
		gu._tmpR.width *= 0.5f;
		gu.DrawTextShadow( _s_my1, gu._tmpR, 
		                  0, 0, _fontSize3, 
		                  TextAnchor.MiddleCenter, gu._colorWhite, false, false, false, FontStyle.Normal );

		gu._tmpR.x += gu._tmpR.width;
		gu.DrawTextShadow( _s_my2, gu._tmpR, 
		                  0, 0, _fontSize3, 
		                  TextAnchor.MiddleCenter, gu._colorWhite, false, false, false, FontStyle.Normal );
	}
	
	public void DrawWinItem( bool Draw )
	{
		if (Draw == false) {
			return;
		}

		_drawItem = _curTab == 0 ? true : false;
	}

}
