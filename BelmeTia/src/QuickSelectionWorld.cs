/*
 * World carousel. On Start it lists the first world plus further worlds up to the user's unlocked
 * count, capped at TotalWorlds, and selects the first. Selecting a world sets WorldsManager's
 * current world number from the carousel index, shows the world's name and image and, after a
 * short delay, refreshes the linked level carousel. Worlds after the first that are not downloaded
 * show a download prompt, and the quick-download callbacks record the world as downloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuickSelectionWorld : QuickSelection,QuickDownloadManager.IQuickDownload
{
	public tk2dTextMesh worldName;
	public SpriteRenderer worldImage;
	public QuickSelectionLevel quickSelectionLevel;	
	private List<WorldModel> userWorlds;
	public BoxCollider NextButtonCollider;
	public GameObject quickInfo;
	public tk2dTextMesh quickInfoText;

	void Start ()
	{
		userWorlds = new List<WorldModel> ();
		userWorlds.Add(WorldsManager.SharedInstance.Worlds [0]);
		if (WorldsManager.SharedInstance.Worlds.Count > 1) {
			var totalWordCount = 0;
			// The unlocked count is capped at TotalWorlds: totalWords 5 with TotalWorlds 3 adds
			// worlds 1 and 2 after world 0, and totalWords 1 adds none.
			if (UserState.SharedInstance.Data.totalWords >= WorldsManager.SharedInstance.TotalWorlds) {
				totalWordCount = WorldsManager.SharedInstance.TotalWorlds;
			} else {
				totalWordCount = UserState.SharedInstance.Data.totalWords;
			}
			for (int i = 1; i < totalWordCount; i++) {
				Debug.Log ("totalWorld = " + WorldsManager.SharedInstance.TotalWorlds + ", world id [" + i + "] = " + WorldsManager.SharedInstance.Worlds [i].WorldId);
				userWorlds.Add (WorldsManager.SharedInstance.Worlds [i]);
			}
		}
		
		if (userWorlds.Count > 0) {
			Init (userWorlds);
			OnSelection (userWorlds [0]);
		}
	}

	public void PopulateWorld (WorldModel currentWorld)
	{
		worldName.text = currentWorld.WorldName.Trim ().ToUpper ();
		// Downloaded remote worlds load WorldBtnImg from the UI bundle and built-in worlds load a
		// Resources sprite by trimmed name; a remote world not yet downloaded keeps the previous
		// image.
		if (currentWorld.WorldURL != string.Empty && MainGameManagers.SharedInstance.IsWorldDownloaded (currentWorld.WorldId))
			StartCoroutine (GetDownloadedImage (currentWorld.WorldRevision, currentWorld.WorldUIAssetURLAND, worldImage));
		else if (currentWorld.WorldURL == string.Empty)
			worldImage.sprite = Resources.Load<Sprite> ("WorldImages/" + currentWorld.WorldName.Trim ());
		StartCoroutine (LoadLevels (currentWorld));
		if (!MainGameManagers.SharedInstance.IsWorldDownloaded (currentWorld.WorldId) && CurrentIndex != 0) {
			quickInfo.SetActive (true);
			quickInfoText.text = "Please download this world.".ToUpper ();
			this.NextButtonCollider.enabled = true;

		} else {
			quickInfo.SetActive (false);
			this.NextButtonCollider.enabled = false;
		}
	}

	public IEnumerator LoadLevels (WorldModel currentWorld)
	{
		yield return new WaitForSeconds (0.03f);
		// CurrentIndex is read after the 0.03 s wait, so a further press in that time passes the
		// newer index alongside the captured world.
		quickSelectionLevel.RefreshLevels (currentWorld, CurrentIndex);
	}

	public override void OnAssetDownloadSuccess (AssetBundle assetBundle, SpriteRenderer renderer)
	{		
		renderer.sprite = assetBundle.Load ("WorldBtnImg", typeof(Sprite)) as Sprite;
	}

	public override void OnSelection (EBModel selectedObject)
	{		
		base.OnSelection (selectedObject);
		// World numbers are one-based, so carousel index 0 is world 1.
		WorldsManager.SharedInstance.CurrentWorldNo = CurrentIndex + 1;
		PopulateWorld ((WorldModel)selectedObject);
	}

	// POOL DOWNLOAD BIKE AND WORLD
	public void OnQuickDownload ()
	{
		// Tag 3 is passed through to the download callbacks.
		GameManager.instance.quickDownloadManager.StartDownloadingWorld (userWorlds [CurrentIndex], this, 3);
	}

	#region IQuickDownload implementation

	public void OnDownloadSuccess (EBModel model, int tag)
	{

		quickInfo.SetActive (false);
		// Marks the world downloaded in MainGameManagers before the stored flag and the analytics
		// event are written.
		MainGameManagers.SharedInstance.SetWorldDownloaded (((WorldModel)model).WorldId); 
		// The key is built from the downloaded world's number, whichever world is selected when
		// the download ends.
		PlayerPrefs.SetInt ("IsWorldDownloadedd" + (WorldsManager.SharedInstance.Worlds.IndexOf ((WorldModel)model) + 1), 1);
		string eventName = "BikeDownloaded";
		Dictionary<string, object> dictionary = new Dictionary<string, object>() {{
				"World_id : ", (((WorldModel)model).WorldId)
			}};
		UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent (eventName, dictionary);
	}

	public void OnDownloadFail (EBModel model, string errormsg, int tag)
	{
		quickInfo.SetActive (true);
	}

	#endregion
}
