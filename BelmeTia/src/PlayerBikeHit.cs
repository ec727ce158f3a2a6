using UnityEngine;


/// <summary>
/// Player bike hit. Handle the complete collision for the bike.
/// </summary>
public class PlayerBikeHit : MonoBehaviour
{
	public PlayerController playerController = null;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name='otherObj'>
	/// Other.
	/// </param>
	void OnTriggerEnter(Collider otherObj)
	{
		// Only a collider named exactly "BackCollider" counts as a crash.
		if(otherObj.gameObject.collider.name == "BackCollider")
		{
			Debug.Log("Hit with bike");
			// Both crash flags are set, and playerController must be assigned in the Inspector or
			// this throws.
			playerController.isBikeCrashed = true;
			playerController.crashFlag = true;
		}
	}
}
