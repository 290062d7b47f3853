using UnityEngine;

[System.Serializable]
public class actionParam
{
	public string 					_attName;					// action name
	public float 					_attAirWeight;				// Air impact point
	/// <summary>
	/// float.MinValue marks the weight as not set.
	/// </summary>
	public float					_attWeight = float.MinValue;// Weight
	public float					_attSpeed;					// speed

	public float					_AIAttackHP;				// Attack HP
	public float					_AIAttackForceHP;			// forced damagesHP
	public float					_AIAttackRate;				// forced Damage rate
	public float					_AIAttackBackWalk;			// Backward possibility
	public float					_AIAttackMeterN;			// Nearest Distance
	public float					_AIAttackMeterF;			// Telephoto distance 
	public ignDmgAction				_ignTarDmgAction;			// During the targets attack ​​, forced attack?
	public float					_AIForceDistRate;			// forced eq Distance rate 

	public float					_AIAttackAdd;				// attack distance correction
	public float					_AIAttackRndAdd;			// attack distance modification Random Value
}
