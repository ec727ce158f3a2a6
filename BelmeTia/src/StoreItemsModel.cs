/*
 * Holds one store item read from a LitJson object: id, name, active flag, and two asset URLs taken
 * from "and_url" and "meta_url". The empty constructor leaves the defaults.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class StoreItemsModel : EBModel {

	public int ItemId;
	
	public bool IsActive;
	
	public string ItemName;

	public string assetURL;

	public string assetMetaURL;
	
	public StoreItemsModel ()
	{
	}
	
	public StoreItemsModel (JsonData storeItemData)
	{		
		this.ItemId = (int)storeItemData ["id"];
		this.ItemName = (string)storeItemData ["name"];
		this.IsActive = (bool)storeItemData ["active"];
		this.assetURL = (string)storeItemData["and_url"];
		this.assetMetaURL = (string)storeItemData["meta_url"];
	}
}
