/*
 * Lobby room button that starts the game for the master client and toggles ready for everyone
 * else. It builds four text-effect render textures while shown and destroys them when hidden or on
 * a device reset. Each frame it picks one of them as the button face from the current role and
 * ready state. netPeer._multiUseAcid acts as a one-shot trigger: UseAcid sets it to 1, the next
 * shown Update runs the press logic without a click, and the flag then becomes -1. LateUpdate
 * loops the flash effect only while all players are ready and more than one is present.
 */
using UnityEngine;
using System;

public class btn_inGameRoom_readyStart : BtnLobbyBaseAnimFlash
{
	/// <summary>
	/// Face selectors: Ready shows _msgButton1, GameStart _msgButton2, CancelReady _msgButton3 and
	/// WaitingPlayer _msgButton4.
	/// </summary>
	private const int _typeReady = 1;
	private const int _typeGameStart = 2;
	private const int _typeCancelReady = 3;
	private const int _typeWaitingPlayer = 4;

	private bool _wasCreated;
	private int _type = _typeGameStart;
	public TextEffectEleRT _msgButton1;
	public TextEffectEleRT _msgButton2;
	public TextEffectEleRT _msgButton3;
	public TextEffectEleRT _msgButton4;

	/// <summary>
	/// Frees all four text effects before the base close runs.
	/// </summary>
	public override bool Close(bool sort)
	{
		_msgButton1.Destroy();
		_msgButton2.Destroy();
		_msgButton3.Destroy();
		_msgButton4.Destroy();

		return base.Close(sort);
	}

	/// <summary>
	/// Arms the one-shot trigger that Update consumes while the button is shown.
	/// </summary>
	public void UseAcid()
	{
		netPeer._multiUseAcid = 1;
	}


	void Start()
	{
		Init_BtnLobbyBaseAnim();

		_showDir = 1;
	}

	void Update()
	{
		// Parsed as (!_Show && _wasCreated) || reset, so a device reset destroys the textures even
		// while shown, and the next block rebuilds them in the same frame.
		if (_Show == false && _wasCreated || uim._resetDependentDevice) {
			_wasCreated = false;
			_msgButton1.Destroy();
			_msgButton2.Destroy();
			_msgButton3.Destroy();
			_msgButton4.Destroy();
		}

		if (_Show && _wasCreated == false) {
			_wasCreated = true;
			makeTextEffect.Make(gameObject, _msgButton1);
			makeTextEffect.Make(gameObject, _msgButton2);
			makeTextEffect.Make(gameObject, _msgButton3);
			makeTextEffect.Make(gameObject, _msgButton4);
			// On each fresh showing, a leftover ready flag is cleared and broadcast as false when
			// nothing was paid in and either the trigger is unarmed or coins are below
			// _MPNeedCoin.
			if (netPeer._this._readyBtn && netPeer._this._intoMP <= 0) {
				if (netPeer._multiUseAcid == 0 || netPeer._this._coin < gProto._this._MPNeedCoin) {
					netPeer._this._readyBtn = false;
					netPeer._this.SendGameReady(netPeer._this._readyBtn, 0);
				}
			}
		}

		// 상태 확인
		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1 || scene_lobby._this._setGameStart
			|| _lockButton != null) {
			// While the frame fades, is hiding, a game start is pending or any button is locked,
			// pending press and release states drop to E so no action fires.
			if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
				_BtnStat = BtnStat.BtnStat_E;
		}
		foreach (BtnLobbyBaseAnim btn in _pressedSub) {
			if (btn._isPressed) {
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}
		if ((_Show && netPeer._multiUseAcid == 1) ||
			_BtnStat != BtnStat.BtnStat_D) {
			// Runs on an armed trigger or on a real release (R1) of an enabled button in a shown
			// frame that another button has not locked.
			if ((_Show && netPeer._multiUseAcid == 1) ||
				(_lockButton != this && _frame.IsShow() != 0 && _Enable &&
				(_BtnStat == BtnStat.BtnStat_R1))) {
				if (netPeer._localPlayer != null) {
					if (netPeer._this.IsMasterClientPlayer() && netPeer._this.IsPlayersGameReady()) {
						int needCoin = netPeer._this.GetNeedCoin((short)netPeer._this._curZoneProtoID);

						// Checks in order: the gem popup only if the trigger was never armed (0)
						// and coins cover _MPNeedCoin; then the store for lack of coin; then the
						// store when more than 120 items are held; then an error when playing
						// alone.
						if (netPeer._multiUseAcid == 0 &&
							netPeer._this._intoMP < needCoin && netPeer._this._coin >= gProto._this._MPNeedCoin) {
							UIManagerGame._this.CreateWin_NeedGem(gProto._this._MPNeedCoin, "#needGem_msg13", this, 3);
						}
						else if (netPeer._this._intoMP <= 0 && netPeer._this._coin < gProto._this._MPNeedCoin) {
							UIManagerGame._this.CreateWin_GotoStore(9000, "#gotoStore_msg11", null); // 부족
						}
						else if (netPeer._this._listItemData.Count > 120) {
							UIManagerGame._this.CreateWin_GotoStore(0, "#gotoStore_msg15", null);
						}
						else if (netPeer._this._players.Count == 1) {
							UIManagerGame._this.CreateWin_MessagePopup(false, "@gameStart_multi_err1", true, false, null, null, false, false, true);
						}
						else {
							protoZone pz = gProto._this.GetProtoZone((Int32)netPeer._this._curZoneProtoID);
							int maxPlayer = pz._maxUser;
							if (pz != null && maxPlayer > pz._maxUser) {
								maxPlayer = pz._maxUser;
							}

							// Arcade zones need a full room: with maxPlayer 4 and 3 players, err3
							// is shown with 4 filled in.
							if (netPeer._this._players.Count < maxPlayer && (pz._zoneType & (zoneType.Arcade | zoneType.TowerDefenseArcade)) != 0) {
								UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("gameStart_multi_err3", true), maxPlayer), true, false, null, null, false, false, true);
							}
							else if (netPeer._this._players.Count > maxPlayer) {
								UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("gameStart_multi_err2", true), maxPlayer), true, false, null, null, false, false, true);
							}
							else {
								// Locking to this button makes it draw pressed and freezes the
								// face selection below until the frame hides.
								BtnBase._lockButton = this;

								// send game start
								netPeer._this.SendGameStart();
								BtnBase.LockWin();
							}
						}

						// The music fade runs on every master press, including the ones that only
						// opened a popup.
						bgMusic._this.FadeOut(1.0f);
					}
					else if (netPeer._this.IsMasterClientPlayer() == false) {
						bool createNow = true;

						// The coin and inventory checks apply only when turning ready on, so
						// cancelling ready always goes through.
						if (netPeer._this._readyBtn == false) {
							int needCoin = netPeer._this.GetNeedCoin((short)netPeer._this._curZoneProtoID);

							if (netPeer._multiUseAcid == 0 &&
								netPeer._this._intoMP < needCoin && netPeer._this._coin >= gProto._this._MPNeedCoin) {
								UIManagerGame._this.CreateWin_NeedGem(gProto._this._MPNeedCoin, "#needGem_msg13", this, 3);
								createNow = false;
							}
							else if (netPeer._this._intoMP <= 0 && netPeer._this._coin < gProto._this._MPNeedCoin) {
								UIManagerGame._this.CreateWin_GotoStore(9000, "#gotoStore_msg11", null); // 부족
								createNow = false;
							}
							else if (netPeer._this._listItemData.Count > 120) {
								UIManagerGame._this.CreateWin_GotoStore(0, "#gotoStore_msg15", null);
								createNow = false;
							}
						}

						if (createNow) {
							netPeer._this._readyBtn = !netPeer._this._readyBtn;

							// broad cast
							netPeer._this.SendGameReady(netPeer._this._readyBtn, 0);
						}
					}
				}

				// Set to -1 rather than 0, so the == 0 checks keep skipping the gem popup after
				// the trigger is spent.
				if (netPeer._multiUseAcid == 1) {
					netPeer._multiUseAcid = -1;
				}
			}

			// The start lock is released once the frame has finished hiding.
			if (_lockButton == this && _frame.IsHid()) {
				_lockButton = null;
			}

			SetDrawBtnStat((_lockButton == this) ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);
		}

		if (_frame.IsShow() == 0) // 윈도우가 열리지 않았을 때는 스테이터스 표시 갱신은 하지 않게 한다.
			return;

		// Set Anim
		if (netPeer._this != null && _frame.IsShow() > 0 && scene_lobby._this._setGameStart == false && _lockButton != this) {
			if (netPeer._this.IsMasterClientPlayer()) {
				// The master sees GameStart only with everyone ready and at least two players;
				// otherwise it sees Ready.
				if (netPeer._this.IsPlayersGameReady() && netPeer._this._players.Count > 1) {
					_type = _typeGameStart;
				}
				else {
					_type = _typeReady;
				}
			}
			else {
				if (netPeer._this._readyBtn == true)
					_type = _typeCancelReady;
				else
					_type = _typeWaitingPlayer;
			}
		}

		if (_type == _typeGameStart) {
			_Texture1 = _Texture2 = _Texture3 = _Texture4 = _msgButton2._rt;
		}
		else if (_type == _typeReady) {
			_Texture1 = _Texture2 = _Texture3 = _Texture4 = _msgButton1._rt;
		}
		else if (_type == _typeCancelReady) {
			_Texture1 = _Texture2 = _Texture3 = _Texture4 = _msgButton3._rt;
		}
		else if (_type == _typeWaitingPlayer) {
			_Texture1 = _Texture2 = _Texture3 = _Texture4 = _msgButton4._rt;
		}

		_material.mainTexture = _Texture1;
		_animTRS.Update(Quaternion.identity, 1.0f - _press / _pressDepth, gu._uiDeltaTime);

		AnimButton();

		// 비활성 상태이면 색깔 변형
		if (GetDrawBtnStat() == BtnStat.BtnStat_D) {
			_curColor *= gu._colorGray;
		}
	}

	/// <summary>
	/// Drives the flash effect. It loops while the room can start, lets a running cycle finish
	/// otherwise, and clears the effect and texture when the frame closes.
	/// </summary>
	void LateUpdate()
	{
		if (netPeer._this == null) {
			return;
		}

		if (_showDir != 2 && _frame.IsShow() > 0) {
			if (netPeer._this.IsPlayersGameReady() && netPeer._this._players.Count > 1) {
				// Restores the face texture when it was cleared on close or lost on a device
				// reset.
				if (_material.mainTexture == null || uim._resetDependentDevice) {
					_material.mainTexture = _Texture1;
				}

				if (_effMtrl.enabled == false)
					_effMtrl.Rewind(_stTime);

				_effMtrl._loop = _saveLoop;
			}
			else {
				if (_effMtrl._advTime < 0.2f || _effMtrl._advTime > _saveLoop) { // 비활성 상태가 되면 loop 1을 하면 이펙트가 취소되도록 한다.
					_effMtrl.enabled = false;
				}
				else {
					_effMtrl._loop = 0.0f; // loop 0 로 1을 하면 이펙트가 취소되지 않도록 한다.
					if (_effMtrl._advTime > 1.0f)
						_effMtrl.Rewind(_stTime);
				}
			}
		}
		else if (_frame.IsShow() == 0) {
			if (_effMtrl.enabled) {
				_effMtrl.enabled = false;
				_material.mainTexture = null;
			}
		}
	}
}
