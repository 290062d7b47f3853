/*
 * Shows a character model with its own camera and lighting for the inventory view, and sends the
 * player's equipment and quick-slot changes to the server. Init builds the local player's model
 * and snapshots the saved equipment and quick-slot ids. Init2 instead builds another character's
 * model from given parts and marks it so nothing is sent. SendAvatarQuickSlotUpdate compares the
 * snapshots with current data and sends only what differs. Destroy and an application pause both
 * call it before the view goes away.
 */
using UnityEngine;
using System;

public class sceneInven : MonoBehaviour
{
	// public values
	public	Color			_ambient;
	public	bool			_fog;
	public	FogMode			_fogMode		= FogMode.ExponentialSquared;
	public	Color			_fogColor		= gu._colorWhite;
	public	float			_fogDensity		= 0.01f;
	public	float			_fogStartDistance	= 10.0f;
	public	float			_fogEndDistance	= 100.0f;
	public	Material		_skybox;
	public	Light[]			_lights;

	public	Vector3[]		_camPos;
	public	Vector3			_charPos;
	public	Vector3			_charRot;

	// private non serialized values
	private	CameraBase		_camBase;
	private	GameObject		_char;							// reference from reference

	// non serialized values
	[NonSerialized]
	public	charBase		_charBase;

	// equip avatar parts checker
	private	bool			_otherChar;						// other character snap shot
	/// <summary>
	/// Snapshot of the eight SaveData avatar part ids taken in Init; SendAvatarQuickSlotUpdate
	/// compares against it and updates it as changes go out.
	/// </summary>
	private	long[]			_equipAvatarParts	= new long[8];
	// quick slot checker
	private	long[]			_quickSlots			= new long[8];

	private void Awake()
	{
		// control main camera light
		uim._this.MainCameraLightDisable(_ambient, _fog, _fogColor, _fogDensity, _fogEndDistance, _fogMode, _fogStartDistance, _skybox);

		// locate camera
		_camBase = GetComponentInChildren<CameraBase>();

		// shadows
		foreach(Light l in _lights)
		{
			// Shadows are soft only when the shadow option is 2; any other value turns shadows off
			// for every listed light.
			l.shadows = (SaveData._optShadow == 2) ? LightShadows.Soft : LightShadows.None;
		}
	}

	private void Start()
	{
	}

	public void Init(int charIdx, GameObject prefabChar)
	{
		// make char instance
		_char = (GameObject)GameObject.Instantiate(prefabChar);
		// Parenting before setting local position and rotation makes _charPos and _charRot
		// relative to this scene object.
		_char.transform.parent = transform;
		_char.transform.localPosition = _charPos;
		_char.transform.localRotation = Quaternion.Euler(_charRot);
		_charBase = _char.GetComponent<charBase>();
		if(_charBase)
		{
			_charBase._invenView = true;

			SceneControl._control.SetAvater(_charBase, null);
		}

		// store equip avatar parts
		_equipAvatarParts[0] = SaveData._HED_id;
		_equipAvatarParts[1] = SaveData._HAR_id;
		_equipAvatarParts[2] = SaveData._COT_id;
		_equipAvatarParts[3] = SaveData._PAN_id;
		_equipAvatarParts[4] = SaveData._FOT_id;
		_equipAvatarParts[5] = SaveData._GLV_id;
		_equipAvatarParts[6] = SaveData._RIN_id;
		_equipAvatarParts[7] = SaveData._WEP_id;

		// store quick slot
		_quickSlots[0] = SaveData._ITEM01_id;
		_quickSlots[1] = SaveData._ITEM02_id;
		_quickSlots[2] = SaveData._ITEM03_id;
		_quickSlots[3] = SaveData._SKILL01_id;
		_quickSlots[4] = SaveData._SKILL02_id;
		_quickSlots[5] = SaveData._SKILL03_id;
		_quickSlots[6] = SaveData._SAT01_id;
		_quickSlots[7] = SaveData._SAT02_id;

		// The two satellite items are looked up from the satellite slot ids, and the four numeric
		// arguments after charIdx are passed as 0.
		_charBase.SetSatelliteInven(this, true, charIdx, 0, 0, 0, 0, netPeer._this.GetItem(SaveData._SAT01_id, true), netPeer._this.GetItem(SaveData._SAT02_id, true));
	}

	/// <summary>
	/// Builds the model from the prefab name at charIdx rather than a passed prefab. Setting
	/// _otherChar makes Destroy and OnApplicationPause skip sending updates, and no SaveData
	/// snapshot is taken.
	/// </summary>
	public void Init2(bool inven, int charIdx, GameObject prefabChar,
						long[] equipAvatarParts,
						int equipSatellitePID1, int equipSatelliteLv1, bool isItemIdType)
	{
		_otherChar = true;
		// make char instance
		_char = (GameObject)GameObject.Instantiate(SceneBase.ResourcesLoad(SceneControl._control._prefabCharName[charIdx]));
		_char.transform.parent = transform;
		_char.transform.localPosition = _charPos;
		_char.transform.localRotation = Quaternion.Euler(_charRot);
		_charBase = _char.GetComponent<charBase>();
		if(_charBase != null)
		{
			_charBase._invenView = true;
			// set avatar parts
			SceneControl._control.SetAvaterParts(_charBase, equipAvatarParts, isItemIdType);
		}
		// set satellite
		_charBase.SetSatelliteInven(this, inven, charIdx, equipSatellitePID1, equipSatelliteLv1, 0, 0);
	}

	/// <summary>
	/// true deactivates the model and turns the camera off, and false does the reverse;
	/// gotoStore_win calls it with false when it reopens a hidden inventory.
	/// </summary>
	public void Hide(bool hide = true)
	{
		if(hide)
		{
			_char.SetActive(false);
			_camBase.Off();
		}
		else
		{
			_char.SetActive(true);
			_camBase.On();
		}
	}

	public void SendAvatarQuickSlotUpdate()
	{
		// While introChar._isRunning is false, equipment goes out through the network layer; while
		// it is true, changes are applied locally to the player's data and stats instead.
		if((bool)introChar._isRunning == false)
		{
			//	개인 사용자 정보 확인 후, equipAvatarParts의 정보가 변결될 경우, 서버에 equip 정보를 tcp로 전송한다.
			if(netPeer._localPlayer != null)
			{
				// With a local player present, its own change info is sent and the snapshot is
				// left as it was.
				netPeer._localPlayer.SendAvaterEquipChangeInfo();
			}
			else
			{
				//	인벤에 다시 돌아왔을때 상태값 체크를 하기 위한 것임.
				for(int i=0, ImaxCount=SceneControl._control._myEquipAvatarParts.Length; i<ImaxCount; i++)
				{
					// Each differing part is sent on its own with its index, and the snapshot is
					// updated so the same change is not sent twice.
					if(SceneControl._control._myEquipAvatarParts[i] != _equipAvatarParts[i])
					{
						_equipAvatarParts[i] = SceneControl._control._myEquipAvatarParts[i];
						netPeer._this.SendAvatarEquip(i, _equipAvatarParts[i]);
					}
				}
			}
		}
		else
		{
			for(int i=0, ImaxCount=SceneControl._control._myEquipAvatarParts.Length; i<ImaxCount; i++)
			{
				if(SceneControl._control._myEquipAvatarParts[i] != _equipAvatarParts[i])
				{
					// One chained assignment copies the new part id into both the snapshot and the
					// local player's equipment.
					netPeer._localPlayer._equipAvatarParts[i] = _equipAvatarParts[i] = SceneControl._control._myEquipAvatarParts[i];
				}
			}
			// Abilities are recomputed from the new equipment, and a true result flags a stat
			// update.
			if(itemData.SetAbility(netPeer._localPlayer))
			{
				netPeer._this._statUpdate = true;
			}
			charBase	c = SceneGame.GetChar(netPeer._localPlayer._id);
			if(c != null && !c._isDeath)
			{
				// Reapplies the current level to refresh the living character's stats; a dead or
				// missing character is skipped.
				c._stat1.SetLevel(c._stat1._level, false, false);
			}
		}
		// Quick slots are checked in the same index order Init stored them. For example, if
		// _ITEM02_id moves from 5 to 9, slot 1 becomes 9 and SendQuickSlot(1, 9) goes out, while
		// unchanged slots send nothing.
		if(_quickSlots[0] != SaveData._ITEM01_id)
		{
			_quickSlots[0] = SaveData._ITEM01_id;
			netPeer._this.SendQuickSlot(0, _quickSlots[0]);
		}
		if(_quickSlots[1] != SaveData._ITEM02_id)
		{
			_quickSlots[1] = SaveData._ITEM02_id;
			netPeer._this.SendQuickSlot(1, _quickSlots[1]);
		}
		if(_quickSlots[2] != SaveData._ITEM03_id)
		{
			_quickSlots[2] = SaveData._ITEM03_id;
			netPeer._this.SendQuickSlot(2, _quickSlots[2]);
		}
		if(_quickSlots[3] != SaveData._SKILL01_id)
		{
			_quickSlots[3] = SaveData._SKILL01_id;
			netPeer._this.SendQuickSlot(3, _quickSlots[3]);
		}
		if(_quickSlots[4] != SaveData._SKILL02_id)
		{
			_quickSlots[4] = SaveData._SKILL02_id;
			netPeer._this.SendQuickSlot(4, _quickSlots[4]);
		}
		if(_quickSlots[5] != SaveData._SKILL03_id)
		{
			_quickSlots[5] = SaveData._SKILL03_id;
			netPeer._this.SendQuickSlot(5, _quickSlots[5]);
		}
		if(_quickSlots[6] != SaveData._SAT01_id)
		{
			_quickSlots[6] = SaveData._SAT01_id;
			netPeer._this.SendQuickSlot(6, _quickSlots[6]);
		}
		if(_quickSlots[7] != SaveData._SAT02_id)
		{
			_quickSlots[7] = SaveData._SAT02_id;
			netPeer._this.SendQuickSlot(7, _quickSlots[7]);
		}
	}

	/// <summary>
	/// Pending changes are sent before the main camera light is restored and the model is removed.
	/// </summary>
	public void Destroy()
	{
		if(!_otherChar)
		{
			SendAvatarQuickSlotUpdate();
		}

		// reset main camera
		uim._this.MainCameraLightEnable();

		// destrouy char model
		GameObject.DestroyImmediate(_char);	// this function has quit - diable all of gameobject - so immediate need
	}

	private void OnApplicationPause(bool paused)
	{
		// Only a pause, not a resume, sends updates. Quick-slot changes sent here are already in
		// the snapshot, so a later Destroy does not send them again.
		if(paused == true)
		{
			if(_otherChar == false)
			{
				SendAvatarQuickSlotUpdate();
			}
		}
	}
}
