/*
 * Starts the chosen challenge race when next is pressed: if the user has fuel, it sets the world
 * and level on GameManager and loads the race scene.
 */
using UnityEngine;

public class CompetingChallengeLayout:BaseLayout
{
    public CompetingChallengeLayout()
    {
    }

    public override void OnAppear()
    {
        base.OnAppear();
    }

    public override void OnButtonNext()
    {
        base.OnButtonNext();
        // The cast throws unless the race manager's current race is a ChallengeRace.
        ChallengeRace race = (ChallengeRace)GameManager.instance.raceManager.CurrentRace;

        // A race needs at least 1 fuel; with less, only an info popup appears.
        if (UserState.SharedInstance.Data.Fuel >= 1)
        {
            // These are set before CurrentWorld and CurrentLevel are read below.
            WorldsManager.SharedInstance.CurrentLevelNo = race.LevelId;
            WorldsManager.SharedInstance.CurrentWorldNo = race.WorldId;
            // Worlds without a URL are built in and load as world 1 with the race's level;
            // downloadable ones use the race's world and level.
            if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
            {
                GameManager.instance.levelDownloadable = false;
                GameManager.instance.worldId = 1;
                GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevelNo;
            }
            else
            {
                GameManager.instance.levelDownloadable = true;
                GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
                GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
            }

            GameManager.instance.BankManager(1);
            Application.LoadLevel("W1L1N");
        }
        else
        {
            MainGameManagers.SharedInstance.ShowInfoPopup("Sorry\n you don't  have enough fuel".ToUpper(), string.Empty);
        }
    }
}
