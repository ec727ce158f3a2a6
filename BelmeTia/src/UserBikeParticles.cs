using UnityEngine;
using System.Collections;

public class UserBikeParticles : MonoBehaviour {

	public ParticleSystem boostFlame;
	public ParticleSystem boostWhiteFlash;
	public ParticleSystem dust;
	public SwipeControl userControls;

	int count;
	int count1;
	bool calledOnce = true;
	bool onceCalled2 = true;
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
		while(count<35)
		{
			// A zero wait resumes next frame, so the flash grows for 35 frames, not a fixed time.
			yield return new WaitForSeconds(0f);
			boostWhiteFlash.startSize += Time.deltaTime;
			count++;
		}
		boostWhiteFlash.startSize = 0f;
		onceCalled2 = true;
		count = 0;
	}
	IEnumerator HurdleFlame()
	{
		// The landing ends the jump, so Update starts this once per landing.
		hurdleJump = false;
		while(count1<30)
		{
			yield return new WaitForSeconds(0f);
			// Dust emits at 32 for 30 frames after landing, then stops.
			dust.emissionRate = 32;
			count1++;
		}
		dust.emissionRate = 0;
		hurdleJump = false;
		count1 = 0;
	}
	// Update is called once per frame
	void Update () 
	{

		// Negative x velocity is forward here; the flame turns on once past 2 units per second and
		// stays on.
		if(rigidbody.velocity.x<-2f && calledOnce)
		{
			boostFlame.startSpeed = 2.01f;
			calledOnce = false;
		}

		if(rigidbody.velocity.x<-24.5f && onceCalled2)
		{

			onceCalled2 = false;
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

			// HurdleFlame clears hurdleJump as it starts, so one runs per landing.
			if(transform.position.y<0.1f)
				StartCoroutine(HurdleFlame());
		}
	
	}
}
