// Stand-in game server (a plain stand-in for the online game server, which can't be had): ItemData, the item
// protos of the game's data as the client holds them (Assets/Resources/_gProto.json, the gProto prefab's
// _protoAvatar, _protoItem, _protoSkill, _protoSatellite and _protoElectrum, its reward tables _rItemArray and
// its _sellStrTable), read once, so that prices, sales, rewards and upgrade and skill costs come from them. The
// Assets/ folder is found walking up from the program's folder, then from the current directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	static class ItemData
	{
		static readonly string[] s_lists = { "_protoAvatar", "_protoItem", "_protoSkill", "_protoSatellite", "_protoElectrum" };
		static Dictionary<int, JsonElement> s_protos;
		static JsonElement s_fields;

		static void Load()
		{
			if (s_protos != null)
				return;
			string file = Find(AppContext.BaseDirectory) ?? Find(Directory.GetCurrentDirectory());
			if (file == null)
				throw new FileNotFoundException("no Assets/Resources/_gProto.json above the server");
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				s_fields = doc.RootElement.GetProperty("components")[0].GetProperty("fields").Clone();
			s_protos = new Dictionary<int, JsonElement>();
			foreach (string list in s_lists)
			{
				foreach (JsonElement e in Array(s_fields, list))
					s_protos[Int(e, "_protoID")] = e;
			}
		}

		static string Find(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string file = Path.Combine(d.FullName, "Assets", "Resources", "_gProto.json");
				if (File.Exists(file))
					return file;
			}
			return null;
		}

		// The proto of that id, or null.
		public static JsonElement? Proto(int protoId)
		{
			Load();
			JsonElement e;
			return s_protos.TryGetValue(protoId, out e) ? e : (JsonElement?)null;
		}

		public static IEnumerable<JsonElement> All()
		{
			Load();
			return s_protos.Values;
		}

		// gProto's fields (the missions, zones and costs are read from them too).
		public static JsonElement Fields
		{
			get
			{
				Load();
				return s_fields;
			}
		}

		public static IEnumerable<JsonElement> Array(JsonElement e, string name)
		{
			JsonElement list;
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out list) && list.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement x in list.EnumerateArray())
					yield return x;
			}
		}

		// The n-th element of a list field, or null.
		public static JsonElement? At(JsonElement e, string name, int n)
		{
			int i = 0;
			foreach (JsonElement x in Array(e, name))
			{
				if (i++ == n)
					return x;
			}
			return null;
		}

		// A number field, or def where the data leaves it out (protoItem's default).
		public static double Num(JsonElement e, string name, double def = 0)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : def;
		}

		public static int Int(JsonElement e, string name, int def = 0)
		{
			return (int)Num(e, name, def);
		}

		public static string Str(JsonElement e, string name, string def = "")
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def;
		}

		public static bool Bool(JsonElement e, string name, bool def)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) ? v.GetBoolean() : def;
		}

		// The factor of a _sellStrTable list (_sell, _disasm) at a strengthen level; 1 past its end.
		public static double StrTable(string name, int strengthen)
		{
			Load();
			JsonElement table;
			if (!s_fields.TryGetProperty("_sellStrTable", out table))
				return 1;
			JsonElement? v = At(table, name, strengthen);
			return v != null ? v.Value.GetDouble() : 1;
		}

		// One draw from the reward table of that type (_rItemArray, by each entry's _itemPer): the proto id, its
		// index in the table and count, or 0 when there is no such table.
		public static int Draw(int type, out int index, out short count)
		{
			Load();
			index = 0;
			count = 0;
			foreach (JsonElement table in Array(s_fields, "_rItemArray"))
			{
				if (Int(table, "_type") != type)
					continue;
				List<JsonElement> items = new List<JsonElement>(Array(table, "_item"));
				double pick = 0;
				foreach (JsonElement item in items)
					pick += Num(item, "_itemPer");
				pick *= State.Random.NextDouble();
				for (index = 0; index < items.Count; index++)
				{
					pick -= Num(items[index], "_itemPer");
					if (pick < 0 || index == items.Count - 1)
					{
						count = (short)Int(items[index], "_itemNum", 1);
						return Int(items[index], "_itemID");
					}
				}
			}
			return 0;
		}
	}
}
