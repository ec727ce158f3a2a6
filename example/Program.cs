using System.Threading;
using UnityEngine;

/// <summary>
/// The start: the first scene's objects, then a few seconds of frames; the splash is clicked
/// halfway, and the game's log is printed as it runs.
/// </summary>
class Program
{
	static void Main(string[] args)
	{
		GameObject splash = FirstScene.Create(FirstScene.DefaultJson);
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		bool clicked = false;
		while (clock.Elapsed.TotalSeconds < 6)
		{
			Engine.Step();
			if (!clicked && clock.Elapsed.TotalSeconds > 3)
			{
				clicked = true;
				splash.GetComponent<tk2dUIItem>().SimulateClick();
			}
			Thread.Sleep(16);
		}
		Debug.Log("Loaded level: " + Application.loadedLevelName);
	}
}
