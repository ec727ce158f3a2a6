/*
 * LevelScoreModel reads one user's score and name from a JSON entry and leaves CreatedOn at 0.
 * LevelBestScore is the serializable per-level record that UserModel saves through PrefsManager
 * under keys such as W1L1.
 */
using System;
using LitJson;



public class LevelScoreModel
{
    #region Fields
    public double score;
    public int CreatedOn;
    public string Username;
    #endregion

    #region Constructors

    public LevelScoreModel(JsonData scoreData)
    {
       
        score = scoreData["user_score"].AsDouble();
        Username = (string)scoreData["user_name"];
    }

    #endregion
}

[Serializable]
public class LevelBestScore {
    public double score;
    public bool shouldPost;
    public string tag;
    public LevelBestScore() {
        score = 99999999;
        shouldPost=false;
    }
 public override string ToString () {
        return "Score:"+score.ToString();
    }
};
