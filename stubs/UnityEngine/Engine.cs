// Plain Unity engine stand-in: the frame loop and the host's setters (not Unity API). One call of
// RunFrame runs a frame: Start once, then Update, on each enabled behaviour of an active object;
// then the coroutines; then OnGUI; then OnPostRender on behaviours of objects holding a Camera.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly HashSet<string> sPressedOnce = new HashSet<string>();
		static readonly Dictionary<string, System.Type> sTypes = new Dictionary<string, Type>();

		// The GUI calls of the last frame, and the exceptions the scripts threw (logged, as the
		// engine does, and the frame goes on).
		public static List<GUICall> LastGui = new List<GUICall>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Every live game object, in the order made.
		public static IEnumerable<GameObject> Objects { get { return GameObject.sAll.ToList(); } }

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> list = sBehaviours.ToList();
			foreach (MonoBehaviour mb in list.Where(Live))
				if (!mb.mStarted)
				{
					mb.mStarted = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in list.Where(Live))
				Call(mb, "Update");
			foreach (Coroutine co in sCoroutines.ToList())
			{
				if (co.mDone || !co.mOwner)
					sCoroutines.Remove(co);
				else if (co.Ready() && !Guard(co.Step))
					co.mDone = true;
			}
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in list.Where(Live))
				Call(mb, "OnGUI");
			GUI.EndFrame();
			LastGui = GUI.sCalls;
			foreach (MonoBehaviour mb in list.Where(Live))
				if (mb.GetComponent<Camera>() != null)
					Call(mb, "OnPostRender");

			// Input of one frame ends with it.
			Array.Copy(Input.sButton, Input.sButtonBefore, 3);
			Input.sDown.Clear();
			foreach (string key in sPressedOnce)
				Input.sHeld.Remove(key);
			sPressedOnce.Clear();
			Input.inputString = string.Empty;
			Input.sScroll = 0;
		}

		static bool Live(MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (m != null && mb)
				Guard((Action)Delegate.CreateDelegate(typeof(Action), mb, m));
		}

		internal static bool Guard(Action action)
		{
			try
			{
				action();
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine("[Exception] " + e);
				Exceptions.Add(e);
				return false;
			}
		}

		// A component class by its name, from any loaded assembly.
		internal static System.Type FindType(string name)
		{
			if (!sTypes.TryGetValue(name, out System.Type t))
				sTypes[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
					.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			return t;
		}

		// Screen coordinates, y upward.
		public static void SetMousePosition(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void SetMouseButton(int button, bool held) { Input.sButton[button] = held; }
		public static void Scroll(float delta) { Input.sScroll = delta; }
		public static void Type(string text) { Input.inputString += text; }

		// A key down for the next frame only.
		public static void PressKey(string name)
		{
			Input.sDown.Add(name);
			if (Input.sHeld.Add(name))
				sPressedOnce.Add(name);
		}

		public static void HoldKey(string name, bool held)
		{
			if (held && Input.sHeld.Add(name))
				Input.sDown.Add(name);
			if (!held)
				Input.sHeld.Remove(name);
		}

		// Fingers held at these screen points; the first also drives the mouse, as on a phone.
		public static void SetTouches(params Vector2[] points)
		{
			Touch[] before = Input.touches;
			Input.touches = points.Select((p, i) => new Touch { fingerId = i, position = p, phase = i < before.Length ? TouchPhase.Moved : TouchPhase.Began }).ToArray();
			if (points.Length > 0)
				SetMousePosition(points[0].x, points[0].y);
			SetMouseButton(0, points.Length > 0);
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		// Ends the loaded scene: every object goes, with time, input and the GUI state.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.sAll.ToList())
				Object.Destroy(go);
			sBehaviours.Clear();
			sCoroutines.Clear();
			Exceptions.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Array.Clear(Input.sButton, 0, 3);
			Array.Clear(Input.sButtonBefore, 0, 3);
			Input.sHeld.Clear();
			Input.sDown.Clear();
			Input.touches = new Touch[0];
			Input.inputString = string.Empty;
			GUI.ResetState();
			SetScreenSize(1024, 768);
			SetPlatform(RuntimePlatform.LinuxPlayer);
		}
	}
}
