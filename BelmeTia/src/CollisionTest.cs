using UnityEngine;

/// <summary>
/// Logs trigger entries and marks those from objects tagged "Patch".
/// </summary>
public class CollisionTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider Col)
	{

        Debug.Log("=-------------------===--------------------");

        // Compares against the tag string, so a renamed tag silently stops this branch.
        if (Col.gameObject.tag=="Patch")
        {
            Debug.Log("-------------------===--------------------");
        }

    }
}
