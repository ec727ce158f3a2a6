/*
 * Rotates the object about the Z axis through its own position, at speed degrees per second.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
		public float speed;

		void Update ()
		{
				transform.RotateAround (transform.position, Vector3.forward, speed * Time.deltaTime);
		}
}
