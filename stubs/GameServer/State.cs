// Stand-in game server (a plain stand-in for the online game server, which can't be had): State, what it keeps in
// memory for the life of the process (accounts, characters, items, quick slots, missions, ranks' figures and
// rooms), the server clock, and the records it is made of. Every change happens under State.Sync.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GameServer
{
	static class State
	{
		public static readonly object Sync = new object();

		static readonly Stopwatch s_clock = Stopwatch.StartNew();

		public static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public static readonly List<Peer> Peers = new List<Peer>();
		// Connections that ended while logged in, by peer id: op 13 of the same client takes the session over.
		public static readonly Dictionary<int, LostSession> Lost = new Dictionary<int, LostSession>();
		public static readonly List<Room> Rooms = new List<Room>();
		public static readonly Random Random = new Random();

		// The coupons (op 69): code -> pairs of item proto id (the game's item table, _gProto.json) and count. The
		// client sends a numeric code as its number.
		public static readonly Dictionary<int, short[]> Coupons = new Dictionary<int, short[]>
		{
			{ 11111, new short[] { 20001, 3 } },				// 3 HP potions
			{ 22222, new short[] { 20001, 2, 20002, 2 } },		// 2 HP and 2 MP potions
		};

		public static long NextCharId = 1;
		public static long NextItemId = 1;
		public static int NextRoomId = 1;
		public static int NextGameKey = 1;

		// The shop events (sales) running, the stand-in's own list: event windows 1-3 (netPeer.IsShopEvent, from
		// levels 1, 30 and 40).
		public static readonly int[] Sales = { 1, 2, 3 };

		// The one server clock (Welcome, Pong, play times): ms since the process started.
		public static int NowMs
		{
			get { return (int)s_clock.ElapsedMilliseconds; }
		}

		public static IEnumerable<Character> AllChars()
		{
			foreach (Account account in Accounts.Values)
			{
				foreach (Character c in account.Chars)
					yield return c;
			}
		}
	}

	// A new account's figures are the stand-in's own fixed defaults: 10000 gold, 100 cash, full refills (6 coins,
	// 3 DS tickets, 5 IW tickets, 3 multiplayer tickets: the counts at which the client stops its refill timers),
	// no class's tutorial done yet and no daily gift taken yet.
	sealed class Account
	{
		public string Id;
		public string Password;
		public string Country;
		public long Gold = 10000;
		public int Cash = 100;
		public short Coin = 6;
		public short IntoDS = 3;
		public short IntoIW = 5;
		public short IntoMP = 3;
		public readonly long[] RefillFrom = new long[4];	// server ms: the start of the running refill period of each count
		public long CreationTime;
		public long LastLogout;
		public int ExecCount;
		public byte TutorialStep;
		public byte TutorialClass;
		public byte EventBits;								// events bought (op 58)
		public int GiftDays;								// daily gifts taken
		public long GiftDay;								// the day (DateTime.Today.Ticks) of the last one
		public readonly List<Character> Chars = new List<Character>();
		public readonly List<Item> Items = new List<Item>();
		public readonly HashSet<int> UsedCoupons = new HashSet<int>();
		public readonly Dictionary<int, int> DailyClaimMs = new Dictionary<int, int>();	// server ms of each daily mission proto's last claim (the client times them by account)
		public Peer Online;

		public Item FindItem(long id)
		{
			foreach (Item item in Items)
			{
				if (item.Id == id)
					return item;
			}
			return null;
		}
	}

	// A new character: level 1, no exp, no skill points, nothing equipped, no zone or mission done.
	sealed class Character
	{
		public const int MissionSlots = 30;

		public long Id;
		public byte Class;
		public string Name;
		public byte Level = 1;
		public int Exp;
		public short SkillPoint;
		public int Honor;
		public long CreationTime;
		public readonly long[] Avatar = new long[8];		// item ids, op 43
		public readonly long[] Quick = new long[8];			// item ids, op 44
		public readonly long[] ZoneField = new long[4];
		public readonly long[] MissionField = new long[4];	// completed missions, one bit each (op 46)
		public readonly short[] MissionId = new short[MissionSlots];	// missions in progress (op 45)
		public readonly int[] MissionValue = new int[MissionSlots];
		public int DsCur;
		public int IwCur;
		public int Point1;									// rank 1 and rank 2 figures
		public int Point2;
		// the last op 74 (the rank rows show them)
		public readonly short[] Stats = new short[4];		// physical, mental, attack, dex
		public readonly float[] Abilities = new float[7];	// move speed, attack speed, critical, accuracy, freeze, infection, luck
		public readonly short[] AvatarProtos = new short[8];
		public short Satellite;
	}

	sealed class LostSession
	{
		public Account Account;
		public Character Char;
		public byte LastSeq;
	}

	sealed class Item
	{
		public long Id;
		public long CharId;
		public short ProtoId;
		public short Count = 1;
		public byte Provide;
		public byte Strengthen;
		public short ExValue1;
		public float ExValue2;
		public float ExValue3;
		public float ExValue4;
		public byte Upgrading;
		public float UpgradeRate;
	}

	// A game room. The client sends no user limit, so every room holds 4 (the four slots of event 10).
	sealed class Room
	{
		public const int MaxUsers = 4;

		public int Id;
		public string Name;
		public string Password;
		public short Zone;
		public bool Playing;
		public bool ResultSent;
		public int StartedMs;
		public byte LastDrop;
		public readonly Dictionary<byte, KeyValuePair<int, short>> Drops = new Dictionary<byte, KeyValuePair<int, short>>();	// the game's drops
		public int NextActor = 1;
		public readonly short[] Slots = new short[MaxUsers];
		public readonly List<Peer> Members = new List<Peer>();

		// "roomName^roomId", as the client names rooms
		public string NameId
		{
			get { return Name + "^" + Id; }
		}

		// "actorCount^maxUser^w|x^p|x^zoneId" (gameRoomStat.cs)
		public string Info
		{
			get
			{
				return Members.Count + "^" + MaxUsers + "^" + (string.IsNullOrEmpty(Password) ? "x" : "w") + "^"
					+ (Playing ? "p" : "x") + "^" + Zone;
			}
		}

		public int[] Actors()
		{
			int[] actors = new int[Members.Count];
			for (int i = 0; i < actors.Length; i++)
				actors[i] = Members[i].Actor;
			return actors;
		}
	}
}
