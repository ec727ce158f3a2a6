using UnityEngine;

/// <summary>
/// One world button of the world selection. It shows the world's name, and its play button when the
/// world is built in or downloaded, otherwise its download button. Its tk2dUIItem sends OnClick.
/// </summary>
public class CustomeWUIButton : MonoBehaviour {

	public int ButtonId;
	public tk2dTextMesh worldNameText;
	public GameObject playBtn;
	public GameObject downloadBtn;

	public void Populate(int index, int worldNo, string worldName, WorldModel world)
	{
		ButtonId = worldNo;
		worldNameText.text = worldName.Trim().ToUpper();
		bool downloaded = world.WorldURL == string.Empty || MainGameManagers.SharedInstance.IsWorldDownloaded(world.WorldId);
		playBtn.SetActive(downloaded);
		downloadBtn.SetActive(!downloaded);
	}

	public void OnClick()
	{
		FindObjectOfType<WorldsUIController>().WorldButtonClick(this, playBtn, downloadBtn);
	}
}
