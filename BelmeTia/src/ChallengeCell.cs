/*
 * One row in the challenge list. PopulateCell checks whether the player's resources cover the bet,
 * dims the button when they don't and fills the texts. A click then either sends the challenge up
 * the hierarchy as OnChallengeSelect or shows a popup naming the required resource and amount.
 */
using UnityEngine;

public class ChallengeCell : Cell {

	public tk2dTextMesh srNo;
	public tk2dTextMesh name;
	public tk2dTextMesh arenaLevel;
	public tk2dTextMesh dayOrNight;
	public tk2dTextMesh time;
    public GameObject playable;

	private bool isPlayable;
	ChallengeRace challenge;

	public int UsernamMaxLength = 10;
	
	/// <summary>
	/// Cash and shields need at least the bet, while fuel needs strictly more (fuel 3 against a bet
	/// of 3 fails); every other type passes.
	/// </summary>
	private bool EnoughBetAmount(ChallengeRace race)
	{
		switch (race.BetType) {
		case Constants.BetType.BetMyCash:
		{
			if (UserState.SharedInstance.Data.Coins >= race.BetAmount)
			{
				return true;
			}
		}
			break;
		case Constants.BetType.BetMyFeul:
		{
			
			if (UserState.SharedInstance.Data.Fuel > race.BetAmount)
			{
				return true;
			}
			
			
		}break;
		case Constants.BetType.BetMyShield:
		{
			if (UserState.SharedInstance.Data.Shields >= race.BetAmount)
			{
				return true;
			}
		}break;
		default:
		{
			return true;
		}
		}

		return false;
	}
	
	public override void PopulateCell(ICellData challengeRaceCell,int displayId)
    {

		ChallengeRace challenge =(ChallengeRace)  challengeRaceCell;

		isPlayable = EnoughBetAmount(challenge);
		
		if(!isPlayable) {

            // Halves the alpha of the button sprite and of its first two children.
            Color colAlpha; 
            colAlpha = new Color();
            colAlpha = playable.GetComponent<tk2dSlicedSprite>().color;
            colAlpha.a = 0.5f;
            playable.GetComponent<tk2dSlicedSprite>().color = colAlpha;
            playable.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().color = colAlpha;
            playable.transform.GetChild(1).GetComponent<tk2dSlicedSprite>().color = colAlpha;
		
		}
		this.challenge= challenge;

		srNo.text = displayId.ToString();
		 // Names over the limit are cut and marked, e.g. a 13-character name becomes its first 10
		 // characters plus "..".
		 string userName  =challenge.UserName.Trim();
		if(userName.Length>UsernamMaxLength)
		{
			name.text = userName.Substring(0,UsernamMaxLength)+"..";
			
		}
		else
		{
			name.text = challenge.UserName.Trim();
		}
		
		// GetWorldName runs before isDay is read, so the Day or Night suffix reflects the matched
		// world.
		arenaLevel.text = challenge.GetWorldName().Trim()+" "+(challenge.isDay?"Day" : "Night");
		dayOrNight.text = "Level "+challenge.LevelId;
		time.text = System.Math.Round(challenge.opponentScore,2).ToString();
	}

	public void OnCellClick()
    {
		if(isPlayable)
        {
			SendMessageUpwards("OnChallengeSelect",challenge,SendMessageOptions.RequireReceiver);
		}
        else
        {
			string notEnoughResourcesMessage = "You don't have enough resources.\nRequired resources ({0}:{1})";
			string challengeType = challenge.GetBetTypeAsString();

			MainGameManagers.SharedInstance.ShowInfoPopup(string.Format(notEnoughResourcesMessage,challengeType,challenge.BetAmount).ToUpper(),string.Empty);
		}
	}
}
