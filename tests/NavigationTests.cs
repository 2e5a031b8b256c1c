using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 5, 6, 7, 11 and 14: navigation, touch, centring on the master, the heading line, F9.
public class NavigationTests : IDisposable
{
	// Every address goes through a local proxy: a dead port, or the server of the test.
	public NavigationTests() { Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9"); }
	public void Dispose() { Environment.SetEnvironmentVariable("http_proxy", null); CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

	static string Cam { get { return cMainLogic.mCam.transform.position.ToString(); } }
	static float Alt { get { return cMainLogic.mAltitude; } }

	// The names (quadkeys) of the tiles on the map.
	static string Tiles()
	{
		return string.Join(" ", App.Run("objects").Split('\n').Where(l => l.Length > 0 && char.IsDigit(l[0])).Select(l => l.Split(' ')[0]));
	}

	// Planes as "callsign lat lng".
	static void Feed(Server s, params string[] planes)
	{
		s.Write(planes.Select(p => p.Split(' ')).Select(p => Server.Marker(p[0], p[1], p[2])).ToArray());
	}

	// The app over a feed whose master pilot's plane is by KSFO.
	static Server Fly()
	{
		Server s = new Server();
		Feed(s, "Maverick 37.62 -122.38", "Goose 37.7 -122.3");
		Environment.SetEnvironmentVariable("http_proxy", s.Url);
		App.Start();
		Assert.True(App.Until(() => cMainLogic.GetMasterPlane() != null));
		return s;
	}

	static bool Centred(double lat, double lng) { return cMapsLogic.GetScenePosition(lat, lng).magnitude < 2; }

	// Job 5: a drag pans, the wheel zooms (left ctrl: ten times), left shift with a vertical drag
	// zooms, the slider sets the altitude, the airport button recentres.
	[Fact]
	public void DragWheelShiftDragSliderAndAirportButtonMoveTheView()
	{
		App.Start();
		App.Run("wait 1");
		string tiles = Tiles();
		// At height 225 a pixel is 0.45 units; the map follows the pointer, its tiles after the release.
		App.Run("press 500 400", "move 700 500");
		Assert.Equal("(-90.0, 225.0, 45.0)", Cam);
		Assert.Equal(tiles, Tiles());
		App.Run("release 700 500", "frames 1");
		Assert.NotEqual(tiles, Tiles());
		App.Run("scroll 1");
		Assert.Equal(40000, Alt);
		App.Run("hold left ctrl", "scroll 1", "unhold left ctrl");
		Assert.Equal(140000, Alt);
		// 100 pixels up: 30000 lower, and no pan.
		App.Run("hold left shift", "press 700 500", "move 700 400", "release 700 400", "unhold left shift");
		Assert.Equal(110000, Alt);
		Assert.StartsWith("(-90.0,", Cam);
		Assert.Contains("VerticalSlider [1004,134,30,500] \"110000\"", App.Screen);
		App.Run("press 1010 384", "release 1010 384");
		Assert.Equal(755250, Alt);
		App.Run("click 689 35", "frames 1");
		Assert.Equal("(0.0, 225.0, 0.0)", Cam);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WheelZoomStopsAtTheAltitudeLimits()
	{
		App.Start();
		App.Run("scroll -5");
		Assert.Equal(Settings.ZoomMin, Alt);
		App.Run("hold left ctrl", "scroll 20");
		Assert.Equal(Settings.ZoomMax, Alt);
	}

	// Job 6: on a phone one finger pans, two pinch (spreading zooms in, down to the limit); no slider.
	[Fact]
	public void OneFingerPansAndTwoPinchOnAndroid()
	{
		App.Start(platform: RuntimePlatform.Android);
		App.Run("touch 500 400", "touch 700 500", "untouch");
		Assert.Equal("(-90.0, 225.0, 45.0)", Cam);
		App.Run("touch 300 400 700 400", "touch 350 400 650 400");
		Assert.Equal(60000, Alt);
		App.Run("touch 100 400 900 400");
		Assert.Equal(Settings.ZoomMin, Alt);
		Assert.DoesNotContain("VerticalSlider", App.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	// Job 7: the target button centres on the master and follows it; off when the master leaves,
	// and still off when it comes back. Numbers keep their dot on a device that writes a comma.
	[Fact]
	public void TargetButtonFollowsTheMasterUntilItLeaves()
	{
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		using Server s = Fly();
		Assert.Contains("staticmap?center=37.", s.Requests);
		Assert.Contains("\"bt_target\"", App.Screen);
		App.Run("click 914 35", "frames 1");
		Assert.Contains("bt_target_red", App.Screen);
		Assert.True(App.Until(() => Centred(37.62, -122.38)));
		Feed(s, "Maverick 37.65 -122.3");
		Assert.True(App.Until(() => Centred(37.65, -122.3)));
		Feed(s, "Goose 37.7 -122.3");
		Assert.True(App.Until(() => cMainLogic.GetMasterPlane() == null));
		App.Run("frames 1");
		Assert.Contains("bt_target_off", App.Screen);
		Assert.DoesNotContain("bt_line", App.Screen);
		Feed(s, "Maverick 37.62 -122.38");
		Assert.True(App.Until(() => cMainLogic.GetMasterPlane() != null));
		App.Run("frames 1");
		Assert.Contains("\"bt_target\"", App.Screen);
		Assert.Empty(Engine.Exceptions);
	}

	// While the mouse is held a drag moves the view (two steps of 50 pixels: 45 units), which snaps
	// back on release; the airport button does nothing while centred.
	[Fact]
	public void CentringWaitsForTheReleaseAndLocksTheAirportButton()
	{
		using Server s = Fly();
		App.Run("click 914 35", "press 500 400", "move 550 400", "move 600 400");
		Assert.StartsWith("(-45.0,", Cam);
		App.Run("release 600 400");
		Assert.StartsWith("(0.0,", Cam);
		App.Run("scroll 1", "click 689 35");
		Assert.Contains("bt_airport_off", App.Screen);
		Assert.Equal(40000, Alt);
	}

	// Job 11: the line button shows and hides the master's heading line; a new master takes the
	// line away from the old one.
	[Fact]
	public void LineButtonShowsAndHidesTheMastersLine()
	{
		using Server s = Fly();
		App.Run("click 764 35", "frames 1");
		Assert.Contains("bt_line_on", App.Screen);
		Assert.Contains("Plane_Line", App.Run("objects"));
		App.Run("click 764 35", "frames 1");
		Assert.Contains("\"bt_line\"", App.Screen);
		Assert.DoesNotContain("Plane_Line", App.Run("objects"));
		App.Run("click 764 35");
		cMainLogic.SetMasterPlane("Goose");
		Assert.DoesNotContain("Plane_Line", App.Run("frames 1", "objects"));
		Assert.Contains("\"bt_line\"", App.Screen);
	}

	// Job 14: F9 saves screenshotN.png, N the first unused number; an existing file is kept.
	[Fact]
	public void F9SavesNumberedScreenshotsWithoutOverwriting()
	{
		string dir = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("shots").FullName);
		try
		{
			File.WriteAllText("screenshot2.png", "kept");
			App.Start();
			App.Run("key f9", "key f9");
			Assert.True(File.Exists("screenshot1.png") && File.Exists("screenshot3.png"));
			Assert.Equal("kept", File.ReadAllText("screenshot2.png"));
		}
		finally
		{
			Directory.SetCurrentDirectory(dir);
		}
	}
}
