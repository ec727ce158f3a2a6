using UnityEngine;

/// <summary>
/// Lane state of a rival bike: AiRayCasting marks lanes blocked ahead, and SwipeControl clears them
/// once the bike holds its new lane.
/// </summary>
public class BikeAI : MonoBehaviour {

	public bool laneFrontBlocked;
	public bool laneRightBlocked;
	public bool laneLeftBlocked;
	public bool isPatchComing;

	public void ResetLaneBool()
	{
		laneFrontBlocked = false;
		laneRightBlocked = false;
		laneLeftBlocked = false;
	}
}
