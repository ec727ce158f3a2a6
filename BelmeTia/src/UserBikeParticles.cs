using UnityEngine;
using System.Collections;

public class UserBikeParticles : MonoBehaviour {

	public ParticleSystem boostFlame;
	public ParticleSystem boostWhiteFlash;
	public ParticleSystem dust;
	public SwipeControl userControls;

	int flashFrames;
	int dustFrames;
	bool canStartFlame = true;
	bool canStartWhiteFlash = true;
	public bool hurdleJump;

	// Use this for initialization
	void Start () 
	{
		// Flame and dust start off and are switched on by movement and landing below.
		boostFlame.startSpeed = 0f;

		dust.emissionRate = 0;
	}
	IEnumerator BoostingWhiteFlash()
	{
		while(flashFrames<35)
		{
			// A zero wait resumes next frame, so the flash grows for 35 frames, not a fixed time.
			yield return new WaitForSeconds(0f);
			boostWhiteFlash.startSize += Time.deltaTime;
			flashFrames++;
		}
		boostWhiteFlash.startSize = 0f;
		canStartWhiteFlash = true;
		flashFrames = 0;
	}
	IEnumerator LandingDust()
	{
		// The landing ends the jump, so Update starts this once per landing.
		hurdleJump = false;
		while(dustFrames<30)
		{
			yield return new WaitForSeconds(0f);
			// Dust emits at 32 for 30 frames after landing, then stops.
			dust.emissionRate = 32;
			dustFrames++;
		}
		dust.emissionRate = 0;
		hurdleJump = false;
		dustFrames = 0;
	}
	// Update is called once per frame
	void Update () 
	{

		// Negative x velocity is forward here; the flame turns on once past 2 units per second and
		// stays on.
		if(rigidbody.velocity.x<-2f && canStartFlame)
		{
			boostFlame.startSpeed = 2.01f;
			canStartFlame = false;
		}

		if(rigidbody.velocity.x<-24.5f && canStartWhiteFlash)
		{

			canStartWhiteFlash = false;
			StartCoroutine(BoostingWhiteFlash());

		}

		if(userControls.finish)
		{
			boostFlame.startSpeed = 0f;
		}

		// Rising above 2 marks a jump; dropping below 0.1 afterwards counts as landing.
		if(transform.position.y>2f && !hurdleJump)
			hurdleJump = true;

		if(hurdleJump)
		{

			// LandingDust clears hurdleJump as it starts, so one runs per landing.
			if(transform.position.y<0.1f)
				StartCoroutine(LandingDust());
		}
	
	}
}
