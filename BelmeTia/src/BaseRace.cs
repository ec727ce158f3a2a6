/*
 * Abstract race model carrying level, world, bike and bet data; subclasses build the JSON, post
 * the score and supply the best score to beat.
 */
using System;
using LitJson;
[Serializable]
public abstract class BaseRace{

	public double Score;
	public int LevelId;
	public int WorldId;
	public string BikeType;
	public Constants.BetType BetType;
	public int BetAmount;
	
	protected BelmeTia.CallBackDelegate _callback;
	public bool IsPlayerBestScore = false;
	private double bstScore;

    protected abstract JsonData GetJsonData();
    protected abstract void PostScore();
	public abstract LevelBestScore GetBestScore();

	/// <summary>
	/// Keeps the callback for PostScore. Lower scores are better: a stored best of 42.5 and myScore
	/// 40.1 replaces the best with 40.1, marks it for posting and hands it to WorldsManager.
	/// </summary>
	public virtual void UpdateScore(LevelBestScore levelBestScore,double myScore , BelmeTia.CallBackDelegate callback)
    {
        _callback = callback;
        Score = myScore;
		bstScore = levelBestScore.score;

		// Set for every race, as a race model started again keeps its earlier value.
		IsPlayerBestScore = Score < levelBestScore.score;

        if(IsPlayerBestScore)
        {
            levelBestScore.score = Score;
			levelBestScore.shouldPost = true;
			WorldsManager.SharedInstance.SettingPlayerBestScore(levelBestScore);
        }
    }

	/// <summary>
	/// Nothing and unknown types give an empty string.
	/// </summary>
	public string GetBetTypeAsString()
	{
		switch (BetType) {
		case Constants.BetType.BetMyCash:
		{
			return "Cash";
		}
		case Constants.BetType.BetMyFeul:
		{
			return "Fuel";
			
		}
		case Constants.BetType.BetMyShield:
		{
			return "Shield";
		}
		case Constants.BetType.BetMyBike:
		{
			return "Bike";
		}
		default:
		{
			return string.Empty;
		}
		}
	}

}
