using UnityEngine;

/// <summary>
/// One upgrade step of an item (protoItem._upgrade, indexed by the item's _strengthen; serialized
/// on the _gProto prefab). _upgradeValueNm/_upgradeValueNM is the range the server adds to the
/// item's stat N on success. For a material or usable item the step makes something else
/// instead (_upgradeType): a new item (proto id in _upgradeValue1m), gold or cash (amount in
/// _upgradeValue1m). For a satellite _upgradeValue1m is the level reached.
/// </summary>
[System.Serializable]
public class protoUpgrade
{
	public upgradeType	_upgradeType = upgradeType.strengthen;
	public bool			_elevate;			// the step raises the grade rather than the strengthen
	public int			_needItemID;		// material proto id, 0 = none
	public int			_needItemNum;
	public int			_upgradingTime;		// seconds
	public float		_succRate;			// success rate shown on the plain button; below 0 = no paid step
	public long			_gold;				// paid (extra cost) step
	public int			_cash;

	public float		_upgradeValue1m;
	public float		_upgradeValue1M;
	public float		_upgradeValue2m;
	public float		_upgradeValue2M;
	public float		_upgradeValue3m;
	public float		_upgradeValue3M;
	public float		_upgradeValue4m;
	public float		_upgradeValue4M;
}
