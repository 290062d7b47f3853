/*
 * Fires one bullet when the satellite starts: it takes its owner's team, picks the prefab by
 * _level, and homes the bullet on an enemy from GetEnemyGuidedWeapon, or leaves it without a
 * target.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class shootBulletEx : satelliteBase
{
	public GameObject[] _bullet;	// 0 = stone , 1 = stoneScar , 2 = stoneScarred

	void Start()
	{
		if (_obj == null)
			return;
		_team = _obj._stat1._team;
		// _level indexes _bullet directly, so it must be below the array's length.
		GameObject obj = (GameObject)GameObject.Instantiate(_bullet[_level],transform.position,transform.rotation);
		EffectSettings bl = obj.GetComponent<EffectSettings>();
		bl._satellite = this;
		bl._shootDir = Quaternion.Euler(-(90-transform.rotation.eulerAngles.x),transform.rotation.eulerAngles.y,transform.rotation.eulerAngles.z) * gu._v3down;
		bl.Target = null;
		//
		charBase enemy = SceneGame._game.GetEnemyGuidedWeapon(_obj,transform.position,12,true);
		if (enemy != null)
		{
			if (enemy._bipRoot != null)
			{
				bl.Target = enemy._bipRoot.gameObject;
				gu._tmpV3.x = gu._tmpV3.z = 0f;
				// The aim point is raised a random height of up to the enemy's center height.
				gu._tmpV3.y = UnityEngine.Random.value * enemy._centerPos.y;
				bl._targetAddPos = gu._tmpV3;
			}
			else
			{
				bl.Target = enemy.gameObject;
				gu._tmpV3.x = gu._tmpV3.z = 0f;
				// Without a bip root the random height starts at 30% of the center height.
				gu._tmpV3.y = enemy._centerPos.y * 0.3f + UnityEngine.Random.value * enemy._centerPos.y;
				bl._targetAddPos = gu._tmpV3;
			}
		}
	}
}
// ------------------------------------------------------------------------------------------
