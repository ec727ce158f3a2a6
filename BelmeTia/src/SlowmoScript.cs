/*
 * Slows time to 0.35 inside this trigger, for any collider; leaving restores
 * GameConstants.normalTimeScale.
 */
using UnityEngine;
using Constants;

public class SlowmoScript : MonoBehaviour {

	void OnTriggerEnter(Collider collider){
		
		Time.timeScale = 0.35f;
		
	}
	void OnTriggerExit(Collider collider){
		
		Time.timeScale = GameConstants.normalTimeScale;
		
	}
}
