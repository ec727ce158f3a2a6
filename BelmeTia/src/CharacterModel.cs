/*
 * Holds a character's type, name and three lists of integer ids (helmets, jackets and costumes)
 * parsed from a JSON object. Each array is sized from its JSON array's Count and filled element by
 * element, so an empty JSON array gives a zero-length array.
 */
using LitJson;
using System;


[Serializable]
public class CharacterModel: EBModel
{
    #region Fields
    public string Name;
    public int[] Helmets;
    public int[] Jackets;
    public int[] Costumes;
    public Constants.CharacterType Type;
    #endregion

    #region Constructors
    public CharacterModel()
    {

    }
    public CharacterModel(JsonData charactersData)
    {
        // char_type is read as an int and cast to Constants.CharacterType; as with any C# enum
        // cast, a number with no matching member is still stored.
        Type = (Constants.CharacterType)(int)charactersData["char_type"];
        Name = (string)charactersData["char_name"];

        JsonData helemetsArray = charactersData["char_helmets"];
        int helmesCount = helemetsArray.Count;
        Helmets = new int[helmesCount];

        for (int i = 0; i < helmesCount; i++)
        {
            Helmets[i] = (int)helemetsArray[i];
        }

        JsonData jacketsArray = charactersData["char_jackets"];
        int jacketCount = jacketsArray.Count;
        Jackets = new int[jacketCount];

        for (int i = 0; i < jacketCount; i++)
        {
            Jackets[i] = (int)jacketsArray[i];
        }

        JsonData costumeArray = charactersData["char_costumes"];
        int costumeCount = costumeArray.Count;
        Costumes = new int[costumeCount];

        for (int i = 0; i < costumeCount; i++)
        {
            Costumes[i] = (int)costumeArray[i];
        }
    }
    #endregion
}
