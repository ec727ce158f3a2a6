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
        // The cast throws if the current race is not a ChallengeRace.
        ChallengeRace race = (ChallengeRace)GameManager.instance.raceManager.CurrentRace;

        // Starting a race needs at least one unit of fuel.
        if (UserState.SharedInstance.Data.Fuel >= 1)
        {
            WorldsManager.SharedInstance.CurrentLevelNo = race.LevelId;
            // Worlds without a URL are built in and load as world 1 level 1; downloadable ones use
            // the current world and level.
            if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
            {
                GameManager.instance.levelDownloadable = false;
                GameManager.instance.worldId = 1;
                GameManager.instance.levelId = 1;
            }
            else
            {
                GameManager.instance.levelDownloadable = true;
                GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
                GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
            }

            // Set after the level choice above, so CurrentWorld there is still the world chosen
            // before this race.
            WorldsManager.SharedInstance.CurrentWorldNo = race.WorldId;
            GameManager.instance.BankManager(1);
            Application.LoadLevel("W1L1N");
        }
        else
        {
            MainGameManagers.SharedInstance.ShowInfoPopup("Sorry\n you don't  have enough fuel".ToUpper(), string.Empty);
        }
    }
}
