/*
 * On start, flags the device as high-end and, 0.05 seconds later, asks the shared game manager's
 * facebook object to initialise, logging when its callback fires.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {

	void Start () {

        Constants.GameConstants.HIGHEND_DEVICE = true;
        Invoke("InitFB", 0.05f); 
    }

    void InitFB()
    {
        GameManager.instance.facebook.CallFBInit(() =>
        {
            Debug.Log("FB INITIALIZED");
        });


    }
    IEnumerator WaitAndLoadMenu(float waitTime){
		yield return new WaitForSeconds( waitTime );
		Application.LoadLevel("MainMenu");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnSplashClicked()
    {
        // While LEVEL_EDITOR is set, a splash click logs an error and stays in this scene.
        if (GameManager.instance.LEVEL_EDITOR)
        {
            Debug.LogError("LEVEL EDITOR ENABLED!");
            return;
        }
        Application.LoadLevel("MainMenu");
    }
}
