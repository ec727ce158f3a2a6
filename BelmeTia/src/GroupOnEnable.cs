/*
 * MonoBehaviour whose OnEnable and tweenDialog bodies contain no statements.
 */
using UnityEngine;


public class GroupOnEnable : MonoBehaviour
{

    private void OnEnable()
    {
    }

	private void tweenDialog()
	{
	
	}

}
