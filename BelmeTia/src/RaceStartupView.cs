using UnityEngine;

/// <summary>
/// Race startup view. This view is used in Race Mangager. Takes the object from level manager.
/// </summary>
///
[System.Serializable()]
public class RaceStartupView : MonoBehaviour {
    public tk2dTextMesh   startMenuWorldName;
    public tk2dTextMesh   startMenuLevelName;
    public tk2dTextMesh startMenuTimeToCompelte;
    public tk2dTextMesh startMenuBestTime;
}
