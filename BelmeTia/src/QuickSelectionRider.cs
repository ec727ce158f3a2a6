/*
 * Rider carousel. On Start it lists the first character plus every other character whose assets
 * are downloaded. Showing a rider sets its name, its image and GameManager's current character.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class QuickSelectionRider : QuickSelection
{	
	public tk2dTextMesh riderName;
	public SpriteRenderer riderImage;
	private List<StoreItemsModel> userRiders;
	void Start ()
	{
		userRiders = new List<StoreItemsModel> ();
		// The first character is always offered, without a download check.
		userRiders.Add (WorldsManager.SharedInstance.characters [0]);
		for (int i = 1; i < WorldsManager.SharedInstance.characters.Count; i++) {
			if (MainGameManagers.SharedInstance.IsCharacterAssetDownloaded (WorldsManager.SharedInstance.characters [i].ItemId)) {
				userRiders.Add (WorldsManager.SharedInstance.characters [i]);
			}
		}	
		if (userRiders.Count > 0) {
			Init (userRiders);
			// Start shows the first rider through PopulateRider, not OnSelection.
			PopulateRider (userRiders [0]);
		}
	}

	public override void OnSelection (EBModel selectedObject)
	{
		base.OnSelection (selectedObject);
		PopulateRider ((StoreItemsModel)selectedObject);
	}

	private void PopulateRider (StoreItemsModel characterModel)
	{
		riderName.text = characterModel.ItemName.Trim ().ToUpper ();
		GameManager.instance.currentcharacter = characterModel;
		// Riders without a meta url use a built-in image from Resources/CharImages by untrimmed
		// name; others download the bundle with ItemId as the cache version.
		if (characterModel.assetMetaURL == string.Empty) {
			Texture2D texture = Resources.Load<Texture2D>("CharImages/" + characterModel.ItemName);
			riderImage.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);
		} else {
			StartCoroutine (GetDownloadedImage (characterModel.ItemId, characterModel.assetMetaURL, riderImage));
		}
	}
}
