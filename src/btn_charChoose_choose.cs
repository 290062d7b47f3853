/*
 * Lobby button that enters the game with the selected character. On Start it checks the selected
 * character's class bit in the tutorial class mask. If that class's tutorial is not yet done, a
 * character above level 1 reports it as done to the server, while a level-1 character takes the
 * tutorial path and shows the alternate label _msg2. In LateUpdate a release (R1) takes the shared
 * button lock. The tutorial path fades music and screen to black, then CompleteFadeOut loads a
 * zone chosen from the tutorial step; the normal path sends the choose request and locks the
 * window.
 */
using UnityEngine;

public class btn_charChoose_choose : BtnBasePressAnimFlash
{
	public string _msg2;

	bool _tutorial;
	public TextEffectEleBtn _msgButton;

	public override bool Close(bool sort)
	{
		_msgButton.Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		// Class IDs start at 1, and class N maps to bit N-1 of the mask, so class 3 tests 1 << 2 =
		// 4.
		byte charClass = netPeer._this._listCharData[scene_lobby._this._sceneChar._selectIdx]._class;

		if ((netPeer._this._tutorialClass & (1 << (charClass - 1))) == 0) // 진행 전의 클래스면
		{
			if(netPeer._this._listCharData[scene_lobby._this._sceneChar._selectIdx]._level > 1) // 2각성까진 튜토리얼 스킵
				netPeer._this.SendTutorialStep(netPeer._this._tutorialStep, (byte)(1 << (charClass - 1)));
			else
				_tutorial = true;
		}

		if (_tutorial)
		{
			_msgButton._text = _msg2;
		}

		_msgButton.Init(this);
		Init_BtnBasePressAnim(false);
	}

	void CompleteFadeOut()
	{
		netPeer._this._chooseCharIdx = scene_lobby._this._sceneChar._selectIdx;
		// Steps 10 and 11 are kept; any other step is replaced by 10 before it is used as the zone
		// ID.
		if (_tutorial && netPeer._this._tutorialStep != 10 && netPeer._this._tutorialStep != 11)
		{
			// 본 튜토리얼로 바로 넘어가지 않게 수정
			netPeer._this._tutorialStep = 10;
		}

		// The tutorial step doubles as the zone prototype ID loaded below.
		netPeer._this._curZoneProtoID = netPeer._this._tutorialStep;
		scene_lobby._this._winCharChoose.CloseWin();
		scene_lobby._this._protoZoneInGame = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
		scene_lobby._this.LoadGame(netPeer._this._curZoneProtoID);
	}

	void LateUpdate()
	{
		// 버튼 대기열 약속
		if(_msgButton.Make(this))
		{
			Init_BtnBasePressAnim(false);
		}

		if (_deferredDrawCount > 0)
			return;

		base.LateUpdate();

		WaitResponse();

		// 다른 버튼에 가려짐
		if (_lockButton != null && _lockButton != this && _BtnStat != BtnStat.BtnStat_D)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		// Taking the lock here means only the first release frame acts; later frames see
		// _lockButton == this and skip this block.
		if (_lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			_lockButton = this;

			if (_tutorial)
			{
				bgMusic._this.FadeOut(2.5f);
				UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.Layer09, CompleteFadeOut, 3.0f);
			}
			else
			{
				netPeer._this.SendChooseChar(scene_lobby._this._sceneChar._selectIdx);
				LockWin();
			}

			// 현재 UIRes 로딩이 완료된 경우 방어
			if (wwwManager.IsLoaded("UIRes"))
			{
				wwwManager.Load("UIRes", "atlas_ui_01", wwwLoadType.TextureAtlas);
				wwwManager.Load("UIRes", "loading_atlas", wwwLoadType.TextureAtlas);
			}
		}

		SetDrawBtnStat((_lockButton == this)? BtnStat.BtnStat_D : BtnStat.BtnStat_E);

		AnimButton();

		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
