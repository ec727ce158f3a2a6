/*
 * Holds a bike the user owns, with one value per stat taken from the catalogue's minimum fields
 * (bike_speed_min and the like) instead of a min and max pair.
 */
using LitJson;
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class UserBikeModel
{
    #region Fields
    public string Name;
    public string Id;
    public int Slots;
    public bool HasNos;
    public int Speed;
    public bool HasShield;
    public int BoostTime;
    public int SwitchSpeed;
    public int onBet;
    public int Acceleration;
    #endregion

    #region Constructors
    public UserBikeModel()
    {

    }
    public UserBikeModel(JsonData bikesData)
    {
       
        HasNos = false;
        HasShield = false;
        if (MainGameManagers.IsLogEnabled)
            Debug.Log(bikesData.ToJson());
        if (bikesData["bike_id"] == null)
        {
            if (MainGameManagers.IsLogEnabled)
                Debug.Log(bikesData.ToJson());
        
        }
        
        Id = bikesData["bike_id"].AsString();
        Slots = bikesData["bike_slots"].AsInt();
        Name = bikesData["bike_name"].AsString();
        Speed = bikesData["bike_speed_min"].AsInt();
        BoostTime = bikesData["bike_boost_time_min"].AsInt();
        SwitchSpeed = bikesData["bike_switch_speed_min"].AsInt();
        Acceleration = bikesData["bike_acceleration_min"].AsInt();
        // on_bet is optional: when it is missing, onBet stays 0, and any value other than 1 is
        // also stored as 0.
        if (bikesData.Keys.Contains("on_bet"))
        {
            onBet = bikesData["on_bet"].AsInt() == 1 ? 1 : 0;
        }

    }

    #endregion
}
