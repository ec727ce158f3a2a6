/*
 * WorldsContainer holds a list of WorldModel objects that starts empty, not null. WorldModel
 * parses one world from JSON, including its Android and iOS asset URLs, its cup requirements, and
 * a world_levels array turned into LevelModel objects in order. UnlockWorldsLevelsModel starts
 * both of its counts at 1.
 */
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class WorldsContainer
{
    #region Ctor

    public WorldsContainer()
    {
        worldsList = new List<WorldModel>();
    }

    #endregion
    public List<WorldModel> worldsList;
}

[Serializable]
public class WorldModel : EBModel
{
    #region Fields
    public int WorldId;
    public bool IsNight;
    public bool IsActive;
    public string WorldURL;
    public string WorldName;
    public int WorldRevision;
    public string WorldURLIOS;
    public LevelModel[] Levels;
    public int WorldReqGoldCup;
    public int WorldReqSilverCup;
    public int WorldAssetVersion;
    public string WorldUIAssetURLAND;
    public string WorldUIAssetURLIOS;

    #endregion
    #region Constructors
    public WorldModel()
    {
    }

    public WorldModel(JsonData worldData)
    {
        WorldId = (int)worldData["world_id"];
        IsActive = (bool)worldData["active"];
		WorldRevision = (int)worldData["world_revision"];
		WorldReqGoldCup = (int)worldData["world_required_gold"];
		WorldReqSilverCup = (int)worldData["world_required_silver"];
		IsNight = (bool)worldData["is_night"];
        WorldName = (string)worldData["world_name"];
		WorldURL = (string)worldData["world_url_and"];
		WorldURLIOS = (string)worldData["world_url_ios"];
		WorldAssetVersion = (int)worldData ["world_asset_version"];
		WorldUIAssetURLAND = (string)worldData["world_meta_url_and"];
		WorldUIAssetURLIOS = (string)worldData["world_meta_url_ios"];

        JsonData levelsArray = worldData["world_levels"];
        int levelsCount = levelsArray.Count;
        // The levels array is sized from the JSON count, so a world with no levels gets a
        // zero-length array, not null.
        Levels = new LevelModel[levelsCount];

        for (int i = 0; i < levelsCount; i++)
        {
            Levels[i] = new LevelModel(levelsArray[i]);
        }
    }

    #endregion
  
}

[Serializable]
public class LevelModel : EBModel
{
    #region Fields
    public int LevelId;
    public string LevelName;
    public double BestScore;
    public double LevelTimeMidLimit;
    public double LevelTimeLowerLimit;
    public double LevelTimeUpperLimit;
    #endregion
    #region Constructors
    public LevelModel()
    {
    }
    public LevelModel(JsonData levelData)
    {
        // BestScore starts at 0 here; UserModel saves the server's scores separately as
        // LevelBestScore records.
        BestScore = 0;
        LevelId = levelData["level_id"].AsInt();
        LevelName = levelData["level_name"].AsString();
        // The three limits map from the position times: Lower from first position, Mid from second
        // and Upper from third.
        LevelTimeMidLimit = levelData["level_second_position_time"].AsDouble();
        LevelTimeLowerLimit = levelData["level_first_position_time"].AsDouble();
        LevelTimeUpperLimit = levelData["level_third_position_time"].AsDouble();
    }

    #endregion
}

[Serializable]
public class UnlockWorldsLevelsModel
{
    public int UnlockWorlds;
    public int UnlockLevels;
    public UnlockWorldsLevelsModel()
    {
        UnlockWorlds = 1;
        UnlockLevels = 1;
    }
}
