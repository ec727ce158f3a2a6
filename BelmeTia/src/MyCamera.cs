/*
 * Keeps the race camera on the user's bike. Start places it on the `from` marker. Each Update,
 * while isStopCamera is false, it eases toward the `to` marker during the countdown seconds 1 to
 * 4, then follows through FollowBike unless a shake or a shot change is pending. Setting
 * changeAngle starts a four-second shot change, and Shake starts a jitter that fades each frame.
 */
using UnityEngine;

/// <summary>
/// My camera. Follow the bike in race scene
/// </summary>
/// 
public class MyCamera : MonoBehaviour 
{
	/// <summary>
	/// The bike.
	/// </summary>
	public Transform target;
	
	/// <summary>
	/// The distance of the bike from the camera.
	/// </summary>
	public float distance = 10.0f;
	
	/// <summary>
	/// Subtracted from the bike's x to get the camera's x, so a positive value puts the camera at a
	/// lower x than the bike.
	/// </summary>
	public float bikeXfixer = 0f;
	
	/// <summary>
	/// Height of the camera.
	/// </summary>
	public float height = 5.0f;
	
	/// <summary>
	/// The height damping of the camera.
	/// </summary>
	public float heightDamping = 2.0f;
	
	/// <summary>
	/// The rotation damping of the camera.
	/// </summary>
	public float rotationDamping = 3.0f;
	
	/// <summary>
	/// Units per second for the bikeXfixer drift, and the factor on Time.deltaTime for the shot
	/// rotation lerps.
	/// </summary>
	public float cameraSwitchingSpeed = 2.0f;
	
	public bool isStopCamera = false;
	
	public GameObject to, from, secondRotation, thirdRotation;
	
	/// <summary>
	/// Shot index: starts at 0, the first changeAngle makes it 1, then it cycles 2, 3, 1.
	/// </summary>
	public int count = 0;
		
	private bool onGround = true;
	
	public bool changeAngle = false;
	
	public float waitTime = 0f;
	
	public GameObject crashBlood = null;
	
	public bool changingBikeFikerx = false;
	
	public Transform onAirTransform, onGroundTranform;

	public float wantedHeight = 0.0f;
	
	public float bikeGroundPosY = 0.0f;
	
	///Camera hard coded values
	public float camera_position = 4.4f;

	Quaternion  originRotation;
	float shake_decay;
	float shake_intensity;
	bool shaking_Flag;
	
	void Start()
	{
		isStopCamera = false;
		transform.position = from.transform.position;
		transform.rotation = from.transform.rotation;
	}

	///Function is for follow the bike and move the camera.
	void FollowBike()
	{
		float currHeight = transform.position.y;
		// Example: bike y 2 with height 5 gives 7, clamped to 0..13. With heightDamping 2 and a
		// 0.02 s frame, the lerp covers 4%, so 3 becomes 3.16.
		wantedHeight = target.position.y + height;
		
		if(target.position.y - bikeGroundPosY > 0.2f)
		{
			onGround = false;
		}
		else
		{
			onGround = true;
		}
		
		wantedHeight = Mathf.Clamp(wantedHeight,0, 13f);
		
		currHeight = Mathf.Lerp(currHeight, wantedHeight, heightDamping*Time.deltaTime);
		
		float depth = transform.position.z;
		
		// Change camera distance wrt the bike velocity
		if(target.rigidbody.velocity.x < -15f && target != null)
			depth = transform.position.z + 0.008f;
		else if(target.rigidbody.velocity.x > -15f && target != null)
			depth = transform.position.z - 0.025f;
		
		// Depth moves +0.008 per frame when x velocity is below -15 and -0.025 when above; at
		// exactly -15 it stays. The clamp keeps z within 10.3..12.5.
		depth = Mathf.Clamp(depth, 10.3f, 12.5f);
		
		transform.position = new Vector3(target.position.x - bikeXfixer, currHeight, depth);
	}

	///Camera follow the bike 
	void Update()
	{
		float currHeight = transform.position.y;
		
		if(isStopCamera == false)                              
		{
			if(GameManager.instance.sec >= 1 && GameManager.instance.sec <= 4)
			{
				// The bike is looked up by name every intro frame, and its y is stored as the
				// ground height that FollowBike tests (more than 0.2 above counts as airborne).
				target = GameObject.Find("UserBike").transform;
				bikeGroundPosY = target.transform.position.y;
				transform.rotation = Quaternion.Lerp(transform.rotation, to.transform.rotation, Time.deltaTime * 2f);
				transform.position = Vector3.Lerp(transform.position, new Vector3(target.position.x - bikeXfixer,target.transform.position.y + height,to.transform.position.z), Time.deltaTime * 2f);
			}
			else if(GameManager.instance.sec >= 4 && shaking_Flag == false && changeAngle == false)
			{
				FollowBike();
			}

			if(changeAngle)
			{
				// Each request restarts the four-second rotation window and starts the sideways
				// drift.
				waitTime = Time.time + 4f;
				changeAngle = false;
				changingBikeFikerx = true;
				if(count == 1)
					count = 2;
				else if(count == 2)
					count = 3;
				else
					count = 1;
			}
			
			// Drift stops past the shot's limit: below -1 for shot 1, below -4.3 for shot 2, above
			// 4 for shot 3. At speed 2, 0 to -1 takes 0.5 s.
			if(changingBikeFikerx)
			{
				if(count == 1)
				{

					bikeXfixer -= Time.deltaTime * cameraSwitchingSpeed;

					if(bikeXfixer < -1f)
					{
						changingBikeFikerx = false;
					}
				}
				else if(count == 2)
				{

					bikeXfixer -= Time.deltaTime * cameraSwitchingSpeed;

					if(bikeXfixer < -4.3f)
					{
						changingBikeFikerx = false;
					}
				}
				else if(count == 3)
				{

					bikeXfixer += Time.deltaTime * cameraSwitchingSpeed;

					if(bikeXfixer > 4f)
					{
						changingBikeFikerx = false;
					}
				}
			}
			
			if(Time.time < waitTime)
			{
				if(count == 1)
				{
					transform.rotation = Quaternion.Lerp(transform.rotation, secondRotation.transform.rotation, Time.deltaTime * cameraSwitchingSpeed);
				}
				else if(count == 2)
				{
					transform.rotation = Quaternion.Lerp(transform.rotation, thirdRotation.transform.rotation, Time.deltaTime * cameraSwitchingSpeed);
				}
				else
				{
					transform.rotation = Quaternion.Lerp(transform.rotation, to.transform.rotation, Time.deltaTime * cameraSwitchingSpeed);
				}
			}
			
			// With Shake's 0.2 intensity and 0.008 decay, the jitter lasts about 25 frames, and
			// FollowBike is skipped until shaking_Flag clears.
			if(shake_intensity>0){
				transform.position = new Vector3(target.position.x - bikeXfixer,
			                                 transform.position.y + Random.insideUnitSphere.y * shake_intensity,
			                                 transform.position.z + Random.insideUnitSphere.z * shake_intensity);
				transform.rotation = new Quaternion(
				originRotation.x + Random.Range (-shake_intensity,shake_intensity) * .05f,
				originRotation.y + Random.Range (-shake_intensity,shake_intensity) * .05f,
				originRotation.z + Random.Range (-shake_intensity,shake_intensity) * .05f,
				originRotation.w + Random.Range (-shake_intensity,shake_intensity) * .05f);
				shake_intensity -= shake_decay;
			}else{
				shaking_Flag = false;	
			}
		}
	}

	///This  function is for reset the camera position
	public void ResetCameraCurrentPosition()
	{
		// Applies one step of the same shot easing Update uses, so one call only moves part of the
		// way.
		if(Time.time < waitTime)
		{
			if(count == 1)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, secondRotation.transform.rotation, Time.deltaTime * cameraSwitchingSpeed);
			}
			else if(count == 2)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, thirdRotation.transform.rotation, Time.deltaTime * cameraSwitchingSpeed);
			}
			else
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, to.transform.rotation, Time.deltaTime * cameraSwitchingSpeed);
			}
		}
	}

	///Camera Shaking is for after using crystal
	public void BoostShake(){
	}

	///Camera Shake for crash down
	public void Shake(){
		originRotation = transform.rotation;
		shake_intensity = .2f;
		shake_decay = 0.008f;
		shaking_Flag = true;
	}
}
