// Plain Unity engine stand-in: time, screen, application, saved preferences, logging, resources
// and audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		/// <summary>
		/// Only stored in this stub; in Unity, setting it to SleepTimeout.NeverSleep keeps the
		/// device screen from dimming.
		/// </summary>
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always false in this stub, whereas Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only prints the address here; Unity opens it with the system's default handler, such as
		/// the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		// The renderer is not rebuilt, so the capture is a blank image of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, Png.Blank(Screen.width, Screen.height));
		}
	}

	// Writes blank (white) PNG images.
	static class Png
	{
		static uint[] sCrcTable;

		static uint Crc(byte[] data)
		{
			if (sCrcTable == null)
			{
				sCrcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					sCrcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
				crc = sCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}

		static void Chunk(BinaryWriter w, string type, byte[] data)
		{
			byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			w.Write(BigEndian((uint)data.Length));
			w.Write(typed);
			w.Write(BigEndian(Crc(typed)));
		}

		static byte[] BigEndian(uint v) { return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		public static byte[] Blank(int width, int height)
		{
			MemoryStream raw = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
			{
				byte[] row = Enumerable.Repeat((byte)255, width * 3 + 1).ToArray();
				row[0] = 0;
				for (int y = 0; y < height; y++)
					z.Write(row, 0, row.Length);
			}
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Chunk(w, "IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(w, "IDAT", raw.ToArray());
			Chunk(w, "IEND", new byte[0]);
			return ms.ToArray();
		}
	}

	// Kept in a file under persistentDataPath, written on each Set.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		static string sFile;

		static Dictionary<string, string> Values()
		{
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (sValues == null || sFile != file)
			{
				sFile = file;
				sValues = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0)
							sValues[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
			}
			return sValues;
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			File.WriteAllLines(sFile, sValues.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}

		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static string GetString(string key) { return Values().TryGetValue(key, out string v) ? v : string.Empty; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static int GetInt(string key) { return int.TryParse(GetString(key), out int v) ? v : 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
		/// <summary>
		/// Does nothing in this stub; Unity draws the line in the Scene view of the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Profiler
	{
		public static bool enabled;
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		/// <summary>
		/// Always 0 in this stub, whereas Unity reports the graphics card's memory in megabytes.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public float rolloffFactor = 1;
		public bool loop;
		public float time;
		public bool playOnAwake = true;
		bool mPlaying;
		float mPlayTime;
		// A clip that does not loop has ended once its length has passed since Play.
		public bool isPlaying { get { return mPlaying && (loop || clip == null || Time.time - mPlayTime < clip.length); } }
		public void Play() { mPlaying = true; mPlayTime = Time.time; }
		public void Stop() { mPlaying = false; time = 0; }
		public void Pause() { mPlaying = false; }
	}

	// Loads what lies in the Resources folder beside the program, by path without extension.
	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (sCache.TryGetValue(path, out Object cached) && cached != null)
				return cached;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string dir = Path.GetDirectoryName(folder + "/" + path);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			byte[] data = File.ReadAllBytes(file);
			Object obj;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(data);
					obj = tex;
					break;
				case ".txt":
				case ".xml":
				case ".bytes":
					obj = new TextAsset { bytes = data };
					break;
				case ".ttf":
				case ".otf":
					// Gives an empty Font that takes nothing from the file, unlike Unity, whose
					// loaded font carries the file's glyphs.
					obj = new Font();
					break;
				case ".wav":
					// The length is the data chunk's size over the bytes per second of the header.
					int byteRate = BitConverter.ToInt32(data, 28);
					int dataLength = BitConverter.ToInt32(data, 40);
					obj = new AudioClip { length = (float)dataLength / byteRate };
					break;
				default:
					// Any other extension gives null here, whereas Unity also loads other asset
					// kinds such as prefabs and materials.
					return null;
			}
			obj.name = Path.GetFileName(path);
			sCache[path] = obj;
			return obj;
		}

		public static Object Load(string path, Type type)
		{
			Object obj = Load(path);
			return type.IsInstanceOfType(obj) ? obj : null;
		}
	}
}
