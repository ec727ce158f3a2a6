using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Sign up, sign in, Facebook, the menus and settings, from the buttons the scenes would click.</summary>
public class AccountTests
{
	static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com"; }

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.SetActive(active);
		return child;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	// A tk2d button of the scene, clicked.
	static void Click(Component target, string method)
	{
		tk2dUIItem item = new GameObject(method + "Button").AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target.gameObject;
		item.SendMessageOnClickMethodName = method;
		item.SimulateClick();
	}

	static tk2dUITextInput Input(GameObject parent, string name)
	{
		tk2dUITextInput input = Child(parent, name).AddComponent<tk2dUITextInput>();
		input.inputLabel = Child(input.gameObject, "Label").AddComponent<tk2dTextMesh>();
		return input;
	}

	static tk2dTextMesh Hint(RegistrationController reg, string field)
	{
		return (tk2dTextMesh)reg.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(reg);
	}

	/// <summary>The registration scene: the popup, its forms, inputs, hints and buttons, and the scene's button events.</summary>
	static RegistrationController Registration()
	{
		GameManager.instance.RunScene("RegistrationScene");
		Engine.Step();
		GameObject popup = new GameObject("RegistrationPopUp");
		GameObject forms = Child(popup, "Forms", false);
		RegistrationController reg = forms.AddComponent<RegistrationController>();
		reg.SignInForm = Child(forms, "SignInForm");
		reg.SignUpForm = Child(forms, "SignUpForm", false);
		reg.SignInButton = Child(forms, "SignInFormButton", false);
		reg.SignUpButton = Child(forms, "SignUpFormButton");
		reg.signIn = Child(reg.SignInForm, "SignIn");
		reg.signIn.AddComponent<BoxCollider>();
		reg.signUp = Child(reg.SignUpForm, "SignUp");
		reg.signUp.AddComponent<BoxCollider>();
		reg.signInEmail = Input(reg.SignInForm, "Email");
		reg.signInPassword = Input(reg.SignInForm, "Password");
		reg.signUpEmail = Input(reg.SignUpForm, "Email");
		reg.signUpUsername = Input(reg.SignUpForm, "Username");
		reg.signUpPassword = Input(reg.SignUpForm, "Password");
		foreach (string hint in new[] { "Hint_SignIn_Email", "Hint_SignIn_Password", "Hint_SignUp_Username", "Hint_SignUp_Email", "Hint_SignUp_Password" })
			Set(reg, hint, Child(forms, hint, false).AddComponent<tk2dTextMesh>());
		GameObject events = new GameObject("ButtonEvents");
		events.SetActive(false);
		reg.BtnEventHandler = events.AddComponent<ButtonEventsScript>();
		reg.BtnEventHandler.signIn_TextField = reg.signInEmail;
		reg.BtnEventHandler.signIn_PasswrdField = reg.signInPassword;
		reg.BtnEventHandler.signUp_EmailField = reg.signUpEmail;
		reg.BtnEventHandler.signUp_TextField = reg.signUpUsername;
		reg.BtnEventHandler.signIUp_PassWordField = reg.signUpPassword;
		events.SetActive(true);
		forms.SetActive(true);
		Engine.Step();
		return reg;
	}

	static void SignUp(RegistrationController reg, string email, string name, string password)
	{
		Click(reg, "SignUpButtonClick");
		reg.signUpEmail.Text = email;
		reg.signUpUsername.Text = name;
		reg.signUpPassword.Text = password;
		reg.SendMessage("SignUpFormValidation");
		Click(reg, "SignUpCall");
	}

	// The server stand-in, as another player's device would have filled it.
	static string Post(string path, string json)
	{
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			return http.PostAsync(Game.ServerUrl + path, new System.Net.Http.StringContent(json)).Result.Content.ReadAsStringAsync().Result;
	}

	static string Seed(string json)
	{
		return (string)LitJson.JsonMapper.ToObject(Post("/user/signUp", json))["user_id"];
	}

	static void Started()
	{
		Game.Fresh();
		typeof(ButtonEventsScript).GetField("temp", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		Game.Start();
	}

	static bool Hinted(RegistrationController reg, string field) { return Hint(reg, field).gameObject.activeSelf; }

	[Fact]
	public void SignUp_CreatesUser_SendsGameConnect_ClosesForm()
	{
		Started();
		RegistrationController reg = Registration();
		string email = Unique("ann");

		SignUp(reg, email, "ann_rider", "secret1");
		Game.StepUntil(() => UserState.SharedInstance.Data.UserId != "");
		Game.StepUntil(() => UserState.SharedInstance.Data.UserName == "ann_rider");

		Assert.True(Game.Logged("Game Connect call : {\"user_id\":\"" + UserState.SharedInstance.Data.UserId + "\""));
		Assert.False(reg.transform.parent.gameObject.activeSelf);
		Assert.Equal(email, UserState.SharedInstance.Data.email);
		Assert.False(Game.Logged("Exception"));
	}

	[Fact]
	public void SignUpValidation_HintsEachInvalidField_EnablesSignUpOnlyWhenAllValid()
	{
		Started();
		RegistrationController reg = Registration();
		Click(reg, "SignUpButtonClick");
		BoxCollider signUp = reg.signUp.GetComponent<BoxCollider>();
		string[] hints = { "Hint_SignUp_Email", "Hint_SignUp_Username", "Hint_SignUp_Password" };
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
			Assert.Equal(c[3] == "000", signUp.enabled);
		}
		reg.signUpEmail.Text = "bad";
		Click(reg, "SignUpCall");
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
		Game.StepUntil(() => !MainGameManagers.SharedInstance.loadingPopUp.activeSelf);

		Assert.Equal("USER ALREADY EXIST", MainGameManagers.SharedInstance.infotext.text);
		Assert.Equal("", reg.signUpEmail.Text + reg.signUpUsername.Text + reg.signUpPassword.Text);
		Assert.True(reg.transform.parent.gameObject.activeSelf);
		Assert.Equal("", UserState.SharedInstance.Data.UserId);

		reg.NetworkCallSuccess(2, LitJson.JsonMapper.ToObject("{\"status_code\":400,\"message\":\"bad request\"}"));
		Assert.Equal("BAD REQUEST", MainGameManagers.SharedInstance.infotext.text);
		Assert.False(reg.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void SignIn_PopulatesUser_UnlocksWorlds_LoadsMainMenu_CountsLoginAchievement()
	{
		Started();
		string email = Unique("cat");
		string id = Seed("{\"user_email\":\"" + email + "\",\"user_password\":\"secret1\",\"user_name\":\"cat\"}");
		Post("/user/update_user", "{\"user_id\":\"" + id + "\",\"user_unlocked_worlds\":3,\"user_unlocked_levels\":7}");
		RegistrationController reg = Registration();

		reg.signInEmail.Text = email;
		reg.signInPassword.Text = "secret1";
		reg.SendMessage("SignInFormValidation");
		Assert.True(reg.signIn.GetComponent<BoxCollider>().enabled);
		Click(reg, "SignInCall");
		Game.StepUntil(() => Application.loadedLevelName == "MainMenu");

		Assert.Equal(id, UserState.SharedInstance.Data.UserId);
		Assert.Equal("cat", UserState.SharedInstance.Data.UserName);
		Assert.Equal(3, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds);
		Assert.Equal(7, WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels);
		int login = AchievmentsManager.SharedInstance.metaAchievmentsList.Find(a => a.Description == "Login for Online Play").AchievmentId;
		Assert.Equal(1, AchievmentsManager.SharedInstance.userAchievements.Find(a => a.id == login).currentProgress);
		Assert.False(Game.Logged("Exception"));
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
		Click(reg, "SignInCall");
		Game.StepUntil(() => !MainGameManagers.SharedInstance.loadingPopUp.activeSelf);

		Assert.Equal("EMAIL OR PASSWORD IS INVALID", MainGameManagers.SharedInstance.infotext.text);
		Assert.Equal("", reg.signInEmail.Text + reg.signInPassword.Text);
		Assert.Equal("", UserState.SharedInstance.Data.UserId);
		Assert.Equal("RegistrationScene", Application.loadedLevelName);
		reg.signInPassword.Text = "12";
		reg.SendMessage("SignInFormValidation");
		Assert.True(Hinted(reg, "Hint_SignIn_Password"));
		Assert.False(reg.signIn.GetComponent<BoxCollider>().enabled);

		reg.NetworkCallSuccess(1, LitJson.JsonMapper.ToObject("{\"status_code\":500,\"message\":\"x\"}"));
		Assert.Equal("BAD REQUEST", MainGameManagers.SharedInstance.infotext.text);

		Click(reg, "SignUpButtonClick");
		Assert.True(reg.SignUpForm.activeSelf && reg.SignInButton.activeSelf && !reg.SignInForm.activeSelf && !reg.SignUpButton.activeSelf);
		Click(reg, "SignInButtonClick");
		Assert.True(!reg.SignUpForm.activeSelf && !reg.SignInButton.activeSelf && reg.SignInForm.activeSelf && reg.SignUpButton.activeSelf);
		Click(reg, "BackButtonHandler");
		Assert.Equal("SettingScene", Application.loadedLevelName);
	}
}
