// Stand-in game server (a plain stand-in for the online game server, which can't be had): ItemHandlers, the
// inventory and the shop: buying an item (op 30), selling (op 31), disassembling (op 32), skill levels (op 34),
// upgrades (op 35), using an item (op 36), the in-app purchase steps (op 65, never a purchase), coupons (op 69),
// and the item row of the login list (op 38).
//
// The stand-in has no item table (prices, stacks, rewards, upgrade and skill rules are the game's data, on the
// client): an item bought is a new item and costs nothing, selling pays nothing, and the replies carry the
// account's gold and cash unchanged.
using System.Collections.Generic;

namespace GameServer
{
	static class ItemHandlers
	{
		public static Item NewItem(Account account, long charId, short protoId)
		{
			Item item = new Item();
			item.Id = State.NextItemId++;
			item.CharId = charId;
			item.ProtoId = protoId;
			account.Items.Add(item);
			return item;
		}

		// Op 30, a new item: {1:(byte)ok, 9:long id, 10:long charId, 11:short proto, 14:short count, 15:byte provide,
		// 17:short, 18-20:float, 24:long gold, 25:int cash}.
		public static Dictionary<byte, object> NewItemReply(Account account, Item item, byte ok)
		{
			return new Dictionary<byte, object>
			{
				{ 1, ok }, { 9, item.Id }, { 10, item.CharId }, { 11, item.ProtoId }, { 14, item.Count }, { 15, item.Provide },
				{ 17, item.ExValue1 }, { 18, item.ExValue2 }, { 19, item.ExValue3 }, { 20, item.ExValue4 },
				{ 24, account.Gold }, { 25, account.Cash }
			};
		}

		// Op 38, a row of the login's item list.
		public static Dictionary<byte, object> Row(Item item)
		{
			return new Dictionary<byte, object>
			{
				{ 9, item.Id }, { 10, item.CharId }, { 11, item.ProtoId }, { 14, item.Count }, { 15, item.Provide },
				{ 16, item.Strengthen }, { 17, item.ExValue1 }, { 18, item.ExValue2 }, { 19, item.ExValue3 },
				{ 20, item.ExValue4 }, { 22, item.Upgrading }, { 23, item.UpgradeRate }
			};
		}

		static Dictionary<byte, object> Money(Account account)
		{
			return new Dictionary<byte, object> { { 24, account.Gold }, { 25, account.Cash } };
		}

		// op 30 {11:(short)protoId}: op 30 ok=1 with the new item, for the chosen character (0 if none yet).
		public static string CreateItem(Peer p, Dictionary<byte, object> q)
		{
			Item item = NewItem(p.Account, p.Char != null ? p.Char.Id : 0, Param.Short(q, 11));
			p.Respond(30, NewItemReply(p.Account, item, 1));
			return "buy item proto " + item.ProtoId + " -> id " + item.Id;
		}

		// op 31 {9:(long)itemId}: {2:(byte)1, 9, 24, 25}, or {2:0} for an item the account lacks.
		public static string DeleteItem(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			Item item = p.Account.FindItem(id);
			if (item == null)
			{
				p.Respond(31, new Dictionary<byte, object> { { 2, (byte)0 } });
				return "sell item " + id + " -> 0 (no such item)";
			}
			p.Account.Items.Remove(item);
			Dictionary<byte, object> reply = Money(p.Account);
			reply[2] = (byte)1;
			reply[9] = id;
			p.Respond(31, reply);
			return "sell item " + id + " -> 1";
		}

		// op 32 {28-32:(long)itemIds}: the items go; {3:(byte)0}: no reward follows.
		public static string Disassemble(Peer p, Dictionary<byte, object> q)
		{
			int removed = 0;
			for (byte key = 28; key <= 32; key++)
			{
				Item item = p.Account.FindItem(Param.Long(q, key));
				if (item != null && p.Account.Items.Remove(item))
					removed++;
			}
			p.Respond(32, new Dictionary<byte, object> { { 3, (byte)0 } });
			return "disassemble " + removed + " items -> no reward";
		}

		// op 34 {9:(long)itemId, 21:(byte)level}: {24, 25, 26:(short)skill points, 9, 17:(short)exValue1}, all as
		// they were (the skill costs and levels are in the client's data).
		public static string SkillLevel(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			Item item = p.Account.FindItem(id);
			Dictionary<byte, object> reply = Money(p.Account);
			reply[26] = p.Char != null ? p.Char.SkillPoint : (short)0;
			reply[9] = id;
			reply[17] = item != null ? item.ExValue1 : (short)0;
			p.Respond(34, reply);
			return "skill level of item " + id + " -> unchanged";
		}

		// op 35 {9:(long)itemId, 22:(byte)upgrading}: 100 ends an upgrade: {24, 25, 5:(byte)1, 9, 17-20}, one
		// strengthen level more. 1, 2, 11 start one: kept on the item, answered {24, 25, 5:(byte)2} (a value the
		// client only unlocks on).
		public static string Upgrade(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			byte upgrading = Param.Byte(q, 22);
			Item item = p.Account.FindItem(id);
			Dictionary<byte, object> reply = Money(p.Account);
			if (item != null && upgrading == 100)
			{
				if (item.Strengthen < 255)
					item.Strengthen++;
				item.Upgrading = 0;
				item.UpgradeRate = 0f;
				reply[5] = (byte)1;
				reply[9] = id;
				reply[17] = item.ExValue1;
				reply[18] = item.ExValue2;
				reply[19] = item.ExValue3;
				reply[20] = item.ExValue4;
				p.Respond(35, reply);
				return "upgrade of item " + id + " ends -> strengthen " + item.Strengthen;
			}
			if (item != null)
				item.Upgrading = upgrading;
			reply[5] = (byte)2;
			p.Respond(35, reply);
			return "upgrade " + upgrading + " of item " + id + (item != null ? " started" : ": no such item");
		}

		// op 36 {9:(long)itemId}: one used up; {6:(byte)1, 9, 7:(int)0} (the amount an item gives is the client's
		// data), or {6:0} for an item the account lacks.
		public static string UseItem(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			Item item = p.Account.FindItem(id);
			if (item == null)
			{
				p.Respond(36, new Dictionary<byte, object> { { 6, (byte)0 } });
				return "use item " + id + " -> 0 (no such item)";
			}
			item.Count--;
			if (item.Count <= 0)
				p.Account.Items.Remove(item);
			p.Respond(36, new Dictionary<byte, object> { { 6, (byte)1 }, { 9, id }, { 7, 0 } });
			return "use item " + id + " -> " + item.Count + " left";
		}

		// op 65 {1:(byte)step, 2:SKU, ...}: steps 1 and 100 get {1:(byte)100, 2:SKU, 4:"none"}, on which the
		// client releases its lock without buying; the other steps (10, 13) get nothing. Nothing is ever granted.
		public static string Purchase(Peer p, Dictionary<byte, object> q)
		{
			byte step = Param.Byte(q, 1);
			string sku = Param.Str(q, 2);
			if (step != 1 && step != 100)
				return "purchase step " + step + " '" + sku + "'";
			p.Respond(65, new Dictionary<byte, object> { { 1, (byte)100 }, { 2, sku }, { 4, "none" } });
			return "purchase step " + step + " '" + sku + "' -> 100 (no purchase)";
		}

		// op 69 {1:type, 2:code}: a code of State.Coupons that the account has not used gets {3:(byte)1}, then its items
		// (op 30 ok=10 each, the client's "arrived"); a code it has used gets {3:(byte)100}; any other code (a text
		// code reaches the server as the client process's own string hash) gets {3:(byte)0}, "no such coupon".
		public static string Coupon(Peer p, Dictionary<byte, object> q)
		{
			int code = Param.Int(q, 2);
			short[] reward;
			if (!State.Coupons.TryGetValue(code, out reward))
			{
				p.Respond(69, new Dictionary<byte, object> { { 3, (byte)0 } });
				return "coupon " + code + " -> 0 (unknown)";
			}
			if (!p.Account.UsedCoupons.Add(code))
			{
				p.Respond(69, new Dictionary<byte, object> { { 3, (byte)100 } });
				return "coupon " + code + " -> 100 (already used)";
			}
			p.Respond(69, new Dictionary<byte, object> { { 3, (byte)1 } });
			for (int i = 0; i < reward.Length; i += 2)
			{
				Item item = NewItem(p.Account, p.Char != null ? p.Char.Id : 0, reward[i]);
				item.Count = reward[i + 1];
				p.Respond(30, NewItemReply(p.Account, item, 10));
			}
			return "coupon " + code + " -> 1 (" + reward.Length / 2 + " items)";
		}
	}
}
