/*
 * Handles the multiplayer menu: the three option buttons each set the race manager's mode and push
 * the matching sub-layout through LayoutManager, hiding this panel and the user name. The PvP path
 * first makes sure a Facebook account is linked. With no stored Facebook id it offers to attach
 * one. With a live session it refreshes the saved name in the background. Otherwise it runs a
 * login and goes on only if the logged-in id matches the stored one. Every PvP branch that goes on
 * ends in ShowPvpLayoutWithFriends, which fetches friends before the friends layout appears.
 */
using UnityEngine;

public class MultiplayerPanelLayout : BaseLayout
{
	public GameObject goBack;

	public ThrowChallengeLayout groupThrowChallengeLayout;
	public ChallengesLayout groupChallengesLayout;
	public FriendsLayout groupFriendsLayout;
	public ButtonEventsScript ButonEventScript;

	#region Public Methods

	public void OnButtonThrowChallenge ()
	{
		gameObject.SetActive (false);
		// Mode is stored on the shared race manager before the push, so it is already in place
		// when the new layout is shown.
		GameManager.instance.raceManager.mode = Constants.MultiplayerMode.Throw;
		LayoutManager.instance.Push (groupThrowChallengeLayout, 
			() => MainGameManagers.SharedInstance.ShowUserName (false)
			);


	}

	public void OnButtonChallenges ()
	{
		gameObject.SetActive (false);
		GameManager.instance.raceManager.mode = Constants.MultiplayerMode.Compete;
		LayoutManager.instance.Push (groupChallengesLayout, 
			() => MainGameManagers.SharedInstance.ShowUserName (false)
				);
	}

	public void OnButtonPvP ()
	{
		GameManager.instance.raceManager.mode = Constants.MultiplayerMode.P2P;
		// An empty Facebook id means no account is linked yet, so the user is asked to log in and
		// attach one; declining does nothing.
		if (string.IsNullOrEmpty (UserState.SharedInstance.Data.UserfbId)) {
			// ask for facebook login
			MainGameManagers.SharedInstance.ShowFacebookPopup (
				(OK) => {
				if (OK) {
					// try attaching facebook account
					GameManager.instance.AttachFacebookAccount (
						(success, errorMessage) => {
							if (success) {
								ShowPvpLayoutWithFriends ();
							}
							else {
								// On attach failure the error text is shown upper-cased and the
								// friends layout is not opened.
								MainGameManagers.SharedInstance.ShowInfoPopup (errorMessage.ToUpper (), string.Empty);
							}

						});
				}
			}
			);
		}
		else {
			// Linked account with an active session: the name refresh runs asynchronously and the
			// friends layout opens right away without waiting for it.
			if (FB.IsLoggedIn) {
				// try updating facebook
				GameManager.instance.facebook.CallFBGetUserDetails ((userDetails) => {
					// Only a non-null name is applied; it goes to state and the on-screen label,
					// then the revision is bumped and the save flag set before saving and syncing.
					if (userDetails != null && userDetails.userName != null) {			
						UserState.SharedInstance.Data.UserName = userDetails.userName;
						MainGameManagers.SharedInstance.username.text = userDetails.userName;
						UserState.SharedInstance.UpdateRevisionNumber ();
						UserState.SharedInstance.UpdateUserSaveFlag (1);
						UserState.SharedInstance.SaveUser ();
						MainGameManagers.SharedInstance.UpdateUser ();
					}
				});
				ShowPvpLayoutWithFriends ();

			}
			else {
				// login with facebook, show dialog where user can authenticate
				MainGameManagers.SharedInstance.ShowLoadingPopUp ();
				GameManager.instance.facebook.CallFBLogin ((FBResult result) => {
					if (FB.IsLoggedIn) {
						// A session whose user id differs from the linked id is refused, since the
						// stored link belongs to a different Facebook user.
						if (FB.UserId != UserState.SharedInstance.Data.UserfbId) {
							MainGameManagers.SharedInstance.ShowInfoPopup ("This facebook account is already associated with some account, try login with that account.".ToUpper (), null);
							return;
						}
						else {
							// show pvp layout with friends list
							ShowPvpLayoutWithFriends ();
						}
					}
					else {
						// A failed login only logs, when logging is enabled.
						if (MainGameManagers.IsLogEnabled)
							Debug.LogError ("Error");
					}
					MainGameManagers.SharedInstance.HideLoadingPopUp ();
				});
			}
		}
	}

	private void ShowPvpLayoutWithFriends ()
	{
		// The loading popup stays up through the friends fetch and is hidden inside the push
		// callback once the friends list has been filled in.
		MainGameManagers.SharedInstance.ShowLoadingPopUp ();
		GameManager.instance.facebook.CallFbGetFriends (
			(friends) => {
			LayoutManager.instance.Push (groupFriendsLayout, () =>{
				gameObject.SetActive (false);
				MainGameManagers.SharedInstance.ShowUserName (false);
				groupFriendsLayout.PopulateFriends (friends);
				MainGameManagers.SharedInstance.HideLoadingPopUp ();
			});

		});
	}


	public override void OnButtonBack ()
	{
		// Toggles rather than sets the flag, so each back press flips ButonEventScript's
		// main-layout state.
		ButonEventScript.isMainLaout = !ButonEventScript.isMainLaout;

		MainGameManagers.SharedInstance.ShowUserName (true);
		base.OnButtonBack ();

	}

	/// <summary>
	/// Only hides this panel; unlike OnButtonBack it neither pops the layout stack nor restores the
	/// user name.
	/// </summary>
	public void OnBackBtn ()
	{
		gameObject.SetActive (false);
	}

	#endregion

	public override void OnAppear ()
	{
		base.OnAppear ();
	}
}
