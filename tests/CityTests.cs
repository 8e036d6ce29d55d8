/*
 * Drives the main-menu city map through the in-process player and checks it against the game's
 * singletons: building and reward states taken from the saved cleared stages, camera pan, zoom and
 * turn limits, the banner view, and the day and night lighting. Each test boots a game through
 * Harness.ToMainMenu. ToMainMenuCleared boots on a new folder, edits and saves the user data, then
 * boots again on that folder so the game reads the edited save. World and City are
 * expression-bodied, so each use reads whatever Control_3DWorld.Instance holds at that moment,
 * including after a reboot. Player commands go through Harness.Run as text, and several assertions
 * search the text those commands print.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CityTests
{
	static Control_3DWorld World => Control_3DWorld.Instance;
	/// <summary>
	/// City 0 is the first entry of the world's city list, and the stage and building numbers in
	/// these tests refer to it.
	/// </summary>
	static Control_CityObject City => World.List_CityObjects[0];

	// Boots a game whose level 0 of city 0 is cleared up to the given stage index, as saved.
	static void ToMainMenuCleared(int nStage)
	{
		Harness.ToMainMenu();
		// The value is the index of the last cleared stage, so 4 means stages 0 to 4, five clears
		// in all.
		Document.Instance.UserData.List_ClearCitys[0].List_ClearLevels[0] = nStage;
		Document.Instance.Save();
		// Booting again on Harness.DataDir, the folder the first boot made, loads the save just
		// written instead of a new folder.
		Harness.ToMainMenu(Harness.DataDir);
	}

	[Fact]
	public void ANewGameShowsTheFirstBuildingFencedAndItsInfoIconZoomsToIt()
	{
		Harness.ToMainMenu();
		Control_GroupBuilding first = City.List_GroupBuildings[0];
		// In a new game the first group building is at BuildStart with its fence up, and the
		// screen dump lists its info icon.
		Assert.Equal(eBuilding_State.BuildStart, first.State);
		Assert.NotNull(first.Obj_Fence);
		Assert.Contains("Prefab_BuildingInfo(Clone)", Harness.Run("screen"));

		// The view's move time follows the distance its target moves, so a near building is reached at once.
		Vector3 goal = first.transform.position + first.Icon_Info.movePosOffset;
		// The camera target moves on the ground plane, so the expected goal drops the height;
		// after 0.2 s it must be within 0.01 units of it.
		goal.y = 0;
		Harness.Run("click Prefab_BuildingInfo(Clone)", "wait 0.2");
		Assert.True((goal - World.Camera_Target.transform.position).magnitude < 0.01f);
		Harness.Run("wait 1.3");
		// Once the move ends, the level name is on screen and the map camera has zoomed to size
		// 16.
		Assert.Contains("[Old Town]", Harness.Run("screen"));
		Assert.Equal(16, World.Camera_Map.orthographicSize);
	}

	[Fact]
	public void TheRewardVideoButtonGivesTheNextRewardBuilding()
	{
		ToMainMenuCleared(4);
		// With five clears the pending reward is building Index 2, still hidden until the video is
		// watched.
		Control_RewardBuilding reward = City.List_RewardBuildings.First(b => b.Index == 2);
		Assert.Equal(reward, City.Current_RewardBuilding);
		Assert.False(reward.gameObject.activeSelf);

		// Where gives the screen centre of the 3D reward button, so the tap goes through the
		// player's hit test.
		Vector2 button = Harness.Where("Collider_Reward");
		Harness.Run($"tap {button.x} {button.y}", "wait 0.5");
		Assert.Contains("Watch the reward video", Harness.Run("inspect Text_Desc"));
		Harness.Run("click Button_Yes", "wait 0.5", "click Button_Yes", "wait 0.5");

		// After the video the building is shown and built, index 2 is saved as rewarded, the video
		// quest log reads 1, the city's building count is 2, and no reward building is pending.
		Assert.True(reward.gameObject.activeSelf);
		Assert.Equal(eBuilding_State.Built, reward.State);
		Assert.Contains(2, Document.Instance.UserData.List_ClearCitys[0].List_GetRewardedBuildings);
		Assert.Equal(1, Document.Instance.GetLog(eQuest_Type.ViewRewardVideoCount_WantReward));
		Assert.Equal(2, Document.Instance.DataLog.Get("CreateBuildingCount_0"));
		Assert.NotNull(reward.cloneMaterial);
		Assert.Null(City.Current_RewardBuilding);
	}

	[Fact]
	public void TheMapPansZoomsTurnsShowsTheBannerAndKeepsASnapshot()
	{
		Harness.ToMainMenu();
		// The image shown before the drag; the drag must replace it with a new render.
		Texture snapshot = World.Image_Render.texture;
		Harness.Run("drag 600 1200 440 1200", "wait 0.5");
		Assert.True(World.Camera_Target.transform.position.x > 10);
		Assert.NotEqual(snapshot, World.Image_Render.texture);
		// With the default graphics setting the map is shown as a rendered image and the live map
		// is off; Toggle_Graphic later swaps the two.
		Assert.True(World.Image_Render.gameObject.activeSelf && !World.ActiveMap.activeSelf);

		Harness.Run("pinch 500 1200 300 200", "wait 0.5");
		float zoom = World.Camera_Map.orthographicSize;
		// The size the pinch leaves, kept so the zoom-out below can be checked against it.
		Assert.InRange(zoom, 29, 30);

		// The turn lerps the size over a quarter second; the UI turns on from where it stands.
		Harness.Run("click Button_ZoomIn", "wait 0.1");
		// Sampled 0.1 s into the turn, so it must lie strictly between the starting size and the
		// size reached 0.4 s later.
		float turning = World.Camera_Map.orthographicSize;
		Harness.Run("wait 0.4");
		Assert.True(zoom < turning && turning < World.Camera_Map.orthographicSize);
		// Zoomed in, the map camera fills the viewport; zoomed out it keeps only the top quarter,
		// y from 0.75 to 1.
		Assert.Equal(new Rect(0, 0, 1, 1), World.Camera_Map.rect);
		Harness.Run("orientation LandscapeRight", "wait 1");
		Assert.Equal(DeviceOrientation.LandscapeRight, World.Orientation);
		// In LandscapeRight the UI rotation recorded for the turn ends at 270 degrees, within one
		// degree.
		Assert.Equal(270, World.DataCameraRotation.fromUIz, 1);
		// A DeviceChange made again (as a scene reload would) answers a turn once.
		Object.Destroy(GameObject.Find("DeviceChange"));
		// The wait lets the destroyed object go before the new one is made, so only the new
		// DeviceChange can answer the turn.
		Harness.Run("wait 0.1");
		new GameObject("DeviceChange").AddComponent<DeviceChange>();
		// Logging is turned on so the rotation handler's log line reaches the printed output that
		// the regex counts.
		Debug.unityLogger.logEnabled = true;
		string turned = Harness.Run("wait 0.1", "orientation LandscapeLeft", "wait 1");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(turned, "OnScreenRotationEvent : LandscapeLeft"));
		Harness.Run("click Button_ZoomOut", "wait 0.5");
		Assert.Equal(new Rect(0, 0.75f, 1, 0.25f), World.Camera_Map.rect);
		// Zooming out restores the size the pinch left, to three decimals.
		Assert.Equal(zoom, World.Camera_Map.orthographicSize, 3);

		// The map camera pose before the banner view, which Button_Banner_Back must restore
		// exactly.
		Vector3 pose = World.Camera_Map.transform.position;
		Vector2 banner = Harness.Where("Billboard_Banner");
		Harness.Run($"tap {banner.x} {banner.y}", "wait 1");
		Assert.Contains("Button_Banner_Install", Harness.Run("screen"));
		// In the banner view the map camera sits where Banner_Camera is.
		Assert.Equal(World.Banner_Camera.transform.position, World.Camera_Map.transform.position);
		Harness.Run("click Button_Banner_Back", "wait 1");
		Assert.DoesNotContain("Button_Banner_Install", Harness.Run("screen"));
		Assert.Equal(pose, World.Camera_Map.transform.position);

		Harness.Run("click Toggle_Graphic", "wait 0.5");
		Assert.True(World.ActiveMap.activeSelf && !World.Image_Render.gameObject.activeSelf);

		// A turn during a turn, while the banner view goes back, stops only the first turn.
		Harness.Run($"tap {banner.x} {banner.y}", "wait 1", "click Button_Banner_Back");
		// The handler is called directly, 50 ms apart, so the second turn starts while the first
		// is still running.
		World.OnScreenRotationEvent(DeviceOrientation.LandscapeLeft);
		Harness.Run("wait 0.05");
		World.OnScreenRotationEvent(DeviceOrientation.LandscapeRight);
		Harness.Run("wait 1");
		// After a second the banner process has ended even with the two turns overlapping.
		Assert.False(World.IsBannerProcess);
	}

	// Presses R (a random hour) until the forced light update gives the wanted night flag.
	static void PressRUntil(bool bNight)
	{
		// The i == 0 term forces at least one press even when the flag already matches, so each
		// call runs a new light update; after 200 presses the loop stops whatever the flag is.
		for (int i = 0; i < 200 && (i == 0 || World.isNight != bNight); i++)
		{
			Harness.Run("key R");
		}
	}

	[Fact]
	public void LightsAndTheTowerFollowTheSunForTheHour()
	{
		Harness.ToMainMenu();
		foreach (bool bNight in new[] { true, false })
		{
			PressRUntil(bNight);
			float altitude = World.SunLight.GetSunAltitude();
			Assert.Equal(bNight, altitude < 20 || altitude > 90);
			Assert.All(World.List_Lights, light => Assert.Equal(bNight, light.enabled));
			Assert.Equal(3, World.List_Lights.Count);
			Assert.Equal(bNight, World.Control_SkyTree.IsOn);
			// Lamp tint is warm (210, 176, 116) at night and grey-blue (80, 90, 105) by day.
			Assert.Equal((Color)(bNight ? new Color32(210, 176, 116, 255) : new Color32(80, 90, 105, 255)), World.Material_Lamp.color);
		}

		// The clock shows the hour; the clouds drift.
		float hour = 30 * (System.DateTime.Now.Hour % 12 + System.DateTime.Now.Minute / 60f);
		// At 15:30 the hour value is 30 × (3 + 0.5) = 105, so the hand's z rotation must be 360 −
		// 105 = 255, within one degree.
		Assert.Equal((360 - hour) % 360, GameObject.Find("Obj_Hour").transform.rotation.eulerAngles.z, 1.0);
		// Cloud_0's x before a one-second wait; any drift changes it.
		float cloud = GameObject.Find("Cloud_0").transform.position.x;
		Harness.Run("wait 1");
		Assert.NotEqual(cloud, GameObject.Find("Cloud_0").transform.position.x);
	}

	// Sets the sun to the first morning minute at or above the altitude.
	static void SunAt(float altitude)
	{
		// Sets each minute from midnight in turn and stops once the altitude reaches the target;
		// if none of the first 720 minutes does, the sun is left at 11:59, and if the sun is
		// already high enough, no time is set at all.
		for (int m = 0; m < 720 && World.SunLight.GetSunAltitude() < altitude; m++)
		{
			World.SunLight.SetTime(m / 60, m % 60, 0);
		}
	}

	[Fact]
	public void LampsWindowsAndMusicSwitchBelowTenAndHoldAboveFourteen()
	{
		Harness.ToMainMenu();
		World.isNight = false;
		World.SunLight.SetTime(0, 0, 0);
		// Altitude 9 is below 10, so the update turns night on, with night music (index 2) and the
		// warm lamp.
		SunAt(9);
		World.UpdateLight();
		Assert.True(World.isNight);
		Assert.Equal(2, Manager_Sound.Instance.CurrentBGMIndex);
		Assert.Equal((Color)new Color32(210, 176, 116, 255), World.Material_Lamp.color);

		// With night already on, an update at altitude 15 leaves it on.
		SunAt(15);
		World.UpdateLight();
		Assert.True(World.isNight);

		// Back to midnight so SunAt climbs again from a low sun; otherwise the sun, already above
		// 11, would not move.
		World.SunLight.SetTime(0, 0, 0);
		SunAt(11);
		World.UpdateLight();
		// From night, an update at 11 turns it off, with day music (index 1) and the grey lamp,
		// and a later update at 12 keeps day.
		Assert.False(World.isNight);
		Assert.Equal(1, Manager_Sound.Instance.CurrentBGMIndex);
		Assert.Equal((Color)new Color32(80, 90, 105, 255), World.Material_Lamp.color);

		SunAt(12);
		World.UpdateLight();
		Assert.False(World.isNight);
	}

	[Fact]
	public void BuildingStatesFollowTheClearedStagesOfTheirLevel()
	{
		ToMainMenuCleared(6);
		eBuilding_State[] states = City.List_GroupBuildings.Select(b => b.State).ToArray();
		// Last cleared index 6 gives the four group buildings Built, BuildStart, BuildStart and
		// NotStart; the NotStart one is hidden, and the built one has no fence.
		Assert.Equal(new[] { eBuilding_State.Built, eBuilding_State.BuildStart, eBuilding_State.BuildStart, eBuilding_State.NotStart }, states);
		Assert.False(City.List_GroupBuildings[3].gameObject.activeSelf);
		Assert.NotNull(City.List_GroupBuildings[1].Icon_Info);
		Assert.True(City.List_GroupBuildings[0].Obj_Fence == null);
		Assert.Equal(3, City.Find_NextBuildingStage(0, 6));
		// City 1, not open in this save, draws with the grey-scale shader, while city 0 uses the
		// normal one.
		Assert.Equal("Mobile/DiffuseGrayScale", World.List_CityObjects[1].Mat_SharedMaterial.shader.name);
		Assert.Equal("Mobile/Diffuse", City.Mat_SharedMaterial.shader.name);
	}

	[Fact]
	public void TheNextRewardBuildingNeedsFiveClearsAReadyVideoAndItsBuildingBuilt()
	{
		ToMainMenuCleared(3);
		// With stage index 3 cleared (four clears) no reward building is due, and raising the
		// StageClearCount log to 5 does not change that.
		Assert.Equal(-1, City.Find_NextRewardBuilding());
		Document.Instance.SetLog_Set("StageClearCount", 5);
		Assert.Equal(-1, City.Find_NextRewardBuilding());

		ToMainMenuCleared(4);
		// Index 4, five clears, makes building Index 2 due, but only while the rewarded video is
		// Ready and 2 is not yet in the rewarded list.
		Assert.Equal(2, City.List_RewardBuildings[City.Find_NextRewardBuilding()].Index);
		Admob.Instance.State_Reward = eState_Admob_Reward.NotReady;
		Assert.Equal(-1, City.Find_NextRewardBuilding());
		Admob.Instance.State_Reward = eState_Admob_Reward.Ready;
		Document.Instance.UserData.List_ClearCitys[0].List_GetRewardedBuildings.Add(2);
		// Refresh_RewardBuilding reruns the lookup, and with nothing due the 3D video button is
		// hidden.
		City.Refresh_RewardBuilding();
		Assert.Equal(-1, City.Find_NextRewardBuilding());
		Assert.False(City.Button3D_RewardVideo.activeSelf);
	}

	static void DragMany(int nCount, int nDx)
	{
		for (int i = 0; i < nCount; i++)
		{
			// Each drag is nDx pixels long, centred on x 360 and lasting 0.25 s; nDx 340 runs from
			// 190 to 530, and −340 swaps the ends.
			Harness.Run($"drag {360 - nDx / 2} 1250 {360 + nDx / 2} 1250 0.25");
		}
	}

	[Fact]
	public void PanningStopsAtTheBoundsOfTheOpenCitiesAndZoomStaysInItsLimits()
	{
		Harness.ToMainMenu();
		DragMany(6, 340);
		// Six drags overshoot, so the target stops at the corner of the bounds in each direction.
		Assert.Equal(new Vector3(-50, 0, 50), World.Camera_Target.transform.localPosition);
		DragMany(6, -340);
		Assert.Equal(new Vector3(50, 0, -50), World.Camera_Target.transform.localPosition);

		Document.Instance.UserData.MaxOpenCity = 1;
		// With city 1 open and the cities refreshed, the bounds widen, and the same drags now stop
		// at x 150.
		World.Refresh_CityObject();
		DragMany(10, -340);
		Assert.Equal(new Vector3(150, 0, -50), World.Camera_Target.transform.localPosition);

		Harness.Run("pinch 360 1200 100 600");
		// A pinch one way clamps the map size at 5; the other way clamps Camera_Animation's size
		// at 40.
		Assert.Equal(5, World.Camera_Map.orthographicSize);
		Harness.Run("pinch 360 1200 700 100");
		Assert.Equal(40, World.Camera_Animation.orthographicSize);
	}
}
