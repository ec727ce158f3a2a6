/*
 * On Android only, calls a Java plugin to put the current Unity activity into immersive mode. Any
 * lookup that yields null ends the call quietly, and on other platforms it does nothing.
 */
using UnityEngine;

public class Immersive47Plugin{

	public static void EnableImmersiveMode(){

		if (Application.platform == RuntimePlatform.Android) {

			using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {

				AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
				if (unityActivity == null)
					return;
				
				using (AndroidJavaClass myPluginClass = new AndroidJavaClass ("com.raldavik.immersive47.MyPlugin")) {
			
					if (myPluginClass == null)
					
						return;
				
					AndroidJavaObject javaObj = myPluginClass.CallStatic<AndroidJavaObject> ("instance");
					if (javaObj == null)
					   	return;

					// Android requires view changes to run on the UI thread, so the plugin call is
					// posted there rather than run on Unity's thread.
					unityActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
						javaObj.Call ("EnableImmersiveMode", unityActivity);
					}));
				}
			}
		}
	}
}
