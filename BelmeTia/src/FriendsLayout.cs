/*
 * Shows a list of friends and, when one is picked, opens the PvP layout with that friend as
 * opponent.
 */
using UnityEngine;
using System.Collections.Generic;
using static FBWrapper;

public class FriendsLayout:BaseLayout
{
    public List<FBFriend> friends;
    public ContentListView friendsContentView;
    public PvpLayout groupPvpLayout;

	public FriendsLayout()
	{
    }

    public override void OnAppear()
    {
        base.OnAppear();

        if (MainGameManagers.IsLogEnabled)
            Debug.Log("UserID: " + UserState.SharedInstance.Data.UserId);
    }

    public override void OnDisappear()
    {
		base.OnDisappear();
    }

    public void PopulateFriends(List<FBFriend> friends)
    {
        friendsContentView.PopulateCells(friends);
    }

    public override void OnButtonBack()
    {
        // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid
        // while every friend cell is removed.
        int totalchildren = friendsContentView.gameObject.transform.childCount;
        for (int i = 0; i < totalchildren; i++)
            GameObject.Destroy(friendsContentView.gameObject.transform.GetChild(i).gameObject);
        base.OnButtonBack();
    }

    public void OnFriendSelect(FBFriend friend)
    {
        // The opponent is set in the callback given to Push.
        LayoutManager.instance.Push(groupPvpLayout, () => { groupPvpLayout.SetOpponent(friend);});
    }
}
