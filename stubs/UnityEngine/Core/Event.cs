// Stand-in for Unity's engine: UnityEngine.Event, the GUI event that OnGUI is called for. The frame loop calls
// OnGUI for Layout, for each input event of the frame (mouse down/up, key down with its character) and for Repaint.
namespace UnityEngine
{
	public sealed class Event
	{
		public static Event current;

		public EventType type;
		public Vector2 mousePosition;
		public int button;
		public KeyCode keyCode;
		public char character;

		public void Use()
		{
			type = EventType.Used;
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		Repaint = 7,
		Layout = 8,
		Used = 12,
		repaint = 7,
		layout = 8
	}
}
