/*
 * A serializable extra whose type is cast from the integer extra_type to Constants.Extras and
 * whose description comes from extra_des.
 */
using LitJson;
using System;

[Serializable]
public class ExtrasModel 
{
    #region Fields
    public Constants.Extras Type;
    public string Description;
    #endregion

    #region Constructors
    public ExtrasModel()
    {

    }
    public ExtrasModel(JsonData extraData)
    {
        Type = (Constants.Extras)(int)extraData["extra_type"];
        Description = (string)extraData["extra_des"];
    }
    #endregion
}
