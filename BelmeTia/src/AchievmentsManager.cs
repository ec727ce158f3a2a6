/*
 * Keeps achievement definitions (the meta list) and the player's checkpoints, persisting both
 * through PrefsManager under the two key constants. A game event arrives as a type string in
 * UpdateUserAchievement, which finds the definition whose trimmed Description equals it, reloads
 * the user list from prefs, adds progress to the checkpoint with that id or appends one, and
 * saves. Server data enters through PopulateAchievments for definitions and
 * LoadUserAchievments(JsonData) for user state; both merge by id, sort ascending and persist.
 * GetUserAchievementsAsJsonString writes the in-memory user list back out in the shape
 * LoadUserAchievments reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class AchievmentsManager {
	
	
	#region Singleton
	/// <summary>
	/// Built by a static field initializer, so the constructor's PlayerPrefs read and the Init load
	/// have run before SharedInstance first returns.
	/// </summary>
	private static AchievmentsManager sharedInstance = new AchievmentsManager();
	public static AchievmentsManager SharedInstance{
		get{
			return sharedInstance;	
		}	
	}
	#endregion
	
	#region save State key
	public const string meta_achievments_list = "meta_achievments_list";
	public const string user_achievments_list = "user_achievments_list";
	#endregion
	
	#region Getters-Setters
	/// <summary>
	/// Most methods replace this field with a fresh load from prefs instead of editing the current
	/// list, so a reference taken earlier may not be the list that later gets saved.
	/// </summary>
	public List<AchievementCheckpoint>	userAchievements;
	public List<AchievmentModel> MetaAchievmentsList;
	/// <summary>
	/// Returns the same list as the public field; it stays null until PopulateAchievments,
	/// LoadMetaAchievments or GetAchievementFromType assigns it.
	/// </summary>
	public List<AchievmentModel> metaAchievmentsList{
		get{
			return this.MetaAchievmentsList;		
		}	
	}
	
	/// <summary>
	/// Read from PlayerPrefs key achievement_revision (0 if absent) and replaced by
	/// PopulateAchievments.
	/// </summary>
	int achievmentsRevision;
	public int AchievmentsRevision {
		get {
			return achievmentsRevision;
		}
	}
	#endregion
	
	#region Constructor
	public AchievmentsManager(){	
		achievmentsRevision = PlayerPrefs.GetInt("achievement_revision", 0);
		Init();
	}
	#endregion
	
	/// <summary>
	/// Reloads the meta list from prefs on every call and matches by trimmed Description. If
	/// nothing matches it gives null, so an unknown type credits no achievement.
	/// </summary>
	AchievmentModel GetAchievementFromType(string actionType)
	{
		MetaAchievmentsList = PrefsManager.Load<List<AchievmentModel>> (meta_achievments_list);
		for(int i=0;i<MetaAchievmentsList.Count;i++)
		{
			if(MetaAchievmentsList[i].Description.Trim()==actionType)
			{
				return MetaAchievmentsList[i];
			}
		}
		
		return null;
	}
	
	public void UpdateUserAchievement(string type)
	{
		AchievmentModel _achModel = GetAchievementFromType(type);
		if(_achModel == null) return;
		
		// The increment edits a list just loaded from prefs, so the save right after is what makes
		// it last.
		AddORIncrementUserAchievment(_achModel);
		SavedUserAchievmentLocally();

	}

	/// <summary>
	/// Reloads the user list, then adds one to the first checkpoint whose id matches, or appends a
	/// new checkpoint at progress 1 when none matches or nothing was stored. Example: stored [{id
	/// 3, progress 2}]; id 3 gives progress 3, id 5 appends {5, 0, 1}.
	/// </summary>
	void AddORIncrementUserAchievment(AchievmentModel metaAchievement)
	{
		userAchievements = PrefsManager.Load<List<AchievementCheckpoint>> (user_achievments_list);
		
		if(userAchievements ==null)
		{
			userAchievements =new List<AchievementCheckpoint>();
			
			AchievementCheckpoint _achv = new AchievementCheckpoint();
			_achv.id = metaAchievement.AchievmentId;
			_achv.claimedProgress = 0;
			_achv.currentProgress++;
			userAchievements.Add(_achv);		
		}
		else
		{
			
			for(int i = 0; i < userAchievements.Count; i++)
			{
				if(userAchievements[i].id == metaAchievement.AchievmentId)
				{
					userAchievements[i].currentProgress++;
					return;
				}
			}
			

			AchievementCheckpoint _achv = new AchievementCheckpoint();
			_achv.id = metaAchievement.AchievmentId;
			_achv.claimedProgress = 0;
			_achv.currentProgress++;
			userAchievements.Add(_achv);

		}

	}

	#region New Method
	/// <summary>
	/// Same flow as the one-argument overload, but adds _claimProgress to currentProgress instead
	/// of 1; claimedProgress keeps its stored value, or 0 for a new checkpoint.
	/// </summary>
	public void UpdateUserAchievement(string type, int _claimProgress)
	{
		AchievmentModel _achModel = GetAchievementFromType(type);
		if(_achModel == null) return;
		
		AddORIncrementUserAchievment(_achModel, _claimProgress);
		SavedUserAchievmentLocally();

	}
	
	/// <summary>
	/// Example: stored progress 4 with _newClaim 3 becomes 7; a new checkpoint gets 0 + 3 = 3.
	/// </summary>
	void AddORIncrementUserAchievment(AchievmentModel metaAchievement, int _newClaim)
	{
		userAchievements = PrefsManager.Load<List<AchievementCheckpoint>> (user_achievments_list);
		
		if(userAchievements ==null)
		{
			userAchievements =new List<AchievementCheckpoint>();
			
			AchievementCheckpoint _achv = new AchievementCheckpoint();
			_achv.id = metaAchievement.AchievmentId;
			_achv.claimedProgress = 0;
			_achv.currentProgress += _newClaim;
			userAchievements.Add(_achv);		
		}
		else
		{
			
			for(int i = 0; i < userAchievements.Count; i++)
			{
				if(userAchievements[i].id == metaAchievement.AchievmentId)
				{
					userAchievements[i].currentProgress += _newClaim;
					return;
				}
			}
			
			
			AchievementCheckpoint _achv = new AchievementCheckpoint();
			_achv.id = metaAchievement.AchievmentId;
			_achv.claimedProgress = 0;
			_achv.currentProgress += _newClaim;
			userAchievements.Add(_achv);
			
		}
		
	}
	#endregion
	/// <summary>
	/// Saves the list, then reassigns the field through LoadUserAchievments, which also logs each
	/// entry when ShowLogs is on.
	/// </summary>
	public void SavedUserAchievmentLocally()
	{
		PrefsManager.Save<List<AchievementCheckpoint>> (user_achievments_list,userAchievements);
		LoadUserAchievments();
	}

	/// <summary>
	/// Produces {"achivement_state":[{"id":..,"claimedProgress":..,"currentProgress":..},...]}; a
	/// null list gives an empty array.
	/// </summary>
	public string GetUserAchievementsAsJsonString()
	{
		System.Text.StringBuilder strb = new System.Text.StringBuilder();
		JsonWriter writer = new JsonWriter(strb);							
		writer.WriteObjectStart();
		writer.WritePropertyName("achivement_state");
		writer.WriteArrayStart();
		if(userAchievements!=null)
		{
			int _size = userAchievements.Count;
			for(int i = 0; i < _size; i++)
			{
				AchievementCheckpoint _checkPoint = userAchievements[i];
				writer.WriteObjectStart();
				writer.WritePropertyName("id");
				writer.Write (_checkPoint.id);
				writer.WritePropertyName("claimedProgress");
				writer.Write (_checkPoint.claimedProgress);	
				writer.WritePropertyName("currentProgress");
				writer.Write (_checkPoint.currentProgress);				
				writer.WriteObjectEnd();
			}
		}
		
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();
		return strb.ToString();
	}
	
	/// <summary>
	/// Starts from an empty list, so anything held before is dropped. A repeated id replaces the
	/// earlier entry in its slot; the result is sorted by id and saved. Example: ids [4, 2, 4] end
	/// as [2, 4] holding the second 4. Null input leaves an empty list in memory and saves nothing.
	/// </summary>
	public void LoadUserAchievments(JsonData jsonData)
	{
		userAchievements = new List<AchievementCheckpoint>();
		if(jsonData == null) return;
		JsonData achivement_state = jsonData["achivement_state"];
		
		for(int i = 0,size = achivement_state.Count; i < size; i++)
		{
			AchievementCheckpoint _newAchievmentCheckPoint = new AchievementCheckpoint(achivement_state[i]);
			int _userAchievementSize = userAchievements.Count;
			bool _foundItem = false;
			for(int j = 0; j < _userAchievementSize; j++)
			{
				AchievementCheckpoint userAchievement = userAchievements[j];
				if(userAchievement.id == _newAchievmentCheckPoint.id)
				{
					_foundItem = true;
					userAchievements.RemoveAt(j);
					userAchievements.Insert(j, _newAchievmentCheckPoint);
					break;
				}
			}
			
			if(!_foundItem)
			{
				userAchievements.Add(_newAchievmentCheckPoint);
			}
			
		}
		
		userAchievements.Sort((AchievementCheckpoint x, AchievementCheckpoint y) => {
			return x.id.CompareTo(y.id);
		});
		
		SavedUserAchievmentLocally();
	}
	
	public void LoadUserAchievments()
	{
		userAchievements = PrefsManager.Load<List<AchievementCheckpoint>> (user_achievments_list);
		
		if(userAchievements ==null)
		{
			userAchievements =new List<AchievementCheckpoint>();		
		}
		
		for(int u=0;u<userAchievements.Count;u++)
		{
			if(MainGameManagers.SharedInstance.ShowLogs)
				Debug.Log("<color=yellow> user achievment id is :"+userAchievements[u].id+
				          " and  current progress is :"+userAchievements[u].currentProgress+
				          "</color>");
		}
	}
	
	public void Init()
	{
		userAchievements = PrefsManager.Load<List<AchievementCheckpoint>> (user_achievments_list);
		
		if(userAchievements ==null)
		{
			userAchievements =new List<AchievementCheckpoint>();		
		}
	}
	
	/// <summary>
	/// The logging loop reads MetaAchievmentsList.Count, so the list must be non-null when this is
	/// called.
	/// </summary>
	public void SaveMetaAchievments()
	{
		PrefsManager.Save<List<AchievmentModel>> (meta_achievments_list,MetaAchievmentsList);
		
		for(int i=0;i<MetaAchievmentsList.Count;i++)
		{
			if(MainGameManagers.SharedInstance.ShowLogs)
			Debug.Log("<color=yellow> Meta achievment id is :"+MetaAchievmentsList[i].FirstAttemptFirst+
			          " multiplier is :"+MetaAchievmentsList[i].FirstAttemptThird+" and total number of claims are  "+
			          MetaAchievmentsList[i].FirstAttemptSecond+"</color>");

		}
	}
	
	public void LoadMetaAchievments()
	{
		MetaAchievmentsList = PrefsManager.Load<List<AchievmentModel>> (meta_achievments_list);
	}

	/// <summary>
	/// Builds a fresh meta list from achievement_list with the same replace-by-id merge and id sort
	/// as the user loader, saves it, then records achievement_revision in the field and in
	/// PlayerPrefs.
	/// </summary>
	public void PopulateAchievments(JsonData achData){
		Debug.Log(achData.ToJson());
		MetaAchievmentsList = new List<AchievmentModel>();


		JsonData achievmentsDetails = achData["achievement_list"];
		for(int i = 0, size = achievmentsDetails.Count; i < size; i++){			
			AchievmentModel achievmentModel = new AchievmentModel(achievmentsDetails[i]);
			int metaAchievmentsSize = MetaAchievmentsList.Count;

			bool _foundItem = false;

			for(int j = 0; j < metaAchievmentsSize; j++)
			{
				AchievmentModel metaItem = MetaAchievmentsList[j];
				if(metaItem.AchievmentId == achievmentModel.AchievmentId)
				{
					_foundItem = true;
					MetaAchievmentsList.RemoveAt(j);
					MetaAchievmentsList.Insert(j, achievmentModel);
					break;
				}

			}

			if(!_foundItem)
			{
				MetaAchievmentsList.Add(achievmentModel);
			}
			
			
		}
		
		MetaAchievmentsList.Sort((AchievmentModel x, AchievmentModel y) => {
			return x.AchievmentId.CompareTo(y.AchievmentId);
		});
		
		SaveMetaAchievments();
		
		// The revision is stored only after the list is saved, so a failure reading
		// achievement_revision leaves the new list stored beside the old revision.
		achievmentsRevision = (int)achData["achievement_revision"];
		PlayerPrefs.SetInt("achievement_revision", achievmentsRevision);
		
	}
}
