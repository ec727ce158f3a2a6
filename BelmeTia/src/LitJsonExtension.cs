using UnityEngine;
using LitJson;

public static class LitJsonExtension
{
	public static string AsString(this JsonData data)
	{
		// A null node gives null instead of throwing.
		return data != null ? data.ToString () : null;
	}

	/// <summary>
	/// Parses the node's text, so a null node or non-numeric text throws; values past int range
	/// overflow with an exception.
	/// </summary>
	public static int AsInt(this JsonData data)
	{
		int x = int.Parse(data.ToString());
		return x;
	}

    public static float AsFloat(this JsonData data)
    {
        float x = float.Parse(data.ToString());
        return x;
    }
	
    public static double AsDouble(this JsonData data)
    {
        double x = double.Parse(data.ToString());
        return x;
    }
}
