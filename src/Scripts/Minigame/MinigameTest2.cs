/*
 * Blends several candidate strings into one displayed text, driven by a single float value per
 * section. A Section holds a SectionDefinition whose OptionDefinitions each pair a text with a
 * Curve. Whenever CurrentValue is set or CurrentText is read, each character position takes the
 * character of the option whose curve scores highest at that value. The classes are serializable
 * so their public fields can be filled in Unity.
 */
using UnityEngine;

namespace Minigame
{
	[System.Serializable]
	public class TextModel
	{
		public Section[] sections;
		public TextModel()
		{}

		public TextModel(Section[] _sections)
		{
			sections = _sections;
		}
	}

	[System.Serializable]
	public class Section
	{
		public SectionDefinition definition;
		string currentText;
		float currentValue;

		public Section()
		{}
		public Section(SectionDefinition _defn)
		{
			definition = _defn;
			EvaluateText();
		}

		/// <summary>
		/// Recomputes on every read instead of returning the cached field.
		/// </summary>
		public string CurrentText{get{return EvaluateText();}}
		public float CurrentValue{
			get{return currentValue;}
			set
			{
				currentValue = value;
				EvaluateText();
			}
		}

		string EvaluateText()
		{
			// Starts as spaces as wide as the longest option, so positions no option reaches stay
			// blank; definition must be set.
			char[] text = new string(' ', definition.Length).ToCharArray();
			for(int iChar = 0; iChar < text.Length; iChar++)
			{
				char selectedChar = text[iChar];
				// A score equal to the best so far still replaces, so the later option wins ties.
				float chosenCurrentValue = 0;
				foreach(Minigame.OptionDefinition option in definition.Options)
				{
					//avoid index out of bounds errors
					if(iChar >= option.Text.Length) continue;
					//calculate the option strength for this character
					float optionValue = option.Curve.Calculate(currentValue);

					//don't replace the character if the focus is elsewhere
					if(optionValue < chosenCurrentValue) continue;

					//replace the character with the highest intensity one we've seen so far
					chosenCurrentValue = optionValue;
					selectedChar = option.Text[iChar];
				}
				text[iChar] = selectedChar;
			}
			currentText = new string(text);
			return currentText;
		}
	}

	[System.Serializable]
	public class SectionDefinition
	{
		public OptionDefinition[] options;
		int correctOption;

		public SectionDefinition(OptionDefinition[] _options, int _correctOptionId)
		{
			correctOption = _correctOptionId;
			options = _options;
		}

		public int Length
		{
			get
			{
				int length = 0;
				foreach(OptionDefinition option in options)
				{
					// Longest option text; 0 when there are no options.
					length = System.Math.Max(length, option.Text.Length);
				}
				return length;
			}
		}

		public int CorrectOption{get{return correctOption;}}

		public OptionDefinition[] Options{get{return options;}}
	}

	[System.Serializable]
	public class OptionDefinition
	{
		public Curve curve;
		public string text;

		public OptionDefinition()
		{}
		public OptionDefinition(Curve _curve, string _text)
		{
			curve = _curve;
			text = _text;
		}

		public Curve Curve{get{return curve;}}
		public string Text{get{return text;}}
	}

	[System.Serializable]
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

		public float Calculate(float t)
		{
			// Computes e^(-|2(t-median)/width|) / maxValue: with median 0.5, width 1 and maxValue
			// 1, t=0.75 gives e^-0.5, about 0.61, and t=median gives 1.
			float result = (float)(System.Math.Pow(Mathf.E, -System.Math.Abs(2.0f / width * (t - median))));
			result /= maxValue;

			// Caps the peak when maxValue is below 1; maxValue 0.5 would give 2 at the median.
			if(result >= 1.0f) result = 1.0f;
			return result;
		}
	}
}
