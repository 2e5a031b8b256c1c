using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts and drives the app as the Player does, with frames run back to back.
static class App
{
	public static string DataPath;

	// A fresh start over a new persistent folder, or a restart over the given one. The scripts'
	// statics are set back as a new process would have them.
	public static void Start(string dataPath = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Type[] types = typeof(cMain).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
		foreach (Type t in types)
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
		Engine.Reset();
		foreach (Type t in types)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer != null)
			{
				DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				((Action)rerun.CreateDelegate(typeof(Action)))();
			}
		}
		Engine.SetPlatform(platform);
		// The app's outside addresses reach no further than this machine.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		DataPath = dataPath ?? Directory.CreateTempSubdirectory("app").FullName;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		Player.RealTime = false;
		Player.LoadScene();
		Player.Frame();
	}

	// Player commands; what they print.
	public static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Player.Execute(command, output);
		return output.ToString();
	}

	public static string Screen { get { return string.Join("\n", Engine.LastGui); } }

	// Frames until the condition holds, giving the downloads time.
	public static bool Until(Func<bool> condition, double seconds = 10)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Player.Frame();
			Thread.Sleep(2);
		}
		return true;
	}
}

// The servers' stand-in, started as its README says, on a free port.
class Server : IDisposable
{
	public readonly int Port;
	public readonly string Feed = Path.Combine(Directory.CreateTempSubdirectory("feed").FullName, "feed.xml");
	readonly Process mProcess;
	readonly StringWriter mRequests = new StringWriter();

	public Server()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		mProcess = Process.Start(new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "WebServer.dll"), Port.ToString(), Feed }) { RedirectStandardOutput = true });
		mProcess.OutputDataReceived += (s, e) => { lock (mRequests) mRequests.WriteLine(e.Data); };
		mProcess.BeginOutputReadLine();
		// A test that fails before its Dispose leaves no server behind.
		AppDomain.CurrentDomain.ProcessExit += (s, e) => mProcess.Kill();
		Assert.True(App.Until(() => Requests.Contains("listening"), 20));
	}

	public string Url { get { return "http://127.0.0.1:" + Port; } }

	// The feed file: these markers in the server's XML shape.
	public void Write(params string[] markers)
	{
		File.WriteAllText(Feed, "<?xml version=\"1.0\"?>\n<fg_server pilot_cnt=\"" + markers.Length + "\">" + string.Concat(markers) + "</fg_server>");
	}

	public static string Marker(string callsign, string lat, string lng, string more = "model=\"c172p\"")
	{
		return "<marker callsign=\"" + callsign + "\" lat=\"" + lat + "\" lng=\"" + lng + "\" " + more + "/>";
	}
	public string Requests { get { lock (mRequests) return mRequests.ToString(); } }

	public void Dispose()
	{
		mProcess.Kill();
		mProcess.WaitForExit();
	}
}
