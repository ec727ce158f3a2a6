/*
 * Tests the daily bonus timer, the rewarded ad button, analytics start-up and immersive mode on
 * resume, stepping the engine and reading the state the game leaves. The bonus tests seed
 * PlayerPrefs with the last collection time and streak before ServerTimer activates. They then
 * compare fuel in UserState, the saved user_prv_state and the server's login reply. The ad tests
 * pick each ad's outcome through Advertisement.StandInReadyResult and read the private
 * _AdSuccessfullyShown flag by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Cloud.Analytics;
using Xunit;

/// <summary>Daily bonus, rewarded ad, analytics and immersive mode (jobs 17 to 20).</summary>
public class ExtrasTests
{
	// The main menu's daily bonus as the scene has it: countdown text, collect button (a tk2d item
	// sending timestore), popup; day_seq ticked in the inspector. The last bonus taken `ago`.
	static ServerTimer Bonus(TimeSpan ago, int dayStreak)
	{
		Game.Fresh();
		Game.Start();
		// The countdown counters are static, so they are zeroed to avoid carrying over from an
		// earlier test.
		ServerTimer.counthour = ServerTimer.countmin = ServerTimer.countsec = 0;
		// datecheck holds DateTime.ToBinary as a string, set to now minus ago, which is read as
		// the last collection time.
		PlayerPrefs.SetString("datecheck", (DateTime.Now - ago).ToBinary().ToString());
		PlayerPrefs.SetInt("day_chk", dayStreak);
		GameObject go = new GameObject("DailyBonus");
		go.SetActive(false);
		ServerTimer t = go.AddComponent<ServerTimer>();
		t.day_seq = true;
		t.timeText = new GameObject("TimeText");
		t.timertext = t.timeText.AddComponent<tk2dTextMesh>();
		t.butn = new GameObject("CollectButton");
		tk2dUIItem item = t.butn.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = go;
		// A click on the collect button sends timestore to the timer's own object, as in the
		// scene.
		item.SendMessageOnClickMethodName = "timestore";
		t.popup = new GameObject("BonusPopup");
		t.bonustext = t.popup.AddComponent<tk2dTextMesh>();
		t.popup.SetActive(false);
		t.fuelTanks = new GameObject("FuelTanks").AddComponent<tk2dTextMesh>();
		t.fuelTanksBottomTxt = new GameObject("FuelTanksBottom").AddComponent<tk2dTextMesh>();
		go.SetActive(true);
		// Waits for the timer's "old Server Date" log, then two steps so the button or countdown
		// is set before the test reads it.
		Game.StepUntil(() => Game.Logged("old Server Date"));
		Game.Steps(2);
		return t;
	}

	[Fact]
	public void DailyBonus_DayLater_CollectGivesFuelAndStreak_SavesSendsStoresDate_RestartsCountdown()
	{
		// One day and one minute ago is past a full day, so the collect button shows instead of
		// the countdown.
		ServerTimer t = Bonus(new TimeSpan(1, 0, 1, 0), 0);
		string email = "bonus" + Guid.NewGuid().ToString("N") + "@example.com";
		// A server user lets the collect path save fuel to the server, checked below through
		// login.
		UserState.SharedInstance.Data.UserId = Game.Post("/user/signUp", "{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\"}")["user_id"].ToString();
		int fuel = UserState.SharedInstance.Data.Fuel;
		Assert.True(t.butn.activeSelf);
		Assert.False(t.timeText.activeSelf);

		t.butn.GetComponent<tk2dUIItem>().SimulateClick();
		Engine.Step();
		Assert.True(t.popup.activeSelf);
		Assert.Equal("fuel5\nday 1", t.bonustext.text);
		Game.StepUntil(() => Game.Logged("User Achievement Saved Successfully") && t.timertext.text.StartsWith("23:59"));

		// Day 1 of the streak gives the base 5 plus 4 + 1 = 5, so fuel rises by 10 in UserState,
		// the fuel text, the saved state and the server.
		Assert.Equal(fuel + 5 + 5, UserState.SharedInstance.Data.Fuel);
		Assert.Equal(1, PlayerPrefs.GetInt("day_chk"));
		Assert.Equal((fuel + 10).ToString(), t.fuelTanks.text);
		Assert.Equal(fuel + 10, PrefsManager.Load<UserModel>("user_prv_state").Fuel);
		Assert.Equal(fuel + 10, (int)Game.Post("/user/login", "{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\"}")["user_fuel"]);
		// The collect also saves exactly one achievement checkpoint, id 6 at progress 1.
		AchievementCheckpoint daily = Assert.Single(PrefsManager.Load<List<AchievementCheckpoint>>("user_achievments_list"));
		Assert.Equal(6, daily.id);
		Assert.Equal(1, daily.currentProgress);
		Assert.True(DateTime.Now - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("datecheck"))) < TimeSpan.FromMinutes(1));
		Assert.False(t.butn.activeSelf);
		Assert.True(t.timeText.activeSelf);
		// Two seconds on, the bonus popup is expected to be hidden again.
		Engine.Step(2f);
		Assert.False(t.popup.activeSelf);
	}

	[Fact]
	public void DailyBonus_GapOfTwoDays_ResetsTheStreak_OnlyTheBaseFuel()
	{
		// Two days and a minute ago breaks the streak: day_chk goes from 4 to 0, only the base 5
		// fuel is added and no popup shows.
		ServerTimer t = Bonus(new TimeSpan(2, 0, 1, 0), 4);
		int fuel = UserState.SharedInstance.Data.Fuel;
		Assert.True(t.butn.activeSelf);

		t.butn.GetComponent<tk2dUIItem>().SimulateClick();

		Assert.Equal(0, PlayerPrefs.GetInt("day_chk"));
		Assert.Equal(fuel + 5, UserState.SharedInstance.Data.Fuel);
		Assert.False(t.popup.activeSelf);
	}

	[Fact]
	public void DailyBonus_AnHourAfter_CountsDownToTheNextDay_NoButton()
	{
		ServerTimer t = Bonus(new TimeSpan(1, 1, 0), 0);

		// One hour after the last collection leaves 23 hours minus a few seconds, so the text
		// starts "22:5".
		Assert.StartsWith("22:5", t.timertext.text);
		Assert.True(t.timeText.activeSelf);
		Assert.False(t.butn.activeSelf);
	}

	[Fact]
	public void DailyBonus_CountdownStopsAtZero()
	{
		// Five seconds remain, so the text starts "00:00:0". 130 one-second steps must never show
		// a minus sign and must end at zero.
		ServerTimer t = Bonus(new TimeSpan(0, 23, 59, 55), 0);
		Assert.StartsWith("00:00:0", t.timertext.text);

		for (int s = 0; s < 130; s++)
		{
			Engine.Step(1f);
			Assert.DoesNotContain("-", t.timertext.text);
		}
		Assert.Equal("00:00:00", t.timertext.text);
	}

	[Fact]
	public void DailyBonus_StreakFuel_FiveToTenForDaysOneToSix_ThenFromDayOneAgain()
	{
		ServerTimer t = Bonus(new TimeSpan(1, 0, 1, 0), 0);
		for (int day = 1; day <= 8; day++)
		{
			// The streak runs 1 to 6 and then starts again: day 7 gives (6 % 6) + 1 = 1 and day 8
			// gives 2. Beyond the base 5, the bonus is 4 + streak, so 5 to 10.
			int fuel = UserState.SharedInstance.Data.Fuel, streak = (day - 1) % 6 + 1;
			// timestore is sent directly, once per loop, without waiting for a day to pass.
			t.SendMessage("timestore");
			Assert.Equal(streak, PlayerPrefs.GetInt("day_chk"));
			Assert.Equal(fuel + 5 + 4 + streak, UserState.SharedInstance.Data.Fuel);
			Assert.Equal(fuel + 5 + 4 + streak, PrefsManager.Load<UserModel>("user_prv_state").Fuel);
		}
	}

	// The rewarded ad button as the scene has it: inspector game id, a tk2d item sending Reward.
	static UnityAdsRewardedButton AdButton(ShowResult? ready)
	{
		Game.Fresh();
		Advertisement.StandInReadyResult = ready;
		GameObject go = new GameObject("RewardButton");
		go.SetActive(false);
		UnityAdsRewardedButton button = go.AddComponent<UnityAdsRewardedButton>();
		// gameID is private and set before activation, so start-up can hand "game-77" to
		// Advertisement, as the next test checks.
		typeof(UnityAdsRewardedButton).GetField("gameID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, "game-77");
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = go;
		item.SendMessageOnClickMethodName = "Reward";
		go.SetActive(true);
		Engine.Step();
		return button;
	}

	static bool Rewarded(UnityAdsRewardedButton button)
	{
		return (bool)typeof(UnityAdsRewardedButton).GetField("_AdSuccessfullyShown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button);
	}

	[Fact]
	public void RewardedAd_FinishedAd_SetsReward_TimePausedWhileShowing_ThenRestored()
	{
		UnityAdsRewardedButton button = AdButton(ShowResult.Finished);
		Assert.Equal("game-77", Advertisement.StandInGameId);
		// 0.5 instead of 1 shows that the earlier time scale is restored after the ad, not a fixed
		// value.
		Time.timeScale = 0.5f;

		button.GetComponent<tk2dUIItem>().SimulateClick();
		Game.Steps(3);
		Assert.True(Advertisement.isShowing);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Rewarded(button));

		// The ad is ended by hand. Only then is the Finished result expected to set the reward
		// flag.
		Advertisement.StandInEndAd();
		Engine.Step();
		Assert.True(Rewarded(button));
		Assert.Equal(0.5f, Time.timeScale);
	}

	/// <summary>
	/// Shows one ad with the given result, ends it and steps once, then returns the flag.
	/// </summary>
	static bool Watch(UnityAdsRewardedButton button, ShowResult? ready)
	{
		Advertisement.StandInReadyResult = ready;
		button.SendMessage("Reward");
		Advertisement.StandInEndAd();
		Engine.Step();
		return Rewarded(button);
	}

	[Fact]
	public void RewardedAd_SkippedOrFailedClearsReward_NoAdReadyShowsNothing()
	{
		UnityAdsRewardedButton button = AdButton(null);
		Assert.True(Watch(button, ShowResult.Finished));
		// A Skipped or Failed result is expected to clear the flag set by the Finished ad before
		// it.
		Assert.False(Watch(button, ShowResult.Skipped));
		Assert.True(Watch(button, ShowResult.Finished));
		Assert.False(Watch(button, ShowResult.Failed));
		Assert.True(Watch(button, ShowResult.Finished));

		// With no ad ready, Reward is expected to show nothing and leave the time scale at 1. The
		// flag keeps the true from the last finished ad.
		Advertisement.StandInReadyResult = null;
		button.SendMessage("Reward");
		Assert.False(Advertisement.isShowing);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Rewarded(button));
	}

	[Fact]
	public void Analytics_StartedByItsObject_ScreenEventArrivesWithNameAndData()
	{
		Game.Fresh();
		Game.Start();
		// Cleared first so the analytics component's start-up is what sets the project id and the
		// only event.
		UnityAnalytics.StandInProjectId = null;
		UnityAnalytics.StandInEvents.Clear();
		new GameObject("Analytics").AddComponent<unityAnalyticsIntegretion>();
		Engine.Step();
		Assert.Equal("YOUR_UNITY_ANALYTICS_PROJECT_ID", UnityAnalytics.StandInProjectId);

		GameObject go = new GameObject("QuickSelectionBike");
		go.SetActive(false);
		QuickSelectionBike quick = go.AddComponent<QuickSelectionBike>();
		quick.quickInfo = new GameObject("QuickInfo");
		BikeModel bike = WorldsManager.SharedInstance.Bikes[1];
		quick.OnDownloadSuccess(bike, 1);

		UnityAnalytics.StandInEvent e = Assert.Single(UnityAnalytics.StandInEvents);
		Assert.Equal("BikeDownloaded", e.Name);
		// The event data key is "bike _id", exactly as written, holding the downloaded bike's id.
		Assert.Equal(new Dictionary<string, object> { { "bike _id", bike.Id } }, e.Data);
	}

	[Fact]
	public void ImmersiveMode_OffAndroid_OnStartAndResume_AsksNoJava()
	{
		Game.Fresh();
		Game.Start();
		// Sends a resume to the managers object. Off Android, no Java call is expected.
		GameObject.Find("MainGameManagers").SendMessage("OnApplicationPause", false);
		Assert.Empty(AndroidJavaObject.calls);
	}
}
