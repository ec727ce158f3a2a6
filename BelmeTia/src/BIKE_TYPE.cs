/*
 * Lists a default and four bike types with explicit values.
 */
using UnityEngine;


public enum BIKE_TYPE
{
	Default =0,
	Bike1 =1,
	Bike2 =2,
	Bike3 =3,
	Bike4 =4,
	
}
