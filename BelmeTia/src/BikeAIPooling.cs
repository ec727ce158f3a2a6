/*
 * Recycles three AI bikes, bikesPool[0..2], around the player's bike. A coroutine started in Start
 * calls ThrowAIBikesInPool every second: it refreshes cached positions and squared distances,
 * marks a bike inactive with a back or front flag when it is far enough behind or ahead of the
 * player on x, then raycasts down near the player and moves each flagged bike onto a hit surface
 * not tagged Patch. Each bike's active flag and two throw flags are the state these steps share.
 * Nothing is refreshed until GameManager.instance.start is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BikeAIPooling : MonoBehaviour {
	
	public List<GameObject> bikesPool;
	public Transform playerBike;
	public Vector3 playerBikePosition;
	public Vector3 BikeAI1Position;
	public Vector3 BikeAI2Position;
	public Vector3 BikeAI3Position;
	/// <summary>
	/// Squared distances, compared directly against poolFrontAreaPos and PoolBackAreaPos, so those
	/// thresholds are squared too: a 30-unit gap gives 900.
	/// </summary>
	public float curDistance1;
	public float curDistance2;
	public float curDistance3;
	public float repositionFrontDist;
	public float repositionBackDist;
	/// <summary>
	/// poolFrontAreaPos triggers for bikes behind the player (smaller x), PoolBackAreaPos for bikes
	/// ahead (larger x).
	/// </summary>
	public float poolFrontAreaPos;
	public float PoolBackAreaPos;
    private Vector3 diff;
    public GameObject InspectObject;
    private RaycastHit hit;
	public GameObject rocketPrefab;
	
	/// <summary>
	/// Only an active bike is checked for a throw; clearing this flag and setting one throw flag
	/// queues relocation, and the flag is set again once the bike is placed.
	/// </summary>
	public bool isBike1Active;
	public bool isBike2Active;
	public bool isBike3Active;
	
	public bool isThrowBike1Front;
	public bool isThrowBike1Back;
	
	public bool isThrowBike2Front;
	public bool isThrowBike2Back;
	
	public bool isThrowBike3Front;
	public bool isThrowBike3Back;
	private bool findBikeOnce;
	
	public float poCheckerUp = 0.0f;
	
	void Start ()
	{
		isBike1Active = true;
		isBike2Active = true;
		isBike3Active = true;
		
		isThrowBike1Front = false;
		StartCoroutine (PoolingTicker(1.0f));

	}

	private IEnumerator PoolingTicker(float interval){

		while (true) {

			yield return new WaitForSeconds (interval);
			ThrowAIBikesInPool();
		}
	}

	/// <summary>
	/// On the first call after the game starts it finds UserBike and also schedules
	/// ThrowAIBikesInPool every 2 s via InvokeRepeating, in addition to the 1 s coroutine.
	/// </summary>
	void FixedUpdate1()
	{
			
		
			if (GameManager.instance.start) {
				if (!findBikeOnce) {
					findBikeOnce = true;
					InvokeRepeating ("ThrowAIBikesInPool", 2f, 2f);	
					playerBike = GameObject.Find ("UserBike").transform;
				}
			 diff = bikesPool [0].transform.position - playerBike.transform.position;
				curDistance1 = (diff).sqrMagnitude;
			 diff = bikesPool [1].transform.position - playerBike.transform.position;
				curDistance2 = (diff).sqrMagnitude;
			 diff = bikesPool [2].transform.position - playerBike.transform.position;
				curDistance3 = (diff).sqrMagnitude;
			
				playerBikePosition = playerBike.transform.position;
				BikeAI1Position = bikesPool [0].transform.position;
				BikeAI2Position = bikesPool [1].transform.position;
				BikeAI3Position = bikesPool [2].transform.position;
			}
					
	}

	/// <summary>
	/// Waits the shortest delay, then makes bike 0's rigidbody non-kinematic so physics moves it
	/// again.
	/// </summary>
	private IEnumerator ResetBike1Speed()
	{
		yield return new WaitForSeconds(0.0001f);
		bikesPool[0].rigidbody.isKinematic = false;

	}		

	private IEnumerator ResetBike2Speed()
	{
		yield return new WaitForSeconds(0.0001f);
		bikesPool[1].rigidbody.isKinematic = false;
	}

	private IEnumerator ResetBike3Speed()
	{
		yield return new WaitForSeconds(0.0001f);
		bikesPool[2].rigidbody.isKinematic = false;
	}



	/// <summary>
	/// For each inactive bike with a pending throw, casts a ray 200 units down from the player's x
	/// offset by the reposition distance, at the bike's y plus poCheckerUp and its own z. Example:
	/// player x 100, repositionBackDist 20 gives origin x 120. On a hit not tagged Patch the bike
	/// goes one unit above the hit point and is reactivated; on a miss or a Patch hit the flags
	/// stay set and the next tick retries. The back branch is tried before the front one.
	/// </summary>
	void LateUpdate1()
	{

		if(!isBike1Active && isThrowBike1Back)
		{
						
			Vector3 rayOrigin = new Vector3(playerBikePosition.x + repositionBackDist, BikeAI1Position.y + poCheckerUp, BikeAI1Position.z);
			if (Physics.Raycast (rayOrigin, Vector3.down , out hit,200f)) {
								string tag = hit.collider.gameObject.tag;
				if(tag != "Patch")
				{
					isThrowBike1Back = false;
					isBike1Active = true;

					bikesPool[0].transform.position = hit.point + Vector3.up * 1f;

					if(MainGameManagers.IsLogEnabled)
						Debug.Log("Throw Bike1 to Back on clear path");
				}
				
			}
						
		}

		else if (!isBike1Active && isThrowBike1Front) {
						
						Vector3 rayOrigin = new Vector3 (playerBikePosition.x - repositionFrontDist, BikeAI1Position.y + poCheckerUp, BikeAI1Position.z);

						if (Physics.Raycast (rayOrigin, Vector3.down, out hit, 200f)) {
								string tag = hit.collider.gameObject.tag;
				if(tag != "Patch")
				{
					isThrowBike1Front = false;
					isBike1Active = true;

					bikesPool[0].transform.position = hit.point + Vector3.up * 1f;

					if(MainGameManagers.IsLogEnabled)
						Debug.Log("Throw Bike1 to front on clear path");
				}
						
		}
					}


		if(!isBike2Active && isThrowBike2Back)
		{
						Vector3 rayOrigin = new Vector3 (playerBikePosition.x + repositionBackDist , BikeAI2Position.y + poCheckerUp , BikeAI2Position.z);
						if (Physics.Raycast (rayOrigin, Vector3.down , out hit,200f)) {
								string tag = hit.collider.gameObject.tag;
								if(tag != "Patch")
								{
									isBike2Active = true;
									isThrowBike2Back = false;
									bikesPool[1].transform.position = hit.point + Vector3.up * 1f;
								}

						}

					
		}

		else if (!isBike2Active && isThrowBike2Front) {
						
						Vector3 rayOrigin = new Vector3 (playerBikePosition.x - repositionFrontDist,BikeAI2Position.y + poCheckerUp, BikeAI2Position.z);

						if (Physics.Raycast (rayOrigin, Vector3.down , out hit,200f)) {
								string tag = hit.collider.gameObject.tag;
								if(tag != "Patch")
								{
									isBike2Active = true;
									isThrowBike2Front = false;
									bikesPool[1].transform.position = hit.point + Vector3.up * 1f;
								}
						
						}

		}
		if(!isBike3Active && isThrowBike3Back)
		{
						Vector3 rayOrigin = new Vector3 (playerBikePosition.x + repositionBackDist , BikeAI3Position.y + poCheckerUp , BikeAI3Position.z);
						if (Physics.Raycast (rayOrigin, Vector3.down , out hit,200f)) {
								string tag = hit.collider.gameObject.tag;
								if(tag != "Patch")
								{
									isBike3Active = true;
									isThrowBike3Back = false;
									bikesPool[2].transform.position = hit.point + Vector3.up * 1f;
								}
						}

		}
		
		else if (!isBike3Active && isThrowBike3Front) {
						
						Vector3 rayOrigin = new Vector3 (playerBikePosition.x - repositionFrontDist, BikeAI3Position.y + poCheckerUp, BikeAI3Position.z);

						if (Physics.Raycast (rayOrigin, Vector3.down , out hit,200f)) {
								string tag = hit.collider.gameObject.tag;
								if(tag != "Patch")
								{
									isBike3Active = true;
									isThrowBike3Front = false;
									bikesPool[2].transform.position = hit.point + Vector3.up * 1f;
								}
						}

					
		}
				
	}

	/// <summary>
	/// Example: poolFrontAreaPos 400 and bike 1 is 25 units behind, so 625 &gt; 400 sets
	/// isThrowBike1Back, and LateUpdate1 tries to place it in this same tick. The behind check runs
	/// first, and once it clears isBike1Active the ahead check for that bike is skipped.
	/// </summary>
	public void ThrowAIBikesInPool()
	{
		FixedUpdate1();
		
		if(isBike1Active && curDistance1 > poolFrontAreaPos)
		{
			if(BikeAI1Position.x < playerBike.position.x)
			{
				isBike1Active = false;
				isThrowBike1Back = true;
			}		
		}
		
		// A bike level with the player on x meets neither side test and stays active.
		if(isBike1Active && curDistance1 > PoolBackAreaPos)
		{
			if(BikeAI1Position.x > playerBike.position.x)
			{
				isBike1Active = false;				
				isThrowBike1Front = true;
			}		
		}
		
		if(isBike2Active && curDistance2 > poolFrontAreaPos)
		{
			if(BikeAI2Position.x < playerBike.position.x)
			{
				isBike2Active = false;				
				isThrowBike2Back = true;
			}		
		}
		
		if(isBike2Active && curDistance2 > PoolBackAreaPos)
		{
			if(BikeAI2Position.x > playerBike.position.x)
			{
				isBike2Active = false;				
				isThrowBike2Front = true;
			}		
		}
		
		if(isBike3Active && curDistance3 > poolFrontAreaPos)
		{
			if(BikeAI3Position.x < playerBike.position.x)
			{
				isBike3Active = false;
				
				isThrowBike3Back = true;
					
			}	
		}
		
		if(isBike3Active && curDistance3 > PoolBackAreaPos)
		{
			if(BikeAI3Position.x > playerBike.position.x)
			{
				isBike3Active = false;
				
				isThrowBike3Front = true;
					
			}	
		}
		
		LateUpdate1();
		
		
	}

    public void InspectIsAreaClear()
    {
    }

    /// <summary>
    /// Casts a ray 100 units down from InspectObject and spawns rocketPrefab one unit above a hit
    /// not tagged Patch; a miss spawns nothing.
    /// </summary>
    public void DetectGround()
    {
        if (Physics.Raycast(InspectObject.gameObject.transform.position, Vector3.down, out hit,100f))
        {
			string tag = hit.collider.gameObject.tag;
            float distance = hit.distance;
			
			if(tag != "Patch")
			{
				GameObject rocket = Instantiate(rocketPrefab, hit.point + Vector3.up * 1f, Quaternion.identity) as GameObject;
			}
        }
    }
}
