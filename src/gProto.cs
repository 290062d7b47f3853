/*
 * Holds the game's prototype tables, such as zones, mobs, items, missions, exp and level stats,
 * and exposes one shared instance through the static _this. Awake claims that instance, loads save
 * data, numbers the missions, builds the store list and the zone-select list. Start then picks the
 * language, accumulates exp totals, resolves atlas names, tunes the level tables, builds a
 * corrected HP table and deactivates the object. At runtime it keeps the current character's
 * avatar and item/skill inventories and mission lists, adds and removes section title rows, and
 * re-sorts and reloads UI windows when a call passes sort -1 or 1. The lookup methods scan arrays
 * linearly and return the first match or null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class gProto : MonoBehaviour
{
	/// <summary>
	/// Evaluates to 0.0625.
	/// </summary>
	public const float	_aniMoveDataSlice = 5f / 80f;

	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy only by the instance that holds it, so a
	/// duplicate component never replaces or clears it.
	/// </summary>
	public static gProto _this = null;

	/// <summary>
	/// Starts as Unknown so that SetLanguage can tell whether a saved choice was applied before it
	/// falls back to the system language.
	/// </summary>
	languageType _languageType = languageType.Unknown;

	/// <summary>
	/// When false, Init wipes the save data instead of loading it.
	/// </summary>
	bool _useSaveData = true;

	public protoPart[]	_protoPart;
	public protoZone[]	_protoZone;
	/// <summary>
	/// The DS and IW zone tables are searched by GetProtoZone only after _protoZone, so a level ID
	/// present in several tables resolves to the first table.
	/// </summary>
	public protoZone[]	_protoZoneDS;
	public protoZone[]	_protoZoneIW;


	public int		_zoneLimitLevel;

	[HideInInspector]
	public protoZone[]	_protoZoneSelect;
	public protoMob[]	_protoMob;
	public protoItem[]	_protoAvatar;
	public protoItem[]	_protoItem;
	public protoItem[]	_protoElectrum;
	public protoItem[]	_protoSkill;
	public protoItem[]	_protoSatellite;
	/// <summary>
	/// Sorted by _protoID in Awake, and each mission whose type is not none is given a 1-based
	/// sequential _id that GetProtoMission can search by.
	/// </summary>
	public protoMission[]	_protoMission;
	public int		_dsLimitLevel = 10;
	public int		_iwLimitLevel = 10;
	public int 		_raidLimitLevel = 10;
	public int 		_pvpLimitLevel = 10;
	/// <summary>
	/// Upper clamp for GetProtoExp and GetProtoLevel, so the exp and level tables need at least
	/// this many entries.
	/// </summary>
	public int 		_maxLevel = 60;

	public protoRItemA[]	_rItemArray;
	/// <summary>
	/// Reward tables selected by character class 1, 2 and 3 through GetProtoDS.
	/// </summary>
	public protoRewardDS[]	_protoRewardDS1;
	public protoRewardDS[]	_protoRewardDS2;
	public protoRewardDS[]	_protoRewardDS3;

	public int		_DSNeedCash = 2;
	public int		_DSContinueCash = 10;
	public int		_IWNeedCash = 3;
	public int		_IWContinueCash = 10;
	public int		_MPNeedCoin = 2;
	public int		_MPContinueCash = 3;

	/// <summary>
	/// Start fills _totalExp and _stExp cumulatively, and GetProtoExp indexes the array with
	/// level-1.
	/// </summary>
	public protoExp[]	_protoExp;

	/// <summary>
	/// Per-class stat tables for classes 1 and 2. In play mode Start lowers _baseMP from index 30
	/// onward.
	/// </summary>
	public protoLevel[]	_protoLevel1;
	public protoLevel[]	_protoLevel2;
	/// <summary>
	/// Source for _protoLevelCorr and served as is for classId 255. It must hold at least 80
	/// entries, because Start's HP correction writes indices up to 79 of the copy.
	/// </summary>
	public protoLevel[]	_protoLevelM;
	/// <summary>
	/// Built in Start from copies of _protoLevelM with raised HP, and served for classId 254.
	/// </summary>
	protoLevel[]		_protoLevelCorr;





	public int				_class1Gold;
	public int				_class1Cash;
	public int				_class2Gold;
	public int				_class2Cash;
	public int				_class3Gold;
	public int				_class3Cash;
	public int				_class4Gold;
	public int				_class4Cash;

	public int				_rewardNeedCash2;
	public int				_rewardNeedCash3;


	public continueNeedCash[]	_continueNeedCash;
	public sellStrTable			_sellStrTable;

	[HideInInspector]
	public List<itemData>	_storeItem = new List<itemData>();

	[HideInInspector]
	public List<itemData>	_avatarItem = new List<itemData>();

	[HideInInspector]
	public int			_avatarItemCount;

	[HideInInspector]
	public List<itemData>	_invenSkillItem = new List<itemData>();

	[HideInInspector]
	public int			_itemSkillCount;

	[HideInInspector]
	public List<missionData>_progressMission = new List<missionData>();

	[HideInInspector]
	public List<missionData>_completeMission = new List<missionData>();

	[HideInInspector]
	public AniMoveData[]	_objFootMove;


	public protoDailyGift[]	_protoDailyGift;




	/// <summary>
	/// Orders inventory entries by a computed key and then by tie-breakers. The key starts at the
	/// protoID, adds 10000 for supply boxes, and for avatar types adds a slot block (head 1000000,
	/// hair 1010000 and so on up to ring 1060000; weapon 2000000). Pieces for another class get
	/// class*100000 more. Example: a head piece with protoID 10100 scores 1010100; with class 2
	/// while the current character is class 1 it scores 1210100.
	/// </summary>
	int ItemSort( itemData a, itemData b )
	{
		int	protoIDA = a._protoID;
		int protoIDB = b._protoID;

		// Moves supply boxes 10000 later than other entries with nearby IDs, so they sort after
		// them.
		if( a._proto._itemType == itemType.supplyBox )
			protoIDA += 10000;
		if( b._proto._itemType == itemType.supplyBox )
			protoIDB += 10000;
		// Header rows 10001 and 12101 are title bars, which get no block offset below, so each
		// scores exactly the base of its block and sorts ahead of the items in its own section:
		// 10001 scores 1000000 (avatar parts), 12101 scores 2000000 (weapons).
		if( protoIDA == 10001 )
			protoIDA = 1000000;
		if( protoIDA == 12101 )
			protoIDA = 2000000;
		if( protoIDB == 10001 )
			protoIDB = 1000000;
		if( protoIDB == 12101 )
			protoIDB = 2000000;

		// The mask test matches any avatar flag. The slot chain below compares the type exactly,
		// so only a single-flag type gets a slot offset.
		if( (a._proto._itemType & ( itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing | itemType.avatarWep )) != 0 )
		{
			// The class offset applies only when a network peer and a current character exist.
			// Class 0 means any class, so such pieces are never pushed back.
			if( netPeer._this != null )
			{
				charData	curChar = netPeer._this.GetCurCharData();
				if( curChar != null && a._proto._class != 0 && a._proto._class != curChar._class )
					protoIDA += a._proto._class * 100000;
			}

			if( a._proto._itemType == itemType.avatarHed )
				protoIDA += 1000000;
			else if( a._proto._itemType == itemType.avatarHar )
				protoIDA += 1010000;
			else if( a._proto._itemType == itemType.avatarCot )
				protoIDA += 1020000;
			else if( a._proto._itemType == itemType.avatarPan )
				protoIDA += 1030000;
			else if( a._proto._itemType == itemType.avatarFot )
				protoIDA += 1040000;
			else if( a._proto._itemType == itemType.avatarGlv )
				protoIDA += 1050000;
			else if( a._proto._itemType == itemType.avatarRing )
				protoIDA += 1060000;
			else if( a._proto._itemType == itemType.avatarWep )
				protoIDA += 2000000;
		}

		if( (b._proto._itemType & ( itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing | itemType.avatarWep )) != 0 )
		{
			if( netPeer._this != null )
			{
				charData	curChar = netPeer._this.GetCurCharData();
				if( curChar != null && b._proto._class != 0 && b._proto._class != curChar._class )
					protoIDB += b._proto._class * 100000;
			}

			if( b._proto._itemType == itemType.avatarHed )
				protoIDB += 1000000;
			else if( b._proto._itemType == itemType.avatarHar )
				protoIDB += 1010000;
			else if( b._proto._itemType == itemType.avatarCot )
				protoIDB += 1020000;
			else if( b._proto._itemType == itemType.avatarPan )
				protoIDB += 1030000;
			else if( b._proto._itemType == itemType.avatarFot )
				protoIDB += 1040000;
			else if( b._proto._itemType == itemType.avatarGlv )
				protoIDB += 1050000;
			else if( b._proto._itemType == itemType.avatarRing )
				protoIDB += 1060000;
			else if( b._proto._itemType == itemType.avatarWep )
				protoIDB += 2000000;
		}

		// A lower key comes first. The later checks run only for equal keys, that is, for several
		// copies of the same prototype.
		if( protoIDA < protoIDB ) return -1;
		if( protoIDA > protoIDB ) return 1;

		// On equal keys, newer creation time and then newer update time come first, followed by
		// equipped entries, larger stacks and higher upgrade rate. The lower _innerID comes last
		// as the final tie-breaker.
		if( a._recvCreate > b._recvCreate ) return -1;
		if( a._recvCreate < b._recvCreate ) return 1;

		if( a._recvUpdate > b._recvUpdate ) return -1;
		if( a._recvUpdate < b._recvUpdate ) return 1;

		if( a._isEquip == true && b._isEquip == false ) return -1;
		if( a._isEquip == false && b._isEquip == true ) return 1;

		if( a._count > b._count ) return -1;
		if( a._count < b._count ) return 1;

		if( a._uprgadeRate > b._uprgadeRate ) return -1;
		if( a._uprgadeRate < b._uprgadeRate ) return 1;

		if( a._innerID < b._innerID ) return -1;
		if( a._innerID > b._innerID ) return 1;

		return 0;
	}

	/// <summary>
	/// Orders missions by completion state and then by ascending _protoID. State 2 is mapped to 0
	/// before comparing, so states {1, 2, 0} give keys {1, 0, 0}, and the 2 and 0 missions
	/// interleave by protoID ahead of the state-1 ones.
	/// </summary>
	int MissionSort( missionData a, missionData b )
	{
		int	isCompleteA = a._isComplete == 2 ? 0 : a._isComplete;
		int	isCompleteB = b._isComplete == 2 ? 0 : b._isComplete;

		if( isCompleteA < isCompleteB ) return -1;
		if( isCompleteA > isCompleteB ) return 1;

		if( a._protoID < b._protoID ) return -1;
		if( a._protoID > b._protoID ) return 1;

		return 0;
	}
	/// <summary>
	/// Non-generic comparer for Array.Sort on the protoMission array, ascending by _protoID. The
	/// casts throw if anything other than protoMission is compared.
	/// </summary>
	public class sortProtoMission : IComparer
	{
		int IComparer.Compare( object x, object y )
		{
			protoMission	a = (protoMission)x;
			protoMission	b = (protoMission)y;

			if( a._protoID < b._protoID ) return -1;
			if( a._protoID > b._protoID ) return 1;

			return 0;
		}
	}

	/// <summary>
	/// The saved language is stored one above the enum value, so 0 means none saved and a saved n
	/// selects enum value n-1. Without a saved value, a Korean system language selects Korean and
	/// everything else selects English. The language file is loaded for whatever was chosen.
	/// </summary>
	void SetLanguage()
	{
		if( SaveData._language != 0 )
			_languageType = (languageType)( SaveData._language - 1 );

		if( _languageType == languageType.Unknown )
		{
			if( Application.systemLanguage == SystemLanguage.Korean )
				_languageType = languageType.Korean;
			else if( Application.systemLanguage == SystemLanguage.English )
				_languageType = languageType.English;
			else
				_languageType = languageType.English;
		}

		LanguageManager.LoadLanguageFile( _languageType );
	}

	/// <summary>
	/// A second instance returns at once and leaves the existing singleton and its lists alone. The
	/// order matters: Init loads save data here, before Start's SetLanguage reads
	/// SaveData._language.
	/// </summary>
	void Awake()
	{
		if( _this != null )
			return;
		_this = this;
		option_win.GetSystemInfo();

		Init();

		// Keeps the prototype holder alive across scene loads. OnDestroy removes it from the same
		// persistent list.
		SceneBase.DontDestroyOnLoad( gameObject );

		_avatarItemCount = 0;
		_itemSkillCount = 0;

		// Sorting first makes the sequential _id follow protoID order. Example: protoIDs 5, 7
		// (type none) and 9 get _id 1, unchanged and 2.
		System.Array.Sort( _protoMission, new sortProtoMission() );
		int	protoSeq = 1;
		for( int i = 0; i < _protoMission.Length; i++ )
		{
			protoMission	proto_item = _protoMission[i];
			if( proto_item._missionType == missionType.none )
				continue;
			proto_item._id = protoSeq;
			++protoSeq;

			// A reward of 0 for class 2, 3 or 4 falls back to the class-1 reward, so later readers
			// never see 0 there unless class 1 is 0 too.
			if( proto_item._rewardClass2 == 0 )
				proto_item._rewardClass2 = proto_item._rewardClass1;
			if( proto_item._rewardClass3 == 0 )
				proto_item._rewardClass3 = proto_item._rewardClass1;
			if( proto_item._rewardClass4 == 0 )
				proto_item._rewardClass4 = proto_item._rewardClass1;
		}

		// Store order follows the table order _protoItem, _protoAvatar, _protoSkill,
		// _protoSatellite, _protoElectrum. The second constructor argument is true only for
		// titlebar-type prototypes.
		_storeItem.Clear();
		for( int i = 0; i < _protoItem.Length; i++ )
		{
			protoItem	proto_item = _protoItem[i];
			if( proto_item._regStore == false )
				continue;
			_storeItem.Add( new itemData( proto_item._protoID, proto_item._itemType == itemType.titlebar ? true : false ) );
		}
		for( int i = 0; i < _protoAvatar.Length; i++ )
		{
			protoItem	proto_item = _protoAvatar[i];
			if( proto_item._regStore == false )
				continue;
			_storeItem.Add( new itemData( proto_item._protoID, proto_item._itemType == itemType.titlebar ? true : false ) );
		}
		for( int i = 0; i < _protoSkill.Length; i++ )
		{
			protoItem	proto_item = _protoSkill[i];
			if( proto_item._regStore == false )
				continue;
			_storeItem.Add( new itemData( proto_item._protoID, proto_item._itemType == itemType.titlebar ? true : false ) );
		}
		for( int i = 0; i < _protoSatellite.Length; i++ )
		{
			protoItem	proto_item = _protoSatellite[i];
			if( proto_item._regStore == false )
				continue;
			_storeItem.Add( new itemData( proto_item._protoID, proto_item._itemType == itemType.titlebar ? true : false ) );
		}
		for( int i = 0; i < _protoElectrum.Length; i++ )
		{
			protoItem	proto_item = _protoElectrum[i];
			if( proto_item._regStore == false )
				continue;
			_storeItem.Add( new itemData( proto_item._protoID, proto_item._itemType == itemType.titlebar ? true : false ) );
		}

		// zone select
		int	count = 0;
		// The first pass only counts, so the array below can be allocated at its exact size before
		// the second pass fills it with the same filter.
		for( int i = 0; i < _protoZone.Length; i++ )
		{
			protoZone	proto = _protoZone[i];
			if( proto._zoneType == zoneType.none )
				continue;
			if( proto._level.Length == 0 )
				continue;
			{
				++count;
			}
		}
		// With no qualifying zone, _protoZoneSelect is not reassigned.
		if( count > 0 )
		{
			_protoZoneSelect = new protoZone[count];

			count = 0;
			for( int i = 0; i < _protoZone.Length; i++ )
			{
				protoZone	proto = _protoZone[i];
				if( proto._zoneType == zoneType.none )
					continue;
				if( proto._level.Length == 0 )
					continue;
				{
					_protoZoneSelect[count++] = proto;
				}
			}
		}
	}
	/// <summary>
	/// Runs after every Awake. Resolves the language, then derives data the runtime reads, and
	/// finally deactivates the object; the tables stay reachable through _this.
	/// </summary>
	void Start()
	{
		SetLanguage();

		// protoExp totalExp setting
		protoExp	prev = null;

		// Each _totalExp is the running sum of _needExp, and _stExp is the total at the start of
		// that level. Example: needExp 100, 150, 200 give totalExp 100, 250, 450 and stExp 0, 100,
		// 250.
		for( int i = 0; i < _protoExp.Length; i++ )
		{
			protoExp	current = _protoExp[i];
			current._totalExp = prev == null ? current._needExp : current._needExp + prev._totalExp;
			current._stExp = current._totalExp - current._needExp;
			prev = current;
		}

		// AtlasName Init
		for( int i = 0, count = _protoItem.Length; i < count; i++ )
		{
			protoItem	item = _protoItem[i];
			// Only prototypes with a non-empty atlas name are resolved, writing into _atlasEle by
			// ref. The same pass is repeated for each item table.
			if( item._atlasName.Length > 0 )
				AtlasName.Init( item._atlasName, ref item._atlasEle );
		}
		for( int i = 0, count = _protoAvatar.Length; i < count; i++ )
		{
			protoItem	item = _protoAvatar[i];
			if( item._atlasName.Length > 0 )
				AtlasName.Init( item._atlasName, ref item._atlasEle );
		}
		for( int i = 0, count = _protoSkill.Length; i < count; i++ )
		{
			protoItem	item = _protoSkill[i];
			if( item._atlasName.Length > 0 )
				AtlasName.Init( item._atlasName, ref item._atlasEle );
		}
		for( int i = 0, count = _protoSatellite.Length; i < count; i++ )
		{
			protoItem	item = _protoSatellite[i];
			if( item._atlasName.Length > 0 )
				AtlasName.Init( item._atlasName, ref item._atlasEle );
		}
		for( int i = 0, count = _protoElectrum.Length; i < count; i++ )
		{
			protoItem	item = _protoElectrum[i];
			if( item._atlasName.Length > 0 )
				AtlasName.Init( item._atlasName, ref item._atlasEle );
		}

		// protoLevel Setting

		if( Application.isPlaying )
		{
			// The component also runs in edit mode, so this guard keeps these in-place edits to
			// the serialized class tables to play mode, where they start from the stored values
			// each run.
			int stLevel = 30;
			int seq = 0;
			int count = _protoLevel1.Length;
			while( stLevel < count )
			{
				// Index 30 onward loses 1% to 5% of its MP, rising linearly over seq 0 to 29.
				// Mathf.Lerp clamps t, so indices past 59 lose 5%. Example: baseMP 200 at index 30
				// becomes 198.
				_protoLevel1[stLevel]._baseMP -= _protoLevel1[stLevel]._baseMP * Mathf.Lerp( 0.01f, 0.05f, seq / 29.0f );

				++stLevel;
				++seq;
			}
		}
		if( Application.isPlaying )
		{
			int stLevel = 30;
			int seq = 0;
			int count = _protoLevel2.Length;
			while( stLevel < count )
			{
				_protoLevel2[stLevel]._baseMP -= _protoLevel2[stLevel]._baseMP * Mathf.Lerp( 0.01f, 0.05f, seq / 29.0f );

				++stLevel;
				++seq;
			}
		}

		// Fresh objects carrying only the four base stats keep _protoLevelM untouched. Because of
		// that, the corrections below are not guarded by isPlaying and do not compound when Start
		// runs again.
		_protoLevelCorr = new protoLevel[_protoLevelM.Length];
		for( int i = 0, count = _protoLevelM.Length; i < count; i++ )
		{
			_protoLevelCorr[i] = new protoLevel();
			_protoLevelCorr[i]._baseHP		= _protoLevelM[i]._baseHP;
			_protoLevelCorr[i]._baseMP		= _protoLevelM[i]._baseMP;
			_protoLevelCorr[i]._baseStr		= _protoLevelM[i]._baseStr;
			_protoLevelCorr[i]._baseDex		= _protoLevelM[i]._baseDex;
		}

		{
			// Indices 30 to 39 gain 5% to 10% HP. seq starts at 1 here, so index 30 already gets
			// about 5.56%, and index 39 (t past 1, clamped) gets 10%. Example: 1000 HP at index 30
			// becomes about 1055.6.
			int stLevel = 30;
			int seq = 1;
			int edLevel = 40;
			while( stLevel < edLevel )
			{
				_protoLevelCorr[stLevel]._baseHP += _protoLevelCorr[stLevel]._baseHP * Mathf.Lerp( 0.05f, 0.1f, seq / 9.0f );

				++stLevel;
				++seq;
			}
		}
		{
			// Indices 40 to 49 gain 5% at index 40, rising to 10% at index 49.
			int stLevel = 40;
			int seq = 0;
			int edLevel = 50;
			while( stLevel < edLevel )
			{
				_protoLevelCorr[stLevel]._baseHP += _protoLevelCorr[stLevel]._baseHP * Mathf.Lerp( 0.05f, 0.1f, seq / 9.0f );

				++stLevel;
				++seq;
			}
		}
		{
			// Indices 50 to 59 gain 100% to 150%, so HP is doubled at index 50 (1000 to 2000) and
			// multiplied by 2.5 at index 59.
			int stLevel = 50;
			int seq = 0;
			int edLevel = 60;
			while( stLevel < edLevel )
			{
				_protoLevelCorr[stLevel]._baseHP += _protoLevelCorr[stLevel]._baseHP * Mathf.Lerp( 1.0f, 1.5f, seq / 9.0f );

				++stLevel;
				++seq;
			}
		}
		{
			// Indices 60 to 69 are multiplied by 3 to 3.5.
			int stLevel = 60;
			int seq = 0;
			int edLevel = 70;
			while( stLevel < edLevel )
			{
				_protoLevelCorr[stLevel]._baseHP += _protoLevelCorr[stLevel]._baseHP * Mathf.Lerp( 2.0f, 2.5f, seq / 9.0f );

				++stLevel;
				++seq;
			}
		}
		{
			// Indices 70 to 79 are multiplied by 4 to 4.5. This is the highest index written,
			// which sets the 80-entry minimum for _protoLevelM.
			int stLevel = 70;
			int seq = 0;
			int edLevel = 80;
			while( stLevel < edLevel )
			{
				_protoLevelCorr[stLevel]._baseHP += _protoLevelCorr[stLevel]._baseHP * Mathf.Lerp( 3.0f, 3.5f, seq / 9.0f );

				++stLevel;
				++seq;
			}
		}
		
		
	
		// Deactivating after setup means the component's own callbacks stop. The data stays
		// available through _this, and the object persists across scenes.
		gameObject.SetActive( false );
	} // Start()

	/// <summary>
	/// With _useSaveData on, a failed load wipes the save data so later reads start from defaults
	/// rather than from a partial load.
	/// </summary>
	public void Init()
	{
		if( _useSaveData == false )
			SaveData.DeleteAll();
		else if( SaveData.Load() == false )
		{
			SaveData.DeleteAll();
		}
	}

	/// <summary>
	/// Only the instance holding _this clears it and leaves the persistent list, so destroying a
	/// rejected duplicate leaves the live singleton in place.
	/// </summary>
	void OnDestroy()
	{
		if( _this != this )
			return;
		_this = null;

		SceneBase.RemoveListDontDestroy( gameObject );
	}

	/// <summary>
	/// Counts only the entries whose prototype has _regInven set and carries an avatar flag.
	/// </summary>
	public void	AvatarCount()
	{
		_avatarItemCount = 0;
		foreach( itemData item in _avatarItem )
		{
			if( item._proto._regInven == false )
				continue;
			else if( (item._proto._itemType & ( itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing | itemType.avatarWep )) != 0 )
				++_avatarItemCount;
		}
	}
	/// <summary>
	/// Counts entries with _regInven set that carry the item, skill or satellite flag, or whose
	/// type is exactly gold, cash, skillPoint or supplyBox.
	/// </summary>
	public void	ItemCount( charData c = null )
	{
		_itemSkillCount = 0;
		foreach( itemData item in _invenSkillItem )
		{
			if( item._proto._regInven == false )
				continue;
			else if( (item._proto._itemType & itemType.item) != 0 ||
				(item._proto._itemType & itemType.skill) != 0 ||
				(item._proto._itemType & itemType.satellite) != 0 ||
				item._proto._itemType == itemType.gold ||
				item._proto._itemType == itemType.cash ||
				item._proto._itemType == itemType.skillPoint ||
				item._proto._itemType == itemType.supplyBox )
				++_itemSkillCount;
		}
	}
	/// <summary>
	/// Routes an entry into one of the two inventory lists by the first matching type branch, and
	/// ensures the section's title row exists before adding it. The branch order matters because
	/// later tests are broader bit tests. Entries without a prototype or with a parent are ignored.
	/// c is dereferenced unless _charID is 0 (and, for item, skill and satellite, _class is 0).
	/// sort -1 sorts and reloads the affected list, sort 1 does both lists at the end, and any
	/// other value defers this work so the caller can batch adds.
	/// </summary>
	public void	AddItemList( charData c, itemData item, int sort )
	{
		if( item._proto == null )
			return;
		if( item._parent != null )
			return;

		// Armor slots only. The weapon is excluded so that it falls to the next branch and gets
		// its own title 11.
		if( ( item._proto._itemType & ( itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing ) ) != 0 )
		{
			// Character ID 0 marks an entry shared by all characters, and any other ID must match
			// c.
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(1);
				_avatarItem.Add( item );
			}

			// The sort and reload run even when the filter above rejected the entry.
			// UIManagerGame._this must exist whenever sort is -1 or 1.
			if( sort == -1 )
			{
				_avatarItem.Sort( ItemSort );

				AvatarCount();
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotInven.ReloadAll();
			}
		}
		else if( item._proto._itemType == itemType.avatarWep )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(11);
				_avatarItem.Add( item );
			}

			if( sort == -1 )
			{
				_avatarItem.Sort( ItemSort );

				AvatarCount();
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotInven.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.item) != 0 && item._proto._itemType != itemType.material )
		{
			// Items, skills and satellites also need the prototype's class to be 0 or to match c's
			// class.
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) && ( item._proto._class == 0 || item._proto._class == c._class ) )
			{
				AddItemTitle(2);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( item._proto._itemType == itemType.material )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(12);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.skill) != 0 )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) && ( item._proto._class == 0 || item._proto._class == c._class ) )
			{
				AddItemTitle(3);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.satellite) != 0 )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) && ( item._proto._class == 0 || item._proto._class == c._class ) )
			{
				AddItemTitle(4);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.cash) != 0 && item._proto._rewardType == itemRewardType.coin )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(5);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.cash) != 0 && item._proto._rewardType == itemRewardType.intoDS )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(5);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.cash) != 0 && item._proto._rewardType == itemRewardType.intoIW )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(5);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.skillPoint) != 0 )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(6);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.supplyBox) != 0 )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(7);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( ( item._proto._itemType & itemType.gold ) != 0 )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(8);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( ( item._proto._itemType & itemType.cash ) != 0 )
		{
			if( item._proto._regInven == true && (item._charID == 0 || item._charID == c._id ) )
			{
				AddItemTitle(9);
				_invenSkillItem.Add( item );
			}

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( c );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}

		// sort 1 refreshes both lists whichever branch ran, for use after a batch of deferred
		// adds.
		if( sort == 1 )
		{
			_avatarItem.Sort( ItemSort );

			AvatarCount();
			if( UIManagerGame._this._winGameInven != null )
				UIManagerGame._this._winGameInven._slotInven.ReloadAll();

			_invenSkillItem.Sort( ItemSort );

			ItemCount( c );
			if( UIManagerGame._this._winGameInven != null )
				UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
		}
	}

	/// <summary>
	/// Mirrors AddItemList's branch order. It removes the entry, then scans the same list for
	/// anything left in that section and drops the section's title row when nothing is. Unlike
	/// AddItemList it does not skip entries with a parent, and the default sort -1 re-sorts
	/// immediately.
	/// </summary>
	public void	DeleteItemList( itemData item, int sort = -1 )
	{
		if( item._proto == null )
			return;

		if( ( item._proto._itemType & ( itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing )	 ) != 0 )
		{
			_avatarItem.Remove( item );

			bool	updateTitle = false;
			// Stops at the first remaining armor piece, since one is enough to keep title 1.
			foreach( itemData t in _avatarItem )
			{
				if( (t._proto._itemType & ( itemType.avatarHed | itemType.avatarHar | itemType.avatarCot | itemType.avatarPan | itemType.avatarFot | itemType.avatarGlv | itemType.avatarRing )) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(1);

			if( sort == -1 )
			{
				_avatarItem.Sort( ItemSort );

				AvatarCount();
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotInven.ReloadAll();
			}
		}
		else if( item._proto._itemType == itemType.avatarWep )
		{
			_avatarItem.Remove( item );

			bool updateTitle = false;
			foreach( itemData t in _avatarItem )
			{
				if( t._proto._itemType == itemType.avatarWep )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(11);

			if( sort == -1 )
			{
				_avatarItem.Sort( ItemSort );

				AvatarCount();
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotInven.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.item) != 0 && item._proto._itemType != itemType.material )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( (t._proto._itemType & itemType.item) != 0 && t._proto._itemType != itemType.material )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(2);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				// Passes null because ItemCount does not read its character argument.
				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( item._proto._itemType == itemType.material )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( t._proto._itemType == itemType.material )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(12);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.skill) != 0 )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.skill ) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(3);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.satellite) != 0 )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.satellite ) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(4);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.cash) != 0 && item._proto._rewardType == itemRewardType.coin )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.cash ) != 0 && item._proto._rewardType == itemRewardType.coin )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(5);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.cash) != 0 && item._proto._rewardType == itemRewardType.intoDS )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.cash ) != 0 && item._proto._rewardType == itemRewardType.intoDS )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(5);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.cash) != 0 && item._proto._rewardType == itemRewardType.intoIW )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.cash ) != 0 && item._proto._rewardType == itemRewardType.intoIW )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(5);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.skillPoint) != 0 )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.skillPoint ) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(6);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( (item._proto._itemType & itemType.supplyBox) != 0 )
		{
			_invenSkillItem.Remove( item );

			bool updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.supplyBox ) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(7);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( ( item._proto._itemType & itemType.gold ) != 0 )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.gold ) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(8);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}
		else if( ( item._proto._itemType & itemType.cash ) != 0 )
		{
			_invenSkillItem.Remove( item );

			bool	updateTitle = false;
			foreach( itemData t in _invenSkillItem )
			{
				if( ( t._proto._itemType & itemType.cash ) != 0 )
				{
					updateTitle = true;
					break;
				}
			}
			if( updateTitle == false )
				DeleteItemTitle(9);

			if( sort == -1 )
			{
				_invenSkillItem.Sort( ItemSort );

				ItemCount( null );
				if( UIManagerGame._this._winGameInven != null )
					UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
			}
		}

		// Same batch refresh as in AddItemList, for use after deferred deletions.
		if( sort == 1 )
		{
			_avatarItem.Sort( ItemSort );

			AvatarCount();
			if( UIManagerGame._this._winGameInven != null )
				UIManagerGame._this._winGameInven._slotInven.ReloadAll();

			_invenSkillItem.Sort( ItemSort );

			ItemCount( null );
			if( UIManagerGame._this._winGameInven != null )
				UIManagerGame._this._winGameInven._slotSkill.ReloadAll();
		}
	}
	/// <summary>
	/// Clears the entries and their title rows but leaves _avatarItemCount and _itemSkillCount as
	/// they were until the next count.
	/// </summary>
	public void DeleteItemListAll()
	{
		_avatarItem.Clear();
		_invenSkillItem.Clear();
	}

	/// <summary>
	/// Maps section codes to header prototype IDs: 1→10001 and 11→12101 in the avatar list; 2→5001,
	/// 12→6001, 3→7901, 4→8301, 5→9001, 6→9101, 7→9201, 8→9301 and 9→9401 in the other list. A
	/// header is added only if none is present, so each section has at most one, and unknown codes
	/// do nothing.
	/// </summary>
	public void	AddItemTitle( int type )
	{
		if( type == 1 )
		{
			foreach( itemData t in _avatarItem )
			{
				if( t._protoID == 10001 )
					return;
			}
			_avatarItem.Add( new itemData( 10001, false ) );
		}
		else if( type == 11 )
		{
			foreach( itemData t in _avatarItem )
			{
				if( t._protoID == 12101 )
					return;
			}
			_avatarItem.Add( new itemData( 12101, false ) );
		}
		else if( type == 2 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 5001 )
					return;
			}
			_invenSkillItem.Add( new itemData( 5001, false ) );
		}
		else if( type == 12 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 6001 )
					return;
			}
			_invenSkillItem.Add( new itemData( 6001, false ) );
		}
		else if( type == 3 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 7901 )
					return;
			}
			_invenSkillItem.Add( new itemData( 7901, false ) );
		}
		else if( type == 4 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 8301 )
					return;
			}
			_invenSkillItem.Add( new itemData( 8301, false ) );
		}
		else if( type == 5 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 9001 )
					return;
			}
			_invenSkillItem.Add( new itemData( 9001, false ) );
		}
		else if( type == 6 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 9101 )
					return;
			}
			_invenSkillItem.Add( new itemData( 9101, false ) );
		}
		else if( type == 7 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 9201 )
					return;
			}
			_invenSkillItem.Add( new itemData( 9201, false ) );
		}
		else if( type == 8 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 9301 )
					return;
			}
			_invenSkillItem.Add( new itemData( 9301, false ) );
		}
		else if( type == 9 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID == 9401 )
					return;
			}
			_invenSkillItem.Add( new itemData( 9401, false ) );
		}
	}

	/// <summary>
	/// Removes the first header row of the given section code, using the same mapping as
	/// AddItemTitle. The break straight after Remove stops the foreach from continuing over a
	/// modified List, which would throw.
	/// </summary>
	public void	DeleteItemTitle( int type )
	{
		if( type == 1 )
		{
			foreach( itemData t in _avatarItem )
			{
				if( t._protoID != 10001 )
					continue;
				_avatarItem.Remove( t );
				break;
			}
		}
		else if( type == 11 )
		{
			foreach( itemData t in _avatarItem )
			{
				if( t._protoID != 12101 )
					continue;
				_avatarItem.Remove( t );
				break;
			}
		}
		else if( type == 2 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 5001 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 12 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 6001 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 3 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 7901 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 4 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 8301 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 5 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 9001 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 6 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 9101 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 7 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 9201 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 8 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 9301 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
		else if( type == 9 )
		{
			foreach( itemData t in _invenSkillItem )
			{
				if( t._protoID != 9401 )
					continue;
				_invenSkillItem.Remove( t );
				break;
			}
		}
	}

	/// <summary>
	/// A mission goes to the completed list only when _isComplete is exactly 1; 0, 2 and any other
	/// value go to the progress list. sort follows the same -1 / 1 / deferred pattern as
	/// AddItemList and needs UIManagerGame._this when it is -1 or 1.
	/// </summary>
	public void	AddMissionList( missionData item, int sort )
	{
		if( item._proto == null )
			return;

		if( item._isComplete != 1 )
		{
			_progressMission.Add( item );
			if( sort == -1 )
			{
				_progressMission.Sort( MissionSort );

				if( UIManagerGame._this._winMission != null )
					UIManagerGame._this._winMission._progress.ReloadAll();
			}
		}
		else
		{
			_completeMission.Add( item );
			if( sort == -1 )
			{
				_completeMission.Sort( MissionSort );

				if( UIManagerGame._this._winMission != null )
					UIManagerGame._this._winMission._complete.ReloadAll();
			}
		}

		if( sort == 1 )
		{
			_progressMission.Sort( MissionSort );

			if( UIManagerGame._this._winMission != null )
				UIManagerGame._this._winMission._progress.ReloadAll();

			_completeMission.Sort( MissionSort );

			if( UIManagerGame._this._winMission != null )
				UIManagerGame._this._winMission._complete.ReloadAll();
		}
	}

	/// <summary>
	/// Picks the list by the mission's current _isComplete, so the flag must still match the list
	/// it was added to. Otherwise List.Remove finds nothing and the entry stays in the other list.
	/// </summary>
	public void	DeleteMissionList( missionData item, int sort )
	{
		if( item._proto == null )
			return;

		if( item._isComplete != 1 )
		{
			_progressMission.Remove( item );
			if( sort == -1 )
			{
				_progressMission.Sort( MissionSort );

				if( UIManagerGame._this._winMission != null )
					UIManagerGame._this._winMission._progress.ReloadAll();
			}
		}
		else
		{
			_completeMission.Remove( item );
			if( sort == -1 )
			{
				_completeMission.Sort( MissionSort );

				if( UIManagerGame._this._winMission != null )
					UIManagerGame._this._winMission._complete.ReloadAll();
			}
		}


		if( sort == 1 )
		{
			_progressMission.Sort( MissionSort );

			if( UIManagerGame._this._winMission != null )
				UIManagerGame._this._winMission._progress.ReloadAll();

			_completeMission.Sort( MissionSort );

			if( UIManagerGame._this._winMission != null )
				UIManagerGame._this._winMission._complete.ReloadAll();
		}
	}

	/// <summary>
	/// Empties both mission lists without touching the mission window.
	/// </summary>
	public void DeleteMissionListAll()
	{
		_progressMission.Clear();
		_completeMission.Clear();
	}




	/// <summary>
	/// Returns the zone that owns the given level ID, trying normal, DS and IW zones in that order.
	/// The first zone whose GetLevel is non-null wins.
	/// </summary>
	public protoZone	GetProtoZone( int protoID )
	{
		for( int i = 0, count = _protoZone.Length; i < count; i++ )
		{
			if( _protoZone[i].GetLevel( protoID ) != null )
				return _protoZone[i];
		}
		for( int i = 0, count = _protoZoneDS.Length; i < count; i++ )
		{
			if( _protoZoneDS[i].GetLevel( protoID ) != null )
				return _protoZoneDS[i];
		}
		for( int i = 0, count = _protoZoneIW.Length; i < count; i++ )
		{
			if( _protoZoneIW[i].GetLevel( protoID ) != null )
				return _protoZoneIW[i];
		}
		return null;
	}

	/// <summary>
	/// Searches only the normal zones and skips type none, so a placeholder zone with the same icon
	/// is never returned.
	/// </summary>
	public protoZone	GetProtoZoneIconID( int iconID )
	{
		for( int i = 0, count = _protoZone.Length; i < count; i++ )
		{
			if( _protoZone[i]._iconID == iconID && _protoZone[i]._zoneType != zoneType.none )
				return _protoZone[i];
		}
		return null;
	}

	/// <summary>
	/// Linear search; returns the first mob with the ID, or null.
	/// </summary>
	public protoMob	GetProtoMob( int protoID )
	{
		for( int i = 0, count = _protoMob.Length; i < count; i++ )
		{
			if( _protoMob[i]._protoID == protoID )
				return _protoMob[i];
		}

		return null;
	}

	/// <summary>
	/// Linear search over avatar parts; returns the first with the ID, or null.
	/// </summary>
	public protoPart		GetProtoAvatarPart( int protoID )
	{
		for( int i = 0, count = _protoPart.Length; i < count; i++ )
		{
			if( _protoPart[i]._protoID == protoID )
				return _protoPart[i];
		}

		return null;
	}

	/// <summary>
	/// Search order is avatar, skill, satellite, item and then electrum tables, so an ID repeated
	/// across tables resolves to the earliest one.
	/// </summary>
	public protoItem		GetProtoItem( int protoID )
	{
		for( int i = 0, count = _protoAvatar.Length; i < count; i++ )
		{
			if( _protoAvatar[i]._protoID == protoID )
				return _protoAvatar[i];
		}
		for( int i = 0, count = _protoSkill.Length; i < count; i++ )
		{
			if( _protoSkill[i]._protoID == protoID )
				return _protoSkill[i];
		}
		for( int i = 0, count = _protoSatellite.Length; i < count; i++ )
		{
			if( _protoSatellite[i]._protoID == protoID )
				return _protoSatellite[i];
		}
		for( int i = 0, count = _protoItem.Length; i < count; i++ )
		{
			if( _protoItem[i]._protoID == protoID )
				return _protoItem[i];
		}
		for( int i = 0, count = _protoElectrum.Length; i < count; i++ )
		{
			if( _protoElectrum[i]._protoID == protoID )
				return _protoElectrum[i];
		}

		return null;
	}

	/// <summary>
	/// Matches by string equality on _paymentID, checking the electrum table first and then avatar,
	/// skill, satellite and item.
	/// </summary>
	public protoItem		GetProtoItem( string paymentID )
	{
		for( int i = 0, count = _protoElectrum.Length; i < count; i++ )
		{
			if( _protoElectrum[i]._paymentID == paymentID )
				return _protoElectrum[i];
		}
		for( int i = 0, count = _protoAvatar.Length; i < count; i++ )
		{
			if( _protoAvatar[i]._paymentID == paymentID )
				return _protoAvatar[i];
		}
		for( int i = 0, count = _protoSkill.Length; i < count; i++ )
		{
			if( _protoSkill[i]._paymentID == paymentID )
				return _protoSkill[i];
		}
		for( int i = 0, count = _protoSatellite.Length; i < count; i++ )
		{
			if( _protoSatellite[i]._paymentID == paymentID )
				return _protoSatellite[i];
		}
		for( int i = 0, count = _protoItem.Length; i < count; i++ )
		{
			if( _protoItem[i]._paymentID == paymentID )
				return _protoItem[i];
		}

		return null;
	}

	/// <summary>
	/// Returns the shared store entry built in Awake rather than a new object, so changes to it are
	/// seen by every caller.
	/// </summary>
	public itemData	GetStoreItem( int protoID )
	{
		for( int i = 0, count = _storeItem.Count; i < count; i++ )
		{
			if( _storeItem[i]._protoID == protoID )
				return _storeItem[i];
		}

		return null;
	}

	/// <summary>
	/// With isProtoId true it matches _protoID; otherwise it matches the sequential _id from Awake.
	/// Example: with protoIDs 5, 7 (none) and 9, asking for id 2 returns the protoID-9 mission.
	/// </summary>
	public protoMission	GetProtoMission( int protoID, bool isProtoId = true )
	{
		if( isProtoId )
		{
			for( int i = 0, count = _protoMission.Length; i < count; i++ )
			{
				if( _protoMission[i]._protoID == protoID )
					return _protoMission[i];
			}
		}
		else
		{
			for( int i = 0, count = _protoMission.Length; i < count; i++ )
			{
				if( _protoMission[i]._id == protoID )
					return _protoMission[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Clamps only the upper end. Level must be at least 1, since level 0 indexes -1; level 75 with
	/// _maxLevel 60 reads index 59.
	/// </summary>
	public protoExp	GetProtoExp( int level )
	{
		if( level > _maxLevel )
			level = _maxLevel;
		
		return _protoExp[level-1];
	}

	/// <summary>
	/// Clamps level into 1.._maxLevel before indexing, so 0 reads index 0 and 75 with _maxLevel 60
	/// reads index 59. classId 254 gives the HP-corrected table, 255 the M table, and 1 and 2 the
	/// class tables; any other value returns null.
	/// </summary>
	public protoLevel	GetProtoLevel( int level, int classId )
	{
		if( level < 1 )
			level = 1;
		else if( level > _maxLevel )
			level = _maxLevel;

		if( classId == 254 )
			return _protoLevelCorr[level-1];
		else if( classId == 255 )
			return _protoLevelM[level-1];
		else if( classId == 1 )
			return _protoLevel1[level-1];
		else if( classId == 2 )
			return _protoLevel2[level-1];

		return null;
	}

	/// <summary>
	/// Returns the first reward entry of the given type, or null.
	/// </summary>
	public protoRItemA	GetRewardItem( RItemType type )
	{
		for( int i = 0, count = _rItemArray.Length; i < count; i++ )
		{
			if( _rItemArray[i]._type == type )
				return _rItemArray[i];
		}
		return null;
	}

	/// <summary>
	/// Class 1 to 3 select a reward table; any other value returns null.
	/// </summary>
	public protoRewardDS[]	GetProtoDS( int charClass )
	{
		if( charClass == 1 )
			return _protoRewardDS1;
		if( charClass == 2 )
			return _protoRewardDS2;
		if( charClass == 3 )
			return _protoRewardDS3;

		return null;
	}

	/// <summary>
	/// Matches by exact name and returns the first hit, or null.
	/// </summary>
	public AniMoveData	GetFootMoveData( string name )
	{
		for( int i = 0; i < _objFootMove.Length; i++ )
		{
			AniMoveData	data = _objFootMove[i];
			if( data._name == name )
				return data;
		}
		return null;
	}
}
