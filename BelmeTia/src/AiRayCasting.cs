/*
 * Trigger sensor for an AI bike that sets lane-blocked flags on the linked BikeAI when it touches
 * mud, round obstacles or other bikes, reacting to mud only on a random roll.
 */
using System;
using UnityEngine;

public class AiRayCasting : MonoBehaviour
{
    public BikeAI _bikeAI;
    private bool isGoof;

    void OnTriggerEnter(Collider other)
    {
        if (other.collider.name == "MudPatch" || other.collider.tag == "Patch") 
        {
            if (isBikeGoof())
            {
                _bikeAI.laneFrontBlocked = true;
            }
         }

        if (other.collider.name == "Round")
        {   
            _bikeAI.laneFrontBlocked = true;
            // A round obstacle blocks the front and right lanes and frees the left one.
            _bikeAI.laneRightBlocked = true;
            _bikeAI.laneLeftBlocked = false;
        }

        if (other.collider.tag == "Bike")
        {
            _bikeAI.laneFrontBlocked = true;
        }
    }

    private bool isBikeGoof()
    {
        int randNum = ProbNumber();
        // The roll runs from 0 to about 100, so roughly 70% of patch contacts block the lane.
        if (randNum < 70)
        {
            isGoof = true;
        }
        else
        {
            isGoof = false;
        }
        return isGoof;
    }

    private int ProbNumber()
    {
        return ((int)(UnityEngine.Random.value * 100));
    }
}
