/*
 * Lists challenge races by wager type under six tab selections. The first tab switch (OnAppear
 * starts on cash) shows the loading indicator and asks the race manager for challenges.
 * OnGetChallengesSuccess hands the reply to PopulateChallanges, which keeps races in known worlds
 * from other players and fills the highlighted tab. After that, tab switches filter the stored
 * list locally, and OnChallengeSelect opens the challenge card for a picked race.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using BelmeTia;
using LitJson;
using Constants;

public class ChallengesLayout : BaseLayout , IGetChallenges
{
    /// <summary>
    /// Request tag; replies carrying any other tag are ignored in OnGetChallengesSuccess.
    /// </summary>
    private const int NETWORK_POOL_RACES = GameConstants.TAG_GET_CHALLANGES;

    /// <summary>
    /// Every fetched and validated race; each tab shows a filtered subset of it.
    /// </summary>
    public List<ChallengeRace> challenges = new List<ChallengeRace>();
    public ContentListView challengeContentView;
    public GameObject loadingPleaseWait;

    public ChallengeCardLayout challengeCard;
    public GameObject
        selectionWithCash,
        selectionWithoutBet,
        selectionWithFuel, 
        selectionWithBike, 
        selectionWithShield,
        selectionWithAll;
        
    /// <summary>
    /// fetchWithBet turns true after the first reply with at least one entry; until then every
    /// wager tab except no-bet sends a new request. fetchWithoutBet marks a second such reply.
    /// </summary>
    private bool fetchWithBet, fetchWithoutBet;

    public ChallengesLayout()
    {
    }

    public override void OnAppear()
    {
        base.OnAppear();
        if (MainGameManagers.IsLogEnabled)
            Debug.Log("UserID: " + UserState.SharedInstance.Data.UserId);
        SwitchToWithCashBet();
    }

    public override void OnButtonBack()
    {
		LayoutManager.instance.Pop ();
        MainGameManagers.SharedInstance.ShowUserName(true);
    }

    public void SwitchToWithCashBet()
    {
        selectionWithCash.SetActive(true);
        selectionWithBike.SetActive(false);
        selectionWithFuel.SetActive(false);
        selectionWithoutBet.SetActive(false);
        selectionWithShield.SetActive(false);
        selectionWithAll.SetActive(false);
        // Until a reply has filled the list, switching tabs requests again; afterwards the stored
        // list is only filtered.
        if (!fetchWithBet)
            RefreshChallenges(true);
        else
            PopulateCellsWithType(Constants.BetType.BetMyCash);
    }

    public void SwitchToBetWithFuel()
    {
        selectionWithCash.SetActive(false);
        selectionWithBike.SetActive(false);
        selectionWithFuel.SetActive(true);
        selectionWithoutBet.SetActive(false);
        selectionWithShield.SetActive(false);
        selectionWithAll.SetActive(false);
        if (!fetchWithBet)
            RefreshChallenges(true);
        else
            PopulateCellsWithType(Constants.BetType.BetMyFeul);
    }

    public void SwitchToBetWithShield()
    {
        selectionWithCash.SetActive(false);
        selectionWithBike.SetActive(false);
        selectionWithFuel.SetActive(false);
        selectionWithoutBet.SetActive(false);
        selectionWithShield.SetActive(true);
        selectionWithAll.SetActive(false);
        if (!fetchWithBet)
            RefreshChallenges(true);
        else
            PopulateCellsWithType(Constants.BetType.BetMyShield);
    }

    public void SwitchToBetWithBike()
    {
        selectionWithCash.SetActive(false);
        selectionWithFuel.SetActive(false);
        selectionWithShield.SetActive(false);
        selectionWithoutBet.SetActive(false);
        selectionWithBike.SetActive(true);
        selectionWithAll.SetActive(false);
        if (!fetchWithBet)
            RefreshChallenges(true);
        else
            PopulateCellsWithType(Constants.BetType.BetMyBike);
    }

    public void SwitchToBetWithAllBets()
    {
        selectionWithCash.SetActive(false);
        selectionWithFuel.SetActive(false);
        selectionWithShield.SetActive(false);
        selectionWithoutBet.SetActive(false);
        selectionWithBike.SetActive(false);
        selectionWithAll.SetActive(true);
        if (!fetchWithBet)
            RefreshChallenges(true);
        else
        {
            challengeContentView.Clear();
            List<ChallengeRace> filteredChallenges = new List<ChallengeRace>();
            for (int i = 0; i < challenges.Count; i++)
            {
                // The all-bets tab shows every race with a wager, i.e. any BetType other than
                // Nothing.
                if (challenges[i].BetType != Constants.BetType.Nothing)
                    filteredChallenges.Add(challenges[i]);
            }
            challengeContentView.PopulateCells(filteredChallenges);
            loadingPleaseWait.SetActive(false);
        }
    }

    /// <summary>
    /// This tab never requests; it filters whatever the stored list holds for BetType Nothing.
    /// </summary>
    public void SwitchToWithoutBet()
    {
        selectionWithCash.SetActive(false);
        selectionWithBike.SetActive(false);
        selectionWithFuel.SetActive(false);
        selectionWithShield.SetActive(false);
        selectionWithoutBet.SetActive(true);
        selectionWithAll.SetActive(false);
        PopulateCellsWithType(Constants.BetType.Nothing);
    }

    private void PopulateCellsWithType(Constants.BetType betType)
    {
        // Clears the view, shows races whose BetType equals betType, and hides the loading
        // indicator that RefreshChallenges showed.
        challengeContentView.Clear();
        List<ChallengeRace> filteredChallenges = new List<ChallengeRace>();
        for (int i = 0; i < challenges.Count; i++)
        {
            if (challenges[i].BetType == betType)
                filteredChallenges.Add(challenges[i]);
        }
        challengeContentView.PopulateCells(filteredChallenges);
        loadingPleaseWait.SetActive(false);
    }

    public void RefreshChallenges(bool withBet)
    {
        loadingPleaseWait.SetActive(true);
        challengeContentView.Clear();
        FetchAllChallenges(withBet);
    }

    private void FetchAllChallenges(bool withBet)
    {
        // withBet true sends challange_type 1, false sends -1, beside totalWords as a string
        // world_id; with 3 worlds and a bet: {"world_id":"3","challange_type":1}.
        int challengeType = 1;
        if (withBet) challengeType = 1;
        else challengeType = -1;
        int unlockedWorlds = UserState.SharedInstance.Data.totalWords;
        StringBuilder sb = new StringBuilder ();
		JsonWriter jW = new JsonWriter(sb);
		jW.WriteObjectStart ();
		jW.WritePropertyName ("world_id");
		jW.Write(unlockedWorlds.ToString());
		jW.WritePropertyName ("challange_type");
		jW.Write(challengeType);
		jW.WriteObjectEnd ();
		// The JSON is written as text and parsed back, giving the JsonData form GetChallenges
		// takes.
		JsonData jd = JsonMapper.ToObject (sb.ToString ());

        GameManager.instance.raceManager.GetChallenges (NETWORK_POOL_RACES, this, jd); 
    }

    public override void OnDisappear()
    {
		base.OnDisappear();
    }

    public void OnGetChallengesSuccess(int tag, LitJson.JsonData data)
    {
        // The indicator is hidden before the status check, so a non-200 reply also ends loading
        // and leaves the cleared list empty.
        loadingPleaseWait.SetActive(false);
        int statusCode = data["status_code"].AsInt();
        if (statusCode == GameConstants.SC_200 && tag == NETWORK_POOL_RACES)
        {
            LitJson.JsonData challengesData = data["challanges"];
            // An empty challanges array leaves fetchWithBet false, so the next tab switch requests
            // again.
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
    /// On failure the loading indicator is hidden and the list stays empty; the next wager tab
    /// fetches again.
    /// </summary>
    public void OnGetChallengesFailure(int tag, string errorMsg)
    {
        loadingPleaseWait.SetActive(false);
    }

    /// <summary>
    /// A race is kept when its world is in WorldsManager's worlds and the challenger's trimmed name
    /// differs, case-sensitively, from the signed-in user's, which drops the user's own challenges.
    /// </summary>
    private bool isValidChallenge(ChallengeRace race)
    {
        foreach (WorldModel w in WorldsManager.SharedInstance.Worlds)
        {
            if(race.WorldId == w.WorldId && !race.UserName.Trim().Equals(UserState.SharedInstance.Data.UserName.Trim()))
                return true;
        }
        return false;
    }

    private void PopulateChallanges(LitJson.JsonData challengesData)
    {
        // Each fetch replaces the list, so a second answered fetch lists no race twice.
        challenges = new List<ChallengeRace>();

        int length = challengesData.Count;
        for (int i = 0; i < length; ++i)
        {
            // Entries with a null bikes.bike_id are skipped; even when every entry is skipped, the
            // reply still sets fetchWithBet below.
            if (challengesData[i]["bikes"]["bike_id"] == null)
                continue;
            ChallengeRace race = new ChallengeRace(challengesData[i]);
            if (isValidChallenge(race))
                challenges.Add(race);
        }
        // Each response is shown under the tab highlighted when it arrives.
        if (!fetchWithBet)
        {
            // Set before PopulateSelectedTab: with all-bets highlighted that call goes through
            // SwitchToBetWithAllBets, which would otherwise request again.
            fetchWithBet = true;
            PopulateSelectedTab();
        }
        else if (!fetchWithoutBet)
        {
            // A second reply is shown the same way; later replies replace the stored list but are
            // shown only on the next tab switch.
            PopulateSelectedTab();
            fetchWithoutBet = true;
        }
    }

    private void PopulateSelectedTab()
    {
        // The active selection object picks the tab, checked as all-bets, fuel, shield, bike,
        // no-bet; cash is the fallback when none is active.
        if (selectionWithAll.activeSelf)
            SwitchToBetWithAllBets();
        else
            PopulateCellsWithType(selectionWithFuel.activeSelf ? Constants.BetType.BetMyFeul : selectionWithShield.activeSelf ? Constants.BetType.BetMyShield
                : selectionWithBike.activeSelf ? Constants.BetType.BetMyBike : selectionWithoutBet.activeSelf ? Constants.BetType.Nothing : Constants.BetType.BetMyCash);
    }

	public void OnChallengeSelect(ChallengeRace race)
    {
        // The card is pushed as a popup before it is filled with the race.
        LayoutManager.instance.PushAsPopup(challengeCard);
        challengeCard.PopulateChallenge(race);
    }
}
