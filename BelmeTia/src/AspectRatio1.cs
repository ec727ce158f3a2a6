/*
 * Empty behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class AspectRatio1 : MonoBehaviour
{
	void Start()
	{
	}

	void Update ()
	{	
	}
}
