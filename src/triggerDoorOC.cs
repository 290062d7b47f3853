/*
 * Opens and closes a movable door by counting enemy characters that IsManaged inside the volume.
 * In solo mode the counting adjusts _movableStru._inCount directly; otherwise it sends object
 * action 3 with 1 on enter and 2 on exit. Each frame, Update compares _inCount and the structure's
 * last animation and, while the structure is idle, queues the open or close index as a deferred
 * command due now. A death counts as an exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class triggerDoorOC : MonoBehaviour {
	public charBase				_obj;
	public movableStru			_movableStru;
	public int					_openIdx;
	public int					_closeIdx;

	public eventFlag			_enterSetEvtFlag;
	public eventFlag			_exitSetEvtFlag;

	List<charBase>				_inTriggerObj = new List<charBase>();

	void OnTriggerEnter(Collider coll) {
		GameObject obj = coll.gameObject;
		if(
			obj.layer != StaticValue._collLayerChar && 
			obj.layer != StaticValue._collLayerCharHit && 
			obj.layer != StaticValue._collLayerCharExplosive &&
			obj.layer != StaticValue._collLayerNpc
			)
			return;

		charBase obj2 = obj.GetComponent<charBase>();
		if(obj2 == null)
			return;

		if(obj2._proto == null) {
			return;
		}
		if(_obj._stat1._team == obj2._proto._team) {
			return;
		}

		bool send = false;

		// Only characters that IsManaged change the count; other enemies are only filtered out.
		if(obj2 && obj2.IsManaged()) {
			if(netPeer._soloGamePlayMode == 0) {
				send = _obj._netInfo.SendObjAction(3, 1, 0);
			}
			else {
				_movableStru._inCount++;
				send = true;
			}
		}

		if(send) {
			if(_enterSetEvtFlag != 0) {
				SceneControl._control.SetEventFlag(ref _enterSetEvtFlag, true);
			}

			// Listed only when counted, so an exit undoes only an enter that was counted.
			_inTriggerObj.Add(obj2);
		}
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

		charBase obj2 = obj.GetComponent<charBase>();
		if(obj2 != null && _inTriggerObj.Remove(obj2)) {
			TriggerExit(obj2);
		}
	}

	void TriggerExit(charBase c) {
		if(c == null)
			return;

		if(_obj._stat1._team == c._proto._team) {
			return;
		}

		if(c != null && c.IsManaged()) {
			if(netPeer._soloGamePlayMode == 0) {
				_obj._netInfo.SendObjAction(3, 2, 0);
			}
			else {
				_movableStru._inCount--;
			}
		}

		if(_exitSetEvtFlag != 0) {
			SceneControl._control.SetEventFlag(ref _exitSetEvtFlag, true);
		}
	}

	void Update () {
		if(_movableStru._sleep)
			return;

		// Opens when someone is inside, the last animation is not the open index and the structure
		// is idle.
		if(_openIdx != _movableStru._lastAnim && _movableStru._inCount > 0 && !_movableStru._isRun) {
			_movableStru._isRun = true;
			_movableStru._deferredObjActionCmd = 2;
			_movableStru._deferredObjActionValue = (byte)_openIdx;
			_movableStru._deferredObjActionTime = netPeer._serverTimeMS;

		}
		// Closes only after an open, once the volume is empty and the structure is idle.
		if(_movableStru._inCount == 0 && !_movableStru._isRun && _openIdx == _movableStru._lastAnim) {
			_movableStru._isRun = true;
			_movableStru._deferredObjActionCmd = 2;
			_movableStru._deferredObjActionValue = (byte)_closeIdx;
			_movableStru._deferredObjActionTime = netPeer._serverTimeMS;
		}
		// Clamps the count so extra exits cannot leave it negative.
		if(_movableStru._inCount < 0)
			_movableStru._inCount = 0;


		// Going backwards lets dead entries be removed in place after their exit is handled.
		for(int i=_inTriggerObj.Count-1;i>=0;i--) {
			if(_inTriggerObj[i]._isDeath) {
				TriggerExit(_inTriggerObj[i]);
				_inTriggerObj.RemoveAt(i);
				continue;
			}
		}
	}
}
