using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Scene object that keeps the stack of shown layouts. A pushed layout hides the one below it; a
/// popup is shown over it and leaves it shown, so popping a popup brings nothing back.
/// </summary>
public class LayoutManager : MonoBehaviour {

	public static LayoutManager instance;

	private Stack<BaseLayout> layouts = new Stack<BaseLayout>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// onShown runs after the layout is shown and has appeared.
	/// </summary>
	public void Push(BaseLayout layout, Action onShown)
	{
		if (!layout.isPopUp && layouts.Count > 0)
			layouts.Peek().OnDisappear();
		layouts.Push(layout);
		layout.gameObject.SetActive(true);
		layout.OnAppear();
		onShown();
	}

	public void PushAsPopup(BaseLayout layout)
	{
		layout.isPopUp = true;
		Push(layout, () => {});
	}

	/// <summary>
	/// Nothing happens when no layout was pushed.
	/// </summary>
	public void Pop()
	{
		if (layouts.Count == 0)
			return;
		BaseLayout layout = layouts.Pop();
		layout.OnDisappear();
		if (!layout.isPopUp && layouts.Count > 0)
		{
			layouts.Peek().gameObject.SetActive(true);
			layouts.Peek().OnAppear();
		}
	}
}
