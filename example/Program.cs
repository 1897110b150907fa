using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Plays the host's part for one race, as Unity would: loads level 5_map1 (built in RaceLevel.cs),
// runs the frame loop and prints what the game's scripts show. The player's car drives on
// autopilot, as the game's Enable Autopilot does. PlayerPrefs live in prefs.txt beside this file.
static class Program
{
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	static void Main()
	{
		string prefs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "prefs.txt"));
		Host.Reset();
		Host.log = null;
		Host.LoadPrefs(prefs);
		Host.Load("5_map1", () => RaceLevel.Build(2));
		Host.Step(0.02f);

		RaceController race = GameObject.Find("Race").GetComponent<RaceController>();
		for (string shown = null; race.ShowCountdown; Host.Step(0.1f))
		{
			if (race.CountdownString != shown && race.CountdownString.Length > 0) Console.WriteLine(shown = race.CountdownString);
		}
		race.playerCar.EnableAutoPilot();
		while (!PlayerStats.Instance.IsFinished)
		{
			Host.Step(1f);
			Console.WriteLine("{0}  place {1}{2}  lap {3}/{4}", Text("Timer"), Text("Place"), Text("Suffix"), Text("Current Lap"), Text("Laps"));
		}
		List<string> said = new List<string>();
		for (DialogueScriptReader sparky = GameObject.Find("Sparky Line").GetComponent<DialogueScriptReader>(); sparky.Running; Host.Step(0.5f))
		{
			if (!said.Contains(sparky.output.text) && sparky.output.text.Length > 0) said.Add(sparky.output.text);
		}
		Console.WriteLine();
		for (int i = 0; i < 4; i++) Console.WriteLine("{0,-14} {1}", Text("Name" + i), Text("Time" + i));
		Console.WriteLine(Text("Your Place"));
		Console.WriteLine("Cash ${0}, supporters {1}", EconomyManager.Cash, EconomyManager.TotalSupporters);
		Console.WriteLine("Sparky: " + string.Join(" ", said));
		Host.MouseButton(0, true);
		Host.Step(0.04f);
		Console.WriteLine("Next level: " + Application.loadedLevelName);
		Host.SavePrefs(prefs);
	}
}
