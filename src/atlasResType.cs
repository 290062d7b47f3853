/*
 * Gives atlas entries fixed integer IDs in numeric bands. Each band opens with a marker member
 * ending in four underscores: btn 100, con 1000, bar 6000, num 7000, dmg 8000, icon 10000 and item
 * 20000. Related images differ by one in the last digit, so btn_menu_01 is 101 and btn_menu_02 is
 * 102. Every value is set explicitly, so reordering members leaves the numbers unchanged. Code
 * that works with the raw numbers depends on them staying as they are.
 */
using UnityEngine;

public enum atlasResType {
	none			= 0,
	//---------------
	btn____			= 100,
	btn_menu_01		= 101,
	btn_menu_02		= 102,
	btn_chat_01		= 201,
	btn_chat_02		= 202,
	btn_auto_01		= 211,
	btn_auto_02		= 212,
	btn_padMove_01	= 301,
	btn_padMove_02	= 302,
	/// <summary>
	/// btn_padMove_11 takes 303, the next value after _02. Its number is not built from the _11
	/// suffix.
	/// </summary>
	btn_padMove_11	= 303,
	btn_attack_01	= 311,
	btn_attack_02	= 312,
	btn_jump_01		= 321,
	btn_jump_02		= 322,
	btn_skill_1_01	= 331,
	btn_skill_1_02	= 332,
	btn_skill_1_03	= 333,
	btn_skill_2_01	= 341,
	btn_skill_2_02	= 342,
	btn_skill_2_03	= 343,
	btn_skill_3_01	= 351,
	btn_skill_3_02	= 352,
	btn_skill_3_03	= 353,
	btn_item_1_01	= 361,
	btn_item_1_02	= 362,
	btn_item_1_03	= 363,
	btn_item_2_01	= 371,
	btn_item_2_02	= 372,
	btn_item_2_03	= 373,
	//--------------- atlas_con
	con____			= 1000,
	condition_s01	= 1001,
	condition_s02	= 1002,
	condition_s03	= 1003,
	condition_s04	= 1004,
	con_exp			= 1101,
	/// <summary>
	/// HP parts 1201–1218 and MP parts 1301–1318 use the same suffix order, so each MP member is
	/// its HP counterpart plus 100. For example, con_hp_fs_3 is 1210 and con_mp_fs_3 is 1310.
	/// </summary>
	con_hp_f_l		= 1201,
	con_hp_f_c		= 1202,
	con_hp_f_r		= 1203,
	con_hp_b_l		= 1204,
	con_hp_b_c		= 1205,
	con_hp_b_r		= 1206,
	con_hp_fs_l		= 1207,
	con_hp_fs_c		= 1208,
	con_hp_fs_r		= 1209,
	con_hp_fs_3		= 1210,
	con_hp_fs_2		= 1211,
	con_hp_fs_1		= 1212,
	con_hp_bs_l		= 1213,
	con_hp_bs_c		= 1214,
	con_hp_bs_r		= 1215,
	con_hp_bs_3		= 1216,
	con_hp_bs_2		= 1217,
	con_hp_bs_1		= 1218,
	con_mp_f_l		= 1301,
	con_mp_f_c		= 1302,
	con_mp_f_r		= 1303,
	con_mp_b_l		= 1304,
	con_mp_b_c		= 1305,
	con_mp_b_r		= 1306,
	con_mp_fs_l		= 1307,
	con_mp_fs_c		= 1308,
	con_mp_fs_r		= 1309,
	con_mp_fs_3		= 1310,
	con_mp_fs_2		= 1311,
	con_mp_fs_1		= 1312,
	con_mp_bs_l		= 1313,
	con_mp_bs_c		= 1314,
	con_mp_bs_r		= 1315,
	con_mp_bs_3		= 1316,
	con_mp_bs_2		= 1317,
	con_mp_bs_1		= 1318,
	con_recover		= 1350,
	//--------------- atlas_bar
	bar____			= 6000,
	bar_chat_c		= 6901,
	bar_chat_l		= 6902,
	bar_chat_r		= 6903,
	//--------------- atlas_num
	num____			= 7000,
	/// <summary>
	/// Digit d maps to num_s02_0 + d. For example, 7 gives 7101 + 7 = 7108, which is num_s02_7.
	/// </summary>
	num_s02_0		= 7101,
	num_s02_1		= 7102,
	num_s02_2		= 7103,
	num_s02_3		= 7104,
	num_s02_4		= 7105,
	num_s02_5		= 7106,
	num_s02_6		= 7107,
	num_s02_7		= 7108,
	num_s02_8		= 7109,
	num_s02_9		= 7110,
	dmg____		= 8000,
	/// <summary>
	/// Sub-bands go by hundreds: 81xx holds the flash, 82xx and 84xx the mob and boss backgrounds,
	/// and 83xx and 85xx their hp members, with npc_dmg_hp joining 83xx.
	/// </summary>
	dmg_flash		= 8101,
	mob_dmg_bg1		= 8201,
	mob_dmg_bg2		= 8202,
	mob_dmg_hp1		= 8301,
	mob_dmg_hp2		= 8302,
	npc_dmg_hp		= 8303,
	boss_dmg_bg1	= 8401,
	boss_dmg_bg2	= 8402,
	boss_dmg_bg3	= 8403,
	boss_dmg_hp1	= 8501,
	boss_dmg_hp2	= 8502,
	boss_dmg_hp3	= 8503,
	//---------------
	icon____		= 10000,
	icon_char		= 10101,
	icon_mob		= 10102,
	icon_boss		= 10103,
	icon_stru		= 10104,
	icon_far		= 10105,
	icon_appPause	= 10106,
	icon_badConnect	= 10107,
	/// <summary>
	/// Four groups of O, E and D run from 10108 to 10119. Group n starts at 10108 + 3(n−1), so
	/// icon_HP3O is 10114.
	/// </summary>
	icon_HP1O		= 10108,
	icon_HP1E		= 10109,
	icon_HP1D		= 10110,
	icon_HP2O		= 10111,
	icon_HP2E		= 10112,
	icon_HP2D		= 10113,
	icon_HP3O		= 10114,
	icon_HP3E		= 10115,
	icon_HP3D		= 10116,
	icon_HP4O		= 10117,
	icon_HP4E		= 10118,
	icon_HP4D		= 10119,
	//---------------
	icon_class1		= 10201,
	icon_class2		= 10202,
	icon_class3		= 10203,
	icon_class4		= 10204,
	//--------------- atlas_item1
	item____			= 20000,
	/// <summary>
	/// Each item number has a _01/_02 pair one apart. The bases are not evenly spaced (20101,
	/// 20201, then steps of 10 from 20211), so a member's value cannot be computed from the number
	/// in its name.
	/// </summary>
	item_5020_01		= 20101,
	item_5020_02		= 20102,
	item_5030_01		= 20201,
	item_5030_02		= 20202,
	item_5040_01		= 20211,
	item_5040_02		= 20212,
	item_5045_01		= 20221,
	item_5045_02		= 20222,
	item_5050_01		= 20231,
	item_5050_02		= 20232,
	item_5060_01		= 20241,
	item_5060_02		= 20242,
	item_5070_01		= 20251,
	item_5070_02		= 20252,
	item_5075_01		= 20261,
	item_5075_02		= 20262,
	item_8010_01		= 20301,
	item_8010_02		= 20302,
	item_8020_01		= 20401,
	item_8020_02		= 20402,
	item_8030_01		= 20501,
	item_8030_02		= 20502,
	item_8060_01		= 20601,
	item_8060_02		= 20602,
	item_8065_01		= 20701,
	item_8065_02		= 20702,
	item_8070_01		= 20801,
	item_8070_02		= 20802,
	item_8075_01	= 20901,
	item_8075_02	= 20902,
	item_8080_01	= 20911,
	item_8080_02	= 20912,
	item_8110_01		= 21001,
	item_8110_02		= 21002,
	item_8120_01		= 21101,
	item_8120_02		= 21102,
	item_8130_01		= 21201,
	item_8130_02		= 21202,
	item_8160_01		= 21301,
	item_8160_02		= 21302,
	item_8165_01		= 21401,
	item_8165_02		= 21402,
	item_8170_01		= 21501,
	item_8170_02		= 21502,
	item_8175_01		= 21601,
	item_8175_02		= 21602,
	item_8180_01		= 21611,
	item_8180_02		= 21612,
}
