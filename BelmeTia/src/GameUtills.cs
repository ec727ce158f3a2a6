using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

/// <summary>
/// Small helpers shared by the managers: request checksums, network reachability and logging.
/// </summary>
public static class GameUtills
{
	/// <summary>
	/// Lowercase hex MD5 of the UTF-8 text.
	/// </summary>
	public static string Md5Sum(string text)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		return BitConverter.ToString(hash).Replace("-", "").ToLower();
	}

	/// <summary>
	/// True when a network interface is up; it does not prove a server answers.
	/// </summary>
	public static bool InternetConnectivity()
	{
		return NetworkInterface.GetIsNetworkAvailable();
	}

	public static bool CheckForInternetConnection()
	{
		return InternetConnectivity();
	}

	public static void PrintLog(string message)
	{
		if (MainGameManagers.IsLogEnabled)
			Debug.Log(message);
	}
}
