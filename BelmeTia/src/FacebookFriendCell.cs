/*
 * A friend-list row. It shows the friend's shortened name and number and loads the profile picture
 * into its own material. When clicked, it sends the friend up the hierarchy as OnFriendSelect, and
 * it frees that material on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class FacebookFriendCell : Cell {

	public tk2dTextMesh facebookName;
	public GameObject profilePicGO;
	public Material defaultMaterial;
	public tk2dTextMesh srNo;
    private FBWrapper.FBFriend friend;
	private Material profilePic;

	public int UsernamMaxLength = 11;
	public override void PopulateCell(ICellData cellData,int displayId)
    {
        friend = (FBWrapper.FBFriend) cellData;

		string friendName  = friend.Name;
		// Names over 11 characters keep their first 11 plus "..".
		if(friendName.Length>UsernamMaxLength)
		{
			facebookName.text = friendName.Substring(0,UsernamMaxLength)+"..";

		}else
		{
			facebookName.text = friend.Name;
		}
		srNo.text =displayId+string.Empty; 
		StartCoroutine(FetchProfilePic(friend.ProfilePicUrl));
	}

	
	private IEnumerator FetchProfilePic(string url) {
		WWW www = new WWW(url);
		// Waits for the download, then sets anisotropic and trilinear filtering on the texture
		// before putting it on a fresh copy of the default material.
		yield return www;
		www.texture.anisoLevel = 10;
		www.texture.filterMode = FilterMode.Trilinear;
		www.texture.Apply();
		profilePicGO.GetComponent<Renderer>().material = profilePic = (Material)Instantiate(defaultMaterial);
		profilePicGO.GetComponent<Renderer>().material.mainTexture = www.texture;
	}

	public void OnCellClick()
	{
		SendMessageUpwards("OnFriendSelect",friend,SendMessageOptions.RequireReceiver);
	}
	void OnEnable()
	{
		// Eases the cell to y 0 over one second whenever it is enabled.
		iTween.MoveTo(gameObject,iTween.Hash("y",0f,"easetype",iTween.EaseType.easeInOutBack,"time",1f, "looptype", iTween.LoopType.none,"delay",0.001f));
	}
	void OnDestroy()
	{
		// The picture's own material and texture go with the cell.
		if(profilePic != null)
		{
			Destroy(profilePic.mainTexture);
			Destroy(profilePic);
		}
	}
}
