using UnityEngine;

///Event handler for Throw, Challenge and PvP Groups.
public class MultiplayerPanelEventHandler : MonoBehaviour {
	public GameObject groupMultiplayerLayout;
	public GameObject groupPvPLayout;
	public GameObject groupThrowChallengeLayout;
	public GameObject groupChallengesLayout;
	public GameObject groupCompetingChallengeLayout;

	///Intitializing the Throw Event
	public void OnButtonThrowChallenge(){
		
	}

	//Initializing The Challenge Event
	public void OnButtonChallenges()
	{

	}
	
	//Initializing The PVP Event
	public void OnButtonPvP()
	{
		
	}

}
