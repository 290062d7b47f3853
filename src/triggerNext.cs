/*
 * Kills the owner character and raises walls when player characters reach this volume. It keeps
 * the char IDs of players inside. If _all is false, any player entering fires it. Otherwise it
 * fires once the number of distinct IDs reaches the length of netPeer._this._actorIdInGame. Exits
 * and deaths remove IDs, so players who leave no longer count.
 */
using UnityEngine;
using System.Collections.Generic;

public class triggerNext : MonoBehaviour {
	public eventFlag			_enterSetEvtFlag;
	public eventFlag			_exitSetEvtFlag;
	public GameObject[] 		_wall;

	charBase					_obj;
	public bool					_all = true;

	List<int>					_inside = new List<int>();

	List<charBase>				_inTriggerObj = new List<charBase>();
	
	void Start () {
		// The owner may sit on this object or on its parent.
		_obj = this.GetComponent<charBase>();
		if(!_obj && this.transform.parent) {
			_obj = this.transform.parent.GetComponent<charBase>();
		}

		// Walls stay hidden until the volume fires.
		foreach(var r in _wall) {
			r.SetActive(false);
		}
	}
	
	void OnTriggerEnter(Collider coll) {
		GameObject obj = coll.gameObject;
		if(
			obj.layer != StaticValue._collLayerChar && 
			obj.layer != StaticValue._collLayerCharHit && 
			obj.layer != StaticValue._collLayerCharExplosive &&
			obj.layer != StaticValue._collLayerNpc
			)
			return;

		charBase chOBJ = obj.GetComponent<charBase>();

		if(chOBJ == null || !chOBJ.IsPlayer())
			return;

		// Each ID is stored once, so re-entering does not count twice; with three actors in game,
		// the third distinct player fires it.
		bool found = false;
		foreach(var id in _inside) {
			if(id == chOBJ._charID) {
				found = true;
				break;
			}
		}
		if(!found) {
			_inside.Add(chOBJ._charID);
		}

		if(!_all || _inside.Count >= netPeer._this._actorIdInGame.Length) {
			// dead..
			_obj.ManagedCharDeath(true, null, gu._v3zero, false);

			// wall on
			foreach(var r in _wall) {
				r.SetActive(true);
			}
		}

		if(_enterSetEvtFlag != 0) {
			SceneControl._control.SetEventFlag(ref _enterSetEvtFlag, true);
		}

		_inTriggerObj.Add(chOBJ);
	}
	
	void OnTriggerExit(Collider coll) {
		GameObject obj = coll.gameObject;
		if(
			obj.layer != StaticValue._collLayerChar && 
			obj.layer != StaticValue._collLayerCharHit && 
			obj.layer != StaticValue._collLayerCharExplosive &&
			obj.layer != StaticValue._collLayerNpc
			)
			return;

		charBase chOBJ = obj.GetComponent<charBase>();

		if(chOBJ == null || !chOBJ.IsPlayer())
			return;

		TriggerExit(chOBJ);

		_inTriggerObj.Remove(chOBJ);
	}
	
	void TriggerExit(charBase c) {
		// remove id in inside
		if(_inside != null) {
			// Only the first matching ID is removed, and the break ends the loop right after the
			// removal.
			foreach(var id in _inside) {
				if(id == c._charID) {
					_inside.Remove(id); break;
				}
			}
		}

		if(_exitSetEvtFlag != 0) {
			SceneControl._control.SetEventFlag(ref _exitSetEvtFlag, true);
		}
	}

	/// <summary>
	/// A dead player is handled as an exit, so its ID stops counting toward _all.
	/// </summary>
	void Update() {
		for(int i=_inTriggerObj.Count-1;i>=0;i--) {
			if(_inTriggerObj[i]._isDeath) {
				TriggerExit(_inTriggerObj[i]);
				_inTriggerObj.RemoveAt(i);
				continue;
			}
		}
	}
}
