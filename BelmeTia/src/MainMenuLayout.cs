/*
 * Runs the main menu. On first start it pushes itself onto the layout stack and records the
 * setting buttons' positions. Each time it appears it hides the PvP badge and waits for user data
 * before requesting PvP challenges. PopulateChallanges keeps valid races and shows their count on
 * the badge, and the PvP notification button opens the PvP challenges layout with that list.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using Constants;

public class MainMenuLayout:BaseLayout, BelmeTia.IGetChallenges
{
	public BaseLayout groupAchievments;
	public BaseLayout groupMultiplayer;
    public GameObject PopUpMultiplayer;
    public PvpChallengesLayout groupPvpChallenges;
    public GameObject signInButton;
    public ButtonEventsScript buttonEventScript;

	public MainMenuLayout()
	{
    }

    public void OnButtonCareer()
    {
    }

    public void OnButtonQuickRace()
    {
    }

    public void OnButtonPvpNotification()
    {
        // Passes the list from the last PopulateChallanges call, after the layout has been pushed.
        LayoutManager.instance.Push (groupPvpChallenges, ()=>{});
        groupPvpChallenges.PopulateChallenges (challenges);
    }		

    public override void OnAppear()
    {
        base.OnAppear();
        // Hidden on every appearance and shown again only if the new fetch finds challenges.
        PvpBadge.SetActive(false);
        StartCoroutine(RefreshChallenges());
    }
	private Vector3[] SettingButtonInitialPos;
	public GameObject[] SettingButtons;
	public GameObject SocialButtons;
	public tk2dSprite SettingIcon;
	void Start()
	{
		LayoutManager.instance.Push (this, ()=>{});
		SocialButtons.SetActive (false);
		// The starting local positions let disableButton put each button back after its closing
		// tween has moved it.
		SettingButtonInitialPos = new Vector3[SettingButtons.Length];
		for(int i=0;i<SettingButtons.Length;i++)
		{
			SettingButtonInitialPos[i] = SettingButtons[i].transform.localPosition;
		}
	}

	void OnButtonSetting()
	{
		for(int i=0;i<SettingButtons.Length;i++)
		{
			if(SettingButtons[i] != null)
			{
				// Each button toggles on its own state: hidden ones are shown and slide in from x
				// -15.5 with an overshoot ease; shown ones slide to x -15.5, then call
				// disableButton.
				if(!SettingButtons[i].activeInHierarchy)
				{
					SocialButtons.SetActive (true);
					SettingButtons[i].SetActive (true);
					SettingIcon.color = Color.yellow;
					iTween.MoveFrom(SettingButtons[i].gameObject,iTween.Hash("x",-15.5f,"easetype",iTween.EaseType.easeOutBack,"time",.5f,"looptype",iTween.LoopType.none));
				}
				else
				{
					SettingIcon.color = Color.white;
					iTween.MoveTo(SettingButtons[i].gameObject,iTween.Hash("x",-15.5f,"easetype",iTween.EaseType.easeInBack,"time",.5f,"looptype",iTween.LoopType.none,"oncomplete","disableButton","oncompletetarget",gameObject));
				}
			}
		}
	}

	/// <summary>
	/// Called as each closing tween completes, and resets every button each time: it removes
	/// leftover iTween components, restores positions and hides the buttons, so repeated calls
	/// change nothing more.
	/// </summary>
	public void disableButton()
	{
		for(int i=0;i<SettingButtons.Length;i++)
		{
			if(SettingButtons[i] != null)
			{
				if(SettingButtons[i].GetComponent<iTween>() != null)
					Destroy(SettingButtons[i].GetComponent<iTween>());
				SettingButtons[i].gameObject.transform.localPosition = SettingButtonInitialPos[i];
				SettingButtons[i].SetActive(false);
			}
		}
	}

	public void OnButtonMultiplayer()
	{
        // An empty UserId gets a sign-in prompt instead of the multiplayer popup.
        if (UserState.SharedInstance.Data.UserId == string.Empty)
        {
            MainGameManagers.SharedInstance.ShowInfoPopup("Please SignIn !".ToUpper(), string.Empty);
        }
        else
        {
            PopUpMultiplayer.SetActive(true);
        }
    }

    public System.Collections.IEnumerator RefreshChallenges()
    {
        // Polls every 0.03 seconds until user data exists, since the request and the welcome text
        // both read it.
        while (UserState.SharedInstance.Data == null)
        {
            yield return new WaitForSeconds(0.03f);
        }
        // Only signed-in users request challenges; the tag TAG_GET_CHALLANGES matches the check in
        // OnGetChallengesSuccess.
        if(UserState.SharedInstance.Data.UserId != string.Empty)
            GameManager.instance.raceManager.GetPvpChallenges(GameConstants.TAG_GET_CHALLANGES, this);
        // A non-blank UserId shows the welcome text and hides the sign-in button; otherwise the
        // sign-in button is shown.
        if (UserState.SharedInstance.Data.UserId.Trim() != string.Empty)
        {
            MainGameManagers.SharedInstance.username.gameObject.SetActive(true);
            MainGameManagers.SharedInstance.username.text = "Welcome " + UserState.SharedInstance.Data.UserName;
            signInButton.SetActive(false);
            if (MainGameManagers.IsLogEnabled)
                Debug.Log("<color=red> user name is :</color>");
        }
        else
        {
            MainGameManagers.SharedInstance.username.gameObject.SetActive(true);
            signInButton.SetActive(true);
        }
        
    }

    public void OnGetChallengesSuccess(int tag, LitJson.JsonData data)
    {
        int statusCode = data["status_code"].AsInt();
        if (statusCode == GameConstants.SC_200 && tag == GameConstants.TAG_GET_CHALLANGES)
        {
            LitJson.JsonData challengesData = data["challanges"];
            // An empty challanges array leaves the earlier list and the hidden badge as they are.
            if (challengesData.Count > 0)
            {
                PopulateChallanges (challengesData);
            }
            else
            {
                if (MainGameManagers.IsLogEnabled)
                    Debug.Log("No Races Found!");
            }
        }
    }

    /// <summary>
    /// Failure changes nothing, so the badge stays hidden from OnAppear.
    /// </summary>
    public void OnGetChallengesFailure(int tag, string errorMsg)
    {
    }

    public GameObject PvpBadge;
    public tk2dTextMesh PvpBadgeCount;
    public List<ChallengeRace> challenges;
    public void PopulateChallanges(LitJson.JsonData challengesData)
    {
        // Each fetch replaces the list, so the badge counts the challenges once.
        challenges = new List<ChallengeRace>();

        int length = challengesData.Count;
        for (int i = 0; i < length; ++i)
        {
            if (challengesData[i]["bikes"]["bike_id"] == null)
                continue;
            ChallengeRace race = new ChallengeRace(challengesData[i]);
            if (isValidChallenge(race))
            {
                race.withFriend = true;
                challenges.Add(race);
            }
        }
        // With no valid races the badge stays hidden.
        if (challenges.Count > 0)
        {
            PvpBadge.SetActive(true);
            PvpBadgeCount.text = challenges.Count.ToString();
        }
    }

    /// <summary>
    /// Same test as in ChallengesLayout: the race's world must be known, and the challenger's
    /// trimmed name must differ, case-sensitively, from the user's.
    /// </summary>
    private bool isValidChallenge(ChallengeRace race)
    {
        foreach (WorldModel w in WorldsManager.SharedInstance.Worlds)
        {
            if (race.WorldId == w.WorldId && !race.UserName.Trim().Equals(UserState.SharedInstance.Data.UserName.Trim()))
                return true;
        }
        return false;
    }
}
