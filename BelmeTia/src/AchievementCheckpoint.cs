/*
 * Stores progress on one achievement id, either zeroed or read from a JSON object's id,
 * claimedProgress and currentProgress fields.
 */
using LitJson;

[System.Serializable]
public class AchievementCheckpoint {

	public int id;
	public int claimedProgress;
	public int currentProgress;

	public AchievementCheckpoint(){
		id = 0;
		claimedProgress = 0;
		currentProgress = 0;
	}

	public AchievementCheckpoint(JsonData achData){
		id = (int)achData["id"];
		claimedProgress = (int)achData["claimedProgress"];
		currentProgress = (int)achData["currentProgress"];
	}
}
