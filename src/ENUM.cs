using UnityEngine;


public enum FadeType
{
	None = 0,	// 외부에서 파괴.

	// Up
	Alpha,		// 다른 Alpha값 설정에 영향을 적게 준다.
	IAlpha,

	LeftSlide,		// 좌우 변환.
	LeftSlide2,		

	RightSlide,
	RightSlide2,	
};


public enum BtnDrawType
{
	None=0,
	NotDraw,
	GUI,
	Mesh,
};

public enum DmgType
{
	None		= -1,
	Straight	= 0,
	Uppercut ,
	/// <summary>
	/// This member keeps its slot, so Left through ThrowFB hold the values 3 to 7. Removing it or
	/// reordering would renumber everything after it.
	/// </summary>
	Aerial_notWorking,	// 사용하지 않음, NPC와의 충돌체크를 할때 #포함할 것.
	Left,
	Right,
	Throw,				// 기술을 당함..
	ThrowF,				// .. 앞으로
	ThrowFB,			// .. 앞뒤로...
	Forward,			// pushed straight back, stiff as Left and Right
};

public enum HitType
{
	HitType_Def = 0,
	HitType_YInv,
	HitType_All,
};

public enum AttMoveType
{
	//속도.
	Dec		= -1	,
	Acc		=  1	,
	UnChange=  0	,
	Stop	=  2	,
	JumpY	=  3	,
	DmgFloat =  4	,	// 적들과 함께 허공에 뜨기..
	HS		=  5	,
	DecDamage	= 6 ,	// 데미지 체크와 함께 감속해 주세요..
	AniMove		= 7 ,	// 정한 지정 거리 만큼 이동...
	DecDmg		= 8 ,	// 데미지 체크 포함..
	//속도시간
	DecT		= 99 ,
	AccT		=101 ,
	UnChangeT	=100 ,
	HST			=105 ,
	AniMoveT	=107 ,
};


public enum BtnStat {
	BtnStat_N = 0,
	BtnStat_E,
	BtnStat_O,
	BtnStat_P1,
	BtnStat_P2,
	BtnStat_P3,
	BtnStat_R1,
	BtnStat_R2,
	BtnStat_D,
};


/// <summary>
/// Members 0 to 31 are layer indices and must match the layer list set in the Unity project; Unity
/// layers only run from 0 to 31.
/// </summary>
public enum ObjLayer
{
	Default = 0,
	TransparentFX = 1,
	IgnoreRaycast = 2,
	BuiltinLayer3 = 3,
	Water = 4,
	UI = 5,
	BuiltinLayer6 = 6,
	BuiltinLayer7 = 7,
	_ui = 8,
	_ign_all = 9,
	_char = 10,
	_obj = 11,
	_cbox_pathfind_wall = 12,
	_ign_char = 13,
	_select = 14,
	_cam_height = 15,
	_item = 16,
	_GUI = 17,
	_char_wall = 18,
	_ign_obj = 19,
	_cur_picking = 20,
	_die_area = 21,
	_around_color = 22,
	_obj_air = 23,
	_drag = 24,
	_foot_camDisableObj = 25,
	_movableStru		= 26,	//움직일 수 있는 sturucture obj.
	_waitingExclusive	= 27,	// 대기시간이 있는 동작중에 행동 못하게 하기 위한 충돌 레이어. / 다른몬스터의 coll_def에 있음.
	_upgradeRendering	= 28,
	_char_obj_wall	= 29,
	_coll_02 = 30,
	_coll_def = 31,
	/// <summary>
	/// Shares 31 with _coll_def, so converting 31 back to a name may give either member.
	/// </summary>
	_ed = 31,

	/// <summary>
	/// From here on the values fall outside 0 to 31, so none of them is a layer index and none can
	/// be assigned as a GameObject layer.
	/// </summary>
	_chkGround			= 69745665,	// 바닥체크용

	_movableGround		= 69210113,	// 움직이는 틀

	_airModeChkGround	= 67112961,	// 바닥체크용
	_navMeshStructure	= 67110913,	
	_footGround			= 100667393, // 발자국(충돌.
	_chkPicking			= -1610912273,
	_chkShadowCircle	= 102764545,
	_light				= -460755455,	
		// mesh오브젝트와 피킹하기.
	_attack				= -1064817663,
	_attackBullet		= -995607551,
};


/// <summary>
/// This is a struct, so reading it from a list or array gives a copy. Changing _order or _func on
/// that copy leaves the stored element unchanged.
/// </summary>
public struct GUIDrawType
{
	public delegate void GUIDraw();

	public GUIDraw _func;
	public int _order;
	public ObjLayer _layer;
}


/// <summary>
///	// 기본값 0은 라켓을 생성시킨 얼티메이트 Char.
/// </summary>
public enum InfectionType
{
	None = 0,
	InfectionSpd,
	InfectionHP,
	InfectionMP,
	Stun,
};

/// <summary>
/// Each member is a single bit starting at 1&lt;&lt;1, so no member has the value 1. There is no 0
/// member, so default(AttackType) is 0 and means no flag is set.
/// </summary>
public enum AttackType
{
	Attack	 	= 1<<1,
	Jump		= 1<<2,
	Fall		= 1<<3,
	Land_01		=1<<4,
	Land_02		=1<<5,
	GetItem		=1<<6,
	OpenDoor	=1<<7,
	SpeedUP		=1<<8,
	ClimbStEd	=1<<9,
	Not			= 1<<10,
	Skill		= 1 << 11,
	LevelUP		= 1 << 12,
	Action		= 1 << 13,
	/// <summary>
	/// The sum equals a bitwise OR only because each flag appears once. Here
	/// 2+4+64+128+256+512+1024+2048+4096+8192 = 16326, which leaves out Fall, Land_01 and Land_02.
	/// Adding a flag that is already included would carry into another bit.
	/// </summary>
	SendData	= Action+LevelUP+Skill+Not+ClimbStEd+SpeedUP+OpenDoor+GetItem+Jump+Attack,
	/// <summary>
	/// Works the same way: 4+8+16+32+64+128+256+512+2048+4096 = 7164, which leaves out Attack, Not
	/// and Action.
	/// </summary>
	SkillNotUse	= LevelUP+Skill+ClimbStEd+SpeedUP+OpenDoor+GetItem+Land_02+Land_01+Fall+Jump,
	/// <summary>
	/// The attack and skill actions, the default type that attActionManager.FindAction looks for.
	/// </summary>
	AttDef_Skill	= Attack | Skill,
};


/// <summary>
/// 어택버튼의 종류. 상위 4비트만 사용.
/// 이닛설정할 때 프리팹에 설정 되어 있나 확인할 것.
/// </summary>
public enum AttackButton
{
	None = -1,
	Attack = 0,
	S01 = 1,
	Jump = 2,
	S02 = 3,
	S03 = 4,
	S04 = 5,
	S05 = 6,
	S06 = 7,
	S07 = 8,
	S08 = 9,
	S09 = 10,
	LCtrlKey = 11,
	Dash = 12,
	Back = 13,
	
	/// <summary>
	/// Num is the button count, 14, so new buttons go above it. The summary limits buttons to 4
	/// bits, so real buttons can only use 0 to 15.
	/// </summary>
	Num,
};

[System.Serializable]
public  enum MotionType
{
	WalkCycle,
	Grounded,
};

/// <summary>
/// Members are implicit 0 to 3 in cycle order: stance, lift, flight, land.
/// </summary>
public  enum LegCyclePhase {
	Stance,         //Full contact with ground
	Lift,           //Lifts up either on the spot or moving towards flight
	Flight,         //Completely in the air
	Land,           //Lands either on the spot or moving towards stance
}

public enum AppearEndEvent
{
	None		= 0,
	Kill,
	KillAll,
};
// 어떤 상황으로 몹이 Create / Kill 됬을 때 할 행동.
public enum AppearGroupEndEvent
{
	None = 0,
	KillGroup,
	KillAll,
	KillID,
	ChangeGroup,
	ChangeAll,
	ChangeID,
	GameFail,
	TriggerOn,
	TriggerOff,
	NextZone,
	NextZoneCountdown,
};

// Appear monster group이 성공으로 처리되는 방식.
public enum AppearGroupComplete
{	// 모든 그룹 성공시, 생성 조건 몹을 다 잡앗을 때. 자신의 몹들을 전부 잡아야 할 때,  클리어 한 번, ID Wait set..., clear와 즉시 실행.
	ClearAll = 0,
	Clear, 
	ClearID, 
	/// <summary>
	/// Undef1 and Undef2 reserve 3 and 4, which keeps Immediate at 5.
	/// </summary>
	Undef1, 
	Undef2, 
	Immediate,  // 즉시
	Clear_AreaClear,	// cleared, once no enemy is left in the stage
};


public enum ClientStatus
{
	/// <summary>
	/// Every value after _none is implicit, so inserting a member shifts all later values. New
	/// states belong at the end.
	/// </summary>
	_none = 0,
	_disconnected,
	_connectSuccess,
	_tryCreateAccount,
	_tryLogin,
	_accounCreate,
	_createAccountSuccess,
	_createAccountFailed,
	_loginSuccess,
	_loginFailed,
	_charList,
	_charCreate,
	_charDelete,
	_dummy01,
	_gameCreate,
	_tryCharList,
	_tryCreateChar,
	_createCharSuccess,
	_createCharFailed,
	_tryDeleteChar,
	_deleteCharSuccess,
	_deleteCharFailed,
	_tryChooseChar,
	_chooseCharSuccess,
	_tryJoinLobby,
	_inLobby,
	_tryCreateGame,
	_tryJoinGame,
	_inGame1,
	_inGame2,
	_tryloadGameData,
	_loadGameData,
	_tryLeaveGame,
	_oldVersion,
	_mapSelect,
	_gameTypeSelect,
	_goJoinLobby,
	_goMapSelect,
	_singleGameType,
	_gameDS,
	_gameIW,
};


/// <summary>
/// Values are implicit as well, so add new buttons at the end to keep the existing numbers.
/// </summary>
public enum LobbyBtnType
{
	_none = 0,
	_charChooseBtn_create,
	_charChooseBtn_delete,
	_leaveRoom,
	_singleplay,
	_multiplayLobby,
	_singleplayBack,
	_multiplay,
	_multiplayBack,
	_multiplayMatching,
	_singleGameType,
	_event,
	_accountToLogin,
	_noticeGame,
	_shop,
	_noticeJoin,
};


/// <summary>
/// The type is stored as a byte, so codes must be unique and between 0 and 255; _Join already takes
/// 255. These numbers are the server message codes, so changing one breaks agreement with the other
/// side, while listing order has no effect.
/// </summary>
public enum OpCode : byte
{
	_Error = 1,
	_Version = 2,
	_HeartBeat = 3,
	_GameServer = 4,
	_GameServerLogIn = 5,
	_GameServerLogOut = 6,
	_GameServerSetLogOut = 7,
	_GameServerFindUser = 8,
	_GameServerCreateItem = 14,
	_GameServerGiftSchedule = 15,
	_GameServerPushSchedule = 16,
	_GameServerUserBill = 9,
	_GameServerQuit = 10,
	_GameServerProtoReload = 70,
	_GameServerUpdateTimeReset = 75,
	_PushServerNotify = 17,
	_SendInc = 12,
	_Reconnect = 13,
	_SavePeer = 18,
	_ApplyPeer = 19,
	_Message = 20,
	_CreateAccount = 21,
	_Login = 22,
	_OUesrTryLogin1 = 23,
	_OUesrTryLogin2 = 24,
	_CreateChar = 25,
	_DeleteChar = 26,
	_CharNum = 27,
	_CharList = 28,
	_ChooseChar = 29,
	_CreateItem = 30,
	_DeleteItem = 31,
	_DisassembleItem = 32,
	_UpdateItem = 33,
	_SkillLevel = 34,
	_UpgradeItem = 35,
	_UseItem = 36,
	_ItemNum = 37,
	_ItemList = 38,
	_GetGold = 40,
	_RewardGold = 41,
	_RewardDice = 42,
	_CharAvatarEquip = 43,
	_CharQuickSlot = 44,
	_MissionValue = 45,
	_MissionComplete = 46,
	_ZoneComplete = 47,
	_GetCoin = 48,
	_GetIntoDS = 49,
	_GetIntoIW = 50,
	_GetIntoMP = 71,
	_GameStart = 51,
	_GameEnd = 52,
	_CharDeath = 53,
	_GameResult = 54,
	_Item_Pickup = 55,
	_CharInfoRebirth = 56,
	_Tutorial = 57,
	_Event = 58,
	_DailyGift = 59,
	_MyRank = 60,
	_Rank1 = 61,
	_Rank2 = 62,
	_Rank1EndList = 63,
	_Rank2EndList = 64,
	_ItemPurchase = 65,
	_Chat = 66,
	_AddPushID = 67,
	_DeletePushID = 68,
	_CouponEvent = 69,
	_InstallEvent = 72,
	_OtherCharStat = 73,
	_CharStat = 74,
	_CharDataReset = 200,
	_JoinFailed = 201,
	_Join = 255,
};


public enum GoogleGender
{
	Unknown= 0,
	Male = 1,
	Female = 2
}



/// <summary>
/// The weights rise with the value, from None 0 to Full 3, so inserting a member changes the
/// numbers that follow it.
/// </summary>
public enum DmgActionWeight
{
		None = 0,
		Min = 1,
		Half = 2,
		Full = 3,
};

public enum GPLogLevel
{
	VERBOSE = 0,
	INFO = 1,
	WARNING = 2,
	ERROR = 3
}

public enum GP_InvitationType
{
	INVITATION_TYPE_REAL_TIME = 0,
	INVITATION_TYPE_TURN_BASED = 1
}

public enum GP_RTM_MessageType
{
	Reliable = 0,
	Unreliable = 1
}

/// <summary>
/// The values match GP_RTM_MessageType, so a cast between the two keeps reliable as 0 and
/// unreliable as 1.
/// </summary>
public enum GP_RTM_PackageType
{
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GP_RTM_ParticipantStatus
{
	/* Value assigned to participants who have not been invited to the room. */
	STATUS_NOT_INVITED_YET = 0,	
	/* Value assigned to participants who have been invited to the room but have not responded yet. */
	STATUS_INVITED = 1,
	/* Value assigned to participnts who are connected to the room. */
	STATUS_JOINED = 2,
	/* Value assigned to participants who declined their invitations. */
	STATUS_DECLINED = 3,
	/* Value assigned to participants who left a room they may have previously joined. */
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,	
	/* Value assigned to participants who never joined a room they may have been matched into. */
	STATUS_UNRESPONSIVE = 6
}

public enum GP_RTM_RoomStatus
{
	/** Value indicating what variant a room has when no variant is
     * specified. */
    ROOM_VARIANT_DEFAULT = -1,
    /** Value indicating the room is still being set up. */
    ROOM_STATUS_INVITING = 0,
    /** Value indicating that other players are being auto-matched into this
     * room. */
    ROOM_STATUS_AUTO_MATCHING = 1,
    /** Value indicating that the room is currently being connected to other
     * participants (all players who accepted; if some did not, we move on to
     * the next room state). */
    ROOM_STATUS_CONNECTING = 2,
    /** Value indicating that the room is currently active (all participants
     * are connected to each other). */
    ROOM_STATUS_ACTIVE = 3,
}

 
public enum GP_TBM_MatchesSortOrder
{
	/* Matches with recent actions from new players are shown first. */
	SORT_ORDER_MOST_RECENT_FIRST = 0,	
	/* Show matches matching the criteria with an internal match score. */
	SORT_ORDER_SOCIAL_AGGREGATION = 1
}

public enum GP_TBM_MatchStatus
{
	/* The match is still auto-matching.  This better not happen. */
	MATCH_STATUS_AUTO_MATCHING = 0,	
	/* The match is active. */
	MATCH_STATUS_ACTIVE = 1,
	/* The match has completed. */
	MATCH_STATUS_COMPLETE = 2,
	/* The match has expired. */
	MATCH_STATUS_EXPIRED = 3,
	/* The match was canceled by one of the participants. */
	MATCH_STATUS_CANCELED = 4
}

public enum GP_TBM_MatchTurnStatus
{
	MATCH_TURN_STATUS_INVITED = 0,	
    /* This is your move. */
	MATCH_TURN_STATUS_MY_TURN = 1,
    /* This is an opponent's move. */
	MATCH_TURN_STATUS_THEIR_TURN = 2,	
    /* The match is complete (you won, lost, or tied). */
	MATCH_TURN_STATUS_COMPLETE = 3
}

/// <summary>
/// Values start at 1, so 0 is not a quest state.
/// </summary>
public enum GP_QuestState
{
	/* Value for an event that hasn't started yet. */
	STATE_UPCOMING = 1,	
	/* Value for an open quest (unaccepted, but is open). */
	STATE_OPEN = 2,
	/* Value for a quest that has been accepted. */
	STATE_ACCEPTED = 3,
	/* Value for a quest that has been completed. */
	STATE_COMPLETED = 4,
	/* Value for a quest who's time has expired. */
	STATE_EXPIRED = 5,
	/* Value for a quest that has failed to be completed. */
	STATE_FAILED = 6
}

public enum GP_QuestSortOrder
{
	/* Sort order when grouping quests by most recently updated, most recent first. */
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,	
	/* Sort order when grouping quests by ending time, soonest first. */
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

public enum GPAchievementState
{
	/* Value for an unlocked achievement. */
	STATE_UNLOCKED = 0,	
	/* Value for a revealed but locked achievement. */
	STATE_REVEALED = 1,	
	/* Value for hidden, but locked, achievement. */
	STATE_HIDDEN = 2
}


public enum GPAchievementType
{
	/* Standard achievement. */
	TYPE_STANDARD = 0,	
	/* Incremental achievement. */
	TYPE_INCREMENTAL = 1
}

/// <summary>
/// There is no 0 member, so an unset field holds a value with no name.
/// </summary>
public enum GPGameRequestType
{
	/* Value indicating a gift-type game request. */
	TYPE_GIFT = 1,
	/* Value indicating a wish-type game request. */
	TYPE_WISH = 2
}

public enum GP_AppStateStatusCodes
{	
	/* Indicates that the call succeeded, including if the application 
     * is attempt to read a non-existent key. */
    STATUS_OK = 0,
    /* Status code indicating an error inside the service (network or server error).*/
    STATUS_INTERNAL_ERROR = 1,
    /* Status code indicating that the request must be reconnected to the 
     * service before continuing. */
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    /* Status code indicating that a network error occurred and the data returned
     * may be stale and/or the uploads will be delayed.  */
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    /* Status code indicating that a network error occurred and the data
     * returned is not up to date and uploads are discarded.*/
    STATUS_NETWORK_ERROR_NO_DATA = 4,
    /* Status code indicating a network error occurred, but the operation was
     * queued and will be retried. */
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
    /* Status code indicating a network error occurred and the operation
     * was not queued because the queue was full; uploads will be discarded. */
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
    /* Status code indicating that a developer error (such as invalid data)
     * has occurred that lead to the failure. */
    STATUS_DEVELOPER_ERROR = 7,
    /* wait() was interrupted before manager connection result was ready. */
    STATUS_INTERRUPTED = 14,
    /* wait() timed out before manager connection result was ready. */
    STATUS_TIMEOUT = 15,
    /* The user is attempting to write a version that is already out of date (for example,
     * if the state key has been modified by another client).  */
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
    /* The user is attempting to write data that exceeds the per-key size limit. */
    STATUS_WRITE_SIZE_EXCEEDED = 2001,
    /* The user tried to modify an unknown (unused) state key. */
    STATUS_STATE_KEY_NOT_FOUND = 2002,
    /* The user can not create new state keys; they are limited to
     * <code>StateKeyLimit</code> by the Google Play game services backend. */
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

public enum GP_GamesActivityResultCodes
{
	/* Standard activity result: operation succeeded.  */
	RESULT_OK = -1,
	/* Standard activity result: operation canceled.  */
	RESULT_CANCELED = 0,
	/* Start of user-defined activity results.  */
	RESULT_FIRST_USER = 1,
	/* Request failed because the auth service wants to connect to the auth service before continuing
     * (call GoogleApiClient.connect() and then try again). */
    RESULT_RECONNECT_REQUIRED = 10001,
    /* Request failed because the user could not be successfully signed-in. */
    RESULT_SIGN_IN_FAILED = 10002,
    /* Request failed because the auth service considered the request not licensed for this user. */
    RESULT_LICENSE_FAILED = 10003,
    /* Request failed because of an application configuration issue; check the logs for more details. */
    RESULT_APP_MISCONFIGURED = 10004,
    /* Request failed because the user left with the room. */
    RESULT_LEFT_ROOM = 10005,
    /* Request failed because of a network error. */
    RESULT_NETWORK_FAILURE = 10006,
    /* Request failed because the service failed to send the request. */
    RESULT_SEND_REQUEST_FAILED = 10007,
    /* Request failed because you have already canceled the room (possibly in a different activity instance). */
    RESULT_INVALID_ROOM = 10008,
}


public enum GPConnectionState
{
	/* Value indicating that the Google API Client is not correctly configured. */
	STATE_UNCONFIGURED = 0,	
	/* Value indicating that the client is in the process of disconnecting. */
	STATE_DISCONNECTED = 1,
	/* Value indicating that the client is in the process of connecting. */
	STATE_CONNECTING = 2,
	/* Value indicating that the client is connected. */
	STATE_CONNECTED = 3
}


public enum GPCollectionType
{
	/* Collection type for public/global listings (e.g. "Public Listings"). */
	GLOBAL = 0,		
	/* Collection type for friend-centred listings (e.g. "Friends' Listings"). */
	FRIENDS = 1,	
}

/// <summary>
/// The members are declared in reverse value order. Value-based operations such as Enum.GetValues
/// or comparisons follow TODAY 0, WEEK 1, ALL_TIME 2.
/// </summary>
public enum GPBoardTimeSpan
{
	/* All Time Top Scores */
	ALL_TIME = 2,		
	/* Top Scores for week */
	WEEK =  1,	
	/* Top Scores for day */
	TODAY = 0,	
}

public enum AndroidCameraImageFormat {
	JPG = 0,
	PNG = 1,
}

// onActivityResult 결과 코드.
public enum AdroidActivityResultCodes {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
}


// 스토어 결재 성공/실패 이유
public enum GooglePurchaseState {
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2
}






public enum GADInAppResolution{
	RESOLUTION_SUCCESS = 0,
	RESOLUTION_FAILURE = 1,
	RESOLUTION_INVALID_PRODUCT = 2,
	RESOLUTION_CANCELLED = 3
}


/// <summary>
/// Values start at 1, so default(GADBannerSize) is 0 and is not a named size.
/// </summary>
public enum GADBannerSize
{
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
};

/// <summary>
/// An_plus buttone annotation.
/// </summary>
public enum AN_PlusBtnAnnotation
{
	ANNOTATION_NONE =0,
	ANNOTATION_BUBBLE =1,
	ANNOTATION_INLINE =2
}

/// <summary>
/// An_plus buttone size type.
/// </summary>
public enum AN_PlusBtnSize
{
	SIZE_SMALL =0,
	SIZE_MEDIUM =1,
	SIZE_TALL =2,
	SIZE_STANDARD =3
}


public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED,
}
