/*
 * Fills a popup card with one challenge race and starts it. PopulateChallenge stores the race,
 * writes the text labels, then PopulateBike and PopulateWorld set the two images. Each image comes
 * either from bundled Resources or from the GetDownloadedImage coroutine, which hands the loaded
 * bundle to OnAssetDownloadSuccess. OnButtonNext uses the stored race, so PopulateChallenge must
 * run before next is pressed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using Facebook.MiniJSON;
using LitJson;
public class ChallengeCardLayout:BaseLayout
{
    public SpriteRenderer rider, bike, world;
    public tk2dTextMesh dayOrNight, time, worldName, bikeName, betDetail, username;
    public GameObject nextButton;
    public BaseLayout groupCompetingChallengeLayout;
    private ChallengeRace race;
    public int UsernamMaxLength = 10;

    public override void OnAppear()
	{
		base.OnAppear ();
	}

    public void PopulateChallenge(ChallengeRace race)
    {
        this.race = race;
        if (this.race.isDay)
            dayOrNight.text = "Day".ToUpper();
        else
            dayOrNight.text = "Night".ToUpper();

        // The opponent score's text is split at the decimal point: a score of 65.3 shows as 65'3"
        // and a whole 65 as 65'.
        string[] scoreParts = this.race.opponentScore.ToString().Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        if (scoreParts.Length > 1)
            time.text = (scoreParts[0]+"\'"+scoreParts[1]+"\"");
        else
            time.text = (scoreParts[0] + "\'");
        worldName.text = this.race.GetWorldName().Trim().ToUpper()+" - "+this.race.LevelId;
        bikeName.text = this.race.Bike.Name.Trim().ToUpper();
        string name = this.race.UserName.Trim();
         
        // Names longer than UsernamMaxLength are cut to that many characters and get two dots
        // appended; with the default 10, a 14-character name keeps its first 10.
        if (name.Length > UsernamMaxLength)
        {
            username.text = name.Substring(0, UsernamMaxLength)+"..".ToUpper();
        }
        else
            username.text = this.race.UserName.Trim().ToUpper();

        // Cash, shield and fuel wagers show the amount, e.g. "BET: CASH X 50" after the final
        // ToUpper; a bet type not listed leaves just "BET: ".
        StringBuilder sb = new StringBuilder("Bet: ");
		switch (this.race.BetType) {
		    case Constants.BetType.Nothing: sb.Append("No Bet"); 
                break;
            case Constants.BetType.BetMyCash: sb.Append("Cash X ").Append(this.race.BetAmount);
                break;
            case Constants.BetType.BetMyShield: sb.Append("Shield X ").Append(this.race.BetAmount); 
                break;
            case Constants.BetType.BetMyFeul: sb.Append("Fuel X ").Append(this.race.BetAmount); 
                break;
            case Constants.BetType.BetMyBike: sb.Append("Bike"); 
                break;
		}
        betDetail.text = sb.ToString().ToUpper();

        PopulateBike(this.race.Bike.Id);
        PopulateWorld(this.race.WorldId);
    }

    /// <summary>
    /// The loop does not stop at the first match, so every bike with this Id is applied; an unknown
    /// id leaves the sprite unchanged.
    /// </summary>
    public void PopulateBike(string id)
    {
        for (int i = 0; i < WorldsManager.SharedInstance.Bikes.Count; i++)
        {
            BikeModel bikeModel = WorldsManager.SharedInstance.Bikes[i];
            if (bikeModel.Id == id)
            {
                // An empty BikeMetaAssestsUrlAnd means a bundled texture under BikeImages named by
                // the trimmed bike name; the sprite's pivot is its bottom-left corner.
                if (bikeModel.BikeMetaAssestsUrlAnd == string.Empty)
                {
                    Texture2D bikeIcon = Resources.Load("BikeImages/" + bikeModel.Name.Trim()) as Texture2D;
                    bike.sprite = Sprite.Create(bikeIcon, new Rect(0, 0, bikeIcon.width, bikeIcon.height), Vector2.zero);
                }
                else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                    StartCoroutine(GetDownloadedImage(bikeModel.BikeAssetVersion, bikeModel.BikeMetaAssestsUrlAnd, bike));
                else
                    StartCoroutine(GetDownloadedImage(bikeModel.BikeAssetVersion, bikeModel.BikeMetaAssestsUrlIos, bike));
            }
        }
    }

    public void PopulateWorld(int id)
    {
        for (int i = 0; i < WorldsManager.SharedInstance.Worlds.Count; i++)
        {
            WorldModel w = WorldsManager.SharedInstance.Worlds[i];
            if (WorldsManager.SharedInstance.Worlds[i].WorldId == id)
            {
                // A downloadable world loads its UI bundle only once MainGameManagers reports it
                // downloaded, otherwise the sprite stays as it was; worlds with no URL use a
                // bundled sprite under WorldImages.
                if (w.WorldURL != string.Empty && MainGameManagers.SharedInstance.IsWorldUIAssetDownloaded(w.WorldId))
                {
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                        StartCoroutine(GetDownloadedImage(w.WorldRevision, w.WorldUIAssetURLAND, world));
                    else
                        StartCoroutine(GetDownloadedImage(w.WorldRevision, w.WorldUIAssetURLIOS, world));
                }
                else if (w.WorldURL == string.Empty)
                {
                    world.sprite = Resources.Load("WorldImages/" + w.WorldName.Trim(), typeof(Sprite)) as Sprite;
                }
            }
        }
    }

    public virtual void OnAssetDownloadSuccess(AssetBundle assetBundle, SpriteRenderer renderer)
    {
        Texture2D previewImg = assetBundle.mainAsset as Texture2D;
        renderer.sprite = Sprite.Create(previewImg, new Rect(0, 0, previewImg.width, previewImg.height), Vector2.zero);
    }

    public IEnumerator GetDownloadedImage(int version, string url, SpriteRenderer renderer)
    {
        // LoadFromCacheOrDownload can't be used before Unity's cache is ready, so the coroutine
        // waits a frame at a time.
        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
        {
            yield return www;
            // A download error is thrown out of the coroutine, so the renderer keeps its old
            // sprite.
            if (www.error != null)
            {
                throw new Exception("WWW download had an error:" + www.error);
            }

            OnAssetDownloadSuccess(www.assetBundle, renderer);
            // The texture is taken before Unload(false), which frees the bundle but keeps assets
            // already loaded from it.
            www.assetBundle.Unload(false);
        }
    }

    public override void OnButtonBack()
    {
        base.OnButtonBack();
    }

    public override void OnButtonNext()
    {
        // The race goes to the race manager before the competing layout is pushed, because that
        // layout reads raceManager.CurrentRace as a ChallengeRace; the card is popped first, so
        // the new layout replaces it.
        GameManager.instance.raceManager.InitilializeRace(race, Constants.MultiplayerMode.P2P);
        LayoutManager.instance.Pop();
        LayoutManager.instance.Push (groupCompetingChallengeLayout, ()=>{});
    }

    public override void OnDisappear()
	{
		base.OnDisappear();
	}
}
