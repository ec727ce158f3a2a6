/*
 * Race model that carries a bet type and amount chosen at construction. UpdateScore runs the base
 * update and then always posts, whether or not the score is a best. GetJsonData nests the bike
 * stats, bet and score under the current world and level numbers. PostScore sends that body under
 * the post-score tag when a user id is set.
 */
using UnityEngine;
using System;
using System.Text;
using LitJson;

///Race Model for Sending Results
///Using by Both Throw and Challenge Model
///types are handled by BetTpyes
///betAmount for to send the joules.
public class ThrowRace : BaseRace{
	public UserBikeModel Bike;
	public ThrowRace(UserBikeModel bike, string bikeType, Constants.BetType betType, int betAmount):base(){
		Bike = bike;
		BikeType = bikeType;
		BetType = betType;
		BetAmount = betAmount;
	}
	
	/// <summary>
	/// Unlike SinglePlayRace, there is no best-score check before posting.
	/// </summary>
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
		
		writer.WritePropertyName("user_score_json");
		writer.WriteObjectStart();
		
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
		// The enum goes out as its integer value.
		writer.Write((int)BetType);
		
		writer.WritePropertyName("bet_ammount");
		writer.Write(BetAmount);
		
		writer.WritePropertyName("score");
		writer.Write(Score);
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		return JsonMapper.ToObject (sb.ToString());
	}
	
	protected override void PostScore(){
		// With an empty user id nothing is sent and the callback is never reached.
		if(UserState.SharedInstance.Data.UserId != String.Empty){
			JsonData data = GetJsonData();
			Debug.Log (data.ToJson());
			// RaceManager logs a success with this tag as a score post.
			BelmeTia.NetworkHandler handler = new BelmeTia.NetworkHandler (Constants.GameConstants.TAG_POST_SCORE, Constants.GameConstants.POST_SCORE_URL, _callback);
			handler.PostDataToServer (data);
		}
	}
	
	public override LevelBestScore GetBestScore ()
	{
		return WorldsManager.SharedInstance.GettingPlayerBestScore ();
	}
}
