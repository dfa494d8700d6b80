// The host's part: starts the engine stand-in and runs its frame loop for the game time given on the
// command line (seconds, default 10), ending early when the game calls Application.Quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = 10f;
		if (args.Length > 0 && !float.TryParse(args[args.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			seconds = 10f;
		Engine.Reset();
		Application.persistentDataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "save");
		Engine.Run(seconds);
		Console.WriteLine("Ran " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s of game time" + (Engine.quitRequested ? " (quit)" : ""));
		return 0;
	}
}
