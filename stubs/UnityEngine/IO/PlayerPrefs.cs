// Stand-in for Unity's engine: UnityEngine.PlayerPrefs, kept in <PersistentDataPath>/PlayerPrefs.txt (one key a
// line: kind, key and value separated by tabs; kind i = int, f = float, s = string; \\ \t \n \r escaped).
// The file is read on first use and written on every change (and on Save).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the preferences in a dictionary that Values loads lazily and reloads when
	/// PersistentDataPath changes; SetInt and DeleteKey rewrite the whole file, sorted by key,
	/// through a temporary file moved over the old one.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_file;

		static string FilePath
		{
			get { return Path.Combine(StandInSettings.PersistentDataPath, "PlayerPrefs.txt"); }
		}

		// The values, read from the file the first time (and again when the storage folder changed).
		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (s_values == null || s_file != file)
				{
					s_file = file;
					s_values = Read(file);
				}
				return s_values;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Each SetInt writes the file at once, unlike Unity, which keeps changes in memory
			// until Save or until the application quits.
			Save();
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void Save()
		{
			string file = FilePath;
			List<string> keys = new List<string>(Values.Keys);
			keys.Sort(StringComparer.Ordinal);
			StringBuilder sb = new StringBuilder();
			foreach (string k in keys)
			{
				object v = s_values[k];
				char kind = v is int ? 'i' : v is float ? 'f' : 's';
				string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : v is int ? ((int)v).ToString(CultureInfo.InvariantCulture) : (string)v;
				sb.Append(kind).Append('\t').Append(Escape(k)).Append('\t').Append(Escape(text)).Append('\n');
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				string tmp = file + ".tmp";
				File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
				File.Move(tmp, file, true);
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs could not be written to " + file + ": " + e.Message);
			}
		}

		static Dictionary<string, object> Read(string file)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(file))
				return values;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1)
					continue;
				string key = Unescape(parts[1]);
				string text = Unescape(parts[2]);
				int i;
				float f;
				switch (parts[0][0])
				{
					case 'i':
						if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
							values[key] = i;
						break;
					case 'f':
						if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
							values[key] = f;
						break;
					case 's':
						values[key] = text;
						break;
				}
			}
			return values;
		}

		static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\t': sb.Append("\\t"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; ++i)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length)
				{
					sb.Append(c);
					continue;
				}
				char n = s[++i];
				sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return sb.ToString();
		}
	}
}
