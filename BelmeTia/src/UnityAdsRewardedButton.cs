using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsRewardedButton : MonoBehaviour {
	[SerializeField]
	GameObject RewardBtn;

	public static int counthour;
	public static int countmin;
	public static int countsec;
	public  bool servercheck;
	public bool day_seq;

	public static DateTime _Date;
	string data;
	string texttime;
	int restsec;
	float guitime;
	int hour;
	int min;
	int sec;
	int fuel_counter;
	[SerializeField]
	string gameID = "YOUR_GAME_ID";
	[SerializeField]
	string zoneID = "rewardedVideo";
	bool _AdSuccessfullyShown;
	void Awake()
	{
		// Initializes the ads service when the component loads, with the second argument turning
		// on test mode; ShowAd's readiness check depends on this having run.
		Advertisement.Initialize (gameID, true);
	}
	void Reward(){
		ShowAd (zoneID);
	}
		
	public void ShowAd (string zone = "")
	{
		// An empty zone is passed on as null, which the ads API treats as its default placement.
		if (string.Equals (zone, string.Empty))
			zone = null;

		ShowOptions options = new ShowOptions ();
		options.resultCallback = AdCallbackhandler;

		// When no ad is ready, nothing happens: the game is not paused and no callback fires.
		if (Advertisement.isReady (zone)) {
				// Started before Show, so the game is frozen while the ad plays.
				StartCoroutine (WaitForAd ());
				Advertisement.Show (zone,options);
		}
	}
	void AdCallbackhandler(ShowResult result){
		switch (result) {
		case UnityEngine.Advertisements.ShowResult.Finished:
				Debug.Log ("Ad Finished. Rewarding player...");
				// Only Finished sets the flag to true; Skipped and Failed clear it.
				_AdSuccessfullyShown = true;
				break;
				
		case UnityEngine.Advertisements.ShowResult.Skipped:
				Debug.Log ("Ad skipped. Son, I am dissapointed in you");
				_AdSuccessfullyShown = false;
				break;
				
		case UnityEngine.Advertisements.ShowResult.Failed:
				Debug.Log ("I swear this has never happened to me before");
				_AdSuccessfullyShown = false;
				break;
		}
		
	}
	IEnumerator WaitForAd ()
	{
		// Saves the current scale, for example 1, so it can be restored after the ad.
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		
		// The coroutine runs up to here before Show is called, so waiting one frame lets isShowing
		// become true before the loop checks it.
		yield return null;
		
		while (Advertisement.isShowing)
			yield return null;
		
		Time.timeScale = currentTimeScale;
	}	


}
