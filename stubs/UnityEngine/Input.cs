// Plain Unity engine stand-in: input, set by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B = 98, F9 = 290, LeftShift = 304, LeftControl = 306 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<string> sHeld = new HashSet<string>();
		internal static readonly HashSet<string> sDown = new HashSet<string>();
		internal static readonly bool[] sButton = new bool[3];
		internal static readonly bool[] sButtonBefore = new bool[3];
		internal static float sScroll;

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; internal set; } = string.Empty;
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetMouseButton(int button) { return sButton[button]; }
		public static bool GetMouseButtonDown(int button) { return sButton[button] && !sButtonBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !sButton[button] && sButtonBefore[button]; }

		// The engine's key names: "a", "f9", "left shift", "left ctrl".
		internal static string KeyName(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.Return: return "return";
				case KeyCode.Escape: return "escape";
				default: return key.ToString().ToLowerInvariant();
			}
		}

		public static bool GetKey(string name) { return sHeld.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
		public static bool GetKeyDown(string name) { return sDown.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }

		/// <summary>
		/// Only the scroll wheel is read here; any other axis name gives 0, whereas Unity reads its
		/// configured axes and throws for a name that is not set up.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? sScroll : 0; }
	}
}
