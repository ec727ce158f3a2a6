/*
 * A challenge race parsed from server JSON, in which the player races against an opponent's
 * recorded score. UpdateScore runs the base best-score check and sets result; PostScore then
 * applies the bet to the local UserState and posts the result JSON with the stored callback.
 * GetBestScore gives the opponent's score as the target to beat.
 */
using System;
using LitJson;
using System.Text;
[Serializable]
public class ChallengeRace:BaseRace,ICellData
{

	public DateTime ScoreCreatedOn;
	public UserBikeModel Bike;
    public string UserName;
	public string ChallengeId;
	public int result;
	public bool withFriend;
	public double opponentScore;
    public bool isDay = true;


	public ChallengeRace()
    {

    }

	/// <summary>
	/// BetAmount is forced to 0 for a Nothing bet, without reading bet_ammount.
	/// </summary>
	public ChallengeRace(JsonData data)
    {
        opponentScore = data["score"].AsDouble();
        LevelId = data["level_id"].AsInt();
		string scoreCreatedOnText =  data["score_created_on"].AsString();
		ScoreCreatedOn = DateTime.Now;
		Bike = new UserBikeModel(data["bikes"]);
		WorldId = data["world_id"].AsInt();
		BetType = (Constants.BetType)  data["bet_type"].AsInt();
		BetAmount = BetType==Constants.BetType.Nothing?0: data["bet_ammount"].AsInt();
		UserName = data["user_name"].AsString();
		ChallengeId = data["challange_id"].AsString();
	}

	public override void UpdateScore (LevelBestScore levelBestScore, double myScore , BelmeTia.CallBackDelegate callback)
    {
		base.UpdateScore (levelBestScore,myScore, callback);
		// Lower is better: 38.2 against 40.0 gives result 1, while a tie or a slower score gives
		// 0.
		if (Score < opponentScore)
        {
			result = 1;
		}
        else
        {
			result = 0;
		}

        PostScore();
	
    }
    /// <summary>
    /// Finds the world with this WorldId and sets isDay from whether its name ends in "night",
    /// ignoring case. It returns the text before a single hyphen, e.g. "Desert - Night" gives
    /// "Desert". With no match it returns an empty string and leaves isDay alone.
    /// </summary>
    public string GetWorldName()
    {
        foreach (WorldModel world in WorldsManager.SharedInstance.Worlds)
        {
            if (MainGameManagers.IsLogEnabled)
            {
                UnityEngine.Debug.Log("worldid : " + world.WorldId);
            }
            if (WorldId == world.WorldId)
            {
                if (world.WorldName.Trim().EndsWith("night", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    isDay =false;
                }
                else
                {
                    isDay = true;
                }
               string[] nameParts = world.WorldName.Split(new string[]{"-"},System.StringSplitOptions.RemoveEmptyEntries);
               if (nameParts == null || nameParts.Length != 2)
               {
                   return world.WorldName;
               }
               else
               {
                   return nameParts[0].Trim();
               }
            }
        }
        return string.Empty;
    }

    protected override void PostScore()
    {
		// Skipped entirely when there is no user id; otherwise the bet is settled locally before
		// the request is sent, whatever the request's outcome.
		if (UserState.SharedInstance.Data.UserId != string.Empty)
        {
            PerformRewardCalculations();
            JsonData serverData =GetJsonData();
			UnityEngine.Debug.Log(serverData.ToJson());
            BelmeTia.NetworkHandler handler = new BelmeTia.NetworkHandler(Constants.REQUEST_TYPE.CHALLENGE_RESULT_POST, "https://game-server.example/challanges_result", _callback);
			handler.PostDataToServer(serverData);
        }
	}
    private void PerformRewardCalculations()
    {
        // A win adds the bet and anything else subtracts it, e.g. a lost 300 cash bet takes 300
        // coins; bike bets change nothing here.
        int pulledAmount = Score < opponentScore? 1*BetAmount : -1*BetAmount;
        switch (BetType)
        {
            case Constants.BetType.BetMyCash:
                UserState.SharedInstance.Data.Coins += pulledAmount;
                break;
            case Constants.BetType.BetMyFeul:
                UserState.SharedInstance.Data.Fuel += pulledAmount;
                break;
            case Constants.BetType.BetMyShield:
                UserState.SharedInstance.Data.Shields += pulledAmount;
                break;
            case Constants.BetType.Nothing:
            default:
                break;
        }
    }
	/// <summary>
	/// Writes the object as text and parses it back into JsonData. The nested user_score_json holds
	/// the Bike from the challenge data along with this race's BikeType, bet and Score.
	/// </summary>
	protected override JsonData GetJsonData(){
		StringBuilder json= new StringBuilder();
		JsonWriter writer = new JsonWriter(json);
		writer.WriteObjectStart();
		writer.WritePropertyName("challange_id");
		writer.Write(ChallengeId);
		writer.WritePropertyName("result");
		writer.Write(result);
		writer.WritePropertyName("user_id");
		writer.Write(UserState.SharedInstance.Data.UserId);
		writer.WritePropertyName("user_score_json");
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
		return JsonMapper.ToObject(json.ToString());
	}

	public override LevelBestScore GetBestScore()
    {
		// The opponent's score is the time to beat, and it is not queued for posting.
		LevelBestScore bestScore = new LevelBestScore();
        bestScore.score = opponentScore;
		bestScore.shouldPost = false;
		return bestScore;
	}
}
