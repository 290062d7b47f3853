// Stand-in for Unity's engine: UnityEngine.AssetBundle. A bundle file is a zip of its folder; an entry is
// found by its file name without the extension and becomes an asset as in Resources (see AssetLoader).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		[NonSerialized] ZipArchive m_zip;
		[NonSerialized] Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

		AssetBundle()
		{
		}

		// A bundle over the bytes of a bundle file; null (with Unity's message) when they are not one.
		internal static AssetBundle FromBytes(byte[] data, string name)
		{
			try
			{
				AssetBundle b = new AssetBundle();
				b.m_zip = new ZipArchive(new MemoryStream(data, false), ZipArchiveMode.Read);
				b.name = name ?? "";
				return b;
			}
			catch (Exception)
			{
				Debug.LogError("The AssetBundle '" + name + "' can't be loaded because it was not built with the right version or build target.");
				return null;
			}
		}

		// The asset of that name and type in the bundle; null when there is none. The same object comes back
		// each time while the bundle is loaded.
		public Object Load(string name, Type type)
		{
			if (m_zip == null)
			{
				Debug.LogError("AssetBundle.Load: the AssetBundle '" + this.name + "' has been unloaded.");
				return null;
			}
			if (name == null)
				return null;
			string wanted = name.Replace('\\', '/');
			bool withPath = wanted.IndexOf('/') >= 0;
			List<AssetLoader.Source> sources = new List<AssetLoader.Source>();
			foreach (ZipArchiveEntry e in m_zip.Entries)
			{
				if (e.Name.Length == 0 || e.Name.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				string entryName = e.FullName.Replace('\\', '/');
				string stem = withPath ? entryName.Substring(0, entryName.Length - Path.GetExtension(entryName).Length) : Path.GetFileNameWithoutExtension(e.Name);
				if (withPath ? !stem.EndsWith(wanted, StringComparison.OrdinalIgnoreCase) || (stem.Length > wanted.Length && stem[stem.Length - wanted.Length - 1] != '/')
					: !string.Equals(stem, wanted, StringComparison.OrdinalIgnoreCase))
					continue;
				sources.Add(new AssetLoader.Source(e.Name, "bundle:" + this.name + "#" + GetInstanceID() + "/" + e.FullName, delegate { return ReadEntry(e); }));
			}
			if (sources.Count == 0)
				return null;
			return AssetLoader.Load(sources, type, m_loaded);
		}

		static byte[] ReadEntry(ZipArchiveEntry e)
		{
			using (Stream s = e.Open())
			using (MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				return m.ToArray();
			}
		}

		// Frees the bundle; with true, the assets loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_loaded.Values)
				{
					if (!o)
						continue;
					AssetLoader.Forget(o);
					o.DestroyNow();
				}
			m_loaded.Clear();
			if (m_zip != null)
				m_zip.Dispose();
			m_zip = null;
		}
	}
}
