// Stand-in for Unity's engine: the scene and prefab reader. Unity ships scenes and prefabs in its own
// serialised form; here they are JSON files (System.Text.Json) that list the script objects, their components
// by class name and the field values the code reads.
//
//   Assets/Scenes/<level>.json (Application.LoadLevel):   { "objects": [ OBJECT, ... ] }
//   Assets/Resources/<path>.json (Resources.Load), a .json in a bundle (AssetBundle.Load):   OBJECT (the root)
//
//   OBJECT: { "name": "x", "id": "optional id for references within the file", "active": true, "layer": 0,
//             "tag": "Untagged", "dontDestroyOnLoad": false,
//             "position": [x,y,z], "rotation": [ex,ey,ez] (local Euler degrees), "scale": [x,y,z],
//             "prefab": "Resources path"  (optional: the object is a copy of that prefab; its own name, fields,
//                                          components and children then apply on top),
//             "components": [ { "type": "ClassName", "enabled": true, "fields": { "fieldName": VALUE, ... } } ],
//             "children": [ OBJECT, ... ] }
//   - position/rotation/scale are local (the object's own Transform; "Transform" is not listed as a component).
//   - "type" is a script class of the game or an engine type ("Camera"); listing a type the object already has
//     (from its prefab, or added by [RequireComponent]) sets the fields of that one (the n-th listing of a
//     type goes to the n-th component of that type).
//   - On a prefab copy, a child with a "name" (and no "prefab") that names a direct child of the prefab applies
//     on top of that child; other children are added.
//   - The root of a prefab file is named after the file.
//
//   VALUE, by the type of the field (fields and settable properties, public or not, of the class or a base class):
//     number -> int/float/double/byte/short/long/uint/...; string; bool; enum by name (or number);
//     Vector2/3/4 [x,y(,z(,w))]; Quaternion [ex,ey,ez] (Euler degrees) or [x,y,z,w]; Color [r,g,b(,a)];
//     Color32 [r,g,b(,a)] (0-255); Rect [x,y,width,height];
//     array or List<T>: [ VALUE, ... ];
//     a [Serializable] class or a struct: { "field": VALUE, ... } (set on top of the value it holds);
//     a UnityEngine.Object: { "ref": "id" } an object of the same file (the component of the field's type on
//       it when the field is a Component type), { "prefab": "Resources path" } (the loaded prefab, or its
//       component of the field's type), { "asset": "Resources path" } (Resources.Load(path, field type)),
//       or a plain string for art (Texture, Material, Shader, AudioClip, Font, AnimationClip, Mesh, ...):
//       a blank placeholder of the field's type with that name (Shader through Shader.Find);
//     null -> null.
//
//   A .json asset that is not a GameObject (a ScriptableObject such as a texture atlas) is written as
//     { "type": "ClassName" (optional, default the type asked for), "fields": { "fieldName": VALUE, ... } }.
//
// Building follows Unity: the whole file is built outside the scene first (fields set, references resolved),
// then fields the file left out get what Unity's deserialiser gives them (empty arrays, lists and strings),
// then a scene's root objects move into the scene and their scripts wake (Awake, OnEnable; Start next frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class SceneFile
	{
		sealed class Context
		{
			public string file;
			public Dictionary<string, GameObject> ids = new Dictionary<string, GameObject>(StringComparer.Ordinal);
			public List<KeyValuePair<object, JsonElement>> fields = new List<KeyValuePair<object, JsonElement>>();
			public List<object> scripts = new List<object>();
			// The root of the prefab being built (a {"prefab": path} to its own file means it, as a prefab's
			// reference to itself points at each copy of it).
			public GameObject root;
			// Prefab files being built, outermost first (a prefab that contains itself is refused).
			public List<string> building;

			public Context(string file, List<string> building)
			{
				this.file = file;
				this.building = building ?? new List<string>();
			}
		}

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
		{
			CommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true
		};

		internal static string ScenePath(string name)
		{
			return Path.Combine(StandInSettings.AssetsPath, "Scenes", name + ".json");
		}

		// Scenes ----------------------------------------------------------------------------
		// Builds Assets/Scenes/<name>.json and moves its objects into the scene (the frame loop calls it when a
		// requested level loads).
		internal static void LoadScene(string name)
		{
			string path = ScenePath(name);
			if (!File.Exists(path))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			List<GameObject> roots = new List<GameObject>();
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), s_options))
				{
					Context ctx = new Context(path, null);
					JsonElement objects;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("objects", out objects))
						foreach (JsonElement o in objects.EnumerateArray())
							roots.Add(CreateObject(o, null, ctx));
					Finish(ctx);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Could not load the level '" + name + "' from " + path + ": " + e.Message);
				foreach (GameObject go in roots)
					EngineLoop.DestroyGameObject(go);
				return;
			}
			Application.LevelLoaded(name);
			MoveToScene(roots);
		}

		// All objects of the level are in the scene before the first Awake runs, as in Unity.
		static void MoveToScene(List<GameObject> roots)
		{
			foreach (GameObject root in roots)
				foreach (Transform t in root.transform.SelfAndDescendants())
				{
					if (!t.gameObject.m_isAsset)
						continue;
					t.gameObject.m_isAsset = false;
					EngineLoop.Register(t.gameObject);
				}
			foreach (GameObject root in roots)
				if (root.activeInHierarchy)
					EngineLoop.Activate(root);
		}

		// Prefabs ---------------------------------------------------------------------------
		// Builds a prefab (a GameObject tree outside the scene, its scripts asleep). created is called with the
		// root before the fields are set, so that a prefab can refer to itself.
		internal static GameObject BuildPrefab(string json, string name, string origin, List<string> building, Action<GameObject> created)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, s_options))
			{
				Context ctx = new Context(origin, building);
				ctx.building.Add(origin);
				try
				{
					GameObject root = CreateObject(doc.RootElement, null, ctx);
					root.name = name;
					ctx.root = root;
					if (created != null)
						created(root);
					Finish(ctx);
					return root;
				}
				finally
				{
					ctx.building.RemoveAt(ctx.building.Count - 1);
				}
			}
		}

		// The prefab file at a Resources path, or null.
		static string PrefabFile(string path)
		{
			foreach (string f in Resources.FindFiles(path))
				if (Path.GetExtension(f).ToLowerInvariant() == ".json")
					return f;
			return null;
		}

		// A fresh copy of the prefab at a Resources path, for a "prefab" object of a file.
		static GameObject BuildPrefabCopy(string path, Context ctx)
		{
			string file = PrefabFile(path);
			if (file == null)
			{
				Debug.LogError(ctx.file + ": the prefab '" + path + "' is not in Resources.");
				return null;
			}
			if (ctx.building.Contains(file))
			{
				Debug.LogError(ctx.file + ": the prefab '" + path + "' contains itself.");
				return null;
			}
			return BuildPrefab(File.ReadAllText(file), Path.GetFileNameWithoutExtension(file), file, ctx.building, null);
		}

		// Assets that are not GameObjects ---------------------------------------------------
		internal static bool IsAssetFile(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, s_options))
			{
				JsonElement r = doc.RootElement;
				JsonElement unused;
				return r.ValueKind == JsonValueKind.Object && r.TryGetProperty("fields", out unused) && !r.TryGetProperty("components", out unused);
			}
		}

		internal static Object BuildAsset(string json, Type requested, string name, string origin)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, s_options))
			{
				JsonElement r = doc.RootElement;
				Type t = requested;
				string typeName = Str(r, "type");
				if (typeName != null)
				{
					t = EngineLoop.FindType(typeName);
					if (t == null)
					{
						Debug.LogError(origin + ": unknown type '" + typeName + "'.");
						return null;
					}
				}
				if (!AssetLoader.IsPlaceholderType(t) || (requested != null && !requested.IsAssignableFrom(t)))
					return null;
				Object o = (Object)Activator.CreateInstance(t, true);
				o.name = name;
				Context ctx = new Context(origin, null);
				ctx.fields.Add(new KeyValuePair<object, JsonElement>(o, r.GetProperty("fields")));
				ctx.scripts.Add(o);
				Finish(ctx);
				return o;
			}
		}

		// Objects ---------------------------------------------------------------------------
		static GameObject CreateObject(JsonElement o, GameObject parent, Context ctx)
		{
			if (o.ValueKind != JsonValueKind.Object)
				throw new FormatException("an object is not a JSON object: " + o.GetRawText());
			GameObject go = null;
			string prefab = Str(o, "prefab");
			if (prefab != null)
				go = BuildPrefabCopy(prefab, ctx);
			if (go == null)
				go = GameObject.CreateAsset(Str(o, "name") ?? "GameObject");
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			Apply(go, o, ctx);
			return go;
		}

		static void Apply(GameObject go, JsonElement o, Context ctx)
		{
			JsonElement v;
			string name = Str(o, "name");
			if (name != null)
				go.name = name;
			string id = Str(o, "id");
			if (id != null)
			{
				if (ctx.ids.ContainsKey(id))
					Debug.LogWarning(ctx.file + ": the id '" + id + "' is used twice.");
				ctx.ids[id] = go;
			}
			if (o.TryGetProperty("active", out v) && v.ValueKind != JsonValueKind.Null)
				go.m_activeSelf = v.GetBoolean();
			if (o.TryGetProperty("layer", out v) && v.ValueKind == JsonValueKind.Number)
				go.layer = v.GetInt32();
			string tag = Str(o, "tag");
			if (tag != null)
				go.tag = tag;
			if (o.TryGetProperty("dontDestroyOnLoad", out v) && v.ValueKind != JsonValueKind.Null)
				go.m_dontDestroyOnLoad = v.GetBoolean();
			if (o.TryGetProperty("position", out v) && v.ValueKind == JsonValueKind.Array)
				go.transform.localPosition = (Vector3)ConvertStruct(v, typeof(Vector3));
			if (o.TryGetProperty("rotation", out v) && v.ValueKind == JsonValueKind.Array)
				go.transform.localRotation = (Quaternion)ConvertStruct(v, typeof(Quaternion));
			if (o.TryGetProperty("scale", out v) && v.ValueKind == JsonValueKind.Array)
				go.transform.localScale = (Vector3)ConvertStruct(v, typeof(Vector3));
			if (o.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Array)
				AddComponents(go, v, ctx);
			if (o.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array)
			{
				List<Transform> existing = new List<Transform>(go.transform.m_children);
				foreach (JsonElement c in v.EnumerateArray())
				{
					string childName = c.ValueKind == JsonValueKind.Object && Str(c, "prefab") == null ? Str(c, "name") : null;
					Transform match = childName == null ? null : existing.Find(delegate(Transform t) { return t.gameObject.name == childName; });
					if (match != null)
					{
						existing.Remove(match);
						Apply(match.gameObject, c, ctx);
					}
					else
						CreateObject(c, go, ctx);
				}
			}
		}

		static void AddComponents(GameObject go, JsonElement list, Context ctx)
		{
			Dictionary<Type, int> seen = new Dictionary<Type, int>();
			foreach (JsonElement c in list.EnumerateArray())
			{
				string typeName = Str(c, "type");
				Type t = typeName == null ? null : EngineLoop.FindType(typeName);
				if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
				{
					Debug.LogError(ctx.file + ": '" + typeName + "' on '" + go.name + "' is not a component class.");
					continue;
				}
				int n;
				seen.TryGetValue(t, out n);
				seen[t] = n + 1;
				Component comp = NthComponent(go, t, n) ?? go.AddComponent(t);
				JsonElement v;
				if (c.TryGetProperty("enabled", out v) && v.ValueKind != JsonValueKind.Null && comp is Behaviour)
					((Behaviour)comp).enabled = v.GetBoolean();
				if (c.TryGetProperty("fields", out v) && v.ValueKind == JsonValueKind.Object)
					ctx.fields.Add(new KeyValuePair<object, JsonElement>(comp, v));
				if (!ctx.scripts.Contains(comp))
					ctx.scripts.Add(comp);
			}
		}

		static Component NthComponent(GameObject go, Type t, int n)
		{
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && c.GetType() == t && n-- == 0)
					return c;
			return null;
		}

		// Second pass: every object of the file exists, so references resolve; then the defaults Unity's
		// deserialiser gives.
		static void Finish(Context ctx)
		{
			foreach (KeyValuePair<object, JsonElement> kv in ctx.fields)
				SetFields(kv.Key, kv.Value, ctx);
			foreach (object o in ctx.scripts)
				Cloner.FillSerializedDefaults(o);
		}

		// Values ----------------------------------------------------------------------------
		static void SetFields(object target, JsonElement fields, Context ctx)
		{
			Type type = target.GetType();
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				MemberInfo m = FindMember(type, p.Name);
				if (m == null)
				{
					Debug.LogWarning(ctx.file + ": " + type.Name + " has no field '" + p.Name + "'.");
					continue;
				}
				FieldInfo f = m as FieldInfo;
				PropertyInfo pi = m as PropertyInfo;
				Type mt = f != null ? f.FieldType : pi.PropertyType;
				try
				{
					object existing = f != null ? f.GetValue(target) : (pi.CanRead ? pi.GetValue(target) : null);
					object value = Convert(p.Value, mt, existing, ctx);
					if (f != null)
						f.SetValue(target, value);
					else
						pi.SetValue(target, value);
				}
				catch (Exception e)
				{
					if (e is TargetInvocationException && e.InnerException != null)
						e = e.InnerException;
					Debug.LogWarning(ctx.file + ": " + type.Name + "." + p.Name + " = " + p.Value.GetRawText() + ": " + e.Message);
				}
			}
		}

		static MemberInfo FindMember(Type type, string name)
		{
			for (int pass = 0; pass < 2; ++pass)
			{
				StringComparison cmp = pass == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Members))
						if (string.Equals(f.Name, name, cmp) && !f.IsInitOnly && !f.IsLiteral)
							return f;
					foreach (PropertyInfo p in t.GetProperties(Members))
						if (string.Equals(p.Name, name, cmp) && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0)
							return p;
				}
			}
			return null;
		}

		static object Convert(JsonElement v, Type t, object existing, Context ctx)
		{
			Type nullable = Nullable.GetUnderlyingType(t);
			if (v.ValueKind == JsonValueKind.Null)
				return t.IsValueType && nullable == null ? Activator.CreateInstance(t) : null;
			if (nullable != null)
				t = nullable;
			if (t == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool))
			{
				if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False)
					return v.GetBoolean();
				if (v.ValueKind == JsonValueKind.Number)
					return v.GetDouble() != 0.0;
				return bool.Parse(v.GetString());
			}
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.Number)
					return Enum.ToObject(t, v.GetInt64());
				return Enum.Parse(t, v.GetString(), true);
			}
			if (t == typeof(char))
			{
				if (v.ValueKind == JsonValueKind.Number)
					return (char)v.GetInt32();
				string s = v.GetString();
				return s.Length > 0 ? s[0] : '\0';
			}
			if (t.IsPrimitive || t == typeof(decimal))
				return ConvertNumber(v, t);
			if (typeof(Object).IsAssignableFrom(t))
				return ConvertReference(v, t, ctx);
			if (v.ValueKind == JsonValueKind.Array)
			{
				if (t.IsArray)
				{
					Type et = t.GetElementType();
					Array a = Array.CreateInstance(et, v.GetArrayLength());
					int i = 0;
					foreach (JsonElement e in v.EnumerateArray())
						a.SetValue(Convert(e, et, null, ctx), i++);
					return a;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					Type et = t.GetGenericArguments()[0];
					IList l = (IList)Activator.CreateInstance(t);
					foreach (JsonElement e in v.EnumerateArray())
						l.Add(Convert(e, et, null, ctx));
					return l;
				}
				if (t.IsValueType)
					return ConvertStruct(v, t);
			}
			if (v.ValueKind == JsonValueKind.Object && (t.IsValueType || t.IsClass))
			{
				object target = existing;
				if (target == null || target.GetType() != t)
					target = Activator.CreateInstance(t, true);
				SetFields(target, v, ctx);
				if (!t.IsValueType)
					Cloner.FillSerializedDefaults(target);
				return target;
			}
			throw new FormatException("cannot make a " + t.Name + " of it");
		}

		static object ConvertNumber(JsonElement v, Type t)
		{
			if (v.ValueKind == JsonValueKind.String)
				return System.Convert.ChangeType(decimal.Parse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			if (t == typeof(float))
				return (float)v.GetDouble();
			if (t == typeof(double))
				return v.GetDouble();
			if (t == typeof(decimal))
				return v.GetDecimal();
			if (t == typeof(ulong))
				return v.GetUInt64();
			long l;
			if (v.TryGetInt64(out l))
				return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
			return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
		}

		// The engine's small structs from a JSON array of numbers.
		static object ConvertStruct(JsonElement v, Type t)
		{
			float[] f = new float[4];
			int n = 0;
			foreach (JsonElement e in v.EnumerateArray())
			{
				if (n < 4)
					f[n] = (float)(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble());
				++n;
			}
			if (t == typeof(Vector2))
				return new Vector2(f[0], f[1]);
			if (t == typeof(Vector3))
				return new Vector3(f[0], f[1], f[2]);
			if (t == typeof(Vector4))
				return new Vector4(f[0], f[1], f[2], f[3]);
			if (t == typeof(Quaternion))
				return n >= 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(f[0], f[1], f[2]);
			if (t == typeof(Color))
				return new Color(f[0], f[1], f[2], n >= 4 ? f[3] : 1f);
			if (t == typeof(Color32))
				return new Color32((byte)f[0], (byte)f[1], (byte)f[2], n >= 4 ? (byte)f[3] : (byte)255);
			if (t == typeof(Rect))
				return new Rect(f[0], f[1], f[2], f[3]);
			throw new FormatException("cannot make a " + t.Name + " of an array");
		}

		static object ConvertReference(JsonElement v, Type t, Context ctx)
		{
			bool gameObjectish = t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t);
			if (v.ValueKind == JsonValueKind.String)
			{
				if (gameObjectish || !AssetLoader.IsPlaceholderType(t))
					throw new FormatException("a " + t.Name + " is given as {\"ref\": id}, {\"prefab\": path} or {\"asset\": path}");
				return AssetLoader.Placeholder(t, v.GetString(), 0, 0);
			}
			if (v.ValueKind != JsonValueKind.Object)
				throw new FormatException("cannot make a " + t.Name + " of it");
			string id = Str(v, "ref");
			if (id != null)
			{
				GameObject go;
				if (!ctx.ids.TryGetValue(id, out go))
					throw new FormatException("no object has the id '" + id + "'");
				return Pick(go, t, id);
			}
			string prefab = Str(v, "prefab");
			if (prefab != null)
			{
				GameObject go = ctx.root != null && PrefabFile(prefab) == ctx.file ? ctx.root : Resources.Load(prefab, typeof(GameObject)) as GameObject;
				if (go == null)
					throw new FormatException("the prefab '" + prefab + "' is not in Resources");
				return Pick(go, t, prefab);
			}
			string asset = Str(v, "asset");
			if (asset != null)
			{
				Object o = Resources.Load(asset, t);
				if (o == null)
					throw new FormatException("no " + t.Name + " '" + asset + "' in Resources");
				return o;
			}
			throw new FormatException("a reference is {\"ref\": id}, {\"prefab\": path} or {\"asset\": path}");
		}

		static Object Pick(GameObject go, Type t, string what)
		{
			if (t.IsAssignableFrom(typeof(GameObject)))
				return go;
			if (typeof(Component).IsAssignableFrom(t))
			{
				Component c = go.GetComponent(t);
				if (c == null)
					throw new FormatException("'" + what + "' has no " + t.Name);
				return c;
			}
			throw new FormatException("'" + what + "' is a GameObject, not a " + t.Name);
		}

		static string Str(JsonElement o, string name)
		{
			JsonElement v;
			if (o.ValueKind != JsonValueKind.Object || !o.TryGetProperty(name, out v) || v.ValueKind != JsonValueKind.String)
				return null;
			return v.GetString();
		}
	}
}
