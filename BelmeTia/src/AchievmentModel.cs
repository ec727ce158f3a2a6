/*
 * Builds an achievement record from a LitJson object. The "description" field is itself JSON: it
 * supplies five k-factors and the display text that replaces it. The id, three first-attempt event
 * values and five prize counts come from the nested "events" and "prizes" objects. The empty
 * constructor leaves every field at its default.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class AchievmentModel
{
	public int AchievmentId;
	public string Description;
	public int FirstAttemptFirst;
	public float FirstAttemptThird;
	public int FirstAttemptSecond;
	public int Noss;
	public int Fuel;
	public int Coins;
	public int Bucks;
	public int Shields;
	public int Value;
	public int Max;
	public int multiplier;
	public float kNos;  
	public float kFuel;
    public float kCoins;
    public float kBucks;
    public float kShields;    

    public AchievmentModel()
	{
			
	}
	
	public AchievmentModel (JsonData achData)
	{
		Description = (string)achData ["description"];    
        // The description must hold JSON text. After this block, Description holds the inner
        // "Description" value rather than the raw JSON.
        JsonData descriptionData = JsonMapper.ToObject(Description.Trim());
        if(descriptionData != null)
        {
            kNos = descriptionData["kNos"].AsFloat(); 
            kFuel = descriptionData["kFuel"].AsFloat();
            kCoins = descriptionData["kCoins"].AsFloat();
            kBucks = descriptionData["kBucks"].AsFloat();
            kShields = descriptionData["kShields"].AsFloat();
            Description = descriptionData["Description"].AsString();
        }
        
		AchievmentId = (int)achData ["achivements_id"];
        FirstAttemptFirst = ( achData["events"]["First_Attempt_First"]).AsInt();
        // Unlike the other two event values, the third is read as a float, which matches its field
        // type.
        FirstAttemptThird = ( achData["events"]["First_Attempt_Third"]).AsFloat();
        FirstAttemptSecond = ( achData["events"]["First_Attempt_Second"]).AsInt();
        

        Noss = (int)achData["prizes"]["noss"];
        Fuel = (int)achData["prizes"]["Fuel"];
        Coins = (int)achData["prizes"]["coins"];
        Bucks = (int)achData["prizes"]["bucks"];        
        Shields = (int)achData["prizes"]["shield"];
	}
}
