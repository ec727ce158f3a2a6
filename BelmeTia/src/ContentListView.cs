/*
 * Instantiates one cell per data item under this object, places it and numbers it from 1, and
 * sizes the scroll area; Clear destroys the cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContentListView: MonoBehaviour{
	public tk2dUIScrollableArea scrollableArea;
	public GameObject cellPrefab;

	public Vector3 firstCellPosition;
	public float verticalSpacing;

        private List<GameObject> cells;
	private GameObject cell;

    public  void Clear()
    {
        if(cells != null)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                Destroy(cells[i]);
            }
            cells.Clear();
        }


    }

	/// <summary>
	/// Appends to any existing cells, so call Clear first to replace the list. Offsets run along x,
	/// e.g. a spacing of 1.5 puts the third cell 3 units from the first.
	/// </summary>
	public void PopulateCells<T>(List<T> cellDataList) where T : ICellData
    {
		if(cells==null){
			cells = new List<GameObject>();
		}
		for (int i=0; i<cellDataList.Count; i++)
		{
            cell = (GameObject)Instantiate(cellPrefab);
			cell.transform.SetParent(transform);
			Vector3 newPosition = new Vector3(firstCellPosition.x+(i*verticalSpacing),firstCellPosition.y,firstCellPosition.z);
			print(newPosition);
			cell.transform.localPosition = newPosition;
			cell.transform.localScale = Vector3.one;
			cell.GetComponent<Cell>().PopulateCell(cellDataList[i],i+1);
            cells.Add(cell);
		}
			scrollableArea.ContentLength = Mathf.Abs(cells.Count*verticalSpacing);
	}
}
