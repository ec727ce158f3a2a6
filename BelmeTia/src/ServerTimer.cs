/*
 * Runs a daily fuel bonus with a countdown. getTime fetches the current date from a web server and
 * compares it with the date saved in PlayerPrefs at the last claim. If a day or more has passed it
 * shows the claim button; otherwise it starts a countdown to the next claim. Update redraws that
 * countdown each frame from countsec and the elapsed guitime. timestore handles a claim: it saves
 * the server date, advances the streak, grants fuel through save_fuel, and reruns getTime.
 */
using UnityEngine;
using System.Collections;
using System;

public class ServerTimer : MonoBehaviour
{
		/// <summary>
		/// Holds the last fetched date, and timestore saves this value, so a claim made before
		/// getTime finishes stores the default DateTime.
		/// </summary>
		public static DateTime serverDate;
		string data;
		public GameObject timeText;
		public tk2dTextMesh bonustext;
		public tk2dTextMesh timertext;
		public GameObject butn;
		/// <summary>
		/// Hours, minutes and seconds left; SetTime then folds all three into countsec as a total
		/// of seconds, which Update counts down.
		/// </summary>
		public static int counthour;
		public static int countmin;
		public static int countsec;
		string texttime;
		int restsec;
		/// <summary>
		/// Seconds since the countdown last restarted; timestore sets it back to zero.
		/// </summary>
		float guitime;
		private int hour, min, sec;
		public bool servercheck = false;
		public bool day_seq;
		public tk2dTextMesh fuelTanks;
		public tk2dTextMesh fuelTanksBottomTxt;
		public GameObject popup;
	// Use this for initialization
	void Start ()
	{
		 
		// Both stay hidden until getTime decides; with no connection they stay hidden, because
		// countsec is 0 and servercheck is false.
		butn.SetActive (false);
		timeText.SetActive (false);
		 
			if (GameUtills.InternetConnectivity()) {
				 
				StartCoroutine ("getTime");
				if(MainGameManagers.IsLogEnabled)
				Debug.Log ("internet yes");
			} else {
				 
				if(MainGameManagers.IsLogEnabled)
				Debug.Log ("internet not");
			}
	}
	     IEnumerator getTime()
    {
        WWW www = new WWW("http://www.dailybonus.example/DailyBonus/Date.php");
        yield return(www);
        data = www.text;

		serverDate = DateTime.Parse(data);
        if(MainGameManagers.IsLogEnabled)
		print("Current Server Date: " + serverDate);

        
		long savedDateBinary = 111;
		// With no saved claim the button shows at once, and the default binary value 111 is
		// converted below instead.
		if (PlayerPrefs.GetString("datecheck") == string.Empty)
		{
			butn.SetActive(true);
		}
		else
		{
			savedDateBinary = Convert.ToInt64(PlayerPrefs.GetString("datecheck"));
			
		}
        
        DateTime oldserverDate = DateTime.FromBinary(savedDateBinary);
        if(MainGameManagers.IsLogEnabled)
		print("old Server Date: " + oldserverDate);

        TimeSpan difference = serverDate.Subtract(oldserverDate);

        // A gap of two or more days clears day_seq, so the next claim resets day_chk to 0.
        if(difference.Days >=2)
        {
			day_seq = false;
        }
        if (difference.Days >=1 )
        {
			 
			if(MainGameManagers.IsLogEnabled)
			Debug.Log ("Day is change");

            butn.SetActive(true);
            timeText.SetActive(false);
            servercheck = true;
        }
        else
        {

            // Under a day since the last claim, the time left is 23:59:59 minus the gap; for
            // example, a 5h10m20s gap gives 18:49:39.
            counthour = 23 - difference.Hours;
            countmin = 59 - difference.Minutes;
            countsec = 59 - difference.Seconds;
            StartCoroutine(SetTime());
            if(MainGameManagers.IsLogEnabled)
			Debug.Log (" here is the new time " + counthour + ":" + countmin + ":" + countsec);
        }
    }
    IEnumerator SetTime()
    {
        yield return new WaitForSeconds(0);
 
		if(MainGameManagers.IsLogEnabled)
		Debug.Log ("Time set");
        // Continuing the example, 39 + 49*60 + 18*3600 = 67779 seconds.
        countsec = countsec + countmin * 60 + counthour * 3600;

		if(MainGameManagers.IsLogEnabled)
		Debug.Log ("total sec is " + countsec);

       timeText.SetActive(true);
    }
	void Update ()
	{
		 
		guitime+= Time.deltaTime;

		// restsec is split into parts; for example, 3725 gives 1 hour, 2 minutes and 5 seconds.
		restsec = countsec - (int) guitime;

		sec = restsec % 60;
		min = (restsec / 60) % 60;
		hour = restsec / 3600;
		if (restsec > -1) {
			 

			texttime = String.Format ("{00:00}:{01:00}:{02:00}", hour, min, sec);

		} else {
			sec = 0;
			min = 0;
			hour = 0;
			texttime = String.Format ("{00:00}:{01:00}:{02:00}", hour, min, sec);
		}
		// At zero the button returns only if getTime saw a day change; otherwise nothing is
		// toggled.
		if (sec <= 0 && min <= 0 && hour <= 0) {
			if (servercheck) {
				butn.SetActive (true);
				timeText.SetActive (false);
			}
		} else {
			butn.SetActive (false);
			timeText.SetActive (true);
		}
		timertext.text = texttime;
	}

	public void timestore ()
	{
		// Reset before getTime refetches, so the new countdown starts from the fresh total.
		guitime = 0;
			butn.SetActive (false);
		timeText.SetActive (true);
		PlayerPrefs.SetString("datecheck", serverDate.ToBinary().ToString());
		//add to fuel
		UserState.SharedInstance.Data.Fuel += 5;
		int today_bonus;
		//Achievment set for Daily Bonus
		AchievmentsManager.SharedInstance.UpdateUserAchievement ("Daily Bonus Collected");
		//daily bonus
		if (day_seq == true) {
						// After day six the streak starts again at day one.
						int day_no = PlayerPrefs.GetInt ("day_chk") % 6 + 1;
						PlayerPrefs.SetInt ("day_chk", day_no);
				} else {
			// A broken streak stores 0, which matches none of the bonus branches below.
			PlayerPrefs.SetInt ("day_chk", 0);
				}
		 
		// Streak day n grants n + 4 fuel (5 to 10), which is saved and shown in a popup.
		if (PlayerPrefs.GetInt ("day_chk") == 1) {
			today_bonus =5;
			save_fuel(today_bonus);
			string bonusMessage = "fuel" + today_bonus + "\n" + "day " + PlayerPrefs.GetInt ("day_chk");
			StartCoroutine (dailyPopup (bonusMessage));
		}
		if (PlayerPrefs.GetInt ("day_chk") == 2) {
			today_bonus =6;
			save_fuel(today_bonus);
			string bonusMessage = "fuel" + today_bonus + "\n" + "day " + PlayerPrefs.GetInt ("day_chk");
			StartCoroutine (dailyPopup (bonusMessage));
		}
		if (PlayerPrefs.GetInt ("day_chk") == 3) {
			today_bonus =7;
			save_fuel(today_bonus);
			string bonusMessage = "fuel " + today_bonus + "\n" + "day " + PlayerPrefs.GetInt ("day_chk");
			StartCoroutine (dailyPopup (bonusMessage));
		}
		if (PlayerPrefs.GetInt ("day_chk") == 4) {
			today_bonus =8;
			save_fuel(today_bonus);
			string bonusMessage = "fuel" + today_bonus + "\n" + "day " + PlayerPrefs.GetInt ("day_chk");
			StartCoroutine (dailyPopup (bonusMessage));
		}
		if (PlayerPrefs.GetInt ("day_chk") == 5) {
			today_bonus =9;
			save_fuel(today_bonus);
			string bonusMessage ="fuel" + today_bonus + "\n" + "day " + PlayerPrefs.GetInt ("day_chk");
			StartCoroutine (dailyPopup (bonusMessage));
		}
		if (PlayerPrefs.GetInt ("day_chk") == 6) {
			today_bonus =10;
			save_fuel(today_bonus);
			string bonusMessage = "fuel"+ today_bonus + "\n" + "day " + PlayerPrefs.GetInt ("day_chk");
			StartCoroutine (dailyPopup (bonusMessage));
		}

		// The refetched date is now less than a day from the date just stored, so a new countdown
		// of nearly 24 hours starts.
		StartCoroutine ("getTime");
	}
	/// <summary>
	/// Adds the fuel, copies the new total into both text meshes, then saves the user state and
	/// pushes it to the game manager.
	/// </summary>
	public void save_fuel(int earnedFuel)
	{
		UserState.SharedInstance.Data.Fuel += earnedFuel;
		
		fuelTanks.text = UserState.SharedInstance.Data.Fuel.ToString();
		fuelTanksBottomTxt.text = UserState.SharedInstance.Data.Fuel.ToString();
		
		
		
		UserState.SharedInstance.UpdateRevisionNumber();
		UserState.SharedInstance.SaveUser();
		UserState.SharedInstance.UpdateUserSaveFlag(1);
		
		MainGameManagers.SharedInstance.UpdateUser();
	}
	IEnumerator dailyPopup(string bonus_text)
	{
		yield return new WaitForSeconds(0);
		popup.SetActive (true);
		bonustext.text = bonus_text;
		
		// The popup stays up for two seconds before it is hidden.
		yield return new WaitForSeconds(2);
		popup.SetActive (false);
	}
}
