using UnityEngine;

/// <summary>
/// Concrete vehicle type; all behaviour is inherited from VehicleParent.
/// </summary>
public class SuperBike : VehicleParent {

	// Use this for initialization
	void Start () {
	
	}


}
