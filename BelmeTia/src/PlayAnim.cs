using UnityEngine;

/// <summary>
/// Play animation. Plays the Left and Right animation in the tutorial screen.
/// </summary>
public class PlayAnim : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Plaies the animation left.
	/// </summary>
	public void PlayAnimLeft()
	{
		// Needs an Animation component on this object.
		animation.Play("LeftAnim"); 
	}
	
	/// <summary>
	/// Plaies the animation right.
	/// </summary>
	public void PlayAnimRight()
	{
		animation.Play("RightAnim"); 
	}
}
