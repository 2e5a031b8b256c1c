using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 8, 9, 10, 12 and 13: the screens and controls, run with Player commands and read on the screen.
public class ScreenTests : IDisposable
{
	readonly Server mServer = new Server();
	readonly string mProxy = Environment.GetEnvironmentVariable("http_proxy");

	// Every address, the default map server's and the tiles', reaches the stand-in server.
	public ScreenTests() { Environment.SetEnvironmentVariable("http_proxy", mServer.Url); }

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("http_proxy", mProxy);
		mServer.Dispose();
	}

	// Goose low left, Iceman low right, Maverick (the default master pilot) in the middle.
	static string Marker(string pilot)
	{
		string at = pilot == "Goose" ? "model=\"f16\" lat=\"37.608\" lng=\"-122.395\" alt=\"2000\" heading=\"180\""
			: pilot == "Iceman" ? "model=\"A4\" lat=\"37.608\" lng=\"-122.355\" alt=\"3000\" heading=\"45\""
			: "model=\"c172p\" lat=\"37.6188\" lng=\"-122.375\" alt=\"1000\" heading=\"90\"";
		return "<marker callsign=\"" + pilot + "\" " + at + "/>";
	}

	// Writes the feed with these pilots and waits until they are all on the map and the view has settled.
	void Feed(params string[] pilots)
	{
		mServer.Write(pilots.Select(Marker).ToArray());
		Assert.True(App.Until(() => new[] { "Maverick", "Goose", "Iceman" }.All(p => (Plane(p) != null) == pilots.Contains(p)) && cMainLogic.mAppCam.transform.position == cMainLogic.mCam.transform.position));
	}

	static cPlane Plane(string pilot) { return cPlaneList.GetPlaneByPilot(pilot); }

	// Clicks the plane's icon: its screen point, y taken from the top for the Player.
	static void ClickPlane(string pilot)
	{
		Vector3 p = cMainLogic.mAppCam.WorldToScreenPoint(Plane(pilot).mPlaneVisual.transform.position);
		Click((int)p.x + " " + (768 - (int)p.y));
	}

	// A click, and the next frame drawn after it.
	static void Click(string at) { App.Run("click " + at, "frames 1"); }

	// What the action prints to standard output.
	static string Output(Action action)
	{
		TextWriter out0 = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(out0); }
		return output.ToString();
	}

	const string SetAsMaster = "397 275", Follow = "622 275", Info = "839 35", Panel = "989 35";

	// Job 8: a click on a plane opens its menu; Set as master, Follow this plane, Stop follow; the top area closes it.
	[Fact]
	public void ClickOnAPlaneOpensItsMenuToSetMasterFollowAndStop()
	{
		App.Start();
		Feed("Goose", "Iceman");
		ClickPlane("Goose");
		Assert.Contains("Label [292,120,270,50] \"Goose\"", App.Screen);
		Assert.Contains("Label [292,120,270,50] \"f16\"", App.Screen);
		Assert.Contains("DrawTexture [570,105,160,120] \"f16\"", App.Screen);
		Click(SetAsMaster);
		Assert.Same(Plane("Goose"), cMainLogic.GetMasterPlane());
		Assert.Equal("Cible", Plane("Goose").mStatePlane.renderer.material.mainTexture.name);
		Assert.True(Plane("Goose").mStatePlane.active);
		Assert.Contains("Label [7,5,286,65] \"Goose\"", App.Screen);
		Assert.Equal("Goose", PlayerPrefs.GetString("MasterPilot"));
		Assert.DoesNotContain("CartoucheInfoPlane", App.Screen);

		ClickPlane("Iceman");
		Click(Follow);
		Assert.True(cMainLogic.IsPlaneToFollow(Plane("Iceman")));
		ClickPlane("Iceman");
		Assert.Contains("bt_StopFollow", App.Screen);
		Click(Follow);
		Assert.False(cMainLogic.IsPlaneToFollow(Plane("Iceman")));
		ClickPlane("Iceman");
		Assert.Contains("CartoucheInfoPlane", App.Screen);
		Click("512 20");
		Assert.DoesNotContain("CartoucheInfoPlane", App.Screen);
		Assert.False(Plane("Iceman").IsSelected());
		Assert.Empty(Engine.Exceptions);
	}

	// Job 9: a followed plane's cartouche under the master's; its close button; the free limit of one.
	[Fact]
	public void FollowedPlanesShowCartouchesClosedByTheirButtonAndLimitedToOne()
	{
		App.Start();
		Feed("Maverick", "Goose", "Iceman");
		ClickPlane("Goose");
		Click(Follow);
		Assert.Contains("DrawTexture [0,80,300,50] \"cartouchePlane\"", App.Screen);
		Assert.Contains("Label [7,85,286,40] \"Goose\"", App.Screen);
		Assert.Contains("Label [5,85,275,25] \"f16\"", App.Screen);
		ClickPlane("Iceman");
		Click(Follow);
		Assert.Contains("Free version: 1\\nFull version: 5", App.Screen);
		Assert.DoesNotContain("Iceman\"", App.Screen);
		Assert.False(cMainLogic.IsPlaneToFollow(Plane("Iceman")));
		Click("285 105");
		Assert.DoesNotContain("cartouchePlane", App.Screen);
		Assert.False(cMainLogic.IsPlaneToFollow(Plane("Goose")));
		Assert.False(Plane("Goose").mStatePlane.active);
		Assert.Empty(Engine.Exceptions);
	}

	// Job 10: the info button cycles No, Info (every plane, in ft and Miles, or m and Km/H), MinimalInfo (master and
	// followed), No.
	[Fact]
	public void InfoButtonCyclesEveryPlanesInfoThenMasterAndFollowedNamesThenNone()
	{
		App.Start();
		Feed("Maverick", "Goose", "Iceman");
		ClickPlane("Goose");
		Click(Follow);
		Assert.Contains("\"bt_info_off\"", App.Screen);
		Assert.DoesNotContain("  (", App.Screen);
		Click(Info);
		Assert.Contains("\"bt_info0\"", App.Screen);
		foreach (string s in new[] { "Maverick  (c172p)", "1000ft", "90°", "Goose  (f16)", "2000ft", "180°", "Iceman  (A4)", "3000ft", "0Miles" })
			Assert.Contains("\"" + s + "\"", App.Screen);
		Click(Info);
		Assert.Contains("\"bt_info1\"", App.Screen);
		Assert.Contains("\"(c172p)\"", App.Screen);
		Assert.Contains("\"(f16)\"", App.Screen);
		Assert.DoesNotContain("A4", App.Screen);
		Assert.DoesNotContain("ft\"", App.Screen);
		Click(Info);
		Assert.Contains("\"bt_info_off\"", App.Screen);
		Assert.DoesNotContain("  (", App.Screen);
		Click(Panel);
		Click("510 700");
		Click(Panel);
		Click(Info);
		Assert.Contains("\"609m\"", App.Screen);
		Assert.Contains("\"0Km/H\"", App.Screen);
	}

	// Jobs 8 and 9 rest on: a followed plane made master leaves the list, the Cible moves to it, the master has no
	// follow button, and a plane leaving the feed takes its menu and cartouche with it.
	[Fact]
	public void NewMasterLeavesFollowListAndTakesCibleAndPlanesLeavingFeedDropMenuAndCartouche()
	{
		App.Start();
		Feed("Maverick", "Goose", "Iceman");
		Assert.Same(Plane("Maverick"), cMainLogic.GetMasterPlane());
		ClickPlane("Goose");
		Click(Follow);
		ClickPlane("Goose");
		Click(SetAsMaster);
		Assert.Same(Plane("Goose"), cMainLogic.GetMasterPlane());
		Assert.False(cMainLogic.IsPlaneToFollow(Plane("Goose")));
		Assert.DoesNotContain("cartouchePlane", App.Screen);
		Assert.False(Plane("Maverick").mStatePlane.active);
		Assert.Equal(ePlaneIconState.Cible, Plane("Goose").GetStateIcon());
		ClickPlane("Goose");
		Assert.Contains("bt_SetAsMasterPlane", App.Screen);
		Assert.DoesNotContain("Follow", App.Screen);
		Click("512 20");

		ClickPlane("Iceman");
		Click(Follow);
		ClickPlane("Iceman");
		Assert.Contains("bt_StopFollow", App.Screen);
		Feed("Goose");
		Assert.DoesNotContain("CartoucheInfoPlane", App.Screen);
		Assert.DoesNotContain("cartouchePlane", App.Screen);
		Assert.Null(cMainLogic.GetSelectedPlane());
		Assert.Empty(Engine.Exceptions);
	}

	// Job 12: the panel opens, its fields and buttons change the settings, closing saves, and a restart restores
	// them; an unknown airport left in the field starts over the default.
	[Fact]
	public void SettingsPanelEditsAreSavedOnCloseAndRestoredAfterRestart()
	{
		App.Start();
		Click(Panel);
		Assert.Contains("DrawTexture [0,0,1024,768] \"settings\"", App.Screen);
		Click("640 217");
		App.Run("type " + string.Concat(Enumerable.Repeat("\\b", Settings.FlightgearMapServer.Length)) + mServer.Url);
		Assert.Equal(mServer.Url, PlayerPrefs.GetString("MapServer"));
		Click("347 338");
		Assert.Contains("Use Google Maps API - Limitation to 25000", App.Screen);
		Assert.DoesNotContain("bt_provider_ValidKey", App.Screen);
		Click("640 384");
		App.Run("type KEY1", "frames 1");
		Assert.Contains("TextField [472,372,335,25] \"KEY1\" RGBA(0.500, 0.000, 0.000", App.Screen);
		Click("522 411");
		Assert.Equal("KEY1", PlayerPrefs.GetString("MapProviderKeyForGoogle"));
		Assert.DoesNotContain("bt_provider_ValidKey", App.Screen);
		Click("510 700");
		Assert.Contains("\"unit_meters\"", App.Screen);
		Assert.Equal(1, PlayerPrefs.GetInt("UseMeterInsteadFoot"));
		Click("640 137");
		App.Run("type \\b\\b\\b\\b\\b\\b\\b\\bGoose");
		Assert.NotEqual("Goose", PlayerPrefs.GetString("MasterPilot"));
		Click("640 177");
		App.Run("type \\b\\b\\b\\bZZZZ");
		Click(Panel);
		Assert.DoesNotContain("\"settings\"", App.Screen);
		Assert.Equal("Goose", PlayerPrefs.GetString("MasterPilot"));
		Assert.Equal("ZZZZ", PlayerPrefs.GetString("Airport"));

		App.Start(App.DataPath);
		Assert.True(cMapsLogic.GetScenePosition(37.6188, -122.375).magnitude < 1);
		Click(Panel);
		foreach (string s in new[] { "\"Goose\"", "\"KSFO\"", "\"" + mServer.Url + "\"", "bt_provider_GoogleMapsKey_on", "\"KEY1\" RGBA(1", "unit_meters" })
			Assert.Contains(s, App.Screen);
		Assert.True(App.Until(() => mServer.Requests.Contains("GET /fg_server_xml.cgi")));
	}

	// Job 12 rests on: the airport stays the default in the free edition, an unknown one is red and not saved;
	// the reset buttons (the server's saved only on close); each provider with its explanation; the cache and Clear.
	[Fact]
	public void SettingsLockAirportResetServerExplainProvidersAndClearCache()
	{
		App.Start();
		Click(Panel);
		Assert.True(App.Until(() => cMainLogic.mAppCam.transform.position == cMainLogic.mCam.transform.position && Regex.IsMatch(App.Screen, "Loading  (\\d+)/\\1\"")));
		Assert.Contains("Actualy you use 0Mo\\nAutorized in Free version: 5Mo\\nAutorized in Full version: 1024Mo\\nThere is " + cCacheFile.GetItemCount() + " Textures", App.Screen);
		Assert.NotEqual(0, cCacheFile.GetItemCount());
		Click("510 597");
		Assert.Contains("There is 0 Textures", App.Screen);
		Click("640 177");
		App.Run("type \\b\\b\\b\\bKLAX", "frames 1");
		Assert.Contains("TextField [465,160,350,35] \"KSFO\"", App.Screen);
		Assert.Equal("KSFO", PlayerPrefs.GetString("Airport"));
		App.Run("type \\b\\b\\b\\bZZZZ", "frames 1");
		Assert.Contains("TextField [465,160,350,35] \"ZZZZ\" RGBA(0.600, 0.000, 0.000", App.Screen);
		Assert.Equal("KSFO", PlayerPrefs.GetString("Airport"));
		Click("840 177");
		Assert.Contains("TextField [465,160,350,35] \"KSFO\" RGBA(1", App.Screen);

		Click("640 217");
		App.Run("type /x");
		Assert.Equal(Settings.FlightgearMapServer + "/x", PlayerPrefs.GetString("MapServer"));
		Click("840 217");
		Assert.Contains("\"" + Settings.FlightgearMapServer + "\"", App.Screen);
		Assert.DoesNotContain("bt_default", App.Screen);
		Assert.EndsWith("/x", PlayerPrefs.GetString("MapServer"));

		string[] providers = { "GoogleMaps", "Use free Google Maps API", "GoogleMapsKey", "Use Google Maps API", "VirtualEarth", "Use Bing Maps API", "Nokia", "Use Nokia Maps API" };
		for (int i = 3; i >= 0; i--)
		{
			Click("347 " + (303 + 35 * i));
			Assert.Contains("\"bt_provider_" + providers[2 * i] + "_on\"", App.Screen);
			Assert.Contains("Label [442,287,360,140] \"" + providers[2 * i + 1], App.Screen);
			Assert.Equal("" + i, PlayerPrefs.GetString("MapProvider"));
		}

		Click(Panel);
		Assert.Equal(Settings.FlightgearMapServer, PlayerPrefs.GetString("MapServer"));
	}

	// Job 13: after 900 s of running the splash is drawn on every frame; on the desktop its button and the
	// free-version button open nothing.
	[Fact]
	public void SplashIsDrawnOnEveryFrameAfterNineHundredSeconds()
	{
		App.Start();
		App.Run("wait 899");
		Assert.DoesNotContain("LiteVersionSplash", App.Screen);
		App.Run("wait 2");
		for (int i = 0; i < 3; i++)
		{
			Assert.Contains("Button [212,184,600,400] \"LiteVersionSplash\"", App.Screen);
			App.Run("frames 1");
		}
		Assert.DoesNotContain("OpenURL", Output(() => App.Run("click 512 738", "click 512 384")));
	}

	// Job 13 rests on: on iPhone and Android the free-version button opens its store's address, and so does the splash.
	[Fact]
	public void FreeVersionButtonAndSplashOpenTheStoreOnPhones()
	{
		App.Start(null, RuntimePlatform.IPhonePlayer);
		Assert.Contains("OpenURL: http://itunes.apple.com/us/app/", Output(() => App.Run("click 512 738")));
		App.Start(null, RuntimePlatform.Android);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/", Output(() => App.Run("click 512 738")));
		App.Run("wait 901");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/", Output(() => App.Run("click 512 384")));
	}
}
