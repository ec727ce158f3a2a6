/*
 * Stores the multiplayer mode and race passed to InitilializeRace for this component; PostResults
 * and Start have empty bodies.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{

	BaseRace race;

	#region Public Methods
	public void InitilializeRace (Constants.MultiplayerMode mode, BaseRace baseRace)
	{
		this.mode = mode;
		this.race = baseRace;
	}

	public void PostResults ()
	{

	}

	void Start ()
	{

	}
	#endregion


	Constants.MultiplayerMode mode;

}
