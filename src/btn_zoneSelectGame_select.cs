/*
 * A zone entry button in a zoneSelectGame_win that shows the coin cost of one of the window's two
 * zones and starts that zone when released. Start picks the zone by _type and computes the needed
 * coins from the level-limited proto ID. LateUpdate rebuilds the text bubble and takes the shared
 * static button lock on release. In solo play it also checks coins and inventory size. On entry it
 * closes the parent window and creates a persistent fade-out whose end calls FadeOutEnd.
 * DrawButton repaints the coin text when needed, then draws the button and its flash effect.
 */
using UnityEngine;

public class btn_zoneSelectGame_select : BtnBasePressAnimFlash {
	/// <summary>
	/// 1 selects the parent's _protoZone1; any other value selects _protoZone2.
	/// </summary>
	public int _type;

	zoneSelectGame_win _parent;
	protoZone _protoZone;
	/// <summary>
	/// Set when _msgButton rebuilds its texture, so DrawButton repaints the coin text on the next
	/// draw.
	/// </summary>
	bool _btnChanged;

	/// <summary>
	/// Coin count at the last repaint; DrawButton compares it with the live count to spot changes.
	/// </summary>
	int _curCoin;
	int _needCoin;
	string _strNeed;

	/// <summary>
	/// Copy of _CurPS taken in Update and written back at the end of DrawButton.
	/// </summary>
	Rect _saveCurPS;

	/// <summary>
	/// Fade-out completion callback registered in LateUpdate. It recomputes the level as Start
	/// does: the character's icon info for this zone, clamped by GetLimitLevel, then mapped to the
	/// proto ID that is sent. Only solo play sends anything here.
	/// </summary>
	void FadeOutEnd()
	{
		charData zoneCharData = netPeer._this.GetCurCharData();
		int iconⅠnfo = zoneCharData.GetZoneIconInfo(_protoZone._iconID);
		iconⅠnfo = _protoZone.GetLimitLevel(iconⅠnfo);
		if(netPeer._soloPlay)
		{
			netPeer._this._setStartFromGame = -1;
	        netPeer._this.SendGameStartSolo(_protoZone.GetProtoID(iconⅠnfo), false);
			BtnBase.LockWin();
		}
		else
		{
		}
	}

	bool _enter;
	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		// The text button is destroyed before the base close runs.
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
    {
		_msgButton.Init(this);	// 버튼생성

		Init_BtnBasePressAnim(false);

		_parent = (zoneSelectGame_win)_Parent;	// 부모 윈도우 설정
		// If the chosen zone is null, no cost is computed and LateUpdate returns at its first
		// check, so the button never reacts.
		_protoZone = _type == 1 ? _parent._protoZone1 : _parent._protoZone2;
		if(_protoZone != null)
		{
		    charData zoneCharData = netPeer._this.GetCurCharData();
		    int iconⅠnfo = zoneCharData.GetZoneIconInfo(_protoZone._iconID);
		    iconⅠnfo = _protoZone.GetLimitLevel(iconⅠnfo);
			_curCoin = netPeer._this._coin;		// 현재 코인
			_needCoin = netPeer._this.GetNeedCoin((short)_protoZone.GetProtoID(iconⅠnfo));		// 필요한 코인
			// The localized format string receives the needed coin count.
			_strNeed = string.Format(LanguageManager.getText("zoneSelect_needCoin", true), _needCoin);
		}
	}

	void Update()
	{
		_saveCurPS = _CurPS;
	}

	void LateUpdate()
	{
		if(_protoZone == null)
			return;

		// #gotoStore_msg11	{d}코인이 필요합니다.
		// 버튼텍퍼스트를 생성땜에 여러종류의 텍스트버튼 생성가능
		// (각 버튼 스클립트마다 각 텍스트버튼 인스턴스 생성 해줌)
		makeTextEffect._interceptTexBG = _protoZone._texZone;	// <----- 추가됨

		// Make runs with _interceptTexBG set to the zone texture so the bubble uses it as
		// background; the static is cleared right after so other buttons' Make calls don't pick it
		// up.
		if(_msgButton.Make(this, false))
		{
			_btnChanged = true;
			Init_BtnBasePressAnim(false);
		}

		makeTextEffect._interceptTexBG = null;

		// While draws are deferred, base update and all press handling are skipped for this frame.
		if(_deferredDrawCount > 0)
			return;

		base.LateUpdate();

		WaitResponse();

		// 다른 버튼이 눌리고 있으면..
		if(BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;	// 무효상태

		// 버튼 동작
		if(BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)		// 버튼이 눌리지 않았는데 눌림상태면,,,
		{
			// The static lock is taken first, so on later frames other buttons drop to BtnStat_E
			// and this block does not run again for this button.
			BtnBase._lockButton = this;

			// 코인 개수 체크
			_enter = true;
			// Coins and inventory are checked only in solo play; in multiplayer _enter stays true.
			// The inventory check blocks at 121 or more items.
			if(netPeer._soloPlay)
			{
				if(netPeer._this._coin < _needCoin)
				{
					// 입장 할 수 없습니다.
					_enter = false;
					UIManagerGame._this.CreateWin_GotoStore(9000, "#gotoStore_msg11", null);
				}
				// 인벤토리 꽉찼으면
				else if(netPeer._this._listItemData.Count > 120)
				{
					// 아이템 슬릇이 가득 찼습니다.
					_enter = false;
					UIManagerGame._this.CreateWin_GotoStore(0, "#gotoStore_msg15", null);
				}
			}

			if(_enter)
			{
				// In multiplayer a Layer12 background window is created and stored on the lobby
				// scene.
				if(!netPeer._soloPlay)
			        scene_lobby._this._zoneSelectLockWin = UIManagerGame._this.CreateWin_BG(UILayer.Layer12, true);

				_parent.CloseWin();

				// FadeOutEnd is passed as the fade's end callback. The fade window is kept with
				// _setDestroy false and DontDestroyOnLoad so it survives the scene load.
				netPeer._this._fadeOutLoadGame = UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, null, FadeOutEnd, 6f);
				netPeer._this._fadeOutLoadGame._setDestroy = false;
				SceneBase.DontDestroyOnLoad(netPeer._this._fadeOutLoadGame.gameObject);
			}
		}

		// ### 버튼 상태에 따라 출력할 이미지타입 결정
		SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_E : BtnStat.BtnStat_R1);

		// While this button holds the lock, _lockBtn_ignWaiting is set every frame.
		if(BtnBase._lockButton == this)
			BtnBase._lockBtn_ignWaiting = true;		// 버튼무한잠금옵션.
	
		// ### 버튼 애니메이션
		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}

	/// <summary>
	/// Draws _strNeed twice into the bubble's first render texture: a black shadow, then the
	/// coloured text. At _UIscale 1 the shadow sits at (int)(-22.5) = -22, (int)(22.5) = 22 and the
	/// text at -25, 20. The text is azure when the needed coins are at most the current coins or
	/// entry passed, otherwise light red. The GUI matrix scales screen-size coordinates onto the
	/// texture.
	/// </summary>
	void MakeCoinMsg()
	{
		RenderTexture rt = _msgButton._rt[0];
		GUI.matrix = Matrix4x4.Scale(new Vector3(UIElement._screenW/rt.width, UIElement._screenH/rt.height, 1));
		Graphics.SetRenderTarget(rt);

		gu.DrawText(_strNeed, new Rect(0, 0, rt.width, rt.height)
				, (int)(-25 * UIElement._UIscale+1.5f + UIElement._UIscale),
		          (int)(20 * UIElement._UIscale+1.5f + UIElement._UIscale), (int)(16 * UIElement._UIscale), TextAnchor.MiddleRight, gu._colorBlack, fontType.Default, FontStyle.Normal, false, false);

		gu.DrawText(_strNeed, new Rect(0, 0, rt.width, rt.height)
				, (int)(-25 * UIElement._UIscale),
		          (int)(20 * UIElement._UIscale), (int)(16 * UIElement._UIscale), TextAnchor.MiddleRight, (_needCoin <= _curCoin || _enter) ? gu._colorAzure : gu._colorLRed, fontType.Default, FontStyle.Normal, false, false);

		Graphics.SetRenderTarget(null);
	}

	/// <summary>
	/// Returns early without a network peer or with zero width.
	/// </summary>
	public override void DrawButton()
	{
		if(netPeer._this == null)
			return;
		if(_PosSize.width == 0)
			return;

		// 버튼텍스쳐 생성
		if(_btnChanged || (_curCoin != netPeer._this._coin && BtnBase._lockButton != this))
		{
			_btnChanged = false;
			_curCoin = netPeer._this._coin;

			MakeCoinMsg();
		}

		GUI.matrix = _parent._winTransform;

		// 버튼 출력. 버튼쉐이더용 텍스쳐 3장지정되므로 여기서 세팅.
		gu._setMtrlUI = gu._mtrlUI_LightBlend;
		gu._setMtrlUI.SetTexture("_LightTex", _texLightMap);	// 라이트텍스쳐 (투명도 포함)
		gu._setMtrlUI.SetTexture("_BlendTex", _msgButton._oTexture1);	// 문자텍스쳐
		gu._setMtrlUI.SetTexture("_AlphaTex", _texBlend);			// 블렌드텍스쳐
		DrawBtnBasePressAnim();
		gu._setMtrlUI = null;

		_material.mainTexture = _msgButton._oTexture1;	// 이펙트 텍스쳐 설정

		// 이펙트 that
		if(_effEnable)
		{
			// 눌림상태 스프라이트 변경
			if(_ignPress)
			{
				// With _ignPress, pressed states hide the effect by zeroing alpha and disabling
				// the uvAnim.
				if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
				{
					_curColor.a = 0;
					_effMtrl.enabled = false;
				}
			}

			if(_effMtrl._advTime < 1f)
			{
				gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
				// The effect is drawn only while _advTime is below 1 and the combined alpha
				// reaches at least 1/255.
				if(gu._tmpC.a >= (1f / 255f))
				{
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, gu.ps_, _material);
				}
			}
		}

		// Restores the position saved in Update.
		_CurPS = _saveCurPS;
	}

}
