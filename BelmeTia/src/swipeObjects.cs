/*
 * Scrolls a horizontal row of child objects one slot per swipe by tweening the row's parent along
 * x with iTween. OnEnable or SetScroller collects the parent's children and resets the index. The
 * swipe handlers then step by initialValue, clamped to the range of the children. OnDisable
 * destroys the row and unsubscribes, so the next enable needs a new parent.
 */
using UnityEngine;

public class swipeObjects : MonoBehaviour {

	public float moveValue = 0.0f;
	public float initialValue = 0.0f;
	public GameObject parentObj;
	public GameObject[] ArrayOfButtons;

	public AudioClip SwipeObjectClip;

	public int currentIndex;

	float _initialValue;

	void OnEnable ()
	{
		currentIndex = 0;
		// _initialValue keeps the step from enable time, so SetScroller can restore initialValue
		// if it was changed elsewhere.
		_initialValue = initialValue;
		moveValue = 0.0f;
		// A row that OnDisable destroyed leaves nothing to scroll until SetScroller gives a new one.
		int length = parentObj != null ? parentObj.transform.childCount : 0;
		ArrayOfButtons = new GameObject[length];
		for (int i = 0; i < length;i++)
		{
			ArrayOfButtons[i] = parentObj.transform.GetChild(i).transform.gameObject;
		}
		Debug.Log("after initialization length is :" + ArrayOfButtons.Length);

		SwipeManager.SwipeLeftEvent += HandleSwipeLeftEvent;
		SwipeManager.SwipeRightEvent += HandleSwipeRightEvent;
	}

	public void SetScroller (GameObject newParent)
	{
		parentObj = newParent;
		parentObj.transform.position = Vector3.zero;
		initialValue = _initialValue;
		currentIndex = 0;
		moveValue = 0.0f;

		int length = parentObj.transform.childCount;
		ArrayOfButtons = new GameObject[length];
		for (int i = 0; i < length;i++)
		{
			ArrayOfButtons[i] = parentObj.transform.GetChild(i).transform.gameObject;
		}
		Debug.Log("new scroller length is :" + ArrayOfButtons.Length);

		// Removing a running tween keeps it from dragging the new row toward the old row's target.
		if (parentObj.GetComponent<iTween>() != null)
		{
			Destroy (parentObj.GetComponent<iTween>());
		}
	}

	public void moveObjectToNewIndex (int _newIndex)
	{
		currentIndex = _newIndex;

		// Example: a step of 2 at index 3 gives x = -6, so higher indexes sit further left.
		moveValue = -initialValue * currentIndex;
		iTween.MoveTo( parentObj, iTween.Hash(
			"x", moveValue,
			"speed", 10.0f,
			"easetype", iTween.EaseType.easeOutBack
			));

		if (SwipeObjectClip != null)
		{
			Camera.main.audio.PlayOneShot(SwipeObjectClip);
		}
	}

	public virtual void HandleSwipeRightEvent ()
	{
		// A right swipe goes back one slot and never below index 0.
		if (currentIndex > 0)
		{
			currentIndex--;
			moveValue += initialValue;
			iTween.MoveTo( parentObj, iTween.Hash(
				"x", moveValue,
				"speed", 10.0f,
				"easetype", iTween.EaseType.easeOutBack
				));
			if (SwipeObjectClip != null)
			{
				Camera.main.audio.PlayOneShot(SwipeObjectClip);
			}
		}
	}
	
	public virtual void HandleSwipeLeftEvent ()
	{
		// A left swipe advances one slot, so with 4 children the index stops at 3.
		if (currentIndex < ArrayOfButtons.Length - 1)
		{
			currentIndex++;
			moveValue -= initialValue;
			iTween.MoveTo( parentObj, iTween.Hash(
				"x", moveValue,
				"speed", 10.0f,
				"easetype", iTween.EaseType.easeOutBack
				));
			if (SwipeObjectClip != null)
			{
				Camera.main.audio.PlayOneShot(SwipeObjectClip);
			}
		}
	}

	void OnDisable ()
	{
		Destroy (parentObj);
		SwipeManager.SwipeLeftEvent -= HandleSwipeLeftEvent;
		SwipeManager.SwipeRightEvent -= HandleSwipeRightEvent;
	}

}
