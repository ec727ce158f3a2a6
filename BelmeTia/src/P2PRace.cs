/*
 * Race model for a challenge against one opponent, known by Facebook id, user id or both.
 * UpdateScore runs the base update and then always posts the result. PostScore builds the body
 * with GetJsonData, where world and level numbers become nested keys above the bike stats, bet and
 * score. It sends that body under the challenge-user tag, and the reply goes to _callback.
 */
using UnityEngine;
using System;
using LitJson;
using System.Text;

class P2PRace : BaseRace
{
	public UserBikeModel Bike;
	public string opponentFBID;			//Face Book Id of The Opponent.
	public string opponentUserID;		//UserId of opponent
	public DateTime ScoreCreatedOn;
	public string UserName;
	public string ChallengeId;
	public int result;
	public double opponentScore;			//This is to save the score of opponent on result screen.
	public bool isDay = true;

	public P2PRace(UserBikeModel bike, string bikeType, Constants.BetType betType, int betAmount, string fbid):base(){
		Bike = bike;
		BikeType = bikeType;
		BetType = betType;
		BetAmount = betAmount;
		opponentFBID = fbid;
	}
	
	public override void UpdateScore(LevelBestScore levelBestScore, double myScore, BelmeTia.CallBackDelegate callback){
		base.UpdateScore (levelBestScore, myScore, callback);
		PostScore ();
	}
	
	protected override JsonData GetJsonData(){
		StringBuilder sb = new StringBuilder ();
		JsonWriter writer = new JsonWriter (sb);
		
		writer.WriteObjectStart();
		
		writer.WritePropertyName("user_id");
		writer.Write(UserState.SharedInstance.Data.UserId);
		
		writer.WritePropertyName("user_name");
		writer.Write(UserState.SharedInstance.Data.UserName);

		// An opponent id is written only when it is non-null and non-empty, so the body carries
		// whichever ids are known, possibly both.
		if(opponentFBID != null && opponentFBID != String.Empty){
			writer.WritePropertyName("opponent_fbid");
			writer.Write(opponentFBID);
		}

		if(opponentUserID != null && opponentUserID != String.Empty){
			writer.WritePropertyName("opponent_userid");
			writer.Write(opponentUserID);
		}
		
		writer.WritePropertyName("user_name");
		writer.Write(UserState.SharedInstance.Data.UserName);
		
		writer.WritePropertyName("user_score_json");
		writer.WriteObjectStart();
		
		// World and level numbers become property names. For example, world 2 level 5 gives
		// {"user_score_json":{"2":{"5":{...}}}}.
		writer.WritePropertyName(WorldsManager.SharedInstance.CurrentWorldNo.ToString());
		writer.WriteObjectStart();
		
		writer.WritePropertyName(WorldsManager.SharedInstance.CurrentLevelNo.ToString());
		writer.WriteObjectStart();
		
		writer.WritePropertyName("bike_id");
		writer.Write(Bike.Id);
		
		writer.WritePropertyName("bike_name");
		writer.Write(Bike.Name.Trim());
		
		writer.WritePropertyName("bike_speed");
		writer.Write(Bike.Speed);
		
		writer.WritePropertyName("bike_boost_time");
		writer.Write(Bike.BoostTime);
		
		writer.WritePropertyName("bike_acceleration");
		writer.Write(Bike.Acceleration);
		
		writer.WritePropertyName("bike_switch_speed");
		writer.Write(Bike.SwitchSpeed);
		
		writer.WritePropertyName("bike_slots");
		writer.Write(Bike.Slots);
		
		writer.WritePropertyName("bike_type");
		writer.Write(BikeType);
		
		writer.WritePropertyName("bet_type");
		writer.Write((int)BetType);
		
		writer.WritePropertyName("bet_ammount");
		writer.Write(BetAmount);
		
		writer.WritePropertyName("score");
		writer.Write(Score);
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		// These four ends close the level, world, user_score_json and root objects, matching the
		// four starts in reverse order.
		writer.WriteObjectEnd();
		
		// The written text is parsed back so the caller gets a navigable JsonData and can call
		// ToJson on it.
		return JsonMapper.ToObject (sb.ToString());
	}
	
	protected override void PostScore(){
		// With no user id nothing is sent, and the callback is never called.
		if(UserState.SharedInstance.Data.UserId != String.Empty){
			JsonData data = GetJsonData();
			Debug.Log (data.ToJson());
			// The request uses the challenge-user tag, so RaceManager logs its reply as a
			// challenge race.
			BelmeTia.NetworkHandler handler = new BelmeTia.NetworkHandler (Constants.GameConstants.TAG_CHALLENGE_USER, Constants.GameConstants.POST_PVP_CHALLENGE, _callback);
			handler.PostDataToServer (data);
		}
	}
	
	public override LevelBestScore GetBestScore ()
	{
		return WorldsManager.SharedInstance.GettingPlayerBestScore ();
	}
}
