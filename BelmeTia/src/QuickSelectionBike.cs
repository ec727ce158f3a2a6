/*
 * Bike carousel for choosing a bike before a race. On enable it lists the user's bikes that are
 * not on a bet, matching each owned id to the catalogue, and shows the first; when none qualify it
 * closes the layout with a popup. Selecting a bike draws its stat bars and image, marks it as the
 * user's selected bike and copies tuned speed, acceleration, steering and boost values into
 * GameManager. Bikes after the first that are not yet downloaded show a download prompt, and the
 * quick-download callbacks record success and hide or show that prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class QuickSelectionBike : QuickSelection,QuickDownloadManager.IQuickDownload
{
    public tk2dUITiledProgressBar SliderSpeed;
    public tk2dUITiledProgressBar SliderBoost;
    public tk2dUITiledProgressBar SliderHandling;
    public tk2dUITiledProgressBar SliderAcceleration;
    public SpriteRenderer bikeImage;
    public tk2dTextMesh bikeName;
    private List<BikeModel> userBikes;
    public BoxCollider NextButtonCollider;
    public GameObject quickInfo;
    public tk2dTextMesh quickInfoText;
    /// <summary>
    /// A bike counts as on a bet only when onBet is exactly 1.
    /// </summary>
    bool IsBikeOnBet (UserBikeModel userBikeModel)
    {
        if (userBikeModel.onBet == 1) {
            return true;
        }
        else {
            return false;
        }
    }

    BikeModel GetBikeModelFromId (string id)
    {
        for (int i = 0; i < WorldsManager.SharedInstance.Bikes.Count; i++) {

            // Owned ids may carry a suffix after "_*_" and only the part before it is the
            // catalogue id, so "7_*_2" matches catalogue bike "7"; null is returned when no
            // catalogue bike matches.
            string catalogueId = id.Split (new string[] { "_*_" }, System.StringSplitOptions.RemoveEmptyEntries) [0];
            if (catalogueId == WorldsManager.SharedInstance.Bikes [i].Id) {
                return WorldsManager.SharedInstance.Bikes [i];
            }
        }

        return null;
    }

    /// <summary>
    /// Restarts the bar from zero and raises it by one per step until it reaches the target; a
    /// target of 0 or less leaves the bar at zero.
    /// </summary>
    public IEnumerator SetSlider (tk2dUITiledProgressBar slider, int value)
    {
        slider.Value = 0;
        // The loop runs while Value < value, so it stops at value, one step every 0.05 s. For
        // a target of 5 that takes about 0.25 s.
        while (slider.Value < value) {
            slider.Value += 1;
            yield return new WaitForSeconds (0.05f);
        }
    }

    void OnEnable ()
    {
        // In Compete races with a MaintainLead bet, the owned bike whose id is "1" is also left
        // out; otherwise every bike not on a bet is offered.
        if (GameManager.instance.raceManager.mode == Constants.MultiplayerMode.Compete && GameManager.instance.raceManager.currentRace.BetType == Constants.BetType.MaintainLead) {
            List<UserBikeModel> UserBikes = UserState.SharedInstance.Data.Bikes;
            userBikes = new List<BikeModel> ();
            for (int j = 0; j < UserBikes.Count; j++) {

                if (!IsBikeOnBet (UserBikes [j]) && UserState.SharedInstance.Data.Bikes [j].Id != "1") {


                    BikeModel bike = GetBikeModelFromId (UserBikes [j].Id);

                    if (bike == null)
                        continue;

                    userBikes.Add (bike);
                }
                
            }
            if (userBikes.Count > 0) {
                Init (userBikes);
                OnSelection (userBikes [0]);
            }
            else {
                // With no eligible bike the layout is popped and the user told, so selection never
                // runs on an empty list.
                LayoutManager.instance.Pop ();
				MainGameManagers.SharedInstance.ShowInfoPopup ("You don't have any free bike".ToUpper (), string.Empty);             
			}
        } else {
            List<UserBikeModel> UserBikes = UserState.SharedInstance.Data.Bikes;
            userBikes = new List<BikeModel> ();
            for (int i = 0; i < UserBikes.Count; i++) {

                if (!IsBikeOnBet (UserBikes [i])) {
                    BikeModel bike = GetBikeModelFromId (UserBikes [i].Id);
                    if (bike == null)
                        continue;

                    userBikes.Add (bike);
                }
                
            }
            if (userBikes.Count > 0) {
                Init (userBikes);
                OnSelection (userBikes [0]);
            }
            else {
                LayoutManager.instance.Pop ();
				MainGameManagers.SharedInstance.ShowInfoPopup ("You don't have any free bike".ToUpper (), string.Empty);
			}
        }
    }

    public override void OnSelection (EBModel selectedObject)
    {
        base.OnSelection (selectedObject);
        var currentBike = (BikeModel)selectedObject;
        PopulateBike (currentBike);
		// Sets UserState's SelectedBike to the owned entry whose catalogue id matches this bike.
		IsUserBike(currentBike.Id);
        GameManager.instance.SetBikeSelection (BIKE_TYPE.Bike2);
        // Stats map linearly to handling values: SpeedMin 10 gives topVelocity 1.5*10+14 = 29,
        // AccelerationMin 10 gives accel 1.6, SwitchSpeedMin 10 gives steeringSpeed 6, and
        // BoostTimeMin 10 gives boostTime 4.
        GameManager.instance.topVelocity = 1.5f * currentBike.SpeedMin + 14;
        GameManager.instance.accel = 0.02f * currentBike.AccelerationMin + 1.4f;
        GameManager.instance.steeringSpeed = 0.3f * currentBike.SwitchSpeedMin + 3;
        GameManager.instance.boostTime = 0.2f * currentBike.BoostTimeMin + 2;
        GameManager.instance.currentBike = currentBike;
        GameManager.instance.shieldCounter = UserState.SharedInstance.Data.Shields;
        MainGameManagers.SharedInstance.username.gameObject.SetActive (false);
        // A bike with an Android url counts as online content; an empty url marks it offline.
        if (currentBike.UrlAnd != string.Empty) {
            GameManager.instance.isBikeoffline = false;
        }
        else {
            GameManager.instance.isBikeoffline = true;
        }
    }

    private void PopulateBike (BikeModel currentBike)
    {
        // Each bar shows the min stat as tenths of its max, floored: SpeedMin 7 over SpeedMax 10
        // gives 7.0, so 7 segments, and 13 over 20 gives 6.5, floored to 6.
        var minMaxSpeed = ((float)currentBike.SpeedMin / (float)currentBike.SpeedMax) * 10;
        var minMaxBoost = ((float)currentBike.BoostTimeMin / (float)currentBike.BoostTimeMax) * 10;
        var minMaxHandling = ((float)currentBike.SwitchSpeedMin / (float)currentBike.SwitchSpeedMax) * 10;
        var minMaxAcceleration = ((float)currentBike.AccelerationMin / (float)currentBike.AccelerationMax) * 10;

        // Stops bar animations left from the previous selection so two coroutines never drive one
        // bar; this also stops any image download still running for that bike.
        StopAllCoroutines ();
        StartCoroutine (SetSlider (SliderSpeed, Mathf.FloorToInt (minMaxSpeed)));
        StartCoroutine (SetSlider (SliderBoost, Mathf.FloorToInt (minMaxBoost)));
        StartCoroutine (SetSlider (SliderHandling, Mathf.FloorToInt (minMaxHandling)));
        StartCoroutine (SetSlider (SliderAcceleration, Mathf.FloorToInt (minMaxAcceleration)));
        bikeName.text = currentBike.Name.Trim ().ToUpper ();
        // Bikes without a meta asset url use a built-in image loaded from Resources/BikeImages by
        // trimmed name.
        if (currentBike.BikeMetaAssestsUrlAnd == string.Empty) {
            Texture2D texture = Resources.Load<Texture2D>("BikeImages/" + currentBike.Name.Trim ());
            bikeImage.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);
        }
        else {
            // Android and the macOS editor use the Android bundle url; every other platform uses
            // the iOS one.
            if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.OSXEditor)) {
                StartCoroutine (GetDownloadedImage (currentBike.BikeAssetVersion, currentBike.BikeMetaAssestsUrlAnd, bikeImage));
            }
            else {
                StartCoroutine (GetDownloadedImage (currentBike.BikeAssetVersion, currentBike.BikeMetaAssestsUrlIos, bikeImage));
            }
				
        }
        // The first bike in the list never gets the prompt; any later bike not yet downloaded
        // shows it and enables the next-button collider.
        if (!MainGameManagers.SharedInstance.IsBikeDownloaded (currentBike.Id) && CurrentIndex != 0) {
            this.NextButtonCollider.enabled = true;
            quickInfo.SetActive (true);
            quickInfoText.text = "Please download this bike.".ToUpper ();

        } else {
            this.NextButtonCollider.enabled = false;
            quickInfo.SetActive (false);

        }
    }

    /// <summary>
    /// Returns true for the first owned bike whose id, with any "_*_" suffix removed, equals id,
    /// and records that bike as the selected one.
    /// </summary>
    private bool IsUserBike (string id)
    {
        var userBikes = UserState.SharedInstance.Data.Bikes;
        var count = userBikes.Count;
        for (int i = 0; i < count; i++) {
            var bike = userBikes [i];
            if (id == bike.Id.Split (new string[] { "_*_" }, System.StringSplitOptions.RemoveEmptyEntries) [0]) {
				UserState.SharedInstance.SelectedBike=bike;
                return true;
            }
        }
        return false;
    }

    // POOL DOWNLOAD BIKE AND WORLD
    public void OnQuickDownload ()
    {

        // Downloads the bike now shown, passing tag 1 through to the callbacks.
        GameManager.instance.quickDownloadManager.StartDownloadingBike (userBikes [CurrentIndex], this, 1);
    }

    public void OnDownloadSuccess (EBModel model, int tag)
    {

        quickInfo.SetActive (false);
        // Marks the bike downloaded and sends an analytics event carrying its id.
        MainGameManagers.SharedInstance.SetBikeDownloaded (((BikeModel)model).Id);

        string eventName = "BikeDownloaded";
            Dictionary<string, object> dictionary = new Dictionary<string, object>() {{
                    "bike _id", (((BikeModel)model).Id)
                }};
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent (eventName, dictionary);



    }

    public void OnDownloadFail (EBModel model, string errormsg, int tag)
    {

        // A failed download leaves the download prompt visible.
        quickInfo.SetActive (true);
    }
}
