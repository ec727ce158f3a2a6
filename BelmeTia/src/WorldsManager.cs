/*
 * Keeps the game's worlds, bikes and store characters, plus the player's unlock progress, in one
 * shared instance that saves everything through PrefsManager and PlayerPrefs. The constructor
 * loads the unlock counts and the stored revision numbers, and Init must then be called to reload
 * the three saved lists, which start empty. The Populate methods merge server JSON into those
 * lists by id, flag newer world and bike assets for download through MainGameManagers, sort, save
 * and record the new revision. During play, CurrentWorldNo and CurrentLevelNo pick the 1-based
 * world and level that the score and unlock methods read and update.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class WorldsManager {

	/// <summary>
	/// Private, so the only instance is the static sharedInstance. Instance field initializers such
	/// as unlock_worlds run before this body, so the prefs keys are already set here.
	/// </summary>
	private WorldsManager(){
		currentLevel = 1;
		currentWorld = 1;
		 bikesList = new List<BikeModel> ();
		worldsList = new List<WorldModel> ();
		 characterList = new List<StoreItemsModel> ();

		unlockWorldsLevels = PrefsManager.Load<UnlockWorldsLevelsModel> (unlock_worlds);
		// On the first run nothing is stored, so a fresh model is created and saved at once. Later
		// loads then find it.
		if (unlockWorldsLevels == null) {
			unlockWorldsLevels = new UnlockWorldsLevelsModel ();
			PrefsManager.Save<UnlockWorldsLevelsModel> (unlock_worlds,UnlockWorldLevel);
		} 
			// A revision that was never stored reads as 0.
			bikeRevision = PlayerPrefs.GetInt ("bike_revision",0);
			storeRevision = PlayerPrefs.GetInt ("store_revision",0);
			worldRevision = PlayerPrefs.GetInt ("all_worlds_revision",0);
	}
	/// <summary>
	/// Overwrites both counts, not just raises them, and saves them straight away.
	/// </summary>
	public void SetUnlockWorlds(int worlds, int levels){
		if (MainGameManagers.IsLogEnabled) {
			Debug.Log ("Dana Method Called ");
		}
		UnlockWorldLevel.UnlockWorlds = worlds;
		UnlockWorldLevel.UnlockLevels = levels;
		PrefsManager.Save<UnlockWorldsLevelsModel> (unlock_worlds,UnlockWorldLevel);
	}

	string unlock_worlds = "unlock_worlds";
	string bikes_prv_State = "bikes_prv_state";
	string character_prv_State = "character_prv_state";
	string worlds_prv_State = "worlds_prv_state";
	public int currentLevel;
	int currentWorld;
	int bikeRevision, storeRevision, worldRevision,WorldReqGoldCup,WorldReqSilverCup;
	List <BikeModel> bikesList;
	List <WorldModel> worldsList;
	List <StoreItemsModel> characterList;
	static WorldsManager sharedInstance = new WorldsManager ();
	UnlockWorldsLevelsModel unlockWorldsLevels;

	/// <summary>
	/// Replaces the lists made in the constructor with the saved ones. An empty list is used when
	/// no value comes back.
	/// </summary>
	public void Init(){
		bikesList = PrefsManager.Load<List<BikeModel>> (bikes_prv_State) ?? new List<BikeModel> ();
		characterList = PrefsManager.Load<List<StoreItemsModel>> (character_prv_State) ?? new List<StoreItemsModel> ();
		worldsList = PrefsManager.Load<List<WorldModel>> (worlds_prv_State) ?? new List<WorldModel> ();
	}

	public void SaveWorldsAndBikeLocally(){
		PrefsManager.Save<List<BikeModel>> (bikes_prv_State, bikesList);
		PrefsManager.Save<List<WorldModel>> (worlds_prv_State, worldsList);
		PrefsManager.Save<List<StoreItemsModel>> (character_prv_State, characterList);
	}
	void UpdatePrvLModel(LevelModel prvM, LevelModel newM){

	}
	void UpdatePrvWModel(WorldModel prvM, WorldModel newM){
		prvM.WorldId = newM.WorldId;
		prvM.IsActive = newM.IsActive;
		prvM.WorldURL = newM.WorldURL;
		prvM.WorldName = newM.WorldName;
		prvM.WorldRevision = newM.WorldRevision;
	}
	public void PopulateWorlds(JsonData data){
		JsonData worlds = data ["worlds"];
		int  worldCount = worlds.Count;
		if (MainGameManagers.IsLogEnabled) {
			Debug.Log ("World Count =" + worldCount);
		}
		for (int i = 0; i < worldCount; i++) {
			WorldModel newWorld = new WorldModel(worlds[i]);
			// This is counted again for every payload entry. A world added earlier in the same
			// call can therefore be matched and replaced by a later entry with the same id.
			int prevCnt = worldsList.Count;
			bool hasWorld = false;
			for (int j = 0; j < prevCnt; j++) {
				WorldModel oldWorld = worldsList[j];
				// A match replaces the stored world at the same index, its levels keeping their saved
				// best scores. Before that, higher version numbers flag the world for download: the
				// asset version for the world itself and the revision for its UI assets.
				if(oldWorld.WorldId == newWorld.WorldId){
					hasWorld = true;
					if(newWorld.WorldAssetVersion > oldWorld.WorldAssetVersion){
						MainGameManagers.SharedInstance.SetWorldDownloadable(oldWorld.WorldId);
					}

					if(newWorld.WorldRevision > oldWorld.WorldRevision)
					{ 
						MainGameManagers.SharedInstance.SetWorldUIAssetDownloadable(oldWorld.WorldId);
					}
					// Scores are matched by position, not by level id. With 5 new levels and 3
					// stored ones, only the first 3 keep their scores.
					for (int k = 0; k < newWorld.Levels.Length && k < oldWorld.Levels.Length; k++)
						newWorld.Levels[k].BestScore = oldWorld.Levels[k].BestScore;
					worldsList.RemoveAt(j);
					worldsList.Insert(j, newWorld);	
					break;
				}

			}
			// Stored worlds that the payload leaves out are kept unchanged.
			if(hasWorld == false){
				worldsList.Add(newWorld);
			}
		}
	
		// After merging, the list is in ascending WorldId order. For example, stored ids [1,2] and
		// a payload of [3,1] give [1,2,3]. CurrentWorld indexes this order by position.
		worldsList.Sort(( WorldModel x, WorldModel y) =>
		                {
			return x.WorldId.CompareTo(y.WorldId);
		});

		PrefsManager.Save<List<WorldModel>> (worlds_prv_State, worldsList);
		worldRevision = (int) data ["all_worlds_revision"];
		PlayerPrefs.SetInt ("all_worlds_revision", worldRevision);
	}

	public void PopulateBikes(JsonData data){
		JsonData bikes = data ["bikes"];
		int  bikesCount = bikes.Count;
		// Counted once before the loop, so each payload bike is only compared with the bikes
		// stored before this call.
		int prevCnt = bikesList.Count;
		for (int i = 0; i < bikesCount; i++) {
			BikeModel newBike = new BikeModel(bikes[i]);
			if(prevCnt == 0){
				bikesList.Add(newBike);
			}else{
				bool hasBike = false;
				
				for (int j = 0; j < prevCnt; j++) {
					BikeModel oldBike = bikesList[j];
					if(oldBike.Id == newBike.Id){
						hasBike = true;
						
						// Unlike worlds, bikes have no UI revision check; only a newer asset
						// version flags a download.
						if(newBike.BikeAssetVersion > oldBike.BikeAssetVersion){
							MainGameManagers.SharedInstance.SetBikeDownloadable(oldBike.Id);
						}
						bikesList.RemoveAt(j);
						bikesList.Insert(j, newBike);	
						break;
					}
					
				}
				if(hasBike == false){
					bikesList.Add(newBike);
				}
			}
		}
		bikesList.Sort(( BikeModel x, BikeModel y) =>
		               {
			return x.Id.CompareTo(y.Id);
		});

		PrefsManager.Save<List<BikeModel>> (bikes_prv_State, bikesList);
		bikeRevision = (int)data ["bike_revision"];
		PlayerPrefs.SetInt ("bike_revision", bikeRevision);
	}

	public void PopulateCharaters(JsonData data){
		// Only the items of the first store are read.
		JsonData stores = data ["stores"];

		JsonData stroesZero = stores [0];

		JsonData characters = stroesZero ["items"];


		int  charCount = characters.Count;
		int prevCnt = characterList.Count;
		for (int i = 0; i < charCount; i++) {
			StoreItemsModel newCharacter = new StoreItemsModel(characters[i]);
			if(prevCnt == 0){
				characterList.Add(newCharacter);
			}else{
				bool hasCharacter = false;

				for (int j = 0; j < prevCnt; j++) {
					StoreItemsModel oldCharacter = characterList[j];
					// Matches by ItemId and replaces in place. Characters never trigger a
					// download.
					if(oldCharacter.ItemId == newCharacter.ItemId){
						hasCharacter = true;
						characterList.RemoveAt(j);
						characterList.Insert(j, newCharacter);	
						break;
					}

				}
				if(hasCharacter == false){
					if(MainGameManagers.IsLogEnabled){
						Debug.Log("Add ");
					}
					characterList.Add(newCharacter);
				}
			}
		}
		characterList.Sort(( StoreItemsModel x, StoreItemsModel y) =>
		               {
			return x.ItemId.CompareTo(y.ItemId);
		});

		PrefsManager.Save<List<StoreItemsModel>> (character_prv_State, characterList);

	}

	/// <summary>
	/// The world list carries each level's BestScore, so saving it also saves the scores.
	/// </summary>
	public void SaveUnlockWorlds(){
		PrefsManager.Save<List<WorldModel>> (worlds_prv_State, worldsList);
	}

	public void UpdateCurrentLevelScore(double score){
		// Only a strictly higher score is kept. With a best of 12.5, a score of 10 or 12.5 changes
		// nothing and saves nothing.
		if(CurrentLevel.BestScore < score){
			CurrentLevel.BestScore = score;
			SaveUnlockWorlds();
		}
	}

	public void UnlockNextLevel(){
		if (MainGameManagers.IsLogEnabled) {
			Debug.Log ("lovel unlock " + UnlockWorldLevel.UnlockLevels);
		}
		// Zero means the level just played is the highest unlocked one. For example, UnlockLevels
		// 3 and level 3 gives 0, and the count goes to 4.
		int levelDiff = UnlockWorldLevel.UnlockLevels - CurrentLevelNo;
		if (MainGameManagers.IsLogEnabled) {
			Debug.Log ("level Difference " + levelDiff);
		}
		if (levelDiff == 0 && CurrentLevelNo != 4) {
			UnlockWorldLevel.UnlockLevels ++;
			PrefsManager.Save<UnlockWorldsLevelsModel> (unlock_worlds,UnlockWorldLevel);
		} else if (levelDiff == 0 && CurrentLevelNo == 4 && WorldsUIController.SharedInstance.canPlayWorldCupFlag == true ) {
			UnlockWorldLevel.UnlockLevels ++;
			PrefsManager.Save<UnlockWorldsLevelsModel> (unlock_worlds,UnlockWorldLevel);
		}
		// The cup (level 5) of the highest unlocked world won within the next world's cup limit
		// opens the next world at its level 1, as the world screen shows it (LevelBadge).
		bool worldOpened = CurrentLevelNo == 5 && currentWorld == UnlockWorldLevel.UnlockWorlds && currentWorld < TotalWorlds && GettingPlayerBestScore ().score <= worldsList [currentWorld].Levels [4].LevelTimeUpperLimit;
		if (worldOpened)
			SetUnlockWorlds (currentWorld + 1, 1);
		// The user keeps the counts too: the next start and the server read them from there.
		UserState.SharedInstance.Data.totalWords = UnlockWorldLevel.UnlockWorlds;
		UserState.SharedInstance.Data.totalLevels = UnlockWorldLevel.UnlockLevels;
		UserState.SharedInstance.SaveUser ();
		// The congratulation's scene change drops the score post's reply, so the user update that
		// the reply makes is made first.
		if (worldOpened) {
			GameManager.instance.raceManager.UpdateUser ();
			GameManager.instance.RunScene ("WorldSelection", Application.loadedLevelName);
		}
	}

	/// <summary>
	/// Worlds numbered up to the unlocked count are open. With 2 unlocked, worlds 1 and 2 return
	/// true.
	/// </summary>
	public bool IsCurrentWorldIsUnlock{
		get{
			return currentWorld <= UnlockWorldLevel.UnlockWorlds;
		}
	}

	// public Properties
	public List <BikeModel> Bikes{
		get{
			return bikesList;
		}
	}
	public List <StoreItemsModel> characters{
		get{
			return characterList;
		}
	}
	public List <WorldModel> Worlds{
		get{
			return worldsList;
		}
	}
	public int TotalWorlds{
		get{
			return worldsList.Count;
		}
	}
	public int CurrentWorldNo{
		get{
			return currentWorld;
		}
		set{
			currentWorld = value;
		}
	}
	public int CurrentLevelNo{
		get{
			return currentLevel;
		}
		set{
			currentLevel = value;
		}
	}
	/// <summary>
	/// Set from PlayerPrefs in the constructor. The Populate methods update the world and bike
	/// values, while the store value is read only at construction.
	/// </summary>
	public int WorldRevision{
		get{
			return worldRevision;
		}
	}
	public int BikeRevision{
		get{
			return bikeRevision;
		}
	}
	public int StoreRevision{
		get{
			return storeRevision;
		}
	}
	public WorldModel CurrentWorld{
		get{
			// A world number of 0, or one greater than the list count, makes the List indexer
			// throw.
			return worldsList [currentWorld-1];
		}
	}
	public LevelModel CurrentLevel{
		get{
			// Levels is an array, so a level number outside 1..Length throws.
			return CurrentWorld.Levels [currentLevel-1];
		}
	}
	public UnlockWorldsLevelsModel UnlockWorldLevel{ 
		get{
			return unlockWorldsLevels;
		}
	}
	public static WorldsManager SharedInstance{
		get{
			return sharedInstance;
		}
	}

	public void SettingPlayerBestScore(LevelBestScore lbs){
		// The key joins the current world and level ids, so world id 2 and level id 3 give "W2L3".
		// It is stored apart from LevelModel.BestScore.
		PrefsManager.Save<LevelBestScore> ("W"+SharedInstance.CurrentWorld.WorldId + "L"+ SharedInstance.CurrentLevel.LevelId, lbs);
	}

	public LevelBestScore GettingPlayerBestScore(){
		LevelBestScore lbs = PrefsManager.Load<LevelBestScore>( "W"+SharedInstance.CurrentWorld.WorldId + "L"+SharedInstance.CurrentLevel.LevelId);
		// A missing entry is created with default values and saved, so a first read also writes a
		// record.
		if (lbs == null) {
			lbs = new LevelBestScore ();
			SettingPlayerBestScore (lbs);
		}
		return lbs;

	}

}
