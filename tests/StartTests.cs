using UnityEngine;
using Xunit;

public class StartTests
{
	// Job 1: the splash for 5 s, the airports read, saved settings restored, the view over KSFO.
	[Fact]
	public void StartShowsSplashThenRestoresSettingsOverTheAirport()
	{
		App.Start();
		PlayerPrefs.SetString("MasterPilot", "Goose");
		App.Start(App.DataPath);
		App.Run("wait 2");
		Assert.Contains("Free\\nV1.1", App.Screen);
		Assert.Contains("\"Goose\"", App.Screen);
		Assert.Equal(10, cMainLogic.mAirportList.Count);
		Assert.True(cMapsLogic.GetScenePosition(37.6188, -122.375).magnitude < 1);
		App.Run("wait 4");
		Assert.DoesNotContain("Free\\nV1.1", App.Screen);
		Assert.Empty(Engine.Exceptions);
	}
}
