/*
 * At start, pushes this body right and parents the main camera to it.
 */
using UnityEngine;

public class ExampleHinge : MonoBehaviour
{
	void Start()
	{
		gameObject.GetComponent<Rigidbody>().velocity = 25.0f * Vector3.right;

		Camera.main.transform.SetParent(gameObject.transform);
	}
}
