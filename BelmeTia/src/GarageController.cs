/*
 * Runs the garage screen. Start collects the user's bikes that are not on a bet and have a meta
 * entry, and shows them one at a time through a 1-based index. Each switch runs PopulateGarage,
 * which makes the shown bike the user's selected bike, shows its model (built-in prefab, cached
 * instance, asset bundle or placeholder) and fills four stat bars. Buttons is used by index: 0
 * steps back, 1 steps forward, and 3 is toggled by ownership, download and purchase state.
 * StartRace turns the bike's minimum stats into race settings, charges one fuel and loads the race
 * scene.
 */
using System;
using System.Collections;
using System.Text;
using BelmeTia;
using LitJson;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;
using EBDownloads;
using UnityEngine;

public class GarageController : BelmeTia.CallBackDelegate, QuickDownloadManager.IQuickDownload
{
    public tk2dUITiledProgressBar SliderSpeed;
    public tk2dUITiledProgressBar SliderBoost;
    public tk2dUITiledProgressBar SliderHandling;
    public tk2dUITiledProgressBar SliderAcceleration;
    public Sprite FillSprite,EmptySprite;
    public GameObject downloadingCoolider;
    public GameObject[] Buttons;
    public tk2dUIProgressBar progressBar;
    public bool calledOnce;

    public GameObject[] BikeSlots;
    public GameObject[] UserSlots;

    /// <summary>
    /// Bike objects already built, keyed by bike id, so a revisited bike is reused rather than
    /// built again. The placeholder object is never stored here.
    /// </summary>
    private Dictionary<string, GameObject> bikesObjects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Display names keyed by the same ids as bikesObjects; entries are added together with the
    /// objects.
    /// </summary>
    private Dictionary<string, string> bikeNames = new Dictionary<string, string>();
    private int totalBikes;
    private List<BikeModel> bikes;
    /// <summary>
    /// 1-based position in bikes; PopulateGarage reads bikes[currentBikeNo - 1].
    /// </summary>
    private int currentBikeNo;
    private BikeModel currentBike;
    private DownloadHandler downloadHandler;
    /// <summary>
    /// Placeholder model shown for a bundle bike that has not been downloaded.
    /// </summary>
    public GameObject dummyBikeGameObject;
    /// <summary>
    /// The object currently shown; Update rotates it every frame.
    /// </summary>
    public GameObject currentBikeGameObject;
    public int sheildCounter;
    public tk2dTextMesh bikeName;
    public tk2dTextMesh ShieldCount;
    public tk2dTextMesh BoastCounter;
    public tk2dTextMesh fuelcounter;
    public tk2dTextMesh fuel2counter;

    /// <summary>
    /// Scale and position below are applied to every bike object shown, whether built, cached or
    /// placeholder.
    /// </summary>
    public Vector3 bikeSizeInGarage = new Vector3(2f, 2f, 2f);
    public Vector3 bikePositionInGarage = new Vector3(-3.08f, -0.66f, -4.56f);
    public GameObject QuickInfo;
    public tk2dTextMesh QuickInfoText; 

    private void Start()
    {        
        ShieldCount.text = UserState.SharedInstance.Data.Shields.ToString().ToUpper();
        BoastCounter.text = UserState.SharedInstance.Data.Nos.ToString().ToUpper();        
        fuelcounter.text = UserState.SharedInstance.Data.Fuel.ToString().ToUpper();
        fuel2counter.text = UserState.SharedInstance.Data.Fuel.ToString().ToUpper();

        bikes = new List<BikeModel>();
        List<UserBikeModel> userBikes = UserState.SharedInstance.Data.Bikes;

        for (int i = 0; i < userBikes.Count; i++)
        {
            if (!IsBikeOnBet(userBikes[i]))
            {
                // Owned ids may carry a "_*_" suffix; the part before it is the meta id. For
                // example, "7_*_2" splits into "7" and "2", and "7" is looked up.
                string bikeId = userBikes[i].Id.Split(new string[] { "_*_" }, StringSplitOptions.RemoveEmptyEntries)[0];
                BikeModel bike = GetBikeModelFromMetaBikes(bikeId);
                // A bike missing from the meta list is left out of the garage.
                if (bike != null)
                    bikes.Add(bike);
            }
        }
        // With one bike the forward control is hidden. With none, both are hidden and
        // PopulateGarage never runs, so currentBike stays null.
        if (bikes.Count > 0)
        {
            currentBikeNo = 1;
            totalBikes = bikes.Count;
            if (totalBikes == 1)
            {
                Buttons[1].SetActive(false);             
            }
            PopulateGarage();
        }
        else
        {
            Buttons[0].SetActive(false);
            Buttons[1].SetActive(false);            
        }
       
        if (MainGameManagers.IsLogEnabled)
            Debug.Log("<color=white>current world is :</color>" + PlayerPrefs.GetInt("IsWorldDownloadedd" + WorldsManager.SharedInstance.CurrentWorldNo));
    }

    /// <summary>
    /// Only an onBet value of exactly 1 keeps a bike out of the garage.
    /// </summary>
    private bool IsBikeOnBet(UserBikeModel userBikeModel)
    {
        if (userBikeModel.onBet == 1) return true;
        return false;
    }

    /// <summary>
    /// Linear search of the world's meta bikes by exact id; the first match wins, and null means
    /// absent.
    /// </summary>
    private BikeModel GetBikeModelFromMetaBikes(string bikeId)
    {
        for (int i = 0; i < WorldsManager.SharedInstance.Bikes.Count; i++)
        {
            if (WorldsManager.SharedInstance.Bikes[i].Id == bikeId)
                return WorldsManager.SharedInstance.Bikes[i];
        }
        Debug.Log("No bike found in meta against bikeId=" + bikeId);
        return null;
    }

    private void Update()
    {
        // Turns the shown bike 35 degrees per second about its up axis.
        currentBikeGameObject.gameObject.transform.Rotate(Vector3.up, 35 * Time.deltaTime);
    }

    #region BIKE_CONTROLS

    /// <summary>
    /// Expects currentBikeNo below totalBikes on entry; hiding the forward control at the last bike
    /// keeps it in range. The old object is hidden before PopulateGarage picks the new one.
    /// </summary>
    private void NextBike()
    {
        currentBikeGameObject.SetActive(false);
        currentBikeNo++;
        PopulateGarage();
        isBikeDownloadedOrNot();
        // For example, with 3 bikes, stepping from 2 to 3 hides the forward control.
        if (currentBikeNo >= totalBikes)
        {
            Buttons[1].SetActive(false);           
        }
        Buttons[0].SetActive(true);
    }

    /// <summary>
    /// Mirror of NextBike: it expects currentBikeNo above 1, which hiding the back control at the
    /// first bike enforces.
    /// </summary>
    private void PrevBike()
    {
        currentBikeGameObject.SetActive(false);
        currentBikeNo--;
        PopulateGarage();
        isBikeDownloadedOrNot();
        if (currentBikeNo <= 1)
        {
            Buttons[0].SetActive(false);            
        }
        Buttons[1].SetActive(true);        
    }
    #endregion

    /// <summary>
    /// Must run after PopulateGarage: IsUserBike there can show Buttons[3], and this hides it again
    /// for a bike that is not downloaded. Id "1" never needs a download.
    /// </summary>
    private void isBikeDownloadedOrNot()
    {

        if (!MainGameManagers.SharedInstance.IsBikeDownloaded(currentBike.Id) && currentBike.Id != "1")
        {
            Buttons[3].SetActive(false);
            bikeName.text = currentBike.Name.Trim().ToUpper();
            QuickInfo.SetActive(true);
            QuickInfoText.text = "Please download this bike.".ToUpper();
        }
        else
        {
            Buttons[3].SetActive(true);
            QuickInfo.SetActive(false);
        }
    }

    #region BIKE
    /// <summary>
    /// Side effects on a match: the first owned entry whose prefix equals id becomes SelectedBike,
    /// and the start button is shown. With no match, SelectedBike keeps its earlier value.
    /// </summary>
    private bool IsUserBike(string id)
    {
        List<UserBikeModel> userBikes = UserState.SharedInstance.Data.Bikes;
        for (int i = 0, icount = userBikes.Count; i < icount; i++)
        {
            UserBikeModel bike = userBikes[i];
            if (id == bike.Id.Split(new string[] { "_*_" }, StringSplitOptions.RemoveEmptyEntries)[0])
            {
                UserState.SharedInstance.SelectedBike = bike;
                if (MainGameManagers.IsLogEnabled) Debug.Log(bike.Id + "selected bike");
                Buttons[3].SetActive(true);
                return true;
            }
        }
        return false;
    }

    private void PopulateGarage()
    {
        currentBike = bikes[currentBikeNo - 1];

        // Owned bike ids may carry a "_*_" suffix while currentBike.Id is stripped, so IsUserBike
        // matches the owned id's part before it.
        IsUserBike(currentBike.Id);

        InstantiateBikeInGarage();
        if(MainGameManagers.IsLogEnabled)
            LogCurrentbikeValues();

        //calculate the values of slider
        float speedPerc = (float)currentBike.SpeedMin / (float)currentBike.SpeedMax * 10f;
        // The float casts avoid integer division, which would give 0 for any minimum below its
        // maximum. For example, a minimum of 6 over a maximum of 10 gives 6.0, so the bar fills to
        // 6.
        float boostPerc = (float)currentBike.BoostTimeMin / (float)currentBike.BoostTimeMax * 10f;
        float handlingPerc = (float)currentBike.SwitchSpeedMin / (float)currentBike.SwitchSpeedMax * 10f;
        float accelerationPerc = (float)currentBike.AccelerationMin / (float)currentBike.AccelerationMax * 10f;
        //increment the slider values

        StartCoroutine(SetSlider(SliderSpeed, Mathf.FloorToInt(speedPerc)));
        StartCoroutine(SetSlider(SliderBoost, Mathf.FloorToInt(boostPerc)));
        StartCoroutine(SetSlider(SliderHandling, Mathf.FloorToInt(handlingPerc)));
        StartCoroutine(SetSlider(SliderAcceleration, Mathf.FloorToInt(accelerationPerc)));
    }

    /// <summary>
    /// The four bars run as separate coroutines side by side, one step every 0.05 s, so a target of
    /// 6 takes about 0.3 s.
    /// </summary>
    public IEnumerator SetSlider(tk2dUITiledProgressBar slider, int value)
    {
        // Restarting from zero replays the fill animation on every bike switch. The loop runs
        // while Value < value, so it ends on the target, e.g. 6 for a target of 6.
        slider.Value = 0;
        while (slider.Value < value)
        {
            slider.Value++;
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void ActivateBikeSlots()
    {
    }

    private void PopulateUserExtrasList()
    {

    }
    #endregion

    #region Visuals

    /// <summary>
    /// The download is for the bike shown now, with tag 1. Its result comes back through
    /// OnDownloadSuccess or OnDownloadFail.
    /// </summary>
    public void OnQuickDownload()
    {
        GameManager.instance.quickDownloadManager.StartDownloadingBike(currentBike, this, 1);
    }

    public void OnDownloadSuccess(EBModel model, int tag)
    {
        QuickInfo.SetActive(false);
        // Marking the bike downloaded first lets PopulateGarage below take the bundle-loading path
        // instead of the placeholder.
        MainGameManagers.SharedInstance.SetBikeDownloaded(((BikeModel)model).Id);
        string eventName = "BikeDownloaded";
        Dictionary<string, object> eventParameters = new Dictionary<string, object>{
             { "bike _id", (((BikeModel)model).Id) }
         };
        UnityAnalytics.CustomEvent(eventName, eventParameters);
        // isBikeDownloadedOrNot runs after PopulateGarage, as on a bike switch, so the start button
        // shows for the bike now shown once it is downloaded.
        PopulateGarage();
        isBikeDownloadedOrNot();
    }

    /// <summary>
    /// Leaves the download prompt showing; its text is unchanged.
    /// </summary>
    public void OnDownloadFail(EBModel model, string errormsg, int tag)
    {
        QuickInfo.SetActive(true);
    }
    #endregion

    #region NETWORK CALL

    /// <summary>
    /// Sends nothing when UserId is empty. The body is {"user_id": ..., "bike_id": ...}, built as
    /// text and then parsed into JsonData for PostDataToServer.
    /// </summary>
    private void PurchaseBike()
    {
        if (UserState.SharedInstance.Data.UserId != string.Empty)
        {
            // place data in json format to post to server
            StringBuilder dataString = new StringBuilder();
            JsonWriter writer = new JsonWriter(dataString);
            writer.WriteObjectStart();
            writer.WritePropertyName("user_id");
            writer.Write(UserState.SharedInstance.Data.UserId);
            writer.WritePropertyName("bike_id");
            writer.Write(currentBike.Id);
            writer.WriteObjectEnd();
            JsonData jData = JsonMapper.ToObject(dataString.ToString());

            //create instance of NetworkHandler
            NetworkHandler networkHandler = new NetworkHandler(1, "https://api.example/bike/purchase", this);
            networkHandler.PostDataToServer(jData);
        }
        else
        {
        }
    }

    /// <summary>
    /// Sets each stat on SelectedBike beside the value StartRace would derive from currentBike's
    /// minimums, so the two can be compared in the log.
    /// </summary>
    private void LogCurrentbikeValues()
    {        
        Debug.Log(UserState.SharedInstance.SelectedBike.Speed + "<color=blue>SelectedBike.Speed</color> " + ((1.5f * currentBike.SpeedMin) + 14f));
        Debug.Log(UserState.SharedInstance.SelectedBike.Acceleration + "<color=blue>SelectedBike.Acceleration</color> " + ((0.02f * currentBike.AccelerationMin) + 1.4f));
        Debug.Log(UserState.SharedInstance.SelectedBike.SwitchSpeed + "<color=blue>SelectedBike.SwitchSpeed</color> " + ((0.3f * currentBike.SwitchSpeedMin) + 3f));
        Debug.Log(UserState.SharedInstance.SelectedBike.BoostTime + "<color=blue>SelectedBike.Boost</color> " + ((0.2f * currentBike.BoostTimeMin) + 2f));        
    }

    #endregion

    #region Button Features

    /// <summary>
    /// Needs at least one fuel; otherwise only a popup is shown.
    /// </summary>
    private void StartRace()
    {
        //add bike properties to gamemanager
        if (UserState.SharedInstance.Data.Fuel >=1)
        {
            GameManager.instance.SetBikeSelection(BIKE_TYPE.Bike2);
            // Linear maps from the bike's minimum stats. For example, SpeedMin 10 gives a top
            // speed of 29, AccelerationMin 30 gives 2.0, SwitchSpeedMin 5 gives 4.5, and
            // BoostTimeMin 5 gives 3.
            GameManager.instance.topVelocity = (1.5f * currentBike.SpeedMin) + 14f;
            GameManager.instance.accel = (0.02f * currentBike.AccelerationMin) + 1.4f;
            GameManager.instance.steeringSpeed = (0.3f * currentBike.SwitchSpeedMin) + 3f;
            GameManager.instance.boostTime = (0.2f * currentBike.BoostTimeMin) + 2f;
            GameManager.instance.currentBike = currentBike;
            GameManager.instance.shieldCounter = UserState.SharedInstance.Data.Shields;
            MainGameManagers.SharedInstance.username.gameObject.SetActive(false);
            // An empty Android URL marks the built-in prefab bike, the same test
            // InstantiateBikeInGarage uses.
            if (currentBike.UrlAnd != string.Empty)
            {
                GameManager.instance.isBikeoffline = false;
            }
            else
            {
                GameManager.instance.isBikeoffline = true;
            }
            // Fuel is charged before the race is set up and the scene is loaded.
            this.BankManager(1);
            GameManager.instance.raceManager.InitilializeRace(new SinglePlayRace(UserState.SharedInstance.SelectedBike, GameManager.instance.currentBike.Type.Trim()),Constants.MultiplayerMode.Single);
            GameManager.instance.RunScene("W1L1N");
        }
		else
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Sorry\n you don't  have enough fuel".ToUpper(),string.Empty);
		}
        
    }

    /// <summary>
    /// No lower bound is checked here. StartRace only calls it with 1 after confirming fuel is at
    /// least 1, so fuel stays non-negative on that path.
    /// </summary>
    public void BankManager(int PlayCostFuel)
    {
        UserState.SharedInstance.Data.Fuel -= PlayCostFuel;

        UserState.SharedInstance.UpdateRevisionNumber();
        UserState.SharedInstance.SaveUser();
        UserState.SharedInstance.UpdateUserSaveFlag(1);
        MainGameManagers.SharedInstance.UpdateUser();       
    }

    /// <summary>
    /// Three cases: a cached object is reused; a bike with no Android URL is built from the
    /// "PlayerBike2" prefab; a bundle bike is loaded if downloaded, or else the placeholder stands
    /// in.
    /// </summary>
    void InstantiateBikeInGarage()
    {
        if (!bikesObjects.ContainsKey(currentBike.Id))
        {
            if (currentBike.UrlAnd == string.Empty)
            {
                currentBikeGameObject = Instantiate(Resources.Load<GameObject>("PlayerBike2")) as GameObject;
                currentBikeGameObject.SetActive(true);
                bikesObjects.Add(currentBike.Id, currentBikeGameObject);

                bikeNames.Add(currentBike.Id, currentBike.Name);
                bikeName.text = currentBike.Name.Trim().ToUpper();

                currentBikeGameObject.transform.localPosition = bikePositionInGarage;

                PlayerController playerController = currentBikeGameObject.GetComponent<PlayerController>();
                GameObject bike = playerController.bike;

                // Physics, audio, input and player control are switched off so the model only sits
                // and spins in the garage.
                bike.rigidbody.isKinematic = true;

                AudioSource[] audioSources = bike.GetComponentsInChildren<AudioSource>();
                foreach (AudioSource audioSource in audioSources)
                {
                    audioSource.enabled = false;
                }
                bike.GetComponent<VehicleParent>().enabled = false;
                bike.GetComponent<SwipeControl>().enabled = false;
                bike.GetComponent<UserBikeParticles>().enabled = false;
                playerController.enabled = false;

                currentBikeGameObject.transform.localScale = bikeSizeInGarage;
            }
            else
            {
                if (MainGameManagers.SharedInstance.IsBikeDownloaded(currentBike.Id))
                {
                    // Android and the Windows editor load the Android URL; every other platform
                    // loads the iOS URL.
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                        StartCoroutine(GetDownloadedBike(currentBike.UrlAnd));
                    else
                        StartCoroutine(GetDownloadedBike(currentBike.UrlIos));
                    // The bundle loads asynchronously; currentBikeGameObject still points at the
                    // previous bike until the coroutine assigns the new one, if it is still shown.
                    dummyBikeGameObject.SetActive(false);
                }
                else
                {
                    // The placeholder is not cached, so after a later download the real bike is
                    // still built.
                    currentBikeGameObject = dummyBikeGameObject;
                    currentBikeGameObject.transform.localPosition = bikePositionInGarage;
                    currentBikeGameObject.SetActive(true);
                }
            }
        }
        else
        {
            currentBikeGameObject = bikesObjects[currentBike.Id];
            bikeName.text = bikeNames[currentBike.Id].Trim().ToUpper();
            currentBikeGameObject.transform.localPosition = bikePositionInGarage;
            currentBikeGameObject.SetActive(true);
            dummyBikeGameObject.SetActive(false);
        }
    }

    public void BackButtonHandler()
    {
        GameManager.instance.RunScene("WorldSelection");
    }

    IEnumerator GetDownloadedBike(string url)
    {
        // The bike this bundle is for: the user may switch bikes while it loads.
        BikeModel loadingBike = currentBike;
        // Wait for the Caching system to be ready
        while (!Caching.ready) yield return null;
        // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
        using (WWW www = WWW.LoadFromCacheOrDownload(url, loadingBike.BikeAssetVersion))
        {
            yield return www;
            // The thrown exception ends the coroutine before anything is cached, so a later visit
            // to this bike starts the load again.
            if (www.error != null)
                throw new Exception("WWW download had an error:" + www.error);
            // The same bike loads twice when the user returns to it before the first load
            // completes; the later load is dropped.
            if (bikesObjects.ContainsKey(loadingBike.Id))
            {
                www.assetBundle.Unload(false);
                yield break;
            }

            // Kept so the shown object can be restored if the user has moved to another bike.
            GameObject shownBike = currentBikeGameObject;
            currentBikeGameObject = Instantiate(www.assetBundle.mainAsset) as GameObject;
            bikesObjects.Add(loadingBike.Id, currentBikeGameObject);
            currentBikeGameObject.transform.localPosition = bikePositionInGarage;
            bikeNames.Add(loadingBike.Id, loadingBike.Name);

            // The name shown is the shown bike's, which may no longer be the one loaded.
            bikeName.text = currentBike.Name.Trim().ToUpper();

            //Disabling componnents which are not in use when instantiating bike in garage
            Rigidbody bikeRigidbody = currentBikeGameObject.GetComponentInChildren<Rigidbody>();
            bikeRigidbody.isKinematic = true;
            currentBikeGameObject.GetComponentInChildren<VehicleParent>().enabled = false;
            currentBikeGameObject.GetComponentInChildren<UserBikeParticles>().enabled = false;
            currentBikeGameObject.GetComponentInChildren<SwipeControl>().enabled = false;
            currentBikeGameObject.GetComponent<PlayerController>().enabled = false;

            currentBikeGameObject.transform.localScale = bikeSizeInGarage;
            // A bike the user has already left is kept hidden for a later visit.
            if (loadingBike != currentBike)
            {
                currentBikeGameObject.SetActive(false);
                currentBikeGameObject = shownBike;
            }
            // Unloading with false frees the bundle but keeps the instantiated bike.
            www.assetBundle.Unload(false);
        }
    }

    void ChracterMaterials(Texture face, Texture body)
    {
        GameManager.instance.characterFaceMat = face;
        GameManager.instance.characterBodyMat = body;
    }

    /// <summary>
    /// Gotoes the garage handler.
    /// </summary>
    void GotoGarageHandler()
    {
        GameManager.instance.RunScene("Garage");
    }

    /// <summary>
    /// These base-class callbacks are left empty; downloads on this screen go through the quick
    /// download manager instead.
    /// </summary>
    public override void DownloadFailure(string errorMsg)
    {
    }

    public override void DownloadProgress(float progress)
    {
    }

    public override void DownloadSuccess(AssetBundle asset, int id, int tag)
    {
    }

    public override void DownloadSuccess(AssetBundle asset, string id, int tag)
    {
    }

    /// <summary>
    /// Every failed call shows the same connectivity popup, whatever its tag.
    /// </summary>
    public override void NetworkCallFailure(int tag, string errorMsg)
    {
        MainGameManagers.SharedInstance.ShowInfoPopup("Failed\nInternet Connectivity error".ToUpper(),string.Empty);
    }

    public override void NetworkCallSuccess(int tag, JsonData data)
    {
        // Only status code 200 counts as success; any other code shows a popup.
        int status = (int)data["status_code"];
        if (status == Constants.GameConstants.SC_200)
        {
            if (tag == 1)
            {
                UserState.SharedInstance.AddBikeToUserProfile(currentBike);
                Buttons[3].SetActive(true);
            }

        }
        else
        {
            MainGameManagers.SharedInstance.ShowInfoPopup("bad request" + string.Empty.ToUpper(), string.Empty);
        }
    }
    #endregion
}
