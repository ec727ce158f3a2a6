using UnityEngine;

/// <summary>
/// Drives the bike's rigidbody from the input SwipeControl sets. Forward is negative x: accelInput
/// pushes along -x (a negative value slows the bike), a brake press (brakebuttonTouch, renewed by
/// its caller each frame) eases x speed toward 0 at the rate breaking. Both need the wheels on the
/// ground, which oneGrounded tells from a ray down of groundDistance.
/// </summary>
public class VehicleParent : MonoBehaviour {

	public bool oneGrounded;
	public float breaking;
	public bool brakebuttonTouch;
	public float accelInput;
	public bool boostTouch;
	public float boostVelocityTouch;

	public float groundDistance = 1f;
	public float power = 10f;

	void FixedUpdate () {
		RaycastHit hit;
		oneGrounded = Physics.Raycast(transform.position, Vector3.down, out hit, groundDistance);
		if (!oneGrounded)
			return;
		Vector3 velocity = rigidbody.velocity;
		if (brakebuttonTouch) {
			velocity.x = Mathf.Lerp(velocity.x, 0f, breaking * Time.deltaTime);
			brakebuttonTouch = false;
		} else {
			velocity.x -= accelInput * power * Time.deltaTime;
		}
		rigidbody.velocity = velocity;
	}
}
