/*
 * Holds the client's network and account state in a Unity component that is also the Photon peer
 * listener. A static _this handle and static status, tick and chat fields let other code reach it.
 * Outgoing operations go through wrappers that record reliable sends in a bounded list before
 * passing them to the current LitePeer, and CreateReconPeer replaces that peer with a fresh
 * connection while keeping the previous one in _reconPeer. Incoming chat text is split into lines,
 * kept in a capped shared list and forwarded to whichever chat window the current status shows.
 * Other members check room readiness and the master player, look up inventory items, pick drop
 * owners in turn, estimate server time between peer updates, and fetch a location string from two
 * web pages in coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System;
using System.Net.Mail;

using AssetBundles;
using System.Net.NetworkInformation;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class netPeer : MonoBehaviour, IPhotonPeerListener
{
	private const bool _pauseDisconnect = false;
	public const int _limitItemCount = 120;
	public const int _defCoinMaxCount = 6;
	public const int _defDSMaxCount	= 3;
	public const int _defIWMaxCount	= 5;
	public const int _defMPMaxCount	= 3;
	/// <summary>
	/// Periods in milliseconds: 10*60*1000 = 600000 (10 min), then 1800000 (30 min), 3600000 (60
	/// min) and 1800000 (30 min).
	/// </summary>
	public const int _make1CoinTime	= 10*60*1000;
	public const int _make1DSTime	= 30*60*1000;
	public const int _make1IWTime	= 60*60*1000;
	public const int _make1MPTime	= 30*60*1000;
	public const int _6hTime		= 6*60*60*1000;
	/// <summary>
	/// 86400000 ms (24 h) still fits in an int, whose maximum is about 2147 million, so these
	/// products do not overflow.
	/// </summary>
	public const int _dailyTime		= 24*60*60*1000;

	public const int _chatLineLimit	= 50;

	
	private const int	_secondChannel			= 0;
	/// <summary>
	/// 100 ms and 0.1 s are the same interval, kept once in each unit.
	/// </summary>
	private const int	_threadUpdateTime		= 100;
	private const float	_threadUpdateDTime		= 0.1f;
	private const float	_heartBeatPeriodTime	= 10.0f;
	private const float	_lowUpdatePeriod		= 0.05f;
	private const int	_updatePeriod01			= 2;
	private const int	_updatePeriod02			= 4;
	private const int	_updatePeriod05			= 10;
	private const int	_updatePeriod20			= 40;

	private const float	_playerAliveUpdateTime	= 2.0f;
	/// <summary>
	/// The same 2-second period as the float above, in milliseconds.
	/// </summary>
	private const int	_playerAliveUpdateTimeMS= 2000;
	private const float	_retryConnectTime		= 5.0f;
	private const int	_pauseRetLobbyTime1		= 3*60000;	// 빠른 복귀를 위해 1분~3분
	private const int	_pauseRetLobbyTime2		= 3*60000;	// 빠른 복귀를 위해 1분~3분
	private const int	_pauseDisconnectTime	= 15*60000;	// 일정 시간 지나도 복귀하지 않으면 15분 뒤 접속 종료.
	private const float	_reconPeriod			= 1.50f;	// 재접속 시도 간격.

	private const float	_checkGameMasterUpdatePeriod	= 10.00f;
	private const float	_checkGameMasterCollectPeriod	= 1.00f;
	private const float	_advTErrorUpdatePeriod			= 1.50f;
	
	/// <summary>
	/// Notification id shared by SetPrepareAcidPush and CancelPrepareAcidPush, so a cancel reaches
	/// the notification that was scheduled.
	/// </summary>
	private const int	_acidPushID	= 10;

	public static bool			_multiPlayMatching;
	/// <summary>
	/// Static handle used by GetPeer and IsEnabled; while it is null they return null and false.
	/// </summary>
	public static netPeer		_this;
	public static bool			_prevAppPause;
	public static bool			_appPause;
	public static netPlayer		_localPlayer;

	public static int			_roomMasterID;
	public static int			_gameMasterID;
	
	public static int			_recvTimeMS;
	public static float			_fixedDeltaScaleTime;

	public static int			_serverTimeMS;
	public static int			_gameStartTimeMS;
	public static int			_sysTickCount;
	public static int			_prevTickCount;
	public static float			_deltaSysTick;
	
	public static int			_curCoinTime;
	public static int			_curDSTime;
	public static int			_curIWTime;
	public static int			_curMPTime;
	public static int			_daily1Time;
	public static int			_daily2Time;
	public static int			_daily3Time;
	public static int			_daily4Time;
	public static int			_daily5Time;

	public static float			_loadingTime;

	public static bool			_updateTick;
	public static bool			_updateTick01;
	public static bool			_updateTick02;
	public static bool			_updateTick05;
	public static bool			_updateTick20;
	
	public static float			_daltaUpdateTick;

	public static bool			_isGameStart;
	public static int			_msgPopupID;
	public static float			_appDeltaTime;
	
	public static int			_multiUseAcid;
	public static string 		_curPeerID;
	
	public static bool 			_inappPopup;

	Thread					_backgroundThread;
	bool					_setThreadExit;
	float					_heartBeatUpdateTime;

	
	bool					_leaveLoadLobby;
	bool					_pauseLobbyEscape;

	int						_saveServerTime		= 0;
	int						_saveSysTimeCount	= 0;
	int						_curBGTimeMS		= 0;
	int						_updateInc01		= 0;
	int						_updateInc02		= 0;
	int						_updateInc05		= 0;
	int						_updateInc20		= 0;

	/// <summary>
	/// After CreateReconPeer swaps the peers, this holds the peer that was live before the swap.
	/// </summary>
	LitePeer				_reconPeer;
	int						_reconTry;
	string					_serverIpPort;
	bool					_timeOutReconPauseFlag;
	float					_reconTime;
	int						_reconCount;
	
	int						_savePeerID			= -1;
	string					_saveID;

	public LitePeer			_peer { get; set; }

	public string			_serverAddress		= "203.0.113.10:5055";
	public bool 			_disable;
	public bool				_waitingNotification;
	bool					_disableFirstUpdate;

	int						_retryConnectCountOnException;
	float					_retryConnectTimeOnException;
	[NonSerializedAttribute]public bool		_isExceptionOnConnect;

	string					_serverApplication;
	public string			_version;
	public string			_versionMinor;
	public peerListener		_prefabPeer;
	peerListener			_peerObj;
	public ConnectionProtocol	_usedProtocol;
	[NonSerializedAttribute]public bool		_AlreadyDisconnectPopup;

	/// <summary>
	/// Builds a new listener object and LitePeer, starts its connection, and then makes it the live
	/// _peer.
	/// </summary>
	void CreateReconPeer()
	{
		// Without a listener prefab nothing is created and _peer stays as it was.
		if(_prefabPeer==null) return;

		// Only one listener object is kept: the previous one is destroyed at once before a new one
		// is instantiated.
		if(_peerObj!=null) DestroyImmediate(_peerObj.gameObject);
		_peerObj= (peerListener)Instantiate(_prefabPeer);

		_reconPeer = new LitePeer(_peerObj, _usedProtocol);
		// Channel count and debug level are copied from the current _peer, so _peer must be
		// non-null here. The new peer times out after 12000 ms and pings every 3000 ms.
		_reconPeer.ChannelCount			= _peer.ChannelCount;
		_reconPeer.DisconnectTimeout	= 12000;
		_reconPeer.TimePingInterval		= 3000;
		_reconPeer.SentCountAllowance	= 3;
		_reconPeer.DebugOut				= _peer.DebugOut;
		_reconPeer.Connect(_serverIpPort, _serverApplication);
		_reconTry++;
		
		// The listener is pointed at the new peer before the swap, so callbacks reach the
		// connection that _peer now names while _reconPeer keeps the old one.
		_peerObj._peer	= _reconPeer;
		LitePeer temp	= _reconPeer;
		_reconPeer		= _peer;
		_peer			= temp;
	}

	public Dictionary<int, netPlayer> _players = new Dictionary<int, netPlayer>();
	bool _connectGameServer;

	float _lowUpdateTick;
	float _playerAliveAdvTime;
	float _retryConnectAdvTime	= float.MaxValue;

	int	_banPlayerID;

	bool				_showChatWin;
	float				_chatSendTime;
	string				_chatLastSend;
	int					_chatRepCount;
	float				_chatRepTime;
	float				_chatRecvShowTime;

	[NonSerializedAttribute]public bool	_lowMinorVersion;
	[NonSerializedAttribute]public string _uPage;
	[NonSerializedAttribute]public string _rPage;

	[NonSerializedAttribute]public int	_gameServerID;
	int					_setGameServerID;
	ClientStatus		_saveStatus;
	int					_saveChooseCharIdx;
	
	[NonSerializedAttribute]public float _serverVersoin;
	[NonSerializedAttribute]public float _serverVerminor;
	
	[NonSerializedAttribute]public string _country;
	[NonSerializedAttribute]public bool _runGetGeoIp;

	[NonSerializedAttribute]public byte	_location;
	[NonSerializedAttribute]public long	_gold;
	[NonSerializedAttribute]public int	_cash;
	[NonSerializedAttribute]public short _coin;
	[NonSerializedAttribute]public short _intoDS;
	[NonSerializedAttribute]public short _intoIW;
	[NonSerializedAttribute]public short _intoMP;
	[NonSerializedAttribute]public int	_install;
	[NonSerializedAttribute]public long	_creation_time;
	[NonSerializedAttribute]public long	_last_logout_time;
	[NonSerializedAttribute]public int	_exec_count;
	[NonSerializedAttribute]public byte	_tutorialStep;
	[NonSerializedAttribute]public byte	_tutorialClass;
	[NonSerializedAttribute]public byte	_eventId;
	[NonSerializedAttribute]public byte _setEventId;
	[NonSerializedAttribute]public byte	_daily_gift;
	[NonSerializedAttribute]public string _purchase_failed;
	
	[NonSerializedAttribute]public int	_gameKey;
	[NonSerializedAttribute]public byte	_resultLogin;
	
	[NonSerializedAttribute]public bool	_sendGameStart;
	[NonSerializedAttribute]public bool	_isStageAllLoad;
	[NonSerializedAttribute]public int[]	_actorIdInStage;
	[NonSerializedAttribute]public int[]	_otherIdInStage;
	/// <summary>
	/// Starts as an empty array, not null. IsMasterClientPlayer therefore reports no master in
	/// network play until actor ids are filled in.
	/// </summary>
	[NonSerializedAttribute]public int[]	_actorIdInGame = new int[0];

	[NonSerializedAttribute]public int	_matchingGameCount;
	[NonSerializedAttribute]public float	_matchingGameTraffic;

	[NonSerializedAttribute]public string	_gameName;

	public static bool	_soloPlay = true;
	public static int	_soloGamePlayMode = 0;
	// _soloGamePlayMode: NORMAL is the network play (0), see GameMode.
	public enum SOLO_GAME_PLAY_MODE { NORMAL = 0 };
	// Actor id of a local player made before a room gives one: actor 1, as in a solo stage.
	public enum _s_netInstanticeType { AG = 1 };
	public static bool _showStatus = false;
	public static ClientStatus		_status = ClientStatus._disconnected;
	public static string	_lobbyName		=	"lobby";		// 로비 이름
	public static string 	_matchingRoom	= 	"hidden";								// 매칭되면서 진입할 방
	public static short[]	_userIdx		= new short[4];
	/// <summary>
	/// Shared by every instance and trimmed by AddChat to _chatLineLimit (50) lines, dropping the
	/// oldest first.
	/// </summary>
	public static List<chatData> _listChat = new List<chatData>();
	int _dropDistActor = -1;
	float _appStTime = float.MaxValue;

	[NonSerializedAttribute]public List<int>	_deathBeforeCreate;
	List<int>	_groupIDBeforeCreate;
	List<int>	_eventFlagBeforeCreate;
	List<Hashtable>	_objActionBeforeStart;
	List<Hashtable>	_objEventActionBeforeStart;

	[NonSerializedAttribute]public int _resultRewardCur = 0;
	[NonSerializedAttribute]public int _resultRewardGold = 0;
	[NonSerializedAttribute]public int _resultRewardCash = 0;
	[NonSerializedAttribute]public int _resultRewardCoin = 0;
	[NonSerializedAttribute]public int _resultRewardSkillPoint = 0;
	[NonSerializedAttribute]public int _resultRewardHonor = 0;
	[NonSerializedAttribute]public int _resultRewardDS = 0;
	[NonSerializedAttribute]public int _resultRewardIW = 0;
	[NonSerializedAttribute]public int _resultRewardMP = 0;
	[NonSerializedAttribute]public int _resultRewardCount = int.MinValue; // 보상 개수 보너스	(드랍아이템 소진)
	[NonSerializedAttribute]public int _resultRewardType = -1; // 보상 타입, 0~5(장비), Equip, 6(구매), 7(문양), 23(지옥 스킨), 24(디자인), 25(인연 춤), 26(인연 도구), 27(인연 의상)
	[NonSerializedAttribute]public List<itemData> _resultRewardItem = new List<itemData>();
	
	[NonSerializedAttribute]public int				_chooseCharIdx = -1;
	[NonSerializedAttribute]public List<charData>	_listCharData = new List<charData>();
	[NonSerializedAttribute]public List<itemData>	_listItemData = new List<itemData>();
	[NonSerializedAttribute]public List<missionData>	_listMissionData = new List<missionData>();
	[NonSerializedAttribute]public List<itemData>	_diceItem = new List<itemData>();
	[NonSerializedAttribute]public List<itemData>	_pickItem = new List<itemData>();

	[NonSerializedAttribute]public List<rankData>	_listRank1Data = new List<rankData>();
	[NonSerializedAttribute]public List<rankData>	_listRank2Data = new List<rankData>();

	[NonSerializedAttribute]public int				_myRank1;
	[NonSerializedAttribute]public int				_myRank2;
	[NonSerializedAttribute]public int				_reqMyRank;
	[NonSerializedAttribute]public int				_reqRank1List;
	[NonSerializedAttribute]public int				_reqRank2List;

	[NonSerializedAttribute]public List<itemData>	_gachaRewardItem = new List<itemData>();

	[NonSerializedAttribute]public bool	_readyBtn;
	public List<gameRoomStat>	_gameRoomList = new List<gameRoomStat>();

	[NonSerializedAttribute]public int	_curZoneProtoID;
	[NonSerializedAttribute]public int	_prevZoneProtoID;
	[NonSerializedAttribute]public int	_saveFirstZoneProtoID;

	[NonSerializedAttribute]public bool	_sceneLoad_EndGame;
	[NonSerializedAttribute]public int	_sceneLoad_LeaveGameRoom_JoingLobby;
	
	ExitGames.Client.Photon.Hashtable	_actorProperties = new ExitGames.Client.Photon.Hashtable();
	[NonSerializedAttribute]public int			_charNum;
	int							_charCur;
	int							_createChar_curItem;
	int							_createChar_numItem;
	int							_login_curItem;
	int							_login_numItem;
	float						_charCreateTime;
	[NonSerializedAttribute]public bool 		_init;
	[NonSerializedAttribute]public int			_rndSeed=0;
	[NonSerializedAttribute]public int			_getGold;
	[NonSerializedAttribute]public int			_getExp;
	[NonSerializedAttribute]public int			_resultScore;
	[NonSerializedAttribute]public int			_resultHonor;
	[NonSerializedAttribute]public int			_resultPlayTime;
	[NonSerializedAttribute]public bool			_statUpdate;

	[NonSerializedAttribute]public bool			_resultGathering;

	[NonSerializedAttribute]public float			_skillLearnShowTime;
	itemData									_skillLearnItem;
	itemData									_upgDeleteItem;
	[NonSerializedAttribute]public bool			_immGacha;
	[NonSerializedAttribute]public int			_gachaCur;
	[NonSerializedAttribute]public int			_gachaCount;


	[NonSerializedAttribute]public string		_accountID = string.Empty;
	[NonSerializedAttribute]public string		_accountPW = string.Empty;
	
	float						_checkGameMasterUpdateTime;
	float						_checkGameMasterCollectTime;
	byte						_checkGameMasterUpdateTick;
	float						_advTErrorUpdateTime;
	
	bool						_immStartSolo;
	public int					_debugTutorialZoneEntry;
	
	public bool					_debugQuickJoin	= false;
	public int					_debugQuickStep	= 0;
	
	public int					_debugRoomZoneID;

	public string				_debugLoginIDPW		= string.Empty;
	
	public string				_debugRoomName		= "개발테스트-접속금지";

	public string				_debugRoomPassword	= string.Empty;

	public int					_debugChooseCharIdx;
	
	[NonSerialized]public int	_setStartFromGame;
	[NonSerializedAttribute]public fadeWin			_fadeOutLoadGame;

	int	_firstUpdate = 1;

	Vector3 pos_;

	bool _isPrepareAcidPush;
	int _penaltyCount;
	/// <summary>
	/// Log of reliable sends made through the Op wrappers. The wrappers trim it before adding, so
	/// it never holds more than 65 entries.
	/// </summary>
	List<regSendReliable> _listRegSend = new List<regSendReliable>();
	
	/// <summary>
	/// Splits the text on newlines and stores each line as its own chat entry, then pushes that
	/// entry to whichever chat view the current status shows.
	/// </summary>
	public void AddChat(chatType type, string chat, bool show = false)
	{
		// Null or empty text adds nothing, so no blank entry reaches the list or the windows.
		if(chat == null || chat.Length == 0)
			return;
		
		// Input "a\nb" becomes two entries of the same type, and each one is capped and routed
		// separately.
		string[] split = chat.Split('\n');
		foreach(string str in split)
		{
			// Removing before adding keeps the list at 50 lines: the 51st line pushes out the
			// oldest.
			if(_listChat.Count >= _chatLineLimit)
				_listChat.RemoveAt(0);

			chatData cdata = new chatData(type, str);
			
			if(_listChat != null) _listChat.Add(cdata);
			
			// In the lobby and in the room, lines go to the matching chat panel only while that
			// panel is shown. During game-data loading no panel is updated and _showChatWin is set
			// instead.
			if(_status == ClientStatus._inLobby)
			{
				// 최초 로비에 진입했을때 NetWork 로 채팅이 들어오는 경우도 있기 때문에 체크함.
				if(scene_lobby._this!=null && scene_lobby._this._chatLobby._frame.IsShow()!=0)
					scene_lobby._this._chatLobby.AddItemChat3(cdata);
			}
			else if(_status == ClientStatus._inGame1)
			{
				if(scene_lobby._this!=null && scene_lobby._this._chatGameRoom._frame.IsShow()!=0)
					scene_lobby._this._chatGameRoom.AddItemChat3(cdata);
			}
			else if( _status==ClientStatus._tryloadGameData || _status==ClientStatus._loadGameData)
			{
				_showChatWin=true;
			}

			// Show is passed through for every non-All type. For All it is passed only while
			// _chatRecvShowTime is still ahead of gu._time, and otherwise forced to false.
			if(chat_win._this != null)
				chat_win._this.AddItem(cdata, type != chatType.All || _chatRecvShowTime > gu._time ? show : false);
		}
	}

	/// <summary>
	/// Returns null when no instance exists, so callers must handle a missing peer.
	/// </summary>
	public static LitePeer GetPeer()
	{
		if(_this == null) return null;
		return _this._peer;
	}

	// 유틸
	
	public void Message(string m) // 메시지 콜백
	{
		// System text goes to the chat list with show set, and also to the Unity log.
		AddChat(chatType.System2, m, true);
		Debug.Log(m);
	}
	
	/// <summary>
	/// Photon debug output passed to this listener callback is discarded.
	/// </summary>
	public void DebugReturn(DebugLevel level, string m)
	{
	}

	// 외부에서 호출 가능한.

	public static bool IsEnabled()
	{
		// True only when an instance exists and its _disable flag is off.
		if(_this != null && !_this._disable)
			return true;
		
		return false;
	}
	
	public bool PeerIsEncryptionAvailable
	{
		get
		{
			if(_peer==null) return false;
			return _peer.IsEncryptionAvailable;
		}
	}
	
	public int PeerRoundTripTime
	{
		get
		{
			// -1 stands for "no peer", which a real round-trip time (0 or more) never equals.
			if(_peer == null) return -1;
			return _peer.RoundTripTime;
		}
	}
	
	public void Service()
	{
		// These three wrappers forward to the peer and do nothing, or return false, while _peer is
		// null.
		if(_peer!=null) _peer.Service();
	}
	
	public bool DispatchIncomingCmd()
	{
		if(_peer!=null) return _peer.DispatchIncomingCommands();
		return false;
	}
	
	public bool SendOutgoingCmd()
	{
		if(_peer!=null) return _peer.SendOutgoingCommands();
		return false;
	}

////////////////////////////////////////////////////////////////////////
///// C# 포팅
////////////////////////////////////////////////////////////////////////

	
	public bool OpJoin(string name, Dictionary<byte, object> customOpParameters = null, bool regSend = true)
	{
		// With regSend the join is recorded as kind 10. Without it, a reliable
		// GetLastRegisterResend operation carrying customOpParameters is sent before the join
		// itself.
		if(regSend)
		{
			// Drops the oldest record once more than 64 are held. For example, 65 records become
			// 64 and then 65 again after the add.
			if(_listRegSend.Count>64)
				_listRegSend.RemoveAt(0);
			_listRegSend.Add(new regSendReliable(10, name));
		}
		else
			_peer.OpCustom((byte)gConst._opCode.GetLastRegisterResend, customOpParameters, true);
		
		return _peer.OpJoin(name);
	}
	
	/// <summary>
	/// Same pattern as OpJoin: the leave is recorded as kind 11, or the resend request is sent
	/// first when regSend is false.
	/// </summary>
	public bool OpLeave(Dictionary<byte, object> customOpParameters = null, bool regSend = true)
	{
		if(regSend)
		{
			if(_listRegSend.Count>64)
				_listRegSend.RemoveAt(0);
			_listRegSend.Add(new regSendReliable(11, null));
		}
		else
			_peer.OpCustom((byte)gConst._opCode.GetLastRegisterResend, customOpParameters, true);
		
		return _peer.OpLeave();
	}
	
	/// <summary>
	/// Records only reliable custom operations, as kind 1. Unreliable sends are passed to the peer
	/// without a record.
	/// </summary>
	public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, bool regSend = true)
	{
		if(regSend && sendReliable)
		{
			if(_listRegSend.Count>64)
				_listRegSend.RemoveAt(0);
			// A null parameter table is replaced so that the record and the send share one
			// non-null dictionary.
			if(customOpParameters==null) customOpParameters = new Dictionary<byte, object>();
			_listRegSend.Add(new regSendReliable(1, customOpCode, customOpParameters));
		}
		
		return _peer.OpCustom(customOpCode, customOpParameters, sendReliable);
	}

	/// <summary>
	/// Broadcast event recorded as kind 2 with ReceiverGroup.All. The raise-event overloads differ
	/// only in the record kind and the target fields they store.
	/// </summary>
	public bool OpRaiseEvent(byte eventCode,Hashtable customEventContent,bool sendReliable,byte channelId, bool regSend = true)
	{
		if(regSend && sendReliable)
		{
			if(_listRegSend.Count>64)
				_listRegSend.RemoveAt(0);
			// As in OpCustom, the replacement only happens when a record is made; otherwise null
			// goes straight to the peer.
			if(customEventContent==null) customEventContent = new Hashtable();
			_listRegSend.Add(new regSendReliable(2, eventCode, customEventContent, ReceiverGroup.All, null));
		}
		
		return _peer.OpRaiseEvent(eventCode,customEventContent,sendReliable,channelId);
	}
	
	/// <summary>
	/// Targeted event recorded as kind 3, storing the actor list. The receiver group in the record
	/// is still All.
	/// </summary>
	public bool OpRaiseEvent(byte eventCode,Hashtable customEventContent,bool sendReliable,byte channelId,int[] targetActors, bool regSend = true)
	{
		if(regSend && sendReliable)
		{
			if(_listRegSend.Count>64)
				_listRegSend.RemoveAt(0);
			if(customEventContent==null) customEventContent = new Hashtable();
			_listRegSend.Add(new regSendReliable(3, eventCode, customEventContent, ReceiverGroup.All, targetActors));
		}
		
		return _peer.OpRaiseEvent(eventCode,customEventContent,sendReliable,channelId,targetActors);
	}
	
	/// <summary>
	/// Records kind 4 with the given receivers. The cache option is passed to the peer but not
	/// stored in the record.
	/// </summary>
	public bool OpRaiseEvent(byte eventCode,Hashtable customEventContent,bool sendReliable,byte channelId,EventCaching cache, ReceiverGroup receivers, bool regSend = true)
	{
		if(regSend && sendReliable)
		{
			if(_listRegSend.Count>64)
				_listRegSend.RemoveAt(0);
			if(customEventContent==null) customEventContent = new Hashtable();
			_listRegSend.Add(new regSendReliable(4, eventCode, customEventContent, receivers, null));
		}
		
		return _peer.OpRaiseEvent(eventCode,customEventContent,sendReliable,channelId,cache,receivers);
	}
	
	/// <summary>
	/// Forwards with DoNotCache, so these sends are also recorded as kind 4.
	/// </summary>
	public bool OpRaiseEvent(byte eventCode,Hashtable customEventContent,bool sendReliable,byte channelId,ReceiverGroup receivers, bool regSend = true)
	{
		return OpRaiseEvent(eventCode,customEventContent,sendReliable,channelId,EventCaching.DoNotCache,receivers,regSend);
	}
	
	/// <summary>
	/// True only while the status is _inGame1 or _inGame2. Solo play counts any player as master.
	/// Otherwise a player is master only when its id equals _roomMasterID.
	/// </summary>
	public bool IsMasterClientPlayer(netPlayer p = null)
	{
		if(_status!=ClientStatus._inGame1 && _status!=ClientStatus._inGame2)
			return false;
		
		// 이 상태는 룸마스터 싱글 에게만 맡겨진 상태이기에 항상 마스터
		if(_soloPlay)
			return true;
		// A null argument means the local player. If _localPlayer is also null, the result is
		// false.
		if(p==null) p = _localPlayer;
		if(_actorIdInGame==null || _actorIdInGame.Length<1)
			return false;
		
		if(p!=null && p._id==_roomMasterID)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Counts players that are master or ready and not paused, and succeeds once that count reaches
	/// the player total. An empty _players returns true (0 &gt;= 0). The room master counts as
	/// ready even while paused.
	/// </summary>
	public bool IsPlayersGameReady()
	{
		int readyTotal = 0;

		foreach(netPlayer player in _players.Values)
		{
			if(IsMasterClientPlayer(player) || (player._readyGame && !player._appPause))
				readyTotal++;
		}
		
		if(readyTotal >= _players.Count)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Unlike the game-ready check, no player is exempt. One paused player, or one without a
	/// selected reward item, makes this false, while an empty room returns true.
	/// </summary>
	public bool IsPlayersRewardItem()
	{
		int ready = 0;
		foreach(netPlayer player in _players.Values)
		{
			if(player._selRewardItem && !player._appPause)
				ready++;
		}
		
		if(ready >= _players.Count)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Returns null when no character is chosen (-1) or the list is empty. Otherwise the index is
	/// used directly.
	/// </summary>
	public charData GetCurCharData()
	{
		if(_chooseCharIdx==-1 || _listCharData==null || _listCharData.Count==0) return null;
		return _listCharData[_chooseCharIdx];
	}
		
	/// <summary>
	/// Looks up the actor's entry by id and casts it to a Hashtable.
	/// </summary>
	public Hashtable GetActorProperty(int id)
	{
		if(_actorProperties != null)
			return (Hashtable)_actorProperties[id];
		
		return null;
	}

	// 유틸
	public itemData GetItem(long id, bool parent = true)
	{
		if(id == 0)
			return null;

		foreach(itemData item in _listItemData)
		{
			if(item._itemID == id)
				return (!parent || item._parent == null) ? item : item._parent;
		}

		return null;
	}
	
	/// <summary>
	/// Like GetItem, but also requires the item type to share at least one bit with the type mask.
	/// For example, mask 3 accepts types with bit 0 or bit 1 set. It returns the id, or 0 when
	/// nothing matches.
	/// </summary>
	public long GetItemID(long id, bool parent, int type)
	{
		if(id == 0)
			return 0;

		foreach(itemData item in _listItemData)
		{
			if(item._itemID == id && ((int)item._proto._itemType & type) != 0)
				return (!parent || item._parent == null) ? item._itemID : item._parent._itemID;
		}

		return 0;
	}

	/// <summary>
	/// Same match as GetItemID with the added rule that _count must be above zero, so entries with
	/// no count left are skipped.
	/// </summary>
	public long GetItemID2(long id, bool parent, int type)
	{
		if(id == 0)
			return 0;

		foreach(itemData item in _listItemData)
		{
			if(item._itemID == id && item._count > 0 && ((int)item._proto._itemType & type) != 0)
				return (!parent || item._parent == null) ? item._itemID : item._parent._itemID;
		}

		return 0;
	}
	
	/// <summary>
	/// Hands out drops in turn among stage actors. The cursor persists between calls, so each call
	/// starts one past the previous owner and returns the first actor whose character
	/// SceneGame.GetChar finds.
	/// </summary>
	int DropItemDistributeActor()
	{
		int tryUpdate = 0;
		// With three actors and the cursor at 2, the next call wraps to 0 before testing. An empty
		// array skips the loop and returns 0.
		int tryMax = _actorIdInStage.Length;
		_dropDistActor++;
		if(_dropDistActor >= tryMax)
			_dropDistActor = 0;
		
		while(tryUpdate < tryMax)
		{
			if(SceneGame.GetChar(_actorIdInStage[_dropDistActor]))
				return _actorIdInStage[_dropDistActor];
			
			// After tryMax failed tests, every actor has been checked once, and the result 0 means
			// no owner was found.
			tryUpdate++;
			_dropDistActor++;
			if(_dropDistActor >= tryMax)
				_dropDistActor = 0;
		}
		
		return 0;
	}

	/// <summary>
	/// Returns the registration id held by the messaging service singleton.
	/// </summary>
	string GCM_RegID()
	{
		return SA_Singleton< GoogleCloudMessageService >.Instance.registrationId; ;
	}

	/// <summary>
	/// Coroutine that downloads a web page and cuts a country code, country and city out of its
	/// HTML by searching for fixed text markers. _runGetGeoIp stays set while it runs.
	/// </summary>
	public IEnumerator getGeoIP()
	{
		_runGetGeoIp = true;
		string code = "Unknown";
		string country = code;
		WWW www = new WWW("https://geoiptool.com/en/");
		float time = 0;
		// Waits at most about 30 seconds, counted with the UI delta time. A timed-out request is
		// not parsed but is still disposed.
		while (!www.isDone)
		{
			if (time > 30f)
			{
				break;
			}
			time += gu._uiDeltaTime;
			yield return null;
		}

		string city = null;
		if (www.isDone && www.error == null)
		{
			// Set for any download that completed without error, even if none of the markers are
			// found later.
			SaveData._country = true;

			string s10 = "<span>";
			string s11 = "</span>";
			string s12 = "Country Code:</span>";
			string s20 = "</div>";
			string s21 = "<div>Country: ";
			string s22 = "<div>City: ";
			int i = www.text.IndexOf(s12);
			if (i != -1)
			{
				i += s12.Length;
				i = www.text.IndexOf(s10, i);
				if (i != -1)
				{
					i += s10.Length;
					int j = www.text.IndexOf(s11, i);
					if (j != -1)
					{
						// Keeps the text between the span tags only up to its first space, then
						// trims the spaces at both ends.
						code = new string(www.text.ToCharArray(), i, j - i);
						j = code.IndexOf(' ');
						if (j != -1)
							code = new string(code.ToCharArray(), 0, j);
						code = gu.CutStringLRSpace(code);

						// The country and city are read only when the country code was found, and
						// the city only when the country was found.
						i = www.text.IndexOf( s21);
						if (i != -1)
						{
							i += s21.Length;
							j = www.text.IndexOf( s20, i);
							if (j != -1)
							{
								country = new string(www.text.ToCharArray(), i, j - i);
								country = gu.CutStringLRSpace(country);

								i = www.text.IndexOf( s22);
								if (i != -1)
								{
									i += s22.Length;
									j = www.text.IndexOf( s20, i);
									if (j != -1)
									{
										city = new string(www.text.ToCharArray(), i, j - i);
										city = gu.CutStringLRSpace(city);
									}
								}
							}
						}
					}
				}
			}
			if (city != null)
			{
				// A city longer than 20 characters keeps its first 20 followed by "...". The
				// result reads "CODE : city city - country".
				if (city.Length > 20)
					city = new string(city.ToCharArray(), 0, 20) + "...";

				country = city + " city - " + country;
			}
			_country = code + " : " + country;
		}
		www.Dispose();
		_runGetGeoIp = false;

		// Falls back to the second page when no result was stored. A parse with no markers still
		// stores "Unknown : Unknown" (17 characters), which does not trigger the fallback.
		if (_country==null || _country.Length<8)
			StartCoroutine(getGeoIP2());

	}

	/// <summary>
	/// Second page parser, with the same timeout, flag and string format as getGeoIP. It has no
	/// further fallback.
	/// </summary>
	public IEnumerator getGeoIP2()
	{
		_runGetGeoIp = true;
		string code = "Unknown";
		string country = code;
		WWW www = new WWW("https://www.iplocation.net/");
		float time = 0;
		while (!www.isDone)
		{
			if (time > 30f)
			{
				break;
			}
			time += gu._uiDeltaTime;
			yield return null;
		}

		string city = null;
		if (www.isDone && www.error == null)
		{
			SaveData._country = true;

			string s10 = "</td><td>";
			string s11 = "<";
			string s12 = "<img src=";
			string s13 = ".";
			int i = www.text.IndexOf(s10);
			if (i != -1)
			{
				i += s10.Length;
				int j = www.text.IndexOf(s11, i);
				if (j != -1)
				{
					// The country is the first table cell's text up to the next "<".
					country = new string(www.text.ToCharArray(), i, j - i);
					country = gu.CutStringLRSpace(country);

					// The code is taken from the first image source after that cell, up to the
					// next dot and after its last slash, then upper-cased. For example, "/img/us"
					// becomes "US".
					i = www.text.IndexOf(s12, i);
					if (i != -1)
					{
						i += s12.Length;
						int k = www.text.IndexOf(s13, i);
						if (k != -1)
						{
							code = new string(www.text.ToCharArray(), i, k - i);
							k = code.LastIndexOf( "/");
							if (k != -1)
							{
								k++;
								code = new string(code.ToCharArray(), k, code.Length - k);
								code = code.ToUpper();
							}
							code = gu.CutStringLRSpace(code);
						}
					}

					// The city is read from the cell that follows two more cell boundaries after
					// the country text.
					i = www.text.IndexOf(s10, j);
					if (i != -1)
					{
						i += s10.Length;
						i = www.text.IndexOf(s10, i);
						if (i != -1)
						{
							i += s10.Length;
							j = www.text.IndexOf(s11, i);
							if (j != -1)
							{
								city = new string(www.text.ToCharArray(), i, j - i);
								city = gu.CutStringLRSpace(city);
							}
						}
					}
				}
			}
			if (city != null)
			{
				if (city.Length > 20)
					city = new string(city.ToCharArray(), 0, 20) + "...";

				country = city + " city - " + country;
			}
			_country = code + " : " + country;
		}
		www.Dispose();
		_runGetGeoIp = false;
	}

	/// <summary>
	/// Uses the peer's server time when gu.Tick gives a nonzero value and stores it together with
	/// the current system tick. When the result is 0, or there is no peer, the time is extrapolated
	/// from that stored pair. For example, saved 5000 at tick 1000 and a current tick of 1300 give
	/// 5300.
	/// </summary>
	int GetServerTime()
	{
		int ret = gu.Tick(_peer!=null?_peer.ServerTimeInMilliSeconds:0);
		if(ret==0)
			ret = _saveServerTime+_sysTickCount-_saveSysTimeCount;
		else
		{
			_saveServerTime			= ret;
			_saveSysTimeCount		= _sysTickCount;
		}

		return ret;
	}

	/// <summary>
	/// Does nothing when the push option is off. Cancelling first clears the flag, so each call
	/// replaces any pending notification with a new one-hour (3600 s) one.
	/// </summary>
	public void SetPrepareAcidPush()
	{
		if(!SaveData._optPush) return;

		CancelPrepareAcidPush();

		if(!_isPrepareAcidPush)
		{
			_isPrepareAcidPush = true;

			if(SA_Singleton< AndroidNotificationManager >.Instance!=null)
				SA_Singleton< AndroidNotificationManager >.Instance.ScheduleLocalNotification(_acidPushID, LanguageManager.getText("localPush_1", true), UIManagerGame._this._s_title, 3600); // 1시간 3600
		}
	}
	
	/// <summary>
	/// imm cancels the notification even when the flag says none is pending.
	/// </summary>
	public void CancelPrepareAcidPush(bool imm = false)
	{
		if(!SaveData._optPush) return;

		if(imm ||_isPrepareAcidPush)
		{
			_isPrepareAcidPush = false;

			if(SA_Singleton< AndroidNotificationManager >.Instance!=null)
				SA_Singleton< AndroidNotificationManager >.Instance.CancelLocalNotification(_acidPushID);
		}
	}

	/// <summary>
	/// Reports an active shop event for the current character. Each tier reads a pair of bits in
	/// _eventId: 0x60 for level _updatePeriod20 (40) and above with evt 3, 0x18 for level 30 and
	/// above with evt 2, and 6 for level 1 and above with evt 1. evt 0 checks every tier.
	/// </summary>
	public bool IsShopEvent(int evt = 0) // 라지 디스카운트
	{
		charData cdata = GetCurCharData();

		if(cdata==null)
			return false;

		if(cdata==null || cdata._level >= _updatePeriod20)
		{
			if(evt==0 || evt==3)
			{
				// A nonzero id counts unless both bits of the pair are set. For example, _eventId
				// 0x20 at level 45 gives 0x20 & 0x60 = 0x20, not 0x60, so it returns true.
				if(_eventId!=0 && (_eventId & 0x60)!=0x60)
				{
					return true;
				}
			}
		}

		if(cdata==null || cdata._level >= 30)
		{
			if(evt==0 || evt==2)
			{
				if(_eventId!=0 && (_eventId & 0x18)!=0x18)
				{
					return true;
				}
			}
		}
		
		if(cdata==null || cdata._level >= 1)
		{
			if(evt==0 || evt==1)
			{
				if(_eventId!=0 && (_eventId & 6)!=6)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Looks up the item prototype by the stored _purchase_failed name and asks the server to
	/// create that item. It returns silently when the name or the prototype is missing.
	/// </summary>
	public void GetPurchaseFailed()
	{
		if (_this._purchase_failed == null)
			return;
		protoItem protoItem = gProto._this.GetProtoItem(_this._purchase_failed);
		if (protoItem == null)
			return;
		_this.SendCreateItem(protoItem._protoID);
	}

	/// <summary>
	/// When the store update with false reports true, shows the payment popup and returns true.
	/// Closing the popup runs GetConsumeFailed2.
	/// </summary>
	public bool GetConsumeFailed1()
	{
		if(googleBilling.UpdateStoreData(false))
		{
			UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_itemPayment", true, false
				, new messagePopup.CloseStartFunc(GetConsumeFailed2)
				, null, true, false, true, false);
			return true;
		}
		return false;
	}

	public void GetConsumeFailed2()
	{
		// Second store update, run by the payment popup when it closes.
		googleBilling.UpdateStoreData(true);
	}

	/// <summary>
	/// Acts only when _gachaCur has reached _gachaCount. It then runs the inventory lock button's
	/// gacha step if that window and button exist, and adds _gachaCount to the itemUse mission
	/// progress.
	/// </summary>
	public void ExecuteGachaWin()
	{
		if(_gachaCur == _gachaCount)
		{
			if(UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven._lockBtn != null)
				((gameInven_slot_btn)UIManagerGame._this._winGameInven._lockBtn).ExecuteGachaWin();

			missionData.MissionUpdate(missionType.itemUse, null, 0, _gachaCount, 0f, 0);
		}
	}
}
