using UnityEngine;
using System;

/// <summary>
/// summary : This class is used to set the view of the start menu.
/// </summary>
[System.Serializable()]
public class singleModeRaceStartView : MonoBehaviour {
	public tk2dTextMesh startMenuWorldName;
	public tk2dTextMesh startMenuLevelName;
	public tk2dTextMesh startMenuBestTime;
	/// <summary>
	/// The top three times, in place order, beside the separate best time.
	/// </summary>
	public tk2dTextMesh _1stpostionTime;
	public tk2dTextMesh _2ndpostionTime;
	public tk2dTextMesh _3rdpostionTime;
}
