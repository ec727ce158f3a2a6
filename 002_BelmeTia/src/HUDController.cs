using UnityEngine;
using System;

/// <summary>
/// The race HUD: starts the race after the intro camera and plays the jump sounds and shows the
/// achievement values SwipeControl reports.
/// </summary>
public class HUDController : MonoBehaviour {

	public static event Action EquipShield_Event;
	public static event Action RaceStart_Event;
	// The player's "UserBike" part, set by VehicleManager when the bike spawns.
	public static GameObject bike_121;

	public AudioSource highJumpAudio;
	public AudioSource distanceJumpAudio;
	public tk2dTextMesh airTimeText;
	public tk2dTextMesh highJumpText;
	public tk2dTextMesh distanceJumpText;

	public void PlayLevel()
	{
		GameManager.instance.start = true;
		GameManager.instance.play = true;
		RaceStart_Event();
	}

	// Called every physics step while the bike is high, so a playing sound is not restarted.
	public void highJumpSound()
	{
		if (!highJumpAudio.isPlaying)
			highJumpAudio.Play();
	}

	public void distanceJumpSound()
	{
		distanceJumpAudio.Play();
	}

	public void Achi_Comp(float airTime, float highJump, float distanceJump)
	{
		airTimeText.text = Math.Round(airTime, 2).ToString();
		highJumpText.text = Math.Round(highJump, 2).ToString();
		distanceJumpText.text = Math.Round(distanceJump, 2).ToString();
	}
}
