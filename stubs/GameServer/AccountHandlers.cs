// Stand-in game server (a plain stand-in for the online game server, which can't be had): AccountHandlers, the
// connection's start and end, account creation (op 21), login (op 22: on the first connection a redirect, op 4, to
// this same server; then the character and item lists), the daily gift (op 59) and the resume of a lost session
// (op 13).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	static class AccountHandlers
	{
		// The version push (op 2): version 1.0, minor 0 (the client's own, Assets/Resources/_gNet.json), no forced
		// minor update; the store page (4, the update page, and the review page where 5 is empty) is the stand-in's
		// own placeholder.
		public static void Connected(Peer p)
		{
			State.Peers.Add(p);
			p.Respond(2, new Dictionary<byte, object> { { 1, "1.0" }, { 4, "http://store.example/app" }, { 5, "" }, { 10, "0" }, { 11, (byte)0 } });
		}

		// A logged-in connection that ends is kept for op 13.
		public static void Disconnected(Peer p)
		{
			RoomHandlers.LeaveRoom(p);
			p.InLobby = false;
			if (p.Account != null && p.Account.Online == p)
				State.Lost[p.Id] = new LostSession { Account = p.Account, Char = p.Char, LastSeq = p.LastSeq };
			Logout(p);
			State.Peers.Remove(p);
		}

		// op 13 {1:int oldPeerId}: 2 = 1 and 199 = the last sequence number the old connection sent, when it ended
		// logged in (one still open is closed) and its account is not online since; else 2 = 0 (the client then
		// disconnects with its message).
		public static string Reconnect(Peer p, Dictionary<byte, object> q)
		{
			int id = Param.Int(q, 1);
			Peer open = State.Peers.Find(delegate (Peer x) { return x.Id == id && x != p; });
			if (open != null)
			{
				Disconnected(open);
				open.Close();
			}
			LostSession lost;
			if (!State.Lost.TryGetValue(id, out lost) || lost.Account.Online != null)
			{
				p.Respond(13, new Dictionary<byte, object> { { 2, (byte)0 } });
				return "reconnect of peer " + id + " -> refused";
			}
			State.Lost.Remove(id);
			p.Account = lost.Account;
			p.Char = lost.Char;
			p.LastSeq = lost.LastSeq;
			p.Account.Online = p;
			p.Respond(13, new Dictionary<byte, object> { { 2, (byte)1 }, { 199, lost.LastSeq } });
			return "reconnect of peer " + id + " '" + p.Account.Id + "' -> 1, last " + lost.LastSeq;
		}

		// op 21 {2:id, 3:pw, 6:ticks, 7:country}: 1 = made (the client then logs in by itself), 0 = empty id or
		// password, or the id is taken.
		public static string CreateAccount(Peer p, Dictionary<byte, object> q)
		{
			string id = Param.Str(q, 2);
			string pw = Param.Str(q, 3);
			byte result = 1;
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pw) || State.Accounts.ContainsKey(id))
			{
				result = 0;
			}
			else
			{
				Account account = new Account();
				account.Id = id;
				account.Password = pw;
				account.Country = Param.Str(q, 7);
				account.CreationTime = q.ContainsKey(6) ? Param.Long(q, 6) : DateTime.Now.Ticks;
				account.LastLogout = account.CreationTime;
				State.Accounts[id] = account;
			}
			p.Respond(21, new Dictionary<byte, object> { { 1, result } });
			return "create account '" + id + "' -> " + result;
		}

		// op 22 {2:id, 3:pw, 7:country, ...}: 1 = ok, then 27, 28 x N, 37, 38 x M; 0 = no such id; 2 = wrong
		// password. A second login to the same account takes it over: the first connection gets op 23.
		public static string Login(Peer p, Dictionary<byte, object> q)
		{
			string id = Param.Str(q, 2);
			Account account;
			if (id == null || !State.Accounts.TryGetValue(id, out account))
			{
				p.Respond(22, new Dictionary<byte, object> { { 1, (byte)0 } });
				return "login '" + id + "' -> 0 (no such id)";
			}
			if (Param.Str(q, 3) != account.Password)
			{
				p.Respond(22, new Dictionary<byte, object> { { 1, (byte)2 } });
				return "login '" + id + "' -> 2 (wrong password)";
			}
			// The first server's login sends the client on to the game server, here this same one (op 4); the
			// client logs in there with key 33. The account's connection meanwhile hears of the try (op 24). Op 4
			// carries the port as a short: on a port above 32767 there is no address to send, and the login is
			// answered here.
			if (!q.ContainsKey(33) && Program.Port <= short.MaxValue)
			{
				if (account.Online != null && account.Online != p)
					account.Online.Respond(24, null);
				p.Respond(4, new Dictionary<byte, object> { { 1, 1 }, { 2, "127.0.0.1" }, { 3, (short)Program.Port } });
				return "login '" + id + "' -> op 4 (to 127.0.0.1:" + Program.Port + ")";
			}
			if (account.Online != null && account.Online != p)
			{
				Peer old = account.Online;
				old.Respond(23, null);
				RoomHandlers.LeaveRoom(old);
				old.InLobby = false;
				Logout(old);
			}
			RoomHandlers.LeaveRoom(p);
			foreach (KeyValuePair<int, LostSession> lost in new List<KeyValuePair<int, LostSession>>(State.Lost))
			{
				if (lost.Value.Account == account)
					State.Lost.Remove(lost.Key);
			}
			p.Char = null;
			p.Account = account;
			account.Online = p;
			account.ExecCount++;
			if (Param.Str(q, 7) != null)
				account.Country = Param.Str(q, 7);

			Dictionary<byte, object> reply = new Dictionary<byte, object>
			{
				{ 1, (byte)1 },
				{ 9, account.Gold }, { 10, account.Cash },
				// the rates first: they count in the refills due
				{ 12, MissionHandlers.Rate(account, 0) }, { 14, MissionHandlers.Rate(account, 1) },
				{ 16, MissionHandlers.Rate(account, 2) }, { 26, MissionHandlers.Rate(account, 3) },
				{ 11, account.Coin }, { 13, account.IntoDS }, { 15, account.IntoIW }, { 25, account.IntoMP },
				{ 17, account.CreationTime }, { 18, account.LastLogout }, { 19, account.ExecCount },
				{ 20, account.TutorialStep }, { 21, EventBits(account) }, { 22, DailyGift(account) }, { 24, account.TutorialClass },
				{ 27, MissionHandlers.DailyRate(account, 1000) }, { 28, MissionHandlers.DailyRate(account, 1010) },
				{ 29, MissionHandlers.DailyRate(account, 1020) }, { 30, MissionHandlers.DailyRate(account, 1030) },
				{ 31, MissionHandlers.DailyRate(account, 1040) },
				{ 32, 0 }
			};
			// the country the client found (op 21/22 key 7), else the region of this machine's locale (LANG): a
			// loopback connection has no address to look up. A locale with no region (C, the invariant culture) is
			// an unknown place, named as the client's own lookup names one ("Unknown : Unknown", netPeer.getGeoIP).
			reply[7] = account.Country ?? (CultureInfo.CurrentCulture.Name.Length == 0 ? "Unknown : Unknown"
				: RegionInfo.CurrentRegion.TwoLetterISORegionName + " : " + RegionInfo.CurrentRegion.EnglishName);
			p.Respond(22, reply);

			p.Respond(27, new Dictionary<byte, object> { { 1, (byte)account.Chars.Count } });
			foreach (Character c in account.Chars)
				p.Respond(28, CharacterHandlers.Row(c));
			int count = Math.Min(account.Items.Count, 255);
			p.Respond(37, new Dictionary<byte, object> { { 8, (byte)count } });
			for (int i = 0; i < count; i++)
				p.Respond(38, ItemHandlers.Row(account.Items[i]));
			return "login '" + id + "' -> 1, " + account.Chars.Count + " characters, " + count + " items; coins " + account.Coin
				+ " (rate " + reply[12] + ")";
		}

		// Login key 22: the days of gifts taken (low 7 bits), and 0x80 while today's is not taken.
		static byte DailyGift(Account account)
		{
			int days = Math.Min(account.GiftDays, 127);
			return (byte)(account.GiftDay != DateTime.Today.Ticks && ItemData.Array(ItemData.Fields, "_protoDailyGift").Any() ? days | 0x80 : days);
		}

		// op 59: today's gift, the game data's rewards for the next day (the last day's once all are taken): 59
		// {1:(byte)n}, then the n rewards that their chances give (ok=9); {1:0} when today's is taken.
		public static string DailyGiftReq(Peer p)
		{
			Account account = p.Account;
			if ((DailyGift(account) & 0x80) == 0)
			{
				p.Respond(59, new Dictionary<byte, object> { { 1, (byte)0 } });
				return "daily gift -> 0 (taken today)";
			}
			List<JsonElement> days = ItemData.Array(ItemData.Fields, "_protoDailyGift").ToList();
			List<JsonElement> rewards = new List<JsonElement>();
			foreach (JsonElement r in days[Math.Min(account.GiftDays, days.Count - 1)].GetProperty("_itemReward").EnumerateArray())
			{
				if (State.Random.NextDouble() < r.GetProperty("_itemPer").GetDouble())
					rewards.Add(r);
			}
			account.GiftDay = DateTime.Today.Ticks;
			account.GiftDays++;
			p.Respond(59, new Dictionary<byte, object> { { 1, (byte)rewards.Count } });
			foreach (JsonElement r in rewards)
				ItemHandlers.Grant(p, ItemData.Int(r, "_itemID"), (short)ItemData.Int(r, "_itemNum"), 9);
			return "daily gift day " + account.GiftDays + " -> " + rewards.Count + " rewards";
		}

		// Key 21: bit 0 while a sale runs (State.Sales), the two bits of each one that doesn't set as if bought.
		static byte EventBits(Account account)
		{
			int bits = account.EventBits | (State.Sales.Length > 0 ? 1 : 0);
			for (int e = 1; e <= 3; e++)
			{
				if (Array.IndexOf(State.Sales, e) < 0)
					bits |= 3 << (2 * e - 1);
			}
			return (byte)bits;
		}

		static void Logout(Peer p)
		{
			if (p.Account == null)
				return;
			if (p.Account.Online == p)
			{
				p.Account.Online = null;
				p.Account.LastLogout = DateTime.Now.Ticks;
			}
			p.Account = null;
			p.Char = null;
		}
	}
}
