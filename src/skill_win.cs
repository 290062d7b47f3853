/*
 * Skill window that hides the lobby and plant scenes and both cameras, then lists the current
 * character's active and passive skills in the _attack and _passive slots. It restores all of this
 * on close. Awake scales layout values, loads textures and builds the skill arrays, and Start
 * hides the other scenes and saves camera state. The first Update after deferred drawing ends runs
 * FirstUpdate, which restores the tab and scroll positions that CloseWin saved in static fields.
 * Tab presses only set _changeTab, the next Update applies them, and up to three skill_info popups
 * stack in _listSkillInfo, layered each LateUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class skill_win : WinBaseGUI {
	public const float _loadingInterval = 0f;	//	n초에 한개씩 로딩한다.
	public const int _loadingCount = 5;

	/// <summary>
	/// Also used in LateUpdate as the layer offset between a skill_info popup and its slot.
	/// </summary>
	public const int _hideTabLoadCount = 10;

	#region	// static variable
	/// <summary>
	/// Set to float.MaxValue by ShowNewIconOnTab when no skill window exists, and reset to 0 in
	/// Awake.
	/// </summary>
	public static float _showSkillNewIcon;

	public static bool _deferredLoad = false;
	public static float[] _showNewIcon = new float[2];

	/// <summary>
	/// Static so the tab and both slots' scroll offsets survive between openings of the window;
	/// CloseWin writes them and FirstUpdate reads them.
	/// </summary>
	public static int _prevTab;
	public static Vector2 _prevProgress;
	public static Vector2 _prevComplete;
	#endregion

	[NonSerialized]
	public skill_btn_tab[] _tabs;
	[NonSerialized]
	public itemData _goSkill;	// 전투중 클릭했을 때 해당 스킬을 선택해서 보여준다.

	public float _skillInfoHeight;	// 업그레이드 정보창 높이.
	public int _fontSize1;
	public int _fontSize2;
	public float _textGoldX;
	public float _textGoldY;
	public float _descX1;
	public float _descY1;
	public float _nX;
	public float _nY;
	public float _ndX;
	public float _ndY;

	public Texture _iconBG;
	public Texture _solidBG;
	public Texture _solidBGFocus;
	
	public bundleEleName _iconBGName;
	public bundleEleName _solidBGName;
	public bundleEleName _solidBGFocusName;

	public float _solidH;
	public float _iconAX;
	public float _iconAY;

	public float _barX;
	public float _barY;
	public float _barW;
	public float _barH;

	public skill_slot _attack;
	public skill_slot _passive;

	public skill_info _prefabSkillInfo;

	[NonSerialized]
	public List<skill_info> _listSkillInfo = new List<skill_info>();

	private bool	_saveActiveCamera1;
	private bool	_saveActiveCamera2;
	private bool	_firstUpdate;
	[NonSerialized]
	public int	_curTab;
	private bool	_changeTab;
	private Color	_saveColor;
	[NonSerialized]
	public skill_slot_btn	_curSkillSlotBtn;
	[NonSerialized]
	public bool		_skillInfoAnim;
	[NonSerialized]
	public protoItem[] _protoActiveSkill;
	[NonSerialized]
	public protoItem[] _protoPassiveSkill;
	/// <summary>
	/// Phase in the range 0 to 1 that drives the pulsing _highLightScale in Update.
	/// </summary>
	private float	_highLightAdvTime;
	[NonSerialized]
	public Vector3	_highLightScale;

	private bool _loadString;
	private string _s_skillPoint;

	public float _skill_x;
	public float _skill_y1;
	public float _skill_y2;
	public float _skill_y3;

	[NonSerialized]
	public texResolution _skill_acc_bg;
	[NonSerialized]
	public texResolution _skill_acc_cur;
	[NonSerialized]
	public texResolution _skill_attA_bg;
	[NonSerialized]
	public texResolution _skill_attA_cur;
	[NonSerialized]
	public texResolution _skill_attD_bg;
	[NonSerialized]
	public texResolution _skill_attD_cur;
	[NonSerialized]
	public texResolution _skill_ct_bg;
	[NonSerialized]
	public texResolution _skill_ct_cur;
	[NonSerialized]
	public texResolution _skill_def_bg;
	[NonSerialized]
	public texResolution _skill_def_cur;
	[NonSerialized]
	public texResolution _skill_join_bg;
	[NonSerialized]
	public texResolution _skill_join_cur;
	[NonSerialized]
	public texResolution _skill_spd_bg;
	[NonSerialized]
	public texResolution _skill_spd_cur;
	[NonSerialized]
	public texResolution _skill_ca_bg;
	[NonSerialized]
	public texResolution _skill_ca_cur;
	[NonSerialized]
	public texResolution[] _skill_n = new texResolution[5];

	public static void ShowNewIconOnTab(itemData item)
	{
		// Only the case with no window records anything; when the window exists the call does
		// nothing further.
		if (item._proto == null) return;

		// 윈도우가 없으면 나중에 띄우도록 한다.
		if (UIManagerGame._this._winSkill == null)
		{
			_showSkillNewIcon = float.MaxValue;	
		}
	}

	public void CreateWin_skillInfo(int type, BtnBase btn)
	{
		if (_prefabSkillInfo == null) return;

		// Keeps at most three popups. With three already open, the oldest is closed and dropped
		// before the new one is added, so a fourth call leaves popups 2, 3 and 4.
		if (_listSkillInfo.Count > 2)
		{
			_listSkillInfo[0].CloseWin();
			_listSkillInfo.RemoveAt(0);
		}

		skill_info tmp = Instantiate(_prefabSkillInfo) as skill_info;
		// The popup sits directly under the _attack slot, with the same x and width, and
		// _skillInfoHeight as its height.
		tmp.Init(type, _attack._PosSize.x, _attack._PosSize.y + _attack._PosSize.height, _attack._PosSize.width, _skillInfoHeight, btn, this);

		_listSkillInfo.Add(tmp);
	}

	/// <summary>
	/// Scrolls the slot for tab idx so the item with protoID reaches the top. smooth 0 jumps there,
	/// -1 starts 200 scaled pixels further and animates in, and any other value only sets the
	/// target.
	/// </summary>
	public void GotoItemList(int idx, int protoID, int smooth)
	{
		// idx : 0 - 액티브, 1 - 패시브.
		foreach (skill_btn_tab tab in _tabs) {
			if (tab._idx != idx) continue;

			tab.Pressed(false);
			
			skill_slot skill = null; 
			if (idx == 0) skill = _attack;   
			if (idx == 1) skill = _passive;    
				
			foreach (BtnBase child in skill._child) {
				if (child._btnType != btnType.skill_slot_item) continue;

				skill_slot_item skillItem = child as skill_slot_item;
				if (skillItem._item._protoID == protoID) {
					float v = skillItem._PosSize.y + skill._Viewport.y;

					// Clamped so the view never scrolls past the slot's scroll limit.
					if (v > skill._LimitScrollV) {
						v = skill._LimitScrollV;
					}

					skill._SmoothPosSize.y = -v;
					if (smooth == 0) {
						skill._SmoothScrollV = skill._SmoothPosSize.y;
					} else if (smooth == -1) {
						skill._SmoothScrollV = skill._SmoothPosSize.y - 200f * UIElement._UIscale;
					}
					break;
				}					
			}
		}
	}

	/// <summary>
	/// Moves the selection to the next visible button in the same slot with the same type, the one
	/// with the smallest _idx above the current one. Nothing happens when nothing is selected or
	/// the selected _idx is above 4.
	/// </summary>
	public void SetNextLevelButton(itemData item)
	{
		if (_curSkillSlotBtn == null || _curSkillSlotBtn._idx > 4) return;

		skill_slot_btn btn = null;
		int minI = int.MaxValue;

		// 스킬 다음 레벨 버튼을  찾는다.
		foreach (BtnBase child in _child) {
			if (child._btnType != btnType.skill_slot_btn) continue;
			
			skill_slot_btn b = child as skill_slot_btn;
			if ( b.IsShow() && _curSkillSlotBtn._parent == b._parent && _curSkillSlotBtn._type == b._type
			    && _curSkillSlotBtn._idx < b._idx && b._idx < minI) {
				btn = b;
				minI = b._idx;
			}
		}
		
		// Cleared first, so a search that finds nothing leaves no selection.
		_curSkillSlotBtn = null;	// 강제.

		if (btn != null) {
			// Releases any button lock, then shows the found button as pressed right away by
			// calling its LateUpdate.
			BtnBase._lockButton = null;
			_curSkillSlotBtn = btn;
			btn._BtnStat = BtnStat.BtnStat_P1;
			btn.LateUpdate();	
			if (btn._idx < 5) _skillInfoAnim = true;
		} 
	}

	void Awake()
	{
		// Each texture is loaded from its bundle when bundle loading is on or none was assigned,
		// and only if its name is valid.
		if (_isBundleLoad || _iconBG == null) if (_iconBGName != null && _iconBGName.IsValid()) _iconBG = wwwManager.Load(_iconBGName.GetBundle(_defBundle), _iconBGName._name, wwwLoadType.Texture) as Texture;
		if (_isBundleLoad || _solidBG== null) if (_solidBGName != null && _solidBGName.IsValid()) _solidBG  = wwwManager.Load(_solidBGName.GetBundle(_defBundle), _solidBGName._name, wwwLoadType.Texture) as Texture;
		if (_isBundleLoad || _solidBGFocus == null) if (_solidBGFocusName != null && _solidBGFocusName.IsValid()) _solidBGFocus = wwwManager.Load(_solidBGFocusName.GetBundle(_defBundle), _solidBGFocusName._name, wwwLoadType.Texture) as Texture;

		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH;
		
		// Layout values are authored at a reference size and are scaled only when SetCurUIScale
		// reports a scale.
		if (SetCurUIScale()) {
			_skillInfoHeight = GetUIScale(_skillInfoHeight);
			_fontSize1 = GetUIScale(_fontSize1);
			_fontSize2 = GetUIScale(_fontSize2);
			_textGoldX = GetUIScale(_textGoldX);
			_textGoldY = GetUIScale(_textGoldY);
			_descX1 = GetUIScale(_descX1);
			_descY1 = GetUIScale(_descY1);
			_solidH = GetUIScale(_solidH);
			_iconAX = GetUIScale(_iconAX);
			_iconAY = GetUIScale(_iconAY);
			_barX = GetUIScale(_barX);
			_barY = GetUIScale(_barY);
			_barW = GetUIScale(_barW);
			_barH = GetUIScale(_barH);
			_nX = GetUIScale(_nX);
			_nY = GetUIScale(_nY);
			_ndX = GetUIScale(_ndX);
			_ndY = GetUIScale(_ndY);
			_skill_x = GetUIScale(_skill_x);
			_skill_y1 = GetUIScale(_skill_y1);
			_skill_y2 = GetUIScale(_skill_y2);
			_skill_y3 = GetUIScale(_skill_y3);
		}

		// _barX becomes a distance measured from the right screen edge, truncated to whole pixels.
		_barX = (int)(UIElement._screenW - _barX + (_barW - _barW));

		_skill_acc_bg = TextureResolutionManager.GetTexRes(texResType.skill_acc_bg);
		_skill_acc_cur = TextureResolutionManager.GetTexRes(texResType.skill_acc_cur);
		_skill_attA_bg = TextureResolutionManager.GetTexRes(texResType.skill_attA_bg);
		_skill_attA_cur = TextureResolutionManager.GetTexRes(texResType.skill_attA_cur);
		_skill_attD_bg = TextureResolutionManager.GetTexRes(texResType.skill_attD_bg);
		_skill_attD_cur = TextureResolutionManager.GetTexRes(texResType.skill_attD_cur);
		_skill_ct_bg = TextureResolutionManager.GetTexRes(texResType.skill_ct_bg);
		_skill_ct_cur = TextureResolutionManager.GetTexRes(texResType.skill_ct_cur);
		_skill_def_bg = TextureResolutionManager.GetTexRes(texResType.skill_def_bg);
		_skill_def_cur = TextureResolutionManager.GetTexRes(texResType.skill_def_cur);
		_skill_join_bg = TextureResolutionManager.GetTexRes(texResType.skill_join_bg);
		_skill_join_cur = TextureResolutionManager.GetTexRes(texResType.skill_join_cur);
		_skill_spd_bg = TextureResolutionManager.GetTexRes(texResType.skill_spd_bg);
		_skill_spd_cur = TextureResolutionManager.GetTexRes(texResType.skill_spd_cur);
		_skill_ca_bg = TextureResolutionManager.GetTexRes(texResType.skill_ca_bg);
		_skill_ca_cur = TextureResolutionManager.GetTexRes(texResType.skill_ca_cur);

		_skill_n[0] = TextureResolutionManager.GetTexRes(texResType.skill_n1);
		_skill_n[1] = TextureResolutionManager.GetTexRes(texResType.skill_n2);
		_skill_n[2] = TextureResolutionManager.GetTexRes(texResType.skill_n3);
		_skill_n[3] = TextureResolutionManager.GetTexRes(texResType.skill_n4);
		_skill_n[4] = TextureResolutionManager.GetTexRes(texResType.skill_n5);

		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 2.2f);	

		// Opening the window clears both new-skill indicators.
		_showSkillNewIcon = 0f;
		gameInven_win._showSkillPointNewIcon = 0f;

		#region skillList protoNum
		// Two passes: the first counts the current class's active and passive prototypes, and the
		// second fills arrays of exactly those sizes. Active means _itemType equals skill, and
		// passive means the Passive flag is set. A kind with no matches gets no array here.
		if (netPeer._this != null && netPeer._this.GetCurCharData() != null)
		{
			int iAtk = 0, iSpt = 0;
			foreach (protoItem proto in gProto._this._protoSkill)
			{
				if (proto._itemType == itemType.skill && proto._class == netPeer._this.GetCurCharData()._class) iAtk += 1;
				else if ((proto._itemType & itemType.Passive) != 0 && proto._class == netPeer._this.GetCurCharData()._class) iSpt += 1;
			}

			if (iAtk > 0) _protoActiveSkill = new protoItem[iAtk];
			if (iSpt > 0) _protoPassiveSkill = new protoItem[iSpt];

			// The counters restart as write indexes, and the second pass must use the same tests
			// as the first so the indexes stay within the arrays.
			iAtk = 0; iSpt = 0;
			foreach (protoItem proto in gProto._this._protoSkill)
			{
				if (proto._itemType == itemType.skill && proto._class == netPeer._this.GetCurCharData()._class) _protoActiveSkill[iAtk++] = proto;
				else if ((proto._itemType & itemType.Passive) != 0 && proto._class == netPeer._this.GetCurCharData()._class) _protoPassiveSkill[iSpt++] = proto;
			}
		}
		#endregion
	}

	void Start()
    {
		Init_WinBaseGUI(false, true);
		SetWinDrawFunc(DrawWinItem);

		uim._this.ControlBtnHideVolumeDown(true, true);

		if (scene_lobby._this != null) scene_lobby._this.SetShow(false);
		if (ScenePlant._plant != null) ScenePlant._plant.SetShow(false);
		
		_tabs = GetComponentsInChildren<skill_btn_tab>();

		// The main camera's background color is saved so CloseWinImm can restore it.
		_saveColor = Camera.main.backgroundColor;
		Camera.main.backgroundColor = UIManagerGame._this._bgColorSkill;

		// Each camera is turned off only if it was active, and its flag records that so
		// CloseWinImm re-enables only what this window turned off.
		if (uim._this.GetUICamera() != null && uim._this.GetUICamera().gameObject.activeSelf){
			_saveActiveCamera1 = true;
			uim._this.GetUICamera().gameObject.SetActive(false);
		}
		if (SceneControl._control != null && SceneControl._control._CamMoveZoom != null && SceneControl._control._CamMoveZoom.GetCamera() != null 
		    && SceneControl._control._CamMoveZoom.GetCamera().gameObject.activeSelf) {
			_saveActiveCamera2 = true;
			SceneControl._control._CamMoveZoom.GetCamera().gameObject.SetActive(false);
		}

		// Only the slot for _curTab shows until FirstUpdate runs.
		_attack._Show = _passive._Show = false;
		if (_curTab == 0) _attack._Show = true;
		else if (_curTab == 1) _passive._Show = true;
    }

	void FirstUpdate()
	{
		// 상태창은 닫는다.
		if (UIManagerGame._this._winGameResult != null) UIManagerGame._this._winGameResult.SetShow(false);

		BtnBase.AButtonSetLayerAndSort();

		// Restores the tab and scroll positions saved by the last CloseWin. Target and current
		// scroll get the same value, so nothing animates.
		_curTab = _prevTab;
		_attack._SmoothPosSize.x = _attack._SmoothScrollH = _prevProgress.x;	// 처음 위치로 셑팅.
		_attack._SmoothPosSize.y = _attack._SmoothScrollV = _prevProgress.y;
		_passive._SmoothPosSize.x = _passive._SmoothScrollH = _prevComplete.x;
		_passive._SmoothPosSize.y = _passive._SmoothScrollV = _prevComplete.y;

		// When the window opens for a given skill, the matching item is selected and scrolled to
		// with smooth -1, using its parent slot's _type as the tab index.
		if (_goSkill != null) {
			// 전투에서 진행시 스킬창을 열었을 때 해당완료된 스킬로 포커스 옮기기.
			skill_slot_item[] items = GetComponentsInChildren<skill_slot_item>(true);
			foreach (skill_slot_item item in items) {
				if (item._item ==_goSkill._proto) {
					item._select = true;
					GotoItemList((int)item._parent._type, _goSkill._protoID, -1);
					break;
				}
			}
		}
		else {
			// 전체 Show, 
			_attack._Show = _passive._Show = true;

			// Otherwise both slots are shown, the saved tab is pressed, and a popup of type
			// _curTab + 1 opens.
			BtnBase.AButtonUpdate(false);
			_tabs[_curTab].Pressed(false);

			CreateWin_skillInfo(_curTab + 1, _tabs[_curTab]);

			UpdateChild(false);	// 활성화, 포커스 최대폭 조사등을 위해 입력.
		}
	}

    void Update()
    {
		// The skill point label is loaded the first time and again whenever
		// uim._resetDependentDevice is set.
		if (_loadString == false || uim._resetDependentDevice) {
			_loadString = true;
			_s_skillPoint = LanguageManager.getText("skillPoint", true);
		}

        // Nothing else runs while deferred drawing is pending, so FirstUpdate waits until the
        // count reaches 0.
        if (_deferredDrawCount > 0) return;

		if (_firstUpdate == false) {			
			_firstUpdate = true;
			FirstUpdate();
		} else {
			_attack.Update();
			_passive.Update();
		}
		
		// While the window is open and drawing, any help window is hidden and closed at once.
		if (_IsStClose==false && _deferredDrawCount == 0 && UIManagerGame._this._winGameHelp) {
			UIManagerGame._this._winGameHelp._hideGameUI = true;
			UIManagerGame._this._winGameHelp.ImmCloseWin();
		}

		// Applies a tab change from Press_Tab one frame later. Hidden slots are deactivated,
		// layers and positions are refreshed, and every skill_slot_btn is released back to the
		// normal state.
		if (_changeTab) {
			_changeTab = false;

			_attack.SetActiveRecursively(_attack._Show);		// 탭 변경 사용 안하는 슬롯은 꺼버린다.
			_passive.SetActiveRecursively(_passive._Show);
			BtnBase.AButtonSetLayerAndSort();					// 탭이 변경되면 버튼을 다시 업데이트 한다.
			PosUpdateChild();									// Scene에 따른 위치 변화.

			foreach (BtnBase child in _child) {
				if (child._btnType == btnType.skill_slot_btn) {
					skill_slot_btn b = child as skill_slot_btn;
					b.PressRelease();
					b._BtnStat = BtnStat.BtnStat_O;
					b.SetShowPosSize(true);					
				}
			}
			BtnBase.AButtonUpdate(false);
		}

		_highLightAdvTime += gu._uiDeltaTime * 0.5f;
		if (_highLightAdvTime > 1f) _highLightAdvTime = 0f;
		// Scale swings from 1.25 down to 1 and back each cycle. At phase 0 it is 1.25, at phase
		// 0.5 sin(0.5π) = 1 gives 1. The phase advances by half the UI delta time, so a cycle
		// lasts about two seconds.
		_highLightScale.x = _highLightScale.y = 1.25f - Mathf.Sin(_highLightAdvTime*2f*Mathf.PI*0.5f)*0.25f;
		_highLightScale.z = 1f;
    }

	void LateUpdate()
	{
		// Each popup i sits 1000 layers below the previous one, its slot 10 lower and the slot's
		// children 20 lower. For i = 1, the popup, slot and children get Layer05 minus 1000, 1010
		// and 1020.
		int count = _listSkillInfo.Count;
		if (count > 0) {
			for (int i=0; i<count; ++i) {
				_listSkillInfo[i].SetLayer(gu.GetLayer(UILayer.Layer05) - i*1000);
				if (_listSkillInfo[i]._slot._Show) {
					_listSkillInfo[i]._slot.SetLayer(gu.GetLayer(UILayer.Layer05) - i*1000 - _hideTabLoadCount);    
					
					if (_listSkillInfo[i]._slot._child != null) {
						foreach (BtnBase child in _listSkillInfo[i]._slot._child) {
							if (child == _listSkillInfo[i]._slot) continue;
							child.SetLayer(gu.GetLayer(UILayer.Layer05) - i*1000 - 20);   
						}
					}
				}				
			}

			// Once the newest popup's _advTime is exactly 1f, the loop closes index 0 count-1
			// times, leaving only that newest popup. With count 3, j goes 2 then 1 while i stays
			// 0, so two popups close.
			if (_listSkillInfo[count-1]._advTime == 1f) {
				for (int i=0, j=count-1; i<j; i--,j--,i++) {
					_listSkillInfo[i].CloseWin();
					_listSkillInfo.RemoveAt(i);
				}				
			}
		}
	}

	public override void CloseWinImm()
	{
		// Restores only the cameras that Start turned off.
		if (_saveActiveCamera1) uim._this.GetUICamera().gameObject.SetActive(true);
		if (_saveActiveCamera2) SceneControl._control._CamMoveZoom.GetCamera().gameObject.SetActive(true);

		_protoActiveSkill = null;
		_protoPassiveSkill = null;

		// Popups are closed from the end so RemoveAt never shifts an index still to be visited.
		for (int i=_listSkillInfo.Count-1; i>=0; --i) {
			_listSkillInfo[i].CloseWin();
			_listSkillInfo.RemoveAt(i);
		}

		Camera.main.backgroundColor = _saveColor;
		base.CloseWinImm();
	}

	/// <summary>
	/// Saves state into the static fields for the next opening. It then brings back the inventory
	/// scene if it exists and is hidden, or else the lobby, the plant and the result window.
	/// </summary>
	public override void CloseWin()
	{
		_CloseWin();

		_prevTab = _curTab;
	
		// Scroll offsets are kept only when IsDeferredModeSmallcount is true; otherwise the next
		// opening starts at zero.
		if (_attack.IsDeferredModeSmallcount()) {
			_prevProgress.x = _attack._SmoothPosSize.x;
			_prevProgress.y = _attack._SmoothPosSize.y;
		} else _prevProgress = Vector2.zero;

		if (_passive.IsDeferredModeSmallcount()) {
			_prevComplete.x = _passive._SmoothPosSize.x;
			_prevComplete.y = _passive._SmoothPosSize.y;
		} else _prevComplete = Vector2.zero;

		if (UIManagerGame._this._winGameInven != null && !UIManagerGame._this._winGameInven._Show) {UIManagerGame._this._winGameInven._sceneInven.Hide(false); UIManagerGame._this._winGameInven._Show = true;}
		if (UIManagerGame._this._winGameInven == null) {
			if (scene_lobby._this != null) scene_lobby._this.SetShow(true);
			if (ScenePlant._plant != null) ScenePlant._plant.SetShow(true);

			if (UIManagerGame._this._winGameResult != null) { UIManagerGame._this._winGameResult.SetShow(true); uim._this.VolumeUp(true); }
			else uim._this.ControlBtnShowVolumeUp(true, true);
		}

		// Releases unused assets and collected memory after closing.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	void FadeOutEnd()
	{
		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);
	}
	
	/// <summary>
	/// Fades out to black; when the fade ends, FadeOutEnd starts a fade back in.
	/// </summary>
	public void CloseWinFadeOut()
	{		
		UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, new fadeWin.FadeOutFunc(FadeOutEnd), 6f);
	}

	/// <summary>
	/// All other tabs return to normal, and press's index in _tabs becomes _curTab. If press is not
	/// in _tabs the index is -1, and neither slot is shown here.
	/// </summary>
	public void Press_Tab(skill_btn_tab press)
	{
		foreach (skill_btn_tab tab in _tabs) {
			if (tab != press) {
				tab.SetCoStat(BtnStat.BtnStat_N);
				tab.ButtonUpdate(true);
			}
		}

		int	tabI = -1;
		for (int i=0, j=_tabs.Length; i<j; ++i) {
			if (_tabs[i] == press) {
				tabI = i;
				break;
			}
		}

		_curTab = tabI;	// press되지 않아도 oncheck로 강제 눌림.

		_attack.StopHide();
		_passive.StopHide();

		if (_curTab == 0) {
			_attack._Show = true;
			_attack.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		else if (_curTab == 1) {
			_passive._Show = true;
			_passive.GetComponent<ScrollBarBase>().ShowScrollBar();
		}
		// Slot activation and layer updates wait for the next Update.
		_changeTab = true;
	}

	public void DrawWinItem(bool Draw)
	{
	    if (Draw == false) return;

		// Draws the label and point count right-aligned at the gold text position, only while a
		// character is selected.
		if (netPeer._this != null && netPeer._this.GetCurCharData() != null) {
			DrawTextShadow(_s_skillPoint + ": " + netPeer._this.GetCurCharData()._skillPoint, _textGoldX, _textGoldY, _fontSize1, TextAnchor.UpperRight, gu._colorWhite, false, false);
		}
	}
}
