/*
 * Serves as the network callback for race results and challenge lists. InitilializeRace must run
 * before PostResults, which hands the current race the elapsed time and itself as callback.
 * GetChallenges and GetPvpChallenges keep only the latest delegate. Success handling acts only on
 * status 200.
 */
using UnityEngine;
using System;
using LitJson;
using BelmeTia;
using Constants;

public class RaceManager : BelmeTia.CallBackDelegate {
	public BaseRace currentRace;
	private IGetChallenges challengesDelegate;
	
	///Get the challanges. Passing tag callbacks
	public void GetChallenges(int tag, IGetChallenges challengesDelegate, JsonData body){
		this.challengesDelegate = challengesDelegate;
		NetworkHandler handler = new NetworkHandler (tag, GameConstants.GET_CHALLENGES, this);
		handler.PostDataToServer (body);
	}
	
	///Get the PVP challenges
	public void GetPvpChallenges(int tag, IGetChallenges challengesDelegate){
		this.challengesDelegate = challengesDelegate;
		NetworkHandler handler = new NetworkHandler (tag, GameConstants.PVP_CHALLENGES, this);
		// Example: user id 42 gives the query "?user_id=42".
		string query = "?user_id=" + UserState.SharedInstance.Data.UserId;
		handler.GetDataFromServer (query);
	}
	
	public MultiplayerMode mode;
	
	public BaseRace CurrentRace
	{
		get { return currentRace; }
	}

	public void InitilializeRace(BaseRace raceModel, MultiplayerMode mode){
		currentRace = raceModel;
		this.mode = mode;
	}
	
	public void PostResults( LevelBestScore levelBestScore){
		// Elapsed race time is sec minus the first 4 seconds; for example, sec 64.5 gives 60.5.
		double startToEndTime = GameManager.instance.sec - 4.0;
		currentRace.UpdateScore( levelBestScore, startToEndTime, this);
	}
	
	///Updating The Model and Notifying the menu to Display
	public void UpdateUser(){
		UserState.SharedInstance.UpdateRevisionNumber();
		UserState.SharedInstance.SaveUser();
		UserState.SharedInstance.UpdateUserSaveFlag(1);
		MainGameManagers.SharedInstance.UpdateUser();	
	}
	
	void Start () {
		
	}
	
	
	public override void NetworkCallSuccess (int tag, JsonData data)
	{
		// Any other status code is ignored: no logging, no delegate call, no user update.
		int status_code = (int)data["status_code"];
		
		if (status_code == GameConstants.SC_200) {
			if(tag == GameConstants.TAG_POST_SCORE){
				Debug.Log("Score Posting Successed " + data.ToJson());
			}
			else if(tag == GameConstants.TAG_CHALLENGE_USER){
				Debug.Log("Challenge Race " + data.ToJson ());
			}
			else if(tag == GameConstants.TAG_SINGLE_PLAY_RACE){
				Debug.Log("Single Race " + data.ToJson ());
			}
			else if(tag == GameConstants.TAG_GET_CHALLANGES){
				// The delegate hears back only when the tag is TAG_GET_CHALLANGES; another tag
				// passed to a fetch method leaves it uncalled.
				challengesDelegate.OnGetChallengesSuccess(tag, data);
			}
			
			// Runs for every tag with status 200, challenge fetches included.
			UpdateUser();
		}
	}
	
	public override void NetworkCallFailure (int tag, string errorMsg)
	{
		Debug.Log("Score Posting Failed " + errorMsg);
		
		if(tag == GameConstants.TAG_POST_SCORE){
			Debug.Log("Score Posting error " + errorMsg);
		}
		else if(tag == GameConstants.TAG_CHALLENGE_USER){
			Debug.Log("Challenge Race error " + errorMsg);
		}
		else if(tag == GameConstants.TAG_SINGLE_PLAY_RACE){
			Debug.Log("Single Race error " + errorMsg);
		}
		else if(tag == GameConstants.TAG_GET_CHALLANGES){
			challengesDelegate.OnGetChallengesFailure(tag, errorMsg);
		}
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
	
	public override void DownloadProgress (float progress)
	{
		
	}
	
	
}
