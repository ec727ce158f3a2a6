using UnityEngine;

/// <summary>
/// One row of a ContentListView; displayId is the 1-based position in the list.
/// </summary>
public abstract class Cell : MonoBehaviour {

	public abstract void PopulateCell(ICellData data, int displayId);
}
