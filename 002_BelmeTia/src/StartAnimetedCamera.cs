using System;
using UnityEngine;

public class StartAnimetedCamera : MonoBehaviour
{

		public static StartAnimetedCamera sharedInstance = new StartAnimetedCamera ();
	
		public static event Action CamAnimationCompleteEvent;

		public void OnAnimationComplete ()
		{
				if (CamAnimationCompleteEvent != null)
						CamAnimationCompleteEvent ();
		}
}
