// Stand-in game server (a plain stand-in for the online game server, which can't be had): GameData, the game's own
// data as the client holds it (Assets/Resources/_gProto.json, the gProto prefab's fields), read once, so that
// rewards and costs come from it. The Assets/ folder is found walking up from the program's folder, then from
// the current directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	static class GameData
	{
		static JsonElement? s_fields;

		static JsonElement Fields
		{
			get
			{
				if (s_fields == null)
				{
					string file = Find(AppContext.BaseDirectory) ?? Find(Directory.GetCurrentDirectory());
					if (file == null)
						throw new FileNotFoundException("no Assets/Resources/_gProto.json above the server");
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
						s_fields = doc.RootElement.GetProperty("components")[0].GetProperty("fields").Clone();
				}
				return s_fields.Value;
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

		// A list field of gProto (_protoMission, _protoZone, ...); empty when the data lacks it.
		public static IEnumerable<JsonElement> List(string name)
		{
			JsonElement list;
			if (Fields.TryGetProperty(name, out list) && list.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement e in list.EnumerateArray())
					yield return e;
			}
		}

		// A number field, or def where the data leaves it out (gProto's default).
		public static int Int(JsonElement e, string name, int def = 0)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : def;
		}

		public static int Int(string name)
		{
			return Int(Fields, name);
		}

		public static string Str(JsonElement e, string name, string def = null)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def;
		}

		// The mission of the client's sequential id (gProto.Awake: by _protoID, those of type none skipped).
		public static JsonElement? Mission(int id)
		{
			List<JsonElement> missions = new List<JsonElement>();
			foreach (JsonElement m in List("_protoMission"))
			{
				if (Str(m, "_missionType", "none") != "none")
					missions.Add(m);
			}
			missions.Sort((a, b) => Int(a, "_protoID").CompareTo(Int(b, "_protoID")));
			return id >= 1 && id <= missions.Count ? missions[id - 1] : (JsonElement?)null;
		}

		// The zone that holds the level protoId (gProto.GetProtoZone), and that level.
		public static bool ZoneLevel(int protoId, out JsonElement zone, out JsonElement level)
		{
			foreach (string list in new[] { "_protoZone", "_protoZoneDS", "_protoZoneIW" })
			{
				foreach (JsonElement z in List(list))
				{
					JsonElement levels;
					if (!z.TryGetProperty("_level", out levels) || levels.ValueKind != JsonValueKind.Array)
						continue;
					foreach (JsonElement l in levels.EnumerateArray())
					{
						if (Int(l, "_protoID") == protoId)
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
	}
}
