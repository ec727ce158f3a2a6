/*
 * Level carousel driven by the world carousel. RefreshLevels builds the playable level list for a
 * world. Selecting a level stores its number in WorldsManager and sets GameManager's world id,
 * level id and downloadable flag. Level images come from Resources for built-in worlds, or from
 * the current world's UI asset bundle, which supplies the sprite named LevelBtnImg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class QuickSelectionLevel : QuickSelection
{	
	public tk2dTextMesh levelName;	

	public SpriteRenderer levelImage;		
	private List<LevelModel> userLevels;


	void Start ()
	{}

	public void RefreshLevels (WorldModel currentWorld, int worldIndex)
	{
		if (MainGameManagers.IsLogEnabled)
			Debug.Log (currentWorld.WorldId + " " + currentWorld.WorldName);
		if (userLevels == null)
			userLevels = new List<LevelModel> ();
		else
			userLevels.Clear ();

		// Only the furthest unlocked world is trimmed to its unlocked level count: with
		// UnlockWorlds 3 and UnlockLevels 4, world index 2 shows its first 4 levels (fewer if it
		// has fewer), while indexes 0 and 1 show all.
		if (worldIndex == WorldsManager.SharedInstance.UnlockWorldLevel.UnlockWorlds - 1) {
			for (int i = 0; i < WorldsManager.SharedInstance.UnlockWorldLevel.UnlockLevels && i < currentWorld.Levels.Length; i++) {
				userLevels.Add (currentWorld.Levels [i]);
			}

		} else {
			for (int i = 0; i < currentWorld.Levels.Length; i++)
				userLevels.Add (currentWorld.Levels [i]);
		}
			
		Init (userLevels);
		// Selection starts at the world's first level, matching pool index 0.
		OnSelection (currentWorld.Levels [0]);

	}
		
	void PopulateLevel (LevelModel currentLevel)
	{
		levelName.text = currentLevel.LevelName.Trim ().ToUpper ();
		// Built-in worlds share one bundled level image; downloadable worlds load the UI bundle at
		// the world's revision, using the Android url on every platform.
		if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty)
			levelImage.sprite = Resources.Load ("Arena-Day/LevelBtnImg", typeof(Sprite)) as Sprite;
		else
			StartCoroutine (GetDownloadedImage (WorldsManager.SharedInstance.CurrentWorld.WorldRevision, WorldsManager.SharedInstance.CurrentWorld.WorldUIAssetURLAND, levelImage));
	}

	/// <summary>
	/// Hides the base method rather than overriding it and repeats the same cache-or-download
	/// steps, passing the bundle to this class's OnAssetDownloadSuccess.
	/// </summary>
	public IEnumerator GetDownloadedImage (int version, string url, SpriteRenderer renderer)
	{

		while (!Caching.ready)
			yield return null;

		// Start a download of the given URL
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version)) {
			// Wait for download to complete
			yield return www;
			if (www.error != null)
				throw new System.Exception ("WWW download had an error:" + www.error);
			
			OnAssetDownloadSuccess (www.assetBundle, renderer);
			www.assetBundle.Unload (false);
		}
	}


	public override void OnAssetDownloadSuccess (AssetBundle assetBundle, SpriteRenderer renderer)
	{		
		renderer.sprite = assetBundle.Load ("LevelBtnImg", typeof(Sprite)) as Sprite;
	}

	public override void OnSelection (EBModel selectedObject)
	{

		base.OnSelection (selectedObject);
		// CurrentLevelNo is set first because the built-in branch below copies it into
		// GameManager.
		WorldsManager.SharedInstance.CurrentLevelNo = ((LevelModel)selectedObject).LevelId;
		if (MainGameManagers.IsLogEnabled)
			Debug.Log ("Current Level No: " + WorldsManager.SharedInstance.CurrentLevelNo);
		// Worlds with no url are built in and always use world 1 with the selected level;
		// downloadable worlds use the current world's ids.
		if (WorldsManager.SharedInstance.CurrentWorld.WorldURL == string.Empty) {
			GameManager.instance.levelDownloadable=false;
			GameManager.instance.worldId = 1;
			GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevelNo;
		} else {
			GameManager.instance.levelDownloadable=true;
			GameManager.instance.worldId = WorldsManager.SharedInstance.CurrentWorld.WorldId;
			GameManager.instance.levelId = WorldsManager.SharedInstance.CurrentLevel.LevelId;
		}
		
		PopulateLevel ((LevelModel)selectedObject);
	}
}
