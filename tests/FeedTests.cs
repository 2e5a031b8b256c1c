using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 2 to 4: the traffic feed, the map tiles and the cache limit, with the servers' stand-in.
public class FeedTests
{
	/// <summary>
	/// Every marker has the same longitude, so a change of latitude between polls is a move due
	/// north or south.
	/// </summary>
	static string Marker(string callsign, string lat) { return Server.Marker(callsign, lat, "-122.38"); }

	// Tile requests go to the stand-in through http_proxy, as the README runs it.
	static void WithProxy(string proxy, Action test)
	{
		// This must run before App.Start, which only puts its own unreachable proxy in place when
		// http_proxy is empty. Clearing the variable in finally keeps it from reaching the next
		// test.
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		try { test(); }
		finally { Environment.SetEnvironmentVariable("http_proxy", null); }
	}

	/// <summary>
	/// Each served request prints its request line once, so this counts the feed requests made so
	/// far.
	/// </summary>
	static int Polls(Server server) { return server.Requests.Split('\n').Count(l => l.Contains("fg_server_xml.cgi")); }

	[Fact]
	public void FeedAddsMovesAndDropsPlanesAndTheMasterPilotBecomesMaster()
	{
		using (Server server = new Server())
		{
			server.Write(Marker("Maverick", "37.62"), Marker("Iceman", "37.60"));
			App.Start();
			cMainLogic.mMapServer = server.Url;
			Assert.True(App.Until(() => cPlaneList.GetPlaneByPilot("Iceman") != null));
			cPlane master = cMainLogic.GetMasterPlane();
			Assert.Equal("Maverick", master.GetPilot());
			Assert.Equal(ePlaneIconState.Cible, master.GetStateIcon());
			Assert.Contains(Engine.Objects, o => o.name == "Plane_Iceman_c172p" && o.activeInHierarchy);

			// A poll that sees the master fly due north gives its speed.
			int polls = Polls(server);
			// Waiting for two more polls makes sure the unchanged file has been read again before
			// it is rewritten.
			Assert.True(App.Until(() => Polls(server) > polls + 1));
			server.Write(Marker("Maverick", "37.63"), Marker("Goose", "37.61"));
			// Goose appearing and Iceman going together show the rewritten file has been read.
			Assert.True(App.Until(() => cPlaneList.GetPlaneByPilot("Goose") != null && cPlaneList.GetPlaneByPilot("Iceman") == null));
			Assert.Equal("37.63", master.GetLat());
			Assert.True(master.mSpeed > 0);
			App.Run("click 839 35", "frames 1");
			// The expected text divides the speed by 1.609344 and cuts the result to an integer,
			// so an mSpeed of 100 gives "62Miles".
			Assert.Contains("\"" + (int)(master.mSpeed / 1.609344f) + "Miles\"", App.Screen);
			Assert.DoesNotContain(Engine.Objects, o => o.name == "Plane_Iceman_c172p");
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void DistanceIsMeasuredOnTheMapPlaneInEveryDirection()
	{
		App.Start();
		cPlane plane = new cPlane(new cPlaneDesc { callsign = "A", lat = "37.62", lng = "-122.38" });
		// 0.01 degree of latitude is about 1112 m, 0.01 degree of longitude at 37.6 N about 881 m.
		Assert.InRange(plane.calcDist(37.62f, -122.38f, 37.63f, -122.38f), 1080, 1140);
		Assert.InRange(plane.calcDist(37.62f, -122.38f, 37.62f, -122.37f), 850, 910);
		// Identical points give exactly zero.
		Assert.Equal(0, plane.calcDist(37.62f, -122.38f, 37.62f, -122.38f));
	}

	[Fact]
	public void UnreachableServerAndWrongPageGiveTheErrorState()
	{
		// A feed cut short is an error too, and the polls go on.
		Server server = new Server();
		// Written directly rather than through Write so the XML stays unclosed.
		File.WriteAllText(server.Feed, "<fg_server><marker");
		App.Start();
		cMainLogic.mMapServer = server.Url;
		Assert.True(App.Until(() => cFlightgearData.mLoadState_Xml == eDataLoadState.Error));
		server.Write(Marker("Maverick", "37.62"));
		Assert.True(App.Until(() => cFlightgearData.mLoadState_Xml == eDataLoadState.Loaded));
		File.WriteAllText(server.Feed, "<html>not the feed</html>");
		Assert.True(App.Until(() => cFlightgearData.mLoadState_Xml == eDataLoadState.Error));
		// While the server still answers, a bad feed alone does not bring up the message for a
		// server that does not respond.
		Assert.DoesNotContain("does not respond", App.Screen);
		App.Run("click 989 35", "frames 1");
		Assert.Contains("TextField [465,200,350,35] \"" + server.Url + "\" RGBA(0.600, 0.000, 0.000, 1.000)", App.Screen);

		// The server is not in a using block because it is stopped here. Killing it makes the next
		// polls fail to connect, and the message then names its address.
		server.Dispose();
		Assert.True(App.Until(() => App.Screen.Contains("Server does not respond\\n" + server.Url)));
		Assert.Equal(eDataLoadState.Error, cFlightgearData.mLoadState_Xml);
	}

	[Fact]
	public void TilesLoadIntoBothCachesWithTheBarAndComeFromDiskAfterARestart()
	{
		using (Server server = new Server())
			WithProxy(server.Url, () =>
			{
				App.Start();
				string cache = Path.Combine(App.DataPath, "CacheFile");
				// The backreference makes the loaded count equal the total: "Maps Loading  12/12"
				// matches, while "Maps Loading  11/12" does not.
				Assert.True(App.Until(() => Regex.IsMatch(App.Screen, "Maps Loading  ([1-9][0-9]*)/\\1\"")));
				int tiles = server.Requests.Split('\n').Count(l => l.Contains("staticmap?center="));
				Assert.True(tiles > 0);
				// Each tile request leaves one .xml index file in the cache folder under the
				// persistent data path.
				Assert.Equal(tiles, Directory.GetFiles(cache, "*.xml").Length);
				Assert.True(cTextureCacheMemory.GetCount() > 0);

				// Restarting over the same folder keeps the disk cache. An unchanged request count
				// after ten frames shows the tiles were read from disk.
				App.Start(App.DataPath);
				App.Run("frames 10");
				Assert.Equal(tiles, server.Requests.Split('\n').Count(l => l.Contains("staticmap?center=")));
				Assert.True(cTextureCacheMemory.GetCount() > 0);
			});
	}

	[Fact]
	public void ChosenProviderChangesTheTileAddresses()
	{
		using (Server server = new Server())
			WithProxy(server.Url, () =>
			{
				App.Start();
				App.Run("click 989 35", "click 300 370", "frames 1");
				Assert.Contains("Use Bing Maps API", App.Screen);
				Assert.True(App.Until(() => server.Requests.Contains("http://dev.virtualearth.net/REST/v1/Imagery/Map/Aerial/37.")));
				App.Run("click 300 405");
				Assert.True(App.Until(() => server.Requests.Contains("http://m.nokia.me/?c=37.")));
				App.Run("click 300 335");
				// The text " HTTP" right after "key=" matches a request line whose key is empty.
				Assert.True(App.Until(() => server.Requests.Contains("&maptype=satellite&key= HTTP")));
				// A key saved by the provider is kept when the provider is made again.
				cStaticMaps.mProviders[1].SetKey("k1");
				Assert.EndsWith("&key=k1", new cProvider_GoogleMaps(true).BuildURL(37.6, -122.4, 10, 512));
			});
	}

	[Fact]
	public void FailedTileDownloadShowsItsMessage()
	{
		WithProxy("http://127.0.0.1:1", () =>
		{
			App.Start();
			// The proxy points at port 1, where the test expects no listener, so every tile
			// download fails.
			Assert.True(App.Until(() => App.Screen.Contains("Maps Web download error")));
		});
	}

	[Fact]
	public void CacheIsClearedPastFiveMegabytesAtStartAndWhileRunning()
	{
		App.Start();
		string cache = Path.Combine(App.DataPath, "CacheFile");
		// 5242881 is one byte more than 5 × 1024 × 1024 = 5242880, so this index entry alone is
		// over the limit at start.
		File.WriteAllText(Path.Combine(cache, "big.xml"), "<ItemInfo><Name>http://tile/big</Name><FileName>big</FileName><Size>5242881</Size></ItemInfo>");
		File.WriteAllBytes(Path.Combine(cache, "big.cache"), new byte[10]);
		App.Start(App.DataPath);
		Assert.True(App.Until(() => App.Screen.Contains("Limit of 5 (In Free Version) Mo for Cache reached")));
		Assert.Empty(Directory.GetFiles(cache));

		App.Start(App.DataPath);
		Assert.True(App.Until(cCacheFile.HaveBeenInitialized));
		// A total of exactly 5242880 bytes is kept. The single byte added next takes it past the
		// limit, which empties the cache and shows the message.
		cCacheFile.AddItem("http://tile/small", new byte[5 * 1024 * 1024]);
		App.Run("frames 1");
		Assert.Equal(5 * 1024 * 1024, cCacheFile.GetTotalUsedSize());
		cCacheFile.AddItem("http://tile/more", new byte[1]);
		App.Run("frames 1");
		Assert.Equal(0, cCacheFile.GetTotalUsedSize());
		Assert.Contains("Cache reached", App.Screen);
	}
}
