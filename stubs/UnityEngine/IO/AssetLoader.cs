// Stand-in for Unity's engine: turns the files of Resources and of asset bundles into assets, as Unity's
// importer would have: *.json -> a prefab (GameObject tree, see SceneFile) or a ScriptableObject-like asset,
// *.txt/*.bytes (and other text files) -> TextAsset, art files (.png, .wav, .ttf, .mat, ...) -> a blank
// placeholder object of the asset's type named after the file (the stand-in draws and plays nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class AssetLoader
	{
		// One file that may become an asset: its file name (for the extension and the asset's name), a key
		// unique to it (for the caches) and how to read it.
		internal sealed class Source
		{
			public string fileName;
			public string key;
			public Func<byte[]> read;

			public Source(string fileName, string key, Func<byte[]> read)
			{
				this.fileName = fileName;
				this.key = key;
				this.read = read;
			}

			public string Extension { get { return Path.GetExtension(fileName).ToLowerInvariant(); } }
			public string BaseName { get { return Path.GetFileNameWithoutExtension(fileName); } }
		}

		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, string> s_naturalTypes = new Dictionary<string, string>();

		// Assets loaded from Resources since the last UnloadUnusedAssets (cached per file), and every asset
		// loaded from Resources or a bundle (for Resources.FindObjectsOfTypeAll).
		static Dictionary<string, Object> s_resourcesCache = new Dictionary<string, Object>();
		static List<Object> s_loaded = new List<Object>();
		// Files being converted now (a prefab whose building loads itself again is refused).
		static HashSet<string> s_inProgress = new HashSet<string>();

		static AssetLoader()
		{
			Natural("Texture2D", ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".tiff", ".exr", ".hdr", ".iff", ".pict");
			Natural("AudioClip", ".wav", ".mp3", ".ogg", ".aif", ".aiff", ".mod", ".it", ".s3m", ".xm");
			Natural("Font", ".ttf", ".otf", ".dfont", ".fontsettings");
			Natural("Material", ".mat");
			Natural("Shader", ".shader");
			Natural("AnimationClip", ".anim");
			Natural("RuntimeAnimatorController", ".controller", ".overridecontroller");
			Natural("Mesh", ".fbx", ".obj", ".dae", ".3ds", ".blend", ".max", ".ma", ".mb");
			Natural("RenderTexture", ".rendertexture");
			Natural("PhysicMaterial", ".physicmaterial");
		}

		static void Natural(string typeName, params string[] extensions)
		{
			foreach (string e in extensions)
				s_naturalTypes[e] = typeName;
		}

		internal static Dictionary<string, Object> ResourcesCache { get { return s_resourcesCache; } }

		// Resources.UnloadUnusedAssets: the loaded assets are forgotten (those still held by a script stay
		// usable); a later Resources.Load reads its file again.
		internal static void UnloadUnused()
		{
			s_resourcesCache = new Dictionary<string, Object>();
			s_loaded = new List<Object>();
		}

		internal static void Forget(Object o)
		{
			s_loaded.Remove(o);
		}

		internal static IEnumerable<Object> LoadedAssets()
		{
			foreach (Object o in s_loaded.ToArray())
			{
				if (!o)
					continue;
				GameObject go = o as GameObject;
				if (go == null)
				{
					yield return o;
					continue;
				}
				foreach (Transform t in go.transform.SelfAndDescendants())
				{
					yield return t.gameObject;
					foreach (Component c in t.gameObject.m_components)
						if (!c.m_destroyed)
							yield return c;
				}
			}
		}

		// Loading ---------------------------------------------------------------------------
		// Picks among the files of one name the one that gives an asset of the type asked for, as Unity does
		// when several assets share a path, and converts it; null when none fits.
		internal static Object Load(List<Source> sources, Type type, Dictionary<string, Object> cache)
		{
			if (type == null)
				type = typeof(Object);
			List<Source> ordered = new List<Source>();
			bool wantsGameObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsGameObject)
				ordered.AddRange(sources.FindAll(delegate(Source s) { return s.Extension == ".json"; }));
			else if (type == typeof(TextAsset))
				ordered.AddRange(sources.FindAll(IsText));
			else if (type == typeof(Object))
			{
				ordered.AddRange(sources.FindAll(delegate(Source s) { return s.Extension == ".json"; }));
				ordered.AddRange(sources.FindAll(delegate(Source s) { return IsText(s) && s.Extension != ".json"; }));
				ordered.AddRange(sources.FindAll(delegate(Source s) { return !IsText(s); }));
			}
			else
			{
				ordered.AddRange(sources.FindAll(delegate(Source s) { return !IsText(s); }));
				ordered.AddRange(sources.FindAll(delegate(Source s) { return s.Extension == ".json"; }));
			}
			foreach (Source s in ordered)
			{
				Object o = null;
				try
				{
					o = Convert(s, type, cache);
				}
				catch (Exception e)
				{
					Debug.LogError("Could not load the asset " + s.key + ": " + e.Message);
				}
				if (o != null && type.IsInstanceOfType(o))
					return o;
			}
			return null;
		}

		static bool IsText(Source s)
		{
			return Array.IndexOf(s_textExtensions, s.Extension) >= 0;
		}

		static Object Convert(Source s, Type type, Dictionary<string, Object> cache)
		{
			string ext = s.Extension;
			Object cached;
			if (ext == ".json" && type != typeof(TextAsset))
			{
				if (!cache.TryGetValue(s.key, out cached) || !cached)
				{
					if (!s_inProgress.Add(s.key))
					{
						Debug.LogError("The asset " + s.key + " needs itself to be built.");
						return null;
					}
					try
					{
						cached = null;
						string json = TextAsset.DecodeText(s.read());
						if (SceneFile.IsAssetFile(json))
							cached = SceneFile.BuildAsset(json, type, s.BaseName, s.key);
						else
						{
							Dictionary<string, Object> c = cache;
							string key = s.key;
							cached = SceneFile.BuildPrefab(json, s.BaseName, s.key, null, delegate(GameObject root) { c[key] = root; });
						}
					}
					catch
					{
						cache.Remove(s.key);
						throw;
					}
					finally
					{
						s_inProgress.Remove(s.key);
					}
					if (cached == null)
						return null;
					cache[s.key] = cached;
					s_loaded.Add(cached);
				}
				GameObject go = cached as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(type))
					return go.GetComponent(type);
				return cached;
			}
			if (IsText(s))
			{
				if (type != typeof(TextAsset) && type != typeof(Object))
					return null;
				string key = s.key + "|text";
				if (!cache.TryGetValue(key, out cached) || !cached)
				{
					cached = new TextAsset(s.BaseName, s.read());
					cache[key] = cached;
					s_loaded.Add(cached);
				}
				return cached;
			}
			Type natural = NaturalType(ext);
			Type make = null;
			if (natural != null && type.IsAssignableFrom(natural))
				make = natural;
			else if (natural == null && IsPlaceholderType(type))
				make = type;
			if (make == null)
				return null;
			string pkey = s.key + "|" + make.FullName;
			if (!cache.TryGetValue(pkey, out cached) || !cached)
			{
				int w = 0, h = 0;
				if (typeof(Texture).IsAssignableFrom(make))
					ReadImageSize(s.read(), out w, out h);
				cached = Placeholder(make, s.BaseName, w, h);
				cache[pkey] = cached;
				s_loaded.Add(cached);
			}
			return cached;
		}

		static Type NaturalType(string ext)
		{
			string name;
			if (!s_naturalTypes.TryGetValue(ext, out name))
				return null;
			return typeof(Object).Assembly.GetType("UnityEngine." + name, false);
		}

		// Can a blank object of this type stand for a missing piece of art?
		internal static bool IsPlaceholderType(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object) && t != typeof(GameObject)
				&& !typeof(Component).IsAssignableFrom(t) && t != typeof(AssetBundle);
		}

		// Placeholders ----------------------------------------------------------------------
		// A blank object of the type, named; a texture gets the given size (or the default one). A type with
		// a static Find(string) (Shader) is asked first.
		internal static Object Placeholder(Type t, string name, int width, int height)
		{
			if (t == typeof(Object) || t == typeof(Texture))
				t = typeof(Texture2D);
			MethodInfo find = t.GetMethod("Find", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
			if (find != null && t.IsAssignableFrom(find.ReturnType))
			{
				Object found = null;
				try
				{
					found = find.Invoke(null, new object[] { name }) as Object;
				}
				catch (TargetInvocationException)
				{
				}
				if (found)
					return found;
			}
			Object o = NewInstance(t, width, height);
			o.name = name;
			return o;
		}

		const int DefaultTextureSize = 8;

		static Object NewInstance(Type t, int width, int height)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			ConstructorInfo size = t.GetConstructor(all, null, new Type[] { typeof(int), typeof(int) }, null);
			if (size != null && width > 0 && height > 0)
				return (Object)size.Invoke(new object[] { width, height });
			ConstructorInfo none = t.GetConstructor(all, null, Type.EmptyTypes, null);
			if (none != null)
				return (Object)none.Invoke(null);
			if (size != null)
				return (Object)size.Invoke(new object[] { DefaultTextureSize, DefaultTextureSize });
			ConstructorInfo[] ctors = t.GetConstructors(all);
			Array.Sort(ctors, delegate(ConstructorInfo a, ConstructorInfo b) { return a.GetParameters().Length.CompareTo(b.GetParameters().Length); });
			foreach (ConstructorInfo c in ctors)
			{
				ParameterInfo[] ps = c.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; ++i)
					args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
				try
				{
					return (Object)c.Invoke(args);
				}
				catch (TargetInvocationException)
				{
				}
			}
			return (Object)RuntimeHelpers.GetUninitializedObject(t);
		}

		// The pixel size written in the header of a PNG, GIF, BMP or JPEG file; 0 when it is none of these.
		internal static bool ReadImageSize(byte[] b, out int width, out int height)
		{
			width = height = 0;
			if (b == null || b.Length < 24)
				return false;
			if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			}
			else if (b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
			{
				width = b[6] | (b[7] << 8);
				height = b[8] | (b[9] << 8);
			}
			else if (b[0] == 'B' && b[1] == 'M' && b.Length >= 26)
			{
				width = BitConverter.ToInt32(b, 18);
				height = Math.Abs(BitConverter.ToInt32(b, 22));
			}
			else if (b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xFF)
					{
						++i;
						continue;
					}
					int marker = b[i + 1];
					if (marker == 0xFF)
					{
						++i;
						continue;
					}
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
					{
						i += 2;
						continue;
					}
					int len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (b[i + 5] << 8) | b[i + 6];
						width = (b[i + 7] << 8) | b[i + 8];
						break;
					}
					i += 2 + len;
				}
			}
			if (width <= 0 || height <= 0)
			{
				width = height = 0;
				return false;
			}
			return true;
		}
	}
}
