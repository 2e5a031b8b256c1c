// Plain Unity engine stand-in: the immediate-mode GUI. Nothing is drawn; each call of the frame
// is recorded (kind, rectangle on the screen, text or texture name, colour) for the host.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			font = other.font;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle textField = new GUIStyle();
		public GUIStyle box = new GUIStyle { alignment = TextAnchor.UpperCenter };
	}

	// One recorded GUI call.
	public class GUICall
	{
		public string kind;
		public Rect rect;
		public string text;
		public Color color;

		public override string ToString()
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			return string.Format(ci, "{0} [{1:0.#},{2:0.#},{3:0.#},{4:0.#}] \"{5}\" {6}", kind, rect.x, rect.y, rect.width, rect.height,
				(text ?? string.Empty).Replace("\n", "\\n"), color);
		}
	}

	public static class GUI
	{
		internal static List<GUICall> sCalls = new List<GUICall>();
		// The control that took the press, and the text field with the keyboard focus.
		static string sHot;
		static string sFocus;
		static bool sFocusTaken;

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();

		internal static void BeginFrame()
		{
			sCalls = new List<GUICall>();
			matrix = Matrix4x4.identity;
			color = Color.white;
			sFocusTaken = false;
		}

		internal static void EndFrame()
		{
			if (Input.GetMouseButtonDown(0) && !sFocusTaken)
				sFocus = null;
			if (!Input.GetMouseButton(0))
				sHot = null;
		}

		internal static void ResetState()
		{
			sHot = null;
			sFocus = null;
			skin = new GUISkin();
		}

		// The pointer in GUI coordinates: screen y downward, through the inverse of GUI.matrix.
		static Vector2 Mouse()
		{
			Vector3 p = Input.mousePosition;
			return matrix.inverse.MultiplyPoint3x4(new Vector3(p.x, Screen.height - p.y, 0));
		}

		static string Record(string kind, Rect r, string text)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			GUICall call = new GUICall { kind = kind, rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y), text = text, color = color };
			sCalls.Add(call);
			return kind + call.rect;
		}

		// The first control drawn under a press takes it.
		static bool TakePress(string key, Rect r)
		{
			if (Input.GetMouseButtonDown(0) && sHot == null && r.Contains(Mouse()))
				sHot = key;
			return sHot == key;
		}

		static string Name(Texture t) { return t == null ? "(none)" : t.name; }

		public static void Label(Rect r, string text) { Record("Label", r, text); }
		/// <summary>
		/// The style is ignored in this stub; Unity draws the text with its font, alignment and
		/// colours.
		/// </summary>
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text); }
		public static void Box(Rect r, string text) { Record("Box", r, text); }
		public static void DrawTexture(Rect r, Texture image) { Record("DrawTexture", r, Name(image)); }
		/// <summary>
		/// Does nothing here; in Unity it names the next control so GUI.FocusControl and
		/// GUI.GetNameOfFocusedControl can refer to it.
		/// </summary>
		public static void SetNextControlName(string name) { }

		static bool DoButton(Rect r, string text)
		{
			string key = Record("Button", r, text);
			bool hot = TakePress(key, r);
			return hot && Input.GetMouseButtonUp(0) && r.Contains(Mouse());
		}

		public static bool Button(Rect r, string text) { return DoButton(r, text); }
		/// <summary>
		/// As with Label, the style argument is ignored here, unlike Unity.
		/// </summary>
		public static bool Button(Rect r, string text, GUIStyle style) { return DoButton(r, text); }
		public static bool Button(Rect r, Texture image) { return DoButton(r, Name(image)); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return DoButton(r, Name(image)); }

		public static string TextField(Rect r, string text) { return TextField(r, text, skin.textField); }
		/// <summary>
		/// The style is ignored here too, unlike Unity.
		/// </summary>
		public static string TextField(Rect r, string text, GUIStyle style)
		{
			string key = "TextField" + r;
			if (TakePress(key, r) && Input.GetMouseButtonDown(0))
			{
				sFocus = key;
				sFocusTaken = true;
			}
			if (sFocus == key)
				foreach (char c in Input.inputString)
				{
					// There is no caret in this stub: typed characters always go at the end and a
					// backspace always drops the last one, whereas Unity edits at the caret.
					if (c == '\b')
						text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
					else if (c != '\n' && c != '\r')
						text += c;
				}
			Record("TextField", r, text);
			return text;
		}

		// The value follows the pointer while the press that began in the slider lasts.
		public static float VerticalSlider(Rect r, float value, float topValue, float bottomValue)
		{
			string key = Record("VerticalSlider", r, value.ToString(CultureInfo.InvariantCulture));
			if (TakePress(key, r) && Input.GetMouseButton(0))
				value = topValue + (bottomValue - topValue) * Mathf.Clamp01((Mouse().y - r.y) / r.height);
			return value;
		}
	}
}
