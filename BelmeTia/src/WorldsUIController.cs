/*
 * Runs the world and level selection screen. Start builds one button per world and requests the
 * saved best times for world 1. Tapping a world either shows that world's five level buttons or
 * downloads the world first. When the download finishes, the same level display runs. Building the
 * level buttons zeroes the medal counters, has LevelBadge grade and lock each level from scores
 * stored under "W{world id}L{level}" keys, and then lets UpdateWorldCupBadgesStats decide whether
 * level 5 opens. The download and score requests report back through the overridden callback
 * methods. WorldsManager's current world and level numbers are the shared state every step reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EBDownloads;
using BelmeTia;
using LitJson;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Worlds Controller class.
/// </summary>
public class WorldsUIController : CallBackDelegate
{
    #region PRIVATE_MEMBERS

    /// <summary>
    /// Copied from WorldsManager in Start. It sets how many world buttons are built and where
    /// NextButtonClick hides the next button.
    /// </summary>
    int totalWorlds;
    /// <summary>
    /// Shown while a world download runs and hidden again by DownloadCompleted, DownloadSuccess and
    /// DownloadFailure.
    /// </summary>
    public GameObject downloadingCoolider;
  
    /// <summary>
    /// Template that is cloned once to hold every world button, so the swipe script can scroll them
    /// as one object.
    /// </summary>
    public GameObject WorldButtonsConatiner;

    /// <summary>
    /// Its currentIndex decides whether a level tap only scrolls or starts the level. SetScroller
    /// switches it between the world row and the level row.
    /// </summary>
    public swipeObjects CustomSwipeScript;
 
    public GameObject WorldsPanel;
    /// <summary>
    /// Fixed slots: 0 to 4 are the level buttons, each with "Locked" and "Badge" children and a
    /// BoxCollider. 5 is prev, 6 is next, 7 is hidden when levels show, and 8 to 10 follow the cup
    /// lock state. The array needs at least eleven entries.
    /// </summary>
    public GameObject[] Buttons;
    public tk2dUIProgressBar progressBar;
    public tk2dTextMesh percentageText;
    /// <summary>
    /// Shared by DownloadWorld and GetWorldUIAssets. GetUIAssets declares its own local instead.
    /// </summary>
    private WWW www;
    public bool calledOnce;
    public tk2dTextMesh  worldNameText;

    #endregion

    #region PUBLIC_MEMBERS

    /// <summary>
    /// Created anew for each world download, with this object passed as the callback target.
    /// </summary>
    DownloadHandler downloadHandler;
    public GameObject MainLevelPanel;
    public GameObject LevelsParentObject;
    public GameObject worldPanel;
    public GameObject worldBPrefb;
    public GameObject worldDesPanel;
    public SpriteRenderer worldStaticSprite;
    public tk2dUIScrollableArea paneScroller;

    public Sprite[] badges;

    #endregion

    #region CONST_MEMBERS

    /// <summary>
    /// Units per second for the panel slides, so a 2-unit slide takes about 0.2 seconds.
    /// </summary>
    private const float MoveSpeed = 10f;

    #endregion

    #region INT_MEMBERS

    /// <summary>
    /// Starts at 5, so the prev button hides again once the counter drops back to 5 or below.
    /// </summary>
    private int worldCounter = 5;

    #endregion

    #region BOOL_MEMBERS
    [HideInInspector]
    public bool canPlayWorldCupFlag = true;

    #endregion


    #region Private Methods

    /// <summary>
    /// Start replaces this separately constructed instance with the scene object, so anything that
    /// reads SharedInstance before Start gets this first object.
    /// </summary>
    private static WorldsUIController sharedInstance = new WorldsUIController();

    public static WorldsUIController SharedInstance 
	{
		get { return sharedInstance; }
	}
    /// <summary>
    /// Recreated for each score request.
    /// </summary>
    NetworkHandler networkhandler;
    // Use this for initialization
    void Start()
    {
        // WorldsManager.UnlockNextLevel reads the world cup flag this screen sets from SharedInstance.
        sharedInstance = this;
        // Counters start at zero here, so the stats call below shows nothing earned yet.
        ResetTropyCounters();

        level4isClear = false;
        downloadingCoolider.SetActive(false);
        progressBar.gameObject.SetActive(false);
        // Both numbers are set to 1 before the world buttons are built, because
        // PopulateWorldButtonsPanel counts CurrentWorldNo up from this value.
        WorldsManager.SharedInstance.CurrentWorldNo = 1;
        WorldsManager.SharedInstance.CurrentLevelNo = 1;
        totalWorlds = WorldsManager.SharedInstance.TotalWorlds;
        PopulateWorldButtonsPanel();
        // The score request runs half a second later, for whatever world is current at that
        // moment.
        StartCoroutine(startDelay());

        // level4isClear was just cleared, so the cup slots show as locked for any world that
        // requires trophies.
        UpdateWorldCupBadgesStats();


        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log("UserState Test =" + UserState.SharedInstance.Data.Coins);
        }
        // Flags world 1, the number just set, as downloaded in player prefs.
        PlayerPrefs.SetInt("IsWorldDownloadedd" + WorldsManager.SharedInstance.CurrentWorldNo, 1);
        
        #region World & Level init here
        if (MainGameManagers.IsLogEnabled)
        Debug.Log("<color=green>" + WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds + " and levels are"+ WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels + "</color>");
        #endregion
    }

    /// <summary>
    /// Waits 0.5 seconds and then requests best times for level 1 of the current world.
    /// </summary>
    IEnumerator startDelay()
    {
        yield return new WaitForSeconds(0.5f);
        GetLevelsHighScore();
    }
    void checkWorlds()
    {
    }

    /// <summary>
    /// LevelBadge only adds to these counters, so they must be zeroed before each recount or medals
    /// from earlier counts pile up.
    /// </summary>
    void ResetTropyCounters()
    {
        earnedGoldTro = 0;
        earnedSilverTro = 0;
        earnedBronzeTro = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Escape covers the Android back key and the editor keyboard. It leaves for the main menu
        // only while no download has set calledOnce.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!calledOnce)
                {
                    GameManager.instance.RunScene("MainMenu");
                }
            }
        }
    }

    /// <summary>
    /// Shows the world row again, hides the level panel and points swiping back at the world button
    /// container.
    /// </summary>
    void backToWorldSelection()
    {
        WorldsPanel.SetActive(true);
        MainLevelPanel.SetActive(false);
        CustomSwipeScript.SetScroller(ContainerWorldButtons);
    }

    public void BackButtonHandler()
    {
        GameManager.instance.RunScene("MainMenu");
    }


    /// <summary>
    /// With a single world the next button is hidden. The level display is then refreshed for the
    /// current world.
    /// </summary>
    void UpdateButtonStates()
    {
        if (totalWorlds == 1)
        {
            Buttons[6].SetActive(false);
        }

        UpdateLevelsButtonStates();
    }

    GameObject ContainerWorldButtons;
    #region Populates

    /// <summary>
    /// Each world button is placed 2.85 units right of the previous one, and the scroll length
    /// grows by the same step. With 3 worlds the buttons sit at x 0, 2.85 and 5.7 and ContentLength
    /// ends at 8.55. CurrentWorld follows CurrentWorldNo, which is stepped once per button so each
    /// button receives its own world. CurrentWorldNo is reset to 1 at the end.
    /// </summary>
    private void PopulateWorldButtonsPanel()
    {
        WorldsManager.SharedInstance.CurrentWorldNo = WorldsManager.SharedInstance.CurrentWorldNo ;
        float ContainerWorldButtonsX = 0;
        // The scroll length is cleared here because the loop only adds to it.
        paneScroller.ContentLength = 0;
        ContainerWorldButtons = GameObject.Instantiate(WorldButtonsConatiner) as GameObject;
        // Parenting keeps the world position, so scale and local position are set explicitly
        // afterwards.
        ContainerWorldButtons.transform.parent = WorldsPanel.transform;

        for (int i = 0; i < totalWorlds; i++)
        {
            GameObject WorldButton = GameObject.Instantiate(worldBPrefb) as GameObject;
            WorldButton.transform.parent = ContainerWorldButtons.transform;
            Vector3 pos = WorldButton.transform.position;
            WorldButton.transform.localScale = new Vector3(1, 1, 1);
            WorldButton.transform.localPosition = new Vector3(ContainerWorldButtonsX, pos.y, pos.z);
                // The first button starts as the selected one and is drawn 1 percent larger.
                if (i == 0)
                {
                    selectedWorldB = WorldButton;
                    WorldButton.transform.localScale = new Vector3(1.01f, 1.01f, 1f);
                } 
            CustomeWUIButton WorldButtonScript = WorldButton.GetComponent<CustomeWUIButton>();
            WorldButton.SetActive(true);
            // The index i and the world number are passed; the world number is i + 1 because
            // counting starts at 1.
            WorldButtonScript.Populate(i, WorldsManager.SharedInstance.CurrentWorldNo, WorldsManager.SharedInstance.CurrentWorld.WorldName,WorldsManager.SharedInstance.CurrentWorld);
            // Moves to the next world so CurrentWorld refers to it on the next pass.
            WorldsManager.SharedInstance.CurrentWorldNo++;
            paneScroller.ContentLength += 2.85f;
        
            
            ContainerWorldButtonsX += 2.85f;

        }

        // The swipe script receives the container before it is enabled, so it has objects to move
        // from its first frame.
        CustomSwipeScript.parentObj = ContainerWorldButtons;
        CustomSwipeScript.enabled = true;
        // Reset current world No;
        #region World & Level check here
        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log("<color=yellow>UnlockWorldLevel.UnlockWorlds " + WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds + " </color>");
            Debug.Log("<color=yellow>UnlockWorldLevel.UnlockWorlds " + WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels + " </color>");
        }
        #endregion
        // Other methods read CurrentWorld, so the counter stepped by the loop is put back to world
        // 1.
        WorldsManager.SharedInstance.CurrentWorldNo = 1;
    }

    private void UpdateWorldDescription()
    {
    }

    #endregion

    /// <summary>
    /// A world with no URL is built in and counts as present, as does one already marked
    /// downloaded; both show the level panel at once. Any other world starts a download and, in
    /// parallel, fetches its world picture into worldStaticSprite.
    /// </summary>
    private void UpdateLevelsButtonStates()
    {
        if (MainGameManagers.SharedInstance.IsWorldDownloaded(WorldsManager.SharedInstance.CurrentWorld.WorldId)
            || WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
        {
            Buttons[7].SetActive(false);
            MainLevelPanel.SetActive(true);
            // Levels are built before the swipe target switches, so the level row is populated
            // when it becomes scrollable.
            PopulateLevelUI();
            WorldsPanel.SetActive(false);
            CustomSwipeScript.SetScroller(LevelsParentObject);
        }
        else
        {
            StartDownloadingWorld();
            StartCoroutine(GetUIAssets(worldStaticSprite, "World"));
        }
    }

    [HideInInspector]
    public bool level4isClear;
    /// <summary>
    /// Starts at 1. A medal sets it back to 1, and the first level after it without a medal sets it
    /// to 2 and stays open as the next playable level. Later levels without medals lock. For
    /// example, gold on level 1 and no scores after it leaves level 2 open and level 3 locked. It
    /// is a field, so its value carries from one LevelBadge call to the next.
    /// </summary>
    int badgeNum = 1;

    /// <summary>
    /// calledOnce blocks the Escape shortcut to the main menu while a download is running. It is
    /// cleared in DownloadCompleted, which DownloadSuccess calls, and in DownloadFailure.
    /// </summary>
    private void StartDownloadingWorld()
    {
        // Without connectivity only a popup appears, and calledOnce stays unset.
        if (GameUtills.InternetConnectivity())
        {
            #region World Record check here
            // Best times for the world are requested alongside the download, so LevelBadge finds
            // them once the level panel opens.
            GetLevelsHighScore();
            #endregion

            downloadingCoolider.SetActive(true);
            calledOnce = true;
            progressBar.gameObject.SetActive(true);
            // Android and the Windows editor download WorldURL and every other platform uses
            // WorldURLIOS. Both use the same asset version, current level number and 1.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
            {
                downloadHandler = new DownloadHandler(WorldsManager.SharedInstance.CurrentWorld.WorldURL
                               , WorldsManager.SharedInstance.CurrentWorld.WorldAssetVersion, this,
                               WorldsManager.SharedInstance.CurrentLevelNo, 1);
            }
            else
            {
                downloadHandler = new DownloadHandler(WorldsManager.SharedInstance.CurrentWorld.WorldURLIOS
                               , WorldsManager.SharedInstance.CurrentWorld.WorldAssetVersion, this,
                               WorldsManager.SharedInstance.CurrentLevelNo, 1);
            }
            downloadHandler.StartDownload();
        }
        else
        {
            MainGameManagers.SharedInstance.ShowInfoPopup("Failed\nInternet Connectivity error".ToUpper(), string.Empty);
        }
    }

    /// <summary>
    /// The world must be marked downloaded before UpdateButtonStates runs. Otherwise
    /// UpdateLevelsButtonStates takes the download branch again instead of showing the levels.
    /// Afterwards an analytics event records the world id.
    /// </summary>
    private void DownloadCompleted()
    {
        calledOnce = false;
        downloadingCoolider.SetActive(false);
        progressBar.gameObject.SetActive(false);
        MainGameManagers.SharedInstance.SetWorldDownloaded(WorldsManager
            .SharedInstance.CurrentWorld.WorldId);
        UpdateButtonStates();
        string EventName = "WorldDownloaded";
        Dictionary<string, object> eventParameter = new Dictionary<string, object>();
        eventParameter.Add("world_No ", WorldsManager
                                    .SharedInstance.CurrentWorld.WorldId);
        UnityAnalytics.CustomEvent(EventName, eventParameter);
    }
    #endregion

    #region CONST_MEMBERS

    #endregion
    /// <summary>
    /// Set only in WorldButtonClick, the path in this class that starts a download, and switched by
    /// DownloadSuccess once the world arrives.
    /// </summary>
    GameObject playBtn;
    GameObject downloadBtn;
    #region Buttons Hanlders

    /// <summary>
    /// The clicked world becomes current before the refresh, because UpdateLevelsButtonStates and
    /// the badge stats both read CurrentWorld.
    /// </summary>
    public void WorldButtonClick(CustomeWUIButton buttonScript, GameObject _playBtn,GameObject _downlaodBtn)
    {
        playBtn = _playBtn;
        downloadBtn = _downlaodBtn;
        selectedWorldB = buttonScript.gameObject;
        WorldsManager.SharedInstance.CurrentWorldNo = buttonScript.ButtonId;
        UpdateLevelsButtonStates();
        UpdateWorldCupBadgesStats();
    }



    /// <summary>
    /// The first tap on a level that is not centered only scrolls to it; a second tap starts it.
    /// Worlds beyond the saved unlock limit, or levels of the last unlocked world beyond its limit,
    /// do nothing. The built-in world always runs as world 1 with a fixed level id.
    /// </summary>
    private void Level1Click()
    {
        // Index 0 is level 1's position in the swipe row.
        if (CustomSwipeScript.currentIndex != 0)
        {
            CustomSwipeScript.moveObjectToNewIndex(0);
            return;
        }
        WorldsManager.SharedInstance.CurrentLevelNo = 1;
        // A world above the saved unlock count cannot start any level.
        if (WorldsManager.SharedInstance.CurrentWorldNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds)
        {
            return;
        }
        // Only in the last unlocked world does the level count limit apply. Earlier worlds pass
        // this check for every level.
        if (WorldsManager.SharedInstance.CurrentWorldNo == WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds && WorldsManager.SharedInstance.CurrentLevelNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels)
        {
            return;
        }
        // The built-in world has no URL, so it runs as world 1 with the level number as a fixed
        // id. Downloaded worlds pass their own ids.
        if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
        {
            GameManager.instance.levelDownloadable = false;
            GameManager.instance.worldId = 1;
            GameManager.instance.levelId = 1;
        }
        else
        {
            GameManager.instance.levelDownloadable = true;
            GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
            GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
        }
        GameManager.instance.night = WorldsManager.SharedInstance.CurrentWorld.IsNight;
        // The GameManager fields are filled before the scene change, so the Garage scene can read
        // them.
        GameManager.instance.RunScene("Garage");
    }

    /// <summary>
    /// Same steps as Level1Click, for swipe index 1 and level 2.
    /// </summary>
    private void Level2Click()
    {

        if (CustomSwipeScript.currentIndex != 1)
        {
            CustomSwipeScript.moveObjectToNewIndex(1);
            return;
        }
        WorldsManager.SharedInstance.CurrentLevelNo = 2;
        if (WorldsManager.SharedInstance.CurrentWorldNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds)
        {
            return;
        }
        if (WorldsManager.SharedInstance.CurrentWorldNo == WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds && WorldsManager.SharedInstance.CurrentLevelNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels)
        {
            return;
        }
        if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
        {
            GameManager.instance.levelDownloadable = false;
            GameManager.instance.worldId = 1;
            GameManager.instance.levelId = 2;
        }
        else
        {
            GameManager.instance.levelDownloadable = true;
            GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
            GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
        }
        GameManager.instance.night = WorldsManager.SharedInstance.CurrentWorld.IsNight;
        GameManager.instance.RunScene("Garage");
    }

    /// <summary>
    /// Same steps as Level1Click, for swipe index 2 and level 3.
    /// </summary>
    private void Level3Click()
    {
        if (CustomSwipeScript.currentIndex != 2)
        {
            CustomSwipeScript.moveObjectToNewIndex(2);
            return;
        }
        WorldsManager.SharedInstance.CurrentLevelNo = 3;
        if (WorldsManager.SharedInstance.CurrentWorldNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds)
        {
            return;
        }
        if (WorldsManager.SharedInstance.CurrentWorldNo == WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds && WorldsManager.SharedInstance.CurrentLevelNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels)
        {
            return;
        }
        if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
        {
            GameManager.instance.levelDownloadable = false;
            GameManager.instance.worldId = 1;
            GameManager.instance.levelId = 3;
        }
        else
        {
            GameManager.instance.levelDownloadable = true;
            GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
            GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
        }
        GameManager.instance.night = WorldsManager.SharedInstance.CurrentWorld.IsNight;
        GameManager.instance.RunScene("Garage");
    }

    /// <summary>
    /// Same steps as Level1Click, for swipe index 3 and level 4.
    /// </summary>
    private void Level4Click()
    {
        if (CustomSwipeScript.currentIndex != 3)
        {
            CustomSwipeScript.moveObjectToNewIndex(3);
            return;
        }
        WorldsManager.SharedInstance.CurrentLevelNo = 4;
        if (WorldsManager.SharedInstance.CurrentWorldNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds)
        {
            return;
        }
        if (WorldsManager.SharedInstance.CurrentWorldNo == WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds && WorldsManager.SharedInstance.CurrentLevelNo > WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels)
        {
            return;
        }
        if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
        {
            GameManager.instance.levelDownloadable = false;
            GameManager.instance.worldId = 1;
            GameManager.instance.levelId = 4;
        }
        else
        {
            GameManager.instance.levelDownloadable = true;
            GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
            GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
        }
        GameManager.instance.night = WorldsManager.SharedInstance.CurrentWorld.IsNight;
        GameManager.instance.RunScene("Garage");
    }

    /// <summary>
    /// The cup level skips the unlock limit checks that levels 1 to 4 use. Apart from the
    /// scroll-first tap, only canPlayWorldCupFlag gates it.
    /// </summary>
    private void Level5Click()
    {
        if (CustomSwipeScript.currentIndex != 4)
        {
            CustomSwipeScript.moveObjectToNewIndex(4);
            return;
        }
        if (canPlayWorldCupFlag)
        {
            WorldsManager.SharedInstance.CurrentLevelNo = 5;
            if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
            {
                GameManager.instance.levelDownloadable = false;
                GameManager.instance.worldId = 1;
                GameManager.instance.levelId = 5;
            }
            else
            {
                GameManager.instance.levelDownloadable = true;
                GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
                GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
            }
            GameManager.instance.night = WorldsManager.SharedInstance.CurrentWorld.IsNight;
            GameManager.instance.RunScene("Garage");
        }
    }

    float transformY;
    GameObject selectedWorldB;
    /// <summary>
    /// Moves the world panel 2 units left, one step of MoveSpeed times the frame time per frame.
    /// The last step can pass the limit by up to one step.
    /// </summary>
    IEnumerator SlideLeft()
    {
        Vector3 pos = worldPanel.transform.position;
        float leftLimit = pos.x - 2.0f;
        transformY = pos.y;
        while (pos.x > leftLimit)
        {
            pos.x -= MoveSpeed * Time.deltaTime;
            worldPanel.transform.position = pos;
            yield return null;
        }
    }

    /// <summary>
    /// Mirror of SlideLeft, moving the panel 2 units right.
    /// </summary>
    IEnumerator SlideRight()
    {
        Vector3 pos = worldPanel.transform.position;
        float rightLimit = pos.x + 2.0f;
        transformY = pos.y;
        while (pos.x < rightLimit)
        {
            pos.x += MoveSpeed * Time.deltaTime;
            worldPanel.transform.position = pos;
            yield return null;
        }
    }

    /// <summary>
    /// The counter drops on each tap. The next button is always shown again, since moving back
    /// leaves at least one world ahead.
    /// </summary>
    void PrevButtonClick()
    {
        worldCounter--;
        if (worldCounter <= 5)
        {
            //Prev Button
            Buttons[5].SetActive(false);
        }
        //Next Button
        Buttons[6].SetActive(true);
        StartCoroutine(SlideRight());
    }

    /// <summary>
    /// With 7 worlds and the counter starting at 5, two taps reach 7 and hide the next button.
    /// </summary>
    void NextButtonClick()
    {
        worldCounter++;
        if (worldCounter == totalWorlds)
        {
            //Next Button
            Buttons[6].SetActive(false);
        }
        //Prev Button
        Buttons[5].SetActive(true);
        StartCoroutine(SlideLeft());
    }
    #endregion
    /// <summary>
    /// Waits for the cache system, then LoadFromCacheOrDownload returns the cached bundle when this
    /// asset version is already stored, or downloads it. An error shows a popup and hides the
    /// progress bar. The using block disposes the request afterwards.
    /// </summary>
    private IEnumerator DownloadWorld()
    {
        // starts the actual download process
        while (!Caching.ready) yield return null;
        using (www = WWW.LoadFromCacheOrDownload(WorldsManager.SharedInstance.CurrentWorld.WorldURL,
                                                 WorldsManager.SharedInstance.CurrentWorld.WorldAssetVersion))
        {
            yield return www;
            if (www.error != null)
            {
                MainGameManagers.SharedInstance.ShowInfoPopup("Failed\nInternet Connectivity error".ToUpper(), string.Empty);
                progressBar.gameObject.SetActive(false);
            }
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log(WorldsManager.SharedInstance.CurrentWorld.WorldURL);
            }
        }
    }

    /// <summary>
    /// Fetches the world's UI bundle by WorldRevision. "Level" puts the "LevelBtnImg" sprite on the
    /// five level buttons and ignores the sprite argument, which is why PopulateLevelUI can pass
    /// null. Any other annotation puts "WorldImg" into the given renderer. A download error throws,
    /// which ends the coroutine.
    /// </summary>
    private IEnumerator GetUIAssets(SpriteRenderer sprite, string annotation)
    {
        while (!Caching.ready) yield return null;
        using (WWW www = WWW.LoadFromCacheOrDownload(WorldsManager.SharedInstance.CurrentWorld.WorldUIAssetURLAND,
                                                 WorldsManager.SharedInstance.CurrentWorld.WorldRevision))
        {
            yield return www;
            if (www.error != null)
            {
                throw new System.Exception("WWW download had an error:" + www.error);
            }
            if (annotation == "Level")
            {

                    for (int i = 0; i < 5; i++)
                    {
                        Buttons[i].GetComponentInChildren<SpriteRenderer>().sprite = www.assetBundle.Load("LevelBtnImg", typeof(Sprite)) as Sprite;
                    }
            
            }
            else
            {
                sprite.sprite = www.assetBundle.Load("WorldImg",
                                typeof(Sprite)) as Sprite;
            }

            // Unload(false) frees the bundle but keeps the sprites already assigned to the
            // renderers.
            www.assetBundle.Unload(false);            
        }
    }

    /// <summary>
    /// Sets one level button's lock and medal from the locally saved best time, and adds to the
    /// medal counters. Lower times are better: below the lower limit earns gold, below the mid
    /// limit silver, below the upper limit bronze. It always returns 0.
    /// </summary>
    public int LevelBadge(int level)
    {
        double upper, med, lower;
        double bestScore = 0.0f;
    
        // level is zero-based for the Levels array and Buttons, but the saved key uses level + 1.
        // Index 1 of world id 3 reads "W3L2".
        upper = WorldsManager.SharedInstance.CurrentWorld.Levels[level].LevelTimeUpperLimit;
        med = WorldsManager.SharedInstance.CurrentWorld.Levels[level].LevelTimeMidLimit;
        lower = WorldsManager.SharedInstance.CurrentWorld.Levels[level].LevelTimeLowerLimit;
        LevelBestScore savedScore = PrefsManager.Load<LevelBestScore>("W" + WorldsManager.SharedInstance.CurrentWorld.WorldId + "L" + (level + 1));
        // Index 3 is the fourth level. The flag is cleared first so a result from the previously
        // counted world cannot carry over.
        if (level == 3)
        {
            level4isClear = false;
            if (savedScore != null)
            {
                if (savedScore.score <upper) {
                     level4isClear = true;
                }
            }
        }
        
        GameObject button = Buttons[level];
        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log("WorldsManager.SharedInstance.CurrentWorld.WorldId:" + WorldsManager.SharedInstance.CurrentWorld.WorldId);
        }
        if (savedScore != null)
        {
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log("Upper:" + upper + "Med:" + med + "Lower:" + lower);
                Debug.Log("Level:" + (level + 1) + " Best Score:" + savedScore.score);
                Debug.Log(level + "<color=yellow>upper" + upper + ":</color> ");
                Debug.Log(level + "<color=yellow>medium" + med + ":</color> ");
                Debug.Log(level + "<color=yellow>lower" + lower + ":</color> ");

            }
            bestScore = savedScore.score;
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log("<color=white>bestScore" + bestScore + " :</color> ");
            }
            // With limits lower 30, mid 45 and upper 60, a best time of 28 earns gold, 40 earns
            // silver and 50 earns bronze. A best time of 70 falls to the no-medal branch.
            if (bestScore < lower)
            {
                if (level<=4)
                {
                    earnedGoldTro++;
                }
                // Re-arms badgeNum so the next level without a medal opens as the next playable
                // one.
                badgeNum =1;
                button.GetComponent<BoxCollider>().enabled = true;
                button.transform.FindChild("Locked").gameObject.SetActive(false);
                button.transform.FindChild("Badge").gameObject.SetActive(true);
                button.transform.FindChild("Badge").gameObject.GetComponent<SpriteRenderer>().sprite = badges[0];

            }
            else if (bestScore < med)
            {
                if (level <= 4)
                {
                    earnedSilverTro++;
                }
                badgeNum = 1;
                button.GetComponent<BoxCollider>().enabled = true;
                button.transform.FindChild("Locked").gameObject.SetActive(false);
                button.transform.FindChild("Badge").gameObject.SetActive(true);
                button.transform.FindChild("Badge").gameObject.GetComponent<SpriteRenderer>().sprite = badges[1];
            }
            else if (bestScore < upper)
            {
                if (level <= 4)
                {
                    earnedBronzeTro++;
                }
                badgeNum = 1;
                button.GetComponent<BoxCollider>().enabled = true;
                button.transform.FindChild("Locked").gameObject.SetActive(false);
                button.transform.FindChild("Badge").gameObject.SetActive(true);
                button.transform.FindChild("Badge").gameObject.GetComponent<SpriteRenderer>().sprite = badges[2];
            }
            else
            {
                //enable last next as labeled.
                if (badgeNum == 1)
                {
                    badgeNum = 2;
                    button.GetComponent<BoxCollider>().enabled = true;
                    button.transform.FindChild("Locked").gameObject.SetActive(false);
                    button.transform.FindChild("Badge").gameObject.SetActive(false);
                }
                else
                {
                    button.GetComponent<BoxCollider>().enabled = false;
                    button.transform.FindChild("Locked").gameObject.SetActive(true);
                    button.transform.FindChild("Badge").gameObject.SetActive(false);
                }



            }
        }
        else
        {
            //enable last next as labeled.
            if (badgeNum == 1)
            {
                badgeNum = 2;
                button.GetComponent<BoxCollider>().enabled = true;
                button.transform.FindChild("Locked").gameObject.SetActive(false);
                button.transform.FindChild("Badge").gameObject.SetActive(false);
            }
            else
            {
                button.GetComponent<BoxCollider>().enabled = false;
                button.transform.FindChild("Locked").gameObject.SetActive(true);
                button.transform.FindChild("Badge").gameObject.SetActive(false);

                if (MainGameManagers.IsLogEnabled)
                {
                    Debug.Log("Level" + (level + 1) + " Best score not available:");
                }
                // For the first level of any world whose id is not 1, a missing score can still
                // open it. This happens when the previous world number's level 5 time is at or
                // below this world's level 5 upper limit.
                if (level == 0)
                {
                    if (WorldsManager.SharedInstance.CurrentWorld.WorldId != 1)
                    {
                        double cupUpperLimit = WorldsManager.SharedInstance.CurrentWorld.Levels[4].LevelTimeUpperLimit;
                        LevelBestScore previousCupScore = PrefsManager.Load<LevelBestScore>("W" + (WorldsManager.SharedInstance.CurrentWorldNo - 1) + "L" + 5);

                        if (previousCupScore != null && previousCupScore.score <= cupUpperLimit)
                        {
                            Buttons[0].GetComponent<BoxCollider>().enabled = true;
                            Buttons[0].transform.FindChild("Locked").gameObject.SetActive(false);
                            // level is 0 here, so button is the same object as Buttons[0].
                            button.transform.FindChild("Badge").gameObject.SetActive(false);
                        }
                    }
                }
            }

        }
        // The result carries nothing; callers rely only on the button and counter changes.
        return 0;
    }

    /// <summary>
    /// Hides the medal on each of the five level buttons and leaves their lock state unchanged.
    /// </summary>
    public void ClearBadgesUI()
    {
        for (int level = 0; level < 5; level++)
        {
            GameObject button = Buttons[level];
            button.transform.FindChild("Badge").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Alternative medal check that lets surplus gold cover missing silver, and surplus silver or
    /// gold cover missing bronze. It returns true only when no difference ends below zero.
    /// For example, with 2 gold, 0 silver and 1 bronze required against 3 gold, 0 silver and 0
    /// bronze earned, eg=1 and eb=-1, so gold covers the bronze and all differences reach 0.
    /// Nothing shown here calls it; the unlock path uses CheckWhetherPlayOrNot.
    /// </summary>
    public bool CanPlayWorldcup(int gold, int silver, int bronze)
    {
        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log("Trophies GOLD:" + (earnedGoldTro) + "Trophies SILVER:" + earnedSilverTro + "Trophies BRONZE:" + earnedBronzeTro);
            Debug.Log(" GOLD:" + gold + " SILVER:" + silver + " BRONZE:" + bronze);
        }
        int eg = earnedGoldTro - gold;
        int es = earnedSilverTro - silver;
        int eb = earnedBronzeTro - bronze;
        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log("eG =" + eg + " eS =" + es + " eB =" + eb);
        }
        // Nothing can stand in for gold, so a gold shortfall fails at once.
        if (earnedGoldTro < gold)
        {
            return false;
        }

        if (earnedSilverTro < silver)
        {
            // Surplus gold pays for missing silver. With eg 2 and es -1, eg becomes 1 and es
            // becomes 0. With too little gold the check fails.
            if (eg >= Mathf.Abs(es))
            {
                eg -= Mathf.Abs(es);
                es = 0;
                if (MainGameManagers.IsLogEnabled)
                {
                    Debug.Log("eG =" + eg + " eS =" + es + " eB =" + eb);
                }
            }
            else
            {
                return false;
            }
        }

        if (earnedBronzeTro < bronze)
        {
            // Surplus silver is tried first. With es 2 and eb -1, eb becomes 1 and es becomes 1.
            // If silver cannot cover the whole gap, both end negative, gold is not tried, and the
            // final check fails.
            if (es > 0)
            {
                int cache = eb;
                eb += es;
                es -= Mathf.Abs(cache);
                if (MainGameManagers.IsLogEnabled)
                {
                    Debug.Log("eG =" + eg + " eS =" + es + " eB =" + eb);
                }
            }

            else if (eb < 0 && eg > 0)
            {
                int cache = eb;
                eb += eg;
                eg -= Mathf.Abs(cache);
                if (MainGameManagers.IsLogEnabled)
                {
                    Debug.Log("eG =" + eg + " eS =" + es + " eB =" + eb);
                }
            }
        }
        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log("eG =" + eg + " eS =" + es + " eB =" + eb);
        }
        if (eg >= 0 && es >= 0 && eb >= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each level button is locked first. LevelBadge then opens and grades it from its saved time,
    /// and the counters it fills feed the cup stats. A second pass opens levels inside the saved
    /// unlock limits.
    /// </summary>
    private void PopulateLevelUI()
    {
        #region PLAY BUTTONS CONDITIONAL CHECK HERE
        #endregion
        #region World Record check here
        // Counters are zeroed so LevelBadge counts only this world's medals.
        ResetTropyCounters();
        #endregion
        for (int lvlIndex = 0; lvlIndex < 5; lvlIndex++)
        {
           GameObject button = Buttons[lvlIndex];
            button.GetComponent<BoxCollider>().enabled = false;
            button.transform.FindChild("Locked").gameObject.SetActive(true);
            if (lvlIndex <= 4)
            {
                LevelBadge(lvlIndex);
            }
            if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
            {
                if (MainGameManagers.IsLogEnabled)
                {
                    Debug.Log("First world hit");
                }
            }
            // For downloaded worlds, one UI asset fetch starts at the first index and restyles all
            // five level buttons when it finishes.
            if (WorldsManager.SharedInstance.CurrentWorld.WorldURL != string.Empty)
            {
                if (lvlIndex == 0)
                {   if (MainGameManagers.IsLogEnabled)
                    {
                        Debug.Log(button.GetComponentInChildren<SpriteRenderer>());
                    }
                    StartCoroutine(GetUIAssets(null, "Level"));
                }
            }

        }
        // Runs after all five levels are graded, so the cup check sees complete counters and the
        // level 4 result.
        UpdateWorldCupBadgesStats();
        
        LevelModel[] levels = WorldsManager.SharedInstance.CurrentWorld.Levels;
        int totalLevels = levels.Length;

        // Only five level buttons exist, so longer level lists are cut to five.
        if (totalLevels > 5)
        {
            totalLevels = 5;
        }
        if (MainGameManagers.IsLogEnabled)
        {
            Debug.Log(totalWorlds + "<color=green>" + totalLevels + "</color>");
        }
        for (int lvlIndex = 0; lvlIndex < totalLevels; lvlIndex++)
        {
            GameObject button = Buttons[lvlIndex];
            #region WORLD ENABLE CHECK 
            // In an unlocked world, levels up to UnlockLevels open for any world number up to
            // UnlockWorlds, whether or not they have scores. Because this pass runs after the cup
            // check, it can reopen slot 4 that the check locked. Level5Click still tests
            // canPlayWorldCupFlag.
            if (WorldsManager.SharedInstance.IsCurrentWorldIsUnlock)
            {
                UnlockWorldsLevelsModel CheckUnlock = WorldsManager.SharedInstance.UnlockWorldLevel;
                if ((lvlIndex + 1) <= CheckUnlock.UnlockLevels && WorldsManager.SharedInstance.CurrentWorldNo <= CheckUnlock.UnlockWorlds)
                {
                    if (MainGameManagers.IsLogEnabled)
                    {
                        Debug.Log("model.UnlockLevels=" + CheckUnlock.UnlockLevels + "model.UnlockWorlds=" + CheckUnlock.UnlockWorlds);
                    }
                    button.GetComponent<BoxCollider>().enabled = true;
                    button.transform.FindChild("Locked").gameObject.SetActive(false);
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Loads a bundle from the given URL and revision and instantiates three named assets from it.
    /// A download error throws and ends the coroutine.
    /// </summary>
    private IEnumerator GetWorldUIAssets(string url, int revision)
    {
        while (!Caching.ready) yield return null;
        using (www = WWW.LoadFromCacheOrDownload(url, revision))
        {
            yield return www;
            if (www.error != null)
            {
                throw new System.Exception("WWW download had an error:" + www.error);
            }
            Instantiate(www.assetBundle.Load("WorldBtnImg.png"));

            Instantiate(www.assetBundle.Load("WorldImg.png"));
            Instantiate(www.assetBundle.Load("LevelBtnImg.png"));
        }
    }

    #region Download Methods
    /// <summary>
    /// Clears the download state, including calledOnce so Escape works again, and returns to the
    /// world row.
    /// </summary>
    public override void DownloadFailure(string errorMsg)
    {
        MainGameManagers.SharedInstance.ShowInfoPopup("Download failer".ToUpper(), string.Empty);
        progressBar.gameObject.SetActive(false);
        downloadingCoolider.SetActive(false);
        calledOnce = false;
        WorldsPanel.SetActive(true);
        MainLevelPanel.SetActive(false);
    }
    /// <summary>
    /// The percentage is truncated: 0.25 gives 25 in red, 0.45 gives 45 in white and 0.75 gives 75
    /// in green.
    /// </summary>
    public override void DownloadProgress(float progress)
    {
        progressBar.Value = progress;

        int prog = (int)(progress * 100);
        if (prog < 30)
        {
            percentageText.color = Color.red;
        }
        else if (prog < 60)
        {
            percentageText.color = Color.white;
        }
        else
        {
            percentageText.color = Color.green;
        }
        percentageText.text = prog + "%";

    }
    /// <summary>
    /// The bundle is released right away, since the world only has to be recorded as downloaded.
    /// DownloadCompleted then rebuilds the level panel. The world button's play and download
    /// buttons are switched last, using the ones saved by WorldButtonClick.
    /// </summary>
    public override void DownloadSuccess(AssetBundle asset, int id, int tag)
    {
        asset.Unload(false);
        downloadingCoolider.SetActive(false);
        progressBar.gameObject.SetActive(false);
        MainGameManagers.SharedInstance.SetWorldDownloaded(WorldsManager
            .SharedInstance.CurrentWorld.WorldId);
        PlayerPrefs.SetInt("IsWorldDownloadedd" + WorldsManager.SharedInstance.CurrentWorldNo, 1);
        DownloadCompleted();
        UpdateWorldCupBadgesStats();
        WorldsPanel.SetActive(false);
        playBtn.SetActive(true);
        downloadBtn.SetActive(false);
    }
    /// <summary>
    /// Downloads that report a string id are ignored.
    /// </summary>
    public override void DownloadSuccess(AssetBundle asset, string id, int tag)
    {
    }
    #endregion
    #region WORLD RECORDS SCRIPT HERE
    /// <summary>
    /// Requests scores for level 1 of the current world for the signed-in user. The reply fills the
    /// saved best times for every level it lists.
    /// </summary>
    public void GetLevelsHighScore()
    {

        GetAndSetLevelsHighScore(WorldsManager.SharedInstance.CurrentWorldNo, 1, UserState.SharedInstance.Data.UserId);

    }
    /// <summary>
    /// No request is sent while the stored user id is empty. The JSON body is built as text and
    /// parsed back into JsonData, the form PostDataToServer accepts. Tag 1 marks the reply for
    /// NetworkCallSuccess.
    /// </summary>
    public void GetAndSetLevelsHighScore(int worldID, int levelID, string userID)
    {
        if (UserState.SharedInstance.Data.UserId != string.Empty)
        {
            StringBuilder json = new StringBuilder();
            LitJson.JsonWriter writer = new JsonWriter(json);
            writer.WriteObjectStart();
            writer.WritePropertyName("world_id");
            writer.Write(worldID);
            writer.WritePropertyName("level_id");
            writer.Write(levelID);
            writer.WritePropertyName("user_id");
            writer.Write(userID);
            writer.WriteObjectEnd();
            JsonData jsondata = JsonMapper.ToObject(json.ToString());
            networkhandler = new NetworkHandler(1, "https://scores.example/getlevelScore", this);
            networkhandler.PostDataToServer(jsondata);
        }
    }

    /// <summary>
    /// A failed request changes nothing, so previously saved times stay in use.
    /// </summary>
    public override void NetworkCallFailure(int tag, string errorMsg)
    {
    }

    /// <summary>
    /// Only replies tagged 1 with more than two fields are stored.
    /// </summary>
    public override void NetworkCallSuccess(int tag, JsonData data)
    {
        if (tag == 1)
        {
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log("<color=yellow> " + data.ToJson() + " </color>");
            }
            if (data.Count > 2)
            {
                SaveLevelsScoreLocally(data);
            }
        }
    }

    /// <summary>
    /// Entry i of "user_score" is saved as the best time of level i + 1, under the same key
    /// LevelBadge reads. The world id comes from CurrentWorld when the reply arrives, so switching
    /// worlds before then saves the times under the new world.
    /// </summary>
    private void SaveLevelsScoreLocally(JsonData data)
    {
        if (data["user_score"] != null)
        {
            LevelBestScore levelScore = new LevelBestScore();
            for (int index = 0; index < data["user_score"].Count; index++)
            {
                levelScore.score = data["user_score"][index].AsDouble();
                if (MainGameManagers.IsLogEnabled)
                {
                    Debug.Log("Total Records Found: " + data["user_score"].Count + " ----- Level " + (index + 1) + "High Score:" + levelScore.score);
                }
                PrefsManager.Save<LevelBestScore>("W" + WorldsManager.SharedInstance.CurrentWorld.WorldId + "L" + (index + 1), levelScore);
            }
        }
    }
    #endregion
    #region World Cup
    /// <summary>
    /// Medal counts for the last graded world, filled by LevelBadge and zeroed by
    /// ResetTropyCounters.
    /// </summary>
    [HideInInspector]
    public int earnedGoldTro = 0;
    [HideInInspector]
    public int earnedSilverTro = 0;
    [HideInInspector]
    public int earnedBronzeTro = 0;

    /// <summary>
    /// For example, 1 gold and 2 silver required leave 1 bronze required. Requirements whose sum
    /// exceeds 4 give a negative bronze value.
    /// </summary>
    public int CalculateBronzeBadgesReq()
    {
        return 4 - (WorldsManager.SharedInstance.CurrentWorld.WorldReqGoldCup+ WorldsManager.SharedInstance.CurrentWorld.WorldReqSilverCup);
    }
    /// <summary>
    /// Gold must be met outright. After that, medals are weighed 15, 10 and 5 points. With 1 gold,
    /// 2 silver and 1 bronze required, 40 points are needed, and 1 gold, 1 silver and 3 bronze
    /// earned reaches exactly 40.
    /// </summary>
    public bool CheckWhetherPlayOrNot(int G,int S ,int B)
    {
        if (earnedGoldTro >= G)
        {
            int earned = 15 * earnedGoldTro + 10 * earnedSilverTro +5* earnedBronzeTro;
            int reqwuired = 15 * G + 10 * S + 5*B;

            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log(" E GOLD:" + 15 * earnedGoldTro +
                         " E SILVER:" + 10 * earnedSilverTro +
                         " E BRONZE:" + 5 * earnedBronzeTro);
                Debug.Log(" R GOLD:" + 15 * G +
                      " R SILVER:" + 10 * S +
                      " R BRONZE:" + 5 * B);
            }

            if (earned >=reqwuired)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public tk2dTextMesh GoldText;
	public tk2dTextMesh SilverText;
	public tk2dTextMesh BronzeText;
	public tk2dTextMesh isLockedText;

	/// <summary>
	/// The bronze requirement is 4 minus gold and silver, so the three requirements always sum to 4
	/// and the branch below runs. Each text shows required over earned, such as "2/1".
	/// </summary>
	public void UpdateWorldCupBadgesStats()
	{
        int totalReqTrophs = WorldsManager.SharedInstance.CurrentWorld.WorldReqGoldCup + WorldsManager.SharedInstance.CurrentWorld.WorldReqSilverCup + CalculateBronzeBadgesReq();
        if (totalReqTrophs>0)
        {
            GoldText.text =  WorldsManager.SharedInstance.CurrentWorld.WorldReqGoldCup + "/" + earnedGoldTro;
            SilverText.text =  WorldsManager.SharedInstance.CurrentWorld.WorldReqSilverCup + "/" + earnedSilverTro;
            BronzeText.text = CalculateBronzeBadgesReq() + "/" + earnedBronzeTro;
            canPlayWorldCupFlag= CheckWhetherPlayOrNot(WorldsManager.SharedInstance.CurrentWorld.WorldReqGoldCup, WorldsManager.SharedInstance.CurrentWorld.WorldReqSilverCup, CalculateBronzeBadgesReq());
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log("<color=red>" + canPlayWorldCupFlag + "</color> canPlayWorldCupFlag ");
            }
            // The cup unlocks only when both conditions hold: enough medal points, and level 4's
            // best time under its upper limit. level4isClear is set by LevelBadge for the world
            // whose levels it last counted.
            if (canPlayWorldCupFlag && level4isClear)
			{
				isLockedText.text = "UNLOCKED".ToUpper();

				Buttons[10].SetActive(false);
				Buttons[9].SetActive(false);
                Buttons[8].SetActive(false);
                Buttons[4].GetComponent<BoxCollider>().enabled = true;
                Buttons[4].transform.FindChild("Locked").gameObject.SetActive(false);
            }
			else
			{
				isLockedText.text=" ";
                Buttons[10].SetActive(true);
                Buttons[9].SetActive(true);
                Buttons[8].SetActive(true);
                Buttons[4].GetComponent<BoxCollider>().enabled = false;
                Buttons[4].transform.FindChild("Locked").gameObject.SetActive(true);
            }
		}
	}
	#endregion
}
