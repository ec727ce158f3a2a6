/*
 * A serializable pair of string Key and Value.
 */
using System;

[Serializable]
public class CustomAttribute
{
    public string Key;
    public string Value;

    public CustomAttribute()
    {
    }
}
