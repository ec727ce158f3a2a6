/*
 * Logs the tag on every trigger contact; contact with an object named Stop makes this rigidbody
 * kinematic.
 */
using UnityEngine;

public class Stop : MonoBehaviour
{

		public Stop ()
		{
		}
	
		void OnTriggerEnter (Collider other)
		{
				Debug.Log ("OnTriggerEnter" + other.collider.gameObject.tag);
				if (other.collider.gameObject.name == "Stop") {
						gameObject.rigidbody.isKinematic = true;
				}
		}
}
