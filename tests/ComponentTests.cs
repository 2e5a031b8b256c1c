using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	// A caller's behaviour: runs the given calls in its Update and OnGUI.
	public class FwCaller : MonoBehaviour
	{
		public static Action OnUpdate, OnGui;
		void Update() { OnUpdate?.Invoke(); }
		void OnGUI() { OnGui?.Invoke(); }
	}

	static string WriteObj(string text)
	{
		string file = Path.Combine(Directory.CreateTempSubdirectory("obj").FullName, "m.obj");
		File.WriteAllText(file, text);
		return "file://" + file;
	}

	static Mesh LoadedMesh()
	{
		MeshFilter mf = null;
		Assert.True(App.Until(() => (mf = GameObject.Find("GameObject").GetComponent<MeshFilter>()) != null));
		return mf.sharedMesh;
	}

	// The fade overlay's alpha in the last frame.
	static float Alpha()
	{
		Match m = Regex.Match(App.Screen, @"DrawTexture \[0,0,1024,768\] ""white"" RGBA\(0\.000, 0\.000, 0\.000, ([\d.]+)\)");
		Assert.True(m.Success, App.Screen);
		return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
	}

	// Job 15: the address typed over the default, the button: two quads sharing an edge give 6
	// corners and 4 triangles.
	[Fact]
	public void ObjReaderPutsTypedFilesMeshOnObject()
	{
		App.Start();
		string url = WriteObj("v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 2 0 0\nv 2 1 0\nf 1 2 3 4\nf 2 5 6 3\n");
		App.Run("add objReaderCSharpV4", "click 100 20", "type " + string.Concat(Enumerable.Repeat("\\b", 50)) + url, "click 50 80");
		Assert.Equal(12, LoadedMesh().triangles.Length);
		Assert.Contains("GameObject (0.0, 0.0, 0.0) vertices=6", App.Run("objects"));
		Assert.True(LoadedMesh().normals[0] == new Vector3(0, 0, 1));
		Assert.Empty(Engine.Exceptions);
	}

	// Fan triangulation of a pentagon; corners merged by vertex, UV and normal index;
	// CRLF lines, runs of spaces and comments; UVs, file normals and the texture link.
	[Fact]
	public void ObjReaderFansPolygonsAndMergesCornersByVertexUvAndNormal()
	{
		App.Start();
		App.Run("add objReaderCSharpV4");
		objReaderCSharpV4 reader = GameObject.Find("GameObject").GetComponent<objReaderCSharpV4>();
		reader._textFieldString = WriteObj("# test\r\nv  0 0 0\r\nv 1 0 0\r\nv 1 1 0\r\nv 0 1 0\r\nv 0.5 2 0\r\n"
			+ "vt 0 0\r\nvt 1 0\r\nvt 1 1\r\nvt 0 1\r\nvt 0.5 1\r\nvn 0 0 1\r\nvn 0 0 -1\r\n"
			+ "f 1/1/1   2/2/1 3/3/1 5/5/1 4/4/1\r\nf 1/1/2 3/3/2 4/2/2\r\n");
		reader._textureLink = "file://" + Path.Combine(AppContext.BaseDirectory, "Resources/Textures/white.png");
		reader.StartCoroutine(reader.SomeFunction("GameObject"));
		Mesh mesh = LoadedMesh();
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 5, 6, 7 }, mesh.triangles);
		Assert.True(mesh.vertices[3] == new Vector3(0.5f, 2, 0) && mesh.vertices[7] == new Vector3(0, 1, 0));
		Assert.Equal(new Vector2(1, 0), mesh.uv[7]);
		Assert.True(mesh.normals[2] == new Vector3(0, 0, 1) && mesh.normals[5] == new Vector3(0, 0, -1));
		Assert.True(App.Until(() => GameObject.Find("GameObject").renderer.material.mainTexture != null));
		Assert.Equal(8, GameObject.Find("GameObject").renderer.material.mainTexture.width);
		Assert.Empty(Engine.Exceptions);
	}

	// Job 16: added to the scene, the frame rate (green at 30) and the memory are shown.
	[Fact]
	public void FpsAndGarbageCollectorShowTheirFigures()
	{
		App.Start();
		App.Run("add fwFps", "add fwGarbageCollector", "frames 40");
		Assert.Matches(@"Label \[20,200,100,20\] ""FPS = (29\.9|30)[.\d]*"" RGBA\(0\.000, 1\.000, 0\.000", App.Screen);
		Assert.Matches(@"Label \[200,25,400,20\] ""System.GC.GetTotalMemory = [1-9]\d+""", App.Screen);
	}

	// The rate follows the frames' time over each interval: red below 10, yellow below 29; the
	// collector collects once its interval has passed.
	[Fact]
	public void FpsFollowsFrameTimeAndCollectorCollectsEachInterval()
	{
		App.Start();
		App.Run("add fwFps");
		for (int i = 0; i < 12; i++)
			Engine.RunFrame(0.2f);
		Assert.Matches(@"""FPS = [45][.\d]*"" RGBA\(1\.000, 0\.000, 0\.000", App.Screen);
		for (int i = 0; i < 25; i++)
			Engine.RunFrame(0.05f);
		Assert.Matches(@"""FPS = (19|20|21)[.\d]*"" RGBA\(1\.000, 0\.922", App.Screen);
		Engine.RunFrame(0.6f);
		fwGarbageCollector.Process();
		int collections = GC.CollectionCount(2);
		fwGarbageCollector.Process();
		Assert.True(GC.CollectionCount(2) > collections);
		Assert.Equal(0, fwGarbageCollector.mElapsedTime);
	}

	// Job 17: a sound made on an object, played with a fade-in, faded to a level, stopped with a
	// fade-out; 3D sounds from a pool that grows to 100 and reuses sources whose clip has ended.
	[Fact]
	public void AudioFadesSoundsAndPoolsThreeDSounds()
	{
		App.Start();
		fwAudio.Init();
		FwCaller.OnUpdate = fwAudio.Process;
		FwCaller.OnGui = null;
		App.Run("add FwCaller");
		GameObject plane = new GameObject("Plane");
		fwAudio.CreateSound("engine", "Sounds/engine", plane);
		AudioSource source = fwAudio.GetObject("engine").GetComponent<AudioSource>();
		Assert.Equal(plane.transform, source.transform.parent);
		fwAudio.PlaySound("engine", true);
		Assert.True(fwAudio.isPlaying("engine"));
		Assert.Equal(0, source.volume);
		App.Run("wait 1");
		Assert.InRange(source.volume, 0.45f, 0.55f);
		App.Run("wait 1.2");
		Assert.Equal(1, source.volume);
		fwAudio.SetVolume("engine", 0.5f);
		fwAudio.FadeTo("engine", 0.8f, 2);
		App.Run("wait 0.5");
		Assert.InRange(source.volume, 0.65f, 0.75f);
		App.Run("wait 1");
		fwAudio.SetFadeOut("engine", true, 1);
		fwAudio.StopSound("engine");
		App.Run("wait 0.5");
		Assert.True(source.isPlaying);
		Assert.InRange(source.volume, 0.3f, 0.5f);
		App.Run("wait 0.6");
		Assert.False(fwAudio.somethingIsPlaying());
		Assert.Equal(0.8f, source.volume);
		fwAudio.PlaySound("absent", false);
		Assert.Null(fwAudio.GetObject("absent"));

		// A clip of half a second: 8000 bytes of data at 16000 bytes a second.
		byte[] wav = new byte[44 + 8000];
		BitConverter.GetBytes(16000).CopyTo(wav, 28);
		BitConverter.GetBytes(8000).CopyTo(wav, 40);
		Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources/Sounds"));
		File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/Sounds/boom.wav"), wav);
		for (int i = 0; i < 101; i++)
			fwAudio.Play3DSound("Sounds/boom", new Vector3(i, 0, 0), 0.7f, 1);
		Assert.NotNull(GameObject.Find("PoolObject_99"));
		Assert.Null(GameObject.Find("PoolObject_100"));
		AudioSource pooled = GameObject.Find("PoolObject_0").GetComponent<AudioSource>();
		Assert.True(pooled.isPlaying && pooled.volume == 0.7f);
		Assert.Equal("Root_Audio", pooled.transform.parent.name);
		App.Run("wait 0.6");
		Assert.False(pooled.isPlaying);
		fwAudio.Play3DSound("Sounds/boom", new Vector3(0, 5, 0), 0.3f, 1);
		Assert.True(pooled.isPlaying && pooled.volume == 0.3f && pooled.transform.position == new Vector3(0, 5, 0));
		Assert.Empty(Engine.Exceptions);
	}

	// Job 18: each command called back with its arguments once its wait has passed; those due
	// together all run, and one queued from a callback runs on the next call.
	[Fact]
	public void CommandsAreCalledBackAfterTheirWait()
	{
		App.Start();
		List<(int, int, float)> calls = new List<(int, int, float)>();
		CommandCallbackType back = null;
		back = (c, a, b) =>
		{
			calls.Add((c, a, b));
			if (c == 2)
				fwCommand.RunCommand(4, back, 0, 9, 1.5f);
		};
		FwCaller.OnUpdate = fwCommand.Process;
		FwCaller.OnGui = null;
		fwCommand.RunCommand(1, back, 0.45f, 7, 2.5f);
		fwCommand.RunCommand(2, back, 0, 0, 0);
		fwCommand.RunCommand(3, back, 0, 0, 0);
		App.Run("add FwCaller", "frames 1");
		Assert.Equal(new[] { (3, 0, 0f), (2, 0, 0f) }, calls);
		App.Run("frames 13");
		Assert.Equal((4, 9, 1.5f), calls.Last());
		Assert.True(fwCommand.CommandRunnig());
		App.Run("frames 1");
		Assert.Equal(new[] { (3, 0, 0f), (2, 0, 0f), (4, 9, 1.5f), (1, 7, 2.5f) }, calls);
		Assert.False(fwCommand.CommandRunnig());
	}

	// Job 19: the caller's file read per language: # a line break, $ a space, spaces trimmed;
	// pairs before any section and lines with two "=" dropped; an unknown language ignored.
	[Fact]
	public void LangGivesStringsByIdPerLanguage()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources/IniFile/lang.txt");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.Delete(file);
		App.Start();
		fwLang.Init();
		Assert.Equal("Error", fwLang.getString("HELLO"));
		File.WriteAllText(file, "LOST = x\n[FR]\nHELLO =  Bonjour$ \nTWO = un#deux\nEQ = a=b\n[EN]\nHELLO = Hello\nTWO = one#two\n");
		try
		{
			fwLang.Init();
			Assert.Equal("FR", fwLang.getLang());
			Assert.Equal("Bonjour ", fwLang.getString("HELLO"));
			Assert.Equal("un\ndeux", fwLang.getString("TWO"));
			Assert.Equal("", fwLang.getString("EQ"));
			Assert.Equal("", fwLang.getString("LOST"));
			fwLang.setLang("DE");
			Assert.Equal("FR", fwLang.getLang());
			fwLang.setLang("EN");
			Assert.Equal("one\ntwo", fwLang.getString("TWO"));
		}
		finally
		{
			File.Delete(file);
		}
	}

	// Job 20: the overlay held clear before a fade-out, turning black and staying so; a fade-in
	// clearing it; a black fade black at half its duration and clear at its end.
	[Fact]
	public void FonduFadesOverTime()
	{
		App.Start();
		fwFramework.Init();
		FwCaller.OnUpdate = fwFondu.Process;
		FwCaller.OnGui = fwFondu.DrawGUI;
		App.Run("add FwCaller");
		fwFondu.StartFadeOut(0.5f, 1);
		App.Run("frames 10");
		Assert.Equal(0, Alpha());
		App.Run("frames 30");
		Assert.InRange(Alpha(), 0.9f, 0.99f);
		App.Run("frames 30");
		Assert.True(Alpha() > 0.99f);
		Assert.Contains("\"Nothing ", App.Screen);
		fwFondu.StartFadeIn(0, 1);
		App.Run("frames 15");
		Assert.InRange(Alpha(), 0.25f, 0.35f);
		App.Run("frames 20");
		Assert.True(Alpha() < 0.01f);
		fwFondu.StartBlackFade(0, 1);
		App.Run("frames 15");
		Assert.True(Alpha() > 0.98f);
		App.Run("frames 20");
		Assert.True(Alpha() < 0.01f);
		Assert.Contains("\"Nothing ", App.Screen);
	}

	// Job 21: lines and circles kept relative to their start and centre, circles as closed rings, drawn
	// after the camera renders, destroyed one by one or all at once.
	[Fact]
	public void DrawLinesKeepAndDrawLinesAndCircles()
	{
		App.Start();
		GameObject cam = GameObject.Find("Main Camera");
		cam.AddComponent<fwDrawLine>();
		cam.AddComponent<cDrawLine>();
		void Check(dynamic line, dynamic circle, IList list)
		{
			Assert.True(line.mPosition == new Vector3(1, 2, 3) && (Vector3)line.mPoint[1] == new Vector3(3, 4, 0));
			Assert.Equal(16, circle.mPoint.Count);
			foreach (Vector3 p in circle.mPoint)
				Assert.InRange(p.magnitude, 1.999f, 2.001f);
			Assert.True((Vector3)circle.mPoint[0] == (Vector3)circle.mPoint[15]);
			App.Run("frames 1");
			line.Destroy();
			Assert.Equal(new object[] { circle }, list.Cast<object>());
		}
		Check(fwDrawLine.NewLine(new Vector3(1, 2, 3), new Vector3(4, 6, 3), Color.red), fwDrawLine.NewCircle(new Vector3(10, 0, 5), 2, 8, Color.green), fwDrawLine.mLineList);
		Check(cDrawLine.NewLine(new Vector3(1, 2, 3), new Vector3(4, 6, 3), Color.red), cDrawLine.NewCircle(new Vector3(10, 0, 5), 2, 8, Color.green), cDrawLine.mLineList);
		Assert.True(fwDrawLine.lineMaterial && cDrawLine.lineMaterial);
		fwDrawLine.DestroyAll();
		cDrawLine.DestroyAll();
		Assert.Empty(fwDrawLine.mLineList);
		Assert.Empty(cDrawLine.mLineList);
		Assert.Empty(Engine.Exceptions);
	}
}
