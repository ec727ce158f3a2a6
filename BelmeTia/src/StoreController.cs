/*
 * Runs a store screen with three tabs: bikes, characters and consumable items (gas tank, shield,
 * NOS). Each tab builder makes a row of buttons from worldBPrefb and selects the first one through
 * its click handler, which sets the current index and shows that entry's model, prices and action
 * buttons. Consumables are credited at once, and coins are then drained step by step by
 * MakeFlashText, which saves the user at the end. Bike purchase and sale post JSON through
 * NetworkHandler, and the answer comes back through the overridden network callbacks, told apart
 * by tag. The shared isItemBuy flag blocks a second purchase until the previous one settles, and
 * calledOnce blocks the Escape key while a download runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using LitJson;
using System.Text;
using Constants;

/// <summary>
/// Overrides the download and network callbacks of BelmeTia.CallBackDelegate, so it can pass itself
/// as the receiver to NetworkHandler and DownloadHandler.
/// </summary>
public class StoreController : BelmeTia.CallBackDelegate
{

	/// <summary>
	/// Swipe scroller for the button row; each tab builder disables it, hands it the new panel as
	/// parentObj, then enables it again.
	/// </summary>
	public swipeObjects customSwipeScript;
	public SwipeManager SwipemanagerScript;
	public GameObject MainInventryDialogBox;
	public tk2dUITiledProgressBar SliderSpeed;
	public tk2dUITiledProgressBar SliderBoost;
	public tk2dUITiledProgressBar SliderHandling;
	public tk2dUITiledProgressBar SliderAcceleration;
	public GameObject BikesTab;

	public GameObject InventryTab;

	public GameObject CharactersTab;
	
	public GameObject downloadingCoolider;

	/// <summary>
	/// Action buttons addressed by fixed index; the tab, item and ownership logic below shows and
	/// hides them by those indices.
	/// </summary>
	public GameObject[] Buttons;

	/// <summary>
	/// Shared by GetDownloadedBike and GetDownloadedCharacter, and polled by DownloadingProgress.
	/// </summary>
	private WWW www;

	public tk2dUIProgressBar progressBar;

	public tk2dTextMesh percentageText;

	/// <summary>
	/// True while a bike or character download is running; Update ignores Escape while it is set,
	/// and the download callbacks clear it.
	/// </summary>
	public bool calledOnce = false;
	public GameObject[] BikeSlots;
	
	public GameObject[] UserSlots;

	/// <summary>
	/// Holds the handler of the most recent download; each start replaces it.
	/// </summary>
	EBDownloads.DownloadHandler downloadHandler;

	/// <summary>
	/// Bike count taken in Start; NextBike compares the 1-based currentBikeNo against it to hide
	/// the forward button at the last bike.
	/// </summary>
	private int totalBikes;

	private List<BikeModel> bikes;

	/// <summary>
	/// 1-based position in bikes; PopulateGarage reads bikes[currentBikeNo - 1], so 1 means the
	/// first bike.
	/// </summary>
	private int currentBikeNo;

	private BikeModel currentBike;

	/// <summary>
	/// 1-based position in characters, starting at 1 so the first character is shown when the tab
	/// first opens.
	/// </summary>
	private int currentCharNo = 1;

	/// <summary>
	/// Replaced for every request; tag 1 is a bike purchase and tag 2 a bike sale, and
	/// NetworkCallSuccess and NetworkCallFailure branch on that tag.
	/// </summary>
	private BelmeTia.NetworkHandler networkhandler;
	
	private List<StoreItemsModel> characters;

	private StoreItemsModel currentCharacter;

	private int totalCharacters;

	private int characterId;

	private string characterAddress;

	private string characterName;
	
	// for current character displayed
	public GameObject dummyBikeGameObject;

	/// <summary>
	/// Whatever 3D object is on display: a bike, a character, an inventory item or the dummy
	/// placeholder. Each view change hides it before another object takes its place.
	/// </summary>
	public GameObject currentBikeGameObject;

	private AssetBundle garageBikeAsset;

	private Dictionary<string,SpriteRenderer> bikesImages = new Dictionary<string, SpriteRenderer>(); 

	/// <summary>
	/// Bikes already instantiated, keyed by bike Id, so a later visit reuses the object and does
	/// not load it again.
	/// </summary>
	private Dictionary<string,GameObject> bikesObjects = new Dictionary<string, GameObject>(); 
	
	/// <summary>
	/// Characters already instantiated, keyed by ItemId; filled both synchronously and by
	/// GetDownloadedCharacter.
	/// </summary>
	private Dictionary<int,GameObject> characterObjects = new Dictionary<int, GameObject>(); 
	
	/// <summary>
	/// Inventory models keyed by item number 1 to 3, so each prefab is instantiated once and then
	/// only re-shown.
	/// </summary>
	private Dictionary<int,GameObject> InventoryObjects = new Dictionary<int, GameObject>(); 
	
	private Dictionary<int ,string> characterNames = new Dictionary<int ,string>(); 

	public int sheildCounter = 0;

	public GameObject worldPanel;

	public GameObject worldBPrefb;

	public tk2dTextMesh bikeName;

	public tk2dTextMesh totalCoins;

	public tk2dTextMesh bikePrice;

	public tk2dTextMesh BuybundlePrice;

	public tk2dTextMesh bikeSalePrice;

	public tk2dTextMesh TotalRemaining;

	public tk2dTextMesh bikeSpaceTxt;

	/// <summary>
	/// The highlighted button. Click handlers shrink it back to 0.9 scale and restore the
	/// unselected sprite before switching, so it must be set before the first click.
	/// </summary>
	private GameObject selectedButton;

	public Sprite bikeButtonUnselected;

	public Sprite bikeButtonSelected;

	/// <summary>
	/// Set true when a real model is on display and false when the dummy placeholder is shown.
	/// </summary>
	private bool rotatingObj;

	public GameObject bikePanel;

	public GameObject characterPanel;

	public GameObject inventoryPanel;

	/// <summary>
	/// The button panel of the open tab; the next tab builder destroys it before making its own.
	/// </summary>
	private GameObject currentPanel;

	public GameObject bikeDescription;

	/// <summary>
	/// 1 is the gas tank, 2 the shield and 3 NOS, as InstantiateInventoryinStore and the buy
	/// methods switch on it.
	/// </summary>
	private int currentInventoryNumber = 1;

	/// <summary>
	/// Purchase lock. Cleared by a buy method before it starts the coin drain, and set again at the
	/// end of MakeFlashText or when a purchase request fails.
	/// </summary>
	private bool isItemBuy = true;

	// Use this for initialization
	void Start () 
	{
		// All tabs are hidden first, because PopulateBikeButtonsPanel returns early when BikesTab
		// is already active.
		BikesTab.SetActive (false);
		InventryTab.SetActive (false);
		CharactersTab.SetActive (false);
		isItemBuy = true;
		totalCoins.text = "" + UserState.SharedInstance.Data.Coins;

		// Catalogues are shared with WorldsManager, not copied. With no bikes, currentBikeNo stays
		// 0 and the bike panel loop below builds no buttons.
		bikes = WorldsManager.SharedInstance.Bikes;
		characters = WorldsManager.SharedInstance.characters;
		if (bikes.Count > 0) 
		{
			currentBikeNo = 1;
			totalBikes = bikes.Count;
		}
		// Opens on the bikes tab by default.
		PopulateBikeButtonsPanel();

	}

	private void Update()
	{
		// The back key is only handled on Android and in the Windows editor.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
		{
			// Escape is ignored while a download is in progress, so the scene is not left
			// mid-download.
			if(Input.GetKeyDown(KeyCode.Escape) && !calledOnce)
			{
				Application.LoadLevel("MainMenu");
			}
		}

	}

	// to show next bike info
	public void NextBike()
	{
		// Hides the current model before PopulateGarage reads the new index. The bounds come only
		// from hiding the forward button at the end; for example, with totalBikes 3, going from 2
		// to 3 hides Buttons[1].
		currentBikeGameObject.SetActive(false);
		currentBikeNo++;
		PopulateGarage();
		if(currentBikeNo >= totalBikes)
		{
			Buttons[1].SetActive(false);
		}
		Buttons[0].SetActive(true);
	}

	// to show previous bike info
	public void PrevBike()
	{
		// Mirror of NextBike: at bike 1 the back button is hidden and the forward button is shown
		// again.
		currentBikeGameObject.SetActive(false);
		currentBikeNo--;
		PopulateGarage();
		if(currentBikeNo <= 1)
		{
			Buttons[0].SetActive(false);
		}
		Buttons[1].SetActive(true);
	}

	private bool IsUserBike()
	{
		// The local list shadows the catalogue field of the same name and holds the bikes the user
		// owns.
		List<UserBikeModel> bikes = UserState.SharedInstance.Data.Bikes;
		for(int i = 0, length = bikes.Count; i < length ; i ++)
		{
			UserBikeModel userBike = bikes[i];
			// Matches by Id. As a side effect it makes the matched owned bike the selected one,
			// which StartRace later reads; on no match SelectedBike is left unchanged.
			if(currentBike.Id == userBike.Id)
			{
				UserState.SharedInstance.SelectedBike  = userBike;
				return true;
			}
		}

		return false;
	}

	// populate all bikes
	private void PopulateGarage()
	{
		// Clears the inventory-only controls left over from the inventory tab.
		Buttons [6].SetActive (false);
		Buttons [12].SetActive (false);
		TotalRemaining.gameObject.SetActive (false);
		
		// Converts the 1-based currentBikeNo to a list index; 0 or a value above the count would
		// go out of range.
		currentBike = bikes[currentBikeNo - 1 ];

		bikeName.text = currentBike.Name.Trim().ToUpper();

		bikePrice.GetComponent<MeshRenderer>().enabled = true;
		bikeSalePrice.GetComponent<MeshRenderer>().enabled = true;
		bikePrice.text = "BUY PRICE : " + currentBike.BikePriceCoins;
		bikeSalePrice.text = "SELL PRICE : " + currentBike.BikeSellPrice;
	
		// check bike owned
		if (IsUserBike ()) {
			Buttons [2].SetActive (false);
			Buttons [5].SetActive (true);
		} else {
			Buttons [2].SetActive (true);
			Buttons [5].SetActive (false);
		}

		// Buttons[4] appears only for a bike that is not yet downloaded and has an Android URL.
		if(MainGameManagers.SharedInstance.IsBikeDownloaded(currentBike.Id)||currentBike.UrlAnd == string.Empty)
		{
			Buttons [4].SetActive (false);
		}
		else
		{
			Buttons [4].SetActive (true);
		}

		// Applied after the ownership and download checks so it overrides them: the bike with Id
		// "1" shows no price and neither Buttons[2], Buttons[4] nor Buttons[5].
		if(currentBike.Id == "1")
		{
			Buttons [2].SetActive (false);
			Buttons [4].SetActive (false);
			Buttons [5].SetActive (false);
			bikePrice.GetComponent<MeshRenderer>().enabled = false;
			bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
		}

		// Each stat bar shows Min over Max scaled to 10, and the float cast avoids integer
		// division. For example, SpeedMin 7 and SpeedMax 10 give 7.0, floored to 7 ticks. The Max
		// fields are taken to be nonzero.
		float speedValue = (float)currentBike.SpeedMin / currentBike.SpeedMax * 10f;
		float boostValue = (float)currentBike.BoostTimeMin / currentBike.BoostTimeMax * 10f;
		float handlingValue = (float)currentBike.SwitchSpeedMin / currentBike.SwitchSpeedMax * 10f;
		float accelerationValue = (float)currentBike.AccelerationMin / currentBike.AccelerationMax * 10f;
		// The four coroutines run side by side, each ticking once every 0.05 seconds.
		StartCoroutine(SetSlider(SliderSpeed, Mathf.FloorToInt(speedValue)));
		StartCoroutine(SetSlider(SliderBoost, Mathf.FloorToInt(boostValue)));
		StartCoroutine(SetSlider(SliderHandling, Mathf.FloorToInt(handlingValue)));
		StartCoroutine(SetSlider(SliderAcceleration, Mathf.FloorToInt(accelerationValue)));
	}

	// fill a stat slider step by step
	public IEnumerator SetSlider(tk2dUITiledProgressBar slider, int value)
	{
		// Resets the bar to 0, then adds 1 every 0.05 seconds until it reaches value. A value of 7
		// takes about 0.35 seconds, and a value of 0 or less leaves the bar empty.
		slider.Value = 0;
		while(slider.Value < value)
		{
			slider.Value++;
			yield return new WaitForSeconds(0.05f);
		}
	}

	// populate all characters
	private void PopulateChar()
	{
		// Null check, because this can run before any model has been created.
		if (currentBikeGameObject != null)
		{
			currentBikeGameObject.SetActive(false);
		}

		int characterIndex = currentCharNo - 1;
		// 1-based currentCharNo to list index, the same convention as bikes.
		currentCharacter = characters [currentCharNo - 1];
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log("current character number is "+characterIndex);
		}
		
		bikeName.text = currentCharacter.ItemName.Trim().ToUpper();

		// Characters have no prices, so both price labels are hidden.
		bikePrice.GetComponent<MeshRenderer>().enabled = false;
		bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log("current character id is "+currentCharacter.ItemId);
		}
		// Buttons[7] appears only for a character whose asset is not downloaded and that has a
		// URL.
		if(MainGameManagers.SharedInstance.IsCharacterAssetDownloaded (currentCharacter.ItemId)||currentCharacter.assetURL == string.Empty)
		{	
			Buttons[7].SetActive(false);
		}
		else
		{
			Buttons[7].SetActive(true);
		}
		
		
		// Hides the bike and inventory controls so only the character view remains.
		Buttons [5].SetActive (false);
		Buttons [4].SetActive (false);
		Buttons [2].SetActive (false);
		Buttons [6].SetActive (false);
		Buttons [12].SetActive (false);
		TotalRemaining.gameObject.SetActive (false);
		// Shows the model last, after the label and buttons are set.
		InstantiateCharacterinStore (currentCharacter.ItemId, currentCharacter.assetURL, currentCharacter.ItemName);
	}

	// not in used
	private void ResetGarage()
	{
	}

	// show panel for online shoping button
	 void OnlineShopingBtn() 
	{
		// Closes the dialog, hands over to MainGameManagers' online shop and stops SwipeManager
		// input.
		MainInventryDialogBox.SetActive (false);
		MainGameManagers.SharedInstance.OnlineShoping ();
		SwipemanagerScript.enabled=false;
	}


	// sell bike api call
	void SellBike()
	{
		// Selling needs a signed-in user, judged by a non-empty UserId.
		if (UserState.SharedInstance.Data.UserId != string.Empty) {
			// Writes {"user_id": ..., "bike_id": ...} as text, then parses it into JsonData, the
			// type PostDataToServer takes.
			StringBuilder builder = new StringBuilder ();
			JsonWriter jw = new JsonWriter (builder);
			jw.WriteObjectStart ();
			
			jw.WritePropertyName ("user_id"); 
			jw.Write (UserState.SharedInstance.Data.UserId);
			
			jw.WritePropertyName ("bike_id"); 
			jw.Write (currentBike.Id);
			
			jw.WriteObjectEnd ();
			
			JsonData data = JsonMapper.ToObject (builder.ToString ());
			// Tag 2 routes the reply to the sell branch of NetworkCallSuccess. Nothing changes
			// locally until that reply arrives.
			networkhandler=new BelmeTia.NetworkHandler(2,"https://game-backend.example/bike/sell",this);
			networkhandler.PostDataToServer(data);
		}
		else {
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
		}	
	}


	// bike purchase api call
	void  PurchaseBike()
	{
		// Acts only when the selected button's type is "Bike"; any other type leaves the switch
		// without doing anything.
		string buttonType = selectedButton.GetComponent<CustomBikeButton>().buttonType;
		switch (buttonType) 
		{
			
		case "Bike" :


				if(UserState.SharedInstance.Data.UserId != string.Empty)
				{

					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("Total User COUNT IS < < :"+UserState.SharedInstance.Data.Bikes.Count);
					}

					// Refuses when owned bikes already fill the space. For example, space 3 with 3
					// bikes owned shows the no-space popup.
					if(UserState.SharedInstance.Data.BikesSpace <= UserState.SharedInstance.Data.Bikes.Count)  //willl check here for no of bikes the user owned : its okay
					{
						MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have bike Space".ToUpper(), string.Empty);
						return;
					}

					// Coins are only checked here; they are deducted after the server confirms, in
					// NetworkCallSuccess.
					if(UserState.SharedInstance.Data.Coins < currentBike.BikePriceCoins)
					{
						MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
						return;
					}
	
					// Blocks a second request while one is pending or its coin drain is running.
					if(isItemBuy)
					{
	
					isItemBuy = false;

						// The revision number is raised before the request is sent and is not
						// rolled back on failure.
						UserState.SharedInstance.Data.UserRevision ++;
							if(MainGameManagers.IsLogEnabled)
							{
								Debug.Log("Total User COUNT IS >>>>>>>>:"+UserState.SharedInstance.Data.Bikes.Count);
							}
	
					StringBuilder builder = new StringBuilder ();
					JsonWriter jw = new JsonWriter (builder);
					jw.WriteObjectStart ();
					
					jw.WritePropertyName ("user_id"); 
					jw.Write (UserState.SharedInstance.Data.UserId);
		
					jw.WritePropertyName ("bike_id"); 
					jw.Write (currentBike.Id);

					jw.WriteObjectEnd ();

					JsonData data = JsonMapper.ToObject (builder.ToString ());
					// Tag 1 routes the reply to the purchase branch of NetworkCallSuccess and
					// NetworkCallFailure.
					networkhandler = new BelmeTia.NetworkHandler (1, "https://game-backend.example/bike/purchase", this);
					networkhandler.PostDataToServer (data);

							// Achievement progress is recorded when the request is sent, not when
							// the server confirms it.
							AchievmentsManager.SharedInstance.UpdateUserAchievement ("Buy Bikes");

							// PlayerPrefs stores the next bike-count threshold, 1 by default. The
							// count read here is from before the new bike is added. For example,
							// with threshold 1 and 1 owned bike, the achievement is updated and
							// the stored threshold becomes 2.
							int heldBikesTarget = PlayerPrefs.GetInt("Hold Maximum Bikes in Garage",1);
							
							if(UserState.SharedInstance.Data.Bikes.Count >= heldBikesTarget ){
								
							heldBikesTarget ++;
							AchievmentsManager.SharedInstance.UpdateUserAchievement ("Hold Maximum Bikes in Garage");
							PlayerPrefs.SetInt("Hold Maximum Bikes in Garage", heldBikesTarget);
						}
						
						string eventName = "BikePurchase";
						Dictionary<string,object> eventData = new Dictionary<string,object>();
						eventData.Add ("Bike_name ",currentBike.Name);
						UnityAnalytics.CustomEvent(eventName, eventData);
					}
				}
				else {
					MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
					return;
					}

			break;
		}
	}


	// for inventry purchase
	 void BuyInventory ()
	{
		// Buys one unit of the shown consumable: 10 coins for fuel, 15 for a shield and 25 for
		// NOS, the same figures InstantiateInventoryinStore shows as BUY PRICE. Any other item
		// number does nothing.
		if (UserState.SharedInstance.Data.UserId != string.Empty) 
		{
			if(MainGameManagers.IsLogEnabled)
			{
				Debug.Log("currentInventoryNumber:"+currentInventoryNumber);
			}
			switch (currentInventoryNumber) 
			{
				
				case 1 :
				if(UserState.SharedInstance.Data.Coins < 10)
				{
					MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
					return;
				}
				if (isItemBuy) 
					{
						isItemBuy = false;
					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("Fuel:"+UserState.SharedInstance.Data.Fuel);
					}
						// The item is credited at once; the coins go down gradually through
						// MakeFlashText.
						UserState.SharedInstance.Data.Fuel ++ ;
			
						TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Fuel.ToString ();
						// The total is drawn red when it is zero and white otherwise.
						if(UserState.SharedInstance.Data.Fuel == 0)
						{
							TotalRemaining.color = Color.red;
						}
						else
						{
							TotalRemaining.color = Color.white;
						}

					// The target balance is computed from the current coins, and MakeFlashText
					// counts down from the current value to it. For example, 100 coins becomes 90.
					int remainingCoins = UserState.SharedInstance.Data.Coins - 10;
					StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
				}
			
			break;
			
			case 2 :

				if(UserState.SharedInstance.Data.Coins < 15)
				{
					MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
					return;
				}

				if (isItemBuy) 
				{
					isItemBuy = false;
					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("Shield:"+UserState.SharedInstance.Data.Shields);
					}
					UserState.SharedInstance.Data.Shields ++ ;
					TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Shields.ToString ();

					if(UserState.SharedInstance.Data.Shields == 0)
					{
						TotalRemaining.color = Color.red;
					}
					else
					{
						TotalRemaining.color = Color.white;
					}

					int remainingCoins = UserState.SharedInstance.Data.Coins - 15;
					StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
				}
				break;
				
			case 3 :

				if(UserState.SharedInstance.Data.Coins < 25)
				{
					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("NOS cant buyable");
					}
					MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
					
					return;
				}

				if (isItemBuy) 
				{
					isItemBuy = false;
					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("NOS:"+UserState.SharedInstance.Data.Fuel);
					}
					UserState.SharedInstance.Data.Nos ++ ;

					TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Nos.ToString ();

					if(UserState.SharedInstance.Data.Nos == 0)
					{
						TotalRemaining.color = Color.red;
						
					}
					else
					{
						TotalRemaining.color = Color.white;
					}

					int remainingCoins = UserState.SharedInstance.Data.Coins - 25;
					StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
		
				}
				break;
				
			}
			
		}
		else 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
	}

	// used for cash deduction
	IEnumerator MakeFlashText(int RemainingAmount, int TotalAmount)
	{

	// Integer division. While the remaining amount is below the total, the quotient is 0, so the
	// delay is 0 seconds; for example, 90/100/200 gives 0.
	yield return new WaitForSeconds (RemainingAmount/Mathf.Max(TotalAmount, 1)/200);

		// Each pass lowers the balance and starts a new copy of itself until the total reaches the
		// target.
		if (TotalAmount > RemainingAmount) 
		{
			// A gap above 101 drops 101 per step (100 here and 1 below); otherwise 2 per step. For
			// example, 500 toward 300 goes 399, 397, 395 and so on, and 100 toward 90 goes 98, 96,
			// 94, 92, 90.
			if(TotalAmount > (RemainingAmount+101)){
				TotalAmount = TotalAmount - 100;
			}else{
				TotalAmount --;
			}
			TotalAmount --;
			// Clamps, so an odd step never goes below the target.
			if(TotalAmount < RemainingAmount){
				TotalAmount = RemainingAmount;
			}
			// Coins are written at every step, so the balance shown and the stored balance move
			// together.
			UserState.SharedInstance.Data.Coins = TotalAmount;
			totalCoins.text = TotalAmount.ToString();
			totalCoins.text  = "" +UserState.SharedInstance.Data.Coins.ToString();
			StartCoroutine(MakeFlashText(RemainingAmount, TotalAmount));
		}
		else
		{
			// Final step: purchases are unlocked, and the balance, revision, save flag and server
			// user update are persisted in this order.
			isItemBuy = true;
			UserState.SharedInstance.Data.Coins = TotalAmount;
			UserState.SharedInstance.UpdateRevisionNumber();
			UserState.SharedInstance.SaveUser ();
			UserState.SharedInstance.UpdateUserSaveFlag(1);
			MainGameManagers.SharedInstance.UpdateUser();
		}

	}


	// to purchase one fuel item
	 void BuyFuel ()
	{
		// Same flow as the other buy methods but at a fixed 50 coins for one fuel; the
		// TotalRemaining label is not updated here.
		if (UserState.SharedInstance.Data.UserId == string.Empty) 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
		
		if(UserState.SharedInstance.Data.Coins < 50)
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
			return;
		}

		if (isItemBuy) {
						isItemBuy = false;

			UserState.SharedInstance.Data.Fuel ++ ;
						int remainingCoins = UserState.SharedInstance.Data.Coins - 50;
						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
				}
	}

	// to purchase fuel bundle
	 void BuyFuelBundle ()
	{
		// Five fuel for 200 coins, credited at once before the coins are drained.
		if (UserState.SharedInstance.Data.UserId == string.Empty) 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
		
		if(UserState.SharedInstance.Data.Coins < 200)
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
			return;
		}

		if (isItemBuy) {
						isItemBuy = false;
			UserState.SharedInstance.Data.Fuel = UserState.SharedInstance.Data.Fuel + 5;
						int remainingCoins = UserState.SharedInstance.Data.Coins - 200;
						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
				}
	}

	// to purchase one nos
	 void BuyNos()
	{
		// One NOS for 65 coins.
		if (UserState.SharedInstance.Data.UserId == string.Empty) 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
		if(UserState.SharedInstance.Data.Coins < 65)
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
			return;
		}

		if (isItemBuy) {
						isItemBuy = false;
			UserState.SharedInstance.Data.Nos ++ ;
						int remainingCoins = UserState.SharedInstance.Data.Coins - 65;
						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
				}
	}

	// to purchase Nos Bundle
	void BuyNosBundle()
	{
		// Five NOS for 225 coins.
		if (UserState.SharedInstance.Data.UserId == string.Empty) 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
		if(UserState.SharedInstance.Data.Coins < 225)
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
			return;
		}

		if (isItemBuy) {
						isItemBuy = false;
			UserState.SharedInstance.Data.Nos = UserState.SharedInstance.Data.Nos + 5;
						int remainingCoins = UserState.SharedInstance.Data.Coins - 225;
						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
				}
	}

	// to purchase one  shield
	 void BuyShield ()
	{
		// One shield for 55 coins.
		if (UserState.SharedInstance.Data.UserId == string.Empty) 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
		
		if(UserState.SharedInstance.Data.Coins < 55)
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
			return;
		}

		if (isItemBuy) {
						isItemBuy = false;
			UserState.SharedInstance.Data.Shields ++ ;
						int remainingCoins = UserState.SharedInstance.Data.Coins - 55;
						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
				}
	}

	// to purchase shield bundle
	void BuyShieldBundle ()
	{
		// Five shields for 210 coins.
		if (UserState.SharedInstance.Data.UserId == string.Empty) 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
		
		if(UserState.SharedInstance.Data.Coins < 210)
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
			return;
		}
		

		if (isItemBuy) {
						isItemBuy = false;
			UserState.SharedInstance.Data.Shields = UserState.SharedInstance.Data.Shields + 5;
						int remainingCoins = UserState.SharedInstance.Data.Coins - 210;
						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
				}
	}

	// to buy inventory bundle
	 void BuyInventoryBundle ()
	{
		// Five-unit bundles of the shown consumable: 45 coins for fuel, 60 for shields and 100 for
		// NOS, the same figures shown as BUY BUNDLE PRICE.
		if (UserState.SharedInstance.Data.UserId != string.Empty) 
		{
			if(MainGameManagers.IsLogEnabled)
			{
				Debug.Log("currentInventoryNumber:"+currentInventoryNumber);
			}
			switch (currentInventoryNumber) 
			{
				
				case 1 :
					
					if(UserState.SharedInstance.Data.Coins < 45)
					{
						MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
						return;
					}

					if (isItemBuy) 
					{
						isItemBuy = false;
					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("Fuel:"+UserState.SharedInstance.Data.Fuel);
					}
						// Adds five units, then refreshes the total and its colour the same way
						// BuyInventory does.
						UserState.SharedInstance.Data.Fuel = UserState.SharedInstance.Data.Fuel + 5;
					
						TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Fuel.ToString ();
						if(UserState.SharedInstance.Data.Fuel == 0)
						{
							TotalRemaining.color = Color.red;
						}
						else
						{
							TotalRemaining.color = Color.white;
						}
						
						int remainingCoins = UserState.SharedInstance.Data.Coins - 45;
						StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
					
					}
					break;
				
				case 2 :
					
					if(UserState.SharedInstance.Data.Coins < 60)
					{
						MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
						return;
					}
					
					if (isItemBuy) 
					{
						isItemBuy = false;

					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("Shield:"+UserState.SharedInstance.Data.Shields);
					}
						UserState.SharedInstance.Data.Shields = UserState.SharedInstance.Data.Shields + 5;
					
						TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Shields.ToString ();
						
						if(UserState.SharedInstance.Data.Shields == 0)
						{
							TotalRemaining.color = Color.red;
						}
						else
						{
							TotalRemaining.color = Color.white;
						}
						
						int remainingCoins = UserState.SharedInstance.Data.Coins - 60;
						StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
					}
					break;
				
				case 3 :
					
					if(UserState.SharedInstance.Data.Coins < 100)
					{
						MainGameManagers.SharedInstance.ShowInfoPopup("sorry \n you don't have enough coins".ToUpper(), string.Empty);
						
						return;
					}
					
					if (isItemBuy) 
					{
						isItemBuy = false;
					if(MainGameManagers.IsLogEnabled)
					{
						Debug.Log("NOS:"+UserState.SharedInstance.Data.Fuel);
					}
						UserState.SharedInstance.Data.Nos = UserState.SharedInstance.Data.Nos + 5;
					
						TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Nos.ToString ();
						
						if(UserState.SharedInstance.Data.Nos == 0)
						{
							TotalRemaining.color = Color.red;
							
						}
						else
						{
							TotalRemaining.color = Color.white;
						}
						
						int remainingCoins = UserState.SharedInstance.Data.Coins - 100;
						StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
					
					}
					break;
				
			}
			
		}
		else 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
			return;
		}
	}



	// to start the race
	private void StartRace()
	{
		// set selected bike
		GameManager.instance.SetBikeSelection (BIKE_TYPE.Bike2);
		// update bike speed zone
		GameManager.instance.topVelocity = (1.5f * UserState.SharedInstance.SelectedBike.Speed) + 10;
		// Race tuning comes from the selected owned bike's stats. For example, Acceleration 10
		// gives 0.02 × 10 + 1.4 = 1.6.
		GameManager.instance.accel = (0.02f * UserState.SharedInstance.SelectedBike.Acceleration) + 1.4f;
		// SwitchSpeed 5 gives 0.3 × 5 + 3 = 4.5.
		GameManager.instance.steeringSpeed = (0.3f * UserState.SharedInstance.SelectedBike.SwitchSpeed) + 3;
		// BoostTime 10 gives 0.2 × 10 + 2 = 4.
		GameManager.instance.boostTime = (0.2f * UserState.SharedInstance.SelectedBike.BoostTime) + 2;
		
		// Passes the shown bike, which can differ from SelectedBike when the shown one is not
		// owned.
		GameManager.instance.currentBike = currentBike;
		MainGameManagers.SharedInstance.username.gameObject.SetActive(false);

		// A bike with no Android URL is marked offline, meaning it is not loaded from a bundle.
		if(currentBike.UrlAnd != string.Empty)
		{
			GameManager.instance.isBikeoffline = false;
		}
		else
		{
			GameManager.instance.isBikeoffline = true;
		}
		
		// The race always starts in the "W1L1N" scene.
		GameManager.instance.RunScene ("W1L1N");
	}


	// to start bike downloading
	 private void StartDownloadingBike()
	{
		// Locks the back key and shows the progress bar and its cover until a download callback
		// arrives.
		calledOnce = true;
		progressBar.gameObject.SetActive (true);
		downloadingCoolider.SetActive (true);
		// Android and the Windows editor use the Android URL; every other platform uses the iOS
		// one. Tag 1 sends completion to the string-id DownloadSuccess.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) 
		{
			downloadHandler = new EBDownloads.DownloadHandler (currentBike.UrlAnd,currentBike.BikeAssetVersion,this,currentBike.Id,1);
		} else {
			downloadHandler = new EBDownloads.DownloadHandler (currentBike.UrlIos,currentBike.BikeAssetVersion,this,currentBike.Id,1);
				}
		// Progress and the result arrive through DownloadProgress, DownloadSuccess or
		// DownloadFailure.
		downloadHandler.StartDownload ();
		

	}


	// start characater downloading
	// not in used
	 private void StartDownloadingChar()
	{
		calledOnce = true;
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log("Download Character"+characterName);
		}
		progressBar.gameObject.SetActive (true);
		downloadingCoolider.SetActive (true);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) 
		{
			// Tag 2 routes completion to the int-id DownloadSuccess, with a fixed asset version of
			// 1.
			downloadHandler = new EBDownloads.DownloadHandler (currentCharacter.assetURL,1,this,currentCharacter.ItemId,2);
		} 
		downloadHandler.StartDownload ();
	
	
	}

	// to check download progress
	private void DownloadingProgress()
	{
		// Copies the progress of the shared www into the bar while calledOnce is set, and clears
		// the flag once the bar reaches 1.
		if (calledOnce) {
			if (progressBar.Value >= 1) {
				calledOnce = false;
			} else {
		
				progressBar.Value = www.progress;
			}
		}
	
	}


	// when the downloading completed
	private void DownloadCompleted()
	{
		// Hides the progress UI and Buttons[4], marks the bike as downloaded and records an
		// analytics event; reached from DownloadSuccess with tag 1.
		progressBar.gameObject.SetActive (false);
		downloadingCoolider.SetActive (false);
		Buttons [4].SetActive (false);
		MainGameManagers.SharedInstance.SetBikeDownloaded (currentBike.Id);
		
		string eventName = "BikeDownloaded";
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("bike _id",currentBike.Id);
		UnityAnalytics.CustomEvent(eventName,eventData);

		dummyBikeGameObject.SetActive (false);
	}

	// not in used
	private void InstantiateBikeInGarage(string id, string url, string name)
	{
		// Reuses a cached object when there is one; otherwise picks the local prefab, a load from
		// cache, or a placeholder.
		if (!bikesObjects.ContainsKey (id)) 
		{
			if( url == string.Empty)
			{
				// A bike with no URL is built from the "PlayerBike2" resource, with physics and
				// control scripts turned off so it only sits on display.
				currentBikeGameObject = Instantiate(Resources.Load<GameObject>("PlayerBike2")) as GameObject;
				rotatingObj = true;
				currentBikeGameObject.SetActive(true);
				bikesObjects.Add(id,currentBikeGameObject);
				currentBikeGameObject.transform.position = new Vector3(-4f,1.24f,-4.56f);
				PlayerController pc  = currentBikeGameObject.GetComponent<PlayerController>();
				GameObject bike = pc.bike;
				// Kinematic, so physics does not move the display model.
				bike.rigidbody.isKinematic = true;
				bike.GetComponent<SwipeControl>().enabled = false;
				bike.GetComponent<VehicleParent>().enabled = false;
				bike.GetComponent<UserBikeParticles>().enabled = false;
				pc.enabled = false;
				currentBikeGameObject.gameObject.transform.Rotate(Vector3.zero);
				currentBikeGameObject.transform.localScale = new Vector3(1.5f,1.5f,1.5f);

		
			}
			else if (MainGameManagers.SharedInstance.IsBikeDownloaded(id)) 
			{
					// Asynchronous: the bike appears and is added to bikesObjects only when
					// GetDownloadedBike finishes.
					StartCoroutine(GetDownloadedBike(id,url));
				rotatingObj = true;
				dummyBikeGameObject.gameObject.transform.Rotate(Vector3.zero);
				dummyBikeGameObject.SetActive(false);
			}
			else
			{
				
				rotatingObj = false;
				currentBikeGameObject.SetActive(false);
				// Until it is downloaded, the dummy sprite stands in as the display object, with
				// its preview image loaded below.
				currentBikeGameObject = dummyBikeGameObject;
				dummyBikeGameObject.SetActive(true);
				dummyBikeGameObject.transform.eulerAngles = Vector3.zero;
				currentBikeGameObject.gameObject.transform.Rotate(Vector3.zero);
				dummyBikeGameObject.gameObject.transform.Rotate(Vector3.zero);
				currentBikeGameObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				currentBikeGameObject.transform.position = new Vector3(-4f,1.24f,-4.56f);
				// int.Parse of the Id is used as the cache version; a non-numeric Id throws a
				// FormatException.
				StartCoroutine(GetbuttonUI(currentBike.BikeMetaAssestsUrlAnd,int.Parse(currentBike.Id),currentBikeGameObject.GetComponent<SpriteRenderer>()));
				currentBikeGameObject.gameObject.transform.Rotate(Vector3.zero);
			}

		} 
		else 
		{
			// Cached bike: it is only moved back into place and shown.
			currentBikeGameObject = bikesObjects [id];
			rotatingObj = true;
			currentBikeGameObject.transform.position = new Vector3(-4f,1.24f,-4.56f);
			currentBikeGameObject.SetActive(true);
			dummyBikeGameObject.SetActive(false);
		}
	}




	// go to menu function
	 public void BackButtonHandler()
	{
		// Unlike Update, this goes through GameManager's scene loader.
		GameManager.instance.RunScene ("MainMenu");
	}

	// main inventry panel
	public void GoToMainPanel()
	{
		// Opens the dialog and stops swiping behind it.
		customSwipeScript.enabled = false;
		MainInventryDialogBox.SetActive (true);
	}
	

	// to get the downloaded bike from cache
	private IEnumerator GetDownloadedBike(string id, string url)
	{
		// Waits until Unity's cache system is ready before requesting the bundle.
		while (!Caching.ready)
			yield return null;
		
		// The version argument lets a cached copy with the same BikeAssetVersion be reused without
		// downloading again.
		using (www = WWW.LoadFromCacheOrDownload (url, currentBike.BikeAssetVersion))
		{
			yield return www;
			// On error the coroutine throws and stops, so nothing is instantiated or cached.
			if (www.error != null)
				throw new System.Exception("WWW download had an error:" + www.error);
			// The bundle is also stored on GameManager for the race.
			GameManager.instance.bikeAsset = www.assetBundle;
			garageBikeAsset = www.assetBundle;
			
				currentBikeGameObject = Instantiate(garageBikeAsset.mainAsset) as GameObject;
				bikesObjects.Add(id,currentBikeGameObject);
				currentBikeGameObject.transform.position = new Vector3(-4f,1.24f,-4.56f);
				// Turns off physics, particles, input and the controller so the model only sits on
				// display.
				Rigidbody rb = currentBikeGameObject.GetComponentInChildren<Rigidbody>();
				rb.isKinematic = true;
				currentBikeGameObject.GetComponentInChildren<VehicleParent>().enabled = false;
				currentBikeGameObject.GetComponentInChildren<UserBikeParticles>().enabled = false;
				currentBikeGameObject.GetComponentInChildren<SwipeControl>().enabled = false;
				currentBikeGameObject.GetComponent<PlayerController>().enabled = false;
				// GameObject.Find returns null when no active object has that name, so the scene
				// must contain an active PathPointerController here.
				GameObject.Find("PathPointerController").SetActive(false);	
				currentBikeGameObject.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				// Unload(false) frees the bundle while keeping the objects already instantiated
				// from it.
				www.assetBundle.Unload(false);
				
				// disable emitters and sound booster
				GameObject.Find("engine").SetActive (false);
				GameObject.Find("engineidleopen").SetActive (false);
				GameObject.Find("engineidle").SetActive (false);
				GameObject.Find("engineopen").SetActive (false);
		}

	}


	// to populate bike buttons

	private void PopulateBikeButtonsPanel()
	{
		// Does not rebuild when the bikes tab is already open.
		if(BikesTab.activeSelf == true)
			return;
		
		bikeName.gameObject.SetActive (true);
		MainInventryDialogBox.SetActive (false);
		BikesTab.SetActive (true);
		CharactersTab.SetActive (false);
		InventryTab.SetActive (false);
		customSwipeScript.enabled = false;

		Destroy (currentPanel);
		// Buttons sit 6 units apart from x = 0, so three bikes go at 0, 6 and 12.
		float xPosition = 0f;
		GameObject newPanel = Instantiate (bikePanel) as GameObject;
		currentPanel = newPanel;
		for (int i = 0; i < bikes.Count; i ++) 
		{
			GameObject newButton = Instantiate (worldBPrefb) as GameObject;
			newButton.transform.parent = newPanel.transform;
			Vector3 oldPos = newButton.transform.position;
			newButton.transform.localScale = new Vector3(0.9f,0.9f,1f);
			newButton.transform.localPosition = new Vector3(xPosition,oldPos.y,oldPos.z);
			CustomBikeButton buttonScript = newButton.GetComponent<CustomBikeButton> ();
			// The button id is i + 1, matching the 1-based currentBikeNo that BikeButtonClick
			// copies from it.
			buttonScript.Populate (i + 1, bikes[i].Name, "Bike");
			// Preview images are fetched only for bikes other than Id "1" that have both platform
			// URLs. A spinner shows until GetbuttonUI replaces it.
			if( bikes[i].Id != "1" && bikes[i].UrlAnd != null && bikes[i].UrlIos != null)
			{
				SpriteRenderer bikeImage  = newButton.transform.GetChild(0).transform.gameObject.GetComponent<SpriteRenderer>();
					bikeImage.sprite = buttonScript.LoadingSprite;
				bikeImage.gameObject.AddComponent<Spin>().speed = 300;
					StartCoroutine(GetbuttonUI(bikes[i].BikeMetaAssestsUrlAnd,int.Parse(bikes[i].Id),bikeImage));
			}
			
			// selectedButton is assigned first, because BikeButtonClick resets the previous
			// selection and so needs a non-null one.
			if (i == 0) {
				selectedButton = newButton;
				selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonSelected;
					newButton.transform.localScale = new Vector3(1.1f,1.1f,1f);

				BikeButtonClick(buttonScript);
			}
			
			newButton.SetActive (true);
			
			
			xPosition = xPosition + 6.0f;
		}

		// The swipe scroller is reattached only after every button exists.
		customSwipeScript.parentObj = currentPanel;
		customSwipeScript.enabled = true;
		Buttons [6].SetActive (false);
		Buttons [12].SetActive (false);
		TotalRemaining.gameObject.SetActive (false);
		bikeSpaceTxt.gameObject.SetActive (true);
		// Shows owned over available, for example "BIKE SPACE :2/3".
		bikeSpaceTxt.text="BIKE SPACE :"+UserState.SharedInstance.Data.Bikes.Count +"/"+UserState.SharedInstance.Data.BikesSpace;
	}

	public int TotalCharactersOffline;

	// to load the png image for buttons	all 
	 private IEnumerator GetbuttonUI(string url, int revison,SpriteRenderer BtnSprite)
	{
		// revison is the cache version, so a changed number makes Unity download the image again.
		WWW www = WWW.LoadFromCacheOrDownload (url, revison);
		yield return www;
		// On error the bundle is released and the sprite, along with any spinner, is left as it
		// was.
		if(!string.IsNullOrEmpty(www.error)) {
			if(MainGameManagers.IsLogEnabled)
			{
				Debug.Log(www.error);
			}
			www.Dispose ();
			yield break;
			
		}

		AssetBundle myLoadedAssetBundle = www.assetBundle;
		// The main asset's name is used to load a Sprite of the same name from the bundle.
		UnityEngine.Object asset = myLoadedAssetBundle.mainAsset;

		// Stops the loading spinner and straightens the image.
		if(BtnSprite.gameObject.GetComponent<Spin>()!= null)
		{
			BtnSprite.gameObject.GetComponent<Spin>().speed = 0;
			BtnSprite.gameObject.transform.rotation = Quaternion.Euler(0,0,0);
		}
		
		BtnSprite.sprite = www.assetBundle.Load (asset.name +"", typeof(Sprite)) as Sprite; 
		// Unload(false) keeps the sprite that was just loaded.
		myLoadedAssetBundle.Unload(false);
		www.Dispose ();
	}


	// to populate command charcaters buttons
	 public void PopulateCharacterButtonsPanel()
	{
		// Does not rebuild when the characters tab is already open.
		if(CharactersTab.activeSelf == true)
			return;
		CharactersTab.SetActive (true);
		bikeName.gameObject.SetActive (true);
		BikesTab.SetActive (false);
		InventryTab.SetActive (false);
		MainInventryDialogBox.SetActive (false);
		customSwipeScript.enabled = false;
	
		Destroy (currentPanel);
		// Shows the character at currentCharNo, which carries over from the last visit, before the
		// buttons are built.
		PopulateChar ();
		int total = characters.Count;
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log("int total = "+total);
		}
		float xPosition = 0f;
		GameObject newPanel = Instantiate (characterPanel) as GameObject;
		currentPanel = newPanel;
		for (int i = 0; i < total; i ++)
		{
			GameObject newButton = Instantiate (worldBPrefb) as GameObject;
			newButton.transform.parent = newPanel.transform;
			Vector3 oldPos = newButton.transform.position;
			newButton.transform.localScale = new Vector3(0.9f,0.9f,1f);
			newButton.transform.localPosition = new Vector3(xPosition,oldPos.y,oldPos.z);
			CustomBikeButton buttonScript = newButton.GetComponent<CustomBikeButton> ();
			buttonScript.Populate (i + 1, characters[i].ItemName, "Character");
			// Populate runs a second time for the same button, this time with "Character" plus the
			// 1-based number as the name.
			buttonScript.Populate (i + 1, "Character"+(i+1), "Character");
			// Previews are fetched for characters other than ItemId 1 that have a URL, using
			// ItemId as the cache version.
			if( characters[i].ItemId != 1 && characters[i].assetURL != null )
			{
				SpriteRenderer characterImage  = newButton.transform.GetChild(0).transform.gameObject.GetComponent<SpriteRenderer>();
				StartCoroutine(GetbuttonUI(characters[i].assetMetaURL,characters[i].ItemId,characterImage));
			}
			
			// Preselects the first button, which sets currentCharNo to 1 and calls PopulateChar
			// again.
			if (i == 0) {
				selectedButton = newButton;
				selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonSelected;
					newButton.transform.localScale = new Vector3(1.1f,1.1f,1f);
				CharacterButtonClick(buttonScript);
			}
			
			newButton.SetActive (true);
			
			xPosition = xPosition + 6.0f;
		}
		
		customSwipeScript.parentObj = currentPanel;
		customSwipeScript.enabled = true;
		// Bike space only matters on the bikes tab.
		bikeSpaceTxt.gameObject.SetActive (false);

	}





	// for inventry tab
	 public void EnableInventoryTab()
	{
		// Only switches the tab; the item buttons are built by PopulateInventoryButtonsPanel.
		if(InventryTab.activeSelf == true)
			return;
		customSwipeScript.enabled = false;
		bikeName.gameObject.SetActive (false);
		BikesTab.SetActive (false);
		InventryTab.SetActive (true);
		CharactersTab.SetActive (false);
		MainInventryDialogBox.SetActive (false);
	}
	
	// to populate inventry/store bikes
	 public void PopulateInventoryButtonsPanel()
	{
		// Has no open-tab guard, so every call rebuilds the panel.
		MainInventryDialogBox.SetActive (false);
		
		bikePrice.GetComponent<MeshRenderer>().enabled = true;
		bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
		Destroy (currentPanel);
	
		// Three fixed buttons 2 units apart: x = -12, -10 and -8.
		float xPosition = -12;
		TotalRemaining.gameObject.SetActive (true);
		TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Fuel.ToString ();
		GameObject newPanel = Instantiate (inventoryPanel) as GameObject;
		currentPanel = newPanel;
		for (int i = 0; i < 3; i ++) 
		{
			GameObject newButton = Instantiate (worldBPrefb) as GameObject;
			newButton.transform.parent = newPanel.transform;
			
			// Parents the panel under worldPanel; repeating this on each pass gives the same
			// result.
			newPanel.transform.parent = worldPanel.transform;
			Vector3 oldPos = newButton.transform.position;
			newButton.transform.localScale = new Vector3(0.9f,0.9f,1f);
			newButton.transform.localPosition = new Vector3(xPosition,oldPos.y,oldPos.z);
			CustomBikeButton buttonScript = newButton.GetComponent<CustomBikeButton> ();
			// The button id 1 to 3 becomes currentInventoryNumber when the button is clicked.
			buttonScript.Populate (i + 1, "Inventory" + (i+1), "Inventory");
			if (i == 0) {
				selectedButton = newButton;
				selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonSelected;
							newButton.transform.localScale = new Vector3(1.1f,1.1f,1f);
				// InventoryButtonClick hides currentBikeGameObject without a null check, so a
				// display object must already exist.
				InventoryButtonClick(buttonScript);
			}
			
			newButton.SetActive (true);
			
			xPosition = xPosition + 2.0f;

		}
		// Shows the inventory purchase controls and hides the bike and character ones.
		rotatingObj = true;
		Buttons [7].SetActive (false);
		Buttons [6].SetActive (true);
		Buttons [12].SetActive (true);
		Buttons [2].SetActive (false);
		Buttons [5].SetActive (false);
		bikeSpaceTxt.gameObject.SetActive (false);
	}


	
	// for bike buttons

	 public void BikeButtonClick(CustomBikeButton buttonScript)
	{
		// Buttons[7] belongs to characters, so it is hidden on every bike selection.
		Buttons [7].SetActive (false);
		if (currentBikeGameObject != null) {
			
			currentBikeGameObject.SetActive(false);
		}
		
		selectedButton.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
		selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonUnselected;
		selectedButton = buttonScript.gameObject;
		selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonSelected;
		selectedButton.gameObject.transform.localScale = new Vector3(1.1f,1.1f,1f);
		bikeSpaceTxt.text="BIKE SPACE :"+UserState.SharedInstance.Data.Bikes.Count +"/"+UserState.SharedInstance.Data.BikesSpace;
		// The 1-based button id becomes the bike index that PopulateGarage reads.
		currentBikeNo = buttonScript.ButtonId;
		bikeDescription.SetActive (true);
		PopulateGarage ();
	}
	
	/// <summary>
	/// Copy of the clicked character button id, kept alongside currentCharNo.
	/// </summary>
	private int currentCharacterNumber;
	public void CharacterButtonClick(CustomBikeButton buttonScript)
	{
		// Shown at first; PopulateChar hides it again when the character is already downloaded or
		// has no URL.
		Buttons [7].SetActive (true);
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log("buttonScript.ButtonId "+buttonScript.ButtonId);
		}
		currentCharNo = buttonScript.ButtonId;
		selectedButton.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
		selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonUnselected;

		selectedButton = buttonScript.gameObject;
		currentCharacterNumber = buttonScript.ButtonId;
		selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonSelected;
		selectedButton.gameObject.transform.localScale = new Vector3(1.1f,1.1f,1);
		bikeDescription.SetActive(false);

		PopulateChar ();
	}
	
	// for inventry /store items buttons
	 public void InventoryButtonClick(CustomBikeButton buttonScript)
	{
		// Switches the controls to purchase mode before showing the selected item.
		Buttons [4].SetActive (false);
		Buttons [2].SetActive (false);
		Buttons [6].SetActive (true);
		Buttons [12].SetActive (true);
		TotalRemaining.gameObject.SetActive (true);
		// Hides the previous model; there is no null check here.
		currentBikeGameObject.SetActive (false);
		
		selectedButton.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
		selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonUnselected;

		currentInventoryNumber = buttonScript.ButtonId;
		selectedButton = buttonScript.gameObject;
		selectedButton.GetComponent <SpriteRenderer> ().sprite = bikeButtonSelected;
		selectedButton.gameObject.transform.localScale = new Vector3(1.1f,1.1f,1f);
		bikeDescription.SetActive(false);
		
		// Shows the item's model, prices and current total.
		InstantiateInventoryinStore ();
	}

	private void ChracterMaterials(Texture face, Texture body)
	{
		// Hands the chosen face and body textures to GameManager.
		GameManager.instance.characterFaceMat = face;
		GameManager.instance.characterBodyMat = body;
	}

	// to purchase bike space
	void PurchaseBikeSpace()
	{
		if (UserState.SharedInstance.Data.UserId != string.Empty) 
		{
			// Each extra slot costs 500 coins times the current space. For example, 3 slots means
			// 1500 coins to go to 4.
			if(UserState.SharedInstance.Data.Coins >= (UserState.SharedInstance.Data.BikesSpace*500))
			{
					
					if (isItemBuy) {
						isItemBuy = false;
						// The remaining balance is computed before the space is raised, because
						// the price depends on the old space.
						int remainingCoins = UserState.SharedInstance.Data.Coins - (UserState.SharedInstance.Data.BikesSpace*500);
						// Space is raised at once while the coins drain through MakeFlashText.
						UserState.SharedInstance.Data.BikesSpace++ ;

						StartCoroutine (MakeFlashText (remainingCoins, UserState.SharedInstance.Data.Coins));
						bikeSpaceTxt.text="BIKE SPACE :"+UserState.SharedInstance.Data.Bikes.Count +"/"+UserState.SharedInstance.Data.BikesSpace;

						
						string eventName = "BikeSpacePurchase";
						Dictionary<string,object> eventData = new Dictionary<string,object>();
						eventData.Add ("User_Name ",UserState.SharedInstance.Data.UserName);
						eventData.Add ("Total_Spaces ",UserState.SharedInstance.Data.BikesSpace);
						UnityAnalytics.CustomEvent(eventName, eventData);

						AchievmentsManager.SharedInstance.UpdateUserAchievement ("Purchase Bike Space");
				}
			}
			else 
			{ 
				// Tells the user how many coins the next slot needs.
				MainGameManagers.SharedInstance.ShowInfoPopup("Not Enough Cash\n"+(UserState.SharedInstance.Data.BikesSpace*500)+" cash required to Buy Bike Space".ToUpper(), string.Empty);
			}
			
		}
		else 
		{
			MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
		}
	}

	 // to open garage
	private void GotoGarageHandler()
	{
		// Leaves the store for the Garage scene.
		GameManager.instance.RunScene ("Garage");
	}

	// make character asset from assetbundle
	private void InstantiateCharacterinStore(int id, string urlchar, string name)
	{
		// Same three-way choice as for bikes, keyed by ItemId: a local prefab, a load from cache,
		// or a placeholder.
		if (!characterObjects.ContainsKey (id)) 
		{
			if( urlchar == string.Empty)
			{
				if(MainGameManagers.IsLogEnabled)
				{
				Debug.Log("currentCharacterNumber = " + name);
				Debug.Log("characters[id].assetURL != " + urlchar);
				}
				// A character with no URL uses the "Female" resource, turned 180 degrees on Y and
				// doubled in size.
				currentBikeGameObject = Instantiate(Resources.Load<GameObject>("Female")) as GameObject;
				currentBikeGameObject.transform.position = new Vector3(-4.76f,-0.03f,-4.56f);
				currentBikeGameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
				currentBikeGameObject.transform.localScale = new Vector3(2f,2f,2f);
				characterObjects.Add(id,currentBikeGameObject);
				rotatingObj = true;
				currentBikeGameObject.SetActive(true);
			}
			else if (MainGameManagers.SharedInstance.IsCharacterAssetDownloaded(id) == true) 
			{
				// Hides everything while GetDownloadedCharacter loads; version 5 is passed as the
				// cache version.
				currentBikeGameObject.SetActive(false);
				dummyBikeGameObject.SetActive(false);
				StartCoroutine(GetDownloadedCharacter(id ,urlchar,5));
				if(MainGameManagers.IsLogEnabled)
				{
					Debug.Log("character is  downloaded ..... >>>>>>>>");
				}
			}
			else
			{
				dummyBikeGameObject.SetActive(false);
				// The dummy becomes the display object, with a preview taken from currentCharacter
				// rather than from the parameters.
				currentBikeGameObject = dummyBikeGameObject;
				rotatingObj = false;
				currentBikeGameObject.gameObject.transform.Rotate(Vector3.zero);
				StartCoroutine(GetbuttonUI(currentCharacter.assetMetaURL,currentCharacter.ItemId,currentBikeGameObject.GetComponent<SpriteRenderer>()));
				currentBikeGameObject.transform.position = new Vector3(-4.76f,0.84f,-4.56f);
				currentBikeGameObject.SetActive(true);
			}
		} 
	else 
		{
			if(MainGameManagers.IsLogEnabled)
			{
			Debug.Log("key "+MainGameManagers.SharedInstance.IsCharacterAssetDownloaded(id));
			}
			// Cached character: it is only repositioned, rescaled and shown.
			currentBikeGameObject = characterObjects [id];
			rotatingObj = true;
			currentBikeGameObject.transform.position = new Vector3(-4.76f,-0.03f,-4.56f);
			currentBikeGameObject.transform.localScale = new Vector3(2f,2f,2f);
			currentBikeGameObject.SetActive(true);
			dummyBikeGameObject.SetActive(false);
		}
	}


	// for inventry item clicked
	private void InstantiateInventoryinStore()
	{
		// The first visit to each item instantiates its prefab, and later visits reuse it from
		// InventoryObjects.
		if (!InventoryObjects.ContainsKey (currentInventoryNumber))
		{
			
			switch(currentInventoryNumber)
			{
			case 1: 
				bikePrice.GetComponent<MeshRenderer>().enabled = true;
				bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
				bikeName.text = ("GAS TANK").ToUpper();
				bikePrice.GetComponent<MeshRenderer>().enabled = true;
				// These prices match what BuyInventory and BuyInventoryBundle charge for fuel: 10
				// and 45.
				bikePrice.text = "BUY PRICE : " + 10;
				BuybundlePrice.text = "BUY BUNDLE PRICE : " + 45;
				if(UserState.SharedInstance.Data.Fuel == 0)
				{
					TotalRemaining.color = Color.red;
				}
				else
				{
					TotalRemaining.color = Color.white;
				}
				TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Fuel.ToString ();
				currentBikeGameObject = Instantiate(Resources.Load<GameObject>("Gas_Tank")) as GameObject;
				currentBikeGameObject.transform.position = new Vector3(-4.36f,-.04f,currentBikeGameObject.transform.position.z);
				currentBikeGameObject.transform.localEulerAngles = new Vector3(0,180,0);
				// The object name is set so the reuse branch below can tell which item it is.
				currentBikeGameObject.name = "GAS TANK";
				InventoryObjects.Add(currentInventoryNumber,currentBikeGameObject);
				break;
				
			case 2: 
				bikePrice.GetComponent<MeshRenderer>().enabled = true;
				bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
				bikeName.text = ("SHIELD").ToUpper();
				bikePrice.GetComponent<MeshRenderer>().enabled = true;
				bikePrice.text = "BUY PRICE : " + 15;
				BuybundlePrice.text = "BUY BUNDLE PRICE : " + 60;
				if(UserState.SharedInstance.Data.Shields == 0)
				{
					TotalRemaining.color = Color.red;
				}
				else
				{
					TotalRemaining.color = Color.white;
				}
				TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Shields.ToString ();
				currentBikeGameObject = Instantiate(Resources.Load<GameObject>("Shield")) as GameObject;
				currentBikeGameObject.name = "Shield";
				currentBikeGameObject.transform.position = new Vector3(-4.36f,-.04f,currentBikeGameObject.transform.position.z);
				currentBikeGameObject.transform.localEulerAngles = new Vector3(0,180,0);
				InventoryObjects.Add(currentInventoryNumber,currentBikeGameObject);
				break;
				
			case 3: 
				bikePrice.GetComponent<MeshRenderer>().enabled = true;
				bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
				bikeName.text = ("NOS").ToUpper();
				bikePrice.GetComponent<MeshRenderer>().enabled = true;
				bikePrice.text = "BUY PRICE : " + 25;
				BuybundlePrice.text = "BUY BUNDLE PRICE : " + 100;
				if(UserState.SharedInstance.Data.Nos == 0)
				{
					TotalRemaining.color = Color.red;
				}
				else
				{
					TotalRemaining.color = Color.white;
				}
				TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Nos.ToString ();
				currentBikeGameObject = Instantiate(Resources.Load<GameObject>("Nos")) as GameObject;
				currentBikeGameObject.name = "Nos";
				currentBikeGameObject.transform.position = new Vector3(-4.36f,-.04f,currentBikeGameObject.transform.position.z);
				currentBikeGameObject.transform.localEulerAngles = new Vector3(0,180,0);
				InventoryObjects.Add(currentInventoryNumber,currentBikeGameObject);
				break;
			}
		}
		else 
		{
			bikePrice.GetComponent<MeshRenderer>().enabled = true;
			bikeSalePrice.GetComponent<MeshRenderer>().enabled = false;
			currentBikeGameObject = InventoryObjects[currentInventoryNumber];
			bikeName.text = (currentBikeGameObject.name).Trim().ToUpper();
			// On reuse the item is identified by the name set at creation: "GAS TANK", "Shield" or
			// "Nos".
			if(currentBikeGameObject.name == "GAS TANK")
			{
				bikePrice.text = "BUY PRICE : " + 10;
				BuybundlePrice.text = "BUY BUNDLE PRICE : " + 45;
				if(UserState.SharedInstance.Data.Fuel == 0)
				{
					TotalRemaining.color = Color.red;
				}
				else
				{
					TotalRemaining.color = Color.white;
				}
				TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Fuel.ToString ();
			}
			else if(currentBikeGameObject.name == "Shield")
			{
				bikePrice.text = "BUY PRICE : " + 15;
				BuybundlePrice.text = "BUY BUNDLE PRICE : " + 60;
				if(UserState.SharedInstance.Data.Shields == 0)
				{
					TotalRemaining.color = Color.red;
				}
				else
				{
					TotalRemaining.color = Color.white;
				}
				TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Shields.ToString ();
			}
			else if(currentBikeGameObject.name == "Nos")
			{
				bikePrice.text = "BUY PRICE : " + 25;
				BuybundlePrice.text = "BUY BUNDLE PRICE : " + 100;
				if(UserState.SharedInstance.Data.Nos == 0)
				{
					TotalRemaining.color = Color.red;
				}
				else
				{
					TotalRemaining.color = Color.white;
				}
				TotalRemaining.text = "TOTAL :" + UserState.SharedInstance.Data.Nos.ToString ();
			}
			currentBikeGameObject.transform.localEulerAngles = new Vector3(0,180,0);
			currentBikeGameObject.SetActive(true);
		}
		// Both the new and the reused paths end at double scale.
		currentBikeGameObject.transform.localScale = new Vector3(2f,2f,2f);
	}

	// to get the downloaded character from cache
	private IEnumerator GetDownloadedCharacter(int id ,string url ,int version)
	{
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log("characters Id Is "+id);
		}
		// Waits for the cache system, then loads the bundle with the caller's version.
		while (!Caching.ready)
			yield return null;
		using (www = WWW.LoadFromCacheOrDownload (url, version))
		{
			yield return www;
			// An error throws and ends the coroutine before anything is instantiated.
			if (www.error != null)
				throw new System.Exception("WWW download had an error:" + www.error);
			
			// The character bundle is stored in the same GameManager field that bike bundles use.
			GameManager.instance.bikeAsset = www.assetBundle;
			garageBikeAsset = www.assetBundle;

			if(MainGameManagers.IsLogEnabled)
			{
			Debug.Log ("currentBikeGameObject Is "+currentBikeGameObject.name);
			}
			
			currentBikeGameObject = Instantiate(garageBikeAsset.mainAsset) as GameObject;
			currentBikeGameObject.transform.position = new Vector3(-4.76f,-0.03f,-4.56f);
			currentBikeGameObject.transform.localScale = new Vector3(2f,2f,2f);
			rotatingObj = true;
			// Dictionary.Add throws if the id is already present. The caller checks ContainsKey,
			// but only before the load begins.
			characterObjects.Add(id,currentBikeGameObject);
			// Unload(false) keeps the instantiated character.
			www.assetBundle.Unload(false);
			}
	}





	// not in used
	private void GetAllCharactersFromServer()
	{
	}

	public override void DownloadFailure (string errorMsg)
	{
		// Hides the progress UI and clears calledOnce so the back key works again.
		MainGameManagers.SharedInstance.ShowInfoPopup("Download failer".ToUpper(), string.Empty);
		progressBar.gameObject.SetActive (false);
		downloadingCoolider.SetActive (false);
		calledOnce = false;
	}

	public override void DownloadProgress (float progress)
	{
		progressBar.Value = progress;
		// Truncates to a whole percent; for example, 0.456 becomes 45%, shown white. Below 30 it
		// is red, and 60 or above it is green.
		int per = (int)(progress*100);
		if(per < 30){
			percentageText.color = Color.red;
		}else if(per < 60){
			percentageText.color = Color.white;
		}else{
			percentageText.color = Color.green;
		}
		percentageText.text = per.ToString() + "%";
		if(MainGameManagers.IsLogEnabled)
		{
		Debug.Log ("Downloading Progress =" + progressBar.Value);
		}
	}

	public override void DownloadSuccess (AssetBundle asset, int id,int tag)
	{
		
		// The bundle is released at once; the download only needs to reach the cache.
		asset.Unload(false);
		if (tag == 2) 
		{
			// Tag 2 is a character download; it marks currentCharacter, not the id argument, as
			// downloaded.
			MainGameManagers.SharedInstance.SetCharacterAssetDownloaded(currentCharacter.ItemId);
			Buttons [7].SetActive (false);
			downloadingCoolider.SetActive (false);
			
			if(MainGameManagers.IsLogEnabled)
			{
				Debug.Log ("character is downloaded");
			}

			
			string eventName = "CharacterDownloaded";
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("Character_name ",currentCharacter.ItemName);
			UnityAnalytics.CustomEvent(eventName,eventData);
		}
		// Cleanup shared by every tag: hides the placeholder and the bar and unlocks the back key.
		dummyBikeGameObject.SetActive (false);
		progressBar.gameObject.SetActive (false);
		calledOnce = false;
	}

	public override void DownloadSuccess (AssetBundle asset, string id,int tag)
	{
		asset.Unload(false);
		// Tag 1 is a bike download; DownloadCompleted already marks it, and marking it again here
		// repeats the same call.
		if(tag == 1){
			DownloadCompleted ();
			MainGameManagers.SharedInstance.SetBikeDownloaded (currentBike.Id);
			if(MainGameManagers.IsLogEnabled)
			{
				Debug.Log ("Bike is downloaded");
			}
			
			
			rotatingObj = true;
		}
		dummyBikeGameObject.SetActive (false);
		progressBar.gameObject.SetActive (false);
		calledOnce = false;
	}

	public override void NetworkCallFailure (int tag, string errorMsg)
	{
		// A failed purchase (tag 1) unlocks buying. Tag 2 only shows a message, since selling
		// never takes the lock.
		if(tag == 1){
			isItemBuy = true;
			MainGameManagers.SharedInstance.ShowInfoPopup("bike not downloaded \n "+"Failed\nInternet Connectivity error".ToUpper(), string.Empty);
		}else if(tag == 2){
			MainGameManagers.SharedInstance.ShowInfoPopup("character not downloaded \n "+"Failed\nInternet Connectivity error".ToUpper(), string.Empty);
		}
	}

	public override void NetworkCallSuccess (int tag, JsonData data)
	{
		// The reply must contain an integer "status_code"; success is the GameConstants.SC_200
		// value.
		int statusCode = (int)data["status_code"];
		if (statusCode == GameConstants.SC_200)
		{
			if (tag == 1) 
			{
					// The bike is added before the price drains away. MakeFlashText then saves the
					// user and unlocks buying.
					UserState.SharedInstance.AddBikeToUserProfile(currentBike);
					int remainingCoins = UserState.SharedInstance.Data.Coins - currentBike.BikePriceCoins;
					StartCoroutine(MakeFlashText(remainingCoins,UserState.SharedInstance.Data.Coins));
					Buttons [2].SetActive (false);
					Buttons [5].SetActive (true);
					MainGameManagers.SharedInstance.ShowInfoPopup("Congratulation\n you successfully purchased bike".ToUpper(), string.Empty); 

				bikeSpaceTxt.text="BIKE SPACE :"+UserState.SharedInstance.Data.Bikes.Count +"/"+UserState.SharedInstance.Data.BikesSpace;

			} 
			else if (tag == 2) 
			{
				// A sale restores Buttons[2], removes the bike and credits the sell price in one
				// step, with no drain, then saves at once.
				Buttons [5].SetActive (false);
				Buttons [2].SetActive (true);
				UserState.SharedInstance.RemoveBikeFromUserProfile();
				UserState.SharedInstance.Data.Coins = UserState.SharedInstance.Data.Coins + currentBike.BikeSellPrice;
				totalCoins.text = ""+UserState.SharedInstance.Data.Coins;
				UserState.SharedInstance.UpdateRevisionNumber();
				UserState.SharedInstance.SaveUser ();
				UserState.SharedInstance.UpdateUserSaveFlag (1);
				MainGameManagers.SharedInstance.UpdateUser ();
				MainGameManagers.SharedInstance.ShowInfoPopup("Bike Sold".ToUpper(),  string.Empty);
				bikeSpaceTxt.text="BIKE SPACE :"+UserState.SharedInstance.Data.Bikes.Count +"/"+UserState.SharedInstance.Data.BikesSpace;
				string eventName = "BikeSold";
				Dictionary<string,object> eventData = new Dictionary<string,object>();
				eventData.Add ("Bike_name ",currentBike.Name);
				UnityAnalytics.CustomEvent(eventName, eventData);
			}
			else 
			{
				MainGameManagers.SharedInstance.ShowInfoPopup("bad request".ToUpper()+"", string.Empty);
			}
		} 
		else 
		{
			// A non-success status unlocks buying only for a purchase.
			if (tag == 1)
				isItemBuy = true;
			MainGameManagers.SharedInstance.ShowInfoPopup("bad request".ToUpper(), string.Empty);
		}
	}
}
