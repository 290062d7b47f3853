// Stand-in for Unity's engine: the stand-in's own settings (not Unity API): where the Assets folder and the
// device's storage are, the device's host table, language and network state. The start (player/) and the tests set them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class StandInSettings
	{
		static string s_assetsPath;
		static string s_persistentDataPath;

		// The device's host table: host name (or "host:port") -> base URL that a WWW request to that host is
		// rebased on (file:///folder/ or http://127.0.0.1:port/). A host missing here cannot be reached.
		public static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		// The device's language, as Application.systemLanguage reports it.
		public static SystemLanguage SystemLanguage = SystemLanguage.English;

		// The device's network, as Application.internetReachability reports it.
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// The Assets/ folder (Scenes/, Resources/, StreamingAssets/). Default: the first folder named "Assets"
		// found walking up from the current directory, then from the program's own folder.
		public static string AssetsPath
		{
			get
			{
				if (s_assetsPath == null)
					s_assetsPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
				return s_assetsPath;
			}
			set { s_assetsPath = value == null ? null : Path.GetFullPath(value); }
		}

		// The device's own storage: PlayerPrefs and the download cache live there.
		public static string PersistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
					s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value == null ? null : Path.GetFullPath(value); }
		}

		static string FindAssets(string start)
		{
			if (string.IsNullOrEmpty(start))
				return null;
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (d.Name == "Assets")
					return d.FullName;
				string candidate = Path.Combine(d.FullName, "Assets");
				if (Directory.Exists(candidate))
					return candidate;
			}
			return null;
		}
	}
}
