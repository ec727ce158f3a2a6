/*
 * Gives feedback for a shield. VisualEffect blinks a fixed set of renderers. PhysicsEffect moves a
 * bike hierarchy to layer 12 for waitTime, then back to layer 8, and clears equipShield.
 */
using UnityEngine;
using System.Collections;

public class SheildController : MonoBehaviour
{

		public GameObject[] blinkingObjects;
		public GameObject shieldParticle;
		public bool equipShield;
		private bool fadeIn;

		// Use this for initialization
		void Start ()
		{
				equipShield = false;
		}
	
		/// <summary>
		/// Toggles every 0.2 s, count times, so a count of 10 blinks for 2 s. It needs at least
		/// seven blinkingObjects and two character entries, and it ends with all of them enabled.
		/// </summary>
		public IEnumerator VisualEffect (int count, GameObject[] character)
		{
				while (count > 0) {
						// fadeIn keeps its value between calls, so an odd count makes the next
						// call start from the opposite phase.
						fadeIn = !fadeIn;
						yield return new WaitForSeconds (0.2f);
						blinkingObjects [0].renderer.enabled = fadeIn;
						blinkingObjects [1].renderer.enabled = fadeIn;
						blinkingObjects [2].renderer.enabled = fadeIn;
						blinkingObjects [3].renderer.enabled = fadeIn;
						blinkingObjects [4].renderer.enabled = fadeIn;
						blinkingObjects [5].renderer.enabled = fadeIn;
						blinkingObjects [6].renderer.enabled = fadeIn;
						character [0].renderer.enabled = fadeIn;
						character [1].renderer.enabled = fadeIn;
						count--;
				}
				blinkingObjects [0].renderer.enabled = true;
				blinkingObjects [1].renderer.enabled = true;
				blinkingObjects [2].renderer.enabled = true;
				blinkingObjects [3].renderer.enabled = true;
				blinkingObjects [4].renderer.enabled = true;
				blinkingObjects [5].renderer.enabled = true;
				blinkingObjects [6].renderer.enabled = true;
				character [0].renderer.enabled = true;
				character [1].renderer.enabled = true;
		}

		public IEnumerator PhysicsEffect (GameObject bike, float waitTime)
		{
				SetLayerRecursively (bike, 12);
				yield return new WaitForSeconds (waitTime);
				SetLayerRecursively (bike, 8);
				equipShield = false;
		}

		/// <summary>
		/// Set the layer recursively.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="newLayer">New layer.</param>
		void SetLayerRecursively (GameObject obj, int newLayer)
		{
				if (null == obj) {
						return;
				}
				
				obj.layer = newLayer;
				
				// Depth first: each child and all its descendants get the same layer, and null
				// entries are skipped.
				foreach (Transform child in obj.transform) {
						if (null == child) {
								continue;
						}
						SetLayerRecursively (child.gameObject, newLayer);
				}
		}
}
