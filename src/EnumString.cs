/*
 * Declares the program's shared numeric vocabulary: plain enums, plus one struct that pairs a draw
 * callback with a float. OpKey holds byte-sized message keys and codes, and the same number is
 * reused by many names in different groups. RItemType and RLevelType number reward entries in
 * ranges, where the thousands and hundreds digits group related entries. The remaining small int
 * enums cover UI sizing, alignment, layers, screen sizes, sounds, hit stiffness, spawn movement
 * and monster action states. Every member here has a fixed number, so any stored or transmitted
 * value changes meaning if a member is renumbered or if implicitly numbered members are reordered.
 */
using System;

/// <summary>
/// Backed by byte, so every value must lie in 0..255, and a value above 255 will not compile. No
/// member is 0, so default(OpKey) has no name. Because many names share one number, == and
/// Enum.ToString cannot tell which of those names a value came from, and two case labels with the
/// same number in one switch will not compile.
/// </summary>
public enum OpKey : byte { 
	/// inc Send by Tick 
    _sendInc = 199,

	/// error
	_errorCode					=1,

	/// <summary>
	/// _error_unknown and _errorCode are both 1, as are _version_cur, _gameServerID, _login_result
	/// and others, so a bare value of 1 carries no group of its own.
	/// </summary>
	_error_unknown				=1,
	_error_abnormalAction		=2,
	_error_serverQuitting		=3,
	_error_userFull				=4,
	_error_serverBusy			=5,
	_error_abnormalAction2		=6,		
	
	/// version_info
	_version_cur				=1,	
	/// <summary>
	/// The version keys run 1..11 without gaps, so a new version key would take 12.
	/// </summary>
	_version_url_ios			=2,	
	_review_url_ios				=3,	
	_version_url_android1		=4,	
	_review_url_android1		=5,	
	_version_url_android2		=6,	
	_review_url_android2		=7,	
	_version_url_android3		=8,	
	_review_url_android3		=9,	
	_version_minor				=10,	
	_version_url_time			=11,	

	/// gameServerInfo
	_gameServerID		=1,	
	/// <summary>
	/// The game-server keys run 1..15 in declaration order, from _gameServerID at 1 to
	/// _gameServerItemDuration at 15.
	/// </summary>
	_gameServerIP		=2,	
	_gameServerPort		=3,	
	_gameServerType		=4,	
	_gameServerCCU		=5,	
	_gameServerActivity	=6,	
	_gameServerUserID	=7,	
	_gameServerUserPW	=8,	
	_gameServerPeerID	=9,	
	_gameServerFindUserID		=10,	
	_gameServerItemCreateType	=11,	
	_gameServerItemCreateTime	=12,	
	_gameServerItemProtoID		=13,	
	_gameServerItemCountID		=14,	
	_gameServerItemDuration		=15,	

    /// push
    _pushServerUserID           =1,
    _pushServerTime             =2,
    _pushServerTitleMessage     =3,
    /// <summary>
    /// _message_data reuses 1, the same value as _pushServerUserID just above.
    /// </summary>
    _message_data               =1,
    
    /// <summary>
    /// Each of these small groups restarts at 1, so every pair or triple here overlaps numerically
    /// with the others.
    /// </summary>
    _chat_type                  =1,
    _chat_data                  =2,
    _pushID_gcm                 =1,
    _pushID_localTime           =2,
    _couponEvent_type           =1,
    _couponEvent_key            =2,
    _couponEvent_return         =3,
    _install_key                =1,
    _install_first              =2,
    _install_return             =3,
	_reconnect_peerID			=1,	
	_reconnect_result			=2,	
	_applyPeer_peerID			=1,	
	_applyPeer_result			=2,	
	
	/// account
	_account_result				=1,	
	/// <summary>
	/// The account keys run 1..7 in declaration order.
	/// </summary>
	_account_strID				=2,	
	_account_strPW				=3,	
	_account_location			=4,
	_account_gcmID				=5,
	_account_localTime			=6,
    _account_country            =7,

	/// itemPurchase
	_itemPurchase_step			=1,	
	_itemPurchase_name			=2,	
	_itemPurchase_oID			=3,	
	_itemPurchase_dPay			=4,	
	_itemPurchase_sign			=5,	
	_itemPurchase_time			=6,
	_itemPurchase_key			=7,	
	
	/// login
	_login_result				=1,	
	_login_strID				=2,	
	_login_strPW				=3,	
	_login_gcmID				=4,
	_login_dupType				=5,
	_login_serverID				=6,
    _login_country              =7,    
	_login_location				=8,
	_login_gold					=9,
	_login_cash					=10,	
	_login_coin					=11,
	_login_coinRate				=12,
	_login_intoDS				=13,
	_login_intoDSRate			=14,
	_login_intoIW				=15,
	_login_intoIWRate			=16,
	/// <summary>
	/// These two sit at 25 and 26, out of declaration order. Together with the entries around them,
	/// the login keys use each number from 1 to 33 exactly once, so a new login key would take 34.
	/// </summary>
	_login_intoMP				=25,	
	_login_intoMPRate			=26,	
	_login_creation_time		=17,
	_login_last_logout_time		=18,	
	_login_exec_count			=19,
	
	/// <summary>
	/// 20..24, followed by 27..31 for the daily missions and then 32 and 33. The numbers 25 and 26
	/// are already taken by the two MP keys above.
	/// </summary>
	_login_tutorial				=20,	
	_login_event				=21,	
	_login_daily_gift			=22,	
	_login_purchase_failed		=23,	
	_login_tutorial_c			=24,	
	
	_login_dailyMission_1		=27,	
	_login_dailyMission_2		=28,	
	_login_dailyMission_3		=29,	
	_login_dailyMission_4		=30,	
	_login_dailyMission_5		=31,
	
	_login_install              =32,
	_login_localTime			=33,	
	
	/// charList
	_charList_num				=1,	
	
	/// <summary>
	/// _charList_num is 1 and the per-character keys start at 11, so 2..10 are free within this
	/// group.
	/// </summary>
	_charList_id				=11,	
	_charList_class				=12,	
	_charList_name				=13,	
	_charList_level				=14,	
	_charList_exp				=15,
	_charList_skillPoint		=16,
	_charList_honor				=17,
	_charList_creationDateTime	=18,
	
	/// <summary>
	/// Slot n maps to 18+n, giving 19..26. The quick slots below map slot n to 26+n, for example
	/// quickslot3 = 29.
	/// </summary>
	_charList_avatarEquip1		=19,	
	_charList_avatarEquip2		=20,	
	_charList_avatarEquip3		=21,	
	_charList_avatarEquip4		=22,	
	_charList_avatarEquip5		=23,	
	_charList_avatarEquip6		=24,	
	_charList_avatarEquip7		=25,	
	_charList_avatarEquip8		=26,	
	
	_charList_quickslot1		=27,	
	_charList_quickslot2		=28,	
	_charList_quickslot3		=29,	
	_charList_quickslot4		=30,	
	_charList_quickslot5		=31,	
	_charList_quickslot6		=32,	
	_charList_quickslot7		=33,	
	_charList_quickslot8		=34,	
	
	/// <summary>
	/// The zone fields take 35..38 and the mission fields take 39..42, one number per slot.
	/// </summary>
	_charList_zone_field_1		=35,	
	_charList_zone_field_2		=36,	
	_charList_zone_field_3		=37,	
	_charList_zone_field_4		=38,	
	
	_charList_mission_field_1	=39,	
	_charList_mission_field_2	=40,	
	_charList_mission_field_3	=41,
	_charList_mission_field_4	=42,

	/// <summary>
	/// mission_cur slots 1..20 map to 42+n, for example slot 20 = 62.
	/// </summary>
	_charList_mission_cur_1		=43,
	_charList_mission_cur_2		=44,
	_charList_mission_cur_3		=45,
	_charList_mission_cur_4		=46,
	_charList_mission_cur_5		=47,
	_charList_mission_cur_6		=48,
	_charList_mission_cur_7		=49,
	_charList_mission_cur_8		=50,
	_charList_mission_cur_9		=51,
	_charList_mission_cur_10	=52,
	_charList_mission_cur_11	=53,
	_charList_mission_cur_12	=54,
	_charList_mission_cur_13	=55,
	_charList_mission_cur_14	=56,
	_charList_mission_cur_15	=57,
	_charList_mission_cur_16	=58,
	_charList_mission_cur_17	=59,
	_charList_mission_cur_18	=60,
	_charList_mission_cur_19	=61,
	_charList_mission_cur_20	=62,
	/// <summary>
	/// Numbering jumps here from 62 to 67. The values 63..66 belong to the ds, iw and point keys
	/// below, so slots 21..30 map to 46+n, for example slot 25 = 71.
	/// </summary>
	_charList_mission_cur_21	=67,
	_charList_mission_cur_22    =68,
	_charList_mission_cur_23	=69,
	_charList_mission_cur_24 	=70,
	_charList_mission_cur_25    =71,
    _charList_mission_cur_26 = 72,
    _charList_mission_cur_27 = 73,
    _charList_mission_cur_28 = 74,
    _charList_mission_cur_29 = 75,
    _charList_mission_cur_30 = 76,

	/// <summary>
	/// These four fill the gap 63..66 left between mission_cur_20 and mission_cur_21.
	/// </summary>
	_charList_ds_cur			=63,
	_charList_iw_cur			=64,
	_charList_point_1			=65,
	_charList_point_2			=66,
	
	/// createChar
	_createChar_result			=1,	
	/// <summary>
	/// The createChar keys share 1..3 with the deleteChar and chooseChar keys and with many other
	/// groups.
	/// </summary>
	_createChar_name			=2,	
	_createChar_class			=3,	
	
	/// deleteChar
	_deleteChar_result			=1,	
	_deleteChar_charIdx			=2,

	/// chooseChar
	_chooseChar_chooseIdx		=1,	

	/// itemlist
	_createItem_result			=1,	
	/// <summary>
	/// The operation results take 1..7, the list count takes 8, and the per-item fields continue
	/// from 9, so all item keys share a single run up to 38.
	/// </summary>
	_deleteItem_result			=2,	
	_disasmItem_result			=3,	
	_updateItem_result			=4,	
	_upgradeItem_result			=5,	
	_useItem_result				=6,	
	_useItem_value				=7,	
	
	_itemList_num				=8,
	
	/// <summary>
	/// The item fields run 9..23 in declaration order, followed by the remaining amounts at 24..27.
	/// </summary>
	_item_id					=9,
	_item_cid					=10,	
	_item_pid					=11,	
	_item_drop_id				=12,	
	_item_drop_num				=13,	
	_item_count					=14,	
	_item_provide				=15,	
	_item_strengthen			=16,	
	_item_exValue1				=17,	
	_item_exValue2				=18,
	_item_exValue3				=19,
	_item_exValue4				=20,	
	_item_skillLevel			=21,	
	_item_upgrading				=22,	
	_item_upgradeRate			=23,	
	
	_item_remain_gold			=24,	
	_item_remain_cash			=25,	
	_item_remain_skillPoint		=26,	
	_item_get_gold				=27,	
	
	/// <summary>
	/// The disassembly ids map id n to 27+n, giving 28..32. The dice keys that follow map slot n to
	/// 33+n after a pick count at 33.
	/// </summary>
	_item_disasm_id1			=28,	
	_item_disasm_id2			=29,
	_item_disasm_id3			=30,
	_item_disasm_id4			=31,	
	_item_disasm_id5			=32,	
	
	_item_reward_dice_pickCount	=33,	
	_item_reward_dice_1			=34,	
	_item_reward_dice_2			=35,	
	_item_reward_dice_3			=36,	
	_item_reward_dice_4			=37,	
	_item_reward_dice_5			=38,	

	/// zone
	_zone_id					=1,	
	_zone_level					=2,	
	
	/// mission
	_mission_id					=1,	
	_mission_value				=2,	
	
	/// tutorial
	_tutorial_step				=1,	
	_tutorial_class				=2,	
	
	/// event
	_event_id					=1,	

	/// dailyGift
	_dailyGift_count			=1,	

	/// getCoin
	_getCoin_Result				=1,	

	/// getIntoDS
	_getIntoDS_Result			=1,	

	/// getIntoIW
	_getIntoIW_Result			=1,	

	/// getIntoMP
	_getIntoMP_Result			=1,	

	/// stat
	_stat_physical				=1,
	/// <summary>
	/// The stat keys run 1..20. The rank and ability groups repeat the same order with an offset,
	/// so keeping the orders aligned matters if a stat is added.
	/// </summary>
	_stat_mental				=2,
	_stat_attPoint				=3,
	_stat_dex					=4,	
	_stat_movespeed				=5,
	_stat_attspeed				=6,
	_stat_critical				=7,	
	_stat_accuracy				=8,	
	_stat_freeze				=9,
	_stat_infection				=10,	
	_stat_luck					=11,
	/// <summary>
	/// Avatar slot n maps to 11+n, giving 12..19.
	/// </summary>
	_stat_avatar_pid_1 			=12,
	_stat_avatar_pid_2 			=13,
	_stat_avatar_pid_3 			=14,
	_stat_avatar_pid_4 			=15,
	_stat_avatar_pid_5 			=16,
	_stat_avatar_pid_6 			=17,
	_stat_avatar_pid_7 			=18,
	_stat_avatar_pid_8 			=19,
	_stat_satellite				=20,
	
	/// myRank
	_myRank_1					=1,
	_myRank_2					=2,
	
	/// rank
	_rank_charID				=1,	
	/// <summary>
	/// The rank keys run 1..28, with the stat-like fields starting at 9.
	/// </summary>
	_rank_memberID				=2,	
	_rank_charName				=3,	
	_rank_class					=4,	
	_rank_level					=5,	
	_rank_point					=6,	
	_rank_value					=7,
    _rank_country               =8,
	
	/// <summary>
	/// Each _rank_s_ key is the matching _stat_ key plus 8, for example _stat_luck 11 becomes
	/// _rank_s_luck 19. The avatar keys follow the same rule (_stat_avatar_pid_1 12 becomes
	/// _rank_avatar_pid_1 20), and so does the satellite key (20 becomes 28).
	/// </summary>
	_rank_s_physical			=9,
	_rank_s_mental				=10,
	_rank_s_attPoint			=11,
	_rank_s_dex					=12,	
	_rank_s_movespeed			=13,
	_rank_s_attspeed			=14,
	_rank_s_critical			=15,	
	_rank_s_accuracy			=16,	
	_rank_s_freeze				=17,
	_rank_s_infection			=18,	
	_rank_s_luck				=19,
	_rank_avatar_pid_1 			=20,
	_rank_avatar_pid_2 			=21,
	_rank_avatar_pid_3 			=22,
	_rank_avatar_pid_4 			=23,
	_rank_avatar_pid_5 			=24,
	_rank_avatar_pid_6 			=25,
	_rank_avatar_pid_7 			=26,
	_rank_avatar_pid_8 			=27,
	_rank_satellite				=28,

	/// CharDataReset
	_CharDataReset_Cmd			=1,	

	/// joinFailed
	_joinFailed_result			=1,

	/// join
	_join_ActorProperties		=249,
	/// <summary>
	/// 249 and 255 equal ParameterKey.ActorProperties and ParameterKey.GameId. The two enums are
	/// separate types, so comparing them needs a cast.
	/// </summary>
	_join_lobbyName				=242,
	_join_name					=255,
	_join_createRoom			=2,
	_join_password				=3,
	_join_zoneID				=5,
	/// <summary>
	/// The join char-slot keys use 20..23, while the matching _evKey_charSlotID keys below use
	/// 1..4.
	/// </summary>
	_join_charSlotID1			=20,
	_join_charSlotID2			=21,
	_join_charSlotID3			=22,
	_join_charSlotID4			=23,
	/// <summary>
	/// Within the join group the values repeat: _join_charClass and _join_createRoom are both 2,
	/// and _join_charLevel and _join_password are both 3.
	/// </summary>
	_join_charName				=1,
	_join_charClass				=2,
	_join_charLevel				=3,

	/// chat
	_evCode_Chat				=1,
	_evCode_ChatSystem			=2,
	_evCode_ChatAll				=3,
	_evCode_ChatWisper			=4,
	
	/// <summary>
	/// The chat event keys use 1..3.
	/// </summary>
	_evKey_ChatData				=1,
	_evKey_ChatName				=2,
	_evKey_ChatType				=3,

	/// server quit
	_evCode_ServerQuit			=5,
	
	/// game_list
	_evCode_gameList			=6,	
	_evCode_gameListUpdate		=7,	
	/// <summary>
	/// 245 equals ParameterKey.Data.
	/// </summary>
	_evKey_gameArray			=245,	 /// remove event key 
	
	/// match_game_update
	_evCode_matchingGameUpdate	=8,	
	/// <summary>
	/// _evKey_matchingGameCount reuses 1, like most first keys in the event groups.
	/// </summary>
	_evKey_matchingGameCount	=1,	
	
	/// game_ready
	_evCode_gameReady			=9,	
	_evKey_gameReady			=1,	 /// remove event key 

	/// char_slot_id
	_evCode_charSlot			=10,	
	
	_evKey_charSlotID1			=1,		 /// remove event key
	_evKey_charSlotID2			=2,		 /// remove event key
	_evKey_charSlotID3			=3,		 /// remove event key
	_evKey_charSlotID4			=4,		 /// remove event key

	/// start
	_evCode_gameStart			=11,	
	_evKey_gameStart_rSeed		=1,		 /// remove event key

	/// stage load
	_evCode_gameStageLoadOk		=12,	
	
	_evKey_gameSLO_gameStartTick=1,		/// remove event key

	/// end
	_evCode_gameEnd				=13,
	
	/// zone_reset
	_evCode_gameZoneReset			=14,
	/// <summary>
	/// The next-zone and choose-zone keys are both 1 and differ only by name.
	/// </summary>
	_evKey_nextZoneID				=1,	
	
	/// choose_zone_id
	_evCode_chooseZoneID			=15,
	_evKey_chooseZoneID				=1,	

	/// reward
	_evCode_selRewardItem			=16,

	/// reqClientInfo
	_evCode_ReqClientInfo	=17,
	/// <summary>
	/// The tick key is 1 in both the request and the reply groups. The score key is 2.
	/// </summary>
	_evKey_ReqClientInfo_tick = 1,		/// remove event key

	/// client_data
	_evCode_GetClientInfo	=18,
	_evKey_GetClientInfo_tick = 1,		/// remove event key
	_evKey_GetClientInfo_score = 2,		/// remove event key
	
	_evCode_SetGameMasterClient		=19,
	
	/// <summary>
	/// The client ID is 1 and the event is 2, so these overlap with the tick and score keys just
	/// above.
	/// </summary>
	_evKey_SetGameMasterClientID	=1,	 /// remove event key
	_evKey_SetGameMasterClientEvent	=2,  /// remove event key
	
	/// pause	
	_evCode_AppPause	=20,
	_evCode_AppResume	=21,

	/// game_key
	_game_key	=100,	

	/// gameResult
	_evCode_gameResult			=22,

	/// <summary>
	/// The game-result keys run 1..4.
	/// </summary>
	_evKey_gameResult_playTime		=1,
	_evKey_gameResult_rewardCount	=2,
	_evKey_gameResult_score			=3,
	_evKey_gameResult_honor			=4,
	
	/// rank
	_evCode_rankUpdate			=23,

	/// <summary>
	/// The rank-update keys run 1..5.
	/// </summary>
	_evKey_rankUpdate_charID	=1,
	_evKey_rankUpdate_charName	=2,
	_evKey_rankUpdate_type		=3,
	_evKey_rankUpdate_new		=4,
	_evKey_rankUpdate_old		=5,

	/// level up
	_evCode_LevelUp				=24,

	/// ability
	_evCode_Ability				=25,
	
	/// <summary>
	/// The ability keys start at 3 and follow the _stat_ order with an offset of 2, for example
	/// _stat_physical 1 becomes 3 and _stat_luck 11 becomes 13.
	/// </summary>
	_evKey_Ability_physical		=3,
	_evKey_Ability_mental		=4,
	_evKey_Ability_attPoint		=5,
	_evKey_Ability_dex			=6,
	_evKey_Ability_moveSpeed	=7,
	_evKey_Ability_attSpeed		=8,
	_evKey_Ability_critical		=9,
	_evKey_Ability_accuracy		=10,
	_evKey_Ability_freeze		=11,
	_evKey_Ability_infection	=12,
	_evKey_Ability_luck			=13,

	/// <summary>
	/// These two continue the ability run at 14 and 15.
	/// </summary>
	_evKey_Ability_pRatioHP		=14,
	_evKey_Ability_country		=15,

	/// avatar_equip
	_evCode_Avatar_Equip		=26,
	/// <summary>
	/// The avatar-equip keys run 1..3. The quick-slot keys below use the same first three numbers
	/// and add exValue1 at 4.
	/// </summary>
	_evKey_Avatar_itemId		=1,
	_evKey_Avatar_protoId		=2,
	_evKey_Avatar_posidx		=3,

	/// quickslot_equip
	_evCode_QuickSlot_Equip		=27,
	
	_evKey_QuickSlot_itemId		=1,
	_evKey_QuickSlot_protoId	=2,
	_evKey_QuickSlot_posidx		=3,
	_evKey_QuickSlot_exValue1	=4,
	
	/// <summary>
	/// These two codes continue the event-code run at 28 and 29 without any keys of their own.
	/// </summary>
	_evCode_Item_Use			=28,
	_evCode_Item_Pickup			=29,
	
	/// char_info
	_evCode_CharInfo			=30,
	
	/// char_info_rebirth
	_evCode_CharInfoRebirth		=31,

	/// char_posdir
	_evCode_CharPosDir			=32,

	/// char_hp
	_evCode_CharHP				=33,

	/// char_ban
	_evCode_CharBan				=34,

	/// npc target
	_evCode_NpcTarget			=35,

	/// npc attack action
	_evCode_NpcAttAction		=36,

	/// char death
	_evCode_CharDeath			=37,

	/// char move
	_evCode_CharMove			=38,
	
	/// npc move
	_evCode_NpcMove				=39,
	
	/// npc path move
	_evCode_NpcPathMove			=40,
	
	/// char attack
	_evCode_CharAttack			=41,
	
	/// npc attack
	_evCode_NpcAttack			=42,

	/// satellite attack
	_evCode_SatelliteAttack		=43,

	/// <summary>
	/// These codes continue the run at 44..49.
	/// </summary>
	_evCode_ObjAction			=44,
	
	_evCode_ObjEventAction		=45,
	_evCode_EventFlag			=46,
	_evCode_EndGroupEvent		=47,
	
	_evCode_PlayerAliveSignal	=48,
	_evCode_OtherCharStat		=49,
	
	/// char_id
	_evKey_Char_protoId			=3,		/// remove event key

	/// char_id
	_evKey_Char_id				=4,		/// remove event key

	/// char_mid
	_evKey_Char_mID				=5,		/// remove event key

	/// char_cmd
	_evKey_Char_cmd				=6,		/// remove event key

	/// char_send_time
	_evKey_Char_sendTime		=7,		/// remove event key

	/// char_exe_time
	_evKey_Char_exeTime			=8,		/// remove event key

	/// char value
	_evKey_Char_value			=9,		/// remove event key
	
	/// char value
	_evKey_Char_hp				=10,	/// remove event key
	/// <summary>
	/// The per-character event keys, starting at _evKey_Char_protoId 3, run without gaps from 3 to
	/// 42. The values 1 and 2 are not used by this run.
	/// </summary>
	_evKey_Char_dir				=11,	/// remove event key
	_evKey_Char_shootDir		=12,	/// remove event key
	
	/// <summary>
	/// Each of the three groups of coordinate keys takes three consecutive numbers in x, y, z
	/// order: 13..15, 16..18 and 19..21.
	/// </summary>
	_evKey_Char_px				=13,	/// remove event key
	_evKey_Char_py				=14,	/// remove event key
	_evKey_Char_pz				=15,	/// remove event key
	
	_evKey_Char_vx				=16,	/// remove event key
	_evKey_Char_vy				=17,	/// remove event key
	_evKey_Char_vz				=18,	/// remove event key
	
	_evKey_Char_ex				=19,	/// remove event key
	_evKey_Char_ey				=20,	/// remove event key
	_evKey_Char_ez				=21,	/// remove event key

	/// <summary>
	/// The attack keys take 22..25, followed by 26 and 27 for the target and satellite index.
	/// </summary>
	_evKey_CharAttack_hc		=22,	/// remove event key
	_evKey_CharAttack_id		=23,	/// remove event key
	_evKey_CharAttack_ti		=24,	/// remove event key
	_evKey_CharAttack_cr		=25,	/// remove event key

	_evKey_CharTarget_id		=26,	/// remove event key
	_evKey_CharSatellite_idx	=27,	/// remove event key
	
	/// <summary>
	/// These keys continue the run at 28..31 between the satellite index and the exp keys.
	/// </summary>
	_evKey_ObjEventActionPos	=28,
	_evKey_EventFlag			=29,
	_evKey_EndGroupEvent		=30,	
	
	_evKey_CurContinue			=31,
	
	/// <summary>
	/// Key n maps to 31+n, giving 32..35.
	/// </summary>
	_evKey_Char_exp1			=32,		/// remove event key
	_evKey_Char_exp2			=33,		/// remove event key
	_evKey_Char_exp3			=34,		/// remove event key
	_evKey_Char_exp4			=35,		/// remove event key

	/// <summary>
	/// The drop position is 36 and drop item n maps to 36+n, giving 37..41.
	/// </summary>
	_evKey_Char_dropItemPos		=36,		/// remove event key
	_evKey_Char_dropItem1		=37,		/// remove event key
	_evKey_Char_dropItem2		=38,		/// remove event key
	_evKey_Char_dropItem3		=39,		/// remove event key
	_evKey_Char_dropItem4		=40,		/// remove event key
	_evKey_Char_dropItem5		=41,		/// remove event key

	/// <summary>
	/// 42 is the highest number in this run, so a new key here would take 43.
	/// </summary>
	_evKey_Char_key				=42,		/// remove event key

	/// <summary>
	/// These keys restart at 1..3 and overlap the first event keys of other groups.
	/// </summary>
	_evKey_OChar_return			=1,			/// remove event key
	_evKey_OChar_id				=2,			/// remove event key
	_evKey_OChar_name			=3,			/// remove event key
};

/// <summary>
/// Uses the same three numbers as OpKey._join_ActorProperties, _join_name and _evKey_gameArray. A
/// cast converts between the two enums, for example (OpKey)ParameterKey.Data ==
/// OpKey._evKey_gameArray.
/// </summary>
public enum ParameterKey : byte { 
	ActorProperties				=249,
	GameId						=255,
	Data						=245,
};

/// <summary>
/// int-backed. The underscore names are ordinary members marking where each range starts, so
/// Enum.GetValues and Enum.IsDefined include them alongside the real entries.
/// </summary>
public enum RItemType {
	none								=0,
	/// <summary>
	/// The instant recovery entries take 100..105, below every range marker.
	/// </summary>
	instantRecoveryA					=100,
	instantRecoveryHP					=101,
	instantRecoveryMP					=102,
	instantRecoveryRnd					=103,


	instantRecoveryA_90					=104,
	instantRecoveryHP_90				=105,

	/// <summary>
	/// The disassembly entries sit at 30000 and above. For the level entries, the value is 30000
	/// plus ten times the level, plus a step for N, R, U and L, for example disasm_R_20 = 30000 +
	/// 200 + 10 = 30210.
	/// </summary>
	__________________________________disasm =30000,

	disasm_N_10							=30100,
	disasm_R_10							=30110,
	disasm_U_10							=30120,
	disasm_L_10							=30130,
	disasm_N_20							=30200,
	disasm_R_20							=30210,
	disasm_U_20							=30220,
	disasm_L_20							=30230,
	disasm_N_30							=30300,
	disasm_R_30							=30310,
	disasm_U_30							=30320,
	disasm_L_30							=30330,
	disasm_N_40							=30400,
	disasm_R_40							=30410,
	disasm_U_40							=30420,
	disasm_L_40							=30440,
	disasm_N_50							=30500,
	disasm_R_50							=30510,
	disasm_U_50							=30520,
	disasm_L_50							=30530,
	disasm_N_60							=30600,
	disasm_R_60							=30610,
	disasm_U_60							=30620,
	disasm_L_60							=30630,
	disasm_N_70							=30700,
	disasm_R_70							=30710,
	disasm_U_70							=30720,
	disasm_L_70							=30730,
	disasm_N_80							=30800,
	disasm_R_80							=30810,
	disasm_U_80							=30820,
	disasm_L_80							=30830,
	/// <summary>
	/// The hpmp, matreial and satellite groups take 31000, 31100 and 31200, each with the same
	/// +0/+10/+20/+30 steps.
	/// </summary>
	disasm_hpmp_N						=31000,
	disasm_hpmp_R						=31010,
	disasm_hpmp_U						=31020,
	disasm_hpmp_L						=31030,
	disasm_matreial_N					=31100,
	disasm_matreial_R					=31110,
	disasm_matreial_U					=31120,
	disasm_matreial_L					=31130,
	disasm_satellite_N					=31200,
	disasm_satellite_R					=31210,
	disasm_satellite_U					=31220,
	disasm_satellite_L					=31230,

	/// <summary>
	/// Each level band starts at 10000 plus a thousand per band: level_10 is 10000, level_20 is
	/// 11000, and so on up to level_60 at 15000.
	/// </summary>
	______________________________________10=10000,

	/// <summary>
	/// Within a band the offsets repeat. For example, the 일반골드 entry sits at +100 in every band:
	/// 10100 for level 10 and 13100 for level 40.
	/// </summary>
	level_10_일반골드					=10100,
	level_10_많은골드					=10110,
	level_10_대전투_일반골드			=10120,
	level_10_대전투_많은골드			=10130,

	level_10_하급포션					=10140,

	level_10_던전일반드랍_중급			=10210,
	level_10_던전일반드랍_일반			=10220,
	level_10_던전보스드랍_중급			=10230,
	level_10_던전보스드랍_일반			=10240,

	level_10_카드뽑기_일반존_상급		=10300,
	level_10_카드뽑기_일반존_중급		=10310,
	
	level_10_카드뽑기_일반존_일반골드포함	=10320,
	
	level_10_카드뽑기_보스존_상급		=10330,
	level_10_카드뽑기_보스존_중급		=10340,
	
	level_10_카드뽑기_보스존_일반골드포함	=10350,

	/// <summary>
	/// Offset 550 holds the 보스전용 entry for each band's own level. Offset 500 holds the level_X5
	/// entry, for example level_15_보스전용 = 11500 in the level 20 band.
	/// </summary>
	level_10_보스전용					=10550,
	
	/// <summary>
	/// The raid and multi-zone entries step by 1 rather than 10, for example 10600, 10601 and
	/// 10602.
	/// </summary>
	level_10_카드뽑기_레이드_상급		=10600,
	level_10_카드뽑기_레이드_중급		=10601,
	level_10_카드뽑기_레이드_하급		=10602,
			
	level_10_카드뽑기_멀티존_상급		=10700,
	level_10_카드뽑기_멀티존_중급		=10701,
	level_10_카드뽑기_멀티존_하급		=10702,
	
	/// <summary>
	/// These three entries are named by zone rather than level, but still fall inside the 10000
	/// band.
	/// </summary>
	zone_01_03_스킬						=10800,
	zone_01_05_스킬						=10900,
	zone_02_09_강화석					=10910,
	
	______________________________________20=11000,

	level_20_일반골드					=11100,
	level_20_많은골드					=11110,
	level_20_대전투_일반골드			=11120,
	level_20_대전투_많은골드			=11130,

	level_20_던전일반드랍_중급			=11210,
	level_20_던전일반드랍_일반			=11220,
	level_20_던전보스드랍_중급			=11230,
	level_20_던전보스드랍_일반			=11240,

	level_20_카드뽑기_일반존_상급		=11300,
	level_20_카드뽑기_일반존_중급		=11310,
	
	level_20_카드뽑기_일반존_일반골드포함	=11320,
	
	level_20_카드뽑기_보스존_상급		=11330,
	level_20_카드뽑기_보스존_중급		=11340,
	
	level_20_카드뽑기_보스존_일반골드포함	=11350,
	
	level_15_보스전용					=11500,
	level_20_보스전용					=11550,

	level_20_카드뽑기_레이드_상급		=11600,
	level_20_카드뽑기_레이드_중급		=11601,
	level_20_카드뽑기_레이드_하급		=11602,
		
	level_20_카드뽑기_멀티존_상급		=11700,
	level_20_카드뽑기_멀티존_중급		=11701,
	level_20_카드뽑기_멀티존_하급		=11702,
	
	______________________________________30=12000,

	level_30_일반골드					=12100,
	level_30_많은골드					=12110,
	level_30_대전투_일반골드			=12120,
	level_30_대전투_많은골드			=12130,

	level_30_중급포션					=12140,

	level_30_던전일반드랍_중급			=12210,
	level_30_던전일반드랍_일반			=12220,
	level_30_던전보스드랍_중급			=12230,
	level_30_던전보스드랍_일반			=12240,

	level_30_카드뽑기_일반존_상급		=12300,
	level_30_카드뽑기_일반존_중급		=12310,
	
	level_30_카드뽑기_일반존_일반골드포함	=12320,
	
	level_30_카드뽑기_보스존_상급		=12330,
	level_30_카드뽑기_보스존_중급		=12340,
	
	level_30_카드뽑기_보스존_일반골드포함	=12350,
	
	level_25_보스전용					=12500,
	level_30_보스전용					=12550,
	
	level_30_카드뽑기_레이드_상급		=12600,
	level_30_카드뽑기_레이드_중급		=12601,
	level_30_카드뽑기_레이드_하급		=12602,
		
	level_30_카드뽑기_멀티존_상급		=12700,
	level_30_카드뽑기_멀티존_중급		=12701,
	level_30_카드뽑기_멀티존_하급		=12702,
	
	______________________________________40=13000,

	level_40_일반골드					=13100,
	level_40_많은골드					=13110,
	level_40_대전투_일반골드			=13120,
	level_40_대전투_많은골드			=13130,

	level_40_던전일반드랍_중급			=13210,
	level_40_던전일반드랍_일반			=13220,
	level_40_던전보스드랍_중급			=13230,
	level_40_던전보스드랍_일반			=13240,

	level_40_카드뽑기_일반존_상급		=13300,
	level_40_카드뽑기_일반존_중급		=13310,
	
	level_40_카드뽑기_일반존_일반골드포함	=13320,
	
	level_40_카드뽑기_보스존_상급		=13330,
	level_40_카드뽑기_보스존_중급		=13340,
	
	level_40_카드뽑기_보스존_일반골드포함	=13350,
	
	level_35_보스전용					=13500,
	level_40_보스전용					=13550,
	
	level_40_카드뽑기_레이드_상급		=13600,
	level_40_카드뽑기_레이드_중급		=13601,
	level_40_카드뽑기_레이드_하급		=13602,
		
	level_40_카드뽑기_멀티존_상급		=13700,
	level_40_카드뽑기_멀티존_중급		=13701,
	level_40_카드뽑기_멀티존_하급		=13702,
	
	______________________________________50=14000,

	level_50_일반골드					=14100,
	level_50_많은골드					=14110,
	level_50_대전투_일반골드			=14120,
	level_50_대전투_많은골드			=14130,

	level_50_상급포션					=14140,
	
	level_50_던전일반드랍_중급			=14210,
	level_50_던전일반드랍_일반			=14220,
	level_50_던전보스드랍_중급			=14230,
	level_50_던전보스드랍_일반			=14240,

	level_50_카드뽑기_일반존_상급		=14300,
	level_50_카드뽑기_일반존_중급		=14310,
	
	level_50_카드뽑기_일반존_일반골드포함	=14320,	
	
	level_50_카드뽑기_보스존_상급		=14330,
	level_50_카드뽑기_보스존_중급		=14340,
	
	level_50_카드뽑기_보스존_일반골드포함	=14350,
	
	level_45_보스전용					=14500,
	level_50_보스전용					=14550,
	
	level_50_카드뽑기_레이드_상급		=14600,
	level_50_카드뽑기_레이드_중급		=14601,
	level_50_카드뽑기_레이드_하급		=14602,
		
	level_50_카드뽑기_멀티존_상급		=14700,
	level_50_카드뽑기_멀티존_중급		=14701,
	level_50_카드뽑기_멀티존_하급		=14702,
	
	______________________________________60=15000,

	level_60_일반골드					=15100,
	level_60_많은골드					=15110,
	level_60_대전투_일반골드			=15120,
	level_60_대전투_많은골드			=15130,

	level_60_던전일반드랍_중급			=15210,
	level_60_던전일반드랍_일반			=15220,
	level_60_던전보스드랍_중급			=15230,
	level_60_던전보스드랍_일반			=15240,

	level_60_카드뽑기_일반존_상급		=15300,
	level_60_카드뽑기_일반존_중급		=15310,
	
	level_60_카드뽑기_일반존_일반골드포함	=15320,	
	
	level_60_카드뽑기_보스존_상급		=15330,
	level_60_카드뽑기_보스존_중급		=15340,
	
	level_60_카드뽑기_보스존_일반골드포함	=15350,
	
	/// <summary>
	/// In this band the multi-zone entries are declared before the 보스전용 entries. Declaration order
	/// has no effect, because every value is explicit.
	/// </summary>
	level_60_카드뽑기_멀티존_상급		=15700,
	level_60_카드뽑기_멀티존_중급		=15701,
	level_60_카드뽑기_멀티존_하급		=15702,
		
	level_55_보스전용					=15500,
	level_60_보스전용					=15550,
	
};

/// <summary>
/// int-backed, with the thousands digit grouping entries from 1000 to 5000.
/// </summary>
public enum RLevelType {
	none								=0,
	reward_일반골드						=1000,
	reward_많은골드						=1010,	
	reward_대전투_일반골드				=1020,
	reward_대전투_많은골드				=1030,

	reward_던전일반_드랍				=2000,
	reward_던전보스_드랍				=2010,
	
	reward_카드뽑기_일반존				=2100,
	/// <summary>
	/// Each _high entry is its base entry plus 1, for example 2100 and 2101, or 2110 and 2111.
	/// </summary>
	reward_카드뽑기_일반존_high			=2101,
	
	reward_카드뽑기_보스존				=2110,
	reward_카드뽑기_보스존_high			=2111,
	
	reward_대전투1_드랍					=3000,
	reward_대전투2_드랍					=3010,
	
	reward_대전투1_존					=3100,
	reward_대전투2_존					=3210,
	
	/// <summary>
	/// The raid drop value steps by 10 per raid level: 4000 for 10, 4010 for 20, up to 4040 for 50.
	/// </summary>
	reward_레이드10_드랍				=4000,
	reward_레이드20_드랍				=4010,
	reward_레이드30_드랍				=4020,
	reward_레이드40_드랍				=4030,	
	reward_레이드50_드랍				=4040,

	reward_레이드_카드뽑기				=4100,
	
	reward_멀티존_카드뽑기				=4200,
	
	reward_PVP1_드랍					=5000,
	reward_PVP2_드랍					=5010,

	reward_PVP1_존						=5100,
	reward_PVP2_존						=5210,
};

/// @brief random dir of spawn point
public enum RandomMoveCoordinates : int {
	/// <summary>
	/// These members are implicitly numbered 0..4, so reordering them changes any stored value.
	/// </summary>
	None,
	XY,
	XZ,
	YZ,
	XYZ
};

/// @brief hit Stiff Time Cmd
public enum StiffTime : int { 
    /// <summary>
    /// Numbered implicitly 0..17. The second block mirrors the first shifted by 5, for example Tick
    /// 1 becomes Tick2 6 and TimeL 4 becomes TimeL2 9.
    /// </summary>
    None,
    Tick,
    TimeS,
    TimeM,
    TimeL,
    None2,
    Tick2,
    TimeS2,
    TimeM2,
    TimeL2,
    DmgTime,
    DmgStiff1,
    DmgStiff2,
    DmgStiff3,
    DmgDieTime,
    NormalTime,
    ThrowDieTime,
    ThrowNormalTime,
};

/// @brief UI's size type 
public enum UISize : int {
    /// <summary>
    /// The members run 0..5 in declaration order.
    /// </summary>
    Parent = 0,
    Static,
    StaticP,
    Scale,
    ScaleB,
    ScaleY,
};

/// @brief UI's align
public enum UIPosAlign : int {
    /// <summary>
    /// The members run 0..3.
    /// </summary>
    LeftTop = 0,
    Center,
    RightBottom,
    RightBottom2,
};

/// @brief UI's Layer
public enum UILayer : int {
	/// <summary>
	/// Layer00..Layer16 have values equal to their layer numbers. LayerTop is 17, LayerDebug 18 and
	/// keepLayer 19.
	/// </summary>
	Layer00 = 0,
	Layer01,
	Layer02,
	Layer03,
	Layer04,
	Layer05,
	Layer06,
	Layer07,
	Layer08,
	Layer09,
	Layer10,
    Layer11,
    Layer12,
    Layer13,
    Layer14,
    Layer15,
    Layer16,
	LayerTop,
	LayerDebug,
	keepLayer,
};

/// @brief UI's ScrSize
public enum UIScrSize : int {
	/// <summary>
	/// Each value is an index, not a pixel width: (int)UIScrSize._1280 is 3, not 1280.
	/// </summary>
	_800 = 0,	
	_960,
	_1024,
	_1280,
	_1600,	
	_1920,
	_2048,
	_2560,
};

/// @brief ingame Delegate Link
public enum UI_Indicate : int { 
	/// <summary>
	/// The members run 0..3, with None as the default value.
	/// </summary>
	None = 0,
	CharDamage,
	BossDamage,
	MobDamage,
};

/// @brief Sound link
public enum UI_Sound : int { 
	/// <summary>
	/// None is -1, so default(UI_Sound), which is 0, is Message1 rather than None. None cannot be
	/// used directly as an array index.
	/// </summary>
	None = -1,
	Message1 = 0,
	Message2,
};

/// <summary>
/// Being a struct, a copy keeps the same delegate reference but has its own _order. In a default
/// instance _func is null, so invoking it unchecked throws NullReferenceException.
/// </summary>
public struct ScreenDrawType { 
    /// <summary>
    /// The callback receives two UnityEngine.Texture objects, one named screen and one named glow,
    /// and returns nothing.
    /// </summary>
    public delegate void ScreenDraw(UnityEngine.Texture screen, UnityEngine.Texture glow);
    
    public ScreenDraw _func;
    /// <summary>
    /// A plain float with no range enforced by the struct.
    /// </summary>
    public float _order;
};

// 몬스터 Action Type
// -- Action Type --
public enum actionType : int { 
	sleep,
	wander,
	defense1,
	defense2,
	attack,
	/// <summary>
	/// Only this explicit 10 breaks the implicit count. The members after it follow as 11..15, and
	/// _mobPathEnd is 16.
	/// </summary>
	path_sleep = 10,
	path_wander,
	path_defense1,
	path_defense2,
	path_attack,
	path_nextPath,
	/// <summary>
	/// One past the last path state: path_sleep up to here are the path states.
	/// </summary>
	_mobPathEnd
};
