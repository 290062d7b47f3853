/*
 * Keeps one player's network-side state for a multiplayer session: id, ready flags, last receive
 * time, combat stats, eight avatar slots and two satellite slots. The local player's instance is
 * filled from SaveData when it is built, and remote instances are filled by the Recv*_Broadcast
 * handlers. Those handlers unpack Photon Hashtables whose byte keys and value types must match
 * what the Send*_Broadcast methods write under event codes 25, 26 and 27. SendUseItem and
 * RecvUseItem form a request and response pair for item use. Pack and coupon rewards are shown as
 * a chain of popups through _tempItem, with each popup's close callback running the next step.
 */
using UnityEngine;
using System;
using ExitGames.Client.Photon;

public class netPlayer {

	/// <summary>
	/// Base unit in milliseconds for IsPlayerNoResponse, where the silence threshold is (delay+1)
	/// times this value.
	/// </summary>
	public const int _noResponseBaseTime = 3000;

	/// <summary>
	/// Stays -1 until the constructor sets it. It is compared with netPeer._localPlayer._id to tell
	/// the local player from remote ones, and it is the key for SceneGame.GetChar and
	/// GetActorProperty.
	/// </summary>
	public int				_id=-1;							//player ID

	public bool				_readyGame=false;
	public bool				_readyStage=false;
	public bool				_selRewardItem=false;			// 의뢰 선불 보상 선택 여부
	public int				_pvpTeam=0;						// PvP팀

	/// <summary>
	/// Subtracted from netPeer._serverTimeMS in IsPlayerNoResponse, so both must be on the same
	/// millisecond clock.
	/// </summary>
	public int				_recvTimeMS;					// 최근 수신 시간

	/// <summary>
	/// Both ratios start at -1. SetMyCharBase passes them to SetCurHPMP, and RecvAbility_Broadcast
	/// overwrites the HP ratio from key 14.
	/// </summary>
	public float			_pRatioHP=-1;
	public float			_pRatioMP=-1;

	//능력치 & 장착코스튬 & 네트워크지연
	public float 			_physical;
	public float 			_mental;
	public float 			_attPoint;
	public float 			_dex;
	public float 			_moveSpeed;
	public float 			_attSpeed;
	public float 			_critical;
	public float 			_attAccuracy;
	public float 			_freeze;
	public float 			_infection;
	public float 			_luck;
	public int				_caLevel;
	public string			_recvCountry;

	/// <summary>
	/// Eight slots filled by the constructor in HED, HAR, COT, PAN, FOT, GLV, RIN, WEP order. For
	/// the local player they hold item IDs that must be resolved through GetItem.
	/// RecvAvatarEquip_Broadcast writes received proto IDs into remote players' slots instead.
	/// </summary>
	public long[]			_equipAvatarParts=new long[8];

	/// <summary>
	/// Each satellite slot is a proto ID plus the item's _exValue1 as its level. A proto ID of 0
	/// counts as empty, and SendAvaterEquipAllInfo then skips that slot.
	/// </summary>
	public int				_equipSatellitePID1;
	public int				_equipSatelliteLv1;
	public int				_equipSatellitePID2;
	public int				_equipSatelliteLv2;


	public bool				_appPause;

	/// <summary>
	/// Both are set by SetClientInfo. The short holds latency plus bonus plus fps penalty, or
	/// short.MaxValue while the app is paused.
	/// </summary>
	public byte				_checkTick;
	public short			_netLatency_systemScoreFps;

	/// <summary>
	/// Holds the pack or coupon item whose rewards are on screen. The Get*Message callbacks read it
	/// only after a popup closes. A new pack or coupon result replaces it, and any chain still open
	/// would then read the new item's values.
	/// </summary>
	private itemData		_tempItem;


	/// <summary>
	/// For the local player, copies the eight avatar item IDs from SaveData and resolves both
	/// satellite items to proto ID and level, using 0 when an item is missing. A true result from
	/// itemData.SetAbility flags netPeer for a stat update. Every instance then tries to add itself
	/// to the lobby user list.
	/// </summary>
	public netPlayer(int id, string name, bool myPlayer) {

		_id = id;

		if (myPlayer) {
			_equipAvatarParts[0]=SaveData._HED_id;
			_equipAvatarParts[1]=SaveData._HAR_id;
			_equipAvatarParts[2]=SaveData._COT_id;
			_equipAvatarParts[3]=SaveData._PAN_id;
			_equipAvatarParts[4]=SaveData._FOT_id;
			_equipAvatarParts[5]=SaveData._GLV_id;
			_equipAvatarParts[6]=SaveData._RIN_id;
			_equipAvatarParts[7]=SaveData._WEP_id;

			itemData item=netPeer._this.GetItem(SaveData._SAT01_id);
			itemData item2=netPeer._this.GetItem(SaveData._SAT02_id);

			_equipSatellitePID1=(item!=null)?item._protoID:0;
			_equipSatelliteLv1=(item!=null)?item._exValue1:0;
			_equipSatellitePID2=(item2!=null)?item2._protoID:0;
			_equipSatelliteLv2=(item2!=null)?item2._exValue1:0;
			
			if (itemData.SetAbility(this))
				netPeer._this._statUpdate=true;
		}

		// 사용자 목록 추가
		AddUserList();
	}

	/// <summary>
	/// Falls back in order. It returns null when the peer is disabled or there is no current char
	/// data. It returns the current character's own name in solo play or when the actor has no
	/// property table. Otherwise it returns the string stored under actor property key 1.
	/// </summary>
	public string GetName() {
		if (!netPeer.IsEnabled())
			return null;
			
		charData curCharData=netPeer._this.GetCurCharData();
		if (curCharData==null)
			return null;
		
		if (netPeer._soloPlay)
			return curCharData._name;
		
		Hashtable actorProperty=netPeer._this.GetActorProperty(_id);
		if (actorProperty==null)
			return curCharData._name;
		
		return (string)actorProperty[(byte)1];
	}
	/// <summary>
	/// Same fallback chain as GetName, reading actor property key 2 and returning 1 where GetName
	/// returns null. The (byte) cast unboxes, so the stored value must be a boxed byte or the cast
	/// throws.
	/// </summary>
	public byte GetClass() {
		if (!netPeer.IsEnabled())
			return (byte)1;
			
		charData curCharData=netPeer._this.GetCurCharData();
		if (curCharData==null)
			return (byte)1;
		
		if (netPeer._soloPlay)
			return curCharData._class;
		
		Hashtable actorProperty=netPeer._this.GetActorProperty(_id);
		if (actorProperty==null)
			return curCharData._class;
		
		return (byte)actorProperty[(byte)2];
	}
	/// <summary>
	/// Same fallback chain again, reading key 3 with 1 as the default. The unboxing cast needs a
	/// boxed byte as well.
	/// </summary>
	public byte GetLevel() {
		if (!netPeer.IsEnabled())
			return (byte)1;
			
		charData curCharData=netPeer._this.GetCurCharData();
		if (curCharData==null)
			return (byte)1;
		
		if (netPeer._soloPlay)
			return curCharData._level;
		
		Hashtable actorProperty=netPeer._this.GetActorProperty(_id);
		if (actorProperty==null)
			return curCharData._level;
		
		return (byte)actorProperty[(byte)3];
	}

	/// <summary>
	/// Acts only in _inGame1, and only when the lobby exists and its game room has finished
	/// loading. In any other case the player is not added, and nothing in this method retries
	/// later.
	/// </summary>
	public void AddUserList() {
		if (netPeer._status!=ClientStatus._inGame1)
			return;

		if (scene_lobby._this!=null) {
			if (scene_lobby._this._gameRoom._loadComplete) {
				scene_lobby._this._gameRoom.AddItemGameUser(this);
			}
		}
	}

	/// <summary>
	/// Flags only the first slot whose _player is this instance, through _setDelete. The list
	/// itself is not modified inside the foreach.
	/// </summary>
	public void DelUserList() {
		if (netPeer._status!=ClientStatus._inGame1)
			return;
		
		if (scene_lobby._this!=null) {
			foreach (slotItem_userList item in scene_lobby._this._gameRoom._listItemBtn) {
				if (item._player==this) {
					item._setDelete=true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Binds this player to a character object: its name, both IDs and _playerInfo, then level and
	/// HP/MP ratios, and finally registers it with SceneGame. A null object does nothing.
	/// </summary>
	public void SetMyCharBase(charBase obj) {
		if (obj==null)
			return;

		obj.name=GetName();
		obj._charID=_id;
		obj._managedID=_id;
		obj._playerInfo=this;

		obj._stat1.SetLevel(GetLevel(), true, true);
		obj._stat1.SetCurHPMP(_pRatioHP, _pRatioMP);


		// 엘리시움 리젠 HP/MP
			if (netPeer._this != null && netPeer._this._curZoneProtoID != 0) {
				protoZone cData = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
				if (cData != null) {
					if (cData._zoneType == zoneType.DS || cData._zoneType == zoneType.IW) {
						obj._stat1.SetRecoverHPMP(0.0f, 0.025f);
					}
				}
			}
		

		SceneGame._game.SetPlayer(obj);
	}

	/// <summary>
	/// Any nonzero solo play mode never times out. Example: delay 0 needs 3000 ms of silence and
	/// delay 2 needs 9000 ms. A gap exactly equal to the threshold already counts as no response.
	/// </summary>
	public bool IsPlayerNoResponse(int delay) {
		if (netPeer._soloGamePlayMode!=0)
			return false;

		if (netPeer._serverTimeMS-_recvTimeMS < (delay+1)*_noResponseBaseTime)
			return false;

		return true;
	}


	/// <summary>
	/// Fps is capped at 60 and turned into a penalty of (60-fps)*6. Example: fps 45 gives 90, and
	/// with latency 120 and the 150 bonus the score is 360. The sum is cast to short without a
	/// check, so totals above 32767 wrap.
	/// </summary>
	public void SetClientInfo(byte checkTick, int netLatency, int fps) {
		_checkTick=checkTick;

		// fps
		if (fps>60)
			fps=60;
		fps=(60-fps)*6;

		// bonus score
		int bonusScore = 0;
		// The 150 bonus is added only in _inGame2 when the app manager exists but has no own
		// player.
		if (netPeer._status == ClientStatus._inGame2) {
			if (SceneGame._game._appManager != null && SceneGame._game._appManager._myPlayer == null) {
				bonusScore = 150;	// 무조건 150터치 추가.
			}
		}

		// check app pause
		if (netPeer._appPause) {
			// While paused, the value is pinned at short.MaxValue whatever the latency or fps.
			_netLatency_systemScoreFps=short.MaxValue;
		} else {
			_netLatency_systemScoreFps=(short)(netLatency+bonusScore+fps);
		}
	}


	/// <summary>
	/// Turns the slot's stored item ID into a proto ID, or 0 if no item matches. idx must be 0..7
	/// or the array access throws.
	/// </summary>
	public int GetEquipAvatarProtoID(int idx) {
		itemData item=netPeer._this.GetItem(_equipAvatarParts[idx]);
		return (item!=null)?item._protoID:0;
	}

	/// <summary>
	/// With inGame2 true, which is the default, it sends only in _inGame2 status. With false it
	/// sends in any status. A null or empty target list sends nothing.
	/// </summary>
	public void SendAbilityAllInfo(int[] dstActors, bool inGame2=true) {
		if (inGame2) {
			// stage 시작전만 허용
			if (netPeer._status!=ClientStatus._inGame2)
				return;
		}
		
		// 대상이 없으면
		if (dstActors==null || dstActors.Length<1)
			return;
		
		// send
		SendAbility_Broadcast(dstActors, inGame2);
	}

	/// <summary>
	/// Sends one event 26 for each avatar slot whose item resolves, carrying the slot index. It
	/// then sends event 27 for the satellites at quick-slot indices 6 and 7 when their proto ID is
	/// nonzero.
	/// </summary>
	public void SendAvaterEquipAllInfo(int[] dstActors, bool inGame2=true) {
		if (inGame2) {
			// stage 시작전만 허용
			if (netPeer._status!=ClientStatus._inGame2)
				return;
		}
		
		// 대상이 없으면
		if (dstActors==null || dstActors.Length<1)
			return;
		
		// send
		itemData item;
		for (int i=0, cnt=_equipAvatarParts.Length; i<cnt; i++) {
			item=netPeer._this.GetItem(_equipAvatarParts[i]);
			if (item!=null)
				SendAvatarEquip_Broadcast(i, item._protoID, dstActors, inGame2);
		}

		if (_equipSatellitePID1!=0)
			SendQuickSlotEquip_Broadcast(6, _equipSatellitePID1, _equipSatelliteLv1, dstActors, inGame2);
		if (_equipSatellitePID2!=0)
			SendQuickSlotEquip_Broadcast(7, _equipSatellitePID2, _equipSatelliteLv2, dstActors, inGame2);
	}

	/// <summary>
	/// Compares each slot with SceneControl's current avatar parts and copies and sends every slot
	/// that differs. Only when something changed does it recompute abilities and refresh a living
	/// character by reapplying its current level. It then broadcasts the full ability set to the
	/// stage members, which SendAbilityAllInfo drops outside _inGame2.
	/// </summary>
	public void SendAvaterEquipChangeInfo() {
		bool changed=false;
		for (int i=0, cnt=SceneControl._control._myEquipAvatarParts.Length; i<cnt; i++) {
			if (SceneControl._control._myEquipAvatarParts[i]!=_equipAvatarParts[i]) {
				changed=true;
				_equipAvatarParts[i]=SceneControl._control._myEquipAvatarParts[i];
				netPeer._this.SendAvatarEquip(i, _equipAvatarParts[i]);
			}
		}

		// send all
		if (changed) {
			// set ability
			if (itemData.SetAbility(this))
				netPeer._this._statUpdate=true;
						
			charBase obj = SceneGame.GetChar(_id);
			if (obj != null) {
				if (!obj._isDeath)
					obj._stat1.SetLevel(obj._stat1._level, false, false);
			}

			SendAbilityAllInfo(netPeer._this._otherIdInStage);
		}
	}

	/// <summary>
	/// Base key layout: 3 physical, 5 attPoint and 6 dex as short; 7 move speed, 8 attack speed, 11
	/// freeze, 12 infection and 14 HP ratio as float. RecvAbility_Broadcast unboxes with these
	/// exact types, so changing a type on one side breaks the other.
	/// </summary>
	public void SendAbility_Broadcast(int[] dstActors, bool inGame2) {
		if (netPeer.GetPeer()==null || dstActors==null)
			return;
		
		Hashtable h=new Hashtable();
		h.Add((byte)3, (short)_physical);
		h.Add((byte)5, (short)_attPoint);
		h.Add((byte)6, (short)_dex);
		h.Add((byte)7, _moveSpeed);
		h.Add((byte)8, _attSpeed);
		
		h.Add((byte)11, _freeze);
		h.Add((byte)12, _infection);

		h.Add((byte)14, _pRatioHP);

		// 엘식이면
		if (inGame2) {
			// In stage the event goes only to dstActors with the base keys.
			netPeer._this.OpRaiseEvent_InStage(25, true, 0, h, dstActors);
		} else {
			// extra
			h.Add((byte)13, _luck);
			h.Add((byte)9, _critical);
			h.Add((byte)10, _attAccuracy);
			
			h.Add((byte)4, (short)_mental);
			
			if (netPeer._this._country!=null)
				h.Add((byte)15, netPeer._this._country);
			
			netPeer._this.OpRaiseEvent(25, h, true, 0, dstActors, true);
		}
	}

	/// <summary>
	/// The base keys are always applied. For a living character in the scene, it reapplies the
	/// level to refresh derived stats and syncs HP only when the received ratio is nonzero, passing
	/// -1 for MP. Otherwise, in _inGame1 with a lobby present, it reads the extras and opens the
	/// character view.
	/// </summary>
	public void RecvAbility_Broadcast(Hashtable recv) {
		if (netPeer.GetPeer()==null)
			return;
		
		_physical = (short)recv[(byte)3];
		_attPoint = (short)recv[(byte)5];
		_dex = (short)recv[(byte)6];
		_moveSpeed = (float)recv[(byte)7];
		_attSpeed = (float)recv[(byte)8];
		
		_freeze = (float)recv[(byte)11];
		_infection = (float)recv[(byte)12];

		_pRatioHP = (float)recv[(byte)14];

		// update
		charBase obj = SceneGame.GetChar(_id);
		if (obj != null && !obj._isDeath) {
			// set level (update ability)
			obj._stat1.SetLevel(obj._stat1._level, false, false);

			// 수신된 HP가 유효하면 HP 동기화
			if (_pRatioHP != 0.0f) {
				obj._stat1.SetCurHPMP(_pRatioHP, -1);
			}

		// 없을 경우, 메인크랙 상태임.
		} else if (netPeer._status == ClientStatus._inGame1 && scene_lobby._this != null) {
			// Without key 4 the extra fields and the country keep their previous values. This
			// happens when the sender used the in-stage form.
			if (recv[(byte)4]!=null) {
				_mental = (short)recv[(byte)4];
				_critical = (float)recv[(byte)9];
				_attAccuracy = (float)recv[(byte)10];
				_luck = (float)recv[(byte)13];
				if (recv[(byte)15]!=null)
					_recvCountry=(string)recv[(byte)15];
			}

			// For the local player, the satellite fields are refreshed from the SaveData items
			// before the view is built.
			if (_id==netPeer._localPlayer._id) {
				itemData item=netPeer._this.GetItem(SaveData._SAT01_id);
				itemData item2=netPeer._this.GetItem(SaveData._SAT02_id);
				
				_equipSatellitePID1=(item!=null)?item._protoID:0;
				_equipSatelliteLv1=(item!=null)?item._exValue1:0;
				_equipSatellitePID2=(item2!=null)?item2._protoID:0;
				_equipSatelliteLv2=(item2!=null)?item2._exValue1:0;
			}

			// Maps satellite slot 1 to a display ID. Proto 8310 at level 0, 1 or 2 gives 10, 11 or
			// 12, and proto 8320 gives 20, 21 or 22. Any other proto or level gives 0, and slot 2
			// is not used here.
			short curSatellitePID=0;
			if (_equipSatellitePID1==8310) {
				if (_equipSatelliteLv1==0)
					curSatellitePID=10;
				else if (_equipSatelliteLv1==1)
					curSatellitePID=11;
				else if (_equipSatelliteLv1==2)
					curSatellitePID=12;
			} else if (_equipSatellitePID1==8320) {
				if (_equipSatelliteLv1==0)
					curSatellitePID=20;
				else if (_equipSatelliteLv1==1)
					curSatellitePID=21;
				else if (_equipSatelliteLv1==2)
					curSatellitePID=22;
			}

			// The local player's slots hold item IDs, so they are converted to proto IDs in a new
			// array. Remote slots already hold received proto IDs and are passed as they are.
			if (_id==netPeer._localPlayer._id) {
				long[] parts=new long[8];
				for (int i=0, cnt=parts.Length; i<cnt; i++) {
					parts[i]=GetEquipAvatarProtoID(i);
				}
				scene_lobby._this.CreateWin_CharView(GetName(), GetClass(), GetLevel(), _physical, _mental, _attPoint, _dex, _moveSpeed, _attSpeed, _critical, _attAccuracy, _freeze, _infection, _luck, _recvCountry, curSatellitePID, parts, 0);
			} else {
				scene_lobby._this.CreateWin_CharView(GetName(), GetClass(), GetLevel(), _physical, _mental, _attPoint, _dex, _moveSpeed, _attSpeed, _critical, _attAccuracy, _freeze, _infection, _luck, _recvCountry, curSatellitePID, _equipAvatarParts, 0);
			}
		}
	}

	/// <summary>
	/// Event 26 carries the slot index as a byte under key 3 and the proto ID as a short under key
	/// 2. Proto IDs outside short range are truncated.
	/// </summary>
	public void SendAvatarEquip_Broadcast(int idx, int protoId, int[] dstActors, bool inGame2) {
		if (netPeer.GetPeer()==null || dstActors==null)
			return;
		
		Hashtable h=new Hashtable();
		h.Add((byte)3, (byte)idx);
		h.Add((byte)2, (short)protoId);
	
		// 엘식이면
		if (inGame2) {
			netPeer._this.OpRaiseEvent_InStage(26, true, 0, h, dstActors);
		} else {
			netPeer._this.OpRaiseEvent(26, h, true, 0, dstActors, true);
		}
	}
	
	/// <summary>
	/// Out-of-range indices are ignored. The local player's slots are not overwritten because they
	/// hold item IDs rather than proto IDs. A living character then gets all parts reapplied, with
	/// the flag set to true for the local player.
	/// </summary>
	public void RecvAvatarEquip_Broadcast(Hashtable recv) {
		if (netPeer.GetPeer()==null)
			return;
		
		int idx = (byte)recv[(byte)3];
		if (idx < 0 || idx >= _equipAvatarParts.Length)
			return;

		if (_id!=netPeer._localPlayer._id) {
			_equipAvatarParts[idx] = (short)recv[(byte)2];
		}

		charBase obj = SceneGame.GetChar(_id);
		if (obj != null) {
			if (!obj._isDeath) {
				// sync
				SceneControl._control.SetAvaterParts(obj, _equipAvatarParts, (_id==netPeer._localPlayer._id)?true:false);
			}
		}
	}

	/// <summary>
	/// Event 27 uses the same keys as event 26 plus the level as a short under key 4.
	/// </summary>
	public void SendQuickSlotEquip_Broadcast(int idx, int protoId, int exValue1, int[] dstActors, bool inGame2) {
		if (netPeer.GetPeer()==null || dstActors==null)
			return;
		
		Hashtable h=new Hashtable();
		h.Add((byte)3, (byte)idx);
		h.Add((byte)2, (short)protoId);
		h.Add((byte)4, (short)exValue1);
		
		// 엘식이면
		if (inGame2) {
			netPeer._this.OpRaiseEvent_InStage(27, true, 0, h, dstActors);
		} else {
			netPeer._this.OpRaiseEvent(27, h, true, 0, dstActors, true);
		}
	}
	
	/// <summary>
	/// Indices 6 and 7 update satellite slot 1 or 2 and refresh a living character's satellites.
	/// Indices 0..5 pass the check but change nothing, and 8 or more are ignored.
	/// </summary>
	public void RecvQuickSlotEquip_Broadcast(Hashtable recv) {
		if (netPeer.GetPeer()==null)
			return;
		
		int idx = (byte)recv[(byte)3];
		if (idx < 0 || idx >= 8)
			return;
		
		short protoId = (short)recv[(byte)2];
		short exValue1 = (short)recv[(byte)4];
		if (idx==6) {
			_equipSatellitePID1=protoId;
			_equipSatelliteLv1=exValue1;
		} else if (idx==7) {
			_equipSatellitePID2=protoId;
			_equipSatelliteLv2=exValue1;
		}

		charBase obj = SceneGame.GetChar(_id);
		if (obj != null) {
			if (!obj._isDeath) {
				if (idx==6 || idx==7)
					obj.SetSatellite(_equipSatellitePID1, _equipSatelliteLv1, _equipSatellitePID2, _equipSatelliteLv2, null, null);
			}
		}
	}
	
	/// <summary>
	/// Derives a boost from how far the quick-slot item's cooldown has run. Example: set 10 and
	/// current 4 give 10*(1-0.4)=6. It is skipped when the item is missing, when the current value
	/// is at or above the ready value, or when it equals Single.MinValue.
	/// </summary>
	private void SetCoolTimeBoost(charData cData, int qidx) {
		itemData item=netPeer._this.GetItem(cData._quick_slot[qidx]);
		if (item==null)
			return;
		
		if (item._curCoolTime<1.7014117e+38f && item._curCoolTime!=Single.MinValue)
			item._boostCoolTime = item._setCoolTime*(1.0f-item._curCoolTime/item._setCoolTime);
	}

	/// <summary>
	/// Request side of item use. It refuses when the count is below 1 or when the cooldown, read on
	/// the parent for socketed items, is below the ready value. Otherwise it marks the cooldown,
	/// updates missions and dispatches by reward type, returning true when the use went ahead.
	/// </summary>
	public bool SendUseItem(itemData item) {
		if (item._count<1)
			return false;

		if (item._parent==null) {
			if (item._curCoolTime<1.7014117e+38f)
				return false;
			// Single.MinValue lies below the ready value, so later calls are refused until the
			// cooldown is set back.
			item._curCoolTime=Single.MinValue;
		} else {
			if (item._parent._curCoolTime<1.7014117e+38f)
				return false;
			item._parent._curCoolTime=Single.MinValue;
		}


		missionData.MissionUpdate(missionType.itemUse, item, item._protoID, 0, 0.0f, 0);
		
		if (item._proto._rewardType==itemRewardType.skill) {
			netPeer._this.SendUseItem(item._itemID);
			return true;
			
		} else if (item._proto._rewardType==itemRewardType.hp) {
			// Using HP needs a living selected character. When it is refused, the ready value is
			// written back so no cooldown is spent.
			charBase obj = (SceneGame._game != null) ? SceneGame._game._selectChar : null;
			if (SceneGame._game != null && obj != null && !obj._isDeath) {
				stat_1 stat=obj._stat1;
				// HP above 99 percent is refused unless the character is infected.
				if (stat._ratioHP>0.99f && !obj.IsInfected()) {
					if (item._parent!=null)
						item._parent._curCoolTime=1.7014117e+38f;
					else
						item._curCoolTime=1.7014117e+38f;
					return false;
				}
				
				stat.HealingHP(item._proto._rewardValue);
				game_control._this._condition.AniHealingHP();
				
				netPeer._this.SendUseItem(item._itemID);

				// create heal effect
				UIManagerGame._this.Create_ParticleHealEffect(0, obj);

				// After a successful heal the character gets one second of _invincibleTime.
				obj._invincibleTime = 1.0f;
			
			} else {
				if (item._parent!=null)
					item._parent._curCoolTime=1.7014117e+38f;
				else
					item._curCoolTime=1.7014117e+38f;
				return false;
			}

		} else if (item._proto._rewardType==itemRewardType.mp) {
			// Same flow as HP, using the MP ratio and MP healing.
			charBase obj = SceneGame._game._selectChar;
			if (SceneGame._game != null && obj != null && !obj._isDeath) {
				stat_1 stat=obj._stat1;
				if (stat._ratioMP>0.99f && !obj.IsInfected()) {
					if (item._parent!=null)
						item._parent._curCoolTime=1.7014117e+38f;
					else
						item._curCoolTime=1.7014117e+38f;
					return false;
				}
				
				stat.HealingMP(item._proto._rewardValue);
				game_control._this._condition.AniHealingMP();
				
				netPeer._this.SendUseItem(item._itemID);
				
				// create heal effect
				UIManagerGame._this.Create_ParticleHealEffect(1, obj);

				charData cData=netPeer._this.GetCurCharData();
				if (cData!=null) {
					// Boosts quick slots 3, 4 and 5 unless the potion's grade is below the level
					// band: normal above level 20, rare above 30, unique above 40. Example: a rare
					// potion at level 25 boosts, but at level 35 it does not.
					if (!((item._proto._itemGrade==itemGradeType.normal && obj._stat1._level > 20) ||
					    (item._proto._itemGrade==itemGradeType.rare && obj._stat1._level > 30) ||
					    (item._proto._itemGrade==itemGradeType.unique && obj._stat1._level > 40))) {
						SetCoolTimeBoost(cData, 3);
						SetCoolTimeBoost(cData, 4);
						SetCoolTimeBoost(cData, 5);
					}
				}
			
			} else {
				if (item._parent!=null)
					item._parent._curCoolTime=1.7014117e+38f;
				else
					item._curCoolTime=1.7014117e+38f;
				return false;
			}

		} else if (item._proto._rewardType==itemRewardType.gold) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.cash) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.coin) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.exp) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.honor) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.intoDS) {
			netPeer._this.SendUseItem(item._itemID);
			return true;
		} else if (item._proto._rewardType==itemRewardType.intoIW) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.skillPoint) {
			netPeer._this.SendUseItem(item._itemID);
			return true;

		} else if (item._proto._rewardType==itemRewardType.gacha) {
			netPeer._this.SendUseItem(item._itemID);
			return true;
		}
		
		// Successful HP and MP uses and any reward type not listed above reach this point. They
		// are decremented here instead of waiting for RecvUseItem.
		netPeer._this.DecItem(item);
		return true;
	}

	/// <summary>
	/// Response side, run with the server's result value. A count of 0 or less is ignored. HP, MP
	/// and gacha return before the final DecItem; every other type is decremented at the end.
	/// </summary>
	public void RecvUseItem(itemData item, int value) {
		if (item._count<=0)
			return;

		// 소켓 아이템 예외처리!!!
		if (item._parent==null) {
			// A parentless item is swapped for the first item whose parent it is, so the socketed
			// child is the one handled and decremented.
			foreach (itemData find in netPeer._this._listItemData) {
				if (find._parent==item) {
					item=find;
					break;
				}
			}
		}

		if (item._proto._rewardType==itemRewardType.skill) {
			// Skill protos: 100 heals both HP and MP, 101 heals only HP, 102 heals only MP. All
			// three use _rewardValue.
			if (item._protoID==100 || item._protoID==101 || item._protoID==102) {
				charBase obj = SceneGame._game._selectChar;
				if (SceneGame._game != null && obj != null && !obj._isDeath) {
					stat_1 stat=obj._stat1;

					if (item._protoID==100 || item._protoID==101) {
						stat.HealingHP(item._proto._rewardValue);
						game_control._this._condition.AniHealingHP();
						
						// create heal effect
						UIManagerGame._this.Create_ParticleHealEffect(0, obj);
					}
					
					if (item._protoID==100 || item._protoID==102) {
						stat.HealingMP(item._proto._rewardValue);
						game_control._this._condition.AniHealingMP();
						
						// create heal effect
						UIManagerGame._this.Create_ParticleHealEffect(1, obj);
					}
				}
			}

		} else if (item._proto._rewardType==itemRewardType.hp) {
			return;

		} else if (item._proto._rewardType==itemRewardType.mp) {
			return;
			
		} else if (item._proto._rewardType==itemRewardType.gold) {
			// The value may be 0. The popup and mission update still run, but the info window is
			// refreshed only for nonzero values.
			netPeer._this._gold+=value;

			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), value+UIManagerGame._this._s_gold), true, false, null, null, true, false, true, false);

			if(value != 0){
				info_win.SetUpdate();
			}

			missionData.MissionUpdate(missionType.goldGet, null, 0, value, 0, 0);

		} else if (item._proto._rewardType==itemRewardType.cash) {
			netPeer._this._cash+=value;

			// A _resultRewardType other than -1 means rewards are being batched. Each arrival adds
			// to its total and to _resultRewardCur, and when that reaches _resultRewardCount a
			// window opens: 0 game result, 1 gift result, 2 disassembly finish. Example: with a
			// count of 3, the third arrival opens it.
			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardCash+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						if (UIManagerGame._this._winGameResultItem==null)
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
						UIManagerGame._this._winInvenDisasm.Finish();
					}
				}

			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), value+UIManagerGame._this._s_cash), true, false, null, null, true, false, true, false);
			}

			if(value != 0){
				info_win.SetUpdate();
			}

			missionData.MissionUpdate(missionType.cashGet, null, 0, value, 0, 0);

		} else if (item._proto._rewardType==itemRewardType.coin) {
			// The value is truncated to short. A coin count of 6 or more resets
			// netPeer._curCoinTime to 0.
			netPeer._this._coin+=(short)value;

			if (netPeer._this._coin>=6)
				netPeer._curCoinTime=0;

			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardCoin+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
						UIManagerGame._this._winInvenDisasm.Finish();
					}
				}

			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), UIManagerGame._this._s_coin+"x"+value), true, false, null, null, true, false, true, false);
			}

			if(value != 0){
				info_win.SetUpdate();
			}

			missionData.MissionUpdate(missionType.coinGet, null, 0, value, 0, 0);

			// 펄스 취소 (동전회복)
			netPeer._this.CancelPrepareAcidPush(false);
			
		} else if (item._proto._rewardType==itemRewardType.intoDS) {
			// Same batching as cash. An entry count of 3 or more resets _curDSTime.
			netPeer._this._intoDS+=(short)value;
			
			// 입장권 다 쓰면 초기화
			if (netPeer._this._intoDS>=3)
				netPeer._curDSTime=0;

			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardDS+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
						UIManagerGame._this._winInvenDisasm.Finish();
					}
				}

			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), UIManagerGame._this._s_ds+"x"+value), true, false, null, null, true, false, true, false);
			}

			if(value != 0){
				info_win.SetUpdate();
			}

			missionData.MissionUpdate(missionType.dsGet, null, 0, value, 0, 0);
			
		} else if (item._proto._rewardType==itemRewardType.intoIW) {
			// An entry count of 5 or more resets _curIWTime.
			netPeer._this._intoIW+=(short)value;
			
			// 입장권 다 쓰면 초기화
			if (netPeer._this._intoIW>=5)
				netPeer._curIWTime=0;

			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardIW+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
						UIManagerGame._this._winInvenDisasm.Finish();
					}
				}

			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), UIManagerGame._this._s_iw+"x"+value), true, false, null, null, true, false, true, false);
			}

			if(value != 0){
				info_win.SetUpdate();
			}

			missionData.MissionUpdate(missionType.iwGet, null, 0, value, 0, 0);
			
		} else if (item._proto._rewardType==itemRewardType.intoMP) {
			// An entry count of 3 or more resets _curMPTime.
			netPeer._this._intoMP+=(short)value;
			
			// 입장권 다 쓰면 초기화
			if (netPeer._this._intoMP>=3)
				netPeer._curMPTime=0;
			
			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardMP+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
							UIManagerGame._this._winInvenDisasm.Finish();
					}
				}
				
			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), UIManagerGame._this._s_mp+"x"+value), true, false, null, null, true, false, true, false);
			}

			if(value != 0){
				info_win.SetUpdate();
			}

			missionData.MissionUpdate(missionType.mpGet, null, 0, value, 0, 0);

		} else if (item._proto._rewardType==itemRewardType.skillPoint) {
			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardSkillPoint+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
							UIManagerGame._this._winInvenDisasm.Finish();
					}
				}

			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), value+UIManagerGame._this._s_skillPoint), true, false, null, null, true, false, true, false);
			}

			// The value is added as a byte, and GetCurCharData is dereferenced without a null
			// check.
			netPeer._this.GetCurCharData()._skillPoint+=(byte)value;

			if(value != 0){
				gameInven_win.ShowNewIconOnTab(null);
				info_win.SetUpdate();

			}

			missionData.MissionUpdate(missionType.skillPointGet, null, 0, value, 0, 0);

		} else if (item._proto._rewardType==itemRewardType.exp) {
			// Experience is added without a popup or mission update, but the item is still
			// decremented below.
			netPeer._this.GetCurCharData()._exp+=value;

		} else if (item._proto._rewardType==itemRewardType.honor) {
			if (netPeer._this._resultRewardType!=-1) {
				netPeer._this._resultRewardHonor+=value;
				netPeer._this._resultRewardCur++;
				if (netPeer._this._resultRewardCount==netPeer._this._resultRewardCur) {
					if (netPeer._this._resultRewardType==0) {
						UIManagerGame._this.CreateWin_GameResult();
					} else if (netPeer._this._resultRewardType==1) {
						scene_lobby._this.CreateWin_GiftResult();
					} else if (netPeer._this._resultRewardType==2) {
						if (UIManagerGame._this._winInvenDisasm!=null)
							UIManagerGame._this._winInvenDisasm.Finish();
					}
				}
				
			} else {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), value+UIManagerGame._this._s_honor), true, false, null, null, true, false, true, false);
			}

			netPeer._this.GetCurCharData()._honor+=value;

			missionData.MissionUpdate(missionType.honerGet, null, 0, value, 0, 0);

		} else if (item._proto._rewardType==itemRewardType.gacha) {
			//몇연차?
			netPeer._this._gachaCount = item._proto._rewardValue;

			if (item._proto._immUse) {
				if (UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven._lockBtn != null) {
					((gameInven_slot_btn)UIManagerGame._this._winGameInven._lockBtn).ParentPressRelease();
				}

				netPeer._this._immGacha = true;
				
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), LanguageManager.getText(item._proto._protoID.ToString())), true, false, new messagePopup.CloseStartFunc(netPeer._this.ExecuteGachaWin), null, true, false, true, false);
			}
			return;

		} else if (item._proto._rewardType==itemRewardType.pack) {
			// Cash from _value1 is added and shown first. Its close callback picks the next step:
			// gold or coin, then skill points, then item. Example: _value1 100, _value3 5 and a
			// set _value4 give cash popup, then 5 coins, then the item popup. With no cash the
			// chain starts at the first step that applies.
			_tempItem = item;

			if (_tempItem._proto._value1 > 0) {
				info_win.SetUpdate();
				netPeer._this._cash+=_tempItem._proto._value1;

				if (_tempItem._proto._value2 > 0.0f || _tempItem._proto._value3 > 0.0f) {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), item._proto._value1+UIManagerGame._this._s_cash), true, false, new messagePopup.CloseStartFunc(GetGoldOrCoinMessage), null, true, false, true, false);
				
				} else if (_tempItem._proto._addValue1m > 0.0f) {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), item._proto._value1+UIManagerGame._this._s_cash), true, false, new messagePopup.CloseStartFunc(GetSkillpointMessage), null, true, false, true, false);
				
				} else if (_tempItem._proto._value4 > 0.0f) {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), item._proto._value1+UIManagerGame._this._s_cash), true, false, new messagePopup.CloseStartFunc(GetItemMessage1), null, true, false, true, false);
				}else{
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), item._proto._value1+UIManagerGame._this._s_cash), true, false, null, null, true, false, true, false);
				}

			} else if (_tempItem._proto._value2 > 0.0f || _tempItem._proto._value3 > 0.0f) {
				GetGoldOrCoinMessage();
				
			} else if (_tempItem._proto._addValue1m > 0) {
				GetSkillpointMessage();
				
			} else if (_tempItem._proto._value4 > 0.0f) {
				GetItemMessage1();
			}

		} else if (item._proto._rewardType==itemRewardType.coupon) {
			// Same as pack, except the cash popup only chains to gold or coin. The skill point and
			// item steps are reached directly only when there is no cash.
			_tempItem = item;

			
			if (_tempItem._proto._value1 > 0) {
				info_win.SetUpdate();
				netPeer._this._cash+=_tempItem._proto._value1;
				
				if (_tempItem._proto._value2 > 0.0f || _tempItem._proto._value3 > 0.0f) {
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), item._proto._value1+UIManagerGame._this._s_cash), true, false, new messagePopup.CloseStartFunc(GetGoldOrCoinMessage), null, true, false, true, false);
					
				} else{
					UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), item._proto._value1+UIManagerGame._this._s_cash), true, false, null, null, true, false, true, false);
				}
				
			} else if (_tempItem._proto._value2 > 0.0f || _tempItem._proto._value3 > 0.0f) {
				GetGoldOrCoinMessage();
				
			} else if (_tempItem._proto._addValue1m > 0) {
				GetSkillpointMessage();
				
			} else if (_tempItem._proto._value4 > 0.0f) {
				GetItemMessage1();
			}
		}
		
		
		// Decrements the possibly swapped socket child, not the item that was passed in.
		netPeer._this.DecItem(item);
	}
	
	/// <summary>
	/// With gold, it adds _value2 and defers the coin step to GetCoinMessage when the popup closes.
	/// Without gold it adds _value3 coins at once and chains to skill points or item.
	/// </summary>
	private void GetGoldOrCoinMessage() {
		if (_tempItem._proto._value2 > 0.0f) {
			netPeer._this._gold+=(int)_tempItem._proto._value2;

			info_win.SetUpdate();

			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value2+UIManagerGame._this._s_gold), true, false, new messagePopup.CloseStartFunc(GetCoinMessage), null, true, false, true, false);
			
		} else if (_tempItem._proto._value3 > 0.0f) {
			netPeer._this._coin += (short)_tempItem._proto._value3;

			info_win.SetUpdate();

			
			if (_tempItem._proto._addValue1m > 0) {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value3+UIManagerGame._this._s_coin), true, false, new messagePopup.CloseStartFunc(GetSkillpointMessage), null, true, false, true, false);
				
			} else if (_tempItem._proto._value4 > 0.0f) {
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value3+UIManagerGame._this._s_coin), true, false, new messagePopup.CloseStartFunc(GetItemMessage1), null, true, false, true, false);
				
			}
			else{
				UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value3+UIManagerGame._this._s_coin), true, false, null, null, true, false, true, false);
			}
			

			// 펄스 취소 (동전회복)
			netPeer._this.CancelPrepareAcidPush(false);
		}
	}
		
	/// <summary>
	/// Always adds _value3, even 0, then chains to skill points or item like the coin branch above.
	/// </summary>
	private void GetCoinMessage() {
		netPeer._this._coin += (short)_tempItem._proto._value3;

		info_win.SetUpdate();

		if (_tempItem._proto._addValue1m > 0) {
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value3+UIManagerGame._this._s_coin), true, false, new messagePopup.CloseStartFunc(GetSkillpointMessage), null, true, false, true, false);
			
		} else if (_tempItem._proto._value4 > 0.0f) {
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value3+UIManagerGame._this._s_coin), true, false, new messagePopup.CloseStartFunc(GetItemMessage1), null, true, false, true, false);
			
		}else{
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._value3+UIManagerGame._this._s_coin), true, false, null, null, true, false, true, false);
		}

		// 펄스 취소 (동전회복)
		netPeer._this.CancelPrepareAcidPush(false);
	}

	/// <summary>
	/// Skill points are added as a byte only when char data exists, but the popup is shown either
	/// way.
	/// </summary>
	private void GetSkillpointMessage() {
		if (netPeer._this.GetCurCharData()!=null)
			netPeer._this.GetCurCharData()._skillPoint+=(byte)_tempItem._proto._addValue1m;

		info_win.SetUpdate();
		gameInven_win.ShowNewIconOnTab(null);

		if (_tempItem._proto._value4 > 0.0f) {
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._addValue1m+UIManagerGame._this._s_skillPoint), true, false, new messagePopup.CloseStartFunc(GetItemMessage1), null, true, false, true, false);
			
		}else{
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get"), _tempItem._proto._addValue1m+UIManagerGame._this._s_skillPoint), true, false, null, null, true, false, true, false);
		}
	}

	/// <summary>
	/// First of up to three item steps. The display ID is the proto's _packID when nonzero,
	/// otherwise its _protoID. A missing proto ends the chain without a popup.
	/// </summary>
	private void GetItemMessage1() {
		protoItem proto1=gProto._this.GetProtoItem((int)_tempItem._proto._value4);
		if (proto1==null)
			return;
		int id1=(proto1._packID==0)?proto1._protoID:proto1._packID;

		info_win.SetUpdate();

		if (_tempItem._proto._addValue2m>0.0f) {
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get2"), LanguageManager.getText(id1.ToString()), _tempItem._proto._addValue4m), true, false, new messagePopup.CloseStartFunc(GetItemMessage2), null, true, false, true, false);
						
		}else{
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get2"), LanguageManager.getText(id1.ToString()), _tempItem._proto._addValue4m), true, false, null, null, true, false, true, false);
		}
	}
	
	/// <summary>
	/// Second item step, read from _addValue2m. It chains to the third only when _addValue3m is
	/// above 0.
	/// </summary>
	private void GetItemMessage2() {
		protoItem proto2=gProto._this.GetProtoItem((int)_tempItem._proto._addValue2m);
		if (proto2==null)
			return;
		int id2=(proto2._packID==0)?proto2._protoID:proto2._packID;

		info_win.SetUpdate();
		
		if (_tempItem._proto._addValue3m>0.0f) {
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get2"), LanguageManager.getText(id2.ToString()), _tempItem._proto._addValue2M), true, false, new messagePopup.CloseStartFunc(GetItemMessage3), null, true, false, true, false);
			
		}else{
			UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get2"), LanguageManager.getText(id2.ToString()), _tempItem._proto._addValue2M), true, false, null, null, true, false, true, false);
		}
	}
	
	/// <summary>
	/// Last step of the chain, so its popup has no close callback.
	/// </summary>
	private void GetItemMessage3() {
		protoItem proto3=gProto._this.GetProtoItem((int)_tempItem._proto._addValue3m);
		if (proto3==null)
			return;
		int id3=(proto3._packID==0)?proto3._protoID:proto3._packID;

		info_win.SetUpdate();
		UIManagerGame._this.CreateWin_MessagePopup(false, string.Format(LanguageManager.getText("item_get2"), LanguageManager.getText(id3.ToString()), _tempItem._proto._addValue3M), true, false, null, null, true, false, true, false);
	}

	/// <summary>
	/// Handles another player's item use for display only. HP rewards or protos 100 and 101 add
	/// _rewardValue straight to _curHP and play the HP animation. MP rewards or protos 100 and 102
	/// only show the effect, and MP is left unchanged.
	/// </summary>
	public void RecvUseItem_Broadcast(Hashtable recv) {
		if (netPeer.GetPeer()==null)
			return;
		
		short protoItemId=(short)recv[(byte)11];
		protoItem proto=gProto._this.GetProtoItem(protoItemId);
		if (proto==null)
			return;
		
		charBase obj = SceneGame.GetChar(_id);
		if (obj != null) {
			if (!obj._isDeath) {
				if (proto._rewardType==itemRewardType.hp
				    || protoItemId==100
				    || protoItemId==101) {
					
					obj._stat1._curHP+=proto._rewardValue;
					obj._stat1.SetDmgAniHP();
					
					// create heal effect
					UIManagerGame._this.Create_ParticleHealEffect(0, obj);
				}
		
				if (proto._rewardType==itemRewardType.mp
				    || protoItemId==100
				    || protoItemId==102) {
					
					// create heal effect
					UIManagerGame._this.Create_ParticleHealEffect(1, obj);
				}
			}
		}
	}
}
