/*
 * Each frame, moves the object named PathPointer to follow playerBike: it takes the bike's z,
 * shifts the bike's x by offsetX, and keeps its own height.
 */
using UnityEngine;

public class DrawPathPointer : MonoBehaviour
{
		public GameObject playerBike;
		public GameObject pathPointer;
		RaycastHit hit;
		RaycastHit hit2;
		public float arrowFrontDistance;
		float arrowUpDistance;
		public float pointerAboveFromGround;
		public float offsetX=-7.48f;
	
		void Start ()
		{
				arrowUpDistance=5;
				// Replaces any pointer assigned in the inspector. If no active object has this
				// name, Find returns null and Update then does nothing.
				pathPointer=GameObject.Find ("PathPointer");
		}

		void Update ()
		{
				if(pathPointer!=null)
				{		PathPointer();}
		}

		public void PathPointer ()
		{
				pathPointer.transform.position=new Vector3 (playerBike.transform.position.x+offsetX, pathPointer.transform.position.y, playerBike.transform.position.z);
		}
}
