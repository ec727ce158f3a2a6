using UnityEngine;

/// <summary>
/// Lane state of a rival bike: AiRayCasting marks lanes blocked ahead, the bike leaves a blocked
/// lane for an open one beside it, and SwipeControl clears the marks once it holds its new lane.
/// </summary>
public class BikeAI : MonoBehaviour {

	public bool laneFrontBlocked;
	public bool laneRightBlocked;
	public bool laneLeftBlocked;
	public bool isPatchComing;

	// Left (a higher lane) is tried first: after a "Round" it is the only lane left open.
	void Update()
	{
		SwipeControl swipe = GetComponent<SwipeControl>();
		if (!laneFrontBlocked || swipe.left || swipe.right)
			return;
		if (!laneLeftBlocked)
			swipe.turnLeft();
		if (!swipe.left && !laneRightBlocked)
			swipe.turnRight();
	}

	public void ResetLaneBool()
	{
		laneFrontBlocked = false;
		laneRightBlocked = false;
		laneLeftBlocked = false;
	}
}
