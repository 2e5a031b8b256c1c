// The host's part of the engine stand-in, and the program's start: it loads the scene that the
// scripts look up, runs frames in real time (about 30 a second) and, between frames, takes
// commands from standard input, one a line. Coordinates are screen pixels from the top-left.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Player
{
	const float FrameTime = 1f / 30;
	// Tests run frames back to back with a fixed step instead.
	public static bool RealTime = true;
	static readonly Stopwatch sClock = Stopwatch.StartNew();
	static double sLastFrame;

	// "Main" with cMain and TakeScreenshot; "RootCam"; "Main Camera", child of RootCam, looking
	// straight down.
	public static void LoadScene()
	{
		GameObject main = new GameObject("Main");
		main.AddComponent<cMain>();
		main.AddComponent<TakeScreenshot>();
		GameObject root = new GameObject("RootCam");
		GameObject camera = new GameObject("Main Camera");
		Camera cam = camera.AddComponent<Camera>();
		cam.nearClipPlane = 1.0f;
		cam.farClipPlane = 1000000.0f;
		camera.transform.parent = root.transform;
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
	}

	public static void Frame()
	{
		if (!RealTime)
		{
			Engine.RunFrame(FrameTime);
			return;
		}
		double wait = sLastFrame + FrameTime - sClock.Elapsed.TotalSeconds;
		if (wait > 0)
			Thread.Sleep(TimeSpan.FromSeconds(wait));
		double now = sClock.Elapsed.TotalSeconds;
		Engine.RunFrame(sLastFrame == 0 ? FrameTime : (float)(now - sLastFrame));
		sLastFrame = now;
	}

	static void Mouse(string[] a) { Engine.SetMousePosition(F(a[1]), Screen.height - F(a[2])); }
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one command; false for quit.
	public static bool Execute(string line, TextWriter output)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = a.Length > 1 ? line.Trim().Substring(a[0].Length).Trim() : string.Empty;
		switch (a.Length == 0 ? string.Empty : a[0])
		{
			case "":
				break;
			case "wait":
				double end = Time.time + F(a[1]);
				while (Time.time < end - FrameTime / 2)
					Frame();
				break;
			case "frames":
				for (int i = 0; i < int.Parse(a[1]); i++)
					Frame();
				break;
			case "click":
				Mouse(a);
				Engine.SetMouseButton(0, true);
				Frame();
				Engine.SetMouseButton(0, false);
				Frame();
				break;
			case "press":
			case "move":
			case "release":
				Mouse(a);
				if (a[0] != "move")
					Engine.SetMouseButton(0, a[0] == "press");
				Frame();
				break;
			case "scroll":
				Engine.Scroll(F(a[1]));
				Frame();
				break;
			case "key":
				Engine.PressKey(rest);
				Frame();
				break;
			case "hold":
			case "unhold":
				Engine.HoldKey(rest, a[0] == "hold");
				Frame();
				break;
			case "type":
				Engine.Type(rest.Replace("\\b", "\b"));
				Frame();
				break;
			case "touch":
				Engine.SetTouches(Enumerable.Range(0, (a.Length - 1) / 2).Select(i => new Vector2(F(a[1 + 2 * i]), Screen.height - F(a[2 + 2 * i]))).ToArray());
				Frame();
				break;
			case "untouch":
				Engine.SetTouches();
				Frame();
				break;
			case "screen":
				foreach (GUICall call in Engine.LastGui)
					output.WriteLine(call);
				break;
			case "objects":
				foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
				{
					MeshFilter mf = go.GetComponent<MeshFilter>();
					output.WriteLine(go.name + " " + go.transform.position + (mf != null && mf.sharedMesh != null ? " vertices=" + mf.sharedMesh.vertexCount : string.Empty));
				}
				break;
			case "add":
				if (new GameObject().AddComponent(rest) == null)
					output.WriteLine("add: no class " + rest);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	public static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--platform")
				Engine.SetPlatform(Enum.Parse<RuntimePlatform>(args[i + 1]));

		LoadScene();
		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null)
				commands.Add(l);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		// Frames go on while no command waits; the end of input quits.
		while (!commands.IsCompleted)
		{
			if (commands.TryTake(out string line))
			{
				if (!Execute(line, Console.Out))
					break;
			}
			else
				Frame();
		}
		return 0;
	}
}
