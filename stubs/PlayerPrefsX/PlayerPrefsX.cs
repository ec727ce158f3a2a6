// Stands in for PlayerPrefsX (the community "ArrayPrefs2" script): float arrays kept in
// UnityEngine.PlayerPrefs as one string of invariant-culture numbers separated by ';'.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	// An empty array when the key is missing.
	public static float[] GetFloatArray(string key)
	{
		string text = PlayerPrefs.GetString(key, "");
		if (text.Length == 0)
			return new float[0];
		string[] parts = text.Split(';');
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return values;
	}

	public static bool SetFloatArray(string key, float[] floatArray)
	{
		string[] parts = new string[floatArray.Length];
		for (int i = 0; i < parts.Length; i++)
			parts[i] = floatArray[i].ToString("R", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, string.Join(";", parts));
		return true;
	}
}
