/*
 * Builds the world selection, garage, store and quick race screens out of plain GameObjects, then
 * drives them the way a player would and checks what they show and what they store. The scene
 * builders create each root inactive, fill in the controller's fields, then activate it, so the
 * controller's setup runs with every field already set. Click fires a tk2dUIItem, which sends its
 * method name as a message to the scene root, where the controller component receives it.
 * Game.Steps and Game.StepUntil advance frames so downloads, server calls and coroutines can
 * finish. State carries between steps through the shared singletons (UserState, WorldsManager,
 * MainGameManagers, GameManager, PrefsManager), and every test but the last starts with Game.Fresh
 * and Game.Start, directly or through StartSignedIn.
 */
using System;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

/// <summary>
/// Worlds and levels, garage, store and quick race selection, each from where a tk2d button or the
/// scene calls it, on scene objects built as the scene would; then the rules they rest on.
/// </summary>
public class SelectionTests
{
	/// <summary>
	/// Adds a named child to parent and puts a T on it, returning the component so a builder can
	/// assign it straight to a controller field.
	/// </summary>
	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Game.Child(parent, name).AddComponent<T>();
	}

	// A tk2d button: its click sends method to target.
	static GameObject Button(GameObject parent, string name, GameObject target, string method)
	{
		GameObject b = Game.Child(parent, name);
		tk2dUIItem item = b.AddComponent<tk2dUIItem>();
		// The click is sent by message to target by method name, so the name must match a method
		// on a component of target or the click does nothing visible.
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return b;
	}

	/// <summary>
	/// The assertions placed right after many Click calls rely on the handler having run by the
	/// time this returns.
	/// </summary>
	static void Click(GameObject button)
	{
		button.GetComponent<tk2dUIItem>().SimulateClick();
	}

	/// <summary>
	/// Each call returns a separate Sprite object, which is what lets Medal tell the badges apart
	/// by reference with Array.IndexOf.
	/// </summary>
	static Sprite Blank()
	{
		return Sprite.Create(null, new Rect(), Vector2.zero);
	}

	/// <summary>
	/// The text of the shared info popup; tests compare it to the messages a refused or finished
	/// action should show.
	/// </summary>
	static string Popup
	{
		get { return MainGameManagers.SharedInstance.infotext.text; }
	}

	// The first scene started, a user signed up on the server and signed in through the game.
	static string StartSignedIn()
	{
		Game.Fresh();
		Game.Start();
		// The "N" format gives 32 hex digits with no hyphens, and a fresh GUID on each call keeps
		// sign-ups from different tests from sharing a Facebook id.
		string fb = "fb" + Guid.NewGuid().ToString("N");
		Game.Post("/user/signUp", "{\"fb_id\":\"" + fb + "\",\"user_name\":\"Ann\"}");
		bool done = false;
		// The callback sets done only on success, so a failed login leaves done false and
		// StepUntil keeps stepping.
		GameManager.instance.LoginWithFb(fb, ok => done = ok);
		Game.StepUntil(() => done);
		// The returned server user id is what later /post_score and /gameConnect calls put in
		// their request bodies.
		return UserState.SharedInstance.Data.UserId;
	}

	// The first scene's quick download manager with its progress bar and text.
	static void QuickDownloads()
	{
		// Gives the shared quick download manager a bar and a text to update; tests that download
		// from the garage or the quick race screen call this first.
		QuickDownloadManager q = GameManager.instance.quickDownloadManager;
		q._progressBar = Add<tk2dUIProgressBar>(q.gameObject, "QuickProgress");
		q._percentageText = Add<tk2dTextMesh>(q.gameObject, "QuickPercentage");
	}

	static tk2dUITiledProgressBar[] Sliders(GameObject go)
	{
		// The order is Speed, Boost, Handling, Acceleration, and each caller assigns by index in
		// that same order, so the two must stay matched.
		return new[] { Add<tk2dUITiledProgressBar>(go, "Speed"), Add<tk2dUITiledProgressBar>(go, "Boost"), Add<tk2dUITiledProgressBar>(go, "Handling"), Add<tk2dUITiledProgressBar>(go, "Acceleration") };
	}

	// A button prefab (kept inactive, as a prefab): its tk2dUIItem sends OnClick to itself.
	static GameObject ButtonPrefab<T>(string name) where T : Component
	{
		GameObject prefab = new GameObject(name);
		// Kept inactive so components added to the template do not run Awake; what its clones do
		// depends on the controller that instantiates them.
		prefab.SetActive(false);
		prefab.AddComponent<SpriteRenderer>();
		prefab.AddComponent<T>();
		tk2dUIItem item = prefab.AddComponent<tk2dUIItem>();
		// Instantiate remaps a reference to the source object onto the clone, so each cloned
		// button sends OnClick to itself and not to this template.
		item.sendMessageTarget = prefab;
		item.SendMessageOnClickMethodName = "OnClick";
		return prefab;
	}

	// The world selection scene: world buttons, five level buttons (lock, badge), prev/next, cup labels.
	static WorldsUIController WorldsScene()
	{
		GameObject go = new GameObject("WorldsUI");
		// Inactive until every field is set; it is activated at the end of this method.
		go.SetActive(false);
		WorldsUIController w = go.AddComponent<WorldsUIController>();
		// Made with false as Game.Child's third argument, like the level panel below, which the
		// first test expects to see only after a world is clicked.
		w.downloadingCoolider = Game.Child(go, "Collider", false);
		w.progressBar = Add<tk2dUIProgressBar>(go, "Progress");
		w.percentageText = Add<tk2dTextMesh>(go, "Percentage");
		// A separate root object, not a child of the scene.
		w.WorldButtonsConatiner = new GameObject("WorldButtons");
		w.WorldsPanel = Game.Child(go, "WorldsPanel");
		w.worldPanel = Game.Child(go, "WorldPanel");
		w.worldStaticSprite = Add<SpriteRenderer>(go, "WorldImage");
		w.paneScroller = Add<tk2dUIScrollableArea>(go, "Scroller");
		// Clones of this template are the world buttons, and WorldButton finds them under the
		// first child of WorldsPanel; each has a name text plus play and download children that
		// the controller switches.
		w.worldBPrefb = ButtonPrefab<CustomeWUIButton>("WorldButton");
		CustomeWUIButton wb = w.worldBPrefb.GetComponent<CustomeWUIButton>();
		wb.worldNameText = Add<tk2dTextMesh>(w.worldBPrefb, "Name");
		wb.playBtn = Game.Child(w.worldBPrefb, "Play");
		wb.downloadBtn = Game.Child(w.worldBPrefb, "Download");
		w.CustomSwipeScript = Game.Child(go, "Swipe").AddComponent<swipeObjects>();
		w.CustomSwipeScript.enabled = false;
		w.CustomSwipeScript.initialValue = 5f;
		w.MainLevelPanel = Game.Child(go, "LevelPanel", false);
		w.LevelsParentObject = Game.Child(w.MainLevelPanel, "Levels");
		w.badges = new[] { Blank(), Blank(), Blank() };
		// Slots 0 to 4 are the level buttons, 5 is Prev, 6 is Next, and 7 to 10 are plain children
		// with no click method, so no slot is left null.
		w.Buttons = new GameObject[11];
		for (int i = 0; i < 5; i++)
		{
			// Level i+1 sends "Level{i+1}Click" to the scene root; its Locked and Badge children
			// are what the Locked and Medal helpers read.
			GameObject level = Button(w.LevelsParentObject, "Level" + (i + 1), go, "Level" + (i + 1) + "Click");
			level.AddComponent<BoxCollider>();
			level.AddComponent<SpriteRenderer>();
			Game.Child(level, "Locked");
			Add<SpriteRenderer>(level, "Badge");
			w.Buttons[i] = level;
		}
		Button(w.MainLevelPanel, "Back", go, "backToWorldSelection");
		w.Buttons[5] = Button(go, "Prev", go, "PrevButtonClick");
		w.Buttons[6] = Button(go, "Next", go, "NextButtonClick");
		for (int i = 7; i < 11; i++)
			w.Buttons[i] = Game.Child(go, "Button" + i);
		w.GoldText = Add<tk2dTextMesh>(go, "Gold");
		w.SilverText = Add<tk2dTextMesh>(go, "Silver");
		w.BronzeText = Add<tk2dTextMesh>(go, "Bronze");
		w.isLockedText = Add<tk2dTextMesh>(go, "CupLocked");
		go.SetActive(true);
		// One frame so the controller's Start-time setup, including loading or fetching scores,
		// has begun before the test clicks anything.
		Game.Steps(1);
		return w;
	}

	// The world's button, back on the world panel first when the level panel is shown.
	static GameObject WorldButton(WorldsUIController w, int index)
	{
		// Back is clicked even when the world panel is already shown; the wanted button is then
		// the index-th child of WorldsPanel's first child.
		Click(w.MainLevelPanel.transform.FindChild("Back").gameObject);
		return w.WorldsPanel.transform.GetChild(0).GetChild(index).gameObject;
	}

	static bool Locked(WorldsUIController w, int level)
	{
		// An active Locked child means the level or cup cannot be started.
		return w.Buttons[level].transform.FindChild("Locked").gameObject.activeSelf;
	}

	// The badge sprite's index in badges (0 gold, 1 silver, 2 bronze), -1 when no badge is shown.
	static int Medal(WorldsUIController w, int level)
	{
		Transform badge = w.Buttons[level].transform.FindChild("Badge");
		// Also gives -1 when the badge is active but its sprite is not one of the three badge
		// sprites.
		return badge.gameObject.activeSelf ? Array.IndexOf(w.badges, badge.GetComponent<SpriteRenderer>().sprite) : -1;
	}

	/// <summary>
	/// Buttons are indexed by the tests as 0 Prev, 1 Next, 2 Buy, 3 Start race, 4 Download. There
	/// is no closing step here, so each caller steps frames itself before asserting.
	/// </summary>
	static GarageController GarageScene()
	{
		GameObject go = new GameObject("Garage");
		go.SetActive(false);
		GarageController g = go.AddComponent<GarageController>();
		tk2dUITiledProgressBar[] s = Sliders(go);
		g.SliderSpeed = s[0]; g.SliderBoost = s[1]; g.SliderHandling = s[2]; g.SliderAcceleration = s[3];
		g.Buttons = new[] { Button(go, "Prev", go, "PrevBike"), Button(go, "Next", go, "NextBike"), Button(go, "Buy", go, "PurchaseBike"), Button(go, "Start", go, "StartRace"), Button(go, "Download", go, "OnQuickDownload") };
		g.ShieldCount = Add<tk2dTextMesh>(go, "Shields");
		g.BoastCounter = Add<tk2dTextMesh>(go, "Nos");
		g.fuelcounter = Add<tk2dTextMesh>(go, "Fuel");
		g.fuel2counter = Add<tk2dTextMesh>(go, "Fuel2");
		g.bikeName = Add<tk2dTextMesh>(go, "BikeName");
		g.dummyBikeGameObject = Game.Child(go, "DummyBike");
		g.QuickInfo = Game.Child(go, "QuickInfo", false);
		g.QuickInfoText = Add<tk2dTextMesh>(g.QuickInfo, "Text");
		g.downloadingCoolider = Game.Child(go, "Collider", false);
		// The rider picker, with its own previous and next objects and a name text; tests reach it
		// through GetComponentInChildren.
		CharacterController riders = Add<CharacterController>(go, "Riders");
		riders.buttons = new[] { Game.Child(go, "RiderPrev"), Game.Child(go, "RiderNext") };
		riders.characterName = Add<tk2dTextMesh>(go, "RiderName");
		go.SetActive(true);
		return g;
	}

	// The store scene; Buttons are the scene's buttons, each sending its store method.
	static StoreController StoreScene()
	{
		GameObject go = new GameObject("Store");
		go.SetActive(false);
		StoreController st = go.AddComponent<StoreController>();
		st.customSwipeScript = Game.Child(go, "Swipe").AddComponent<swipeObjects>();
		st.customSwipeScript.enabled = false;
		st.MainInventryDialogBox = Game.Child(go, "Dialog");
		tk2dUITiledProgressBar[] s = Sliders(go);
		st.SliderSpeed = s[0]; st.SliderBoost = s[1]; st.SliderHandling = s[2]; st.SliderAcceleration = s[3];
		st.BikesTab = Game.Child(go, "BikesTab");
		st.InventryTab = Game.Child(go, "InventoryTab");
		st.CharactersTab = Game.Child(go, "CharactersTab");
		st.downloadingCoolider = Game.Child(go, "Collider", false);
		// Button i sends methods[i]. The slots the tests use are 0 Prev, 1 Next, 2 Buy, 4 download
		// bike, 5 sell, 7 download character, 8 buy fuel and 9 character panel; the slots with an
		// empty name are never clicked.
		string[] methods = { "PrevBike", "NextBike", "PurchaseBike", "", "StartDownloadingBike", "SellBike", "BuyInventory", "StartDownloadingChar", "BuyFuel", "PopulateCharacterButtonsPanel", "", "", "" };
		st.Buttons = new GameObject[methods.Length];
		for (int i = 0; i < methods.Length; i++)
			st.Buttons[i] = Button(go, "Button" + i, go, methods[i]);
		st.progressBar = Add<tk2dUIProgressBar>(go, "Progress");
		st.percentageText = Add<tk2dTextMesh>(go, "Percentage");
		st.dummyBikeGameObject = Game.Child(go, "DummyBike");
		// The dummy is what the store shows until a real bike or item is instantiated in its
		// place.
		st.currentBikeGameObject = st.dummyBikeGameObject;
		st.worldPanel = Game.Child(go, "Panel");
		st.worldBPrefb = ButtonPrefab<CustomBikeButton>("StoreButton");
		Add<SpriteRenderer>(st.worldBPrefb, "Image");
		st.worldBPrefb.GetComponent<CustomBikeButton>().LoadingSprite = Blank();
		st.bikeName = Add<tk2dTextMesh>(go, "Name");
		st.totalCoins = Add<tk2dTextMesh>(go, "Coins");
		st.bikePrice = Add<tk2dTextMesh>(go, "Price");
		st.bikePrice.gameObject.AddComponent<MeshRenderer>();
		st.BuybundlePrice = Add<tk2dTextMesh>(go, "BundlePrice");
		st.bikeSalePrice = Add<tk2dTextMesh>(go, "SalePrice");
		st.bikeSalePrice.gameObject.AddComponent<MeshRenderer>();
		st.TotalRemaining = Add<tk2dTextMesh>(go, "Total");
		st.bikeSpaceTxt = Add<tk2dTextMesh>(go, "Space");
		st.bikeButtonSelected = Blank();
		st.bikeButtonUnselected = Blank();
		// These three panel templates are roots; StoreButton finds their instances by the
		// "(Clone)" name Instantiate gives them.
		st.bikePanel = new GameObject("BikePanel");
		st.characterPanel = new GameObject("CharacterPanel");
		st.inventoryPanel = new GameObject("InventoryPanel");
		st.bikeDescription = Game.Child(go, "Description");
		go.SetActive(true);
		// One frame so the store's first frame has filled the bike panel and the coin and bike
		// space texts that the first store test checks.
		Game.Steps(1);
		return st;
	}

	static GameObject StoreButton(string panel, int index)
	{
		// GameObject.Find sees only active objects, so the panel's clone must be on screen when
		// this is called.
		return GameObject.Find(panel + "(Clone)").transform.GetChild(index).gameObject;
	}

	static T Selection<T>(GameObject parent, string name) where T : QuickSelection
	{
		GameObject go = Game.Child(parent, name);
		T q = go.AddComponent<T>();
		// Up and down send to the selection's own object, where the QuickSelection subclass
		// receives them.
		q.buttonUp = Button(go, "Up", go, "OnUpPressed");
		q.buttonDown = Button(go, "Down", go, "OnDownPressed");
		return q;
	}

	// The quick race screen, a layout pushed over the menu: bike, rider, world and level selections.
	static BaseLayout QuickScene(out QuickSelectionBike bike, out QuickSelectionRider rider, out QuickSelectionWorld world, out QuickSelectionLevel level)
	{
		GameObject root = new GameObject("Layouts");
		// Added first so LayoutManager.instance exists when the two layouts are pushed at the end
		// of this method.
		root.AddComponent<LayoutManager>();
		BaseLayout menu = Game.Child(root, "Menu").AddComponent<BaseLayout>();
		// The quick race layout starts inactive; the push below is what should show it, and the
		// last quick race test expects it to stay hidden when the push is refused.
		GameObject go = Game.Child(root, "QuickRace", false);
		BaseLayout layout = go.AddComponent<BaseLayout>();
		bike = Selection<QuickSelectionBike>(go, "Bike");
		tk2dUITiledProgressBar[] s = Sliders(bike.gameObject);
		bike.SliderSpeed = s[0]; bike.SliderBoost = s[1]; bike.SliderHandling = s[2]; bike.SliderAcceleration = s[3];
		bike.bikeImage = Add<SpriteRenderer>(bike.gameObject, "Image");
		bike.bikeName = Add<tk2dTextMesh>(bike.gameObject, "Name");
		bike.NextButtonCollider = Button(bike.gameObject, "Download", bike.gameObject, "OnQuickDownload").AddComponent<BoxCollider>();
		bike.quickInfo = Game.Child(bike.gameObject, "Info");
		bike.quickInfoText = Add<tk2dTextMesh>(bike.quickInfo, "Text");
		rider = Selection<QuickSelectionRider>(go, "Rider");
		rider.riderName = Add<tk2dTextMesh>(rider.gameObject, "Name");
		rider.riderImage = Add<SpriteRenderer>(rider.gameObject, "Image");
		// Level is built before World so World can be given a reference to it, through which a
		// world change resets the level (the quick race test expects level 1 after World up).
		level = Selection<QuickSelectionLevel>(go, "Level");
		level.levelName = Add<tk2dTextMesh>(level.gameObject, "Name");
		level.levelImage = Add<SpriteRenderer>(level.gameObject, "Image");
		world = Selection<QuickSelectionWorld>(go, "World");
		world.worldName = Add<tk2dTextMesh>(world.gameObject, "Name");
		world.worldImage = Add<SpriteRenderer>(world.gameObject, "Image");
		world.quickSelectionLevel = level;
		world.NextButtonCollider = Button(world.gameObject, "Download", world.gameObject, "OnQuickDownload").AddComponent<BoxCollider>();
		world.quickInfo = Game.Child(world.gameObject, "Info");
		world.quickInfoText = Add<tk2dTextMesh>(world.quickInfo, "Text");
		// The menu is pushed first so that a later Pop returns to it and the quick race layout can
		// be pushed again.
		LayoutManager.instance.Push(menu, () => { });
		LayoutManager.instance.Push(layout, () => { });
		// Five frames let the layout appear and each selection show its first entry before any
		// assertion.
		Game.Steps(5);
		return layout;
	}

	[Fact]
	public void Worlds_ScoresFromServer_Medals_Cup_Slide_DownloadWorld_StartLevel()
	{
		string user = StartSignedIn();
		// Best times for world 1 levels 1 to 4, posted for this user. The worlds scene fetches
		// them and saves each one under a "W{world}L{level}" key, so the test waits for W1L4.
		Game.Post("/post_score", "{\"user_id\":\"" + user + "\",\"user_score_json\":{\"1\":{\"1\":{\"score\":38.5},\"2\":{\"score\":48.0},\"3\":{\"score\":59.0},\"4\":{\"score\":56.0}}}}");
		WorldsUIController w = WorldsScene();
		Game.StepUntil(() => PrefsManager.Load<LevelBestScore>("W1L4") != null);
		Assert.Equal(59.0, PrefsManager.Load<LevelBestScore>("W1L3").score);

		Click(WorldButton(w, 0));
		Assert.True(w.MainLevelPanel.activeSelf);
		// Times 38.5, 48, 59 and 56 are expected to give gold, silver, bronze and silver. Together
		// with the next test, level 1 at 39.9 is gold while 40.0 is silver.
		Assert.Equal(new[] { 0, 1, 2, 1 }, new[] { Medal(w, 0), Medal(w, 1), Medal(w, 2), Medal(w, 3) });
		Assert.Equal("UNLOCKED", w.isLockedText.text);
		Assert.False(Locked(w, 4));
		// A click on a level that is not centred only slides the swipe to it (index 2 here) and
		// loads no scene; a second click on the centred level starts it, as the later tests'
		// double clicks show.
		Click(w.Buttons[2]);
		Assert.Equal(2, w.CustomSwipeScript.currentIndex);
		Assert.Equal("", Application.loadedLevelName);
		// Next slides the worlds to the left; after 20 frames the panel is expected at x -2 or
		// less.
		Click(w.Buttons[6]);
		Game.Steps(20);
		Assert.True(w.worldPanel.transform.position.x <= -2f);

		// World 2 is not downloaded yet, so the click starts its download with the progress bar
		// shown and hides the bar only when the download is done.
		Click(WorldButton(w, 1));
		Assert.True(w.progressBar.gameObject.activeSelf);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsWorldDownloaded(2));
		Assert.False(w.progressBar.gameObject.activeSelf);
		Assert.Equal(2, WorldsManager.SharedInstance.CurrentWorldNo);
		Assert.True(w.MainLevelPanel.activeSelf && WorldButton(w, 1).GetComponent<CustomeWUIButton>().playBtn.activeSelf);
		// Holding escape for two frames is expected to leave for the main menu.
		Input.SetKey("escape", true);
		Game.Steps(2);
		Input.SetKey("escape", false);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		w = WorldsScene();
		Click(WorldButton(w, 0));
		// Level 1 is already centred when the level panel opens, so a single click starts it, with
		// level 1 and a level that needs no download.
		Click(w.Buttons[0]);
		Game.Steps(2);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(1, GameManager.instance.levelId);
		Assert.False(GameManager.instance.levelDownloadable);
	}

	[Fact]
	public void Worlds_MedalsFromBestTimes_CupNeedsGoldPointsAndLevelFour()
	{
		Game.Fresh();
		Game.Start();
		// Gold, silver and silver for levels 1 to 3 with no level 4 time: the cup flag is set, but
		// the cup stays locked.
		double[] times = { 39.9, 45.0, 54.9 };
		for (int i = 0; i < 3; i++)
			PrefsManager.Save("W1L" + (i + 1), new LevelBestScore { score = times[i] });
		WorldsUIController w = WorldsScene();
		Click(WorldButton(w, 0));
		Assert.Equal(new[] { 0, 1, 1, -1 }, new[] { Medal(w, 0), Medal(w, 1), Medal(w, 2), Medal(w, 3) });
		Assert.True(w.canPlayWorldCupFlag);
		Assert.True(Locked(w, 4));

		// A level 4 time of 64.9 is a bronze, and with level 4 cleared the cup unlocks.
		PrefsManager.Save("W1L4", new LevelBestScore { score = 64.9 });
		Click(WorldButton(w, 0));
		Assert.Equal(2, Medal(w, 3));
		Assert.Equal("1/1", w.GoldText.text);
		Assert.False(Locked(w, 4));

		// At 40.0, level 1 drops to silver, which clears the cup flag and locks the cup again,
		// even with level 4 cleared.
		PrefsManager.Save("W1L1", new LevelBestScore { score = 40.0 });
		Click(WorldButton(w, 0));
		Assert.Equal(1, Medal(w, 0));
		Assert.False(w.canPlayWorldCupFlag);
		Assert.True(Locked(w, 4));

		// Called directly with three golds and nothing else earned: (1, 2, 1) is expected to be
		// accepted and (4, 0, 0) refused.
		w.earnedGoldTro = 3;
		w.earnedSilverTro = w.earnedBronzeTro = 0;
		Assert.True(w.CheckWhetherPlayOrNot(1, 2, 1));
		Assert.False(w.CheckWhetherPlayOrNot(4, 0, 0));
	}

	[Fact]
	public void Worlds_LevelsAndWorldsBeyondTheUnlockLimitsDoNotStart()
	{
		Game.Fresh();
		Game.Start();
		// With two levels unlocked, levels 3 and 4 show as locked, and double clicks on them, or
		// on world 2's level 1 while only world 1 is open, load no scene.
		WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels = 2;
		MainGameManagers.SharedInstance.SetWorldDownloaded(2);
		WorldsUIController w = WorldsScene();
		Click(WorldButton(w, 0));
		Assert.Equal(new[] { false, false, true, true }, new[] { Locked(w, 0), Locked(w, 1), Locked(w, 2), Locked(w, 3) });
		Click(w.Buttons[2]);
		Click(w.Buttons[2]);
		Click(WorldButton(w, 1));
		Click(w.Buttons[0]);
		Assert.Equal("", Application.loadedLevelName);

		// An unlocked level that is not centred still needs two clicks: the first slides to it,
		// the second starts it.
		Click(WorldButton(w, 0));
		Click(w.Buttons[1]);
		Click(w.Buttons[1]);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(2, GameManager.instance.levelId);
	}

	[Fact]
	public void Worlds_CupOfTheHighestWorldWon_OpensTheNextWorld_SendsIt_Congratulates_ItsLevel1AndEarlierLevelsStart()
	{
		string user = StartSignedIn();
		MainGameManagers.SharedInstance.SetWorldDownloaded(2);
		PrefsManager.Save("W1L3", new LevelBestScore { score = 59 });
		WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels = 5;
		// Level 5 is the cup; with level 5 current and a cup time of 80, UnlockNextLevel is
		// expected to open world 2.
		WorldsManager.SharedInstance.CurrentLevelNo = 5;
		PrefsManager.Save("W1L5", new LevelBestScore { score = 80 });
		// As the race end calls it, the cup's time saved within world 2's cup limit.
		WorldsManager.SharedInstance.UnlockNextLevel();
		// The popup is waited for because opening the world loads WorldSelection and reports to
		// the server after a delay.
		Game.StepUntil(() => MainGameManagers.SharedInstance.infoPopup.activeSelf);
		Assert.Equal("WorldSelection", Application.loadedLevelName);
		Assert.StartsWith("Congratulation", Popup);
		Assert.Equal(2, UserState.SharedInstance.Data.totalWords);
		// The server is polled until the opened world count reaches it, since the sync runs after
		// the local change.
		Game.StepUntil(() => Game.Post("/gameConnect", "{\"user_id\":\"" + user + "\"}").ToJson().Contains("\"user_unlocked_worlds\":2"));

		WorldsUIController w = WorldsScene();
		Click(WorldButton(w, 0));
		// W1L3's 59 is still a bronze after the cup is won, and level 3 of world 1 can still be
		// started.
		Assert.Equal(2, Medal(w, 2));
		Click(w.Buttons[2]);
		Click(w.Buttons[2]);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(3, GameManager.instance.levelId);
		Game.Steps(2);

		w = WorldsScene();
		// Level 1 of the newly opened world is unlocked and starts at once, since it is already
		// centred.
		Click(WorldButton(w, 1));
		Assert.False(Locked(w, 0));
		Click(w.Buttons[0]);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(2, GameManager.instance.worldId);
	}

	[Fact]
	public void Worlds_CupFinishedTooSlowly_KeepsTheWorld_LevelPickerOffersItsFiveLevels()
	{
		Game.Fresh();
		Game.Start();
		WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels = 5;
		WorldsManager.SharedInstance.CurrentLevelNo = 5;
		// 85.27 is slower than the cup allows, so no new world opens and UnlockWorlds stays 1.
		PrefsManager.Save("W1L5", new LevelBestScore { score = 85.27 });
		WorldsManager.SharedInstance.UnlockNextLevel();
		Assert.Equal(1, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds);
		QuickSelectionBike bike; QuickSelectionRider rider; QuickSelectionWorld world; QuickSelectionLevel level;
		QuickScene(out bike, out rider, out world, out level);
		Assert.Equal("LEVEL 1", level.levelName.text);
		// Down from level 1 wraps to level 5 of world 1, which is offered because UnlockLevels is
		// 5.
		Click(level.buttonDown);
		Assert.Equal(5, WorldsManager.SharedInstance.CurrentLevelNo);
	}

	[Fact]
	public void Worlds_CupOfEachWorldNeedsItsOwnLevelFour_WholeTimesFromServerSaved_FailedDownloadNotRepeated()
	{
		Game.Fresh();
		Game.Start();
		MainGameManagers.SharedInstance.SetWorldDownloaded(2);
		double[] times = { 39.9, 45.0, 54.9, 64.9, 49, 54, 59, 0 };
		for (int i = 0; i < 8; i++)
			if (times[i] > 0) PrefsManager.Save("W" + (i / 4 + 1) + "L" + (i % 4 + 1), new LevelBestScore { score = times[i] });
		WorldsUIController w = WorldsScene();
		Click(WorldButton(w, 0));
		Assert.False(Locked(w, 4));
		// World 2: gold on levels 1 to 3 gives the cup's points, but its level 4 is not cleared.
		Click(WorldButton(w, 1));
		Assert.Equal("2/3", w.GoldText.text);
		Assert.True(Locked(w, 4));

		// The server's reply for world 2's best times, one a whole number.
		w.NetworkCallSuccess(1, LitJson.JsonMapper.ToObject("{\"status_code\":200,\"message\":\"ok\",\"user_score\":[48,53.5]}"));
		Assert.Equal(48.0, PrefsManager.Load<LevelBestScore>("W2L1").score);
		Assert.Equal(53.5, PrefsManager.Load<LevelBestScore>("W2L2").score);

		// World 2 is marked as needing a download from a path that does not exist, so the download
		// fails, the failure popup appears, and after a few frames the progress bar is hidden and
		// the worlds panel is back.
		MainGameManagers.SharedInstance.SetWorldDownloadable(2);
		WorldsManager.SharedInstance.Worlds[1].WorldURL = "http://game-server.example/missing/world2";
		Click(WorldButton(w, 1));
		Assert.True(w.progressBar.gameObject.activeSelf);
		Game.StepUntil(() => Popup == "DOWNLOAD FAILER");
		Game.Steps(5);
		Assert.False(w.progressBar.gameObject.activeSelf);
		Assert.True(w.WorldsPanel.activeSelf);
	}

	[Fact]
	public void Garage_BuiltInBikeTurns_RiderShown_FreeBikes_Next_Download_DownloadedBikeShown_Purchase_StartRaceCostsFuel()
	{
		string user = StartSignedIn();
		QuickDownloads();
		Game.BikePrefab("PlayerBike2");
		Game.RiderPrefab();
		// Bike 3's bundle prefab is registered under its Android URL so its download can complete;
		// bikes 2 and 3 are owned, and bike 1 is the built-in PlayerBike2 prefab.
		Game.BikePrefab(WorldsManager.SharedInstance.Bikes[2].UrlAnd);
		UserState.SharedInstance.AddBikeToUserProfile(WorldsManager.SharedInstance.Bikes[1]);
		UserState.SharedInstance.AddBikeToUserProfile(WorldsManager.SharedInstance.Bikes[2]);
		UserState.SharedInstance.Data.Shields = 2;
		GarageController g = GarageScene();
		Game.Steps(30);
		// Shields come from the profile (2), NOS from none owned (0), and fuel from the starting
		// amount (10).
		Assert.Equal(new[] { "2", "0", "10" }, new[] { g.ShieldCount.text, g.BoastCounter.text, g.fuelcounter.text });
		Assert.Equal(6, g.SliderSpeed.Value);
		Assert.Equal("PlayerBike2(Clone)", g.currentBikeGameObject.name);
		// The garage shows the bike with its PlayerController off and turned to 17.5 degrees, and
		// shows the first rider, Female, as the current character.
		Assert.False(g.currentBikeGameObject.GetComponent<PlayerController>().enabled);
		Assert.Equal(17.5f, g.currentBikeGameObject.transform.eulerAngles.y, 1);
		Assert.True(GameObject.Find("Female(Clone)"));
		Assert.Equal("FEMALE", g.GetComponentInChildren<CharacterController>().characterName.text);
		Assert.Equal("Female", GameManager.instance.currentcharacter.ItemName);

		// Two Nexts reach the third bike; it is not downloaded, so Next and Start are hidden and
		// the quick download info is shown.
		Click(g.Buttons[1]);
		Click(g.Buttons[1]);
		Assert.Equal("THE RED PANTHER", g.bikeName.text);
		Assert.False(g.Buttons[1].activeSelf || g.Buttons[3].activeSelf);
		Assert.True(g.QuickInfo.activeSelf);
		Click(g.Buttons[4]);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsBikeDownloaded("3"));
		Assert.True(g.Buttons[3].activeSelf);
		Assert.False(g.QuickInfo.activeSelf);
		// The bundle arrives after the download flag is set, so the test waits until its instance
		// replaces the shown bike.
		Game.StepUntil(() => g.currentBikeGameObject.name == "http://game-server.example/bundles/bike3(Clone)");
		GameObject downloaded = g.currentBikeGameObject;
		Assert.False(downloaded.GetComponent<PlayerController>().enabled);
		// Prev hides the downloaded instance; on Next it is shown again and keeps turning, its y
		// angle growing over six frames.
		Click(g.Buttons[0]);
		Assert.Equal("THE PHANTOM", g.bikeName.text);
		Assert.False(downloaded.activeSelf);
		Click(g.Buttons[1]);
		float turned = downloaded.transform.eulerAngles.y;
		Game.Steps(6);
		Assert.True(downloaded.activeSelf && downloaded.transform.eulerAngles.y > turned);

		Click(g.Buttons[2]);
		// Buying bike 3, already owned, is expected to add a fourth profile entry.
		Game.StepUntil(() => UserState.SharedInstance.Data.Bikes.Count == 4);
		Click(g.Buttons[3]);
		// Starting the race loads the level scene, copies bike 3's stats and the shield count into
		// GameManager, and spends one fuel (10 to 9), which then reaches the server along with
		// bike 3's id.
		Assert.Equal("W1L1N", Application.loadedLevelName);
		Game.Steps(1);
		GameManager game = GameManager.instance;
		Assert.Equal(26f, game.topVelocity, 4);
		Assert.Equal(1.54f, game.accel, 4);
		Assert.Equal(4.8f, game.steeringSpeed, 4);
		Assert.Equal(2.8f, game.boostTime, 4);
		Assert.Equal(2, game.shieldCounter);
		Assert.False(game.isBikeoffline);
		Assert.Equal("type3", game.raceManager.currentRace.BikeType);
		Assert.Equal(9, UserState.SharedInstance.Data.Fuel);
		Game.StepUntil(() => Game.Post("/gameConnect", "{\"user_id\":\"" + user + "\"}").ToJson().Contains("\"user_fuel\":9"));
		Assert.Contains("\"bike_id\":\"3\"", Game.Post("/gameConnect", "{\"user_id\":\"" + user + "\"}").ToJson());
	}

	[Fact]
	public void Garage_WithoutFuel_ShowsPopup_StaysInGarage()
	{
		Game.Fresh();
		Game.Start();
		Game.BikePrefab("PlayerBike2");
		// With no fuel, Start race shows a popup, loads no scene and leaves fuel at 0.
		UserState.SharedInstance.Data.Fuel = 0;
		GarageController g = GarageScene();
		Game.Steps(1);
		Click(g.Buttons[3]);
		Assert.Contains("ENOUGH FUEL", Popup);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(0, UserState.SharedInstance.Data.Fuel);
	}

	[Fact]
	public void Garage_UnknownAndSuffixedOwnedBikes_SwitchingWhileBikesAndRidersLoad()
	{
		Game.Fresh();
		Game.Start();
		QuickDownloads();
		Game.BikePrefab("PlayerBike2");
		var bikes = WorldsManager.SharedInstance.Bikes;
		Game.BikePrefab(bikes[2].UrlAnd);
		// Owned: 1, 99 (not in the meta list), 2, and 3 under a suffixed id.
		UserState.SharedInstance.Data.Bikes.Add(new UserBikeModel { Id = "99" });
		UserState.SharedInstance.AddBikeToUserProfile(bikes[1]);
		UserState.SharedInstance.AddBikeToUserProfile(bikes[2]);
		UserState.SharedInstance.SelectedBike.Id = "3_*_1";
		// The first rider comes from a bundle too.
		var riders = WorldsManager.SharedInstance.characters;
		riders[0].assetURL = "http://game-server.example/bundles/rider1";
		foreach (StoreItemsModel r in riders)
		{
			Game.RiderPrefab(r.assetURL);
			MainGameManagers.SharedInstance.SetCharacterAssetDownloaded(r.ItemId);
		}
		GarageController g = GarageScene();
		CharacterController c = g.GetComponentInChildren<CharacterController>();
		Game.Steps(1);
		// Next and back while the first rider is still loading.
		Game.Click(c, "OnClickNextButton");
		Game.Click(c, "OnClickPreviousButton");

		Click(g.Buttons[1]);
		Click(g.Buttons[1]);
		Assert.Equal("THE RED PANTHER", g.bikeName.text);
		Assert.Equal("3_*_1", UserState.SharedInstance.SelectedBike.Id);
		// Bike 3 downloads while bike 2, not downloaded, is shown.
		Click(g.Buttons[4]);
		Click(g.Buttons[0]);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsBikeDownloaded("3"));
		Assert.False(g.Buttons[3].activeSelf);
		Assert.True(g.QuickInfo.activeSelf);
		// Bike 3's bundle arrives after the user is back on bike 2, and both riders' bundles arrive.
		Click(g.Buttons[1]);
		Click(g.Buttons[0]);
		// Reads the size of a private collection by field name through reflection, so renaming
		// bikesObjects or characterObjects in the controllers breaks this wait.
		Func<object, string, int> loaded = (o, field) => ((System.Collections.ICollection)o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o)).Count;
		Game.StepUntil(() => loaded(g, "bikesObjects") == 2 && loaded(c, "characterObjects") == 2);
		// Bike 3's late bundle must not replace the dummy shown for bike 2, which is not
		// downloaded.
		Assert.Same(g.dummyBikeGameObject, g.currentBikeGameObject);
		Assert.Equal("THE PHANTOM", g.bikeName.text);
		Click(g.Buttons[1]);
		// Bike 3 is found under its suffixed profile id "3_*_1", and its bundle instance is shown
		// with Start enabled.
		Assert.Equal(bikes[2].UrlAnd + "(Clone)", g.currentBikeGameObject.name);
		Assert.True(g.currentBikeGameObject.activeSelf && g.Buttons[3].activeSelf);
		Assert.Equal("THE RED PANTHER", g.bikeName.text);

		Assert.Equal("FEMALE", c.characterName.text);
		Assert.Same(riders[0], GameManager.instance.currentcharacter);
		Game.Click(c, "OnClickNextButton");
		Assert.Equal("RACER", c.characterName.text);
		Assert.Same(riders[1], GameManager.instance.currentcharacter);
		// FindObjectsOfType returns only active objects, so the second rider's instance must be
		// the only active Animator once the picker has moved on.
		Assert.Equal(new[] { riders[1].assetURL + "(Clone)" }, Array.ConvertAll((Animator[])UnityEngine.Object.FindObjectsOfType(typeof(Animator)), a => a.name));
	}

	[Fact]
	public void Store_BuyDownloadSellBike_ShowDownloadCharacter_BuyFuel_ShowInventory()
	{
		string user = StartSignedIn();
		UnityAnalytics.StandInEvents.Clear();
		StoreController st = StoreScene();
		// A new user starts on THE BEAST with 1000 coins and one of three bike slots used.
		Assert.Equal(new[] { "THE BEAST", "1000", "BIKE SPACE :1/3" }, new[] { st.bikeName.text, st.totalCoins.text, st.bikeSpaceTxt.text });

		Click(st.Buttons[1]);
		Click(st.Buttons[1]);
		Assert.Equal("THE RED PANTHER", st.bikeName.text);
		Assert.False(st.Buttons[1].activeSelf);
		Click(st.Buttons[0]);
		Assert.Equal("THE PHANTOM", st.bikeName.text);
		// The second bike's panel button shows its buy price; buying it takes 1000 down to 500,
		// fills a second slot, shows Sell and records achievement 7 and a BikePurchase event.
		Click(StoreButton("BikePanel", 1));
		Assert.Equal("BUY PRICE : 500", st.bikePrice.text);
		Click(st.Buttons[2]);
		Game.StepUntil(() => Popup.StartsWith("CONGRATULATION") && st.totalCoins.text == "500");
		Assert.Equal(2, UserState.SharedInstance.Data.Bikes.Count);
		Assert.Equal("BIKE SPACE :2/3", st.bikeSpaceTxt.text);
		Assert.True(st.Buttons[5].activeSelf);
		Assert.Contains("{\"id\":7,", AchievmentsManager.SharedInstance.GetUserAchievementsAsJsonString());
		Assert.Contains(UnityAnalytics.StandInEvents, e => e.Name == "BikePurchase");

		Click(st.Buttons[4]);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsBikeDownloaded("2"));
		// After the download the blocking collider and the download button are hidden and
		// calledOnce is cleared.
		Assert.False(st.downloadingCoolider.activeSelf || st.Buttons[4].activeSelf || st.calledOnce);

		// Selling returns 250 of the 500 paid, so coins go from 500 to 750.
		Click(st.Buttons[5]);
		Game.StepUntil(() => Popup == "BIKE SOLD");
		Assert.Equal(750, UserState.SharedInstance.Data.Coins);
		Assert.Single(UserState.SharedInstance.Data.Bikes);

		Game.RiderPrefab();
		// The character panel shows the first rider's instance in the bike's place; its second
		// button selects RACER, whose asset then downloads.
		Click(st.Buttons[9]);
		Assert.Equal("Female(Clone)", st.currentBikeGameObject.name);
		Click(StoreButton("CharacterPanel", 1));
		Assert.Equal("RACER", st.bikeName.text);
		Click(st.Buttons[7]);
		Assert.True(st.downloadingCoolider.activeSelf);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsCharacterAssetDownloaded(2));
		Assert.False(st.downloadingCoolider.activeSelf || st.Buttons[7].activeSelf || st.calledOnce);

		// One fuel costs 50 coins: 750 to 700 coins and 10 to 11 fuel.
		Click(st.Buttons[8]);
		Game.StepUntil(() => UserState.SharedInstance.Data.Coins == 700);
		Assert.Equal(11, UserState.SharedInstance.Data.Fuel);

		// Not wired to a button, so it is sent straight to the store; the inventory buttons show
		// the gas tank, shield and NOS items, with none of the last owned.
		Game.Click(st, "PopulateInventoryButtonsPanel");
		Assert.Equal("GAS TANK", st.currentBikeGameObject.name);
		Click(StoreButton("InventoryPanel", 1));
		Assert.Equal("Shield", st.currentBikeGameObject.name);
		Click(StoreButton("InventoryPanel", 2));
		Assert.Equal(new[] { "NOS", "Nos" }, new[] { st.bikeName.text, st.currentBikeGameObject.name });
		Assert.Equal("TOTAL :0", st.TotalRemaining.text);
	}

	[Fact]
	public void Store_PurchaseOfEveryCoin_SavedAndSent_NextPurchaseWorks_FuelNeedsItsFiftyCoins()
	{
		string user = StartSignedIn();
		UserState.SharedInstance.Data.Coins = 500;
		StoreController st = StoreScene();
		Click(StoreButton("BikePanel", 1));
		Click(st.Buttons[2]);
		// Spending all 500 coins is expected to leave 0 both in the saved profile and on the
		// server.
		Game.StepUntil(() => Popup.StartsWith("CONGRATULATION") && PrefsManager.Load<UserModel>("user_prv_state").Coins == 0);
		Game.StepUntil(() => Game.Post("/gameConnect", "{\"user_id\":\"" + user + "\"}").ToJson().Contains("\"user_coins\":0"));

		Click(st.Buttons[5]);
		Game.StepUntil(() => Popup == "BIKE SOLD");
		// Sell gives back 250 and fuel costs 50, so the saved coins reach 200 and fuel 11.
		Click(st.Buttons[8]);
		Game.StepUntil(() => PrefsManager.Load<UserModel>("user_prv_state").Coins == 200);
		Assert.Equal(11, UserState.SharedInstance.Data.Fuel);

		// 47 coins are below the 50 a fuel costs, so the purchase is refused and coins and fuel
		// stay as they were.
		UserState.SharedInstance.Data.Coins = 47;
		Click(st.Buttons[8]);
		Game.Steps(10);
		Assert.Contains("ENOUGH COINS", Popup);
		Assert.Equal(new[] { 47, 11 }, new[] { UserState.SharedInstance.Data.Coins, UserState.SharedInstance.Data.Fuel });
	}

	[Fact]
	public void Store_PurchaseRefused_WithoutSignIn_Coins_OrBikeSpace()
	{
		Game.Fresh();
		Game.Start();
		StoreController st = StoreScene();
		Click(StoreButton("BikePanel", 1));
		Click(st.Buttons[2]);
		Assert.Equal("PLEASE SIGNIN !", Popup);

		// The checks run in order: sign-in first, then coins (499 against a 500 price), then bike
		// space (one slot, already filled by the starting bike).
		UserState.SharedInstance.Data.UserId = "someone";
		UserState.SharedInstance.Data.Coins = 499;
		Click(st.Buttons[2]);
		Assert.Contains("ENOUGH COINS", Popup);
		UserState.SharedInstance.Data.Coins = 5000;
		UserState.SharedInstance.Data.BikesSpace = 1;
		Click(st.Buttons[2]);
		Assert.Contains("BIKE SPACE", Popup);
		Game.Steps(10);
		Assert.Single(UserState.SharedInstance.Data.Bikes);
		Assert.Equal(5000, UserState.SharedInstance.Data.Coins);
	}

	[Fact]
	public void Store_PurchaseOrDownloadFailed_KeepsTheCoins_LeavesTheStoreFree()
	{
		StartSignedIn();
		StoreController st = StoreScene();
		Click(StoreButton("BikePanel", 1));
		// WWW_BASE_URL is pointed at a local port where no server is expected, so the purchase
		// request fails; the 100 frames give a late callback time to run before the coins are
		// checked in memory and in the saved profile.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");
		Click(st.Buttons[2]);
		Game.StepUntil(() => Popup.Contains("INTERNET"));
		Game.Steps(100);
		Assert.Equal(new[] { 1000, 1000, 1 }, new[] { UserState.SharedInstance.Data.Coins, PrefsManager.Load<UserModel>("user_prv_state").Coins, UserState.SharedInstance.Data.Bikes.Count });

		// With the real server back, the same purchase succeeds.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", Game.ServerUrl);
		Click(st.Buttons[2]);
		Game.StepUntil(() => Popup.StartsWith("CONGRATULATION") && st.totalCoins.text == "500");

		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");
		// The bike download fails the same way, which must hide the blocking collider and leave
		// the bike marked as not downloaded, so escape can still leave the store.
		Click(st.Buttons[4]);
		Game.StepUntil(() => Popup == "DOWNLOAD FAILER");
		Assert.False(st.downloadingCoolider.activeSelf || MainGameManagers.SharedInstance.IsBikeDownloaded("2"));
		UnityEngine.Input.SetKey("escape", true);
		Engine.Step();
		UnityEngine.Input.SetKey("escape", false);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void Quick_BikeRiderWorldLevel_SetTheRace_DownloadBikeAndWorld_NoFreeBikePops()
	{
		Game.Fresh();
		Game.Start();
		QuickDownloads();
		UserState.SharedInstance.AddBikeToUserProfile(WorldsManager.SharedInstance.Bikes[1]);
		// The second owned bike carries a suffixed id; two worlds are open and three levels
		// unlocked.
		UserState.SharedInstance.Data.Bikes[1].Id = "2_*_1";
		UserState.SharedInstance.Data.totalWords = 2;
		WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels = 3;
		QuickSelectionBike bike; QuickSelectionRider rider; QuickSelectionWorld world; QuickSelectionLevel level;
		BaseLayout layout = QuickScene(out bike, out rider, out world, out level);
		Assert.Equal(new[] { "THE BEAST", "FEMALE", "DESERT", "LEVEL 1" }, new[] { bike.bikeName.text, rider.riderName.text, world.worldName.text, level.levelName.text });
		Assert.Same(WorldsManager.SharedInstance.characters[0], GameManager.instance.currentcharacter);
		// The first bike's top speed is 23, and Up on the bike selection moves to bike 2 at 24.5
		// while the selected id keeps its suffix.
		Assert.Equal(23f, GameManager.instance.topVelocity);
		// Up is hidden on the first rider.
		Assert.False(rider.buttonUp.activeSelf);

		Click(bike.buttonUp);
		Assert.Equal(24.5f, GameManager.instance.topVelocity);
		Assert.Equal("2_*_1", UserState.SharedInstance.SelectedBike.Id);
		Assert.True(bike.quickInfo.activeSelf && bike.NextButtonCollider.enabled);
		// The download collider is a tk2d button sending OnQuickDownload; downloading an owned
		// bike must not add a second profile entry, so the count stays 2.
		Click(bike.NextButtonCollider.gameObject);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsBikeDownloaded("2"));
		Assert.False(bike.quickInfo.activeSelf);
		Assert.Equal(2, UserState.SharedInstance.Data.Bikes.Count);

		Click(level.buttonUp);
		Assert.Equal(2, WorldsManager.SharedInstance.CurrentLevelNo);
		Assert.Equal(2, GameManager.instance.levelId);
		// Moving to world 2 resets the level to 1 and marks the level as needing a download, since
		// world 2 is not on the device yet.
		Click(world.buttonUp);
		Game.Steps(5);
		Assert.Equal("CITY - NIGHT", world.worldName.text);
		Assert.Equal(new[] { 2, 1 }, new[] { GameManager.instance.worldId, GameManager.instance.levelId });
		Assert.True(GameManager.instance.levelDownloadable);
		Assert.True(world.quickInfo.activeSelf);
		Click(world.NextButtonCollider.gameObject);
		Game.StepUntil(() => MainGameManagers.SharedInstance.IsWorldDownloaded(2));
		Assert.False(world.quickInfo.activeSelf);

		// With every owned bike on a bet, the layout is popped and pushed again; the push is
		// refused, the layout stays hidden and the popup explains why.
		foreach (UserBikeModel b in UserState.SharedInstance.Data.Bikes)
			b.onBet = 1;
		LayoutManager.instance.Pop();
		LayoutManager.instance.Push(layout, () => { });
		Assert.False(layout.gameObject.activeSelf);
		Assert.Equal("YOU DON'T HAVE ANY FREE BIKE", Popup);
	}

	[Fact]
	public void QuickSelectionPool_WrapsAtBothEnds()
	{
		// Index starts at 0. GetPrevious wraps to the last item, LevelId 3 at index 2, and GetNext
		// wraps back to index 0.
		QuickSelectionPool pool = new QuickSelectionPool(new[] { new LevelModel { LevelId = 1 }, new LevelModel { LevelId = 2 }, new LevelModel { LevelId = 3 } });
		Assert.Equal(3, ((LevelModel)pool.GetPrevious()).LevelId);
		Assert.Equal(1, ((LevelModel)pool.GetNext()).LevelId);
		// Two Nexts reach index 2, and the next one wraps to index 0, LevelId 1.
		pool.GetNext();
		pool.GetNext();
		Assert.Equal(1, ((LevelModel)pool.GetNext()).LevelId);
		Assert.Equal(0, pool.Index);
	}
}
