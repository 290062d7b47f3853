// Stand-in for Unity's engine: UnityEngine.Caching, the download cache of WWW.LoadFromCacheOrDownload. Each
// cached version of a URL is a file under <PersistentDataPath>/Caching/.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Caching
	{
		static readonly object s_lock = new object();
		static long s_maximumAvailableDiskSpace = long.MaxValue;

		// Bytes the cache may use. Kept as set; the cache is never trimmed here.
		public static long maximumAvailableDiskSpace
		{
			get { return s_maximumAvailableDiskSpace; }
			set { s_maximumAvailableDiskSpace = value; }
		}

		public static bool IsVersionCached(string url, int version)
		{
			return url != null && File.Exists(EntryPath(url, version));
		}

		static string Folder
		{
			get { return Path.Combine(StandInSettings.PersistentDataPath, "Caching"); }
		}

		static string EntryPath(string url, int version)
		{
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url));
			return Path.Combine(Folder, Convert.ToHexString(hash).ToLowerInvariant() + "_" + version);
		}

		// The cached bytes of that version of the URL, or null.
		internal static byte[] Read(string url, int version)
		{
			string path = EntryPath(url, version);
			lock (s_lock)
				return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		internal static void Store(string url, int version, byte[] data)
		{
			string path = EntryPath(url, version);
			lock (s_lock)
			{
				Directory.CreateDirectory(Folder);
				string tmp = path + ".tmp";
				File.WriteAllBytes(tmp, data);
				File.Move(tmp, path, true);
				File.AppendAllText(Path.Combine(Folder, "index.txt"), Path.GetFileName(path) + "\t" + version + "\t" + url + "\n");
			}
		}
	}
}
