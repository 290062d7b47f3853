/// <summary>
/// Indexes of charData._quick_slot, as op 44 numbers the slots and the login reply fills them
/// (netPeer.Responses.cs): three items, three skills, two satellites.
/// </summary>
public enum eQuickSlot
{
	ITEM_1		= 0,
	ITEM_2		= 1,
	ITEM_3		= 2,
	SKILL_1		= 3,
	SKILL_2		= 4,
	SKILL_3		= 5,
	SATELLITE_1	= 6,
	SATELLITE_2	= 7,
};
