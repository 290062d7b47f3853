// Stand-in for Unity's engine: UnityEngine.Input and its touch types. No device here: the caller (the start's
// script, a test) sets the mouse, buttons, keys, touches and typed text, and the frame loop turns the changes
// into this frame's Down/Up answers.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 s_mousePosition;
		static bool[] s_buttons = new bool[3];
		static bool[] s_prevButtons = new bool[3];
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_prevKeys = new HashSet<KeyCode>();
		static List<Touch> s_touches = new List<Touch>();
		static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static string s_typed = "";

		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static int touchCount { get { return s_touches.Count; } }
		public static string inputString { get { return s_typed; } }

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return s_buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_buttons[button] && !s_prevButtons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_buttons[button] && s_prevButtons[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keys.Contains(key) && !s_prevKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_keys.Contains(key) && s_prevKeys.Contains(key);
		}

		/// <summary>
		/// Unity throws for an axis name that is not set up in its input settings. Here an unknown
		/// name gives 0, and since nothing in this class ever adds to the axis table, every name
		/// gives 0.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// The caller's side ----------------------------------------------------------------
		public static void SetMousePosition(Vector3 position)
		{
			s_mousePosition = position;
		}

		public static void SetMouseButton(int button, bool down)
		{
			s_buttons[button] = down;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				s_keys.Add(key);
			else
				s_keys.Remove(key);
		}

		public static void SetTouches(params Touch[] touches)
		{
			s_touches = new List<Touch>(touches);
		}

		// Text typed on the keyboard during the next frame: it reaches the focused text field.
		public static void TypeText(string text)
		{
			s_typed += text;
		}

		internal static bool AnyButtonDown(out int button)
		{
			for (button = 0; button < 3; ++button)
				if (GetMouseButtonDown(button))
					return true;
			return false;
		}

		internal static bool AnyButtonUp(out int button)
		{
			for (button = 0; button < 3; ++button)
				if (GetMouseButtonUp(button))
					return true;
			return false;
		}

		internal static List<KeyCode> KeysDown()
		{
			List<KeyCode> list = new List<KeyCode>();
			foreach (KeyCode k in s_keys)
				if (!s_prevKeys.Contains(k))
					list.Add(k);
			return list;
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; ++i)
				s_prevButtons[i] = s_buttons[i];
			s_prevKeys = new HashSet<KeyCode>(s_keys);
			s_typed = "";
		}

		internal static void Reset()
		{
			s_buttons = new bool[3];
			s_prevButtons = new bool[3];
			s_keys.Clear();
			s_prevKeys.Clear();
			s_touches.Clear();
			s_axes.Clear();
			s_typed = "";
			s_mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		S = 115,
		X = 120,
		Z = 122
	}
}
