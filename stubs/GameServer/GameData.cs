// Stand-in game server (a plain stand-in for the online game server, which can't be had): GameData, what it reads
// of the game's data (Assets/Resources/_gProto.json, found from the current directory or the program's folder
// upward): the daily gifts, one list of rewards (proto id, count, chance) a day.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	sealed class Reward
	{
		public short ProtoId;
		public short Count;
		public float Chance;
	}

	static class GameData
	{
		public static readonly List<Reward[]> DailyGifts = new List<Reward[]>();

		static GameData()
		{
			string file = Find(Directory.GetCurrentDirectory()) ?? Find(AppContext.BaseDirectory);
			if (file == null)
				return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				JsonElement fields = doc.RootElement.GetProperty("components")[0].GetProperty("fields");
				JsonElement gifts;
				if (!fields.TryGetProperty("_protoDailyGift", out gifts))
					return;
				foreach (JsonElement day in gifts.EnumerateArray())
				{
					List<Reward> rewards = new List<Reward>();
					foreach (JsonElement r in day.GetProperty("_itemReward").EnumerateArray())
						rewards.Add(new Reward { ProtoId = r.GetProperty("_itemID").GetInt16(), Count = r.GetProperty("_itemNum").GetInt16(), Chance = r.GetProperty("_itemPer").GetSingle() });
					DailyGifts.Add(rewards.ToArray());
				}
			}
		}

		static string Find(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string file = Path.Combine(d.FullName, "Assets", "Resources", "_gProto.json");
				if (File.Exists(file))
					return file;
			}
			return null;
		}
	}
}
