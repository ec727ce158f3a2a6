/*
 * Sets the drag of any body colliding here to planeDragFactor, 0.01 by default.
 */
using UnityEngine;

public class plane1Script : MonoBehaviour {

	public float planeDragFactor = .01f;
	void OnCollisionEnter(Collision collision)
	{
	collision.gameObject.rigidbody.drag = planeDragFactor;
	}
}
