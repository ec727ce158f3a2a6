/*
 * Drives one race bike, either the player's or a computer one as chosen by AI2. It reads keyboard
 * keys, on-screen touch buttons and vertical swipes, and slides the bike sideways between four
 * lanes. It also caps forward speed, applies NOS and coolant boosts, reacts to surface patches and
 * the finish trigger, and records jump statistics. Update reads input and stops sideways motion
 * once the bike's z falls in a lane's band. FixedUpdate applies the sideways motion, the speed
 * cap, braking and airborne tracking. The turn methods set the shared left, right and
 * isBikeChangingLane flags, and HoldOnLane clears them.
 */
using System;
using System.Collections;
using UnityEngine;

public class SwipeControl : MonoBehaviour {
	/// <summary>
	/// Receives every throttle, brake and boost value this script computes: accelInput, breaking,
	/// brakebuttonTouch, boostTouch and boostVelocityTouch.
	/// </summary>
	public VehicleParent vehicle;
	public PlayerController playercontrolerScript;
	/// <summary>
	/// Seconds spent with no wheel grounded during the race; at the finish it is added to the
	/// stored Achievement1 total.
	/// </summary>
	public float air_time;
	public bool achivmentflag;
	/// <summary>
	/// Highest world y reached while airborne; this is an absolute height, not a height above the
	/// take-off point.
	/// </summary>
	public float high_jump;
	public float high_jump_temp;
	/// <summary>
	/// Longest take-off-to-landing x distance in this race.
	/// </summary>
	public float distance_jump;
	public float distance_jump_temp;
	/// <summary>
	/// Set on leaving a Hurdle-tagged collider and cleared on touching one again; only the player
	/// bike updates it.
	/// </summary>
	private bool IsbikeInAir;
	public float distance_jump_onground_temp;
	public BikeAI bikeAI;
	public CarWheelColScript wheelcol;

	public static event Action BikeBoost_OnEvent;
	public static event Action BikeBoost_OffEvent;


	Vector3 touchStartPos;
	Vector3 touchEndPos;
	/// <summary>
	/// Minimum distance, in screen pixels, between touch start and end for the touch to count as a
	/// swipe.
	/// </summary>
	public float dragDistance;
	/// <summary>
	/// Magnitude of the forward speed cap; the bike travels along negative x, so LockVelocity
	/// compares velocity.x with -topVelocity.
	/// </summary>
	public float topVelocity;
	/// <summary>
	/// True while grounded; it latches so that take-off and landing are each recorded once per
	/// jump.
	/// </summary>
	public bool distance_jump_handler=true;
	int upCount;
	int downCount;
	int leftCount;
	int rightCount;

	public GameObject bike;

	public bool left;
	public bool right;
	public float accel;

	public bool AI2;
	public bool coolant;
	public bool finish;

	public bool isBikeChangingLane;
	/// <summary>
	/// Player input is read only while this is true; autorotate triggers set it false and
	/// autorotatefinish sets it back to true.
	/// </summary>
	public bool isInputLock=true;
	public bool isLastLane;
	public bool isFirstLane;
	/// <summary>
	/// Lane number from 1 to 4; turnLeft raises it and turnRight lowers it.
	/// </summary>
	public int bikeLane;

	/// <summary>
	/// Sideways velocity; only z is used, negative when moving toward lane 4 and positive toward
	/// lane 1.
	/// </summary>
	public Vector3 speed;
	/// <summary>
	/// Bike's local z, rounded to one decimal, compared against each lane's band.
	/// </summary>
	public double bikePositionOnLane;
	public float nextInputDelay;

	public bool swipeON;
	public GUITexture nos;

	/// <summary>
	/// Lets the finish-line trigger run only once.
	/// </summary>
	bool onTriggerflagOnce=true;

	public GUITexture leftButton;
	public GUITexture rightButton;

	/// <summary>
	/// Set when a computer brake is requested while airborne, so the brake is applied after
	/// landing.
	/// </summary>
	private bool blockedInAir=false;

	public float boostTime;


	public Vector3 eulerAngleVelocity;
	public bool wheely = false;
	public int countwheely = 0;
	public bool hurdel = false;
	public bool computerBrake=false;
	public float steeringSpeed;

	public bool calledOnce;
	public GameObject MainCamera;
	public GameObject orbitingCamera;



	public Animation BikerAnim;

	public bool isCrashed;
	public bool crashCallOnce = false;
	public bool patchBool;
	private float waitTimeR=0;
	/// <summary>
	/// Seconds of NOS left, reduced by frame time while boost is held; at zero, holding boost turns
	/// it off.
	/// </summary>
	public float boostCounter = 8;

	public bool RotatingMeshFlagLeft;
	public bool RotatingMeshFlagRight;

	public GameObject handle;
	public GameObject frontShoks;
	public GameObject backShoks;
	public GameObject frontTire;
	public GameObject backTire;
	public GameObject body;

	public Quaternion rotatingMeshAngle;

	public HUDController hud;
	
	public AudioSource mudPatchSound;
	public AudioSource laneSwitchingSound;
	public AudioSource raceEndSound;

	public float downForceFactor;
	public float MudPatchDragMultiplier;
	public GameObject[] Boostparticals;


	public static event Action<String,float> Achievement_Event;
	public static event Action BikeHitGround_Event;
	public static event Action BikeOnAir_Event;
	public static event Action<String> PatchTrigger_Event;
	public static event Action<String> PatchExit_Event;
	public static event Action<String> raceFinish_Event;
	/// <summary>
	/// For AI bikes, picks a random cap from 3 to 1.5 below the manager's value. For example, 20
	/// gives a cap between 17 and 18.5. On first run it also stores ten zero record times.
	/// </summary>
	void Start()
	{
		if (AI2)
		{
			topVelocity = GenRandomNum(GameManager.instance.topVelocity - 3f, GameManager.instance.topVelocity - 1.5f);
		}
		high_jump = 0;
		distance_jump = 0;
		achivmentflag = true;
		if (!AI2) {
			laneSwitchingSound.loop = false;
			raceEndSound.loop = false;
			// Only the player bike looks up the HUD and the touch buttons, so for AI bikes these
			// fields stay unset.
			hud = GameObject.Find ("HUD").GetComponent<HUDController> ();
		}

		if (PlayerPrefsX.GetFloatArray ("RecordBikeRaceTime").Length == 0) {
			float[] RecordBikeRaceTime = new float[10];
			for (int i = 0; i < RecordBikeRaceTime.Length; i++) {
				RecordBikeRaceTime [i] = 0;
			}
			PlayerPrefsX.SetFloatArray ("RecordBikeRaceTime", RecordBikeRaceTime);
		}

		if (!AI2) {
			leftButton = GameObject.Find ("Up").GetComponent<GUITexture> ();
			rightButton = GameObject.Find ("Down").GetComponent<GUITexture> ();
			nos = GameObject.Find ("NosButton").GetComponent<GUITexture> ();
		}
		calledOnce = true;
		isInputLock = true;
		finish = false;
		isLastLane = false;
		isFirstLane = false;
		left = false;
		right = false;
		isBikeChangingLane = false;
		blockedInAir = false;
		wheely = false;
	}

	float GenRandomNum( float min,float max){
		return UnityEngine.Random.Range(min,max);
	}

	/// <summary>
	/// FixedUpdate moves the bike sideways only while left or right is set, so clearing both parks
	/// the bike where it is.
	/// </summary>
	public void HoldOnLane () {
		RotatingMeshFlagLeft = false;
		RotatingMeshFlagRight = false;
		left = false;
		right = false;
		isBikeChangingLane = false;
		if (AI2) {
			bikeAI.isPatchComing = false;
			bikeAI.ResetLaneBool();
		} else if (!AI2) {
			laneSwitchingSound.Stop ();
		}
	}

	// Update is called once per frame
	void Update () {
		// calledOnce makes the camera lookup and the first throttle happen once, on the first
		// frame after the race starts. Before the start the bike idles with the computer brake on.
		if (calledOnce && GameManager.instance.start) {
			computerBrake = false;
			calledOnce = false;
			MainCamera = GameObject.Find ("Main Camera");
			MovingBike ();
		}
		else if(!GameManager.instance.start)
		{
			IdleBike();
			computerBrake = true;
			
		}
		
		if(!AI2 && GameManager.instance.start && !finish &&isInputLock){
			

			// The up key steers toward lane 4 and the down key toward lane 1. Key-down plays the
			// lane sound once, the held key keeps steering every frame, and key-up clears
			// isBikeChangingLane so the lane 2 and 3 snaps can stop the bike.
			if (Input.GetKeyDown ("up") && !isLastLane) {
				laneSwitchingSound.Stop ();
				laneSwitchingSound.Play ();
			}

			if (Input.GetKey("up") && !isLastLane) {
				isFirstLane = false;
				BikeTurnLeft ();
			}

			if (Input.GetKeyUp ("up")) {
				isBikeChangingLane = false;
			}
			
			if (Input.GetKeyDown("down") && !isFirstLane) {
				laneSwitchingSound.Stop ();
				laneSwitchingSound.Play ();
			}

			if (Input.GetKey("down") && !isFirstLane) {
				isLastLane = false;
				BikeTurnRight ();
			}

			if (Input.GetKeyUp ("down")) {
				isBikeChangingLane = false;


			}




			// NOS is blocked while coolant is active, after a crash, or when the player has fewer
			// than one Nos.
			if (Input.GetKey ("c") ||  gamePlayEvents._NosPresed ) {
				if (!gamePlayEvents._isCoolantActive && !isCrashed && UserState.SharedInstance.Data.Nos >= 1) {
					if (boostCounter > 0) {
						BoostButtonOn ();
						boostCounter -= Time.deltaTime;
					} else {
						BoostButtonOff ();
					}
				}
			}
			if (Input.GetKeyUp ("c") || !gamePlayEvents._NosPresed) {
				if (!gamePlayEvents._isCoolantActive && !isCrashed && UserState.SharedInstance.Data.Nos >= 1) {
					BoostButtonOff ();
				}
			}
			
		}
		if(AI2 && GameManager.instance.start ){
			
			// bikeLane already holds the target lane, and the bike is stopped when its rounded z
			// enters that lane's band. For example, moving left into lane 3 stops between -1.8 and
			// -2.0, and moving right into lane 1 stops between 0.0 and 0.2.
			if(left || right){
				isBikeChangingLane = true;
				bikePositionOnLane = bike.transform.localPosition.z;
				bikePositionOnLane = System.Math.Round(bikePositionOnLane,1);
				if(left == true && bikeLane == 2 && bikePositionOnLane <= -0.9  && bikePositionOnLane >= -1.1)
				{
					HoldOnLane();
				}
				else if(left == true && bikeLane == 3 && bikePositionOnLane <= -1.8  && bikePositionOnLane >= -2.0)
				{
					HoldOnLane();
				}
				else if(left == true && bikeLane == 4 && bikePositionOnLane <= -2.8  && bikePositionOnLane >= -3.2)
				{
					HoldOnLane();
				}
				if(right == true && bikeLane == 3 && bikePositionOnLane <= -1.8  && bikePositionOnLane >= -2.0)
				{
					HoldOnLane();
				}
				else if(right == true && bikeLane == 2 && bikePositionOnLane <= -0.9  && bikePositionOnLane >= -1.1)
				{
					HoldOnLane();
				}
				else if(right == true && bikeLane == 1 && bikePositionOnLane <= 0.2 && bikePositionOnLane >= -0.0)
				{
					HoldOnLane();
				}
			}
		}
		
		if(!AI2 && GameManager.instance.start)
		{
			// The first two checks read last frame's rounded position, before it is refreshed
			// below.
			if(left || right){
				if(!isCrashed && bikePositionOnLane <= -3.0){
					isLastLane=true;
				}
				if(!isCrashed && right == true && bikePositionOnLane <= 0.25 && bikePositionOnLane >= 0.15f)
				{
					isFirstLane = true;
				}
				
				bikePositionOnLane = bike.transform.localPosition.z;
				
				bikePositionOnLane = System.Math.Round(bikePositionOnLane,1);
				
				// For the player, bikeLane is derived from position. Lanes 2 and 3 snap only after
				// steering input is released, so holding a key passes through them. For example,
				// releasing at z -1.84 rounds to -1.8 and settles in lane 3.
				if(!isCrashed && left == true &&  !isLastLane && bikePositionOnLane <= -2.8f && bikePositionOnLane >= -3.0)
				{
					
					bikeLane = 4;
					isLastLane=true;
					HoldOnLane();
				}
				else if(!isCrashed && !isBikeChangingLane && bikePositionOnLane <= -1.8f && bikePositionOnLane >= -1.9f)
				{
					bikeLane = 3;
					HoldOnLane();
					
				}
				else if(!isCrashed && !isBikeChangingLane && bikePositionOnLane <= -0.75 && bikePositionOnLane >= -0.85f)
				{
					bikeLane = 2;
					HoldOnLane();
				}
				else if(!isCrashed && right == true && bikeLane > 1 && !isFirstLane && bikePositionOnLane <= 0.25 && bikePositionOnLane >= 0.15f)
				{
					bikeLane = 1;
					isFirstLane=true;
					HoldOnLane();
				}
			}
		}
		
		
		// Touch input mirrors the keys: Began plays the lane sound once, Stationary keeps
		// steering, and Ended releases the lane latch. A touch that ends more than dragDistance
		// from where it began is a swipe, handled by Controls_swipe.
		if (!AI2 && GameManager.instance.start && !finish && isInputLock)
			if (Input.touchCount > 0)
				foreach (Touch touch in Input.touches)
				{
					if (touch.phase == TouchPhase.Began)
						touchStartPos = touch.position;
					if (touch.phase == TouchPhase.Ended)
					{
						touchEndPos = touch.position;
						if (Vector3.Distance(touchStartPos, touchEndPos) > dragDistance)
							Controls_swipe();
					}
					
					// The "Up" button steers toward lane 4 just like the up key, and the "Down"
					// button below steers toward lane 1.
					if (leftButton.HitTest(touch.position))
					{
						if (touch.phase == TouchPhase.Began )
						{
							if (!isLastLane)
							{
								isFirstLane = false;
								BikeTurnLeft();
								laneSwitchingSound.Stop();
								laneSwitchingSound.Play();
							}
						}
						else if (touch.phase == TouchPhase.Stationary)
						{
							
							if (!isLastLane)
							{
								isFirstLane = false;
								BikeTurnLeft();
							}
						}
						else if (touch.phase == TouchPhase.Ended)
						{
							isBikeChangingLane = false;
						}
					}
					
					if (rightButton.HitTest(touch.position))
					{
						if (touch.phase == TouchPhase.Began )
						{
							
							if (!isFirstLane)
							{
								
								isLastLane = false;
								BikeTurnRight();
								laneSwitchingSound.Stop();
								laneSwitchingSound.Play();
							}
						}
						else if (touch.phase == TouchPhase.Stationary)
						{
							
							if (!isFirstLane)
							{
								isLastLane = false;
								BikeTurnRight();
							}
						}
						else if (touch.phase == TouchPhase.Ended)
						{
							
							isBikeChangingLane = false;
						}
					}
					
					// In the touch path the NOS counter drains only in the Stationary phase.
					if (nos.HitTest(touch.position)   && UserState.SharedInstance.Data.Nos >= 1)
					{
						
						if (touch.phase == TouchPhase.Began)
						{
							if (boostCounter > 0){
								BoostButtonOn ();
							}
						}
						else if (touch.phase == TouchPhase.Stationary)
						{
							if(boostCounter > 0){
								boostCounter -= Time.deltaTime;
							}else{
								BoostButtonOff ();
							}
							
						}
						else if (touch.phase == TouchPhase.Ended){
							BoostButtonOff ();}
					}
					
					
				}
		
		if( finish )
		{
			IdleBike();
			
		}


		// Euler x lies between 0 and 360, so this range covers pitches beyond 50 degrees one way
		// and beyond 41 degrees the other. In that case a z-axis torque of 1000 is added each
		// frame.
		if (this.transform.rotation.eulerAngles.x > 50) {
			if (this.transform.rotation.eulerAngles.x < 319) {
				this.rigidbody.AddTorque (new Vector3 (0, 0, 1000));
			}
		}
	}

	void FixedUpdate() {
		// While airborne the bike accumulates air time and tracks its maximum height; at y above
		// 10 it plays the HUD sound every step. The first airborne step stores the take-off x and
		// raises BikeOnAir_Event.
		if (!isCrashed && !AI2 && !vehicle.oneGrounded && (GameManager.instance.start && !finish))
		{
			air_time = air_time+Time.deltaTime;
			high_jump_temp = transform.position.y;	
			if(high_jump_temp>high_jump){
				high_jump = high_jump_temp;
			}	
			if(high_jump_temp>10){
				hud.highJumpSound();
			}
			if(distance_jump_handler){
				distance_jump_temp = transform.position.x;
				distance_jump_handler = false;
				BikeOnAir_Event();
			}
			
		}
		// On landing, the jump length is the landing |x| minus the take-off |x|. For example, a
		// take-off at x -100 and a landing at -135 gives 35, which plays the sound because it is
		// above 30 and may become the new best.
		if (!isCrashed && !AI2 && vehicle.oneGrounded && (GameManager.instance.start && !finish)){
			if(distance_jump_handler == false){
				
				distance_jump_onground_temp = transform.position.x;
				distance_jump_handler = true;
				BikeHitGround_Event();
				var landingDistance = Mathf.Abs(distance_jump_onground_temp);
				var takeOffDistance = Mathf.Abs(distance_jump_temp);
				var jumpDistance = landingDistance - takeOffDistance;
				if (jumpDistance>30){
					hud.distanceJumpSound();
				}
				if(jumpDistance > distance_jump){
					distance_jump = jumpDistance;
				}
			}
		}
		
		// achivmentflag makes the achievements get stored only once after the finish.
		if(finish && achivmentflag && !AI2){
			achivmentstore();
			achivmentflag = false;
		}
		
		
		
		
		if (!isCrashed){
			
			// Device tilt beyond 0.2 pitches the airborne bike by a rotation rate that
			// AccelRotation sets.
			if(Mathf.Abs(Input.acceleration.x) > 0.2f){
				if(!AI2 && !vehicle.oneGrounded && (GameManager.instance.start && !finish) )
				{
					AccelRotation();
					Quaternion deltaRotation = Quaternion.Euler(eulerAngleVelocity * Time.deltaTime);
					rigidbody.MoveRotation(rigidbody.rotation * deltaRotation);
				}
			}
		}
		// The computer brake acts only while the bike moves forward, that is, while velocity.x is
		// below 0.
		if(computerBrake){
			if(rigidbody.velocity.x < 0){
				ComputerGeneratedBrake();
			}
		}
		
		
		// LockVelocity runs every physics step, so it replaces accelInput set elsewhere with -0.90,
		// or with accel while the race runs.
		LockVelocity();
		// A brake requested in the air is applied once a wheel touches down. When the x speed
		// rounds to 0, the throttle is restored and the latch cleared.
		if(blockedInAir && vehicle.oneGrounded){
			vehicle.breaking = 10f;
			vehicle.brakebuttonTouch = true;
			if(Mathf.RoundToInt(rigidbody.velocity.x) == 0){
				MovingBike();
				blockedInAir = false;
			}
		}

		if (!AI2) {
			if (left || right) {
				if (GameManager.instance.start && !finish)
				{
					// Each step z moves by speed.z times the frame time, for example 5 × 0.02 =
					// 0.1. A crashed bike may range wider, from -2.2 to 3.23, than the normal
					// -0.55 to 2.55.
					float newZ = 0;
					if(isCrashed){
						newZ = Mathf.Clamp (rigidbody.position.z + speed.z * Time.deltaTime, -2.2f,3.23f);
					}
					else{
						
						newZ = Mathf.Clamp (rigidbody.position.z + speed.z * Time.deltaTime, -0.55f,2.55f);
					}
					
					bike.rigidbody.MovePosition (new Vector3 (rigidbody.position.x,rigidbody.position.y,newZ));
					
					
				}
			}
		}
		if(AI2){
			if (left || right) {
				if (GameManager.instance.start && !finish)
				{
					float newZ = Mathf.Clamp (rigidbody.position.z + speed.z * Time.deltaTime, -0.55f,2.55f);
					bike.rigidbody.MovePosition (new Vector3 (rigidbody.position.x,rigidbody.position.y,newZ));
					
					
				}
			}
		}
	}

	public void Controls_swipe()
	{
		// Horizontal swipes are ignored; screen y grows upward, so an upward swipe moves toward
		// lane 4.
		if (Mathf.Abs(touchEndPos.x - touchStartPos.x) > Mathf.Abs(touchEndPos.y - touchStartPos.y))
		{
		}
		else
		{
			if (touchEndPos.y > touchStartPos.y)  //If the movement was up
			{
				turnLeft();
			}
			else
			{   //Down swipe
				turnRight();
			}
		}
	}



	/// <summary>
	/// For example, Round(1.2345f, 2) computes 123.45, rounds it to 123, and returns 1.23.
	/// </summary>
	public static float Round(float value, int digits)
	{
		float mult = Mathf.Pow(10.0f, (float)digits);
		return Mathf.Round(value * mult) / mult;
	}


	/// <summary>
	/// Maps the lane band of bikePositionOnLane to a fixed world z: the band from -2.63 to -3.20
	/// maps to -0.55, and each following band maps 1.1 higher, up to 2.55. Clamping with equal
	/// bounds returns that bound; outside every band, z is only clamped to -0.55 to 2.55.
	/// </summary>
	private void BikeCenterOnLane(){

		double newbikePosZ = 0;
		newbikePosZ = Mathf.Clamp (rigidbody.position.z, -0.55f, 2.55f);
		if(bikePositionOnLane <= -2.63f && bikePositionOnLane > -3.20f){
			newbikePosZ = Mathf.Clamp (rigidbody.position.z, -0.55f, -0.55f);
		}else if(bikePositionOnLane <= -1.57f && bikePositionOnLane > -2.63f){
			newbikePosZ = Mathf.Clamp (rigidbody.position.z, 0.55f, 0.55f);
		}else if(bikePositionOnLane <= -0.60f && bikePositionOnLane >-1.57f){
			newbikePosZ = Mathf.Clamp (rigidbody.position.z, 1.55f, 1.55f);
		}else if(bikePositionOnLane <= 0.36f && bikePositionOnLane > -0.60f){
			newbikePosZ = Mathf.Clamp (rigidbody.position.z, 2.55f, 2.55f);	
		}
		bike.rigidbody.MovePosition (new Vector3 (rigidbody.position.x,rigidbody.position.y,(float)newbikePosZ));
		Debug.Log("<color=yellow>"+bike.rigidbody.position.z+"</color>");
	}





	/// <summary>
	/// Used by swipes; it changes bikeLane at once and starts one lane move. It does nothing at
	/// lane 4, and it leaves isBikeChangingLane false so the next lane band can stop the bike.
	/// </summary>
	public void turnLeft(){
		if(bikeLane < 4){
			
			bikeLane ++;
			speed = new Vector3 (0, 0, -steeringSpeed);
			left = true;
		}
	}
	
	
	public void turnRight(){
		if(bikeLane > 1){
			bikeLane --;
			speed = new Vector3 (0, 0, steeringSpeed);
			right = true;
		}
	}
	

	
	/// <summary>
	/// Called every frame while steering is held, and it does not change bikeLane. A crashed bike
	/// steers regardless of the lane limit.
	/// </summary>
	public void BikeTurnLeft(){
		rotatingMeshAngle = Quaternion.Euler (0, 150, 0);
		RotatingMeshFlagLeft = true;

		if (bikeLane < 4 || isCrashed)
		{
			isBikeChangingLane = true;
			speed = new Vector3 (0, 0, -steeringSpeed);
			left = true;
		}
	}

	
	public void BikeTurnRight(){
		rotatingMeshAngle = Quaternion.Euler (0, 200, 0);
		RotatingMeshFlagRight = true;
		if(bikeLane > 1 || isCrashed)
		{
			isBikeChangingLane = true;
			speed = new Vector3 (0, 0, steeringSpeed);
			right = true;
		}
	}
	
	
	
	/// <summary>
	/// With topVelocity 20 and no boost, a velocity.x below -20 gets -0.9 throttle to slow it. A
	/// boost sets boostVelocityTouch to -10, which moves the threshold to -30. Because this runs
	/// every physics step, it overrides other throttle writes.
	/// </summary>
	private void LockVelocity()
	{
		
		if (rigidbody.velocity.x < (-topVelocity + vehicle.boostVelocityTouch)){
			vehicle.accelInput = -0.90f;
		}
		else if (GameManager.instance.start && !finish)
		{
			vehicle.accelInput = accel;
		}
	}

	IEnumerator ResetCou(){
		yield return new WaitForSeconds(0.03f);

	}

	/// <summary>
	/// Only the player bike tracks IsbikeInAir, and only these two handlers read or write it.
	/// </summary>
	void OnCollisionEnter (Collision collision) {
		if (IsbikeInAir && !isCrashed && !AI2 && collision.collider.tag == "Hurdle" ) {
			IsbikeInAir = false;
			if (MainGameManagers.IsLogEnabled) Debug.Log(collision.gameObject.tag + "<color=green>bike is collided with hurdle tagg</color>" + vehicle.oneGrounded);
		}
	}

	void OnCollisionExit(Collision collision)
	{
		if(!IsbikeInAir && !AI2 && collision.collider.tag == "Hurdle"){
			IsbikeInAir = true;
			if (MainGameManagers.IsLogEnabled) Debug.Log(collision.gameObject.tag + "<color=green>bike collision exit from hurdle</color>");
			
		}
	}
	

	
	public string RandomAnim(){
		// Range with int arguments excludes 5, so stuntNumber is 1 to 4 and the last branch is never
		// reached.
		int stuntNumber = UnityEngine.Random.Range (1 ,5);
		if (stuntNumber == 1) {
			return "Stunt1";		
		} else if (stuntNumber == 2) {
			return "Stunt2";
		} else if (stuntNumber == 3) {
			return "Stunt3";
		} else if (stuntNumber == 4) {
			return "Stunt3";
		} else {
			return "Stunt1";		
		}
	}
	
	/// <summary>
	/// Keeps isBikeChangingLane set, checking every 0.03 s, until bikeLane reaches one above its
	/// starting value.
	/// </summary>
	IEnumerator RoundMovement(){
		int startingLane = bikeLane;
		int endLane      = bikeLane +1;
		while(bikeLane != endLane){
			isBikeChangingLane = true;
			yield return new WaitForSeconds(0.03f);
		}
		
		yield return null;
	}
	
	
	
	void OnTriggerEnter(Collider collision)
	{
		
		// The player bike's first finish-line contact raises the finish event, stops the camera
		// and plays the end sound.
		if(collision.gameObject.tag == "FinishLine" && !AI2  && onTriggerflagOnce )
		{
			
			raceFinish_Event(collision.gameObject.tag);
			onTriggerflagOnce=false;
			
			GameManager.instance.play = false;

			if (MainGameManagers.IsLogEnabled) Debug.Log("Race Finished Detected !!");
			MainCamera.GetComponent<MyCamera>().isStopCamera = true;

			raceEndSound.Play ();
		}
		else if(collision.gameObject.tag == "Invoke" && collision.gameObject.name == "InvokeAnim")
		{
		}
		

		// Making the rigidbody kinematic stops physics from moving the bike any further.
		if(collision.gameObject.name == "StopBike")
		{
			finish = true;
			IdleBike();
			gameObject.rigidbody.isKinematic = true;
		}
		
		//AutoRotateLockInput123 : only for inputLock not for bike Auto Rotation
		if(collision.gameObject.tag == "AutoRotateLockInput123") {
			isInputLock = false;
		}
		// Each entry into an autorotate trigger blocks input, steers toward lane 4 and scales the
		// velocity by 1.2.
		if(collision.gameObject.tag == "autorotate") {
			isInputLock = false;
			isFirstLane = false;
			BikeTurnLeft();
			gameObject.rigidbody.velocity *= 1.2f;
		}
		if(collision.gameObject.tag=="autorotatefinish"){
			isBikeChangingLane = false;
			isInputLock = true;
		}
		
		
		if(collision.gameObject.tag == "Patch") {
			if(!AI2){
				PatchTrigger_Event(collision.gameObject.name);
			}
			patchBool = true;
			// Mud cuts the player's x speed by 20% once on entry, for example from -25 to -20.
			// Water, ice and grass raise drag until exit, and water's drag also decays while the
			// bike is inside.
			if(collision.gameObject.name == "MudPatch"){
				var breakingvalueforcorrence =Mathf.Abs(bike.rigidbody.velocity.x) * MudPatchDragMultiplier;
				
				if(!AI2){
					mudPatchSound.Play();
					if(!bike.rigidbody.isKinematic){
						float resultvelocity = bike.rigidbody.velocity.x;
						resultvelocity = resultvelocity - ((resultvelocity * 20)/100);
						bike.rigidbody.velocity = new Vector3(resultvelocity,bike.rigidbody.velocity.y,bike.rigidbody.velocity.z);
					}
				}

			}else if(collision.gameObject.name == "WaterPatch"){
				bike.rigidbody.drag = 0.9f;
				StartCoroutine("DoSomething");
			}else if(collision.gameObject.name == "IcePatch"){
				bike.rigidbody.drag = 0.87f;
			}else if(collision.gameObject.name == "GrassPatch"){
				bike.rigidbody.drag = 8.4f;
			}else if(collision.gameObject.name == "Coolant"){
				coolant = true;
				BoostOn();
			}
		}
	}



	/// <summary>
	/// Leaving a patch restores drag to 0.01 and stops the water drag decay.
	/// </summary>
	void OnTriggerExit(Collider collision) {
		if (collision.gameObject.tag == "Patch"){
			if(!AI2){
				PatchExit_Event(collision.collider.name);
			}
			
			patchBool = false;
			
			if(collision.gameObject.name == "MudPatch"){
				if(!AI2){
					if (MainGameManagers.IsLogEnabled) Debug.Log("vehicle.accelInput patch break valuye===== " + vehicle.accelInput);
					mudPatchSound.Stop();
				}
				
			}else if(collision.gameObject.name == "WaterPatch"){
				bike.rigidbody.drag = 0.01f;
				StopCoroutine("DoSomething");
			}else if(collision.gameObject.name == "IcePatch"){
				bike.rigidbody.drag = 0.01f;
			}else if(collision.gameObject.name == "GrassPatch"){
				bike.rigidbody.drag = 0.01f;
			}
		}
	}
	
	/// <summary>
	/// Lowers drag by 0.05 each frame until it is at or below 0.01, which takes about 18 frames
	/// from 0.9.
	/// </summary>
	IEnumerator DoSomething()
	{
		while(bike.rigidbody.drag > 0.01f)
		{
			bike.rigidbody.drag -= 0.05f;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Brakes only with a wheel on the ground; otherwise the request is dropped.
	/// </summary>
	public void UserGeneratedBrake(){
		if(vehicle.oneGrounded){
			vehicle.breaking = 10f;
			vehicle.brakebuttonTouch = true;
		}
	}
	
	/// <summary>
	/// Unlike UserGeneratedBrake, an airborne request is deferred through blockedInAir until
	/// landing.
	/// </summary>
	public void ComputerGeneratedBrake(){
		if(vehicle.oneGrounded){
			vehicle.breaking = 10f;
			vehicle.brakebuttonTouch = true;
		}else{
			blockedInAir = true;
		}
	}
	
	public void AIBikeCrashBreak(){
		StartCoroutine("waitforReset");	
	}
	
	/// <summary>
	/// Keeps computerBrake on for one second, during which FixedUpdate brakes whenever the bike
	/// moves forward.
	/// </summary>
	IEnumerator waitforReset(){
		computerBrake = true;
		if(vehicle.oneGrounded){
			vehicle.breaking = 10f;
			vehicle.brakebuttonTouch = true;
		}else{
			blockedInAir = true;
		}
		
		yield return new WaitForSeconds(1.0f);
		computerBrake = false;
		
	}
	
	/// <summary>
	/// The zero throttle holds only where LockVelocity does not overwrite it, which is before the
	/// start or after the finish.
	/// </summary>
	public void IdleBike(){
		ComputerGeneratedBrake();
		vehicle.accelInput = 0;
	}
	
	/// <summary>
	/// Restores throttle only during the race and not in the last lane.
	/// </summary>
	public void MovingBike(){
		if(!finish && GameManager.instance.start){
			if(!isLastLane)
				vehicle.accelInput = accel;
		}
	}
	
	public void RotatLeft() {
		bike.transform.Rotate(0, 0, 15);
	}
	
	public void RotatRight() {
		bike.transform.Rotate(0, 0, -15);
	}
	
	
	/// <summary>
	/// Coolant boost raises the speed cap by 10 and then ends after boostTime seconds. The
	/// coroutine is started by name so it can be stopped by name. The coolant flag that blocks NOS
	/// is set inside the particle loop, so an empty array leaves it unchanged.
	/// </summary>
	public void BoostOn() {
		if(!AI2){
			foreach(GameObject particals in Boostparticals){
				particals.SetActive(true);
				gamePlayEvents._isCoolantActive = true;
			}
		}
		

		
		vehicle.boostTouch = true;
		vehicle.boostVelocityTouch = -10;
		
		
		StartCoroutine("BoostOff",boostTime);
	}
	
	IEnumerator BoostOff(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if(!AI2){
			foreach(GameObject particals in Boostparticals){
				particals.SetActive(false);
				gamePlayEvents._isCoolantActive = false;
			}
		}
		
		vehicle.boostTouch = false;
		
		vehicle.boostVelocityTouch = 0;
		
	}
	
	
	/// <summary>
	/// Raises the on-event and adds a 1500 push along -x on every call, so holding the key pushes
	/// the bike every frame.
	/// </summary>
	public void BoostButtonOn() {
		BikeBoost_OnEvent();
		if(!AI2){
			foreach(GameObject particals in Boostparticals){
				particals.SetActive(true);
			}
		}
		
		vehicle.boostTouch = true;

			if(patchBool && rigidbody.velocity.x > -10){
				rigidbody.AddForce(new Vector3(-1500,0,0));
			}else{
				rigidbody.AddForce(new Vector3(-1500,0,0));	
			}
		
		
		
		vehicle.boostVelocityTouch = -10;
	}
	
	
	/// <summary>
	/// Raises the off-event only while the NOS press flag is set.
	/// </summary>
	public void BoostButtonOff() {
		if(gamePlayEvents._NosPresed){
			BikeBoost_OffEvent();
		}
		if(!AI2){
			foreach(GameObject particals in Boostparticals){
				particals.SetActive(false);
			}
		}
		
		vehicle.boostTouch = false;
		
		vehicle.boostVelocityTouch = 0;
	}

	public void StopBikerAnimations(){
		}
	
	
	/// <summary>
	/// For example, a tilt of 0.3 gives a pitch rate of 60 degrees per second, and 0.6 gives 120,
	/// which is clamped to 90.
	/// </summary>
	public void AccelRotation()
	{
		if (MainGameManagers.IsLogEnabled) Debug.Log("ABSSSSSSSSSSSSSSS" + 100f * Input.acceleration.x);
		float pitchSpeed = 200f * Input.acceleration.x;
		pitchSpeed = Mathf.Clamp(pitchSpeed, -90f, 90f);
		eulerAngleVelocity = new Vector3(pitchSpeed, 0, 0);
	}
	
	/// <summary>
	/// Achievement1 adds this race's air time to the stored total, for example 12.5 + 3.0 = 15.5.
	/// Achievements 2 and 3 keep the best value. The HUD receives the total and the two bests.
	/// </summary>
	public void achivmentstore(){
		
		float achievementvalue1 = PlayerPrefs.GetFloat ("Achievement1");
		float achievementvalue2 = PlayerPrefs.GetFloat ("Achievement2");
		float achievementvalue3 = PlayerPrefs.GetFloat ("Achievement3");

		achievementvalue1 = achievementvalue1 + air_time;
		PlayerPrefs.SetFloat("Achievement1",achievementvalue1);
		Achievement_Event("Achievement1",air_time);
		if(MainGameManagers.IsLogEnabled)Debug.Log ("race is finish and Air Time is "+achievementvalue1);
		
		if(achievementvalue2<high_jump){
			PlayerPrefs.SetFloat("Achievement2",high_jump);
			Achievement_Event("Achievement2",high_jump);
			achievementvalue2 = PlayerPrefs.GetFloat ("Achievement2");
			if(MainGameManagers.IsLogEnabled)Debug.Log ("New Jump Hight "+achievementvalue2);
		}
		
		
		if(MainGameManagers.IsLogEnabled) Debug.Log("Distance Jump Old Value "+achievementvalue3);
		if(achievementvalue3<distance_jump){
			PlayerPrefs.SetFloat("Achievement3",distance_jump);
			Achievement_Event("Achievement3",distance_jump);
			achievementvalue3 = PlayerPrefs.GetFloat ("Achievement3");
			if(MainGameManagers.IsLogEnabled)Debug.Log ("New Jump Distance "+achievementvalue3);
		}

		hud.Achi_Comp (achievementvalue1,achievementvalue2,achievementvalue3);

	

	}



}
