using UnityEngine;

public class DestroyObject : MonoBehaviour {

	public float destroyTime;
	// Use this for initialization
	void Start () {
	
		// Schedules removal destroyTime seconds after Start; zero destroys at the end of the
		// frame.
		Destroy (gameObject, destroyTime); 
	
	}
	
}
