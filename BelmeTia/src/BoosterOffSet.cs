using UnityEngine;

public class BoosterOffSet : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolls the texture one unit per second along −v, so the booster looks like it flows
		// continuously.
		renderer.material.mainTextureOffset = new Vector3(0, -Time.time * 1 );
	
	}
}
