// Stand-in game server (a plain stand-in for the online game server, which can't be had): ItemHandlers, the
// inventory and the shop: buying an item (op 30), selling (op 31), disassembling (op 32), skill levels (op 34),
// upgrades (op 35), using an item (op 36), the in-app purchase steps (op 65, never a purchase), coupons (op 69),
// and the item row of the login list (op 38).
//
// Prices, sales, rewards, upgrade and skill costs come from the game's data (ItemData). A stack (a consumable, a
// material or a supply box the character already has) grows by op 33; any other item is a new one (op 30).
using System;
using System.Collections.Generic;
using System.Text.Json;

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

		// A consumable, a material or a supply box stacks: a character holds one item of such a proto.
		static bool Stacks(JsonElement proto)
		{
			string type = ItemData.Str(proto, "_itemType");
			return type == "itemHP" || type == "itemMP" || type == "item" || type == "material" || type == "supplyBox";
		}

		// Gives count of a proto to the character: op 33 {4:ok, 9, 14:new count, 24, 25} on its stack, else op 30
		// with a new item of that count.
		public static Item Grant(Peer p, int protoId, short count, byte ok)
		{
			JsonElement? proto = ItemData.Proto(protoId);
			long charId = p.Char != null ? p.Char.Id : 0;
			if (proto != null && Stacks(proto.Value))
			{
				foreach (Item have in p.Account.Items)
				{
					if (have.ProtoId == protoId && have.CharId == charId)
					{
						have.Count += count;
						p.Respond(33, new Dictionary<byte, object> { { 4, ok }, { 9, have.Id }, { 14, have.Count }, { 24, p.Account.Gold }, { 25, p.Account.Cash } });
						return have;
					}
				}
			}
			Item item = NewItem(p.Account, charId, (short)protoId);
			item.Count = count;
			p.Respond(30, NewItemReply(p.Account, item, ok));
			return item;
		}

		// A price at a character level, as protoItem.GetBuyPrice and GetCashBuyPrice reckon it.
		static long Price(JsonElement proto, string price, string weight, int level)
		{
			long basePrice = ItemData.Int(proto, price);
			double w = ItemData.Num(proto, weight);
			if (level == 1 || w == 0)
				return basePrice;
			if (w < 0)
			{
				w = -w;
				level = level < 10 ? 1 : level / 10 * 10;
			}
			return basePrice + (int)((float)w * (level - 1) * basePrice + 0.5f);
		}

		// op 30 {11:(short)protoId}: the price of the data (gold and cash at the character's level) is taken and
		// the item given (op 30 or 33 ok=1, its _count); op 30 {1:100} for a proto the data lacks or keeps out
		// of the store (_regStore), a paid (in-app) one, or too little gold or cash.
		public static string CreateItem(Peer p, Dictionary<byte, object> q)
		{
			short protoId = Param.Short(q, 11);
			JsonElement? proto = ItemData.Proto(protoId);
			int level = p.Char != null ? p.Char.Level : 1;
			long gold = proto != null ? Price(proto.Value, "_buy", "_buyLevelWeight", level) : 0;
			long cash = proto != null ? Price(proto.Value, "_cashBuy", "_cashLevelWeight", level) : 0;
			if (proto == null || !ItemData.Bool(proto.Value, "_regStore", true) || ItemData.Num(proto.Value, "_payment") > 0 || p.Account.Gold < gold || p.Account.Cash < cash)
			{
				p.Respond(30, new Dictionary<byte, object> { { 1, (byte)100 } });
				return "buy item proto " + protoId + " -> 100 (not sold, or too little gold or cash)";
			}
			p.Account.Gold -= gold;
			p.Account.Cash -= (int)cash;
			Item item = Grant(p, protoId, (short)ItemData.Int(proto.Value, "_count", 1), 1);
			return "buy item proto " + protoId + " for " + gold + " gold, " + cash + " cash -> id " + item.Id;
		}

		// The gold an item sells for (gameInvenSell_win.GetSellPrice): its _sell, times the sell table's factor
		// at its strengthen level, for each one of its count.
		static long SellPrice(Item item)
		{
			JsonElement? proto = ItemData.Proto(item.ProtoId);
			if (proto == null)
				return 0;
			return (int)(ItemData.Int(proto.Value, "_sell") * (float)ItemData.StrTable("_sell", item.Strengthen)) * Math.Max(1, (int)item.Count);
		}

		// An item equipped (op 43) or in a quick slot (op 44) of one of the account's characters.
		static bool Equipped(Account account, long id)
		{
			foreach (Character c in account.Chars)
			{
				if (System.Array.IndexOf(c.Avatar, id) >= 0 || System.Array.IndexOf(c.Quick, id) >= 0)
					return true;
			}
			return false;
		}

		// op 31 {9:(long)itemId}: the item goes and its sale price is paid: {2:(byte)1, 9, 24, 25}; {2:0} for an
		// item the account lacks, one equipped or being upgraded.
		public static string DeleteItem(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			Item item = p.Account.FindItem(id);
			if (item == null || item.Upgrading != 0 || Equipped(p.Account, id))
			{
				p.Respond(31, new Dictionary<byte, object> { { 2, (byte)0 } });
				return "sell item " + id + " -> 0 (no such item, equipped or being upgraded)";
			}
			long price = SellPrice(item);
			p.Account.Items.Remove(item);
			p.Account.Gold += price;
			Dictionary<byte, object> reply = Money(p.Account);
			reply[2] = (byte)1;
			reply[9] = id;
			p.Respond(31, reply);
			return "sell item " + id + " for " + price + " gold";
		}

		// The reward table (RItemType) an item disassembles by: by kind (hp/mp potion 31000, material 31100,
		// satellite 31200, else equipment 30000 + 100 per ten levels of _limitLV) and 10 per grade.
		static int DisasmTable(JsonElement proto)
		{
			string type = ItemData.Str(proto, "_itemType");
			int grade = System.Array.IndexOf(new[] { "normal", "rare", "unique", "legendary" }, ItemData.Str(proto, "_itemGrade", "normal"));
			int kind;
			if (type == "itemHP" || type == "itemMP")
				kind = 31000;
			else if (type == "material")
				kind = 31100;
			else if (type == "satellite" || type == "satellite2")
				kind = 31200;
			else
				kind = 30000 + Math.Min(8, Math.Max(1, (ItemData.Int(proto, "_limitLV", 1) + 9) / 10)) * 100;
			return kind + Math.Max(0, grade) * 10;
		}

		// op 32 {28-32:(long)itemIds}: the items go, and each gives its draws from its disassembly table (the
		// sell table's _disasm at its strengthen level): {3:(byte)n}, then n x op 30/33 ok=9. {} (no key 3) when
		// no item can be disassembled (none the account has and holds free).
		public static string Disassemble(Peer p, Dictionary<byte, object> q)
		{
			List<KeyValuePair<int, short>> rewards = new List<KeyValuePair<int, short>>();
			int removed = 0;
			for (byte key = 28; key <= 32; key++)
			{
				Item item = p.Account.FindItem(Param.Long(q, key));
				JsonElement? proto = item != null ? ItemData.Proto(item.ProtoId) : null;
				if (proto == null || item.Upgrading != 0 || Equipped(p.Account, item.Id))
					continue;
				p.Account.Items.Remove(item);
				removed++;
				int draws = (int)ItemData.StrTable("_disasm", item.Strengthen);
				for (int i = 0; i < draws; i++)
				{
					short count;
					int reward = ItemData.Draw(DisasmTable(proto.Value), out _, out count);
					if (reward != 0)
						rewards.Add(new KeyValuePair<int, short>(reward, count));
				}
			}
			if (removed == 0)
			{
				p.Respond(32, new Dictionary<byte, object>());
				return "disassemble: nothing to disassemble";
			}
			p.Respond(32, new Dictionary<byte, object> { { 3, (byte)rewards.Count } });
			foreach (KeyValuePair<int, short> r in rewards)
				Grant(p, r.Key, r.Value, 9);
			return "disassemble " + removed + " items -> " + rewards.Count + " rewards";
		}

		// op 34 {9:(long)itemId, 21:(byte)track}: the next step of the skill's track (1 damage, 2 mp, 3 and 4 the
		// level track; exValue1 holds the three levels, 4 bits each) as skill_info_btn_learn.DeductSkillPoint finds
		// it in the proto's _skillLevel; its skill points, gold and cash are spent. Replies {24, 25, 26:(short)skill
		// points, 9, 17:(short)exValue1}, unchanged when the step is refused (level, points, gold or cash short).
		public static string SkillLevel(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			int track = Param.Byte(q, 21);
			Item item = p.Account.FindItem(id);
			JsonElement? proto = item != null ? ItemData.Proto(item.ProtoId) : null;
			string result = "refused";
			if (proto != null && p.Char != null && track >= 1 && track <= 4)
			{
				int shift = (Math.Min(track, 3) - 1) * 4;
				int level = (item.ExValue1 >> shift) & 0xf;
				string[] names = { "_damage_passive1", "_mp", "_level", "_level" };
				string[] costs = { "d", "m", "l", "l" };
				int i = level;
				for (JsonElement? step = ItemData.At(proto.Value, "_skillLevel", i); step != null; step = ItemData.At(proto.Value, "_skillLevel", ++i))
				{
					JsonElement s = step.Value;
					if (ItemData.Num(s, names[track - 1]) <= (track == 3 ? 1 : 0))
						continue;
					string c = costs[track - 1];
					int points = ItemData.Int(s, "_" + c + "Point");
					long gold = ItemData.Int(s, "_" + c + "Gold");
					int cash = ItemData.Int(s, "_" + c + "Cash");
					if (p.Char.Level >= ItemData.Int(s, "_needLevel") && p.Char.SkillPoint >= points && p.Account.Gold >= gold && p.Account.Cash >= cash)
					{
						p.Char.SkillPoint -= (short)points;
						p.Account.Gold -= gold;
						p.Account.Cash -= cash;
						item.ExValue1 = (short)((item.ExValue1 & ~(0xf << shift)) | ((i + 1) << shift));
						result = "level " + (i + 1) + " for " + points + " points, " + gold + " gold, " + cash + " cash";
					}
					break;
				}
			}
			Dictionary<byte, object> reply = Money(p.Account);
			reply[26] = p.Char != null ? p.Char.SkillPoint : (short)0;
			reply[9] = id;
			reply[17] = item != null ? item.ExValue1 : (short)0;
			p.Respond(34, reply);
			return "skill track " + track + " of item " + id + " -> " + result;
		}

		// A value between a step's _upgradeValueNm and _upgradeValueNM.
		static float Between(JsonElement step, int n)
		{
			double lo = ItemData.Num(step, "_upgradeValue" + n + "m"), hi = ItemData.Num(step, "_upgradeValue" + n + "M");
			return (float)(lo + (hi - lo) * State.Random.NextDouble());
		}

		// op 35 {9:(long)itemId, 22:(byte)upgrading}: the step of the proto's _upgrade at the item's strengthen
		// level. 1 and 2 start it, spending its material (_needItemID x _needItemNum); 2, also on a running one,
		// is the paid way (its _gold and _cash); 11 speeds a running one up: {24, 25, 5:(byte)2}, or {5:0} when
		// the item has no such step or its cost is short. 100 ends
		// it: one strengthen level more and the step's values added to exValue1-4: {24, 25, 5:(byte)1, 9, 17-20}.
		public static string Upgrade(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			byte upgrading = Param.Byte(q, 22);
			Item item = p.Account.FindItem(id);
			JsonElement? proto = item != null ? ItemData.Proto(item.ProtoId) : null;
			JsonElement? step = proto != null ? ItemData.At(proto.Value, "_upgrade", item.Strengthen) : null;
			Dictionary<byte, object> reply = Money(p.Account);
			if (step == null)
			{
				reply[5] = (byte)0;
				p.Respond(35, reply);
				return "upgrade " + upgrading + " of item " + id + " -> 0 (no upgrade step)";
			}
			JsonElement s = step.Value;
			if (upgrading == 100)
			{
				if (item.Upgrading == 0)
				{
					reply[5] = (byte)0;
					p.Respond(35, reply);
					return "upgrade of item " + id + " ends -> 0 (none started)";
				}
				item.Strengthen++;
				item.ExValue1 += (short)Between(s, 1);
				item.ExValue2 += Between(s, 2);
				item.ExValue3 += Between(s, 3);
				item.ExValue4 += Between(s, 4);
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
			long gold = upgrading == 2 ? ItemData.Int(s, "_gold") : 0;
			int cash = upgrading == 2 ? ItemData.Int(s, "_cash") : 0;
			int needId = item.Upgrading != 0 ? 0 : ItemData.Int(s, "_needItemID");
			int needNum = ItemData.Int(s, "_needItemNum");
			Item material = null;
			foreach (Item have in p.Account.Items)
			{
				if (needId != 0 && have.ProtoId == needId && have.Count >= needNum)
					material = have;
			}
			if (p.Account.Gold < gold || p.Account.Cash < cash || (needId != 0 && material == null))
			{
				reply[5] = (byte)0;
				p.Respond(35, reply);
				return "upgrade " + upgrading + " of item " + id + " -> 0 (cost short)";
			}
			p.Account.Gold -= gold;
			p.Account.Cash -= cash;
			if (material != null)
			{
				material.Count -= (short)needNum;
				if (material.Count <= 0)
					p.Account.Items.Remove(material);
			}
			item.Upgrading = upgrading;
			reply = Money(p.Account);
			reply[5] = (byte)2;
			p.Respond(35, reply);
			return "upgrade " + upgrading + " of item " + id + " started for " + gold + " gold, " + cash + " cash, " + (material != null ? needNum : 0) + " x material " + needId;
		}

		// op 36 {9:(long)itemId}: one used up; {6:(byte)1, 9, 7:(int)amount}, the amount the proto's
		// _rewardValue gives. A gacha box (rewardType gacha) then gives _rewardValue draws of the reward table its
		// _packID names, each as op 30/33 ok=7. {6:0} for an item the account lacks.
		public static string UseItem(Peer p, Dictionary<byte, object> q)
		{
			long id = Param.Long(q, 9);
			Item item = p.Account.FindItem(id);
			JsonElement? proto = item != null ? ItemData.Proto(item.ProtoId) : null;
			if (proto == null)
			{
				p.Respond(36, new Dictionary<byte, object> { { 6, (byte)0 } });
				return "use item " + id + " -> 0 (no such item)";
			}
			string type = ItemData.Str(proto.Value, "_rewardType", "none");
			int value = ItemData.Int(proto.Value, "_rewardValue");
			item.Count--;
			if (item.Count <= 0)
				p.Account.Items.Remove(item);
			MissionHandlers.Pay(p, type, value);
			p.Respond(36, new Dictionary<byte, object> { { 6, (byte)1 }, { 9, id }, { 7, value } });
			if (type == "gacha")
			{
				for (int i = 0; i < value; i++)
				{
					short count;
					int reward = ItemData.Draw(ItemData.Int(proto.Value, "_packID"), out _, out count);
					if (reward != 0)
						Grant(p, reward, count, 7);
				}
			}
			return "use item " + id + " (" + type + " " + value + ") -> " + item.Count + " left";
		}

		// op 65 {1:(byte)step, 2:paymentId, ...}: step 1 of a paid item of the data (its _paymentID) gets {1:(byte)1,
		// 2:SKU, 7:(int)key}, on which the client asks the store's billing (which answers unpaid here). Steps 1 of
		// an unknown payment id and 100 get {1:(byte)100, 2:SKU, 4:"none"}, on which the client releases its lock
		// without buying; the other steps (10, 13) get nothing. Nothing is ever granted.
		public static string Purchase(Peer p, Dictionary<byte, object> q)
		{
			byte step = Param.Byte(q, 1);
			string sku = Param.Str(q, 2);
			if (step != 1 && step != 100)
				return "purchase step " + step + " '" + sku + "'";
			bool sold = false;
			foreach (JsonElement proto in ItemData.All())
			{
				if (step == 1 && !string.IsNullOrEmpty(sku) && ItemData.Str(proto, "_paymentID") == sku)
					sold = true;
			}
			if (sold)
			{
				p.Respond(65, new Dictionary<byte, object> { { 1, (byte)1 }, { 2, sku }, { 7, State.Random.Next(1, int.MaxValue) } });
				return "purchase step 1 '" + sku + "' -> 1 (the store's billing decides)";
			}
			p.Respond(65, new Dictionary<byte, object> { { 1, (byte)100 }, { 2, sku }, { 4, "none" } });
			return "purchase step " + step + " '" + sku + "' -> 100 (no purchase)";
		}

		// op 69 {1:type, 2:code}: a code of State.Coupons that the account has not used gets {3:(byte)1}, then its items
		// (op 30 ok=10 each, the client's "arrived"); a code it has used gets {3:(byte)100}; any other code (a text
		// code reaches the server as the client process's own string hash) gets {3:(byte)0}, "no such coupon"; before a
		// login (the Connect frame's notice) a known code gets {3:(byte)102}, "can't be used now".
		public static string Coupon(Peer p, Dictionary<byte, object> q)
		{
			int code = Param.Int(q, 2);
			short[] reward;
			if (!State.Coupons.TryGetValue(code, out reward))
			{
				p.Respond(69, new Dictionary<byte, object> { { 3, (byte)0 } });
				return "coupon " + code + " -> 0 (unknown)";
			}
			if (p.Account == null)
			{
				p.Respond(69, new Dictionary<byte, object> { { 3, (byte)102 } });
				return "coupon " + code + " -> 102 (not logged in)";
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
