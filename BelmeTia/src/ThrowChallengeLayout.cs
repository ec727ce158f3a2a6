/*
 * Slides this screen up into view when it appears and back down when it leaves, deactivating it
 * once the slide-out ends; Next opens the bet selection popup as a non-friend challenge.
 */
using UnityEngine;

public class ThrowChallengeLayout : BaseLayout
{
	public BetSelectionLayout groupBetSelectionLayout;

	public ThrowChallengeLayout()
	{
	}

	public override void OnAppear()
	{
		base.OnAppear();
		// Starts at y = -15 so the 0.2 s tween rises to y = 0.
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, -15f, base.transform.localPosition.z);
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"y", 
			0f, 
			"easetype", 
			iTween.EaseType.easeInCubic, 
			"time", 
			0.2f, 
			"looptype", 
			iTween.LoopType.none
		}));
	}

	public override void OnDisappear()
	{
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"y", 
			-15f, 
			"easetype", 
			iTween.EaseType.easeInCubic, 
			"time", 
			0.2f, 
			"looptype", 
			iTween.LoopType.none, 
			"oncomplete", 
			"Hide"
		}));
	}

	/// <summary>
	/// iTween calls this by its name string from the "oncomplete" key, so renaming it stops the
	/// hide.
	/// </summary>
	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public override void OnButtonBack()
	{
		LayoutManager.instance.Pop();
		MainGameManagers.SharedInstance.ShowUserName(true);
	}

	public override void OnButtonNext()
	{
		base.OnButtonNext();
		LayoutManager.instance.PushAsPopup(this.groupBetSelectionLayout);
		// Static flag shared by every BetSelectionLayout; it is set after the push.
		BetSelectionLayout.isChallengeWithFriend = false;
	}
}
