/// <summary>
/// Indexes of charData._avatar_equip, as op 43 numbers the slots and netPlayer lists the avatar
/// parts (slot 0 is the head).
/// </summary>
public enum eAvatarEquip
{
	HAR	= 1,
	COT	= 2,
	PAN	= 3,
	FOT	= 4,
	GLV	= 5,
	RIN	= 6,
	WEP	= 7,
};
