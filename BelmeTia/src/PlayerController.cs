using UnityEngine;
using System.Collections;

/// <summary>
/// Crash and reset controller for the bike. The crash sequence starts in Update when both
/// isBikeCrashed and crashFlag are true; crashFlag is cleared at once so the sequence runs only one
/// time per crash.
/// </summary>
public class PlayerController : MonoBehaviour
{

	public bool isBikeCrashed;
	public bool crashFlag;
	public GameObject CrashParticle;
	public GameObject bike;
	public SwipeControl swipe;
	public GameObject fakeBike;
	public GameObject staticCharacter;
	Transform[] go;
	public GameObject[] blinkingObjects;
	bool fadeIn;
	bool switching;
	bool bikeMove;
	bool laneSwitchMechanism;
	bool crashLeft;
	bool crashRight;
	public GameObject[] staticBikerMesh;
	GameObject[] bikerSwitchingMesh;
	RaycastHit hit;
	public AudioSource crashSound;
	public AudioSource resetSound;
	public GameObject pathPointer;
	public MyCamera myCamera;
	GameObject mainCamera;
	bool canStartResetTimer;
	public bool BikeGoesDown;
	bool isLeftorRight;
	public static event System.Action BikeReset_Event;
	public static event System.Action<GameObject> BikeCrash_Event;

	void Start ()
	{
		BikeGoesDown = false;

		canStartResetTimer=true;
		staticBikerMesh [0] = staticCharacter.transform.FindChild ("face").gameObject;
		staticBikerMesh [1] = staticCharacter.transform.FindChild ("Male_Biker").gameObject;
		pathPointer = GameObject.Find ("PathPointer").gameObject;
		
		mainCamera = GameObject.Find("Main Camera");
		myCamera = mainCamera.GetComponent<MyCamera>();
		myCamera.crashBlood.SetActive(false);
		if(!swipe.AI2)
		{
			crashSound.loop=false;
		}
		isBikeCrashed = false;
		crashFlag = false;
		bikerSwitchingMesh = new GameObject[50];
		bikerSwitchingMesh[0] = staticBikerMesh [0];
		bikerSwitchingMesh[1] = staticBikerMesh [1];
		bikeMove = true;
		isLeftorRight = false;
	}

	void Update ()
	{
		if (isBikeCrashed && crashFlag) {
			
			// First Person/ If player is playing
			if (!swipe.AI2){
				BikeCrash_Event(this.gameObject);
				
				myCamera.Shake(); // Shake player's camera
				pathPointer.SetActive(false); // Disable path pointer	
				myCamera.crashBlood.SetActive(true);
				swipe.rigidbody.isKinematic =true;
			}
			bikeMove = true;
			crashFlag = false;
			laneSwitchMechanism=true;
			swipe.isCrashed=true;
			swipe.BoostButtonOff();
			swipe.isInputLock =false;
			swipe.isBikeChangingLane =false;

			// Create reset timer
			if (canStartResetTimer) {
				canStartResetTimer = false;
				StartCoroutine (Toggler (10));
			}

			// This coroutine starts on every crash, even while a blink timer is already running.
			StartCoroutine(CrashAndResetBike (1.3f));
		}

		if(!swipe.AI2 && laneSwitchMechanism)
		{
			ChangeBikeLaneOnCrashed();
		}

		// Both Control
		if(!swipe.AI2)
		{
			// Lanes 0 and 5 are the edge lanes; the player's bike brakes there automatically until
			// ResetBike clears computerBrake.
			if(swipe.bikeLane==5 || swipe.bikeLane==0){
				swipe.computerBrake = true;
				swipe.ComputerGeneratedBrake();
			}
		}		
		//Computer Control
		if(swipe.AI2 && laneSwitchMechanism)
		{
			swipe.AIBikeCrashBreak();
			laneSwitchMechanism = false;
		}	
	}

	public void ResetBike ()
	{
		// First Person/ If player is playing
		if (!swipe.AI2){
			BikeReset_Event();
		}
		bike.rigidbody.drag = .01f;
		if (!swipe.AI2){
			myCamera.crashBlood.SetActive(false);
			// From lane 5 the ray starts 1.5 units ahead in z; from any other lane it starts 0.7
			// back. The bike is only moved, and the crash flags only cleared, when the downward
			// ray hits ground within 200 units.
			if(swipe.bikeLane==5) // On the last lane, move to the previous lane
			{
				swipe.bikeLane =4;
				Vector3 startPoint = new Vector3(
						bike.transform.position.x + 2f,
						bike.transform.position.y + 20f, 
						bike.transform.position.z + 1.5f);
				if (Physics.Raycast(startPoint, Vector3.down, out hit, 200f)) {
					// The bike is placed 1 unit above the hit point so it does not start inside
					// the ground.
					bike.transform.position = hit.point + Vector3.up * 1f;
					swipe.isLastLane = true;
					BikeGoesDown = false;
					swipe.isCrashed = false;
					laneSwitchMechanism=false;
				}
			}else{ // Here we are resetting the bike position to the first lane
				
				Vector3 startPoint = new Vector3(
						bike.transform.position.x + 2f, 
						bike.transform.position.y + 20f, 
						bike.transform.position.z -0.7f);
				if (Physics.Raycast(startPoint, Vector3.down, out hit, 200f)) {
					swipe.bikeLane = 1;
					BikeGoesDown = false;
					swipe.isCrashed = false;
					swipe.isFirstLane = true;
					laneSwitchMechanism=false;
						// Reset bike to the desired position
					bike.transform.position=hit.point + Vector3.up*1f;
				}
			}
		}
		// Both Control
		Quaternion rotation = Quaternion.Euler(0, 270, 0);
		bike.transform.rotation = rotation;
		// Both Control
		swipe.computerBrake = false;
		swipe.StopBikerAnimations();
		swipe.MovingBike();
		}

	IEnumerator CrashAndResetBike(float waitTime)
	{
		// assign bikers to replace with
		bikerSwitchingMesh[0] = staticBikerMesh [0];
		bikerSwitchingMesh[1] = staticBikerMesh [1];
		// Reset Rotation
		Quaternion rotation = Quaternion.Euler(0, 270, 0);
		bike.transform.rotation = rotation;
		
		// Both Control
		yield return new WaitForSeconds (.05f);
		// Both Control
		yield return new WaitForSeconds (waitTime);
		// Physics on the swipe body resumes only after 0.05 s plus waitTime (1.3 s from Update, so
		// 1.35 s in total).
		swipe.rigidbody.isKinematic=false;
		bikerSwitchingMesh[0] = staticBikerMesh [0];
		bikerSwitchingMesh[1] = staticBikerMesh [1];
		staticCharacter.SetActive (true);
	}
	/// <summary>
	/// Sets the layer on obj and every descendant; a null obj does nothing.
	/// </summary>
	void SetLayerRecursively(GameObject obj, int newLayer)
    {

        if( null == obj )
        {
            return;
        }

		obj.layer = newLayer;

		foreach( Transform child in obj.transform ) {
			if( null == child ) {
				continue;
			}
			SetLayerRecursively( child.gameObject, newLayer );
		}
    }
	IEnumerator Toggler (int count)
	{			
		// With count 10 and a 0.25 s wait per pass, the loop lasts about 2.5 s, so the 2.5 s reset
		// deadline is reached near the final passes.
		float waitTime = Time.time + 2.5f;
		do {
			// Each pass flips visibility, which makes the rider and the blinkingObjects blink.
			fadeIn = !fadeIn;
			yield return new WaitForSeconds (.25f);
				bikerSwitchingMesh [0].renderer.enabled = fadeIn;// turn sprite on and off
				bikerSwitchingMesh [1].renderer.enabled = fadeIn;// turn sprite on and off
				blinkingObjects [0].renderer.enabled = fadeIn;// turn sprite on and off
			blinkingObjects [1].renderer.enabled = fadeIn;// turn sprite on and off
			blinkingObjects [2].renderer.enabled = fadeIn;// turn sprite on and off
			blinkingObjects [3].renderer.enabled = fadeIn;// turn sprite on and off
			blinkingObjects [4].renderer.enabled = fadeIn;// turn sprite on and off
			blinkingObjects [5].renderer.enabled = fadeIn;// turn sprite on and off
			blinkingObjects [6].renderer.enabled = fadeIn;// turn sprite on and off
			// The reset fires at most once per crash: bikeMove is set true on crash and cleared
			// here, and it waits until 2.5 s have passed since the timer started and the camera is
			// not stopped.
			if (bikeMove && Time.time > waitTime && !myCamera.isStopCamera) {
				swipe.isInputLock = true;
					ResetBike ();
					bikeMove = false;
			}
			count--;
		} while (count > 0);
		// After the loop count is always 0 or below, so this block always runs. It allows a new
		// blink timer and restores visibility.
		if (count <= 0) {
			canStartResetTimer = true;
			StartCoroutine (EnableMesh ());
			pathPointer.SetActive (true);
		}
	}
	IEnumerator EnableMesh ()
	{
		bikerSwitchingMesh [0].renderer.enabled = true;// turn sprite on
		bikerSwitchingMesh [1].renderer.enabled = true;// turn sprite on
		blinkingObjects[0].renderer.enabled=true;// turn sprite on
		blinkingObjects[1].renderer.enabled=true;// turn sprite on
		blinkingObjects[2].renderer.enabled=true;// turn sprite on
		blinkingObjects[3].renderer.enabled=true;// turn sprite on
		blinkingObjects[4].renderer.enabled=true;// turn sprite on
		blinkingObjects[5].renderer.enabled=true;// turn sprite on
		blinkingObjects[6].renderer.enabled=true;// turn sprite on

		// isBikeCrashed stays true for 1.5 s after the meshes reappear, so Update cannot start a
		// new crash before then.
		yield return new WaitForSeconds (1.5f);
		isBikeCrashed = false;
	}
	// Starting Forward Animtion
	public void StartForwardAnimation()
	{
		fakeBike.SetActive(true);
		swipe.topVelocity=4.0f;
		// bikerSwitchingMesh slots 0 and 1 hold the rider's meshes from Start on.
		bikerSwitchingMesh[0].renderer.enabled = false;// turn sprite off
		bikerSwitchingMesh[1].renderer.enabled = false;// turn sprite off
		blinkingObjects[0].renderer.enabled=false;// turn sprite off
		blinkingObjects[1].renderer.enabled=false;// turn sprite off
		blinkingObjects[2].renderer.enabled=false;// turn sprite off
		blinkingObjects[3].renderer.enabled=false;// turn sprite off
		blinkingObjects[4].renderer.enabled=false;// turn sprite off
		blinkingObjects[5].renderer.enabled=false;// turn sprite off
		blinkingObjects[6].renderer.enabled=false;// turn sprite off
		fakeBike.GetComponent<Animator>().enabled =true;
	}
	// Stop Forward Animation
	public void StopForwardAnimation()
	{
		fakeBike.GetComponent<Animator>().enabled =false;
		fakeBike.SetActive(false);
		// Restores the speed cap from GameManager after the intro's fixed cap of 4.
		swipe.topVelocity=GameManager.instance.topVelocity;
		bikerSwitchingMesh[0].renderer.enabled = true;// turn sprite on
		bikerSwitchingMesh[1].renderer.enabled = true;// turn sprite on
		blinkingObjects[0].renderer.enabled=true;// turn sprite on
		blinkingObjects[1].renderer.enabled=true;// turn sprite on
		blinkingObjects[2].renderer.enabled=true;// turn sprite on
		blinkingObjects[3].renderer.enabled=true;// turn sprite on
		blinkingObjects[4].renderer.enabled=true;// turn sprite on
		blinkingObjects[5].renderer.enabled=true;// turn sprite on
		blinkingObjects[6].renderer.enabled=true;// turn sprite on
	}
	// Player only. Check the lanes after crashed, and switch the lane so that player can move to the desired lane after crashed
	public void ChangeBikeLaneOnCrashed()
	{
		// Bands on the bike's local z decide the steering direction. Bike at z = -1.0 is in
		// 0.4..-1.6, so it turns right until z reaches 0.9..1.1 (lane 0); z = -2.0 is in
		// -1.65..-3.8, so it turns left until -4.3..-4.6 (lane 5). z between -1.6 and -1.65
		// matches neither band.
		if(swipe.bike.transform.localPosition.z<=0.4f && swipe.bike.transform.localPosition.z>=-1.6f){
			crashRight=true;
		}else if(swipe.bike.transform.localPosition.z<=-1.65f){
			if(swipe.bike.transform.localPosition.z>=-3.8f){
				crashLeft=true;
			}
		}
		if(crashLeft){
			swipe.BikeTurnLeft();
		}else if(crashRight){
			swipe.BikeTurnRight();
		}
		// Once the bike reaches an edge-lane band, it holds there and clears the matching
		// direction flag so the turn stops.
		if(swipe.bike.transform.localPosition.z<=-4.3f){
			if(swipe.bike.transform.localPosition.z>=-4.6f){
				crashLeft=false;
				swipe.HoldOnLane();
				swipe.bikeLane=5;
			}
		}
		if(swipe.bike.transform.localPosition.z<=1.1f){
			if(swipe.bike.transform.localPosition.z>=0.9f){
				crashRight=false;
				swipe.HoldOnLane();
				swipe.bikeLane=0;
			}
		}
		
	}
	void SetCharacterAnimation(GameObject obj){
			// Bike names are trimmed before matching; names not listed play no animation, and the
			// three TheBeast variants share one clip.
			switch(GameManager.instance.currentBike.Name.Trim())
			{
				case "Default":					
					obj.GetComponent<Animation>().Play("Default");
					break;
				case "BlackMagic":
					obj.GetComponent<Animation>().Play("BlackMagic");
					break;
				case "DeathMachine":
					obj.GetComponent<Animation>().Play("DeathMachine");
					break;
				case "Juggernaut":
					obj.GetComponent<Animation>().Play("Juggernaut");
					break;
				case "Phantom":
					obj.GetComponent<Animation>().Play("Phantom");
					break;
				case "TheBeastPink":
					obj.GetComponent<Animation>().Play("TheBeast");
					break;
				case "TheBeastBlack1":
					obj.GetComponent<Animation>().Play("TheBeast");
					break;
				case "TheBeastBlack2":
					obj.GetComponent<Animation>().Play("TheBeast");
					break;
				case "TigerShark":
					obj.GetComponent<Animation>().Play("TigerShark");
					break;
			}
	}
}
