/*
 * Drives a satellite that flies beside a character, spins its mesh parts and fires bullet effects
 * at enemies; the same component also serves as a hovering display model in an inventory scene.
 * Start places it behind and 45 units above its owner, and ChangeLevel picks the mesh set for the
 * level. Each Update eases it toward a point near the owner, spins the active meshes and handles
 * the shot cycle. A shot goes find target, slow to a stop, spawn the bullet, hold still for
 * _stopAtShootTime, then move again. The locally managed owner picks targets and sends them out;
 * any other owner takes target ids from _obj._recvSatelliteTargetID. FixedUpdate resends the last
 * attack message once.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class satelliteBase : MonoBehaviour
{
	public int _type;							// 0 = sphereScan  1 = fighterScan	2 = fighterScar
	public GameObject[] _prefabObj;				// type단위 
	[NonSerialized]public charBase _obj;
	[NonSerialized]public int _team;
	[NonSerialized]public int _level;
}
public class satellite : satelliteBase
{
	public int _satelliteType;					// 1 = sphere 2 = fighter
	// 0 = sphere    1 = fighter-1st   2 = fighter-2nd   3 = fighter-3rd                  
	// bullet  : 0 = stone , 1 = stoneScar , 2 = stoneScarred
	// server  : 0 = stone , 1 = spe       , 2 = flare      
	public int _protoID;
	public GameObject[] _bullet;
	public GameObject[] _mesh1;					// sphere     [0]
	public GameObject[] _mesh2;					// fighter1st [0],[1]
	public GameObject[] _mesh3;					// fighter2nd [0],[1],[2], fighter3rd [0],[1],[2],[3]
	[NonSerialized]public int _idx;
	[NonSerialized]public GameObject _target;
	//
	[NonSerialized]public itemData _item;
	bool _invenView;
	float _hover;
	bool _hoverDir;
	const float _speedLimit = 1.5f;
	/// <summary>
	/// Square of _speedLimit, so the distance check can compare against sqrMagnitude without a
	/// square root.
	/// </summary>
	const float _sqrtSpeedLimit = 2.25f; //1.5f * 1.5f;
	const float _appearanceY = 45;
	/// <summary>
	/// Horizontal distance kept from the owner, indexed by _idx, so only _idx 0 and 1 fit this
	/// table.
	/// </summary>
	static float[] _approachLlimit = new float[2]{0.75f,1.3f};
	bool _isStart;
	int _genAttID;
	int _targetID;
	float _advShootTime;
	float _advStopAtShoot;
	public float _stopAtShootTime = 1.0f;
	/// <summary>
	/// float.MaxValue means no attack message is waiting to be resent; setting it to 0.1 marks one
	/// as pending for FixedUpdate.
	/// </summary>
	float _attUpdateTime = float.MaxValue;
	float _moveSpeed;
	int _stopAtShoot;  // 0 = none, 1 = stop, 2 = start
	// Move
	[NonSerialized]public Vector3 _targetPos;
	float _targetRotSpeed = 1.0f;
	float _targetRotY;
	float _curRotY;
	float _appearance;
	bool _goAway;
	// Disappear
	float _destroyTime;
	// Anim
	Vector3 _v0, _v1, _v2, _v3;
	float _animRotSpeed;
	float _animRotAccSpeed;
	bool _animRotThreshold;
	int _animRotStop;  // 0 = none, 1 = stop, -1 = stop reserving
	/// <summary>
	/// Turns this object into a display model: every child mesh goes to layer 10 with a matcap
	/// material, and the parity of the tick count picks the hover direction. Start and Update are
	/// then called directly, so the model is placed before the first frame. A charIdx other than 0
	/// or 1 leaves _targetPos unchanged.
	/// </summary>
	public void SetInvenView(sceneInven scene, bool inven, int charIdx)
	{
		MeshRenderer[] meshs = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mesh in meshs)
		{
			mesh.gameObject.layer = 10;
			objVisible v = mesh.gameObject.AddComponent<objVisible>();
			v.Init();
			v._matCapType = 2;	// 알루미늄
			v.Default2MatCapShader(false);
		}
		_invenView = true;
		_hoverDir = ((netPeer._sysTickCount & 1) != 0) ? true : false;
		transform.parent = scene.transform;
		if (charIdx == 0)
		{
			_targetPos = scene.transform.position + (inven ? new Vector3(-1.2f,0.7f,1.5f) : new Vector3(-1.2f,1.2f,0.2f));
		}
		else if (charIdx == 1)
		{
			_targetPos = scene.transform.position + (inven ? new Vector3(-1.2f,0.7f,1.5f) : new Vector3(-1.2f,1.0f,0.2f));
		}
		Start();
		Update();
	}
	public void DestroyInvenView()
	{
		DestroyImmediate(gameObject);
	}
	/// <summary>
	/// Every mesh set is hidden first, then only the set for _level is shown, so a level above 2
	/// shows no mesh. For a sphere the spin acceleration grows with level, for example level 2
	/// gives 50 + 2 * 30 = 110 degrees per second squared.
	/// </summary>
	public void ChangeLevel(int level)
	{
		_level = level;
		for (int i = 0, im = _mesh1.Length; i < im; i++)
			_mesh1[i].SetActive(false);
		for (int i = 0, im = _mesh2.Length; i < im; i++)
			_mesh2[i].SetActive(false);
		for (int i = 0, im = _mesh3.Length; i < im; i++)
			_mesh3[i].SetActive(false);
		if (_level == 0)
			for (int i = 0, im = _mesh1.Length; i < im; i++)
				_mesh1[i].SetActive(true);
		if (_level == 1)
			for (int i = 0, im = _mesh2.Length; i < im; i++)
				_mesh2[i].SetActive(true);
		if (_level == 2)
			for (int i = 0, im = _mesh3.Length; i < im; i++)
				_mesh3[i].SetActive(true);
		if (_satelliteType == 1)
		{
			_v1.x = _v2.x = _v3.x = 270f;
			_animRotSpeed = 10;
			_animRotAccSpeed = 50 + _level * 30;
		}
		else if (_satelliteType == 2)
		{
			_animRotSpeed = 50;
			_animRotAccSpeed = 200;
		}
	}
	/// <summary>
	/// Does nothing until _obj is set, and _isStart keeps it to a single run. SetInvenView may call
	/// it before Unity does.
	/// </summary>
	void Start()
	{
		if (_obj == null)
			return;
		if (_isStart)
			return;
		_isStart = true;
		_team = _obj._stat1._team;
		if (_invenView == false)
		{
			// A random start between -2 and 0 delays the first shot by up to two seconds beyond
			// the cooldown.
			_advShootTime = UnityEngine.Random.value * -2f;
			gu._tmpV3 = _obj.transform.rotation * gu._v3back;
			gu._tmpV3.y = _appearanceY;
			transform.position = _obj.transform.position + gu._tmpV3;
			_curRotY = _obj._moveRigid._curAngle;
			transform.rotation = Quaternion.Euler(0,_curRotY,0);
		}
		else
		{
			transform.position = _targetPos;
		}
		ChangeLevel(_level);
	}
	void Update()
	{
		if (_invenView == false)
		{
			if (SceneGame._game == null)
				return;
			// destroy
			if (_destroyTime > 0f)
			{
				_destroyTime -= gu._deltaTime;
				if (_destroyTime < 0f)
				{
					DestroyImmediate(gameObject);
					return;
				}
			}
			// 존재
			if (_obj != null && _appearance < 1.2f)	// 캐릭터가 죽었거나 위치가 변하는 경우만
			{
				if (_obj._isDeath)
					_appearance += gu._deltaTime;
				_targetPos = _obj.transform.position;
				if (_satelliteType == 1)	// sphere
				{
					// While aiming or firing, _targetRotY keeps the aim heading set at target
					// time, and the turn speed rises to 5.
					if (_target != null && (_stopAtShoot != 0 || _advStopAtShoot > 0f))
					{
						_targetRotSpeed = 5;
					}
					else
					{
						_targetRotY = _obj._moveRigid._curAngle;
						_targetRotSpeed = 1;
					}
				}
				else if (_satelliteType == 2)	// fighter
				{
					if (_target != null && (_stopAtShoot != 0 || _advStopAtShoot > 0f))
					{
						_targetRotSpeed = 5;
					}
					else
					{
						_targetRotY = _obj._moveRigid._curAngle;
						_targetRotSpeed = 1;
					}
				}
			}
			else if (_goAway == false)
			{
				_goAway = true;
				_targetPos = transform.position;
				_targetPos.y += _appearanceY;
				_moveSpeed = 0;
				_destroyTime = 3f;
			}
			// 발사중
			if (_advStopAtShoot > 0f)
			{
				_advStopAtShoot -= gu._deltaTime;
				if (_advStopAtShoot < 0f)
				{
					_advStopAtShoot = 0f;
					if (_satelliteType == 1)
					{
						_animRotStop = 0;
						_animRotSpeed = 10;
					}
					else if (_satelliteType == 2)
					{
						_animRotStop = 0;
						_animRotSpeed = 50;
					}
				}
			}
			// Movement is frozen while the post-shot hold lasts.
			if (_advStopAtShoot == 0f)
			{
				// 가까이 가지 말것
				Vector3 v3 = _targetPos;
				// The goal is moved from the owner toward the satellite's current side by the
				// horizontal approach limit, then raised by the owner's satellite height.
				gu._tmpV3 = transform.position - v3;
				gu._tmpV3.y = 0f;
				gu._tmpV3 = gu._tmpV3.normalized * _approachLlimit[_idx];
				v3 += gu._tmpV3;
				if (_obj != null)
					v3.y += _obj._satelliteY;
				
				// 이동속도 제한
				gu._tmpV3 = v3 - transform.position;
				// Clamps the goal to at most 1.5 units away; for example, a goal 3 units off has a
				// sqrMagnitude of 9, which is over 2.25, so only 1.5 units of it are kept.
				if (gu._tmpV3.sqrMagnitude > _sqrtSpeedLimit)
					v3 = transform.position + gu._tmpV3.normalized * _speedLimit;
				// 이동
				if (_stopAtShoot == 1)
				{
					_moveSpeed -= gu._deltaTime * 10;
					if (_moveSpeed < 0f)
					{
						_moveSpeed = 0f;
						_stopAtShoot = -1;
					}
				}
				else
				{
					_moveSpeed += gu._deltaTime * 10;
					if (_moveSpeed > 4)
						_moveSpeed = 4;
				}
				if (_moveSpeed > 0f)
				{
					transform.position = gu.CurVector3Ratio(transform.position,v3,_moveSpeed,gu._deltaTime,0.001f);
				}
			}
		}
		//
		// Sphere(원형)
		if (_satelliteType == 1)
		{
			if (_invenView)
			{
				_v1.y += 200f * gu._deltaTime;
				if (_v1.y > 360f)
					_v1.y -= 360f;
				if (_hoverDir)
					_hover += gu._deltaTime * 0.5f;
				else
					_hover -= gu._deltaTime * 0.5f;
				gu._tmpV3 = _targetPos;
				gu._tmpV3.y += Mathf.Sin(_hover) * 0.1f;
				transform.position = gu._tmpV3;
			}
			else if (_animRotStop != 1)
			{
				_v1.y += _animRotSpeed * gu._deltaTime;
				if (_animRotStop == -1)
				{
					_animRotSpeed -= gu._deltaTime * 300;
					if (_animRotSpeed < 0f)
					{
						_animRotSpeed = 0f;
						_animRotStop = 1;
					}
				}
				else
				{
					_animRotSpeed += gu._deltaTime * _animRotAccSpeed;
					if (_animRotSpeed > 200)
						_animRotSpeed = 200;
				}
				if (_v1.y > 360f)
					_v1.y -= 360f;
			}
			//
			if (_level == 0)
			{
				_mesh1[0].transform.localEulerAngles = _v1;
			}
			else if (_level == 1)
			{
				// The second ring turns backward at half the first ring's angle and the third
				// forward at a quarter; for example, _v1.y of 120 gives -60 and 30.
				_v2.y = -_v1.y * 0.5f;
				_mesh2[0].transform.localEulerAngles = _v1;
				_mesh2[1].transform.localEulerAngles = _v2;
			}
			else if (_level == 2)
			{
				_v2.y = -_v1.y * 0.5f;
				_v3.y = _v1.y * 0.25f;
				_mesh3[0].transform.localEulerAngles = _v1;
				_mesh3[1].transform.localEulerAngles = _v2;
				_mesh3[2].transform.localEulerAngles = _v3;
			}
		}
		// Fighter(전투기)
		else if (_satelliteType == 2)
		{
			if (_invenView || _level > 0)
			{
				if (_invenView)
				{
					_v1.x += 500f * gu._deltaTime;
					if (_v1.x > 360f)
						_v1.x -= 360f;
					if (_hoverDir)
						_hover += gu._deltaTime * 0.5f;
					else
						_hover -= gu._deltaTime * 0.5f;
					// The display fighter sways up to 45 degrees either side of the owner's
					// heading, because _appearanceY is used as the amplitude here.
					_v0.y = Mathf.Sin(_hover) * _appearanceY + _obj.transform.eulerAngles.y;
					transform.localEulerAngles = _v0;
				}
				else if (_animRotStop != 1)
				{
					_v1.x += _animRotSpeed * gu._deltaTime;
					_animRotSpeed += gu._deltaTime * _animRotAccSpeed;
					if (_animRotSpeed > 500)
						_animRotSpeed = 500;
					if (_v1.x > 360f)
						_v1.x -= 360f;
				}
				// Once a stop is requested, the spin keeps running until the angle has been at or
				// below 270 and then passes above it. It then snaps to 270 and stops, so the
				// blades always come to rest at the same angle.
				if (_animRotStop == -1)
				{
					if (_animRotThreshold == false && _v1.x <= 270)
						_animRotThreshold = true;
					if (_animRotThreshold && _v1.x > 270)
					{
						_v1.x = 270;
						_animRotStop = 1;
					}
				}
				else
				{
					_animRotThreshold = false;
				}
				//
				if (_level == 1)
				{
					_mesh2[2].transform.localEulerAngles = _v1;
				}
				else if (_level == 2)
				{
					_v2.x = -_v1.x;
					_mesh3[2].transform.localEulerAngles = _v1;
					_mesh3[3].transform.localEulerAngles = _v2;
				}
			}
		}
		//
		if (_invenView)
			return;
		//
		if (_satelliteType == 1)	// sphere
		{
		}
		else if (_satelliteType == 2)
		{
			// Only the fighter turns its body; it eases toward _targetRotY at the speed chosen
			// above.
			_curRotY = Mathf.LerpAngle(_curRotY,_targetRotY,_targetRotSpeed * gu._deltaTime);
			transform.rotation = Quaternion.Euler(0,_curRotY,0);
		}
		//
		if (charBase._bossAppearCamera == false && _obj != null && _item != null && _obj.IsManaged())
		{
			_advShootTime += gu._deltaTime;
			float advTime = _item._setCoolTime;
			if (_item._exValue2 != 0f)
				advTime -= _item._exValue2;
			if (_obj._isDeath == false && _advShootTime > advTime)
			{
				charBase enemy = SceneGame._game.GetEnemyForSatellite(_obj,transform.position,3,7,true);
				if (enemy != null)
				{
					// Aims at the enemy's bip root when one exists, otherwise at the enemy object.
					_target = (enemy._bipRoot != null) ? enemy._bipRoot.gameObject : enemy.gameObject;
					_stopAtShoot = 1;
					_advShootTime = UnityEngine.Random.value * -2f;
					//
					if (_satelliteType == 1)	// sphere
					{
						_animRotStop = -1;
					}
					else if (_satelliteType == 2)
					{
						gu._tmpV3 = _target.transform.position - transform.position;
						gu._tmpV3.y = 0;
						_targetRotY = Quaternion.LookRotation(gu._tmpV3).eulerAngles.y;
						_animRotStop = -1;
					}
					// Net
					if (netPeer._soloGamePlayMode == 0)	
					{
						_attUpdateTime = 0.1f;
						_genAttID++;
						// Attack ids run from 1 to 999 and wrap back to 1.
						if (_genAttID >= 1000)
							_genAttID = 1;
						_targetID = enemy._charID;
						_obj._netInfo.SendSatelliteAttack(_idx,_genAttID,_targetID);
					}
				}
				else
				{
					// With no enemy found, the next search comes after half a cooldown; for
					// example, a cooldown of 4 searches again 2 seconds later.
					_advShootTime = advTime * 0.5f;	// 빨리 체크해주고 싶을때
				}
			}
			else if (_stopAtShoot == -1)
			{
				_stopAtShoot = 0;
				_advStopAtShoot = _stopAtShootTime;
				GameObject obj = (GameObject)GameObject.Instantiate(_bullet[_level],transform.position,gu._qIdentity);
				EffectSettings bl = obj.GetComponent<EffectSettings>();
				bl._satellite = this;
				bl.Target = _target;
			}
		}
		// MPMaster
		else if (_obj != null && _obj._isDeath == false && _obj._recvSatelliteTargetID[_idx] != 0)
		{
			charBase enemy = SceneGame.GetChar(_obj._recvSatelliteTargetID[_idx]);
			if (enemy != null)
			{
				_target = (enemy._bipRoot != null) ? enemy._bipRoot.gameObject : enemy.gameObject;
				_stopAtShoot = 1;
				_advShootTime = UnityEngine.Random.value * -2f;
				_obj._recvSatelliteTargetID[_idx] = 0;
			}
		}
		else if (_stopAtShoot == -1)
		{
			_stopAtShoot = 0;
			_advStopAtShoot = _stopAtShootTime;
			GameObject obj = (GameObject)GameObject.Instantiate(_bullet[_level],transform.position,gu._qIdentity);
			EffectSettings bl = obj.GetComponent<EffectSettings>();
			bl._satellite = this;
			bl.Target = _target;
		}
	}
	void FixedUpdate()
	{
		if (_invenView)
			return;
		//
		if (_attUpdateTime != float.MaxValue)
		{
			// Once time has passed 0.1 after a send, the next tick where _updateTick02 is set
			// sends the same attack again and clears the pending state.
			_attUpdateTime += netPeer._fixedDeltaScaleTime;
			if (netPeer._updateTick02 && _attUpdateTime > 0.1f)
			{
				_attUpdateTime = float.MaxValue;
				// Net
				if (netPeer._soloGamePlayMode == 0 && _obj != null)
				{
					_obj._netInfo.SendSatelliteAttack(_idx,_genAttID,_targetID);
				}
			}
		}
	}
}
//
