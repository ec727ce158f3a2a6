using UnityEngine;

/// <summary>
/// One store button: a bike, a character or an inventory item. Its tk2dUIItem sends OnClick, which
/// hands the button to the store's click for its type.
/// </summary>
public class CustomBikeButton : MonoBehaviour {

	public string buttonType;
	public int ButtonId;
	public Sprite LoadingSprite;

	public void Populate(int id, string buttonName, string type)
	{
		ButtonId = id;
		name = buttonName;
		buttonType = type;
	}

	public void OnClick()
	{
		StoreController store = FindObjectOfType<StoreController>();
		switch (buttonType)
		{
		case "Bike":
			store.BikeButtonClick(this);
			break;
		case "Character":
			store.CharacterButtonClick(this);
			break;
		case "Inventory":
			store.InventoryButtonClick(this);
			break;
		}
	}
}
