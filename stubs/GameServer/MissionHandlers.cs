// Stand-in game server (a plain stand-in for the online game server, which can't be had): MissionHandlers,
// missions (ops 45, 46), the refill timers (ops 48, 49, 50, 71), the solo game's start, deaths, rebirths and result
// (ops 51, 53, 56, 54) and the ranks (ops 60, 61, 62).
//
// Rewards are the game's data (on the client), so the stand-in gives none: a mission pays 0, a kill gives no exp
// and drops nothing, a result brings no reward message.
using System;
using System.Collections.Generic;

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

		// op 46 {1:(short)missionId}: its bit set, its slot freed; {1:(short)id, 2:(int)0} (no reward amount).
		public static string MissionComplete(Peer p, Dictionary<byte, object> q)
		{
			Character c = p.Char;
			short id = Param.Short(q, 1);
			if (c == null)
				return null;
			if (id >= 1 && id <= 64 * c.MissionField.Length)
				c.MissionField[(id - 1) >> 6] |= 1L << ((id - 1) & 63);
			int slot = Array.IndexOf(c.MissionId, id);
			if (slot >= 0)
			{
				c.MissionId[slot] = 0;
				c.MissionValue[slot] = 0;
			}
			p.Respond(46, new Dictionary<byte, object> { { 1, id }, { 2, 0 } });
			return "mission " + id + " complete";
		}

		// ops 48 coins, 49 DS, 50 IW, 71 multiplayer tickets: {1:(short)count}. The client spends them without
		// telling the server, so the count sent is the account's, which stays full: a refill fills up.
		public static string Refill(Peer p, byte code)
		{
			Account a = p.Account;
			short count = code == 48 ? a.Coin : code == 49 ? a.IntoDS : code == 50 ? a.IntoIW : a.IntoMP;
			p.Respond(code, new Dictionary<byte, object> { { 1, count } });
			return "refill -> " + count;
		}

		// op 51 {1:(short)zone}: {100:(int)gameKey}.
		public static string GameStart(Peer p, Dictionary<byte, object> q)
		{
			p.GameKey = State.NextGameKey++;
			p.GameStartMs = State.NowMs;
			p.Respond(51, new Dictionary<byte, object> { { 100, p.GameKey } });
			return "solo game zone " + Param.Short(q, 1) + " -> key " + p.GameKey;
		}

		// op 53 {4:charId, 13-15:pos, 26:killer, ...}: those echoed, with 32:(short)0 exp and no drop.
		public static string CharDeath(Peer p, Dictionary<byte, object> q)
		{
			p.Respond(53, new Dictionary<byte, object>
			{
				{ 4, Param.Short(q, 4) }, { 13, Param.Short(q, 13) }, { 14, Param.Short(q, 14) }, { 15, Param.Short(q, 15) },
				{ 26, Param.Short(q, 26) }, { 32, (short)0 }
			});
			return "solo death of " + Param.Short(q, 4) + " -> no exp, no drop";
		}

		// op 54 {100:gameKey}: {1:(short)play time in s, 2:(byte)0 rewards}.
		public static string GameResult(Peer p, Dictionary<byte, object> q)
		{
			short seconds = PlaySeconds(p.GameStartMs);
			p.Respond(54, Result(seconds));
			return "solo game result -> " + seconds + " s, no reward";
		}

		public static short PlaySeconds(int startMs)
		{
			return (short)Math.Min(short.MaxValue, Math.Max(0, (State.NowMs - startMs) / 1000));
		}

		public static Dictionary<byte, object> Result(short seconds)
		{
			return new Dictionary<byte, object> { { 1, seconds }, { 2, (byte)0 } };
		}

		// op 56 {4, 11, 13, 14, 15:short, 31:byte}: echoed.
		public static string CharRebirth(Peer p, Dictionary<byte, object> q)
		{
			p.Respond(56, new Dictionary<byte, object>
			{
				{ 4, Param.Short(q, 4) }, { 11, Param.Short(q, 11) }, { 13, Param.Short(q, 13) }, { 14, Param.Short(q, 14) },
				{ 15, Param.Short(q, 15) }, { 31, Param.Byte(q, 31) }
			});
			return "solo rebirth of " + Param.Short(q, 4);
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
