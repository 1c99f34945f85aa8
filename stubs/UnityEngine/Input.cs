// Stand-in for the Unity engine: Input, as the host sets it (Host.SetMouse, Host.SetTouches, ...). Down and Up are
// worked out against the previous frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		int m_fingerId;
		Vector2 m_position;
		TouchPhase m_phase;

		internal Touch(int fingerId, Vector2 position, TouchPhase phase) { m_fingerId = fingerId; m_position = position; m_phase = phase; }

		public int fingerId { get { return m_fingerId; } }
		public Vector2 position { get { return m_position; } }
		public TouchPhase phase { get { return m_phase; } }
	}

	public sealed class Input
	{
		internal static Vector3 s_mouse, s_acceleration;
		internal static bool[] s_held = new bool[3], s_now = new bool[3], s_before = new bool[3];
		internal static Touch[] s_touches = new Touch[0];
		internal static HashSet<string> s_buttons = new HashSet<string>();
		internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysNow = new HashSet<KeyCode>(), s_keysBefore = new HashSet<KeyCode>();

		internal static void BeginFrame()
		{
			s_before = s_now;
			s_now = (bool[])s_held.Clone();
			s_keysBefore = s_keysNow;
			s_keysNow = new HashSet<KeyCode>(s_keys);
		}

		internal static void Clear()
		{
			s_mouse = s_acceleration = Vector3.zero;
			s_held = new bool[3]; s_now = new bool[3]; s_before = new bool[3];
			s_touches = new Touch[0];
			s_buttons.Clear(); s_keys.Clear(); s_keysNow.Clear(); s_keysBefore.Clear();
		}

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static Vector3 acceleration { get { return s_acceleration; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetMouseButton(int button) { return s_now[button]; }
		public static bool GetMouseButtonDown(int button) { return s_now[button] && !s_before[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_now[button] && s_before[button]; }
		/// <summary>
		/// Any button name counts as defined here: an unknown name just reads false. Unity throws
		/// an ArgumentException for a button that is not set up in its Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
		public static bool GetKey(KeyCode key) { return s_keysNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keysNow.Contains(key) && !s_keysBefore.Contains(key); }
	}
}
