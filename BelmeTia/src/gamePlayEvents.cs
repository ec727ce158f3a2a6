/*
 * Turns events raised by the bike, player, HUD and intro camera scripts into race effects, results
 * and achievements. Start resets the race flags, subscribes the handlers to those static events
 * and polls for the player's bike, and OnDisable removes the same handlers. Most effect handlers
 * keep one clone per effect (crash, respawn, ground hit, mud, track dust): they create it on first
 * use, then reposition or re-enable it, and disableClone hides the timed ones. Every handler that
 * reads _userBike assumes findBike has already found it. Update copies the nitro button or C key
 * into the static _NosPresed flag.
 */
using UnityEngine;
using System.Collections;

public class gamePlayEvents : MonoBehaviour {
	
	/// <summary>
	/// While true, Update stops reading nitro input, so _NosPresed keeps its last value; Start
	/// resets it to false.
	/// </summary>
	public static bool _isCoolantActive;
	/// <summary>
	/// Static, so it is shared by all instances; it is true only while the nitro button or the C
	/// key is held.
	/// </summary>
	public static bool _NosPresed = false;
	public tk2dButton nos_Button;
	public GameObject BikeShield , StartGui,_mainCam,_animatedCam,AnimatedCamCollider;
	/// <summary>
	/// Each effect clone is created once and then reused; _userBike is filled in by findBike.
	/// </summary>
	GameObject _userBike ,dustClone ,CrashClone ,GroundHitClone ,_BikeSpawnClone ,BikeTrackDustClone ;
	public GameObject MudParticle,BikeSpawn , CrashPrefab ,GoundHit,GroundDustPrefab;
	public MotionBlur motionBlur;
	public HUDController Hud;
	public CameraFilterPack_Blur_Focus cameraFilter;
	/// <summary>
	/// Time the bike last left the ground, read by the landing handler to measure air time.
	/// </summary>
	float _airTime;
	SheildController Shield ;
	public Animation SingleplayerEndlevelAnim;
	public Camera mainCamera;
	// Use this for initialization
	void Start () {
		_NosPresed = false;
		_isCoolantActive = false;
		// So does the GameManager: a new race waits for PlayLevel, with its clock at 0.
		GameManager.instance.start = false;
		GameManager.instance.play = false;
		GameManager.instance.sec = 0;
		// Each subscription here is matched by a removal in OnDisable; otherwise these static
		// events would keep calling this component after it is gone.
		SwipeControl.BikeBoost_OnEvent += HandleBikeBoost_OnEvent;
		SwipeControl.BikeBoost_OffEvent += HandleBikeBoost_OffEvent;
		SwipeControl.BikeHitGround_Event += HandleBikeHitGround_Event ;
		SwipeControl.BikeOnAir_Event += HandleBikeOnAir_Event ;
		SwipeControl.PatchTrigger_Event +=HandleBikePatch_Event ;
		SwipeControl.PatchExit_Event +=HandlePatchExit_Event ;
		SwipeControl.raceFinish_Event +=HandleraceFinish_Event ;
		SwipeControl.Achievement_Event += HandleAchievement_Event;

		PlayerController.BikeCrash_Event += HandleBikeCrash_Event ;
		PlayerController.BikeReset_Event += HandleBikeReset_Event ;
		HUDController.EquipShield_Event += HandleBikeShield_Event;
		HUDController.RaceStart_Event += HandleRaceStart_Event;
		StartAnimetedCamera.CamAnimationCompleteEvent += HandleCamAnimationCompleteEvent;
		// VehicleManager may spawn the bike only after a download finishes, so UserBike may not
		// exist yet when Start runs.
		StartCoroutine(findBike());
	}	
	void HandleRaceStart_Event ()
	{
		// The first race start creates track dust under the child named "Back Shocks"; any later
		// call only deactivates it.
		if(BikeTrackDustClone == null)
		{
			BikeTrackDustClone = Instantiate(GroundDustPrefab, _userBike.transform.FindChild("Back Shocks").transform.position, _userBike.transform.FindChild("Back Shocks").transform.rotation) as GameObject;
			BikeTrackDustClone.transform.SetParent(_userBike.transform.FindChild("Back Shocks").transform);
		}
		else
		{
			BikeTrackDustClone.SetActive(false);
		}
	}

	void NOS()
	{
	}

	void Update ()
	{
		if(!_isCoolantActive)
		{
			// Because this branch covers any held input, the else branch runs whenever neither is
			// held and clears the flag.
			if(nos_Button.buttonDown || Input.GetKey(KeyCode.C))
			{	
				_NosPresed = true;
			}
			else if(!nos_Button.buttonDown || Input.GetKeyUp(KeyCode.C))
			{
				if(_NosPresed)
				{
					_NosPresed = false;
				}
			}
			
		}
	}

	void HandleCamAnimationCompleteEvent ()
	{
		// Fired when the intro camera animation ends; the main camera comes on before the race
		// starts.
		mainCamera.enabled = true;
		GointoRace();
	}

	void GointoRace()
	{
        // The intro camera is stopped and hidden, then the HUD starts the level, and only then
        // does the bike's rigidbody stop being kinematic and begin to move.
        if(_animatedCam.animation.isPlaying)
            _animatedCam.animation.Stop();
		AnimatedCamCollider.SetActive(false);
		_animatedCam.SetActive(false);
		_mainCam.GetComponent<Camera>().enabled = true;
		Hud.PlayLevel();
		_userBike.GetComponent<Rigidbody>().isKinematic = false;
	}

	IEnumerator findBike()
	{
		// The search is retried every 0.01 s in a new coroutine, with no limit, until an active
		// object named UserBike is found.
		_userBike = GameObject.Find("UserBike");
		yield return new WaitForSeconds (0.01f);
		if(_userBike == null)
		{
			StartCoroutine (findBike());
		}
		else
		{
			if(MainGameManagers.IsLogEnabled)
				Debug.Log("Bike Detected in gameplay event script ");
		}
	}

	void HandleBikeBoost_OnEvent()
	{
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>BIKE BOOSTTT ON EVENT</color>");
	}

	void HandleBikeBoost_OffEvent()
	{
	
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>BIKE BOOOOST  OFFFFFF EVENT</color>");
	}

	/// <summary>
	/// The crash effect is placed at the crashed bike's first child and hidden after 1.5 s; the
	/// track dust stops emitting.
	/// </summary>
	void HandleBikeCrash_Event(GameObject crashedBike)
	{
		if(CrashClone == null)
		{
			CrashClone = (GameObject)Instantiate(CrashPrefab,crashedBike.transform.GetChild(0).transform.position,crashedBike.transform.GetChild(0).transform.rotation);
			StartCoroutine(disableClone(CrashClone,1.5f));
		}
		else
		{
			Vector3 _to  = new Vector3(crashedBike.transform.GetChild(0).transform.position.x,crashedBike.transform.GetChild(0).transform.position.y,crashedBike.transform.GetChild(0).transform.position.z);
			CrashClone.transform.position = _to;
			CrashClone.SetActive(true);
			
			StartCoroutine(disableClone(CrashClone,1.5f));
		}
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>BIKE CRASH EVENT TRIGGER</color>"+crashedBike.name);

		if(BikeTrackDustClone == null)
		{
			BikeTrackDustClone = Instantiate(GroundDustPrefab, _userBike.transform.FindChild("Back Shocks").transform.position, _userBike.transform.FindChild("Back Shocks").transform.rotation) as GameObject;
			BikeTrackDustClone.transform.SetParent(_userBike.transform.FindChild("Back Shocks").transform);
		}
		else
		{
			BikeTrackDustClone.GetComponentInChildren<ParticleSystem>().enableEmission = false;
		}

		
	}
	/// <summary>
	/// Pending calls are not cancelled, so a clone re-shown within the delay is still hidden when
	/// an earlier call's delay ends. The null check skips clones that were destroyed during the
	/// wait.
	/// </summary>
	IEnumerator disableClone(GameObject clone,float delay)
	{
		yield return new WaitForSeconds(delay);
		if(clone != null)
		{
			clone.SetActive(false);
		}
		
	}
	
	void HandleBikeReset_Event ()
	{
		
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>BIKE RESET EVENT TRIGGER</color>");
		
		// The respawn effect sits 2 units along +x and 1 unit along -z from "Front Shoks" in world
		// space. For example, (10, 0, 5) gives (12, 0, 4). It is hidden after 2 s.
		if(_BikeSpawnClone == null)
		{
			
			Vector3 _to = new Vector3(_userBike.transform.FindChild("Front Shoks").transform.position.x + 2,_userBike.transform.FindChild("Front Shoks").transform.position.y, _userBike.transform.FindChild("Front Shoks").transform.position.z - 1f);
			_BikeSpawnClone = (GameObject)Instantiate(BikeSpawn,_to,_userBike.transform.FindChild("Front Shoks").transform.rotation); 
			StartCoroutine(disableClone(_BikeSpawnClone,2f));
		}
		else
		{
			Vector3 _to = new Vector3(_userBike.transform.FindChild("Front Shoks").transform.position.x + 2,_userBike.transform.FindChild("Front Shoks").transform.position.y, _userBike.transform.FindChild("Front Shoks").transform.position.z - 1f);
			_BikeSpawnClone.transform.position = _to;
			_BikeSpawnClone.SetActive(true);
			StartCoroutine(disableClone(_BikeSpawnClone,2f));
			
		}
		
	}
	
	void HandleraceFinish_Event (string str)
	{
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>RACE FINISH EVENT TRIGGER</color>");
		// The race's time is posted and kept as the level's best, the next level unlocked, and a
		// challenge race shows whether it was won. A race started without a race model (from the
		// splash) has nothing to post.
		BaseRace race = GameManager.instance.raceManager.CurrentRace;
		if(race == null)
			return;
		GameManager.instance.raceManager.PostResults(race.GetBestScore());
		WorldsManager.SharedInstance.UpdateCurrentLevelScore(race.Score);
		WorldsManager.SharedInstance.UnlockNextLevel();
		// A challenge race with result 1 shows the winner screen, and any other result shows the
		// defeat screen. Other race types show neither.
		if(race is ChallengeRace && ((ChallengeRace)race).result == 1)
			Hud.challengeRaceEndUI.ShowChallengeWinnerEndUI();
		else if(race is ChallengeRace)
			Hud.challengeRaceEndUI.ShowChallengeDefeatEndUI();
	}

	void HandleBikeShield_Event()
	{
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("BIKE SHIELD EVENT TRIGGER");
		// The shield on the player's bike blinks the bike and its rider and lets the bike through
		// for the HUD's shield time (0.2 s a blink).
		GameObject bike = _userBike.transform.root.gameObject;
		// The shield is looked up from the bike's root on every equip.
		Shield = bike.GetComponentInChildren<SheildController>();
		Shield.equipShield = true;
		// Blink count is shieldTime / 0.2 cut to a whole number; for example, 0.5 s gives 2.5,
		// which becomes 2 blinks.
		StartCoroutine(Shield.VisualEffect((int)(Hud.shieldTime / 0.2f), bike.GetComponentInChildren<PlayerController>().staticBikerMesh));
		StartCoroutine(Shield.PhysicsEffect(bike, Hud.shieldTime));
	}
	
	void HandleBikePatch_Event (string patchName)
	{
		// Only "MudPatch" spawns mud particles, which follow the back shocks; other patch names
		// are only logged.
		if(patchName == "MudPatch")
		{
			if(dustClone == null)
			{
				
				dustClone = Instantiate(MudParticle, _userBike.transform.FindChild("Back Shocks").transform.position, _userBike.transform.FindChild("Back Shocks").transform.rotation) as GameObject;
				dustClone.transform.SetParent(_userBike.transform.FindChild("Back Shocks").transform);
			}
			else
			{
				dustClone.SetActive(true);
			}
		}
		
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>BIKE PATCH EVENT TRIGGER</color>"+patchName);
	}
	
	void HandlePatchExit_Event (string patchName)
	{
		// Any patch exit hides the mud particles, whatever the patch name.
		if(dustClone != null)
		{
			dustClone.SetActive(false);
		}
		if(MainGameManagers.IsLogEnabled)
			Debug.Log("<color=cyan>BIKE PATCH EXIT EVENT TRIGGER</color>"+patchName);
	}
	
	void HandleBikeHitGround_Event ()
	{
		
		// Checks for a flight longer than 0.5 s; for example, leaving the ground at 10.0 and
		// landing at 10.7 passes, since 10.0 < 10.2. Unity reports eulerAngles from 0 to 360, so
		// the pitch test passes only from 0 up to 2 degrees.
		if(_airTime < Time.time - 0.5f)
		{
			if(_userBike.transform.eulerAngles.x > -2)
			{
				if(_userBike.transform.eulerAngles.x < 2)
				{
                    Debug.Log(_airTime + "<color=yellow> bike perfectly landed on ground</color>" + Time.time);
				}
			}
		}
		// The ground-hit effect is parented to the back shocks so it follows the bike, and it is
		// hidden after 1.5 s.
		if(GroundHitClone == null)
		{
			
			GroundHitClone = Instantiate(GoundHit, _userBike.transform.FindChild("Back Shocks").transform.position, _userBike.transform.FindChild("Back Shocks").transform.rotation) as GameObject;
			GroundHitClone.transform.SetParent(_userBike.transform.FindChild("Back Shocks").transform);
			StartCoroutine(disableClone(GroundHitClone,1.5f));
		}
		else
		{
			GroundHitClone.SetActive(true);
			StartCoroutine(disableClone(GroundHitClone,1.5f));	
		}

		// Landing turns the track dust's emission back on.
		if(BikeTrackDustClone == null)
		{
			BikeTrackDustClone = Instantiate(GroundDustPrefab, _userBike.transform.FindChild("Back Shocks").transform.position, _userBike.transform.FindChild("Back Shocks").transform.rotation) as GameObject;
			BikeTrackDustClone.transform.SetParent(_userBike.transform.FindChild("Back Shocks").transform);
		}
		else
		{
			BikeTrackDustClone.GetComponentInChildren<ParticleSystem>().enableEmission = true;
		}
		
	}
	
	void HandleBikeOnAir_Event ()
	{
		// Stores the takeoff time that the landing check compares against.
		_airTime = Time.time;

		if(BikeTrackDustClone == null)
		{
			BikeTrackDustClone = Instantiate(GroundDustPrefab, _userBike.transform.FindChild("Back Shocks").transform.position, _userBike.transform.FindChild("Back Shocks").transform.rotation) as GameObject;
			BikeTrackDustClone.transform.SetParent(_userBike.transform.FindChild("Back Shocks").transform);
			// The dust is created with emission off, as later airborne events turn it off.
			BikeTrackDustClone.GetComponentInChildren<ParticleSystem>().enableEmission = false;
		}
		else
		{
			BikeTrackDustClone.GetComponentInChildren<ParticleSystem>().enableEmission = false;
		}

	}

	void HandleAchievement_Event (string _AchievName, float _AchievValue)
	{
		// Each race achievement value is also sent to the server as it is.
		MainGameManagers.SharedInstance.UpdateAchievement(_AchievName, _AchievValue);
		// The names are distinct, so at most one of these three blocks runs for each event.
		if(_AchievName == "Achievement3")
		{
			AchievmentsManager.SharedInstance.UpdateUserAchievement("Long Jump");
			if(MainGameManagers.IsLogEnabled)
				Debug.Log("<color=cyan>DISTANCE ACHIEVMENT</color>"+_AchievValue);
		}
		if(_AchievName == "Achievement2")
		{
			AchievmentsManager.SharedInstance.UpdateUserAchievement("Bike High jump");
			if(MainGameManagers.IsLogEnabled)
				Debug.Log("<color=cyan>HIGH_JUMP ACHIEVMENT</color>"+_AchievValue);
		}
		if(_AchievName == "Achievement1")
		{
			AchievmentsManager.SharedInstance.UpdateUserAchievement("Max Air Time");
			if(MainGameManagers.IsLogEnabled)
				Debug.Log("<color=cyan>AIR_TIME ACHIEVMENT</color>"+_AchievValue);
			// Air time is stored as a leftover and converted to whole units of 60. For example, 50
			// stored plus 100 new gives 150/60 = 2.5, which awards two achievements and saves 30.
			float achievmentDistance = PlayerPrefs.GetFloat("AchievmentValue",0f);
			achievmentDistance += _AchievValue;
			achievmentDistance /= 60;
			float currentAchievVal = achievmentDistance;
			// A total of exactly one unit is not awarded: 20 stored plus 40 new gives 1.0, so 60
			// is saved and counted on a later event.
			if(achievmentDistance > 1)
			{
					
				// The loop runs once for each whole unit; for example, 2.5 gives two passes.
				for(float i = 1 ; i <= achievmentDistance ; i++)
				{
					AchievmentsManager.SharedInstance.UpdateUserAchievement("Bike in Air Time");
					currentAchievVal -= 1; 
				}
			}
			// The leftover fraction is turned back into seconds, for example 0.5 becomes 30.
			currentAchievVal *=60;
			PlayerPrefs.SetFloat("AchievmentValue",currentAchievVal);
		}
	}
	/// <summary>
	/// Removes every handler that Start added, so no static event keeps calling this component.
	/// </summary>
	void OnDisable()
	{
		SwipeControl.BikeHitGround_Event -= HandleBikeHitGround_Event;
		SwipeControl.BikeBoost_OnEvent -= HandleBikeBoost_OnEvent;
		SwipeControl.BikeBoost_OffEvent -= HandleBikeBoost_OffEvent;
		SwipeControl.PatchTrigger_Event -=HandleBikePatch_Event ;
		SwipeControl.PatchExit_Event -=HandlePatchExit_Event ;
		SwipeControl.raceFinish_Event -=HandleraceFinish_Event ;
		SwipeControl.BikeOnAir_Event -= HandleBikeOnAir_Event ;
		SwipeControl.Achievement_Event -= HandleAchievement_Event;

		
		PlayerController.BikeCrash_Event -= HandleBikeCrash_Event ;
		PlayerController.BikeReset_Event -= HandleBikeReset_Event ;
		HUDController.EquipShield_Event -= HandleBikeShield_Event;
		HUDController.RaceStart_Event -= HandleRaceStart_Event;
		StartAnimetedCamera.CamAnimationCompleteEvent -= HandleCamAnimationCompleteEvent ;
		
	}
}
