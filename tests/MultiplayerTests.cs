/*
 * Runs the multiplayer menu end to end against the test server that Game starts. Each test builds
 * the main menu's layouts by hand, signs a user in with real signUp and login posts, and clicks
 * tk2d buttons by their message names. It then checks layouts, texts, the user's resources and the
 * server's challenge list. Other players are simulated by posting to the server directly, so their
 * challenges exist before the menu fetches them. The server keeps its data across tests in the
 * process, so names carry a random tag and lists are filtered by name.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14 to 16: challenges, throwing a challenge, racing a friend, and the PvP badge of the main menu.</summary>
public class MultiplayerTests : IDisposable
{
	public void Dispose()
	{
		// Runs after each test. A log line containing Exception: or Error: fails the test.
		Assert.False(Game.Logged("Exception:") || Game.Logged("Error:"), "the game logged an error");
	}

	/// <summary>
	/// Eight hex characters of a new GUID keep names and emails unique on the shared server.
	/// </summary>
	static string Tag() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

	/// <summary>A user on the server stand-in, signed in on this device as the sign-in screen does.</summary>
	static void SignedIn(string name, string fb = "")
	{
		// A new email for every call prevents a signUp clash with users left by earlier tests. The
		// login reply goes straight to PopulateUserData.
		string email = name + Tag() + "@mail.com";
		Game.Post("/user/signUp", "{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\",\"user_name\":\"" + name + "\",\"fb_id\":\"" + fb + "\"}");
		GameManager.instance.PopulateUserData((Game.Post("/user/login", "{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\"}")));
	}

	/// <summary>Another player's device posts a race that opens a challenge.</summary>
	static void Thrown(string id, string name, int world, int level, double score, int betType, int amount, string bike = "1")
	{
		// user_score_json nests the world id, then the level id, then the race itself: bike stats,
		// bet_type, bet_ammount and score. bike_name is The Beast, which the accept test expects
		// uppercased on the card.
		Game.Post("/post_score", "{\"user_id\":\"" + id + "\",\"user_name\":\"" + name + "\",\"user_score_json\":{\"" + world + "\":{\"" + level + "\":{\"bike_id\":\"" + bike
			+ "\",\"bike_name\":\"The Beast\",\"bike_speed\":6,\"bike_boost_time\":3,\"bike_acceleration\":5,\"bike_switch_speed\":4,\"bike_slots\":1,\"bike_type\":\"type1\",\"bet_type\":" + betType + ",\"bet_ammount\":" + amount + ",\"score\":" + score + "}}}}");
	}

	static tk2dTextMesh Text(GameObject parent, string name) { return Game.Child(parent, name).AddComponent<tk2dTextMesh>(); }

	static T Group<T>(string name) where T : Component
	{
		// The group is created inactive, as the menu scene holds it, until a button or a test
		// shows it.
		GameObject go = Game.Child(null, name, false);
		return go.AddComponent<T>();
	}

	static ContentListView List(GameObject layout, GameObject cell)
	{
		// The list gets its own scrollable area, the given cell template, and a vertical spacing
		// of 3.
		ContentListView view = Game.Child(layout, "List").AddComponent<ContentListView>();
		view.scrollableArea = view.gameObject.AddComponent<tk2dUIScrollableArea>();
		view.cellPrefab = cell;
		view.verticalSpacing = 3f;
		return view;
	}

	// The scene's cell prefabs, as they would be loaded: active, outside the lists.
	static GameObject ChallengeCellPrefab()
	{
		// The fields are wired while the object is inactive, and it is activated only at the end.
		// The playable object and its two children each carry a sliced sprite, and the
		// affordability test reads the alpha of the playable object's own sprite.
		GameObject go = Game.Child(null, "ChallengeCell", false);
		ChallengeCell cell = go.AddComponent<ChallengeCell>();
		cell.srNo = Text(go, "SrNo"); cell.name = Text(go, "Name"); cell.arenaLevel = Text(go, "Arena");
		cell.dayOrNight = Text(go, "Level"); cell.time = Text(go, "Time");
		cell.playable = Game.Child(go, "Playable");
		cell.playable.AddComponent<tk2dSlicedSprite>();
		Game.Child(cell.playable, "A").AddComponent<tk2dSlicedSprite>();
		Game.Child(cell.playable, "B").AddComponent<tk2dSlicedSprite>();
		go.SetActive(true);
		return go;
	}

	static GameObject FriendCellPrefab()
	{
		GameObject go = Game.Child(null, "FriendCell", false);
		FacebookFriendCell cell = go.AddComponent<FacebookFriendCell>();
		cell.facebookName = Text(go, "Name");
		cell.srNo = Text(go, "SrNo");
		// The PvP test waits for this renderer's material to get a texture. defaultMaterial is a
		// blank material.
		cell.profilePicGO = Game.Child(go, "Picture");
		cell.profilePicGO.AddComponent<MeshRenderer>();
		cell.defaultMaterial = new Material();
		go.SetActive(true);
		return go;
	}

	/// <summary>The main menu scene's layouts, each a group object built inactive as the scene holds it.</summary>
	class Menu
	{
		/// <summary>
		/// Holds one field per layout so tests can click and assert on them directly.
		/// </summary>
		public MainMenuLayout main;
		public MultiplayerPanelLayout panel;
		public ChallengesLayout challenges;
		public ChallengeCardLayout card;
		public CompetingChallengeLayout competing;
		public ThrowChallengeLayout throwing;
		public BetSelectionLayout bet;
		public FriendsLayout friends;
		public PvpLayout pvp;
		public PvpChallengesLayout pvpChallenges;
	}

	static Menu MainMenu()
	{
		// Loads the MainMenu scene and steps one frame, so the layouts below are built after the
		// scene switch.
		GameManager.instance.RunScene("MainMenu");
		Engine.Step();
		Menu m = new Menu();
		Game.Child(null, "LayoutManager").AddComponent<LayoutManager>();

		// Groups are built before the layouts that reference them: the card before challenges and
		// pvpChallenges, the bet layout before throwing and pvp, and the panel before the main
		// menu. Each reference therefore already exists when it is assigned.
		m.competing = Group<CompetingChallengeLayout>("groupCompetingChallenge");
		m.card = Group<ChallengeCardLayout>("groupChallengeCard");
		GameObject card = m.card.gameObject;
		m.card.rider = Game.Child(card, "Rider").AddComponent<SpriteRenderer>();
		m.card.bike = Game.Child(card, "Bike").AddComponent<SpriteRenderer>();
		m.card.world = Game.Child(card, "World").AddComponent<SpriteRenderer>();
		m.card.dayOrNight = Text(card, "DayOrNight"); m.card.time = Text(card, "Time"); m.card.worldName = Text(card, "WorldName");
		m.card.bikeName = Text(card, "BikeName"); m.card.betDetail = Text(card, "Bet"); m.card.username = Text(card, "UserName");
		m.card.nextButton = Game.Child(card, "Next");
		m.card.groupCompetingChallengeLayout = m.competing;

		m.challenges = Group<ChallengesLayout>("groupChallenges");
		GameObject ch = m.challenges.gameObject;
		m.challenges.challengeContentView = List(ch, ChallengeCellPrefab());
		m.challenges.loadingPleaseWait = Game.Child(ch, "Loading", false);
		// The challenges list and the PvP challenges list share one card.
		m.challenges.challengeCard = m.card;
		m.challenges.selectionWithCash = Game.Child(ch, "Cash"); m.challenges.selectionWithoutBet = Game.Child(ch, "NoBet");
		m.challenges.selectionWithFuel = Game.Child(ch, "Fuel"); m.challenges.selectionWithBike = Game.Child(ch, "Bike");
		m.challenges.selectionWithShield = Game.Child(ch, "Shield"); m.challenges.selectionWithAll = Game.Child(ch, "All");

		m.bet = Group<BetSelectionLayout>("groupBetSelection");
		GameObject bet = m.bet.gameObject;
		m.bet.title = Text(bet, "Title"); m.bet.betInfo = Text(bet, "BetInfo");
		m.bet.selection01 = Game.Child(bet, "Nothing").transform; m.bet.selection02 = Game.Child(bet, "Cash").transform;
		m.bet.selection03 = Game.Child(bet, "Fuel").transform; m.bet.selection04 = Game.Child(bet, "Shield").transform;
		m.bet.selection05 = Game.Child(bet, "Bike").transform;
		// The pointer starts under the Nothing option. The bet test expects it to be reparented
		// under the option that is picked.
		m.bet.selectionPointer = Game.Child(m.bet.selection01.gameObject, "Pointer").transform;
		m.bet.plus = Game.Child(bet, "Plus"); m.bet.minus = Game.Child(bet, "Minus"); m.bet.ValueContainer = Game.Child(bet, "Value");

		m.throwing = Group<ThrowChallengeLayout>("groupThrowChallenge");
		// The throw layout and the PvP layout share one bet selection layout.
		m.throwing.groupBetSelectionLayout = m.bet;

		m.pvp = Group<PvpLayout>("groupPvp");
		m.pvp.groupBetSelectionLayout = m.bet;
		m.pvp.pvpTitle = Text(m.pvp.gameObject, "Title");

		m.friends = Group<FriendsLayout>("groupFriends");
		m.friends.friendsContentView = List(m.friends.gameObject, FriendCellPrefab());
		m.friends.groupPvpLayout = m.pvp;

		m.pvpChallenges = Group<PvpChallengesLayout>("groupPvpChallenges");
		m.pvpChallenges.challengeContentView = List(m.pvpChallenges.gameObject, ChallengeCellPrefab());
		m.pvpChallenges.loadingPleaseWait = Game.Child(m.pvpChallenges.gameObject, "Loading", false);
		m.pvpChallenges.challengeCard = m.card;

		m.panel = Group<MultiplayerPanelLayout>("PopUpMultiplayer");
		m.panel.groupThrowChallengeLayout = m.throwing;
		m.panel.groupChallengesLayout = m.challenges;
		m.panel.groupFriendsLayout = m.friends;

		GameObject menu = Game.Child(null, "groupMainMenu", false);
		m.main = menu.AddComponent<MainMenuLayout>();
		m.main.signInButton = Game.Child(menu, "SignInButton");
		m.main.SettingButtons = new GameObject[0];
		m.main.SocialButtons = Game.Child(menu, "SocialButtons");
		m.main.PopUpMultiplayer = m.panel.gameObject;
		m.main.groupPvpChallenges = m.pvpChallenges;
		// The PvP badge starts hidden, and its Count text holds the number the PvP test expects.
		m.main.PvpBadge = Game.Child(menu, "PvpBadge", false);
		m.main.PvpBadgeCount = Text(m.main.PvpBadge, "Count");
		// Only the main menu group is activated. The step lets it start its own challenge fetch,
		// and the wait below ends once no object named WWWCall followed by the race manager's
		// string form remains.
		menu.SetActive(true);
		Engine.Step();
		// The menu's own challenge fetch answered, as the race manager hands each answer to the last asker.
		Game.StepUntil(() => GameObject.Find("WWWCall" + GameManager.instance.raceManager) == null);
		// The multiplayer popup opens last, so every test starts on the panel.
		Game.Click(m.main, "OnButtonMultiplayer");
		return m;
	}

	static List<T> Cells<T>(ContentListView view) where T : Component
	{
		Engine.Step(); // a cleared list's cells go at the frame's end
		List<T> cells = new List<T>();
		// Collects T from each direct child in order. A child without T gives a null entry.
		foreach (Transform t in view.transform)
			cells.Add(t.GetComponent<T>());
		return cells;
	}

	/// <summary>The bike picked in the layout's bike selection, as QuickSelectionBike sets it.</summary>
	static void BikePicked(string id)
	{
		// Sets both the catalogue bike and the user's owned copy. If the user does not own the id,
		// SelectedBike becomes null.
		GameManager.instance.currentBike = WorldsManager.SharedInstance.Bikes.Find(b => b.Id == id);
		UserState.SharedInstance.SelectedBike = UserState.SharedInstance.Data.Bikes.Find(b => b.Id == id);
	}

	/// <summary>The race's end as the race scene drives it: the clock, then the result posted.</summary>
	static void RaceEnded(double sec)
	{
		// Callers pass 4 plus the intended time. The tests expect the posted score and the shown
		// time to be 4 lower: 4 + 70.5 posts 70.5, and 4 + 80 shows TIME : 80.
		GameManager.instance.sec = sec;
		GameManager.instance.raceManager.PostResults(GameManager.instance.raceManager.currentRace.GetBestScore());
	}

	static ChallengeRaceEndUI EndScreen()
	{
		// The end screen's texts are wired before it is activated. The tests call its Show methods
		// themselves.
		GameObject end = Game.Child(null, "ChallengeEnd", false);
		ChallengeRaceEndUI ui = end.AddComponent<ChallengeRaceEndUI>();
		ui.PlayerName = Text(end, "Name"); ui.Status = Text(end, "Status"); ui.Time = Text(end, "Time"); ui.PlayerAward = Text(end, "Award");
		end.SetActive(true);
		return ui;
	}

	static string OtherPlayer(string name)
	{
		// Signs a user up without signing in on this device and returns the server's user_id, so
		// challenges can be posted under it. The email comes from the name alone, so callers pass
		// tagged names.
		return (Game.Post("/user/signUp", "{\"user_email\":\"" + name + "@mail.com\",\"user_password\":\"secret1\",\"user_name\":\"" + name + "\"}"))["user_id"].ToString();
	}

	static List<ChallengeCell> Listed(Menu m, string name)
	{
		// Cells show at most 10 characters of a name, so the filter compares against the name cut
		// the same way. Matching by name skips challenges that other tests left on the server.
		return Cells<ChallengeCell>(m.challenges.challengeContentView).FindAll(c => c.name.text.StartsWith(name.Length > 10 ? name.Substring(0, 10) : name));
	}

	static Menu Started(string name, string fb = "")
	{
		// Resets the game, waits for the first scene's downloads and catalogues, signs in, then
		// opens the menu with the multiplayer popup up.
		Game.Fresh();
		Game.Start();
		SignedIn(name, fb);
		return MainMenu();
	}

	[Fact]
	public void Challenges_ListedAndOpened_Accepted_Raced_WonWithTheBet()
	{
		string zed = "Zedekiah" + Tag();
		// The challenge is posted before sign-in so the menu's fetch includes it. It is on world
		// 1, level 2, with a time of 83.45 and bet type 1 for 200, which the card shows as cash.
		Thrown(OtherPlayer(zed), zed, 1, 2, 83.45, 1, 200);
		Menu m = Started("Ann");

		Game.Click(m.panel, "OnButtonChallenges");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);
		ChallengeCell cell = Listed(m, zed)[0];
		// The 16-character name shows as its first 10 characters plus two dots, and 83.45 is
		// written as 83'45".
		Assert.Equal(zed.Substring(0, 10) + "..", cell.name.text);
		Assert.Equal("Desert Day", cell.arenaLevel.text);
		Game.Click(cell, "OnCellClick");
		Assert.True(m.card.gameObject.activeSelf);
		Assert.Equal("83'45\"", m.card.time.text);
		Assert.Equal("BET: CASH X 200", m.card.betDetail.text);
		Assert.Equal(zed.Substring(0, 10) + "..", m.card.username.text);
		Assert.Equal("DESERT - 2", m.card.worldName.text);

		// Next on the card leaves only the competing layout shown. Next there takes one fuel and
		// loads W1L1N with the challenge's level 2, and this world 1 race is not marked
		// downloadable.
		Game.Click(m.card, "OnButtonNext");
		Assert.True(m.competing.gameObject.activeSelf && !m.card.gameObject.activeSelf && !m.challenges.gameObject.activeSelf);
		int fuel = UserState.SharedInstance.Data.Fuel, coins = UserState.SharedInstance.Data.Coins;
		Game.Click(m.competing, "OnButtonNext");
		Assert.Equal("W1L1N", Application.loadedLevelName);
		Assert.Equal(fuel - 1, UserState.SharedInstance.Data.Fuel);
		Assert.False(GameManager.instance.levelDownloadable);
		Assert.Equal(2, GameManager.instance.levelId);

		// A time of 80 beats 83.45. The wait polls the server until the challenge is gone, after
		// which the 200-coin bet has been credited.
		RaceEnded(4 + 80.0);
		Game.StepUntil(() => !Game.Post("/get_challanges", "{}").ToJson().Contains(zed));
		Assert.Equal(coins + 200, UserState.SharedInstance.Data.Coins);
		ChallengeRaceEndUI ui = EndScreen();
		ui.ShowChallengeWinnerEndUI();
		Assert.Equal("You WON", ui.Status.text);
		Assert.Equal("Ann VS " + zed, ui.PlayerName.text);
		Assert.Equal("TIME : 80", ui.Time.text);
		Assert.Equal("200 x Cash", ui.PlayerAward.text);
	}

	[Fact]
	public void Throw_SlidesIn_CashBetPicked_FuelPaid_ScoreListedAsChallenge()
	{
		string cy = "Cy" + Tag();
		Menu m = Started(cy);
		string me = UserState.SharedInstance.Data.UserId;
		Game.Click(m.panel, "OnButtonThrowChallenge");
		Assert.True(m.throwing.gameObject.activeSelf && !m.main.gameObject.activeSelf);
		// The throw layout starts 15 units down and has slid to 0 after 20 frames.
		Assert.Equal(-15f, m.throwing.transform.localPosition.y);
		Game.Steps(20);
		Assert.Equal(0f, m.throwing.transform.localPosition.y);

		BikePicked("1");
		Game.Click(m.throwing, "OnButtonNext");
		Assert.True(m.bet.gameObject.activeSelf && m.throwing.gameObject.activeSelf);
		Assert.Equal("Bet : Nothing", m.bet.title.text);
		// A fresh user with 1000 coins starts the cash bet at 1000, and one decrement lowers it by
		// 100 to 900.
		Game.Click(m.bet, "OnSelection02");
		Game.Click(m.bet, "OnButtonDecrement");
		Assert.Equal("900", m.bet.betInfo.text);
		Game.Click(m.bet, "OnButtonNext");
		Assert.Equal("W1L1N", Application.loadedLevelName);
		// The race takes one of the fresh user's 10 fuel, and a ThrowRace is the current race.
		Assert.Equal(9, UserState.SharedInstance.Data.Fuel);
		Assert.IsType<ThrowRace>(GameManager.instance.raceManager.currentRace);

		RaceEnded(4 + 70.5);
		Game.StepUntil(() => Game.Logged("Score Posting Successed"));
		// The server's challenge list is searched by this user's id. The posted bet and time must
		// match what was picked and raced.
		JsonData listed = (Game.Post("/get_challanges", "{}"))["challanges"];
		JsonData mine = null;
		for (int i = 0; i < listed.Count; i++)
			if ((string)listed[i]["user_id"] == me) mine = listed[i];
		Assert.Equal(cy, (string)mine["user_name"]);
		Assert.Equal(1, (int)mine["bet_type"]);
		Assert.Equal(900, (int)mine["bet_ammount"]);
		Assert.Equal(70.5, (double)mine["score"]);
		Assert.Equal("1", (string)mine["bikes"]["bike_id"]);
	}

	[Fact]
	public void Pvp_NameRefreshed_FriendsListed_FriendPicked_RacePosted_FriendSeesBadgeOnce()
	{
		string fb = "fb" + Tag(), bob = "fb" + Tag();
		Menu m = Started("Ann", fb);
		// Once PvP opens, the Facebook account's name replaces the name the user signed up with.
		FB.StandInUser = new FB.StandInAccount { Id = fb, Name = "Ann Lee" };
		FB.Login("", null);
		FB.StandInFriends = new List<FB.StandInFriend> {
			new FB.StandInFriend { Id = bob, Name = "Bob Ray", PictureUrl = "http://graph.example/bob.jpg" },
			new FB.StandInFriend { Id = "fb" + Tag(), Name = "Christopher Robin", PictureUrl = "http://graph.example/c.jpg" } };

		Game.Click(m.panel, "OnButtonPvP");
		Assert.Equal("Ann Lee", UserState.SharedInstance.Data.UserName);
		Assert.True(m.friends.gameObject.activeSelf && !m.panel.gameObject.activeSelf);
		List<FacebookFriendCell> cells = Cells<FacebookFriendCell>(m.friends.friendsContentView);
		// Friend names keep the input order. The long name is cut to 10 characters plus two dots.
		Assert.Equal(new[] { "Bob Ray", "Christopher.." }, cells.ConvertAll(c => c.facebookName.text));
		// Waits until the first cell's renderer has a texture, then picks that friend.
		Game.StepUntil(() => cells[0].profilePicGO.GetComponent<Renderer>().material.mainTexture != null);
		Game.Click(cells[0], "OnCellClick");
		Assert.Equal("Ann Vs Bob", m.pvp.pvpTitle.text);
		BikePicked("1");
		Game.Click(m.pvp, "OnButtonNext");
		// Picks a fuel bet and lowers it from 10 to 9. The friend later sees this value on the
		// card as FUEL X 9.
		Game.Click(m.bet, "OnSelection03");
		Game.Click(m.bet, "OnButtonDecrement");
		Game.Click(m.bet, "OnButtonNext");
		Assert.Equal(Constants.MultiplayerMode.P2P, GameManager.instance.raceManager.mode);
		RaceEnded(4 + 70.5);
		Game.StepUntil(() => Game.Logged("Challenge Race"));

		// The device then switches to the friend, who signs up and logs in by fb_id alone, and the
		// menu is rebuilt.
		Game.Post("/user/signUp", "{\"fb_id\":\"" + bob + "\",\"user_name\":\"Bob Ray\"}");
		GameManager.instance.PopulateUserData((Game.Post("/user/login", "{\"fb_id\":\"" + bob + "\"}")));
		m = MainMenu();
		Game.StepUntil(() => m.main.PvpBadge.activeSelf);
		Assert.Equal("1", m.main.PvpBadgeCount.text);
		// Opening the throw layout and backing out leads to update_user being logged. The badge
		// must still count the same single challenge afterwards.
		Game.Click(m.panel, "OnButtonThrowChallenge");
		Game.Click(m.throwing, "OnButtonBack");
		Game.StepUntil(() => Game.Logged("update_user") && m.main.PvpBadge.activeSelf);
		Assert.Equal("1", m.main.PvpBadgeCount.text);
		// The notification button opens the PvP challenges list, whose first cell is the challenge
		// just raced.
		Game.Click(m.main, "OnButtonPvpNotification");
		ChallengeCell cell = Cells<ChallengeCell>(m.pvpChallenges.challengeContentView)[0];
		Assert.Equal("Ann Lee", cell.name.text);
		Game.Click(cell, "OnCellClick");
		Assert.Equal("BET: FUEL X 9", m.card.betDetail.text);
	}

	[Fact]
	public void ChallengeTabs_FilterByWager_NoBetTabAlone_OwnAndUnknownWorldsLeftOut()
	{
		string x = "X_" + Tag(), ann = "An" + Tag();
		string xid = OtherPlayer(x);
		// Each bet type gets a time of 60 plus its type, so a cell's time text names its bet. A
		// challenge on world 9, which the catalogue lacks, and one from the signed-in user are
		// also posted, and neither may ever be listed.
		foreach (int bet in new[] { 0, 1, 2, 3, 6 })
			Thrown(xid, x, 1, 1, 60 + bet, bet, bet == 0 ? 0 : 1);
		Thrown(xid, x, 9, 1, 50, 1, 1);
		Menu m = Started(ann);
		Thrown(UserState.SharedInstance.Data.UserId, ann, 1, 1, 50, 1, 1);
		Game.Click(m.panel, "OnButtonChallenges");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);

		// Each wager tab lists only its own bet type. The all-bets tab lists every wagered
		// challenge but not the no-bet one, which only its own tab shows.
		string[][] tabs = {
			new[] { "SwitchToWithCashBet", "61" }, new[] { "SwitchToBetWithFuel", "62" }, new[] { "SwitchToBetWithShield", "63" },
			new[] { "SwitchToBetWithBike", "66" }, new[] { "SwitchToBetWithAllBets", "61 62 63 66" }, new[] { "SwitchToWithoutBet", "60" } };
		foreach (string[] tab in tabs)
		{
			Game.Click(m.challenges, tab[0]);
			Assert.Equal(tab[1], string.Join(" ", Listed(m, x).ConvertAll(c => c.time.text)));
			Assert.Empty(Listed(m, ann));
		}
		// After the loop the no-bet tab is the highlighted one, not the all-bets tab.
		Assert.True(m.challenges.selectionWithoutBet.activeSelf && !m.challenges.selectionWithAll.activeSelf);
	}

	[Fact]
	public void ChallengeTabs_NoBetTabWhileNoneListed_ShowsNone()
	{
		Menu m = Started("Bo" + Tag());
		Game.Click(m.panel, "OnButtonChallenges");
		// The no-bet tab is picked right after opening, with no wait for the fetch. The loader
		// must be hidden and the list empty.
		Game.Click(m.challenges, "SwitchToWithoutBet");
		Assert.False(m.challenges.loadingPleaseWait.activeSelf);
		Assert.Equal(0, m.challenges.challengeContentView.transform.childCount);
	}

	[Fact]
	public void ChallengeFetch_FailedOrEmpty_LoaderHidden_AnswerShownUnderTheHighlightedTab()
	{
		string x = "X_" + Tag();
		string xid = OtherPlayer(x);
		Thrown(xid, x, 1, 1, 61, 1, 1);
		Thrown(xid, x, 1, 1, 62, 2, 1);
		Menu m = Started("Gus" + Tag());
		// This loopback port has no test server, so the fetch fails. The loader must still hide,
		// and the list must stay empty.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");
		Game.Click(m.panel, "OnButtonChallenges");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);
		Assert.Equal(0, m.challenges.challengeContentView.transform.childCount);

		// A server with no challenge yet answers the first fetch; the fuel tab's fetch lists them.
		Microsoft.AspNetCore.Builder.WebApplication empty = GameServerApp.Create("http://127.0.0.1:0");
		empty.StartAsync().Wait();
		m = Started("Gus" + Tag());
		Environment.SetEnvironmentVariable("WWW_BASE_URL", System.Linq.Enumerable.First(empty.Urls));
		Game.Click(m.panel, "OnButtonChallenges");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);
		Environment.SetEnvironmentVariable("WWW_BASE_URL", Game.ServerUrl);
		Game.Click(m.challenges, "SwitchToBetWithFuel");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);
		Assert.Equal("62", string.Join(" ", Listed(m, x).ConvertAll(c => c.time.text)));

		// The fuel tab picked while the cash tab's fetch runs: both answers shown under it, once.
		m = Started("Gus" + Tag());
		// The fuel tab is picked while the cash tab's fetch is still running.
		Game.Click(m.panel, "OnButtonChallenges");
		Game.Click(m.challenges, "SwitchToBetWithFuel");
		Game.StepUntil(() => GameObject.Find("WWWCall" + GameManager.instance.raceManager) == null);
		// The fuel tab stays highlighted and lists only the fuel bet. The all-bets tab then shows
		// both bets without another wait, so both answers are kept, each once.
		Assert.True(m.challenges.selectionWithFuel.activeSelf);
		Assert.Equal("62", string.Join(" ", Listed(m, x).ConvertAll(c => c.time.text)));
		Game.Click(m.challenges, "SwitchToBetWithAllBets");
		Assert.Equal("61 62", string.Join(" ", Listed(m, x).ConvertAll(c => c.time.text)));
		// Stops the extra server that this test started.
		empty.StopAsync().Wait();
	}

	[Fact]
	public void ChallengeCells_AffordabilityPerBetKind_MissingResourcesSaid()
	{
		string y = "Y_" + Tag();
		string yid = OtherPlayer(y);
		// The user holds 1000 coins, 10 fuel, no shield: a cash or shield bet may be all that is held,
		// a fuel bet must be less, as the race takes one fuel.
		int[][] cases = { new[] { 1, 1000, 1 }, new[] { 1, 1001, 0 }, new[] { 2, 9, 1 }, new[] { 2, 10, 0 }, new[] { 3, 1, 0 }, new[] { 6, 1, 1 }, new[] { 0, 0, 1 } };
		for (int i = 0; i < cases.Length; i++)
			Thrown(yid, y, 1, 1, 70 + i, cases[i][0], cases[i][1]);
		Menu m = Started("Bo" + Tag());
		Game.Click(m.panel, "OnButtonChallenges");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);
		int seen = 0;
		foreach (string tab in new[] { "SwitchToBetWithAllBets", "SwitchToWithoutBet" })
		{
			Game.Click(m.challenges, tab);
			foreach (ChallengeCell cell in Listed(m, y))
			{
				seen++;
				int[] c = cases[int.Parse(cell.time.text) - 70];
				Game.Click(cell, "OnCellClick");
				Assert.Equal(c[2] == 1, m.card.gameObject.activeSelf);
				// An affordable cell has full alpha and opens the card. Any other cell has alpha
				// 0.5 and shows the missing kind and amount instead.
				Assert.Equal(c[2] == 1 ? 1f : 0.5f, cell.playable.GetComponent<tk2dSlicedSprite>().color.a);
				if (c[2] == 1)
					Game.Click(m.card, "OnButtonBack");
				else
					Assert.Equal("YOU DON'T HAVE ENOUGH RESOURCES.\nREQUIRED RESOURCES (" + new[] { "", "CASH", "FUEL", "SHIELD" }[c[0]] + ":" + c[1] + ")", MainGameManagers.SharedInstance.infotext.text);
			}
		}
		// Each case is seen exactly once across the two tabs, and the no-bet case appears only on
		// its own tab.
		Assert.Equal(cases.Length, seen);
	}

	[Fact]
	public void Accepting_NeedsFuel_RacesTheChallengesWorldAndLevel_LostPaysTheBet()
	{
		string w = "W_" + Tag();
		// The challenge is on world 2, level 3, on bike 2, with bet type 2, which the card and the
		// loss show as fuel, for 3.
		Thrown(OtherPlayer(w), w, 2, 3, 55.5, 2, 3, "2");
		Menu m = Started("Cal" + Tag());
		Game.Click(m.panel, "OnButtonChallenges");
		Game.StepUntil(() => !m.challenges.loadingPleaseWait.activeSelf);
		Game.Click(m.challenges, "SwitchToBetWithFuel");
		ChallengeCell cell = Listed(m, w)[0];
		Assert.Equal("City Night", cell.arenaLevel.text);
		Assert.Equal("Level 3", cell.dayOrNight.text);
		Game.Click(cell, "OnCellClick");
		Assert.Equal("CITY - 3", m.card.worldName.text);
		Assert.Equal("NIGHT", m.card.dayOrNight.text);
		Assert.Equal("THE BEAST", m.card.bikeName.text);
		Game.Click(m.card, "OnButtonNext");

		// With no fuel, Next shows the fuel message and the scene stays MainMenu.
		UserState.SharedInstance.Data.Fuel = 0;
		Game.Click(m.competing, "OnButtonNext");
		Assert.Equal("SORRY\n YOU DON'T  HAVE ENOUGH FUEL", MainGameManagers.SharedInstance.infotext.text);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		UserState.SharedInstance.Data.Fuel = 10;
		// With fuel restored, the race loads with the challenge's world 2 and level 3, marked
		// downloadable, and world 2 becomes the current world.
		Game.Click(m.competing, "OnButtonNext");
		Assert.Equal("W1L1N", Application.loadedLevelName);
		Assert.True(GameManager.instance.levelDownloadable);
		Assert.Equal(2, GameManager.instance.worldId);
		Assert.Equal(3, GameManager.instance.levelId);
		Assert.Equal(2, WorldsManager.SharedInstance.CurrentWorldNo);

		// A time of 60 loses to 55.5. The user pays one fuel for the race and 3 for the bet,
		// leaving 10 - 1 - 3 = 6.
		RaceEnded(4 + 60);
		Assert.Equal(10 - 1 - 3, UserState.SharedInstance.Data.Fuel);
		ChallengeRaceEndUI ui = EndScreen();
		ui.ShowChallengeDefeatEndUI();
		Assert.Equal("You LOST", ui.Status.text);
		Assert.Equal("-3 x Feul", ui.PlayerAward.text);
		Game.StepUntil(() => !Game.Post("/get_challanges", "{}").ToJson().Contains(w));
	}

	[Fact]
	public void BetSelection_LimitsAndSteps_BikeNotForFirstBike_NoFuelNoRace()
	{
		Menu m = Started("Di" + Tag());
		// 1050 coins and 2 shields set the limits the steps below check.
		UserState.SharedInstance.Data.Coins = 1050;
		UserState.SharedInstance.Data.Shields = 2;
		Game.Click(m.panel, "OnButtonThrowChallenge");
		BikePicked("1");
		Game.Click(m.throwing, "OnButtonNext");
		// The bike option is hidden when the first bike is picked. The value controls stay hidden
		// until a wager kind is chosen.
		Assert.False(m.bet.selection05.gameObject.activeSelf);
		Assert.False(m.bet.plus.activeSelf || m.bet.minus.activeSelf || m.bet.ValueContainer.activeSelf);
		// 1050 coins start the cash bet at 1000, increment stays at 1000, and decrement gives 900.
		// Fuel starts at 10. Shields step between 1 and 2. Nothing shows 0.
		string[][] steps = {
			new[] { "OnSelection02", "Bet : Cash", "1000" }, new[] { "OnButtonIncrement", "Bet : Cash", "1000" },
			new[] { "OnButtonDecrement", "Bet : Cash", "900" }, new[] { "OnSelection03", "Bet : Feul", "10" },
			new[] { "OnButtonDecrement", "Bet : Feul", "9" }, new[] { "OnSelection04", "Bet : Shield", "2" },
			new[] { "OnButtonDecrement", "Bet : Shield", "1" }, new[] { "OnButtonDecrement", "Bet : Shield", "1" },
			new[] { "OnButtonIncrement", "Bet : Shield", "2" }, new[] { "OnButtonIncrement", "Bet : Shield", "2" },
			new[] { "OnSelection01", "Bet : Nothing", "0" } };
		foreach (string[] step in steps)
		{
			Game.Click(m.bet, step[0]);
			Assert.Equal(step[1] + " " + step[2], m.bet.title.text + " " + m.bet.betInfo.text);
		}
		// With 50 coins and no shields, both the cash and shield bets show 0, and decrement stays
		// at 0.
		UserState.SharedInstance.Data.Coins = 50;
		UserState.SharedInstance.Data.Shields = 0;
		foreach (string[] step in new[] { new[] { "OnSelection02", "Bet : Cash", "0" }, new[] { "OnButtonDecrement", "Bet : Cash", "0" },
			new[] { "OnSelection04", "Bet : Shield", "0" }, new[] { "OnButtonDecrement", "Bet : Shield", "0" } })
		{
			Game.Click(m.bet, step[0]);
			Assert.Equal(step[1] + " " + step[2], m.bet.title.text + " " + m.bet.betInfo.text);
		}
		Game.Click(m.bet, "OnButtonBack");
		// Once the user owns and picks a second bike, the bike option appears. Picking it names
		// that bike and moves the pointer under selection05.
		UserState.SharedInstance.Data.Bikes.Add(new UserBikeModel { Id = "2", Name = "The Phantom" });
		BikePicked("2");
		Game.Click(m.throwing, "OnButtonNext");
		Assert.True(m.bet.selection05.gameObject.activeSelf);
		Game.Click(m.bet, "OnSelection05");
		Assert.Equal("Bet : Bike The Phantom", m.bet.title.text + " " + m.bet.betInfo.text);
		Assert.Same(m.bet.selection05, m.bet.selectionPointer.parent);

		// With no fuel, Next shows the fuel message, the scene stays MainMenu, and no fuel is
		// taken.
		UserState.SharedInstance.Data.Fuel = 0;
		Game.Click(m.bet, "OnButtonNext");
		Assert.Equal("SORRY\n YOU DON'T  HAVE ENOUGH FUEL", MainGameManagers.SharedInstance.infotext.text);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(0, UserState.SharedInstance.Data.Fuel);
	}

	[Fact]
	public void Pvp_WithoutFacebookId_AttachOffered_DifferentAccountRefused()
	{
		Menu m = Started("Eve" + Tag());
		string fb = "fb" + Tag();
		FB.StandInUser = new FB.StandInAccount { Id = fb, Name = "Eve Fox" };
		Game.Click(m.panel, "OnButtonPvP");
		// A user without a Facebook id sees the Facebook popup. Attaching stores the account's id
		// and then opens the friends layout.
		Assert.True(MainGameManagers.SharedInstance.facebookPopup.activeSelf);
		MainGameManagers.SharedInstance.FacebookPopupOnAttach();
		Game.StepUntil(() => m.friends.gameObject.activeSelf);
		Assert.Equal(fb, UserState.SharedInstance.Data.UserfbId);

		// A user who has a different Facebook id meets the account already attached to the first
		// user. PvP is refused with a message, and the panel stays shown.
		m = Started("Fay" + Tag(), "fb" + Tag());
		FB.StandInUser = new FB.StandInAccount { Id = fb, Name = "Eve Fox" };
		Game.Click(m.panel, "OnButtonPvP");
		Assert.StartsWith("THIS FACEBOOK ACCOUNT IS ALREADY ASSOCIATED", MainGameManagers.SharedInstance.infotext.text);
		Assert.False(m.friends.gameObject.activeSelf);
		Assert.True(m.panel.gameObject.activeSelf);
	}
}
