/*
 * Extension methods reading JsonData as a string or a number through its text form.
 */
using UnityEngine;
using LitJson;

public static class LitJsonExtension
{
	public static string AsString(this JsonData data)
	{
		return data != null ? data.ToString () : null;
	}

	/// <summary>
	/// Non-numeric text throws when parsed; null data throws too.
	/// </summary>
	public static int AsInt(this JsonData data)
	{
		return int.Parse(data.ToString());
	}

    public static float AsFloat(this JsonData data)
    {
        return float.Parse(data.ToString());
    }
	
    public static double AsDouble(this JsonData data)
    {
        return double.Parse(data.ToString());
    }
}
