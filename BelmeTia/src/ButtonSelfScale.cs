/*
 * Each frame, scales a menu item by its distance from centerPoint and turns its tk2dUIItem off
 * while the item is large, near the centre, and back on when it is small.
 */
using UnityEngine;

public class ButtonSelfScale : MonoBehaviour
{
    public Vector3 maxScale = new Vector3(1.25f, 1.25f, 1.25f);
    public Vector3 minScale;
    public Vector3 centerPoint = new Vector3(0, 0.85f, -2.1f);
    public float _dist;
    public float DividedVal = 5;

	void Start ()
    {
	}
	
	void Update ()
    {
        // The distance divided by DividedVal is the lerp factor: 2.5 units away with DividedVal 5
        // gives 0.5, halfway between maxScale and minScale, and Lerp clamps from 5 units on.
        _dist = Mathf.Abs(Vector3.Distance(transform.position, centerPoint)) / DividedVal;

        //scaling +- for the items based on the distance from the selected position
        transform.localScale = Vector3.Lerp(maxScale, minScale, _dist);

        // Only the x scale decides; above 0.9 the tk2dUIItem is disabled, while the collider is
        // enabled in both branches.
        if (transform.localScale.x > 0.9f)
        {
            if (gameObject.collider != null || gameObject.GetComponent<tk2dUIItem>() != null)
            {
                gameObject.GetComponent<tk2dUIItem>().enabled = false;
                gameObject.collider.enabled = true;
            }
        }

        else
        {
            if (gameObject.collider != null || gameObject.GetComponent<tk2dUIItem>() != null)
            {
                gameObject.GetComponent<tk2dUIItem>().enabled = true;
                gameObject.collider.enabled = true;
            }
        }
    }
}
