/*
 * Empty base class that BikeModel, CharacterModel, WorldModel and LevelModel derive from.
 */
using UnityEngine;

public class EBModel
{
}
