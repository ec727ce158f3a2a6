/*
 * Base screen in the layout stack: hiding it deactivates the object, and back pops the
 * LayoutManager.
 */
using UnityEngine;

public class BaseLayout : MonoBehaviour {

	public bool isPopUp = false;

	public virtual void OnAppear()
    {
	}
	
	public virtual void OnDisappear()
    {
		gameObject.SetActive (false);
	}

	public virtual void OnButtonBack()
    {
		 LayoutManager.instance.Pop();
	}

	public virtual void OnButtonNext()
    {

	}
}
