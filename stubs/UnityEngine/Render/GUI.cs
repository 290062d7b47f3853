// Stand-in for Unity's engine: UnityEngine.GUI and ScaleMode. Drawing calls draw no pixels but keep the texts drawn
// (below); the GUI state (matrix, colour, depth, skin) is held, and text fields take keyboard focus and typed
// characters as Unity's IMGUI does.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// A text field, told apart from the others drawn in the same event by its rect and, among fields with the
		// same rect, by its order.
		struct FieldId
		{
			public Rect rect;
			public int occurrence;

			public bool Is(FieldId other)
			{
				return rect == other.rect && occurrence == other.occurrence;
			}
		}

		static Matrix4x4 s_matrix = Matrix4x4.identity;
		static Color s_color = new Color(1f, 1f, 1f, 1f);
		static int s_depth;
		static GUISkin s_skin;

		// The event that the per-event state below belongs to; a new Event.current starts it again.
		static Event s_event;
		static List<FieldId> s_drawnFields = new List<FieldId>();
		static List<Rect> s_areas = new List<Rect>();
		static string s_nextControlName;

		// Keyboard focus, and the names given to text fields by SetNextControlName.
		static bool s_hasFocus;
		static FieldId s_focus;
		static Dictionary<string, FieldId> s_namedFields = new Dictionary<string, FieldId>();

		public static Matrix4x4 matrix
		{
			get { return s_matrix; }
			set { s_matrix = value; }
		}

		public static Color color
		{
			get { return s_color; }
			set { s_color = value; }
		}

		public static int depth
		{
			get { return s_depth; }
			set { s_depth = value; }
		}

		public static GUISkin skin
		{
			get
			{
				if (s_skin == null)
					s_skin = new GUISkin();
				return s_skin;
			}
			set { s_skin = value; }
		}

		// Drawing -------------------------------------------------------------------------------
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			Begin();
			DrawnTexture(image);
			if (Event.current != null && Event.current.type == EventType.Repaint && image == null)
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			Begin();
			DrawnTexture(image);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			Begin();
			DrawnTexture(image);
		}

		// The texts drawn ----------------------------------------------------------------------
		// No pixels here: a render texture keeps the texts drawn into it (until it is cleared), and the screen
		// keeps, for each script, the texts its OnGUI drew in the last repaint: its labels and the texts of the
		// textures it drew.
		static Dictionary<MonoBehaviour, List<string>> s_screenTexts = new Dictionary<MonoBehaviour, List<string>>();
		static HashSet<Texture> s_screenTextures = new HashSet<Texture>();
		static MonoBehaviour s_script;

		// The texts that this script's OnGUI drew on the screen in the last repaint.
		public static string[] TextsDrawnBy(MonoBehaviour script)
		{
			List<string> texts;
			return s_screenTexts.TryGetValue(script, out texts) ? texts.ToArray() : new string[0];
		}

		// The texts drawn into this texture, when it was drawn on the screen in the last repaint.
		public static string[] TextsShownIn(Texture texture)
		{
			if (texture == null || texture.m_texts == null || !s_screenTextures.Contains(texture))
				return new string[0];
			return texture.m_texts.ToArray();
		}

		// The frame loop names the script whose OnGUI runs, and clears the screen's texts when a repaint begins.
		internal static void BeginScript(MonoBehaviour script, bool repaint)
		{
			if (repaint && script == null)
			{
				s_screenTexts.Clear();
				s_screenTextures.Clear();
			}
			s_script = script;
		}

		internal static void DrawnText(string text)
		{
			List<string> target = TextTarget();
			if (target != null && !string.IsNullOrEmpty(text) && !target.Contains(text))
				target.Add(text);
		}

		internal static void DrawnTexture(Texture image)
		{
			if (image == null || image.m_texts == null || image == RenderTexture.active)
				return;
			if (RenderTexture.active == null && Event.current != null && Event.current.type == EventType.Repaint)
				s_screenTextures.Add(image);
			foreach (string text in image.m_texts.ToArray())
				DrawnText(text);
		}

		// The active render texture, else the screen of the script drawing in the repaint.
		static List<string> TextTarget()
		{
			RenderTexture rt = RenderTexture.active;
			if (rt != null)
				return rt.m_texts ?? (rt.m_texts = new List<string>());
			if (s_script == null || Event.current == null || Event.current.type != EventType.Repaint)
				return null;
			List<string> texts;
			if (!s_screenTexts.TryGetValue(s_script, out texts))
				s_screenTexts[s_script] = texts = new List<string>();
			return texts;
		}

		// Keyboard focus ------------------------------------------------------------------------
		// Names the next text field drawn.
		public static void SetNextControlName(string name)
		{
			Begin();
			s_nextControlName = name;
		}

		// Gives keyboard focus to the text field last drawn with this name; as in Unity, a name that no text field
		// carries takes the focus away from every field. A name set by SetNextControlName and not yet used by a
		// field ends here: it belongs to the OnGUI that calls FocusControl and must not name a field drawn later
		// by another script.
		public static void FocusControl(string name)
		{
			Begin();
			s_nextControlName = null;
			FieldId id;
			if (name != null && s_namedFields.TryGetValue(name, out id))
			{
				s_focus = id;
				s_hasFocus = true;
			}
			else
				s_hasFocus = false;
		}

		// Text entry ----------------------------------------------------------------------------
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			return DoTextField(position, text, maxLength, false);
		}

		// The characters are shown masked; the text itself is returned.
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style)
		{
			return DoTextField(position, password, maxLength, false, maskChar);
		}

		static string DoTextField(Rect position, string text, int maxLength, bool multiline, char maskChar = '\0')
		{
			Begin();
			if (text == null)
				text = "";
			FieldId id = NextField(position);
			if (s_nextControlName != null)
			{
				s_namedFields[s_nextControlName] = id;
				s_nextControlName = null;
			}
			Event e = Event.current;
			if (e == null)
				return text;
			bool focused = s_hasFocus && s_focus.Is(id);
			if (e.type == EventType.MouseDown)
			{
				// A press on the field focuses it; a press elsewhere takes the focus from it.
				if (HitsField(position, e.mousePosition))
				{
					s_focus = id;
					s_hasFocus = true;
					e.Use();
				}
				else if (focused)
					s_hasFocus = false;
			}
			else if (e.type == EventType.KeyDown && focused)
			{
				char c = e.character;
				if (c == '\b' || e.keyCode == KeyCode.Backspace)
				{
					if (text.Length > 0)
						text = text.Substring(0, text.Length - 1);
					e.Use();
				}
				else if (c == '\n' || c == '\r')
				{
					if (multiline)
					{
						if (maxLength < 0 || text.Length < maxLength)
							text += '\n';
						e.Use();
					}
				}
				else if (c >= ' ' && c != '\u007f')
				{
					if (maxLength < 0 || text.Length < maxLength)
						text += c;
					e.Use();
				}
			}
			else if (e.type == EventType.Repaint)
				DrawnText(maskChar == '\0' ? text : new string(maskChar, text.Length));
			return text;
		}

		// Per-event state -----------------------------------------------------------------------
		static void Begin()
		{
			if (ReferenceEquals(Event.current, s_event))
				return;
			s_event = Event.current;
			s_drawnFields.Clear();
			s_areas.Clear();
			s_nextControlName = null;
		}

		static FieldId NextField(Rect position)
		{
			FieldId id = new FieldId();
			id.rect = position;
			foreach (FieldId f in s_drawnFields)
				if (f.rect == position)
					++id.occurrence;
			s_drawnFields.Add(id);
			return id;
		}

		// Does the mouse (GUI coordinates of the screen) fall on this rect, given GUI.matrix and the open areas?
		static bool HitsField(Rect position, Vector2 mouse)
		{
			Vector3 p = s_matrix.inverse.MultiplyPoint3x4(new Vector3(mouse.x, mouse.y, 0f));
			Vector2 local = new Vector2(p.x, p.y);
			foreach (Rect area in s_areas)
				if (!area.Contains(local))
					return false;
			if (s_areas.Count > 0)
			{
				Rect top = s_areas[s_areas.Count - 1];
				local.x -= top.x;
				local.y -= top.y;
			}
			return position.Contains(local);
		}

		// GUILayout areas: later controls are placed relative to the area and clipped to it.
		internal static void BeginArea(Rect screenRect)
		{
			Begin();
			if (s_areas.Count > 0)
			{
				Rect parent = s_areas[s_areas.Count - 1];
				screenRect.x += parent.x;
				screenRect.y += parent.y;
			}
			s_areas.Add(screenRect);
		}

		internal static void EndArea()
		{
			Begin();
			if (s_areas.Count > 0)
				s_areas.RemoveAt(s_areas.Count - 1);
		}

		// A fresh GUI for a new run of the engine (tests).
		internal static void Reset()
		{
			s_matrix = Matrix4x4.identity;
			s_color = new Color(1f, 1f, 1f, 1f);
			s_depth = 0;
			s_skin = null;
			s_event = null;
			s_drawnFields.Clear();
			s_areas.Clear();
			s_nextControlName = null;
			s_hasFocus = false;
			s_namedFields.Clear();
			s_screenTexts.Clear();
			s_screenTextures.Clear();
			s_script = null;
		}
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}
}
