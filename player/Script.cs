// The player's script: it stands in for the touch screen, one line a step ('#' starts a comment line), from a file or
// from standard input as it arrives (--script -).
//   wait N          runs N frames
//   tap NAME        presses and releases, over two frames, the centre of the rect that the named button's own
//                   hit test reads (BtnBase.IsInside: _CurPS, plus _CurVP unless _RParentOMe, less _CircleX/Y,
//                   y flipped by YInv; or the centre of its first collider as Camera.main sees it); for an active
//                   object that is no button, the centre of its collider (else its position) as the camera that
//                   renders it shows it (the highest depth among those whose culling mask holds its layer)
//                   NAME#k names the k-th (from 1) of the shown ones of that name, top to bottom then left to right
//   drag NAME DX DY N  presses at NAME's tap point, moves DX, DY pixels (y up) over 10 frames, holds N frames, lifts
//   drag NAME DX DY N X Y  the same, pressed X, Y pixels right of and below the top left corner of the named
//                   button's hit rect (a part of it that a finger takes, e.g. a list row's item icon)
//   pause N         the app goes to the background (OnApplicationPause(true)) for N seconds, runs no frames, and
//                   comes back (OnApplicationPause(false))
//   text NAME TEXT  taps the named btn_input's (btn_lobbyText's, coupon_btn_input's, the zone's chat_win's) text field (the rect it hands GUI.TextField), which focuses it,
//                   then types TEXT on the keyboard in the next frame
//   key NAME        presses a KeyCode for one frame and releases it the next (Escape is the Back key)
//   dump            prints each active object's path and components; a button (BtnBase) is marked (shown) when it is
//                   initialised (_init) and its IsShow() is true, as the GUI draws and presses it, else (hidden): the
//                   lobby's buttons are all active, the frame on screen shows its own. Under a shown script, a line
//                   text "..." for each text it shows: those of the textures it holds that the last frame drew on the
//                   screen (its TextEffectEle* renders, its caption), then those its OnGUI drew (labels, text
//                   fields) that no shown script holds; a body (Rigidbody) ends its line with its position
// A press is a touch (the game reads touches) and, as on a phone, the mouse that Unity makes of it (the GUI
// reads that). A line that names nothing prints an error and the script goes on.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	static class Script
	{
		public static void Run(string[] lines)
		{
			for (int n = 0; n < lines.Length && Program.running; ++n)
				Line(lines[n], n + 1);
		}

		// The script from standard input (--script -): each line runs as it arrives, and the frames run while
		// none is waiting, until the input ends.
		public static void RunInput()
		{
			System.Collections.Concurrent.BlockingCollection<string> lines = new System.Collections.Concurrent.BlockingCollection<string>();
			System.Threading.Thread reader = new System.Threading.Thread(delegate()
			{
				string l;
				while ((l = Console.In.ReadLine()) != null)
					lines.Add(l);
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();
			string line;
			for (int n = 1; Program.running && !lines.IsCompleted; )
			{
				if (lines.TryTake(out line))
					Line(line, n++);
				else
					Program.Frame();
			}
		}

		static void Line(string line, int n)
		{
			line = line.Trim();
			if (line.Length == 0 || line[0] == '#')
				return;
			Console.WriteLine("player: frame " + Program.frame + ": " + line);
			string error = Do(line);
			if (error != null)
				Console.WriteLine("player: error: line " + n + ": " + error);
		}

		static string Do(string line)
		{
			string rest = line;
			string command = Word(ref rest);
			string name = Word(ref rest);
			if (command == "wait")
			{
				int frames;
				if (!int.TryParse(name, out frames) || frames < 0 || rest.Length > 0)
					return "wait takes a number of frames";
				for (int i = 0; i < frames && Program.Frame(); ++i)
				{
				}
				return null;
			}
			if (command == "tap" && name.Length > 0 && rest.Length == 0)
			{
				Vector2 p;
				Component button;
				string error = TapPoint(name, out p, out button);
				if (error == null)
					Press(p);
				return error;
			}
			if (command == "drag" && name.Length > 0)
			{
				string[] numbers = rest.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				float dx, dy;
				int hold;
				float x = 0f, y = 0f;
				if ((numbers.Length != 3 && numbers.Length != 5) || !float.TryParse(numbers[0], out dx) || !float.TryParse(numbers[1], out dy) || !int.TryParse(numbers[2], out hold) || hold < 0
					|| (numbers.Length == 5 && (!float.TryParse(numbers[3], out x) || !float.TryParse(numbers[4], out y))))
					return "drag takes NAME DX DY N [X Y]";
				Vector2 p;
				Component button;
				string error = TapPoint(name, out p, out button);
				if (error == null && numbers.Length == 5)
				{
					if (button == null || HasColliders(button))
						return name + " has no hit rect";
					// From the tap point (the rect's centre) to the point X, Y in from its top left corner.
					Rect r = HitRect(button);
					p += new Vector2(x - r.width * 0.5f, r.height * 0.5f - y);
				}
				if (error == null)
					Drag(p, new Vector2(dx, dy), hold);
				return error;
			}
			if (command == "pause" && rest.Length == 0)
			{
				int seconds;
				if (!int.TryParse(name, out seconds) || seconds < 0)
					return "pause takes a number of seconds";
				// The home button: the app goes to the background, runs no frames, and comes back.
				EngineLoop.Pause(true);
				System.Threading.Thread.Sleep(seconds * 1000);
				EngineLoop.Pause(false);
				return null;
			}
			if (command == "text" && name.Length > 0)
			{
				Component field = FindButton("btn_input", name) ?? FindButton("btn_lobbyText", name) ?? FindButton("coupon_btn_input", name);
				Component chat = field == null ? FindButton("chat_win", name) : null;
				if (field == null && chat == null)
					return "no active text field " + name;
				Press(field != null ? FieldPoint(field) : ChatLine(chat));
				Input.TypeText(rest);
				Program.Frame();
				return null;
			}
			if (command == "key" && name.Length > 0 && rest.Length == 0)
			{
				KeyCode key;
				if (!Enum.TryParse(name, true, out key) || char.IsDigit(name[0]) || !Enum.IsDefined(typeof(KeyCode), key))
					return "no KeyCode " + name;
				Input.SetKey(key, true);
				bool running = Program.Frame();
				Input.SetKey(key, false);
				if (running)
					Program.Frame();
				return null;
			}
			if (command == "dump" && name.Length == 0)
			{
				Dump();
				return null;
			}
			return "unknown step (wait N, tap NAME, drag NAME DX DY N, pause N, text NAME TEXT, key NAME, dump)";
		}

		// The next word of rest; rest keeps what follows the one blank after it.
		static string Word(ref string rest)
		{
			int end = rest.IndexOfAny(new char[] { ' ', '\t' });
			string word = end < 0 ? rest : rest.Substring(0, end);
			rest = end < 0 ? "" : rest.Substring(end + 1);
			return word;
		}

		// Touches and the mouse -----------------------------------------------------------------
		// A press at p (Input's coordinates: pixels, y up from the bottom) in one frame, its release in the next.
		static void Press(Vector2 p)
		{
			Console.WriteLine("player: press at (" + p.x + ", " + p.y + ")");
			Input.SetMousePosition(new Vector3(p.x, p.y, 0f));
			Input.SetTouches(NewTouch(p, TouchPhase.Began));
			Input.SetMouseButton(0, true);
			bool running = Program.Frame();
			Input.SetTouches(NewTouch(p, TouchPhase.Ended));
			Input.SetMouseButton(0, false);
			if (running)
				Program.Frame();
			Input.SetTouches();
		}

		// A finger pressed at p, moved by d over DragFrames frames, held there for hold frames, then lifted.
		const int DragFrames = 10;

		static void Drag(Vector2 p, Vector2 d, int hold)
		{
			Console.WriteLine("player: drag from (" + p.x + ", " + p.y + ") by (" + d.x + ", " + d.y + ")");
			Input.SetMouseButton(0, true);
			for (int i = 0; i <= DragFrames + hold + 1; ++i)
			{
				Vector2 at = p + d * (Math.Min(i, DragFrames) / (float)DragFrames);
				TouchPhase phase = i == 0 ? TouchPhase.Began : i <= DragFrames ? TouchPhase.Moved : TouchPhase.Stationary;
				if (i == DragFrames + hold + 1)
				{
					phase = TouchPhase.Ended;
					Input.SetMouseButton(0, false);
				}
				Input.SetMousePosition(new Vector3(at.x, at.y, 0f));
				Input.SetTouches(NewTouch(at, phase));
				if (!Program.Frame())
					break;
			}
			Input.SetMouseButton(0, false);
			Input.SetTouches();
		}

		static Touch NewTouch(Vector2 p, TouchPhase phase)
		{
			Touch t = new Touch();
			t.fingerId = 0;
			t.position = p;
			t.phase = phase;
			t.tapCount = 1;
			return t;
		}

		// Buttons and objects -----------------------------------------------------------------
		// Where a finger taps NAME: the centre of an active button's hit rect, else the screen point of an
		// active object as the camera that renders it shows it.
		// NAME#k: the k-th (from 1) of the shown buttons, else active objects, of that name, as the screen
		// reads them (top to bottom, then left to right), as rows alike in a list.
		static string TapPoint(string name, out Vector2 p, out Component button)
		{
			p = Vector2.zero;
			int hash = name.LastIndexOf('#');
			int k;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k) && k > 0)
				return NthPoint(name.Substring(0, hash), k, out p, out button);
			button = FindButton("BtnBase", name);
			if (button != null)
			{
				p = HitPoint(button);
				return null;
			}
			GameObject go = null;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
				if (((GameObject)o).name == name && ((GameObject)o).activeInHierarchy)
					go = (GameObject)o;
			if (go == null)
				return "no active button or object " + name;
			return ObjectPoint(go, out p);
		}

		static string NthPoint(string name, int k, out Vector2 p, out Component button)
		{
			p = Vector2.zero;
			button = null;
			List<KeyValuePair<Vector2, Component>> points = new List<KeyValuePair<Vector2, Component>>();
			Type type = Type.GetType("BtnBase, Assembly-CSharp");
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(type))
				if (((Component)o).gameObject.name == name && (bool)type.GetMethod("IsShow").Invoke(o, null))
					points.Add(new KeyValuePair<Vector2, Component>(HitPoint((Component)o), (Component)o));
			if (points.Count == 0)
				foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
				{
					Vector2 q;
					if (((GameObject)o).name == name && ((GameObject)o).activeInHierarchy && ObjectPoint((GameObject)o, out q) == null)
						points.Add(new KeyValuePair<Vector2, Component>(q, null));
				}
			points.Sort(delegate(KeyValuePair<Vector2, Component> a, KeyValuePair<Vector2, Component> b) { return a.Key.y != b.Key.y ? b.Key.y.CompareTo(a.Key.y) : a.Key.x.CompareTo(b.Key.x); });
			if (points.Count < k)
				return points.Count + " shown " + name;
			p = points[k - 1].Key;
			button = points[k - 1].Value;
			return null;
		}

		// Where the camera that renders go shows the centre of its collider, else its position.
		static string ObjectPoint(GameObject go, out Vector2 p)
		{
			p = Vector2.zero;
			string name = go.name;
			Collider collider = go.GetComponent<Collider>();
			Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
			Camera camera = null;
			Vector3 s = Vector3.zero;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			{
				Camera c = (Camera)o;
				if (!c.enabled || !c.gameObject.activeInHierarchy || (c.cullingMask & (1 << go.layer)) == 0)
					continue;
				// The camera drawn last (the highest depth) among those that show the point on screen.
				Vector3 cs = c.WorldToScreenPoint(world);
				if (cs.z > 0f && cs.x >= 0f && cs.x <= Screen.width && cs.y >= 0f && cs.y <= Screen.height && (camera == null || c.depth > camera.depth))
				{
					camera = c;
					s = cs;
				}
			}
			if (camera == null)
				return "no camera shows " + name;
			Console.WriteLine("player: " + name + " seen by camera " + Path(camera.gameObject));
			p = new Vector2(s.x, s.y);
			return null;
		}

		// The active component of that class (or a subclass) on an object of that name: the last one shown and
		// enabled (of rows alike, the one that takes a tap), else the last one shown, or the first when none is.
		static Component FindButton(string className, string name)
		{
			Type type = Type.GetType(className + ", Assembly-CSharp");
			if (type == null)
				return null;
			Component found = null;
			int foundRank = -1;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(type))
			{
				Component c = (Component)o;
				if (c.gameObject.name != name)
					continue;
				int rank = (bool)type.GetMethod("IsShow").Invoke(c, null) ? ((bool)Get(c, "_Enable") ? 2 : 1) : 0;
				if (found == null || (rank > 0 && rank >= foundRank))
				{
					found = c;
					foundRank = rank;
				}
			}
			return found;
		}

		static bool HasColliders(Component button)
		{
			GameObject[] colliders = (GameObject[])Get(button, "_ColliderObj");
			return colliders != null && colliders.Length > 0 && colliders[0] != null && Camera.main != null;
		}

		// The centre of what BtnBase.IsInside tests, in Input's coordinates.
		static Vector2 HitPoint(Component button)
		{
			if (HasColliders(button))
			{
				GameObject collider0 = ((GameObject[])Get(button, "_ColliderObj"))[0];
				Collider collider = collider0.GetComponent<Collider>();
				Vector3 s = Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : collider0.transform.position);
				return new Vector2(s.x, s.y);
			}
			Rect ps = HitRect(button);
			// IsInside: x + _CircleX, then y + _CircleY flipped by YInv (UIElement._screenH - y), against ps.
			float screenH = (float)Get(button, "_screenH");
			if (screenH <= 0f)
				screenH = Screen.height;
			return new Vector2(ps.x + ps.width * 0.5f - (float)Get(button, "_CircleX"),
				screenH - (ps.y + ps.height * 0.5f) - (float)Get(button, "_CircleY"));
		}

		// The rect that BtnBase.IsInside tests (GUI coordinates, y down): _CurPS, plus _CurVP unless _RParentOMe.
		static Rect HitRect(Component button)
		{
			Rect ps = (Rect)Get(button, "_CurPS");
			if (!(bool)Get(button, "_RParentOMe"))
			{
				Rect vp = (Rect)Get(button, "_CurVP");
				ps.x += vp.x;
				ps.y += vp.y;
			}
			return ps;
		}

		// The centre of the rect that btn_input / btn_lobbyText hands GUI.TextField (GUI coordinates, y down), in
		// Input's coordinates.
		static Vector2 FieldPoint(Component field)
		{
			Rect r = (Rect)Get(field, "_CurPS");
			// btn_lobbyText leaves room for its enter button.
			Component enter = field.GetType().GetField("_enterBtn") == null ? null : (Component)Get(field, "_enterBtn");
			if (enter != null)
				r.width -= ((Rect)Get(enter, "_CurPS")).width;
			if ((TextAnchor)Get(field, "_textAlign") == TextAnchor.MiddleLeft)
			{
				float scale = (float)Get(field, "_CurUIScale");
				r.x += 10f * scale;
				r.width -= 15f * scale;
			}
			return new Vector2(r.x + r.width * 0.5f, Screen.height - (r.y + r.height * 0.5f));
		}

		// The zone's chat_win: its text line is the bottom line (_lineH) of its rect, there while the window is open.
		static Vector2 ChatLine(Component chat)
		{
			Rect r = (Rect)Get(chat, "_CurPS");
			return new Vector2(r.x + r.width * 0.5f, Screen.height - (r.y + r.height - (float)Get(chat, "_lineH") * 0.5f));
		}

		// A field of the object's class or a base class (an instance or a static one).
		static object Get(object obj, string fieldName)
		{
			for (Type t = obj.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
					return f.GetValue(f.IsStatic ? null : obj);
			}
			throw new MissingFieldException(obj.GetType().Name, fieldName);
		}

		// dump --------------------------------------------------------------------------------
		static string Path(GameObject go)
		{
			StringBuilder path = new StringBuilder(go.name);
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path.Insert(0, t.name + "/");
			return path.ToString();
		}

		static void Dump()
		{
			Type button = Type.GetType("BtnBase, Assembly-CSharp");
			UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
			// The texts of the textures that a shown script holds (its TextEffectEle* renders, its captions) and that
			// were drawn on the screen; the texts that its OnGUI drew are printed under it when no shown script
			// holds them.
			Dictionary<Component, List<string>> held = new Dictionary<Component, List<string>>();
			HashSet<string> printed = new HashSet<string>();
			foreach (UnityEngine.Object o in objects)
				foreach (Component c in ((GameObject)o).GetComponents(typeof(Component)))
					if (c is MonoBehaviour && Shown(button, c))
					{
						held[c] = new List<string>();
						foreach (FieldInfo f in Fields(c.GetType()))
							HeldTexts(f.GetValue(c), held[c], 0);
						printed.UnionWith(held[c]);
					}
			foreach (UnityEngine.Object o in objects)
			{
				GameObject go = (GameObject)o;
				StringBuilder line = new StringBuilder("player: dump: " + Path(go));
				line.Append(" :");
				StringBuilder texts = new StringBuilder();
				foreach (Component c in go.GetComponents(typeof(Component)))
					if (!(c is Transform))
					{
						line.Append(' ').Append(c.GetType().Name);
						if (button != null && button.IsInstanceOfType(c))
							line.Append(Shown(button, c) ? " (shown)" : " (hidden)");
						if (!held.ContainsKey(c))
							continue;
						foreach (string text in GUI.TextsDrawnBy((MonoBehaviour)c))
							if (printed.Add(text))
								held[c].Add(text);
						foreach (string text in held[c])
							texts.Append("\nplayer: dump:     text \"").Append(text.Replace("\n", "\\n")).Append('"');
					}
				// a body (a character, a mob) shows where it stands
				if (go.GetComponent(typeof(Rigidbody)) != null)
					line.Append(" at ").Append(go.transform.position.ToString());
				Console.WriteLine(line.ToString() + texts);
			}
		}

		// Is the script on screen: a button initialised and shown, or any other script?
		static bool Shown(Type button, Component c)
		{
			if (button == null || !button.IsInstanceOfType(c))
				return true;
			return (bool)Get(c, "_init") && (bool)button.GetMethod("IsShow").Invoke(c, null);
		}

		// The texts of the textures in a field's value: a texture, an array or list of them, or a text element
		// (TextEffectEle*) that holds its render.
		static void HeldTexts(object value, List<string> texts, int depth)
		{
			if (value is Texture)
			{
				foreach (string text in GUI.TextsShownIn((Texture)value))
					if (!texts.Contains(text))
						texts.Add(text);
			}
			else if (value is System.Collections.IList && depth < 2)
			{
				foreach (object e in (System.Collections.IList)value)
					HeldTexts(e, texts, depth + 1);
			}
			else if (value != null && value.GetType().Name.StartsWith("TextEffectEle") && depth < 2)
			{
				foreach (FieldInfo f in Fields(value.GetType()))
					HeldTexts(f.GetValue(value), texts, depth + 1);
			}
		}

		// The instance fields of a class and its base classes.
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fields;
		}
	}
}
