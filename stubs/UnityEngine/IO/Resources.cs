// Stand-in for Unity's engine: UnityEngine.Resources, over the files of Assets/Resources/ (a path is
// matched without its extension and without regard to case; see AssetLoader for what each file becomes).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static string Root
		{
			get { return Path.Combine(StandInSettings.AssetsPath, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// The asset at the path (Assets/Resources/<path>.*) of that type, or of a Component type the component
		// on the loaded prefab's root; null when there is none. The same asset object comes back each time.
		public static Object Load(string path, Type systemTypeInstance)
		{
			List<AssetLoader.Source> sources = new List<AssetLoader.Source>();
			foreach (string f in FindFiles(path))
				sources.Add(FileSource(f));
			if (sources.Count == 0)
				return null;
			return AssetLoader.Load(sources, systemTypeInstance, AssetLoader.ResourcesCache);
		}

		// Every asset of that type in the folder at the path and below it.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			foreach (string dir in FindDirectories(Split(path), Split(path).Length))
			{
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (IsMeta(f))
						continue;
					List<AssetLoader.Source> one = new List<AssetLoader.Source>();
					one.Add(FileSource(f));
					Object o = AssetLoader.Load(one, systemTypeInstance, AssetLoader.ResourcesCache);
					if (o != null && !list.Contains(o))
						list.Add(o);
				}
			}
			return list.ToArray();
		}

		// Nothing is held in memory beyond what the scripts hold: loaded assets are forgotten, and a later
		// Load reads the file again.
		public static AsyncOperation UnloadUnusedAssets()
		{
			AssetLoader.UnloadUnused();
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload is GameObject || assetToUnload is Component || assetToUnload is AssetBundle)
				Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
		}

		// The objects of that type in the scene (active or not) and among the loaded assets. The array is of
		// the type asked for, as Unity's is.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>();
			HashSet<Object> seen = new HashSet<Object>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				Add(list, seen, go, type);
				foreach (Component c in go.m_components)
					if (!c.m_destroyed)
						Add(list, seen, c, type);
			}
			foreach (Object o in AssetLoader.LoadedAssets())
				Add(list, seen, o, type);
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
			list.CopyTo(result);
			return result;
		}

		static void Add(List<Object> list, HashSet<Object> seen, Object o, Type type)
		{
			if (type.IsInstanceOfType(o) && seen.Add(o))
				list.Add(o);
		}

		// Files ------------------------------------------------------------------------------
		static AssetLoader.Source FileSource(string file)
		{
			return new AssetLoader.Source(Path.GetFileName(file), file, delegate { return File.ReadAllBytes(file); });
		}

		static string[] Split(string path)
		{
			return (path ?? "").Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		static bool IsMeta(string file)
		{
			return file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase);
		}

		// The folders under Resources that match the first count parts of the path, ignoring case.
		static List<string> FindDirectories(string[] parts, int count)
		{
			List<string> dirs = new List<string>();
			if (Directory.Exists(Root))
				dirs.Add(Root);
			for (int i = 0; i < count; ++i)
			{
				List<string> next = new List<string>();
				foreach (string d in dirs)
					foreach (string sub in Directory.GetDirectories(d))
						if (string.Equals(Path.GetFileName(sub), parts[i], StringComparison.OrdinalIgnoreCase))
							next.Add(sub);
				next.Sort(StringComparer.Ordinal);
				dirs = next;
			}
			return dirs;
		}

		// The files at a Resources path (any extension).
		internal static List<string> FindFiles(string path)
		{
			List<string> files = new List<string>();
			string[] parts = Split(path);
			if (parts.Length == 0)
				return files;
			string last = parts[parts.Length - 1];
			foreach (string d in FindDirectories(parts, parts.Length - 1))
			{
				string[] found = Directory.GetFiles(d);
				Array.Sort(found, StringComparer.Ordinal);
				foreach (string f in found)
					if (!IsMeta(f) && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
						files.Add(f);
			}
			return files;
		}
	}
}
