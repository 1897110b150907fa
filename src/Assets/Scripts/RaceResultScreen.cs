/*
 * Refreshes the end-of-race results every frame from the order of the race controller's
 * Compeditors array. Each display line i shows racer i: a finished racer shows its name and an
 * mm:ss:hh time, an unfinished one shows a still-racing placeholder, and slots with no racer are
 * blanked. The player's row also sets the place text, using an ordinal from GetPlaceString.
 * Nothing is updated while the player car, its RaceCompeditor or its controller is missing.
 */
using System;
using UnityEngine;

public class RaceResultScreen : EndOfRaceGUI
{
	[Serializable]
	public class Line
	{
		public TextMesh nameText;
		public TextMesh timeText;
	}
	
	public Line[] lines;
	public TextMesh playerPlaceLine;
	public string playerPlaceFormatString = "You came {0}";
	
	public void Update()
	{
		GameObject player = PlayerStats.Instance.playerCar;
		if (player == null)
			return;
		RaceCompeditor racer = player.GetComponent<RaceCompeditor>();
		if (racer == null)
			return;
		RaceController controller = racer.Controller;
		if (controller == null)
			return;
		
		RaceCompeditor[] racers = controller.Compeditors;
		
		for (int i = 0; i < lines.Length; ++i)
		{
			Line line = lines[i];
			// Lines past the end of the racer array, or with a null entry, are cleared so that
			// stale text does not remain.
			if (i >= racers.Length || racers[i] == null)
			{
				SetLine(line, String.Empty, String.Empty);
			}
			else
			{
				RaceCompeditor r = racers[i];
				if (r.IsFinished)
				{
					SetLine(line, r.carName, FormatTime(r.FinishTime));
				}
				else
				{
					SetLine(line, "Still Racing", "...");
				}
				
				if (r.gameObject == player && playerPlaceLine != null)
				{
					// The index is zero-based, so i + 1 gives the place shown; index 0 becomes
					// "1st".
					playerPlaceLine.text = String.Format(playerPlaceFormatString, GetPlaceString(i + 1));
				}
			}
		}
		
	}
	
	private static void SetLine(Line line, string name, string time)
	{
		if (line == null)
			return;
		
		if (line.nameText != null)
		{
			line.nameText.text = name;
		}
		if (line.timeText != null)
		{
			line.timeText.text = time;
		}
	}
	
	/// <summary>
	/// 75.678 seconds gives 1 minute, 15 seconds and (int)67.8 = 67 hundredths, so it shows
	/// "01:15:67"; the truncation never rounds up.
	/// </summary>
	private string FormatTime(float time)
	{
		int minutes = (int)(time / 60.0f);
		
		int seconds = (int)(time - (minutes * 60));
		
		int hundredths = (int)((time - (minutes * 60) - seconds) * 100);
		return String.Format("{0:D2}:{1:D2}:{2:D2}", minutes, seconds, hundredths);
	}
	
	private static string GetPlaceString(int place)
	{
		// Only 1, 2 and 3 get special suffixes; every other number gets "th".
		return place.ToString() + (place == 1 ? "st" : (place == 2 ? "nd" : place == 3 ? "rd" : "th"));
	}
}
