// Stand-in game server (a plain stand-in for the online game server, which can't be had): MissionHandlers,
// missions (ops 45, 46), the refill timers (ops 48, 49, 50, 71), the solo game's start, deaths, pick-ups, rebirths,
// result and cards (ops 51, 53, 55, 56, 54, 42) and the ranks (ops 60, 61, 62).
//
// A mission pays its reward from the game's data (ItemData.Fields), and so do a kill (its exp and drop), a pick-up, the
// result and its cards (op 42); a rebirth costs the cash the data asks. A game's start spends a coin or ticket as the client does, and the counts refill by the
// periods passed since.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	static class MissionHandlers
	{
		const int RankRows = 100;

		// op 45 {1:(short)missionId, 2:(int)value}: kept in the character's missions in progress, no reply.
		public static string MissionValue(Peer p, Dictionary<byte, object> q)
		{
			Character c = p.Char;
			short id = Param.Short(q, 1);
			if (c == null || id == 0)
				return null;
			int slot = Array.IndexOf(c.MissionId, id);
			if (slot < 0)
				slot = Array.IndexOf(c.MissionId, (short)0);
			if (slot < 0)
				return "mission " + id + ": no free slot";
			c.MissionId[slot] = id;
			c.MissionValue[slot] = Param.Int(q, 2);
			return "mission " + id + " = " + c.MissionValue[slot];
		}

		// op 46 {1:(short)missionId}: {1:(short)id, 2:(int)reward}, the reward of the character's class paid from the
		// data (an item as op 30 ok=3 after it); its bit set, its slot freed. Refused, with no reply, as the client
		// checks (missionData.CalcComplete, netPeer.SendMissionComplete): one not finished, one claimed before that
		// is not a daily one (protos 1000-1999), or a daily one claimed within its period (netPeer: 6 h for 1000, a
		// day for the others).
		public static string MissionComplete(Peer p, Dictionary<byte, object> q)
		{
			Character c = p.Char;
			short id = Param.Short(q, 1);
			JsonElement? found = Mission(id);
			if (c == null || found == null || id > 64 * c.MissionField.Length)
				return "mission " + id + ": no such mission";
			JsonElement m = found.Value;
			int proto = ItemData.Int(m, "_protoID");
			long bit = 1L << ((id - 1) & 63);
			bool daily = proto >= 1000 && proto < 2000;
			if ((c.MissionField[(id - 1) >> 6] & bit) != 0 && !daily)
				return "mission " + id + " refused: claimed before";
			if (daily && DailyRate(p.Account, proto) < 1f)
				return "mission " + id + " refused: claimed in its period";
			int slot = Array.IndexOf(c.MissionId, id);
			bool done = ItemData.Str(m, "_missionType") == "levelUp" ? c.Level >= ItemData.Int(m, "_requireValue1", 1)
				: slot >= 0 && c.MissionValue[slot] >= ItemData.Int(m, "_requireValue2", 1);
			if (!done)
				return "mission " + id + " refused: not finished";
			c.MissionField[(id - 1) >> 6] |= bit;
			if (daily)
				p.Account.DailyClaimMs[proto] = State.NowMs;
			if (slot >= 0)
			{
				c.MissionId[slot] = 0;
				c.MissionValue[slot] = 0;
			}
			int reward = ItemData.Int(m, "_rewardClass" + c.Class);
			if (reward == 0)
				reward = ItemData.Int(m, "_rewardClass1");
			string type = ItemData.Str(m, "_rewardType", "none");
			Pay(p, type, reward);
			p.Respond(46, new Dictionary<byte, object> { { 1, id }, { 2, reward } });
			if (type == "item")
				p.Respond(30, ItemHandlers.NewItemReply(p.Account, ItemHandlers.NewItem(p.Account, c.Id, (short)reward), 3));
			return "mission " + id + " complete -> " + type + " " + reward;
		}

		// A reward of the data's type (a mission's, op 46; a used item's, op 36): the account's gold, cash, and coins
		// and tickets (their refill settled first); the chosen character's exp, skill points, honor.
		public static void Pay(Peer p, string type, int reward)
		{
			Account a = p.Account;
			Character c = p.Char;
			switch (type)
			{
				case "gold": a.Gold += reward; break;
				case "cash": a.Cash += reward; break;
				case "exp": if (c != null) c.Exp += reward; break;
				case "skillPoint": if (c != null) c.SkillPoint += (short)reward; break;
				case "honor": if (c != null) c.Honor += reward; break;
				case "coin": Add(a, 0, reward); break;
				case "intoDS": Add(a, 1, reward); break;
				case "intoIW": Add(a, 2, reward); break;
				case "intoMP": Add(a, 3, reward); break;
			}
		}

		// A new character's Event missions (the review mission 2042) are the server's to give: each is ready to claim.
		public static void GiveEventMissions(Character c)
		{
			int slot = 0;
			for (int id = 1; Mission(id) != null && slot < Character.MissionSlots; id++)
			{
				JsonElement m = Mission(id).Value;
				if (ItemData.Str(m, "_missionType") != "Event")
					continue;
				c.MissionId[slot] = (short)id;
				c.MissionValue[slot++] = ItemData.Int(m, "_requireValue2", 1);
			}
		}

		// The mission of the client's sequential id (gProto.Awake: by _protoID, those of type none skipped).
		static JsonElement? Mission(int id)
		{
			List<JsonElement> missions = new List<JsonElement>();
			foreach (JsonElement m in ItemData.Array(ItemData.Fields, "_protoMission"))
			{
				if (ItemData.Str(m, "_missionType", "none") != "none")
					missions.Add(m);
			}
			missions.Sort((a, b) => ItemData.Int(a, "_protoID").CompareTo(ItemData.Int(b, "_protoID")));
			return id >= 1 && id <= missions.Count ? missions[id - 1] : (JsonElement?)null;
		}

		// The zone that holds the level protoId (gProto.GetProtoZone), and that level.
		static bool ZoneLevel(int protoId, out JsonElement zone, out JsonElement level)
		{
			foreach (string list in new[] { "_protoZone", "_protoZoneDS", "_protoZoneIW" })
			{
				foreach (JsonElement z in ItemData.Array(ItemData.Fields, list))
				{
					foreach (JsonElement l in ItemData.Array(z, "_level"))
					{
						if (ItemData.Int(l, "_protoID") == protoId)
						{
							zone = z;
							level = l;
							return true;
						}
					}
				}
			}
			zone = level = default(JsonElement);
			return false;
		}

		// The refills, by index 0 coins, 1 DS, 2 IW, 3 multiplayer tickets: the count at which each stops and the
		// minutes of one (netPeer: 10, 30, 60, 30). MinuteMs is the length of a minute (--refill-minute-ms).
		static readonly short[] s_cap = { 6, 3, 5, 3 };
		static readonly int[] s_minutes = { 10, 30, 60, 30 };
		public static int MinuteMs = 60000;

		static ref short Count(Account a, int r)
		{
			if (r == 0)
				return ref a.Coin;
			if (r == 1)
				return ref a.IntoDS;
			if (r == 2)
				return ref a.IntoIW;
			return ref a.IntoMP;
		}

		// The periods passed since the count fell below its cap, or since its last refill, each adding one.
		static void Settle(Account a, int r)
		{
			ref short n = ref Count(a, r);
			long period = (long)s_minutes[r] * MinuteMs;
			long passed = (State.NowMs - a.RefillFrom[r]) / period;
			if (n >= s_cap[r] || passed <= 0)
				return;
			n = (short)Math.Min(s_cap[r], n + passed);
			a.RefillFrom[r] += passed * period;
		}

		static void Add(Account a, int r, int amount)
		{
			Settle(a, r);
			Count(a, r) += (short)amount;
		}

		// netPeer.UseCoin, UseIntoDS, UseIntoIW, UseIntoMP: more than needed takes it, else the count goes to 0 (a
		// ticket at 0 is paid in cash, or MP in coins); falling below the cap starts the refill period now.
		static void Spend(Account a, int r, int need)
		{
			Settle(a, r);
			ref short n = ref Count(a, r);
			bool full = n >= s_cap[r];
			if (n > need)
			{
				n -= (short)need;
			}
			else
			{
				if (n == 0 && r == 1)
					a.Cash = Math.Max(0, a.Cash - ItemData.Int(ItemData.Fields, "_DSNeedCash"));
				else if (n == 0 && r == 2)
					a.Cash = Math.Max(0, a.Cash - ItemData.Int(ItemData.Fields, "_IWNeedCash"));
				else if (n == 0 && r == 3)
					Spend(a, 0, ItemData.Int(ItemData.Fields, "_MPNeedCoin"));
				n = 0;
			}
			if (full && n < s_cap[r])
				a.RefillFrom[r] = State.NowMs;
		}

		// The share of a daily mission proto's period (netPeer: 6 h for 1000, a day for the others) passed since its last
		// claim, 1 when it may be claimed again: the login's keys 27-31 (protos 1000-1040) and op 46.
		public static float DailyRate(Account a, int proto)
		{
			int claimed;
			if (!a.DailyClaimMs.TryGetValue(proto, out claimed))
				return 1f;
			return Math.Min(1f, (float)(State.NowMs - claimed) / ((proto == 1000 ? 360L : 1440L) * MinuteMs));
		}

		// The login's rates (keys 12, 14, 16, 26): 1 when full, else the share of the running period passed.
		public static float Rate(Account a, int r)
		{
			Settle(a, r);
			if (Count(a, r) >= s_cap[r])
				return 1f;
			return (float)(State.NowMs - a.RefillFrom[r]) / ((long)s_minutes[r] * MinuteMs);
		}

		// A game's start in zone level protoId spends as the client does: solo (op 51) a DS or IW ticket in those
		// zones, else the level's coins (SendGameStartSolo); a room (event 11) the level's coins, as a multiplayer
		// ticket where the zone is played by several (netPeer.OnEvent 11).
		public static void SpendOnStart(Account a, int protoId, bool solo)
		{
			JsonElement zone, level;
			if (!ZoneLevel(protoId, out zone, out level))
				return;
			string zoneType = ItemData.Str(zone, "_zoneType");
			string playType = ItemData.Str(zone, "_playType");
			int need = ItemData.Int(level, "_needCoin");
			if (solo && zoneType == "DS")
				Spend(a, 1, 1);
			else if (solo && zoneType == "IW")
				Spend(a, 2, 1);
			else if (solo || need > 0 && playType != "both" && playType != "multi")
				Spend(a, 0, need);
			else if (need > 0)
				Spend(a, 3, 1);
		}

		// ops 48 coins, 49 DS, 50 IW, 71 multiplayer tickets: {1:(short)count}, refilled by the periods passed.
		public static string Refill(Peer p, byte code)
		{
			int r = code == 48 ? 0 : code == 49 ? 1 : code == 50 ? 2 : 3;
			Settle(p.Account, r);
			short count = Count(p.Account, r);
			p.Respond(code, new Dictionary<byte, object> { { 1, count } });
			return "refill -> " + count;
		}

		// op 51 {1:(short)zone}: {100:(int)gameKey}.
		public static string GameStart(Peer p, Dictionary<byte, object> q)
		{
			SpendOnStart(p.Account, Param.Short(q, 1), true);
			p.GameZone = Param.Short(q, 1);
			p.Drops.Clear();
			p.GameKey = State.NextGameKey++;
			p.GameStartMs = State.NowMs;
			p.Respond(51, new Dictionary<byte, object> { { 100, p.GameKey } });
			Account a = p.Account;
			return "solo game zone " + Param.Short(q, 1) + " -> key " + p.GameKey + "; coins " + a.Coin + ", DS " + a.IntoDS + ", IW "
				+ a.IntoIW;
		}

		// op 53 {3:mob proto, 4:charId, 13-15:pos, 26:killer, [36:reward table]}: those echoed with 32:(short)exp (the
		// exp table's _baseExp at the zone's base level times the mob's _expWeight; none for a player), 24:(byte)1 when
		// the character reaches its next level, and a drop drawn from the table in 36 (_rItemArray): 36:(short)table,
		// 37:(int)(index << 24 | drop id << 16), kept for its pick-up (op 55).
		public static string CharDeath(Peer p, Dictionary<byte, object> q)
		{
			Dictionary<byte, object> r = new Dictionary<byte, object>
			{
				{ 4, Param.Short(q, 4) }, { 13, Param.Short(q, 13) }, { 14, Param.Short(q, 14) }, { 15, Param.Short(q, 15) },
				{ 26, Param.Short(q, 26) }
			};
			int exp = KillExp(p.GameZone, Param.Short(q, 3), Param.Short(q, 26));
			r[32] = (short)exp;
			if (GainExp(p.Char, exp))
				r[24] = (byte)1;
			string drop;
			short table = Param.Short(q, 36);
			int key = Drop(table, ref p.LastDrop, p.Drops, out drop);
			if (key != 0)
			{
				r[36] = table;
				r[37] = key;
			}
			p.Respond(53, r);
			return "solo death of " + Param.Short(q, 4) + " -> " + exp + " exp" + (r.ContainsKey(24) ? " (level " + p.Char.Level + ")" : "") + ", "
				+ drop;
		}

		// The exp of a kill in the zone (its proto id): none for a player or a killer id from 10000.
		public static int KillExp(short zoneProto, short mobProto, short killer)
		{
			JsonElement? mob = Find("_protoMob", mobProto);
			if (mob == null || ItemData.Str(mob.Value, "_objType", "_mob") == "_player" || killer >= 10000)
				return 0;
			JsonElement zone, level;
			int baseLevel = ZoneLevel(zoneProto, out zone, out level) ? ItemData.Int(level, "_baseLevel", 1) : 1;
			JsonElement? row = ItemData.At(ItemData.Fields, "_protoExp", baseLevel - 1);
			return row == null ? 0 : (int)Math.Round(ItemData.Int(row.Value, "_baseExp") * ItemData.Num(mob.Value, "_expWeight", 1));
		}

		// A drop drawn from the reward table, kept under a new id for its pick-up: key 37's value, 0 for none.
		public static int Drop(short table, ref byte lastDrop, Dictionary<byte, KeyValuePair<int, short>> drops, out string drop)
		{
			drop = "no drop";
			int index;
			short count;
			int proto = ItemData.Draw(table, out index, out count);
			if (proto == 0)
				return 0;
			byte id = ++lastDrop == 0 ? ++lastDrop : lastDrop;
			drops[id] = new KeyValuePair<int, short>(proto, count);
			drop = "drop " + id + ": " + count + " x " + proto;
			return index << 24 | id << 16;
		}

		// Adds exp to the character; true when it reaches the next level of the exp table (its _needExp summed up to
		// the level, as gProto sums them), which it then takes.
		public static bool GainExp(Character c, int exp)
		{
			if (c == null || exp <= 0)
				return false;
			c.Exp += exp;
			int total = 0;
			for (int i = 0; i < c.Level; i++)
			{
				JsonElement? row = ItemData.At(ItemData.Fields, "_protoExp", i);
				if (row == null)
					return false;
				total += ItemData.Int(row.Value, "_needExp");
			}
			if (c.Exp < total || c.Level >= ItemData.Int(ItemData.Fields, "_maxLevel"))
				return false;
			c.Level++;
			return true;
		}

		// op 55 {12:(byte)drop id}: a drop of this game picked up: gold (_itemType gold) as 40 {24:(long)gold,
		// 27:(int)amount}, an item as 30/33 with ok=4; nothing for an unknown id.
		public static string PickUp(Peer p, Dictionary<byte, object> q)
		{
			byte id = Param.Byte(q, 12);
			KeyValuePair<int, short> drop;
			if (!p.Drops.TryGetValue(id, out drop))
				return "pick-up " + id + ": no such drop";
			p.Drops.Remove(id);
			return "pick-up " + id + ": " + Give(p, drop.Key, drop.Value, 40, 4);
		}

		// Gold goes to the account as op goldCode {24, 27}; an item through ItemHandlers.Grant with ok.
		public static string Give(Peer p, int proto, short count, byte goldCode, byte ok)
		{
			JsonElement? item = ItemData.Proto(proto);
			if (item != null && ItemData.Str(item.Value, "_itemType") == "gold")
			{
				p.Account.Gold += count;
				p.Respond(goldCode, new Dictionary<byte, object> { { 24, p.Account.Gold }, { 27, (int)count } });
				return count + " gold";
			}
			ItemHandlers.Grant(p, proto, count, ok);
			return count + " x item " + proto;
		}

		// op 54 {100:gameKey}: {1:(short)play time in s, 2:(byte)rewards, 3:(byte)0}, then the rewards: one draw of the
		// level's _rewardItemAdd table (gold as op 41, an item as 30/33 ok=9); then op 42 with three cards of that
		// table {34-36:(long)(count << 32 | table << 16 | index)} for the picks of op 42. The zone is marked cleared first.
		public static string GameResult(Peer p, Dictionary<byte, object> q)
		{
			ZoneClear(p.Char, p.GameZone);
			return "solo game result -> " + Reward(p, PlaySeconds(p.GameStartMs), p.GameZone);
		}

		// A solo clear in a dungeon zone marks it as the client does (netPeer.SendGameResultSolo, SendZoneComplete): the
		// 3 bits of its icon in ZoneField (21 icons a long) take the level after the one marked, up to the zone's
		// last of three (protoZone.GetLimitLevel), for the map of the next login (keys 35-38).
		static void ZoneClear(Character c, int protoId)
		{
			JsonElement zone, level;
			if (c == null || !ZoneLevel(protoId, out zone, out level) || ItemData.Str(zone, "_zoneType") != "dungeon")
				return;
			int icon = ItemData.Int(zone, "_iconID");
			if (icon < 1 || icon > 21 * c.ZoneField.Length)
				return;
			int at = (icon - 1) / 21, shift = (icon - 1) % 21 * 3;
			int last = Math.Min(new List<JsonElement>(ItemData.Array(zone, "_level")).Count, 3) - 1;
			long next = Math.Min(c.ZoneField[at] >> shift & 7, last) + 1;
			c.ZoneField[at] = c.ZoneField[at] & ~(7L << shift) | next << shift;
		}

		// op 54 and the rewards of the zone level's table, for a solo game or each member of a room (event 22).
		public static string Reward(Peer p, short seconds, int zoneLevel)
		{
			JsonElement zone, level;
			bool known = ZoneLevel(zoneLevel, out zone, out level);
			if (known && ItemData.Str(zone, "_zoneType") == "DS")
				return StageReward(p, seconds);
			short table = known ? (short)ItemData.Int(level, "_rewardItemAdd") : (short)0;
			int index;
			short count;
			int proto = ItemData.Draw(table, out index, out count);
			Dictionary<byte, object> r = Result(seconds);
			r[2] = (byte)(proto != 0 ? 1 : 0);
			r[3] = (byte)0;
			p.Respond(54, r);
			string reward = proto != 0 ? Give(p, proto, count, 41, 9) : "no reward";
			p.Dice.Clear();
			Dictionary<byte, object> dice = new Dictionary<byte, object>();
			for (int i = 0; i < 3 && table != 0; i++)
			{
				proto = ItemData.Draw(table, out index, out count);
				if (proto == 0)
					break;
				p.Dice.Add(new KeyValuePair<int, short>(proto, count));
				dice[(byte)(34 + i)] = (long)count << 32 | (long)table << 16 | (long)index;
			}
			if (dice.Count > 0)
				p.Respond(42, dice);
			return seconds + " s, " + reward + ", " + dice.Count + " cards";
		}

		// op 54 of a DS stage: the items of the stage's row (the character's DsCur) of its class's _protoRewardDS table at
		// its level's ten (_level10 ... _level60), each by its _itemPer, as 30/33 ok=9; the stage counts done (the client
		// counts it too). No cards.
		static string StageReward(Peer p, short seconds)
		{
			Character c = p.Char;
			List<KeyValuePair<int, short>> items = new List<KeyValuePair<int, short>>();
			JsonElement? row = ItemData.At(ItemData.Fields, "_protoRewardDS" + c.Class, c.DsCur);
			if (row != null)
			{
				foreach (JsonElement i in ItemData.Array(row.Value, "_level" + Math.Min(60, Math.Max(10, c.Level / 10 * 10))))
				{
					if (State.Random.NextDouble() < ItemData.Num(i, "_itemPer", 1))
						items.Add(new KeyValuePair<int, short>(ItemData.Int(i, "_itemID"), (short)ItemData.Int(i, "_itemNum", 1)));
				}
			}
			c.DsCur++;
			Dictionary<byte, object> r = Result(seconds);
			r[2] = (byte)items.Count;
			r[3] = (byte)0;
			p.Respond(54, r);
			string given = "";
			foreach (KeyValuePair<int, short> item in items)
				given += ", " + Give(p, item.Key, item.Value, 41, 9);
			return seconds + " s, DS stage " + c.DsCur + " cleared" + given;
		}

		// op 42 {33:(byte)picks before}: one of the dealt cards, at random; the second pick costs _rewardNeedCash2
		// cash, later ones _rewardNeedCash3. Nothing when no card is left or the cash is short.
		public static string PickCard(Peer p, Dictionary<byte, object> q)
		{
			int before = Param.Byte(q, 33);
			int cash = before == 0 ? 0 : ItemData.Int(ItemData.Fields, before == 1 ? "_rewardNeedCash2" : "_rewardNeedCash3");
			if (p.Dice.Count == 0 || p.Account.Cash < cash)
				return "card pick " + before + ": refused";
			p.Account.Cash -= cash;
			int n = State.Random.Next(p.Dice.Count);
			KeyValuePair<int, short> card = p.Dice[n];
			p.Dice.RemoveAt(n);
			return "card pick " + before + " (" + cash + " cash): " + Give(p, card.Key, card.Value, 41, 5);
		}

		public static short PlaySeconds(int startMs)
		{
			return (short)Math.Min(short.MaxValue, Math.Max(0, (State.NowMs - startMs) / 1000));
		}

		public static Dictionary<byte, object> Result(short seconds)
		{
			return new Dictionary<byte, object> { { 1, seconds }, { 2, (byte)0 } };
		}

		// op 56 {4, 11, 13, 14, 15:short, 31:byte continues used}: echoed, for the cash the rebirth window asks
		// (UIManagerGame.CreateWin_GameRebirth: _DSContinueCash, _IWContinueCash, else the _continueNeedCash row of
		// the zone's level by the continues used); 100 is the free rebirth of a cleared game. Nothing when the cash
		// is short.
		public static string CharRebirth(Peer p, Dictionary<byte, object> q)
		{
			int used = Param.Byte(q, 31);
			int cash = 0;
			JsonElement zone, level;
			if (used < 100 && ZoneLevel(p.GameZone, out zone, out level))
			{
				string type = ItemData.Str(zone, "_zoneType");
				List<JsonElement> rows = new List<JsonElement>(ItemData.Array(ItemData.Fields, "_continueNeedCash"));
				int row = Math.Min(ItemData.Int(level, "_baseLevel", 1) / 10, rows.Count - 1);
				if (type == "DS" || type == "IW")
					cash = ItemData.Int(ItemData.Fields, type == "DS" ? "_DSContinueCash" : "_IWContinueCash");
				else if (row >= 0)
					cash = ItemData.Int(rows[row], used == 0 ? "_1" : used == 1 ? "_2" : "_3");
			}
			if (p.Account.Cash < cash)
				return "solo rebirth of " + Param.Short(q, 4) + ": " + cash + " cash asked, " + p.Account.Cash + " held";
			p.Account.Cash -= cash;
			p.Respond(56, new Dictionary<byte, object>
			{
				{ 4, Param.Short(q, 4) }, { 11, Param.Short(q, 11) }, { 13, Param.Short(q, 13) }, { 14, Param.Short(q, 14) },
				{ 15, Param.Short(q, 15) }, { 31, (byte)used }
			});
			return "solo rebirth of " + Param.Short(q, 4) + " for " + cash + " cash";
		}

		// The entry of a gProto list with that _protoID.
		static JsonElement? Find(string list, int protoId)
		{
			foreach (JsonElement e in ItemData.Array(ItemData.Fields, list))
			{
				if (ItemData.Int(e, "_protoID") == protoId)
					return e;
			}
			return null;
		}

		// op 60: {1:(short)rank 1, 2:(short)rank 2} of the chosen character (0 = none).
		public static string MyRank(Peer p)
		{
			short rank1 = (short)(Ranked(1).IndexOf(p.Char) + 1);
			short rank2 = (short)(Ranked(2).IndexOf(p.Char) + 1);
			p.Respond(60, new Dictionary<byte, object> { { 1, rank1 }, { 2, rank2 } });
			return "my rank -> " + rank1 + ", " + rank2;
		}

		// ops 61, 62: one row per character (the first 100), by point 1 or point 2, then 63 or 64.
		public static string RankList(Peer p, byte code)
		{
			int type = code - 60;
			List<Character> ranked = Ranked(type);
			int rows = Math.Min(ranked.Count, RankRows);
			for (int i = 0; i < rows; i++)
				p.Respond(code, RankRow(ranked[i], type));
			p.Respond((byte)(code + 2), null);
			return "rank list " + type + " -> " + rows + " rows";
		}

		static List<Character> Ranked(int type)
		{
			List<Character> list = new List<Character>(State.AllChars());
			list.Sort((a, b) =>
			{
				int pa = type == 1 ? a.Point1 : a.Point2;
				int pb = type == 1 ? b.Point1 : b.Point2;
				return pa != pb ? pb.CompareTo(pa) : a.Id.CompareTo(b.Id);
			});
			return list;
		}

		// {1:long charId, 3:name, 4:byte class, 5:byte level, 6:int point, 7:int value, 8:country, 9-12:short stats,
		// 13-19:float, 20-27:short avatar protos, 28:short satellite}
		static Dictionary<byte, object> RankRow(Character c, int type)
		{
			string country = "";
			foreach (Account a in State.Accounts.Values)
			{
				if (a.Chars.Contains(c) && a.Country != null)
					country = a.Country;
			}
			int point = type == 1 ? c.Point1 : c.Point2;
			Dictionary<byte, object> row = new Dictionary<byte, object>
			{
				{ 1, c.Id }, { 3, c.Name }, { 4, c.Class }, { 5, c.Level }, { 6, point }, { 7, type == 1 ? 0 : point },
				{ 8, country }, { 28, c.Satellite }
			};
			for (int i = 0; i < 4; i++)
				row[(byte)(9 + i)] = c.Stats[i];
			for (int i = 0; i < 7; i++)
				row[(byte)(13 + i)] = c.Abilities[i];
			for (int i = 0; i < 8; i++)
				row[(byte)(20 + i)] = c.AvatarProtos[i];
			return row;
		}
	}
}
