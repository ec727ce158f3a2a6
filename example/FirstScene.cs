/*
 * Creates the first scene's objects in order: GameManager with its managers and Facebook
 * component, a tk2dCamera and an analytics object, MainGameManagers with its popups, texts and
 * layouts, and the splash. It returns the splash so the caller can click it. DefaultJson supplies
 * the data handed to MainGameManagers.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part of the first scene: its objects, as the scene would create them. Each object is
/// built inactive, given its inspector fields, then activated, as the engine loads a scene.
/// </summary>
public static class FirstScene
{
	public static string DefaultJson
	{
		// Read again on each get; a missing file makes File.ReadAllText throw.
		get { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "default.json")); }
	}

	public static GameObject Create(string defaultJson)
	{
		GameObject game = new GameObject("GameManager");
		// Kept inactive so its components wake only after LEVEL_EDITOR is set.
		game.SetActive(false);
		game.AddComponent<AudioSource>();
		game.AddComponent<GameManager>().LEVEL_EDITOR = false;
		game.AddComponent<RaceManager>();
		game.AddComponent<QuickDownloadManager>();
		game.AddComponent<FBWrapper>();
		game.SetActive(true);

		new GameObject("tk2dCamera").AddComponent<AudioSource>();
		new GameObject("UnityAnalytics").AddComponent<unityAnalyticsIntegretion>();

		GameObject managers = new GameObject("MainGameManagers");
		managers.SetActive(false);
		MainGameManagers main = managers.AddComponent<MainGameManagers>();
		// Set while the object is inactive, so it is there when MainGameManagers wakes.
		main.defaultJson = defaultJson;
		main.AudioListnerObj = managers.AddComponent<AudioListener>();
		main.infoPopup = Child(managers, "InfoPopup");
		main.infotext = Child(main.infoPopup, "InfoText").AddComponent<tk2dTextMesh>();
		main.facebookPopup = Child(managers, "FacebookPopup");
		main.loadingPopUp = Child(managers, "LoadingPopUp");
		main.username = Child(managers, "UserName").AddComponent<tk2dTextMesh>();
		main.signInButton = Child(managers, "SignInButton");
		main.OnlineShoppingCam = Child(managers, "OnlineShoppingCam");
		main.onlineShoppingLayout = Child(managers, "OnlineShoppingLayout");
		main.AchievementsLauout = Child(managers, "AchievementsLayout");
		managers.SetActive(true);

		GameObject splash = new GameObject("Splash");
		splash.AddComponent<SplashScreen>();
		tk2dUIItem click = splash.AddComponent<tk2dUIItem>();
		// The click message goes to the splash object, which holds SplashScreen.
		click.sendMessageTarget = splash;
		click.SendMessageOnClickMethodName = "OnSplashClicked";
		return splash;
	}

	/// <summary>
	/// Each child starts inactive under its parent, so popups and layouts stay hidden until shown.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.SetActive(false);
		return child;
	}
}
