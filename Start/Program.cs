// The host's part: opens the game's first scene (Scene.BuildBoot) and, given a stage name, that stage (Scene.StartStage),
// then runs the frame loop for the game time given on the command line (seconds, default 10), ending early when the game
// calls Application.Quit. What the game logs goes to standard output.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = 10f;
		string stage = null;
		foreach (string arg in args)
		{
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) seconds = s;
			else stage = arg;
		}

		Engine.Reset();
		Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
		Scene.BuildBoot();
		if (stage != null && Scene.StartStage(stage) == null)
		{
			Console.Error.WriteLine("Unknown stage '" + stage + "'. Stages: " + string.Join(" ", Application.levels.Skip(1)));
			return 2;
		}
		Engine.Run(seconds - Time.time);

		shooterRoot player = Scene.Player;
		Console.WriteLine("Ran " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s of game time in " + Application.loadedLevelName
			+ (Engine.quitRequested ? " (quit)" : "") + "; options loaded: " + player.StartPatch + ", licence valid: " + player.Valid
			+ ", licence checked: " + player.LicenseCheck + ", hit points " + (int)(float)player.hitPoint + ", on stage: " + player.isOnStage);
		return 0;
	}
}
