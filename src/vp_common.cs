/*
 * Serializable table records for a game: items, gacha and sell ratios, mobs, experience, levels,
 * zones, missions, avatar parts, movement curves and reward lists. Most types only hold fields. A
 * few methods work out derived values: prices that scale with level, store price and event text
 * that is cached on first use, lookup and clamping of zone levels, and textures loaded lazily from
 * bundles through wwwManager. NonSerialized fields hold state that exists only at runtime, such as
 * atlas elements, the inverse image width, cached payment strings and part transforms.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class protoItem
{
	public byte			_class;			// | value := enum classType
	public int 			_protoID;
	public int			_packID;
	public itemType		_itemType;
	public itemGradeType	_itemGrade;
	public itemOriginType	_itemOrigin;
	public Texture			_img;			// | enum imgResType | 100x100
	public Texture			_imgEx;			// | imgEx 700x700(mail)
	public bundleEleName	_imgName;
	public bundleEleName	_imgExName;
	public atlasResType[]	_atlasName;
	[System.NonSerialized]
	public AtlasSpriteEle[]	_atlasEle;
	[System.NonSerialized]
	public float			_imgInvWidth;
	public int 			_suggestLV;		// | enum classLV
	public bool			_ignEquip;
	public bool			_immUse;		// immediately effected.
	public itemRewardType	_rewardType;	// | enum itemRewardType
	public int			_rewardValue;
	public float			_coolTime;
	public AttackButton	_skillName;	// | enum attackType
	public int 			_buy;			// | watch point
	public int 			_cashBuy;		// | cash point
	public string			_paymentID;		// | ex. 10valo return
	public float			_payment;		// | real money
	public float			_paymentUSD;		// | real money
	public float			_buyLevelWeight;
	public float			_cashLevelWeight;
	public int			_sell;
	public byte			_provide;		// | enum eventActive
	public bool			_private;
	public bool			_broadcast;		// | new get occur notify.
	public bool			_pack;			// | packing item.
	public statType		_stat1;			// | point
	public int 			_value1;
	public int 			_addValue1m;
	public int 			_addValue1M;
	public statType		_stat2;
	public float			_value2;
	public float			_addValue2m;
	public float			_addValue2M;
	public statType		_stat3;
	public float			_value3;
	public float			_addValue3m;
	public float			_addValue3M;
	public statType		_stat4;
	public float			_value4;
	public float			_addValue4m;
	public float			_addValue4M;
	public byte			_limitLV = 1;	// | LV불가분처리
	public skillLevel[]	_skillLevel;
	public protoUpgrade[]	_upgrade;		// 8개
	// 스토어등록 여부
	public bool			_regStore = true;
	public bool			_regInven = true;
	public bool			_resale = true;
	public int			_count = 1;	// _count:패키지아이템수
	/////////////////////////////////////
	[System.NonSerialized]
	public string			_paymentText;
	[System.NonSerialized]
	public string			_paymentEvent;

	/////////////////////////////////////
	private bool _isLoadImage;

	/// <summary>
	/// The Korean language reads _payment and every other language reads _paymentUSD, and
	/// GetBuyPaymentText formats this value when the store has no details.
	/// </summary>
	public float GetBuyPayment()
	{
		if (LanguageManager._currentLanguage == languageType.Korean)
			return _payment;

		return _paymentUSD;
	}

	/// <summary>
	/// Only the first call does any work, and its result stays in _paymentText. It uses the store's
	/// Price string when product details for _paymentID are found, otherwise it fills the
	/// _s_item_10 format with the number from GetBuyPayment.
	/// </summary>
	public string GetBuyPaymentText()
	{
		if (_paymentText != null)
			return _paymentText;

		GoogleProductTemplate pd = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails(_paymentID);
		if (pd != null)
			_paymentText = pd.Price;
		else
			_paymentText = string.Format(UIManagerGame._this._s_item_10, gu.NumToStr(GetBuyPayment(), true));

		return _paymentText;
	}

	/// <summary>
	/// Pulls the first space-separated word of the store title that contains '%', with underscores
	/// turned into spaces. For example, the title "Gem_Pack 50%_bonus" yields "50% bonus".
	/// </summary>
	public string GetBuyPaymentEvent()
	{
		if (_paymentEvent != null)
			return _paymentEvent;

		// The cache is set to empty before the lookup, so a product with no details or no '%'
		// still ends up cached and later calls return at once.
		_paymentEvent = gu._strEmpty;
		GoogleProductTemplate pd = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails(_paymentID);
		if (pd != null)
		{
			if (pd.Title.IndexOf('%') != -1)
			{
				string[] sr = pd.Title.Split(' ');
				int i = -1;
				for (int n = 0, ncnt = sr.Length; n < ncnt; ++n)
				{
					if (sr[n].IndexOf('%') != -1)
					{
						i = n;
						break;
					}
				}

				if (i != -1)
					_paymentEvent = sr[i].Replace('_', ' ');
			}
		}

		return _paymentEvent;
	}

	// get cost.
	public int GetBuyPrice(int level)
	{
		// Adds weight times (level - 1) times the base price, rounded by +0.5f. For example, _buy
		// 100 with weight 0.1 at level 5 gives 100 + 40 = 140.
		if (level == 1 || _buyLevelWeight == 0.0f)
			return _buy;

		float buyLevelWeight = _buyLevelWeight;
		// A negative weight makes the price rise in steps of ten levels. Level 27 with weight -0.1
		// and _buy 100 becomes level 20 and gives 100 + 190 = 290. Any level below 10 maps to 1
		// and so costs the base price.
		if (buyLevelWeight < 0f)
		{
			buyLevelWeight = -buyLevelWeight;
			if (level < 10)
				level = 1;
			else
			{
				level /= 10;
				level *= 10;
			}
		}

		return _buy + (int)(buyLevelWeight * (level - 1) * (float)_buy + 0.5f);
	}

	/// <summary>
	/// Follows the same rules as GetBuyPrice, applied to _cashBuy and _cashLevelWeight, so a change
	/// to one method likely belongs in both.
	/// </summary>
	public int GetCashBuyPrice(int level)
	{
		if (level == 1 || _cashLevelWeight == 0.0f)
			return _cashBuy;

		float cashLevelWeight = _cashLevelWeight;
		if (cashLevelWeight < 0f)
		{
			cashLevelWeight = -cashLevelWeight;
			if (level < 10)
				level = 1;
			else
			{
				level /= 10;
				level *= 10;
			}
		}

		return _cashBuy + (int)(cashLevelWeight * (level - 1) * (float)_cashBuy + 0.5f);
	}

	// For Not Use Resource File.
	public void LoadImage()
	{
		if (_isLoadImage)
			return;

		// The flag is set before loading, so a texture that fails to load is not tried again until
		// FreeImage clears the flag.
		_isLoadImage = true;

		// Each texture loads only when it is still unset and its bundle name is present and valid.
		if (_img == null && _imgName != null && _imgName.IsValid())
			_img = wwwManager.Load(_imgName.GetBundle(null), _imgName._name, wwwLoadType.Texture) as Texture;

		if (_imgEx == null && _imgExName != null && _imgExName.IsValid())
			_imgEx = wwwManager.Load(_imgExName.GetBundle(null), _imgExName._name, wwwLoadType.Texture) as Texture;

		if (_imgInvWidth == 0f && _img != null)
			_imgInvWidth = 1f / _img.width;
	}

	/// <summary>
	/// Only drops references and clears the flag, so the next LoadImage call fetches both textures
	/// from their bundles again.
	/// </summary>
	public void FreeImage()
	{
		_isLoadImage = false;
		_img = null;
		_imgEx = null;
		_imgInvWidth = 0f;
	}
}

[System.Serializable]
public class continueNeedCash
{
	public int		_1;
	public int		_2;
	public int		_3;
}

[System.Serializable]
public class protoRItem
{
	public bool		_excl;			// exclusive mode.
	public int			_class;		// if exclusive mode, exclusive class number.
	public float		_itemPer;
	public int			_itemID;
	public int			_itemNum = 1;
	public bool		_rnd_p25m25;	// for change +25 -2~5
	public float		_levelAdd;
}

[System.Serializable]
public class protoRItemA
{
	public RItemType			_type;
	public protoRItem[]		_item;
}

[System.Serializable]
public class protoRLevel
{
	public RItemType[]		_itemReward;
}

[System.Serializable]
public class protoRLevelA
{
	public RLevelType		_type;
	public protoRLevel[]	_reward;
}

// gacha table.
[System.Serializable]
public class gachaTable
{
	public int		_protoID;
	public float		_legendaryRatio;

	public float		_weaponRatio		= 0.25f;
	public float		_costumeRatio		= 0.625f;
	public float		_ringRatio		= 0.125f;
	public float		_satelliteRatio	= 0.125f;

	/// <summary>
	/// The default normal, rare and unique ratios add up to 1.0.
	/// </summary>
	public float		_normalRatio		= 0.8f;
	public float		_rareRatio		= 0.19f;
	public float		_uniqueRatio	= 0.01f;
}

// sell and disassembly table.
[System.Serializable]
public class sellStrTable
{
	public float[]	_sell;
	public float[]	_disasm;
}

[System.Serializable]
public class protoMob
{
	public int				_protoID;
	public byte			_class = 255;	// | value := enum classType:custom.
	public objType		_objType = objType._mob;
	public attributeType	_type;
	public int				_team;
	public float			_healthWeight = 1f;
	public float			_attackWeight = 1f;
	public float			_defenseWeight = 1f;
	public float			_expWeight = 1f;
	public float			_recoverHP;
	public float			_recoverMP;
	public float			_targetRecoverMP = 1f;
	public UI_Indicate		_dmgBar;
}

[System.Serializable]
public class protoExp
{
	public int			_baseExp;
	public int			_needExp;
	public int			_stExp;
	public int			_totalExp;
}

[System.Serializable]
public class protoLevel
{
	public float		_baseHP;
	public float		_baseMP;
	public float		_baseStr;
	public float		_baseDex;

	/// <summary>
	/// Declaring the constructor with arguments removes the implicit parameterless constructor in
	/// C#, so this one keeps construction without arguments possible.
	/// </summary>
	public protoLevel()
	{
	}

	/// <summary>
	/// Each level after the first adds 20 HP, 10 MP, 5 Str and 5 Dex to the base values. For
	/// example, level 3 uses lv 2 and adds 40, 20, 10 and 10.
	/// </summary>
	public protoLevel(int level, float baseHP, float baseMP, float baseStr, float baseDex)
	{
		int lv = level - 1;
		_baseHP = baseHP + lv * 20;
		_baseMP = baseMP + lv * 10;
		_baseStr = baseStr + lv * 5;
		_baseDex = baseDex + lv * 5;
	}
}

[System.Serializable]
public class protoZoneLevel
{
	public string			_zoneName;
	public string			_exAppName;
	public int				_loadingIdx;
	public string			_loadingMsg;
	public texResType		_loadingBoss;
	public int				_protoID;
	public int				_baseLevel;
	public int				_needCoin;
	public bool			_applyCharLevel;
	public float			_baseClearTime = 90f;
	public RLevelType		_rewardLevel;
	public RItemType		_rewardItemAdd;
}

[System.Serializable]
public class protoZone
{
	public string			_name;
	public string			_sceneName;
	public int				_iconID;
	public Texture			_texZone;
	public Texture			_texZoneS;
	public bundleEleName	_texZoneName;
	public bundleEleName	_texZoneSName;
	public bool			_variationType;
	public zoneType		_zoneType = zoneType.dungeon;
	public int				_maxUser = 4;	// for num of friends
	public protoZoneLevel[]	_level;
	public playType		_playType = playType.both;

	/// <summary>
	/// Tries the matching level's _zoneName first, then _sceneName, then _name. GetLevel returns
	/// null for an unknown protoID, so protoID must match one of the levels here.
	/// </summary>
	public string GetSceneName(int protoID)
	{
		String s;
		s = GetLevel(protoID)._zoneName;
		if (s.Length > 0)
			return s;

		if (_sceneName.Length > 0)
			return _sceneName;

		return _name;
	}

	/// <summary>
	/// Returns 0 when there are no levels. idx is not range-checked, so callers must keep it below
	/// _level.Length.
	/// </summary>
	public int GetProtoID(int idx = 0)
	{
		if (_level.Length == 0)
			return 0;

		return _level[idx]._protoID;
	}

	/// <summary>
	/// Returns the first level whose _protoID matches, or null when none does. GetLevelIdx does the
	/// same search but returns the index, or -1.
	/// </summary>
	public protoZoneLevel GetLevel(int protoID)
	{
		foreach (protoZoneLevel level in _level)
		{
			if (protoID == level._protoID)
				return level;
		}

		return null;
	}

	public int GetLevelIdx(int protoID)
	{
		int idxEnd = _level.Length;
		if (idxEnd > 0)
		{
			for (int n = 0; n < idxEnd; ++n)
			{
				if (protoID == _level[n]._protoID)
					return n;
			}
		}

		return -1;
	}

	/// <summary>
	/// Clamps a level index to at most 2. The exception is a zone with exactly four levels that is
	/// a dungeon and not in solo play, which always returns 3. For example, five levels with lv 4
	/// give 2, and two levels with lv 1 give 1. An empty _level gives -1.
	/// </summary>
	public int GetLimitLevel(int lv = 0)
	{
		int num = _level.Length;
		if (num == 4 && netPeer._soloPlay == false && _zoneType == zoneType.dungeon)
			return 3;

		if (num > 3)
			num = 3;

		if (lv >= num -1)
			return (num -1);

		return lv;
	}

	// For Not Use Resource File.
	public void LoadImage()
	{
		// Has no loaded flag, so every call checks both textures again and retries any that are
		// still null.
		if (_texZone == null && _texZoneName != null && _texZoneName.IsValid())
			_texZone = wwwManager.Load(_texZoneName.GetBundle(null), _texZoneName._name, wwwLoadType.Texture) as Texture;

		if (_texZoneS == null && _texZoneSName != null && _texZoneSName.IsValid())
			_texZoneS = wwwManager.Load(_texZoneSName.GetBundle(null), _texZoneSName._name, wwwLoadType.Texture) as Texture;
	}
}

[System.Serializable]
public class protoMission
{
	public byte		_class;			// | value := enum classType:custom
	[HideInInspector]
	public int		_id;
	public int		_protoID;	// | protoID
	public int		_priorID;	// | vp_quest > 퀘스트 순서
	public bool	_showCompletedPrior;
	public int		_limitLV = 1;		// | vp_quest > 레벨
	public missionType		_missionType;	// | enum missionType
	//==========================================================
	public int		_requireValue1 = 1;	// 조건값
	public int		_requireValue2 = 1;	// 조건값
	public int		_requireValue3;		// 조건값
	public float		_requireValue4;		// 조건값
	//==========================================================
	public int		_startValue2;		// 시작조건값
	//==========================================================
	public itemRewardType	_rewardType;	// | enum itemRewardType
	public int		_rewardClass1;		// | itemID
	public int		_rewardClass2;		// | itemID
	public int		_rewardClass3;		// | itemID
	public int		_rewardClass4;		// | itemID
	//==========================================================
	public float		_valueScale = 1.2f;// scale로 사용한다
	public Color	_valueColor = gu._colorWhite;
	public Texture	_img;			// | enum imgResType
	public bundleEleName	_imgName;
	public string	_value;
	//==========================================================
	public bool		_regMission = true;

	//==========================================================
	private bool _isLoadImage;

	// For Not Use Resource File.
	public void LoadImage()
	{
		// Uses the same one-shot flag as protoItem.LoadImage, so a failed load stays unattempted
		// until FreeImage resets the flag.
		if (_isLoadImage)
			return;

		_isLoadImage = true;

		if (_img == null && _imgName != null && _imgName.IsValid())
			_img = wwwManager.Load(_imgName.GetBundle(null), _imgName._name, wwwLoadType.Texture) as Texture;
	}

	public void FreeImage()
	{
		_isLoadImage = false;
		_img = null;
	}
}

/// <summary>
/// Each of the eight slots pairs a serialized id and name with a Transform that is not serialized
/// and must be assigned at runtime.
/// </summary>
[System.Serializable]
public class avatarParts
{
	public int		_HED_id;
	public string	_HED_name;
	[System.NonSerialized]
	public Transform		_HED_part;

	public int		_HAR_id;
	public string	_HAR_name;
	[System.NonSerialized]
	public Transform		_HAR_part;

	public int		_COT_id;
	public string	_COT_name;
	[System.NonSerialized]
	public Transform		_COT_part;

	public int		_PAN_id;
	public string	_PAN_name;
	[System.NonSerialized]
	public Transform		_PAN_part;

	public int		_FOT_id;
	public string	_FOT_name;
	[System.NonSerialized]
	public Transform		_FOT_part;

	public int		_GLV_id;
	public string	_GLV_name;
	[System.NonSerialized]
	public Transform		_GLV_part;

	public int		_RIN_id;
	public string	_RIN_name;
	[System.NonSerialized]
	public Transform		_RIN_part;

	public int		_WEP_id;
	public string	_WEP_name;
	[System.NonSerialized]
	public Transform		_WEP_part;
}

[System.Serializable]
public class protoPart
{
	public int		_protoID;
	public avatarParts[] _avatarParts;
}

[System.Serializable]
public class AniMoveData
{
	public string _name;
	public float _fnum;
	public float[] _zValue;

	/// <summary>
	/// Moves ratio one frame ahead, scales it by _fnum, and linearly interpolates between the value
	/// before that frame and the value at it. For example, _fnum 10 with ratio 0.2 gives 2.333, so
	/// the result is 0.333 of the way from _zValue[1] to _zValue[2]. Any shifted ratio of 1 or more
	/// returns 0.
	/// </summary>
	public float GetZValue(float ratio)
	{
		ratio += 0.033333335f;	// a frame = 30fps.

		if (ratio >= 1.0f)
			return 0;

		float f = ratio * _fnum;
		int n = (int)f;
		f -= n;
		// For frame 0 the previous value is taken as 0. With ratio below 1, n stays under _fnum,
		// so _zValue needs at least that many entries.
		return Mathf.Lerp((n > 0) ? _zValue[n-1] : 0, _zValue[n], f);
	}
}

// daily gift.
[System.Serializable]
public class protoDailyGift
{
	public protoRItem[] _itemReward;
}

[System.Serializable]
public class protoRewardDS
{
	public protoRItem[] _level10;
	public protoRItem[] _level20;
	public protoRItem[] _level30;
	public protoRItem[] _level40;
	public protoRItem[] _level50;
	public protoRItem[] _level60;
}
