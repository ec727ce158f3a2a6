/*
 * Keeps one GameManager alive across scenes as a singleton, holding race tuning values, the
 * selected bike and character, and the audio and scene helpers. It sends Facebook login and signup
 * requests to the game server through BelmeTia.NetworkHandler, tagging login as 1 and signup as 2.
 * The server's answers come back through the NetworkCallSuccess and NetworkCallFailure overrides,
 * which use that tag to pick the caller's delegate. Each request method stores its delegate before
 * posting, so the callbacks find it set when the response arrives.
 */
using UnityEngine;
using System.Text;
using LitJson;
using System;

public class GameManager : BelmeTia.CallBackDelegate {
	// flag for debbuging in editor
	public bool LEVEL_EDITOR = true;
	public bool AlwarMode;
	/// <summary>
	/// Backing field for the singleton, filled either in Awake or lazily by the instance getter.
	/// </summary>
	private static GameManager gameManager;
	
	public AudioClip inGameSound;
	public AudioClip menuSound;
	public bool night=true;
	// variable used for controlling game
	public bool start;
	public bool play;
	public float accel;
	public float topVelocity;
	public float steeringSpeed;
	public float boostTime;
	public bool isBikeoffline = true;
	/// <summary>
	/// Changed and read only through SetBikeSelection and GetBikeSelection.
	/// </summary>
	private BIKE_TYPE selectedBike;
	public int character = 1;
	
	private RaceManager _raceManager;
	
	private QuickDownloadManager _quickDownloadManager;
	private FBWrapper _fbWrapper;
	
	
	public double sec;
	
	// game info
	public int worldId;
	public int levelId;
	public bool levelDownloadable;
	public bool spawnBikes;
	
	//current bike
	public BikeModel currentBike;
	public AssetBundle bikeAsset;
	public AssetBundle worldAsset;
	
	//current Character
	public Texture characterFaceMat;
	public Texture characterBodyMat;
	public StoreItemsModel currentcharacter;
	
	// current shield has no of jars
	public int shieldCounter =0;
	
	//Login and sign Up delegates

	private OnGameServerLoginResponse _onLoginDelegate;
	/// <summary>
	/// Set by SignupWithFb (and, above, by LoginWithFb) and called when the response arrives. A
	/// second request sent before the first answer overwrites the stored delegate.
	/// </summary>
	private OnGameServerSignUpResponse _onSignUpDelegate;

	/// <summary>
	/// Looks up the component on this GameObject and caches it. If the component is missing,
	/// GetComponent returns null, so the lookup is repeated on every access until one is found.
	/// </summary>
	public QuickDownloadManager quickDownloadManager
	{
		get
		{
			if (_quickDownloadManager == null)
			{
				_quickDownloadManager = GetComponent<QuickDownloadManager>();
			}
			
			return _quickDownloadManager;
		}
	}
	
	public RaceManager raceManager
	{
		get
		{
			if (_raceManager == null)
			{
				_raceManager = GetComponent<RaceManager>();
			}
			
			return _raceManager;
		}
	}

	public FBWrapper facebook
	{
		get
		{
			if (this._fbWrapper == null)
			{
				this._fbWrapper = GetComponent<FBWrapper>();
			}
			
			return this._fbWrapper;
		}
	}

	/// <summary>
	/// In LEVEL_EDITOR mode every copy overwrites the static reference and none is destroyed.
	/// Otherwise the first copy registers itself, starts Facebook init and persists across scenes,
	/// while each later copy destroys its own GameObject.
	/// </summary>
	void Awake ()
	{
		if(LEVEL_EDITOR){
			gameManager =this;
		}
		else
		{
			if(gameManager == null){
				gameManager = this;
				instance.facebook.CallFBInit(()=>
				                             {
					if(MainGameManagers.IsLogEnabled)
						Debug.Log("FB INITIALIZED");
				});
				DontDestroyOnLoad(this);
			}
			else if(this != gameManager){
				
				Destroy(this.gameObject);
				
			}
		}
		
	}

	/// <summary>
	/// Builds {"fb_id": fbid}, shows the loading popup and posts with tag 1. On an accepted answer,
	/// PopulateUserData hides the popup.
	/// </summary>
	public void LoginWithFb(string fbid, OnGameServerLoginResponse onLoginDelegate)
	{
		this._onLoginDelegate = onLoginDelegate;
		StringBuilder dataBuilder = new StringBuilder(); 
		JsonWriter writer = new JsonWriter (dataBuilder);       
		writer.WriteObjectStart ();
		
		writer.WritePropertyName ("fb_id");
		writer.Write (fbid);
		
		writer.WriteObjectEnd ();
		
		// Turns the written text back into JsonData, the type that PostDataToServer takes here.
		JsonData sendData = JsonMapper.ToObject(dataBuilder.ToString());
		BelmeTia.NetworkHandler handler = new BelmeTia.NetworkHandler(1, "https://game-server.example/user/login", this);
		handler.PostDataToServer(sendData);
		MainGameManagers.SharedInstance.ShowLoadingPopUp();
	}

	/// <summary>
	/// Posts fb_id, user_name and user_email with tag 2, so the reply is handled by the signup
	/// branch of NetworkCallSuccess or NetworkCallFailure.
	/// </summary>
	public void SignupWithFb(string fbid, string username, string email, OnGameServerSignUpResponse onSignUpDelegate)
	{
		this._onSignUpDelegate = onSignUpDelegate;
		StringBuilder dataBuilder = new StringBuilder(); 
		JsonWriter writer = new JsonWriter (dataBuilder);       
		writer.WriteObjectStart ();
		
		writer.WritePropertyName ("fb_id");
		writer.Write (fbid);

		writer.WritePropertyName ("user_name");
		writer.Write (username);

		writer.WritePropertyName ("user_email");
		writer.Write (email);
		
		writer.WriteObjectEnd ();
		
		JsonData sendData = JsonMapper.ToObject(dataBuilder.ToString());
		BelmeTia.NetworkHandler handler = new BelmeTia.NetworkHandler(2, "https://game-server.example/user/signUp", this);
		handler.PostDataToServer(sendData);
		MainGameManagers.SharedInstance.ShowLoadingPopUp();
	}

	/// <summary>
	/// Only in LEVEL_EDITOR mode: loads fixed tuning values (for example top velocity 24.5) and
	/// starts a single-player race at once.
	/// </summary>
	void Start()
	{
		if(instance.LEVEL_EDITOR){
			instance.SetBikeSelection(BIKE_TYPE.Bike2);
			instance.topVelocity =24.5f;
			instance.accel =1.48f;
			instance.steeringSpeed =3.9f;
			instance.boostTime =3;
			instance.currentBike =currentBike; 
			instance.levelDownloadable=false;
			instance.spawnBikes=true;
			instance.isBikeoffline=true;
			instance.currentBike = new BikeModel();
			instance.currentBike.Type = "type1";

			instance.raceManager.InitilializeRace(new SinglePlayRace(UserState.SharedInstance.SelectedBike, instance.currentBike.Type), Constants.MultiplayerMode.Single);
		}
	}

	/// <summary>
	/// With sound off, the clip is still assigned but muted and stopped, so nothing plays until
	/// this is called again with sound on.
	/// </summary>
	public void PlayInGameAudio()
	{
		if(MainGameManagers.IsSoundenable){
			audio.clip=inGameSound;
			audio.volume=0.75f;
			audio.Play();
		}
		else
		{
			audio.clip=inGameSound;
			audio.volume=0f;
			audio.Stop();
		}
	}
	 
	public void PlayMenuAudio()
	{
		if(MainGameManagers.IsSoundenable){
			audio.clip=menuSound;
			audio.volume=1f;
			audio.Play();
		}
		else
		{
			audio.clip=inGameSound;
			audio.volume=0f;
			audio.Stop();
		}
	}
	
	
	// Handle singleton
	public static bool isActive
	{get {
			// Reports whether an instance has been registered; unlike instance, it never creates
			// one.
			return gameManager != null;
		}}
	
	/// <summary>
	/// Returns the stored instance, or else searches the scene for one, or else creates a
	/// persistent GameObject named "gameManager". AddComponent runs Awake at once, and there the
	/// new component registers itself.
	/// </summary>
	public static GameManager instance
	{get{
			if (gameManager == null) {
				gameManager=FindObjectOfType(typeof(GameManager)) as GameManager;
				if (gameManager == null) {
					var gameManagerobject = new GameObject ("gameManager");
					DontDestroyOnLoad (gameManagerobject);
					gameManager = gameManagerobject.AddComponent<GameManager> ();
				}
			}
			
			return gameManager;
		}}

	public BIKE_TYPE GetBikeSelection()
	{
		return selectedBike;
	}
	
	public void SetBikeSelection(BIKE_TYPE bikeType)
	{
		selectedBike = bikeType;
	}

	// counting seconds while running
	public void CalculatingSeconds()
	{
		// Adds frame time only while play is true, so it must be called once per frame. Nothing
		// here resets sec.
		if(play)
			sec+=Time.deltaTime;

	}

	/// <summary>
	/// Subtracts the cost with no lower bound, so a cost of 5 on a balance of 3 leaves -2. It then
	/// bumps the revision, saves locally, sets the save flag and pushes the user to the server, in
	/// that order.
	/// </summary>
	public void BankManager(int PlayCostFuel)
	{
		UserState.SharedInstance.Data.Fuel -= PlayCostFuel;
		UserState.SharedInstance.UpdateRevisionNumber ();
		UserState.SharedInstance.SaveUser ();
		UserState.SharedInstance.UpdateUserSaveFlag (1);
		MainGameManagers.SharedInstance.UpdateUser ();
	}

	// Run a scene 
	public void RunScene(string sceneName){

		
		// Frees unused assets and forces a collection before requesting EmptyScene and then the
		// target scene.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Application.LoadLevel("EmptyScene");
		Application.LoadLevel(sceneName);
	}

	public void RunScene(string wantedSceneName, string PrevSceneName){
		
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Application.LoadLevel("EmptyScene");
		Application.LoadLevel(wantedSceneName);
		// Invoke looks up ShowPopUp by its name as a string, so renaming that method stops the
		// popup without any compile error.
		Invoke("ShowPopUp", 0.05f);
	}

	private void ShowPopUp()
	{
		MainGameManagers.SharedInstance.ShowInfoPopup("Congratulation,\n Download and Explore Next world", string.Empty);
	}

	public void AttachFacebookAccount(OnFacebookAttachedResponse onFacebookAttached)
	{
		// Kept so the name can be restored if the server rejects the attachment.
		string tempUsername = UserState.SharedInstance.Data.UserName;

		MainGameManagers.SharedInstance.ShowLoadingPopUp();
		// After the Facebook login, the fb id is saved locally and then pushed to the server. If
		// the server refuses, the local change is rolled back before the callback reports failure.
		GameManager.instance.facebook.CallFBLogin((result) =>
		                                 {
			if(FB.IsLoggedIn)
			{
				if(MainGameManagers.IsLogEnabled)
					Debug.Log ("FB Attached : " + FB.UserId);
				UserState.SharedInstance.Data.UserfbId = FB.UserId;
				UserState.SharedInstance.UpdateRevisionNumber();
				UserState.SharedInstance.UpdateUserSaveFlag(1);
				UserState.SharedInstance.SaveUser();
				MainGameManagers.SharedInstance.UpdateUser((status, message)=>
				                                           {
					if(status)
					{
						MainGameManagers.SharedInstance.HideLoadingPopUp();
						onFacebookAttached(true, null);
					}
					else{
						MainGameManagers.SharedInstance.HideLoadingPopUp();
						// Undoes the attachment and saves again, so the stored user matches the
						// server once more.
						UserState.SharedInstance.Data.UserfbId = string.Empty;
						UserState.SharedInstance.Data.UserName = tempUsername;
						UserState.SharedInstance.UpdateRevisionNumber();
						UserState.SharedInstance.UpdateUserSaveFlag(1);
						UserState.SharedInstance.SaveUser();
						onFacebookAttached(false, "This facebook account is already associated with some account, try login with that account.");
					}
				});
			}
			else
			{
				if(MainGameManagers.IsLogEnabled)
					Debug.Log ("FB Attachment Failed");
				MainGameManagers.SharedInstance.HideLoadingPopUp();
				onFacebookAttached(false, "FB Attachment Failed \n error message goes here!");
			}
		});
	}

	/// <summary>
	/// Empty overrides; download events reaching this object are ignored.
	/// </summary>
	public override void DownloadProgress (float progress)
	{

	}

	public override void DownloadFailure (string errorMsg)
	{

	}

	public override void DownloadSuccess (AssetBundle asset, int id, int tag)
	{
		
	}

	public override void DownloadSuccess (AssetBundle asset, string id, int tag)
	{
		
	}

	public override void NetworkCallSuccess (int tag, JsonData data)
	{
		int statusCode = (int)data["status_code"];

		// Tag 1 is login. Status SC_200 or 3 counts as success and fills the user data before the
		// delegate runs.
		if(tag == 1)
		{
			if(statusCode == Constants.GameConstants.SC_200 || statusCode == 3)
			{
				PopulateUserData(data);
				
				_onLoginDelegate(true);
			}
			else
			{
				_onLoginDelegate(false);
			}
		}
		else if(tag == 2)
		{
			// Tag 2 is signup. Status 2 means the user exists, 1 or SC_200 means success, and any
			// other code is treated as a bad request.
			if(statusCode == 2)
			{
				MainGameManagers.SharedInstance.ShowInfoPopup("User already exist".ToUpper(), "MainMenu");
				MainGameManagers.SharedInstance.HideLoadingPopUp();
				_onSignUpDelegate(false);
			}
			else if(statusCode == 1 || statusCode == Constants.GameConstants.SC_200)
			{
				Debug.Log("Signup Success : " + data.ToJson());
				// The server's user_id is stored and saved before ServerCalls runs.
				string userId = data["user_id"].AsString();
				UserState.SharedInstance.Data.UserId = userId;
				UserState.SharedInstance.SaveUser();
				
				MainGameManagers.SharedInstance.ServerCalls();
				MainGameManagers.SharedInstance.HideLoadingPopUp();
				_onSignUpDelegate(true);

			}
			else
			{
				MainGameManagers.SharedInstance.HideLoadingPopUp();
				MainGameManagers.SharedInstance.ShowInfoPopup("bad request".ToUpper(), "MainMenu");
				_onSignUpDelegate(false);
			}
		} 
	}
	
	/// <summary>
	/// Reports failure to whichever delegate matches the tag. Only the signup branch hides the
	/// loading popup.
	/// </summary>
	public override void NetworkCallFailure (int tag, string errorMsg)
	{
		if(tag == 1)
		{
			_onLoginDelegate(false);
		}
		else if(tag == 2)
		{
			MainGameManagers.SharedInstance.HideLoadingPopUp();
			_onSignUpDelegate(false);
		}
		
	}

	/// <summary>
	/// Loads the server reply into UserState, then restores achievements (skipped when the saved
	/// string is null or empty) and requests the stores. It copies the unlocked world and level
	/// counts into WorldsManager, saves, and finally hides the loading popup.
	/// </summary>
	public void PopulateUserData(JsonData data)
	{
		UserState.SharedInstance.PopulateUser(data);
		if(!string.IsNullOrEmpty(UserState.SharedInstance.Data.achivementState))
			AchievmentsManager.SharedInstance.LoadUserAchievments(JsonMapper.ToObject(UserState.SharedInstance.Data.achivementState));
		
		MainGameManagers.SharedInstance.GetStoresFromServer();
		WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds = UserState.SharedInstance.Data.totalWords;
		WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels = UserState.SharedInstance.Data.totalLevels;

		Debug.Log("<color=yellow>"+WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds+"</color>  : :and level is : " + WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels);
		
		UserState.SharedInstance.SaveUser();
		
		MainGameManagers.SharedInstance.HideLoadingPopUp();
		
		
	}

	/// <summary>
	/// Callback types that report the outcome of login, signup and Facebook attachment.
	/// </summary>
	public delegate void OnGameServerLoginResponse(bool success);
	public delegate void OnGameServerSignUpResponse(bool success);
	public delegate void OnFacebookAttachedResponse(bool success, string errorMessage);
}
