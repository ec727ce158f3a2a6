/*
 * Shows a list of challenge races. PopulateChallenges stores the list, clears and refills the
 * content view, then hides the loading indicator. Selecting a challenge opens the challenge card
 * as a popup.
 */
using System.Collections.Generic;

using UnityEngine;

using SmartLocalization;

public class PvpChallengesLayout : BaseLayout
{

	public List<ChallengeRace> challenges;

	public ContentListView challengeContentView;
	public GameObject loadingPleaseWait;
	public ChallengeCardLayout challengeCard;

	const int NETWORK_POOL_RACES = Constants.GameConstants.TAG_GET_CHALLANGES;

	public override void OnAppear ()
	{
		base.OnAppear ();
		if (MainGameManagers.IsLogEnabled)
			Debug.Log ("UserID: " + UserState.SharedInstance.Data.UserId);
	}

	public void PopulateChallenges (List<ChallengeRace> challenges)
	{
		this.challenges = challenges;
		PopulateCells ();
	}

	private void PopulateCells ()
	{
		challengeContentView.Clear ();
		challengeContentView.PopulateCells<ChallengeRace> (challenges);
		loadingPleaseWait.SetActive (false);
	}

	public override void OnDisappear ()
	{
		base.OnDisappear ();
	}

	public void OnChallengeSelect (ChallengeRace race)
	{
		// The card is pushed first and filled afterwards, so it holds the chosen race while
		// already on the layout stack.
		LayoutManager.instance.PushAsPopup (challengeCard);		
		challengeCard.PopulateChallenge (race);
	}
}
