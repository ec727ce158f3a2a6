/*
 * Drives the camera for the player's bike in phases keyed on GameManager.instance.sec. From 1 to 4
 * seconds Update eases the camera toward _cam1positon and keeps recording the bike's height as
 * _bikeStartY. After 4 seconds LateUpdate follows the bike plus offset, with optional smoothing
 * and per-axis locks, pitches the camera by the bike's height above that recorded value, and
 * applies at most one pending view change per frame. The target and its rigidbody are looked up by
 * the name UserBike when not assigned.
 */
using UnityEngine;

public class BikeFollowScript : MonoBehaviour {
	public Transform t_camera;
	
	public GameObject _camStartpositon;
	public GameObject _cam1positon;
	public GameObject _cam2positon;
	public GameObject _cam3positon;
	
	public bool LockX;
	public bool LockY;
	public bool LockZ;
	public bool useSmoothing;
	public float smoothTime = .1f;
	public Vector3 offset;

	public Transform Target_Bike;
	public Rigidbody target_rb;
	[HideInInspector]
	public bool changingView;
	public float _1stRotation = 180f;
	public float _2ndRotation = 190;
	public float _3rdRotation = 205;

	[Range(0f,30f)]
	public float upDownSpeed = 10;
	public float cameraLimit;
	public float lerpSpeed;
	public GameObject crashBlood;
	
	 
	
	/// <summary>
	/// Returns null while no object named UserBike exists.
	/// </summary>
	private Transform t_target
	{
		get
		{
			if (Target_Bike == null && GameObject.Find("UserBike") != null)
			{
				Target_Bike = GameObject.Find ("UserBike").transform;
			}
			return Target_Bike; 
		
		}
	}


	private Rigidbody rb_target
	{
		get
		{
			if (target_rb == null)
			{
				target_rb = GameObject.Find("UserBike").rigidbody;
			}
			return target_rb; 
		}
	}

	
	/// <summary>
	/// Caches the transform and seeds the SmoothDamp velocity at 0.5 per axis before Start and the
	/// first LateUpdate use them.
	/// </summary>
	void Awake()
	{
		viewIndex = 0;
		thisTransform = transform;
		velocity = new Vector3 (.5f,.5f,.5f);
	}
	[HideInInspector]
	public bool isStopCamera;
	void Start () 
	{


		isStopCamera = false;
		
		Debug.Log (_camStartpositon.transform.position + "<color=yellow>CMAERA pos :</color>" + transform.position);
		this.transform.rotation = _camStartpositon.transform.rotation;
		// Rotation comes from the marker's world rotation but position from its localPosition; the
		// two agree only when the marker's parent sits at the origin.
		transform.position = _camStartpositon.transform.localPosition;
		_bikeStartY = t_target.position.y;
		
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.sec >= 1 && GameManager.instance.sec <=4 ) 
		{
			_bikeStartY = t_target.position.y;
			// A lerp factor of Time.deltaTime*2 closes about 3% of the remaining gap per frame at
			// 60 fps.
			this.transform.rotation = Quaternion.Lerp(transform.rotation,_cam1positon.transform.rotation ,Time.deltaTime*2);
			transform.position = Vector3.Lerp(transform.position, new Vector3(_cam1positon.transform.position.x,_cam1positon.transform.position.y,_cam1positon.transform.position.z) , Time.deltaTime*2);
			thisTransform = transform;
		}
		// Update runs before LateUpdate, so pressing Space cancels a view change raised earlier in
		// the same frame.
		if(Input.GetKeyDown(KeyCode.Space) && changingView)
		{
			changingView  = false;
			
		}

	}
	public void Shake() 
	{
		originRotation = transform.rotation;
		
		shake_intensity = 0.2f;
		shake_decay = 0.008f;
		shaking_Flag = true;
		
	}
	private float shake_decay;
	private float shake_intensity;
	
	private bool shaking_Flag;
	private Quaternion originRotation;
	
	int viewIndex = 0;
	Vector3 lastPos;
	float xLerp = 0.0f;
	float yLerp = 0.0f;
	Vector3 newPos;
	
	public void LateUpdate(){
		
		if (!isStopCamera && GameManager.instance.sec>4) 
		{
			Vector3 v3Pos = Vector3.zero;

			if (useSmoothing)
			{
				v3Pos.x = Mathf.SmoothDamp (thisTransform.position.x, t_target.position.x + offset.x, ref velocity.x, smoothTime);
				v3Pos.y = Mathf.SmoothDamp (thisTransform.position.y, t_target.position.y + offset.y, ref velocity.y, smoothTime);
				v3Pos.z = Mathf.SmoothDamp (thisTransform.position.z, t_target.position.z + offset.z, ref velocity.z, smoothTime);
			}
			else
			{
				v3Pos.x = t_target.position.x + offset.x;
				v3Pos.y = t_target.position.y + offset.y;
				v3Pos.z = t_target.position.z + offset.z;
			}
			
			if (LockX)
			{
				// A locked axis holds the camera where it is instead of following the target.
				v3Pos.x = thisTransform.position.x;
			}
			if (LockY)
			{
				v3Pos.y = thisTransform.position.y;
			}
			if (LockZ)
			{
				v3Pos.z = thisTransform.position.z;
			}
			if(GameManager.instance.sec > 4)
			{
				if (useSmoothing){
					// Vector3.Slerp clamps t to 1, and Time.time passes 1 after the first second
					// of play, so from then on this lands on v3Pos each frame.
					thisTransform.position = Vector3.Slerp (thisTransform.position, v3Pos, Time.time);
					
				}
				else{
					thisTransform.position = v3Pos;
				}
			}
			camEuler = t_camera.eulerAngles;

			
			
			float xAngle = t_target.localPosition.y * 2.5f + transform.rotation.x;
			float cameraPitch = t_target.position.y + transform.position.y;
			// Mathf.LerpAngle clamps t, so 100·Δt reaches 1 at 100 fps or slower and cameraPitch
			// becomes xAngle.
			cameraPitch = Mathf.LerpAngle(cameraPitch, xAngle, 100f * Time.deltaTime);
			
			// Example: with _bikeStartY 2, a bike at y ≥ 7.5 takes the up branch and anything
			// lower the down branch; both set pitch to cameraPitch + 5, and xLerp is clamped to
			// [bike y, cameraLimit] going up and [0, cameraLimit] going down.
			if(t_target.position.y >= _bikeStartY + 5.5f)
			{
				Debug.Log("up");
				xLerp += Time.deltaTime*1.2f*upDownSpeed;
				xLerp = Mathf.Clamp(xLerp,t_target.position.y,cameraLimit);
				camEuler.x =cameraPitch+5;
				
				
				t_camera.eulerAngles  =  camEuler;
			}
			else if(t_target.position.y < _bikeStartY + 6 )
			{
				Debug.Log("down");
				xLerp += Time.deltaTime*-2*upDownSpeed;
				xLerp = Mathf.Clamp (xLerp,0f,cameraLimit);
				camEuler.x =cameraPitch+5;
				t_camera.eulerAngles  =  camEuler;
				
			}
			
			camEuler = t_camera.eulerAngles;
			// Each view change cycles viewIndex 0→1→2→0 and sets offset.x to 0, −0.5 or −2.5, playing
			// the matching camera animation.
			if(changingView)
			{	
				changingView  = false;
				
				if(viewIndex == 0)
				{
					
					viewIndex = 1;
					offset.x =  0;
					this.gameObject.animation.Stop();
					this.gameObject.animation.Play("Cam_1stAnim");
				}
				else if(viewIndex == 1)
				{
					viewIndex = 2;
					offset.x =-.5f;
					this.gameObject.animation.Stop();
					this.gameObject.animation.Play("Cam_2ndAnim");
				}
				else
				{
					viewIndex = 0;
					offset.x =-2.5f ;
					this.gameObject.animation.Stop();
					
					this.gameObject.animation.Play("Cam_3rdAnim");
				}
			}
			
			lastPos = t_target.position;
		}
	}


     /// <summary>
     /// Unlike Mathf.Sign, zero gives 0 rather than 1.
     /// </summary>
     public static float Sign(float number){
         return (number < 0)? -1 : ((number > 0)? 1 : 0);
     } 
	
	Vector3 velocity;	
	float _bikeStartY;
	Transform thisTransform;
	Vector3 camEuler;
}
