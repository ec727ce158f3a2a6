/*
 * Stores the most recently awakened instance in sharedInstance; OnAnimationComplete raises the
 * static CamAnimationCompleteEvent for any subscribers.
 */
using System;
using UnityEngine;

public class StartAnimetedCamera : MonoBehaviour
{

		public static StartAnimetedCamera sharedInstance;
	
		public static event Action CamAnimationCompleteEvent;

		void Awake ()
		{
				sharedInstance = this;
		}

		public void OnAnimationComplete ()
		{
				if (CamAnimationCompleteEvent != null)
						CamAnimationCompleteEvent ();
		}
}
