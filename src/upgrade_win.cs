/*
 * Drives a full-screen item upgrade window that sits over a 3D upgrade scene. Awake hides the game
 * cameras and scales the layout, and Start and Upgradeable work out the material the next upgrade
 * step needs. Each Update loads the localized strings, builds the result message, places the two
 * item buttons and runs the two countdowns that wait for the server's result. StartUpgrade spends
 * the materials and sends the request, and the server's answer arrives through UpgradingEnd1.
 * UpgradingEnd2 then unlocks the buttons and computes the next step, and DrawWinItem paints the
 * progress bar, the texts and the completion flash each frame.
 */
using UnityEngine;
using System;

public class upgrade_win : WinBaseGUI
{
	/// <summary>
	/// Number of Update calls that still have to lay out the item buttons; it is reset to 2
	/// whenever Upgradeable changes the upgrade state, so the layout is rebuilt on the next two
	/// frames.
	/// </summary>
	private	int				_setItemPos = 2;
	public	float			_sStep = 28f;

	public	float			_sPosY = 270f;		// 퀸타그레이드 완료시 드랜될 창 Y 기준포지션값.
	public	float			_sPosY2 = 270f;		// 단일템의 업그레이드 진행시 드랜될 창 Y 기준포지션값.

	public	int				_fontSize1 = 22;
	public	int				_itemFontSize = 22;		// ** upgrade_win _itemFontSize1
	public	int				_itemFontSize2 = 32;	// ** upgrade_win _itemFontSize2
	public	int				_itemFontSizeU1 = 28;	// ** 세개 중 하나일 때 폰트 사이즈
	public	int				_itemFontSizeU2 = 32;	// ** 두개 중 하나일 때 폰트 사이즈

	public	float			_textGoldX = -100;
	public	float			_textGoldY = 13;

	public	float			_itemStatX1 = 390;  // 업그레이드 스텟 출력 x
	public	float			_itemStatY1 = 210;		// ** upgrade_win _itemStatY1
	public	float			_itemStatY12 = 210;		// ** upgrade_win _itemStatY12 (아이템)
	public	float			_itemStatX2 = 410;
	public	float			_itemStatY2 = 210;		// ** upgrade_win _itemStatY2

	public	float			_itemTextX1 = 0;
	public	float			_itemTextY1 = 50;		// ** upgrade_win _itemTextY1
	public	float			_itemTextY12 = 50;		// ** upgrade_win _itemTextY12 (아이템)
	public	float			_itemTextX2 = 0;
	public	float			_itemTextY2 = 30f;		// ** upgrade_win _itemTextY2
	public	float			_itemTextX21 = 0;
	public	float			_itemTextY21 = 55;		// ** upgrade_win _itemTextY21

	public	float			_itemTextX3 = 400;
	public	float			_itemTextY3 = 338f;		// ** upgrade_win _itemTextY3 수집 진행중 스썸
	public	float			_itemTextY31 = 338f;	// ** upgrade_win _itemTextY31 수집 진행 완료시

	public	float			_barY2 = 0;

	public	GameObject		_prefabUpgrade;

	public	upgrade_btn_item _btnItem1;
	public	upgrade_btn_item _btnItem2;

	public	upgrade_btn_upgrade _upgrade1;
	public	upgrade_btn_upgrade _upgrade2;
	public	upgrade_btn_speedup	_speedup;
	public	upgrade_btn_buy		_buy;

	/// <summary>
	/// Static, so every instance of the window shares it and it keeps its value after a window
	/// closes; it blocks a second completion request while one is still waiting for the server.
	/// </summary>
	public	static int		_upgradeProgress;		// 0 [ none ], 1 [ Game], 2 [ recv ]
	private	GameObject		_scene;
	/// <summary>
	/// Result code from the server, kept until UpgradingEnd2 clears it: 1 and 3 end one step, 2 and
	/// 4 end the whole chain, -1 and -10 are failures, and 0 means no answer has arrived yet.
	/// </summary>
	private	int				_success;

	[NonSerialized]
	public	sceneUpgrade	_sceneUpgrade;

	/// <summary>
	/// Screen positions of the item buttons; FirstUpdate fills them by projecting the upgrade
	/// effect into screen space, and _itemX0 is the screen centre used once every step is done.
	/// </summary>
	private	float			_itemX0;
	private	float			_itemX1;
	private	float			_itemY1;
	private	float			_itemX2;
	private	float			_itemY2;

	/// <summary>
	/// Geometry of the progress bar along the bottom of the screen, computed in Awake.
	/// </summary>
	private	float			_barX1;
	private	float			_barY1;
	private	float			_barW;
	private	float			_barX2;

	/// <summary>
	/// Upgrade stage: 0 while normal steps remain, -1 when only the final elevation step is left, 1
	/// when the item is fully upgraded.
	/// </summary>
	[NonSerialized]
	public	int				_AllUpdated;

	[NonSerialized]
	public	protoUpgrade	_protoU;

	[NonSerialized]
	public	protoItem		_uProtoItem;

	private	itemData		_needItem;
	[NonSerialized]
	public	int				_needCount;
	private	string			_strNeedCount;

	[NonSerialized]
	public	int				_needNum;
	private	Color			_needColor;

	[NonSerialized]
	public	float			_uprgadeEndTime1;

	[NonSerialized]
	public	float			_uprgadeEndTime2;

	bool _firstUpdate;
	[NonSerialized]
	public	itemData		_item;
	private itemData		_newItem;

	[NonSerialized]
	public	gameInven_slot_btn _invenBtn;

	public AnimationCurve	_curveCompleteColor;
	public	Texture			_texComplete;
	public	bundleEleName	_texCompleteName;
	public Color			_completeC1;
	public	Color			_completeC2;

	[NonSerialized]
	public	bool			_completeEffect;
	[NonSerialized]
	public	float			_completeEffTime;
	/// <summary>
	/// Handshake between DrawWinItem and Update: 0 while the flash waits for a result, -1 when a
	/// result has arrived, and 1 once Update has called UpgradingEnd2 for that result.
	/// </summary>
	private	int				_waitingRecv;

	private	bool			_elevate;
	/// <summary>
	/// Record which cameras Awake switched off, so that CloseWinImm turns back on only those
	/// cameras.
	/// </summary>
	private	bool			_saveActiveCamera1;
	private	bool			_saveActiveCamera2;

	/// <summary>
	/// Cleared by UpgradingEnd1 when a new item arrives, so that Update reloads the names for that
	/// item.
	/// </summary>
	private	bool			_loadString;
	private	string			_s_itemName;
	private	string			_s_uItemName;
	private	string			_s_itemCount1;
	private	string			_s_itemCount2;
	private	string			_s_newItem;
	private	string			_s_elevate;
	private	string			_s_allCompletion;
	private	string			_s_needNum;
	/// <summary>
	/// True while the result message render texture exists; DrawWinItem draws its texts only in
	/// that state.
	/// </summary>
	private	bool			_wasCreated;

	// 결과 메시지 RT
	public TextEffectEleRT	_msg_upgrade_result;

	private	void	DestroyRT()
	{
		_msg_upgrade_result.Destroy();
	}

	/// <summary>
	/// Frees the result message texture before the base class closes the window.
	/// </summary>
	public override bool Close(bool sort)
	{
		DestroyRT();
		return base.Close(sort);
	}

	/// <summary>
	/// Decides the upgrade stage and the next material requirement from _item, or from _newItem
	/// when the server has already sent a replacement, and updates the buy button and the
	/// need-count text.
	/// </summary>
	void	Upgradeable()
	{
		if (_buy == null) return;

		// Codes 2 and 4 end the whole chain: the buy button goes away, the stage becomes 1 and the
		// completion text reads as an elevation.
		if (_success == 2 || _success == 4) //업그레이드 성공
		{
			_buy._Show = false;
			if(_buy.gameObject != null) _buy.gameObject.SetActive(false);
			_protoU = null;
			_AllUpdated = 1;
			_setItemPos = 2;
			_elevate = true;

			if (_sceneUpgrade != null)
				_sceneUpgrade.SetBGEffect();

			return;
		}

		// The strengthen level has reached the length of the upgrade table, so there is no row
		// left to read; the code ends the same way as above, but with the all-complete text.
		if (_item._strengthen >= _item._proto._upgrade.Length || _success == 2 || _success == 4 )//업그레이드 성공
		{
			_buy._Show = false;
			if(_buy.gameObject != null) _buy.gameObject.SetActive(false);
			_protoU = null;
			_AllUpdated = 1;
			_setItemPos = 2;
			_elevate = false;

			if (_sceneUpgrade != null)
				_sceneUpgrade.SetBGEffect();

			return;
		}

		// 강화 전부 완료시점 체크(하나 상위템이 강화). _AllUpdated값의 변경 사항
		if (_AllUpdated != -1 && _item._strengthen > 0 && _item._strengthen == _item._proto._upgrade.Length - 1 && _item._proto._upgrade[_item._strengthen]._elevate)
		{
			// Reached when the current step is the last row of the table and that row is an
			// elevation; from here on the buttons use the full-size layout.
			_AllUpdated = -1; //수집하다->수집완료로 대신 업그레이드는될꺼다.
			_setItemPos = 2;

			if (_sceneUpgrade != null)
				_sceneUpgrade.SetBGEffect();
		}

		_needItem = null; //필요재료

		// After a server reply, _newItem is the item that replaced the old one, so the requirement
		// is read for that item.
		itemData item = (_newItem != null) ? _newItem : _item;

		item.LoadImage();
		// The strengthen level is the index into the upgrade table; the checks above stop it from
		// reaching the table length.
		_protoU = item._proto._upgrade[item._strengthen]; //업그레이드 테이블의 인벤토리 강화할 수 있는 슬롯
		_uProtoItem = gProto._this.GetProtoItem(_protoU._needItemID); //업그레이드에 필요한 아이템요구사항

		_s_uItemName = _uProtoItem != null ? LanguageManager.getText(_uProtoItem._protoID.ToString(), true) : null;

		// Keeps only the first stack of the required material that still has a count above zero;
		// this stack supplies the icon and is where StartUpgrade takes materials from first.
		foreach (itemData itemData in netPeer._this._listItemData) //게임에 필요한 도구 검사
		{
			if (itemData._proto != null && itemData._proto._protoID == _protoU._needItemID && itemData._count > 0) {
				_needItem = itemData;
				break;
			}
		}

		// Adds up every stack that matches the required ID, zero-count stacks included, to give
		// the amount owned.
		_needCount = 0;

		foreach (itemData itemData in netPeer._this._listItemData) //업그레이드에 필요한 자재 검사
		{
			if (itemData._proto != null && itemData._proto._protoID == _protoU._needItemID) {
				_needCount += itemData._count;
			}
		}

		// If the player owns none of the required material, an itemData made only for display
		// still gives the right-hand button an icon.
		if (_needItem == null && _protoU._needItemID != 0) {
			_needItem = new itemData(_protoU._needItemID, false);
			_needItem.LoadImage();
		}

		if (_uProtoItem != null) {
			_uProtoItem.LoadImage(); //업그레이드에 필요한 자재 Texture 로딩여부 체크

			// While idle, the text reads needed/owned; for example 5 needed with 3 owned shows
			// "5/3", shows the buy button, sets _needNum to 2 and turns the text red.
			if (item._upgrading == 0) {
				_strNeedCount = _protoU._needItemNum + "/" + _needCount; //필요퀸타 출력

				if (_protoU._needItemNum > _needCount) {
					_buy._Show = true;
					if(_buy.gameObject != null) _buy.gameObject.SetActive(true);
					_needNum = _protoU._needItemNum - _needCount;
					_needColor = gu._colorRed;
				} else if (_upgradeProgress == 0) {
					_buy._Show = false;
					if(_buy.gameObject != null) _buy.gameObject.SetActive(false);
					_needColor = gu._colorWhite;
				}
			} else {
				_buy._Show = false;
				if(_buy.gameObject != null) _buy.gameObject.SetActive(false);
				_strNeedCount = _protoU._needItemNum + "/" + _needCount; //필요자제 출력
				_needColor = gu._colorWhite;
			}
		} else {
			_s_uItemName	= null;
			_strNeedCount	= null;
			_needNum		= 0;
		}
	}

	/// <summary>
	/// Loads the completion texture from its bundle when needed, makes the window cover the whole
	/// screen, scales every tunable layout value, and hides the active cameras behind a fade-in.
	/// </summary>
	void		Awake() {
		if(_isBundleLoad || _texComplete == null) {
			if (_texCompleteName != null && _texCompleteName.IsValid()) {
				_texComplete = (Texture)wwwManager.Load(_texCompleteName.GetBundle(_defBundle), _texCompleteName._name, wwwLoadType.Texture);
			}
		}

		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH;

		// The layout values are scaled only when SetCurUIScale returns true.
		if (SetCurUIScale() == true)
		{
			_sStep			= GetUIScale(_sStep);
			_sPosY			= GetUIScale(_sPosY);
			_sPosY2			= GetUIScale(_sPosY2);

			_fontSize1		= GetUIScale(_fontSize1);

			_itemFontSize   = GetUIScale(_itemFontSize);
			_itemFontSize2  = GetUIScale(_itemFontSize2);
			_itemFontSizeU1 = GetUIScale(_itemFontSizeU1);
			_itemFontSizeU2 = GetUIScale(_itemFontSizeU2);

			_textGoldX		= GetUIScale(_textGoldX);
			_textGoldY		= GetUIScale(_textGoldY);

			_itemStatX1	= GetUIScale(_itemStatX1);
			_itemStatY1		= GetUIScale(_itemStatY1);
			_itemStatY12    = GetUIScale(_itemStatY12);
			_itemStatX2		= GetUIScale(_itemStatX2);
			_itemStatY2		= GetUIScale(_itemStatY2);

			_itemTextX1		= GetUIScale(_itemTextX1);
			_itemTextY1		= GetUIScale(_itemTextY1);
			_itemTextY12    = GetUIScale(_itemTextY12);
			_itemTextX2		= GetUIScale(_itemTextX2);
			_itemTextY2		= GetUIScale(_itemTextY2);
			_itemTextX21	= GetUIScale(_itemTextX21);
			_itemTextY21	= GetUIScale(_itemTextY21);

			_itemTextX3		= GetUIScale(_itemTextX3);
			_itemTextY3		= GetUIScale(_itemTextY3);
			_itemTextY31	= GetUIScale(_itemTextY31);

			_barY2			= GetUIScale(_barY2);
		}

		// At scale 1 on a 1280-wide screen the bar runs from x 25 with width 1230, and the time
		// text is right-aligned at 25+1230-50 = 1205.
		_barX1	= GetUIScale(25);
		_barY1	= UIElement._screenH-GetUIScale(30);
		_barW	= UIElement._screenW-GetUIScale(50);
		_barX2	= _barX1+_barW-GetUIScale(50);

		SetWinDrawFunc(new DrawFunc(DrawWinItem));

		// The camera is switched off only if it is active now; the saved flag makes closing
		// restore the same state.
		if (uim._this.GetUICamera() != null && uim._this.GetUICamera().gameObject.activeSelf == true)
		{
			_saveActiveCamera1 = true;
			uim._this.GetUICamera().gameObject.SetActive(false);
		}

		if (SceneControl._control != null &&
			SceneControl._control._CamMoveZoom != null &&
			SceneControl._control._CamMoveZoom.GetCamera() != null &&
			SceneControl._control._CamMoveZoom.GetCamera().gameObject.activeSelf == true)
		{
			_saveActiveCamera2 = true;
			SceneControl._control._CamMoveZoom.GetCamera().gameObject.SetActive(false);
		}

		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 2.5f);
	}

	/// <summary>
	/// Locks the speed button that matches the item's current upgrade mode, sends the completion
	/// request if the item has already finished upgrading, and then computes the requirement.
	/// </summary>
	void		Start()
	{
		Init_WinBaseGUI(false, true);

		if (_item._upgrading == 1 || _item._upgrading == 11)
		{
			BtnBase._lockButton = _upgrade1;
		}
		else if (_item._upgrading == 2)
		{
			BtnBase._lockButton = _upgrade2;
		}

		// 강화 진행 완료된 경우에 처리
		if (_item._uprgadeRate >= 1 && _upgradeProgress == 0)
		{
			// The upgrade scene is not created until FirstUpdate, so only the timers, the flags
			// and the request are set here; setting _upgradeProgress to 1 also keeps the check in
			// Update from sending the request again.
			_uprgadeEndTime1 = 0.25f;
			_uprgadeEndTime2 = 10f;
			_upgradeProgress = 1;
			_completeEffect = true;

			netPeer._this.SendUpgradeItem(_item._itemID, 100);
		}

		Upgradeable();
	}

	/// <summary>
	/// Creates the 3D upgrade scene and takes the item positions from where its effect lands on
	/// screen.
	/// </summary>
	void		FirstUpdate()
	{
		if (_prefabUpgrade)
		{
			_scene = (GameObject)UnityEngine.Object.Instantiate(_prefabUpgrade);

			_sceneUpgrade = _scene.GetComponent<sceneUpgrade>();
			_sceneUpgrade._parent = this;

			Vector3		t = _sceneUpgrade._camera.WorldToScreenPoint(_sceneUpgrade._effUpgrade.transform.position);

			_itemX0				= UIElement._screenCX;
			_itemX1		= t.x;
			_itemY1		= UIElement.YInv(t.y);
			// The material button mirrors the item button across the screen; for example, with a
			// width of 1280 and the effect at x 400, it sits at 880 on the same row.
			_itemX2		= UIElement._screenW-t.x;
			_itemY2		= _itemY1;
		}

		AButtonSetLayerAndSort();
		UpdateChild(false);
	}

	/// <summary>
	/// The order matters: strings and the message come first, the rest waits until deferred drawing
	/// has finished, then the scene is created once, and after that come the timers, the button
	/// layout and the detail-popup cleanup.
	/// </summary>
	private	void	Update() {
		// Also reruns when uim._resetDependentDevice is set, so that the texts come back after the
		// display device is reset.
		if(!_loadString || uim._resetDependentDevice) {
			_loadString = true;
			itemData item = (_newItem != null) ? _newItem : _item;
			item.LoadImage();

			_s_itemName			= LanguageManager.getText(item._proto._protoID.ToString(), true);
			_s_itemCount1		= LanguageManager.getText("upgrade_item_count1", true);
			_s_itemCount2		= LanguageManager.getText("upgrade_item_count2", true);
			_s_newItem			= LanguageManager.getText("upgrade_newItem", true);
			_s_elevate			= LanguageManager.getText("upgrade_elevate", true);
			_s_allCompletion	= LanguageManager.getText("upgrade_allCompletion", true);
			_s_needNum			= LanguageManager.getText("upgrade_needCount", true);
		}

		// Fills in the material's display name once; items of the titlebar type are skipped.
		if (_needItem != null && (_needItem._proto._itemType & itemType.titlebar) == 0) {
			if(_needItem._itemName == null || uim._resetDependentDevice) _needItem._itemName = LanguageManager.getText(_needItem._proto._protoID.ToString(), true);
		}

		// The message texture is dropped when the window hides or the device resets, and the next
		// block rebuilds it on the following frame the window is shown.
		if (!_Show && _wasCreated || uim._resetDependentDevice) {
			_wasCreated = false;
			DestroyRT();
		}

		if (_Show && !_wasCreated) {
			_wasCreated = true;

			// The result message is built only while the upgrade is not finished; item-type items
			// state their reward and other items state the level or grade change.
			if(_AllUpdated <= 0) {
				if((_item._proto._itemType & itemType.item) != 0) {
					_msg_upgrade_result._text = (_item._proto._itemType == itemType.material)? "#upgrade_result3" : "#upgrade_result4";

					if(_protoU._upgradeType == upgradeType.newItem) {
						makeTextEffect.Make(gameObject, _msg_upgrade_result, _s_itemName, _protoU._needItemNum, LanguageManager.getText(_protoU._upgradeValue1m.ToString(), true));
					} else if(_protoU._upgradeType == upgradeType.gold) {
						makeTextEffect.Make(gameObject, _msg_upgrade_result, _s_itemName, "<color=#ffd80d>" + _protoU._needItemNum, _protoU._upgradeValue1m + UIManagerGame._this._s_gold + "</color>");
					} else if(_protoU._upgradeType == upgradeType.cash) {
						makeTextEffect.Make(gameObject, _msg_upgrade_result, _s_itemName, _protoU._needItemNum, "<color=#ff99ff>" + _protoU._upgradeValue1m + UIManagerGame._this._s_cash + "</color>");
					}
				} else {
					if(_AllUpdated == 0) {
						_msg_upgrade_result._text = "#upgrade_result1";
						makeTextEffect.Make(gameObject, _msg_upgrade_result, _s_itemName, _item._strengthen, _item._strengthen+1);
					} else {
						_msg_upgrade_result._text = "#upgrade_result2";
						makeTextEffect.Make(gameObject, _msg_upgrade_result, _s_itemName, UIManagerGame._this._s_item_grade[(int)(_item._proto._itemGrade)], UIManagerGame._this._s_item_grade[(int)(_item._proto._itemGrade) + 1]);
					}
				}
			}
		}

		// Nothing below runs until the deferred draw count reaches zero, so the scene and the
		// timers start only after that.
		if (_deferredDrawCount > 0)
			return;

		if (!_firstUpdate) {
			_firstUpdate = true;
			FirstUpdate();
		}

		// Covers the case where the upgrade finishes while the window is open; the Start check
		// covers an upgrade that had already finished.
		if (_item._uprgadeRate == 1 && _upgradeProgress == 0)
		{
			_uprgadeEndTime1 = 0.25f;
			_uprgadeEndTime2 = 10f;
			_upgradeProgress = 1;

			_sceneUpgrade.CompleteUpgrade();
			netPeer._this.SendUpgradeItem(_item._itemID, 100);
		}

		if (_uprgadeEndTime1 > 0)
		{
			_uprgadeEndTime1 -= gu._uiDeltaTime;

			// While no result has come in, this timer stays at epsilon and never falls below zero,
			// so the popup waits for the server; after a reply it needs 0.25 seconds to run out.
			if (_success == 0) _uprgadeEndTime1 = gu._floatEpsilon;

			if (_uprgadeEndTime1 < 0)
			{
				_uprgadeEndTime1 = 0;
				UpgradingEnd1(0);
			}
		}

		// Safety timeout: if this 10-second timer runs out, the upgrade ends and any open popup is
		// closed.
		if (_uprgadeEndTime2 > 0)
		{
			_uprgadeEndTime2 -= gu._uiDeltaTime;

			if (_uprgadeEndTime2 < 0)
			{
				_uprgadeEndTime2 = 0;
				UpgradingEnd2(true);
			}
		}

		// Set by DrawWinItem once the completion flash sees a result; the step ends without
		// closing the popup.
		if (_waitingRecv == -1)
		{
			_waitingRecv = 1;
			UpgradingEnd2(false);
		}

		// Stage 0 draws the item at 0.6 scale (0.75 for satellites) next to the material; stage -1
		// draws the item at full size; stage 1 centres the item alone.
		if (_setItemPos > 0)
		{
			_setItemPos--;

			if (_AllUpdated == 0) {
				_btnItem1._type		= 11; //수집완료

				_btnItem1._item		= (_newItem != null) ? _newItem : _item;
				_btnItem1._Show		= _btnItem1._Enable = true;

				if((_item._proto._itemType & itemType.satellite) == 0) {
					_btnItem1._CurPS.width	= _CurUIScale*0.6f*_btnItem1._item._proto._img.width;
					_btnItem1._CurPS.height	= _CurUIScale*0.6f*_btnItem1._item._proto._img.height;
				} else {
					_btnItem1._CurPS.width	= _CurUIScale*0.75f*_btnItem1._item._proto._img.width;
					_btnItem1._CurPS.height	= _CurUIScale*0.75f*_btnItem1._item._proto._img.height;
				}

				_btnItem1._CurPS.x		= _itemX1-_btnItem1._CurPS.width*0.5f;
				_btnItem1._CurPS.y		= _itemY1-_btnItem1._CurPS.height*0.5f;

				if (_needItem != null)
				{
					_btnItem2._type		= 12; //수집하기
					_btnItem2._item		= _needItem;
					_btnItem2._Show		= _btnItem2._Enable = true;

					_btnItem2._CurPS.width	= _CurUIScale*0.6f*_needItem._proto._img.width;
					_btnItem2._CurPS.height	= _CurUIScale*0.6f*_needItem._proto._img.height;

					_btnItem2._CurPS.x		= _itemX2-_btnItem2._CurPS.width*0.5f;
					_btnItem2._CurPS.y		= _itemY2-_btnItem2._CurPS.height*0.5f;
				}
				else
				{
					_btnItem2._Show	= _btnItem2._Enable = false;
				}
			}
			else if (_AllUpdated == -1)
			{
				_btnItem1._type		= 11; //업그레이드 강화하기

				_btnItem1._item		= (_newItem != null) ? _newItem : _item;
				_btnItem1._Show		= _btnItem1._Enable = true;

				_btnItem1._CurPS.width	= _CurUIScale*_btnItem1._item._proto._img.width;
				_btnItem1._CurPS.height	= _CurUIScale*_btnItem1._item._proto._img.height;

				_btnItem1._CurPS.x		= _itemX1-_btnItem1._CurPS.width*0.5f;
				_btnItem1._CurPS.y		= _itemY1-_btnItem1._CurPS.height*0.5f;

				if (_needItem != null)
				{
					_btnItem2._type		= 12; //수집하기
					_btnItem2._item		= _needItem;
					_btnItem2._Show		= _btnItem2._Enable = true;

					_btnItem2._CurPS.width	= _CurUIScale*0.6f*_needItem._proto._img.width;
					_btnItem2._CurPS.height	= _CurUIScale*0.6f*_needItem._proto._img.height;

					_btnItem2._CurPS.x		= _itemX2-_btnItem2._CurPS.width*0.5f;
					_btnItem2._CurPS.y		= _itemY2-_btnItem2._CurPS.height*0.5f;
				}
				else
				{
					_btnItem2._Show	= _btnItem2._Enable = false;
				}
			}
			else
			{
				_btnItem1._type		= 13; //업그레이드 완료 이벤트

				_btnItem1._item		= (_newItem != null) ? _newItem : _item;
				_btnItem1._Show		= _btnItem1._Enable = true;

				_btnItem1._CurPS.width	= _CurUIScale*_btnItem1._item._proto._img.width;
				_btnItem1._CurPS.height	= _CurUIScale*_btnItem1._item._proto._img.height;

				_btnItem1._CurPS.x		= _itemX0-_btnItem1._CurPS.width*0.5f;
				_btnItem1._CurPS.y		= _itemY1-_btnItem1._CurPS.height*0.5f;

				_btnItem2._Show	= _btnItem2._Enable = false;
			}
		}

		// In button state BtnStat_P1, any open item detail windows are destroyed.
		if (_BtnStat == BtnStat.BtnStat_P1) {
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
	}

	/// <summary>
	/// Begins an upgrade, or changes a running one to the paid boost; only a fresh start spends
	/// materials and starts the scene animation.
	/// </summary>
	public	void	StartUpgrade(bool extraCost)
	{
		bool	start	= false;

		if (_item._upgrading == 0) {
			start = true;
			_item._uprgadeRate = 0;
		}

		// 2 marks the paid boost, which costs the row's gold and cash further down; 1 is the
		// normal mode.
		_item._upgrading = extraCost ? (byte)2 : (byte)1;

		if (start) {
			// Non-zero receive times are moved one second ahead; random offsets and rotations vary
			// the item animation.
			if (_item._recvCreate != 0) _item._recvCreate = gu._uiTime+1;
			if (_item._recvUpdate != 0) _item._recvUpdate = gu._uiTime+1;

			_item._updateAlpha	= 0;
			_item._upgAdvTime1	= UnityEngine.Random.value*0.5f;
			_item._upgAdvTime2	= _item._upgAdvTime1+0.5f;
			_item._upgRot1		= UnityEngine.Random.Range(0, 360);
			_item._upgRot2		= UnityEngine.Random.Range(0, 360);
		}

		if (start)
		{
			int needCount = (Int16)(_protoU._needItemNum);

			// For a material item, the cost is taken from the item's own count and clamped at
			// zero.
			if (_item._proto._itemType == itemType.material) {
				_item._oCount -= (Int16)needCount;

				if (_item._oCount < 0) _item._oCount = 0;

				_item._count = _item._oCount;
			}

			// For other items, the cost is taken from the first matching stack that has a count
			// above zero, and a stack left empty that is not itself being upgraded is unequipped
			// and removed from the inventory.
			foreach (itemData itemData in netPeer._this._listItemData) //게임에 필요한 도구 검사
			{
				if (itemData._proto != null && itemData._proto._protoID == _protoU._needItemID && itemData._count > 0)
				{
					if (_item._proto._itemType != itemType.material) {
						itemData._oCount -= (Int16)needCount;

						if (itemData._oCount < 0) itemData._oCount = 0;

						itemData._count = itemData._oCount;
					}

					if(itemData._count <= 0) {
						bool next = false;

						if (itemData._count < 0) {
							needCount = -itemData._count;
							itemData._count = 0;
							next = true;
						}

						if(_item._proto._itemType != itemType.material && itemData._count <= 0 && itemData._upgrading == 0) {
							if (UIManagerGame._this._winGameInven != null)
								UIManagerGame._this._winGameInven.UnEquip(itemData._itemID, true);

							gProto._this.DeleteItemList(itemData);
							netPeer._this._listItemData.Remove(itemData);
							break;
						}

						if (next)
							continue;
					}

					break;
				}
			}

			_sceneUpgrade.StartUpgrade();
		}

		// The boosted modes also speed up the scene animation.
		if ((_item._upgrading == 11) ||	(_item._upgrading == 2)) _sceneUpgrade.UpgradeSpeedUp();

		Upgradeable();

		// Gold and cash are taken off the local totals only for the paid boost, after Upgradeable
		// has already run for the new mode.
		if (_item._upgrading == 2) {
			netPeer._this._gold -= _protoU._gold;
			netPeer._this._cash -= _protoU._cash;
		}

		// Upgrades that take 30 minutes or longer get an Android notification, but only if the
		// send succeeded and push is turned on; the item ID's hash is the notification ID and the
		// upgrade time is the delay.
		if (netPeer._this.SendUpgradeItem(_item._itemID, _item._upgrading) == true) {
			if(_protoU._upgradingTime >= 30*60) {	// 30분 이상 걸리는 작업은 완료 시점에 알림을 예약.
				string message = null;

				if((_item._proto._itemType & itemType.item) != 0) {
					message = (_item._proto._itemType == itemType.material)? string.Format(LanguageManager.getText("localPush_4", true), _item._itemName) : string.Format(LanguageManager.getText("localPush_5", true), _item._itemName);
				} else {
					message = (_AllUpdated == 0)? string.Format(LanguageManager.getText("localPush_2", true), _item._itemName) : string.Format(LanguageManager.getText("localPush_3", true), _item._itemName);
				}

				if(SaveData._optPush && AndroidNotificationManager.Instance != null) AndroidNotificationManager.Instance.ScheduleLocalNotification(_item._itemID.GetHashCode(), message, UIManagerGame._this._s_title, _protoU._upgradingTime);
			}
		}
	}

	/// <summary>
	/// Called by the server with a result code and an optional new item, or by the Update timer
	/// with 0 to show the popup once the short timer has run out.
	/// </summary>
	public	void	UpgradingEnd1(int success, itemData item = null) //업그레이드 서버 합동 체크 함수
	{
		// A 0 keeps the stored result, so the timer's call reuses the code the server sent.
		if (success != 0) _success = success;

		if(_item != null) {
			// The boost mode is stored in gu._upgradeBoost before the item is reset, so that the
			// success texts can show the 2x or 1x multiplier.
			if(_item._upgrading != 0) gu._upgradeBoost = _item._upgrading;

			_item._upgrading		= 0;
			_item._uprgadeRate		= 0;

			// An item with no count left is unequipped and removed from the inventory.
			if (_item._count <= 0) {
				if (UIManagerGame._this._winGameInven != null) {
					UIManagerGame._this._winGameInven.UnEquip(_item._itemID, true);
				}

				gProto._this.DeleteItemList(_item);
				netPeer._this._listItemData.Remove(_item);
			}
		}

		if(item != null) {
			_newItem = item;
			_loadString = false;
		}

		// The popup waits until the short timer has run out; if the reply comes earlier,
		// _upgradeProgress becomes 2 and the timer calls back here with 0.
		if (_uprgadeEndTime1 == 0)
		{
			itemData	item1 = (_newItem != null) ? _newItem : _item;

			if (_success == 1)
			{
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success1", true), item1._itemName, item1._strengthen), true);
			}
			else if (_success == 2)
			{
				if((item1._proto._itemType & itemType.item) != 0) {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success5", true), item1._itemName, (gu._upgradeBoost == 2)? 2 : 1), true);
				} else {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success2", true), item1._itemName, LanguageManager.getText(_protoU._upgradeValue1m.ToString(), true)), true);
				}
			}
			else if (_success == 4)
			{
				if((item1._proto._itemType & itemType.item) != 0) {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success5", true), item1._itemName, (gu._upgradeBoost == 2)? 2 : 1), true);
				} else {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success4", true), item1._itemName, UIManagerGame._this._s_item_grade[(int)(item1._proto._itemGrade)]), true);
				}
			}
			else if (_success == 3)
			{
				// Code 3 shows the gold or cash reward, with the colour code passed into the text
				// format.
				if (_protoU._upgradeType == upgradeType.gold) UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success3", true), "ffff00", item1._itemName, _protoU._upgradeValue1m, LanguageManager.getText("gold", true)), true);
				if (_protoU._upgradeType == upgradeType.cash) UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("upgrade_success3", true), "00ffff", item1._itemName, _protoU._upgradeValue1m, LanguageManager.getText("cash", true)), true);
			}
			else if (_success == -1)
			{
				UIManagerGame._this.CreateWin_MessagePopup(false, LanguageManager.getText((item1._proto._itemType == itemType.material)? "upgrade_failed_2" : ((item1._proto._itemType & itemType.item) != 0)? "upgrade_failed_3" : "upgrade_failed_1", true), true);
			}
			else if (_success == -10)
			{
				// Code -10 adds a second line naming the item; UpgradingEnd2 then fades the window
				// out instead of resetting it.
				UIManagerGame._this.CreateWin_MessagePopup(false, LanguageManager.getText((item1._proto._itemType == itemType.material)? "upgrade_failed_2" : ((item1._proto._itemType & itemType.item) != 0)? "upgrade_failed_3" : "upgrade_failed_1", true)+"\n"+_s_itemName+" "+LanguageManager.getText("upgrade_failed_1_1", true), true);
			}
		}
		else
		{
			_upgradeProgress = 2;
		}
	}

	/// <summary>
	/// Ends the upgrade cycle: a -10 result fades out, every other result resets the item and the
	/// buttons so another upgrade can start.
	/// </summary>
	private	void	UpgradingEnd2(bool close) //업그레이드 체크 함수 끝
	{
		_uprgadeEndTime2 = 0;

		if (_success == -10) {
			CloseWinFadeOut();
		} else {
			if (close && UIManagerGame._this._messagePopup)
				UIManagerGame._this._messagePopup.CloseWin();

			if(_item._upgrading != 0) gu._upgradeBoost = _item._upgrading;

			_item._upgrading		= 0;
			_item._uprgadeRate		= 0;

			// Codes 2 and 4 are kept, because Upgradeable reads them to switch to the completed
			// stage.
			if (_success != 2 && _success != 4) {
				_success				= 0;
			}

			_upgradeProgress        = 0;	// 업그레이드 완료... 다시 활성화...

			// Releases the button lock set in Start and the lock state of each upgrade button.
			BtnBase._lockButton = null;
			_upgrade1.UnlockButton2();
			_upgrade2.UnlockButton2();
			_speedup.UnlockButton2();
		}

		if (_item._count <= 0) {
			// The item is unequipped only when close is true, but with no count left it is always
			// removed.
			if (close && UIManagerGame._this._winGameInven != null)
				UIManagerGame._this._winGameInven.UnEquip(_item._itemID, true);

			gProto._this.DeleteItemList(_item);
			netPeer._this._listItemData.Remove(_item);
		}

		// Recomputes the requirement, and clearing _wasCreated makes Update rebuild the result
		// message for the new state.
		if(_success != -10) {
			Upgradeable();

			_wasCreated = false;
			DestroyRT();

			_upgrade1.Destroy();
			_upgrade2.Destroy();
			_speedup.Destroy();
		}
	}

	/// <summary>
	/// For a -10 result the reset that UpgradingEnd2 skipped happens here, before the window
	/// closes; in every case the inventory button is released and the cameras are restored.
	/// </summary>
	public	override void	CloseWinImm()
	{
		if (_success == -10) {
			if (UIManagerGame._this._messagePopup) UIManagerGame._this._messagePopup.CloseWinImm();

			if(_item._upgrading != 0) gu._upgradeBoost = _item._upgrading;

			_item._upgrading		= 0;
			_item._uprgadeRate		= 0;

			_success				= 0;
			_upgradeProgress        = 0;	// 업그레이드 완료... 다시 활성화...

			BtnBase._lockButton = null;
			_upgrade1.UnlockButton2();
			_upgrade2.UnlockButton2();
			_speedup.UnlockButton2();
		}

		if (_invenBtn != null)
			_invenBtn.PressRelease();

		if (_saveActiveCamera1) uim._this.GetUICamera().gameObject.SetActive(true);
		if (_saveActiveCamera2) SceneControl._control._CamMoveZoom.GetCamera().gameObject.SetActive(true);

		_CloseWinImm();
	}

	/// <summary>
	/// After the upgrade scene is destroyed, unused assets are unloaded and garbage collection is
	/// run so its resources are freed.
	/// </summary>
	public override void	CloseWin()
	{
		BtnBase._lockButton = null;
		_CloseWin();
		_sceneUpgrade.Destroy();
		DestroyImmediate(_scene);

		Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	/// <summary>
	/// Fades out over 6 seconds; FadeOutEnd runs when the fade finishes.
	/// </summary>
	public	void	CloseWinFadeOut()
	{
		UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, FadeOutEnd, 6.0f);
	}

	/// <summary>
	/// Fades back in and shows the inventory window again; for satellite items it also rebuilds the
	/// satellite view with the current character's class index and the two saved satellite items.
	/// </summary>
	void	FadeOutEnd()
	{
		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);

		if(UIManagerGame._this._winGameInven != null) {
			UIManagerGame._this._winGameInven._sceneInven.Hide(false);
			UIManagerGame._this._winGameInven._Show		= true;

			if((_item._proto._itemType & itemType.satellite) != 0) {
				int		charIdx	= (netPeer._this.GetCurCharData() != null)? netPeer._this.GetCurCharData()._class-1 : netPeer._this._debugChooseCharIdx;

				UIManagerGame._this._winGameInven._sceneInven._charBase.SetSatelliteInven(UIManagerGame._this._winGameInven._sceneInven, true, charIdx, 0, 0, 0, 0, netPeer._this.GetItem(SaveData._SAT01_id), netPeer._this.GetItem(SaveData._SAT02_id));
			}
		}
	}

	/// <summary>
	/// Builds the "+value" text for one stat of _item, or returns null when the stat is 0.
	/// </summary>
	string	SetText(statType stat) {
		if (stat != 0) {
			float	v1 = 0;
			float	v2 = 0;

			itemData.GetItemAbility(_item, stat, ref v1, ref v2);

			return gu.ItemNumToStr(stat, UIManagerGame._this._s_stat[(int)stat], v1, v2, false, "+");
		}

		return null;
	}

	/// <summary>
	/// Draw callback set in Awake; it draws nothing when Draw is false, and only the completion
	/// flash is drawn before the result message exists.
	/// </summary>
	void	DrawWinItem(bool Draw)
	{
		if (!Draw)
			return;

		var uim = UIManagerGame._this;

		if(_wasCreated) {
			itemData	item = (_newItem != null)? _newItem : _item;

			if (_AllUpdated <= 0)
			{
				// Draws the full-width dark bar, and on top of it a green fill in proportion to
				// the upgrade rate while an upgrade is running.
				uim.DrawIndicator(uim._barB, _barX1, _barY1, 1, _barW, _CurColor, _UsingViewport);

				if (item._upgrading != 0)
				{
					uim.DrawIndicator(uim._barG, _barX1, _barY1, (float)item._uprgadeRate, _barW, _CurColor, _UsingViewport);
				}

				// Remaining seconds are the upgrade time times (1 - rate); for example, 3600 at
				// rate 0.25 leaves 2700, which is shown as "0:45:00".
				double time = _protoU._upgradingTime;

				if (item._uprgadeRate > 0) time -= item._uprgadeRate * time;

				// Adding 0.5 before the seconds are turned into ticks rounds them to the nearest
				// second.
				DateTime Times = new DateTime((long)((time+0.5)*10000000));

				string value;

				// DateTime hours wrap at 24, so a full day would show as 00:00:00; a remaining
				// time of exactly 86400 seconds at a rate below 0.1 is shown as "24:00:00"
				// instead.
				if (_protoU._upgradingTime >= 24 * 60 * 60 && Times.Hour == 0 && Times.Minute == 0 &&
					Times.Second == 0 && item._uprgadeRate < 0.1d)
				{
					value = "24:00:00";
				}
				else if (_protoU._upgradingTime >= 10 * 60 * 60)
				{
					value = Times.Hour.ToString("D2") + ":" + Times.Minute.ToString("D2") +
							":" + Times.Second.ToString("D2");
				}
				else if (_protoU._upgradingTime >= 60 * 60)
				{
					value = Times.Hour + ":" + Times.Minute.ToString("D2") +
							":" + Times.Second.ToString("D2");
				}
				else if (_protoU._upgradingTime >= 60)
				{
					value = Times.Minute + ":" + Times.Second.ToString("D2");
				}
				else
				{
					value = Times.Second.ToString("D2");
				}

				gu.DrawTextShadow(value, gu._rectZero, _barX2, _barY1+_barY2, _itemFontSizeU1, TextAnchor.MiddleRight, gu._colorWhite);
				gu.DrawTextShadow(_strNeedCount, gu._rectZero, _itemX2+_itemTextX21, _itemY2+_itemTextY21, _itemFontSize, TextAnchor.MiddleCenter, _needColor);

				gu.DrawTextureC((Texture)_msg_upgrade_result._rt, _itemTextX3, _itemStatY1, 1f, gu._colorWhite, true, _UsingViewport);

				// The shortfall hint appears only while idle and material is missing.
				if (_needNum > 0 && _upgradeProgress == 0) {
					gu.DrawTextShadow(_s_uItemName+" "+_needNum+_s_needNum, gu._rectZero, _itemTextX3, _itemTextY3, _itemFontSize, TextAnchor.MiddleCenter, _needColor);
				}
			}
			else
			{
				// Joins up to four stats with three spaces; four stats use the smallest font,
				// three use the middle size, and one or two use the largest.
				int		StatCount = 0;
				string	value = null;

				if (item._proto._stat1 != statType.none)
				{
					value += SetText(item._proto._stat1);
					StatCount++;
				}

				if (item._proto._stat2 != statType.none)
				{
					if (StatCount > 0)
						value += "   ";

					value += SetText(item._proto._stat2);
					StatCount++;
				}

				if (item._proto._stat3 != statType.none)
				{
					if (StatCount > 0)
						value += "   ";

					value += SetText(item._proto._stat3);
					StatCount++;
				}

				if (item._proto._stat4 != statType.none)
				{
					if (StatCount > 0)
						value += "   ";

					value += SetText(item._proto._stat4);
					StatCount++;
				}

				gu.DrawTextShadow(value, gu._rectZero, _itemTextX3, _itemStatY12, (StatCount > 3)? _itemFontSize : (StatCount > 2)? _itemFontSizeU1 : _itemFontSizeU2, TextAnchor.MiddleCenter, gu._colorGreen);
				
				if((item._proto._itemType & itemType.item) != 0) {
					gu.DrawTextShadow(_s_itemName+" "+string.Format(_s_newItem, (gu._upgradeBoost == 2)? 2 : 1), gu._rectZero, _itemTextX3, _itemTextY31, _itemFontSize, TextAnchor.MiddleCenter, gu._colorWhite);
				} else {
					if (_elevate)
						gu.DrawTextShadow(_s_itemName+" "+_s_elevate, gu._rectZero, _itemTextX3, _itemTextY31, _itemFontSize, TextAnchor.MiddleCenter, gu._colorWhite);
					else
						gu.DrawTextShadow(_s_itemName+" "+_s_allCompletion, gu._rectZero, _itemTextX3, _itemTextY31, _itemFontSize, TextAnchor.MiddleCenter, gu._colorWhite);
				}
			}

			// Item-type items also show their owned count, under the item in stage 0 and at the
			// centre otherwise.
			if((item._proto._itemType & itemType.item) != 0) {
				if (_AllUpdated == 0) {
					gu.DrawTextShadow(string.Format(_s_itemCount1, _item._count), gu._rectZero, _itemX1, _itemY1+_sPosY, _itemFontSize, TextAnchor.MiddleCenter, gu._colorGreen);
				} else {
					gu.DrawTextShadow(string.Format(_s_itemCount2, _item._count), gu._rectZero, _itemX0, _itemY1+_sPosY2, _itemFontSize, TextAnchor.MiddleCenter, gu._colorGreen);
				}
			}
		}

// 	전부 알파값 이동이기 때문에 사이즈 조절 안함
		if (_completeEffect)
		{
			// The flash moves forward at 0.3 curve units per second; while no result has arrived
			// it is held at 0.55.
			_completeEffTime += gu._uiDeltaTime*0.3f;

			// Once a result has come in, _waitingRecv is set to -1, which makes Update end the
			// step and stops the hold, so the flash plays on to 1.
			if (_waitingRecv == 0) {
				if (_success != 0) {
					_waitingRecv = -1;
				} else {
					_completeEffTime = 0.55f;
				}
			}

			// When the curve passes 1 the flash stops and the handshake goes back to 0 for the
			// next completion.
			if (_completeEffTime > 1)
			{
				_waitingRecv = 0;
				_completeEffect = false;
			}

			// The curve value blends between the two completion colours, and the texture is drawn
			// over the whole window.
			float	v = _curveCompleteColor.Evaluate(_completeEffTime);

			gu.drawTexture(_texComplete, _CurPS, Color.Lerp(_completeC1, _completeC2, v), true, _UsingViewport);
		}
	}
};
