/*
 * Process-wide holder of the player's profile (a UserModel), the currently selected bike and a
 * save flag. InitUser loads the profile from PlayerPrefs XML, and the revision bump, PopulateUser,
 * and adding or removing a bike each save it back at once. Data is null until InitUser or
 * PopulateUser runs, so methods that touch the profile need one of them first. GetUserProfileJson
 * builds the JSON object sent to the server from the profile.
 */
using UnityEngine;
using System.Text;

using LitJson;

public class UserState {

	private UserModel data;
	string user_prv_state= "user_prv_state";
    string should_uave_user= "should_save_user";
	private bool shouldSaveUser;
	private UserBikeModel selectedBike;

	#region Setters & getters
	
	public static UserState SharedInstance
    {
        get
        {
            return sharedInstance;
        }
    }

	public UserBikeModel SelectedBike {
		get {
			return selectedBike;
		}
		set {
			selectedBike = value;
		}
	}

	public bool ShouldSaveUser {
		get {
			return shouldSaveUser;
		}
	}

    #endregion

    private UserState()
    {
        
    	selectedBike = null;
        // Any stored nonzero value reads as true; a missing key reads as 0, which is false.
        shouldSaveUser = (PlayerPrefs.GetInt(should_uave_user, 0) == 0) ? false : true;
    }

    // Singleton instance
    private static UserState sharedInstance = new UserState();
   
    #region UserProvile
	public void InitUser()
    {
        data = PrefsManager.Load<UserModel>(user_prv_state);
    } 
    public UserModel Data
    {
        get { return sharedInstance.data; }
    }

	public void UpdateRevisionNumber(){
		data.UserRevision++;
		SaveUser();
	}

    #endregion

    #region Serailisation

    public void SaveUser()
    {
        PrefsManager.Save<UserModel>(user_prv_state, data);
    }
   
   

    public void PopulateUser(JsonData userMeta)
    {
       
        // Replaces the whole profile object with one built from the server metadata.
        data = new UserModel(userMeta);
        SaveUser();
        
    }

    public void UpdateUserSaveFlag(int value)
    {
        // Any nonzero value sets the flag, and the raw value is persisted as given: 5 is stored as
        // 5 and reads back as true.
        shouldSaveUser = (value == 0) ? false : true;
        PlayerPrefs.SetInt(should_uave_user, value);
    }
    #endregion

	#region Bike Functions

	public void RemoveBikeFromUserProfile() {
		// Removes the selected bike using the list's equality check; if no bike is selected or
		// none matches, nothing is removed, but the profile is still saved and MainGameManagers is
		// still told to update.
		data.Bikes.Remove (selectedBike);
		SaveUser ();
		MainGameManagers.SharedInstance.UpdateUser ();
	}

    #endregion


	public void AddBikeToUserProfile(BikeModel newBike) {
        UserBikeModel userBike = new UserBikeModel();
        userBike.HasNos = false;
        userBike.HasShield = false;
        userBike.Id = newBike.Id;
        userBike.Name = newBike.Name;
        userBike.Slots = newBike.Slots;

        // A new bike starts at each stat's minimum from the catalog model, with no NOS and no
        // shield.
        userBike.Speed = newBike.SpeedMin;
        userBike.BoostTime = newBike.BoostTimeMin;
        userBike.SwitchSpeed = newBike.SwitchSpeedMin;
        userBike.Acceleration = newBike.AccelerationMin;

        // The added bike becomes the selected one.
        selectedBike = userBike;

		data.Bikes.Add (userBike);
		SaveUser ();
        UpdateUserSaveFlag(1);
	}

    public JsonData GetUserProfileJson()
    {
		if(MainGameManagers.IsLogEnabled)Debug.Log (" GetUserProfileJson () Called !");

		StringBuilder sb = new StringBuilder ();
		JsonWriter jsonWriter = new JsonWriter (sb);

		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("user_id");
		jsonWriter.Write (Data.UserId);
        jsonWriter.WritePropertyName("fb_id");
        jsonWriter.Write(Data.UserfbId);
		jsonWriter.WritePropertyName ("user_name");
		jsonWriter.Write (data.UserName);
		jsonWriter.WritePropertyName ("user_coins");
		jsonWriter.Write (Data.Coins);
		jsonWriter.WritePropertyName ("user_bucks");
		jsonWriter.Write (Data.Dollars);
		jsonWriter.WritePropertyName ("user_nos");
		jsonWriter.Write (Data.Nos);
		jsonWriter.WritePropertyName ("user_shields");
		jsonWriter.Write (Data.Shields);
		jsonWriter.WritePropertyName ("user_bike_space");
		jsonWriter.Write (Data.BikesSpace);
		jsonWriter.WritePropertyName("user_fuel");
		jsonWriter.Write (Data.Fuel);
		jsonWriter.WritePropertyName ("user_revision");
		jsonWriter.Write (Data.UserRevision);
        jsonWriter.WritePropertyName("user_unlocked_worlds");
        jsonWriter.Write(data.totalWords);
        jsonWriter.WritePropertyName("user_unlocked_levels");
        jsonWriter.Write(data.totalLevels);
        jsonWriter.WritePropertyName("achivement_state");
        // Refreshes the stored achievement string as a side effect, without saving the profile.
        this.data.achivementState = AchievmentsManager.SharedInstance.GetUserAchievementsAsJsonString();
        jsonWriter.Write(this.data.achivementState);
		jsonWriter.WriteObjectEnd();
		// Parses the written text back to return a JsonData tree.
		return JsonMapper.ToObject(sb.ToString());
    }

}
