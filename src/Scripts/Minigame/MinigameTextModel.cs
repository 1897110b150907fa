/*
 * Holds a puzzle text and a scrambled copy that sections restore step by step. Each Section owns a
 * shuffled set of character positions and a Curve that maps its value to the fraction of those
 * positions shown correctly. The constructor scrambles letters and digits. SetValue stores a
 * section's value, rebuilds a template of wrong characters and rewrites that section's characters
 * in the current text. IsCorrect and GetSolutionDistance report progress.
 */
using System;
using System.Collections.Generic;

public class MinigameTextModel
{
	public class Curve
	{
		public float median;
		public float width;
		public float maxValue = 1.0f;
		public Curve(float median, float width, float maxValue)
		{
			this.median = median;
			this.width = width;
			this.maxValue = maxValue;
		}

		/// <summary>
		/// Computes e^(-|2(t - median)/width|), divides by maxValue and caps the result at 1. With
		/// median 0.25, width 0.1 and maxValue 0.99, t = 0.30 gives e^-1 ≈ 0.368, then ≈ 0.372,
		/// while t = 0.25 gives 1/0.99, which is capped to 1.
		/// </summary>
		public float GetValue(float t)
		{
			float result = (float)(System.Math.Pow(UnityEngine.Mathf.E, -System.Math.Abs(2.0f / width * (t - median))));
			result /= maxValue;

			if (result >= 1) result = 1;
			return result;
		}
	}

	public class Section
	{
		public Curve curve;
		public float currentValue;
		public List<int> characterIds = new List<int>();
		/// <summary>
		/// Static, so all sections draw shuffles and filler letters from one shared sequence.
		/// </summary>
		static System.Random rand = new System.Random();

		public Section(Curve curve)
		{
			this.curve = curve;
		}

		public Section(int startId, int count, Curve curve)
		{
			this.curve = curve;
			AddSection(count, startId);
		}

		/// <summary>
		/// Appends startId..startId+count-1, then shuffles the whole list including earlier ids, so
		/// the order in which positions turn correct is random.
		/// </summary>
		public void AddSection(int count, int startId)
		{
			for (int i = 0; i != count; ++i)
			{
				characterIds.Add(startId+i);
			}
			for (int i = 0; i != characterIds.Count; ++i)
			{
				int loc = rand.Next(i, characterIds.Count);
				int tmp = characterIds[i];
				characterIds[i] = characterIds[loc];
				characterIds[loc] = tmp;
			}
		}

		public string UpdateText(string currentText, string correctText, string incorrectText)
		{
			char[] textArray = currentText.ToCharArray();

			int numChars = characterIds.Count;

			//how many will be herd coreectly
			int numCorrect = (int)(curve.GetValue(currentValue)*numChars);
		
			for (int i = 0; i != numChars; ++i)
			{
				int charId = characterIds[i];
				//what happens if we try to access an out-of-bounds char or word?//DIY don't
				if (charId < 0 || charId >= textArray.Length) continue;

				// Falls back to a random lowercase letter when incorrectText does not reach this
				// position.
				char incorrectChar = incorrectText.Length > charId ? incorrectText[charId] : (char)rand.Next('a', 'z' + 1);
				char correctChar = correctText[charId];
				textArray[charId] = i < numCorrect ? correctChar : incorrectChar;
			}

			return new string(textArray);
		}
	}

	string correctText;
	string currentText;
	string incorrectText;
	Section[] sections;
	System.Random rand = new System.Random();

	/// <summary>
	/// Starts each letter and digit at a different character of the same kind, so no position shows
	/// the solution until its section value rises.
	/// </summary>
	public MinigameTextModel(string _correctText, Section[] _sections)
	{
		correctText = _correctText;
		incorrectText = String.Empty;
		sections = _sections;

		char[] text = new char[correctText.Length];
		for (int i = 0; i != text.Length; ++i)
		{
			text[i] = RandomChar(correctText[i]);
		}
		currentText = new string(text);
	}

	public string CorrectText{get{return correctText;}}
	public string CurrentText{get{return currentText;}}

	public void SetValue(float val, int sectionId)
	{
		if (sections == null || sections.Length <= sectionId) return;
		sections[sectionId].currentValue = val;
		UpdateCurrentText(sectionId);
	}

	/// <summary>
	/// The template of wrong characters is a copy of the current text with two randomly chosen
	/// positions replaced by fresh wrong characters.
	/// </summary>
	void UpdateIncorrectText()
	{
		if (currentText == null || currentText.Length == 0) return;
		
		char[] text = currentText.ToCharArray();
		int numRandomChars = 2;

		for (int i = 0; i != numRandomChars; ++i)
		{
			int pos = rand.Next(text.Length-1);
			char c = correctText[pos];
			text[pos] = RandomChar(c);
		}
		incorrectText = new string(text);
	}


	/// <summary>
	/// Retries until it gets a different uppercase letter, lowercase letter or digit matching the
	/// input's class; anything else, such as spaces, punctuation or newlines, is returned
	/// unchanged.
	/// </summary>
	char RandomChar(char correctChar)
	{
		char c = '*';

		if (correctChar >= 'A' && correctChar <= 'Z')
		{
			do
			{
				c = (char)rand.Next('A', 'Z' + 1);
			} 
			while (c == correctChar);
		}
		else if (correctChar >= 'a' && correctChar <= 'z')
		{
			do
			{
				c = (char)rand.Next('a', 'z' + 1);
			} 
			while (c == correctChar);
		}
		else if (correctChar >= '0' && correctChar <= '9')
		{
			do
			{
				c = (char)rand.Next('0', '9' + 1);
			} 
			while (c == correctChar);
		}
		else
		{
			//suggest we don't modify non-alphanumeric characters.
			c = correctChar;
		}
		return c;
	}

	void UpdateCurrentText(int sectionId)
	{
		UpdateIncorrectText();

		//This is actually only ever going to have one modification. 
		//Because sections will not overlap, and only the currently focused section
		//will emit an onchange event, all calculations done here are effectively
		//constrained to that section.

		if (sections == null || sectionId >= sections.Length || sectionId < 0) return;
		Section section = sections[sectionId];
		if (section == null) return;

		currentText = section.UpdateText(currentText, correctText, incorrectText);
	}

	/// <summary>
	/// Linear search that returns the first section owning the index, or -1 if no section owns it.
	/// </summary>
	public int GetSectionId(int index)
	{
		for (int i = 0; i != sections.Length; ++i)
		{
			if (sections[i].characterIds.Contains(index)) return i;
		}
		return -1;
	}

	public bool IsCorrect()
	{
		return currentText == correctText;
	}

	public float GetSolutionDistance()
	{
		float dist = 0;
		foreach (Section section in sections)
		{
			dist+= section.curve.GetValue(section.currentValue);
		}
		return dist/sections.Length;
	}
}
