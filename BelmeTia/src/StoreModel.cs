/*
 * Parses one store from JSON: its id, active flag, name and revision, then turns each entry of the
 * items array into a StoreItemsModel, in order. An empty items array leaves ItemsList as an empty
 * list; the parameterless constructor leaves it null.
 */
using LitJson;
using System.Collections.Generic;
using System;

[Serializable]
public class StoreModel
{
    public int StoreID;
    public bool IsActive;
    public string StoreName;
    public int StoreRevision;
    public string StoreBtnimageUrl;
    public List<StoreItemsModel> ItemsList;

    #region Constructors

    public StoreModel()
    {
    }
    public StoreModel(JsonData storeData)
    {
        StoreID = (int)storeData["store_id"];
        IsActive = (bool)storeData["active"];
        StoreName = (string)storeData["store_name"];
        StoreRevision = (int)storeData["store_revision"];
        StoreBtnimageUrl= (string)storeData["store_name"];
        ItemsList = new List<StoreItemsModel>();

        JsonData itemsArray = storeData["items"];
        int itemsCount = itemsArray.Count;

        for (int i = 0; i < itemsCount; i++)
        {
            ItemsList.Add(new StoreItemsModel(itemsArray[i]));
        }

    }

    #endregion
}
