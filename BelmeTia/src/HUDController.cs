using UnityEngine;
using System;

/// <summary>
/// The race HUD: starts the race and its clock after the intro camera, equips a shield from its
/// shield button, plays the jump sounds and shows the achievement values SwipeControl reports.
/// </summary>
public class HUDController : MonoBehaviour {

	public static event Action EquipShield_Event;
	public static event Action RaceStart_Event;
	// The player's "UserBike" part, set by VehicleManager when the bike spawns.
	public static GameObject userBike;

	public AudioSource highJumpAudio;
	public AudioSource distanceJumpAudio;
	public tk2dTextMesh airTimeText;
	public tk2dTextMesh highJumpText;
	public tk2dTextMesh distanceJumpText;
	// How long an equipped shield lasts, in seconds.
	public float shieldTime;
	// Shows won or lost at the end of a challenge race.
	public ChallengeRaceEndUI challengeRaceEndUI;

	// The race clock counts while the race is played.
	void Update()
	{
		GameManager.instance.CalculatingSeconds();
	}

	public void PlayLevel()
	{
		GameManager.instance.start = true;
		GameManager.instance.play = true;
		RaceStart_Event();
	}

	// The shield button: equips one of the shields taken into the race.
	public void EquipShield()
	{
		if (GameManager.instance.shieldCounter < 1)
			return;
		GameManager.instance.shieldCounter--;
		EquipShield_Event();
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
