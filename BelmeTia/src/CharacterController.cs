/*
 * Shows one rider at a time in the garage and lets the user step through them with buttons[0]
 * (previous) and buttons[1] (next). Start builds the list from WorldsManager's characters, keeping
 * the first and every other one whose asset MainGameManagers reports as downloaded.
 * PopulateCharacterGarage picks the entry for the 1-based currentCharactersNo.
 * InstantiateCharacterinGarage then reuses a cached object, builds one from a resource, or starts
 * GetDownloadedCharacter to load a bundle. Each rider put on show is also stored in
 * GameManager.instance.currentcharacter.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class CharacterController : MonoBehaviour
{
    #region public and private variable

    public Vector3 charcSizeInGarage = new Vector3(3,3,3);
    public GameObject[] buttons;
    public tk2dTextMesh characterName;
    private GameObject currentCharacterGameobject;
    private int currentCharacterNumber = 1;
    public int TotalCharactersOffline;
    /// <summary>
    /// Display names cached under the same ItemId keys as characterObjects; both dictionaries gain
    /// an entry together.
    /// </summary>
    private Dictionary<int, string> characterNames = new Dictionary<int, string>();
    //item id as a key and character gamobject reference.
    private Dictionary<int, GameObject> characterObjects = new Dictionary<int, GameObject>();
    /// <summary>
    /// 1-based position in characters of the rider on show; PopulateCharacterGarage subtracts 1
    /// from it to index the list.
    /// </summary>
    private int currentCharactersNo = 1;
    private List<StoreItemsModel> characters;
    private List<StoreItemsModel> charactersNew;
    private int totalcharacters;
    private StoreItemsModel currentcharacter;
    private AssetBundle garageCharacterAsset;


    #endregion
    #region MonoBehaviour

    void Start()
    {
        // charactersNew[0] is read without a count check, so the list must hold at least one
        // character. That first entry is kept even if its asset is not downloaded.
        charactersNew = WorldsManager.SharedInstance.characters;
        if (MainGameManagers.IsLogEnabled)
            Debug.Log(charactersNew[0].ItemId + " character Garage ");

        characters = new List<StoreItemsModel>();
        characters.Add(charactersNew[0]);

        if (MainGameManagers.IsLogEnabled)
            Debug.Log(charactersNew[0].ItemName + " character Garage ");

        for (int i = 1; i < charactersNew.Count; i++)
        {
            if (MainGameManagers.IsLogEnabled)
                Debug.Log("character Add count " + charactersNew.Count);
            if (MainGameManagers.SharedInstance.IsCharacterAssetDownloaded(charactersNew[i].ItemId))
            {
                if (MainGameManagers.IsLogEnabled)
                    Debug.Log("charactersNew[i].ItemId " + MainGameManagers.SharedInstance.IsCharacterAssetDownloaded(charactersNew[i].ItemId));
                characters.Add(charactersNew[i]);
            }
        }

        if (characters.Count > 0)
        {
            if (MainGameManagers.IsLogEnabled)
                Debug.Log("characters count " + characters.Count);
            currentCharacterNumber = 1;
            totalcharacters = characters.Count;

            // Both arrows are hidden when there is only one rider. Otherwise only previous is
            // hidden, since the first rider is shown.
            if (totalcharacters == 1)
            {
                buttons[1].SetActive(false);
                buttons[0].SetActive(false);
            }

            PopulateCharacterGarage();
            buttons[0].SetActive(false);
        }
        else
        {
            buttons[0].SetActive(false);
            buttons[1].SetActive(false);
        }
    }


    #endregion
    #region ButtonEvents

    void OnClickNextButton()
    {
        // No rider is shown yet while the first one is still downloading.
        if (currentCharacterGameobject != null)
            currentCharacterGameobject.SetActive(false);
        // With three riders, only next is visible at 1. Pressing next moves to 2 and shows both
        // arrows. Pressing it again reaches 3, where currentCharactersNo >= totalcharacters hides
        // next.
        currentCharactersNo++;
        PopulateCharacterGarage();
        if (currentCharactersNo >= totalcharacters)
        {
            buttons[1].SetActive(false);
        }
        buttons[0].SetActive(true);
    }

    void OnClickPreviousButton()
    {
        if (currentCharacterGameobject != null)
            currentCharacterGameobject.SetActive(false);
        // Mirror of next: reaching 1 hides previous again, and next is always shown, since a step
        // back leaves a rider ahead.
        currentCharactersNo--;
        PopulateCharacterGarage();
        if (currentCharactersNo <= 1)
        {
            buttons[0].SetActive(false);
        }
        buttons[1].SetActive(true);
    }

    void PopulateCharacterGarage()
    {
        currentcharacter = characters[currentCharactersNo - 1];
        if (MainGameManagers.IsLogEnabled)
            Debug.Log("currentcharacter" + currentcharacter.ItemName);
        InstantiateCharacterinGarage();
    }

    #endregion

    #region MonobehaviourCallback

    void Update()
    {

    }

    #endregion



    IEnumerator GetDownloadedCharacter(string url)
    {
        // The character this bundle is for: the user may press next or previous while it loads.
        StoreItemsModel loadingCharacter = currentcharacter;
        // LoadFromCacheOrDownload needs Unity's cache to be ready, so this waits one frame at a
        // time until it is.
        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(url, 5))
        {
            yield return www;
            if (www.error != null)
            {
                // An error ends the coroutine with an exception, so nothing is cached and the name
                // label keeps its earlier text.
                throw new Exception("WWW download had an error:" + www.error);
            }
            // The same character loads twice when the user returns to it before the first load
            // completes; the later load is dropped.
            if (characterObjects.ContainsKey(loadingCharacter.ItemId))
            {
                www.assetBundle.Unload(false);
                yield break;
            }

            GameManager.instance.bikeAsset = www.assetBundle;
            garageCharacterAsset = www.assetBundle;
            // The rider on show before this load is remembered so it can be put back if the user
            // has moved on.
            GameObject shownCharacter = currentCharacterGameobject;
            currentCharacterGameobject = Instantiate(garageCharacterAsset.mainAsset) as GameObject;
            characterObjects.Add(loadingCharacter.ItemId, currentCharacterGameobject);
            characterNames.Add(loadingCharacter.ItemId, loadingCharacter.ItemName);

            if (MainGameManagers.IsLogEnabled)
                Debug.Log("currentcharacterGameObject Is " + currentCharacterGameobject.name);
            // Placement, scale and facing match the Female branch of InstantiateCharacterinGarage.
            // The cached branch there resets position and rotation but keeps the scale set here.
            currentCharacterGameobject.transform.position = new Vector3(-4.75f, -3.5f, -5);
            currentCharacterGameobject.transform.localScale = new Vector3(5, 4.75f, 5);
            currentCharacterGameobject.transform.localEulerAngles = new Vector3(0f,180f,0f);
            // A character the user has already left is kept hidden for a later visit.
            if (loadingCharacter != currentcharacter)
            {
                currentCharacterGameobject.SetActive(false);
                currentCharacterGameobject = shownCharacter;
            }
            else
            {
                GameManager.instance.currentcharacter = currentcharacter;
                characterName.text = currentcharacter.ItemName.Trim().ToUpper();
            }
            // Unload(false) frees the bundle's own data while the instantiated rider stays in the
            // scene, so the cached object in characterObjects stays usable.
            www.assetBundle.Unload(false);
        }

    }

    void InstantiateCharacterinGarage()
    {

        if (MainGameManagers.IsLogEnabled)
        {

            Debug.Log("characterObjects id " + currentcharacter.ItemId);
            Debug.Log("characterObjects.ContainsKey " + characterObjects.ContainsKey(currentcharacter.ItemId));

        }

        // There are three cases. A rider already in characterObjects is reactivated; one with an
        // empty asset URL is built from the Female resource; one whose asset is downloaded is
        // loaded by GetDownloadedCharacter. When none applies, nothing is shown and
        // currentCharacterGameobject keeps its earlier value.
        if (!characterObjects.ContainsKey(currentcharacter.ItemId))
        {
            if (currentcharacter.assetURL == string.Empty)
            {
                if (MainGameManagers.IsLogEnabled)
                    Debug.Log("url is empty");
                currentCharacterGameobject = Instantiate(Resources.Load<GameObject>("Female")) as GameObject;
                currentCharacterGameobject.SetActive(true);
                characterObjects.Add(currentcharacter.ItemId, currentCharacterGameobject);
                characterNames.Add(currentcharacter.ItemId, currentcharacter.ItemName);
                characterName.text = currentcharacter.ItemName.Trim().ToUpper();
                currentCharacterGameobject.transform.position = new Vector3(-4.75f, -3.5f, -5);
                currentCharacterGameobject.transform.localScale = new Vector3(5, 4.75f, 5);
                currentCharacterGameobject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);

                GameManager.instance.currentcharacter = currentcharacter;
            }
            else if (MainGameManagers.SharedInstance.IsCharacterAssetDownloaded(currentcharacter.ItemId))
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (MainGameManagers.IsLogEnabled)
                        Debug.Log("download section called");

                    StartCoroutine(GetDownloadedCharacter(currentcharacter.assetURL));
                }
                else
                {
                    StartCoroutine(GetDownloadedCharacter(currentcharacter.assetURL));
                }
            }
        }
        else
        {

            // A cached rider is made active again; the next and previous handlers hid it when the
            // user left it.
            currentCharacterGameobject = characterObjects[currentcharacter.ItemId];
            characterName.text = characterNames[currentcharacter.ItemId].Trim().ToUpper();
            currentCharacterGameobject.transform.position = new Vector3(-4.75f, -3.5f, -5);
            currentCharacterGameobject.transform.localEulerAngles = new Vector3(0f,180f,0f);
            currentCharacterGameobject.SetActive(true);
            GameManager.instance.currentcharacter = currentcharacter;
        }
    }
}
