using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' host: prefs in a temporary file, the game's server stand-in on a loopback port with
/// WWW pointed at it, and a fresh game (scene, prefs and the game's singletons) for each test.
/// </summary>
public static class Game
{
	public static WebApplication Server;
	public static string ServerUrl;

	[ModuleInitializer]
	internal static void Init()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId, "prefs.json"));
		Server = GameServerApp.Create("http://127.0.0.1:0");
		Server.StartAsync().Wait();
		ServerUrl = System.Linq.Enumerable.First(Server.Urls);
		Environment.SetEnvironmentVariable("WWW_BASE_URL", ServerUrl);
	}

	/// <summary>An empty scene, no prefs, new singletons: as a first run of a newly installed game.</summary>
	public static void Fresh()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		foreach (Type t in new[] { typeof(UserState), typeof(WorldsManager), typeof(AchievmentsManager), typeof(StoreManager) })
			NewSingleton(t);
		FB.StandInUser = null;
		UnityEngine.Cloud.Analytics.UnityAnalytics.StandInProjectId = null;
		FB.Login("", null);
		Environment.SetEnvironmentVariable("WWW_BASE_URL", ServerUrl);
	}

	/// <summary>The game's own singletons read prefs when built: a later run builds them again.</summary>
	public static void NewSingleton(Type t)
	{
		FieldInfo field = t.GetField("sharedInstance", BindingFlags.Static | BindingFlags.NonPublic);
		field.SetValue(null, Activator.CreateInstance(t, true));
	}

	/// <summary>Steps frames (with real time for the network) until the condition holds; fails after the timeout.</summary>
	public static void StepUntil(Func<bool> condition, float seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			Assert.True(DateTime.Now < end, "timed out");
			Engine.Step();
			Thread.Sleep(2);
		}
	}

	public static void Steps(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Step();
	}

	/// <summary>The first scene, started until game connect and its follow-up calls have been answered.</summary>
	public static GameObject Start()
	{
		GameObject splash = FirstScene.Create(FirstScene.DefaultJson);
		StepUntil(() => Logged("Store Downloaded Succes") && WorldsManager.SharedInstance.Bikes.Count > 1);
		return splash;
	}

	/// <summary>The server stand-in called directly, as another player's device would: its JSON reply.</summary>
	public static LitJson.JsonData Post(string path, string json)
	{
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			return LitJson.JsonMapper.ToObject(http.PostAsync(ServerUrl + path, new System.Net.Http.StringContent(json)).Result.Content.ReadAsStringAsync().Result);
	}

	/// <summary>A scene object under parent (none: a root).</summary>
	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject child = new GameObject(name);
		if (parent != null) child.transform.parent = parent.transform;
		child.SetActive(active);
		return child;
	}

	/// <summary>
	/// The bike prefab that Resources holds under path, registered with the parts the scripts look up:
	/// PlayerController on the root; its UserBike child with rigidbody, SuperBike, SwipeControl,
	/// UserBikeParticles and sounds; its own rider, Character; parts that blink. Its root stands in lane 1.
	/// </summary>
	public static GameObject BikePrefab(string path)
	{
		GameObject root = Child(null, path, false);
		root.transform.position = new Vector3(0, 0, 2.32f);
		GameObject bike = Child(root, "UserBike");
		bike.transform.localPosition = new Vector3(0, 0, 0.23f);
		bike.AddComponent<Rigidbody>().isKinematic = true;
		Child(bike, "Back Shocks");
		Child(bike, "Front Shoks");
		SwipeControl swipe = bike.AddComponent<SwipeControl>();
		swipe.bike = bike;
		swipe.vehicle = bike.AddComponent<SuperBike>();
		swipe.laneSwitchingSound = Child(bike, "LaneSound").AddComponent<AudioSource>();
		swipe.raceEndSound = Child(bike, "EndSound").AddComponent<AudioSource>();
		swipe.mudPatchSound = Child(bike, "MudSound").AddComponent<AudioSource>();
		swipe.Boostparticals = new GameObject[0];
		swipe.bikeLane = 1;
		swipe.dragDistance = 50;
		UserBikeParticles particles = bike.AddComponent<UserBikeParticles>();
		particles.boostFlame = Child(bike, "BoostFlame").AddComponent<ParticleSystem>();
		particles.boostWhiteFlash = Child(bike, "BoostFlash").AddComponent<ParticleSystem>();
		particles.dust = Child(bike, "Dust").AddComponent<ParticleSystem>();
		particles.userControls = swipe;
		PlayerController player = root.AddComponent<PlayerController>();
		player.bike = bike;
		player.swipe = swipe;
		player.staticCharacter = RiderParts(Child(bike, "Character"));
		player.staticBikerMesh = new GameObject[2];
		player.blinkingObjects = new GameObject[7];
		for (int i = 0; i < 7; i++)
			(player.blinkingObjects[i] = Child(root, "Part" + i)).AddComponent<MeshRenderer>();
		player.crashSound = Child(root, "CrashSound").AddComponent<AudioSource>();
		root.AddComponent<SheildController>().blinkingObjects = player.blinkingObjects;
		Engine.RegisterPrefab(path, root);
		return root;
	}

	/// <summary>The rider prefab under path (Female, or a rider bundle's URL), registered: an animator and the meshes that the bike's crash swaps.</summary>
	public static GameObject RiderPrefab(string path = "Female")
	{
		GameObject rider = RiderParts(Child(null, path, false));
		rider.AddComponent<Animator>();
		Engine.RegisterPrefab(path, rider);
		return rider;
	}

	static GameObject RiderParts(GameObject rider)
	{
		Child(rider, "face").AddComponent<SkinnedMeshRenderer>();
		Child(rider, "Male_Biker").AddComponent<SkinnedMeshRenderer>();
		return rider;
	}

	/// <summary>A tk2d button of the scene whose click sends method to target, clicked.</summary>
	public static void Click(Component target, string method)
	{
		tk2dUIItem item = new GameObject(method + "Button").AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target.gameObject;
		item.SendMessageOnClickMethodName = method;
		item.SimulateClick();
	}

	public static bool Logged(string text)
	{
		lock (UnityEngine.Debug.logs) return UnityEngine.Debug.logs.Exists(l => l.Contains(text));
	}
}
