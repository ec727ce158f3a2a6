/*
 * Drives the race scene through a stepped engine. Race builds W1L1N's objects by hand, lets the
 * level generator and VehicleManager spawn the picked bike and rider, and returns the pieces in a
 * Scene. Tests then play the race through the game's own entry points: PlayGame, the intro's end
 * message, trigger messages, keys and touches, with frames or clock seconds stepped between them.
 * Results are read back from game state, saved prefs, the log and the server, which Post, SignUp
 * and Login reach; Finish and Count let a test wait for one particular server reply. GameManager,
 * UserState, WorldsManager and Input are shared, and each test here starts from Game.Fresh,
 * directly or through Race.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The race (job 11), its result (job 12) and achievements (job 13), on the race scene's objects
/// made as W1L1N would hold them; the bike spawns from its prefab, whose content (Game.BikePrefab)
/// is made up; the track is not, so a ray down hits nothing and the bike never lands unless a test
/// takes the physics' part (SuperBike off, oneGrounded set).
/// </summary>
public class RaceTests
{

	/// <summary>
	/// References into one spawned race, filled by Race. It holds the HUD and vehicle manager Race
	/// builds, plus the root, player, bike body, input controller and SuperBike it reads back from
	/// the spawned prefab.
	/// </summary>
	class Scene
	{
		public HUDController hud;
		public VehicleManager vehicles;
		public GameObject animatedCam, root, userBike, camera;
		public SwipeControl swipe;
		public SuperBike vehicle;
		public PlayerController player;
		public StartLights lights;
		public GameObject[] blinking;
	}

	/// <summary>
	/// Makes an empty named object under parent's transform when one is given, so GameObject.Find
	/// can reach it by name, as the Up and Down buttons are found below.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Like Obj, but with a MeshRenderer so renderer and its material exist; StartLights is checked
	/// through renderer.material.mainTexture.
	/// </summary>
	static GameObject Shown(string name, GameObject parent = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>
	/// Adds a named child of parent carrying a new T and returns that component.
	/// </summary>
	static T With<T>(GameObject parent, string name) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	/// <summary>
	/// Builds a race by type name from BaseRace's assembly; Activator picks the constructor that
	/// matches args. An unknown name yields a null type, and CreateInstance then throws.
	/// </summary>
	static BaseRace New(string kind, params object[] args)
	{
		return (BaseRace)Activator.CreateInstance(typeof(BaseRace).Assembly.GetType(kind), args);
	}

	/// <summary>
	/// A single-player race for the selected bike, so SelectedBike must be set first, as Race and
	/// RaceKinds do.
	/// </summary>
	static BaseRace Single() { return New("SinglePlayRace", UserState.SharedInstance.SelectedBike, "type1"); }

	/// <summary>A user made on the server; the game takes it as signed in.</summary>
	static string SignUp(string email)
	{
		// The server's user_id becomes the local UserId, and the email doubles as the name, so
		// Login below can sign in with the same email and password.
		string id = (string)Game.Post("/user/signUp", "{\"user_email\":\"" + email + "\",\"user_password\":\"pw\",\"user_name\":\"" + email + "\"}")["user_id"];
		UserState.SharedInstance.Data.UserId = id;
		UserState.SharedInstance.Data.UserName = email;
		return id;
	}

	/// <summary>
	/// Returns the whole login reply; tests read user_unlocked_levels, user_coins and
	/// achivement_state from it.
	/// </summary>
	static JsonData Login(string email) { return Game.Post("/user/login", "{\"user_email\":\"" + email + "\",\"user_password\":\"pw\"}"); }

	/// <summary>The first scene started (game connect answered), then W1L1N loaded with its objects.</summary>
	static Scene Race(BIKE_TYPE pick = BIKE_TYPE.Bike2, bool downloaded = false)
	{
		// Fresh then Start runs the first scene; Data.Bikes[0] must exist after Start for the pick
		// below.
		Game.Fresh();
		Game.Start();
		UserState.SharedInstance.SelectedBike = UserState.SharedInstance.Data.Bikes[0];
		WorldsManager.SharedInstance.CurrentWorldNo = 1;
		WorldsManager.SharedInstance.CurrentLevelNo = 1;
		// Level 1 of world 1 matches W1L1N, and its best score is later kept under W1L1 (level 2
		// under W1L2).
		Application.LoadLevel("W1L1N");
		Game.Steps(1);
		// Where a race quit midway leaves the GameManager (it outlives the scene).
		GameManager.instance.start = GameManager.instance.play = true;
		GameManager.instance.sec = 70;
		// The race model is set before anything spawns; Single reads the bike selected just above.
		GameManager.instance.raceManager.InitilializeRace(Single(), Constants.MultiplayerMode.Single);

		Scene s = new Scene();
		s.camera = Obj("Main Camera");
		s.camera.AddComponent<Camera>();
		MyCamera follow = s.camera.AddComponent<MyCamera>();
		follow.from = Obj("From");
		follow.to = Obj("To");
		follow.crashBlood = Obj("CrashBlood");
		// HUD fields the spawn and jump code read. shieldTime is 1 here, and the shield check
		// expects the bike's layer back by Seconds(5).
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
		// Made by name only; VehicleManager's Up and Down are fetched below with GameObject.Find,
		// so they must exist first.
		foreach (string button in new[] { "Up", "Down", "NosButton" })
			Obj(button).AddComponent<GUITexture>();
		Obj("PathPointer");
		// Three 1x1 textures told apart by reference: the lights' current texture is checked with
		// Assert.Same.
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
		// The level generator places the level, then VehicleManager spawns the picked bike.
		GameObject manager = Obj("VehicleManager");
		// Left inactive so its Awake and Start wait until the object is activated, after every
		// field below is set; the generator holds it through vehicleManager.
		manager.SetActive(false);
		s.vehicles = manager.AddComponent<VehicleManager>();
		s.vehicles.animatedCam = s.animatedCam.animation;
		s.vehicles.StartLevelGui = Obj("StartLevelGui");
		s.vehicles.hudSpawn = Game.Child(null, "HudSpawn", false);
		s.vehicles.BikePoolManager = Obj("BikePoolManager");
		s.vehicles.loading = Obj("Loading");
		s.vehicles.UpBtn = GameObject.Find("Up").GetComponent<GUITexture>();
		s.vehicles.DownBtn = GameObject.Find("Down").GetComponent<GUITexture>();
		// Three AI bikes named AIBike1 to AIBike3, each carrying a SwipeControl.
		s.vehicles.bikesAI = new[] { 1, 2, 3 }.Select(i => Game.Child(null, "AIBike" + i, false).AddComponent<SwipeControl>()).ToArray();
		LevelGenerator generator = Obj("LevelGenerator").AddComponent<LevelGenerator>();
		generator.vehicleManager = manager;
		generator.loading = s.vehicles.loading;

		// The garage's pick (StartRace) of the built-in bike, or the splash's, or of a downloaded bike
		// (its bundle's prefab); the rider's pick and dress; the editor's physics.
		GameManager game = GameManager.instance;
		// Index 1 of the world's bikes and characters is the downloaded pick, index 0 the built-in
		// one; BikePrefab and RiderPrefab provide prefab content under the name the game will
		// load.
		game.currentBike = WorldsManager.SharedInstance.Bikes[downloaded ? 1 : 0];
		game.currentcharacter = WorldsManager.SharedInstance.characters[downloaded ? 1 : 0];
		Game.BikePrefab(downloaded ? game.currentBike.UrlAnd : "Player" + pick);
		Game.RiderPrefab(downloaded ? game.currentcharacter.assetURL : "Female");
		game.SetBikeSelection(pick);
		game.isBikeoffline = !downloaded;
		game.characterBodyMat = new Texture2D(1, 1);
		game.levelId = 1;
		// Physics numbers the spawn copies onto the bike's SwipeControl; accel 1.48 and
		// steeringSpeed 3.9 are read back from s.swipe.
		game.accel = 1.48f;
		game.topVelocity = 24.5f;
		game.steeringSpeed = 3.9f;
		game.boostTime = 3;
		// The spawn is done once hudSpawn is active.
		Game.StepUntil(() => s.vehicles.hudSpawn.activeSelf);
		Game.Steps(1);
		// The bike body HUDController records is a child of the spawned root, which holds the
		// PlayerController; every other part is reached from that.
		s.root = HUDController.userBike.transform.parent.gameObject;
		s.player = s.root.GetComponent<PlayerController>();
		s.userBike = s.player.bike;
		s.swipe = s.player.swipe;
		// The cast holds because the spawned prefab's vehicle is a SuperBike; several tests switch
		// it off to move the bike themselves.
		s.vehicle = (SuperBike)s.swipe.vehicle;
		s.blinking = s.player.blinkingObjects;
		return s;
	}

	[Fact]
	public void Race_SplashPickBike1_SpawnsPlayerBike1_DressesItsOwnRider()
	{
		// Bike1 from the splash brings its own rider, named Character, whose Male_Biker body wears
		// the GameManager's body texture by reference.
		Scene s = Race(BIKE_TYPE.Bike1);
		Assert.Equal("Character", s.player.staticCharacter.name);
		Assert.Same(GameManager.instance.characterBodyMat, s.player.staticCharacter.transform.FindChild("Male_Biker").renderer.materials[0].mainTexture);
		Assert.True(s.vehicles.hudSpawn.activeSelf && s.vehicles.BikePoolManager.activeSelf);
		Assert.Equal(1.48f, s.swipe.accel);
	}

	[Fact]
	public void Race_DownloadedBikeAndRider_SpawnFromTheirBundles_RiderSeatedOnUserBike()
	{
		// With downloaded set, the index 1 bike and rider come from their bundles; Instantiate
		// names each copy after its prefab plus (Clone), so the names show which prefab spawned.
		Scene s = Race(BIKE_TYPE.Bike2, true);
		Assert.Equal("http://game-server.example/bundles/bike2(Clone)", s.root.name);
		Assert.Equal("http://game-server.example/bundles/rider2(Clone)", s.player.staticCharacter.name);
		// The rider is parented to the user bike, so it moves with it.
		Assert.Same(s.userBike.transform, s.player.staticCharacter.transform.parent);
		Assert.True(s.vehicles.BikePoolManager.activeSelf);
	}

	/// <summary>The start screen's Play button, then the intro animation's end event.</summary>
	static void Go(Scene s)
	{
		// PlayGame starts the intro; a frame passes, with the intro playing as the main test
		// checks, before its end message starts the race.
		s.vehicles.PlayGame();
		Game.Steps(1);
		s.animatedCam.SendMessage("OnAnimationComplete");
	}

	static void Trigger(Scene s, string name, string tag = "Untagged")
	{
		// The bike's scripts get OnTriggerEnter with the new object's BoxCollider; the tag picks
		// the reaction, Patch for mud and FinishLine for the finish.
		GameObject other = Obj(name);
		other.tag = tag;
		s.userBike.SendMessage("OnTriggerEnter", other.AddComponent<BoxCollider>());
	}

	/// <summary>
	/// Drives game time, not frames; tests pass smaller steps (1/60, 1/30) where timing must be
	/// fine.
	/// </summary>
	static void Seconds(double until, float step = 0.25f)
	{
		while (GameManager.instance.sec < until) Engine.Step(step);
	}

	static void Key(string key, int frames)
	{
		// Held for the given frames, then one released frame so the release is seen; a 60-frame
		// hold lets the lane change repeat.
		Input.SetKey(key, true);
		Game.Steps(frames);
		Input.SetKey(key, false);
		Game.Steps(1);
	}

	/// <summary>
	/// Lanes sit on z: lane 1 near 2.5, lane 2 near 1.55, lane 3 between 0.35 and 0.6, lane 4
	/// between -0.55 and -0.4, edge lane 0 at 3.23.
	/// </summary>
	static float LaneZ(Scene s) { return s.userBike.transform.position.z; }

	[Fact]
	public void Race_SpawnsPickedBikeAndRider_IntroThenPlayLevel_StartsClockAndLights_KeyChangesLane_ShieldLetsThrough_FinishStopsPlay()
	{
		Scene s = Race();
		Assert.Same(s.userBike, s.player.staticCharacter.transform.parent.gameObject);
		Assert.Equal("Female(Clone)", s.player.staticCharacter.name);
		Assert.Equal(3.9f, s.swipe.steeringSpeed);
		// PlayGame only starts the intro: the lights stay red, and the start flag Race set true is
		// cleared.
		s.vehicles.PlayGame();
		Game.Steps(1);
		Assert.True(s.animatedCam.animation.isPlaying);
		Assert.Same(s.lights.red, s.lights.renderer.material.mainTexture);
		Assert.False(GameManager.instance.start);

		// The intro's end hands over to the player: play starts, the bike's body stops being
		// kinematic and the animated camera turns off.
		s.animatedCam.SendMessage("OnAnimationComplete");
		Assert.True(GameManager.instance.start && GameManager.instance.play);
		Assert.False(s.userBike.rigidbody.isKinematic);
		Assert.False(s.animatedCam.activeSelf);
		// 200 frames bring the clock to 3.3–3.4 s, so it restarted near zero when the intro ended,
		// and the lights are green by then.
		Game.Steps(200);
		Assert.InRange(GameManager.instance.sec, 3.3, 3.4);
		Assert.Same(s.lights.green, s.lights.renderer.material.mainTexture);

		// Up moves from lane 1 to lane 2; swipe.left stays true while the bike moves, so the wait
		// ends on arrival.
		Key("up", 2);
		Game.StepUntil(() => !s.swipe.left, 2);
		Assert.Equal(2, s.swipe.bikeLane);
		Assert.Equal(1.55f, LaneZ(s), 1);

		// Mud at x speed -30 is expected to leave -24, four fifths of it, with the patch sound
		// playing.
		s.userBike.rigidbody.velocity = new Vector3(-30, 0, 0);
		Trigger(s, "MudPatch", "Patch");
		Assert.Equal(-24, s.userBike.rigidbody.velocity.x, 3);
		Assert.True(s.swipe.mudPatchSound.isPlaying);

		// One shield in stock and two equips: the counter ends at 0, not below, and the bike sits
		// on layer 12 while shielded and on layer 8 again by 5 s.
		GameManager.instance.shieldCounter = 1;
		s.hud.EquipShield();
		s.hud.EquipShield();
		Assert.Equal(0, GameManager.instance.shieldCounter);
		Assert.Equal(12, s.userBike.layer);
		Seconds(5);
		Assert.Equal(8, s.userBike.layer);

		// Once the finish is hit, the clock stays at the finish time through 30 frames, play
		// stops, the follow camera stops, and no exception was logged anywhere in the race.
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
		// A fresh email each run, so the server makes a new user.
		string email = "race-" + Guid.NewGuid() + "@x.y";
		string id = SignUp(email);
		Go(s);
		// The finish comes near clock 64.5 s, and the posted time is four seconds less, 60.5.
		Seconds(64.5);

		Trigger(s, "Finish", "FinishLine");
		double time = GameManager.instance.sec - 4;
		// Waits for both the single race's log and the achievement reply before checking.
		Game.StepUntil(() => Game.Logged("Single Race ") && Game.Logged("User Achievement Saved Successfully"));

		// The best is kept locally with shouldPost set, level 2 is unlocked, and the server holds
		// the same score and unlocked count for this user.
		Assert.Equal(time, PrefsManager.Load<LevelBestScore>("W1L1").score);
		Assert.True(PrefsManager.Load<LevelBestScore>("W1L1").shouldPost);
		Assert.Equal(2, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels);
		Assert.Equal(time, (double)Game.Post("/getlevelScore?world_id=1&user_id=" + id, "")["user_score"][0], 3);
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
		// With SuperBike off, oneGrounded is set by hand; grounded, then airborne, then grounded
		// again makes one jump.
		s.vehicle.oneGrounded = true;
		Game.Steps(1);
		s.userBike.transform.position = new Vector3(-100, 12, 2.55f);
		s.vehicle.oneGrounded = false;
		Seconds(70);
		// Landing 35 units from take-off (-100 to -135) is the distance shown as 35. About 70 s of
		// air is one 60 s unit with about 10 s left over, the 9.9–10.4 checked below.
		s.userBike.transform.position = new Vector3(-135, 0, 2.55f);
		s.vehicle.oneGrounded = true;
		Game.Steps(1);
		Assert.True(s.hud.highJumpAudio.isPlaying && s.hud.distanceJumpAudio.isPlaying);

		Trigger(s, "Finish", "FinishLine");
		// StopBike follows the finish, then the achievement post to user/add_achivement and its
		// saved reply are awaited.
		Trigger(s, "StopBike");
		Game.Steps(1);
		Game.StepUntil(() => Game.Logged("user/add_achivement") && Game.Logged("User Achievement Saved Successfully"));

		JsonData state = JsonMapper.ToObject(AchievmentsManager.SharedInstance.GetUserAchievementsAsJsonString())["achivement_state"];
		// Achievements 1 to 4 are each at progress 1, locally and, once the server stores them, in
		// the login reply.
		Assert.Equal("[1,1,1,1]", Progress(state, 1, 2, 3, 4));
		Assert.InRange(PlayerPrefs.GetFloat("AchievmentValue"), 9.9f, 10.4f);
		Assert.Equal("35", s.hud.distanceJumpText.text);
		// Polls login until the stored achievement state carries progress entries.
		Game.StepUntil(() => ((string)Login(email)["achivement_state"]).Contains("currentProgress"));
		Assert.Equal("[1,1,1,1]", Progress(JsonMapper.ToObject((string)Login(email)["achivement_state"])["achivement_state"], 1, 2, 3, 4));
	}

	/// <summary>
	/// For each wanted id, copies currentProgress from the entry with that id; an absent id stays 0
	/// and a repeated id keeps its last entry. Ids 3 and 4 with entries {id 4, progress 3} and {id
	/// 3, progress 2} give "[2,3]".
	/// </summary>
	static string Progress(JsonData state, params int[] ids)
	{
		int[] found = new int[ids.Length];
		for (int i = 0; i < state.Count; i++)
			for (int j = 0; j < ids.Length; j++)
				if ((int)state[i]["id"] == ids[j]) found[j] = (int)state[i]["currentProgress"];
		return "[" + string.Join(",", found) + "]";
	}

	/// <summary>
	/// Number of log lines containing text, read under a lock on the log list.
	/// </summary>
	static int Count(string text)
	{
		lock (Debug.logs) return Debug.logs.FindAll(l => l.Contains(text)).Count;
	}

	/// <summary>A race of this kind finished in the given time: its result posted as at the finish line; waits for the reply.</summary>
	static void Finish(BaseRace race, double time, bool posts = true)
	{
		int replies = Count("User Achievement Saved Successfully");
		GameManager.instance.raceManager.InitilializeRace(race, Constants.MultiplayerMode.Single);
		GameManager.instance.sec = time + 4;
		GameManager.instance.raceManager.PostResults(race.GetBestScore());
		if (posts)
			Game.StepUntil(() => Count("User Achievement Saved Successfully") > replies);
	}

	static JsonData Thrown(string userId)
	{
		// The challenges the server lists for this user, read by index in posting order.
		JsonData all = Game.Post("/my_challanges?user_id=" + userId, "")["challanges"];
		return all;
	}

	[Fact]
	public void Rival_LeavesABlockedLaneForTheOpenOne_AndHoldsIt()
	{
		Scene s = Race();
		GameObject rivals = Obj("BikesAI");
		// The parent at z 2.5 plus local 0.05 puts the rival at z 2.55, in lane 1.
		rivals.transform.position = new Vector3(0, 0, 2.5f);
		GameObject rival = Obj("AIBike1", rivals);
		rival.transform.localPosition = new Vector3(20, 0, 0.05f);
		rival.AddComponent<Rigidbody>();
		SwipeControl ai = rival.AddComponent<SwipeControl>();
		ai.AI2 = true;
		ai.bike = rival;
		ai.vehicle = rival.AddComponent<SuperBike>();
		ai.bikeAI = rival.AddComponent<BikeAI>();
		ai.bikeLane = 1;
		ai.steeringSpeed = 3.9f;
		AiRayCasting ray = With<AiRayCasting>(rival, "Ray");
		ray._bikeAI = ai.bikeAI;
		Go(s);
		Game.Steps(2);

		// A ray hit by an untagged object makes the rival move left to lane 2 near z 1.55, ending
		// with neither front nor right lane flagged blocked.
		ray.SendMessage("OnTriggerEnter", Obj("Round").AddComponent<BoxCollider>());
		Game.Steps(1);
		Assert.True(ai.left);
		Game.StepUntil(() => !ai.left, 2);
		Assert.Equal(2, ai.bikeLane);
		Assert.InRange(rival.transform.position.z, 1.4f, 1.7f);
		Assert.False(ai.bikeAI.laneFrontBlocked || ai.bikeAI.laneRightBlocked);

		// With the left lane marked blocked, a Bike-tagged hit sends the rival right, back to lane
		// 1 near 2.5.
		ai.bikeAI.laneLeftBlocked = true;
		GameObject bike = Obj("AIBike2");
		bike.tag = "Bike";
		ray.SendMessage("OnTriggerEnter", bike.AddComponent<BoxCollider>());
		Game.Steps(1);
		Game.StepUntil(() => !ai.right, 2);
		Assert.Equal(1, ai.bikeLane);
		Assert.InRange(rival.transform.position.z, 2.4f, 2.6f);
	}

	[Fact]
	public void Lanes_KeyAndSwipeStopOnTheNextBand_HeldKeyRunsToTheLastLane()
	{
		Scene s = Race();
		Go(s);
		Key("up", 2);
		Game.StepUntil(() => !s.swipe.left, 2);
		Assert.Equal(2, s.swipe.bikeLane);

		// A touch from (100,100) to (110,300) is mostly upward, so it moves one lane like the up
		// key: lane 2 to 3.
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) } };
		Game.Steps(1);
		Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(110, 300) } };
		Game.Steps(1);
		Input.touches = new Touch[0];
		Game.StepUntil(() => !s.swipe.left, 2);
		Assert.Equal(3, s.swipe.bikeLane);
		Assert.InRange(LaneZ(s), 0.35f, 0.6f);

		// Held for 60 frames, up keeps changing lanes up to lane 4, where isLastLane is set.
		Key("up", 60);
		Assert.Equal(4, s.swipe.bikeLane);
		Assert.True(s.swipe.isLastLane);
		Assert.InRange(LaneZ(s), -0.55f, -0.4f);
		Key("down", 2);
		Game.StepUntil(() => !s.swipe.right, 2);
		Assert.Equal(3, s.swipe.bikeLane);

		// A race from the splash has no race model: it finishes with nothing to post.
		GameManager.instance.raceManager.InitilializeRace(null, Constants.MultiplayerMode.Single);
		Trigger(s, "Finish", "FinishLine");
		Assert.False(GameManager.instance.play);
	}

	[Fact]
	public void Crash_BlinksAndSteersToTheEdgeLaneWhichBrakes_ThenResets()
	{
		Scene s = Race();
		Go(s);
		Key("up", 2);
		Game.StepUntil(() => !s.swipe.left, 2);
		// Fine 1/60 steps to 4.5 s; then SuperBike is off so only the crash handling moves the
		// bike.
		Seconds(4.5, 1f / 60);
		s.vehicle.enabled = false;
		s.vehicle.oneGrounded = true;
		PlayerBikeHit hit = With<PlayerBikeHit>(s.root, "HitCollider");
		hit.playerController = s.player;
		// A hit on BackCollider crashes the bike: its body turns kinematic, input stays unlocked
		// and the crash blood shows.
		hit.SendMessage("OnTriggerEnter", Obj("BackCollider").AddComponent<BoxCollider>());
		Game.Steps(1);
		Assert.True(s.swipe.isCrashed && s.userBike.rigidbody.isKinematic);
		Assert.False(s.swipe.isInputLock);
		Assert.True(s.camera.GetComponent<MyCamera>().crashBlood.activeSelf);

		// From lane 2 the crashed bike steers right to the edge lane 0 (z 3.23), which brakes.
		Game.StepUntil(() => s.swipe.bikeLane == 0, 2);
		Game.Steps(1);
		Assert.True(s.swipe.computerBrake && s.vehicle.brakebuttonTouch);
		// The edge lane brakes at 10, and the blinking objects then go dark.
		Assert.Equal(10, s.vehicle.breaking);
		Game.StepUntil(() => !s.blinking[0].renderer.enabled, 1);

		// Later input locks, the blood hides and the bike faces y 270; when the crash ends the
		// blinking objects show and physics resumes.
		Game.StepUntil(() => s.swipe.isInputLock, 4);
		Assert.False(s.camera.GetComponent<MyCamera>().crashBlood.activeSelf);
		Assert.Equal(270, s.userBike.transform.eulerAngles.y, 1);
		Game.StepUntil(() => !s.player.isBikeCrashed, 4);
		Assert.True(s.blinking[0].renderer.enabled);
		Assert.False(s.userBike.rigidbody.isKinematic);
	}

	[Fact]
	public void Intro_ForwardAnimationBeforeAnyCrash_HidesThenShowsBikeAndRider_FollowCameraHoldsItsLockedAxis()
	{
		Scene s = Race();
		s.player.fakeBike = Obj("FakeBike");
		s.player.fakeBike.AddComponent<Animator>();
		// The forward animation hides the static rider mesh and the blinking objects; stopping it
		// shows both again.
		s.player.StartForwardAnimation();
		Assert.False(s.player.staticBikerMesh[0].renderer.enabled || s.blinking[0].renderer.enabled);
		s.player.StopForwardAnimation();
		Assert.True(s.player.staticBikerMesh[0].renderer.enabled && s.blinking[0].renderer.enabled);

		BikeFollowScript follow = Obj("FollowCamera").AddComponent<BikeFollowScript>();
		follow.t_camera = follow.transform;
		follow._camStartpositon = Obj("CamStart");
		follow.LockZ = true;
		// With LockZ the camera's z stays 0 while its x follows the bike at offset 2, so bike x +
		// 2.
		follow.offset = new Vector3(2, 1, 3);
		GameManager.instance.sec = 5;
		Game.Steps(10);
		Assert.Equal(s.userBike.transform.position.x + 2, follow.transform.position.x, 3);
		Assert.Equal(0, follow.transform.position.z, 3);
	}

	/// <summary>
	/// Counts SwipeLeftEvent calls; static like the event, and reset to 0 when the page test
	/// starts.
	/// </summary>
	static int lefts;
	static void CountLeft() { lefts++; }

	/// <summary>
	/// Began at from, held Stationary for the other frames, Ended at to, then no touches; frames
	/// sets how slow the swipe is, one frame being fast.
	/// </summary>
	static void TouchSwipe(Vector2 from, Vector2 to, int frames)
	{
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = from } };
		Game.Steps(1);
		Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = from } };
		Game.Steps(frames - 1);
		Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = to } };
		Game.Steps(1);
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// The same with mouse button 0, returning the direction SwipeManager recorded.
	/// </summary>
	static Swipe MouseSwipe(Vector2 from, Vector2 to, int frames)
	{
		Input.mousePosition = from;
		Input.SetMouseButton(0, true);
		Game.Steps(frames);
		Input.mousePosition = to;
		Input.SetMouseButton(0, false);
		Game.Steps(1);
		return SwipeManager.SwipeDirection;
	}

	[Fact]
	public void PageSwipes_StraightDragsAreUpAndDown_ASlowSideSwipeAfterAFastVerticalOneTurnsOnePage()
	{
		Game.Fresh();
		new GameObject("Swipes").AddComponent<SwipeManager>();
		lefts = 0;
		SwipeManager.SwipeLeftEvent += CountLeft;
		// Unsubscribing in finally keeps the static event from holding this handler after the
		// test, even when an assert fails.
		try
		{
			// A fast upward drag, then a slow leftward one: exactly one left event.
			TouchSwipe(new Vector2(100, 100), new Vector2(100, 600), 1);
			TouchSwipe(new Vector2(500, 100), new Vector2(300, 100), 60);
			Assert.Equal(1, lefts);

			// Straight vertical drags read Up and Down, an even diagonal reads UpRight, and a slow
			// left mouse drag adds the second left.
			Assert.Equal(Swipe.Up, MouseSwipe(new Vector2(100, 100), new Vector2(100, 600), 1));
			Assert.Equal(Swipe.Down, MouseSwipe(new Vector2(100, 600), new Vector2(100, 100), 1));
			Assert.Equal(Swipe.UpRight, MouseSwipe(new Vector2(100, 100), new Vector2(400, 400), 1));
			MouseSwipe(new Vector2(500, 100), new Vector2(300, 100), 60);
			Assert.Equal(2, lefts);
		}
		finally { SwipeManager.SwipeLeftEvent -= CountLeft; }
	}

	[Fact]
	public void Nitro_OnlyWithNitroInStock_DrainsBoostCounterThenStops()
	{
		Scene s = Race();
		Go(s);
		// With no nitro in stock, holding c gives no boost and the counter stays at 8.
		UserState.SharedInstance.Data.Nos = 0;
		Input.SetKey("c", true);
		Game.Steps(3);
		Assert.False(s.vehicle.boostTouch);
		Assert.Equal(8, s.swipe.boostCounter);

		// With one in stock the boost starts at velocity touch -10 and the counter drains; 8.5 s
		// later the boost has stopped.
		UserState.SharedInstance.Data.Nos = 1;
		Game.Steps(3);
		Assert.True(s.vehicle.boostTouch);
		Assert.Equal(-10, s.vehicle.boostVelocityTouch);
		Assert.True(s.swipe.boostCounter < 8);
		Seconds(GameManager.instance.sec + 8.5, 1f / 30);
		Assert.False(s.vehicle.boostTouch);
		Input.SetKey("c", false);
	}

	[Fact]
	public void RaceKinds_SinglePostsOnlyABest_ThrowAndFriendAlways_BestKeptOnlyWhenLower()
	{
		Game.Fresh();
		Game.Start();
		string a = SignUp("kinds-" + Guid.NewGuid() + "@x.y");
		UserBikeModel bike = UserState.SharedInstance.SelectedBike = UserState.SharedInstance.Data.Bikes[0];
		WorldsManager.SharedInstance.CurrentLevelNo = 2;
		BaseRace single = Single();
		// Level 2 best: 50 posts and is kept, 60 is not lower so nothing posts or is awaited, and
		// 40 is lower and posts.
		Finish(single, 50);
		Finish(single, 60, false);
		// Only the first result is in the server's list so far, so the 60 went nowhere.
		Assert.Equal(1, Thrown(a).Count);
		Assert.Equal(50, PrefsManager.Load<LevelBestScore>("W1L2").score);
		Finish(single, 40);
		// Throw and friend races post whatever their time; the friend race also logs one
		// /pvp_challange call.
		Finish(new ThrowRace(bike, "type1", Constants.BetType.BetMyCash, 10), 70);
		int pvp = Count("/pvp_challange");
		Finish(New("P2PRace", bike, "type1", Constants.BetType.Nothing, 0, "fb-friend"), 80);

		Assert.Equal(pvp + 1, Count("/pvp_challange"));
		Assert.Equal(40, PrefsManager.Load<LevelBestScore>("W1L2").score);
		JsonData thrown = Thrown(a);
		// The server list in posting order: 50, 40, the thrown 70 with bet type 1 and amount 10,
		// and the friend's 80 with its opponent id.
		Assert.Equal("50,40,70,80", string.Join(",", new[] { 0, 1, 2, 3 }.Select(i => (double)thrown[i]["score"])));
		Assert.Equal(1, (int)thrown[2]["bet_type"]);
		Assert.Equal(10, (int)thrown[2]["bet_ammount"]);
		Assert.Equal("fb-friend", (string)thrown[3]["opponent_fbid"]);
	}

	[Fact]
	public void ChallengeRace_BetWonAndLost_ShowsTheResult_AndSettlesBothSides()
	{
		Game.Fresh();
		Game.Start();
		string thrower = "thrower-" + Guid.NewGuid() + "@x.y";
		string a = SignUp(thrower);
		UserBikeModel bike = UserState.SharedInstance.Data.Bikes[0];
		// The thrower posts two challenges: 70 s for 10 cash, then 20 s for 20 cash.
		Finish(new ThrowRace(bike, "type1", Constants.BetType.BetMyCash, 10), 70);
		Finish(new ThrowRace(bike, "type1", Constants.BetType.BetMyCash, 20), 20);
		JsonData thrown = Thrown(a);

		// A second user takes the first challenge in a played race.
		Scene s = Race();
		SignUp("taker-" + Guid.NewGuid() + "@x.y");
		int coins = UserState.SharedInstance.Data.Coins;
		ChallengeRace won = new ChallengeRace(thrown[0]);
		GameManager.instance.raceManager.InitilializeRace(won, Constants.MultiplayerMode.Compete);
		Go(s);
		// Finishing at clock 34 is a time of 30, under 70: result 1, ten coins gained, the win
		// screen, and achievement 8 at 10.
		Seconds(34);
		Trigger(s, "Finish", "FinishLine");
		Assert.Equal(1, won.result);
		Assert.Equal(coins + 10, UserState.SharedInstance.Data.Coins);
		Assert.Equal("You WON", s.hud.challengeRaceEndUI.Status.text);
		Assert.Equal("10 x Cash", s.hud.challengeRaceEndUI.PlayerAward.text);
		Assert.Equal("[10]", Progress(JsonMapper.ToObject(AchievmentsManager.SharedInstance.GetUserAchievementsAsJsonString())["achivement_state"], 8));

		// Thirty loses to 20 and costs its 20 bet, so coins end ten under the start (+10 −20).
		// Both challenges are then settled: the thrower's list empties and their server coins
		// reach 1010.
		Finish(new ChallengeRace(thrown[1]), 30);
		Assert.Equal(coins - 10, UserState.SharedInstance.Data.Coins);
		Game.StepUntil(() => (int)Login(thrower)["user_coins"] == 1010);
		Assert.Equal(0, Thrown(a).Count);
	}

	[Fact]
	public void LevelUnlock_OnlyFromTheHighestLevel_Level4OnlyWithTheWorldCup()
	{
		Game.Fresh();
		Game.Start();
		WorldsManager worlds = WorldsManager.SharedInstance;
		worlds.UnlockWorldLevel.UnlockLevels = 2;
		// With level 2 the highest unlocked, finishing level 1 unlocks nothing; finishing level 2
		// unlocks 3, and totalLevels follows.
		worlds.CurrentLevelNo = 1;
		worlds.UnlockNextLevel();
		Assert.Equal(2, worlds.UnlockWorldLevel.UnlockLevels);
		worlds.CurrentLevelNo = 2;
		worlds.UnlockNextLevel();
		Assert.Equal(3, worlds.UnlockWorldLevel.UnlockLevels);
		Assert.Equal(3, UserState.SharedInstance.Data.totalLevels);

		// The world screen sets the flag from the medals won (UpdateWorldCupBadgesStats). Its Start
		// makes it SharedInstance first; the rest needs the screen's objects, not made here.
		WorldsUIController screen = Obj("WorldSelection").AddComponent<WorldsUIController>();
		Game.Steps(1);
		screen.canPlayWorldCupFlag = false;
		// Finishing level 4 unlocks level 5 only once canPlayWorldCupFlag is true.
		worlds.UnlockWorldLevel.UnlockLevels = 4;
		worlds.CurrentLevelNo = 4;
		worlds.UnlockNextLevel();
		Assert.Equal(4, worlds.UnlockWorldLevel.UnlockLevels);
		screen.canPlayWorldCupFlag = true;
		worlds.UnlockNextLevel();
		Assert.Equal(5, worlds.UnlockWorldLevel.UnlockLevels);
	}

	[Fact]
	public void AirTime_CountsWholeUnitsOf60s_KeepsTheLeftoverInSeconds()
	{
		Scene s = Race();
		PlayerPrefs.SetFloat("AchievmentValue", 50);
		// Stored 50 plus 100 of air is 150 s: two whole 60 s units with 30 left; then 30 plus 40
		// is 70: one unit with 10 left. Achievements 3 and 4 end at progress 2 and 3.
		s.swipe.air_time = 100;
		s.swipe.achivmentstore();
		Assert.Equal(30, PlayerPrefs.GetFloat("AchievmentValue"), 3);
		s.swipe.air_time = 40;
		s.swipe.achivmentstore();
		Assert.Equal(10, PlayerPrefs.GetFloat("AchievmentValue"), 3);
		JsonData state = JsonMapper.ToObject(AchievmentsManager.SharedInstance.GetUserAchievementsAsJsonString())["achivement_state"];
		Assert.Equal("[2,3]", Progress(state, 3, 4));
	}
}
