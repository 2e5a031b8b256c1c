using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	// A caller's behaviour: its OnGUI runs the given calls.
	public class Caller : MonoBehaviour
	{
		public static Action Gui;
		void OnGUI() { Gui(); }
	}

	// A caller's scene: the app's behaviours gone and its first tiles out of the memory cache.
	static void StartCaller(string dataPath = null)
	{
		App.Start(dataPath);
		UnityEngine.Object.Destroy(GameObject.Find("Main"));
		foreach (FieldInfo f in typeof(cTextureCacheMemory).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			f.SetValue(null, Activator.CreateInstance(f.FieldType));
	}

	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " vs " + actual); }

	static Mesh MeshOf(GameObject go) { return go.GetComponent<MeshFilter>().sharedMesh; }

	// Job 22: a GUI rectangle (y down) touched by any finger (y up), off the editor.
	[Fact]
	public void GenericInputFindsAnyFingerInsideTheFlippedRectangle()
	{
		StartCaller();
		bool hit = false;
		Vector2 local = Vector2.zero;
		Caller.Gui = () => hit = fwGenericInput.ButtonTouched(new Rect(100, 100, 50, 50), out local);
		new GameObject().AddComponent<Caller>();
		App.Run("touch 110 120");
		Assert.True(hit);
		Assert.Equal(new Vector2(10, 30), local);
		App.Run("touch 10 10 140 110");
		Assert.True(hit);
		Assert.Equal(new Vector2(40, 40), local);
		App.Run("touch 10 10");
		Assert.False(hit);
		App.Run("untouch");
		Assert.False(hit);
	}

	// Job 23: what goes back to a pool is handed out first, reset, with or without a collider.
	[Fact]
	public void PoolsHandBackWhatWasReturned()
	{
		StartCaller();
		Texture2D mask = new Texture2D(8, 8);
		GameObject tile = cPlanePool.getAlphaBlendedPlane(mask);
		Assert.True(tile.active);
		Assert.Equal("AddingLight/TransparentSelfIllumColorAlphaPower", tile.renderer.material.shader.name);
		Assert.Same(mask, tile.renderer.material.GetTexture("_Mask"));
		tile.AddComponent<MeshCollider>();
		tile.transform.localPosition = Vector3.one;
		cPlanePool.DestroyPlane(tile);
		Assert.False(tile.active);
		Assert.Equal("not_used", tile.name);
		Assert.Same(tile, cPlanePool.getAlphaBlendedPlane(mask));
		Assert.True(tile.collider == null);
		Assert.Equal(Vector3.zero, tile.transform.localPosition);

		GameObject plane = fwPlanePool.CreatePlane(true);
		Assert.True(plane.collider != null);
		fwPlanePool.DestroyPlane(plane);
		Assert.Same(plane, fwPlanePool.CreatePlane(false));
		Assert.True(plane.collider == null);
		Assert.NotSame(plane, fwPlanePool.CreatePlane(false));

		Texture2D tex = cTexturePool.getTexture();
		Assert.Equal(cSettings.TEXMAP_WIDTH, tex.width);
		cTexturePool.DestroyTex(tex);
		Assert.Same(tex, cTexturePool.getTexture());
		Assert.NotSame(tex, cTexturePool.getTexture());
	}

	// Job 24: each eviction call drops unlocked entries (their textures back to the pool); locked
	// ones stay. The table runs from the oldest read to the latest; RemoveLeastUsed takes from its
	// front and RemoveMostUsed its end.
	[Fact]
	public void TextureCacheEvictsUnlockedEntriesOnly()
	{
		StartCaller();
		Func<string> keys = () => string.Concat("abcdefg".Where(k => cTextureCacheMemory.GetElem(k.ToString(), 0) != null));
		foreach (char k in "abcdef")
			cTextureCacheMemory.AddTexture(k.ToString(), new Texture2D(1, 1), k == 'b', 1);
		ElemForLists a = cTextureCacheMemory.GetElem("a", 0);
		Texture2D texA = a.mTex;
		Assert.Null(cTextureCacheMemory.AddTexture("a", new Texture2D(1, 1), false, 1));
		Assert.True(cTextureCacheMemory.Contains("a") && !cTextureCacheMemory.Contains("g"));
		cTextureCacheMemory.RemoveLeastUsed();
		Assert.Equal(ElemForLists.eState.Deleted, a.GetState());
		Assert.Same(texA, cTexturePool.getTexture());
		cTextureCacheMemory.RemoveMostUsed();
		Assert.Equal("bcde", keys());
		cTextureCacheMemory.GetTexture("c", 1);
		cTextureCacheMemory.RemoveLeastUsed(3);
		Assert.Equal("bce", keys());
		App.Run("wait 2");
		cTextureCacheMemory.GetTexture("e", 5);
		cTextureCacheMemory.RemoveUnusedSinceTime(1);
		Assert.Equal("be", keys());
		cTextureCacheMemory.AddTexture("g", new Texture2D(1, 1), false, 4);
		cTextureCacheMemory.RemoveUnusedOnThisFrame(5);
		Assert.Equal("be", keys());
		cTextureCacheMemory.AddTexture("c", new Texture2D(1, 1), false, 5);
		cTextureCacheMemory.ClearAllUnloked();
		Assert.Equal("b", keys());
		cTextureCacheMemory.UnLock("b");
		cTextureCacheMemory.ClearAllUnloked();
		Assert.Equal(0, cTextureCacheMemory.GetCount());

		Texture2D first = new Texture2D(1, 1), second = new Texture2D(1, 1);
		fwTextureCacheMemory.AddTexture("k", first);
		fwTextureCacheMemory.AddTexture("k", second);
		Assert.Same(first, fwTextureCacheMemory.GetTexture("k"));
		Assert.True(fwTextureCacheMemory.Contains("k"));
		Assert.Equal("k", second.name);
		fwTextureCacheMemory.ClearAll();
		Assert.False(fwTextureCacheMemory.Contains("k"));
	}

	// Job 25: a textured quad built, its UVs set to a part of its texture and reset, then fitted to
	// a camera's view.
	[Fact]
	public void ToolsBuildATexturedPlaneAndFitItToTheView()
	{
		StartCaller();
		Texture2D tex = new Texture2D(256, 256);
		GameObject plane = cTools.createDynamicPlane("p", new Vector3(1, 2, 3), new Vector2(2, 4), new Rect(0, 0, 128, 64), tex, new Vector2(0.5f, 0.5f), eBuildUp.Vertical);
		Mesh mesh = MeshOf(plane);
		Assert.Equal(new Vector3(1, 2, 3), plane.transform.position);
		Assert.Equal(new[] { new Vector3(-1, -2, 0), new Vector3(-1, 2, 0), new Vector3(1, -2, 0), new Vector3(1, 2, 0) }, mesh.vertices);
		Assert.Equal(new[] { 0, 1, 3, 0, 3, 2 }, mesh.triangles);
		Assert.All(mesh.normals, n => Assert.Equal(Vector3.forward, n));
		Assert.Equal(new[] { new Vector2(0.5f, 1), new Vector2(0.5f, 0.75f), new Vector2(0, 1), new Vector2(0, 0.75f) }, mesh.uv);
		cTools.setUVPlane(plane, new Rect(0, 0, 128, 64));
		Vector2[] part = { new Vector2(0, 0.75f), new Vector2(0, 1), new Vector2(0.5f, 0.75f), new Vector2(0.5f, 1) };
		Assert.Equal(part, MeshOf(plane).uv);
		Assert.Equal(part, MeshOf(plane).uv2);
		cTools.initUVPlane(plane);
		Assert.Equal(new[] { Vector2.zero, new Vector2(0, 1), new Vector2(1, 0), Vector2.one }, MeshOf(plane).uv);
		cTools.setUV2Plane(plane, new Rect(128, 0, 128, 64), tex);
		Assert.Equal(new[] { new Vector2(0.5f, 0.75f), new Vector2(0.5f, 1), new Vector2(1, 0.75f), Vector2.one }, MeshOf(plane).uv2);

		Camera cam = new GameObject("cam").AddComponent<Camera>();
		cam.transform.position = new Vector3(5, 0, 0);
		cTools.AdaptPlaneToFrustrum(plane, cam, 10);
		float h = 10 * Mathf.Tan(30 * Mathf.Deg2Rad), w = h * 1024 / 768;
		Near(new Vector3(-w, -h, 0), MeshOf(plane).vertices[0]);
		Near(new Vector3(w, h, 0), MeshOf(plane).vertices[3]);
		Near(new Vector3(5, 0, 10), plane.transform.position);
	}

	// createDynamicPlane: n cuts give (n+2)² vertices and 6(n+1)² indices; the pivot sets the
	// extents; Horizontal lies in XZ facing up; no texture maps 0..1; no shader gives the default.
	[Fact]
	public void DynamicPlaneGridFollowsCutsPivotAndBuildUp()
	{
		StartCaller();
		GameObject grid = cTools.createDynamicPlane("g", Vector3.zero, new Vector2(2, 4), 1, new Rect(0, 0, 1, 1), null, Vector2.zero, eBuildUp.Horizontal, null);
		Mesh mesh = MeshOf(grid);
		Assert.Equal(9, mesh.vertexCount);
		Assert.Equal(24, mesh.triangles.Length);
		Assert.Equal(8, mesh.triangles.Max());
		Assert.Equal(new Vector3(1, 0, 4), mesh.vertices[5]);
		Assert.Equal(new Vector3(2, 0, 4), mesh.vertices[8]);
		Assert.All(mesh.normals, n => Assert.Equal(Vector3.up, n));
		Assert.Equal(new Vector2(0.5f, 1), mesh.uv[5]);
		Assert.Equal(mesh.uv, mesh.uv2);
		Assert.Equal("Transparent/Diffuse", grid.renderer.material.shader.name);
	}

	// Scores in groups of three: zero-padded under a higher group, with a trailing space; the
	// string form puts a space before each group.
	[Fact]
	public void FormattedScoresGroupDigitsByThrees()
	{
		Assert.Equal("1 002 030 ", cTools.GetFormatedScore(1002030));
		Assert.Equal("1 050 007 ", cTools.GetFormatedScore(1050007));
		Assert.Equal("1 005 ", cTools.GetFormatedScore(1005));
		Assert.Equal("42 ", cTools.GetFormatedScore(42));
		Assert.Equal("1 234 567", cTools.GetFormatedScore("1234567"));
		Assert.Equal(" 123 456", cTools.GetFormatedScore("123456"));
	}

	// IDs are 32 hex digits and differ; arrays join their first l1 and l2 items, or null;
	// spherical angles measure from +Y, then around Y from +X to +Z.
	[Fact]
	public void IdsArraysAndSphericalCoordinates()
	{
		foreach (Func<string> id in new Func<string>[] { cTools.GetUniqueIdentifier, fwTools.GetUniqueIdentifier })
		{
			Assert.Matches("^[0-9A-F]{32}$", id());
			Assert.NotEqual(id(), id());
		}
		Assert.Equal(new[] { 1, 2, 4 }, cTools.AppendArray(new[] { 1, 2, 3 }, new[] { 4, 5 }, 2, 1));
		Assert.Equal(new[] { Vector2.one, Vector2.zero }, fwTools.AppendArray(new[] { Vector2.one, Vector2.one }, new[] { Vector2.zero }, 1, 1));
		Assert.Null(cTools.AppendArray(new Vector3[0], null, 0, 0));
		Assert.Null(fwTools.AppendArray(null, new int[0], 0, 0));
		Near(new Vector3(0, 2, 0), fwTools.SphericalToCartesian(2, 0, 1));
		Near(new Vector3(0, 0, 3), fwTools.SphericalToCartesian(3, Mathf.PI / 2, Mathf.PI / 2));
	}

	// LogMeshInfo prints the counts; AppendMesh puts both meshes, in the first's space, on the first.
	[Fact]
	public void MeshInfoAndAppendMeshInTheFirstObjectsSpace()
	{
		StartCaller();
		Func<float, GameObject> quad = x => cTools.createDynamicPlane("q", new Vector3(x, 0, 0), Vector2.one, new Rect(0, 0, 1, 1), null, new Vector2(0.5f, 0.5f), eBuildUp.Horizontal);
		GameObject a = quad(5), b = quad(10);
		StringWriter log = new StringWriter();
		TextWriter output = Console.Out;
		Console.SetOut(log);
		cTools.LogMeshInfo(a);
		fwToolsMesh.LogMeshInfo(b);
		Console.SetOut(output);
		Assert.Equal(2, log.ToString().Split("vertexCount : 4\n").Length - 1);
		Assert.Equal(2, log.ToString().Split("triangle count : 6\n").Length - 1);

		cTools.AppendMesh(a, b);
		Assert.Equal(8, MeshOf(a).vertexCount);
		Assert.Equal(new[] { 0, 1, 3, 0, 3, 2, 4, 5, 7, 4, 7, 6 }, MeshOf(a).triangles);
		Near(new Vector3(5.5f, 0, 0.5f), MeshOf(a).vertices[7]);
		fwToolsMesh.AppendMesh(b, a);
		Assert.Equal(12, MeshOf(b).vertexCount);
		Near(new Vector3(-0.5f, 0, -0.5f), MeshOf(b).vertices[0]);
		Near(new Vector3(-5.5f, 0, -0.5f), MeshOf(b).vertices[4]);
		Near(new Vector3(0.5f, 0, 0.5f), MeshOf(b).vertices[11]);
		Assert.Equal(11, MeshOf(b).triangles.Max());
	}

	// Job 26: the caches' and pools' panels drawn by a caller show their counts; the memory
	// cache's Clear button keeps the locked entry and pools the other's texture.
	[Fact]
	public void DebugPanelsShowCountsAndClearKeepsLocked()
	{
		StartCaller();
		cTextureCacheMemory.AddTexture("a", new Texture2D(1, 1), true, 0);
		cTextureCacheMemory.AddTexture("b", new Texture2D(1, 1), false, 0);
		fwTextureCacheMemory.AddTexture("c", new Texture2D(1, 1));
		fwPlanePool.CreatePlane(false);
		fwPlanePool.DestroyPlane(fwPlanePool.CreatePlane(false));
		cPlanePool.DestroyPlane(cPlanePool.getAlphaBlendedPlane(null));
		Caller.Gui = () =>
		{
			cTextureCacheMemory.DrawGUI(0);
			cTexturePool.DrawGUI(40);
			cPlanePool.DrawGUI(60);
			fwPlanePool.DrawGUI(80);
			fwTextureCacheMemory.DrawGUI(100);
		};
		new GameObject().AddComponent<Caller>();
		App.Run("frames 1");
		Assert.Contains("Label [10,0,600,20] \"TextureCacheMemory : 2 elements   usedMem=", App.Screen);
		Assert.Contains("Mo  Locked=1\"", App.Screen);
		Assert.Contains("Label [10,40,600,60] \"Pool : 0 elements", App.Screen);
		Assert.Contains("Label [10,60,600,60] \"Pool : 1 elements", App.Screen);
		Assert.Contains("Label [10,80,600,60] \"Pool : 1 elements       Located=1\"", App.Screen);
		Assert.Contains("Label [10,100,600,60] \"TextureCacheMemory : 1 elements\"", App.Screen);
		App.Run("click 550 30", "frames 1");
		Assert.Contains("\"TextureCacheMemory : 1 elements   usedMem=", App.Screen);
		Assert.Contains("Label [10,40,600,60] \"Pool : 1 elements", App.Screen);
	}

	// Job 26: the sample feed is written to the persistent folder and read back from that file.
	[Fact]
	public void SampleFeedIsReadBackFromThePersistentFolder()
	{
		StartCaller();
		cFlightgearData.SerializeSXmlDesc();
		string path = Path.Combine(App.DataPath, "TestStreamDesc.xml");
		File.WriteAllText(path, File.ReadAllText(path).Replace("pilot_cnt=\"3\"", "pilot_cnt=\"7\""));
		cXmlDesc sample = cFlightgearData.DeSerializeXmlDesc();
		Assert.Equal("7", sample.mPilotCount);
		Assert.Equal(2, sample.mPlanesDesc.Count);
		Assert.Equal("0", sample.mPlanesDesc[1].lat);
	}

	// Job 26: tiles cached on disk by an earlier run land in the memory cache at their image size,
	// up to the startup limit; bytes that are no image, and an index cut short, are passed over.
	[Fact]
	public void DiskCachedTilesLoadIntoTheMemoryCache()
	{
		App.Start();
		Assert.True(App.Until(cCacheFile.HaveBeenInitialized));
		byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Textures", "Cible.png"));
		cCacheFile.AddItem("t1", png);
		Thread.Sleep(5);
		cCacheFile.AddItem("t2", png);
		File.WriteAllText(Path.Combine(App.DataPath, "CacheFile", "cut.xml"), "<ItemInfo><Name>");
		StartCaller(App.DataPath);
		Assert.True(App.Until(cCacheFile.HaveBeenInitialized));
		cSettings.MaxTextureToKeepInMemory = 1;
		cMapsLogic.LoadAllTextureCacheFilesInCacheMemory();
		Assert.Equal(1, cTextureCacheMemory.GetCount());
		cCacheFile.AddItem("junk", new byte[64]);
		cSettings.MaxTextureToKeepInMemory = 25;
		cMapsLogic.LoadAllTextureCacheFilesInCacheMemory();
		Assert.Equal(2, cTextureCacheMemory.GetCount());
		Assert.Equal(64, cTextureCacheMemory.GetTexture("t2", 0).width);
		Assert.Null(cTextureCacheMemory.GetElem("junk", 0));
	}

	// Job 26: after the feed moves a plane a little, PlaceAllPlanesDirectly puts it on the feed's
	// position at once rather than easing there.
	[Fact]
	public void PlaceAllPlanesDirectlySnapsPlanesToTheFeed()
	{
		App.Start();
		using Server server = new Server();
		server.Write(Server.Marker("Maverick", "37.62", "-122.38"));
		PlayerPrefs.SetString("MapServer", server.Url);
		App.Start(App.DataPath);
		Assert.True(App.Until(() => cPlaneList.GetPlaneByPilot("Maverick") != null));
		cPlane plane = cPlaneList.GetPlaneByPilot("Maverick");
		server.Write(Server.Marker("Maverick", "37.621", "-122.38"));
		Assert.True(App.Until(() => plane.mPlaneDesc.lat == "37.621"));
		Assert.True(Math.Abs(plane.mCurrentLat - 37.621) > 0.0005);
		cPlaneList.PlaceAllPlanesDirectly();
		Assert.Equal(37.621, plane.mCurrentLat);
		Assert.Equal(-122.38, plane.mCurrentLng);
		Assert.Empty(Engine.Exceptions);
	}
}
