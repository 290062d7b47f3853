using UnityEngine;

public enum itemDrawType
{
	/// <summary>
	/// Values are explicit from 0 to 10. The trailing comments name the panel each kind is used
	/// for.
	/// </summary>
	Default	= 0,
	Equip	= 1,
	Skill	= 2,		// dup no use
	Shop	= 3,
	Reward	= 4,		// invenItem,Skill drop
	Upgrade1= 5,		// upgradePanel_1
	Upgrade2= 6,		// upgradePanel_2
	Icon	= 7,		// icon drop
	Stat	= 8,
	UpgradeEnd = 9,		// upgradePanel_End
	MissionReward = 10
};
