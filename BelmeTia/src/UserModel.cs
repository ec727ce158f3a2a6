/*
 * Builds the user's state from the server's user JSON: currencies, identity, unlocked worlds and
 * levels, the owned bikes and an achievements list. As a side effect it saves the first world's
 * level best scores through PrefsManager. Coins is a property, so raising it above a nonzero
 * balance reports the gain to AchievmentsManager.
 */
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class UserModel
{
    #region Fields
    private int coins;
    public int Fuel;
    public double Nos;
    public int Dollars;
    public int Shields;
    public string email;
    public List<int> AchievementsList = new List<int>();
    public string achivementState;
    public int BikesSpace;
    public bool IsActive;
    public string UserId;
    public string UserfbId;
    public string UserName;
    public int UserRevision;
    public List<UserBikeModel> Bikes;
    public CharacterModel[] Characters;
    public int totalWords = 0;
    public int totalLevels = 0;
    #endregion

    #region Constructors
    public UserModel()
    {

    }

    public UserModel(JsonData userData)
    {
        if (MainGameManagers.IsLogEnabled)
            UnityEngine.Debug.Log("UserModel Called !!!!");
        Fuel = userData["user_fuel"].AsInt();
        Nos = userData["user_nos"].AsInt();
        // Coins is set through its property while coins is still 0, so loading a user never
        // reports earned cash.
        Coins = userData["user_coins"].AsInt();
        UserfbId = userData["fb_id"].AsString();
        UserId = userData["user_id"].AsString();
        Dollars = userData["user_bucks"].AsInt();
		email = userData ["user_email"].AsString();
        Shields = userData["user_shields"].AsInt();
        UserName = userData["user_name"].AsString();
        UserRevision = userData["user_revision"].AsInt();
        IsActive = (bool)userData["user_is_active"];
        BikesSpace = userData["user_bike_space"].AsInt();
        totalWords = userData["user_unlocked_worlds"].AsInt();
        totalLevels = userData["user_unlocked_levels"].AsInt();
        achivementState = userData["achivement_state"].AsString();

        #region Bikes
        JsonData bikesArray = userData["user_bikes"];
        int bikesCount = bikesArray.Count;
        Bikes = new List<UserBikeModel>();

        for (int i = 0; i < bikesCount; i++)
        {
            Bikes.Add(new UserBikeModel(bikesArray[i]));
        }
        #endregion
        #region Achivements
        JsonData achivements = userData["user_achivements"];
        int achivementCount = achivements.Count;
        if (MainGameManagers.IsLogEnabled)
            UnityEngine.Debug.Log("Total Achivment=" + achivementCount);
        // user_achivements is read as an object keyed "1" to "n", with each key built from j. The
        // keys must run without gaps from 1 up to the entry count; for 3 entries the loop reads
        // "1", "2" and "3" into AchievementsList, in that order.
        for (int j = 1; j <= achivementCount; j++)
        {
            string key = string.Empty+j;
            int val = (int)achivements[key];
            AchievementsList.Add(val);
            
        }
        #endregion

        #region Levels
        // Only the scores under world key "1" are read. Level index i is saved as W1L(i+1), so
        // three scores become W1L1, W1L2 and W1L3. One LevelBestScore instance is rewritten before
        // each save, with shouldPost left false.
        JsonData worldData = userData["user_score"];
        if (worldData.Count > 0)
        {
            JsonData levels = worldData["1"];
            int totLevelsScore = levels.Count;
            if (MainGameManagers.IsLogEnabled)
                UnityEngine.Debug.Log("Total totLevelsScore=" + totLevelsScore);
            LevelBestScore model = new LevelBestScore();
           
            for (int i = 0; i < totLevelsScore; i++)
            {
                if (MainGameManagers.IsLogEnabled)
                    UnityEngine.Debug.Log(" LevelScore=" + levels[i].AsDouble());
                model.score = levels[i].AsDouble();
                PrefsManager.Save<LevelBestScore>("W1L" + (i + 1), model);
            }
        }
        else
        {
            if (MainGameManagers.IsLogEnabled)
                UnityEngine.Debug.Log("First world scores not found.");
        
        }
        #endregion
    }

    #endregion
    public int Coins
    {
        get
        {
            return coins;
        }
        set
        {
            // Only increases from a nonzero balance count as earned: 100 set to 150 reports 50,
            // while 0 set to 200, or any decrease, reports nothing. The field is updated in every
            // case.
            if (value > coins)
            {
                if (coins != 0)
                {
                    int earnedAmount = value - coins;
                    AchievmentsManager.SharedInstance.UpdateUserAchievement("Earned Cash", earnedAmount);
                }
            }
            coins = value;
        }
    }
}
