/*
 * Slides the title and buttons in and out with iTween around the resting positions recorded in
 * Awake, and deactivates the object when the exit timer ends.
 */
using UnityEngine;

public class DefaultAnimationLayout : BaseLayout {

	public GameObject Title;
	public GameObject[] ContentButtons;
	
	private Vector3 titleOrigin;
	private Vector3[] contentButtonsOrigin; 

	private void Awake(){
		contentButtonsOrigin = new Vector3[ContentButtons.Length];
		titleOrigin = Title.transform.position;
		for (int i = 0; i < ContentButtons.Length; i++) {
			contentButtonsOrigin[i] = ContentButtons[i].transform.position;
		}
	}
	
	/// <summary>
	/// Starts the title 5 units left and each button 5 units lower, then eases them back to rest
	/// over 0.35 seconds.
	/// </summary>
	public void OnEnterAnimation(){
		Vector3 newPosition = titleOrigin;
		Title.transform.position = newPosition  - new Vector3(5f,0f,0f);
		iTween.MoveTo(Title,iTween.Hash("position",newPosition,"time", 0.35f,"easetype", iTween.EaseType.easeOutCubic));
		for (int i = 0; i < ContentButtons.Length; i++) {
			Vector3 buttonPosition = contentButtonsOrigin[i];
			ContentButtons[i].transform.position = buttonPosition  - new Vector3(0f,5f,0f);
			iTween.MoveTo(ContentButtons[i],iTween.Hash("position",buttonPosition,"time", 0.35f,"easetype", iTween.EaseType.easeOutBack));
		}
	}
	
	public void OnExitAnimation(){

		Vector3 newPosition = titleOrigin + new Vector3(5f,0f,0f);
		iTween.MoveTo(Title,iTween.Hash("position",newPosition,"time", 0.35f,"easetype", iTween.EaseType.easeInCubic));
		for (int i = 0; i < ContentButtons.Length; i++) {
			// Buttons leave from where they are now, while the title's target comes from its
			// recorded rest position.
			Vector3 buttonPosition = ContentButtons[i].transform.position + new Vector3(0f,5f,0f);
			iTween.MoveTo(ContentButtons[i],iTween.Hash("position",buttonPosition,"time", 0.35f,"easetype", iTween.EaseType.easeInBack));
		}
		// A MoveBy with no distance serves as a 0.3-second timer whose completion calls
		// ExitAnimationCompleted.
		iTween.MoveBy(gameObject,iTween.Hash("time",0.3f,"oncompletetarget",gameObject,"oncomplete","ExitAnimationCompleted"));
	}
	
	public void ExitAnimationCompleted()
	{
		this.gameObject.SetActive(false); 
	}
}
