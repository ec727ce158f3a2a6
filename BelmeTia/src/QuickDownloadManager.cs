/*
 * Shows a progress bar while a bike or world asset bundle downloads through an
 * EBDownloads.DownloadHandler, then reports the result to an IQuickDownload caller. Each start
 * method stores the tag, model and callback in fields, and a later start replaces them. The
 * handler then calls the override methods below, which read those fields. NetworkCallSuccess also
 * saves per-level best scores from JSON.
 */
using LitJson;
using UnityEngine;


public class QuickDownloadManager : BelmeTia.CallBackDelegate
{
	public tk2dUIProgressBar _progressBar;
	public tk2dTextMesh _percentageText;
	
	#region PRIVATE DATA MEMBERS
	private IQuickDownload _callback;
	private EBDownloads.DownloadHandler _downloadHandler;
	private EBModel _model;
	private int _tag;
	#endregion


	public interface IQuickDownload
	{
		void OnDownloadSuccess(EBModel model,int tag);
		void OnDownloadFail(EBModel model,string errormsg,int tag);
	}

	/// <summary>
	/// The bike's Id is passed to the handler as its identifier.
	/// </summary>
	public void StartDownloadingBike (BikeModel currentBike,IQuickDownload IQuickDownloadCallback, int tag)
	{
		_tag = tag;
		_progressBar.gameObject.SetActive(true);
		_model = currentBike;
		_callback = IQuickDownloadCallback;
		// Android and both editors take the Android URL; every other platform takes the iOS URL.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) _downloadHandler = new EBDownloads.DownloadHandler(currentBike.UrlAnd,currentBike.BikeAssetVersion,this,currentBike.Id,_tag);
		else _downloadHandler = new EBDownloads.DownloadHandler(currentBike.UrlIos,currentBike.BikeAssetVersion,this,currentBike.Id,_tag);
		_downloadHandler.StartDownload();
	}

	public void StartDownloadingCharacter (CharacterModel currentCharacter,IQuickDownload IQuickDownloadCallback, int tag)
	{
	
	}

	public void StartDownloadingWorld (WorldModel currentWorld,IQuickDownload IQuickDownloadCallback, int tag)
	{
		_tag = tag;
		_progressBar.gameObject.SetActive(true);
		_model = currentWorld;
		_callback = IQuickDownloadCallback;
		// Unlike bikes, only the Windows editor joins Android here, so the OSX editor gets the iOS
		// URL. The current level number serves as the download id.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) _downloadHandler = new EBDownloads.DownloadHandler(currentWorld.WorldURL,currentWorld.WorldAssetVersion,this,WorldsManager.SharedInstance.CurrentLevelNo,_tag);
		else _downloadHandler = new EBDownloads.DownloadHandler(currentWorld.WorldURLIOS,currentWorld.WorldAssetVersion,this,WorldsManager.SharedInstance.CurrentLevelNo,_tag);
		_downloadHandler.StartDownload();
	}
	
	#region OVERIDE METHODS
	public override void DownloadFailure (string errorMsg)
	{
		_progressBar.gameObject.SetActive(false);
		_callback.OnDownloadFail(_model,errorMsg,_tag);
	}

	public override void DownloadProgress (float progress)
	{
		_progressBar.Value = progress;

		// The cast truncates: a progress of 0.457 gives 45, which falls in the white band below.
		int percent = (int)(progress*100);

		// Colour bands: 60 and up is green, 30 to 59 is white, below 30 is red.
		if (percent >= 60) {
			_percentageText.color = Color.green;
		} else if (percent >= 30) {
			_percentageText.color = Color.white;
		} else {
			_percentageText.color = Color.red;
		}
			
		_percentageText.text = percent.ToString () + "%";
		if(MainGameManagers.IsLogEnabled) Debug.Log("Downloading Progress ="+_progressBar.Value);
	}
	
	public override void DownloadSuccess (AssetBundle asset, int id, int tag)
	{
		// Unload(false) frees the bundle but keeps any objects already loaded from it; callers are
		// only told the download finished.
		asset.Unload(false);
		if(MainGameManagers.IsLogEnabled) Debug.Log("character is downloaded");
		// The stored model is reported with the tag the handler returns, not the stored _tag.
		_callback.OnDownloadSuccess(_model,tag);
		_progressBar.gameObject.SetActive(false);
	}

	public override void DownloadSuccess (AssetBundle asset, string id, int tag)
	{
		asset.Unload(false);
		if(MainGameManagers.IsLogEnabled) Debug.Log ("Bike is downloaded");
		_callback.OnDownloadSuccess(_model,tag);
		_progressBar.gameObject.SetActive(false);
	}
	#endregion

	public override void NetworkCallFailure (int tag, string errorMsg)
	{
		// Unlike DownloadFailure, this leaves the progress bar shown.
		_callback.OnDownloadFail(_model,errorMsg,tag);
	}

	public override void NetworkCallSuccess (int tag, JsonData data)
	{
		Debug.LogError("Downloading JSON from QUICK MANAGER!!!, use quick manager for downloading objects only!");
		// Scores are saved only for tag 3 with more than two entries.
		if(tag == 3)
		{
			if(data.Count>2)
			{
				SaveLevelsScoreLocally(data);
			}
		}
	}

	void SaveLevelsScoreLocally(JsonData data)
	{
		if(data["user_score"]!=null)
		{
			LevelBestScore scoreObj = new LevelBestScore();

			for (int i =0; i< data["user_score"].Count; i ++)
			{
				// Each score is read as a double, whole numbers included.
				scoreObj.score=data["user_score"][i].AsDouble();
				
				if(MainGameManagers.IsLogEnabled) Debug.Log ("Total Records Found: "+ data["user_score"].Count +" ----- Level "+(i+1)+"High Score:"+scoreObj.score);
				// Keys are one-based per level: world 2, index 0 gives "W2L1". The same score
				// object is reused and saved on each pass.
				PrefsManager.Save<LevelBestScore>("W"+WorldsManager.SharedInstance.CurrentWorld.WorldId+"L"+(i+1),scoreObj);
				
			}

		}

		
    }
}
