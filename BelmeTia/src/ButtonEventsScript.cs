/*
 * Drives the menu scene's buttons: it opens and closes the exit, credits and registration pop-ups,
 * loads the Garage, WorldSelection, Store and MainMenu scenes through GameManager, toggles sound
 * and shares a text on Android. It also runs the login chain through
 * GameManager.instance.facebook, LoginWithFb and SignupWithFb. Start sets the sound sprite and, on
 * visits after the first, shows the welcome name or keeps the registration button. Update watches
 * Escape on the main menu to open or close the exit dialog. Both fade coroutines write
 * ExitDialogObj.newColor as a scratch colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonEventsScript : MonoBehaviour {
    #region Fields
    /// <summary>
    /// Grouped as a serializable class so its fields show as one block in the Inspector. newColor
    /// is internal and so is not serialized; it only holds the colour the fade coroutines write
    /// each frame.
    /// </summary>
    [System.Serializable]
    public class ExitDialog
    {
        public GameObject exitDialogBox;
        public GameObject exitYesBtn;
        public GameObject exitNoBtn;
        public Material BGMaterial;
        public Animation ExitpopUp;
       
        internal Color newColor;

    }
    public GameObject RegistrationPopUp;
    public GameObject signInButton;
    public GameObject signInPopUp;
    public GameObject signUpPopUp;
    public GameObject signUpPoppingButton;
    public tk2dUITextInput signIn_TextField;
    public tk2dUITextInput signIn_PasswrdField;
    public tk2dUITextInput signUp_TextField;
    public tk2dUITextInput signUp_EmailField;
    public tk2dUITextInput signIUp_PassWordField;
    public tk2dSprite soundButtonBtnGraphic;
    public GameObject CreditsBackBtn;
    public GameObject CreditsDialogBG;
    public ExitDialog ExitDialogObj;
    static FBWrapper.OnLoginResponse loginResponse;
    static GameManager.OnGameServerLoginResponse serverLoginResponse;
    static FBWrapper.OnGetUserDetailResponse userDetailResponse;
    static GameManager.OnGameServerSignUpResponse serverSignUpResponse;


    static int startedBefore = 0;
 
    /// <summary>
    /// Start resets this to true. While it is false, Escape can close the exit dialog but not open
    /// it.
    /// </summary>
    [HideInInspector]
	public bool isMainLaout=true;

    string subject = "Exite Bike";
    string body = "PLAY THIS AWESOME GAME. GET IT ON THE PLAYSTORE AT LINK\n https://play.google.com/store/apps/dev?id=0000000000000000000";
    #endregion
    #region MonoBehaviour
    void Start()
    {
		isMainLaout = true;		
        // startedBefore is static, so it survives scene loads. The first Start only sets it to 1, and the
        // welcome text and sign-in button handling run only on later visits to a scene with this
        // script.
        if (startedBefore == 1)
        {
            // A trimmed name other than Player counts as signed in: the greeting is shown and the
            // registration button is destroyed. Otherwise the button is only looked up, so it
            // stays in the scene.
            if (UserState.SharedInstance.Data.UserName.Trim() != "Player")
            {

                MainGameManagers.SharedInstance.username.gameObject.SetActive(true);
                MainGameManagers.SharedInstance.username.text = "Welcome " + UserState.SharedInstance.Data.UserName;
                if (signInButton == null)
                {
                    signInButton = GameObject.Find("RegistrationButton");
                }
                if (MainGameManagers.IsLogEnabled)
                    Debug.Log("<color=yellow> user name is :</color>" + UserState.SharedInstance.Data.UserName);
                Destroy(signInButton);
            }
            else
            {
                if (signInButton == null)
                {
                    signInButton = GameObject.Find("RegistrationButton");
                }
            }
        }
        else if (startedBefore == 0)
        {
            startedBefore = 1;
           
        }
        // Sprite 4 marks sound on and sprite 5 sound off. SoundButton uses the same pair, so both
        // places must change together.
        if (Application.loadedLevelName == "MainMenu")
        {
            if (MainGameManagers.IsSoundenable)
            {
                soundButtonBtnGraphic.SetSprite(4);
            }
            else
            {
                soundButtonBtnGraphic.SetSprite(5);
            }

        }
        
        
    }

    void Update()
    {
        if (Application.loadedLevelName == "MainMenu")
        {
            // Escape acts as a toggle. With the dialog hidden and isMainLaout true, it opens the
            // dialog; in every other case it hides the dialog. Nothing happens while the credits
            // background is active.
            if (Input.GetKeyDown(KeyCode.Escape) && !CreditsDialogBG.activeSelf &&  Application.loadedLevelName == "MainMenu")
            {
                if (!ExitDialogObj.exitDialogBox.activeSelf && isMainLaout)
                {
                    ExitDialogObj.exitDialogBox.SetActive(true);
                }
                else
                {
                    Exit_OnNo();
                }
            }
        }
    }

    void Exit_OnYes()
    {
        Application.Quit();
    }

    void Exit_OnNo()
    {
        ExitDialogObj.exitDialogBox.SetActive(false);

    }

   
    #endregion

    #region PrivateMethods
    private void GarageButtonClick()
    {
        GameManager.instance.RunScene("Garage");
    }
    private void SettingButtonClick()
    {
        RegistrationPopUp.SetActive(true);
        
    }

    private void creditsBtnClick()
    {
        CreditsBackBtn.SetActive(true);
        CreditsDialogBG.SetActive(true);
        CreditsBackBtn.transform.FindChild("Background").transform.renderer.material = ExitDialogObj.BGMaterial;
        // Fades the credits background towards alpha 1 over 1.5 seconds; see FasdeToCreditsBG.
        StartCoroutine(FasdeToCreditsBG(1f, 1.5f));
        CreditsScrollMover.ScrollDefaultVal = 1f;
    }

    private void OnCancelCredits()
    {
        CreditsDialogBG.SetActive(false);
        CreditsBackBtn.SetActive(false);
    }

    private void LoadMapSelectionMenu()
    {
		MainGameManagers.SharedInstance.Achievements();
		
    }

    private void PlayButtonClick()
    {
        GameManager.instance.RunScene("WorldSelection");
    }
    private void LoadMainMenu()
    {
        WorldsManager.SharedInstance.CurrentWorldNo = 1;
        GameManager.instance.RunScene("MainMenu");
    }
	/// <summary>
	/// Returns the registration UI to its sign-in view, hides the sign-up pop-up and shows its
	/// opening button. It then empties every text field, so the next opening starts blank.
	/// </summary>
	public void RegistrationBackButtonCLick(){
		RegistrationPopUp.SetActive (false);
		signInPopUp.SetActive (true);
		signUpPoppingButton.SetActive (true);
		signUpPopUp.SetActive (false);
		ClearInputfields ();
	}
    private void LoadStoreMenu()
    {
        GameManager.instance.RunScene("Store");
    }

    /// <summary>
    /// Flips MainGameManagers.IsSoundenable and the button sprite together, and calls
    /// SoundEnableDisabe only after the flag holds its new value.
    /// </summary>
    private void SoundButton()
    {
        if (MainGameManagers.IsSoundenable)
        {
            soundButtonBtnGraphic.SetSprite(5);
            MainGameManagers.IsSoundenable = false;
            MainGameManagers.SharedInstance.SoundEnableDisabe();
        }
        else
        {
            soundButtonBtnGraphic.SetSprite(4);
            MainGameManagers.IsSoundenable = true;
            MainGameManagers.SharedInstance.SoundEnableDisabe();
        }
    }
    #endregion

    // Login with fb
    private void AttachFB()
    {
        OnFBLogin();
    }

    /// <summary>
    /// This function is to login with FB.
    /// </summary>
    public void OnFBLogin()
    {
        // The loading pop-up covers the login round trip. It is hidden at the end of the login
        // callback whether or not FB.IsLoggedIn is true.
        MainGameManagers.SharedInstance.ShowLoadingPopUp();



        GameManager.instance.facebook.CallFBLogin(delegate(FBResult result)
        {
            if (FB.IsLoggedIn)
            {

                GameManager.instance.LoginWithFb(FB.UserId, delegate(bool loginSucceeded)
                {
                    // On a failed server login, the code fetches the user details and signs up
                    // with their id, name and email. The loading pop-up is shown again for that
                    // chain and hidden when the sign-up callback answers, whatever its result.
                    if (loginSucceeded)
                    {
                        GameManager.instance.RunScene("MainMenu");
                    }
                    else
                    {
                        MainGameManagers.SharedInstance.ShowLoadingPopUp();
                        GameManager.instance.facebook.CallFBGetUserDetails(delegate(FBWrapper.FBUserDetail userDetail)
                        {
                            GameManager.instance.SignupWithFb(userDetail.fbId, userDetail.userName, userDetail.email, delegate(bool signupSucceeded)
                            {
                                MainGameManagers.SharedInstance.HideLoadingPopUp();
                            });
                        });
                    }
                });


            }

            MainGameManagers.SharedInstance.HideLoadingPopUp();
        });
    }

    private void ShareButton()
    {
        // Builds an Android ACTION_SEND intent of type text/plain that carries subject and body,
        // and starts it from Unity's current activity. These Java bridge classes work only in an
        // Android player.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        
    }


    public void ClearInputfields()
    {
        signIn_TextField.Text = string.Empty;
        signIn_PasswrdField.Text = string.Empty;
        signUp_TextField.Text = string.Empty;
        signIUp_PassWordField.Text = string.Empty;
        signUp_EmailField.Text = string.Empty;
    }

    /// <summary>
    /// Fades the exit dialog's first child from its current material alpha to aValue over aTime
    /// seconds, keeping the colour white. t grows by deltaTime/aTime each frame. With aTime 1.5 at
    /// 60 frames a second, t rises about 0.011 a frame, so the fade lasts about 90 frames and the
    /// renderer switches on near the fifth frame. The loop stops before t reaches 1, so the last
    /// alpha written falls just short of aValue.
    /// </summary>
    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = ExitDialogObj.exitDialogBox.transform.GetChild(0).transform.renderer.material.color.a;

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            if (t >= 0.05)
            {
                ExitDialogObj.exitDialogBox.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
            }
            ExitDialogObj.newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            ExitDialogObj.exitDialogBox.transform.GetChild(0).transform.renderer.material.color = ExitDialogObj.newColor;
            yield return null;
        }
    }

    /// <summary>
    /// Same fade as FadeTo, applied to the Background child of CreditsBackBtn. The material is
    /// assigned before the starting alpha is read, so the fade starts from that material's alpha.
    /// </summary>
    IEnumerator FasdeToCreditsBG(float aValue, float aTime)
    {
        CreditsBackBtn.transform.FindChild("Background").transform.renderer.material = ExitDialogObj.BGMaterial;
        float alpha = CreditsBackBtn.transform.FindChild("Background").transform.renderer.material.color.a;

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            if (t >= 0.05)
            {
                CreditsBackBtn.transform.FindChild("Background").transform.gameObject.GetComponent<MeshRenderer>().enabled = true;
            }
            ExitDialogObj.newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            CreditsBackBtn.transform.FindChild("Background").transform.renderer.material.color =  ExitDialogObj.newColor;
            yield return null;
        }
    }
   
}
