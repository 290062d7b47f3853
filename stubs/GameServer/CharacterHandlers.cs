// Stand-in game server (a plain stand-in for the online game server, which can't be had): CharacterHandlers,
// creating (op 25), deleting (op 26) and choosing (op 29) a character, its avatar equipment (op 43) and quick slots
// (op 44), the account's tutorial and event flags (ops 57, 58), the stats for the rank rows (op 74), and the
// character row of the lists (op 28).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	static class CharacterHandlers
	{
		// The items a new character of class 1, 2, 3 gets (op 30 ok=2): the items of the game's data marked _provide,
		// of its class or of every class (class 0).
		static readonly string[] s_avatarTypes = { "avatarHed", "avatarHar", "avatarCot", "avatarPan", "avatarFot", "avatarGlv", "avatarRing", "avatarWep" };

		static List<short> Starter(byte classId)
		{
			List<short> starter = new List<short>();
			foreach (JsonElement proto in ItemData.All())
			{
				int protoClass = ItemData.Int(proto, "_class");
				if (ItemData.Int(proto, "_provide") != 0 && (protoClass == 0 || protoClass == classId))
					starter.Add((short)ItemData.Int(proto, "_protoID"));
			}
			return starter;
		}

		// op 25 {2:name, 3:class 1-3}: 25 {1:(short)K}, the new row 28, then K x op 30 with ok=2. -2 = the name is
		// taken, -1 = no name or no such class, or the gold or cash short. A character after the first costs its
		// class's _classNGold and _classNCash of the data, as the client takes them (netPeer op 25).
		public static string CreateChar(Peer p, Dictionary<byte, object> q)
		{
			string name = Param.Str(q, 2);
			byte classId = Param.Byte(q, 3);
			short result = 0;
			long gold = p.Account.Chars.Count > 0 ? ItemData.Int(ItemData.Fields, "_class" + classId + "Gold") : 0;
			int cash = p.Account.Chars.Count > 0 ? ItemData.Int(ItemData.Fields, "_class" + classId + "Cash") : 0;
			if (string.IsNullOrEmpty(name) || classId < 1 || classId > 3 || p.Account.Gold < gold || p.Account.Cash < cash)
			{
				result = -1;
			}
			else
			{
				foreach (Character other in State.AllChars())
				{
					if (other.Name == name)
						result = -2;
				}
			}
			if (result < 0)
			{
				p.Respond(25, new Dictionary<byte, object> { { 1, result } });
				return "create character '" + name + "' class " + classId + " -> " + result;
			}

			p.Account.Gold -= gold;
			p.Account.Cash -= cash;
			Character c = new Character();
			c.Id = State.NextCharId++;
			c.Class = classId;
			c.Name = name;
			c.CreationTime = DateTime.Now.Ticks;
			MissionHandlers.GiveEventMissions(c);
			p.Account.Chars.Add(c);
			List<short> starter = Starter(classId);
			p.Respond(25, new Dictionary<byte, object> { { 1, (short)starter.Count } });
			p.Respond(28, Row(c));
			foreach (short protoId in starter)
			{
				Item item = ItemHandlers.NewItem(p.Account, c.Id, protoId);
				// The client wears a new character's avatar items (netPeer.EquipItem with createChar): so does its
				// row here (op 43's slots: head, hair, coat, pants, foot, glove, ring, weapon).
				int slot = Array.IndexOf(s_avatarTypes, ItemData.Str(ItemData.Proto(protoId).Value, "_itemType"));
				if (slot >= 0)
					c.Avatar[slot] = item.Id;
				p.Respond(30, ItemHandlers.NewItemReply(p.Account, item, 2));
			}
			return "create character '" + name + "' class " + classId + " -> id " + c.Id + ", " + starter.Count + " items, " + gold + " gold, " + cash
				+ " cash";
		}

		// op 26 {2:(byte)index}: {1:1} and its items go, or {1:0} for no such index.
		public static string DeleteChar(Peer p, Dictionary<byte, object> q)
		{
			int index = Param.Byte(q, 2);
			List<Character> chars = p.Account.Chars;
			if (index >= chars.Count)
			{
				p.Respond(26, new Dictionary<byte, object> { { 1, (byte)0 } });
				return "delete character " + index + " -> 0 (no such index)";
			}
			Character c = chars[index];
			chars.RemoveAt(index);
			p.Account.Items.RemoveAll(item => item.CharId == c.Id);
			if (p.Char == c)
				p.Char = null;
			p.Respond(26, new Dictionary<byte, object> { { 1, (byte)1 } });
			return "delete character " + index + " '" + c.Name + "' -> 1";
		}

		// op 29 {1:(byte)index}: {1:(byte)index}; the character is the one the later operations act on.
		public static string ChooseChar(Peer p, Dictionary<byte, object> q)
		{
			byte index = Param.Byte(q, 1);
			if (index >= p.Account.Chars.Count)
				return "choose character " + index + ": no such index";
			p.Char = p.Account.Chars[index];
			p.Respond(29, new Dictionary<byte, object> { { 1, index } });
			return "choose character " + index + " '" + p.Char.Name + "'";
		}

		// op 43 {1:(long)itemId, 3:(byte)slot 0-7}: kept, no reply.
		public static string AvatarEquip(Peer p, Dictionary<byte, object> q)
		{
			return Equip(p, q, true);
		}

		// op 44 {1:(long)itemId, 3:(byte)slot 0-7}: kept, no reply.
		public static string QuickSlot(Peer p, Dictionary<byte, object> q)
		{
			return Equip(p, q, false);
		}

		static string Equip(Peer p, Dictionary<byte, object> q, bool avatar)
		{
			int slot = Param.Byte(q, 3);
			if (p.Char == null || slot >= 8)
				return null;
			long itemId = Param.Long(q, 1);
			if (avatar)
				p.Char.Avatar[slot] = itemId;
			else
				p.Char.Quick[slot] = itemId;
			return (avatar ? "avatar slot " : "quick slot ") + slot + " = item " + itemId;
		}

		// op 57 {1:(byte)step, 2:(byte)classBits}: kept for the next login (keys 20, 24), no reply.
		public static string Tutorial(Peer p, Dictionary<byte, object> q)
		{
			p.Account.TutorialStep = Param.Byte(q, 1);
			p.Account.TutorialClass = Param.Byte(q, 2);
			return "tutorial step " + p.Account.TutorialStep + ", classes 0x" + p.Account.TutorialClass.ToString("x2");
		}

		// op 58 {1:(byte)eventBits}: kept for the next login (key 21), no reply.
		public static string EventBits(Peer p, Dictionary<byte, object> q)
		{
			p.Account.EventBits = Param.Byte(q, 1);
			return "event bits 0x" + p.Account.EventBits.ToString("x2");
		}

		// op 74 {1-4:short stats, 5-11:float, 12-19:short avatar protos, 20:short satellite}: kept for the rank
		// rows, no reply.
		public static string CharStat(Peer p, Dictionary<byte, object> q)
		{
			Character c = p.Char;
			if (c == null)
				return null;
			for (int i = 0; i < 4; i++)
				c.Stats[i] = Param.Short(q, (byte)(1 + i));
			for (int i = 0; i < 7; i++)
				c.Abilities[i] = Param.ToFloat(Param.At(q, (byte)(5 + i)));
			for (int i = 0; i < 8; i++)
				c.AvatarProtos[i] = Param.Short(q, (byte)(12 + i));
			c.Satellite = Param.Short(q, 20);
			return "character stats of '" + c.Name + "'";
		}

		// The character row (op 28), read by the client's charData(OperationResponse), keys of OpKey._charList_*.
		// Types: 11 long id, 12 byte class, 13 string name, 14 byte level, 15 int exp, 16 short skill points,
		// 17 int honor, 18 long creation ticks, 19-26 long avatar item ids, 27-34 long quick-slot item ids,
		// 35-38 long zone fields, 39-42 long mission fields, 43-62 and 67-76 long missions in progress (each
		// missionId << 32 | (uint)value, 0 = empty), 63 int ds_cur, 64 int iw_cur, 65/66 int points.
		public static Dictionary<byte, object> Row(Character c)
		{
			Dictionary<byte, object> row = new Dictionary<byte, object>
			{
				{ 11, c.Id }, { 12, c.Class }, { 13, c.Name }, { 14, c.Level }, { 15, c.Exp }, { 16, c.SkillPoint },
				{ 17, c.Honor }, { 18, c.CreationTime },
				{ 63, c.DsCur }, { 64, c.IwCur }, { 65, c.Point1 }, { 66, c.Point2 }
			};
			for (int i = 0; i < 8; i++)
			{
				row[(byte)(19 + i)] = c.Avatar[i];
				row[(byte)(27 + i)] = c.Quick[i];
			}
			for (int i = 0; i < 4; i++)
			{
				row[(byte)(35 + i)] = c.ZoneField[i];
				row[(byte)(39 + i)] = c.MissionField[i];
			}
			for (int i = 0; i < Character.MissionSlots; i++)
			{
				long packed = c.MissionId[i] == 0 ? 0L : ((long)c.MissionId[i] << 32) | (uint)c.MissionValue[i];
				row[(byte)(i < 20 ? 43 + i : 67 + i - 20)] = packed;
			}
			return row;
		}
	}
}
