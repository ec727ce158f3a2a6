/*
 * Tracks a cursor over a list of models and steps it forward or back with wraparound, returning
 * the model at the new position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuickSelectionPool
{
	private IList objects;
	private int currentIndex;

	public QuickSelectionPool (IList models, int currentIndex=0)
	{
		objects = models;
		this.currentIndex = currentIndex;
	}


	public int Index {
		get {
			return currentIndex;
		}
	}

	EBModel GetModel (int index)
	{
		// Wraps the already-moved index: -1 becomes the last item and Count becomes 0, so with 3
		// items, next from index 2 gives index 0.
		if (currentIndex == -1)
			currentIndex = objects.Count - 1;
		if (currentIndex == objects.Count)
			currentIndex = 0;
		
		return (EBModel)objects [currentIndex];
	}

	public EBModel GetNext ()
	{
		return GetModel (++currentIndex);
	}

	public EBModel GetPrevious ()
	{
		return GetModel (--currentIndex);
	}
}
