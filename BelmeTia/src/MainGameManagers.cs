/*
 * Keeps one persistent manager alive across scenes that restores or seeds local game state, syncs
 * it with a game server and downloads asset bundles. On start it loads state either from the
 * bundled defaultJson or from saved data, posts any pending level scores and sends a connect
 * request. Every server request goes through NetworkHandler with this object as delegate and an
 * integer Tag, and NetworkCallSuccess dispatches on that tag to chain further calls: connect (1),
 * then changed worlds (2) or bikes (3), then world UI asset downloads. Bike and world UI bundles
 * come through DownloadHandler callbacks that step through the bike and world lists one entry at a
 * time. Per-item download flags live in PlayerPrefs under a key prefix with the item id appended,
 * and a shared loading popup is shown while requests and downloads run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using EBDownloads;
using BelmeTia;

/// <summary>
/// Acts as both the network delegate and the download delegate, so every response and download
/// result for requests it starts comes back to the overridden callbacks below.
/// </summary>
public class MainGameManagers : BelmeTia.CallBackDelegate
{
	#region typedefs,Enums
	/// <summary>
	/// Receives true when the user confirms the popup shown by ShowFacebookPopup and false when
	/// they cancel.
	/// </summary>
	public delegate void OnDialogOK(bool OK);
	#endregion
	
	
	/// <summary>
	/// Parsed only on first launch by InitAllManagersFromJson; it must hold "user", "bikes_def",
	/// "worlds_def" and "achievement" entries, and the whole object is passed on for characters.
	/// </summary>
	public string defaultJson;
	public GameObject infoPopup;
	public GameObject facebookPopup;
	public tk2dTextMesh infotext;
	public GameObject loadingPopUp;
	
	/// <summary>
	/// Set by ShowInfoPopup and cleared by Init.
	/// </summary>
	public string nextScene;
	// prefs keys
	private string is_first_time = "is_first_time";
	/// <summary>
	/// Key prefixes: the item id is appended, so bike "2" is stored under "is_bike_downloaded2" and
	/// world 4 under "is_downloaed_world4".
	/// </summary>
	private string is_bike_downloaded = "is_bike_downloaded";
	private string is_world_downloaed = "is_downloaed_world";
	private string is_WorldUIAsset_downloaed = "is_WorldUIAsset_world";
	private string is_CharacterAsset_downloaed = "is_CharacterAsset_world";
	
	bool isFirstTime = false;
	/// <summary>
	/// Bike revision reported by the connect response (tag 1); GetBikesFromServer only requests
	/// bikes when it is newer than the local one.
	/// </summary>
	int bikeRevision = 0;
	int storeRevision = 0;
	/// <summary>
	/// Read from PlayerPrefs "game_version" (default 0) and sent in the connect request.
	/// </summary>
	double gameVersion = 0.0;
    Constants.DeviceOSType deviceType;

    /// <summary>
    /// Prefs keys such as "W3L2" whose scores were added to the last score post; tag 9 success
    /// clears their shouldPost flag.
    /// </summary>
    private List<string> postedScoreKeys = new List<string>();
    
	#region Singleton pattern on level basis
    /// <summary>
    /// Set by Awake; the first non-editor instance survives scene loads and later copies destroy
    /// themselves.
    /// </summary>
    private static MainGameManagers sharedInstance;
    #endregion
    
    public tk2dTextMesh username;
    public GameObject signInButton;
    
    List<StoreItemsModel> characters;
    List<BikeModel> bikes;
    List<WorldModel> nworlds;
    
    /// <summary>
    /// RecursiveDownloading starts a bike download only while this is non-zero.
    /// </summary>
    int totalAssetsFOrDownloads;
    
    DownloadHandler downloadHandler;
    
    /// <summary>
    /// Running sum of every value passed to DownloadProgress.
    /// </summary>
    float progress;
    
    /// <summary>
    /// Count of worlds from index 1 on whose UI asset is not yet downloaded; only tested for
    /// non-zero.
    /// </summary>
    int TotalUIAssets;
    
    /// <summary>
    /// Index into nworlds of the next world DownloadingUIAssets checks.
    /// </summary>
    int currentUIAsset;
    /// <summary>
    /// Index into nworlds of the world whose UI download was started last; DownloadFailure uses it
    /// to decide whether to stop.
    /// </summary>
    int lastUIAsset;
    /// <summary>
    /// WorldId of the last world found missing by InitializeUIAssets; a success or failure on this
    /// world ends the UI download chain.
    /// </summary>
    int lastAssetID;
    
    
    /// <summary>
    /// The first flag lets only the first download show the loading popup; unLockedUiAsset stays
    /// true while no UI download is in flight, which lets DownloadingUIAssets move on without
    /// waiting.
    /// </summary>
    private bool downloadingCalledOnceFlag = true,unLockedUiAsset = true;
    
    /// <summary>
    /// Index into bikes for RecursiveDownloading.
    /// </summary>
    int currentAsset;
    
    /// <summary>
    /// When set, Start wipes all PlayerPrefs and the asset cache before Init, so Init treats the
    /// run as a first launch.
    /// </summary>
    public bool ResetGameState;
    
    #region sound management
    public static bool IsSoundenable = true;
    
    /// <summary>
    /// Static so other classes can test it; Start overwrites it with the per-instance ShowLogs
    /// value.
    /// </summary>
    public static bool IsLogEnabled = true;
    
    public bool ShowLogs = true;
    
    /// <summary>
    /// Re-enabled by PlayAllAudio; StopAllAudio leaves it enabled.
    /// </summary>
    public AudioListener AudioListnerObj;
    AudioListener[] allAudioListeners;
    #endregion
    
    /// <summary>
    /// Set by ShowFacebookPopup and invoked by the attach and cancel handlers, which throw if it
    /// was never set.
    /// </summary>
    OnDialogOK _onDialogOK;
    public GameObject OnlineShoppingCam;
    public GameObject onlineShoppingLayout,AchievementsLauout;
    /// <summary>
    /// status is true after a tag 6 success; false with the server message when any response
    /// carries status code 7.
    /// </summary>
    public delegate void OnUpdateUser(bool status,string message);
    /// <summary>
    /// Stays assigned after use, so a later status 7 response to any request also calls it.
    /// </summary>
    private OnUpdateUser _onUpdateUser;
    /// <summary>
    /// Set on any network failure so closing the info popup also closes the loading popup.
    /// </summary>
    bool isNetworkFail;
    //***************************************************
    #region UNITY DEFAULT METHODS

    void Awake()
    {
        // Applied here and again on resume in OnApplicationPause.
        Immersive47Plugin.EnableImmersiveMode();

        // In level-editor mode the newest instance simply takes over the shared reference without
        // being kept across scenes.
        if (GameManager.instance.LEVEL_EDITOR)
        {

            sharedInstance = this;
        }
        else
        {
            // Stops the screen dimming while this manager is active.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            if (sharedInstance == null)
            {

                // Only the first instance is kept across scene loads; a later duplicate destroys
                // its own object so SharedInstance keeps pointing at the first one.
                DontDestroyOnLoad(gameObject);
                sharedInstance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }
       
       
        
    }
    void Start()
    {
        // Copied before Init so logging in Init follows the inspector setting.
        IsLogEnabled = ShowLogs;
        
        IsSoundenable = true;
		// Sound is forced on at every start, so the listeners are unpaused and at full volume.
		SoundEnableDisabe();
		
		
		if(ResetGameState)
		{
			// Deleting prefs before Init removes is_first_time, so Init reseeds everything from
			// defaultJson.
			PlayerPrefs.DeleteAll();
			Caching.CleanCache();
		}
		
        // Init restores data and sends score and connect requests; the lists read below are
        // whatever WorldsManager holds once Init has run.
        Init();

        TotalUIAssets = 0;
        
        
        // Mutes the AudioSource on the tk2d camera object if one is found.
        GameObject tk2dCam = GameObject.Find("tk2dCamera");
        if (tk2dCam != null)
        {
            AudioSource AS = tk2dCam.GetComponent<AudioSource>();
            
            if (AS != null)
            {
                AS.mute = true;
                if (IsLogEnabled)
                {
                    Debug.Log("Sound");
                }
            }
        }
        // Sends the store request (tag 4); its response repopulates characters later through
        // NetworkCallSuccess.
        GetStoresFromServer();
        bikes = WorldsManager.SharedInstance.Bikes;
        characters = WorldsManager.SharedInstance.characters;

        // Pre-caches the Android meta bundle of every bike except id "1" that has both platform
        // URLs, using the string-id overload so the id doubles as cache version.
        for (int i = 0; i < bikes.Count; i++)
        {
            if (bikes[i].Id != "1")
            {
                if (bikes[i].UrlAnd != null && bikes[i].UrlIos != null)
                {
                    StartCoroutine(GetStorebuttonUI(bikes[i].BikeMetaAssestsUrlAnd, bikes[i].Id));
                }
            }
            
        }
        
        // Same pre-caching for characters other than item 1 that have an asset URL, with ItemId as
        // cache version.
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].ItemId != 1)
            {
                if(characters[i].assetURL!=null)
                {
                    StartCoroutine(GetStorebuttonUI(characters[i].assetMetaURL, characters[i].ItemId));
                }
            }
            
        }
       
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {   
            Immersive47Plugin.EnableImmersiveMode();
        }
    }
    /// <summary>
    /// Fetches a bundle with the given number as cache version, so a later request with the same
    /// URL and version is served from the cache; errors are logged and the coroutine stops.
    /// </summary>
    IEnumerator GetStorebuttonUI(string url, int revison)
    {
        WWW www = WWW.LoadFromCacheOrDownload(url, revison);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            if (IsLogEnabled)
                 UnityEngine.Debug.Log(www.error);
            yield break;
        }
        
        //no need to cache
        AssetBundle myLoadedAssetBundle = www.assetBundle;
        // Unload(false) frees the bundle object but leaves any loaded assets alive; the cached
        // copy on disk remains.
        myLoadedAssetBundle.Unload(false);
    }
    IEnumerator GetStorebuttonUI(string url, string revison)
    {
        // int.Parse throws for an id that is not a number, before any download starts.
        WWW www = WWW.LoadFromCacheOrDownload(url, int.Parse(revison));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            if(IsLogEnabled)
                UnityEngine.Debug.Log(www.error);
            yield break;
        }

        //no need to cache
        AssetBundle myLoadedAssetBundle = www.assetBundle;
        myLoadedAssetBundle.Unload(false);
    }
    #endregion
    //***************************************************
    #region Sound
    public void SoundEnableDisabe()
    {
        // Routes on the static IsSoundenable flag that Start sets to true.
        if (IsSoundenable == false)
        {
            StopAllAudio();
        }
        else
        {
            PlayAllAudio();
        }
    }
    void PlayAllAudio()
    {
        // AudioListener.pause and volume are static and global, so they are set the same way for
        // every listener found; with no listeners found nothing changes.
        allAudioListeners = (AudioListener[])GameObject.FindObjectsOfType(typeof(AudioListener));
        foreach (AudioListener audiolistner in allAudioListeners)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
            AudioListnerObj.enabled = true;
        }
    }
    void StopAllAudio()
    {
        // Pauses and zeroes global audio; the listener component itself stays enabled.
        allAudioListeners = (AudioListener[])GameObject.FindObjectsOfType(typeof(AudioListener));
        foreach (AudioListener audiolistner in allAudioListeners)
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
    }
    #endregion
    //***************************************************
    #region Init game data
    private void Init()
    {
        // First launch is detected by is_first_time being absent (default 0).
        nextScene = string.Empty;
        isFirstTime = false;
        if (PlayerPrefs.GetInt(is_first_time, 0) == 0)
            isFirstTime = true;

        bikeRevision = 0;
        storeRevision = 0;
        gameVersion = PlayerPrefs.GetFloat("game_version",0);
        // Anything that is not an iPhone player, the editor included, is reported to the server as
        // Android.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            this.deviceType = Constants.DeviceOSType.Iphone;
        else
            this.deviceType = Constants.DeviceOSType.Android;

		// First launch seeds managers from defaultJson and then sets the flag so later launches
		// load saved data instead.
		if(isFirstTime)
        {
			if(IsLogEnabled)
				Debug.Log("<color=red>InitAllManagersFromJson () </color>");
            InitAllManagersFromJson();
			PlayerPrefs.SetInt(is_first_time,1);
        }
        else
        {
            if (IsLogEnabled)
                Debug.Log("<color=red>InitAllManagerLocally ()</color>");
            InitAllManagerLocally();
        }

        // Runs after the managers are populated because PostPendingScores walks the worlds list
        // and reads the user id.
        PostPendingScores();
        ServerCalls();

    }
    public void ServerCalls()
    {
        // Without connectivity no connect request is sent and the tag 1 chain never starts.
        if (GameUtills.InternetConnectivity())
        {
            if (IsLogEnabled)
                Debug.Log("connection ava");

            // Sends the local revisions of user, worlds, store and achievements so the server can
            // answer with only what changed.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("user_id");
            writer.Write(UserState.SharedInstance.Data.UserId);

            writer.WritePropertyName("user_revision");
            writer.Write(UserState.SharedInstance.Data.UserRevision);

            writer.WritePropertyName("world_revision");
            writer.Write(WorldsManager.SharedInstance.WorldRevision);

            writer.WritePropertyName("game_version");
            writer.Write(gameVersion);

            writer.WritePropertyName("store_revision");
            writer.Write(StoreManager.SharedInstance.AllStoreRevision);

            writer.WritePropertyName("achievement_revision");
            writer.Write(AchievmentsManager.SharedInstance.AchievmentsRevision);

            writer.WritePropertyName("device_type");
            writer.Write((int)deviceType);
            writer.WriteObjectEnd();

            // Shown before the post; NetworkCallSuccess hides it when the reply arrives.
            ShowLoadingPopUp();
            // The text built by JsonWriter is parsed back into JsonData because PostDataToServer
            // takes JsonData.
            JsonData data = JsonMapper.ToObject(sb.ToString());
            Debug.Log(" Game Connect call : " + data.ToJson());

            NetworkHandler handler = new NetworkHandler()
            {
                NetworkDelegate = this,
                Tag = 1,
                Url = "https://game-server.example/gameConnect"
            };
            handler.PostDataToServer(data);
        }
        
        
    }
    private void LoadSignInScene()
    {
        if (IsLogEnabled)
        {
            Debug.Log("LoadSignInScene");
        }
        // Loads the scene at build index 2.
        Application.LoadLevel(2);
    }
    public static MainGameManagers SharedInstance
    {
        get
        {
            // Null until an instance has run Awake.
            return sharedInstance;
        }
    }
    public Constants.DeviceOSType Type
    {
        get
        {
            return deviceType;
        }
    }

    #endregion
    //***************************************************
    #region Private Helpers
    private void InitAllManagersFromJson()
    {
        if (IsLogEnabled)
            Debug.Log(defaultJson.ToString());
        // Order matters for the managers: user first, then characters from the whole object, then
        // bikes and worlds.
        JsonData fullData = JsonMapper.ToObject(defaultJson);
        UserState.SharedInstance.PopulateUser(fullData["user"]);
        WorldsManager.SharedInstance.PopulateCharaters(fullData);
        WorldsManager.SharedInstance.PopulateBikes(fullData["bikes_def"]);
        WorldsManager.SharedInstance.PopulateWorlds(fullData["worlds_def"]);

        // add achievments here
        JsonData achievments = fullData["achievement"];
        // Achievements are only populated when the entry is non-empty.
        if (achievments.Count > 0)
        {
            AchievmentsManager.SharedInstance.PopulateAchievments(achievments);
            if(ShowLogs)
                Debug.Log(" achievments in server>> " + achievments.ToJson());
        }
    }
    private void InitAllManagerLocally()
    {
        // Loads user, worlds and achievements from saved data.
        UserState.SharedInstance.InitUser();        
        WorldsManager.SharedInstance.Init();
        AchievmentsManager.SharedInstance.LoadMetaAchievments();
        AchievmentsManager.SharedInstance.LoadUserAchievments ();

        // Copies the user's unlocked world and level counts into WorldsManager, so this must
        // follow InitUser and Init.
        WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds = UserState.SharedInstance.Data.totalWords;
        WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels = UserState.SharedInstance.Data.totalLevels;
    }
    private void StoreCustomeAttrLocally()
    {
        // Saves the current user id under "user_id".
        PlayerPrefs.SetString("user_id", UserState.SharedInstance.Data.UserId);
    }
    #endregion
    //***************************************************
    #region Low level Server Calls

    public void GetBikesFromServer()
    {
        // bikeRevision is 0 until a connect reply arrives, so before that this always falls to the
        // else branch; e.g. local 3 and server 4 sends tag 3, equal values end the chain by hiding
        // the popup.
        if (bikeRevision > WorldsManager.SharedInstance.BikeRevision)
        {
            NetworkHandler handler = new NetworkHandler()
            {
                NetworkDelegate = this,
                Tag = 3,
                Url = "https://game-server.example/getallbikes"
            };

            handler.SendRequest();
        }
        else
        {
            HideLoadingPopUp();
        }
    }
    public void OnlineShoping()
    {
        // The two layouts are toggled so only one is active.
        AchievementsLauout.SetActive(false);
        onlineShoppingLayout.SetActive(true);
    }
    public void Achievements()
    {
        AchievementsLauout.SetActive(true);
        onlineShoppingLayout.SetActive(false);
    }
    public void PostPendingScores()
    {
        bool scorePending = false;
        // Only the first UnlockWorlds entries of Worlds are scanned; a count above the list size
        // makes Worlds[i - 1] throw.
        int unloackWorlds = WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds;//total unlocked worlds
        int worldId = 1;
        // Keys are built as "W" + worldId + "L" + level, e.g. world 3 level 2 gives "W3L2".
        string key = string.Empty;

        #region json data build
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();

        writer.WritePropertyName("user_id");
        writer.Write(UserState.SharedInstance.Data.UserId);

        writer.WritePropertyName("user_name");
        writer.Write(UserState.SharedInstance.Data.UserName);

        // Builds
        // {"user_id":..,"user_name":..,"user_score_json":{"<i>":{"<level>":{"bet_type":0,"bet_ammount":0,"score":..}}}},
        // where the world property is the 1-based position i, not the WorldId.
        writer.WritePropertyName("user_score_json");
        writer.WriteObjectStart();
            for (int i = 1; i <= unloackWorlds; i++)
            {
                worldId = WorldsManager.SharedInstance.Worlds[i - 1].WorldId;

                key = "W" + worldId;

                List<LevelBestScore> allScoreForWorld = new List<LevelBestScore>();

                // Each of levels 1 to 5 is checked; key is reset to the world prefix in every
                // branch so the next "L" suffix starts from "W" + worldId again.
                for (int j = 1; j <= 5; j++)
                {
                    key = key + "L" + j;
                    LevelBestScore levelScore = PrefsManager.Load<LevelBestScore>(key);
                    if (levelScore != null)
                    {
                        if (levelScore.shouldPost)
                        {
                            scorePending = true;
                            // The level number is carried in tag so it can become the property
                            // name below.
                            levelScore.tag = j + string.Empty;// tag is the level number
                            allScoreForWorld.Add(levelScore);

                            // Recorded so tag 9 success can clear shouldPost on exactly these
                            // entries.
                            postedScoreKeys.Add(key);
                            if (IsLogEnabled)
                            {
                                Debug.Log("<color=yellow>" + key + "</color>");
                            }
                            key = "W" + worldId;
                        }
                        else
                        {
                            key = "W" + worldId;
                        }
                    }
                    else
                    {
                        key = "W" + worldId;
                    }
                }
                // Worlds with no pending level are left out of user_score_json entirely.
                if (allScoreForWorld.Count == 0)
                {
                    key = "W" + worldId;
                    continue;
                }
                writer.WritePropertyName(i+"");

                writer.WriteObjectStart();
                for (int k = 0; k < allScoreForWorld.Count; k++)
                {

                    writer.WritePropertyName(allScoreForWorld[k].tag);
                    writer.WriteObjectStart();

                    writer.WritePropertyName("bet_type");
                    writer.Write(0);

                    writer.WritePropertyName("bet_ammount");
                    writer.Write(0);

                    writer.WritePropertyName("score");
                    writer.Write(allScoreForWorld[k].score);

                    writer.WriteObjectEnd();
                }
                writer.WriteObjectEnd();

            }
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
        #endregion

        // Nothing is sent when no level has shouldPost set.
        if (!scorePending)
            return;
        JsonData jsonData = JsonMapper.ToObject(sb.ToString());
        if(IsLogEnabled)
            Debug.Log("Pending Score: " + jsonData.ToString());
        // Needs a non-empty user id and a connection; otherwise the saved scores keep shouldPost
        // and are picked up again on the next Init.
        if(UserState.SharedInstance.Data.UserId!=string.Empty && GameUtills.CheckForInternetConnection())
        {
            NetworkHandler handler = new NetworkHandler()
            {
                NetworkDelegate = this,
                Tag = 9,
                Url = "https://game-server.example/post_score"
            };
            handler.PostDataToServer(jsonData);
        }
    }
    public void GetStoresFromServer()
    {
        #region json data build
        StringBuilder sb = new StringBuilder();

        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        writer.WritePropertyName("store_id");
        writer.WriteArrayStart();
        writer.Write(3);
        writer.WriteArrayEnd();
        writer.WriteObjectEnd();
        #endregion
        JsonData data = JsonMapper.ToObject(sb.ToString());//{"store_id":[3]}
        // Tag 4 reply hides the loading popup shown just below.
        NetworkHandler handler = new NetworkHandler();
        handler = new NetworkHandler()
        {
            NetworkDelegate = this,
            Tag = 4,
            Url = "https://game-server.example/getstores"
        };
        handler.PostDataToServer(data);
        SharedInstance.ShowLoadingPopUp();
        if (IsLogEnabled)
        {
            Debug.Log("Request for store");
        }
    }
    public void UpdateAchievement(string ID, float Value)
    {
        // Skipped without a user id or connection; no popup is shown for this request.
        if(UserState.SharedInstance.Data.UserId != string.Empty && GameUtills.CheckForInternetConnection())
        {


            #region json data build

            StringBuilder sb = new StringBuilder();

            JsonWriter writer = new JsonWriter(sb);

            //{"user_id" : "ABCD", "achivements_id": "LEVEL_COMPLETE_ALL_3_3", "achivements_value":  1.0 }

            writer.WriteObjectStart();

            writer.WritePropertyName("user_id");
            writer.Write(UserState.SharedInstance.Data.UserId);

            writer.WritePropertyName("achivements_id");
            writer.Write(ID);

            writer.WritePropertyName("achivements_value");
            writer.Write(Value);
            writer.WriteObjectEnd();
            #endregion

            // Sent with tag 5, which only logs on success.
            JsonData data = JsonMapper.ToObject(sb.ToString());

            NetworkHandler handler = new NetworkHandler();
            handler = new NetworkHandler()
            {
                NetworkDelegate = this,
                Tag = 5,
                Url = "https://game-server.example/user/add_achivement"
            };
            handler.PostDataToServer(data);
        }
    }

    private void GetWorldsFromServer(JsonData worlds)
    {
        // When worlds is null nothing further is requested from this chain.
        if (worlds != null)
        {
            #region Json creation
            if(IsLogEnabled)
                Debug.Log("==> GetWorldsFromServer");
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("world_id");
            writer.WriteArrayStart();

            // A world id is requested when it is missing locally or its server revision is newer;
            // e.g. local world 2 at revision 1 and server entries 2 (rev 2) and 5 (rev 1) give
            // [2,5].
            List<WorldModel> alreadyDl = WorldsManager.SharedInstance.Worlds;
            int dlCount = alreadyDl.Count;
            for (int i = 0, s = worlds.Count; i < s; ++i)
            {
                JsonData currentW = worlds[i];
                int world_id = (int)currentW["world_id"];
                bool found = false;
                for (int j = 0; j < dlCount; j++)
                {
                    WorldModel model = alreadyDl[j];
                    if (world_id == model.WorldId)
                    {
                        found = true;
                        int revision = (int)currentW["world_revision"];
                        if (revision > model.WorldRevision)
                        {
                            writer.Write(world_id);
                        }
                        // Ids are assumed unique locally, so the scan stops at the first match.
                        break;
                    }
                }
                if (!found)
                {
                    writer.Write(world_id);
                }
            }
            writer.WriteArrayEnd();
            writer.WriteObjectEnd();
            #endregion

            JsonData requestData = JsonMapper.ToObject(sb.ToString());
            // With nothing to request the chain skips straight to the bike check.
            if (requestData["world_id"].Count > 0)
            {

                NetworkHandler handler = new NetworkHandler()
                {
                    NetworkDelegate = this,
                    Tag = 2,
                    Url = "https://game-server.example/getworlds"
                };
                handler.PostDataToServer(requestData);
            }
            else
            {
                GetBikesFromServer();
            }
        }
        

    }
    #endregion
    //***************************************************
    #region downloaded state writer reader
    public void SetBikeDownloaded(string id)
    {
        // Bike flags are stored as strings; any value other than "0" reads as downloaded and a
        // missing key reads as not downloaded.
        PlayerPrefs.SetString(is_bike_downloaded + id, "1");
    }
    public void SetBikeDownloadable(string id)
    {
        PlayerPrefs.SetString(is_bike_downloaded + id, "0");
    }
    public bool IsBikeDownloaded(string id)
    {
        string buffer = PlayerPrefs.GetString(is_bike_downloaded + id, "0");
        if (buffer == "0")
        { return false; }
        else
            return true;
    }
    public void SetWorldDownloaded(int id)
    {
        PlayerPrefs.SetInt(is_world_downloaed + id, 1);
    }
    public void SetWorldDownloadable(int id)
    {
        PlayerPrefs.SetInt(is_world_downloaed + id, 0);
    }
    public bool IsWorldDownloaded(int id)
    {
        // World, UI asset and character flags are ints; any non-zero value counts as downloaded
        // and a missing key as not.
        int buffer = PlayerPrefs.GetInt(is_world_downloaed + id, 0);
        if (buffer == 0)
            return false;
        else
            return true;
    }
    public void SetWorldUIAssetDownloaded(int id)
    {
        PlayerPrefs.SetInt(is_WorldUIAsset_downloaed + id, 1);
    }
    public void SetWorldUIAssetDownloadable(int id)
    {
        PlayerPrefs.SetInt(is_WorldUIAsset_downloaed + id, 0);
    }
    public bool IsWorldUIAssetDownloaded(int id)
    {
        int buffer = PlayerPrefs.GetInt(is_WorldUIAsset_downloaed + id, 0);
        if (buffer == 0)
            return false;
        else
            return true;
    }
    public void SetCharacterAssetDownloaded(int id)
    {
        PlayerPrefs.SetInt(is_CharacterAsset_downloaed + id, 1);
    }
    public void SetCharacterAssetDownloadable(int id)
    {
        PlayerPrefs.SetInt(is_CharacterAsset_downloaed + id, 0);
    }
    public bool IsCharacterAssetDownloaded(int id)
    {
        int buffer = PlayerPrefs.GetInt(is_CharacterAsset_downloaed + id, 0);
        if (buffer == 0)
            return false;
        else
            return true;
    }
    #endregion
    //***************************************************
    #region update data on server
    public void UpdateUser()
    {
        
        // Sent with tag 5, so a reply runs no callback.
        JsonData requestData = UserState.SharedInstance.GetUserProfileJson();
        NetworkHandler handler = new NetworkHandler()
        {
            NetworkDelegate = this,
            Tag = 5,
            Url = "https://game-server.example/user/update_user"
        };
        handler.PostDataToServer(requestData);
    }
    public void UpdateUser(OnUpdateUser onUpdateUserResponse)
    {
        // Kept for the tag 6 reply and for any status 7 reply.
        _onUpdateUser = onUpdateUserResponse;

        JsonData requestData = UserState.SharedInstance.GetUserProfileJson();
        NetworkHandler handler = new NetworkHandler()
        {
            NetworkDelegate = this,
            Tag = 6,
            Url = "https://game-server.example/user/update_user"
        };
        Debug.Log("throwing data on server : " + requestData.ToJson());
        handler.PostDataToServer(requestData);
    }
    #endregion
    //***************************************************
    #region UI Stuff
    public void ShowUserName(bool isEnable)
    {
        // Shows or hides the user name text.
        username.gameObject.SetActive(isEnable);
    }
    public void ShowLoadingPopUp()
    {
        // The native activity indicator and the popup object are shown together; HideLoadingPopUp
        // stops both and does not count calls, so one hide closes any number of shows.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
        loadingPopUp.SetActive(true);
    }
    public void HideLoadingPopUp()
    {
        Handheld.StopActivityIndicator();
        loadingPopUp.SetActive(false);
    }
    void HideInfoPopup()
    {
        // The popup is deactivated right after the tween starts.
        iTween.MoveFrom(infoPopup, iTween.Hash("x", 10
            , "easetype", iTween.EaseType.easeInOutBack
            , "time", 0.5f
            , "looptype", iTween.LoopType.none));
        infoPopup.SetActive(false);
        // NetworkCallFailure leaves the loading popup up, so it is closed here instead.
        if(isNetworkFail)
            loadingPopUp.SetActive(false);
    }
    public void ShowInfoPopup(string msg, string nextScene)
    {
        // Slides the popup to x 0 over half a second after setting its text.
        infotext.text = msg;
        this.nextScene = nextScene;
        infoPopup.SetActive(true);
        iTween.MoveTo(infoPopup, iTween.Hash("x", 0
            , "easetype", iTween.EaseType.easeInOutBack
            , "time", 0.5f
            , "looptype", iTween.LoopType.none));
    }
    void HideFacebookPopup()
    {
        // Only hides the popup; the stored callback stays set.
        facebookPopup.SetActive(false);
    }
    public void ShowFacebookPopup(OnDialogOK dialogOk)
    {
        _onDialogOK = dialogOk;
        // The popup's buttons call the attach or cancel handlers below.
        facebookPopup.SetActive(true);
        
    }
    public void FacebookPopupOnAttach()
    { 
        // Reports the answer before hiding the popup.
        _onDialogOK(true);
        HideFacebookPopup();
         
    }
    public void FacebookPopupOnCancel()
    { 
        _onDialogOK(false);
        HideFacebookPopup();
         
    }
    #endregion
    //***************************************************
    #region Assets downloading and everything
    private void StartDownloading(int id)
    {
        // id is an index into bikes; Android and the Windows editor use the Android URL, other
        // platforms the iOS URL, with BikeAssetVersion as cache version and tag 1.
        if (GameUtills.InternetConnectivity() == true)
        {
            if (downloadingCalledOnceFlag)
            {
                ShowLoadingPopUp();
                downloadingCalledOnceFlag = false;
            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                downloadHandler = new DownloadHandler(bikes[id].UrlAnd, bikes[id].BikeAssetVersion, this, bikes[id].Id, 1);
            }
            else
            {
                downloadHandler = new DownloadHandler(bikes[id].UrlIos, bikes[id].BikeAssetVersion, this, bikes[id].Id, 1);
            }

            downloadHandler.StartDownload();
        }
        else
        {
            // Offline, only an info popup is shown and no bike download starts.
            SharedInstance.ShowInfoPopup("Failed\nInternet Connectivity error".ToUpper(), string.Empty);
        }
    }


    private void RecursiveDownloading()
    {
        // Starts a download for the current bike if it is not flagged as downloaded, then moves on
        // without waiting, so one pass can start several downloads.
        if (SharedInstance.IsBikeDownloaded(bikes[currentAsset].Id) == false)
        {
            if (totalAssetsFOrDownloads != 0)
            {
                StartDownloading(currentAsset);
            }
        }

        // Recurses synchronously until the last index; each tag 1 success calls this again from
        // wherever currentAsset stands.
        if (currentAsset < bikes.Count - 1)
        {
            currentAsset++;
            if(IsLogEnabled)
                Debug.Log(bikes.Count+"WASSUP" + currentAsset);

            RecursiveDownloading();
        }
    }

    private void InitializeUIAssets()
    {
        nworlds = WorldsManager.SharedInstance.Worlds;
        // Starts at index 1, so the first world's UI asset is never counted; e.g. worlds [1,2,3,4]
        // with 2 and 4 missing give TotalUIAssets 2 and lastAssetID 4.
        for (int i = 1; i < nworlds.Count; i++)
        {
            if (SharedInstance.IsWorldUIAssetDownloaded(nworlds[i].WorldId) == false)
            {
                TotalUIAssets++;
                lastAssetID =nworlds[i].WorldId;
            }
        }
        // DownloadingUIAssets reads index 1, so nworlds must hold at least two worlds.
        currentUIAsset = 1;
        DownloadingUIAssets();
    }
    private void DownloadingUIAssets()
    {
        ShowLoadingPopUp();
        unLockedUiAsset = true;
        // When the current world is missing, a download starts and unLockedUiAsset is cleared so
        // the index advances but recursion stops until a callback resumes it.
        if (SharedInstance.IsWorldUIAssetDownloaded(nworlds[currentUIAsset].WorldId) == false)
        {
            if (TotalUIAssets != 0)
            {
                Debug.Log(nworlds.Count + " : WASSUP : " + currentUIAsset);
                unLockedUiAsset = false;
                StartDownloadingUIAssets(currentUIAsset);
            }
        }

        // Tracing worlds [1,2,3,4] with 2 and 4 missing: world 2 starts and the index moves to 2;
        // its success resumes, world 3 is skipped into world 4, whose success matches lastAssetID
        // and hides the popup.
        if (currentUIAsset < nworlds.Count - 1)
        {
            currentUIAsset++;

            if (unLockedUiAsset)
            {
                DownloadingUIAssets();
            }

        }
        else
        {         

            // At the end of the list the popup is hidden only when no download is in flight;
            // otherwise the success or failure callback handles it.
            if (unLockedUiAsset)
            {
                HideLoadingPopUp();
            }
        }
    }
    private void StartDownloadingUIAssets(int id)
    {
        if (GameUtills.InternetConnectivity() == true)
        {
            if (downloadingCalledOnceFlag)
            {
                ShowLoadingPopUp();
                downloadingCalledOnceFlag = false;
            }

            // Remembered so DownloadFailure knows which world failed.
            lastUIAsset = id;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                
                // Uses the world revision as cache version and tag 2 with WorldId, so
                // DownloadSuccess(int) handles the result.
                downloadHandler = new DownloadHandler(nworlds[id].WorldUIAssetURLAND, nworlds[id].WorldRevision, this, nworlds[id].WorldId, 2);
            }
            else
            {
                downloadHandler = new DownloadHandler(nworlds[id].WorldUIAssetURLIOS, nworlds[id].WorldRevision, this, nworlds[id].WorldId, 2);
            }

            downloadHandler.StartDownload();
        }
        else
        {
            SharedInstance.ShowInfoPopup("Failed\nInternet Connectivity error".ToUpper(), string.Empty);
        
        }
    }
    #endregion
    //***************************************************
    #region Downloads CallBack
     public override void DownloadFailure(string errorMsg) 
    {
        // Reads only the world list, so this always treats the failure as a UI-asset one and
        // either stops at the last missing world or resumes the chain.
        ShowInfoPopup("Download failer".ToUpper(), string.Empty);
        if (nworlds[lastUIAsset].WorldId == lastAssetID)
        {
            HideLoadingPopUp();
        }
        else
        {
            if (IsLogEnabled)
                Debug.Log("Checking Next UI Asset");
            DownloadingUIAssets();
        }
    }
     public override void DownloadSuccess(AssetBundle asset, int id, int tag) 
     {
         // Only tag 2 (world UI asset) results are handled here.
         if (tag == 2)
         {
             if (IsLogEnabled)
                 Debug.Log("Succrefully downloaded = " + id);
             SharedInstance.SetWorldUIAssetDownloaded(id);
             // The bundle is only needed in the cache, so it is unloaded once the flag is saved.
             asset.Unload(false);
             // Reaching lastAssetID ends the chain; any other id resumes it at currentUIAsset.
             if (id == lastAssetID)
             {
                 HideLoadingPopUp();
             }
             else
             {
                 DownloadingUIAssets();
             }
         }
    }
     public override void DownloadSuccess(AssetBundle asset, string id, int tag)
     {
         // Bike results (tag 1) mark the bike and continue RecursiveDownloading from currentAsset.
         if (tag == 1)
         {
             HideLoadingPopUp();
             SharedInstance.SetBikeDownloaded(id);

             RecursiveDownloading();
         }
     }
     /// <summary>
     /// Adds each reported value to the running total instead of replacing it.
     /// </summary>
     public override void DownloadProgress(float progress) { this.progress += progress; }
     #endregion
    //***************************************************
    #region Network Callback
	
	public override void NetworkCallFailure(int tag, string errorMsg)
    {
        // Runs for every tag; only the info popup and the isNetworkFail flag change here.
        ShowInfoPopup("No Internet connection\n Go to offline mode \n progress will be saved locally".ToUpper(), string.Empty);
        isNetworkFail = true;
	}
    public override void NetworkCallSuccess(int tag, JsonData data)
    {
        // Every reply must carry "status_code"; 200 dispatches on tag, other codes are handled
        // after the tag branches.
        int statusCode = (int)data["status_code"];
        if (statusCode == Constants.GameConstants.SC_200)
        {

            if (tag == 1)
            {
                Debug.Log(data.ToJson().ToString());

                JsonData worlds = data["worlds"];
                // Stored before GetWorldsFromServer because that may call GetBikesFromServer at
                // once, which compares against this value.
                this.bikeRevision = (int)data["bike_revision"];
                
                JsonData userData = data["user"];
                if (SharedInstance.ShowLogs)
                {
                    Debug.Log("UserData = " + userData.ToJson().ToString());
                }
                // if no user data is passed then reject it
                if (userData.Count > 0)
                {
                    UserState.SharedInstance.PopulateUser(userData);
                }

                // add achievments here
                JsonData achievments = data["achievement"];
                if (achievments.Count > 0)
                {
                    AchievmentsManager.SharedInstance.PopulateAchievments(achievments);
                    if (ShowLogs)
                        Debug.Log(" achievments in server>> " + achievments.ToJson());
                }

                GetWorldsFromServer(worlds);
            }
            else if (tag == 2)
            {
                // New worlds are stored first so the bike check and UI asset scan below see them.
                WorldsManager.SharedInstance.PopulateWorlds(data);
                GetBikesFromServer();
                InitializeUIAssets();
            }
            else if (tag == 3)
            {
                WorldsManager.SharedInstance.PopulateBikes(data);

                HideLoadingPopUp();
            }

            else if (tag == 4)
            {

                WorldsManager.SharedInstance.PopulateCharaters(data);
                if(IsLogEnabled)
                    Debug.Log("Store Downloaded Succes:::");
            }
            else if (tag == 5)
            {
                if(IsLogEnabled)
                    Debug.Log("User Achievement Saved Successfully !!");
            }
            else if (tag == 6)
            {
                if(IsLogEnabled)
                    Debug.Log("User Achievement Saved Successfully !!");
                if (_onUpdateUser != null)
                {
                    if(IsLogEnabled)
                        Debug.Log(data.ToJson());
                    _onUpdateUser(true,null);
                }
            }
            else if (tag == 9)
            {
                // Reloads each key sent in the last post and clears shouldPost so the next
                // PostPendingScores skips it.
                for (int i = 0; i < postedScoreKeys.Count; i++)
                {
                    LevelBestScore levelScore = PrefsManager.Load<LevelBestScore>(postedScoreKeys[i].ToString());
                    levelScore.shouldPost = false;
                    PrefsManager.Save<LevelBestScore>(postedScoreKeys[i].ToString(),levelScore);
                }
                if (IsLogEnabled)
                {
                    Debug.Log("pending score is updated on server SUCCESSFULLY !!");
                }
            }
            
            // Runs after every successful tag, including tag 1 and 2, even when a follow-up
            // request or download has just been started.
            HideLoadingPopUp();
        }
        else if (statusCode == 7)
        {
            // Status code 7 passes the server message to the update-user callback with status
            // false.
            string messag = (string)data["message"];
            if (_onUpdateUser != null)
                _onUpdateUser(false, messag);
            HideLoadingPopUp();
        }
        else if (statusCode == 100)
        {
            // Status code 100 only hides the loading popup.
            HideLoadingPopUp();
            string messag = (string)data["message"];
        }
        else
        {
            HideLoadingPopUp();
            string messag = (string)data["message"];
            // Any other status hides the loading popup and shows a generic bad-request popup.
            ShowInfoPopup("bad request".ToUpper(), string.Empty);
        }
    }
    
    #endregion
}
