/*
 * Race model for single play with no bet. UpdateScore runs the base update and posts only when
 * IsPlayerBestScore is then true. The posted body has the same nested world/level shape as other
 * races, with the bet fields fixed. It goes to the score URL under the single-play tag, so
 * RaceManager logs it as a single race.
 */
using UnityEngine;
using System;
using LitJson;
using System.Text;

class SinglePlayRace : BaseRace
{
	public UserBikeModel Bike;
	
	public SinglePlayRace(UserBikeModel bike, string bikeType):base(){
		Bike = bike;
		BikeType = bikeType;
	}

	public override void UpdateScore(LevelBestScore levelBestScore, double myScore, BelmeTia.CallBackDelegate callback){
		base.UpdateScore (levelBestScore, myScore, callback);
		// Read after the base update, so a run that is not a best score is never sent.
		if(IsPlayerBestScore)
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
		// Bet fields are constant here: BetType.Nothing and amount 0, so the server gets the same
		// keys as bet races.
		writer.Write((int)Constants.BetType.Nothing);
		
		writer.WritePropertyName("bet_ammount");
		writer.Write(0);
		
		writer.WritePropertyName("score");
		writer.Write(Score);
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();
		
		return JsonMapper.ToObject (sb.ToString());
	}
	
	protected override void PostScore(){
		if(UserState.SharedInstance.Data.UserId != String.Empty){
			JsonData data = GetJsonData();
			Debug.Log (data.ToJson());
			// Same URL as ThrowRace but a different tag, which only changes how RaceManager logs
			// the reply.
			BelmeTia.NetworkHandler handler = new BelmeTia.NetworkHandler (Constants.GameConstants.TAG_SINGLE_PLAY_RACE, Constants.GameConstants.POST_SCORE_URL, _callback);
			handler.PostDataToServer (data);
		}
	}
	
	public override LevelBestScore GetBestScore ()
	{
		return WorldsManager.SharedInstance.GettingPlayerBestScore ();
	}
}
