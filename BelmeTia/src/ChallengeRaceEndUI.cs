/*
 * Fills the end-of-race panel for challenge and P2P races. Each show method casts the current race
 * from the race manager to its own type, so the caller must pick the method matching that race or
 * the cast throws. It then writes both names, the win or loss, the time and, when a bet was made,
 * the amount won or lost.
 */
using UnityEngine;
using System;

public class ChallengeRaceEndUI : MonoBehaviour {

	public tk2dTextMesh PlayerName;
	public tk2dTextMesh Status;
	public tk2dTextMesh Time;
	public tk2dTextMesh PlayerAward;
    public GameObject WinnerUI;

	/// <summary>
	/// Nothing reads "No Bet"; bike and unknown types give an empty string.
	/// </summary>
	private string BetNameFromType(Constants.BetType betType)
	{
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		switch (betType) {
		case Constants.BetType.Nothing:
		{
            stringBuilder.Append("No Bet");
		}break;
		case Constants.BetType.BetMyCash:
		{
			stringBuilder.Append("Cash");
		}break;
		case Constants.BetType.BetMyShield:
		{
            stringBuilder.Append("Shield");
		}break;
		case Constants.BetType.BetMyFeul:
		{
			stringBuilder.Append("Feul");
		}break;

		default:
		{
		}break;

		}
        return stringBuilder.ToString();
	}

	public void ShowChallengeWinnerEndUI()
	{
        PlayerName.text = UserState.SharedInstance.Data.UserName.Trim()+" VS "+  (((ChallengeRace)GameManager.instance.raceManager.CurrentRace)).UserName.Trim();
		Status.text = "You WON";
		// The shown time is sec minus 4, rounded to two places; e.g. 45.678 shows 41.68.
		Time.text = "TIME : " + System.Math.Round((GameManager.instance.sec-4), 2).ToString();
		ChallengeRace challenge= (ChallengeRace) GameManager.instance.raceManager.CurrentRace;
		// With no bet, the award text is left as it was.
		if (challenge.BetType != Constants.BetType.Nothing)
		{
			PlayerAward.text = challenge.BetAmount+" x "+BetNameFromType(challenge.BetType);
		}
	}

	
	public void ShowChallengeDefeatEndUI(){
        PlayerName.text = UserState.SharedInstance.Data.UserName.Trim() + " VS " + (((ChallengeRace)GameManager.instance.raceManager.CurrentRace)).UserName.Trim();
		Status.text = "You LOST";
        // A loss turns the status red and prefixes the award with a minus, e.g. "-300 x Cash".
        Status.color = Color.red;
		Time.text = "TIME : " + System.Math.Round(GameManager.instance.sec-4, 2).ToString();
		ChallengeRace challenge= (ChallengeRace) GameManager.instance.raceManager.CurrentRace;
		if (challenge.BetType != Constants.BetType.Nothing)
		{
			PlayerAward.text = "-" +challenge.BetAmount+" x "+BetNameFromType(challenge.BetType);
		}
	}


    /// <summary>
    /// Same layout as the challenge versions, read from a P2PRace.
    /// </summary>
    public void ShowP2PWinnerEndUI()
    {

        PlayerName.text = UserState.SharedInstance.Data.UserName.Trim()+" VS "+  (((P2PRace)GameManager.instance.raceManager.CurrentRace)).UserName.Trim();
        Status.text = "You WON";
        Time.text = "TIME : " + System.Math.Round((GameManager.instance.sec - 4), 2).ToString();
        P2PRace challenge = (P2PRace)GameManager.instance.raceManager.CurrentRace;
        if (challenge.BetType != Constants.BetType.Nothing)
        {
            PlayerAward.text = challenge.BetAmount + " x " + BetNameFromType(challenge.BetType);
        }
    }


    /// <summary>
    /// Loss variant for P2P, with a red status and a negative award.
    /// </summary>
    public void ShowP2PDefeatEndUI()
    {
        PlayerName.text = UserState.SharedInstance.Data.UserName.Trim() + " VS " + (((P2PRace)GameManager.instance.raceManager.CurrentRace)).UserName.Trim();
        Status.text = "You LOST";
        Status.color = Color.red;
        Time.text = "TIME : " + System.Math.Round(GameManager.instance.sec - 4, 2).ToString();
        P2PRace challenge = (P2PRace)GameManager.instance.raceManager.CurrentRace;
        if (challenge.BetType != Constants.BetType.Nothing)
        {
            PlayerAward.text = "-" + challenge.BetAmount + " x " + BetNameFromType(challenge.BetType);
        }
    }
}
