/*
 * Disables itself unless GameManager's AlwarMode is on; PlayGame starts the vehicles, then a
 * quarter-second later hides the BikesAI and Patches objects.
 */
using UnityEngine;

public class AlwarMode : MonoBehaviour
{
    void Start ()
    {
        if (!GameManager.instance.AlwarMode)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    void PlayGame()
    {
        FindObjectOfType<VehicleManager>().PlayGame();
        Invoke("HideUselessThingsForAlwar", 0.25f);
    }

    void HideUselessThingsForAlwar()
    {
        GameObject BikesAI = GameObject.Find("BikesAI");
        BikesAI.SetActive(false);
        GameObject Patches = GameObject.Find("Patches");
        Patches.SetActive(false);
    }
}
