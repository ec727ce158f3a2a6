using UnityEngine;

/// <summary>
/// Scrolls the credits up each frame; ScrollDefaultVal is the current height, set back to the start
/// when the credits open.
/// </summary>
public class CreditsScrollMover : MonoBehaviour {

	public static float ScrollDefaultVal = 1f;
	public float speed = 1f;

	void Update () {
		ScrollDefaultVal += speed * Time.deltaTime;
		transform.localPosition = new Vector3(transform.localPosition.x, ScrollDefaultVal, transform.localPosition.z);
	}
}
