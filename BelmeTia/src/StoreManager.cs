/*
 * Keeps the process-wide list of stores and its revision number, both persisted in PlayerPrefs.
 * Init restores the list saved as XML, while PopulateStore merges a server reply into it by
 * StoreID, sorts it, saves it and records the reply's revision. The revision is read from the
 * stored prefs value when the singleton is built.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using LitJson;

public class StoreManager  {

	private int allStoreRevision;
	private List<StoreModel> storeList;
	private List<CharacterModel> characterItemList;
	string store_items_list= "store_items_list";

	#region Setter & Getters


	public static StoreManager SharedInstance
    {
        get
		{
			return StoreManager.sharedInstance;
        }

    }

	public int AllStoreRevision {
		get {
			return this.allStoreRevision;
		}
	}

	public List<StoreModel> StoreList {
		get {
			return this.storeList;
		}
	}

	#endregion

	private StoreManager() {
		storeList = new List<StoreModel>();
		allStoreRevision = PlayerPrefs.GetInt ("all_store_revision", 0);
	}

	private static StoreManager sharedInstance = new StoreManager();
    

    public List<CharacterModel> characterItemsList
    {
        get
        {
            return this.characterItemList;
        }

    }




	public void Init()
	{
	// If nothing has been saved yet, the empty list created by the constructor is kept.
	List<StoreModel> savedStores = PrefsManager.Load<List<StoreModel>>(store_items_list);
	if (savedStores != null) {
		storeList = savedStores;
	}
	}

	public void SaveStore() {
	PrefsManager.Save<List<StoreModel>>(store_items_list, storeList);
	}

	public void PopulateStore(JsonData data) {

		JsonData stores = data ["stores"];
		int count = stores.Count;

		for (int i = 0; i < count; i++) {

			StoreModel storeModel = new StoreModel(stores [i]);
			int storeListCount = storeList.Count;
			bool isFound = false;

			for (int k = 0; k < storeListCount; k ++) {
				StoreModel existingStore = storeList[k];
				// A store whose ID is already in the list replaces the old entry at the same
				// index; otherwise the store is appended below.
				if (existingStore.StoreID == storeModel.StoreID) {
					isFound = true;
					storeList.RemoveAt(k);
					storeList.Insert(k, storeModel);
					break;
				}
			}

			if (!isFound) {
				storeList.Add (storeModel);
			}
			
		}

		
		// Sorting by StoreID makes the saved order independent of the order the server sent the
		// stores in.
		storeList.Sort (
			delegate (StoreModel x, StoreModel y) {
			return x.StoreID.CompareTo (y.StoreID);
		} //End of comparison delegate
		);

		PrefsManager.Save<List<StoreModel>>(store_items_list, storeList);
		allStoreRevision = (int)data ["all_store_revision"];
		PlayerPrefs.SetInt ("all_store_revision", allStoreRevision);

		GameUtills.PrintLog ("PopulateStore Done");
	}
}
