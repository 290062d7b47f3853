using UnityEngine;

public enum itemType
{
	/// <summary>
	/// Some members combine bits of others. Test them with (v &amp; X) == X, not equality on a
	/// single bit.
	/// </summary>
	none 			= 0,
	undef0			= 0x00000001,//1
	undef1			= 0x00000002,//2
	undef2			= 0x00000004,//4
	supplyBox		= 0x00000008,//8
	satellite		= 0x00000010,//16
	/// <summary>
	/// satellite2 (0x30) includes satellite's bit 0x10, so a satellite2 value also matches
	/// satellite.
	/// </summary>
	satellite2		= 0x00000030,//48
	avatarRing		= 0x00000040,//64
	cash			= 0x00000080,//128
	mission			= 0x00000100,//256
	gold			= 0x00000200,//512
	avatarHed		= 0x00000400,//1024
	avatarHar		= 0x00000800,//2048
	avatarCot		= 0x00001000,//4096
	avatarPan		= 0x00002000,//8192
	avatarFot		= 0x00004000,//16384
	avatarGlv		= 0x00008000,//32768
	avatarWep		= 0x00010000,//65536
	/// <summary>
	/// item is 0x20000. itemHP, itemMP and material each add one higher bit to it. For example,
	/// itemHP = 0x20000 | 0x200000.
	/// </summary>
	item			= 0x00020000,//131072
	/// <summary>
	/// skillPoint is 0x100000, a separate bit that the item kinds don't share.
	/// </summary>
	skillPoint		= 0x00100000,//1048576
	itemHP			= 0x00220000,//2228224
	itemMP			= 0x00420000,//4325376
	material		= 0x00820000,//8519680
	/// <summary>
	/// skill is 0x01000000. Each passive adds one bit. For example, passive1 = 0x01000000 |
	/// 0x02000000.
	/// </summary>
	skill			= 0x01000000,//16777216
	passive1		= 0x03000000,//50331648
	passive2		= 0x05000000,//83886080
	passive3		= 0x09000000,//150994944
	passive4		= 0x11000000,//285212672
	passive5		= 0x21000000,//553648128
	/// <summary>
	/// titlebar is bit 30, the highest non-sign bit of an int.
	/// </summary>
	titlebar		= 0x40000000,//1073741824
	/// <summary>
	/// equip is every avatar part (ring and the seven worn parts); Passive is the bits that mark
	/// passive1 to passive5 apart from skill.
	/// </summary>
	equip			= avatarRing | avatarHed | avatarHar | avatarCot | avatarPan | avatarFot | avatarGlv | avatarWep,
	Passive			= 0x3E000000,//1040187392
};
