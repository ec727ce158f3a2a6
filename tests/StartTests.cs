/*
 * Drives the game's start sequence through the Game and Engine harness. Each test clears
 * everything with Game.Fresh and builds the splash scene. It then steps the engine until a
 * condition or log line shows up, and asserts on the singletons, the prefs and the loaded level.
 * Restart keeps the prefs, so the next start takes the later-run path instead of the first-run
 * one. One test sets WWW_BASE_URL to a closed local port to force the offline path.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Job 1 (the start: first run, later run, game connect, pending scores, offline) and job 2 (the splash bike pick).</summary>
public class StartTests
{
	/// <summary>A later run: the scene and the game's singletons are built again; the prefs stay.</summary>
	static void Restart()
	{
		// Only the scene and the four singletons are rebuilt. The prefs written by the earlier
		// start survive, which is what makes the next start a later run.
		Engine.Reset();
		foreach (Type t in new[] { typeof(UserState), typeof(WorldsManager), typeof(AchievmentsManager), typeof(StoreManager) })
			Game.NewSingleton(t);
	}

	/// <summary>
	/// On a first run the coins, worlds 1 and 2, bikes "1" to "3", the two characters and
	/// achievements revision 1 all come from the default data. Waiting for world 2's UI asset means
	/// game connect and the world fetch have both been logged.
	/// </summary>
	[Fact]
	public void FirstRun_FillsFromDefaultData_StartsAnalytics_GameConnectSyncsCatalogue_DownloadsWorldUi()
	{
		Game.Fresh();
		Game.Start();
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsWorldUIAssetDownloaded(2));

		Assert.True(Game.Logged("InitAllManagersFromJson"));
		Assert.Equal(1, PlayerPrefs.GetInt("is_first_time"));
		Assert.Equal(1000, UserState.SharedInstance.Data.Coins);
		Assert.Equal(new[] { 1, 2 }, WorldsManager.SharedInstance.Worlds.ConvertAll(w => w.WorldId));
		Assert.Equal(new[] { "1", "2", "3" }, WorldsManager.SharedInstance.Bikes.ConvertAll(b => b.Id));
		Assert.Equal(2, WorldsManager.SharedInstance.characters.Count);
		Assert.Equal(1, AchievmentsManager.SharedInstance.AchievmentsRevision);
		Assert.Equal("YOUR_UNITY_ANALYTICS_PROJECT_ID", UnityEngine.Cloud.Analytics.UnityAnalytics.StandInProjectId);
		Assert.True(Game.Logged("https://game-server.example/gameConnect") && Game.Logged("https://game-server.example/getworlds"));
	}

	[Fact]
	public void WorldUiDownloadOfTheLastPendingWorldFails_IsAskedOnce()
	{
		Game.Fresh();
		Game.Start();
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsWorldUIAssetDownloaded(2));
		string third = "{\"world_id\":3,\"active\":true,\"world_revision\":1,\"world_required_gold\":1,\"world_required_silver\":1,\"is_night\":false,\"world_name\":\"W3\","
			+ "\"world_url_and\":\"\",\"world_url_ios\":\"\",\"world_asset_version\":1,\"world_meta_url_and\":\"https://game-server.example/missing/world3_ui\",\"world_meta_url_ios\":\"\",\"world_levels\":[]}";

		// Feeds a success for request 2 straight in, as if the server had returned world 3 at
		// catalogue revision 2. That makes the start code fetch world 3's UI from a URL that
		// fails.
		MainGameManagers.SharedInstance.NetworkCallSuccess(2, LitJson.JsonMapper.ToObject("{\"worlds\":[" + third + "],\"all_worlds_revision\":2,\"status_code\":200}"));
		Game.StepUntil(() => MainGameManagers.SharedInstance.infotext.text == "DOWNLOAD FAILER");
		// Steps about 200 more frames with short sleeps after the failure text, so any repeat has
		// time to happen before the single-log check.
		for (int i = 0; i < 200; i++) { Engine.Step(); System.Threading.Thread.Sleep(5); }

		lock (Debug.logs) Assert.Single(Debug.logs.FindAll(l => l == "3 : WASSUP : 2"));
		Assert.False(MainGameManagers.SharedInstance.IsWorldUIAssetDownloaded(3));
	}

	[Fact]
	public void LaterRun_LoadsLocally_AndGameConnectWithoutNewWorldsAsksNoWorlds()
	{
		Game.Fresh();
		Game.Start();
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsWorldUIAssetDownloaded(2));
		Restart();

		// The prefs from the first run make this start load locally. With no new worlds, no "World
		// Count" line is logged.
		Game.Start();

		Assert.True(Game.Logged("InitAllManagerLocally"));
		Assert.False(Game.Logged("World Count"));
		Assert.Equal(2, WorldsManager.SharedInstance.Worlds.Count);
		Assert.Equal(1000, UserState.SharedInstance.Data.Coins);
	}

	[Fact]
	public void PendingBestScoresOfEachUnlockedWorld_ArePostedAndMarkedPosted()
	{
		Game.Fresh();
		Game.Start();
		// Signs up a user on the server so scores can be posted under its id. totalWords 2 counts
		// both worlds as unlocked.
		UserState.SharedInstance.Data.UserId = (string)Game.Post("/user/signUp", "{\"user_email\":\"pending@example.com\",\"user_password\":\"secret1\"}")["user_id"];
		UserState.SharedInstance.Data.totalWords = 2;
		UserState.SharedInstance.SaveUser();
		PrefsManager.Save("W1L2", new LevelBestScore { score = 47.5, shouldPost = true });
		PrefsManager.Save("W2L1", new LevelBestScore { score = 52.25, shouldPost = true });
		Restart();

		// Creating the first scene directly runs the start path, which posts every best score
		// flagged shouldPost.
		FirstScene.Create(FirstScene.DefaultJson);
		Game.StepUntil(() => Game.Logged("pending score is updated on server"));

		Assert.False(PrefsManager.Load<LevelBestScore>("W1L2").shouldPost);
		Assert.Equal(47.5, PrefsManager.Load<LevelBestScore>("W1L2").score);
		Assert.False(PrefsManager.Load<LevelBestScore>("W2L1").shouldPost);
		// Reads world 2's score back from the server and compares it to 3 decimal places.
		Assert.Equal(52.25, (double)Game.Post("/getlevelScore?world_id=2&user_id=" + UserState.SharedInstance.Data.UserId, "")["user_score"][0], 3);
	}

	[Fact]
	public void UnreachableServer_ShowsNoInternetPopup_AndGoesOnOffline()
	{
		Game.Fresh();
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");
		GameObject splash = FirstScene.Create(FirstScene.DefaultJson);
		MainGameManagers main = MainGameManagers.SharedInstance;

		// The popup appears once the server can't be reached. A splash click still loads MainMenu,
		// with one world present.
		Game.StepUntil(() => main.infoPopup.activeSelf);
		splash.GetComponent<tk2dUIItem>().SimulateClick();

		Assert.StartsWith("NO INTERNET CONNECTION", main.infotext.text);
		Assert.Single(WorldsManager.SharedInstance.Worlds);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SplashClick_LoadsMainMenu_RefusedInLevelEditorMode()
	{
		Game.Fresh();
		GameObject splash = Game.Start();
		// With LEVEL_EDITOR set, the click loads nothing and the level name stays empty.
		GameManager.instance.LEVEL_EDITOR = true;
		splash.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal("", Application.loadedLevelName);

		GameManager.instance.LEVEL_EDITOR = false;
		splash.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	/// <summary>
	/// Each row pairs a button name with the physics and bike its pick should set. boostTime is 2
	/// for every tier.
	/// </summary>
	[Theory]
	[InlineData("low", 0.7f, 15f, 3f, BIKE_TYPE.Bike1)]
	[InlineData("medium", 1.2f, 20f, 4f, BIKE_TYPE.Bike2)]
	[InlineData("high", 1.6f, 25f, 5f, BIKE_TYPE.Bike3)]
	public void SplashBikePick_SetsTierPhysics_HidesButtons_LoadsRace(string tier, float accel, float topVelocity, float steering, BIKE_TYPE bike)
	{
		Game.Fresh();
		Game.Start();
		GameObject pick = new GameObject("SplashScript");
		// Built inactive so the three button fields are set before the component wakes. Activating
		// it and stepping one frame starts it with those buttons.
		pick.SetActive(false);
		SplashScript script = pick.AddComponent<SplashScript>();
		script.tkLowBike = new GameObject("low");
		script.tkMediumBike = new GameObject("medium");
		script.tkHighBike = new GameObject("high");
		foreach (GameObject b in new[] { script.tkLowBike, script.tkMediumBike, script.tkHighBike }) b.AddComponent<tk2dButton>();
		pick.SetActive(true);
		Game.Steps(1);

		GameObject.Find(tier).GetComponent<tk2dButton>().SimulateClick();

		GameManager game = GameManager.instance;
		Assert.Equal(new[] { accel, topVelocity, steering, 2f }, new[] { game.accel, game.topVelocity, game.steeringSpeed, game.boostTime });
		Assert.Equal(bike, game.GetBikeSelection());
		Assert.False(script.tkLowBike.activeSelf || script.tkMediumBike.activeSelf || script.tkHighBike.activeSelf);
		Assert.Equal("W1L1N", Application.loadedLevelName);
	}
}
