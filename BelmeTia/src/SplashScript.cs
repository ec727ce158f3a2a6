/*
 * Three tk2d buttons pick a low, medium or high bike, and Start shows them and hooks each button's
 * release to a handler. A handler writes that bike's acceleration, top speed, steering and boost
 * time into the shared game manager, then records the bike type, hides all three buttons and loads
 * scene "W1L1N". The four string fields only decide which of those writes happen, and their parsed
 * values are never stored.
 */
using UnityEngine;

public class SplashScript : MonoBehaviour
{
    public bool isShowEditorOptions;
    public GameObject tkLowBike;
    public GameObject tkMediumBike;
    public GameObject tkHighBike;


    /// <summary>
    /// Each handler reads these strings with float.Parse and compares them against ranges. As
    /// given, all four fall inside their ranges, so every setting is written.
    /// </summary>
    string accelTextFeild = "1.6";

    string velocityTextFeild = "19";

    string steerTextFeild = "4";

    string boostTimeTextFeild = "2";



    void Start()
    {
        tkLowBike.SetActive(true);
        tkMediumBike.SetActive(true);
        tkHighBike.SetActive(true);


        //============================LOW===================================
        tkLowBike.GetComponent<tk2dButton>().ButtonUpEvent += ButtonUpLowBike;


        //============================MEDIUM===================================
        tkMediumBike.GetComponent<tk2dButton>().ButtonUpEvent += ButtonUpMediumBike;



        //============================HIGH===================================
        tkHighBike.GetComponent<tk2dButton>().ButtonUpEvent += ButtonUpHighBike;
    }

    void ButtonUpLowBike(tk2dButton source)
    {

        // The checks nest, so a setting is written only when every check above it passed. If the
        // velocity string fell outside 15 to 25, topVelocity, steeringSpeed and boostTime would
        // keep their earlier values, while accel would still become 0.7. Each range includes its
        // ends, except steering, which must be strictly between 2 and 6.
        if (float.Parse(accelTextFeild) >= 0.7f && float.Parse(accelTextFeild) <= 1.6f)
        {
            GameManager.instance.accel = 0.7f;
            if (float.Parse(velocityTextFeild) >= 15f && float.Parse(velocityTextFeild) <= 25f)
            {
                GameManager.instance.topVelocity = 15f;
                if (float.Parse(steerTextFeild) > 2f && float.Parse(steerTextFeild) < 6f)
                {
                    GameManager.instance.steeringSpeed = 3f;
                    if (float.Parse(boostTimeTextFeild) >= 2f && float.Parse(boostTimeTextFeild) <= 6f)
                    {
                        GameManager.instance.boostTime = 2f;
                    }
                }
            }
        }

        // This runs whatever the checks decided, so the bike type is recorded and the level loads
        // every time.
        GameManager.instance.SetBikeSelection(BIKE_TYPE.Bike1);
        tkLowBike.SetActive(false);
        tkMediumBike.SetActive(false);
        tkHighBike.SetActive(false);
        Application.LoadLevel("W1L1N");
    }

    void ButtonUpMediumBike(tk2dButton source)
    {

        if (float.Parse(accelTextFeild) >= 0.7f && float.Parse(accelTextFeild) <= 1.6f)
        {
            // The gates are the same as for the low bike; only the written values differ: 1.2, 20,
            // 4 and 2.
            GameManager.instance.accel = 1.2f;
            if (float.Parse(velocityTextFeild) >= 15f && float.Parse(velocityTextFeild) <= 25f)
            {
                GameManager.instance.topVelocity = 20f;
                if (float.Parse(steerTextFeild) > 2f && float.Parse(steerTextFeild) < 6f)
                {
                    GameManager.instance.steeringSpeed = 4f;
                    if (float.Parse(boostTimeTextFeild) >= 2f && float.Parse(boostTimeTextFeild) <= 6f)
                    {
                        GameManager.instance.boostTime = 2f;
                    }
                }
            }
        }

        GameManager.instance.SetBikeSelection(BIKE_TYPE.Bike2);
        tkLowBike.SetActive(false);
        tkMediumBike.SetActive(false);
        tkHighBike.SetActive(false);
        Application.LoadLevel("W1L1N");
    }

    void ButtonUpHighBike(tk2dButton source)
    {


        if (float.Parse(accelTextFeild) >= 0.7f && float.Parse(accelTextFeild) <= 1.6f)
        {
            // The high bike writes 1.6, 25, 5 and 2 through the same gates.
            GameManager.instance.accel = 1.6f;
            if (float.Parse(velocityTextFeild) >= 15f && float.Parse(velocityTextFeild) <= 25f)
            {
                GameManager.instance.topVelocity = 25f;
                if (float.Parse(steerTextFeild) > 2f && float.Parse(steerTextFeild) < 6f)
                {
                    GameManager.instance.steeringSpeed = 5f;
                    if (float.Parse(boostTimeTextFeild) >= 2f && float.Parse(boostTimeTextFeild) <= 6f)
                    {
                        GameManager.instance.boostTime = 2f;
                    }
                }
            }
        }

        GameManager.instance.SetBikeSelection(BIKE_TYPE.Bike3);
        tkLowBike.SetActive(false);
        tkMediumBike.SetActive(false);
        tkHighBike.SetActive(false);
        Application.LoadLevel("W1L1N");
    }


}
