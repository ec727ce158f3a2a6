/*
 * Builds the race level when the scene starts. Start copies the world's night flag into
 * GameManager and shows the loading object. It then instantiates the World prefab, plus the LevelN
 * prefab for levelId 1 to 5, either from a downloaded or cached asset bundle or from Resources.
 * Once a level is in place, it sets spawnBikes and activates the vehicle manager.
 * WorldIInstantiation lays out repeated World copies along x from the same two sources.
 */
using UnityEngine;
using System.Collections;

public class LevelGenerator : MonoBehaviour {
    public GameObject vehicleManager;
    public GameObject Hud;
    public GameObject loading;
    public string URL;
    /// <summary>
    /// Shared by both download coroutines.
    /// </summary>
    WWW www;
    public tk2dUIProgressBar wwwProgressBarTrack;
    public string worldURL;
    public Material night;
    public Material day;
    void Start () {
        // The night flag only decides which message gets logged here.
        GameManager.instance.night = WorldsManager.SharedInstance.CurrentWorld.IsNight ;
        if (GameManager.instance.night == true)
        {
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log("SET NIGHT SKY BOX ");
            }
            
        }
        else
        {
            if (MainGameManagers.IsLogEnabled)
            {
                Debug.Log("SET DAY SKY BOX ");
            }
        }
        loading.SetActive(true);
      
        if (GameManager.instance.levelDownloadable)
        {
            // Android and the Windows editor use WorldURL; every other platform uses WorldURLIOS.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
           
                StartCoroutine(DownloadWorld(WorldsManager.SharedInstance.CurrentWorld.WorldURL));
            }
            else
            {
           
                StartCoroutine(DownloadWorld(WorldsManager.SharedInstance.CurrentWorld.WorldURLIOS));
            }
        }
        else
        {
            GameObject level = GameObject.Instantiate(Resources.Load<GameObject>("World")) as GameObject;
             // In this path, bikes are enabled only inside the level branches, so a levelId
             // outside 1 to 5 gives just the World and no vehicles.
             if(GameManager.instance.levelId ==1)
            {
                   
                GameObject level1 = GameObject.Instantiate(Resources.Load<GameObject>("Level1")) as GameObject;
                GameManager.instance.spawnBikes = true;
                vehicleManager.SetActive(true);
            }
            else if (GameManager.instance.levelId == 2)
            {
                GameObject level2 = GameObject.Instantiate(Resources.Load<GameObject>("Level2")) as GameObject;
                GameManager.instance.spawnBikes = true;
                vehicleManager.SetActive(true);
            }


            else if (GameManager.instance.levelId == 3)
            {
                GameObject level3 = GameObject.Instantiate(Resources.Load<GameObject>("Level3")) as GameObject;
                GameManager.instance.spawnBikes = true;
                vehicleManager.SetActive(true);
            }
            else if (GameManager.instance.levelId == 4)
            {
                GameObject level4 = GameObject.Instantiate(Resources.Load<GameObject>("Level4")) as GameObject;
                GameManager.instance.spawnBikes = true;
                vehicleManager.SetActive(true);
            }
            else if (GameManager.instance.levelId == 5)
            {
                GameObject level5 = GameObject.Instantiate(Resources.Load<GameObject>("Level5")) as GameObject;
                GameManager.instance.spawnBikes = true;
                vehicleManager.SetActive(true);
            }

            
        }

	}
	
    IEnumerator DownloadWorld(string url)
    {

        // Wait for the Caching system to be ready
        while (!Caching.ready)
            yield return null;

        // WorldAssetVersion picks the cache entry: a cached bundle of that version is reused,
        // otherwise the bundle is downloaded. The using block disposes the request afterwards.
        using (www = WWW.LoadFromCacheOrDownload(url, WorldsManager.SharedInstance.CurrentWorld.WorldAssetVersion))
        {
            yield return www;
            if (www.error != null)
            {
                // The exception ends the coroutine, so bikes are not spawned and the vehicle
                // manager stays off.
                throw new System.Exception("WWW download had an error:" + www.error);
            }
            AssetBundle bundle = www.assetBundle;
            GameObject.Instantiate(bundle.Load("World"));
            if (GameManager.instance.levelId == 1)
            {
                GameObject.Instantiate(bundle.Load("Level1"));
            }
            else if (GameManager.instance.levelId == 2)
            {
                GameObject.Instantiate(bundle.Load("Level2"));
            }
            else if (GameManager.instance.levelId == 3)
            {
                GameObject.Instantiate(bundle.Load("Level3"));
            }
            else if (GameManager.instance.levelId == 4)
            {
                GameObject.Instantiate(bundle.Load("Level4"));
            }
            else if (GameManager.instance.levelId == 5)
            {
                GameObject.Instantiate(bundle.Load("Level5"));
            }


            // Unloading with false frees the bundle but keeps the objects already instantiated
            // from it.
            bundle.Unload(false);

        }
        // Unlike the Resources path, this runs for any levelId once the download has succeeded.
        GameManager.instance.spawnBikes = true;
        vehicleManager.SetActive(true);

    }

    /// <summary>
    /// "Offline" loads World from Resources; any other value downloads the current world's WorldURL
    /// bundle.
    /// </summary>
    IEnumerator WorldIInstantiation(int world_counter, string medium_orientation)
    {
        if (medium_orientation == "Offline")
        {
            int previousX = 0;
            int worldX = 0;
            for (int i = 0; i < world_counter; i++)
            {
                // Gaps grow with i: copies land at x 0, 310, 930 and 1860 for i from 0 to 3.
                worldX = previousX + 310 * i;
                GameObject.Instantiate(Resources.Load<GameObject>("World"), new Vector3(worldX, 0, 0), Quaternion.identity);
                previousX = worldX;
            }
            yield return null;
        }
        else
        {
            // Wait for the Caching system to be ready
            while (!Caching.ready)
                yield return null;

            using (www = WWW.LoadFromCacheOrDownload(WorldsManager.SharedInstance.CurrentWorld.WorldURL,WorldsManager.SharedInstance.CurrentWorld.WorldAssetVersion))
            {
                yield return www;
                if (www.error != null)
                {
                    throw new System.Exception("WWW download had an error:" + www.error);
                }
                AssetBundle bundle = www.assetBundle;
                int previousX = 0;
                int worldX = 0;
                for (int i = 0; i < world_counter; i++)
                {
                    worldX = previousX + 310 * i;
                    // Same spacing as the Offline branch, with World taken from the bundle.
                    GameObject.Instantiate(bundle.Load("World"), new Vector3(worldX, 0, 0), Quaternion.identity);
                    previousX = worldX;
                }

            }
        }

    }

    IEnumerator LevelInstantiation(int level_counter, string medium_orientation)
    {
        yield return null;
    }

}
