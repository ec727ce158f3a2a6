/*
 * Sets the drag of any body colliding here to mudDragFactor, 0.2 by default.
 */
using UnityEngine;

public class mudScript : MonoBehaviour {

	public float mudDragFactor = .2f;
	void OnCollisionEnter(Collision collision)
	{
	collision.gameObject.rigidbody.drag = mudDragFactor;
	}
}
