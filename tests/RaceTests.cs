using System;
using System.Net.Http;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The race (job 11), its result (job 12) and achievements (job 13), on the race scene's objects
/// made as W1L1N would hold them. The bike prefab's content (its parts' names, the lane offset of
/// its parent) is made up here; the track is not, so a ray down hits nothing and the bike never
/// lands unless a test takes the physics' part (SuperBike off, oneGrounded set).
/// </summary>
public class RaceTests
{
	class Scene
	{
		public HUDController hud;
		public VehicleManager vehicles;
		public GameObject animatedCam, root, userBike, camera;
		public SwipeControl swipe;
		public SuperBike vehicle;
		public PlayerController player;
		public StartLights lights;
		public GameObject[] blinking = new GameObject[7];
	}

	static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Shown(string name, GameObject parent = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static T With<T>(GameObject parent, string name) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	static BaseRace New(string kind, params object[] args)
	{
		return (BaseRace)Activator.CreateInstance(typeof(BaseRace).Assembly.GetType(kind), args);
	}

	static BaseRace Single() { return New("SinglePlayRace", UserState.SharedInstance.SelectedBike, "type1"); }

	static JsonData Call(string path, string json = null)
	{
		using (HttpClient http = new HttpClient())
		{
			HttpResponseMessage reply = json == null ? http.GetAsync(Game.ServerUrl + path).Result
				: http.PostAsync(Game.ServerUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
			return JsonMapper.ToObject(reply.Content.ReadAsStringAsync().Result);
		}
	}

	/// <summary>A user made on the server; the game takes it as signed in.</summary>
	static string SignUp(string email)
	{
		string id = (string)Call("/user/signUp", "{\"user_email\":\"" + email + "\",\"user_password\":\"pw\",\"user_name\":\"" + email + "\"}")["user_id"];
		UserState.SharedInstance.Data.UserId = id;
		UserState.SharedInstance.Data.UserName = email;
		return id;
	}

	static JsonData Login(string email) { return Call("/user/login", "{\"user_email\":\"" + email + "\",\"user_password\":\"pw\"}"); }

	/// <summary>The first scene started (game connect answered), then W1L1N loaded with its objects.</summary>
	static Scene Race(int level = 1)
	{
		Game.Fresh();
		Game.Start();
		UserState.SharedInstance.SelectedBike = UserState.SharedInstance.Data.Bikes[0];
		WorldsManager.SharedInstance.CurrentWorldNo = 1;
		WorldsManager.SharedInstance.CurrentLevelNo = level;
		Application.LoadLevel("W1L1N");
		Game.Steps(1);
		GameManager.instance.raceManager.InitilializeRace(Single(), Constants.MultiplayerMode.Single);

		Scene s = new Scene();
		s.camera = Obj("Main Camera");
		s.camera.AddComponent<Camera>();
		MyCamera follow = s.camera.AddComponent<MyCamera>();
		follow.from = Obj("From");
		follow.to = Obj("To");
		follow.crashBlood = Obj("CrashBlood");
		GameObject hud = Obj("HUD");
		s.hud = hud.AddComponent<HUDController>();
		s.hud.highJumpAudio = With<AudioSource>(hud, "HighJump");
		s.hud.distanceJumpAudio = With<AudioSource>(hud, "DistanceJump");
		s.hud.airTimeText = With<tk2dTextMesh>(hud, "AirTime");
		s.hud.highJumpText = With<tk2dTextMesh>(hud, "HighJumpText");
		s.hud.distanceJumpText = With<tk2dTextMesh>(hud, "DistanceJumpText");
		s.hud.shieldTime = 1;
		ChallengeRaceEndUI end = s.hud.challengeRaceEndUI = With<ChallengeRaceEndUI>(hud, "ChallengeEnd");
		end.PlayerName = With<tk2dTextMesh>(hud, "PlayerName");
		end.Status = With<tk2dTextMesh>(hud, "Status");
		end.Time = With<tk2dTextMesh>(hud, "Time");
		end.PlayerAward = With<tk2dTextMesh>(hud, "Award");
		foreach (string button in new[] { "Up", "Down", "NosButton" })
			Obj(button).AddComponent<GUITexture>();
		Obj("PathPointer");
		s.lights = Shown("StartLights").AddComponent<StartLights>();
		s.lights.red = new Texture2D(1, 1);
		s.lights.blue = new Texture2D(1, 1);
		s.lights.green = new Texture2D(1, 1);

		s.animatedCam = Obj("AnimatedCamera");
		s.animatedCam.AddComponent<Animation>();
		s.animatedCam.AddComponent<StartAnimetedCamera>();
		gamePlayEvents events = Obj("GamePlayEvents").AddComponent<gamePlayEvents>();
		events.nos_Button = With<tk2dButton>(events.gameObject, "Nos");
		events._mainCam = s.camera;
		events.mainCamera = s.camera.GetComponent<Camera>();
		events._animatedCam = s.animatedCam;
		events.AnimatedCamCollider = Obj("AnimatedCamCollider");
		events.Hud = s.hud;
		events.GroundDustPrefab = Obj("GroundDust");
		With<ParticleSystem>(events.GroundDustPrefab, "Particles");
		events.CrashPrefab = Obj("Crash");
		events.GoundHit = Obj("GroundHit");
		events.MudParticle = Obj("Mud");
		events.BikeSpawn = Obj("BikeSpawn");
		s.vehicles = Obj("VehicleManager").AddComponent<VehicleManager>();
		s.vehicles.animatedCam = s.animatedCam.animation;
		s.vehicles.StartLevelGui = Obj("StartLevelGui");

		// The player's bike as VehicleManager spawns it: lane 1 is at z 2.55, local z 0.23.
		s.root = Obj("PlayerBike1");
		s.root.transform.position = new Vector3(0, 0, 2.32f);
		s.userBike = Obj("UserBike", s.root);
		s.userBike.transform.localPosition = new Vector3(0, 0, 0.23f);
		s.userBike.AddComponent<Rigidbody>().isKinematic = true;
		s.vehicle = s.userBike.AddComponent<SuperBike>();
		Obj("Back Shocks", s.userBike);
		Obj("Front Shoks", s.userBike);
		s.swipe = s.userBike.AddComponent<SwipeControl>();
		s.swipe.bike = s.userBike;
		s.swipe.vehicle = s.vehicle;
		s.swipe.laneSwitchingSound = With<AudioSource>(s.userBike, "LaneSound");
		s.swipe.raceEndSound = With<AudioSource>(s.userBike, "EndSound");
		s.swipe.mudPatchSound = With<AudioSource>(s.userBike, "MudSound");
		s.swipe.Boostparticals = new GameObject[0];
		s.swipe.bikeLane = 1;
		s.swipe.dragDistance = 50;
		// As VehicleManager.SetBikePhysics copies them (the editor's values).
		s.swipe.accel = 1.48f;
		s.swipe.topVelocity = 24.5f;
		s.swipe.steeringSpeed = 3.9f;
		s.swipe.boostTime = 3;
		for (int i = 0; i < 7; i++)
			s.blinking[i] = Shown("Part" + i, s.root);
		GameObject rider = Obj("Rider", s.userBike);
		Shown("face", rider);
		Shown("Male_Biker", rider);
		s.player = s.root.AddComponent<PlayerController>();
		s.player.bike = s.userBike;
		s.player.swipe = s.swipe;
		s.player.staticCharacter = rider;
		s.player.staticBikerMesh = new GameObject[2];
		s.player.blinkingObjects = s.blinking;
		s.player.crashSound = With<AudioSource>(s.root, "CrashSound");
		SheildController shield = s.root.AddComponent<SheildController>();
		shield.blinkingObjects = s.blinking;
		Game.Steps(1);
		return s;
	}

	/// <summary>The start screen's Play button, then the intro animation's end event.</summary>
	static void Go(Scene s)
	{
		s.vehicles.PlayGame();
		Game.Steps(1);
		s.animatedCam.SendMessage("OnAnimationComplete");
	}

	static void Trigger(Scene s, string name, string tag = "Untagged")
	{
		GameObject other = Obj(name);
		other.tag = tag;
		s.userBike.SendMessage("OnTriggerEnter", other.AddComponent<BoxCollider>());
	}

	static void Seconds(double until, float step = 0.25f)
	{
		while (GameManager.instance.sec < until) Engine.Step(step);
	}

	static void Key(string key, int frames)
	{
		Input.SetKey(key, true);
		Game.Steps(frames);
		Input.SetKey(key, false);
		Game.Steps(1);
	}

	static float LaneZ(Scene s) { return s.userBike.transform.position.z; }

	[Fact]
	public void Race_IntroThenPlayLevel_StartsClockAndLights_KeyChangesLane_ShieldLetsThrough_FinishStopsPlay()
	{
		Scene s = Race();
		s.vehicles.PlayGame();
		Game.Steps(1);
		Assert.True(s.animatedCam.animation.isPlaying);
		Assert.Same(s.lights.red, s.lights.renderer.material.mainTexture);

		s.animatedCam.SendMessage("OnAnimationComplete");
		Assert.True(GameManager.instance.start && GameManager.instance.play);
		Assert.False(s.userBike.rigidbody.isKinematic);
		Assert.False(s.animatedCam.activeSelf);
		Game.Steps(200);
		Assert.InRange(GameManager.instance.sec, 3.3, 3.4);
		Assert.Same(s.lights.green, s.lights.renderer.material.mainTexture);

		Key("up", 2);
		Game.StepUntil(() => !s.swipe.left, 2);
		Assert.Equal(2, s.swipe.bikeLane);
		Assert.Equal(1.55f, LaneZ(s), 1);

		GameManager.instance.shieldCounter = 1;
		s.hud.EquipShield();
		s.hud.EquipShield();
		Assert.Equal(0, GameManager.instance.shieldCounter);
		Assert.Equal(12, s.userBike.layer);
		Seconds(5);
		Assert.Equal(8, s.userBike.layer);

		Trigger(s, "Finish", "FinishLine");
		double end = GameManager.instance.sec;
		Game.Steps(30);
		Assert.False(GameManager.instance.play);
		Assert.Equal(end, GameManager.instance.sec);
		Assert.True(s.camera.GetComponent<MyCamera>().isStopCamera);
		Assert.False(Game.Logged("Exception"));
	}

	[Fact]
	public void RaceEnd_SingleRace_PostsTimeLess4s_KeepsItAsBest_UnlocksNextLevel_SendsTheUser()
	{
		Scene s = Race();
		string email = "race-" + Guid.NewGuid() + "@x.y";
		string id = SignUp(email);
		Go(s);
		Seconds(64.5);

		Trigger(s, "Finish", "FinishLine");
		double time = GameManager.instance.sec - 4;
		Game.StepUntil(() => Game.Logged("Single Race ") && Game.Logged("User Achievement Saved Successfully"));

		Assert.Equal(time, PrefsManager.Load<LevelBestScore>("W1L1").score);
		Assert.True(PrefsManager.Load<LevelBestScore>("W1L1").shouldPost);
		Assert.Equal(2, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels);
		Assert.Equal(time, (double)Call("/getlevelScore?world_id=1&user_id=" + id)["user_score"][0], 3);
		Assert.Equal(2, (int)Login(email)["user_unlocked_levels"]);
	}

	[Fact]
	public void Achievements_FromRaceEvents_CountedSavedAndSent()
	{
		Scene s = Race();
		string email = "ach-" + Guid.NewGuid() + "@x.y";
		SignUp(email);
		Go(s);
		// The physics' part: the bike leaves the ground at x -100, rises to 12 and lands at x -135
		// after 70 s in the air.
		s.vehicle.enabled = false;
		s.vehicle.oneGrounded = true;
		Game.Steps(1);
		s.userBike.transform.position = new Vector3(-100, 12, 2.55f);
		s.vehicle.oneGrounded = false;
		Seconds(70);
		s.userBike.transform.position = new Vector3(-135, 0, 2.55f);
		s.vehicle.oneGrounded = true;
		Game.Steps(1);
		Assert.True(s.hud.highJumpAudio.isPlaying && s.hud.distanceJumpAudio.isPlaying);

		Trigger(s, "Finish", "FinishLine");
		Trigger(s, "StopBike");
		Game.Steps(1);
		Game.StepUntil(() => Game.Logged("user/add_achivement") && Game.Logged("User Achievement Saved Successfully"));

		JsonData state = JsonMapper.ToObject(AchievmentsManager.SharedInstance.GetUserAchievementsAsJsonString())["achivement_state"];
		Assert.Equal("[1,1,1,1]", Progress(state, 1, 2, 3, 4));
		Assert.InRange(PlayerPrefs.GetFloat("AchievmentValue"), 9.9f, 10.4f);
		Assert.Equal("35", s.hud.distanceJumpText.text);
		Game.StepUntil(() => ((string)Login(email)["achivement_state"]).Contains("currentProgress"));
		Assert.Equal("[1,1,1,1]", Progress(JsonMapper.ToObject((string)Login(email)["achivement_state"])["achivement_state"], 1, 2, 3, 4));
	}

	static string Progress(JsonData state, params int[] ids)
	{
		int[] found = new int[ids.Length];
		for (int i = 0; i < state.Count; i++)
			for (int j = 0; j < ids.Length; j++)
				if ((int)state[i]["id"] == ids[j]) found[j] = (int)state[i]["currentProgress"];
		return "[" + string.Join(",", found) + "]";
	}
}
