/*
 * Picks the texture from GameManager.instance.sec: red below 1, blue below 3, green below 4. From
 * 4 on, the last texture stays.
 */
using UnityEngine;

public class StartLights : MonoBehaviour
{

		public Texture2D red;
		public Texture2D green;
		public Texture2D blue;
	
		void Update ()
		{
				if (GameManager.instance.sec < 1) {
						renderer.material.mainTexture = red;
				} else if (GameManager.instance.sec < 3) {
						renderer.material.mainTexture = blue;
				} else if (GameManager.instance.sec < 4) {
						renderer.material.mainTexture = green;

				}
		}
}
