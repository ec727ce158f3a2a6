/*
 * Shows the head-to-head screen against a Facebook friend and, on Next, opens bet selection
 * flagged as a friend challenge with that friend's id. SetOpponent must run before OnButtonNext,
 * since Next reads the stored opponent.
 */
using UnityEngine;
using SmartLocalization;

public class PvpLayout : BaseLayout
{
	public BetSelectionLayout groupBetSelectionLayout;
	private FBWrapper.FBFriend opponent;
	public tk2dTextMesh pvpTitle;
	public override void OnButtonNext ()
	{
		base.OnButtonNext ();
		LayoutManager.instance.PushAsPopup (groupBetSelectionLayout);
		BetSelectionLayout.isChallengeWithFriend = true;
		groupBetSelectionLayout.opponentFbid = opponent.Id;

	}

	public override void OnButtonBack ()
	{
		MainGameManagers.SharedInstance.ShowUserName (true);
		LayoutManager.instance.Pop ();
	}

	public void SetOpponent (FBWrapper.FBFriend friend)
	{
		this.opponent = friend;
		// Takes the first space-separated word of each name, so "Alex Grey" against "Sam Hill"
		// gives "Alex Vs Sam"; a name made only of spaces leaves no entry and index 0 throws.
		string firstUserName = UserState.SharedInstance.Data.UserName.Split (new string[] {" "}, System.StringSplitOptions.RemoveEmptyEntries) [0];
		string secondUserName = friend.Name.Split (new string[] {" "}, System.StringSplitOptions.RemoveEmptyEntries) [0];
		pvpTitle.text = (firstUserName.Trim () + " Vs " + secondUserName.Trim ());
	}
}
