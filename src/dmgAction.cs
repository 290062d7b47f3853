/*
 * Handles a character being hit. It applies damage, shows damage numbers, picks and plays
 * directional hit, throw and death animations, spawns hit effects and sounds, and applies
 * knockback. Awake either queues clip and effect assets for bundle preloading and returns, or
 * resolves the clips and assigns an instance ID. A collision hit enters through SetDamage and a
 * hit delivered by message enters through RecvSetDamage; both compute damage, turn the target for
 * throw reactions, then call OnHit, which decides whether the target keeps acting (returned as
 * false) or reacts. Clips started by StartAdditiveAnim and StartBlendAnim are tracked in _playing,
 * which Update counts down each frame along with death timing, the lying layer and the fading of
 * locomotion weights.
 */
using UnityEngine;
using System.Collections.Generic;

public class dmgAction : MonoBehaviour
{
	/// <summary>
	/// Seconds per frame at 60 and 30 fps, used as the start time of damage clips so playback
	/// begins one frame in.
	/// </summary>
	private	const float	_invP60 = 1f / 60f;
	private	const float	_invP30 = 1f / 30f;
	/// <summary>
	/// Fractions of max HP that OnHit compares damage against: 0.5% decides whether a hit is
	/// shrugged off, and 0.25% decides whether a shrugged-off hit still stiffens and tints the
	/// target. With 20000 max HP these thresholds are 100 and 50.
	/// </summary>
	public	const float	_dmgKeepRatio1		=	0.005f;
	public	const float	_dmgKeepRatio2		=	0.0025f;
	/// <summary>
	/// Cross-fade time for damage clips; _durationInv is its reciprocal (10), which Update
	/// multiplies into _defMass when the die clip starts for bosses or for lie-start times above 2.
	/// </summary>
	public	const float	_duration		=	0.1f;
	public	const float	_durationInv		=	10f;
	/// <summary>
	/// Tail of a blended damage clip over which Update fades leg weight back in; _duration2Inv is
	/// 1/0.15. For players this is also trimmed from the clip length written to _dmgAnimTime.
	/// </summary>
	public	const float	_duration2		=	0.15f;
	public	const float	_duration2Inv		=	6.666666666666666f;
	/// <summary>
	/// Rate per second at which _dieWeight falls, so locomotion weights fade from 1 to 0 over 0.2 s
	/// once a die animation is playing.
	/// </summary>
	public	const float	_dieAnimWeightDurInv	=	5f;		// (1f/0.2f)

	/// <summary>
	/// Counter shared by every instance; Awake increments it so each non-preload instance gets its
	/// own _id.
	/// </summary>
	public static int _genID;

	/// <summary>
	/// Static scratch copies of the target's rotation, angle and facing, saved before a throw
	/// reorientation in SetDamage and restored in the same call when OnHit reports no reaction;
	/// they hold nothing meaningful between calls.
	/// </summary>
	private	static Quaternion _saveQ;
	private	static float	_saveCurAngle;
	private static Vector3 _saveFacingDir;

	private charBase	_obj;
	private	int		_id;
	/// <summary>
	/// Attacker's receive-attack ID captured in SetDamage; RecvSetDamage shows a damage number only
	/// when this is positive and the attacker has since moved to a different ID.
	/// </summary>
	private	int		_recvAttackID;

	public	dmgEle		_damageAnim;
	/// <summary>
	/// True when at least one damage Animation is assigned inline; while it is false, Update counts
	/// a running damage knockback move as a playing damage animation.
	/// </summary>
	private	bool		_foundDmgAnim;

	/// <summary>
	/// When set, Update never starts the die clip and moves the character to the lying layer as
	/// soon as it is dead.
	/// </summary>
	[System.NonSerialized]
	public	bool		_dieNoPlay;

	/// <summary>
	/// Clips resolved in Awake. _throwClip and _throwDieClip are indexed by the throw direction 0
	/// to 3 chosen in SetDamage (front, back and two sides).
	/// </summary>
	private AnimationClip[]	_dmgClip;
	private AnimationClip	_dieClip;
	private AnimationClip[]	_throwClip;
	private AnimationClip[]	_throwDieClip;

	public	dmgSndEle	_sound;
	public	dmgEffEle	_effect;

	/// <summary>
	/// Seconds since death, accumulated in Update. OnHit treats a nonzero value as a hit landing on
	/// a character that is already dying.
	/// </summary>
	private float	_dieAdvTime;
	/// <summary>
	/// Starts at 1 and falls to 0 in Update once a die animation is playing; locomotion state
	/// weights are capped just above it.
	/// </summary>
	[System.NonSerialized]
	public float	_dieWeight = 1f;

	/// <summary>
	/// Multiplier for additive damage clip weights; above 1 it also makes StartAdditiveAnim start
	/// clips at their midpoint instead of their first frame.
	/// </summary>
	public float	_dmgWeight = 2f;

	/// <summary>
	/// Length of the first throw-die clip, or -1 when none exist; SetDamage and RecvSetDamage take
	/// the throw path only when this is not -1.
	/// </summary>
	private float	_throwDieTime = -1f;

	/// <summary>
	/// Reusable one-element arrays that pass a single chosen throw clip to OnHit; because they hold
	/// one clip, PlayAnim plays it as a full-weight blend instead of directional additive clips.
	/// </summary>
	private AnimationClip[]	_curThrowClip	= new AnimationClip[1] {null};
	private	AnimationClip[]	_curThrowDieClip = new AnimationClip[1] {null};

	/// <summary>
	/// Damage clips started here, with their remaining time; Update counts them down, and stops and
	/// removes the finished ones.
	/// </summary>
	private List<dmgPlaying>	_playing = new List<dmgPlaying>();

	/// <summary>
	/// Prefix for critical damage numbers, and the text shown when a hit deals no damage.
	/// </summary>
	private static string	_numCrit = "++";
	private static string	_numMiss = "m";

	public int GetID(){ return _id; }
	public Animation GetAnim(){ return _obj.animation; }
	public bool IsDieClip(){ return _dieClip ? true : false; }

	// Use this for initialization
	void Awake()
	{
		// The charBase may sit on this object or on its parent; every later step goes through
		// _obj.
		_obj = GetComponent<charBase>();
		if( _obj == null && transform.parent )
		{
			_obj = transform.parent.GetComponent<charBase>();
		}

		// In preload mode only asset names and effect prefabs are queued with bundleLoader, and
		// the method returns before an ID is assigned or any clip is resolved.
		if( bundleLoader._isPreLoad )
		{
			if( _obj._isAnimBundleLoad )
			{
				if( _damageAnim._animDieName.IsValid() )
					bundleLoader.AddPreLoadName( _damageAnim._animDieName, _obj._defBundle, wwwLoadType.AnimationClip );

				foreach( bundleEleName ele in _damageAnim._animDmgName )
				{
					if( ele.IsValid() )
						bundleLoader.AddPreLoadName( ele, _obj._defBundle, wwwLoadType.AnimationClip );
				}
				foreach( bundleEleName ele in _damageAnim._animThrowName )
				{
					if( ele.IsValid() )
						bundleLoader.AddPreLoadName( ele, _obj._defBundle, wwwLoadType.AnimationClip );
				}
				foreach( bundleEleName ele in _damageAnim._animThrowDieName )
				{
					if( ele.IsValid() )
						bundleLoader.AddPreLoadName( ele, _obj._defBundle, wwwLoadType.AnimationClip );
				}
			}

			// Queues the prefabs of the effects for the first twelve dmgEffType values.
			for( int i=0; i<12; ++i )
			{
				effect[] effArray = _effect.GetEffect((dmgEffType)i);
				if( effArray != null )
				{
					for( int j=0, size=effArray.Length; j<size; ++j )
					{
						bundleLoader.AddPreLoadObject( effArray[j].GetPrefabObj() );
					}
				}
			}
			return;
		}

		// IDs are offset by the local player's id times 1,000,000, so with local player id 3 the
		// fifth instance gets 3000005.
		_id = ++_genID;
		if( netPeer._localPlayer != null )
			_id += netPeer._localPlayer._id * 1000000;

		// Damage clips play once; the die clip clamps on its last frame so the body holds its
		// final pose.
		_obj.SetAnimClips( ref _dmgClip, _damageAnim._animDmg, _damageAnim._animDmgName );
		_obj.SetAnimations( _dmgClip, WrapMode.Once );
		if( _damageAnim._animDie )
			_dieClip = _damageAnim._animDie.clip;
		// A bundle-loaded character, or one without an inline die Animation, loads its die clip
		// from wwwManager by name when a name is given.
		if( _obj._isAnimBundleLoad || _dieClip == null )
		{
			if( _damageAnim._animDieName._name.Length > 0 )
			{
				_dieClip = wwwManager.Load(
					_damageAnim._animDieName.GetBundle(_obj._defBundle), _damageAnim._animDieName._name, wwwLoadType.AnimationClip ) as AnimationClip;
			}
		}
		_obj.SetAnimation( _dieClip, WrapMode.ClampForever );

		// _throwDieTime is only set inside this block, so any value other than -1 means throw
		// clips were configured too.
		if( _damageAnim._animThrow.Length > 0 )
		{
			_obj.SetAnimClips( ref _throwClip, _damageAnim._animThrow, _damageAnim._animThrowName );
			_obj.SetAnimations( _throwClip, WrapMode.Once );
			if( _damageAnim._animThrowDie.Length > 0 )
			{
				_throwDieClip = new AnimationClip[_damageAnim._animThrowDie.Length];
				_obj.SetAnimClips( ref _throwDieClip, _damageAnim._animThrowDie, _damageAnim._animThrowDieName );
				_obj.SetAnimations( _throwDieClip, WrapMode.ClampForever );
				_throwDieTime = _throwDieClip[0].length;
			}
		}

		foreach( Animation ele in _damageAnim._animDmg )
		{
			if( ele != null ) { _foundDmgAnim = true; break;}
		}

		_sound.Init( _obj._defSndBundle, _obj._isBundleLoad );
	}

	/// <summary>
	/// Spawns every effect configured for a type, delayed by time. Each offset is rotated into the
	/// character's facing when it is local and not a bullet, added to pos unless the effect is
	/// bone-attached, and shifted by the character's center for effectChild. The rotation comes
	/// from gu._tmpQ: Die and ThrowDie set it to the character's rotation, while other types use
	/// what the caller left there, which in OnHit is the hit direction. When skipBlood is set,
	/// entries flagged _dmgBlood are skipped.
	/// </summary>
	void SetEffect( dmgEffType type, Vector3 pos, float time, bool setPos, bool skipBlood=false )
	{
		effect[] arrEffect = _effect.GetEffect(type);
		if( arrEffect == null )
			return;

		if( type == dmgEffType.Die || type == dmgEffType.ThrowDie )
		{
			gu._tmpQ = _obj.transform.rotation;
		}

		for( int i=0, size=arrEffect.Length; i<size; ++i )
		{
			if( skipBlood && arrEffect[i]._dmgBlood )
				continue;

			gu._tmpV3 = arrEffect[i]._pos;
			if( arrEffect[i]._type != objectType.bullet && arrEffect[i]._localDir )
				gu._tmpV3 = _obj.transform.rotation * gu._tmpV3;
			if( arrEffect[i]._bone == null )
				gu._tmpV3 += pos;
			if( arrEffect[i]._type == objectType.effectChild )
				gu._tmpV3 += _obj._centerPos;

			effManager.effect( _obj, 0, arrEffect[i]._type, time + arrEffect[i]._time,
						arrEffect[i].GetPrefabObj(),
						arrEffect[i]._bone, arrEffect[i]._localDir, arrEffect[i]._ignBoneDir, arrEffect[i]._boneFollow, 
						gu._tmpV3, gu._tmpQ * arrEffect[i].GetRot(), arrEffect[i]._scale, arrEffect[i]._speed,
						arrEffect[i]._iValue,  arrEffect[i]._fValue,
						setPos
						);
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public Vector3 SetDmgDir( coll coll, Vector3 dir )
	{
		// Replaces the knockback direction with the attacker's forward or back axis. With both
		// flags set, whichever of the two is within 90° of dir wins. With only _dmgForwardDir the
		// result is the back axis, with only _dmgBackDir the forward axis, and with neither the
		// back axis. Callers only invoke it when a flag is set.
		if( coll._dmgForwardDir && coll._dmgBackDir )
		{
			Vector3 fwdDir = coll._att.transform.rotation * gu._v3forward;
			if( Vector3.Dot( dir, fwdDir ) < 0f )
				dir = coll._att.transform.rotation * gu._v3back;
			else
				dir = fwdDir;
		}else if( ! coll._dmgBackDir )
		{
			dir = coll._att.transform.rotation * gu._v3back;
		}else
		{
			dir = coll._att.transform.rotation * gu._v3forward;
		}
		return dir;
	}

	/// <summary>
	/// Handles a collision hit on this character: damage, number popup, throw orientation, then the
	/// reaction through OnHit. keepAtt asks OnHit to keep the target acting. The hit is dropped
	/// during event damage-ignore (2) or a forced skill, unless the attacker's setting is
	/// AbsoluteRed or ForcedDmgAction.
	/// </summary>
	public void SetDamage( coll coll, Collider hit, bool keepAtt )
	{
		if( _obj == null || SceneGame._game == null )
			return;

		// 절대 레드 or 강제무력
		if( coll._att._ignTarDmgAction != ignDmgAction.AbsoluteRed &&  coll._att._ignTarDmgAction != ignDmgAction.ForcedDmgAction )
		{
			if( _obj._eventIgnDmg == 2 || _obj._forceIgnDmg && _obj.IsKeepForceAttack() ) // 이벤트 or 인듀어 강제 스킬 중
				return;
		}

		charMessage.ShowMessage( _obj, charMessageType.damage, null );

		charMessage.ShowMessage( coll._att._obj, charMessageType.attackSucc, null );

		_obj._dmgCount++;	// 카운트로 따로 보관 ( die state 인경우 직접 recv 해줌 )
		// Stored for RecvSetDamage to compare against later; 0 when the attacker has no rigid
		// mover.
		_recvAttackID = coll._att._obj._moveRigid != null ? coll._att._obj._moveRigid._curRecvAttackID : 0;

		// Horizontal vector from the hit collider toward the attacker, used for effect rotation,
		// knockback and throw facing.
		Vector3 dir = coll._att._obj.transform.position - hit.gameObject.transform.position;
		dir.y = 0f;

		float attValue = 0f;
		// Damage is dealt only to a living, non-invincible target by an attack with positive
		// weight; otherwise attValue stays 0 and the rest of the reaction still runs.
		if( ! _obj._isDeath && coll._att._attWeight > 0f && _obj._invincibleTime == 0f )
		{
			attValue = attAction.GetAttackValue( _obj, coll._att );
			// Capped at max HP, so a single hit never exceeds the full bar.
			if( attValue > _obj._stat1._maxHP )
				attValue = _obj._stat1._maxHP;

			// InfectionMP hits give the attacker no MP recovery. A true result is handled as the
			// killing blow: death is applied and both characters are recorded for the finish-blow
			// effect.
			if( _obj._stat1.SetDamageValue( attValue, coll._infection == InfectionType.InfectionMP ? 0f : coll._att._obj._proto._targetRecoverMP, true ) )
			{
				_obj.ManagedCharDeath( false, coll, dir, false );

				SceneGame._game._finishBlowAttObj = coll._att._obj;
				SceneGame._game._finishBlowDmgObj = _obj;
				if( _obj._finishBlowEffect )
				{
					SceneGame._game.FinishBlowEffect( true, true );		// (보스용) 마지막 공격효과
				}
			}

			// A number appears when damage was dealt or the hit carries no infection, so a
			// zero-damage infection shows nothing. A critical hit (255) shows the prefixed number
			// and a miss shows the miss text, both raised to 1.15 instead of 1.
			if( attValue > 0f || (int)coll._infection == 0 )
			{
				float pos = 1f;
				if( attValue > 0f )
				{
					if( coll._att._isCritical == 255 )
					{
						gu._tmpS = _numCrit + gu.NumToStr((int)attValue);
						pos = 1.15f;
					}
					else
					{
						gu._tmpS = gu.NumToStr((int)attValue);
					}
				}else
				{
					gu._tmpS = _numMiss;
					pos = 1.15f;
				}
				UIManagerGame._this._sprNumDmg.CreateNumber( _obj, -0.1f, pos, 0f, gu._tmpS );
			}
		}
		
		// Once a throw type is recorded, a later normal hit does not overwrite it; Update resets
		// the type to None when _dmgAnimTime runs out.
		if( _obj._dmgAnimType != DmgType.Throw && _obj._dmgAnimType != DmgType.ThrowF && _obj._dmgAnimType != DmgType.ThrowFB )
			_obj._dmgAnimType = coll._dmgType;

		if( coll._dmgType == DmgType.Throw || coll._dmgType == DmgType.ThrowF || coll._dmgType == DmgType.ThrowFB )
		{
			// Throw reactions need throw-die clips; without them a throw hit falls through to the
			// normal damage clips at the end.
			if( _throwDieTime != -1f )
			{
				int throwDir = 0;
				_saveQ = _obj.transform.rotation;
				_saveCurAngle  = _obj._moveRigid._curAngle;
				_saveFacingDir = _obj._moveRigid._facingDir;

				// ThrowF, or a single throw-die clip, turns the target straight along the hit
				// direction and leaves throwDir at 0.
				if( coll._dmgType == DmgType.ThrowF || _throwDieClip.Length == 1 )		//	찔린 Throw 대상 강제 회전 시킴
				{
					gu._tmpQ = Quaternion.LookRotation( coll._dmgForwardDir || coll._dmgBackDir ? SetDmgDir(coll,dir) : dir );
					_obj.transform.rotation = gu._tmpQ;
					_obj._moveRigid._curAngle = _obj.transform.rotation.eulerAngles.y;
					_obj._moveRigid._facingDir = _obj._moveRigid._curVecAngle = dir;
				}else
				{
					gu._tmpV3 = coll._dmgForwardDir || coll._dmgBackDir ? SetDmgDir(coll,dir) : dir;
					// The angle between the hit direction, forced or not, and the target's current
					// facing picks the throw clip: under 50° is front (0), over 130° is back (1),
					// and anything between, such as 90°, goes to the side test.
					float gap = Vector3.Angle( gu._tmpV3, _obj._moveRigid._curVecAngle );
					if( coll._dmgType == DmgType.Throw )
					{
						if( gap < 50f ) // 30 + 20
						{
							throwDir = 0;
						}else if( gap > 130f )
						{
							throwDir = 1;
						}else
						{
							// Rotates forward by the difference between the target's and the
							// attacker's angles; a negative x selects clip 2, otherwise clip 3.
							gu._tmpV3 = Quaternion.AngleAxis(coll._att._obj._moveRigid != null ?
												-coll._att._obj._moveRigid._curAngle+ _obj._moveRigid._curAngle :
												_obj._moveRigid._curAngle, gu._v3up) * gu._v3forward;
							if( gu._tmpV3.x < 0f ) // right
							{
								throwDir = 2;
							}else
							{
								throwDir = 3;
							}
						}

						// The target first looks along _tmpV3, which is the hit direction for
						// front and back and the side vector otherwise, then turns 180° or ±90° to
						// match the chosen clip.
						_obj.transform.rotation = Quaternion.LookRotation(gu._tmpV3);
						if( throwDir != 0 )
						{
							if( throwDir == 1 )	//	back
							{
								_obj.transform.rotation *= Quaternion.Euler(0f, 180f, 0f);
							}else
							if( throwDir == 2 )
							{
								_obj.transform.rotation *= Quaternion.Euler(0f, 90f, 0f);
							}else
							{
								_obj.transform.rotation *= Quaternion.Euler(0f, -90f, 0f);
							}
						}
					}else
					{
						// ThrowFB faces the target toward the attacker when the gap is under 90°,
						// and directly away otherwise.
						Vector3 v = coll._att._obj.transform.position - _obj.gameObject.transform.position;
						v.y = 0f;
						_obj.transform.rotation = Quaternion.LookRotation(gap < 90f ? v : -v);
					}

					// Copies the new rotation into the mover's angle, facing and current vector so
					// they agree with the transform.
					_obj._moveRigid._curAngle = _obj.transform.rotation.eulerAngles.y;
					_obj._moveRigid._facingDir = _obj._moveRigid._curVecAngle = _obj.transform.rotation * gu._v3forward; //	찔린대상의 방향을 밀치는 방향으로 회전
				}
				
				// A dead target plays the chosen throw-die clip, stops its attacks, is destroyed
				// after the throw-die length and moves to its lying layer at once.
				// _isPlayingDieAnim = 2 keeps DefDieAnim and Update from starting the normal die
				// clip.
				if( _obj._isDeath )
				{
					_curThrowDieClip[0] = _throwDieClip[throwDir];
					_obj._isDmgAnimPlay = OnHit( attValue, coll, hit, gu._v3zero, dir, _curThrowDieClip, _damageAnim._throwDieSpeed, false, true );
					if( _obj._attMgr != null )
						_obj._attMgr.AttackTypeAllStop(false);

					_obj.SetDestroy( _throwDieTime, false, true );
					_obj._isPlayingDieAnim = 2;
					if( _obj._defLayer == 10 )
						_obj.gameObject.layer = 13;	//  Player -> PlayerLie Layer
					else if( _obj._defLayer == 11 )
						_obj.gameObject.layer = 19;	//  Enemy -> EnemyLie Layer
					else if( _obj._defLayer == 23 )
						_obj.gameObject.layer = 19;	//  Boss -> EnemyLie Layer
					_obj._isDieLie = true;

					SetEffect( dmgEffType.ThrowDie, gu._v3zero, 0f, true );
				}else
				{
					// Blended damage clips still running are stopped first, so the throw clip does
					// not mix with them.
					for( int i= _playing.Count-1; i>=0; --i )
					{
						if( _playing[i]._blend && !_obj._isDeath )
						{
							GetAnim().Stop( _playing[i]._name );
							_playing.RemoveAt( i );
						}
					}
					_curThrowClip[0] = _throwClip[throwDir];
					_obj._isDmgAnimPlay = OnHit( attValue, coll, hit, gu._v3zero, dir, _curThrowClip, _damageAnim._throwSpeed, keepAtt, false );
				}
				if( ! _obj._isDmgAnimPlay )	// KeepAct 일때 원상복귀
				{
					_obj.transform.rotation = _saveQ;
					_obj._moveRigid._curAngle = _saveCurAngle;
					_obj._moveRigid._facingDir = _saveFacingDir;
					_obj._isDmgNoAnim = true;
				}
				return;
			}
		}
		// Normal path: the directional damage clips at _dmgSpeed.
		_obj._isDmgAnimPlay = OnHit( attValue, coll, hit, gu._v3zero, dir, _dmgClip, _damageAnim._dmgSpeed, keepAtt, false );

		if( ! _obj._isDmgAnimPlay )		// Stun, Unrivaled 상태라 애니 플레이 하지 않음. KeepAct로 Stiff까지는 들어감.
			_obj._isDmgNoAnim = true;	// update 에서 _isDmgStun 를 false로 해줌
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	// 메시지 받은 charControl 객체에서 실행
	public void RecvSetDamage( coll coll, Vector3 ePos, Vector3 dir, bool death, bool keepAtt )
	{
		// Applies a hit delivered by message instead of by collision. The effect position ePos and
		// the direction dir come from the caller, so OnHit gets no collider. Unlike SetDamage, a
		// dead target ignores the hit, damage is always computed, and death passes -1 to
		// SetDamageValue in place of the damage.
		if( _obj == null || SceneGame._game == null ) return;

		if( _obj._isDeath )		// die 상태는 state 에서 HP를 판단하지 않고 여기서 판단함
			return;

		float attValue = attAction.GetAttackValue( _obj, coll._att );
		if( attValue > _obj._stat1._maxHP )
			attValue = _obj._stat1._maxHP;

		if( _obj._stat1.SetDamageValue( death ? -1f : attValue, coll._infection == InfectionType.InfectionMP ? 0f : coll._att._obj._proto._targetRecoverMP, true ) )
		{
			_obj.SetCharDeath( false, coll, dir );

			SceneGame._game._finishBlowAttObj = coll._att._obj;
			SceneGame._game._finishBlowDmgObj = _obj;
			if( _obj._finishBlowEffect )
			{
				SceneGame._game.FinishBlowEffect( true, true );		// (보스용) 마지막 공격효과
			}
		}
		
		// The number shows only when SetDamage stored a positive ID and the attacker either has no
		// mover or has moved on to a different receive-attack ID; with 7 stored and the attacker
		// still at 7, nothing is shown.
		if( _recvAttackID > 0 && (coll._att._obj._moveRigid == null || _recvAttackID != coll._att._obj._moveRigid._curRecvAttackID) )
		{
			// Here the attack-weight test gates the popup instead of gating the damage itself.
			if( coll._att._attWeight > 0f && ( attValue > 0f || (int)coll._infection == 0 ) )		// NanoPet 은 공격력이 없음
			{
				float pos = 1f;
				if( attValue > 0f )
				{
					if( coll._att._isCritical == 255 )
					{
						gu._tmpS = _numCrit + gu.NumToStr((int)attValue);
						pos = 1.15f;
					}
					else
					{
						gu._tmpS = gu.NumToStr((int)attValue);
					}
				}else
				{
					gu._tmpS = _numMiss;
					pos = 1.15f;
				}
				UIManagerGame._this._sprNumDmg.CreateNumber( _obj, -0.1f, pos, 0f, gu._tmpS );
			}
		}
		if( _obj._dmgAnimType != DmgType.Throw && _obj._dmgAnimType != DmgType.ThrowF && _obj._dmgAnimType != DmgType.ThrowFB )
			_obj._dmgAnimType = coll._dmgType;

		if( coll._dmgType == DmgType.Throw || coll._dmgType == DmgType.ThrowF || coll._dmgType == DmgType.ThrowFB )
		{
			if( _throwDieTime != -1f )
			{
				int throwDir = 0;

				// Same throw orientation as SetDamage, but no copy of the previous rotation is
				// kept, so nothing is restored when OnHit keeps the target acting.
				if( coll._dmgType == DmgType.ThrowF || _throwDieClip.Length == 1 )		//	찔린 Throw 대상 강제 회전 시킴
				{
					gu._tmpQ = Quaternion.LookRotation( coll._dmgForwardDir || coll._dmgBackDir ? SetDmgDir(coll,dir) : dir );
					_obj.transform.rotation = gu._tmpQ;
					_obj._moveRigid._curAngle = _obj.transform.rotation.eulerAngles.y;
					_obj._moveRigid._facingDir = _obj._moveRigid._curVecAngle = dir;
				}else
				{
					gu._tmpV3 = coll._dmgForwardDir || coll._dmgBackDir ? SetDmgDir(coll,dir) : dir;
					float gap = Vector3.Angle( gu._tmpV3, _obj._moveRigid._curVecAngle );
					if( coll._dmgType == DmgType.Throw )
					{
						if( gap < 50f ) // 30 + 20
						{
							throwDir = 0;
						}else if( gap > 130f )
						{
							throwDir = 1;
						}else
						{
							// As in SetDamage, if the attacker has no rigid body, the target's
							// own angle is used.
							gu._tmpV3 = Quaternion.AngleAxis(coll._att._obj._moveRigid != null ?
												-coll._att._obj._moveRigid._curAngle + _obj._moveRigid._curAngle :
												_obj._moveRigid._curAngle, gu._v3up) * gu._v3forward;
							if( gu._tmpV3.x < 0f ) // right
							{
								throwDir = 2;
							}else
							{
								throwDir = 3;
							}
						}

						_obj.transform.rotation = Quaternion.LookRotation(gu._tmpV3);
						if( throwDir != 0 )
						{
							if( throwDir == 1 )	//	back
							{
								_obj.transform.rotation *= Quaternion.Euler(0f, 180f, 0f);
							}else
							if( throwDir == 2 )
							{
								_obj.transform.rotation *= Quaternion.Euler(0f, 90f, 0f);
							}else
							{
								_obj.transform.rotation *= Quaternion.Euler(0f, -90f, 0f);
							}
						}
					}else
					{
						Vector3 v = coll._att._obj.transform.position - _obj.gameObject.transform.position;
						v.y = 0f;
						_obj.transform.rotation = Quaternion.LookRotation(gap < 90f ? v : -v);
					}

					_obj._moveRigid._curAngle = _obj.transform.rotation.eulerAngles.y;
					_obj._moveRigid._facingDir = _obj._moveRigid._curVecAngle = _obj.transform.rotation * gu._v3forward; //	찔린대상의 방향을 밀치는 방향으로 회전
				}

				if( _obj._isDeath )
				{
					_curThrowDieClip[0] = _throwDieClip[throwDir];
					_obj._isDmgAnimPlay = OnHit( attValue, coll, null, ePos, dir, _curThrowDieClip, _damageAnim._throwDieSpeed, keepAtt, true );
					if( _obj._attMgr != null )
						_obj._attMgr.AttackTypeAllStop(false);

					_obj.SetDestroy( _throwDieTime, false, true );
					_obj._isPlayingDieAnim = 2;
					if( _obj._defLayer == 10 )
						_obj.gameObject.layer = 13;	//  Player -> PlayerLie Layer
					else if( _obj._defLayer == 11 )
						_obj.gameObject.layer = 19;	//  Enemy -> EnemyLie Layer
					else if( _obj._defLayer == 23 )
						_obj.gameObject.layer = 19;	//  Boss -> EnemyLie Layer
					_obj._isDieLie = true;

					SetEffect( dmgEffType.ThrowDie, gu._v3zero, 0f, true );
				}else
				{
					for( int i=_playing.Count-1; i>=0; --i )
					{
						if( _playing[i]._blend && !_obj._isDeath )
						{
							GetAnim().Stop( _playing[i]._name );
							_playing.RemoveAt( i );
						}
					}
					_curThrowClip[0] = _throwClip[throwDir];
					_obj._isDmgAnimPlay = OnHit( attValue, coll, null, ePos, dir, _curThrowClip, _damageAnim._throwSpeed, keepAtt, false );
				}
				if( ! _obj._isDmgAnimPlay )
					_obj._isDmgNoAnim = true;
				return;
			}
		}
		_obj._isDmgAnimPlay = OnHit( attValue, coll, null, ePos, dir, _dmgClip, _damageAnim._dmgSpeed, keepAtt, false );
		if( ! _obj._isDmgAnimPlay )
			_obj._isDmgNoAnim = true;
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	private void StartAdditiveAnim( AnimationClip anim, float weight, float speed, bool clearPrev )
	{
		// Layers a damage clip additively on layer 110, below the blend layer 130, and records it
		// in _playing. A null clip or zero weight or speed does nothing, which PlayAnim relies on
		// when a direction component is 0.
		if( anim == null || weight <= 0f || speed <= 0f )
			return;

		AnimationState stAnim = GetAnim()[anim.name];

		stAnim.blendMode = AnimationBlendMode.Additive;
		stAnim.enabled = true;
		stAnim.layer = 110;
		stAnim.speed = speed;

		// With _dmgWeight above 1 the clip starts halfway and its weight is scaled: weight 0.6
		// with the default 2 becomes 1.2, and a 0.8 s clip starts at 0.4 s.
		if( _dmgWeight <= 1f )
		{
			stAnim.weight = weight;
			// PingPong 의 마지막 프레임이 1frame이라 FrameRate 에 따른 처리를 추가함
			// 60frame : 1frame 부터 시작(1f/60f, 0.01666fps),  30frame : 0frame , 18.18(55 frame) 일 경우 1frame
			if( anim.frameRate == 60f )
				stAnim.time = _invP60;
			else if( anim.frameRate == 30f )
				stAnim.time = _invP30;
			else
				stAnim.time = 1f/anim.frameRate;
		}else
		{
			stAnim.time = stAnim.length * 0.5f;
			stAnim.weight = weight * _dmgWeight;
		}

		// Only the dominant clip of a direction clears earlier clips. When idle or walking, or in
		// a stiff-duration attack, it cross-fades over 0.1 s; otherwise, while _countDmgCrossFade
		// is positive, it cuts at once. Each use lowers the counter, never below 0. With neither
		// case, the clip just adds on top.
		if( clearPrev )
		{
			attAction curAtt = _obj._attMgr != null ? _obj._attMgr.IsPlaying() : null;
			if( _obj._idlewalk || (curAtt != null && curAtt.IsStDuration() ) )
			{
				_obj._countDmgCrossFade--;
				if( _obj._countDmgCrossFade < 0 )
					_obj._countDmgCrossFade = 0;
				GetAnim().CrossFade( anim.name, _duration );	// idle 이거나 공중 경직에서는 오히려 Blending 되는게 이상함
			}else
			if( _obj._countDmgCrossFade > 0 )
			{
				_obj._countDmgCrossFade--;
				if( _obj._countDmgCrossFade < 0 )
					_obj._countDmgCrossFade = 0;
				GetAnim().CrossFade( anim.name, 0 );	// idle 이거나 공중 경직에서는 오히려 Blending 되는게 이상함
			}
		}

		// The recorded time is what remains after the start offset, for example 0.8 − 0.4 = 0.4 s.
		_playing.Add( new dmgPlaying(anim.name, false, speed, stAnim.length- stAnim.time ) );

		// _dmgAnimTime only grows, up to the longest clip started; for players 0.15 s is trimmed,
		// so a 0.8 s clip gives 0.65 s.
		float clipTime = _obj.IsPlayer() ? stAnim.length - _duration2 : stAnim.length;
		if( _obj._dmgAnimTime < clipTime )
			_obj._dmgAnimTime = clipTime;
	}

	private void StartBlendAnim( AnimationClip anim, float weight, float speed, bool die )
	{
		// Plays a damage or die clip as a full blend on layer 130, above the additive clips,
		// cross-fading over 0.1 s. Die clips clamp on their last frame. The _playing entry uses
		// the full clip length, and _dmgAnimTime is extended as in StartAdditiveAnim.
		if( anim == null || weight <= 0f || speed <= 0f )
			return;

		AnimationState stAnim = GetAnim()[anim.name];

		stAnim.blendMode = AnimationBlendMode.Blend;
		if( die )
			stAnim.wrapMode = WrapMode.ClampForever;
		stAnim.enabled = true;
		stAnim.layer = 130;
		stAnim.speed = speed;

		// PingPong 의 마지막 프레임이 1frame이라 FrameRate 에 따른 처리를 추가함
		// 60frame : 1frame 부터 시작(1f/60f, 0.01666fps),  30frame : 0frame , 18.18(55 frame) 일 경우 1frame
		if( anim.frameRate == 60f )
			stAnim.time = _invP60;
		else if( anim.frameRate == 30f )
			stAnim.time = _invP30;
		else
			stAnim.time = 1f/anim.frameRate;

		GetAnim().CrossFade( anim.name, _duration );
		_playing.Add( new dmgPlaying(anim.name, true, speed, stAnim.length ) );

		float clipTime = _obj.IsPlayer() ? stAnim.length - _duration2 : stAnim.length;
		if( _obj._dmgAnimTime < clipTime )
			_obj._dmgAnimTime = clipTime;
	}


	/// <summary>
	/// Picks clips from a direction in the target's local space. A single clip always plays as a
	/// full blend. Otherwise clips 0 to 3 are used: positive z plays 0, negative z plays 1,
	/// negative x plays 2 and positive x plays 3, each weighted by that axis' size times weight,
	/// and the larger axis starts first with clearPrev. Example: (-0.8, 0, 0.6) plays clip 2 at
	/// 0.8, then clip 0 at 0.6; (0.3, 0, -0.9) plays clip 1 at 0.9, then clip 3 at 0.3.
	/// </summary>
	private void PlayAnim( AnimationClip[] anim, float speed, float weight, Vector3 dir, bool die )
	{
		int size = anim.Length;
		if( size == 0 ) return;

		if( size == 1 )
		{
			StartBlendAnim( anim[0], 1f, speed, die );
			return;
		}

		// x is made positive so it can serve directly as the weight for clip 2.
		if( dir.x < 0f )
		{
			dir.x = -dir.x;
			if( dir.x > Mathf.Abs(dir.z) )	// left
			{
				StartAdditiveAnim( anim[2], dir.x * weight, speed, true );
				if( dir.z > 0f )
				{
					StartAdditiveAnim( anim[0], dir.z * weight, speed, false );
				}else
				if( dir.z < 0f )
				{
					StartAdditiveAnim( anim[1], -dir.z * weight, speed, false );
				}
			}else
			{
				if( dir.z > 0f )
				{
					StartAdditiveAnim( anim[0], dir.z * weight, speed, true );
				}else
				if( dir.z < 0f )
				{
					StartAdditiveAnim( anim[1], -dir.z * weight, speed, true );
				}
				StartAdditiveAnim( anim[2], dir.x * weight, speed, false );
			}
		}else
		{
			if( dir.x > Mathf.Abs(dir.z) )	// forward
			{
				StartAdditiveAnim( anim[3], dir.x * weight, speed, true );
				if( dir.z > 0f )
				{
					StartAdditiveAnim( anim[0], dir.z * weight, speed, false );
				}else
				if( dir.z < 0f )
				{
					StartAdditiveAnim( anim[1], -dir.z * weight, speed, false );
				}
			}else
			{
				if( dir.z > 0f )
				{
					StartAdditiveAnim( anim[0], dir.z * weight, speed, true );
				}else
				if( dir.z < 0f )
				{
					StartAdditiveAnim( anim[1], -dir.z * weight, speed, true );
				}
				// When x is exactly 0, clip 3 is still requested, but at weight 0, so
				// StartAdditiveAnim skips it.
				StartAdditiveAnim( anim[3], dir.x * weight, speed, false );
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////////
	public void DefDieAnim()
	{
		// Starts the normal die clip at once, without Update's wait timer. It runs only while no
		// die animation has started, and setting the flag to 1 stops Update from starting another.
		// Without a die clip, destruction is requested with no delay.
		if( _obj == null || _obj._isPlayingDieAnim != 0 )
			return;

		_obj._isPlayingDieAnim = 1;
		if( _obj._attMgr != null )
			_obj._attMgr.AttackTypeAllStop(false);

		StartBlendAnim( _dieClip, 1f, _damageAnim._dieSpeed, true );
		_obj.SetDestroy( _dieClip ? _dieClip.length : 0f, false, false );

		SetEffect( dmgEffType.Die, gu._v3zero, 0f, true );
	}

	/// <summary>
	/// Decides the hit reaction and carries it out. keepAct true means the target keeps acting: no
	/// knockback, no damage clip, and false is returned, which callers store in _isDmgAnimPlay. The
	/// rules run in order: requested keep, forced-skill and attacker ignore settings, infections,
	/// then a final step where invincibility forces keepAct, an attacker's ForcedDmgAction forces a
	/// reaction, and otherwise the resistance rules may still cancel it. isSetDmgEffet records
	/// whether the damage tint was applied, so the plain tint at the end runs only when none was.
	/// </summary>
	private bool OnHit( float damage, coll coll, Collider hit, Vector3 ePos, Vector3 dir, AnimationClip[] anim,
				float dmgSpeed, bool keepAct, bool throwDie )
	{
		// Without a clip array only the tint is applied and no reaction is reported.
		if( anim == null )
		{
			_obj.SetDmgColor( );
			return false;
		}

		// A living target hit for no damage by a non-infection attack keeps acting.
		if( ! _obj._isDeath && damage <= 0f && (int)coll._infection == 0 )
			keepAct = true;

		bool isSetDmgEffet = false;
		// The requested value is kept so that later rules can tell a requested keep apart from one
		// decided here.
		bool keepActOrg = keepAct;
		if( keepActOrg )	// 강제 무력상태
		{
			isSetDmgEffet = true;
			_obj.SetDmgColor( damage );
		}

		// 이벤트 무적(1),강제무력(2) 처리
		if( ! keepActOrg && coll._att._ignTarDmgAction != ignDmgAction.ForcedDmgAction && coll._att._ignTarDmgAction != ignDmgAction.AbsoluteRed &&  _obj._ignDmgAction != ignDmgAction.ForcedDmgAction )
		{
			// _ignDmgAction != ignDmgAction.All 이때 공격받음 처리, Buff 오너가 다른애라면 강제 무력에도 공격받음
			if( _obj.IsKeepForceAttack() && ! _obj._isDeath && coll._att._obj._structure == null )		// 포탑은 스킬,강제 무력 상태에서도 공격받음
			{
				// A target in a forced-attack skill stiffens but keeps acting unless the attacker
				// is a structure; players skip the tint here.
				keepAct = true;
				_obj.SetStiff( StiffTime.DmgTime, coll._att._attCollLight, coll );
				if( ! _obj.IsPlayer() )
				{
					isSetDmgEffet = true;
					_obj.SetDmgColor( damage );
				}
			}

			if( ! keepAct && ! _obj._isDeath )
			{
				// 이벤트 특수스킬 레드 무적
				if( coll._att._ignTarDmgAction == ignDmgAction.All ||
					( coll._att._ignTarDmgAction == ignDmgAction.Attack && _obj._attMgr != null && _obj._attMgr.IsAttackTypePlaying(true) ) )
				{
					// An attacker setting of All, or Attack while the target is playing an attack,
					// keeps the target acting; a hit above 0.5% of max HP still stiffens and tints
					// it.
					keepAct = true;
					if( damage > _obj._stat1._maxHP * _dmgKeepRatio1 )
					{
						if( damage > 0f )
							_obj.SetStiff( StiffTime.DmgTime, coll._att._attCollLight, coll );

						isSetDmgEffet = true;
						_obj.SetDmgColor( damage );
					}
				}
			}
		}

		// Infection 절대 레드 (몹이 다른몹을 절대레드 시킬 가능성이 있음. NanoPet 이 Boss누르면 절대레드니 고려해야 함 )
		if( (int)coll._infection != 0 && _obj._invincibleTime == 0f )
		{
			// Each infection applies its effect. A zero-damage infection keeps a living target
			// acting, and every infection except Stun also marks the tint as handled.
			if( coll._infection == InfectionType.InfectionSpd )
			{
				_obj.SetSpeedUp( coll._infectForce, coll._infectDuration );

				if( ! _obj._isDeath && damage <= 0f )
				{
					keepAct = true;
					isSetDmgEffet = true;
				}
			}else if( coll._infection == InfectionType.InfectionHP )
			{
				// A negative force also passes an attack value computed with the negated force.
				_obj.SetInfectionHP( coll._infectForce, coll._infectDuration, coll._infectTick,
					coll._infectForce < 0f ? attAction.GetAttackValue( _obj, coll._att, -coll._infectForce ) : 0f );

				if( ! _obj._isDeath && damage <= 0f )
				{
					keepAct = true;
					isSetDmgEffet = true;
				}
			}else if( coll._infection == InfectionType.InfectionMP )
			{
				_obj.SetInfectionMP( coll._infectForce, coll._infectDuration, coll._infectTick );
	
				if( ! _obj._isDeath && damage <= 0f )
				{
					keepAct = true;
					isSetDmgEffet = true;
				}
			}else if( coll._infection == InfectionType.Stun )
			{
				_obj.SetStun( coll._infectDuration );

				if( ! _obj._isDeath && damage <= 0f )
				{
					keepAct = true;
				}
			}
		}

		if( _obj._invincibleTime != 0f )
		{
			keepAct = true;
		}else
		if( coll._att._ignTarDmgAction == ignDmgAction.ForcedDmgAction && _obj._ignDmgAction != ignDmgAction.ForcedDmgAction )
		{
			keepAct = false;
			isSetDmgEffet = false;
		}else
		if( ! keepActOrg )
		{
			// Resistance applies to living targets, or to dead ones whose _dmg has no die clip.
			// The reaction is cancelled when damage is under 0.5% of max HP (unless already kept),
			// the clip array is empty, the attacker uses a red setting, a level-limited setting
			// meets a lower-level attacker, or the target's own ignore setting covers a
			// non-structure attacker. Example: 20000 max HP and 80 damage keep the target acting,
			// and since 80 > 50 it still stiffens and tints.
			if( ! _obj._isDeath || _obj._dmg._dieClip == null )
			{
				// 보스는 짱 쎔
				if( ( ! keepAct && damage < _obj._stat1._maxHP * _dmgKeepRatio1 ) ||
					anim.Length == 0 ||		// Unrivaled 상태
					coll._att._ignTarDmgAction == ignDmgAction.AllRed || coll._att._ignTarDmgAction == ignDmgAction.AttackRed || coll._att._ignTarDmgAction == ignDmgAction.AbsoluteRed ||
					( ( _obj._ignDmgAction == ignDmgAction.BelowLevelAllRed || coll._att._obj._ignDmgAction == ignDmgAction.BelowLevelAllRed ) 	// 스킬 레벨 낮음 무상태
							&& coll._att._obj._stat1._level < _obj._stat1._level ) ||
					( coll._att._type == AttackType.Attack &&
						( ( _obj._ignDmgAction == ignDmgAction.BelowLevelAttackRed ||
							coll._att._obj._ignDmgAction == ignDmgAction.BelowLevelAttackRed ) && coll._att._obj._stat1._level < _obj._stat1._level ) ) ||	// 일반 공격 레벨 낮음 무상태
					( coll._att._obj._structure == null &&
					( _obj._ignDmgAction == ignDmgAction.All || _obj._ignDmgAction == ignDmgAction.AllRed ||		// 전무,전레드 상태
						( ( _obj._ignDmgAction == ignDmgAction.Attack || _obj._ignDmgAction == ignDmgAction.AttackRed ) &&
							_obj._attMgr != null && _obj._attMgr.IsAttackTypePlaying(true) ) ) ) )	// 일반무, 일반레드 상태
				{
					keepAct = true;
					isSetDmgEffet = false;
					if( damage > _obj._stat1._maxHP * _dmgKeepRatio2 )
					{
						if( damage > 0f )
							_obj.SetStiff( StiffTime.DmgTime, coll._att._attCollLight, coll );

						isSetDmgEffet = true;
						_obj.SetDmgColor( damage );
					}
				}
			}
		}

		// 강제 인빈서블 상태
		if( _obj._invincibleTime == 0f )
			_obj.SetDmg( keepAct,  damage > 0f || coll._infection == InfectionType.InfectionHP ? true : false );

		// 대미지 받는 효과 ////////////////////////////////////////////////////////////
		Vector3 effPos = coll._transform != null ? coll._transform.position : ePos;
		if( ! coll._effPosBone )
			effPos = hit != null ? hit.ClosestPointOnBounds( coll._ePos ) : ePos;
		// Halving y reduces the vertical tilt of the effect rotation; the resulting gu._tmpQ is
		// read by SetEffect for the damage effects below.
		if( coll._effDirBone && coll._ePosDir != gu._v3zero )
		{
			gu._tmpV3 = coll._ePosDir;
			gu._tmpV3.y *= 0.5f;
			gu._tmpQ = Quaternion.LookRotation(gu._tmpV3);
		}else
		{
			gu._tmpQ = Quaternion.LookRotation( dir );
		}

		if( _obj._invincibleTime == 0f )
		{
			if( damage > 0f || (int)coll._infection != 0 )
			{
				// Blood-flagged effects are skipped when the hit dealt no damage.
				for( int i=0, size=coll._dmgEffType.Length; i<size; ++i )
				{
					SetEffect( coll._dmgEffType[i]._type, coll._dmgEffType[i]._bone != null ? coll._dmgEffType[i]._bone.position : effPos,
								coll._dmgEffType[i]._time, false, damage > 0f ? false : true );
				}
			}
		}

		// 캐릭터 맞는 순간 하는 effect, sound - 데미지 상황과는 독립적임
		for( int i=0, size=coll._attEffect.Length; i<size; ++i )
		{
			effect ele = coll._attEffect[i];

			// Screen-shake effects play only for damaging hits outside a finish blow, and only
			// when either side is the selected object.
			if( ele._type == objectType.quakePlayer )
			{
				if( damage <= 0f || SceneGame._game._finishBlowTime > 0f )
					continue;
				if( ! _obj.IsSelectObj() && ! coll._att._obj.IsSelectObj() )
					continue;
			}

			// _AttHitOnce effects fire once per attacker attack ID; the ID is written back into
			// the shared effect entry.
			if( ! ele._AttHitOnce || ele._curAttID != coll._att._curAttID )
			{
				ele._curAttID = coll._att._curAttID;
				gu._tmpV3 = ele._pos;
				if( ele._type != objectType.bullet && ele._localDir )
					gu._tmpV3 = coll._att._obj.transform.rotation * gu._tmpV3;
				if( ele._bone == null )
					gu._tmpV3 += effPos;
	
				if( ele._alignFrontBack )
				{
					gu._tmpV3 = ele._pos;
					if( ele._type != objectType.bullet && ele._localDir )
						gu._tmpV3 = coll._att._obj.transform.rotation * gu._tmpV3;
					if( ele._bone == null )
						gu._tmpV3 += effPos;

					// alignFrontBack places the effect at the target's position. The offset _pos
					// uses the attacker's facing when the target is behind it (gap over 90°), and
					// that facing turned 180° when the target is in front. The effect's own
					// rotation is flipped for gaps under 90°.
					gu._tmpV3 = _obj.transform.position - coll._att._obj.transform.position;
					float gap = Vector3.Angle( gu._tmpV3, coll._att._obj.transform.rotation * gu._v3forward );
					if( gap > 90f )
						gu._tmpQ = coll._att._obj.transform.rotation;
					else
						gu._tmpQ = coll._att._obj.transform.rotation * Quaternion.Euler(0f, 180f, 0f);

					// 스킬의 경우 사용자가 몹이면 ele._time 을 자신의 시간으로 변경해줌 (damage 시간으로 flush 되면 안됨 )
					effManager.effect( coll._att._obj, 0, ele._type, ele._time,
						ele.GetPrefabObj(), ele._bone,
						ele._localDir, ele._ignBoneDir, ele._boneFollow, 
						_obj.transform.position + gu._tmpQ * ele._pos, gap < 90f ? ele.GetRot() * Quaternion.Euler(0f, 180f, 0f) : ele.GetRot(),
						ele._scale, ele._speed, ele._iValue, ele._fValue, false );

				}else
				if( ! ele._dmgForwardDir )
				{
					gu._tmpV3 = ele._pos;
					if( ele._type != objectType.bullet && ele._localDir )
						gu._tmpV3 = coll._att._obj.transform.rotation * gu._tmpV3;
					if( ele._bone == null )
						gu._tmpV3 += effPos;

					effManager.effect( coll._att._obj, 0, ele._type, ele._time,
						ele.GetPrefabObj(), ele._bone,
						ele._localDir, ele._ignBoneDir, ele._boneFollow, 
						gu._tmpV3, gu._tmpQ * ele.GetRot(), ele._scale, ele._speed, ele._iValue, ele._fValue, false );
				}else
				{
					// Entries with _dmgForwardDir use their raw position and rotation, with setPos
					// true.
					effManager.effect( coll._att._obj, 0, ele._type, ele._time,
						ele.GetPrefabObj(), ele._bone,
						ele._localDir, ele._ignBoneDir, ele._boneFollow,
						ele._pos, ele.GetRot(), ele._scale, ele._speed, ele._iValue, ele._fValue, true );
				}
			}
		}

		// 캐릭터 맞는 순간 하는 sound
		for( int i=0, size=coll._attSound.Length; i<size; ++i )
		{
			sndManager.sound( _obj, 0, coll._attSound[i]._time, coll._attSound[i]._sound, coll._attSound[i]._volume );
		}

		// 강제 넉백 위치를 dir 에 넣어줌
		if( coll._dmgForwardDir || coll._dmgBackDir )
			dir = SetDmgDir( coll, dir );

		// Knockback and clip choice work in this character's local space, flattened; dmgDir keeps
		// that copy for picking the clip direction later.
		dir = base.transform.InverseTransformDirection(dir);
		dir.y =0f;
		Vector3 dmgDir = dir;

		// 넉백이 진행되지 않도록 움직임 강제 제약
		if( ! keepAct && coll._collDuration > 0f )
		{
			if( ! coll._dmgFollowDir )
			{
				dir = dir.normalized;
				_obj.ActionMove(
					-dir * coll._collForce * _obj._dmgMass,
					0f, coll._collDuration, coll._collDuration > 0f ? AttMoveType.DecDamage : AttMoveType.DecDmg, false );
			}else
			{
				// With _dmgFollowDir the push is rebuilt around the hit direction. Left and Right
				// push sideways with half a step back, which normalizes to about 0.89 sideways and
				// 0.45 back; every other listed type pushes straight back in that frame.
				gu._tmpQ = Quaternion.LookRotation(dir);
				if( coll._dmgType == DmgType.Left )
				{
					dir = gu._tmpQ * gu._v3left + gu._tmpQ * gu._v3back * 0.5f;
				}else
				if( coll._dmgType == DmgType.Right )
				{
					dir = gu._tmpQ * gu._v3right + gu._tmpQ * gu._v3back * 0.5f;
				}else
				if( coll._dmgType == DmgType.Forward )
				{
					dir = gu._tmpQ * gu._v3back;
				}else
				if( coll._dmgType == DmgType.Uppercut )
				{
					dir = gu._tmpQ * gu._v3back;
				}else
				if( coll._dmgType == DmgType.Throw )
				{
					dir = gu._tmpQ * gu._v3back;
				}else
				if( coll._dmgType == DmgType.ThrowF )
				{
					dir = gu._tmpQ * gu._v3back;
				}else
				if( coll._dmgType == DmgType.ThrowFB )
				{
					dir = gu._tmpQ * gu._v3back;
				}

				dir = dir.normalized;
				_obj.ActionMove(
					dir * coll._collForce * _obj._dmgMass,
					0f, coll._collDuration, coll._collDuration > 0f ? AttMoveType.DecDamage : AttMoveType.DecDmg, false );
			}
		}

		for( int i=0, size=coll._dmgSndType.Length; i<size; ++i )
		{
			// Sound types from TypeV1 on are skipped for dead or kept-acting targets; earlier
			// types always play.
			if( ( coll._dmgSndType[i]._type >= dmgSndType.TypeV1 && ( _obj._isDeath || keepAct ) ) )
				continue;
			sndManager.sound( _obj, 0, coll._dmgSndType[i]._time, _sound.GetSound(coll._dmgSndType[i]._type), coll._dmgSndType[i]._volume );
		}

		// collWeight 창에서 설정된 값 받아서 dmg 효과 생성
		if( coll._collWeight > 0f && ! keepAct && ! _obj._isDieLie )
		{
			if( throwDie || ! _obj._isDeath || _damageAnim._dieDmgWeight > 0f )
			{
				// Only multi-clip sets need a direction. The damage type maps to a vector in the
				// frame of gu._tmpQ, which is rebuilt from dmgDir when _effDirBone is set and
				// otherwise kept as it is. PlayAnim then reads the vector's x and z.
				if( anim.Length > 1 )	// 방향 결정
				{
					dir = dmgDir;
					if( coll._effDirBone )
					{
						gu._tmpQ = Quaternion.LookRotation(dir);
					}

					if( coll._dmgType == DmgType.Left )
					{
						dir = gu._tmpQ * gu._v3left + gu._tmpQ * gu._v3forward * 0.5f;
					}else
					if( coll._dmgType == DmgType.Right )
					{
						dir = gu._tmpQ * gu._v3right + gu._tmpQ * gu._v3forward * 0.5f;
					}else
					if( coll._dmgType == DmgType.Forward )
					{
						dir = gu._tmpQ * gu._v3back;
					}else
					if( coll._dmgType == DmgType.Uppercut )
					{
						dir = gu._tmpQ * gu._v3forward;
					}else
					if( coll._dmgType == DmgType.Throw )
					{
						dir = gu._tmpQ * gu._v3back;
					}else
					if( coll._dmgType == DmgType.ThrowF )
					{
						dir = gu._tmpQ * gu._v3back;
					}else
					if( coll._dmgType == DmgType.ThrowFB )
					{
						dir = gu._tmpQ * gu._v3back;
					}
				}

				float weight = 1f;
				// On a dying target past its first frame of death, the weight fades with death
				// progress. Example: waitTime 0.5, lieStTime 1 and _dieAdvTime 0.6 give 1 −
				// 0.6/1.5 = 0.6, doubled to 1.2, clamped to 1, then scaled by _dieDmgWeight
				// because 0.6 > 0.5. With a lieStTime of 2 or more the weight starts at 1.
				if( _obj._isDeath && _dieAdvTime != 0f )	// die 최초 루틴에서 넘어온 것 아님
				{
					_obj._countDmgCrossFade = 0;	// 강제 Blend 처리

					if( _damageAnim._lieStTime < 2f )
						weight = 1f - _dieAdvTime / ( _damageAnim._waitTime + _damageAnim._lieStTime );

					weight *= 2f;
					if( weight > 1f ) weight = 1f;	// advTime 이 0f 이었기 때문에 2배 해줄때에서 오버플로 될수 있음
					else if( weight < 0f ) weight = 0f;	// 오차발생 방지

					// dieWeight 를 사용하지 않는 애니는 현재 advTime 이 %단위로 적용이 되어있어서 애니 플레이 중 죽는다면
					// 일반 애니 플레이 비율이 일정하지 않고 변하게 됨
					if( _dieAdvTime > _damageAnim._lieStTime * 0.5f )
					{
						weight *= _damageAnim._dieDmgWeight;
					}
				}
				PlayAnim( anim, dmgSpeed, coll._collWeight * weight, dir, _obj._isDeath );

				// Stiffness is skipped while _finishBlowTime is in (0, 1]. Mobs, bosses and dead
				// targets get the die variants of the stiff time.
				if( SceneGame._game._finishBlowTime <= 0f || SceneGame._game._finishBlowTime > 1f )
				{
					if( coll._dmgType == DmgType.Left || coll._dmgType == DmgType.Right || coll._dmgType == DmgType.Forward ||
						coll._dmgType == DmgType.Uppercut )
					{
						_obj.SetStiff( ( _obj._proto._objType & ( objType._mob | objType._boss ) ) != 0 || _obj._isDeath ?
							StiffTime.DmgDieTime : StiffTime.NormalTime );	// 보여지기 위해 최소시간 delay 줌
					}else
					if( coll._dmgType == DmgType.Throw || coll._dmgType == DmgType.ThrowF || coll._dmgType == DmgType.ThrowFB )
					{
						_obj.SetStiff( ( _obj._proto._objType & ( objType._mob | objType._boss ) ) != 0 || _obj._isDeath ?
							StiffTime.ThrowDieTime : StiffTime.ThrowNormalTime );
					}
				}
			}
		}

		if( ! isSetDmgEffet )
			_obj.SetDmgColor( );

		if( coll._shootType == shootType.bullet || coll._shootType == shootType.bullet_ignW )
		{
			if( _obj._moveRigid != null && _obj._moveRigid._mobAI != null )
			{
				_obj._moveRigid._mobAI._widenAapproachTime = 1f;
			}
		}
		return ! keepAct;
	}

	void Update()
	{
		// Rebuilds _isDmgAnimPlay every frame, starting from the stun flag and setting it while
		// any tracked clip still has time left.
		_obj._isDmgAnimPlay = _obj._isDmgStun ? true : false;

		// Walks backward so RemoveAt keeps the remaining indices valid.
		for( int i= _playing.Count-1; i>=0; --i )
		{
			if( _playing[i]._time > 0f && GetAnim().IsPlaying(_playing[i]._name) )
			{
				// Clip speed follows the character's stiff speed factor, and the countdown runs at
				// that speed: 0.5 s left at speed 0.5 over a 0.1 s frame leaves 0.45 s.
				float spd = _obj._charSpdStiff * _playing[i]._speed;
				GetAnim()[_playing[i]._name].speed = spd;

				_playing[i]._time -= _obj.getDeltaTime() * spd;

				if( _playing[i]._time > 0f )
				{
					_obj._isDmgAnimPlay = true;

					// PingPong의 경우 마지막 좌우 경계 조점을 1f 로 줘도 0(18.18..ion 의 경우)이 될수 있기 때문에
					// alarm 을 '0f' 로 설정하면 안됨, time 에 frameRate 별 보정치만 빡시게 넣어줌 - AnimInspector 에서 처리
					// alarm 이 1이면 짤림(1은 EndFrame인데도 문제가 됨)
					// playing 에 있는 것들은 dir 이나 순서가 있는 방향성을 갖고 있다. 따라서 Rightt->back 으로 진행될수 있기 때문에
					// blend 애니 재생으로 교체(died는 제외)
					if( _playing[i]._blend && ! _obj._isDeath )
					{
						// A living target's blended clip holds leg weight at 0 until its last 0.15
						// s, then fades legs back in: with 0.075 s left, leg weight is 0.5 and
						// clip weight is 0.5.
						if( _playing[i]._time > _duration2 )
						{
							_obj._legWeight = 0f;
						}else
						{
							_obj._legWeight = 1f - _playing[i]._time * _duration2Inv;
							GetAnim()[_playing[i]._name].weight = 1f - _obj._legWeight;
						}
					}
				}
			}else
			{
				// Finished or interrupted blended clips give legs full weight again and are
				// stopped; every finished entry is removed.
				if( _playing[i]._blend && ! _obj._isDeath )		// owner 가 컨트롤 하지 않는 데이타의 legWeight 를 끔
				{
					_obj._legWeight = 1f;
					GetAnim().Stop( _playing[i]._name );
				}
				_playing.RemoveAt( i );
			}
		}

		// 카운터 애니 클립이 플레이중, Update가 입력될 때마다 줄여서 계속 유지함 - 따라서 update 가 끊기면 중단됨
		if( _obj._dmgAnimTime > 0f )
		{
			// When the timer expires the recorded damage type resets, which also releases a held
			// throw type.
			_obj._dmgAnimTime -= _obj.getDeltaTime();
			if( _obj._dmgAnimTime < 0f )
			{
				_obj._dmgAnimTime = 0f;
				_obj._dmgAnimType = DmgType.None;
			}
		}
		else if( ! _obj._isDmgStun )	// dmgAnim 또는 perform 이나 combo 에서 만일을 대비해서 dmgAnim 이 종료될때 공격중지
		{
			_obj._isDmgAnimPlay = false;
			_obj._dmgAnimType = DmgType.None;
		}

		// 넉백 진행 조기 종료, 조기종료로 _isDmgAnimPlay 를 false 로 출력할 가능성이 높음
		// dmgAnimClip 에 무브를 실행시킨 경우(가등록) 일반 몹몸통박치기, Dash 차지 등등 넉백 기능이 있는 스킬에 경우 등
		// iClone에 의해 dmg 애니가 실행되는 넉백중에 Dmg 상태 해제할때 체크
		if( ! _obj._isDmgAnimPlay && ! _dieNoPlay && ! _foundDmgAnim && _obj._moveRigid != null && _obj._moveRigid._actionMove._use )
		{
			// A character with no inline damage Animation stays flagged as playing damage while
			// its damage knockback move runs.
			if( _obj._moveRigid._actionMove._moveType == AttMoveType.DecDmg || _obj._moveRigid._actionMove._moveType == AttMoveType.DecDamage )
				_obj._isDmgAnimPlay = true;
		}

		// 캐릭터 쇼크 루틴 처리
		if( _obj._isDeath)		// player 는 _isPlayingDieAnim 이 1 이어도 진행함
		{
			// Death timing: after waitTime, the die clip starts once (or, without a clip,
			// destruction is requested at once); after waitTime plus lieStTime the character moves
			// to its lying layer.
			_dieAdvTime += _obj.getDeltaTime();

			// 상속 관계스킬에 의해 이미 Die Anim 이 play 된 경우 다시 실행하지 않도록 함
			if( _obj._isPlayingDieAnim == 0 && ! _dieNoPlay && _dieAdvTime > _damageAnim._waitTime ) //  dieClip 이 없어도 immortalTime 유지 체크에서아래 실행됨
			{
				// Runs once, because _isPlayingDieAnim is set to 1 afterwards and a throw death
				// has already set it to 2. Bosses, or lie-start times above 2, also get their
				// default mass multiplied by 10 at this point.
				if( _dieClip != null )
				{
					if( _obj._attMgr != null )
						_obj._attMgr.AttackTypeAllStop(false);	// charBase 상에서 스킬중 Die 가 되었을 경우 스킬 중지

					StartBlendAnim( _dieClip, 1f, _damageAnim._dieSpeed, true ); // die 동작일 경우 weight 를 1 주어서 초기 애니메이션을 방해함
					_obj.SetDestroy( _dieClip ? _dieClip.length : 0f, false, true );

					SetEffect( dmgEffType.Die, gu._v3zero, 0f, true );
				}else
				if( _dieClip == null )
				{
					if( _obj._attMgr != null )
						_obj._attMgr.AttackTypeAllStop(false);	// charBase 상에서 스킬중 Die 가 되었을 경우 스킬 중지
	
					_obj.SetDestroy( 0f, false, true );		// immortalTime 까지 체크
	
					SetEffect( dmgEffType.Die, gu._v3zero, 0f, true );
				}
				_obj._isPlayingDieAnim = 1;

				// die animation 이 제대로 끝나기 전에 질량을 좁히면 anim 재생이 제대로 안됨, 보스는 짱 쎔
				if( _obj._proto._objType == objType._boss || _damageAnim._lieStTime > 2f )
					_obj._defMass *= _durationInv;
			}

			// 강제 누움 상태 진입
			if( ! _obj._isDieLie )
			{
				// _dieNoPlay skips the wait; otherwise, with waitTime 0.5 and lieStTime 1, the
				// character lies down after 1.5 s.
				if( _dieNoPlay || _dieAdvTime > _damageAnim._waitTime + _damageAnim._lieStTime )
				{
					if( _obj._defLayer == 10 )
						_obj.gameObject.layer = 13;	//  Player -> PlayerLie Layer
					else if( _obj._defLayer == 11 )
						_obj.gameObject.layer = 19;	//  Enemy -> EnemyLie Layer
					else if( _obj._defLayer == 23 )
						_obj.gameObject.layer = 19;	//  Boss -> EnemyLie Layer
					_obj._isDieLie = true;

				}
			}
		}

		// 캐릭터가 죽었을 경우 타 애니 기능 강제 종료
		if( ! gu._paused && _obj._isPlayingDieAnim != 0 && _dieWeight > 0f )
		{
			// Falls at 5 per second, so from 1 it is 0.5 after 0.1 s and reaches 0 after 0.2 s
			// while the game is not paused.
			_dieWeight -= _obj.getDeltaTime() * _dieAnimWeightDurInv;
			if( _dieWeight < 0f ) _dieWeight = 0f;

			if( GetAnim() != null )
			{
				// Locomotion states weighted above the die weight are pulled down to just above
				// it, for example to 0.501 when the die weight is 0.5; the TrackedReference cast
				// checks that each state exists.
				float weight = _dieWeight + 0.001f;
				if( (TrackedReference)GetAnim()[charBase._locomotion_sys] && GetAnim()[charBase._locomotion_sys].weight > _dieWeight )
					GetAnim()[charBase._locomotion_sys].weight = weight;
				if( (TrackedReference)GetAnim()[charBase._locomotion_def] && GetAnim()[charBase._locomotion_def].weight > _dieWeight )
					GetAnim()[charBase._locomotion_def].weight = weight;
				if( (TrackedReference)GetAnim()[charBase._locomotion_02] && GetAnim()[charBase._locomotion_02].weight > _dieWeight )
					GetAnim()[charBase._locomotion_02].weight = weight;
			}
		}
	}
}
