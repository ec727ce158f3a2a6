using UnityEngine;
using System.Text;
using LitJson;
using System.Text.RegularExpressions;
using BelmeTia;
using Constants;

public class RegistrationController : CallBackDelegate {

    // UI Forms
    public GameObject SignInForm;
    // UI Forms
    public GameObject SignUpForm;

    public GameObject SignInButton;
    public GameObject SignUpButton;

	public GameObject signIn;
    public tk2dUITextInput signInEmail;
    public tk2dUITextInput signInPassword;
	[SerializeField]
	tk2dTextMesh Hint_SignIn_Email;
	[SerializeField]
	tk2dTextMesh Hint_SignIn_Password;

	public GameObject signUp;
	public tk2dUITextInput signUpEmail;
    public tk2dUITextInput signUpUsername;
	public tk2dUITextInput signUpPassword;
	[SerializeField]
	tk2dTextMesh Hint_SignUp_Username;
	[SerializeField]
	tk2dTextMesh Hint_SignUp_Email;
	[SerializeField]
	tk2dTextMesh Hint_SignUp_Password;
	NetworkHandler networkhandler;

    public ButtonEventsScript BtnEventHandler;

    // Use this for initialization
    void Start () {
		signIn.GetComponent<BoxCollider>().enabled=false;
    }
	
	// Update is called once per frame
	void Update () {

		#if UNITY_ANDROID

		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			GameManager.instance.RunScene("RegistrationScene");
		}

		#endif

	}
	void OnDisable()
	{
		Hint_SignIn_Password.gameObject.SetActive(false);
		Hint_SignIn_Email.gameObject.SetActive(false);
		Hint_SignUp_Username.gameObject.SetActive(false);
		Hint_SignUp_Email.gameObject.SetActive(false);
		Hint_SignUp_Password.gameObject.SetActive(false);
	}
	bool IsEmailValid(string email)
	{
		bool isMatch = Regex.IsMatch(email, @"^([a-z0-9_\.-]+)@([\da-z\.-]+)\.([a-z\.]{2,6})",RegexOptions.IgnoreCase);
		Debug.Log(email+isMatch);
		return isMatch;
	}
	bool IsUsernameValid(string username)
	{
		bool isMatch = Regex.IsMatch(username, @"^[a-z0-9_-]{3,15}",RegexOptions.IgnoreCase);
		Debug.Log("IsUsernameValid " +isMatch);
		return isMatch;
	}
	bool IsPasswordValid(string password)
	{
		bool isMatch = Regex.IsMatch(password, @"^[a-z0-9_-]{6,15}",RegexOptions.IgnoreCase);
		Debug.Log("IsPasswordValid"+isMatch);
		return isMatch;
	}
		void SignInFormValidation()
			{
				if(!IsPasswordValid(signInPassword.Text)&&signInPassword.inputLabel != null)
				{
					Hint_SignIn_Password.gameObject.SetActive(true);
				}
				else
				{
					Hint_SignIn_Password.gameObject.SetActive(false);
				}

				if(IsEmailValid(signInEmail.Text)&&IsPasswordValid(signInPassword.Text))
				{
					signIn.GetComponent<BoxCollider>().enabled=true;
				}
				else
				{
					signIn.GetComponent<BoxCollider>().enabled=false;
				}

			}
	bool SignUpFormValidation()
	{
		if(!IsEmailValid(signUpEmail.Text)&&signUpEmail.inputLabel!= null)
		{
			Hint_SignUp_Email.gameObject.SetActive(true);
		}
		else
		{
			Hint_SignUp_Email.gameObject.SetActive(false);
		}
		if(!IsUsernameValid(signUpUsername.Text)&&signUpUsername.inputLabel!= null)
		{
			Hint_SignUp_Username.gameObject.SetActive(true);
		}
		else
		{
			Hint_SignUp_Username.gameObject.SetActive(false);
		}
		if(!IsPasswordValid(signUpPassword.Text)&&signUpPassword.inputLabel!= null)
		{
			Hint_SignUp_Password.gameObject.SetActive(true);
		}
		else
		{
			Hint_SignUp_Password.gameObject.SetActive(false);
		}

		if(IsEmailValid(signUpEmail.Text)&&IsPasswordValid(signUpPassword.Text)&&IsUsernameValid(signUpUsername.Text))
		{
			signUp.GetComponent<BoxCollider>().enabled=true;
			return true;
		}
		else
		{
			signUp.GetComponent<BoxCollider>().enabled=false;
			return false;

		}
	}

	void SignInCall()
    {
		StringBuilder sb = new StringBuilder ();
		JsonWriter jsonWriter = new JsonWriter (sb);

		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("user_email");
		jsonWriter.Write (signInEmail.Text);
		jsonWriter.WritePropertyName ("user_password");
		jsonWriter.Write (signInPassword.Text);
		jsonWriter.WriteObjectEnd ();

		JsonData jsonData = JsonMapper.ToObject (sb.ToString ());

		networkhandler = new NetworkHandler (1, "https://dev.api.example/user/login", this);
		networkhandler.PostDataToServer (jsonData);
		MainGameManagers.SharedInstance.ShowLoadingPopUp ();
		
    }
	void SignUpCall()
    {
		if (SignUpFormValidation ()) {
						StringBuilder sb = new StringBuilder ();
						JsonWriter jsonWriter = new JsonWriter (sb);

						jsonWriter.WriteObjectStart ();
						jsonWriter.WritePropertyName ("user_name");
						jsonWriter.Write (signUpUsername.Text);
						jsonWriter.WritePropertyName ("user_email");
						jsonWriter.Write (signUpEmail.Text);
						jsonWriter.WritePropertyName ("user_password");
						jsonWriter.Write (signUpPassword.Text);
						jsonWriter.WriteObjectEnd ();

						JsonData jsonData = JsonMapper.ToObject (sb.ToString ());

						networkhandler = new NetworkHandler (2, "https://dev.api.example/user/signUp", this);
						networkhandler.PostDataToServer (jsonData);
						MainGameManagers.SharedInstance.ShowLoadingPopUp ();
				}

		
    }

    void GuestButtonClick()
    {
    }

    void SignInButtonClick()
    {
        this.SignInForm.SetActive(true);
        this.SignUpForm.SetActive(false);
        this.SignUpButton.SetActive(true);
        this.SignInButton.SetActive(false);
    }

    void SignUpButtonClick()
    {
        this.SignUpForm.SetActive(true);
        this.SignInForm.SetActive(false);
        this.SignInButton.SetActive(true);
        this.SignUpButton.SetActive(false);
    }

    void LoadNextScene()
    {
        GameManager.instance.RunScene ("MainMenu");
    }
	void BackButtonHandler()
	{
		GameManager.instance.RunScene ("SettingScene");
	}
	#region NetworkDelegate

		public override void DownloadFailure(string errorMsg) {}
		public override void DownloadSuccess(AssetBundle asset, int id, int tag) {}
		public override void DownloadSuccess(AssetBundle asset, string id, int tag) {}
		public override void DownloadProgress(float progress) {}

		public override void NetworkCallFailure(int tag, string errorMsg) {
			
			MainGameManagers.SharedInstance.ShowInfoPopup("Failed\nInternet Connectivity error".ToUpper(), string.Empty);
			MainGameManagers.SharedInstance.HideLoadingPopUp();
		}
		
		public override void NetworkCallSuccess(int tag, JsonData data) {
			
			int statusCode = (int)data ["status_code"];
			if(tag == 1) {
				if(statusCode == GameConstants.SC_200 || statusCode == 3) {
					GameManager.instance.PopulateUserData (data);
					gameObject.transform.parent.gameObject.SetActive (false);
					GameManager.instance.RunScene ("MainMenu");
					AchievmentsManager.SharedInstance.UpdateUserAchievement("Login for Online Play");


				} else if (statusCode == 202) {
					MainGameManagers.SharedInstance.ShowInfoPopup("Email or Password is inValid".ToUpper(), "MainMenu");
					MainGameManagers.SharedInstance.HideLoadingPopUp ();
                    BtnEventHandler.ClearInputfields();
					gameObject.transform.parent.gameObject.SetActive (true);

				}

				else 
				{
					MainGameManagers.SharedInstance.ShowInfoPopup("bad request".ToUpper(), "MainMenu");
					MainGameManagers.SharedInstance.HideLoadingPopUp ();
					gameObject.transform.parent.gameObject.SetActive (false);
				}
              
			} else if (tag == 2) {
				if(statusCode == 2) {
					MainGameManagers.SharedInstance.ShowInfoPopup("User already exist".ToUpper(), "MainMenu");
					MainGameManagers.SharedInstance.HideLoadingPopUp ();
					gameObject.transform.parent.gameObject.SetActive (true);
                    BtnEventHandler.ClearInputfields();
				} else if(statusCode == 1 || statusCode == GameConstants.SC_200) {
					Debug.Log ("Signup Success : " + data.ToJson());
                    UserState.SharedInstance.Data.UserId = data["user_id"].AsString();
                    UserState.SharedInstance.SaveUser();

                    MainGameManagers.SharedInstance.ServerCalls();
					MainGameManagers.SharedInstance.HideLoadingPopUp ();
					gameObject.transform.parent.gameObject.SetActive (false);
				}

				else 
				{
                    MainGameManagers.SharedInstance.HideLoadingPopUp();
				    MainGameManagers.SharedInstance.ShowInfoPopup("bad request".ToUpper(), "MainMenu");
                    gameObject.transform.parent.gameObject.SetActive(false);
				}
				
			}

		}

	#endregion

}
