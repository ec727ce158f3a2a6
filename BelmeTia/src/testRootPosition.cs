using UnityEngine;

public class testRootPosition : MonoBehaviour {

	public bool check = false;
	public Vector3 rootPos = new Vector3(0, -0.3200001f, -.11f);
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A one-shot inspector toggle that snaps to rootPos once and then clears itself.
		if(check)
		{
			transform.localPosition = rootPos;
			check = false;
		}
	}
}
