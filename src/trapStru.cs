/*
 * Runs a trap attached to a character: a scheduled server time starts the trap's attack action and
 * its Animation components, which can repeat every loop interval and are shut down at game end.
 * Awake binds the owning charBase (its own or its parent's), finds the named attack and stops the
 * animations. FixedUpdate first runs any due deferred command through Play, then turns the
 * scheduled time into elapsed attack time and fires the first play and each loop repeat. TriggerOn
 * wakes or sleeps the trap and its child triggers. The enter and exit callbacks track colliders
 * and characters inside so that exit or death removes each one's damage ID from the attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class trapStru : struBase {
	public bool			_playOnStart;
	public string		_attName;
	public GameObject	_animObj;
	public GameObject[]	_gameEndOffObj;
	public float		_gameEndOffTime;

	public eventFlag	_enterSetEvtFlag;
	public eventFlag	_exitSetEvtFlag;

	/// <summary>
	/// Play time scaled by attack speed; zero means the current play has not fired its first action
	/// yet.
	/// </summary>
	float				_advTime;
	charBase			_obj;
	attAction			_att;
	/// <summary>
	/// Number of loop repeats fired in the current play; each one moves the reference time in
	/// FixedUpdate forward by one scaled loop interval.
	/// </summary>
	int					_loopInc;
	int					_loopTimeMS;
	[System.NonSerialized]
	public Collider[]	_eColliders = new Collider[4];

	/// <summary>
	/// Server time in milliseconds at which the play starts; zero means nothing is scheduled.
	/// </summary>
	int					_deferredTimeMS;
	Animation[] 		_animation;

	List<charBase>		_inTriggerObj = new List<charBase>();

	// non-saved variables

	[System.NonSerialized]
	public bool			_triggerOn;

	/// <summary>
	/// Passing true to GetComponentsInChildren includes inactive children, so disabled trigger
	/// objects can be switched back on.
	/// </summary>
	public void TriggerOn(bool on) {
		_triggerOn = on;

		if(on) {
			_sleep = false;
			trigger[] t = _obj.GetComponentsInChildren<trigger>(true);
			foreach(trigger t2 in t) {
				t2.gameObject.SetActive(true);
			}
		} else {
			_sleep = true;
			trigger[] t = _obj.GetComponentsInChildren<trigger>(true);
			foreach(trigger t2 in t) {
				t2.gameObject.SetActive(false);
			}

			// The attack effect and all attack types are stopped only when the first trigger's
			// collision duration is at least 10000; shorter attacks are left to run out.
			if(_att._trigger[0]._collDuration >= 10000f) {
				_att.StopEle();
				_obj._attMgr.AttackTypeAllStop();
			}

			for(int i=0,imax=_eColliders.Length;i<imax;i++) {
				_eColliders[i] = null;
			}
		}
	}

	/// <summary>
	/// Ignored while the attack is already playing. Otherwise the start becomes timeMS plus
	/// _startTime in milliseconds, e.g. 5000 and 0.5 gives 5500, and zeroing _advTime makes
	/// FixedUpdate fire the first action again.
	/// </summary>
	public void Play(int value, int timeMS) {
		if(_att._setPlay)
			return;

		_deferredTimeMS = timeMS;
		if(_startTime > 0f) {
			_deferredTimeMS += (int)(_startTime*1000f);
		}
		_advTime = 0;
		_runCount++;
	}

	void Awake () {
		// While preloading, nothing is bound and the trap stays uninitialized.
		if(bundleLoader._isPreLoad)
			return;

		_obj = this.GetComponent<charBase>();
		if(!_obj && this.transform.parent) {
			_obj = this.transform.parent.GetComponent<charBase>();
		}

		_type = (int) STRU_TYPE.TRAP;

		_obj._structure = this;

		if(_attName != null && _attName.Length > 0) {
			_att = _obj._attMgr.FindAction(_attName);
		}

		if(_animObj != null) {
			// Stopped here so the animations only run once the first play fires.
			_animation = _animObj.GetComponentsInChildren<Animation>();
			if(_animation != null && _animation.Length > 0) {
				foreach(var r in _animation) {
					r.Stop();
				}
			}
		}

		if(_loopAni) {
			_loopTimeMS = (int)(_loopTime*1000f);
		}

		if(_obj._structure) {
			if(_showIcon) {
				SceneGame.CreateWayNavi(_obj, UIManagerGame._this._prefabDoorIcon[(int)_showIconType], ref _obj._iconNavi);
			}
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

		// The collider takes the first free slot; if all four are taken it is not recorded, but
		// the enter flag and character list are still updated.
		for(int i=0,imax=_eColliders.Length;i<imax;i++) {
			if(_eColliders[i] == null) {
				_eColliders[i] = coll;
				break;
			}
		}

		if(_enterSetEvtFlag != 0) {
			SceneControl._control.SetEventFlag(ref _enterSetEvtFlag, true);
		}

		charBase obj2 = obj.GetComponent<charBase>();
		if(obj2 == null)
			return;

		_inTriggerObj.Add(obj2);

		obj2._doorEffectReset = false;
	}

	/// <summary>
	/// No layer filter runs here, so the exit flag is set for any collider leaving, even one
	/// without a charBase.
	/// </summary>
	void OnTriggerExit(Collider coll) {
		for(int i=0,imax=_eColliders.Length;i<imax;i++) {
			if(_eColliders[i] == coll) {
				_eColliders[i] = null;
				break;
			}
		}

		charBase obj = coll.gameObject.GetComponent<charBase>();

		TriggerExit(obj);

		if(obj != null) {
			_inTriggerObj.Remove(obj);
		}
	}

	void TriggerExit(charBase c) {
		if(_exitSetEvtFlag != 0) {
			SceneControl._control.SetEventFlag(ref _exitSetEvtFlag, true);
		}

		if(c != null) {
			// This runs for both a normal exit and a death, so the character's ID leaves the
			// attack's _dmgID either way.
			_att._dmgID.Remove(c._dmg.GetID());
		}
	}

	void FixedUpdate () {
		if(SceneGame._game == null || SceneGame._game._appManager == null) {
			return;
		}

		// A due command runs once, with its own time passed to Play as the start time.
		if(_deferredObjActionCmd != 0 && _deferredObjActionTime <= netPeer._serverTimeMS) {
			Play(_deferredObjActionValue, _deferredObjActionTime);
			_deferredObjActionCmd = 0;
		}

		// Schedules one play 300 ms ahead on the first step: over the network when
		// _soloGamePlayMode is 0, otherwise as a deferred command that the check above picks up on
		// a later step.
		if(_playOnStart) {
			if(netPeer._soloGamePlayMode == 0) {
				_obj._netInfo.SendObjAction(1, 0, netPeer._serverTimeMS+300, true);
			}
			else {
				_deferredObjActionCmd = 1;
				_deferredObjActionValue = 0;
				_deferredObjActionTime = netPeer._serverTimeMS + 300;
			}
			_playOnStart = false;
		}

		// A sleeping trap still handles pending commands above but skips playback.
		if(_sleep)
			return;

		// _firstStartTime is added once to the first scheduled start and then zeroed, e.g. 5500
		// plus 2 s gives 7500.
		if(_firstStartTime != 0f && _deferredTimeMS != 0) {
			_deferredTimeMS += (int)(_firstStartTime*1000f);
			_firstStartTime = 0;
		}

		if(_deferredTimeMS == 0 || _deferredTimeMS > netPeer._serverTimeMS)
			return;

		// Start of the current loop. For example, with start 7500, loop 2000 ms, _attCInvSpeed 1
		// and _loopInc 2, this is 11500, and curTime is the time since then in seconds, scaled by
		// _attCSpeed.
		int playServerTime = _deferredTimeMS + (int)(_att._attCInvSpeed*_loopTimeMS*_loopInc);
		float curTime = (_att._attCSpeed * 0.001f) * (netPeer._serverTimeMS - playServerTime);

		if(_advTime == 0) {
			_obj.EnforceAction(_att);

			if(_animation != null && _animation.Length > 0) {
				foreach(var r in _animation) {
					r.Stop();
					r.Play();
				}
			}
		}
		_advTime += _att._attCSpeed * Time.fixedDeltaTime;

		// At game end, or when traps are put to sleep, looping stops and _gameEndOffTime counts
		// down. When it drops below zero, objects are hidden and attacks stopped once, with
		// float.MinValue marking that done. The return also skips the damage list below.
		if(SceneGame._game._appManager._isEndGame == 1 || SceneGame._game._appManager._setSleepTrap) {
			_loopAni = false;
			if(_gameEndOffTime != float.MinValue) {
				_gameEndOffTime -= gu._deltaTime;
				if(_gameEndOffTime < 0) {
					_gameEndOffTime = float.MinValue;
					foreach(var r in _gameEndOffObj) {
						r.SetActive(false);
					}
					if(_animation != null && _animation.Length > 0) {
						foreach(var r in _animation) {
							r.Stop();
						}
					}
					_obj._attMgr.AttackTypeAllStop();
				}
			}
			return;
		}

		// Once the attack has finished and is not looping, the state is reset so a trigger can
		// start a new play.
		if(!_att._setPlay && !_loopAni) {
			_advTime = 0;	// 초기값으로..
			_loopInc = 0;
			_isRun = false;
			_deferredTimeMS = 0;
		}
		// Advancing _loopInc moves playServerTime forward one interval, so curTime starts again
		// near zero.
		if(_loopAni && curTime > _loopTime) {
			_obj.EnforceAction(_att);

			if(_animation != null && _animation.Length > 0) {
				foreach(var r in _animation) {
					r.Stop();
					r.Play();
				}
			}

			_loopInc++;
		}

		// damage effect
		for(int i=_inTriggerObj.Count-1;i>=0;i--) {
			charBase obj = _inTriggerObj[i];

			if(obj._isDeath) {
				TriggerExit(obj);

				_inTriggerObj.RemoveAt(i);
				continue;
			}
			// A flagged character has its damage ID dropped once and the flag cleared.
			if(obj._doorEffectReset) {
				_att._dmgID.Remove(obj._dmg.GetID());
				obj._doorEffectReset = false;
			}
		}
	}

	/// <summary>
	/// The spawn point is half the character's radius from its position, along the trap's forward
	/// axis, toward the trap. The effect's yaw faces from the trap toward the character. When the
	/// trap lies ahead of the character in the trap's frame (local z at least 0), the yaw is turned
	/// by 180. The height is the higher of the two.
	/// </summary>
	public void OnDamageEffect(charBase obj) {
		// get direction
		Vector3 v3 = this.transform.rotation*gu._v3forward * obj._radius * 0.5f;
		gu._tmpV3 = Quaternion.Euler(0, -this.transform.rotation.eulerAngles.y, 0) * (this.transform.position-obj.transform.position);
		if(gu._tmpV3.z >= 0) {
			gu._tmpQ = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y+180, 0);
			v3 = obj.transform.position + v3;
		}
		else{
			gu._tmpQ = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0);
			v3 = obj.transform.position - v3;
		}
		v3.y = this.transform.position.y > obj.transform.position.y ? this.transform.position.y : obj.transform.position.y;

		// create effect
		for(int i=0,imax=_effect.Length;i<imax;i++) {
			effManager.effect(obj, effManager.EFF_TYPE_CLONE, _effect[i]._type, _effect[i]._time, 
				_effect[i].GetPrefabObj(), _effect[i]._bone, _effect[i]._localDir, _effect[i]._ignBoneDir, _effect[i]._boneFollow, 
				_effect[i]._pos+v3, gu._tmpQ*_effect[i].GetRot(), _effect[i]._scale, _effect[i]._speed, 
				_effect[i]._iValue, _effect[i]._fValue);
		}
	}
}
