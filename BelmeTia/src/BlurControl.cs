using UnityEngine;

// This example shows how to control the blur plane from a script at runtime
public class BlurControl : MonoBehaviour
{
	// Our float value
	private float value;
	
	void Start ()
	{
		// Set the variable
		value = 0;
		
		// Set the initial value of the plane
		renderer.material.SetFloat ("_blurSizeXY", value);
	}
	
	void Update () {

		// Move up the scale
		if (Input.GetButton ("Up")) {
			value += Time.deltaTime;
			
			// Set the variable
			if (value > 20) {
				value = 20;
			}

		
			// Set the current value
			renderer.material.SetFloat ("_blurSizeXY", value);
		}
		// Move down the scale
		else if(Input.GetButton ("Down"))
		{
			// The value is below 20 here, so the modulo has no effect and only the clamp at 0
			// below bounds it.
			value = (value - Time.deltaTime) % 20;
			
			// Set the variable
			if (value < 0) {
				value = 0;
			}
			
			// Set the current value
			renderer.material.SetFloat ("_blurSizeXY", value);
		}
	}
	
	void OnGUI ()
	{
		GUI.TextArea(new Rect(10,10,200,50),"Press the 'Up' and 'Down' arrows \nto interact with the blur plane\nCurrent value: "+value);
	}
}
