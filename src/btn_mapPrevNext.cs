/*
 * Steps the selected zone forward or backward through gProto._this._protoZoneSelect when a lobby
 * arrow button is pressed, and keeps the paired opposite arrow enabled. Each frame, Update first
 * lowers the button state while the frame is fading or hidden, and disables the button for anyone
 * who is not the master client. On a press (BtnStat_P1) it finds the current zone's index and
 * moves one step, clamping at either end. It writes the new proto ID to
 * netPeer._this._curZoneProtoID and sends it only when it differs from _prevZoneProtoID. A second
 * pass sets the enabled flags at the list ends, then the colour pulses toward _tranColor; the
 * owner draws the button through DrawMapPrevNext.
 */
using UnityEngine;

public class btn_mapPrevNext : BtnLobbyBaseAnim {
	/// <summary>
	/// The opposite arrow. A step in either direction re-enables it, because moving away from one
	/// end makes the other direction valid again.
	/// </summary>
	public btn_mapPrevNext _couple;
	public bool _nextType;
	public Color _tranColor;
	/// <summary>
	/// Pulse timer that grows by 3 per second. From 0 to 3 nothing changes, from 3 to 4 the colour
	/// blends toward _tranColor, from 4 to 5 it blends back, then it resets, so one cycle lasts
	/// about 5/3 seconds.
	/// </summary>
	private float _advColor;
	private bool _dirColor;
	private void Start() {
		Init_BtnLobbyBaseAnim();
	}
	private void Update() {
		if (netPeer._this == null) return;
		if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1) {
			if (_BtnStat == BtnStat.BtnStat_P1 ||
				_BtnStat == BtnStat.BtnStat_P2 ||
				_BtnStat == BtnStat.BtnStat_R1 ||
				_BtnStat == BtnStat.BtnStat_R2) {
				_BtnStat = BtnStat.BtnStat_E;
			}
		}
		foreach (BtnLobbyBaseAnim obj in _pressedSub) {
			if (obj._isPressed) {
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}
		
		if (netPeer._this != null
			// 방장이면 방장 스테이지 선택
			&& !netPeer._this.IsMasterClientPlayer()) {// 방장이 아니면 스테이지 선택 버튼 Disable.
			_BtnStat = BtnStat.BtnStat_D;			
		}

		if (_BtnStat != BtnStat.BtnStat_D) {
			if (_frame.IsShow() != 0 &&
				_Enable &&
				_BtnStat == BtnStat.BtnStat_P1) {
				int iZone;
				int tt;
				if (_nextType) {
					// Finds the index whose GetLevel recognises the current zone proto ID. If none
					// does, iZone ends at Length and the clamp below picks the last zone.
					for (iZone = 0, tt = gProto._this._protoZoneSelect.Length; iZone < tt; iZone++) {
						if (gProto._this._protoZoneSelect[iZone].GetLevel(netPeer._this._curZoneProtoID) != null)
							break;
					}
					// Example: with 4 zones and the current zone at index 2, iZone becomes 3,
					// which is at least Length-1 (3), so it stays 3 and this arrow disables
					// itself.
					iZone++;
					if (iZone >= gProto._this._protoZoneSelect.Length - 1) {
						iZone = gProto._this._protoZoneSelect.Length - 1;
						_Enable = false;
					}
					_couple._Enable = true;
				}
				else {
					for (iZone = 0, tt = gProto._this._protoZoneSelect.Length; iZone < tt; iZone++) {
						if (gProto._this._protoZoneSelect[iZone].GetLevel(netPeer._this._curZoneProtoID) != null)
							break;
					}
					// If no zone matched, iZone drops from Length to Length-1, so the last zone is
					// chosen.
					iZone--;
					if (iZone <= 0) {
						iZone = 0;
						_Enable = false;
					}
					_couple._Enable = true;
				}
				netPeer._this._curZoneProtoID = gProto._this._protoZoneSelect[iZone].GetProtoID();
				// The send happens only on a real change, so pressing at an end does not resend
				// the same zone.
				if (netPeer._this._curZoneProtoID != netPeer._this._prevZoneProtoID) {
					netPeer._this._prevZoneProtoID = netPeer._this._curZoneProtoID;
					netPeer._this.SendGameChooseZone((short)netPeer._this._curZoneProtoID);
				}
				
			}
			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_R1);
		}
		if (_frame.IsShow() != 0 &&
			_Enable) {
			int iZone;
			int tt;
			if (_nextType) {
				// This pass matches by GetProtoID and changes only the enabled flags, not the
				// zone, so the arrow states follow _curZoneProtoID even when a press here did not
				// change it.
				for (iZone = 0, tt = gProto._this._protoZoneSelect.Length; iZone < tt; iZone++) {
					if (gProto._this._protoZoneSelect[iZone].GetProtoID() == netPeer._this._curZoneProtoID)
						break;
				}
				if (iZone >= gProto._this._protoZoneSelect.Length - 1) {
					iZone = gProto._this._protoZoneSelect.Length - 1;
					_Enable = false;
					_couple._Enable = true;
				}
			}
			else {
				for (iZone = 0, tt = gProto._this._protoZoneSelect.Length; iZone < tt; iZone++) {
					if (gProto._this._protoZoneSelect[iZone].GetProtoID() == netPeer._this._curZoneProtoID)
						break;
				}
				if (iZone <= 0) {
					iZone = 0;
					_Enable = false;
					_couple._Enable = true;
				}
			}
		}
		if (_frame.IsShow() == 0) {
			return;
		}
		// Ratio of 0 when released and 1 when fully pressed; it damps the colour pulse while the
		// button is held.
		float fRatio = _press / _pressDepth;
		_advColor += gu._deltaTime * 3f;
		if (_advColor > 3f) {
			if (!_dirColor) {
				// When released, the blend factor is _advColor-3 (0 to 1). When fully pressed, the
				// factor is 0, so the colour holds.
				_CurColor = Color.Lerp(_CurColor, _tranColor, Mathf.Lerp(_advColor - 3f, 0f, fRatio));
				if (_advColor >= 4f) {
					_dirColor = true;
				}
			}
			else {
				_CurColor = Color.Lerp(_tranColor, _CurColor, Mathf.Lerp(_advColor - 4f, 1f, fRatio));
				if (_advColor >= 5f) {
					_advColor = 0f;
					_dirColor = false;
				}
			}
		}
		_animTRS.Update(Quaternion.identity, 1f - fRatio, gu._uiDeltaTime);
		AnimButton();
	}
	public override bool DrawButtonSt() {
		return true;
	}
	public override void DrawButtonEd() {
	}
	public override void DrawButton() {
	}
	/// <summary>
	/// Shifts _CurPS.y by y only for this draw and restores it afterwards, so the offset does not
	/// build up across frames.
	/// </summary>
	public void DrawMapPrevNext(float y) {
		float fBackupY = _CurPS.y;
		_CurPS.y = y + _CurPS.y;
		DrawBtnBasePressAnim();
		_CurPS.y = fBackupY;
	}
}
