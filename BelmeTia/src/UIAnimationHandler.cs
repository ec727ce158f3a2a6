/*
 * When enabled, this reveals the objects in each of two arrays one at a time, last index first,
 * with a fixed delay before each. The two sequences run side by side.
 */
using UnityEngine;
using System.Collections;

public class UIAnimationHandler : MonoBehaviour 
{
	public float MainMenuBtnSpeed;
	public GameObject[] MainMenuBtn;
	
	public float MainMenuOtherBtnSpeed;
	public GameObject[] MainMenuOtherBtn;
	#region UNITY_CALLBACKS
	// Use this for initialization
	void Start () 
	{
		// Unity calls OnEnable before Start, so the first reveal uses the Inspector delays, and
		// only later enables use these 0.2-second values.
		MainMenuBtnSpeed = 0.2f;
		MainMenuOtherBtnSpeed = 0.2f;
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnEnable()
	{
		if(MainMenuBtn.Length>0)
			StartCoroutine(BtnPopSequence(MainMenuBtn,MainMenuBtnSpeed));
		else
			Debug.Log("GameObject array is empty !");

		if(MainMenuOtherBtn.Length>0)
			StartCoroutine(BtnPopSequence(MainMenuOtherBtn,MainMenuOtherBtnSpeed));
		else
			Debug.Log("GameObject array is empty !");
	}
	#endregion
	#region Private_Functions
	IEnumerator BtnPopSequence(GameObject[] BtnArray, float delayBetweenSeq)
	{
		// With 4 objects and a 0.2-second delay, index 3 appears at 0.2 s and index 0 at 0.8 s.
		// Unassigned entries are skipped but still take a delay.
		int count = BtnArray.Length-1;
		while(count >= 0)
		{
			yield return new WaitForSeconds(delayBetweenSeq);
			if(BtnArray[count]) BtnArray[count].SetActive(true);
			else if(MainGameManagers.IsLogEnabled) Debug.Log("Object Not Assigned At Index="+count);
			count -- ;
		}
	}
	#endregion


}
