/*
 * Each time this is enabled, it activates FbBG if FB.IsLoggedIn is false.
 */
using UnityEngine;

public class panelFreeOnEnable : MonoBehaviour {

	public GameObject FbBG;
	void OnEnable () {
		if(!FB.IsLoggedIn)
			FbBG.SetActive(true);
	
	}
	

}
