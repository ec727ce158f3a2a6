/*
 * Checks the game's data model without a running scene: catalogue merges in WorldsManager, a
 * UserModel built from login JSON, score parsing, achievement progress and PrefsManager
 * persistence. Each test starts from Game.Fresh, so prefs and the shared managers begin empty,
 * then feeds hand-built JSON and asserts on the singletons and on saved prefs. World and Bike
 * build minimal catalogue entries in which only the id, revision and asset version vary, because
 * those are the fields the merge rules compare.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The rules the start rests on: merging the catalogues, the user from the server, achievement progress, saved prefs.</summary>
public class ModelTests
{
	/// <summary>
	/// Resets the game, then adds a MainGameManagers component, which holds the download flags the
	/// catalogue tests set and read. Some tests ignore the returned component and rely only on the
	/// reset and on the component being present.
	/// </summary>
	static MainGameManagers Managers()
	{
		Game.Fresh();
		return new GameObject("MainGameManagers").AddComponent<MainGameManagers>();
	}

	/// <summary>
	/// Builds JSON for one active world with empty URLs and no levels. The literal [] of
	/// world_levels is the only [] in the string, so a caller can Replace it with a level array.
	/// </summary>
	static string World(int id, int revision, int assetVersion)
	{
		return "{\"world_id\":" + id + ",\"active\":true,\"world_revision\":" + revision + ",\"world_required_gold\":1,\"world_required_silver\":1,\"is_night\":false,"
			+ "\"world_name\":\"W" + id + "\",\"world_url_and\":\"\",\"world_url_ios\":\"\",\"world_asset_version\":" + assetVersion + ","
			+ "\"world_meta_url_and\":\"\",\"world_meta_url_ios\":\"\",\"world_levels\":[]}";
	}

	/// <summary>
	/// Builds JSON for one bike with every min stat at 1, every max stat at 2 and all prices at 0.
	/// </summary>
	static string Bike(string id, int assetVersion)
	{
		return "{\"bike_id\":\"" + id + "\",\"bike_slots\":1,\"bike_name\":\"B" + id + "\",\"bike_assets_url_and\":\"\",\"bike_assets_url_ios\":\"\",\"bike_asset_version\":" + assetVersion + ","
			+ "\"bike_type\":\"type1\",\"bike_speed_min\":1,\"bike_boost_time_min\":1,\"bike_switch_speed_min\":1,\"bike_acceleration_min\":1,\"bike_speed_max\":2,"
			+ "\"bike_boost_time_max\":2,\"bike_switch_speed_max\":2,\"bike_acceleration_max\":2,\"bike_sell_price\":0,\"bike_price_coins\":0,\"bike_price_bucks\":0,"
			+ "\"bike_sale_percentage\":0,\"bike_meta_assets_url_and\":\"\",\"bike_meta_assets_url_ios\":\"\"}";
	}

	[Fact]
	public void PopulateWorlds_MergesById_FlagsNewerVersions_SortsById()
	{
		// The first catalogue lists world 2 before world 1. Both worlds then get both download
		// flags, so the second catalogue can show which flag each kind of change clears.
		MainGameManagers main = Managers();
		WorldsManager worlds = WorldsManager.SharedInstance;
		worlds.PopulateWorlds(JsonMapper.ToObject("{\"worlds\":[" + World(2, 1, 1) + "," + World(1, 1, 1) + "],\"all_worlds_revision\":1}"));
		main.SetWorldDownloaded(1);
		main.SetWorldUIAssetDownloaded(1);
		main.SetWorldDownloaded(2);
		main.SetWorldUIAssetDownloaded(2);

		// World 1 gets a newer revision, world 2 a newer asset version, and world 3 is new.
		worlds.PopulateWorlds(JsonMapper.ToObject("{\"worlds\":[" + World(1, 2, 1) + "," + World(2, 1, 2) + "," + World(3, 1, 1) + "],\"all_worlds_revision\":2}"));

		// The merge sorts by id and adopts world 1's revision 2. The newer revision clears only
		// world 1's UI-asset flag, and the newer asset version clears only world 2's downloaded
		// flag.
		Assert.Equal(new[] { 1, 2, 3 }, worlds.Worlds.ConvertAll(w => w.WorldId));
		Assert.Equal(2, worlds.Worlds[0].WorldRevision);
		Assert.True(main.IsWorldDownloaded(1));
		Assert.False(main.IsWorldUIAssetDownloaded(1));
		Assert.False(main.IsWorldDownloaded(2));
		Assert.True(main.IsWorldUIAssetDownloaded(2));
	}

	[Fact]
	public void PopulateWorlds_AfterInitWithNothingSaved_KeepsTheLevelsBestScores()
	{
		Managers();
		WorldsManager worlds = WorldsManager.SharedInstance;
		// Init runs with nothing saved. The catalogue then gives one level with place times of 40,
		// 45 and 50, and the current level gets a best time of 38.5.
		worlds.Init();
		string levels = "[{\"level_id\":1,\"level_name\":\"L1\",\"level_first_position_time\":40,\"level_second_position_time\":45,\"level_third_position_time\":50}]";
		worlds.PopulateWorlds(JsonMapper.ToObject("{\"worlds\":[" + World(1, 1, 1).Replace("[]", levels) + "],\"all_worlds_revision\":1}"));
		worlds.UpdateCurrentLevelScore(38.5);

		// A newer revision of the same world must keep the 38.5 best time. A second Init must also
		// return it, so the value survives the rebuild from prefs.
		worlds.PopulateWorlds(JsonMapper.ToObject("{\"worlds\":[" + World(1, 2, 1).Replace("[]", levels) + "],\"all_worlds_revision\":2}"));

		Assert.Equal(38.5, worlds.CurrentLevel.BestScore);
		worlds.Init();
		Assert.Equal(38.5, worlds.CurrentLevel.BestScore);
	}

	[Fact]
	public void PopulateBikes_ReplacesById_FlagsNewerAsset_SortsById()
	{
		MainGameManagers main = Managers();
		WorldsManager worlds = WorldsManager.SharedInstance;
		// Bike 2 is marked downloaded. The second list then raises bike 2's asset to version 2,
		// adds bike 3 and leaves out bike 1.
		worlds.PopulateBikes(JsonMapper.ToObject("{\"bikes\":[" + Bike("2", 1) + "," + Bike("1", 1) + "],\"bike_revision\":1}"));
		main.SetBikeDownloaded("2");

		worlds.PopulateBikes(JsonMapper.ToObject("{\"bikes\":[" + Bike("2", 2) + "," + Bike("3", 1) + "],\"bike_revision\":2}"));

		// Bike 1 stays in the list, so the merge replaces entries by id and does not drop bikes
		// missing from the update. The newer asset clears bike 2's downloaded flag, and
		// bike_revision 2 is written to prefs.
		Assert.Equal(new[] { "1", "2", "3" }, worlds.Bikes.ConvertAll(b => b.Id));
		Assert.Equal(2, worlds.Bikes[1].BikeAssetVersion);
		Assert.False(main.IsBikeDownloaded("2"));
		Assert.Equal(2, PlayerPrefs.GetInt("bike_revision"));
	}

	[Fact]
	public void UserModel_FromLoginJson_ReadsAchievementsByKey_SavesWorldOneScores()
	{
		Managers();
		UserModel user = new UserModel(JsonMapper.ToObject("{\"user_fuel\":3,\"user_nos\":1,\"user_coins\":50,\"fb_id\":\"\",\"user_id\":\"u1\",\"user_bucks\":0,"
			+ "\"user_email\":\"a@b.c\",\"user_shields\":2,\"user_name\":\"Ann\",\"user_revision\":4,\"user_is_active\":true,\"user_bike_space\":3,"
			+ "\"user_unlocked_worlds\":2,\"user_unlocked_levels\":3,\"achivement_state\":\"\",\"user_bikes\":[],"
			+ "\"user_achivements\":{\"2\":7,\"1\":5},\"user_score\":{\"1\":[41.5,52.25]}}"));

		// The JSON gives achievement key 2 before key 1, but the expected list 5, 7 is the values
		// in key order. world 1's user_score array is saved per level as W1L1 and W1L2, and with
		// only two entries no W1L3 exists.
		Assert.Equal(new List<int> { 5, 7 }, user.AchievementsList);
		Assert.Equal(50, user.Coins);
		Assert.Equal(41.5, PrefsManager.Load<LevelBestScore>("W1L1").score);
		Assert.Equal(52.25, PrefsManager.Load<LevelBestScore>("W1L2").score);
		Assert.Null(PrefsManager.Load<LevelBestScore>("W1L3"));
	}

	[Fact]
	public void WholeNumberScoresFromTheServer_AreReadAsDoubles()
	{
		Managers();
		// Scores can arrive as whole JSON numbers such as 45 or 40. The test checks that both the
		// QuickDownloadManager reply and LevelScoreModel read them into double score fields.
		WorldsManager.SharedInstance.PopulateWorlds(JsonMapper.ToObject("{\"worlds\":[" + World(1, 1, 1) + "],\"all_worlds_revision\":1}"));

		new GameObject("QuickDownloadManager").AddComponent<QuickDownloadManager>()
			.NetworkCallSuccess(3, JsonMapper.ToObject("{\"status_code\":200,\"message\":\"ok\",\"user_score\":[45,52.5]}"));

		Assert.Equal(45, PrefsManager.Load<LevelBestScore>("W1L1").score);
		Assert.Equal(52.5, PrefsManager.Load<LevelBestScore>("W1L2").score);
		Assert.Equal(40, new LevelScoreModel(JsonMapper.ToObject("{\"user_score\":40,\"user_name\":\"Ann\"}")).score);
	}

	[Fact]
	public void Achievements_UnknownTypeIgnored_IncrementsAndAdds_JsonState()
	{
		Managers();
		AchievmentsManager achievements = AchievmentsManager.SharedInstance;
		// The achievement catalogue is the one FirstScene.DefaultJson carries.
		achievements.PopulateAchievments(JsonMapper.ToObject(FirstScene.DefaultJson)["achievement"]);

		// Long Jump is reported twice and Earned Cash once with 50. The unknown name must add
		// nothing, so the state lists exactly two entries, ids 1 and 8, with progress 2 and 50.
		achievements.UpdateUserAchievement("Long Jump");
		achievements.UpdateUserAchievement("Long Jump");
		achievements.UpdateUserAchievement("no such achievement");
		achievements.UpdateUserAchievement("Earned Cash", 50);

		JsonData state = JsonMapper.ToObject(achievements.GetUserAchievementsAsJsonString())["achivement_state"];
		Assert.Equal(2, state.Count);
		Assert.Equal(1, (int)state[0]["id"]);
		Assert.Equal(2, (int)state[0]["currentProgress"]);
		Assert.Equal(8, (int)state[1]["id"]);
		Assert.Equal(50, (int)state[1]["currentProgress"]);
	}

	[Fact]
	public void PrefsManager_RoundTripsThroughPlayerPrefs()
	{
		Game.Fresh();
		// A score is saved under W2L3 and loaded back through PlayerPrefs. A key that was never
		// saved loads as null, not as a default object.
		PrefsManager.Save("W2L3", new LevelBestScore { score = 61.5, shouldPost = true, tag = "3" });

		LevelBestScore loaded = PrefsManager.Load<LevelBestScore>("W2L3");

		Assert.True(PlayerPrefs.HasKey("W2L3"));
		Assert.Equal(61.5, loaded.score);
		Assert.True(loaded.shouldPost);
		Assert.Null(PrefsManager.Load<LevelBestScore>("W2L4"));
	}
}
