/*
 * Runs a mob character's AI each frame, with the integer _actionType selecting its behaviour. Act
 * waits out an activation delay, searches for the nearest enemy, leads the mob back to its home
 * position, chooses and fires attacks, approaches, and wanders. SetAttack picks the next attack
 * from the character's attack list and refills the attack countdown, and SetWander picks a new
 * wander goal. When _soloGamePlayMode is not 0 the mob steers its own movement component. In mode
 * 0, managed mobs instead send throttled target, attack and move messages, most stamped with
 * server time plus 200 ms. ActNearTarget and ActReturnToHome are separate steering routines driven
 * by _recvSetAttack.
 */
using UnityEngine;

public class mobAI
{
	public const int _updateCount1 = 2;

	public const float _updatePeriod1 = 0.2f;

	public const float _updatePeriod2 = 2f;

	public const float _STupdatePeriod1 = 0.1f;

	public const float _STupdatePeriod2 = 1f;

	/// <summary>
	/// This constant and the next are squared radii of 6 and 1.5 units, compared against squared
	/// distances in the return-home facing test.
	/// </summary>
	private const float _approach2SqrtMeter = 36f;

	private const float _approach3SqrtMeter = 2.25f;

	/// <summary>
	/// Scratch vector shared by every instance. Each use overwrites it first, and the last enemy or
	/// target offset stored in it also gives the facing direction.
	/// </summary>
	private static Vector3 _tV3;

	private charBase _obj;

	private moveRigidEle _moveRigid;

	public int _actionType;

	/// <summary>
	/// The constructor stores the configured delay negated. Act turns a negative value into an
	/// absolute deadline on the app clock and clears it to zero once that deadline has passed.
	/// </summary>
	public float _actionWaiting;

	/// <summary>
	/// While positive, Act counts this down and uses the widened approach radii in place of the
	/// originals.
	/// </summary>
	public float _widenAapproachTime;

	/// <summary>
	/// The squared approach radii in use. Act switches them between the _o copies (from
	/// _AIApproachMeter) and the _b copies (six units wider).
	/// </summary>
	private float _approachSqrtMeter;

	private float _approach1SqrtMeter;

	private float _oApproachSqrtMeter;

	private float _oApproach1SqrtMeter;

	private float _bApproachSqrtMeter;

	private float _bApproach1SqrtMeter;

	/// <summary>
	/// Shared by SetApproach, SetReturn and SetWander, so a change of enemy restarts whichever send
	/// throttle is active.
	/// </summary>
	private int _prevEnemyID;

	private charBase _enemy;

	private bool _isAppEnemy;

	/// <summary>
	/// Seconds since the last nearest-enemy search. Starting at float.MaxValue makes the first
	/// eligible Act search at once.
	/// </summary>
	private float _enemyTick;

	private float _attHeight;

	private int _attackTotal;

	/// <summary>
	/// Seconds until the current attack may fire. Act counts it down, and SetAttack or the
	/// networked attack send refills it.
	/// </summary>
	private float _attackTime;

	private float _approachUpdateTime;

	private int _approachUpdateInc;

	private int _approachTimeMS;

	private float _attackBackWalkTime;

	private attAction _defAttack;

	private attAction _setAttack;

	private float _attActUpdateTime;

	private int _attActUpdateInc;

	private int _attActTimeMS;

	/// <summary>
	/// Damage count past which the mob may attack even while its damage animation plays. Zero
	/// disables this override.
	/// </summary>
	private int _attDmgCount;

	/// <summary>
	/// Attack whose ranges ActNearTarget and ActReturnToHome use. In this class it is set only by
	/// the constructor.
	/// </summary>
	public attAction _recvSetAttack;

	private float _wanderTime;

	private float _wanderUpdateTime;

	private int _wanderUpdateInc;

	private Vector3 _wanderMoveDirPos;

	/// <summary>
	/// When true, wandering zeroes movement instead of moving. SetWander clears it.
	/// </summary>
	private bool _wanderNoWay;

	private bool _returnHome;

	private float _returnUpdateTime;

	private int _returnUpdateInc;

	private int _returnTimeMS;

	public mobAI(charBase obj)
	{
		_obj = obj;
		_moveRigid = obj._moveRigid;
		_actionType = (int)obj._mobActionType;
		_actionWaiting = 0f - obj._mobActionWaiting;
		// Radii are kept squared so they compare with sqrMagnitude. For example, _AIApproachMeter
		// 10 gives 100 and (10+3)² = 169, and the widened copies give 16² = 256 and 19² = 361.
		_approachSqrtMeter = _obj._AIApproachMeter * _obj._AIApproachMeter;
		_approach1SqrtMeter = _obj._AIApproachMeter + 3f;
		_approach1SqrtMeter *= _approach1SqrtMeter;
		_oApproachSqrtMeter = _approachSqrtMeter;
		_oApproach1SqrtMeter = _approach1SqrtMeter;
		float widenMeter = _obj._AIApproachMeter + 6f;
		_bApproachSqrtMeter = widenMeter * widenMeter;
		_bApproach1SqrtMeter = widenMeter + 3f;
		_bApproach1SqrtMeter *= _bApproach1SqrtMeter;
		_enemyTick = float.MaxValue;
		_attackTotal = _obj._attMgr._attAction.Length;
		// Vertical attack tolerance: an enemy higher or lower than three times the centre height
		// is out of reach in Act.
		_attHeight = _obj._centerPos.y * 3f;
		if (_attackTotal > 0)
		{
			for (int i = 0; i < _attackTotal; i++)
			{
				attAction action = _obj._attMgr._attAction[i];
				// The default attack is the first ground, non-combo Attack or Skill action. With
				// none found, _setAttack stays null.
				if ((action._type == AttackType.Attack || action._type == AttackType.Skill) && !action._air && !action._combo)
				{
					_recvSetAttack = (_setAttack = (_defAttack = action));
					break;
				}
			}
		}
		// SetAttack must run after the default is chosen because it starts from _defAttack. The
		// throttles are then armed, and only action type 1 starts wandering.
		SetAttack();
		SetApproach(0);
		SetReturn(0);
		if (_actionType == 1)
		{
			SetWander();
		}
	}

	/// <summary>
	/// Rearms every send throttle. Update times of float.MaxValue pass the period test on the next
	/// tick, and zeroed counts restore the two fast sends. Wander has no timestamp to refresh.
	/// </summary>
	public void ResetAllUpdateTime()
	{
		_attActUpdateTime = float.MaxValue;
		_attActUpdateInc = 0;
		_attActTimeMS = netPeer._serverTimeMS + 200;
		_approachUpdateTime = float.MaxValue;
		_approachUpdateInc = 0;
		_approachTimeMS = netPeer._serverTimeMS + 200;
		_returnUpdateTime = float.MaxValue;
		_returnUpdateInc = 0;
		_returnTimeMS = netPeer._serverTimeMS + 200;
		_wanderUpdateTime = float.MaxValue;
		_wanderUpdateInc = 0;
	}

	/// <summary>
	/// Chooses _setAttack and refills _attackTime. With no attacks it returns at once; with exactly
	/// one it keeps the current attack and only recomputes the delay.
	/// </summary>
	public void SetAttack()
	{
		if (_attackTotal == 0)
		{
			return;
		}
		if (_attackTotal > 1)
		{
			_setAttack = _defAttack;
			// Scans from the last action down, so later entries take priority. The first action
			// passing both the HP test and the chance test is taken; otherwise the default stays.
			for (int i = _attackTotal - 1; i >= 0; i--)
			{
				attAction action = _obj._attMgr._attAction[i];
				if (action._AIAttackHP == 0f || (action._type != AttackType.Attack && action._type != AttackType.Skill && action._type != AttackType.SpeedUP) || !action.GetEnabled() || action._combo)
				{
					continue;
				}
				// Air actions qualify only while the body can air-jump, has been airborne over 0.1
				// s and has been falling under 0.2 s.
				if (action._air && (!_moveRigid._airJump || !(_moveRigid._airTime > _STupdatePeriod1) || !(_moveRigid._fallTime < _updatePeriod1)))
				{
					continue;
				}
				// HP gate: a threshold of 1 or more always passes. Otherwise the HP ratio must be
				// below _AIAttackHP or at or below _AIAttackForceHP.
				if (action._AIAttackHP >= 1f || _obj._stat1._ratioHP < action._AIAttackHP || _obj._stat1._ratioHP <= action._AIAttackForceHP)
				{
					if (action._AIAttackRate >= 1f || _obj._stat1._ratioHP < action._AIAttackForceHP || action._AIAttackRate + action._AIAttackAddRate > Random.value)
					{
						_setAttack = action;
						break;
					}
					// A failed roll raises the action's next chance. A rate of 0.3 is tried at
					// 0.3, then 0.6, then 0.9, until Act zeroes the accumulator when the action is
					// used.
					action._AIAttackAddRate += action._AIAttackRate;
				}
			}
			// A fresh pick rearms the attack-action throttle so SendNpcAttAction goes out again
			// quickly with a new timestamp.
			_attActUpdateTime = float.MaxValue;
			_attActUpdateInc = 0;
			_attActTimeMS = netPeer._serverTimeMS + 200;
		}
		// Base delay plus a random share. For example, _AIAttackAdd 2 and _AIAttackRndAdd 1 with a
		// random value of 0.5 give 2.5 s.
		_attackTime = _setAttack._AIAttackAdd + Random.value * _setAttack._AIAttackRndAdd;
		if (_obj._proto._objType == objType._boss || (_obj._proto._protoID & 1) != 0)
		{
			// The & 7 term adds 0 to 7, so the override threshold sits 8 to 15 hits past the
			// current damage count.
			_attDmgCount = _obj._dmgCount + 8 + (gu._updateFrameInc & 7);
		}
		// In network mode, bosses attack faster with more players. A 4 s delay becomes 3.48 s with
		// two, 2.88 s with three and 2 s with four or more.
		if (netPeer._soloGamePlayMode == 0 && _obj._proto._objType == objType._boss && _attackTime > 0f)
		{
			int count = netPeer._this._players.Count;
			if (count == 2)
			{
				_attackTime *= 0.87f;
			}
			else if (count == 3)
			{
				_attackTime *= 0.72f;
			}
			else if (count >= 4)
			{
				_attackTime *= 0.5f;
			}
		}
		// HP-phase speed: the second threshold is tested first, so when both apply only
		// _AITimeForceSpeed2 is used. Above both thresholds the default multiplier applies.
		if (_obj._AITimeForceHP2 > 0f && _obj._AITimeForceHP2 >= _obj._stat1._ratioHP)
		{
			if (_obj._AITimeForceSpeed2 != 1f)
			{
				_attackTime *= _obj._AITimeForceSpeed2;
			}
		}
		else if (_obj._AITimeForceHP1 > 0f && _obj._AITimeForceHP1 >= _obj._stat1._ratioHP)
		{
			if (_obj._AITimeForceSpeed1 != 1f)
			{
				_attackTime *= _obj._AITimeForceSpeed1;
			}
		}
		else if (_obj._AITimeDefForceSpeed != 1f)
		{
			_attackTime *= _obj._AITimeDefForceSpeed;
		}
		_attackBackWalkTime = 0f;
	}

	/// <summary>
	/// Rearms the approach throttle for the given enemy. The timestamp set here is reused by the
	/// first two sends.
	/// </summary>
	private void SetApproach(int id)
	{
		_prevEnemyID = id;
		_approachUpdateTime = float.MaxValue;
		_approachUpdateInc = 0;
		_approachTimeMS = netPeer._serverTimeMS + 200;
	}

	private void SetReturn(int id)
	{
		_prevEnemyID = id;
		_returnUpdateTime = float.MaxValue;
		_returnUpdateInc = 0;
		_returnTimeMS = netPeer._serverTimeMS + 200;
	}

	/// <summary>
	/// _wanderMoveDirPos is a world point on nav-mesh maps and a unit direction otherwise, matching
	/// how Act uses it.
	/// </summary>
	private void SetWander()
	{
		_prevEnemyID = 0;
		_wanderTime = 1.2f + Random.value * _obj._AIWanderRndAdd;
		_wanderUpdateTime = float.MaxValue;
		_wanderUpdateInc = 0;
		_wanderNoWay = false;
		if ((bool)SceneGame._game._navMeshMap && !_obj._airMode)
		{
			// A random heading at a distance of 3 to 6 units from the mob.
			_wanderMoveDirPos = Quaternion.AngleAxis(Random.value * 360f, gu._v3up) * gu._v3forward * (3f + Random.value * 3f);
			_wanderMoveDirPos += _obj.transform.position;
			// The point is raised by _navMeshChkY before the edge query. If an edge is found, the
			// goal becomes the edge position plus its normal; otherwise the raise is undone.
			_wanderMoveDirPos.y += SceneGame._game._navMeshChkY;
			if (NavMesh.FindClosestEdge(_wanderMoveDirPos, out gu._closestEdge, -1))
			{
				_wanderMoveDirPos = gu._closestEdge.position + gu._closestEdge.normal;
			}
			else
			{
				_wanderMoveDirPos.y -= SceneGame._game._navMeshChkY;
			}
		}
		else
		{
			_wanderMoveDirPos = Quaternion.AngleAxis(Random.value * 360f, gu._v3up) * gu._v3forward;
		}
	}

	/// <summary>
	/// Steers toward _obj._targetObj using _recvSetAttack's ranges. Returns true only inside attack
	/// range, where it also stops and faces the target unless a damage animation plays. Every other
	/// path, including the early exits, returns false.
	/// </summary>
	public bool ActNearTarget(bool isActionMove, float dTime)
	{
		if ((Object)SceneGame._game == (Object)null || netPeer._localPlayer == null || _obj.IsSelectManagedMob())
		{
			return false;
		}
		if ((Object)_recvSetAttack == (Object)null)
		{
			return false;
		}
		Vector3 toTarget = _obj._targetObj.transform.position - _obj.transform.position;
		float distSqr = toTarget.sqrMagnitude;
		// Too close for an attack with back-walking: the mob walks away while still facing the
		// target. On fall-type maps this happens only on layer 10.
		if (_recvSetAttack._AIAttackBackWalk > 0f && (!SceneGame._game._fallTypeMap || _obj.gameObject.layer == 10) && distSqr < _recvSetAttack._AIAttackMeterN * _recvSetAttack._AIAttackMeterN)
		{
			toTarget.y = 0f;
			toTarget.Normalize();
			_moveRigid._rAction._v_t = (_moveRigid._movementDir = -toTarget);
			_moveRigid._facingDir = toTarget;
			return false;
		}
		else if (distSqr < _recvSetAttack._attackSqrtMeter)
		{
			if (!_obj._isDmgAnimPlay)
			{
				_obj._setHeadlook = false;
				_obj.NavMoveStop();
				_moveRigid._facingDir = toTarget;
				_moveRigid._movementDir = gu._v3zero;
			}
			return true;
		}
		if ((bool)SceneGame._game._navMeshMap && !_obj._airMode)
		{
			// The nav-mesh path sets the movement direction, which is then copied into the
			// action's _v_t.
			_obj._moveRigid.NavMoveTarget(_obj._targetObj, 1f, true, false, true);
			_obj.NavMoveTo(true);
			_moveRigid._rAction._v_t = _moveRigid._movementDir;
		}
		else
		{
			toTarget.y = 0f;
			toTarget.Normalize();
			_moveRigid._rAction._v_t = (_moveRigid._movementDir = toTarget);
		}
		_moveRigid._facingDir = gu._v3zero;
		return false;
	}

	/// <summary>
	/// Walks back to _obj._orgPos. Returns true once within one unit of home (squared distance
	/// under 1). Returns false while travelling, and also returns false without moving when a type
	/// 2 or 3 mob should keep fighting.
	/// </summary>
	public bool ActReturnToHome(bool isActionMove, float dTime)
	{
		if ((Object)SceneGame._game == (Object)null || netPeer._localPlayer == null || _obj.IsSelectManagedMob())
		{
			return false;
		}
		Vector3 toHome = _obj._orgPos - _obj.transform.position;
		toHome.y = 0f;
		float homeDistSqr = toHome.sqrMagnitude;
		_tV3 = _obj._targetObj.transform.position - _obj._orgPos;
		float targetHomeDistSqr = _tV3.sqrMagnitude;
		_tV3 = _obj._targetObj.transform.position - _obj.transform.position;
		// Scaling y by 5 makes height gaps weigh more. An offset of (3, 1, 0) gives 9 + 25 = 34
		// instead of 10.
		_tV3.y *= 5f;
		float targetDistSqr = _tV3.sqrMagnitude;
		if (_actionType == 3 && targetDistSqr < _recvSetAttack._attackX3SqrtMeter)
		{
			return false;
		}
		if (_actionType == 2 && homeDistSqr < _approach1SqrtMeter && targetDistSqr < _recvSetAttack._attackSqrtMeter)
		{
			return false;
		}
		if (homeDistSqr < 1f)
		{
			if (!_obj._isDmgAnimPlay)
			{
				_obj._setHeadlook = false;
				_obj.NavMoveStop();
				_moveRigid._facingDir = gu._v3zero;
				_moveRigid._movementDir = gu._v3zero;
				// Types 10 to 14 are returning forms of 0 to 4. Arrival restores the base type,
				// and type 11 also picks a new wander goal.
				switch (_actionType)
				{
				case 10:
					_actionType = 0;
					break;
				case 11:
					_actionType = 1;
					SetWander();
					break;
				case 12:
					_actionType = 2;
					break;
				case 13:
					_actionType = 3;
					break;
				case 14:
					_actionType = 4;
					break;
				}
			}
			return true;
		}
		if (!_obj._isDmgAnimPlay)
		{
			_obj._setHeadlook = false;
			if (SceneGame._game._navMeshMap && !_obj._airMode)
			{
				_obj._moveRigid.NavMoveTarget(_obj._orgPos, 1f, false, true, true);
				_obj.NavMoveTo(true);
				_moveRigid._rAction._v_t = ((homeDistSqr > 1f) ? (_moveRigid._movementDir.normalized * 0.5f) : (_moveRigid._movementDir.normalized * 0.25f));
				_moveRigid._movementDir = _moveRigid._rAction._v_t;
			}
			else
			{
				_moveRigid._rAction._v_t = ((homeDistSqr > 1f) ? (toHome.normalized * 0.5f) : (toHome.normalized * 0.25f));
				_moveRigid._movementDir = _moveRigid._rAction._v_t;
			}
			// Types below 10 keep facing the target when it is near home, within 6 units, or when
			// the mob is within 1.5 units of home.
			if (_actionType < 10 && (targetHomeDistSqr < _approach1SqrtMeter || targetDistSqr < _approach2SqrtMeter || homeDistSqr < _approach3SqrtMeter))
			{
				_moveRigid._facingDir = _tV3.normalized;
			}
			else
			{
				_moveRigid._facingDir = gu._v3zero;
			}
		}
		return false;
	}

	/// <summary>
	/// Per-frame AI step. Unmanaged mobs only run the activation delay, the attack refresh for
	/// players and the takeover check. Managed mobs run the full behaviour. A returning mob exits
	/// before the attack logic, and isForceAtt exits once activation is done.
	/// </summary>
	public void Act(attAction act, bool isForceAtt, bool isActionMove, float dTime)
	{
		if ((Object)SceneGame._game == (Object)null || _obj.IsSelectManagedMob())
		{
			return;
		}
		if (_obj.IsEventActionMoving())
		{
			return;
		}
		// Once the game has ended, or when there is no local player while _soloGamePlayMode is 0
		// or more, the mob drops its target and stops.
		if (SceneGame._game._appManager._isEndGame != 0 || (netPeer._soloGamePlayMode >= 0 && netPeer._localPlayer == null))
		{
			_moveRigid._facingDir = gu._v3zero;
			_obj._targetID = 0;
			_obj._targetObj = null;
			if (_moveRigid._rAction != null)
			{
				_moveRigid._rAction._cmd = 0;
			}
			_obj.NavMoveStop();
		}
		else
		{
			if (_obj._isDeath)
			{
				return;
			}
			if (netPeer._soloGamePlayMode == 0 && isForceAtt)
			{
				_moveRigid._rAction._recvActTimeMS = netPeer._serverTimeMS;
			}
			if (_obj._mobTargetExtID != 0)
			{
				// An extension target overrides normal search: the found enemy becomes the target
				// and its position becomes home, so the leash follows it.
				charBase target = (_enemy = SceneGame._game.FindNearestEnemy(_obj, _obj._mobTargetExtID, false));
				if ((Object)target != (Object)null)
				{
					_obj._targetObj = target;
					_obj._targetID = target._charID;
					_obj._orgPos = target.transform.position;
				}
			}
			if (_attackTotal > 0)
			{
				_attackTime -= dTime;
			}
			if (!_obj.IsManaged())
			{
				if (_actionWaiting != 0f)
				{
					if (_actionWaiting < 0f)
					{
						// A negative delay becomes a deadline. For example, a delay of 3 is stored
						// as -3; with app time 10 and loading time 2 the deadline is 10 - 2 + 3 =
						// 11.
						_actionWaiting = SceneGame._game._appManager._appAdvTime - netPeer._loadingTime - _actionWaiting;
					}
					else if (_actionWaiting < SceneGame._game._appManager._appAdvTime)
					{
						_actionWaiting = 0f;
						ParticleSystem[] particles = _obj._particles;
						foreach (ParticleSystem particleSystem in particles)
						{
							particleSystem.gameObject.SetActive(true);
						}
						TrailRenderer[] trails = _obj._trails;
						foreach (TrailRenderer trailRenderer in trails)
						{
							if (!((Renderer)trailRenderer).enabled)
							{
								((Renderer)trailRenderer).enabled = true;
								trailRenderer.gameObject.SetActive(true);
							}
						}
						lensFlareCtrl[] lensFlares = _obj._lensFlares;
						foreach (lensFlareCtrl lensFlare in lensFlares)
						{
							if (lensFlare._on == 0f)
							{
								lensFlare.Off(false);
								lensFlare.gameObject.SetActive(true);
							}
						}
					}
				}
				if (_obj.IsPlayer() && _attackTime < 0f)
				{
					SetAttack();
				}
				if (netPeer._this._players == null)
				{
					return;
				}
				foreach (netPlayer player in netPeer._this._players.Values)
				{
					if (player._id == netPeer._localPlayer._id)
					{
						continue;
					}
					if (player._id == _obj.GetManagedID())
					{
						// The player managing this mob is taken over by the local player if ready
						// but unresponsive. Check 0 applies only when the local player is the game
						// master.
						if (player._readyStage && ((netPeer._localPlayer._id == netPeer._gameMasterID && _obj.IsNoResponse(0)) || _obj.IsNoResponse(1)))
						{
							_obj._managedID = netPeer._localPlayer._id;
							if ((_obj._managedID & int.MinValue) != 0)
							{
								_obj._managedID |= int.MinValue;
							}
						}
						break;
					}
				}
			}
			else
			{
				_moveRigid.SendAttActionPacketMob2();
				// Action type 0 runs no AI beyond the packet send above.
				if (_actionType == 0)
				{
					return;
				}
				if (_actionWaiting != 0f)
				{
					if (_actionWaiting < 0f)
					{
						// Unlike the unmanaged path, nothing else runs until the delay has passed.
						_actionWaiting = SceneGame._game._appManager._appAdvTime - netPeer._loadingTime - _actionWaiting;
						return;
					}
					if (_actionWaiting < SceneGame._game._appManager._appAdvTime)
					{
						_actionWaiting = 0f;
						ParticleSystem[] particles = _obj._particles;
						foreach (ParticleSystem particleSystem in particles)
						{
							particleSystem.gameObject.SetActive(true);
						}
						TrailRenderer[] trails = _obj._trails;
						foreach (TrailRenderer trailRenderer in trails)
						{
							if (!((Renderer)trailRenderer).enabled)
							{
								((Renderer)trailRenderer).enabled = true;
								trailRenderer.gameObject.SetActive(true);
							}
						}
						lensFlareCtrl[] lensFlares = _obj._lensFlares;
						foreach (lensFlareCtrl lensFlare in lensFlares)
						{
							if (lensFlare._on == 0f)
							{
								lensFlare.Off(false);
								lensFlare.gameObject.SetActive(true);
							}
						}
					}
					else
					{
						return;
					}
				}
				if (isForceAtt)
				{
					return;
				}
				if (_widenAapproachTime > 0f)
				{
					_widenAapproachTime -= dTime;
					if (_widenAapproachTime < 0f)
					{
						_widenAapproachTime = 0f;
						_approachSqrtMeter = _oApproachSqrtMeter;
						_approach1SqrtMeter = _oApproach1SqrtMeter;
					}
					else
					{
						_approachSqrtMeter = _bApproachSqrtMeter;
						_approach1SqrtMeter = _bApproach1SqrtMeter;
					}
				}
				// The search runs about once a second at most, and only outside action moves when
				// the enemy is missing or dead or no extension target is set.
				if (!isActionMove && ((Object)_enemy == (Object)null || _enemy._isDeath || _obj._mobTargetExtID == 0))
				{
					_enemyTick += dTime;
					if (_enemyTick > 1f)
					{
						_enemyTick = 0f;
						_isAppEnemy = false;
						_enemy = SceneGame._game.FindNearestEnemy(_obj, extCharID.none, false);
					}
				}
				if ((Object)_enemy != (Object)null && _actionType != 0 && _actionType != 1 && _actionType != 4)
				{
					Vector3 toHome = _obj._orgPos - _obj.transform.position;
					toHome.y = 0f;
					float homeDistSqr = toHome.sqrMagnitude;
					// Leash: types 0, 1 and 4 never return. Other types start returning once
					// farther from home than the approach radius, or at once for types 10 to 19.
					// _returnHome stays set until home is reached.
					if (!_returnHome && (homeDistSqr > _approachSqrtMeter || (_actionType >= 10 && _actionType < 20)))
					{
						_returnHome = true;
					}
					if (_returnHome)
					{
						_tV3 = _enemy.transform.position - _obj._orgPos;
						float enemyHomeDistSqr = _tV3.sqrMagnitude;
						_tV3 = _enemy.transform.position - _obj.transform.position;
						_tV3.y *= 5f;
						float enemyDistSqr = _tV3.sqrMagnitude;
						// Type 3 with the enemy in triple range, or type 2 near home with the
						// enemy in attack range, skips returning this frame and falls through to
						// the attack logic.
						if (!((_actionType == 3 && enemyDistSqr < _setAttack._attackX3SqrtMeter) || (_actionType == 2 && homeDistSqr < _approach1SqrtMeter && enemyDistSqr < _setAttack._attackSqrtMeter)))
						{
							if (homeDistSqr < 1f)
							{
								if (netPeer._soloGamePlayMode != 0 && !_obj._isDmgAnimPlay)
								{
									_obj._setHeadlook = false;
									_obj.NavMoveStop();
									_moveRigid._facingDir = gu._v3zero;
									_moveRigid._movementDir = gu._v3zero;
									switch (_actionType)
									{
									case 10:
										_actionType = 0;
										break;
									case 11:
										_actionType = 1;
										SetWander();
										break;
									case 12:
										_actionType = 2;
										break;
									case 13:
										_actionType = 3;
										break;
									case 14:
										_actionType = 4;
										break;
									}
								}
								_returnHome = false;
							}
							else if (netPeer._soloGamePlayMode != 0)
							{
								if (!_obj._isDmgAnimPlay)
								{
									_obj._setHeadlook = false;
									if (SceneGame._game._navMeshMap && !_obj._airMode)
									{
										_obj._moveRigid.NavMoveTarget(_obj._orgPos, 1f, false, true, true);
										_obj.NavMoveTo(true);
										_moveRigid._movementDir = ((homeDistSqr > 1f) ? (_moveRigid._movementDir.normalized * 0.5f) : (_moveRigid._movementDir.normalized * 0.25f));
									}
									else
									{
										_moveRigid._movementDir = ((homeDistSqr > 1f) ? (toHome.normalized * 0.5f) : (toHome.normalized * 0.25f));
									}
									if (_actionType < 10 && (enemyHomeDistSqr < _approach1SqrtMeter || enemyDistSqr < _approach2SqrtMeter || homeDistSqr < _approach3SqrtMeter))
									{
										_moveRigid._facingDir = _tV3.normalized;
									}
									else
									{
										_moveRigid._facingDir = gu._v3zero;
									}
								}
							}
							else
							{
								// In network mode the mob is not moved here; a throttled
								// SendNpcTarget with code 12 reports the return instead.
								if (_prevEnemyID != _enemy._charID)
								{
									SetReturn(_enemy._charID);
								}
								_returnUpdateTime += dTime;
								// Starting from float.MaxValue, the first tick sends at once and a
								// second follows after 0.1 s on a _updateTick02 frame. Later sends
								// wait over 1 s on _updateTick20 frames, and from the third send
								// on each carries a fresh now + 200 ms timestamp.
								if ((netPeer._updateTick02 && _returnUpdateInc < 2 && _returnUpdateTime > _STupdatePeriod1) || (netPeer._updateTick20 && _returnUpdateTime > 1f))
								{
									_returnUpdateInc++;
									_returnUpdateTime = 0f;
									if (_returnUpdateInc > 2)
									{
										_returnTimeMS = netPeer._serverTimeMS + 200;
									}
									_obj._netInfo.SendNpcTarget(_enemy._charID, (byte)12, _returnTimeMS);
								}
							}
							return;
						}
					}
				}
				// Attack and approach apply only to types 1 to 9 with a living enemy and at least
				// one attack.
				if ((Object)_enemy != (Object)null && !_enemy._isDeath && _actionType > 0 && _actionType < 10 && _attackTotal > 0)
				{
					Vector3 toEnemy = _enemy.transform.position - _obj.transform.position;
					float distSqr = toEnemy.sqrMagnitude;
					if (_obj.IsPlayer())
					{
						// Players measure to the enemy's surface. A centre distance of 5 with
						// radius 1 gives (5 - 1)² = 16.
						distSqr = toEnemy.magnitude - _enemy._radius;
						distSqr *= distSqr;
					}
					// Time spent inside the far range counts toward finishing the back walk.
					if (_setAttack._AIAttackBackWalk > 0f && distSqr < _setAttack._AIAttackMeterF * _setAttack._AIAttackMeterF)
					{
						_attackBackWalkTime += dTime;
					}
					if (_attackTime < 1f && _obj._mobTargetExtID == 0)
					{
						_obj.SetLensFlareHighLight();
					}
					// Attacks when in range, within ±_attHeight vertically, and the back walk is
					// disabled, finished, or the enemy is outside the near range.
					if (distSqr < _setAttack._attackSqrtMeter && toEnemy.y > 0f - _attHeight && toEnemy.y < _attHeight && (_setAttack._AIAttackBackWalk == 0f || _attackBackWalkTime > _setAttack._AIAttackBackWalk || distSqr >= _setAttack._AIAttackMeterN * _setAttack._AIAttackMeterN))
					{
						_isAppEnemy = true;
						if (!_obj._isDmgAnimPlay || (_attDmgCount != 0 && _attDmgCount < _obj._dmgCount))
						{
							if ((int)_obj._stat1._team != 1 || !_obj._moveRigid._actionMove._use)
							{
								// In network mode the attack waits while a deferred received
								// attack is due 200 ms or more from now.
								if (netPeer._soloGamePlayMode != 0 || _moveRigid._deferredRecvAttackTime < netPeer._serverTimeMS + 200)
								{
									if (_attackTime < 0f && !_obj._attMgr.IsPlaying() && _obj._moveRigid._listRActionAttack.Count <= 0)
									{
										// Close in and above the forced-HP level, a roll that
										// beats _AIForceDistRate may switch to another action
										// whose near-to-far band holds the distance. The replaced
										// action gains its rate in _AIAttackAddRate.
										if (_attackTotal > 1 && distSqr < _setAttack._AIAttackMeterN * _setAttack._AIAttackMeterN && _obj._stat1._ratioHP > _setAttack._AIAttackForceHP && _setAttack._AIForceDistRate != 1f && _setAttack._AIForceDistRate < Random.value)
										{
											for (int i = _attackTotal - 1; i >= 0; i--)
											{
												attAction action = _obj._attMgr._attAction[i];
												if (action._AIAttackHP == 0f || (action._type != AttackType.Attack && action._type != AttackType.Skill && action._type != AttackType.SpeedUP) || !action.GetEnabled() || action._combo)
												{
													continue;
												}
												if ((action._AIAttackHP >= 1f || _obj._stat1._ratioHP < action._AIAttackHP || _obj._stat1._ratioHP < action._AIAttackForceHP) && distSqr >= action._AIAttackMeterN * action._AIAttackMeterN && distSqr <= action._AIAttackMeterF * action._AIAttackMeterF && (action._AIAttackRate >= 1f || _obj._stat1._ratioHP < action._AIAttackForceHP || action._AIAttackRate > Random.value))
												{
													if (_setAttack != action)
													{
														_setAttack._AIAttackAddRate += _setAttack._AIAttackRate;
														_setAttack = action;
													}
													break;
												}
											}
										}
										if (_setAttack != null && _setAttack.IsExeableAction())
										{
											if (!_obj.IsPlayer() && netPeer._soloGamePlayMode == 0)
											{
												// Networked non-player mobs send the attack request
												// and set a 5 s delay instead of acting locally.
												_moveRigid.SendAttActionPacketMob1(_setAttack, _enemy._charID);
												_setAttack._AIAttackAddRate = 0f;
												if (_obj.IsPlayer())
												{
													SetAttack();
												}
												else
												{
													_attackTime = 5f;
												}
											}
											else
											{
												// Player-controlled use refills MP and only enforces
												// the action on targets whose team is nonzero and
												// differs from the mob's own.
												if (_obj.IsPlayer())
												{
													_obj._stat1._curMP = _obj._stat1._maxMP;
												}
												_obj._targetObj = _enemy;
												_obj._targetID = _enemy._charID;
												if (!_obj.IsPlayer() || (_obj._targetObj._stat1._team != 0 && _obj._stat1._team != _obj._targetObj._stat1._team))
												{
													_obj.EnforceAction(_setAttack);
												}
												_setAttack._AIAttackAddRate = 0f;
												if (_obj.IsPlayer())
												{
													SetAttack();
												}
											}
										}
									}
								}
							}
						}
						if (netPeer._soloGamePlayMode != 0 && !_obj._isDmgAnimPlay)
						{
							_obj._setHeadlook = false;
							_obj.NavMoveStop();
							_moveRigid._facingDir = toEnemy;
							_moveRigid._movementDir = gu._v3zero;
						}
					}
					else if ((_obj._moveRigid._curAtt == null && _actionType == 4) || distSqr < _approachSqrtMeter)
					{
						_isAppEnemy = true;
						if (netPeer._soloGamePlayMode != 0)
						{
							_obj._targetObj = _enemy;
							_obj._targetID = _enemy._charID;
							if (!_obj._isDmgAnimPlay)
							{
								_obj._setHeadlook = true;
								if (_setAttack._AIAttackBackWalk > 0f && (!SceneGame._game._fallTypeMap || _obj.gameObject.layer == 10) && distSqr < _setAttack._AIAttackMeterN * _setAttack._AIAttackMeterN)
								{
									toEnemy.y = 0f;
									toEnemy.Normalize();
									_moveRigid._movementDir = -toEnemy;
									_moveRigid._facingDir = toEnemy;
								}
								else
								{
									if ((bool)SceneGame._game._navMeshMap && !_obj._airMode)
									{
										_obj._moveRigid.NavMoveTarget(_enemy, 1f, false, false, true);
										_obj.NavMoveTo(true);
									}
									else
									{
										toEnemy.y = 0f;
										toEnemy.Normalize();
										_moveRigid._movementDir = toEnemy;
									}
									_moveRigid._facingDir = gu._v3zero;
								}
							}
						}
					}
					// In network mode the approach is reported, not moved: the chosen attack's
					// hash is sent when there is a choice, and target code 11 is sent. Both use
					// the same throttle as returning.
					if (_isAppEnemy && netPeer._soloGamePlayMode == 0)
					{
						if (_attackTotal > 1)
						{
							_attActUpdateTime += dTime;
							if ((netPeer._updateTick02 && _attActUpdateInc < 2 && _attActUpdateTime > _STupdatePeriod1) || (netPeer._updateTick20 && _attActUpdateTime > 1f))
							{
								_attActUpdateInc++;
								_attActUpdateTime = 0f;
								if (_attActUpdateInc > 2)
								{
									_attActTimeMS = netPeer._serverTimeMS + 200;
								}
								_obj._netInfo.SendNpcAttAction(_setAttack._hashCode, _attActTimeMS);
							}
						}
						if (_prevEnemyID != _enemy._charID)
						{
							SetApproach(_enemy._charID);
						}
						_approachUpdateTime += dTime;
						if ((netPeer._updateTick02 && _approachUpdateInc < 2 && _approachUpdateTime > _STupdatePeriod1) || (netPeer._updateTick20 && _approachUpdateTime > 1f))
						{
							_approachUpdateInc++;
							_approachUpdateTime = 0f;
							if (_approachUpdateInc > 2)
							{
								_approachTimeMS = netPeer._serverTimeMS + 200;
							}
							_obj._netInfo.SendNpcTarget(_enemy._charID, (byte)11, _approachTimeMS);
						}
					}
				}
				else if (_isAppEnemy)
				{
					_isAppEnemy = false;
				}
				// Wandering runs only for type 1 when no enemy is being approached and wander time
				// remains.
				if (_isAppEnemy || _actionType != 1 || !(_wanderTime > 0f))
				{
					return;
				}
				if (!_wanderNoWay)
				{
					if (netPeer._soloGamePlayMode != 0)
					{
						if (!_obj._isDmgAnimPlay)
						{
							_obj._setHeadlook = true;
							if ((bool)SceneGame._game._navMeshMap && !_obj._airMode)
							{
								_obj.TraceTargetPos(_wanderMoveDirPos, _obj._AIWanderSpeed, false, false, true);
								_obj.NavMoveTo(true);
							}
							else
							{
								// Without a nav mesh, _wanderMoveDirPos is a direction, scaled
								// here by wander speed.
								_moveRigid._movementDir = _wanderMoveDirPos * _obj._AIWanderSpeed;
							}
							_moveRigid._facingDir = gu._v3zero;
						}
					}
					else
					{
						_wanderUpdateTime += dTime;
						if ((_wanderUpdateInc < 2 && netPeer._updateTick02 && _wanderUpdateTime > _STupdatePeriod1) || (netPeer._updateTick20 && _wanderUpdateTime > 1f))
						{
							_wanderUpdateInc++;
							_wanderUpdateTime = 0f;
							if ((bool)SceneGame._game._navMeshMap && !_obj._airMode)
							{
								// Wander messages use the same throttle but pass a constant 200
								// where the other sends pass a server timestamp.
								_obj._netInfo.SendNpcPathMove(_wanderMoveDirPos, 200);
							}
							else
							{
								_obj._netInfo.SendNpcMove(_wanderMoveDirPos * _obj._AIWanderSpeed, 200);
							}
						}
					}
				}
				else
				{
					_moveRigid._movementDir = gu._v3zero;
				}
				// When the wander time runs out, SetWander picks a new goal and duration.
				_wanderTime -= dTime;
				if (_wanderTime < 0f)
				{
					SetWander();
				}
			}
		}
	}
}
