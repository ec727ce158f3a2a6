/*
 * Drives the account flows through the same message names the scene buttons send. Each test first
 * calls Started to get a newly started game, then builds the objects a scene would hold (the
 * registration popup, the settings or main menu button events, a free panel, a pop-in menu) and
 * assigns their fields while inactive, so their startup code sees complete references. Seed and
 * SignedIn create users directly with Game.Post. The tests then step the engine until server
 * replies show up in UserState, WorldsManager, AchievmentsManager or the loaded level name.
 * Dispose fails a test if the game logged an exception or error.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Sign up, sign in, Facebook, the menus and settings, from the buttons the scenes would click.</summary>
public class AccountTests : IDisposable
{
	public void Dispose()
	{
		// xUnit disposes the class after each test, so this check runs once per test. The
		// unreachable-server test removes its expected 'WWW Error: ' lines before returning.
		Assert.False(Game.Logged("Exception:") || Game.Logged("Error:"), "the game logged an error");
	}

	static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com"; }

	/// <summary>
	/// Turns the named child into a text input whose inputLabel is a text mesh on its own "Label"
	/// child.
	/// </summary>
	static tk2dUITextInput Input(GameObject parent, string name)
	{
		tk2dUITextInput input = Game.Child(parent, name).AddComponent<tk2dUITextInput>();
		input.inputLabel = Game.Child(input.gameObject, "Label").AddComponent<tk2dTextMesh>();
		return input;
	}

	/// <summary>
	/// The hint text meshes are non-public instance fields, so they are reached by reflection. If
	/// the field name does not match, GetField returns null and the caller throws.
	/// </summary>
	static FieldInfo Hint(string field) { return typeof(RegistrationController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic); }

	/// <summary>
	/// activeSelf reads the hint object's own flag whatever its parents' state, so a hint counts as
	/// shown even while the forms are inactive.
	/// </summary>
	static bool Hinted(RegistrationController reg, string field) { return ((tk2dTextMesh)Hint(field).GetValue(reg)).gameObject.activeSelf; }

	/// <summary>The registration scene: the popup, its forms, inputs, hints and buttons, and the scene's button events.</summary>
	static RegistrationController Registration()
	{
		GameManager.instance.RunScene("RegistrationScene");
		Engine.Step();
		GameObject popup = new GameObject("RegistrationPopUp");
		// Forms starts inactive so RegistrationController's startup does not run until every field
		// below is assigned. Unity defers Awake on inactive objects until activation.
		GameObject forms = Game.Child(popup, "Forms", false);
		RegistrationController reg = forms.AddComponent<RegistrationController>();
		reg.SignInForm = Game.Child(forms, "SignInForm");
		// SignUpForm and SignInButton start hidden while SignInForm and SignUpButton show: the
		// sign-in layout that the form-switch checks start from.
		reg.SignUpForm = Game.Child(forms, "SignUpForm", false);
		reg.SignInButton = Game.Child(forms, "SignInFormButton", false);
		reg.SignUpButton = Game.Child(forms, "SignUpFormButton");
		reg.signIn = Game.Child(reg.SignInForm, "SignIn");
		reg.signIn.AddComponent<BoxCollider>();
		reg.signUp = Game.Child(reg.SignUpForm, "SignUp");
		reg.signUp.AddComponent<BoxCollider>();
		reg.signInEmail = Input(reg.SignInForm, "Email");
		reg.signInPassword = Input(reg.SignInForm, "Password");
		reg.signUpEmail = Input(reg.SignUpForm, "Email");
		reg.signUpUsername = Input(reg.SignUpForm, "Username");
		reg.signUpPassword = Input(reg.SignUpForm, "Password");
		// Each hint starts inactive, so Hinted reads false until validation turns that hint on.
		foreach (string hint in new[] { "Hint_SignIn_Email", "Hint_SignIn_Password", "Hint_SignUp_Username", "Hint_SignUp_Email", "Hint_SignUp_Password" })
			Hint(hint).SetValue(reg, Game.Child(forms, hint, false).AddComponent<tk2dTextMesh>());
		GameObject events = new GameObject("ButtonEvents");
		// Inactive for the same reason as Forms. The fields below point at the controller's own
		// inputs, so both scripts read the same texts.
		events.SetActive(false);
		reg.BtnEventHandler = events.AddComponent<ButtonEventsScript>();
		reg.BtnEventHandler.signIn_TextField = reg.signInEmail;
		reg.BtnEventHandler.signIn_PasswrdField = reg.signInPassword;
		reg.BtnEventHandler.signUp_EmailField = reg.signUpEmail;
		reg.BtnEventHandler.signUp_TextField = reg.signUpUsername;
		reg.BtnEventHandler.signIUp_PassWordField = reg.signUpPassword;
		events.SetActive(true);
		forms.SetActive(true);
		// One step lets the newly activated components run before any click is sent.
		Engine.Step();
		return reg;
	}

	/// <summary>
	/// Follows the scene's order: switch to the sign-up form, fill the three fields, validate
	/// (which enables the SignUp collider when all are valid), then send SignUpCall.
	/// </summary>
	static void SignUp(RegistrationController reg, string email, string name, string password)
	{
		Game.Click(reg, "SignUpButtonClick");
		reg.signUpEmail.Text = email;
		reg.signUpUsername.Text = name;
		reg.signUpPassword.Text = password;
		reg.SendMessage("SignUpFormValidation");
		Game.Click(reg, "SignUpCall");
	}

	static string Seed(string json)
	{
		// The cast expects the sign-up reply to carry user_id as a string.
		return (string)Game.Post("/user/signUp", json)["user_id"];
	}

	static void Started()
	{
		Game.Fresh();
		// startedBefore is static and non-public, so it keeps its value from one test to the next
		// in a process. Zeroing it by reflection makes each test start from 0.
		typeof(ButtonEventsScript).GetField("startedBefore", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		Game.Start();
	}

	[Fact]
	public void SignUp_CreatesUser_SendsGameConnect_ClosesForm()
	{
		Started();
		RegistrationController reg = Registration();
		string email = Unique("ann");

		SignUp(reg, email, "ann_rider", "secret1");
		// UserId starts empty, so a non-empty id marks the sign-up reply. The name is awaited as
		// well before anything is asserted.
		Game.StepUntil(() => UserState.SharedInstance.Data.UserId != "");
		Game.StepUntil(() => UserState.SharedInstance.Data.UserName == "ann_rider");

		// The Game Connect log line must open with JSON holding the new user's id, which ties the
		// connect call to the user just created.
		Assert.True(Game.Logged("Game Connect call : {\"user_id\":\"" + UserState.SharedInstance.Data.UserId + "\""));
		// reg sits on Forms, so its parent is the RegistrationPopUp object. A successful sign-up
		// is expected to hide it.
		Assert.False(reg.transform.parent.gameObject.activeSelf);
		Assert.Equal(email, UserState.SharedInstance.Data.email);
	}

	[Fact]
	public void SignUpValidation_HintsEachInvalidField_EnablesSignUpOnlyWhenAllValid()
	{
		Started();
		RegistrationController reg = Registration();
		Game.Click(reg, "SignUpButtonClick");
		BoxCollider signUp = reg.signUp.GetComponent<BoxCollider>();
		string[] hints = { "Hint_SignUp_Email", "Hint_SignUp_Username", "Hint_SignUp_Password" };
		// Each row holds email, username, password, then the expected hint pattern in the order of
		// hints. For example, "010" means only the username hint shows, for the name "b!".
		string[][] cases = {
			new[] { "not-an-email", "bob", "secret1", "100" },
			new[] { "bob@mail.com", "b!", "secret1", "010" },
			new[] { "bob@mail.com", "bob", "123", "001" },
			new[] { "bob@mail.com", "bob", "secret1", "000" },
		};
		foreach (string[] c in cases)
		{
			reg.signUpEmail.Text = c[0];
			reg.signUpUsername.Text = c[1];
			reg.signUpPassword.Text = c[2];
			reg.SendMessage("SignUpFormValidation");
			Assert.Equal(c[3], string.Concat(Array.ConvertAll(hints, h => Hinted(reg, h) ? "1" : "0")));
			// The SignUp collider is expected to be enabled only on the row with no hints.
			Assert.Equal(c[3] == "000", signUp.enabled);
		}
		// After the all-valid row, a bad email is typed without validating again, and SignUpCall
		// is expected not to show the loading popup.
		reg.signUpEmail.Text = "bad";
		Game.Click(reg, "SignUpCall");
		Assert.False(MainGameManagers.SharedInstance.loadingPopUp.activeSelf);
	}

	[Fact]
	public void SignUp_TakenEmail_InfoAndFieldsCleared_OtherStatus_BadRequest()
	{
		Started();
		string email = Unique("taken");
		Seed("{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\",\"user_name\":\"first\"}");
		RegistrationController reg = Registration();

		SignUp(reg, email, "second", "secret2");
		// The loading popup going away marks the reply to the second sign-up with the seeded
		// address.
		Game.StepUntil(() => !MainGameManagers.SharedInstance.loadingPopUp.activeSelf);

		Assert.Equal("USER ALREADY EXIST", MainGameManagers.SharedInstance.infotext.text);
		// Concatenation checks in one assertion that all three fields were cleared.
		Assert.Equal("", reg.signUpEmail.Text + reg.signUpUsername.Text + reg.signUpPassword.Text);
		Assert.True(reg.transform.parent.gameObject.activeSelf);
		Assert.Equal("", UserState.SharedInstance.Data.UserId);

		// Calls the reply handler directly with code 2, the code used in this sign-up test (the
		// sign-in test uses 1). A 400 status is expected to show BAD REQUEST and hide the popup,
		// unlike the taken-email reply.
		reg.NetworkCallSuccess(2, LitJson.JsonMapper.ToObject("{\"status_code\":400,\"message\":\"bad request\"}"));
		Assert.Equal("BAD REQUEST", MainGameManagers.SharedInstance.infotext.text);
		Assert.False(reg.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void SignIn_PopulatesUser_UnlocksWorlds_LoadsAchievements_LoadsMainMenu_CountsLoginAchievement()
	{
		Started();
		string email = Unique("cat");
		string id = Seed("{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\",\"user_name\":\"cat\"}");
		// achivement_state is sent as a JSON string holding JSON, so the inner object is
		// serialized once more to quote and escape it.
		string state = System.Text.Json.JsonSerializer.Serialize("{\"achivement_state\":[{\"id\":1,\"claimedProgress\":0,\"currentProgress\":1}]}");
		// Stores 3 worlds, 7 levels and achievement 1 at progress 1 on the server, so sign-in can
		// be checked to carry them into the managers.
		Game.Post("/user/update_user", "{\"user_id\":\"" + id + "\",\"user_unlocked_worlds\":3,\"user_unlocked_levels\":7,\"achivement_state\":" + state + "}");
		RegistrationController reg = Registration();

		reg.signInEmail.Text = email;
		reg.signInPassword.Text = "secret1";
		reg.SendMessage("SignInFormValidation");
		// Valid email and a six-character password enable the sign-in collider.
		Assert.True(reg.signIn.GetComponent<BoxCollider>().enabled);
		Game.Click(reg, "SignInCall");
		Game.StepUntil(() => Application.loadedLevelName == "MainMenu");

		Assert.Equal(id, UserState.SharedInstance.Data.UserId);
		Assert.Equal("cat", UserState.SharedInstance.Data.UserName);
		Assert.Equal(3, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds);
		Assert.Equal(7, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels);
		Assert.Equal(1, AchievmentsManager.SharedInstance.userAchievements.Find(a => a.id == 1).currentProgress);
		// The login achievement is looked up by its description, not a fixed id. Progress 1 shows
		// that signing in counted it.
		int login = AchievmentsManager.SharedInstance.metaAchievmentsList.Find(a => a.Description == "Login for Online Play").AchievmentId;
		Assert.Equal(1, AchievmentsManager.SharedInstance.userAchievements.Find(a => a.id == login).currentProgress);
	}

	[Fact]
	public void SignIn_WrongPassword_InvalidAndCleared_OtherStatus_BadRequest_FormButtonsSwitch()
	{
		Started();
		string email = Unique("dan");
		Seed("{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\",\"user_name\":\"dan\"}");
		RegistrationController reg = Registration();

		reg.signInEmail.Text = email;
		reg.signInPassword.Text = "secret9";
		// The wrong password is sent without validating first, so only the server decides.
		Game.Click(reg, "SignInCall");
		Game.StepUntil(() => !MainGameManagers.SharedInstance.loadingPopUp.activeSelf);

		Assert.Equal("EMAIL OR PASSWORD IS INVALID", MainGameManagers.SharedInstance.infotext.text);
		Assert.Equal("", reg.signInEmail.Text + reg.signInPassword.Text);
		Assert.Equal("", UserState.SharedInstance.Data.UserId);
		// A failed sign-in is expected to stay on the registration scene.
		Assert.Equal("RegistrationScene", Application.loadedLevelName);
		// A two-character password is expected to show the password hint and disable the sign-in
		// collider.
		reg.signInPassword.Text = "12";
		reg.SendMessage("SignInFormValidation");
		Assert.True(Hinted(reg, "Hint_SignIn_Password"));
		Assert.False(reg.signIn.GetComponent<BoxCollider>().enabled);

		// A 500 reply for code 1 is expected to give the same BAD REQUEST text as the 400 one for
		// sign-up.
		reg.NetworkCallSuccess(1, LitJson.JsonMapper.ToObject("{\"status_code\":500,\"message\":\"x\"}"));
		Assert.Equal("BAD REQUEST", MainGameManagers.SharedInstance.infotext.text);

		Game.Click(reg, "SignUpButtonClick");
		// Each form button swaps the active states of all four objects, and the next click swaps
		// them back.
		Assert.True(reg.SignUpForm.activeSelf && reg.SignInButton.activeSelf && !reg.SignInForm.activeSelf && !reg.SignUpButton.activeSelf);
		Game.Click(reg, "SignInButtonClick");
		Assert.True(!reg.SignUpForm.activeSelf && !reg.SignInButton.activeSelf && reg.SignInForm.activeSelf && reg.SignUpButton.activeSelf);
		Game.Click(reg, "BackButtonHandler");
		Assert.Equal("SettingScene", Application.loadedLevelName);
	}

	static ButtonEventsScript Events()
	{
		// Loads SettingScene and adds a ButtonEventsScript with no fields set, for the Facebook
		// and share paths these tests use.
		GameManager.instance.RunScene("SettingScene");
		Engine.Step();
		GameObject events = new GameObject("ButtonEvents");
		events.SetActive(false);
		ButtonEventsScript script = events.AddComponent<ButtonEventsScript>();
		events.SetActive(true);
		Engine.Step();
		return script;
	}

	/// <summary>
	/// "fb" plus ten hex digits of a Guid, distinct per call.
	/// </summary>
	static string FbId() { return "fb" + Guid.NewGuid().ToString("N").Substring(0, 10); }

	[Fact]
	public void FacebookLogin_KnownUser_SignsInWithFacebookId_LoadsMainMenu()
	{
		Started();
		string fb = FbId();
		string id = Seed("{\"fb_id\":\"" + fb + "\",\"user_name\":\"eve\",\"user_email\":\"" + Unique("eve") + "\"}");
		// The name here is "Eve" while the seeded name is "eve", so the later "eve" check shows
		// the name came from the server.
		FB.StandInUser = new FB.StandInAccount { Id = fb, Name = "Eve", Email = "eve@fb.com" };
		ButtonEventsScript events = Events();

		Game.Click(events, "AttachFB");
		Game.StepUntil(() => Application.loadedLevelName == "MainMenu");

		Assert.Equal(id, UserState.SharedInstance.Data.UserId);
		Assert.Equal(fb, UserState.SharedInstance.Data.UserfbId);
		Assert.Equal("eve", UserState.SharedInstance.Data.UserName);
		Assert.False(MainGameManagers.SharedInstance.loadingPopUp.activeSelf);
	}

	[Fact]
	public void FacebookLogin_UnknownUser_SignsUpWithFacebookDetails_LoggedOut_SendsNothing()
	{
		Started();
		ButtonEventsScript events = Events();
		// Before any account is set on FB.StandInUser in this test, OnFBLogin is expected to send
		// no user/login request within five steps and leave the loading popup hidden.
		Game.Click(events, "OnFBLogin");
		Game.Steps(5);
		Assert.False(Game.Logged("user/login"));
		Assert.False(MainGameManagers.SharedInstance.loadingPopUp.activeSelf);

		string fb = FbId();
		FB.StandInUser = new FB.StandInAccount { Id = fb, Name = "Finn", Email = Unique("finn") };
		// An fb id the server does not know is expected to lead to a sign-up with the given name
		// and email, so the name becomes "Finn".
		Game.Click(events, "OnFBLogin");
		Game.StepUntil(() => UserState.SharedInstance.Data.UserId != "");
		Game.StepUntil(() => UserState.SharedInstance.Data.UserName == "Finn");

		Assert.Equal(fb, UserState.SharedInstance.Data.UserfbId);
		Assert.Equal(FB.StandInUser.Email, UserState.SharedInstance.Data.email);
		Assert.False(MainGameManagers.SharedInstance.loadingPopUp.activeSelf);
	}

	[Fact]
	public void FacebookLogin_ServerUnreachable_SignUpFails_LoadingPopupHidden()
	{
		Started();
		FB.StandInUser = new FB.StandInAccount { Id = FbId(), Name = "Kim", Email = Unique("kim") };
		ButtonEventsScript events = Events();
		// Set after Events, so only the requests sent by the click go to an address nothing
		// answers.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");

		Game.Click(events, "OnFBLogin");
		// Debug.logs is read under its lock. The wait ends at two error lines, one for the login
		// attempt and one for the sign-up tried after it.
		Game.StepUntil(() => { lock (Debug.logs) return Debug.logs.FindAll(l => l.StartsWith("WWW Error: ")).Count == 2; });
		// One more step lets the failure handling finish before the popup is checked.
		Engine.Step();

		Assert.True(Game.Logged("https://game-server.example/user/login") && Game.Logged("https://game-server.example/user/signUp"));
		Assert.False(MainGameManagers.SharedInstance.loadingPopUp.activeSelf);
		Assert.Equal("", UserState.SharedInstance.Data.UserId);
		// Removes the expected error lines so the Error: check in Dispose does not count them.
		lock (Debug.logs) Debug.logs.RemoveAll(l => l.StartsWith("WWW Error: "));
	}

	[Fact]
	public void AttachFacebook_RefusedIsRolledBack_FreeIdIsKept_LoggedOutFails()
	{
		Started();
		string taken = FbId(), mine = FbId();
		Seed("{\"fb_id\":\"" + taken + "\",\"user_name\":\"hal\",\"user_email\":\"" + Unique("hal") + "\"}");
		string id = SignedIn("gus");
		bool? attached = null;
		string message = null;
		// Records the callback's result and message so each attempt can be checked.
		GameManager.OnFacebookAttachedResponse done = (ok, m) => { attached = ok; message = m; };

		// With no account set on FB.StandInUser in this test, the callback is expected to run
		// before the call returns, with the fixed failure text.
		GameManager.instance.AttachFacebookAccount(done);
		Assert.False(attached);
		Assert.Equal("FB Attachment Failed \n error message goes here!", message);

		// An fb id already seeded for "hal" is expected to be refused and rolled back: UserfbId
		// stays empty and the name stays "gus".
		FB.StandInUser = new FB.StandInAccount { Id = taken, Name = "Hal" };
		attached = null;
		GameManager.instance.AttachFacebookAccount(done);
		Game.StepUntil(() => attached != null);
		Assert.False(attached);
		Assert.StartsWith("This facebook account is already associated", message);
		Assert.Equal("", UserState.SharedInstance.Data.UserfbId);
		Assert.Equal("gus", UserState.SharedInstance.Data.UserName);

		// A free fb id is kept, and logging in on the server with it returns gus's user id.
		FB.StandInUser = new FB.StandInAccount { Id = mine, Name = "Gus" };
		attached = null;
		GameManager.instance.AttachFacebookAccount(done);
		Game.StepUntil(() => attached != null);
		Assert.True(attached);
		Assert.Equal(mine, UserState.SharedInstance.Data.UserfbId);
		Assert.Equal(id, (string)Game.Post("/user/login", "{\"fb_id\":\"" + mine + "\"}")["user_id"]);
		Assert.False(MainGameManagers.SharedInstance.loadingPopUp.activeSelf);
	}

	[Fact]
	public void Share_SendsTheShareIntent_FacebookPanelShownWhenLoggedOut()
	{
		Started();
		ButtonEventsScript events = Events();
		Game.Click(events, "ShareButton");
		// AndroidJavaObject.calls records the Java calls made, so the share intent's action, text
		// and start are checked as strings.
		Assert.Contains("android.content.Intent.setAction(ACTION_SEND)", AndroidJavaObject.calls);
		Assert.Contains(AndroidJavaObject.calls, c => c.StartsWith("android.content.Intent.putExtra(EXTRA_TEXT, PLAY THIS AWESOME GAME"));
		Assert.Contains("currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls);

		// The panel is built inactive and then activated, so its enable code runs with FbBG
		// assigned. No user is signed in, so FbBG is expected to show.
		GameObject panel = new GameObject("FreePanel");
		panel.SetActive(false);
		panelFreeOnEnable free = panel.AddComponent<panelFreeOnEnable>();
		free.FbBG = Game.Child(panel, "FbBG", false);
		panel.SetActive(true);
		Assert.True(free.FbBG.activeSelf);
	}

	/// <summary>The main menu scene: its button events (settings popup, credits, exit dialog, sound), its layout and the layout manager.</summary>
	static ButtonEventsScript MainMenu(out MainMenuLayout layout)
	{
		GameManager.instance.RunScene("MainMenu");
		Engine.Step();
		GameObject menu = new GameObject("MainMenu");
		// Built inactive for the same reason as the registration forms. LayoutManager and
		// MainMenuLayout share this object with the button events.
		menu.SetActive(false);
		menu.AddComponent<LayoutManager>();
		ButtonEventsScript events = menu.AddComponent<ButtonEventsScript>();
		events.signInButton = Game.Child(menu, "RegistrationButton");
		events.RegistrationPopUp = Game.Child(menu, "RegistrationPopUp", false);
		events.signInPopUp = Game.Child(events.RegistrationPopUp, "SignInPopUp", false);
		events.signUpPopUp = Game.Child(events.RegistrationPopUp, "SignUpPopUp");
		events.signUpPoppingButton = Game.Child(events.RegistrationPopUp, "SignUpPoppingButton", false);
		events.signIn_TextField = Input(events.signInPopUp, "Email");
		events.signIn_PasswrdField = Input(events.signInPopUp, "Password");
		events.signUp_EmailField = Input(events.signUpPopUp, "Email");
		events.signUp_TextField = Input(events.signUpPopUp, "Username");
		events.signIUp_PassWordField = Input(events.signUpPopUp, "Password");
		events.soundButtonBtnGraphic = Game.Child(menu, "SoundButton").AddComponent<tk2dSprite>();
		events.CreditsBackBtn = Game.Child(menu, "CreditsBackBtn", false);
		// The credits Background renderer starts disabled, and the credits test expects it enabled
		// after the fade.
		Game.Child(events.CreditsBackBtn, "Background").AddComponent<MeshRenderer>().enabled = false;
		events.CreditsDialogBG = Game.Child(menu, "CreditsDialogBG", false);
		Game.Child(events.CreditsDialogBG, "Credits").AddComponent<CreditsScrollMover>();
		events.ExitDialogObj = new ButtonEventsScript.ExitDialog();
		events.ExitDialogObj.exitDialogBox = Game.Child(menu, "ExitDialog", false);
		// BGMaterial starts fully transparent, so the fade can be checked by its alpha rising.
		events.ExitDialogObj.BGMaterial = new Material { color = new Color(1, 1, 1, 0) };
		layout = menu.AddComponent<MainMenuLayout>();
		layout.buttonEventScript = events;
		layout.signInButton = Game.Child(menu, "SignInButton");
		// SettingButtons[0] is the Facebook button and [1] the Share button, both hidden until the
		// setting button slides them in.
		layout.SettingButtons = new[] { Game.Child(menu, "Facebook", false), Game.Child(menu, "Share", false) };
		layout.SocialButtons = Game.Child(menu, "SocialButtons");
		layout.SettingIcon = Game.Child(menu, "SettingIcon").AddComponent<tk2dSprite>();
		layout.PopUpMultiplayer = Game.Child(menu, "PopUpMultiplayer", false);
		layout.PvpBadge = Game.Child(menu, "PvpBadge", false);
		layout.PvpBadgeCount = Game.Child(layout.PvpBadge, "Count").AddComponent<tk2dTextMesh>();
		menu.SetActive(true);
		Engine.Step();
		return events;
	}

	/// <summary>
	/// Seeds a user and passes the server's login reply to PopulateUserData, leaving that user
	/// signed in without going through a scene.
	/// </summary>
	static string SignedIn(string name)
	{
		string email = Unique(name);
		string id = Seed("{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\",\"user_name\":\"" + name + "\"}");
		GameManager.instance.PopulateUserData((Game.Post("/user/login", "{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\"}")));
		return id;
	}

	[Fact]
	public void MenuButtons_LoadTheirScenes_MainMenuResetsToWorldOne()
	{
		Started();
		MainMenuLayout layout;
		// Each row is a message name and the level it is expected to load.
		string[][] cases = {
			new[] { "GarageButtonClick", "Garage" }, new[] { "LoadStoreMenu", "Store" },
			new[] { "PlayButtonClick", "WorldSelection" }, new[] { "LoadMainMenu", "MainMenu" },
		};
		foreach (string[] c in cases)
		{
			// Set to 3 before every click, so the final value of 1 shows that the last row,
			// LoadMainMenu on a rebuilt menu, resets it.
			WorldsManager.SharedInstance.CurrentWorldNo = 3;
			Game.Click(MainMenu(out layout), c[0]);
			Assert.Equal(c[1], Application.loadedLevelName);
		}
		Assert.Equal(1, WorldsManager.SharedInstance.CurrentWorldNo);

		// LoadMapSelectionMenu is expected to show the achievements layout and hide the online
		// shopping one.
		Game.Click(MainMenu(out layout), "LoadMapSelectionMenu");
		Assert.True(MainGameManagers.SharedInstance.AchievementsLauout.activeSelf);
		Assert.False(MainGameManagers.SharedInstance.onlineShoppingLayout.activeSelf);

		GameObject scene = new GameObject("Settings");
		scene.SetActive(false);
		SettingController settings = scene.AddComponent<SettingController>();
		// The registration button starts hidden. After activation and a step, it is expected to
		// show for a guest.
		settings.registrationButton = Game.Child(scene, "RegistrationButton", false);
		scene.SetActive(true);
		Engine.Step();
		Assert.True(settings.registrationButton.activeSelf);
		Game.Click(settings, "RegistrationButtonClick");
		Assert.Equal("RegistrationScene", Application.loadedLevelName);
		Game.Click(settings, "BackButtonHandler");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsPopup_OpensAndBackResetsForms_CreditsFadeInAndResetScroll()
	{
		Started();
		MainMenuLayout layout;
		ButtonEventsScript events = MainMenu(out layout);
		Game.Click(events, "SettingButtonClick");
		Assert.True(events.RegistrationPopUp.activeSelf);
		events.signUp_EmailField.Text = "half@typed";
		// Back is expected to close the popup, restore the sign-in layout and clear the half-typed
		// email.
		Game.Click(events, "RegistrationBackButtonCLick");
		Assert.False(events.RegistrationPopUp.activeSelf);
		Assert.True(events.signInPopUp.activeSelf && events.signUpPoppingButton.activeSelf && !events.signUpPopUp.activeSelf);
		Assert.Equal("", events.signUp_EmailField.Text);

		// ScrollDefaultVal is static, so it is set to 7 here to make the credits click's reset to
		// 1 visible.
		CreditsScrollMover.ScrollDefaultVal = 7f;
		Game.Click(events, "creditsBtnClick");
		Assert.Equal(1f, CreditsScrollMover.ScrollDefaultVal);
		Renderer background = events.CreditsBackBtn.transform.FindChild("Background").renderer;
		Assert.True(events.CreditsDialogBG.activeSelf && events.CreditsBackBtn.activeSelf);
		// Assert.Same checks that the button background uses the very material instance held by
		// the exit dialog.
		Assert.Same(events.ExitDialogObj.BGMaterial, background.material);
		// After 100 steps, the alpha that started at 0 is expected to be above 0.95 and the
		// renderer enabled.
		Game.Steps(100);
		Assert.True(background.enabled);
		Assert.True(background.material.color.a > 0.95f);
		Game.Click(events, "OnCancelCredits");
		Assert.False(events.CreditsDialogBG.activeSelf || events.CreditsBackBtn.activeSelf);
	}

	[Fact]
	public void Sound_ToggledTwice_SpriteAndListenersFollow()
	{
		Started();
		MainMenuLayout layout;
		ButtonEventsScript events = MainMenu(out layout);
		// Sprite 4 is expected while sound is on and 5 while it is off. Each click also sets
		// MainGameManagers.IsSoundenable and pauses or resumes AudioListener.
		Assert.Equal(4, events.soundButtonBtnGraphic.spriteId);

		Game.Click(events, "SoundButton");
		Assert.Equal(5, events.soundButtonBtnGraphic.spriteId);
		Assert.False(MainGameManagers.IsSoundenable);
		Assert.True(AudioListener.pause);
		Game.Click(events, "SoundButton");
		Assert.Equal(4, events.soundButtonBtnGraphic.spriteId);
		Assert.True(MainGameManagers.IsSoundenable);
		Assert.False(AudioListener.pause);
	}

	static void Escape()
	{
		// Press and release take a step each, so every call gives one fresh press.
		UnityEngine.Input.SetKey("escape", true);
		Engine.Step();
		UnityEngine.Input.SetKey("escape", false);
		Engine.Step();
	}

	[Fact]
	public void Escape_OpensExitDialog_SecondEscapeOrNoCloses_YesQuits_IgnoredOverCredits()
	{
		Started();
		MainMenuLayout layout;
		ButtonEventsScript events = MainMenu(out layout);
		GameObject dialog = events.ExitDialogObj.exitDialogBox;
		Escape();
		Assert.True(dialog.activeSelf);
		Escape();
		Assert.False(dialog.activeSelf);
		// The third escape opens the dialog again, so Exit_OnNo has something to close.
		Escape();
		Game.Click(events, "Exit_OnNo");
		Assert.False(dialog.activeSelf);
		// With credits open, escape is expected to leave the exit dialog closed.
		Game.Click(events, "creditsBtnClick");
		Escape();
		Assert.False(dialog.activeSelf);
		// quitRequested is reset first, so only the Yes click can set it.
		Application.quitRequested = false;
		Game.Click(events, "Exit_OnYes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void LaterVisits_GuestKeepsRegistrationButton_NamedUserIsWelcomed()
	{
		Started();
		MainMenuLayout layout;
		// The first visit is built and dropped. On the second, a guest still has a registration
		// button.
		MainMenu(out layout);
		Assert.True(MainMenu(out layout).signInButton);

		SignedIn("ivy");
		// After one step, the signed-in user's button is destroyed. Unity's bool conversion is
		// false for a destroyed object.
		GameObject button = MainMenu(out layout).signInButton;
		Engine.Step();
		Assert.False(button);
		Assert.Equal("Welcome ivy", MainGameManagers.SharedInstance.username.text);
	}

	[Fact]
	public void MainMenuLayout_SignInButtonAndName_MultiplayerNeedsSignIn_SettingsSlideOutAndBack()
	{
		Started();
		MainMenuLayout layout;
		MainMenu(out layout);
		// Three steps let the layout read the user state before its button is checked.
		Game.Steps(3);
		Assert.True(layout.signInButton.activeSelf);
		// Without a signed-in user, multiplayer only shows a message and leaves its popup hidden.
		layout.OnButtonMultiplayer();
		Assert.Equal("PLEASE SIGNIN !", MainGameManagers.SharedInstance.infotext.text);
		Assert.False(layout.PopUpMultiplayer.activeSelf);

		SignedIn("jo");
		MainMenu(out layout);
		Game.Steps(3);
		Assert.False(layout.signInButton.activeSelf);
		Assert.Equal("Welcome jo", MainGameManagers.SharedInstance.username.text);
		layout.OnButtonMultiplayer();
		Assert.True(layout.PopUpMultiplayer.activeSelf);

		GameObject facebook = layout.SettingButtons[0];
		Vector3 home = facebook.transform.localPosition;
		// The first setting click shows the Facebook button at world x -15.5 and slides it back to
		// its home position within 40 steps.
		Game.Click(layout, "OnButtonSetting");
		Assert.True(facebook.activeSelf);
		Assert.Equal(-15.5f, facebook.transform.position.x);
		Game.Steps(40);
		Assert.Equal(home, facebook.transform.localPosition);
		// The second click slides it out: past x -1 after 15 steps, hidden after 30 more, with its
		// local position restored for the next slide-in.
		Game.Click(layout, "OnButtonSetting");
		Game.Steps(15);
		Assert.True(facebook.transform.position.x < -1f);
		Game.Steps(30);
		Assert.False(facebook.activeSelf);
		Assert.Equal(home, facebook.transform.localPosition);
	}

	[Fact]
	public void MenuButtons_PopInFromLastToFirst()
	{
		Started();
		GameObject menu = new GameObject("Menu");
		menu.SetActive(false);
		UIAnimationHandler pop = menu.AddComponent<UIAnimationHandler>();
		// MainMenuBtn pops at 0.1 and MainMenuOtherBtn at 0.3. After 8 steps only the last main
		// button shows, the first follows within 6 more, and the Store button within 12 after
		// that.
		pop.MainMenuBtnSpeed = 0.1f;
		pop.MainMenuOtherBtnSpeed = 0.3f;
		pop.MainMenuBtn = new[] { Game.Child(menu, "Play", false), Game.Child(menu, "Garage", false) };
		pop.MainMenuOtherBtn = new[] { Game.Child(menu, "Store", false) };
		menu.SetActive(true);
		Game.Steps(8);
		Assert.True(pop.MainMenuBtn[1].activeSelf);
		Assert.False(pop.MainMenuBtn[0].activeSelf);
		Assert.False(pop.MainMenuOtherBtn[0].activeSelf);
		Game.Steps(6);
		Assert.True(pop.MainMenuBtn[0].activeSelf);
		Game.Steps(12);
		Assert.True(pop.MainMenuOtherBtn[0].activeSelf);
	}
}
