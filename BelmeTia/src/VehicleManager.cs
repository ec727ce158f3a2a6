using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns the player's bike, either from built-in resources or from a downloaded bundle, seats the
/// rider on it, and copies the player's physics onto the rival bikes.
/// </summary>
public class VehicleManager : MonoBehaviour {
	
	public SwipeControl[] bikesAI;
	public Vector3 vector3 = new Vector3( 0, -0.418f, -0.111f );
	private WWW www;
	public GameObject hudSpawn;
	public GameObject BikePoolManager;
	public SkinnedMeshRenderer[] characterRenderer;
	public GameObject loading;
	public GameObject character;
	private float waitTime;
	private bool calledOnce;
	private GameObject bike;
	public GUITexture UpBtn;
	public GUITexture DownBtn;
	public Animation animatedCam;
	public GameObject StartLevelGui;

	void Update ()
	{

		// The spawn request flag is cleared in the same frame it is handled, so each request
		// spawns only one bike.
		if( GameManager.instance.spawnBikes == true && GameManager.instance.isBikeoffline == true)
		{
			
			IntantiateOfflineBike();
			GameManager.instance.spawnBikes = false;
		
		
		}
		else if( GameManager.instance.spawnBikes == true )
		{
			// The editor takes the Android bundle URL, so desktop tests load the same asset as
			// Android devices.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
				StartCoroutine(IntantiateOnlineBike(GameManager.instance.currentBike.UrlAnd));
			else
			StartCoroutine(IntantiateOnlineBike(GameManager.instance.currentBike.UrlIos));
			
			GameManager.instance.spawnBikes = false;
		
		
		}
		
		// This runs only after a spawn path has set calledOnce, and it hides loading and enables
		// the up and down buttons 1.5 seconds after that.
		if(Time.time > waitTime && calledOnce == true)
		{
			loading.SetActive(false);
			UpBtn.enabled = true;
			DownBtn.enabled = true;
			calledOnce = false;
		
		}
		
	}

	public void PlayGame()
	{
		StartLevelGui.SetActive(false);
		StartCoroutine("waitTillPlay");
	}


	//this function is called to set the bike physics
	void SetBikePhysics(GameObject bike, float accelInput, float topVelocity, float steeringSpeed, float boostTime)
	{
		// Assumes the bike prefab holds a SwipeControl somewhere below its root. bikesAI must have
		// at least three entries.
		SwipeControl bikeControl;
		//get the component from a specified gameObject
		bikeControl = bike.GetComponentInChildren<SwipeControl>();
		bikeControl.accel = accelInput;
		bikeControl.topVelocity = topVelocity;
		bikeControl.steeringSpeed = steeringSpeed;
		bikeControl.boostTime = boostTime;

		//these gameobjects are the AI bikes in the scene, the physics applied to user bike is also applied to these gameobjects inorder to keep levels balanced
		bikesAI[0].accel = accelInput;
		// Rivals get the player's acceleration and steering but keep their own top velocity and
		// boost time.
		bikesAI[1].accel = accelInput;
		bikesAI[2].accel = accelInput;

		bikesAI[0].steeringSpeed = steeringSpeed;
		bikesAI[1].steeringSpeed = steeringSpeed;
		bikesAI[2].steeringSpeed = steeringSpeed;
	}

	//this function is called in offline mode 
	void IntantiateOfflineBike()
	{
		//Bike1
		//load the user bikes from the Asset based on the user selected Bike in Gameplay manager
		if(GameManager.instance.GetBikeSelection()== BIKE_TYPE.Bike1)
		{
			bike = Instantiate(Resources.Load<GameObject>("PlayerBike1")) as GameObject;
			// Every bike prefab must contain a child named "UserBike", because the HUD and the
			// rider both attach to it.
			HUDController.userBike = bike.transform.FindChild("UserBike").gameObject;
			SetBikePhysics(bike,GameManager.instance.accel,GameManager.instance.topVelocity,GameManager.instance.steeringSpeed,GameManager.instance.boostTime);

			//enabling hudspawn manager inorder to start spawning the dynamic fixtures such as nitro,coins
			hudSpawn.SetActive(true);
			BikePoolManager.SetActive(true);
			if(MainGameManagers.IsLogEnabled)
				Debug.Log("character is loaded ofline");
			SetCharacter();
			
		}
		//Bike2
		else if(GameManager.instance.GetBikeSelection()== BIKE_TYPE.Bike2)
		{
			bike = Instantiate(Resources.Load<GameObject>("PlayerBike2")) as GameObject;
			HUDController.userBike = bike.transform.FindChild("UserBike").gameObject;
			SetBikePhysics(bike,GameManager.instance.accel,GameManager.instance.topVelocity,GameManager.instance.steeringSpeed,GameManager.instance.boostTime);
			hudSpawn.SetActive(true);
			BikePoolManager.SetActive(true);
			// Only Bike2 hides the popup and arms the delayed button enable. The other offline
			// bikes leave the loading screen and buttons as they are.
			MainGameManagers.SharedInstance.HideLoadingPopUp();
			waitTime = Time.time + 1.5f;
			calledOnce = true;
			// Bike2 seats a rider on the bike, while Bikes 1, 3 and 4 only retexture an existing
			// object named "Character".
			StartCoroutine(InstantiateCHaracterOffline(bike.transform.FindChild("UserBike").gameObject));
		}
		//Bike3
		else if(GameManager.instance.GetBikeSelection()== BIKE_TYPE.Bike3)
		{
			bike = Instantiate(Resources.Load("PlayerBike3", typeof(GameObject))) as GameObject;
			HUDController.userBike = bike.transform.FindChild("UserBike").gameObject;
			SetBikePhysics(bike,GameManager.instance.accel,GameManager.instance.topVelocity,GameManager.instance.steeringSpeed,GameManager.instance.boostTime);
			hudSpawn.SetActive(true);
			BikePoolManager.SetActive(true);
			SetCharacter();
		}
		//Bike4
		else if(GameManager.instance.GetBikeSelection()== BIKE_TYPE.Bike4)
		{
			bike = Instantiate(Resources.Load("PlayerBike4", typeof(GameObject))) as GameObject;
			HUDController.userBike = bike.transform.FindChild("UserBike").gameObject;
			SetBikePhysics(bike,GameManager.instance.accel,GameManager.instance.topVelocity,GameManager.instance.steeringSpeed,GameManager.instance.boostTime);
			hudSpawn.SetActive(true);
			BikePoolManager.SetActive(true);
			SetCharacter();
		}
	}

	IEnumerator waitTillPlay()
	{
		animatedCam.animation.Play("ArenaStartAnimation");
		yield return new WaitForSeconds(0.5f);
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=yellow> WorldsManager.SharedInstance.CurrentWorldNo: </color>"+WorldsManager.SharedInstance.CurrentWorldNo); 
	}

	//this function places the rider character on the given bike part
	IEnumerator InstantiateCHaracterOffline(GameObject parent)
	{
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=green> InstantiateCHaracterOffline</color>");
			if(GameManager.instance.currentcharacter != null)
			{
				if(GameManager.instance.currentcharacter.assetURL != string.Empty)
				{
					// The cache version is fixed at 5.
					using (www = WWW.LoadFromCacheOrDownload (GameManager.instance.currentcharacter.assetURL,5))
					{ 
						yield return www;
						if (www.error != null)
							throw new Exception("WWW download had an error:" + www.error); 
						character = Instantiate(www.assetBundle.mainAsset)as GameObject;

						// The character must be parented before positioning, because the offsets
						// below are local to the UserBike part.
						character.transform.parent = parent.transform;
						
						SetCharacterPositionAndAnimation(character);

						bike.GetComponent<PlayerController>().staticCharacter = character;
						if(MainGameManagers.IsLogEnabled)
							Debug.Log("Character is set 3");
						
						// Unload(false) frees the bundle data but keeps the instantiated rider
						// alive.
						www.assetBundle.Unload(false);
					}
				}
				else
				{
					character = Instantiate(Resources.Load<GameObject>("Female")) as GameObject;
					bike.GetComponent<PlayerController>().staticCharacter = character;
					character.transform.parent = parent.transform;
					character.transform.localEulerAngles = new Vector3( 0,0,0 );
					SetCharacterPositionAndAnimation(character);
					if(MainGameManagers.IsLogEnabled)
						Debug.Log("game set");
					
					
				}
			}
	}

	//this function is called to spawn the user bike from asset 
	IEnumerator IntantiateOnlineBike(string url) 
	{  
		
		if(MainGameManagers.IsLogEnabled) 
			Debug.Log("<color=blue> IntantiateOnlineBike</color>"); 
		// LoadFromCacheOrDownload cannot be called until the cache system is ready.
		while (!Caching.ready) 
			yield return null;  
		// The cache version comes from the bike data, so raising BikeAssetVersion forces a fresh
		// download.
		using (www = WWW.LoadFromCacheOrDownload (url, GameManager.instance.currentBike.BikeAssetVersion))
		{  
			yield return www; 
			if (www.error != null)
				throw new Exception("WWW download had an error:" + www.error); 
			bike = Instantiate(www.assetBundle.mainAsset) as GameObject;
			HUDController.userBike = bike.transform.FindChild("UserBike").gameObject;
			SetBikePhysics(bike,GameManager.instance.accel,GameManager.instance.topVelocity,GameManager.instance.steeringSpeed,GameManager.instance.boostTime);
			www.assetBundle.Unload(false);
		
			// The rider is seated before the HUD spawners are enabled.
			yield return StartCoroutine(InstantiateCHaracterOffline(bike.transform.FindChild("UserBike").gameObject));

			//enabling hudspawn manager inorder to start spawning the dynamic fixtures such as nitro,coins
			hudSpawn.SetActive(true);
			BikePoolManager.SetActive(true);
			MainGameManagers.SharedInstance.HideLoadingPopUp();
			waitTime = Time.time + 1.5f;
			calledOnce = true;
			
		}        
	}

	//this function is called only for custom made bike to set the Character face and cloth as per users choice of what they have set in character customization screen
	void SetCharacter(){
		
		// This needs an active object named "Character" with at least two SkinnedMeshRenderers in
		// the order face, then body.
		characterRenderer = GameObject.Find("Character").GetComponentsInChildren<SkinnedMeshRenderer>();
		characterRenderer[0].materials[0].mainTexture = GameManager.instance.characterFaceMat;
		characterRenderer[1].materials[0].mainTexture = GameManager.instance.characterBodyMat;
	}

	//this function is called when the level is restarted/retried it is used to reinstance the bike asset as unity doesnot unload the asset even after the scene is reloaded/restarted it has to be clear manually
	public IEnumerator ReinstanceBikeAsset()
	{ 
		while (!Caching.ready) 
			yield return null;  
		// The editor takes the Android bundle URL, as in Update.
		string url = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) ? GameManager.instance.currentBike.UrlAnd : GameManager.instance.currentBike.UrlIos;
		using (www = WWW.LoadFromCacheOrDownload (url, GameManager.instance.currentBike.BikeAssetVersion))
		{  
			yield return www; 
			if (www.error != null)
				throw new Exception("WWW download had an error:" + www.error); 
			GameManager.instance.bikeAsset = www.assetBundle;
			
			
		} 
	}

	//insted of changing the character position in prefab everytime the bike type is changed we change the pos according to each type
	void SetCharacterPositionAndAnimation(GameObject rider)
	{
		if(MainGameManagers.IsLogEnabled)
			Debug.Log( "GameManager.instance.currentBike.Type =" + GameManager.instance.currentBike.Type.Trim() );
		// The animator bool names match the trimmed bike type strings, for example "type2".
		Animator anim = rider.GetComponent<Animator>() ;
		
		switch ( GameManager.instance.currentBike.Type.Trim() )
		{
		case "type1":
			anim.SetBool(GameManager.instance.currentBike.Type.Trim(), true );

			rider.transform.localPosition = new Vector3( -0.0002f, -0.2749f, -0.1904f );
			break;
		case "type2":
			anim.SetBool(GameManager.instance.currentBike.Type.Trim(), true );
			rider.transform.localPosition = new Vector3( 0f, -0.43f,-0.17f );
			if(MainGameManagers.IsLogEnabled)
				Debug.Log("type2 switch");
			break;
		case "type3":
			rider.transform.localPosition =  new Vector3( 0, -0.255f, -0.113f) ;
			anim.SetBool(GameManager.instance.currentBike.Type.Trim(), true );
			break; 
		case "type4":
			rider.transform.localPosition =  new Vector3( 0, -0.428f, -0.06f );
			anim.SetBool(GameManager.instance.currentBike.Type.Trim(), true );
			break; 
		case "type5":
			rider.transform.localPosition =  new Vector3( 0, -0.475f, -0.1f );
			anim.SetBool(GameManager.instance.currentBike.Type.Trim(), true );
			break;
		case "type6":
			rider.transform.localPosition =  new Vector3( 0, -0.448f, -0.17f );
			anim.SetBool(GameManager.instance.currentBike.Type.Trim(), true );
			break; 
			
		// An unknown type keeps the prefab's position and sets no animation bool, so the rider
		// keeps its default pose.
		default:
			
			if(MainGameManagers.IsLogEnabled)
				Debug.Log(".default default  =");
			break;
		}
		
		// Rotation is reset after positioning so the rider faces along the bike's local axes.
		rider.transform.localEulerAngles = new Vector3( 0,0,0 );
	}
}
