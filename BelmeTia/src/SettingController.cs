/*
 * Settings screen controller that activates the registration button when the stored user has no id
 * and changes scenes from its button handlers.
 */
using UnityEngine;

public class SettingController : MonoBehaviour {
    

    public GameObject registrationButton;
	// Use this for initialization
	void Start () {
        Debug.Log("user_id" + UserState.SharedInstance.Data.UserId);
        // User data must be loaded before Start runs; a null Data would throw here.
        if (UserState.SharedInstance.Data.UserId == string.Empty)
        {
            this.registrationButton.SetActive(true);
        }
        
	}

    void RegistrationButtonClick()
    {
        GameManager.instance.RunScene("RegistrationScene");
    }

	void BackButtonHandler()
	{
		GameManager.instance.RunScene ("MainMenu");
	}
}
