/*
 * Starts a trap or movable structure when an enemy character that IsManaged stays in this volume.
 * Layer, team, life and an optional speed test filter the character. The structure is then marked
 * running, and either an object action is sent over the network or its deferred command is written
 * about 300 ms ahead. Characters that started the structure are listed so that leaving or dying
 * clears their _onTrigger link and raises the exit flag. With _once, the object deactivates itself
 * after the owner's structure has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class trigger : MonoBehaviour {
	public charBase				_obj;

	public bool					_stay;
	public bool					_once;

	public float				_velocityThreshold;

	public trapStru				_trapStru;
	public movableStru			_movableStru;
	public int					_movableStruPlayIdx;

	public eventFlag			_enterSetEvtFlag;
	public eventFlag			_exitSetEvtFlag;

	List<charBase>				_inTriggerObj = new List<charBase>();

	void OnTriggerStay(Collider coll) {
		// Checked before anything else, so a one-shot trigger switches itself off on its next
		// callback after the structure has run.
		if(_once && _obj._structure && _obj._structure._runCount > 0) {
			this.gameObject.SetActive(false);
			return;
		}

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

		if(obj2._isDeath) {
			return;
		}
		if(_obj._stat1._team == obj2._proto._team) {
			return;
		}

		// The speed is compared squared; a threshold of 3 ignores a sqrMagnitude under 9 unless
		// the owner is playing an attack type.
		if(_velocityThreshold > 0) {
			if(obj2.rigidbody.velocity.sqrMagnitude < _velocityThreshold*_velocityThreshold &&
				!_obj._attMgr.IsAttackTypePlaying())
				return;
		}

		bool send = false;

		if(_trapStru != null) {
			if(_trapStru._sleep || !_trapStru._triggerOn) {
				return;
			}
			if(obj2 && obj2.IsManaged()) {
				// Without _stay, a character already linked to this structure cannot start it
				// again until its exit clears _onTrigger.
				if(_stay || obj2._onTrigger != _trapStru.gameObject) {
					// _isRun is set at once, so later stay callbacks schedule nothing until the
					// structure resets it.
					if(!_trapStru._isRun) {
						obj2._onTrigger = _trapStru.gameObject;
						_trapStru._isRun = true;

						if(netPeer._soloGamePlayMode == 0) {
							send = _obj._netInfo.SendObjAction(1, 0, netPeer._serverTimeMS+300);
						}
						else {
							_trapStru._deferredObjActionCmd = 1;
							_trapStru._deferredObjActionValue = 0;
							_trapStru._deferredObjActionTime = netPeer._serverTimeMS + 300;
							send = true;
						}
					}
				}
			}
		}
		else if(_movableStru != null) {
			if(_movableStru._sleep || !_movableStru._triggerOn) {
				return;
			}
			if(obj2 && obj2.IsManaged()) {
				if(_stay || obj2._onTrigger != _movableStru.gameObject) {
					if(!_movableStru._isRun) {
						obj2._onTrigger = _movableStru.gameObject;
						_movableStru._isRun = true;
						if(netPeer._soloGamePlayMode == 0) {
							// The play index is sent as the value, and network time is staggered
							// by 50 ms per index (index 2 gives +400). The solo path uses a flat
							// 300.
							send = _obj._netInfo.SendObjAction(2, (byte)_movableStruPlayIdx, netPeer._serverTimeMS+300+_movableStruPlayIdx*50);
						}
						else {
							_movableStru._deferredObjActionCmd = 2;
							_movableStru._deferredObjActionValue = (byte)_movableStruPlayIdx;
							_movableStru._deferredObjActionTime = netPeer._serverTimeMS + 300;
							send = true;
						}
					}
				}
			}
		}
		
		// The enter flag and list update happen only when a start was scheduled, and the search
		// keeps each character in the list once.
		if(send) {
			if(_enterSetEvtFlag != 0) {
				SceneControl._control.SetEventFlag(ref _enterSetEvtFlag, true);
			}

			bool find = false;
			foreach(charBase ch in _inTriggerObj) {
				if(ch == obj2) {
					find = true;
					break;
				}
			}

			if(!find) {
				_inTriggerObj.Add(obj2);
			}
		}
	}

	void OnTriggerExit(Collider coll) {
		if(_once && _obj._structure && _obj._structure._runCount > 0) {
			this.gameObject.SetActive(false);
			return;
		}

		GameObject obj = coll.gameObject;
		if(
			obj.layer != StaticValue._collLayerChar && 
			obj.layer != StaticValue._collLayerCharHit && 
			obj.layer != StaticValue._collLayerCharExplosive &&
			obj.layer != StaticValue._collLayerNpc
			)
			return;

		charBase obj2 = obj.GetComponent<charBase>();
		// Exit handling runs only for characters that started the structure.
		if(obj2 != null && _inTriggerObj.Remove(obj2)) {
			TriggerExit(obj2);
		}
	}

	void TriggerExit(charBase c) {
		if(c != null) {
			c._onTrigger = null;
		}

		if(_exitSetEvtFlag != 0) {
			SceneControl._control.SetEventFlag(ref _exitSetEvtFlag, true);
		}
	}

	/// <summary>
	/// Dead characters are handled as if they had left.
	/// </summary>
	void Update () {
		for(int i=_inTriggerObj.Count-1;i>=0;i--) {
			if(_inTriggerObj[i]._isDeath) {
				TriggerExit(_inTriggerObj[i]);
				_inTriggerObj.RemoveAt(i);
				continue;
			}
		}
	}
}
